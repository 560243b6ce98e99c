/*
 * Carries an error window's texts and optional close callback from MsgError.Open to its OnEnable.
 */
using System;

public class MsgErrorData
{
	public string TitleText;
	public string ErrorText;
	public string ButtonContinueText;
	public Action closeAction;
}
