/*
 * Shows the new-mastering modal window. Open stores the room balance data, formatted award texts,
 * the localized room name and two map preview sprites. OnEnable then plays a sequence: after 1 s
 * it counts each positive award up from zero, and later it cross-fades the map icon from the last
 * map to the current map. It also counts the rooms in the same location whose unlockExp is at or
 * below this one, and uses that count to choose the description and the stars. OnDisable kills the
 * sequence if it is still running.
 */
using System;
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class MsgNewMasteringData
{
    public RoomsBalanceData mastering;
    public string TextGold;
    public string TextMoney;
    public string TextTickets;
    public string TextName;
    public Sprite IconLastMap;
    public Sprite IconCurrentMap;

    public Action closeAction;
}


public class MsgNewMastering : MonoBehaviour
{
    public Text TextGold;
    public Text TextMoney;
    public Text TextTickets;
    public Text TextName;
    public Text TextDescription;
    public Transform ParentStars;
    public Image IconMap;

    private Action closeAction;
    private static ModaleWindowsController _modaleWindowsController;
    /// <summary>
    /// The data is kept in a field because the sequence callback reads IconCurrentMap later, after
    /// OnEnable has returned.
    /// </summary>
    private MsgNewMasteringData _windowData;

    private void OnEnable()
    {
        _windowData = (MsgNewMasteringData)_modaleWindowsController.LastModaleWindow.window;

        closeAction = _windowData.closeAction;

        TextGold.text = _windowData.TextGold;
        TextMoney.text = _windowData.TextMoney;
        TextTickets.text = _windowData.TextTickets;
        TextName.text = _windowData.TextName;
        // The icon's alpha is set back to 1 because the sequence fades it out, and a window closed
        // halfway through the fade could be left transparent.
        IconMap.color = new Color(IconMap.color.r, IconMap.color.g, IconMap.color.b, 1f);
        IconMap.sprite = _windowData.IconLastMap;

        imageAppearanceSequence = DOTween.Sequence();
        // The 1 s interval followed by an empty callback gives the award counters a point to join,
        // so they start at 1 s.
        imageAppearanceSequence.SetAutoKill(true).AppendInterval(1f).AppendCallback(() => { });
        
        // Each positive award text starts at "0" and counts up to the full amount over 1 s, with
        // all counters running at the same time. An award of zero or less hides its text entirely.
        if (_windowData.mastering.awardReal > 0)
        {
            TextGold.text = "0";
            TextGold.gameObject.SetActive(true);
            imageAppearanceSequence.Join(DOVirtual.Float(0f, _windowData.mastering.awardReal, 1f, (val) => { TextGold.text = Utils.SweetMoney((int)val); }));
        } else {
            TextGold.gameObject.SetActive(false);
        }

        if (_windowData.mastering.awardMoney > 0)
        {
            TextMoney.text = "0";
            TextMoney.gameObject.SetActive(true);
            imageAppearanceSequence.Join(DOVirtual.Float(0f, _windowData.mastering.awardMoney, 1f, (val) => { TextMoney.text = Utils.SweetMoney((int)val); }));
        } else {
            TextMoney.gameObject.SetActive(false);
        }

        if (_windowData.mastering.awardTickets > 0)
        {
            TextTickets.text = "0";
            TextTickets.gameObject.SetActive(true);
            imageAppearanceSequence.Join(DOVirtual.Float(0f, _windowData.mastering.awardTickets, 1f, (val) => { TextTickets.text = Utils.SweetMoney((int)val); }));
        } else {
            TextTickets.gameObject.SetActive(false);
        }

        // The icon change is appended after the counters finish: it waits 1.5 s, fades out over
        // 0.5 s, swaps to the current map sprite, and fades back in over 0.4 s.
        imageAppearanceSequence
            .AppendInterval(1.5f)
            .Append(IconMap.DOFade(0, 0.5f))
            .AppendCallback(() => { IconMap.sprite = _windowData.IconCurrentMap; })
            .Append(IconMap.DOFade(1, 0.4f));

        // This selects rooms in the same location that unlock at or below this mastering's
        // unlockExp, which includes this room itself.
        var completedRooms =
            MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetRoomData().ToList().FindAll(f =>
                f.location == _windowData.mastering.location && f.unlockExp <= _windowData.mastering.unlockExp);
        
        // The extra white line is added only when the room count equals the number of star
        // objects, meaning every star is filled.
        TextDescription.text = string.Format("{0}", completedRooms.Count == ParentStars.childCount ? string.Format("{0}\n<color=white>{1}</color>", Localization.CheckKey("TK_NEWMASTERING_DESC"), Localization.CheckKey("TK_NEWMASTERING_MAX_DESC")) : string.Format("{0}\n", Localization.CheckKey("TK_NEWMASTERING_DESC")));

        // The stars are updated only when there is at least one star and the room count does not
        // exceed the number of stars. Otherwise, the stars keep whatever state they had before.
        if (ParentStars.childCount > 0 && ParentStars.childCount >= completedRooms.Count)
        {
            for (int i = 0; i < ParentStars.childCount; i++)
            {
                var child = ParentStars.GetChild(i);
                // For example, with 5 stars and 3 rooms, stars 0 to 2 are shown and stars 3 and 4
                // are hidden.
                child.gameObject.SetActive(i < completedRooms.Count);
                if (i >= completedRooms.Count)
                    continue;

                // Without a LobbySceneManager, the shown stars keep their current sprite.
                if (LobbySceneManager.HasInstance == false)
                    continue;
                var imgCurrent = child.GetComponent<Image>();

                if (imgCurrent && LobbySceneManager.Instance) {
                    // Every star gets the sprite chosen by the total count, not by its index.
                    // Stars past the count are hidden.
                    imgCurrent.sprite = LobbySceneManager.Instance.spritesLobbyContainer.GetIconStar(completedRooms.Count);
                }

            }
        }
    }

    /// <summary>
    /// Open copies the award amounts as formatted text and keeps the full balance data, because
    /// OnEnable needs the raw numbers for the counters and for the room lookup.
    /// </summary>
    public static void Open(RoomsBalanceData mastering, Action _closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;

        var windowData = new MsgNewMasteringData
        {
            closeAction = _closeAction,
            TextGold = Utils.SweetMoney(mastering.awardReal),
            TextMoney = Utils.SweetMoney(mastering.awardMoney),
            TextTickets = Utils.SweetMoney(mastering.awardTickets),
            TextName = Localization.CheckKey(mastering.roomName),
            mastering = mastering
        };

        // The preview sprite array is read with index 0 as the last map and index 1 as the current
        // map. Without a LobbySceneManager, both icons stay null.
        if (LobbySceneManager.Instance) {
            var sprite = LobbySceneManager.Instance.spritesLobbyContainer.GetIconsPreviewLocation(mastering);
            windowData.IconLastMap = sprite[0];
            windowData.IconCurrentMap = sprite[1];
        }

        _modaleWindowsController.AddWindow(windowData, TypeModaleWindow.NewMastering, false, false);
    }

    /// <summary>
    /// Runs the close callback, if there is one, and then closes the window through the controller.
    /// </summary>
    public void Button_Close()
    {
        if (closeAction != null)
        {
            this.closeAction();
        }
        _modaleWindowsController.Close();
    }

    #region Animations

    DG.Tweening.Sequence imageAppearanceSequence;

    private void OnDisable()
    {
        if (imageAppearanceSequence != null && imageAppearanceSequence.IsActive())
        {
            imageAppearanceSequence.Kill();
        }
    }    

    #endregion
}
