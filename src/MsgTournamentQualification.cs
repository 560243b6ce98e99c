/*
 * Shows a player's standing in a tournament qualification. Open packs the titles, the tournament
 * name and cup sprite, a VIP-panel flag, the list of top players and three callbacks into a data
 * object and hands it to the shared modal controller. OnEnable reads that data back from the
 * controller's last window and fills the labels. It then binds one slot per player through
 * ChangeContext, which builds a row view model and highlights the local player's row. Each button
 * runs its callback and closes the window, but the shop button does these in the opposite order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Slash.Unity.DataBind.Core.Presentation;

/// <summary>
/// Carries the window's texts, images, player rows and callbacks from Open to OnEnable through the
/// controller.
/// </summary>
public class MsgTournamentQualificationData
{
    public string titleText;
    public string infoText;
    public string textTournamentName;
    public bool isShowVip;
    public List<TopPlayerData> playersDataList;
    public Sprite ImageTournamentCup;
    public Action closeAction;
    public Action continueAction;
    public Action goShopAction;
}

/// <summary>
/// Окно, показывающее прогресс по квалификации в турнире
/// </summary>
public class MsgTournamentQualification : MonoBehaviour {

    public int id;
    public GameObject PanelVip;
    public Text TitleText;
    public Text InfoText;
    public Text TextTournamentName;
    public Image ImageTournamentCup;
    /// <summary>
    /// Kept as a field because ChangeContext reads the player list from it.
    /// </summary>
    private MsgTournamentQualificationData _windowData;
    private Action _closeAction;
    private Action _continueAction;
    private Action _goShopAction;
    private static ModaleWindowsController _modaleWindowsController;
    public List<ContextHolder> PlayerItemsList = new List<ContextHolder>();

    private void OnEnable()
    {
        // Unlike the other windows here, this one also fetches the controller in OnEnable when
        // Open has not set it yet.
        if (_modaleWindowsController == null)
        {
            _modaleWindowsController = ModaleWindowsController.Instance;
        }
        _windowData = (MsgTournamentQualificationData)_modaleWindowsController.LastModaleWindow.window;
        // Casting a null window succeeds and gives null, and in that case the labels and slots
        // keep their previous contents.
        if (_windowData != null)
        {
            _closeAction = _windowData.closeAction;
            _continueAction = _windowData.continueAction;
            _goShopAction = _windowData.goShopAction;
            TitleText.text = _windowData.titleText;
            InfoText.text = _windowData.infoText;
            TextTournamentName.text = _windowData.textTournamentName;
            PanelVip.SetActive(_windowData.isShowVip);
            ImageTournamentCup.sprite = _windowData.ImageTournamentCup;
            var allContextCount = PlayerItemsList.Count;

            var playersCount = 0;
            // The loop leaves playersCount equal to the number of players, which the hiding step
            // below uses.
            for (; playersCount < _windowData.playersDataList.Count; playersCount++)
            {
                var holder = PlayerItemsList[playersCount];
                ChangeContext(holder, playersCount);
            }
            // This counts the leftover slots, which are then hidden from the end. For example, 10
            // slots and 7 players hide slots 9, 8 and 7. The slots that get filled are set active
            // again, so a slot hidden on an earlier opening is shown when it is filled.
            var activeContextCount = Mathf.Abs(allContextCount - playersCount);
            for (var index = 0; index < activeContextCount; index++)
            {
                PlayerItemsList[allContextCount - 1 - index].gameObject.SetActive(false);
            }
        }
    }

    #region Static
    public static void Open(   string              titleText,
                               string              infoText,
                               string              tournamentName,
                               List<TopPlayerData> playersDataList,
                               Sprite              tournamentCupIcon,
                               bool                isShowVip,
                               Action              continueAction,
                               Action              goShopAction,
                               Action              closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;
        var window = new MsgTournamentQualificationData
        {
            titleText = titleText,
            infoText = infoText,
            textTournamentName = tournamentName,
            playersDataList = playersDataList,
            ImageTournamentCup = tournamentCupIcon,
            continueAction = continueAction,
            goShopAction = goShopAction,
            closeAction = closeAction,
            isShowVip = isShowVip,
        };
        _modaleWindowsController.AddWindow(window, TypeModaleWindow.TournamentQualification, false, false);
    }

    public void Button_Close()
    {
        // Close and Continue run their callback first and then close the window.
        if (_closeAction != null) _closeAction();
        _modaleWindowsController.Close();
    }

    public void Button_Continue()
    {
        if (_continueAction != null) _continueAction();
        _modaleWindowsController.Close();
    }

    public void Button_GoShop()
    {
        // Here the window is closed before the shop callback runs, the reverse of the other two
        // buttons.
        _modaleWindowsController.Close();
        if (_goShopAction != null) _goShopAction();
    }

    private void ChangeContext(ContextHolder contextHolder, int contextIndex)
    {
        if (contextHolder == null)
        {
            Debug.LogErrorFormat("MsgTournamentQualification->ChangeContext. Error: contextHolder == null!");
            return;
        }
        // From the OnEnable loop the index is always below the player count, so this branch is not
        // reached there.
        if (contextIndex >= _windowData.playersDataList.Count)
        {
            Debug.LogErrorFormat("MsgTournamentQualification->ChangeContext. Error: contexts count more than players count!. Context index: {0}. Players count: {1}"
                                 , contextIndex
                                 , _windowData.playersDataList.Count);
            return;
        }
        var playerData = _windowData.playersDataList[contextIndex];
        var ownId = MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().id;
        var sharedData = new ItemTournamentQualificationPreviewData
        {
            ItemColor = ownId == playerData.accountId ? Utils.ColorForObject(TypeColors.GOLD_YELLOW) : Color.white,
            Number = string.Format("{0}", playerData.placeIndex + 1),
            AvatarIcon = Utils.GetPlayerAvatarById(playerData.avatar),
            RankIcon = Utils.GetRankIconByLevel(playerData.level),
            NamePlayer = playerData.name,
            Points = string.Format("{0}", Utils.SweetMoney(playerData.score)),
        };
        contextHolder.gameObject.SetActive(true);
        contextHolder.SetContext(sharedData);
    }
    #endregion
}
