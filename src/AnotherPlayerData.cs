/*
 * Plain data describing another player's profile: identity and appearance strings, rating and
 * level numbers, and lists of per-weapon and per-armor statistics plus achievements. It has no
 * behavior of its own.
 */
using System.Collections.Generic;

public class AnotherPlayerData
{
    public string sid;
    public string version;
    public string name;
    public string banner;
    public string avatar;
    public int resource_points;
    public string weaponActive;
    public string armoryActive;
    public string squad;
    public int online;
    public int skillRating;
    public int level;
    public long lastLevelUpTime;
    public int pointsOnLevel;

    /// <summary>
    /// These are readonly, so the two list instances are created with the object and filled in
    /// place. The achievements list and each upgrades list can be replaced outright.
    /// </summary>
    public readonly List<AnotherPlayerDataWeapon> weapon = new List<AnotherPlayerDataWeapon>();
    public readonly List<AnotherPlayerDataArmor> armory = new List<AnotherPlayerDataArmor>();

    public List<AchievementsDeserializeData> achievements = new List<AchievementsDeserializeData>();
}

public class AnotherPlayerDataWeapon
{
    public int shotsGoal;
    public int kills;
    public int battles;
    public int killsHead;
    public int wins;
    public string weaponId;
    public int shots;
    public string paint;

    public List<string> upgrades = new List<string>();
}

public class AnotherPlayerDataArmor
{
    public int hits;
    public string armorId;
    public string paint;
    public int battles;

    public List<string> upgrades = new List<string>();
}
