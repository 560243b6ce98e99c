/// <summary>
/// Advertisement settings: rewards for watched videos per platform and the rank levels from which
/// each kind of advertisement is shown. Delays are in seconds.
/// </summary>
public class AdvertisementData
{
	public int energyShowLevel;
	public int energyReward;
	public int energyRewardPremium;
	public int goldRewardVK;
	public int goldRewardOK;
	public int showLevelVK;
	public int showLevelOK;
	public int goldCountRewardVideoAndroid;
	public int goldCountRewardVideoIOS;
	public int showRewardVideoLevelAndroid;
	public int showRewardVideoLevelIOS;
	public int showInterstitialLevelAndroid;
	public int showInterstitialLevelIOS;
	public int delayTimeInterstitialAndroid;
	public int delayTimeInterstitialIOS;
}
