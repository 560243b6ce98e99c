// Stand-in for PlayerPrefsX (the ArrayPrefs2 script): bools, ints, longs and string arrays stored in PlayerPrefs under the key given.
using Newtonsoft.Json;
using UnityEngine;

public static class PlayerPrefsX
{
    public static void SetBool(string name, bool value) => PlayerPrefs.SetInt(name, value ? 1 : 0);

    public static bool GetBool(string name) => PlayerPrefs.GetInt(name, 0) == 1;

    public static bool GetBool(string name, bool defaultValue) => PlayerPrefs.HasKey(name) ? GetBool(name) : defaultValue;

    public static void SetInt(string name, int value) => PlayerPrefs.SetInt(name, value);

    public static int GetInt(string name) => PlayerPrefs.GetInt(name, 0);

    /// <summary>Stored as its decimal text, so the whole 64-bit range survives.</summary>
    public static void SetLong(string name, long value) => PlayerPrefs.SetString(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));

    public static long GetLong(string name) => GetLong(name, 0L);

    public static long GetLong(string name, long defaultValue)
    {
        return PlayerPrefs.HasKey(name) && long.TryParse(PlayerPrefs.GetString(name, ""), System.Globalization.NumberStyles.Integer,
            System.Globalization.CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
    }

    /// <summary>Stored as a JSON array of strings.</summary>
    public static bool SetStringArray(string key, string[] stringArray)
    {
        if (stringArray == null) return false;
        PlayerPrefs.SetString(key, JsonConvert.SerializeObject(stringArray));
        return true;
    }

    /// <summary>The stored array, or an empty one when the key holds none.</summary>
    public static string[] GetStringArray(string key)
    {
        if (!PlayerPrefs.HasKey(key)) return new string[0];
        try { return JsonConvert.DeserializeObject<string[]>(PlayerPrefs.GetString(key, "")) ?? new string[0]; }
        catch (JsonException) { return new string[0]; }
    }
}
