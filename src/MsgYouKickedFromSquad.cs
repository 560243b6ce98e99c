/*
 * Shows a modal window with a title and one line of text. Open stores both and a callback in a
 * MsgYouKickedFromSquadData for the shared modal controller. OnEnable reads it back from the
 * controller's last window, and Button_Close runs the callback before closing.
 */
using System;
using TypeExtensions;
using UnityEngine;
using UnityEngine.UI;

public class MsgYouKickedFromSquadData
{
    public string TextTitle;
    public string Text;
    public Action closeAction;
}

public class MsgYouKickedFromSquad : MonoBehaviour
{
    public Text TextTitle;
    public Text Text;

    private Action closeAction;
    /// <summary>
    /// Assigned only in Open, so Open must run before OnEnable, which reads it.
    /// </summary>
    static ModaleWindowsController _modaleWindowsController;

    private void OnEnable()
    {
        var modaleWindowData = (MsgYouKickedFromSquadData) _modaleWindowsController.LastModaleWindow.window;

        closeAction = modaleWindowData.closeAction;

        TextTitle.text = modaleWindowData.TextTitle;
        Text.text = modaleWindowData.Text;
    }

    public static void Open(string textTitle, string text, Action _closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;

        var modaleWindowData = new MsgYouKickedFromSquadData
        {
            TextTitle = textTitle,
            Text = text,

            closeAction = _closeAction
        };

        _modaleWindowsController.AddWindow(modaleWindowData, TypeModaleWindow.YouKikedFromSquad, closeOtherWindows: false, needCacheOff: false);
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
