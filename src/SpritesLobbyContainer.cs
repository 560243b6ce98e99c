/*
 * Resolves lobby UI sprites from the sprite lists and single sprites assigned on this Unity
 * component. The name lookups that loop with foreach keep the last matching sprite and fall back
 * to the list's first element when nothing matches. The lookups built on List.Find return the
 * first match or null. Enum-driven lookups pick a field or list with a switch, and the tournament
 * cup methods turn award and league ids into a tournament id and cup type through Utils before
 * matching cup sprite names. Nothing is cached, so each call reads the lists as they are now.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SpritesLobbyContainer : MonoBehaviour
{
    /// <summary>
    /// GetIconBattleResultBackgrounds reads element 0 as its fallback with no empty check, so this
    /// list must hold at least one sprite.
    /// </summary>
    public List<Sprite> BattleResultBackgrounds;
    /// <summary>
    /// Element 0 is the preview used for any room icon name that has no sprite.
    /// </summary>
    public List<Sprite> IconPreviewMaps;
    public List<Sprite> Weapons;
    public List<Sprite> Equipment;
    public List<Sprite> WeaponUpgrades;
    public List<Sprite> EquipmentUpgrades;
    /// <summary>
    /// InnapMoney, InnapGold and InnapTickets are chosen by GetInnapsIcon, and each needs at least
    /// one sprite because element 0 is the fallback.
    /// </summary>
    public List<Sprite> InnapMoney;
    public List<Sprite> InnapGold;
    public List<Sprite> InnapTickets;
    /// <summary>
    /// Cup sprite names must contain a period word, a scope word and the cup type name for
    /// GetTournamentCupSprite to find them.
    /// </summary>
    public List<Sprite> IconPlaceCups; 
    public List<Sprite> IconOffers;

	public Sprite DailyBundleIcon;
	public Sprite VipSmallIcon;

	public Sprite AchievementsIcon;

    /// <summary>
    /// IconResourses maps Small to the HighRes fields, Middle to MiddleRes, and any other
    /// resolution to LowRes.
    /// </summary>
    [Header("Resourses sprites")]
	public Sprite RealLowRes;
	public Sprite MoneyLowRes;
	public Sprite TicketsLowRes;
    public Sprite EnergyLowRes;
    public Sprite RealMiddleRes;
    public Sprite MoneyMiddleRes;
    public Sprite TicketsMiddleRes;
	public Sprite RealHighRes;
	public Sprite MoneyHighRes;
	public Sprite TicketsHighRes;
    public Sprite EnergyHighRes;
    public Sprite RankHighRes;

    [Header("Cups sprites")]
    public Sprite CupDefault;

    [Header("Stars sprites")]
    public Sprite MasteringStarBronze;
    public Sprite MasteringStarSilver;
    public Sprite MasteringStarGold;

    /// <summary>
    /// Matches the exact sprite name and returns null when none matches, with no fallback;
    /// GetEquipmentSprite works the same way.
    /// </summary>
    public Sprite GetWeaponSprite(string weaponId)
    {
        return Weapons.Find(sprite => sprite.name == weaponId);
    }

    public Sprite GetEquipmentSprite(string armoryId)
    {
        return Equipment.Find(sprite => sprite.name == armoryId);
    }

    /// <summary>
    /// Zero or negative counts give bronze, 2 gives silver, and 3 or more gives gold, so 5 stars
    /// still shows gold.
    /// </summary>
    public Sprite GetIconStar(int countStars)
    {
        Sprite iconStar = null;
        if (countStars <= 1)
        {
            iconStar = MasteringStarBronze;
        }
        if (countStars == 2)
        {
            iconStar = MasteringStarSilver;
        }
        if (countStars >= 3)
        {
            iconStar = MasteringStarGold;
        }
        return iconStar;
    }

    /// <summary>
    /// A null or empty list logs and returns null; otherwise the last sprite with an exactly equal
    /// name wins, and an unknown name silently gets IconOffers[0].
    /// </summary>
    public Sprite GetIconOffers(string nameIcon)
    {
        Sprite iconOffers = null;
        if (IconOffers == null || IconOffers.Count <= 0)
        {
            Debug.LogError("Cant get icon preview maps list");
            return iconOffers;
        }
        foreach (Sprite icon in IconOffers)
        {
            if (icon.name == nameIcon)
            {
                iconOffers = icon;
            }
        }

        if (iconOffers == null)
        {
            iconOffers = IconOffers[0];
        }

        return iconOffers;
    }

    /// <summary>
    /// Returns two sprites: a lower-unlock room of the same location first, then the requested
    /// room's own preview.
    /// </summary>
    public Sprite[] GetIconsPreviewLocation(RoomsBalanceData locationData)
    {
        List<RoomsBalanceData> allRoomsOfCurrentLocation = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetRoomData().ToList().FindAll(f => f.location == locationData.location);

        // Takes the first room in StaticData order with a lower unlockExp, which need not be the
        // closest one; with no such room this is null and the room's own preview is used twice.
        RoomsBalanceData upperRoomData = allRoomsOfCurrentLocation.Find(f => f.unlockExp < locationData.unlockExp);

        // GetIconPreviewMap substitutes the first preview for unknown names, so both slots are
        // non-null whenever IconPreviewMaps has sprites.
        Sprite[] locationIcons = new Sprite[] {GetIconPreviewMap(upperRoomData != null ? upperRoomData.roomIcon : locationData.roomIcon), GetIconPreviewMap(locationData.roomIcon)};
        return locationIcons;
    }

    /// <summary>
    /// Same rules as GetIconOffers: an empty list logs and returns null, the last exact match wins,
    /// and otherwise element 0 is returned without logging.
    /// </summary>
    public Sprite GetIconPreviewMap(string nameIcon)
    {
        Sprite iconMap = null;
        if (IconPreviewMaps == null || IconPreviewMaps.Count <= 0)
        {
            Debug.LogError("Cant get icon preview maps list");
            return iconMap;
        }
        foreach (Sprite icon in IconPreviewMaps)
        {
            if (icon.name == nameIcon)
            {
                iconMap = icon;
            }
        }

        if (iconMap == null)
        {
            iconMap = IconPreviewMaps[0];
        }

        return iconMap;
    }

    /// <summary>
    /// Matches when the requested name equals or contains a sprite name, and the last match in list
    /// order wins. For example, with sprites "level_1" then "level_10", a request for "level_10"
    /// matches both and returns "level_10"; with the order reversed it returns "level_1".
    /// </summary>
    public Sprite GetIconBattleResultBackgrounds(string nameIcon)
    {
        Sprite iconMap = null;
        foreach (Sprite icon in BattleResultBackgrounds)
        {
            if (icon.name == nameIcon || nameIcon.Contains(icon.name))
            {
                iconMap = icon;
            }
        }

        if (iconMap == null)
        {
	        // "level_99" still falls back to the first background, only without logging the error.
	        if (nameIcon != "level_99")
	        {
                Debug.LogError("Icon background map not found. name = " + nameIcon);
	        }
            iconMap = BattleResultBackgrounds[0];
        }

        return iconMap;
    }

    /// <summary>
    /// Searches the list passed in, not the WeaponUpgrades field, by exact name. The last match
    /// wins, and a miss logs an error and returns list[0], so the list must be non-empty.
    /// </summary>
    public Sprite GetIconWeaponUpgrades(string nameIcon, List<Sprite> list)
    {
        Sprite iconWeaponUpgrades = null;
        foreach (Sprite icon in list)
        {
            if (icon.name == nameIcon)
            {
                iconWeaponUpgrades = icon;
            }
        }

        if (iconWeaponUpgrades == null)
        {
            Debug.LogError("Icon weapon upgrades not found");
            iconWeaponUpgrades = list[0];
        }

        return iconWeaponUpgrades;
    }

    /// <summary>
    /// Behaves exactly like GetIconWeaponUpgrades apart from the logged message.
    /// </summary>
    public Sprite GetIconEquipmentUpgrades(string nameIcon, List<Sprite> list)
    {
        Sprite iconWeaponUpgrades = null;
        foreach (Sprite icon in list)
        {
            if (icon.name == nameIcon)
            {
                iconWeaponUpgrades = icon;
            }
        }

        if (iconWeaponUpgrades == null)
        {
            Debug.LogError("Icon equipment upgrades not found");
            iconWeaponUpgrades = list[0];
        }

        return iconWeaponUpgrades;
    }

    /// <summary>
    /// Only MONEY, GOLD and TICKETS select a list. A sprite matches when the requested name
    /// contains the sprite's name, and the last such sprite wins.
    /// </summary>
    public Sprite GetInnapsIcon(string nameIcon, InnapIconsTypes innapIconType)
    {
        Sprite innapIcon = null;
        List<Sprite> listSprites = null;
        switch (innapIconType)
        {
            case InnapIconsTypes.MONEY:
                listSprites = InnapMoney;
                break;
            case InnapIconsTypes.GOLD:
                listSprites = InnapGold;
                break;
            case InnapIconsTypes.TICKETS:
                listSprites = InnapTickets;
                break;
        }

        foreach (Sprite icon in listSprites)
        {
            if (nameIcon.Contains(icon.name))
            {
                innapIcon = icon;
            }
        }

        if (innapIcon == null)
        {
            // A miss logs only a warning, with the type lowercased, and returns the list's first
            // sprite.
            Debug.LogWarningFormat("Icon innaps {0} not found", innapIconType.ToString().ToLower());
            innapIcon = listSprites[0];
        }

        return innapIcon;
    }

    /// <summary>
    /// Award types outside the four cases return null.
    /// </summary>
    public Sprite IconResourses(AwardType type, ResourceIconResolution iconResolution = ResourceIconResolution.Small)
    {
        Sprite iconResourses = null;
        switch (type)
        {
            case AwardType.energyBonus:
                // Energy has no middle sprite, so Middle and every other non-Small resolution give
                // EnergyLowRes.
                iconResourses = iconResolution == ResourceIconResolution.Small ? EnergyHighRes : EnergyLowRes;
                break;
            case AwardType.moneyBonus:
				iconResourses = iconResolution == ResourceIconResolution.Small ? MoneyHighRes :  
                                iconResolution == ResourceIconResolution.Middle ? MoneyMiddleRes : MoneyLowRes;
                break;
            case AwardType.realBonus:
				iconResourses = iconResolution == ResourceIconResolution.Small ? RealHighRes :  
	                            iconResolution == ResourceIconResolution.Middle ? RealMiddleRes : RealLowRes;
                break;
            case AwardType.ticketsBonus:
				iconResourses = iconResolution == ResourceIconResolution.Small ? TicketsHighRes :  
	                            iconResolution == ResourceIconResolution.Middle ? TicketsMiddleRes : TicketsLowRes;
                break;
        }

        return iconResourses;
    }

    public Sprite GetUpgradeIcon(string upgradeType, string weaponType = "")
    {

	    Sprite upgradeIcon = null;
        // The string is parsed into UpgradeTypes by Utils.ParseEnum, with damage passed as the
        // default.
        UpgradeTypes upgradeId = Utils.ParseEnum<UpgradeTypes>(upgradeType, UpgradeTypes.damage);

        switch (upgradeId)
        {
            // Only these two types take a sniper variant: reload with weaponType "sniper" looks up
            // "reload_sniper", and any other weaponType looks up "reload".
            case UpgradeTypes.noizeaccuracy:
            case UpgradeTypes.reload:
                upgradeIcon = GetIconWeaponUpgrades(string.Format("{0}{1}", upgradeId, weaponType == "sniper" ? "_sniper" : string.Empty), WeaponUpgrades);
                break;
            case UpgradeTypes.damage:
            case UpgradeTypes.recoil:
            case UpgradeTypes.zoom:
            case UpgradeTypes.magazine:
                upgradeIcon = GetIconWeaponUpgrades(upgradeId.ToString(), WeaponUpgrades);
                break;
            // These types are looked up in EquipmentUpgrades and the ones above in WeaponUpgrades.
            // An UpgradeTypes value in neither group leaves the result null.
            case UpgradeTypes.health:
            case UpgradeTypes.armor:
            case UpgradeTypes.antihead:
            case UpgradeTypes.invis:
                upgradeIcon = GetIconEquipmentUpgrades(upgradeId.ToString(), EquipmentUpgrades);
                break;
        }

        return upgradeIcon;
    }

    /// <summary>
    /// Each tournament id maps to a period word (Day, Week or Month) and a scope word ("All" for
    /// player, "Squad" for squad). Find returns the first cup whose name contains both words and
    /// the cup type's name, or null with no fallback. Ids not handled here also return null.
    /// </summary>
    public Sprite GetTournamentCupSprite(TournamentId tournamentId, LeagueCupType cupLeagueType)
    {
        Sprite iconPlaceCup = null;

        if (IconPlaceCups == null || IconPlaceCups.Count <= 0)
        {
            Debug.LogError("Cant get cup icons list");
            return iconPlaceCup;
        }

        switch (tournamentId)
        {
            case TournamentId.PLAYER_DAY_TOURNAMENT:
                iconPlaceCup = IconPlaceCups.Find(sprite => sprite.name.Contains("Day") && sprite.name.Contains("All") && sprite.name.Contains(string.Format("{0}", cupLeagueType)));
                break;
            case TournamentId.SQUAD_DAY_TOURNAMENT:
                iconPlaceCup = IconPlaceCups.Find(sprite => sprite.name.Contains("Day") && sprite.name.Contains("Squad") && sprite.name.Contains(string.Format("{0}", cupLeagueType)));
                break;
            case TournamentId.SQUAD_MONTH_TOURNAMENT:
                iconPlaceCup = IconPlaceCups.Find(sprite => sprite.name.Contains("Month") && sprite.name.Contains("Squad") && sprite.name.Contains(string.Format("{0}", cupLeagueType)));
                break;
            case TournamentId.PLAYER_MONTH_TOURNAMENT:
                iconPlaceCup = IconPlaceCups.Find(sprite => sprite.name.Contains("Month") && sprite.name.Contains("All") && sprite.name.Contains(string.Format("{0}", cupLeagueType)));
                break;
            case TournamentId.SQUAD_WEEK_TOURNAMENT:
                iconPlaceCup = IconPlaceCups.Find(sprite => sprite.name.Contains("Week") && sprite.name.Contains("Squad") && sprite.name.Contains(string.Format("{0}", cupLeagueType)));
                break;
            case TournamentId.PLAYER_WEEK_TOURNAMENT:
                iconPlaceCup = IconPlaceCups.Find(sprite => sprite.name.Contains("Week") && sprite.name.Contains("All") && sprite.name.Contains(string.Format("{0}", cupLeagueType)));
                break;
        }

        return iconPlaceCup;
    }

    /// <summary>
    /// Converts the league id string to a cup type and the award id to a tournament through Utils,
    /// then delegates to GetTournamentCupSprite.
    /// </summary>
    public Sprite GetTournamentCupByAward(string awardId, string leagueId)
    {
        Sprite iconPlaceCup = null;
        LeagueCupType cupType = Utils.GetCupLeagueTypeById(leagueId);
        TournamentId tournament = Utils.GetTournamentIdByAward(awardId);

        iconPlaceCup = GetTournamentCupSprite(tournament, cupType);

        return iconPlaceCup;
    }

    public Sprite GetTournamentCupByAward(string awardId, LeagueId leagueId)
    {
        // Formatting the enum through string.Format gives its name, so this reuses the string
        // overload.
        return GetTournamentCupByAward(awardId, string.Format("{0}", leagueId));
    }

    /// <summary>
    /// Unlike GetTournamentCupByAward, the tournament is given directly, and only the league id
    /// goes through Utils to become a cup type.
    /// </summary>
    public Sprite GetTournamentCupByLeagueId(TournamentId tournamentId, LeagueId leagueId)
    {
        Sprite iconPlaceCup = null;
        LeagueCupType cupType = Utils.GetCupLeagueTypeById(string.Format("{0}", leagueId));

        iconPlaceCup = GetTournamentCupSprite(tournamentId, cupType);

        return iconPlaceCup;
    }

    /// <summary>
    /// String form of the overload above, passing leagueId to Utils unchanged.
    /// </summary>
    public Sprite GetTournamentCupByLeagueId(TournamentId tournamentId, string leagueId)
    {
        Sprite iconPlaceCup = null;
        LeagueCupType cupType = Utils.GetCupLeagueTypeById(leagueId);

        iconPlaceCup = GetTournamentCupSprite(tournamentId, cupType);

        return iconPlaceCup;
    }
}
