/*
 * Shows a new-version notice with a title, a text and a go-to button. Open stores these and the
 * agree callback in a data object for the modal controller, and OnEnable copies them back onto the
 * labels.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MsgVersionNewData
{
	public string Cach_TitleText;
	public string Cach_InfoText;
	public string Cach_ButtonContinueText;
	public Action agreeAction;
}

public class MsgVersionNew : MonoBehaviour
{
	public int id;
	public Text TitleText;
	public Text InfoText;
	public Text ButtonContinueText;
	

	// Хранение Callback`ов
	private Action agreeAction;
	// Ссылка на Зависимость ModaleWindowsController
	private static ModaleWindowsController _modaleWindowsController;

	// При вызове окна принимаем необходимые данные
	private void OnEnable()
	{
		var window = (MsgVersionNewData) _modaleWindowsController.LastModaleWindow.window;
		agreeAction = window.agreeAction;
        TitleText.text = window.Cach_TitleText;
        InfoText.text = window.Cach_InfoText;
        // The button label is optional on the prefab. Without it, the caption is skipped.
        if (ButtonContinueText != null) ButtonContinueText.text = window.Cach_ButtonContinueText;
    }

	#region Static
	// Вызов окна с callback`ом для аргумента agreeAction
	public static void Open(string _titleText, string _infoText, Action _agreeAction)
	{
		// The button caption is the upper-cased localized TK_GOTO_NAME text, or "Go to" when that
		// key is absent.
		_modaleWindowsController = ModaleWindowsController.Instance;
		// Подготовка данных для поступления в контейнер ModaleWindowsController
		var window = new MsgVersionNewData()
		{
			Cach_TitleText = _titleText,
			Cach_InfoText = _infoText,
            Cach_ButtonContinueText = string.Format("{0}", Localization.IsKeyExist("TK_GOTO_NAME") ? Localization.CheckKey("TK_GOTO_NAME").ToUpper() : "Go to"),
			agreeAction = _agreeAction,
		};
		_modaleWindowsController.AddWindow(window, TypeModaleWindow.VersionNew, false, false);
	}
	#endregion

	#region Transition
	// Нажатие на кнопку "Yes"
	public void Button_Agree()
	{
		// The agree button only runs the callback and never calls Close, so this method alone
		// leaves the window open.
		if (agreeAction != null) agreeAction();
	}
	#endregion
}
