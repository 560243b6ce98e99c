/*
 * Holds the texts, gold amount and confirm callback for MsgFinishAdvertisement's window.
 */
using System;

public class MsgFinishAdvertisemenentData
{
	public string Cache_TitleText;
	public string Cache_InfoText;
	public int Cache_RewardGoldCount;
	public Action agreeAction;
}
