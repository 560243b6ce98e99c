/*
 * Holds the texts, the money, gold and ticket amounts, the unlocked items and the close callback
 * for the VIP daily-income purchase window.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Collections.Generic;

public class MsgPurchaseVipDailyIncomeData
{
	public string titleText;
	public string infoText;
	public string timeText;
	public int moneyCount;
	public int goldCount;
	public int ticketsCount;
	public List<UnlockItemDataContext> unlockItemsList;
	public Action closeAction;
}
