/*
 * Describes one hit by a source player model on a target: rank points, body part, damage and the
 * target's hp. Two properties derive death and headshot from those values.
 */
using UnityEngine;

public struct HitData
{
    public IPrimitivePlayerModel sourceModel;
    public IPrimitivePlayerModel targetModel;

    public int rankPoints;
    public HitBodyType bodyType;
    public int damage;
    public int hp;

    public HitData(IPrimitivePlayerModel sourceModel, int rankPoints,
        IPrimitivePlayerModel targetModel, HitBodyType bodyType, int damage, int hp)
    {
        this.sourceModel = sourceModel;
        this.targetModel = targetModel;
        this.rankPoints = rankPoints;
        this.bodyType = bodyType;
        this.damage = damage;
        this.hp = hp;
    }

    public bool isTargetDead
    {
        get
        {
            // Zero or negative hp both count as dead: hp 0 or -15 gives true, hp 1 gives false.
            return hp <= 0;
        }
    }

    public bool isHeadShot
    {
        get
        {
            // Only the head body type counts; any other HitBodyType gives false.
            return bodyType == HitBodyType.head;
        }
    }
}
