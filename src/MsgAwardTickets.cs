/*
 * Shows a ticket-award modal window. The static Open stores the title, text, ticket text and close
 * callback in MsgAwardTicketsData and queues them with ModaleWindowsController. OnEnable then
 * reads the data back from LastModaleWindow, so Open must run first to set the shared static
 * controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class MsgAwardTicketsData
{
    public string TextTitle;
    public string Text;
    public string TextTickets;

    public Action closeAction;
}


public class MsgAwardTickets : MonoBehaviour
{
    public Text TextTitle;
    public Text Text;
    public Text TextTickets;

    private Action closeAction;
    private static ModaleWindowsController _modaleWindowsController;

    private void OnEnable()
    {
        var initData = (MsgAwardTicketsData)_modaleWindowsController.LastModaleWindow.window;

        closeAction = initData.closeAction;

        TextTitle.text = initData.TextTitle;
        Text.text = initData.Text;
        TextTickets.text = initData.TextTickets;
    }

    public static void Open(string textTitle, string text, string tickets, Action _closeAction)
    {
        _modaleWindowsController = ModaleWindowsController.Instance;

        var windowData = new MsgAwardTicketsData
        {
            TextTitle = textTitle,
            Text = text,
            TextTickets = tickets,
            closeAction = _closeAction
        };

        _modaleWindowsController.AddWindow(windowData, TypeModaleWindow.AwardTickets, false, false);
    }

    /// <summary>
    /// Runs the close callback, if one was given, and then closes the window through the
    /// controller.
    /// </summary>
    public void Button_Close()
    {
        if (closeAction != null)
        {
            this.closeAction();
        }

        _modaleWindowsController.Close();
    }
}
