/*
 * Shows a modal two-button question. Open fills MsgInfoTwoButtonsData with the texts, an accept
 * caption and the agree and close callbacks and queues it as InfoTwoButtons. OnEnable loads them
 * from the controller's last window, and each button runs its callback, when set, then calls the
 * controller's Close.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MsgInfoTwoButtons : MonoBehaviour
{
	public int id;
	public Text TitleText;
	public Text InfoText;
	public Text ButtonContinueText;
	private Action _agreeAction;
	private Action _closeAction;
	/// <summary>
	/// Shared by every instance. It is set by Open and read by OnEnable and both buttons, so Open
	/// must run first.
	/// </summary>
	private static ModaleWindowsController _modaleWindowsController;

	private void OnEnable()
	{
		MsgInfoTwoButtonsData msgInfoTwoButtonsData = (MsgInfoTwoButtonsData)_modaleWindowsController.LastModaleWindow.window;
		this._closeAction = msgInfoTwoButtonsData.closeAction;
		this._agreeAction = msgInfoTwoButtonsData.agreeAction;
		this.TitleText.text = msgInfoTwoButtonsData.titleText;
		this.InfoText.text = msgInfoTwoButtonsData.infoText;
		// Only the accept caption is set here; the close button's text is not.
		if (this.ButtonContinueText != null)
		{
			this.ButtonContinueText.text = msgInfoTwoButtonsData.buttonContinueText;
		}
	}

	public static void Open(string titleText, string infoText, Action agreeAction, Action closeAction, string textAcceptButton = "")
	{
		MsgInfoTwoButtons._modaleWindowsController = ModaleWindowsController.Instance;
		MsgInfoTwoButtonsData msgInfoTwoButtonsData = new MsgInfoTwoButtonsData();
		msgInfoTwoButtonsData.titleText = titleText;
		msgInfoTwoButtonsData.infoText = infoText;
		// An empty or null textAcceptButton falls back to the uppercased TK_CONTINUE_NAME text, or
		// to CONTINUE if that key is missing.
		if (string.IsNullOrEmpty(textAcceptButton))
		{
			msgInfoTwoButtonsData.buttonContinueText = string.Format("{0}", (!Localization.IsKeyExist("TK_CONTINUE_NAME")) ? "CONTINUE" : Localization.CheckKey("TK_CONTINUE_NAME").ToUpper());
		}
		else
		{
			msgInfoTwoButtonsData.buttonContinueText = textAcceptButton;
		}
		msgInfoTwoButtonsData.agreeAction = agreeAction;
		msgInfoTwoButtonsData.closeAction = closeAction;
		MsgInfoTwoButtons._modaleWindowsController.AddWindow(msgInfoTwoButtonsData, TypeModaleWindow.InfoTwoButtons, false, false);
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
