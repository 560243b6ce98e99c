/*
 * Holds one public chat message for display as bindable values: sender name, avatar and squad
 * sprites, message text, a time string and two colors. Time arrives already formatted as a string,
 * so this class does no date handling.
 */
using UnityEngine;
using Slash.Unity.DataBind.Core.Data;

public class PublicChatMessageData : Context
{
    /// <summary>
    /// Name and the two sprites are independent, so assigning one does not refresh the others.
    /// </summary>
    private readonly Property<string> nameProperty = new Property<string> ();
    private readonly Property<Sprite>avatarIconProperty = new Property<Sprite>();
    private readonly Property<Sprite>squadIconProperty = new Property<Sprite>();
    /// <summary>
    /// Message holds the text as given, with no trimming, length limit or escaping applied here.
    /// </summary>
    private readonly Property<string>messageProperty = new Property<string> ();
    private readonly Property<string>timeProperty = new Property<string> ();
    private readonly Property<Color>messageTextColor = new Property<Color> ();
    private readonly Property<Color>messageInfoColor = new Property<Color> ();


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

    public Sprite SquadIcon
    {
        get { return this.squadIconProperty.Value; }
        set { this.squadIconProperty.Value = value; }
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
