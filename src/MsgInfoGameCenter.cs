/*
 * Shows a modal prompt with agree and close handlers and one platform badge. Open records the
 * texts, an isAndroid flag and the caption into MsgInfoGameCenterData and queues it. OnEnable
 * hides the badge for the other platform and fills the labels, and each button runs its callback
 * before closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MsgInfoGameCenter : MonoBehaviour
{
	public Text TitleText;
	public Text InfoText;
	public Text ButtonContinueText;
	public Image ImageGameCenter;
	public Image ImageGooglePlay;
	private Action agreeAction;
	private Action closeAction;
	private static ModaleWindowsController _modaleWindowsController;

	private void OnEnable()
	{
		MsgInfoGameCenterData msgInfoGameCenterData = (MsgInfoGameCenterData)_modaleWindowsController.LastModaleWindow.window;
		this.closeAction = msgInfoGameCenterData.closeAction;
		this.agreeAction = msgInfoGameCenterData.agreeAction;
		this.TitleText.text = msgInfoGameCenterData.Cach_TitleText;
		this.InfoText.text = msgInfoGameCenterData.Cach_InfoText;
		// Only one image is deactivated and the other keeps the prefab's state. With isAndroid
		// true the Game Center image is hidden; otherwise the Google Play one is.
		if (msgInfoGameCenterData.isAndroid)
		{
			this.ImageGameCenter.gameObject.SetActive(false);
		}
		else
		{
			this.ImageGooglePlay.gameObject.SetActive(false);
		}
		if (this.ButtonContinueText != null)
		{
			this.ButtonContinueText.text = msgInfoGameCenterData.Cach_ButtonContinueText;
		}
	}

	/// <summary>
	/// isAndroid defaults to false, so callers that omit it hide the Google Play image.
	/// </summary>
	public static void Open(string _titleText, string _infoText, Action _agreeAction, Action _closeAction, string textButton = "", bool isAndroid = false)
	{
		MsgInfoGameCenter._modaleWindowsController = ModaleWindowsController.Instance;
		MsgInfoGameCenterData msgInfoGameCenterData = new MsgInfoGameCenterData();
		msgInfoGameCenterData.Cach_TitleText = _titleText;
		msgInfoGameCenterData.Cach_InfoText = _infoText;
		msgInfoGameCenterData.isAndroid = isAndroid;
		// A null or empty textButton uses the localized continue caption.
		if (string.IsNullOrEmpty(textButton))
		{
			msgInfoGameCenterData.Cach_ButtonContinueText = string.Format("{0}", (!Localization.IsKeyExist("TK_CONTINUE_NAME")) ? "CONTINUE" : Localization.CheckKey("TK_CONTINUE_NAME").ToUpper());
		}
		else
		{
			msgInfoGameCenterData.Cach_ButtonContinueText = textButton;
		}
		msgInfoGameCenterData.agreeAction = _agreeAction;
		msgInfoGameCenterData.closeAction = _closeAction;
		MsgInfoGameCenter._modaleWindowsController.AddWindow(msgInfoGameCenterData, TypeModaleWindow.InfoGameCenter, false, false);
	}

	public void Button_Agree()
	{
		if (this.agreeAction != null)
		{
			this.agreeAction();
		}
		_modaleWindowsController.Close();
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
