/*
 * Plain data holder: three texts, two league sprites, a sub-league flag with three counts, and a
 * close callback.
 */
using System;
using UnityEngine;

public class MsgNewLeagueData
{
	public string TitleText;
	public string InfoText;
	public string ButtonContinueText;
	public bool IsSubLeague;
	public Sprite ImageCurrentLeague;
	public Sprite ImageNewLeague;
	public int countSubLeague;
	public int countOldSub;
	public int countNewSub;
	public Action closeAction;
}
