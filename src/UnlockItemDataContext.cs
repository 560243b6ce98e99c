/*
 * Backs one item in an unlock list for bound views: image, name and type texts, a camouflage flag
 * with its texture, and a button state. ClickUnlock logs the click, ignores items of the
 * Warehouse_Content unlock type, and passes the type and ItemId of any other item to the lobby
 * scene manager.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class UnlockItemDataContext : Context
{
    /// <summary>
    /// ItemId and UnlockType are plain fields, not Properties, so they carry data for ClickUnlock
    /// without notifying bound views when they change.
    /// </summary>
    public string ItemId = string.Empty;
    public ItemUnlockType UnlockType;

    private readonly Property<Sprite> imageItemProperty = new Property<Sprite>();
    private readonly Property<string> nameTextProperty = new Property<string>();
    private readonly Property<string> typeTextProperty = new Property<string>();
    /// <summary>
    /// Camouflage has its own Texture2D value beside the ImageItem sprite, with IsCamouflageTexture
    /// as a separate flag.
    /// </summary>
    private readonly Property<bool> isCamouflageTextureProperty = new Property<bool>();
    private readonly Property<Texture2D> camouflageIconTextureProperty = new Property<Texture2D>();
    private readonly Property<bool> isActiveButtonProperty = new Property<bool>();

    public Sprite ImageItem
    {
        get { return this.imageItemProperty.Value; }
        set { this.imageItemProperty.Value = value; }
    }

    public string NameText
    {
        get { return this.nameTextProperty.Value; }
        set { this.nameTextProperty.Value = value; }
    }

    public string TypeText
    {
        get { return this.typeTextProperty.Value; }
        set { this.typeTextProperty.Value = value; }
    }

    public bool IsCamouflageTexture
    {
        get { return this.isCamouflageTextureProperty.Value; }
        set { this.isCamouflageTextureProperty.Value = value; }
    }

    public Texture2D CamouflageIconTexture
    {
        get { return this.camouflageIconTextureProperty.Value; }
        set { this.camouflageIconTextureProperty.Value = value; }
    }

    public bool IsActiveButton
    {
        get { return this.isActiveButtonProperty.Value; }
        set { this.isActiveButtonProperty.Value = value; }
    }

    public void ClickUnlock()
    {
        Debug.LogFormat("ClickUnlock. type: {0}. id: {1} ", UnlockType, ItemId);

        // Warehouse_Content items stop here after the log line, so their click triggers no unlock
        // call.
        if(UnlockType == ItemUnlockType.Warehouse_Content)
        {
            return;
        }

        LobbySceneManager.Instance.ClickUnlockItem(UnlockType, ItemId);
    }
}
