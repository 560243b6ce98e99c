/*
 * Shows a warning modal. The static Open builds a MsgWarningData with the texts and two callbacks
 * and hands it to the ModaleWindowsController as a Warning window. When the window object is
 * enabled, OnEnable reads that data back from the controller's last window. Open must run before
 * any instance is enabled, because Open is the only place that sets the shared static controller.
 */
using System;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;
using UnityEngine.UI;

public class MsgWarning : MonoBehaviour
{
    public Text TitleText;
    public Text InfoText;
    public Text ButtonContinueText;
    
    private Action agreeAction;
    private Action closeAction;
    
    private static ModaleWindowsController _modaleWindowsController;

    private void OnEnable()
    {
        // The cast expects the controller's last window to be this warning's data; any other type
        // there throws InvalidCastException.
        MsgWarningData context = (MsgWarningData)_modaleWindowsController.LastModaleWindow.window;
        closeAction = context.closeAction;
        agreeAction = context.agreeAction;
        TitleText.text = context.TitleText;
        InfoText.text = context.InfoText;
        // The continue label is optional in the prefab and is filled only when it is assigned.
        if (ButtonContinueText != null)
        {
            ButtonContinueText.text = context.ButtonContinueText;
        }
    }
    
    public static void Open(string _titleText, string _infoText, Action _agreeAction, Action _closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;
        
        MsgWarningData warningData = new MsgWarningData();
        warningData.TitleText = _titleText;
        warningData.InfoText = _infoText;
        // Uses the localized continue text in upper case when the key exists, otherwise the fixed
        // CONTINUE.
        warningData.ButtonContinueText = $"{(Localization.IsKeyExist("TK_CONTINUE_NAME") ? Localization.CheckKey("TK_CONTINUE_NAME").ToUpper() : "CONTINUE")}";
        warningData.agreeAction = _agreeAction;
        warningData.closeAction = _closeAction;
        _modaleWindowsController.AddWindow(warningData, TypeModaleWindow.Warning, false, false);
    }

    public void Button_Agree()
    {
        agreeAction?.Invoke();
        // The callback runs before the controller closes the window.
        _modaleWindowsController.Close();
    }

    public void Button_Close()
    {
        closeAction?.Invoke();
        _modaleWindowsController.Close();
    }
}
