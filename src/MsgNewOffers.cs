/*
 * Shows a modal window that lists in-app offers. Open stores the offer list and the agree and
 * close callbacks with the ModaleWindowsController, and OnEnable reads them back. Each
 * ContextHolder in OfferItemsList, taken in order, gets a fresh ShopItemData that the shop
 * controller fills from the next offer. Holders left over when the offers run out are hidden.
 */
using System;
using System.Collections.Generic;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;

public class MsgNewOffersData
{
	public List<OffersBalanceData> offersDataList;
	public Action closeAction;
	public Action agreeAction;
}

public class MsgNewOffers : MonoBehaviour
{
	public List<ContextHolder> OfferItemsList = new List<ContextHolder>();

	private Action _closeAction;
	private Action _agreeAction;
	private MsgNewOffersData _windowData;
	/// <summary>
	/// Index of the next offer to hand out; OnEnable resets it to zero on every enable.
	/// </summary>
	private int _contextItemsCounter;

	private static ModaleWindowsController _modaleWindowsController;

	void OnEnable ()
	{
		_contextItemsCounter = 0;
		
		_windowData = (MsgNewOffersData) _modaleWindowsController.LastModaleWindow.window;
		_agreeAction = _windowData.agreeAction;
		_closeAction = _windowData.closeAction;

		// With three holders and two offers, holders 0 and 1 show offers 0 and 1, and holder 2 is
		// hidden.
		OfferItemsList.ForEach(offerItemContext => { ChangeContext(offerItemContext); });
	}

	public static void Open(List<OffersBalanceData> offersDataList, Action agreeAction, Action closeAction)
	{
		_modaleWindowsController = ModaleWindowsController.Instance;

		var modaleWindowsData = new MsgNewOffersData()
		{
			closeAction = closeAction,
			agreeAction = agreeAction,
			offersDataList = offersDataList
		};

		_modaleWindowsController.AddWindow(modaleWindowsData, TypeModaleWindow.NewOffers);
	}

	private void ChangeContext(ContextHolder contextHolder)
	{
		// A null holder returns before the counter moves on, so it uses up no offer.
		if (contextHolder == null)
		{
			Debug.LogErrorFormat("MsgNewOffers->ChangeContext. Error: contextHolder == null!");
			return;
		}

		var hasMoreData = _windowData.offersDataList.Count > _contextItemsCounter;
		var shopItemData = new ShopItemData();
		// Every holder gets a new empty context, the hidden ones too, so no stale data from an
		// earlier enable remains.
		contextHolder.SetContext(shopItemData);

		if (hasMoreData)
		{
			contextHolder.gameObject.SetActive(true);
			var offerBalanceData = _windowData.offersDataList[_contextItemsCounter];
			// Looks up the inapp entry whose id matches the offer's inapp field; Find yields null
			// when none matches.
			var inappBalanceData = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetInappsData().Find(f => f.id == offerBalanceData.inapp);
			LobbySceneManager.Instance.ShopController.GetShopItemOffer(inappBalanceData, offerBalanceData, shopItemData);
		}
		else
		{
			contextHolder.gameObject.SetActive(false);
		}

		_contextItemsCounter++;
	}

	public void Button_Close()
	{
		_closeAction?.Invoke();
		_modaleWindowsController.Close();
	}

	public void Button_Agree()
	{
		_agreeAction?.Invoke();
		_modaleWindowsController.Close();
	}
}
