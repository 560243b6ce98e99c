/*
 * Holds the display values for one squad chat line: sender name, avatar sprite, message text, time
 * string, a system flag and two colors. They sit in data-bind properties on a Context, so views
 * bound to this object follow changes made through the matching public accessors. The lobby
 * context builds one of these per message and adds it to its chat collection.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class SquadChatMessageData : Context
{
    private readonly Property<string> nameProperty = new Property<string>();

    private readonly Property<Sprite> avatarIconProperty = new Property<Sprite>();

    private readonly Property<string> messageProperty = new Property<string>();

    private readonly Property<string> timeProperty = new Property<string>();
    
    /// <summary>
    /// For system messages the lobby context also localizes the text through its key and leaves
    /// AvatarIcon null.
    /// </summary>
    private readonly Property<bool> isSystemProperty = new Property<bool>();
    
    private readonly Property<Color> messageTextColor = new Property<Color>();
    
    private readonly Property<Color> messageInfoColor = new Property<Color>();
    
    
    public string Name
    {
        get { return this.nameProperty.Value; }
        set { this.nameProperty.Value = value; }
    }

    public Sprite AvatarIcon
    {
        get { return this.avatarIconProperty.Value; }
        set { this.avatarIconProperty.Value = value; }
    }

    public string Message
    {
        get { return this.messageProperty.Value; }
        set { this.messageProperty.Value = value; }
    }
    
    public string Time
    {
        get { return this.timeProperty.Value; }
        set { this.timeProperty.Value = value; }
    }

    public bool IsSystem
    {
        get { return this.isSystemProperty.Value; }
        set { this.isSystemProperty.Value = value; }
    }

    public Color MessageTextColor
    {
        get { return this.messageTextColor.Value; }
        set { this.messageTextColor.Value = value; }
    }

    public Color MessageInfoColor
    {
        get { return this.messageInfoColor.Value; }
        set { this.messageInfoColor.Value = value; }
    }
}
