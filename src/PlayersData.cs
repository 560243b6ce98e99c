/*
 * Holds one player's profile and loadout, and derives two armor stats from it by looking up
 * balance records in GameEnvironment.Instance.StaticData. Each stat adds the armor's value, the
 * camouflage's value and at most one upgrade's value. The upgrade counted is the first listed id
 * whose record has a positive value for that stat, and a lookup that finds no record adds nothing.
 */
using System.Collections.Generic;

public class PlayersData
{
    public string armoryCam;
    public int hp;
    public string vip;
    public List<string> armoryUpgrades;
    public int exp;
    public List<string> weaponUpgrades;
    public string name;
    public int weaponLvl;
    public int id;
    public int armoryLvl;
    public string weaponId;
    public string armoryId;
    public string weaponCam;
    public int maxHp;
    public int spawn;
    public string squad;
    public string squadName;
    public string squadAvatar;
    public string avatar;
    public int skillRating;
    public bool isVip;
    public int level;

    /// <summary>
    /// For example, armor 2, camouflage 1 and upgrades valued 0, 3 and 5 give 2 + 1 + 3 = 6.
    /// armoryUpgrades is enumerated without a null check, so it must be set before this call.
    /// </summary>
    public int GetInvisibleValue()
    {
        int invisible = 0;
        ArmoryBalanceData armory = GameEnvironment.Instance.StaticData.GetArmorDataFromID(armoryId);
        ArmoryCamouflagesBalanceData camuflage = GameEnvironment.Instance.StaticData.GetArmoryCamouflagesFromID(armoryCam);
        ArmoryUpgradesBalanceData upgrade = null;
        //upgrades
        foreach (string armoryUpgradeId in armoryUpgrades)
        {
            ArmoryUpgradesBalanceData upgradeArmorData = GameEnvironment.Instance.StaticData.GetUpgradeArmorDataFromID(armoryUpgradeId);
            if (upgradeArmorData != null)
            {
                if (upgradeArmorData.invisible > 0)
                {
                    upgrade = upgradeArmorData;
                    // Stopping at the first match means later upgrades never stack onto the total.
                    break;
                }
            }
        }

        if (armory != null)
            invisible += armory.invisible;

        if (camuflage != null)
            invisible += camuflage.invisible;

        if (upgrade != null)
            invisible += upgrade.invisible;

        return invisible;
    }
    /// <summary>
    /// Returns a float, and the upgrade is added before the camouflage, which leaves the sum
    /// unchanged.
    /// </summary>
    public float GetHeadshotProtection()
    {
        float protection = 0;
        ArmoryBalanceData armory = GameEnvironment.Instance.StaticData.GetArmorDataFromID(armoryId);
        ArmoryCamouflagesBalanceData camuflage = GameEnvironment.Instance.StaticData.GetArmoryCamouflagesFromID(armoryCam);
        ArmoryUpgradesBalanceData upgrade = null;

        if (armory != null)
            protection += armory.headshotProtect;

        //upgrades
        foreach (string armoryUpgradeId in armoryUpgrades)
        {
            ArmoryUpgradesBalanceData upgradeArmorData = GameEnvironment.Instance.StaticData.GetUpgradeArmorDataFromID(armoryUpgradeId);
            if (upgradeArmorData != null)
            {
                if (upgradeArmorData.headshotProtect > 0)
                {
                    upgrade = upgradeArmorData;
                    break;
                }
            }
        }

        if (upgrade != null)
            protection += upgrade.headshotProtect;

        if (camuflage != null)
            protection += camuflage.headshotProtect;

        return protection;
    }

}
