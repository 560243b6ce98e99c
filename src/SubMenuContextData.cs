/*
 * Backs one sub-menu tab for bound views with its ids, label, text color, close icon, flags for
 * closed, chosen and message states, and a message count. Clicking the tab calls ButtonChoose,
 * which hands both the integer Id and the string IdS to the lobby scene manager.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class SubMenuContextData : Context
{
    /// <summary>
    /// Id and IdS are separate keys and both go to ChooseTab, so both should be filled in for any
    /// tab that can be clicked.
    /// </summary>
    private readonly Property<int> idProperty = new Property<int>();
    private readonly Property<string> idSProperty = new Property<string>();
    private readonly Property<string> labelProperty = new Property<string>();
    private readonly Property<Color> colorTextProperty = new Property<Color>();
    private readonly Property<Sprite> iconCloseProperty = new Property<Sprite>();
    private readonly Property<bool> isCloseProperty = new Property<bool>();
    private readonly Property<bool> isChooseProperty = new Property<bool>();
    private readonly Property<bool> isMessageProperty = new Property<bool>();
    private readonly Property<int> idCountMessageProperty = new Property<int>();
    /// <summary>
    /// TabType is a plain field, not a Property, so changing it raises no change notification to
    /// bound views.
    /// </summary>
    public SubTabType TabType;

    public int Id
    {
        get { return this.idProperty.Value; }
        set { this.idProperty.Value = value; }
    }

    public string IdS
    {
        get { return this.idSProperty.Value; }
        set { this.idSProperty.Value = value; }
    }

    public string Label
    {
        get { return this.labelProperty.Value; }
        set { this.labelProperty.Value = value; }
    }

    public Color ColorText
    {
        get { return this.colorTextProperty.Value; }
        set { this.colorTextProperty.Value = value; }
    }

    public Sprite IconClose
    {
        get { return this.iconCloseProperty.Value; }
        set { this.iconCloseProperty.Value = value; }
    }

    public bool IsClose
    {
        get { return this.isCloseProperty.Value; }
        set { this.isCloseProperty.Value = value; }
    }

    public bool IsChoose
    {
        get { return this.isChooseProperty.Value; }
        set { this.isChooseProperty.Value = value; }
    }

    public bool IsMessage
    {
        get { return this.isMessageProperty.Value; }
        set { this.isMessageProperty.Value = value; }
    }

    public int IdCountMessage
    {
        get { return this.idCountMessageProperty.Value; }
        set { this.idCountMessageProperty.Value = value; }
    }
    
    public void ButtonChoose()
    {
        LobbySceneManager.Instance.ChooseTab(Id, IdS);
    }
}
