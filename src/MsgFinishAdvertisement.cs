/*
 * Shows a modal reward notice. Open packs the title, info, gold amount and a confirm callback into
 * MsgFinishAdvertisemenentData and queues it with the modal controller. OnEnable shows them, with
 * the gold formatted by Utils.SweetMoney, and Button_Agree runs the callback and then closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MsgFinishAdvertisement : MonoBehaviour
{
	public Text TitleText;
	public Text InfoText;
	public Text RewardGoldText;
	private Action agreeAction;
	private static ModaleWindowsController _modaleWindowsController;

	private void OnEnable()
	{
		MsgFinishAdvertisemenentData msgFinishAdvertisemenentData = (MsgFinishAdvertisemenentData)_modaleWindowsController.LastModaleWindow.window;
		this.agreeAction = msgFinishAdvertisemenentData.agreeAction;
		this.TitleText.text = msgFinishAdvertisemenentData.Cache_TitleText;
		this.InfoText.text = msgFinishAdvertisemenentData.Cache_InfoText;
		this.RewardGoldText.text = string.Format("{0}", Utils.SweetMoney(msgFinishAdvertisemenentData.Cache_RewardGoldCount));
	}

	public static void Open(string titleText, string infoText, int rewardGoldCount, Action agreeAction)
	{
		MsgFinishAdvertisement._modaleWindowsController = ModaleWindowsController.Instance;
		MsgFinishAdvertisemenentData value = new MsgFinishAdvertisemenentData
		{
			Cache_TitleText = titleText,
			Cache_InfoText = infoText,
			Cache_RewardGoldCount = rewardGoldCount,
			agreeAction = agreeAction
		};
		MsgFinishAdvertisement._modaleWindowsController.AddWindow(value, TypeModaleWindow.FinishAdvertisement, false, false);
	}

	/// <summary>
	/// The only button handler: the callback, if set, runs before the controller's Close is called.
	/// </summary>
	public void Button_Agree()
	{
		if (this.agreeAction != null)
		{
			this.agreeAction();
		}
		_modaleWindowsController.Close();
	}
}
