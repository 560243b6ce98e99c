/*
 * Shows a modal daily-bonus window. The static Open packs texts, the slot list, the current day
 * number and a close callback into a MsgDailyVisitAwardData and hands it to the shared modal
 * controller. OnEnable reads that data back from the controller's last window, fills the labels
 * and starts a coroutine that clones one slot per entry. Open must run first because it sets the
 * static controller field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;
using UnityEngine.UI;

public class MsgDailyVisitAward : MonoBehaviour
{
	public int id;
	public Text TitleText;
	public Text InfoText;
	public Text DaysNextAnniversaryText;
	public ScrollRect GiftsScroll;
	public ContextHolder DailyBonusSlotObject;
	public List<ContextHolder> UnlockItemsList = new List<ContextHolder>();
	/// <summary>
	/// Set on the first enable and non-null afterwards, which makes every later enable skip
	/// refilling.
	/// </summary>
	private MsgDailyVisitAwardData _windowData;
	private Action _closeAction;
	private static ModaleWindowsController _modaleWindowsController;
	private List<ContextHolder> _dailyBonusSlotsList = new List<ContextHolder>();

	private void OnEnable()
	{
		// Without this guard, a second enable on the same instance would clone the whole slot row
		// again.
		if (this._windowData != null)
		{
			return;
		}
		this._windowData = (MsgDailyVisitAwardData)_modaleWindowsController.LastModaleWindow.window;
		this._closeAction = this._windowData.closeAction;
		this.TitleText.text = this._windowData.titleText;
		this.InfoText.text = this._windowData.infoText;
		// Zero or negative hides the whole parent block of the countdown label, not just the
		// label.
		if (this._windowData.daysNextAnniversary > 0)
		{
			this.DaysNextAnniversaryText.text = string.Format("{0}", Utils.GetDaysLocalized(this._windowData.daysNextAnniversary));
		}
		else
		{
			this.DaysNextAnniversaryText.transform.parent.gameObject.SetActive(false);
		}
		base.StartCoroutine(this.FillDailySlotsRoutine());
	}

	public static void Open(string titleText, string infoText, int daysNextAnniversary, int currentDayNumber, List<DailyBonusSlotData> slotsData, Action closeAction)
	{
		MsgDailyVisitAward._modaleWindowsController = ModaleWindowsController.Instance;
		MsgDailyVisitAwardData value = new MsgDailyVisitAwardData
		{
			titleText = titleText,
			infoText = infoText,
			daysNextAnniversary = daysNextAnniversary,
			dailyBonusSlotsList = slotsData,
			currentDayNumber = currentDayNumber,
			closeAction = closeAction
		};
		MsgDailyVisitAward._modaleWindowsController.AddWindow(value, TypeModaleWindow.DailyVisitAward, false, false);
	}

	public void Button_Close()
	{
		if (this._closeAction != null)
		{
			this._closeAction();
		}
		_modaleWindowsController.Close();
	}

	private IEnumerator FillDailySlotsRoutine()
	{
		int slotsCount = this._windowData.dailyBonusSlotsList.Count;
		int activeSlotIndex = -1;
		if (this.DailyBonusSlotObject == null)
		{
			Debug.LogErrorFormat("FillDailySlotsRoutine. Error: DailyBonusSlotObject == null. ", new object[0]);
			yield break;
		}
		// The template is activated so its clones start active, then deactivated so only the
		// clones stay visible.
		this.DailyBonusSlotObject.gameObject.SetActive(true);
		for (int i = 0; i < slotsCount; i++)
		{
			ContextHolder holder = UnityEngine.Object.Instantiate<ContextHolder>(this.DailyBonusSlotObject, this.DailyBonusSlotObject.transform.parent);
			holder.SetContext(this._windowData.dailyBonusSlotsList[i], null);
			// If several slots share the current day number, the last one wins.
			if (this._windowData.dailyBonusSlotsList[i].DayNumberInt == this._windowData.currentDayNumber)
			{
				activeSlotIndex = i;
			}
			this._dailyBonusSlotsList.Add(holder);
		}
		this.DailyBonusSlotObject.gameObject.SetActive(false);
		yield return null;
		// Scrolls to activeIndex/count unless the current slot is among the last three, where it
		// snaps to the end. For example, with 10 slots, index 2 gives 0.2 and index 8 gives 1. An
		// empty list also gives 1.
		float columnsCount =  (slotsCount - activeSlotIndex > 3) ? ((float)activeSlotIndex / (float)slotsCount) : 1f;
		this.GiftsScroll.horizontalNormalizedPosition = columnsCount;
		yield break;
	}
}
