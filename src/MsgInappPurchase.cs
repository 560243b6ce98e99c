/*
 * Shows a modal purchase confirmation listing the amounts a pack grants. Open copies the pack's
 * real, money and ticket counts and the texts into MsgInappPurchaseData and queues it. OnEnable
 * shows each amount only when it is positive, and Button_Close runs the optional callback and then
 * closes. Open must run before enabling, since it sets the static controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MsgInappPurchase : MonoBehaviour
{
	public int id;
	public Text TitleText;
	public Text InfoText;
	public Text ButtonContinueText;
	public Text TextGold;
	public Text TextMoney;
	public Text TextTickets;
	private Action closeAction;
	private static ModaleWindowsController _modaleWindowsController;

	private void OnEnable()
	{
		MsgInappPurchaseData msgInappPurchaseData = (MsgInappPurchaseData)_modaleWindowsController.LastModaleWindow.window;
		this.closeAction = msgInappPurchaseData.closeAction;
		this.TitleText.text = msgInappPurchaseData.Cach_TitleText;
		this.InfoText.text = msgInappPurchaseData.Cach_InfoText;
		// All three amount labels follow the same rule: a count above zero is formatted and shown,
		// while zero or negative hides the label, so a ticket-only pack shows a single label.
		if (msgInappPurchaseData.GoldCount > 0)
		{
			this.TextGold.text = Utils.SweetMoney(msgInappPurchaseData.GoldCount);
			this.TextGold.gameObject.SetActive(true);
		}
		else
		{
			this.TextGold.gameObject.SetActive(false);
		}
		if (msgInappPurchaseData.MoneyCount > 0)
		{
			this.TextMoney.text = Utils.SweetMoney(msgInappPurchaseData.MoneyCount);
			this.TextMoney.gameObject.SetActive(true);
		}
		else
		{
			this.TextMoney.gameObject.SetActive(false);
		}
		if (msgInappPurchaseData.TicketsCount > 0)
		{
			this.TextTickets.text = Utils.SweetMoney(msgInappPurchaseData.TicketsCount);
			this.TextTickets.gameObject.SetActive(true);
		}
		else
		{
			this.TextTickets.gameObject.SetActive(false);
		}
		// Skipped when no caption label is assigned.
		if (this.ButtonContinueText != null)
		{
			this.ButtonContinueText.text = msgInappPurchaseData.Cach_ButtonContinueText;
		}
	}

	public static void Open(InappsBalanceData packData, string _titleText, string _infoText, Action _closeAction)
	{
		MsgInappPurchase._modaleWindowsController = ModaleWindowsController.Instance;
		MsgInappPurchaseData msgInappPurchaseData = new MsgInappPurchaseData();
		msgInappPurchaseData.Cach_TitleText = _titleText;
		msgInappPurchaseData.Cach_InfoText = _infoText;
		// Uppercased TK_CONTINUE_NAME text if the key exists, otherwise CONTINUE.
		msgInappPurchaseData.Cach_ButtonContinueText = string.Format("{0}", (!Localization.IsKeyExist("TK_CONTINUE_NAME")) ? "CONTINUE" : Localization.CheckKey("TK_CONTINUE_NAME").ToUpper());
		// The pack field real feeds GoldCount, money feeds MoneyCount and ticket feeds
		// TicketsCount.
		msgInappPurchaseData.GoldCount = packData.real;
		msgInappPurchaseData.MoneyCount = packData.money;
		msgInappPurchaseData.TicketsCount = packData.ticket;
		msgInappPurchaseData.closeAction = _closeAction;
		MsgInappPurchase._modaleWindowsController.AddWindow(msgInappPurchaseData, TypeModaleWindow.InappPurchase, false, false);
	}

	public void Button_Close()
	{
		if (this.closeAction != null)
		{
			this.closeAction();
		}
		_modaleWindowsController.Close();
	}
}
