/*
 * Binds the lobby settings screen to a shared SettingsContextLobby data context and to persisted
 * Prefs. ActivateSettingsContextController must run first, because it caches the context that
 * every handler uses and fills it with languages, sound flags, version text, input options and
 * sensitivity. After that, each toggle handler writes its change to both the context and Prefs.
 * Sensitivity changes either through the slider, which saves on every change, or through a hold
 * button that tweens the value and saves once on release.
 */
using DG.Tweening;
using Slash.Unity.DataBind.Foundation.Providers.Objects;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class SettingsContextController : MonoBehaviour
{
    public Slider SliderSense;

    private SettingsContextLobby _settingsContextLobby;
    /// <summary>
    /// True between the two calls of a sense-button hold; it also stops OnSenseValueChanged from
    /// saving during that time.
    /// </summary>
    private bool _isSenseButtonHold;

    private const string _tweenChangeSenseId = "ChangeSenseTweenId";

    public void ActivateSettingsContextController()
    {
        var languages = MonoBehaviourSingleton<GameEnvironment>.Instance.GetLanguageFlags();
        _settingsContextLobby = LobbySceneManager.Instance.MainContext.SettingsContextLobby;

        InitLanguageFlags(languages);
        InitSoundSettings();
        InitVersion();
        InitInputSettings();
        InitSenseSettings();
    }

    private void OnEnable()
    {
        SliderSense.onValueChanged.AddListener(OnSenseValueChanged);
    }

    private void OnDisable()
    {
        SliderSense.onValueChanged.RemoveListener(OnSenseValueChanged);
    }

    /// <summary>
    /// Each hold calls this twice. The first call starts a one-second linear tween toward 0.1
    /// (left, since the target 0 is clamped up to 0.1) or toward SliderSense.maxValue (right). The
    /// second call stops the tween and saves the value reached so far.
    /// </summary>
    public void OnClickSenseButton(bool isLeft)
    {
        if (!this._isSenseButtonHold)
        {
            this._isSenseButtonHold = true;

            // With the fixed update type, tween steps follow the fixed-timestep clock rather than
            // the frame rate.
            DOTween.To(() => _settingsContextLobby.SenseValue,
                    (x) => { _settingsContextLobby.SenseValue = x; },
                    Mathf.Clamp(isLeft ? 0 : SliderSense.maxValue, 0.1f, float.PositiveInfinity), 1)
                .SetId(_tweenChangeSenseId).SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed);
        }
        else
        {
            // The tween may already have finished before release, so it is killed only if it is
            // still running.
            if (DOTween.IsTweening(_tweenChangeSenseId))
            {
                DOTween.Kill(_tweenChangeSenseId);
            }

            // The value is saved here once instead of on every tween step.
            Prefs.SetSenseValue(_settingsContextLobby.SenseValue);
            this._isSenseButtonHold = false;
        }
    }

    public void ToggleInputInvertAxisX(bool value)
    {
        _settingsContextLobby.IsInvertAxisX = value;
        Prefs.SetPrefsInvertAxisX(value);
    }

    public void ToggleInputInvertAxisY(bool value)
    {
        _settingsContextLobby.IsInvertAxisY = value;
        Prefs.SetInvertAxisY(value);
    }

    public void ToggleAlwaysMaxZoom(bool isMaxZoom)
    {
        _settingsContextLobby.IsAlwaysMaxZoom = isMaxZoom;
        Prefs.SetAlwaysMaxZoom(isMaxZoom);
    }

    public void OnClickSiteButton()
    {
        const string url = "https://landing.game-site.example/";
        Application.OpenURL(url);
    }

    public void OnClickCreditsButton()
    {
        _settingsContextLobby.IsShowCredits = true;

        var textCredits = LanguageManager.Instance.GetTextValue("TK_CREDITS");
        // The credits text is split into blocks at ">>>>" and each block into pieces at ">>". The
        // first piece is the title and the rest become newline-terminated names. For example,
        // "Art>>A>>B" gives title "Art" and names "A\nB\n".
        var creditBlocks = textCredits.Split(new string[] { ">>>>" }, System.StringSplitOptions.None);
        _settingsContextLobby.ItemsCreditBlocks.Clear();
        _settingsContextLobby.CreditsText = string.Empty;

        foreach (var creditBlock in creditBlocks)
        {
            var creditBlockSplit = creditBlock.Split(new string[] { ">>" }, System.StringSplitOptions.None);
            var namesText = string.Empty;
            for (int i = 1; i < creditBlockSplit.Length; i++)
            {
                namesText += creditBlockSplit[i] + "\n";
            }

            _settingsContextLobby.ItemsCreditBlocks.Add(new SettingsCreditsBlockItemData()
            {
                TitleText = creditBlockSplit[0],
                NamesText = namesText
            });

            // CreditsText keeps each raw block, separators included, with a blank line between
            // blocks.
            _settingsContextLobby.CreditsText = _settingsContextLobby.CreditsText + creditBlock + "\n\n";
        }

        _settingsContextLobby.IsAnimateScrollRect = true;
    }

    public void OnClickCreditsCloseButton()
    {
        _settingsContextLobby.IsShowCredits = false;
    }

    public void OnClickDebugButton()
    {
        var canvasFpsGo = GameObject.Find("CanvasFPS");
        // Either lookup may find nothing. In that case the FPS flag is left alone, while debug
        // mode below still toggles.
        var fpsBoolObj = canvasFpsGo ? canvasFpsGo.GetComponentInChildren<BooleanObject>() : null;

        if (fpsBoolObj)
        {
            // The bound boolean and Utils.IsDebugShow both receive the same flipped value.
            fpsBoolObj.Boolean = Utils.IsDebugShow = !fpsBoolObj.Boolean;
        }

        MonoBehaviourSingleton<GameEnvironment>.Instance.SetDebugMode(!MonoBehaviourSingleton<GameEnvironment>.Instance.IsDebugMode);
    }

    private void InitLanguageFlags(System.Collections.Generic.List<LanguageFlagTemplate> languages)
    {
        _settingsContextLobby.ItemsLanguageFlags.Clear();
        // Ids follow list order, starting at 0.
        var langId = 0;

        foreach (var langFlagItem in languages)
        {
            _settingsContextLobby.ItemsLanguageFlags.Add(new SettingsLanguageItemData()
            {
                Id = langId++,
                LanguageCode = langFlagItem.languageCode,
                LanguageName = langFlagItem.languageName,
                FlagSprite = langFlagItem.languageFlagSprite
            });
        }

        // Highlights the button for the culture that is currently loaded; this runs after the list
        // has been rebuilt.
        LobbySceneManager.Instance.ActivateLanguageButton(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
    }

    private void InitSoundSettings()
    {
        _settingsContextLobby.IsSFX = Prefs.GetSFXFlag();
        _settingsContextLobby.IsMusic = Prefs.GetMusicFlag();
    }

    private void InitVersion()
    {
        var assetVersion = Resources.Load("version") as TextAsset;
        // If no version resource exists, the previous VersionText stays as it was.
        if (assetVersion != null)
        {
            _settingsContextLobby.VersionText = assetVersion.text;
        }
    }

    private void InitInputSettings()
    {
        _settingsContextLobby.IsInvertAxisX = Prefs.GetInvertAxisX();
        _settingsContextLobby.IsInvertAxisY = Prefs.GetInvertAxisY();
        _settingsContextLobby.IsAlwaysMaxZoom = Prefs.IsAlwaysMaxZoom();
    }

    private void InitSenseSettings()
    {
        var senseValue = Prefs.GetSenseValue();
        _settingsContextLobby.SenseValue = senseValue;
        // Shows the value as a rounded percentage of the slider maximum; for example, 2.5 with a
        // maximum of 10 gives "25".
        _settingsContextLobby.SenseValueText = $"{Mathf.Round(senseValue / SliderSense.maxValue * 100)}";
    }

    private void OnSenseValueChanged(float value)
    {
        _settingsContextLobby.SenseValueText = $"{Mathf.Round(value / SliderSense.maxValue * 100)}";
        // While a button hold is active, saving is left to the release call in OnClickSenseButton.
        if (!this._isSenseButtonHold)
        {
            Prefs.SetSenseValue(_settingsContextLobby.SenseValue);
        }
    }
}
