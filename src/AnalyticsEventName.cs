/// <summary>
/// Enumerations for analytics event names, item kinds, point bands and resource currencies. All of
/// them except the point bands give every member an explicit value, so reordering those members
/// keeps their numbers. Event names carry version suffixes such as _v1, _v2 and _v4 as part of the
/// identifier, and Undifined is 0, the default.
/// </summary>
public enum AnalyticsEventName {

    Undifined=0,

    Tutorial_v4=1,
  
    WeaponBought_v1=2,
    ArmorBought_v1=3,
    WeaponCamoBought_v1=4,
    ArmorCamoBought_v1=5,
    EnergyBought_v1=6,
    TicketsBought_v1=7,
    WeaponUpgrades_v1=8,
    WeaponUpgradesForce_v1=9,
    ArmorUpgrades_v1=10,
    ArmorUpgradesForce_v1=11,
    BillingPackBought_v1=12,
    BillingPackOpen_v1=13,
    InterfaceClicks_v1=14,
    PublicChat_v1=15,
    SquadChat_v1=16,
    WeaponDPS_v1=17,
    SpawnLive_v1=18,
    PlayerSettings_v1=19,
    Squads_v1=20,
    BattlesSolo_v1=21,
    BattlesSuad_v1=22,
    Attribution_v1=23,
    LevelUp_v1=24,
    FirstSessionTrack_v1=25,
    AvatarBought_v1=26,
    EmblemBought_v1=27,   
    AdRewardVideoOK_v1=28,
    AdRewardVideoVK_v1=29,
    /// <summary>
    /// AdRewardVideoIOS_v2 (30) and AdRewardVideoIOS (38) are separate members with distinct
    /// values.
    /// </summary>
    AdRewardVideoIOS_v2=30,
    AdRewardVideoAndroid_v2=31,
    AdInterstitialIOS_v2=32,
    AdInterstitialAndroid_v2=33,
    AwardTracking_v1=34,
    VipStatus_v1=35,
    SubsStatus_v1=36,
    AbilityUsage_v1=37,
    AdRewardVideoIOS=38,
    AdRewardVideoAndroid=39,
    AdInterstitialVideoIOS=40,
    AdInterstitialVideoAndroid=41,
    Battles=42,
    ClanWar=43,
    Modes_Single=44,
    Modes_Collective=45
}

/// <summary>
/// Item kinds run from notdefined 0 to vip 18 with no gaps.
/// </summary>
public enum AnalyticsItemType{
    notdefined=0,

    purchaseInGame=1,
    purchaseShop=2,
    
    battle=3,
    battleSquad=4,
    battleRanked=5,
    
    purchaseWeapon=6,
    purchaseArmor=7,
    purchaseWeaponUpgrade=8,
    purchaseArmorUpgrade=9,
    purchaseWeaponForceUpgrade=10,
    purchaseArmorForceUpgrade=11,
    purchaseWeaponCamouflage=12,
    purchaseArmorCamouflage=13,
    
    bonus=14,
    peroidTops=15,

    purchasePlayer=16,
    purchaseSquad=17,
    
    vip=18

}

/// <summary>
/// Bands are numbered implicitly from 0, and Points_2100_plus (12) is the open top band.
/// Neighbouring names share a boundary, for example 100 ends one name and starts the next.
/// </summary>
public enum AnalyticsPointsName{
    Points_0_100,
    Points_100_200,
    Points_200_300,
    Points_300_500,
    Points_500_700,
    Points_700_900,
    Points_900_1100,
    Points_1100_1300,
    Points_1300_1500,
    Points_1500_1700,
    Points_1700_1900,
    Points_1900_2100,
    Points_2100_plus
}

/// <summary>
/// Names that differ only in case, such as money (3) and Money (9), are distinct members with
/// distinct values.
/// </summary>
public enum AnalyticsResoucesCurrency {
    notdefined=0,
    gold=1, 
    goldBonus=2, 
    money=3, 
    moneyBonus=4, 
    tickets=5, 
    points=6,
    energy=7,
    hp=8,
    Money=9, MoneyBonus=10, Real=11, RealBonus=12, Soft=13,
    money_real=14, money_free=15, real_real=16, real_free=17,
    ingame_resource_money=18, ingame_bonus_money=19, ingame_resource_real=20, ingame_bonus_real=21,
    real=22, soft=23, hard=24, premium=25,
    coin=26, bought_coin=27, bought_gold=28
}
