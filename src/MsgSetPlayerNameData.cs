/*
 * Holds the data for a player-name modal window, whose close callback receives a string.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class MsgSetPlayerNameData
{
    public string TitleText;
    public string InfoText;
    public string InfoTextAdd;
    public InputField InputName;
    public Button ButtonContinue;

    public string InputText;

    public Action<string> closeAction;
}
