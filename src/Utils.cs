using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers shared by the lobby, the battle and the models: colours, number and time formatting, texts
/// built from localisation keys, icons by id, balance-derived values and input validation.
/// </summary>
public static class Utils
{
    #region State kept for the whole run

    /// <summary>Set once the start video has run, so scenes loaded later do not play it again.</summary>
    public static bool IsStartVideoPlayed;

    /// <summary>Shows the debug overlay (FPS, wipe panel); flipped in the settings.</summary>
    public static bool IsDebugShow;

    /// <summary>Number of loading tips (TK_LOADERADVICE_n_NAME) in the loaded language; 0 until counted.</summary>
    public static int AdvicesCount;

    /// <summary>Index of the loading tip shown; -1 until one is chosen, reset by the loading scene.</summary>
    public static int InitedStartAdvice = -1;

    #endregion

    #region Colours

    /// <summary>The colour of the palette entry, from the hex codes noted on TypeColors.</summary>
    public static Color ColorForObject(this TypeColors type)
    {
        switch (type)
        {
            case TypeColors.MONEY_GREEN: return Hex("14bc55");
            case TypeColors.MONEY_GREEN_HIGHLIGHT: return Hex("92e0b4");
            case TypeColors.GOLD_YELLOW: return Hex("eca200");
            case TypeColors.GOLD_YELLOW_HIGHLIGHT: return Hex("efba00");
            case TypeColors.NORMAL_BLUE: return Hex("1e3497");
            case TypeColors.NORMAL_BLUE_HIGHLIGHT: return Hex("75b0ef");
            case TypeColors.NORMAL_BLUE_ALPHA: return Hex("f5fbff");
            case TypeColors.NORMAL_RED: return Hex("005aff");
            case TypeColors.NORMAL_RED_HIGHLIGHT: return Hex("c7dfff");
            case TypeColors.NORMAL_GRAY: return Hex("83909f");
            case TypeColors.NORMAL_GRAY_HIGHLIGHT: return Hex("98a1aa");
            case TypeColors.UNACTIVE_BLACK: return Hex("1d1d23");
            case TypeColors.MESSAGE_TEXT_BLUE: return Hex("1e3497");
            case TypeColors.MESSAGE_INFO_ALPHA_BLUE: return Hex("edf4ff");
            case TypeColors.MESSAGE_TEXT_GRAY: return Hex("b0b8c6");
            case TypeColors.MESSAGE_TEXT_ALPHA_GRAY: return Hex("fafafa");
            case TypeColors.UNACTIVE_WHITE: return Hex("ffffff");
            case TypeColors.UNACTIVE_WHITE_HIGHLIGHT: return Hex("fdfeff");
            case TypeColors.UNACTIVE_WHITE_DARK: return Hex("ebeef1");
            case TypeColors.WHITE_ALFA30: return new Color(1f, 1f, 1f, 0.3f);
            case TypeColors.WHITE_ALFA40: return new Color(1f, 1f, 1f, 0.4f);
            case TypeColors.WHITE_ALFA60: return new Color(1f, 1f, 1f, 0.6f);
            case TypeColors.WHITE_ALFA75: return new Color(1f, 1f, 1f, 0.75f);
            case TypeColors.BATTLERESULT_WIN_BLUE: return Hex("235fff");
            case TypeColors.BATTLERESULT_FAIL_RED: return Hex("ff1717");
            default: return Color.white;
        }
    }

    /// <summary>Colour of a resource's figures: money green, gold yellow, tickets blue, the rest white.</summary>
    public static Color ColorResourses(AwardType type)
    {
        switch (type)
        {
            case AwardType.moneyBonus: return ColorForObject(TypeColors.MONEY_GREEN);
            case AwardType.realBonus: return ColorForObject(TypeColors.GOLD_YELLOW);
            case AwardType.ticketsBonus: return ColorForObject(TypeColors.NORMAL_BLUE_HIGHLIGHT);
            default: return Color.white;
        }
    }

    private static Color Hex(string rrggbb)
    {
        int v = int.Parse(rrggbb, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        return new Color(((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f, 1f);
    }

    #endregion

    #region Numbers and texts

    /// <summary>Groups thousands with spaces: 1234567 gives "1 234 567", -1500 gives "-1 500".</summary>
    public static string SweetMoney(long value)
    {
        var nfi = new NumberFormatInfo { NumberGroupSeparator = " ", NumberGroupSizes = new[] { 3 } };
        return value.ToString("#,0", nfi);
    }

    /// <summary>A statistic value as its row shows it: 45%, 3/10, 1 200, x4 or 2.5.</summary>
    public static string FormatString(float value, float valueDop, TypeStringText type)
    {
        switch (type)
        {
            case TypeStringText.percent: return string.Format("{0}%", Mathf.RoundToInt(value));
            case TypeStringText.fractional: return string.Format("{0}/{1}", Mathf.RoundToInt(value), Mathf.RoundToInt(valueDop));
            case TypeStringText.withspaces: return SweetMoney(Mathf.RoundToInt(value));
            case TypeStringText.multiplier: return "x" + value.ToString("0.#", CultureInfo.InvariantCulture);
            case TypeStringText.floatingpoint: return value.ToString("0.0", CultureInfo.InvariantCulture);
            default: return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    public static float Round(float value, int digits)
    {
        return (float) Math.Round(value, digits, MidpointRounding.AwayFromZero);
    }

    /// <summary>A price rounded to the tenth: 9.9875 gives "10", 12.34 gives "12.3".</summary>
    public static string RoundOffTenth(float value)
    {
        return Round(value, 1).ToString("0.#", CultureInfo.InvariantCulture);
    }

    public static bool IsEqual(float a, float b)
    {
        return Mathf.Approximately(a, b);
    }

    /// <summary>
    /// An angle brought into (-180, 180] and clamped to [min, max], so an euler angle of 350 counts as -10:
    /// ClampAngle(350, -45, 45) gives -10, ClampAngle(300, -45, 45) gives -45.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        angle %= 360f;
        if (angle > 180f) angle -= 360f;
        else if (angle <= -180f) angle += 360f;
        return Mathf.Clamp(angle, min, max);
    }

    public static string GetTextFirstUpper(string text)
    {
        if (string.IsNullOrEmpty(text)) return text ?? string.Empty;
        return char.ToUpper(text[0]) + text.Substring(1);
    }

    /// <summary>1 to 3999 in Roman numerals (achievement levels); other values as plain digits.</summary>
    public static string ToRoman(int number)
    {
        if (number < 1 || number > 3999) return number.ToString();
        int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
        var sb = new StringBuilder();
        for (int i = 0; i < values.Length; i++)
        {
            while (number >= values[i])
            {
                sb.Append(numerals[i]);
                number -= values[i];
            }
        }
        return sb.ToString();
    }

    public static bool IsNullOrEmpty(string value)
    {
        return string.IsNullOrEmpty(value);
    }

    public static bool IsNullOrEmpty<T>(IEnumerable<T> items)
    {
        return items == null || !items.Any();
    }

    /// <summary>Appends every entry of a balance table to a working list.</summary>
    public static void AddLists<T>(List<T> target, ReadOnlyCollection<T> source)
    {
        if (target == null || source == null) return;
        target.AddRange(source);
    }

    /// <summary>
    /// Parses an enum member by name (case-insensitive); an empty, unknown or numeric string gives the fallback.
    /// </summary>
    public static T ParseEnum<T>(this string value, T defaultValue) where T : struct
    {
        if (string.IsNullOrEmpty(value)) return defaultValue;
        T result;
        if (Enum.TryParse(value.Trim(), true, out result) && Enum.IsDefined(typeof(T), result)
            && !char.IsDigit(value.Trim()[0]) && value.Trim()[0] != '-')
        {
            return result;
        }
        return defaultValue;
    }

    /// <summary>
    /// The age in whole years, as of today, of someone born on the given day, month and year.
    /// </summary>
    public static int GetAgeFromBirthDate(int day, int month, int year)
    {
        DateTime now = DateTime.Now;
        int age = now.Year - year;
        if (now.Month < month || (now.Month == month && now.Day < day))
        {
            age--;
        }
        return age;
    }

    /// <summary>The gun model's name for a weapon type, offline: "weapon_svd" gives "svd".</summary>
    public static string ParseWeaponTypeForModel3d(WeaponType weaponType)
    {
        const string prefix = "weapon_";
        string name = weaponType.ToString();
        return name.StartsWith(prefix) ? name.Substring(prefix.Length) : name;
    }

    #endregion

    #region Time

    /// <summary>The Unix epoch in UTC; server times are milliseconds or seconds from it.</summary>
    public static DateTime GetUnixStartTime()
    {
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }

    /// <summary>Seconds split into { hours, minutes, seconds }: 3725 gives { 1, 2, 5 }; negative counts as 0.</summary>
    public static int[] TimeToFormat(int seconds)
    {
        if (seconds < 0) seconds = 0;
        return new[] { seconds / 3600, seconds % 3600 / 60, seconds % 60 };
    }

    /// <summary>
    /// Seconds left until the next unit restores when one unit takes <paramref name="timeout"/> seconds and
    /// <paramref name="elapsed"/> have passed since counting began.
    /// </summary>
    public static long lostTime(float timeout, long elapsed)
    {
        long period = (long) timeout;
        if (period <= 0) return 0;
        if (elapsed < 0) elapsed = 0;
        return period - elapsed % period;
    }

    /// <summary>A duration in seconds as its two largest units: "1d 4h", "2h 5m", "3m 20s", "45s".</summary>
    public static string StringTimeFormat(long seconds)
    {
        if (seconds < 0) seconds = 0;
        var span = TimeSpan.FromSeconds(seconds);
        string d = Localization.CheckKey("TK_D_NAME"), h = Localization.CheckKey("TK_H_NAME"),
            m = Localization.CheckKey("TK_M_NAME"), s = Localization.CheckKey("TK_S_NAME");
        if (span.Days > 0) return string.Format("{0}{1} {2}{3}", span.Days, d, span.Hours, h);
        if (span.Hours > 0) return string.Format("{0}{1} {2}{3}", span.Hours, h, span.Minutes, m);
        if (span.Minutes > 0) return string.Format("{0}{1} {2}{3}", span.Minutes, m, span.Seconds, s);
        return string.Format("{0}{1}", span.Seconds, s);
    }

    /// <summary>"5 days" in the loaded language, with the plural form the number takes.</summary>
    public static string GetDaysLocalized(int count)
    {
        return string.Format("{0} {1}", count, Localization.CheckKey(PluralKey("TK_DAYS", count)));
    }

    /// <summary>The title of another day's slot of the daily bonus: how many days it lies from today.</summary>
    public static string GetDaySince(int currentDayNumber, int dayNumber)
    {
        return GetDaysLocalized(Math.Abs(dayNumber - currentDayNumber));
    }

    /// <summary>"3 battles" in the loaded language; the count always comes first, then one space.</summary>
    public static string GetBattlesLocalized(int count, bool isFirstUpper = false)
    {
        string word = Localization.CheckKey(PluralKey("TK_BATTLES", count));
        return string.Format("{0} {1}", count, isFirstUpper ? GetTextFirstUpper(word) : word);
    }

    /// <summary>
    /// The key of the plural form a count takes: _ONE_NAME (1, 21, 31 …), _FEW_NAME (2–4, 22–24 …) or
    /// _MANY_NAME (0, 5–20, 25–30 …). English texts fill _FEW_ and _MANY_ alike.
    /// </summary>
    private static string PluralKey(string prefix, int count)
    {
        int n = Math.Abs(count) % 100;
        int n10 = n % 10;
        string form = n10 == 1 && n != 11 ? "ONE" : (n10 >= 2 && n10 <= 4 && (n < 12 || n > 14) ? "FEW" : "MANY");
        return string.Format("{0}_{1}_NAME", prefix, form);
    }

    /// <summary>"2 place" for a battle result.</summary>
    public static string GetPlaceTitle(int place)
    {
        return string.Format("{0} {1}", place, Localization.CheckKey("TK_PLACE_NAME")).ToUpper();
    }

    #endregion

    #region Input

    private static readonly Regex NameChars = new Regex(@"^[A-Za-z0-9А-Яа-яЁё _\-]*$");

    /// <summary>
    /// A player's or squad's name: <paramref name="minLength"/> to <paramref name="maxLength"/> characters of
    /// Latin or Cyrillic letters, digits, space, '_' and '-', not starting with a space and with no double
    /// space. With a minimum of 0 an empty text passes (checked while typing).
    /// </summary>
    public static bool ValidationsName(string name, int minLength, int maxLength)
    {
        if (name == null) return false;
        if (name.Length < minLength || name.Length > maxLength) return false;
        if (name.Length == 0) return true;
        if (name[0] == ' ' || name.Contains("  ")) return false;
        return NameChars.IsMatch(name);
    }

    /// <summary>
    /// A squad slogan or chat message: <paramref name="minLength"/> to <paramref name="maxLength"/>
    /// characters, no control characters and no '&lt;' or '&gt;' (the texts are shown as rich text).
    /// </summary>
    public static bool ValidationsSquadSlogan(string text, int minLength, int maxLength)
    {
        if (text == null) return false;
        if (text.Length < minLength || text.Length > maxLength) return false;
        foreach (char c in text)
        {
            if (char.IsControl(c) || c == '<' || c == '>') return false;
        }
        return true;
    }

    private const float ButtonClickDelaySeconds = 0.5f;
    private static float _lastButtonClickTime = float.MinValue;

    /// <summary>True (and the click counts) when half a second has passed since the last counted click.</summary>
    public static bool CheckButtonClickDelay()
    {
        float now = Time.realtimeSinceStartup;
        if (now - _lastButtonClickTime < ButtonClickDelaySeconds) return false;
        _lastButtonClickTime = now;
        return true;
    }

    #endregion

    #region Icons

    /// <summary>The chevron of a rank level, from Resources "Icons/Ranks/rank_&lt;level&gt;".</summary>
    public static Sprite GetRankIconByLevel(int level)
    {
        return LoadSprite("Icons/Ranks/rank_" + level);
    }

    /// <summary>The chevron of a rank level in the league the skill rating puts the player in.</summary>
    public static Sprite GetRankIconByLevel(int level, int skillRating)
    {
        var tournaments = GameEnvironment.Instance.TournamentsModel;
        return tournaments == null
            ? GetRankIconByLevel(level)
            : GetRankIconByLevel(level, tournaments.GetLeagueId(skillRating, true));
    }

    /// <summary>A league's own chevron ("Icons/Ranks/&lt;league&gt;/rank_&lt;level&gt;"), else the plain one.</summary>
    public static Sprite GetRankIconByLevel(int level, LeagueId leagueId)
    {
        Sprite icon = leagueId == LeagueId.none ? null : LoadSprite(string.Format("Icons/Ranks/{0}/rank_{1}", leagueId, level));
        return icon != null ? icon : GetRankIconByLevel(level);
    }

    /// <summary>A player's avatar by id ("Icons/Avatars/&lt;id&gt;"); an unknown id gets the default one.</summary>
    public static Sprite GetPlayerAvatarById(string avatarId)
    {
        Sprite icon = string.IsNullOrEmpty(avatarId) ? null : LoadSprite("Icons/Avatars/" + avatarId);
        return icon != null ? icon : LoadSprite("Icons/Avatars/default");
    }

    /// <summary>A squad's emblem by id ("Icons/Emblems/&lt;id&gt;"); an unknown id gets the default one.</summary>
    public static Sprite GetSquadEmblemById(string emblemId)
    {
        Sprite icon = string.IsNullOrEmpty(emblemId) ? null : GetSquadEmblemIconByName(emblemId);
        return icon != null ? icon : GetSquadEmblemIconByName("default_emblem");
    }

    public static Sprite GetSquadEmblemIconByName(string name)
    {
        return LoadSprite("Icons/Emblems/" + name);
    }

    private static Sprite LoadSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    #endregion

    #region Tournaments

    /// <summary>The cup of a league id: "league_gold_player" (or "…_squad", "…_player_3") gives Gold.</summary>
    public static LeagueCupType GetCupLeagueTypeById(string leagueId)
    {
        string id = (leagueId ?? string.Empty).ToLowerInvariant();
        if (id.Contains("diamond")) return LeagueCupType.Diamond;
        if (id.Contains("platinum")) return LeagueCupType.Platinum;
        if (id.Contains("gold")) return LeagueCupType.Gold;
        if (id.Contains("silver")) return LeagueCupType.Silver;
        if (id.Contains("bronze")) return LeagueCupType.Bronze;
        return LeagueCupType.Wood;
    }

    public static LeagueCupType GetCupLeagueTypeById(LeagueId leagueId)
    {
        return GetCupLeagueTypeById(leagueId.ToString());
    }

    /// <summary>The tournament a cup award belongs to: "award_week_squads_top2" gives SQUAD_WEEK_TOURNAMENT.</summary>
    public static TournamentId GetTournamentIdByAward(string awardId)
    {
        string id = (awardId ?? string.Empty).ToLowerInvariant();
        bool squads = id.Contains("squad");
        bool players = id.Contains("player");
        if (!squads && !players) return TournamentId.NONE;
        if (id.Contains("_day_")) return squads ? TournamentId.SQUAD_DAY_TOURNAMENT : TournamentId.PLAYER_DAY_TOURNAMENT;
        if (id.Contains("_week_")) return squads ? TournamentId.SQUAD_WEEK_TOURNAMENT : TournamentId.PLAYER_WEEK_TOURNAMENT;
        if (id.Contains("_month_")) return squads ? TournamentId.SQUAD_MONTH_TOURNAMENT : TournamentId.PLAYER_MONTH_TOURNAMENT;
        return TournamentId.NONE;
    }

    /// <summary>The analytics item name of a cup award: "award_day_players_top1" gives "cup_day_players_top1".</summary>
    public static string GetCupAwardAnalyticsName(string awardId)
    {
        const string prefix = "award_";
        string id = awardId ?? string.Empty;
        return "cup_" + (id.StartsWith(prefix) ? id.Substring(prefix.Length) : id);
    }

    #endregion

    #region Mastering (the rooms of one location are its tiers, ordered by unlockExp)

    /// <summary>The tier the player's points reach: the last room whose unlockExp is at most the points.</summary>
    public static int GetMasteringIndex(List<RoomsBalanceData> rooms, MasteringDeserializeData mastering)
    {
        var tiers = Tiers(rooms);
        int exp = mastering != null ? mastering.exp : 0;
        int index = 0;
        for (int i = 0; i < tiers.Count; i++)
        {
            if (tiers[i].unlockExp <= exp) index = i;
        }
        return index;
    }

    /// <summary>The points at which the reached tier began.</summary>
    public static int GetPrevMasteringValue(List<RoomsBalanceData> rooms, MasteringDeserializeData mastering)
    {
        var tiers = Tiers(rooms);
        return tiers.Count == 0 ? 0 : tiers[GetMasteringIndex(rooms, mastering)].unlockExp;
    }

    /// <summary>The points the next tier needs; at the last tier, that tier's own points.</summary>
    public static int GetNextMasteringValue(List<RoomsBalanceData> rooms, MasteringDeserializeData mastering)
    {
        var tiers = Tiers(rooms);
        if (tiers.Count == 0) return 0;
        int index = Math.Min(GetMasteringIndex(rooms, mastering) + 1, tiers.Count - 1);
        return tiers[index].unlockExp;
    }

    /// <summary>Stars shown for the location: the tier reached.</summary>
    public static int GetMasteringSliderValue(List<RoomsBalanceData> rooms, MasteringDeserializeData mastering)
    {
        return GetMasteringIndex(rooms, mastering);
    }

    /// <summary>
    /// The slider of the reached tier: where it starts, its width and the points inside it. At the last tier
    /// the width is 0, which hides the slider.
    /// </summary>
    public static ValuesMasteringSlader GetDiffMastering(List<RoomsBalanceData> rooms, MasteringDeserializeData mastering)
    {
        int prev = GetPrevMasteringValue(rooms, mastering);
        int next = GetNextMasteringValue(rooms, mastering);
        int exp = mastering != null ? mastering.exp : 0;
        return new ValuesMasteringSlader
        {
            preBorder = prev,
            diffBorders = next - prev,
            diffPointBorder = Math.Max(0, exp - prev)
        };
    }

    private static List<RoomsBalanceData> Tiers(List<RoomsBalanceData> rooms)
    {
        return rooms == null ? new List<RoomsBalanceData>() : rooms.OrderBy(r => r.unlockExp).ToList();
    }

    #endregion

    #region Weapons, equipment and camouflages

    /// <summary>Accuracy on the 0–100 scale of the weapon card (same formula as the lobby's).</summary>
    public static float AccurValueCharacter(WeaponBalanceData weapon)
    {
        if (weapon.type == TypeWeapon.sniper.ToString())
            return WeaponLobbyModel.MAX_VALUE_NOIZEACCURACY - (weapon.noiseScaleX + weapon.noiseScaleY) * weapon.noiseScaleZ * 7;
        return WeaponLobbyModel.MAX_VALUE_NOIZEACCURACY - (weapon.noiseScaleX + weapon.noiseScaleY) * weapon.noiseScaleZ * 10
               - weapon.spreadBullet * weapon.spreadInc * weapon.spreadReturn * 4000;
    }

    /// <summary>Recoil on the 0–100 scale (higher means less recoil).</summary>
    public static float RecoilValueCharacter(WeaponBalanceData weapon)
    {
        if (weapon.type == TypeWeapon.sniper.ToString())
            return WeaponLobbyModel.MAX_VALUE_RECOIL - (Mathf.Abs(weapon.recoilLeft) + Mathf.Abs(weapon.recoilRight) + Mathf.Abs(weapon.recoilTop)) * weapon.recoilStartTimeout;
        return WeaponLobbyModel.MAX_VALUE_RECOIL - (Mathf.Abs(weapon.recoilLeftMax) + Mathf.Abs(weapon.recoilRightMax) + Mathf.Abs(weapon.recoilTopMax)) * weapon.recoilStartTimeout * 10;
    }

    /// <summary>Reload speed on the card's scale.</summary>
    public static float SpeedValueCharacter(WeaponBalanceData weapon)
    {
        if (weapon.type == TypeWeapon.sniper.ToString())
            return WeaponLobbyModel.MAX_VALUE_RELOAD_SNIPER * (1 - (weapon.reloadTimeout + weapon.cage * weapon.shootTimeout) / 24) + 20;
        return WeaponLobbyModel.MAX_VALUE_RELOAD_RIFLE * (1 - weapon.reloadTimeout / 5);
    }

    /// <summary>Accuracy with one upgrade tier's offsets added (the spread terms stay the weapon's own).</summary>
    public static int AccurValueCharacterUp(WeaponBalanceData weapon, WeaponUpgradesBalanceData upgrade)
    {
        float x = weapon.noiseScaleX + upgrade.noiseScaleX, y = weapon.noiseScaleY + upgrade.noiseScaleY, z = weapon.noiseScaleZ + upgrade.noiseScaleZ;
        if (weapon.type == TypeWeapon.sniper.ToString())
            return (int) (WeaponUpgradesModel.MAX_VALUE_NOIZEACCURACY - (x + y) * z * 7);
        return (int) (WeaponUpgradesModel.MAX_VALUE_NOIZEACCURACY - (x + y) * z * 10 - weapon.spreadBullet * weapon.spreadInc * weapon.spreadReturn * 4000);
    }

    public static int RecoilValueCharacterUp(WeaponBalanceData weapon, WeaponUpgradesBalanceData upgrade)
    {
        float start = weapon.recoilStartTimeout + upgrade.recoilStartTimeout;
        if (weapon.type == TypeWeapon.sniper.ToString())
            return (int) (WeaponUpgradesModel.MAX_VALUE_RECOIL - (Mathf.Abs(weapon.recoilLeft + upgrade.recoilLeft) + Mathf.Abs(weapon.recoilRight + upgrade.recoilRight)
                                                               + Mathf.Abs(weapon.recoilTop + upgrade.recoilTop)) * start);
        return (int) (WeaponUpgradesModel.MAX_VALUE_RECOIL - (Mathf.Abs(weapon.recoilLeftMax + upgrade.recoilLeftMax) + Mathf.Abs(weapon.recoilRightMax + upgrade.recoilRightMax)
                                                           + Mathf.Abs(weapon.recoilTopMax + upgrade.recoilTopMax)) * start * 10);
    }

    public static int SpeedValueCharacterUp(WeaponBalanceData weapon, WeaponUpgradesBalanceData upgrade)
    {
        float reload = weapon.reloadTimeout + upgrade.reloadTimeout;
        if (weapon.type == TypeWeapon.sniper.ToString())
        {
            float cage = weapon.cage + upgrade.cage, shoot = weapon.shootTimeout + upgrade.shootTimeout;
            return (int) (WeaponUpgradesModel.MAX_VALUE_RELOAD_SNIPER * (1 - (reload + cage * shoot) / 24) + 20);
        }
        return (int) (WeaponUpgradesModel.MAX_VALUE_RELOAD_RIFLE * (1 - reload / 5));
    }

    /// <summary>A zoom value as the cards show it: whole units.</summary>
    public static float ConvertZoomValues(float zoom)
    {
        return Mathf.Round(zoom);
    }

    /// <summary>A weapon characteristic as its row shows it: zoom as "x4", the others as whole numbers.</summary>
    public static string GetWeaponUpgradeValue(UpgradeTypes type, float value)
    {
        if (type == UpgradeTypes.zoom) return FormatString(value, 0, TypeStringText.multiplier);
        return Mathf.RoundToInt(value).ToString();
    }

    /// <summary>An equipment characteristic: head protection as a percentage, invisibility in seconds, the rest whole.</summary>
    public static string GetEquipmentUpgradeValue(UpgradeTypes type, float value)
    {
        switch (type)
        {
            case UpgradeTypes.antihead: return string.Format("{0}%", Mathf.RoundToInt(value * 100f));
            case UpgradeTypes.invis: return string.Format("{0} {1}", value.ToString("0.#", CultureInfo.InvariantCulture), Localization.CheckKey("TK_SEC_NAME"));
            default: return Mathf.RoundToInt(value).ToString();
        }
    }

    /// <summary>The bonuses a camouflage can give, in the order the cards show them.</summary>
    private static readonly TypeValuesCamouflage[] CamouflageBonusOrder = { TypeValuesCamouflage.Points, TypeValuesCamouflage.Money, TypeValuesCamouflage.Damage, TypeValuesCamouflage.Health, TypeValuesCamouflage.Locator, TypeValuesCamouflage.Inviz };

    /// <summary>One line per bonus a camouflage gives, in the form the cards use ("+10% POINTS"); absent ones empty.</summary>
    public static string[] GetCamouflageBonusesText(CamouflageViewData camouflage)
    {
        var values = camouflage != null && camouflage.values != null ? camouflage.values : new List<ValuesCamouflageViewData>();
        return BonusLines(CamouflageBonusOrder.Select(type => values.Find(v => v.type == type)?.value ?? 0).ToArray());
    }

    /// <summary>A weapon camouflage's bonuses on one line, or one per line.</summary>
    public static string GetWeaponCamouflageBonusesText(WeaponCamouflagesBalanceData camouflage, bool isMultiline)
    {
        if (camouflage == null) return string.Empty;
        return JoinBonuses(isMultiline, camouflage.pointsFactorAdd, camouflage.moneyFactorAdd, camouflage.damageFactorAdd, camouflage.healthFactorAdd, camouflage.threatLocatorTime);
    }

    /// <summary>An armour camouflage's bonuses on one line, or one per line.</summary>
    public static string GetArmoryCamouflageBonusesText(ArmoryCamouflagesBalanceData camouflage, bool isMultiline)
    {
        if (camouflage == null) return string.Empty;
        return JoinBonuses(isMultiline, camouflage.pointsFactorAdd, camouflage.moneyFactorAdd, camouflage.damageFactorAdd, camouflage.healthFactorAdd, camouflage.threatLocatorTime, camouflage.invisible);
    }

    /// <summary>The text of each bonus value given in <see cref="CamouflageBonusOrder"/>; a value not above 0 gives an empty line.</summary>
    private static string[] BonusLines(float[] values)
    {
        return values.Select((value, i) => value > 0 ? BonusText(CamouflageBonusOrder[i], value) : string.Empty).ToArray();
    }

    private static string JoinBonuses(bool isMultiline, params float[] values)
    {
        return string.Join(isMultiline ? "\n" : ", ", BonusLines(values).Where(l => !string.IsNullOrEmpty(l)));
    }

    /// <summary>Factors are fractions (0.1 is +10%); locator time is in milliseconds, invisibility in seconds.</summary>
    private static string BonusText(TypeValuesCamouflage type, float value)
    {
        string sec = Localization.CheckKey("TK_SEC_NAME").ToUpper();
        switch (type)
        {
            case TypeValuesCamouflage.Points: return string.Format("+{0}% {1}", (int) (value * 100), Localization.CheckKey("TK_CAMFACTOR_POINTS_NAME").ToUpper());
            case TypeValuesCamouflage.Money: return string.Format("+{0}% {1}", (int) (value * 100), Localization.CheckKey("TK_CAMFACTOR_MONEY_NAME").ToUpper());
            case TypeValuesCamouflage.Damage: return string.Format("+{0}% {1}", (int) (value * 100), Localization.CheckKey("TK_CAMFACTOR_DAMAGE_NAME").ToUpper());
            case TypeValuesCamouflage.Health: return string.Format("+{0}% {1}", (int) (value * 100), Localization.CheckKey("TK_CAMFACTOR_HEALTH_NAME").ToUpper());
            case TypeValuesCamouflage.Locator: return string.Format("+{0} {1} {2}", value / 1000f, sec, Localization.CheckKey("TK_CAMFACTOR_LOCATORTIME_NAME").ToUpper());
            case TypeValuesCamouflage.Inviz: return string.Format("+{0} {1} {2}", value, sec, Localization.CheckKey("TK_ARMORPROPERTY_INVIZ_NAME").ToUpper());
            default: return string.Empty;
        }
    }

    /// <summary>The label keys of the weapon statistics table: battles, wins, kills, headshots, accuracy, upgrades.</summary>
    public static List<string> ListTableWeaponStatistic()
    {
        return new List<string> { "TK_STAT_BATTLES_NAME", "TK_STAT_WINS_NAME", "TK_STAT_KILLS_NAME", "TK_STAT_HEADSHOTS_NAME", "TK_STAT_ACCURACY_NAME", "TK_STAT_UPGRADES_NAME" };
    }

    /// <summary>The label keys of the armour statistics table: battles, hits taken, upgrades.</summary>
    public static List<string> ListTableArmorStatistic()
    {
        return new List<string> { "TK_STAT_BATTLES_NAME", "TK_STAT_HITS_NAME", "TK_STAT_UPGRADES_NAME" };
    }

    /// <summary>The label keys of the general table: battles, wins, rifle and sniper accuracy, kills, headshots.</summary>
    public static List<string> ListTableGeneralPlayerStatistic()
    {
        return new List<string> { "TK_STAT_BATTLES_NAME", "TK_STAT_WINS_NAME", "TK_ACCURACY_RIFLE_NAME", "TK_ACCURACY_SNIPER_NAME", "TK_STAT_KILLS_NAME", "TK_STAT_HEADSHOTS_NAME" };
    }

    /// <summary>Tickets (spent on battle abilities) open once the player's rank unlocks the first ability.</summary>
    public static bool IsUnlockTickets()
    {
        var environment = GameEnvironment.Instance;
        var settings = environment.StaticData != null ? environment.StaticData.GetSettings() : null;
        var battle = settings != null ? settings.battle : null;
        if (battle == null || environment.Player == null) return false;
        int unlockLevel = Math.Min(battle.positionUnlockLevel, Math.Min(battle.nightVisionUnlockLevel, battle.grenadeUnlockLevel));
        return environment.Player.GetCurrentRankLevel() >= unlockLevel;
    }

    #endregion

    #region Prices

    /// <summary>
    /// The price of an in-app pack: on a phone the store's price with its currency at the given size, on a
    /// social site the price in the site's currency (with its name when asked). isFractional keeps tenths.
    /// </summary>
    public static string GetPackStorePrice(InappsBalanceData inapp, bool isFractional, int mobileCurrencyFontSize, bool isAddValuteTypeText)
    {
        if (inapp == null) return string.Empty;
        PlatformSocial platform = GameEnvironment.Instance.SocialGateway != null ? GameEnvironment.Instance.SocialGateway.GetPlatform() : PlatformSocial.editor;
        if (platform == PlatformSocial.android || platform == PlatformSocial.ios)
        {
            string mobilePrice = isFractional ? RoundOffTenth(inapp.mobileStorePrice) : ((int) inapp.mobileStorePrice).ToString();
            return string.Format("<size={0}>{1}</size> {2}", mobileCurrencyFontSize, inapp.mobileStoreCurrency, mobilePrice);
        }
        if (isFractional && !isAddValuteTypeText) return RoundOffTenth(inapp.storePrice);
        int storePrice = (int) inapp.storePrice;
        return isAddValuteTypeText ? GetStorePriceText(storePrice) : storePrice.ToString();
    }

    /// <summary>A social site's price with the name of its currency: "10 votes" (key TK_STORECURRENCY_&lt;PLATFORM&gt;_NAME).</summary>
    public static string GetStorePriceText(int price)
    {
        PlatformSocial platform = GameEnvironment.Instance.SocialGateway != null ? GameEnvironment.Instance.SocialGateway.GetPlatform() : PlatformSocial.editor;
        string key = string.Format("TK_STORECURRENCY_{0}_NAME", platform.ToString().ToUpperInvariant());
        return Localization.IsKeyExist(key) ? string.Format("{0} {1}", price, Localization.CheckKey(key)) : price.ToString();
    }

    #endregion

    #region Scene objects, layout and textures

    /// <summary>
    /// Logs an error when an object a script needs was not found; <paramref name="ownerName"/> is the name
    /// of the object whose script looked it up.
    /// </summary>
    public static void CheckNullObjects(UnityEngine.Object obj, string ownerName)
    {
        if (obj == null)
        {
            Debug.LogErrorFormat("{0}: a required object is missing. Check the scene.", ownerName);
        }
    }

    /// <summary>Runs an action on the next frame (start it with StartCoroutine).</summary>
    public static IEnumerator ExecuteNextFrameRoutine(Action action)
    {
        yield return null;
        if (action != null) action();
    }

    /// <summary>Rebuilds the canvases after the layout's children changed, at the end of the frame or on the next one.</summary>
    public static IEnumerator RebuildLayoutGroups(this RectTransform rect, bool isWaitForEndOfFrame)
    {
        if (isWaitForEndOfFrame) yield return new WaitForEndOfFrame();
        else yield return null;
        if (rect == null) yield break;
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>Blinks a graphic: fades it out and back <paramref name="countLoops"/> times, each fade taking blickTimePart seconds.</summary>
    public static void BlickGraphic(Image image, float blickTimePart, int countLoops)
    {
        if (image == null) return;
        DOTween.Kill(image);
        image.SetAlpha(1f);
        image.DOFade(0f, blickTimePart).SetLoops(countLoops * 2, LoopType.Yoyo).SetId(image);
    }

    /// <summary>
    /// A copy of a texture at size × size (textures may be crunched, so it is drawn anew, not read back).
    /// The engine here keeps no pixels, so only the size and name carry over.
    /// </summary>
    public static Texture ResizeTextureCrunchedSupport(Texture2D source, int size)
    {
        if (source == null) return null;
        return new Texture2D(size, size) { name = source.name };
    }

    /// <summary>The weapon's texture overlaid with a camouflage, as a new texture of the weapon's size.</summary>
    public static Texture GetGenerateMixedTexture(Texture2D baseTexture, Texture2D camouflage)
    {
        if (baseTexture == null) return camouflage;
        return new Texture2D(baseTexture.width, baseTexture.height) { name = baseTexture.name + "_" + (camouflage != null ? camouflage.name : "none") };
    }

    /// <summary>
    /// The camouflage laid on the weapon's texture only where the mask allows, drawn into the given target
    /// texture (sized to the weapon's texture), which is returned.
    /// </summary>
    public static Texture SetGenerateMixedTexture(Texture2D target, Texture2D baseTexture, Texture2D camouflage, Texture2D mask)
    {
        if (baseTexture == null) return target;
        if (target == null) target = new Texture2D(baseTexture.width, baseTexture.height);
        target.width = baseTexture.width;
        target.height = baseTexture.height;
        target.name = baseTexture.name + "_" + (camouflage != null ? camouflage.name : "none") + (mask != null ? "_masked" : string.Empty);
        return target;
    }

    #endregion
}
