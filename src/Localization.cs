using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Texts of the game in the chosen language. Each language is one JSON object of key → text, fetched from
/// the localisation folder the router names ("&lt;localizationURL&gt;&lt;langCode&gt;.json") and handed to
/// SmartLocalization's LanguageManager, which raises OnChangeLanguage for the screens. When no address is
/// known yet (the admin scene) the copy shipped in Resources/Localization is used; when the download fails, the
/// texts last downloaded (kept in PlayerPrefs, their folder URL as version in Prefs "&lt;code&gt;_version"), else
/// the shipped copy.
/// A key the loaded language has no text for reads as the key itself.
/// </summary>
public static class Localization
{
    private const string ResourcesFolder = "Localization/";
    private const string DefaultLangCode = "en";

    /// <summary>Texts of every language loaded in this run, by language code.</summary>
    private static readonly Dictionary<string, Dictionary<string, string>> _loadedTexts =
        new Dictionary<string, Dictionary<string, string>>();

    /// <summary>True once some language's texts are loaded (local pushes need them).</summary>
    public static bool Ready { get; private set; }

    /// <summary>The loaded language's text for the key, or the key itself when there is none.</summary>
    public static string CheckKey(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return key ?? string.Empty;
        }

        string text = LanguageManager.HasInstance ? LanguageManager.Instance.GetTextValue(key) : null;
        return text ?? key;
    }

    public static bool IsKeyExist(string key)
    {
        return !string.IsNullOrEmpty(key) && LanguageManager.HasInstance && LanguageManager.Instance.GetTextValue(key) != null;
    }

    /// <summary>The loaded language's code; before any is loaded, the one InitLanguage(null) would pick.</summary>
    public static string GetCurrentLangCode()
    {
        if (LanguageManager.HasInstance && LanguageManager.Instance.CurrentlyLoadedCulture != null)
        {
            return LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
        }

        return ChooseLanguage(null);
    }

    /// <summary>
    /// Loads and shows a language. <paramref name="langCode"/> null means the stored choice (Prefs LangCode),
    /// else the device language when the game has it, else English. With <paramref name="isLoadFromServer"/>
    /// the texts are fetched again even if this run already holds them (the start does this after the router
    /// is read); otherwise held texts are reused. <paramref name="onComplete"/> runs when the language is in
    /// place, also when loading failed (keys then read as themselves).
    /// </summary>
    public static void InitLanguage(string langCode, bool isLoadFromServer = false, Action onComplete = null)
    {
        string code = ChooseLanguage(langCode);
        Dictionary<string, string> texts;
        if (!isLoadFromServer && _loadedTexts.TryGetValue(code, out texts))
        {
            Apply(code, texts);
            if (onComplete != null) onComplete();
            return;
        }

        string url = GetLocalizationUrl();
        if (string.IsNullOrEmpty(url))
        {
            LoadLocal(code);
            if (onComplete != null) onComplete();
            return;
        }

        // The texts last downloaded from this same folder are reused unless a fresh load is asked for.
        if (!isLoadFromServer && Prefs.GetLocalizationVersion(code) == url && LoadCached(code))
        {
            if (onComplete != null) onComplete();
            return;
        }

        LanguageManager.Instance.StartCoroutine(LoadRoutine(code, url, onComplete));
    }

    /// <summary>
    /// Downloads "&lt;folder&gt;&lt;code&gt;.json". On success the texts are shown and kept in PlayerPrefs with the
    /// folder as their version (Prefs "&lt;code&gt;_version"); on failure the kept copy, else the shipped one, is used.
    /// </summary>
    private static IEnumerator LoadRoutine(string code, string folderUrl, Action onComplete)
    {
        string url = folderUrl + code + ".json";
        Debug.LogFormat("Localization. Loading {0}", url);
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            yield return request.SendWebRequest();

            Dictionary<string, string> texts = null;
            if (request.isNetworkError || request.isHttpError)
            {
                Debug.LogErrorFormat("Localization. Loading {0} failed: {1}", url, request.error ?? request.responseCode.ToString());
            }
            else
            {
                texts = Parse(request.downloadHandler.text, url);
            }

            if (texts != null)
            {
                Apply(code, texts);
                PlayerPrefs.SetString(CachedTextsKey(code), request.downloadHandler.text);
                Prefs.SetLocalizationVersion(folderUrl, code);
            }
            else if (!LoadCached(code))
            {
                LoadLocal(code);
            }
        }

        if (onComplete != null) onComplete();
    }

    private static string CachedTextsKey(string code)
    {
        return code + "_texts";
    }

    /// <summary>The texts last downloaded for the language, kept in PlayerPrefs; false when none are kept.</summary>
    private static bool LoadCached(string code)
    {
        string json = PlayerPrefs.GetString(CachedTextsKey(code), string.Empty);
        Dictionary<string, string> texts = string.IsNullOrEmpty(json) ? null : Parse(json, "PlayerPrefs " + CachedTextsKey(code));
        if (texts == null)
        {
            return false;
        }

        Apply(code, texts);
        return true;
    }

    /// <summary>The copy of a language shipped in Resources/Localization; without one, the texts stay as they are.</summary>
    private static void LoadLocal(string code)
    {
        TextAsset asset = Resources.Load<TextAsset>(ResourcesFolder + code);
        Dictionary<string, string> texts = asset != null ? Parse(asset.text, ResourcesFolder + code) : null;
        if (texts != null)
        {
            Apply(code, texts);
        }
        else
        {
            Debug.LogWarningFormat("Localization. No texts for language {0}", code);
        }
    }

    /// <summary>A JSON object of key → text; anything else is logged and gives null.</summary>
    private static Dictionary<string, string> Parse(string json, string source)
    {
        try
        {
            JObject data = JObject.Parse(json);
            var texts = new Dictionary<string, string>();
            foreach (KeyValuePair<string, JToken> pair in data)
            {
                if (pair.Value.Type == JTokenType.String)
                {
                    texts[pair.Key] = (string) pair.Value;
                }
            }

            return texts;
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("Localization. Bad data in {0}: {1}", source, e.Message);
            return null;
        }
    }

    private static void Apply(string code, Dictionary<string, string> texts)
    {
        _loadedTexts[code] = texts;
        LanguageManager manager = LanguageManager.Instance;
        manager.LoadLanguage(CreateCulture(code), texts);
        if (manager.CurrentlyLoadedCulture == null || manager.CurrentlyLoadedCulture.languageCode != code)
        {
            manager.ChangeLanguage(code);
        }

        Ready = true;
        Debug.LogFormat("Localization. Language {0} loaded, {1} texts", code, texts.Count);
    }

    private static string ChooseLanguage(string langCode)
    {
        if (!string.IsNullOrEmpty(langCode))
        {
            return langCode;
        }

        string stored = Prefs.GetCurrentLanguageCode();
        if (!string.IsNullOrEmpty(stored))
        {
            return stored;
        }

        string device = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        return Enum.IsDefined(typeof(ELangCode), device) ? device : DefaultLangCode;
    }

    /// <summary>The localisation folder GameLauncher set from the router, or null before that (or without a GameEnvironment).</summary>
    private static string GetLocalizationUrl()
    {
        GameEnvironment environment = UnityEngine.Object.FindObjectOfType<GameEnvironment>();
        string url = environment != null ? environment.GetLocalizationURL() : null;
        return url != null && (url.StartsWith("http://") || url.StartsWith("https://")) ? url : null;
    }

    /// <summary>The language's names as the settings list them (GameLauncher's language flags), else its code.</summary>
    private static SmartCultureInfo CreateCulture(string code)
    {
        string name = code;
        GameEnvironment environment = UnityEngine.Object.FindObjectOfType<GameEnvironment>();
        List<LanguageFlagTemplate> flags = environment != null ? environment.GetLanguageFlags() : null;
        LanguageFlagTemplate flag = flags != null ? flags.Find(f => f.languageCode == code) : null;
        if (flag != null && !string.IsNullOrEmpty(flag.languageName))
        {
            name = flag.languageName;
        }

        return new SmartCultureInfo(code, name, name);
    }
}
