/*
 * Carries one row of a tournament qualification preview as bindable values: a position number,
 * player name, points, row color, and rank and avatar sprites. Each value sits in a readonly
 * Property<T> that the public property wraps. Number and Points are strings, so any numeric
 * formatting happens before they are assigned.
 */
using UnityEngine;
using Slash.Unity.DataBind.Core.Data;

public class ItemTournamentQualificationPreviewData : Context
{
    /// <summary>
    /// Until a caller assigns them, the strings and sprites are null and the tint is the default
    /// all-zero, fully transparent Color.
    /// </summary>
    private readonly Property<string> numberProperty = new Property<string> ();
    private readonly Property<string>namePlayerProperty = new Property<string> ();
    private readonly Property<Color>itemColorProperty = new Property<Color> ();
    private readonly Property<string>pointsProperty = new Property<string> ();
    private readonly Property<Sprite>rankIconProperty = new Property<Sprite>();
    private readonly Property<Sprite>avatarIconProperty = new Property<Sprite>();

    public string Number
    {
        get { return this.numberProperty.Value; }
        set { this.numberProperty.Value = value; }
    }

    public string NamePlayer
    {
        get { return this.namePlayerProperty.Value; }
        set { this.namePlayerProperty.Value = value; }
    }

    public Color ItemColor
    {
        get { return this.itemColorProperty.Value; }
        set { this.itemColorProperty.Value = value; }
    }

    public string Points
    {
        get { return this.pointsProperty.Value; }
        set { this.pointsProperty.Value = value; }
    }

    public Sprite RankIcon
    {
        get { return this.rankIconProperty.Value; }
        set { this.rankIconProperty.Value = value; }
    }

    public Sprite AvatarIcon
    {
        get { return this.avatarIconProperty.Value; }
        set { this.avatarIconProperty.Value = value; }
    }
}
