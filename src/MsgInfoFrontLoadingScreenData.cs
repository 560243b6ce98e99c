/*
 * Texts, caption and callbacks passed from MsgInfoFrontLoadingScreen.Open to OnEnable.
 */
using System;

public class MsgInfoFrontLoadingScreenData
{
	public string titleText;
	public string infoText;
	public string buttonContinueText;
	public Action agreeAction;
	public Action closeAction;
}
