/*
 * Represents one selectable language entry, with an id, code, display name, flag sprite and chosen
 * flag, all bindable. ClickLanguage switches the localization to this entry's code and tells the
 * lobby to activate the button with this Id. It then stores the code in preferences and marks the
 * entry chosen.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class SettingsLanguageItemData : Context
{
    private readonly Property<int> idProperty = new Property<int>();
    private readonly Property<string> languageCodeProperty = new Property<string>();
    private readonly Property<string> languageNameProperty = new Property<string>();

    private readonly Property<Sprite> flagSpriteProperty = new Property<Sprite>();
    private readonly Property<bool> isChoosenProperty = new Property<bool>();


    public int Id
    {
        get { return this.idProperty.Value; }
        set { this.idProperty.Value = value; }
    }

    public string LanguageCode
    {
        get { return this.languageCodeProperty.Value; }
        set { this.languageCodeProperty.Value = value; }
    }

    public string LanguageName
    {
        get { return this.languageNameProperty.Value; }
        set { this.languageNameProperty.Value = value; }
    }
    public Sprite FlagSprite
    {
        get { return this.flagSpriteProperty.Value; }
        set { this.flagSpriteProperty.Value = value; }
    }
    public bool IsChoosen
    {
        get { return this.isChoosenProperty.Value; }
        set { this.isChoosenProperty.Value = value; }
    }

    public void ClickLanguage() {
        Localization.InitLanguage(LanguageCode);
        LobbySceneManager.Instance.ActivateLanguageButton(Id);

        Prefs.StoreCurrentLanguageCode(LanguageCode);
        // Sets only this entry's flag, and nothing here clears IsChoosen on the other entries.
        IsChoosen = true;
    }
}
