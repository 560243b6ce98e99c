/*
 * Shows a modal tutorial message with agree and close handlers. Open always uses the localized
 * continue caption, packs it with the texts and callbacks into MsgInfoTutorialData and queues it.
 * OnEnable copies them onto the labels, and each button runs its callback before closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MsgInfoTutorial : MonoBehaviour
{
	public Text TitleText;
	public Text InfoText;
	public Text ButtonContinueText;
	private Action agreeAction;
	private Action closeAction;
	private static ModaleWindowsController _modaleWindowsController;

	private void OnEnable()
	{
		MsgInfoTutorialData msgInfoTutorialData = (MsgInfoTutorialData)_modaleWindowsController.LastModaleWindow.window;
		this.closeAction = msgInfoTutorialData.closeAction;
		this.agreeAction = msgInfoTutorialData.agreeAction;
		this.TitleText.text = msgInfoTutorialData.TitleText;
		this.InfoText.text = msgInfoTutorialData.InfoText;
		if (this.ButtonContinueText != null)
		{
			this.ButtonContinueText.text = msgInfoTutorialData.ButtonContinueText;
		}
	}

	/// <summary>
	/// There is no caption parameter here. Both callbacks are required arguments but may be null.
	/// </summary>
	public static void Open(string _titleText, string _infoText, Action _agreeAction, Action _closeAction)
	{
		MsgInfoTutorial._modaleWindowsController = ModaleWindowsController.Instance;
		MsgInfoTutorialData value = new MsgInfoTutorialData
		{
			TitleText = _titleText,
			InfoText = _infoText,
			ButtonContinueText = string.Format("{0}", (!Localization.IsKeyExist("TK_CONTINUE_NAME")) ? "CONTINUE" : Localization.CheckKey("TK_CONTINUE_NAME").ToUpper()),
			agreeAction = _agreeAction,
			closeAction = _closeAction
		};
		MsgInfoTutorial._modaleWindowsController.AddWindow(value, TypeModaleWindow.InfoTutorial, false, false);
	}

	/// <summary>
	/// The callback runs first, then the controller's Close; Button_Close follows the same order
	/// with the close callback.
	/// </summary>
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
