/*
 * Shows a confirmation window with a title, a message, a cost and a continue button. Open builds a
 * MsgUpgradeStartOtherData for the shared modal controller, and OnEnable copies it into the
 * labels. Button_Agree and Button_Close each run their own callback and then close the window.
 */
using System;

using TypeExtensions;

using UnityEngine;
using UnityEngine.UI;


public class MsgUpgradeStartOtherData
{
    public string TitleText;
    public string InfoText;
    public string ButtonContinueText;
    public string Cost;
    public Action agreeAction;
    public Action closeAction;
}

public class MsgUpgradeStartOther : MonoBehaviour
{
    public Text 
        TitleText, 
        InfoText,
        ButtonContinueText,
        Cost;

    Action agreeAction, closeAction;
    /// <summary>
    /// Assigned only in Open, so Open must run before an instance is enabled.
    /// </summary>
    static ModaleWindowsController _modaleWindowsController;

    private void OnEnable()
    {
        var modaleWindowData = (MsgUpgradeStartOtherData)_modaleWindowsController.LastModaleWindow.window;

        closeAction = modaleWindowData.closeAction;
        agreeAction = modaleWindowData.agreeAction;

        TitleText.text = modaleWindowData.TitleText;
        InfoText.text = modaleWindowData.InfoText;
        Cost.text = modaleWindowData.Cost;

        // This label may be left unassigned, and the null check then skips it.
        if(ButtonContinueText != null)
            ButtonContinueText.text = modaleWindowData.ButtonContinueText;
    }

    /// <summary>
    /// _closeAction defaults to null, in which case Button_Close only closes the window.
    /// </summary>
    public static void Open(string titleText, string infoMsg, string cost, Action _agreeAction, Action _closeAction = null)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;

        var modaleWindowData = new MsgUpgradeStartOtherData
        {
            TitleText = titleText,
            InfoText = infoMsg,
            Cost = cost,
            ButtonContinueText = ($"{(Localization.IsKeyExist("TK_CONTINUE_NAME") ? Localization.CheckKey("TK_CONTINUE_NAME").ToUpper() : "CONTINUE")}"),

            agreeAction = _agreeAction,
            closeAction = _closeAction
        };

        _modaleWindowsController.AddWindow(modaleWindowData, TypeModaleWindow.UpgradeStartOther, closeOtherWindows: false, needCacheOff: false);
    }

    public void Button_Agree()
    {
        if (agreeAction != null)
        {
            agreeAction();
        }
        
        _modaleWindowsController.Close();
    }

    public void Button_Close()
    {
        if (closeAction != null)
        {
            closeAction();
        }

        _modaleWindowsController.Close();
    }
}
