/*
 * Shows a modal error window with a title, a message and a continue button. Open builds an
 * MsgErrorData with a localized button caption and queues it with the modal controller, OnEnable
 * copies it onto the labels, and Button_Close runs the optional callback before closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MsgError : MonoBehaviour
{
	public int id;
	public Text TitleText;
	public Text ErrorText;
	public Text ButtonContinueText;
	private Action closeAction;
	private static ModaleWindowsController _modaleWindowsController;

	private void OnEnable()
	{
		MsgErrorData msgErrorData = (MsgErrorData)_modaleWindowsController.LastModaleWindow.window;
		this.closeAction = msgErrorData.closeAction;
		this.TitleText.text = msgErrorData.TitleText;
		this.ErrorText.text = msgErrorData.ErrorText;
		// The caption label is optional, so a window without one still fills its other labels.
		if (this.ButtonContinueText != null)
		{
			this.ButtonContinueText.text = msgErrorData.ButtonContinueText;
		}
	}

	public static void Open(string _titleText, string _errorMsg, Action _closeAction = null)
	{
		MsgError._modaleWindowsController = ModaleWindowsController.Instance;
		// The caption is the uppercased TK_CONTINUE_NAME text when that key exists, else the
		// literal CONTINUE.
		MsgErrorData value = new MsgErrorData
		{
			TitleText = _titleText,
			ErrorText = _errorMsg,
			ButtonContinueText = string.Format("{0}", (!Localization.IsKeyExist("TK_CONTINUE_NAME")) ? "CONTINUE" : Localization.CheckKey("TK_CONTINUE_NAME").ToUpper()),
			closeAction = _closeAction
		};
		MsgError._modaleWindowsController.AddWindow(value, TypeModaleWindow.Error, true, false);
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
