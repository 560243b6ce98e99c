/*
 * Carries a warning window's texts and its agree and close callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MsgWarningData
{
    public string TitleText;
    public string InfoText;
    public string ButtonContinueText;
    public Action agreeAction;
    public Action closeAction;
}
