/*
 * Holds the data for one lobby notice popup and chooses its title and background color from the
 * notice type. A caller fills it through SetParams, which stores the type and body text and takes
 * the title either from the given text or from a localization key per type. ClickNotice later
 * hands the stored type back to LobbySceneManager. Each setter goes through a Property, so bound
 * views refresh as values change.
 */
using System;
using DG.Tweening;
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;
using UnityEngine.UI;

public class NoticeContextLobby : Context
{
    /// <summary>
    /// Backing stores for data binding; assigning Value through the properties below notifies the
    /// views bound to them.
    /// </summary>
    private readonly Property<TypeNotice> typeNoticeProperty = new Property<TypeNotice>();
    /// <summary>
    /// ImageNotice and AlphaValue are not touched by SetParams, so they keep whatever an outside
    /// caller last assigned.
    /// </summary>
    private readonly Property<Image> imageNoticeProperty = new Property<Image>();
    private readonly Property<string> textTitleNoticeProperty = new Property<string>();
    private readonly Property<string> textNoticeProperty = new Property<string>();
    private readonly Property<Color> colorNoticeProperty = new Property<Color>();
    private readonly Property<float> alphaValueProperty = new Property<float>();

    public TypeNotice TypeNotice
    {
        get { return typeNoticeProperty.Value; }
        set { typeNoticeProperty.Value = value; }
    }

    public Image ImageNotice
    {
        get { return imageNoticeProperty.Value; }
        set { imageNoticeProperty.Value = value; }
    }

    public string TextTitleNotice
    {
        get { return textTitleNoticeProperty.Value; }
        set { textTitleNoticeProperty.Value = value; }
    }

    public string TextNotice
    {
        get { return textNoticeProperty.Value; }
        set { textNoticeProperty.Value = value; }
    }

    public Color ColorNotice
    {
        get { return colorNoticeProperty.Value; }
        set { colorNoticeProperty.Value = value; }
    }

    public float AlphaValue
    {
        get { return alphaValueProperty.Value; }
        set { alphaValueProperty.Value = value; }
    }

    /// <summary>
    /// Applies a notice in one call: a null or empty titleText selects the type's localized default
    /// title, otherwise titleText is shown as given. Example: (Buy, body, "") sets the title from
    /// TK_NOTICE_NEWITEM_TITLE with black color, while (Buy, body, "Sale") sets the title to
    /// "Sale".
    /// </summary>
    public void SetParams(TypeNotice type, String textNotice, string titleText)
    {
        var defTitle = string.IsNullOrEmpty(titleText);
        // TypeNotice and TextNotice are written before the switch, so an unsupported type still
        // leaves them changed when the exception below is thrown.
        TypeNotice = type;
        TextNotice = textNotice;
        switch (type)
        {
            case TypeNotice.EndUpgradeWeapon:
                // Formatting with "{0}" yields the looked-up text unchanged; every case follows
                // this pattern with its own key.
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_NOTICE_FINISHUPGRADEWEAPON_TITLE")) : titleText;
                ColorNotice = Color.black;
                break;
            case TypeNotice.EndUpgradeArmor:
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_NOTICE_FINISHUPGRADEARMOR_TITLE")) : titleText;
                ColorNotice = Color.black;
                break;
            case TypeNotice.AchievementDone:
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_NOTICE_GOTACHIEVEMENT_TITLE")) : titleText;
                // AchievementDone is the only type given a different color: a dark green (green
                // channel about 0.43) with alpha about 0.9, so it is slightly see-through. Every
                // other listed type uses opaque black.
                ColorNotice = new Color(0f, 0.43137255f, 0f, 0.9019608f);
                break;
            case TypeNotice.Buy:
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_NOTICE_NEWITEM_TITLE")) : titleText;
                ColorNotice = Color.black;
                break;
            case TypeNotice.JoinCommandBattle:
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_NOTICE_JOINCOMMANDBATTLE_TITLE")) : titleText;
                ColorNotice = Color.black;
                break;
            case TypeNotice.ExpiredCamouflageArmor:
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_NOTICE_EXPIREDARMORCAM_TITLE")) : titleText;
                ColorNotice = Color.black;
                break;
            case TypeNotice.ExpiredCamouflageWeapon:
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_NOTICE_EXPIREDWEAPONCAM_TITLE")) : titleText;
                ColorNotice = Color.black;
                break;
            case TypeNotice.DailyQuestDone:
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_NOTICE_DAILYQUEST_TITLE")) : titleText;
                ColorNotice = Color.black;
                break;
            case TypeNotice.FinishAllDailyQuest:
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_NOTICE_FINISHALLDAILYQUEST_TITLE")) : titleText;
                ColorNotice = Color.black;
                break;
            case TypeNotice.NewMessageInClanChat:
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_NOTICE_NEWMESSAGE_TITLE")) : titleText;
                ColorNotice = Color.black;
                break;
            case TypeNotice.KikedSquad:
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_NOTICE_KICKFROMSQUAD_TITLE")) : titleText;
                ColorNotice = Color.black;
                break;
            case TypeNotice.NewLevelArmor:
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_NOTICE_NEWLEVELARMOR_TITLE")) : titleText;
                ColorNotice = Color.black;
                break;
            case TypeNotice.NewLevelWeapon:
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_NOTICE_NEWLEVELWEAPON_TITLE")) : titleText;
                ColorNotice = Color.black;
                break;
            case TypeNotice.NewLevelMaps:
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_NOTICE_NEWLEVELMAP_TITLE")) : titleText;
                ColorNotice = Color.black;
                break;
            case TypeNotice.DecreaseOfferCount:
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_DECREASE_OFFER_NOTICE_TITLE")) : titleText;
                ColorNotice = Color.black;
                break;
            case TypeNotice.SquadRequest:
                TextTitleNotice = defTitle ? string.Format("{0}", Localization.CheckKey("TK_NEW_SQUAD_JOIN_REQUEST_TITLE")) : titleText;
                ColorNotice = Color.black;
                break;
            default:
                // Any TypeNotice value without a case here throws, so adding a notice type
                // requires a matching case.
                throw new ArgumentOutOfRangeException("state", type, null);
        }
    }

    /// <summary>
    /// Forwards the type stored by the last SetParams call to LobbySceneManager; the click is
    /// handled there, not in this context.
    /// </summary>
    public void ClickNotice()
    {
        LobbySceneManager.Instance.ClickNotice(TypeNotice);
    }
}
