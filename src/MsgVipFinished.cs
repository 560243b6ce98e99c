/*
 * Shows a VIP notice with a trial-subscription description and a list of VIP offers. Open stores
 * the texts, the list and a close callback for the shared modal controller, and OnEnable copies
 * them back from the controller's last window. InitVips fills the prepared slots in list order and
 * hides the rest, and it logs when the list is longer than the slots.
 */
using Slash.Unity.DataBind.Core.Presentation;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MsgVipFinishedData
{
    public string titleText;
    public string infoText;
    public string trialSubscriptionDescText;
    public List<VipItemContextData> vipsDataList;
    public Action closeAction;
}

/// <summary>
/// Окно, поступающее ежедневно, пока еще идет действие подписки (по окончании действия призывающее к покупке новой подписки)
/// </summary>
public class MsgVipFinished : MonoBehaviour {

    public int id;
    public Text TitleText;
    public Text InfoText;
    public Text TrialSubscriptionDescText;

    private Action _closeAction;
    /// <summary>
    /// Static and set only in Open, so an instance enabled before any Open call has no controller
    /// to read from.
    /// </summary>
    private static ModaleWindowsController _modaleWindowsController;
    public List<ContextHolder> VipsItemsList = new List<ContextHolder>();

    private void OnEnable()
    {
        var window = (MsgVipFinishedData)_modaleWindowsController.LastModaleWindow.window;
        _closeAction = window.closeAction;
        TitleText.text = window.titleText;
        InfoText.text = window.infoText;
        // The trial description is always assigned, even when empty, unlike MsgVipPurchase, which
        // hides its trial label in that case.
        TrialSubscriptionDescText.text = window.trialSubscriptionDescText;
        InitVips(window.vipsDataList);
    }

    #region Static
    public static void Open(string titleText,
                            string infoText,
                            string trialSubscriptionDescText,
                            List<VipItemContextData> vipsDataList,
                            Action closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;
        var window = new MsgVipFinishedData
        {
            titleText = titleText,
            infoText = infoText,
            vipsDataList = vipsDataList,
            trialSubscriptionDescText = trialSubscriptionDescText,
            closeAction = closeAction
        };
        _modaleWindowsController.AddWindow(window, TypeModaleWindow.VipFinished, false, false);
    }

    public void Button_Close()
    {
        if (_closeAction != null) _closeAction();
        // Runs the callback and then closes the window through the shared controller.
        _modaleWindowsController.Close();
    }

    /// <summary>
    /// Slots with data are reactivated, so hiding from an earlier, shorter list does not persist.
    /// </summary>
    private void InitVips(List<VipItemContextData> vipsItemsList)
    {
        int unlockItemsCount = vipsItemsList.Count;
        int availableSlotsCount = VipsItemsList.Count;
        for (int i = 0; i < availableSlotsCount; i++)
        {
            // Equivalent to i < unlockItemsCount. With 2 items and 4 slots, slots 2 and 3 are
            // hidden.
            if (i <= (unlockItemsCount - 1))
            {
                VipsItemsList[i].SetContext(vipsItemsList[i]);
                VipsItemsList[i].gameObject.SetActive(true);
            }
            else
            {
                VipsItemsList[i].gameObject.SetActive(false);
            }
        }
        // The loop skips any items beyond the last slot, and this check only reports them.
        if (unlockItemsCount > availableSlotsCount)
        {
            Debug.LogErrorFormat("MsgVipFinished->InitVips. Error: unlockItemsCount: {0} > availableSlotsCount: {1}", unlockItemsCount, availableSlotsCount);
        }
    }

    #endregion
}
