/*
 * Only declares two nested enums, one of surface kinds and one of player hit kinds, with no state
 * or behaviour.
 */
using UnityEngine;

public class PlayerSound
{
    public enum PlayerHitSound
    {
        CONCRETE,
        GROUND,
        METAL,
        WOOD,
        BONUS,
        WATER,
        GLASS,
        SAND,
        RUBBER
    }

    public enum HitPlayerSound
    {
        HEAD,
        BODY,
        MUNITION,
        NEAR
    }
}
