/*
 * Texts, platform flag and callbacks passed from MsgInfoGameCenter.Open to OnEnable.
 */
using System;

public class MsgInfoGameCenterData
{
	public string Cach_TitleText;
	public string Cach_InfoText;
	public string Cach_ButtonContinueText;
	public bool isAndroid;
	public Action agreeAction;
	public Action closeAction;
}
