/*
 * Shows a modal window with a title, a text and a location icon. Open packs these and a callback
 * into a MsgUnlockLocationData for the shared modal controller. OnEnable casts the controller's
 * last window back to that type and fills the UI, and Button_Close runs the callback before
 * closing.
 */
using System;
using TypeExtensions;
using UnityEngine;
using UnityEngine.UI;

public class MsgUnlockLocationData
{
    public string TextTitle;
    public string TextInfo;
    public Sprite ImageLocationIcon;
    public Action closeAction;
}

public class MsgUnlockLocation : MonoBehaviour
{
    public Text TextTitle;
    public Text TextInfo;

    public Image ImageLocationIcon;

    private Action closeAction;
    /// <summary>
    /// Assigned only in Open, so Open must run before an instance is enabled.
    /// </summary>
    static ModaleWindowsController _modaleWindowsController;

    public static void Open(string textTitle, string textInfo, Sprite locationSprite, Action _closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;

        var modaleWindowData = new MsgUnlockLocationData
        {
            ImageLocationIcon = locationSprite,
            TextTitle = textTitle,
            TextInfo = textInfo,
            closeAction = _closeAction
        };

        _modaleWindowsController.AddWindow(modaleWindowData, TypeModaleWindow.UnlockLocation, closeOtherWindows: false, needCacheOff:false);
    }

    private void OnEnable()
    {
        // The cast throws InvalidCastException if the last window holds a different data type.
        var modaleWindowData = (MsgUnlockLocationData) _modaleWindowsController.LastModaleWindow.window;

        closeAction = modaleWindowData.closeAction;

        this.ImageLocationIcon.sprite = modaleWindowData.ImageLocationIcon;
        TextTitle.text = modaleWindowData.TextTitle;
        TextInfo.text = modaleWindowData.TextInfo;
    }

    public void Button_Close()
    {
        if (closeAction != null)
        {
            closeAction();
        }

        _modaleWindowsController.Close();
    }

    private void OnDisable()
    {

    }
}
