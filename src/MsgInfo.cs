/*
 * Shows a modal info window with agree and close handlers. Open fills MsgInfoData, using a custom
 * button caption when one is given or the localized continue text otherwise, and queues it.
 * OnEnable copies the texts and callbacks, and each button runs its own callback before closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MsgInfo : MonoBehaviour
{
	public int id;
	public Text TitleText;
	public Text InfoText;
	public Text ButtonContinueText;
	private Action _agreeAction;
	private Action _closeAction;
	private static ModaleWindowsController _modaleWindowsController;

	private void OnEnable()
	{
		MsgInfoData msgInfoData = (MsgInfoData)_modaleWindowsController.LastModaleWindow.window;
		this._closeAction = msgInfoData.closeAction;
		this._agreeAction = msgInfoData.agreeAction;
		this.TitleText.text = msgInfoData.titleText;
		this.InfoText.text = msgInfoData.infoText;
		if (this.ButtonContinueText != null)
		{
			this.ButtonContinueText.text = msgInfoData.buttonContinueText;
		}
	}

	/// <summary>
	/// noAction is stored as the close callback, so it runs from Button_Close. Both callbacks
	/// default to null and are then skipped.
	/// </summary>
	public static void Open(string titleText, string infoText, Action agreeAction = null, Action noAction = null, string okButton = "")
	{
		MsgInfo._modaleWindowsController = ModaleWindowsController.Instance;
		MsgInfoData msgInfoData = new MsgInfoData();
		msgInfoData.titleText = titleText;
		msgInfoData.infoText = infoText;
		// A null or empty okButton falls back to the uppercased TK_CONTINUE_NAME text, or to
		// CONTINUE when that key is missing.
		if (string.IsNullOrEmpty(okButton))
		{
			msgInfoData.buttonContinueText = string.Format("{0}", (!Localization.IsKeyExist("TK_CONTINUE_NAME")) ? "CONTINUE" : Localization.CheckKey("TK_CONTINUE_NAME").ToUpper());
		}
		else
		{
			msgInfoData.buttonContinueText = okButton;
		}
		msgInfoData.agreeAction = agreeAction;
		msgInfoData.closeAction = noAction;
		MsgInfo._modaleWindowsController.AddWindow(msgInfoData, TypeModaleWindow.InfoSystem, false, false);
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
