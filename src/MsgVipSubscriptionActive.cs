/*
 * Shows an active VIP subscription. Open stores the texts, the time left, the money and rank-point
 * bonus percentages, a ticket count, an energy value and a close callback for the shared modal
 * controller. OnEnable reads these back from the controller's last window. It shows the time, each
 * bonus and the tickets only when there is something to show, but it always writes the energy
 * count.
 */
using Slash.Unity.DataBind.Core.Presentation;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MsgVipSubscriptionActiveData
{
    public string titleText;
    public string infoText;
    public string timeText;
    public int moneyFactor;
    public int rankPointsFactor;
    public int ticketsCount;
    public int energy;
    public Action closeAction;
}

/// <summary>
/// Окно, которое приходит при каждом входе, если действует vip.
/// </summary>
public class MsgVipSubscriptionActive : MonoBehaviour {

    public int id;
    public Text TitleText;
    public Text InfoText;
    public Text MoneyFactorText;
    public Text RankFactorText;
    public Text TicketsText;
    public Text TimeLeftText;
    public Text CountEnergy;

    private Action _closeAction;
    private static ModaleWindowsController _modaleWindowsController;

    private void OnEnable()
    {
        // The cast expects the controller's last window to hold this data type.
        var window = (MsgVipSubscriptionActiveData)_modaleWindowsController.LastModaleWindow.window;
        _closeAction = window.closeAction;
        TitleText.text = window.titleText;
        InfoText.text = window.infoText;
        // A null or empty time text hides the label.
        if (string.IsNullOrEmpty(window.timeText))
        {
            TimeLeftText.gameObject.SetActive(false);
        }
        else
        {
            TimeLeftText.text = string.Format("{0}", window.timeText);
            TimeLeftText.gameObject.SetActive(true);
        }
        // Bonuses are shown as percentages, so a moneyFactor of 10 reads "+10%", and a value of
        // zero or less hides the label. The rank bonus follows the same rule.
        if (window.moneyFactor > 0)
        {
            MoneyFactorText.text = string.Format("+{0}%", window.moneyFactor);
            MoneyFactorText.gameObject.SetActive(true);
        }
        else
        {
            MoneyFactorText.gameObject.SetActive(false);
        }
        if (window.rankPointsFactor > 0)
        {
            RankFactorText.text = string.Format("+{0}%", window.rankPointsFactor);
            RankFactorText.gameObject.SetActive(true);
        }
        else
        {
            RankFactorText.gameObject.SetActive(false);
        }
        // Tickets show as a bare number, so 15 reads "15". A value of zero or less hides the
        // label.
        if (window.ticketsCount > 0)
        {
            TicketsText.text = string.Format("{0}", window.ticketsCount);
            TicketsText.gameObject.SetActive(true);
        }
        else
        {
            TicketsText.gameObject.SetActive(false);
        }

        // Energy has no visibility rule, so a value of 0 is shown as "0".
        CountEnergy.text = window.energy.ToString();
    }

    #region Static
    public static void Open(string titleText,//"Подписка активна"
                            string infoText,//"До окончания действия осталось"
                            string timeText,//"01: 30: 10"
                            int moneyFactor,//"+10%"
                            int rankPointsFactor,//"+15%"
                            int ticketsCount,//"15"
                            int energy,//"15"
                            Action closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;
        var window = new MsgVipSubscriptionActiveData
        {
            titleText = titleText,
            infoText = infoText,
            moneyFactor = moneyFactor,
            rankPointsFactor = rankPointsFactor,
            ticketsCount = ticketsCount,
            timeText = timeText,
            closeAction = closeAction,
            energy = energy
        };
        // Passes true as the third argument, like the purchase and daily-income windows.
        _modaleWindowsController.AddWindow(window, TypeModaleWindow.VipSubscriptionActive, true, false);//После этого окна обязательно нужно что бы бл фул видимым, кликался или нет
    }

    public void Button_Close()
    {
        // The callback runs before the window is closed.
        if (_closeAction != null) _closeAction();
        _modaleWindowsController.Close();
    }

    #endregion
}
