/*
 * Shows a cup award window. The static Open bundles the texts, the gold, money and ticket amounts,
 * the cup sprite and the close callback into MsgAwardCupData and passes them to
 * ModaleWindowsController. OnEnable fills the view from the controller's LastModaleWindow. Amounts
 * above zero are formatted through Utils.SweetMoney, while zero or negative amounts hide their
 * label. Close runs the callback and then closes the window through the controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MsgAwardCupData
{
    public string TitleText;
    public string InfoText;
    public string ButtonContinueText;
    public int TextGold;
    public int TextMoney;
    public int TextTickets;
    public Sprite ImageCup;

    public System.Action closeAction;
}

public class MsgAwardCup : MonoBehaviour
{
    public int id;
    public Text TitleText;
    public Text InfoText;
    public Text ButtonContinueText;
    public Text TextGold;
    public Text TextMoney;
    public Text TextTickets;
    public Image ImageCup;

    private System.Action closeAction;

    /// <summary>
    /// Static and set by Open, so Open has to run before OnEnable reads it.
    /// </summary>
    private static ModaleWindowsController _modaleWindowsController;

    void OnEnable()
    {
        var data = (MsgAwardCupData)_modaleWindowsController.LastModaleWindow.window;
        closeAction = data.closeAction;

        TitleText.text = data.TitleText;
        InfoText.text = data.InfoText;
        ImageCup.sprite = data.ImageCup;

        // For example, with gold 0 and money 150, the gold label is hidden and the money label
        // shows Utils.SweetMoney(150).
        if (data.TextGold > 0)
        {
            TextGold.text = Utils.SweetMoney(data.TextGold);
        }
        else
        {
            TextGold.gameObject.SetActive(false);
        }
        if (data.TextMoney > 0)
        {
            TextMoney.text = Utils.SweetMoney(data.TextMoney);
        }
        else
        {
            TextMoney.gameObject.SetActive(false);
        }
        if (data.TextTickets > 0)
        {
            TextTickets.text = Utils.SweetMoney(data.TextTickets);
        }
        else
        {
            TextTickets.gameObject.SetActive(false);
        }

        // ButtonContinueText is optional; without it the button label is left unchanged.
        if (ButtonContinueText != null)
        {
            ButtonContinueText.text = data.ButtonContinueText;
        }
    }

    public static void Open(string _titleText, string _infoText, int _gold, int _money, int _tickets, Sprite _iconCup, System.Action _closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;
        // The button label is the localized TK_CONTINUE_NAME in upper case when that key exists,
        // otherwise "CONTINUE".
        MsgAwardCupData msg = new MsgAwardCupData
        {
            TitleText = _titleText,
            InfoText = _infoText,
            TextGold = _gold,
            TextMoney = _money,
            TextTickets = _tickets,
            ImageCup = _iconCup,
            ButtonContinueText = string.Format("{0}", Localization.IsKeyExist("TK_CONTINUE_NAME") ? Localization.CheckKey("TK_CONTINUE_NAME").ToUpper() : "CONTINUE"),
            closeAction = _closeAction
        };
        _modaleWindowsController.AddWindow(msg, TypeModaleWindow.AwardCup, false, false);
    }

    public void Button_Close()
    {
        if (closeAction != null)
        {
            closeAction.Invoke();
        }
        _modaleWindowsController.Close();
    }
}
