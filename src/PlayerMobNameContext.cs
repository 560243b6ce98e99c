/*
 * Bindable display data for a name label: the name text, an avatar sprite, a squad emblem sprite,
 * and flags for showing the label, the clan emblem, an assistance mark and a headshot mark. Each
 * property passes through to a private Property so that bound views update on every set. The class
 * has no logic of its own, and the empty constructor leaves every value as the Property starts it.
 */
using Slash.Unity.DataBind.Core.Data;
using Slash.Unity.DataBind.Core.Presentation;

using UnityEngine;

public class PlayerMobNameContext : Context
{
    private readonly Property<string> nameMobProperty = new Property<string>();
    private readonly Property<bool> isShowProperty = new Property<bool>();
    private readonly Property<bool> isShowClanEmblemProperty = new Property<bool>();
    private readonly Property<Sprite> squadEmblemIconProperty = new Property<Sprite>();
    private readonly Property<Sprite> avatarIconProperty = new Property<Sprite>();
    private readonly Property<bool> isShowAssistanceProperty = new Property<bool>();
    private readonly Property<bool> isShowHeadshotProperty = new Property<bool>();
    public PlayerMobNameContext()
    {

    }

    public string NameMob
    {
        get { return nameMobProperty.Value; }
        set { nameMobProperty.Value = value; }
    }

    public bool IsShow
    {
        get { return isShowProperty.Value; }
        set { isShowProperty.Value = value; }

    }

    /// <summary>
    /// The emblem flag and SquadEmblemIcon are set separately; nothing here ties one to the other.
    /// </summary>
    public bool IsShowClanEmblem
    {
        get { return isShowClanEmblemProperty.Value; }
        set { isShowClanEmblemProperty.Value = value; }
    }

    public Sprite SquadEmblemIcon
    {
        get { return squadEmblemIconProperty.Value; }
        set { squadEmblemIconProperty.Value = value; }
    }

    public Sprite AvatarIcon
    {
        get { return avatarIconProperty.Value; }
        set { avatarIconProperty.Value = value; }
    }

    public bool IsShowAssistance
    {
        get { return isShowAssistanceProperty.Value; }
        set { isShowAssistanceProperty.Value = value; }
    }

    public bool IsShowHeadshot
    {
        get { return isShowHeadshotProperty.Value; }
        set { isShowHeadshotProperty.Value = value; }
    }
}
