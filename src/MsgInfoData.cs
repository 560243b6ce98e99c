/*
 * Texts and agree/close callbacks handed from MsgInfo.Open to its OnEnable.
 */
using System;

public class MsgInfoData
{
	public string titleText;
	public string infoText;
	public string buttonContinueText;
	public Action agreeAction;
	public Action closeAction;
}
