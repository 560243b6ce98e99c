/*
 * Shows a daily VIP reward of money, gold and tickets. Open stores the texts, the three counts and
 * a close callback in a data object for the shared modal controller. OnEnable reads the data back
 * from the controller's last window and shows one label for each positive count. Open must have
 * run first, because it alone sets the static controller reference.
 */
using Slash.Unity.DataBind.Core.Presentation;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The counts are plain ints, and any value of zero or below hides its label.
/// </summary>
public class MsgVipDailyIncomeData
{
    public string titleText;
    public string infoText;
    public int moneyCount;
    public int goldCount;
    public int ticketsCount;
    public Action closeAction;
}

/// <summary>
/// Окно с информацией о получении ежедневного приза при очередной покупке подписки
/// </summary>
public class MsgVipDailyIncome : MonoBehaviour {

    public int id;
    public Text TitleText;
    public Text InfoText;
    public Text MoneyText;
    public Text GoldText;
    public Text TicketsText;


    private Action _closeAction;
    private static ModaleWindowsController _modaleWindowsController;

    private void OnEnable()
    {
        var window = (MsgVipDailyIncomeData)_modaleWindowsController.LastModaleWindow.window;
        _closeAction = window.closeAction;
        TitleText.text = window.titleText;
        InfoText.text = window.infoText;
        // A moneyCount of 500 makes the label read "500", and 0 hides it. Gold and tickets below
        // follow the same rule.
        if (window.moneyCount>0)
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
    }

    #region Static
    public static void Open(string titleText, string infoText, int moneyCount, int goldCount, int ticketsCount, Action closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;
        var window = new MsgVipDailyIncomeData
        {
            titleText = titleText,
            infoText = infoText,
            moneyCount = moneyCount,
            goldCount = goldCount,
            ticketsCount = ticketsCount,
            closeAction = closeAction
        };
        // The third argument is true here, as in MsgPurchaseVipDailyIncome, MsgVipPurchase and
        // MsgVipSubscriptionActive.
        _modaleWindowsController.AddWindow(window, TypeModaleWindow.VipDailyIncome, true, false);//После этого окна обязательно нужно что бы бл фул видимым, кликался или нет
    }

    public void Button_Close()
    {
        // The callback runs before the window is closed.
        if (_closeAction != null) _closeAction();
        _modaleWindowsController.Close();
    }

    #endregion
}
