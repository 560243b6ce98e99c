/*
 * Shows the rank-up award modal. Open builds MsgAwardLevelData, blanking any reward value that is
 * null, empty or "0", and queues it with ModaleWindowsController. OnEnable plays the award sound,
 * fills the texts from the controller's LastModaleWindow and hides the reward rows that have no
 * value. It then fills the unlock slots and slides the unlock panel in. The panel animations are
 * tagged with this component as their DOTween id, so OnDisable can kill them together.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;


public class MsgAwardLevelData {
    public string TextTitle;
    public string TextRankLevel;
    public string TextInfo;
    public string TextUnlockInfo;
    public string TextReal;
    public string TextMoney;
    public string TextTickets;
    public Sprite ImageRankIcon;

    public List<UnlockItemDataContext> unlockItemsList;

    public int rank;

    public Action closeAction;
}


public class MsgAwardLevel : MonoBehaviour {
    public Text TextTitle;
    public Text TextRankLevel;
    public Text TextInfo;
    public Text TextUnlockInfo;
    public Text TextReal;
    public Text TextMoney;
    public Text TextTickets;
    public Image ImageRankIcon;
    [Header("UnlockedReference")]
    public RectTransform UnlockPanel;
    /// <summary>
    /// These are fixed slots set in the Inspector; their count limits how many unlocked items can
    /// be shown.
    /// </summary>
    public List<ContextHolder> UnlockSlotsList = new List<ContextHolder>();

    private Action closeAction;
    private static ModaleWindowsController _modaleWindowsController;
    /// <summary>
    /// Whether the panel's layout position has been recorded yet, and the recorded position itself,
    /// so that repeated openings always slide the panel back to the same place.
    /// </summary>
    private bool _panelHomeCaptured;
    private Vector2 _panelHomePosition;


    public static void Open(string textTitle, int rankLevel, string textInfo, string textUnlockInfo, string real, string money, string tickets, List<UnlockItemDataContext> unlockItemsList, Action _closeAction) {
        _modaleWindowsController = ModaleWindowsController.Instance;

        // A reward of "0" or null is stored as an empty string. Because of this, OnEnable can call
        // Equals on the stored value without it being null, and the matching row gets hidden.
        var windowData = new MsgAwardLevelData() {
            closeAction = _closeAction,
            ImageRankIcon = Utils.GetRankIconByLevel(rankLevel),
            TextTitle = textTitle,
            TextRankLevel = rankLevel.ToString(),
            TextInfo = textInfo,
            TextUnlockInfo = textUnlockInfo,
            TextReal = string.IsNullOrEmpty(real) || real.Equals("0") ? string.Empty : real,
            TextMoney = string.IsNullOrEmpty(money) || money.Equals("0") ? string.Empty : money,
            TextTickets = string.IsNullOrEmpty(tickets) || tickets.Equals("0") ? string.Empty : tickets,
            unlockItemsList = unlockItemsList,
            rank = rankLevel,
        };

        _modaleWindowsController.AddWindow(windowData, TypeModaleWindow.AwardLevel, true, true);
    }

    private void OnEnable() {

        // All three reward rows are turned on first, so that rows hidden during an earlier showing
        // are reset before the checks below hide the empty ones again.
        MonoBehaviourSingleton<SoundManager>.Instance.PlayAwardRank();
        ActivateAllResources();

        // The cast assumes the newest window entry was queued by this class's Open.
        var initData = (MsgAwardLevelData)_modaleWindowsController.LastModaleWindow.window;

        closeAction = initData.closeAction;

        ImageRankIcon.sprite = initData.ImageRankIcon;
        TextTitle.text = initData.TextTitle;
        TextRankLevel.text = initData.TextRankLevel;
        TextInfo.text = initData.TextInfo;
        TextUnlockInfo.text = initData.TextUnlockInfo;
        TextReal.text = initData.TextReal;
        TextMoney.text = initData.TextMoney;
        TextTickets.text = initData.TextTickets;

        TextReal.transform.parent.gameObject.SetActive(!(initData.TextReal.Equals("0") || string.IsNullOrEmpty(initData.TextReal)));
        TextMoney.transform.parent.gameObject.SetActive(!(initData.TextMoney.Equals("0") || string.IsNullOrEmpty(initData.TextMoney)));
        TextTickets.transform.parent.gameObject.SetActive(!(initData.TextTickets.Equals("0") || string.IsNullOrEmpty(initData.TextTickets)));

        InitUnlockedItems(initData.unlockItemsList);

    }

    /// <summary>
    /// Fills the slots in order from the item list. For example, 3 items and 5 slots show slots 0
    /// to 2 and hide slots 3 and 4, while 7 items and 5 slots show all five slots and log an error
    /// because two items have nowhere to go.
    /// </summary>
    private void InitUnlockedItems(List<UnlockItemDataContext> unlockItemsList)
    {
        var unlockItemsCount = unlockItemsList.Count;
        var availableSlotsCount = UnlockSlotsList.Count;

        for (int i = 0; i < availableSlotsCount; i++)
        {
            if (i <= unlockItemsCount-1) {
                UnlockSlotsList[i].SetContext(unlockItemsList[i]);
                UnlockSlotsList[i].gameObject.SetActive(true);
            } else {
                // Used slots are re-activated above, so a slot hidden by an earlier showing
                // with fewer items is shown again when needed.
                UnlockSlotsList[i].gameObject.SetActive(false);
            }
        }

        // Items beyond the slot count are dropped without being shown; they are only reported in
        // the log.
        if (unlockItemsCount > availableSlotsCount) {
            Debug.LogErrorFormat(
                "MsgAwardLevel->InitUnlockedItems. Error: unlockItemsCount: {0} > availableSlotsCount: {1}",
                unlockItemsCount, availableSlotsCount);
        }

        // The panel stays hidden when there are no unlocked items.
        SetActiveUnlockPanel(unlockItemsCount > 0);
    }

    private void OnDisable()
    {
        // This kills both the delayed call and the slide, because both were tagged with this
        // component as their id; without it, they could still fire after the window is closed.
        if (DOTween.IsTweening(this))
        {
            DOTween.Kill(this);
        }
    }

    /// <summary>
    /// To show the panel, it is hidden and placed one panel-width to the left of its home x. After
    /// 0.3 s it is shown again and slides back to home x over 0.5 s. For example, with home x at 0
    /// and a width of 400, the slide starts at x = -400.
    /// </summary>
    private void SetActiveUnlockPanel(bool isActive)
    {
        if (isActive)
        {
            // Captured once, before the panel is first moved, so the slide returns it to its layout position.
            if (!_panelHomeCaptured)
            {
                _panelHomePosition = UnlockPanel.anchoredPosition;
                _panelHomeCaptured = true;
            }
            var initPanelPosition = _panelHomePosition;
            UnlockPanel.gameObject.SetActive(false);
            UnlockPanel.anchoredPosition = new Vector2(-UnlockPanel.rect.width, initPanelPosition.y);
            
            DOVirtual.DelayedCall(0.3f, () =>
            {
                UnlockPanel.gameObject.SetActive(true);
                UnlockPanel.DOAnchorPosX(initPanelPosition.x, 0.5f).SetId(this);
            }).SetId(this);
        }
        else
        {
            UnlockPanel.gameObject.SetActive(false);
        }
    }

    private void ActivateAllResources() {
        TextReal.transform.parent.gameObject.SetActive(true);
        TextMoney.transform.parent.gameObject.SetActive(true);
        TextTickets.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs the stored callback, if there is one, before the controller closes the window.
    /// </summary>
    public void Button_Close()
    {
        if (closeAction != null)
        {
            this.closeAction();
        }

        _modaleWindowsController.Close();
    }
}
