/*
 * Shows the VIP purchase offer. Open collects the title, the description, an optional
 * trial-subscription text, a list of VIP item view models and a close callback for the shared
 * modal controller. OnEnable reads that data back from the controller's last window and shows the
 * trial label only when there is text for it. It then binds the VIP items to the prepared slots
 * through InitVips.
 */
using System;
using System.Collections.Generic;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;
using UnityEngine.UI;

public class MsgVipPurchaseData
{
    public List<VipItemContextData> vipsDataList;
    public string titleText;
    public string descText;
    public string trialSubscriptionDescText;
    public Action closeAction;
}

/// <summary>
/// Окно покупки vip
/// </summary>
public class MsgVipPurchase : MonoBehaviour {

    public Text TitleText;
    public Text DescText;
	public Text TrialSubscriptionText;
	private Action _closeAction;
    private MsgVipPurchaseData _windowData;
    private static ModaleWindowsController _modaleWindowsController;
    public List<ContextHolder> VipsItemsList = new List<ContextHolder>();

    private void OnEnable()
    {
        _windowData = (MsgVipPurchaseData)_modaleWindowsController.LastModaleWindow.window;
        _closeAction = _windowData.closeAction;
        TitleText.text = _windowData.titleText;
        DescText.text = _windowData.descText;
        // Null and empty both count as no trial text, so the label is hidden in either case.
        if (!string.IsNullOrEmpty(_windowData.trialSubscriptionDescText))
        {
            TrialSubscriptionText.gameObject.SetActive(true);
            TrialSubscriptionText.text = _windowData.trialSubscriptionDescText;
        }
        else
        {
            TrialSubscriptionText.gameObject.SetActive(false);
        }
        InitVips(_windowData.vipsDataList);
    }

    #region Static
    public static void Open(string titleText, string descText, string trialSubscriptionDescText, List<VipItemContextData> vipsDataList, Action closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;
        var window = new MsgVipPurchaseData
        {
            closeAction = closeAction,
            vipsDataList = vipsDataList,
            titleText = titleText,
            descText = descText,
            trialSubscriptionDescText = trialSubscriptionDescText,
        };
        // The third argument is true, as in the windows here that show daily income or an active
        // subscription.
        _modaleWindowsController.AddWindow(window, TypeModaleWindow.VipPurchase, true, false);//После этого окна обязательно нужно что бы бл фул видимым, кликался или нет
    }

    /// <summary>
    /// Filled slots are activated again, and slots past the list are hidden. A null list throws.
    /// </summary>
    private void InitVips(List<VipItemContextData> unlockItemsList)
    {
        int unlockItemsCount = unlockItemsList.Count;
        int availableSlotsCount = VipsItemsList.Count;
        for (int i = 0; i < availableSlotsCount; i++)
        {
            // Same as i < unlockItemsCount. With 3 items and 3 slots, all slots are filled. With 0
            // items, the bound is -1 and every slot is hidden.
            if (i <= (unlockItemsCount - 1))
            {
                VipsItemsList[i].SetContext(unlockItemsList[i]);
                VipsItemsList[i].gameObject.SetActive(true);
            }
            else
            {
                VipsItemsList[i].gameObject.SetActive(false);
            }
        }
        // The loop only reads items below the slot count, so extra items are dropped, and this
        // check just logs them.
        if (unlockItemsCount > availableSlotsCount)
        {
            Debug.LogErrorFormat("MsgVipPurchase->InitVips. Error: unlockItemsCount: {0} > availableSlotsCount: {1}", unlockItemsCount, availableSlotsCount);
        }
    }

    public void Button_Close()
    {
        // Runs the callback before the controller closes the window.
        if (_closeAction != null) _closeAction();
        _modaleWindowsController.Close();
    }

    #endregion
}
