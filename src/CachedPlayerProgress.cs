/*
 * Snapshot of a player's rank progress, bonuses, chosen weapon and armor camouflage, and mastering
 * entries. The mastering list starts empty rather than null.
 */
using System.Collections.Generic;

public class CachedPlayerProgress
{
    public float rankSliderValue;
    public int rankLevel;
    public int nextRankLevel;
    public int currentLevelExp;
    public int nextLevelExp;
    public int allPoints;
    public float rankPointsBonus;
    public float moneyBonus;
    public string camouflageWeapon;
    public string camouflageArmor;
    public List<MasteringDeserializeData> mastering = new List<MasteringDeserializeData>();
}
