/*
 * Shows a modal window telling the player that a resource is short. Open stores the texts, a shop
 * SubTabType and two callbacks with the ModaleWindowsController. OnEnable reads them back from
 * LastModaleWindow. Button_Agree passes the stored SubTabType to the agree callback, Button_Close
 * runs the close callback, and both then close the window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MsgNotEnoughResourceData
{
	public string TitleText;
	public string InfoText;
	public string ButtonContinueText;
	public SubTabType typeWindowShop;
	public Action<SubTabType> agreeAction;
	public Action closeAction;
}

public class MsgNotEnoughResource : MonoBehaviour
{
	public Text TitleText;
	public Text InfoText;
	public Text ButtonContinueText;
	/// <summary>
	/// Copied from the data in OnEnable; it is the value Button_Agree hands to the agree callback.
	/// </summary>
	private SubTabType typeWindowShop;
	private Action<SubTabType> agreeAction;
	private Action closeAction;
	private static ModaleWindowsController _modaleWindowsController;

	private void OnEnable()
	{
		// Depends on Open having run first, since Open is what sets the static controller.
		MsgNotEnoughResourceData inputData = (MsgNotEnoughResourceData)_modaleWindowsController.LastModaleWindow.window;
		closeAction = inputData.closeAction;
		agreeAction = inputData.agreeAction;
		TitleText.text = inputData.TitleText;
		InfoText.text = inputData.InfoText;
		typeWindowShop = inputData.typeWindowShop;

		if (ButtonContinueText != null)
		{
			ButtonContinueText.text = inputData.ButtonContinueText;
		}
	}

	public static void Open(string _titleText, string _infoText, SubTabType _typeWindowShop, Action<SubTabType> _agreeAction, Action _closeAction)
	{
		_modaleWindowsController = ModaleWindowsController.Instance;

		MsgNotEnoughResourceData _modaleWindowsData = new MsgNotEnoughResourceData();
		_modaleWindowsData.TitleText = _titleText;
		_modaleWindowsData.InfoText = _infoText;
		_modaleWindowsData.typeWindowShop = _typeWindowShop;
		// Upper-cased localized continue label when the key exists, otherwise CONTINUE.
		_modaleWindowsData.ButtonContinueText = $"{(Localization.IsKeyExist("TK_CONTINUE_NAME") ? Localization.CheckKey("TK_CONTINUE_NAME").ToUpper() : "CONTINUE")}";
		_modaleWindowsData.agreeAction = _agreeAction;
		_modaleWindowsData.closeAction = _closeAction;

		_modaleWindowsController.AddWindow(_modaleWindowsData, TypeModaleWindow.NotEnoughResource);
	}

	public void Button_Agree()
	{
		agreeAction?.Invoke(typeWindowShop);
		_modaleWindowsController.Close();
	}

	public void Button_Close()
	{
		closeAction?.Invoke();
		_modaleWindowsController.Close();
	}
}
