/*
 * Shows a daily reward window. Open packs the texts, the money, gold and ticket counts, a list of
 * unlocked items and a close callback into a data object and hands it to the shared modal
 * controller. When the window object is enabled, OnEnable reads that data back from the
 * controller's last window and fills the labels, hiding the time label and each counter that has
 * nothing to show. InitUnlockedItems then binds the items to the prepared slots in order. Open
 * must run before the window is enabled, because it is the only place that sets the static
 * controller reference.
 */
using Slash.Unity.DataBind.Core.Presentation;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Окно с информацией о получении ежедневного приза при очередной покупке подписки
/// </summary>
public class MsgPurchaseVipDailyIncome : MonoBehaviour {

    public int id;
    public Text TitleText;
    public Text InfoText;
    public Text MoneyText;
    public Text GoldText;
    public Text TicketsText;
    public Text TimeLeftText;

    private Action _closeAction;
    /// <summary>
    /// Static, so the value set by Open is seen by whichever instance gets enabled. It stays null
    /// until Open has run once.
    /// </summary>
    private static ModaleWindowsController _modaleWindowsController;
    public List<ContextHolder> UnlockSlotsList = new List<ContextHolder>();

    private void OnEnable()
    {
        // The cast expects the controller's last window to hold this data type. Any other type
        // there throws InvalidCastException.
        var window = (MsgPurchaseVipDailyIncomeData)_modaleWindowsController.LastModaleWindow.window;
        _closeAction = window.closeAction;
        TitleText.text = window.titleText;
        InfoText.text = window.infoText;
        if (string.IsNullOrEmpty(window.timeText))
        {
            TimeLeftText.gameObject.SetActive(false);
        } else
        {
            TimeLeftText.text = string.Format("{0}", window.timeText);
            TimeLeftText.gameObject.SetActive(true);
        }
        // A count of zero or below hides its label, so a reward with 0 money shows only the gold
        // and tickets.
        if (window.moneyCount > 0)
        {
            MoneyText.text = string.Format("{0}", window.moneyCount);
            MoneyText.gameObject.SetActive(true);
        } else
        {
            MoneyText.gameObject.SetActive(false);
        }
        if (window.goldCount > 0)
        {
            GoldText.text = string.Format("{0}", window.goldCount);
            GoldText.gameObject.SetActive(true);
        }
        else
        {
            GoldText.gameObject.SetActive(false);
        }
        if (window.ticketsCount > 0)
        {
            TicketsText.text = string.Format("{0}", window.ticketsCount);
            TicketsText.gameObject.SetActive(true);
        }
        else
        {
            TicketsText.gameObject.SetActive(false);
        }
        InitUnlockedItems(window.unlockItemsList);
    }

    #region Static
    public static void Open(   string titleText, 
                               string infoText,
                               string timeText,
                               int moneyCount, 
                               int goldCount, 
                               int ticketsCount,
                               List<UnlockItemDataContext> unlockItemsList,
                               Action closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;
        var window = new MsgPurchaseVipDailyIncomeData
        {
            titleText = titleText,
            infoText = infoText,
            moneyCount = moneyCount,
            goldCount = goldCount,
            ticketsCount = ticketsCount,
            timeText = timeText,
            unlockItemsList = unlockItemsList,
            closeAction = closeAction
        };
        // Passes true as the third argument, like MsgVipDailyIncome, MsgVipPurchase and
        // MsgVipSubscriptionActive. The other windows here pass false.
        _modaleWindowsController.AddWindow(window, TypeModaleWindow.PurchaseVipDailyIncome, true, false);//После этого окна обязательно нужно что бы бл фул видимым, кликался или нет
    }

    public void Button_Close()
    {
        // The callback runs before the controller closes the window.
        if (_closeAction != null) _closeAction();
        _modaleWindowsController.Close();
    }

    private void InitUnlockedItems(List<UnlockItemDataContext> unlockItemsList)
    {
        int unlockItemsCount = unlockItemsList.Count;
        int availableSlotsCount = UnlockSlotsList.Count;
        for (int i = 0; i < availableSlotsCount; i++)
        {
            // Same as i < unlockItemsCount. For an empty list the bound is -1, so every slot is
            // hidden. With 4 slots and 2 items, slots 0 and 1 are filled and shown, and slots 2
            // and 3 are hidden.
            if (i <= (unlockItemsCount - 1))
            {
                UnlockSlotsList[i].SetContext(unlockItemsList[i]);
                UnlockSlotsList[i].gameObject.SetActive(true);
            } else
            {
                UnlockSlotsList[i].gameObject.SetActive(false);
            }
        }
        // The loop above never reads items past the last slot, so they are not shown. This only
        // logs the shortfall.
        if (unlockItemsCount > availableSlotsCount)
        {
            Debug.LogErrorFormat("MsgPurchaseVipDailyIncome->InitUnlockedItems. Error: unlockItemsCount: {0} > availableSlotsCount: {1}", unlockItemsCount, availableSlotsCount);
        }
    }

    #endregion
}
