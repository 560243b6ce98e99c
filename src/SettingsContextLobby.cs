/*
 * Holds the state of the lobby settings screen for data binding: audio toggles, credits and debug
 * visibility, camera sensitivity and axis options, plus lists of language flags and credit blocks.
 * The two audio setters route through SoundManager, while every other property only stores its
 * value for bound views. The State override reports SettingsContextLobby as this context's state
 * type.
 */
using Slash.Unity.DataBind.Core.Data;

public class SettingsContextLobby : BaseStateContextLobby
{
    private readonly Property<bool> isSFXProperty = new Property<bool>();
    private readonly Property<bool> isMusicProperty = new Property<bool>();
    private readonly Property<bool> isShowCreditsProperty = new Property<bool>();
    private readonly Property<bool> isShowDebugProperty = new Property<bool>();
    /// <summary>
    /// Bindable flag only; nothing in this class reads it.
    /// </summary>
    private readonly Property<bool> isAnimateScrollRectProperty = new Property<bool>();

    private readonly Property<string> creditsTextProperty = new Property<string>();
    private readonly Property<string> versionTextProperty = new Property<string>();

    /// <summary>
    /// Sensitivity is kept twice, as a number and as display text. Nothing here keeps the two in
    /// step, so callers update both.
    /// </summary>
    private readonly Property<float> senseValueProperty = new Property<float>();
    private readonly Property<string> senseValueTextProperty = new Property<string>();

    private readonly Property<bool> isInvertAxisXProperty = new Property<bool>();
    private readonly Property<bool> isInvertAxisYProperty = new Property<bool>();
    private readonly Property<bool> isAlwaysMaxZoomProperty = new Property<bool>();

    /// <summary>
    /// Both collections are created once and never replaced; the getters expose the same instances,
    /// so callers change contents in place and bound lists follow.
    /// </summary>
    private readonly Collection<SettingsLanguageItemData> itemsLanguageFlags = new Collection<SettingsLanguageItemData>();
    private readonly Collection<SettingsCreditsBlockItemData> itemsCreditBlocks = new Collection<SettingsCreditsBlockItemData>();

    public bool IsSFX
    {
        get { return isSFXProperty.Value; }
        // Stores what SoundManager.SetSFX returns, not the requested value, so the bound toggle
        // shows the state the sound manager reports.
        set { isSFXProperty.Value = MonoBehaviourSingleton<SoundManager>.Instance.SetSFX(value); }
    }

    public bool IsMusic
    {
        get { return isMusicProperty.Value; }
        // Same pattern as IsSFX: the stored value is the return value of SetMusic.
        set { isMusicProperty.Value = MonoBehaviourSingleton<SoundManager>.Instance.SetMusic(value); }
    }

    /// <summary>
    /// Only stored for binding; no logic in this class reacts to it.
    /// </summary>
    public bool IsShowCredits
    {
        get { return isShowCreditsProperty.Value; }
        set { isShowCreditsProperty.Value = value; }
    }

    public bool IsShowDebug
    {
        get { return isShowDebugProperty.Value; }
        set { isShowDebugProperty.Value = value; }
    }

    public bool IsAnimateScrollRect
    {
        get { return isAnimateScrollRectProperty.Value; }
        set { isAnimateScrollRectProperty.Value = value; }
    }
    
    public string CreditsText
    {
        get { return creditsTextProperty.Value; }
        set { creditsTextProperty.Value = value; }
    }
    
    public string VersionText
    {
        get { return versionTextProperty.Value; }
        set { versionTextProperty.Value = value; }
    }
    
    public float SenseValue
    {
        get { return senseValueProperty.Value; }
        set { senseValueProperty.Value = value; }
    }
    
    public string SenseValueText
    {
        get { return senseValueTextProperty.Value; }
        set { senseValueTextProperty.Value = value; }
    }
    public bool IsInvertAxisX
    {
        get { return isInvertAxisXProperty.Value; }
        set { isInvertAxisXProperty.Value = value; }
    }

    public bool IsInvertAxisY
    {
        get { return isInvertAxisYProperty.Value; }
        set { isInvertAxisYProperty.Value = value; }
    }

    public bool IsAlwaysMaxZoom
    {
        get { return isAlwaysMaxZoomProperty.Value; }
        set { isAlwaysMaxZoomProperty.Value = value; }
    }
    
    public Collection<SettingsLanguageItemData> ItemsLanguageFlags
    {
        get { return itemsLanguageFlags; }
    }

    public Collection<SettingsCreditsBlockItemData> ItemsCreditBlocks
    {
        get { return itemsCreditBlocks; }
    }

    /// <summary>
    /// Fixed state tag for this context; it always returns SettingsContextLobby.
    /// </summary>
    override public StateTypeLobby State { get { return StateTypeLobby.SettingsContextLobby; } }
}
