/*
 * Texts, caption and callbacks handed from MsgInfoTutorial.Open to OnEnable.
 */
using System;

public class MsgInfoTutorialData
{
	public string TitleText;
	public string InfoText;
	public string ButtonContinueText;
	public Action agreeAction;
	public Action closeAction;
}
