/*
 * Shows a news modal window with a title, body text and a continue-button label. Open queues these
 * in MsgNewsData together with the agree and close callbacks, and OnEnable reads them back from
 * the controller's LastModaleWindow. Open must be called first because it assigns the static
 * controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;


public class MsgNewsData {
    public string TitleText;
    public string InfoText;
    public string ButtonContinueText;

    public Action agreeAction;
    public Action closeAction;
}


public class MsgNews : MonoBehaviour
{
    public Text TitleText;
    public Text InfoText;
    public Text ButtonContinueText;

    private Action agreeAction;
    private Action closeAction;
    private static ModaleWindowsController _modaleWindowsController;

    private void OnEnable()
    {
        var initData = (MsgNewsData)_modaleWindowsController.LastModaleWindow.window;

        closeAction = initData.closeAction;
        agreeAction = initData.agreeAction;

        TitleText.text = initData.TitleText;
        InfoText.text = initData.InfoText;


        // Some window layouts may have no label assigned, so the label is filled in only when the
        // reference exists.
        if (ButtonContinueText != null) {
            ButtonContinueText.text = initData.ButtonContinueText;
        }
    }

    public static void Open(string titleText, string infoMsg, Action _agreeAction, Action _closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;

        // The button label is the localized TK_CONTINUE_NAME text in upper case when that key
        // exists; otherwise it falls back to the literal "CONTINUE".
        var windowData = new MsgNewsData
        {
            TitleText = titleText,
            InfoText = infoMsg,
            closeAction = _closeAction,
            agreeAction = _agreeAction,
            ButtonContinueText = string.Format("{0}", Localization.IsKeyExist("TK_CONTINUE_NAME") ? Localization.CheckKey("TK_CONTINUE_NAME").ToUpper() : "CONTINUE")
        };

        _modaleWindowsController.AddWindow(windowData, TypeModaleWindow.News, false, false);
    }

    /// <summary>
    /// Runs the agree callback, if there is one, and then closes the window.
    /// </summary>
    public void Button_Agree()
    {
        if (agreeAction != null)
        {
            agreeAction();
        }

        _modaleWindowsController.Close();
    }

    /// <summary>
    /// Runs the close callback, if there is one, and then closes the window.
    /// </summary>
    public void Button_Close()
    {
        if (closeAction != null)
        {
            closeAction();
        }

        _modaleWindowsController.Close();
    }
}
