/*
 * Shows a modal info window of type InfoFrontLoadingScreenSystem with agree and close handlers.
 * Open packs the texts, caption and both callbacks into MsgInfoFrontLoadingScreenData and queues
 * it. OnEnable reads the data back from the controller's last window, and each button runs its
 * callback, if set, before calling the controller's Close. Open must be called first because it
 * sets the static controller that OnEnable and the buttons use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MsgInfoFrontLoadingScreen : MonoBehaviour
{
	public int id;
	public Text TitleText;
	public Text InfoText;
	public Text ButtonContinueText;
	private Action _agreeAction;
	private Action _closeAction;
	private static ModaleWindowsController _modaleWindowsController;

	/// <summary>
	/// Casts the last window's data, so the window added by this class's Open must be the latest
	/// one.
	/// </summary>
	private void OnEnable()
	{
		MsgInfoFrontLoadingScreenData msgInfoFrontLoadingScreenData = (MsgInfoFrontLoadingScreenData)_modaleWindowsController.LastModaleWindow.window;
		this._closeAction = msgInfoFrontLoadingScreenData.closeAction;
		this._agreeAction = msgInfoFrontLoadingScreenData.agreeAction;
		this.TitleText.text = msgInfoFrontLoadingScreenData.titleText;
		this.InfoText.text = msgInfoFrontLoadingScreenData.infoText;
		if (this.ButtonContinueText != null)
		{
			this.ButtonContinueText.text = msgInfoFrontLoadingScreenData.buttonContinueText;
		}
	}

	public static void Open(string titleText, string infoText, Action agreeAction, Action closeAction, string textButton = "")
	{
		MsgInfoFrontLoadingScreen._modaleWindowsController = ModaleWindowsController.Instance;
		MsgInfoFrontLoadingScreenData msgInfoFrontLoadingScreenData = new MsgInfoFrontLoadingScreenData();
		msgInfoFrontLoadingScreenData.titleText = titleText;
		msgInfoFrontLoadingScreenData.infoText = infoText;
		// A null or empty textButton falls back to the localized continue caption.
		if (string.IsNullOrEmpty(textButton))
		{
			msgInfoFrontLoadingScreenData.buttonContinueText = string.Format("{0}", (!Localization.IsKeyExist("TK_CONTINUE_NAME")) ? "CONTINUE" : Localization.CheckKey("TK_CONTINUE_NAME").ToUpper());
		}
		else
		{
			msgInfoFrontLoadingScreenData.buttonContinueText = textButton;
		}
		msgInfoFrontLoadingScreenData.agreeAction = agreeAction;
		msgInfoFrontLoadingScreenData.closeAction = closeAction;
		MsgInfoFrontLoadingScreen._modaleWindowsController.AddWindow(msgInfoFrontLoadingScreenData, TypeModaleWindow.InfoFrontLoadingScreenSystem, false, false);
	}

	public void Button_Agree()
	{
		if (this._agreeAction != null)
		{
			this._agreeAction();
		}
		_modaleWindowsController.Close();
	}

	public void Button_Close()
	{
		if (this._closeAction != null)
		{
			this._closeAction();
		}
		_modaleWindowsController.Close();
	}
}
