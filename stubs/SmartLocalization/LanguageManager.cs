// Stand-in for SmartLocalization.LanguageManager: the scene-independent singleton holding the supported languages, the loaded one and its texts.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;

        readonly List<SmartCultureInfo> languages = new List<SmartCultureInfo>();
        readonly Dictionary<string, Dictionary<string, string>> texts = new Dictionary<string, Dictionary<string, string>>();
        Dictionary<string, string> current = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        /// <summary>The manager, created on first use on its own DontDestroyOnLoad object.</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (!instance)
                {
                    var go = new GameObject("LanguageManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<LanguageManager>();
                }
                return instance;
            }
        }

        public static bool HasInstance => instance;

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public int NumberOfSupportedLanguages => languages.Count;

        public List<SmartCultureInfo> GetSupportedLanguages() => new List<SmartCultureInfo>(languages);

        /// <summary>
        /// Hands the manager one language and its key → text table (the game's data, loaded by the project's Localization).
        /// The first language handed over becomes the loaded one; handing over the loaded language again replaces its texts
        /// and raises OnChangeLanguage.
        /// </summary>
        public void LoadLanguage(SmartCultureInfo culture, Dictionary<string, string> languageTexts)
        {
            if (culture == null || string.IsNullOrEmpty(culture.languageCode)) throw new ArgumentException("culture needs a languageCode");
            int i = languages.FindIndex(l => l.languageCode == culture.languageCode);
            if (i >= 0) languages[i] = culture; else languages.Add(culture);
            texts[culture.languageCode] = new Dictionary<string, string>(languageTexts ?? new Dictionary<string, string>());
            if (CurrentlyLoadedCulture == null) SetCurrent(culture, false);
            else if (CurrentlyLoadedCulture.languageCode == culture.languageCode) SetCurrent(culture, true);
        }

        /// <summary>Loads a supported language and raises OnChangeLanguage; an unsupported code is logged and ignored.</summary>
        public void ChangeLanguage(string languageCode)
        {
            var culture = languages.Find(l => l.languageCode == languageCode);
            if (culture == null)
            {
                Debug.LogError("LanguageManager: language not supported: " + languageCode);
                return;
            }
            SetCurrent(culture, true);
        }

        public void ChangeLanguage(SmartCultureInfo culture) => ChangeLanguage(culture?.languageCode);

        /// <summary>The supported language matching the system's UI language, or null.</summary>
        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            var ui = CultureInfo.CurrentUICulture;
            return languages.Find(l => string.Equals(l.languageCode, ui.Name, StringComparison.OrdinalIgnoreCase))
                ?? languages.Find(l => string.Equals(l.languageCode, ui.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The loaded language's text for <paramref name="key"/>, or null when it has none.</summary>
        public string GetTextValue(string key) => key != null && current.TryGetValue(key, out var text) ? text : null;

        void SetCurrent(SmartCultureInfo culture, bool raise)
        {
            CurrentlyLoadedCulture = culture;
            current = texts[culture.languageCode];
            if (raise) OnChangeLanguage?.Invoke(this);
        }

        void Awake()
        {
            if (!instance) instance = this;
        }

        void OnDestroy()
        {
            if (instance == this) instance = null;
        }
    }
}
