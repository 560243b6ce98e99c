/*
 * Connects a Unity scene object to the advertisement model. Outside the editor, Start caches the
 * model and the social platform, subscribes to the model's two actions, and starts ad
 * initialization one frame later. When the model raises its interstitial-init action, lobby,
 * modal-window and battle-result events are hooked so that each of them asks the model to check
 * for an interstitial ad. When a reward video finishes successfully, a message opens, and the
 * platform-specific gold is credited when its callback runs. OnDestroy removes every subscription
 * that it can reach.
 */
using UnityEngine;
using System.Collections;

public class AdvertisementManager : MonoBehaviour{

	#region Data

	/// <summary>
	/// Stays null in the editor because Start returns early, which is why several handlers test it
	/// for null.
	/// </summary>
	private AdvertisementModel _adModel;
	private PlatformSocial     _currentPlatform;
	/// <summary>
	/// Keeps the interstitial handlers from being subscribed more than once. UnregisterEvents
	/// clears it.
	/// </summary>
	private bool               _interstitialAdHandlersSet;

	#endregion

	#region MonoBehaviour

	/// <summary>
	/// The editor check skips every subscription, so UnregisterEvents must tolerate a null model.
	/// </summary>
	private void Start(){
		if(Application.isEditor){
			return;
		}

		_adModel         = GameEnvironment.Instance.AdvertisementModel;
		_currentPlatform = GameEnvironment.Instance.SocialGateway.GetPlatform();
		RegisterEvents();
		StartCoroutine(InitAdvertisementRoutine());
	}

	/// <summary>
	/// Yielding null delays InitAdvertisement by one frame after Start.
	/// </summary>
	private IEnumerator InitAdvertisementRoutine(){
		yield return null;
		_adModel.InitAdvertisement();
	}

	/// <summary>
	/// Must run before InitAdvertisement, so the model's actions already have listeners when it
	/// raises them.
	/// </summary>
	private void RegisterEvents(){
		_adModel.ActionRewardVideoFinished += OnRewardVideoFinished;
		_adModel.ActionInitInterstitialVideoEventHandlers += OnInitInterstitialAdEventsHandlers;
	}
	
	private void UnregisterEvents(){
		if(_adModel != null){
			_adModel.ActionRewardVideoFinished -= OnRewardVideoFinished;
			_adModel.ActionInitInterstitialVideoEventHandlers -= OnInitInterstitialAdEventsHandlers;
		}

		// Each singleton is checked because any of them may already be gone during destruction.
		if(LobbySceneManager.HasInstance){
			LobbySceneManager.Instance.MainContext.ActionContextStateChanged -= OnContextStateChanged;
			LobbySceneManager.Instance.MyProfileContextController.ActionSubmenuItemClick -= OnCheckInterstitialAd;
		}
		if(ModaleWindowsController.HasInstance){
			ModaleWindowsController.Instance.ActionFinishModaleWindowAfterBattleResult -= OnCheckInterstitialAd;
		}

		if(GameEnvironment.HasInstance){
			if(GameEnvironment.Instance.LobbyModel != null){
				GameEnvironment.Instance.LobbyModel.ActionCloseBattleResult -= OnCloseBattleResult;
			}
		}
		_interstitialAdHandlersSet = false;
	}

	private void OnDestroy(){
		UnregisterEvents();
	}

	#endregion

	#region Reward video

	public void StartShowRewardVideo(){
		_adModel.StartShowRewardVideo();
	}

	/// <summary>
	/// An int flag: 1 maps to true and any other value maps to false.
	/// </summary>
	public void OnRewardVideoLoadedOK(int isLoaded){
		_adModel.RewardVideoLoadedOK(isLoaded == 1);
	}

	public void OnFinishRewardVideoOK(int isSuccessful){
		_adModel.FinishRewardVideoOK(isSuccessful == 1);
	}

	/// <summary>
	/// The gold amount comes from the advertisement settings for the cached platform, for example
	/// goldRewardOK on ok. A platform missing from the switch throws ArgumentOutOfRangeException.
	/// An unsuccessful result does nothing.
	/// </summary>
	private void OnRewardVideoFinished(bool isSuccessfu){
		if(isSuccessfu){
			int goldReward = 0;
			switch(_currentPlatform){
				case PlatformSocial.vk:{
					goldReward = GameEnvironment.Instance.StaticData.GetSettings().advertisement.goldRewardVK;
				}break;
				case PlatformSocial.mm:{
					Debug.LogError("OnFinishRewardVideoOK not implemented mm");
				}break;
				case PlatformSocial.ok:{
					goldReward = GameEnvironment.Instance.StaticData.GetSettings().advertisement.goldRewardOK;
				}break;
				case PlatformSocial.fb:{
					Debug.LogError("OnFinishRewardVideoOK not implemented fb");
				}break;
				case PlatformSocial.rambler:{
					Debug.LogError("OnFinishRewardVideoOK not implemented rambler");
				}break;
				case PlatformSocial.torvelin:{
					Debug.LogError("OnFinishRewardVideoOK not implemented torvelin");
				}break;
				case PlatformSocial.android:{
					goldReward = GameEnvironment.Instance.StaticData.GetSettings().advertisement.goldCountRewardVideoAndroid;
				}break;
				case PlatformSocial.ios:{
					goldReward = GameEnvironment.Instance.StaticData.GetSettings().advertisement.goldCountRewardVideoIOS;
				}break;
				default:{
					throw new System.ArgumentOutOfRangeException();
				}

			}
			string title = Localization.CheckKey("TK_ADVERTISEMENT_VIDEO_TITLE").ToUpper();
			string desc = Localization.CheckKey("TK_ADVERTISEMENT_VIDEO_FINISH_DESC");
			// Gold is credited only inside the message callback, not when the video ends.
			MsgFinishAdvertisement.Open(title, desc, goldReward, () =>{
				GameEnvironment.Instance.Resources.CreditRealBonus(goldReward, true);
			});
		}
	}

	#endregion

	#region Interstetial video

	private void OnInitInterstitialAdEventsHandlers() {
		// If the model raises this action again, the flag stops a second subscription that would
		// double every check.
		if(!_interstitialAdHandlersSet){
			LobbySceneManager.Instance.MainContext.ActionContextStateChanged += OnContextStateChanged;
			LobbySceneManager.Instance.MyProfileContextController.ActionSubmenuItemClick += OnCheckInterstitialAd;
			ModaleWindowsController.Instance.ActionFinishModaleWindowAfterBattleResult += OnCheckInterstitialAd;
			GameEnvironment.Instance.LobbyModel.ActionCloseBattleResult += OnCloseBattleResult;
			_interstitialAdHandlersSet = true;
		}
	}

	private void OnContextStateChanged(StateTypeLobby stateType){
		// Only these six lobby states trigger a check. Any other state is ignored.
		switch(stateType){
			case StateTypeLobby.EquipmentContextLobby:
			case StateTypeLobby.WeaponContextLobby:
			case StateTypeLobby.MyProfileContextLobby:
			case StateTypeLobby.SquardContextLobby:
			case StateTypeLobby.InBattleContextLobby:
			case StateTypeLobby.StatisticPlayerContextLobby:{
				if(_adModel != null){
					_adModel.CheckInterstitialAd();
				}
			}break;
		}
	}

	private void OnCloseBattleResult() {
		// No check is made while a modal window is active.
		if(!ModaleWindowsController.Instance.IsActiveModaleWindow){
			OnCheckInterstitialAd();
		}
	}

	private void OnCheckInterstitialAd(){
		if(_adModel != null){
			_adModel.CheckInterstitialAd();
		}
	}
	
	#endregion
}
