using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Persists player settings and game state in Unity PlayerPrefs, with PlayerPrefsX for long, bool
/// and string-array values, all through static calls with no cached state. Most keys are the names
/// of PrefsType members, while localization versions use a per-language key instead. Toggle
/// settings are stored as 0 or 1 and are written with their default on first read. A main offer is
/// spread over five keys and counts as absent while its id is empty. League groups live in one flat
/// string array, four entries per tournament.
/// </summary>
public class Prefs
{
    /// <summary>
    /// Stored keys are these member names as text, so renaming a member changes its key and leaves
    /// earlier saved values unread.
    /// </summary>
    public enum PrefsType
    {
        SettingsSFXFlag,
        SettingsMusicFlag,
        SettingsInvertAxisX,
        SettingsInvertAxisY,
        NewsArray,
        SenseValue,
        TournamentsArray,
        LangCode,
        IsFirstDie,
        IsShowSocialMobileAuthorized,
        DailyVisitAwardsDay,

        OfferId,
        OfferLiveTimestamp,
        OfferFinishTimestamp,
        OfferCount,
        OfferIsTimeoutDelayFlag,
        OfferDecreaseCountTimestamp,

        ApplicationQuitTimestamp,
        BundlesVersion,
        LocalizationVersion,
        IsAlwaysMaxZoom
    }

    /// <summary>
    /// Formats the member as its name, e.g. PrefsType.LangCode gives the key "LangCode".
    /// </summary>
    static string GetString(PrefsType type)
    {
        return String.Format("{0}", type);
    }

    public static void SetBundlesVersion(string version)
    {
        PlayerPrefs.SetString(GetString(PrefsType.BundlesVersion), version);
    }

    /// <summary>
    /// Keys on the language code, e.g. "en" stores under "en_version", so each language keeps its
    /// own version.
    /// </summary>
    public static void SetLocalizationVersion(string version, string langCode)
    {
        PlayerPrefs.SetString(string.Format("{0}_version", langCode), version);
    }

    /// <summary>
    /// Returns "0" when nothing was saved, so a fresh install reports bundle version "0"; the
    /// localization getter below does the same per language.
    /// </summary>
    public static string GetBundlesVersion()
    {
        return PlayerPrefs.GetString(GetString(PrefsType.BundlesVersion), "0");
    }

    public static string GetLocalizationVersion(string langCode)
    {
        return PlayerPrefs.GetString(string.Format("{0}_version", langCode), "0");
    }

    public static void SetApplicationQuitTimestamp(long timestamp)
    {
        PlayerPrefsX.SetLong(GetString(PrefsType.ApplicationQuitTimestamp), timestamp);
    }

    public static long GetApplicationQuitTimestamp()
    {
        return PlayerPrefsX.GetLong(GetString(PrefsType.ApplicationQuitTimestamp), 0);
    }

    /// <summary>
    /// Only blanks the id; the timestamps and count stay stored, but GetMainOffer ignores them
    /// while the id is empty.
    /// </summary>
    public static void ClearMainOffer()
    {
        PlayerPrefs.SetString(GetString(PrefsType.OfferId), string.Empty);
    }

    /// <summary>
    /// Writes all five offer keys, then returns the offer as read back through GetMainOffer, so an
    /// empty id yields the zeroed offer.
    /// </summary>
    public static MainOfferData SetNewMainOffer(string id, long liveEndTimestamp, long finishTimestamp, int count, long nextCountDecreaseTimestamp)
    {
        PlayerPrefs.SetString(GetString(PrefsType.OfferId), id);
        PlayerPrefsX.SetLong(GetString(PrefsType.OfferLiveTimestamp), liveEndTimestamp);
        PlayerPrefsX.SetLong(GetString(PrefsType.OfferFinishTimestamp), finishTimestamp);
        PlayerPrefsX.SetInt(GetString(PrefsType.OfferCount), count);
        PlayerPrefsX.SetLong(GetString(PrefsType.OfferDecreaseCountTimestamp), nextCountDecreaseTimestamp);

        return GetMainOffer();
    }

    public static void DecreaseMainOfferCount(int count)
    {
        var resultCount = PlayerPrefs.GetInt(GetString(PrefsType.OfferCount), 0);
        // Clamps between zero and the stored count, so the count never rises: stored 3 minus 5
        // gives 0, and a negative argument such as -2 gives 5, which is clamped back to 3.
        resultCount = Mathf.Clamp(resultCount - count, 0, resultCount);
        PlayerPrefs.SetInt(GetString(PrefsType.OfferCount), resultCount);
    }

    public static void SetDecreaseCountTimestamp(long decreaseCountTimestamp)
    {
        PlayerPrefsX.SetLong(GetString(PrefsType.OfferDecreaseCountTimestamp), decreaseCountTimestamp);
    }

    /// <summary>
    /// Updates only the two timestamps, keeping the id and count.
    /// </summary>
    public static void SetMainOfferTime(long liveEndTimestamp, long finishTimestamp)
    {
        PlayerPrefsX.SetLong(GetString(PrefsType.OfferLiveTimestamp), liveEndTimestamp);
        PlayerPrefsX.SetLong(GetString(PrefsType.OfferFinishTimestamp), finishTimestamp);
    }

    public static void SetMainOfferTimeoutDelayFlag(bool isTimeoutDelay)
    {
        PlayerPrefsX.SetBool(GetString(PrefsType.OfferIsTimeoutDelayFlag), isTimeoutDelay);
    }

    public static bool IsMainOfferTimeoutDelayFlag()
    {
        return PlayerPrefsX.GetBool(GetString(PrefsType.OfferIsTimeoutDelayFlag), false);
    }

    public static MainOfferData GetMainOffer()
    {
        var id = PlayerPrefs.GetString(GetString(PrefsType.OfferId), string.Empty);
        MainOfferData result = null;

        // No offer is represented by an empty id with zero times and count, never by null, so
        // callers need not null-check the result.
        if (string.IsNullOrEmpty(id))
        {
            result = new MainOfferData(string.Empty, 0L, 0L, 0, 0L);
        }
        else
        {
            result = new MainOfferData(
                id,
                PlayerPrefsX.GetLong(GetString(PrefsType.OfferLiveTimestamp)),
                PlayerPrefsX.GetLong(GetString(PrefsType.OfferFinishTimestamp)),
                PlayerPrefs.GetInt(GetString(PrefsType.OfferCount)),
                PlayerPrefsX.GetLong(GetString(PrefsType.OfferDecreaseCountTimestamp)));
        }

        return result;
    }

    // DailyVisit
    public static int GetDailyVisitAwardsDay()
    {
        // Returns -1 when no day has been stored, the same value SetDailyVisitAwardsDay writes for
        // null.
        return PlayerPrefs.GetInt(GetString(PrefsType.DailyVisitAwardsDay), -1);
    }
    public static void SetDailyVisitAwardsDay(int? dayNumber = null)
    {
        // Passing null, or calling with no argument, stores -1, which reads back the same as never
        // set.
        PlayerPrefs.SetInt(GetString(PrefsType.DailyVisitAwardsDay), dayNumber == null ? -1 : dayNumber.Value);
    }

    public static bool IsShowSocialMobileAuthorized()
    {
        return PlayerPrefsX.GetBool(GetString(PrefsType.IsShowSocialMobileAuthorized), false);
    }

    /// <summary>
    /// Only ever stores true; Prefs has no call that sets this flag back to false.
    /// </summary>
    public static void SetShowSocialMobileAuthorized()
    {
        PlayerPrefsX.SetBool(GetString(PrefsType.IsShowSocialMobileAuthorized), true);
    }

    /// <summary>
    /// Keeps records of four entries in the order tournamentId, leagueId, endTime, state; saving an
    /// existing tournament removes its old four entries and appends the new ones at the end.
    /// </summary>
    public static void SaveLeagueGroup(LeagueGroupData leagueGroupData)
    {
        string[] defaultArray = PlayerPrefsX.GetStringArray(GetString(PrefsType.TournamentsArray));
        List<string> list = new List<string>(defaultArray);
        if(list.Contains(leagueGroupData.tournamentId))
        {
            var index = list.FindIndex(tournamentid => tournamentid == leagueGroupData.tournamentId);
            // Example: saving A into [A, L1, 100, s1, B, L2, 200, s2] first drops the first four
            // entries, leaving B's record, then appends A's record after it.
            list.RemoveRange(index, 4);
        }
        list.Add(leagueGroupData.tournamentId);
        list.Add(leagueGroupData.leagueId);
        // endTime is stored as text and turned back into a number by int.Parse in GetLeagueGroup.
        list.Add(string.Format("{0}", leagueGroupData.endTime));
        list.Add(leagueGroupData.state);
        PlayerPrefsX.SetStringArray(GetString(PrefsType.TournamentsArray), list.ToArray());
    }

    /// <summary>
    /// Compares each element with the text of tournamentId and, on the first match, reads the three
    /// entries after it as leagueId, endTime and state; returns null when no element matches.
    /// </summary>
    public static LeagueGroupData GetLeagueGroup(TournamentId tournamentId)
    {
        string[] tournamentsArray = PlayerPrefsX.GetStringArray(GetString(PrefsType.TournamentsArray));
        LeagueGroupData result = null;
        for (int i = 0; i < tournamentsArray.Length; i++)
        {
            var str = tournamentsArray[i];
            if (str.Equals(String.Format("{0}", tournamentId)))
            {
                result = new LeagueGroupData();
                result.tournamentId = str;
                result.leagueId = tournamentsArray[i + 1];
                result.endTime = int.Parse(tournamentsArray[i + 2]);
                result.state = tournamentsArray[i + 3];
                break;
            }
        }

        return result;
    }

    public static void SetSenseValue(float value)
    {
        PlayerPrefs.SetFloat(GetString(PrefsType.SenseValue), value);
    }

    public static float GetSenseValue()
    {
        // Defaults to 1 when no value was saved.
        return PlayerPrefs.GetFloat(GetString(PrefsType.SenseValue), 1);
    }

    public static void SetNewsArray(string[] newsArray)
    {
        PlayerPrefsX.SetStringArray(GetString(PrefsType.NewsArray), newsArray);
    }

    public static string[] GetNewsArray()
    {
        return PlayerPrefsX.GetStringArray(GetString(PrefsType.NewsArray));
    }

    /// <summary>
    /// Writes the default true on first read, so the key exists afterwards; any stored nonzero
    /// value reads as true.
    /// </summary>
    public static bool GetSFXFlag()
    {
        if (!PlayerPrefs.HasKey(GetString(PrefsType.SettingsSFXFlag)))
            SetSFXFlag(true);

        return PlayerPrefs.GetInt(GetString(PrefsType.SettingsSFXFlag)) == 0 ? false : true;
    }

    public static bool GetMusicFlag()
    {
        if (!PlayerPrefs.HasKey(GetString(PrefsType.SettingsMusicFlag)))
            SetMusicFlag(true);

        return PlayerPrefs.GetInt(GetString(PrefsType.SettingsMusicFlag)) == 0 ? false : true;
    }

    public static bool GetInvertAxisX()
    {
        // Defaults to not inverted; the Y axis and max-zoom getters below follow the same
        // write-on-first-read pattern with false.
        if (!PlayerPrefs.HasKey(GetString(PrefsType.SettingsInvertAxisX)))
            SetPrefsInvertAxisX(false);

        return PlayerPrefs.GetInt(GetString(PrefsType.SettingsInvertAxisX)) == 0 ? false : true;
    }

    public static void SetPrefsInvertAxisX(bool isActive)
    {
        PlayerPrefs.SetInt(GetString(PrefsType.SettingsInvertAxisX), isActive == false ? 0 : 1);
    }

    public static bool GetInvertAxisY()
    {
        if (!PlayerPrefs.HasKey(GetString(PrefsType.SettingsInvertAxisY)))
            SetInvertAxisY(false);

        return PlayerPrefs.GetInt(GetString(PrefsType.SettingsInvertAxisY)) == 0 ? false : true;
    }

    public static bool IsAlwaysMaxZoom()
    {
        if (!PlayerPrefs.HasKey(GetString(PrefsType.IsAlwaysMaxZoom)))
            SetAlwaysMaxZoom(false);

        return PlayerPrefs.GetInt(GetString(PrefsType.IsAlwaysMaxZoom)) == 0 ? false : true;
    }

    public static void SetInvertAxisY(bool isActive)
    {
        PlayerPrefs.SetInt(GetString(PrefsType.SettingsInvertAxisY), isActive == false ? 0 : 1);
    }

    public static void SetAlwaysMaxZoom(bool isActive)
    {
        PlayerPrefs.SetInt(GetString(PrefsType.IsAlwaysMaxZoom), isActive == false ? 0 : 1);
    }

    public static void SetSFXFlag(bool isActive)
    {
        if(isActive)
            PlayerPrefs.SetInt(GetString(PrefsType.SettingsSFXFlag), 1);
        else
            PlayerPrefs.SetInt(GetString(PrefsType.SettingsSFXFlag), 0);
    }

    public static void SetMusicFlag(bool isActive)
    {
        if(isActive)
            PlayerPrefs.SetInt(GetString(PrefsType.SettingsMusicFlag), 1);
        else
            PlayerPrefs.SetInt(GetString(PrefsType.SettingsMusicFlag), 0);
    }

    public static void StoreCurrentLanguageCode(string code)
    {
        PlayerPrefs.SetString(GetString(PrefsType.LangCode), code);
    }

    public static string GetCurrentLanguageCode()
    {
        // With no stored code this returns Unity's default of an empty string.
        return PlayerPrefs.GetString(GetString(PrefsType.LangCode));
    }
}
