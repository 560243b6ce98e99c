/*
 * Texts, accept caption and callbacks passed from MsgInfoTwoButtons.Open to OnEnable.
 */
using System;

public class MsgInfoTwoButtonsData
{
	public string titleText;
	public string infoText;
	public string buttonContinueText;
	public Action agreeAction;
	public Action closeAction;
}
