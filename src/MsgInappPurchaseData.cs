/*
 * Texts, per-currency amounts and the close callback passed from MsgInappPurchase.Open to
 * OnEnable.
 */
using System;

public class MsgInappPurchaseData
{
	public string Cach_TitleText;
	public string Cach_InfoText;
	public string Cach_ButtonContinueText;
	public int GoldCount;
	public int MoneyCount;
	public int TicketsCount;
	public Action closeAction;
}
