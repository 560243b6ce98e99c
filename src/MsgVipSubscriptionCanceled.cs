/*
 * Shows a canceled-subscription notice. Open stores a title, a description and a close callback
 * for the shared modal controller. OnEnable reads them back from the controller's last window onto
 * the two labels, and Button_Close runs the callback before closing.
 */
using System;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;
using UnityEngine.UI;

public class MsgVipSubscriptionCanceledData
{
    public string titleText;
    public string descText;
    public Action closeAction;
}

/// <summary>
/// Окно об отмененной подписке (отображается если в настройках подписки авторепнью отключен) 
/// </summary>
public class MsgVipSubscriptionCanceled : MonoBehaviour
{

    public Text TitleText;
    public Text DescText;
    private Action _closeAction;
    private MsgVipSubscriptionCanceledData _windowData;
    private static ModaleWindowsController _modaleWindowsController;

    private void OnEnable()
    {
        // Open must have run first, because it is the only place that sets the static controller.
        _windowData = (MsgVipSubscriptionCanceledData)_modaleWindowsController.LastModaleWindow.window;
        _closeAction = _windowData.closeAction;
        TitleText.text = _windowData.titleText;
        DescText.text = _windowData.descText;
    }

    #region Static
    public static void Open(string titleText, string descText, Action closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;
        var window = new MsgVipSubscriptionCanceledData
        {
            closeAction = closeAction,
            titleText = titleText,
            descText = descText,
        };
        // The third argument is false here, unlike in the purchase window.
        _modaleWindowsController.AddWindow(window, TypeModaleWindow.VipSubscriptionCanceled, false, false);
    }

    public void Button_Close()
    {
        if (_closeAction != null) _closeAction();
        _modaleWindowsController.Close();
    }

    #endregion
}
