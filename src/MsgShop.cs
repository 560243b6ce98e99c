/*
 * Shop window loaded through the lobby message box. Init stores the optional callback, which
 * Button_Close runs before closing.
 */
using System;

using UnityEngine;


using TypeExtensions;

public class MsgShop : ModaleWindowLobby
{
    Action closeAction;

    public static void Open(Action _closeAction)
    {
        var msgShop = MessageBoxLobby.Instance.Load<MsgShop>();

        msgShop.Init(_closeAction);
    }

    void Init(Action _closeAction)
    {
        this.closeAction = _closeAction;
    }

    public void Button_Close()
    {
        if (closeAction != null)
        {
            closeAction();
        }

        Close();
    }
}
