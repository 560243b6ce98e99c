/*
 * Runs rewarded and interstitial video ads for the social platforms (vk, ok) and mobile platforms
 * (android, ios). A rewarded cycle is a two-step exchange with the server. A Start method sends
 * Adv or AdvEnergy with an empty hash. A non-empty hash in the reply allows a showing: on mobile
 * the Unity Ads video is shown here, while on vk/ok FinishRewardVideoOK reports the result. After
 * a completed video the stored hash is sent back, and a reply with an empty hash completes the
 * reward. InitAdvertisement must run first because it sets the platform that every other method
 * switches on, and Dispose removes the handlers the constructor and InitAdvertisement attach.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdvertisementModel : IDisposable
{
    #region Events

    /// <summary>
    /// Raised after any non-empty hash reply from either request. Every event starts with an empty
    /// lambda, so it can be invoked without a null check even when nothing has subscribed.
    /// </summary>
    public event Action ActionStartShowRewardVideo = () => {};
    /// <summary>
    /// Raised only through NotifyRewardVideoReady, which holds it back while public chat is active.
    /// </summary>
    public event Action<bool> ActionRewardVideoReady = (bool a) => {};
    /// <summary>
    /// Raised by OnRewardVideoFinished unless the caller passes false for isShowRewardWindow, as
    /// the energy-grant path does.
    /// </summary>
    public event Action<bool> ActionRewardVideoFinished = (bool a) => {};
    /// <summary>
    /// Raised from InitAdvertisement on android/ios once the player's rank reaches the interstitial
    /// threshold.
    /// </summary>
    public event Action ActionInitInterstitialVideoEventHandlers = () => {};
    /// <summary>
    /// Raised only when an AdvEnergy reply with an empty hash grants energy.
    /// </summary>
    public event Action ActionBattleRewardVideoFinish = () => {};

    #endregion

    /// <summary>
    /// Passed to Advertisement.Initialize; initialization is skipped when this is null or empty.
    /// </summary>
    private const string _gameId = "YOUR_UNITY_ADS_GAME_ID";
    public const bool IsShowRewardEnergyWebGL = false;

    /// <summary>
    /// Placement used for every rewarded IsReady check and Show call, on both the usual and the
    /// battle path.
    /// </summary>
    private const string _rewardedVideoPlacementId = "rewardedVideo";
    private const string _interstitialVideoPlacementId = "video";
    
    /// <summary>
    /// Hash from the last non-empty server reply, sent back with Adv/AdvEnergy once a video
    /// completes. It is cleared whenever a new video becomes ready, so a hash from an earlier cycle
    /// is not reused.
    /// </summary>
    private string _adsHashCode = String.Empty;
    /// <summary>
    /// Chooses the request FinishRewardVideoOK sends: true sends Adv, false sends AdvEnergy. Only
    /// the vk/ok branches of the reply handlers change it, and it starts as true.
    /// </summary>
    private bool _isFinishUsualRewardAdvertisement = true;
    /// <summary>
    /// Raw readiness flag. NotifyRewardVideoReady sets it, OnRewardVideoFinished clears it, and
    /// OnTickSecond stops polling while it is true.
    /// </summary>
    private bool _isRewardVideoReady;
    /// <summary>
    /// Holds the enum default until InitAdvertisement runs. RewardVideoLoadedOK and
    /// FinishRewardVideoOK throw ArgumentOutOfRangeException for any platform they do not list,
    /// including android and ios.
    /// </summary>
    private PlatformSocial _currentPlatform;
    private IStaticData _staticData;
    private IPlayerEntity _playerEntity;
    private INetworkProvider _netProvider;
    /// <summary>
    /// Minimum rank at which OnTickSecond checks for a rewarded video. Only the android/ios
    /// branches set it; elsewhere it stays 0, so every rank passes.
    /// </summary>
    private int _showRewardVideoRankLevel;
    /// <summary>
    /// Event name saved when a video completes. The later server reply arrives in a separate
    /// callback and reuses it for its "FinishRewardVideo" analytics event.
    /// </summary>
    private AnalyticsEventName _lastAnalyticsEventName;

    #region Properties

    /// <summary>
    /// Can be false while _isRewardVideoReady is true: a missing chat or an active public chat
    /// hides readiness from callers.
    /// </summary>
    public bool IsRewardVideoReady
    {
        get { return _isRewardVideoReady && MonoBehaviourSingleton<GameEnvironment>.Instance.Chat != null && !MonoBehaviourSingleton<GameEnvironment>.Instance.Chat.IsPublicChatActive(); }
    }

    #endregion

    /// <summary>
    /// Subscribes to the network replies at construction, so replies are handled even before
    /// InitAdvertisement sets the platform. Both error events share one handler.
    /// </summary>
    public AdvertisementModel(IStaticData staticData, IPlayerEntity playerEntity, INetworkProvider netProvider)
    {
        _staticData = staticData;
        _playerEntity = playerEntity;
        _netProvider = netProvider;

        _netProvider.EventsAgregator.AdvEvent.ResponseSuccess += OnAdvResponse;
        _netProvider.EventsAgregator.AdvEnergyEvent.ResponseSuccess += OnAdvEnergyResponse;
        _netProvider.EventsAgregator.AdvEvent.ResponseError += OnAdvResponseError;
        _netProvider.EventsAgregator.AdvEnergyEvent.ResponseError += OnAdvResponseError;
    }

    /// <summary>
    /// Removing a handler that was never added is a no-op for C# events, so this is correct whether
    /// or not InitAdvertisement subscribed the tick.
    /// </summary>
    public void Dispose()
    {
        // GameEnvironment may already be gone during teardown, so the tick handler is removed only
        // while the singleton and its Timers still exist.
        if (MonoBehaviourSingleton<GameEnvironment>.HasInstance && MonoBehaviourSingleton<GameEnvironment>.Instance.Timers != null)
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.Timers.ActionTickOneSecond -= OnTickSecond;
        }

        if (_netProvider != null)
        {
            _netProvider.EventsAgregator.AdvEvent.ResponseSuccess -= OnAdvResponse;
            _netProvider.EventsAgregator.AdvEnergyEvent.ResponseSuccess -= OnAdvEnergyResponse;
            _netProvider.EventsAgregator.AdvEvent.ResponseError -= OnAdvResponseError;
            _netProvider.EventsAgregator.AdvEnergyEvent.ResponseError -= OnAdvResponseError;
        }
    }

    #region Public functionality

    /// <summary>
    /// Sets the platform, logs a "RequestRewardVideo" event on vk/ok, and on mobile stores the
    /// rewarded-video rank threshold and raises the interstitial event. It then starts Unity Ads
    /// once per process.
    /// </summary>
    public void InitAdvertisement()
    {
        _currentPlatform = MonoBehaviourSingleton<GameEnvironment>.Instance.SocialGateway.GetPlatform();

        UnityEngine.Debug.LogFormat("InitAdvertisement. current platform: {0}. Ads.isSupported: {1}. gameId: {2}. isInited: {3}", _currentPlatform, UnityEngine.Advertisements.Advertisement.isSupported, _gameId, UnityEngine.Advertisements.Advertisement.isInitialized);

        // The early return comes after _currentPlatform is set, so the platform is known even when
        // the data objects are missing. Unity Ads is not initialized in that case.
        if (this._staticData == null || this._playerEntity == null)
        {
            UnityEngine.Debug.LogErrorFormat("CheckVideoAd. StaticData or PlayerEntity is null!");
            return;
        }

        Int32 playerRankLevel = this._playerEntity.GetCurrentRankLevel();

        switch (_currentPlatform)
        {
            case PlatformSocial.vk:
                // Example: with showLevelVK 5, a rank-4 player logs nothing and a rank-5 player
                // logs the request, unless a video is already ready.
                if ((playerRankLevel >= this._staticData.GetSettings().advertisement.showLevelVK) && !this._isRewardVideoReady)
                {
                    CustomEventDelegate.OnEvent(new CEAnalytics
                    {
                        EventName = AnalyticsEventName.AdRewardVideoVK_v1,
                        IsHasEventValue = false,
                        Parameters = new Dictionary<string, object>
                        {
                            { "RequestRewardVideo", null },
                        }
                    });
                }
                break;
            case PlatformSocial.ok:
                if ((playerRankLevel >= this._staticData.GetSettings().advertisement.showLevelOK) && !this._isRewardVideoReady)
                {
                    CustomEventDelegate.OnEvent(new CEAnalytics
                    {
                        EventName = AnalyticsEventName.AdRewardVideoOK_v1,
                        IsHasEventValue = false,
                        Parameters = new Dictionary<string, object>
                        {
                            { "RequestRewardVideo", null },
                        }
                    });
                }
                break;

            // The interstitial threshold is separate from the rewarded-video threshold stored just
            // above. A player can qualify for one without the other.
            case PlatformSocial.android:
                _showRewardVideoRankLevel = this._staticData.GetSettings().advertisement.showRewardVideoLevelAndroid;

                if ((playerRankLevel >= this._staticData.GetSettings().advertisement.showInterstitialLevelAndroid))
                {
                    NotifyInterstitialVideoAdEventsHandlers();
                }
                break;
            case PlatformSocial.ios:
                _showRewardVideoRankLevel = this._staticData.GetSettings().advertisement.showRewardVideoLevelIOS;

                if ((playerRankLevel >= this._staticData.GetSettings().advertisement.showInterstitialLevelIOS))
                {
                    NotifyInterstitialVideoAdEventsHandlers();
                }
                break;

            default:
                break;
        }

        // The tick subscription sits inside the same guard as Initialize, so a repeat call adds no
        // duplicate handler. If Unity Ads was already initialized elsewhere, no polling is set up
        // here at all.
        if (Advertisement.isSupported && !String.IsNullOrEmpty(_gameId) && !Advertisement.isInitialized)
        {
            UnityEngine.Debug.LogFormat("Initialize Unity Advertisement");

            // Subscribed before Initialize so readiness polling runs from the start of
            // initialization.
            MonoBehaviourSingleton<GameEnvironment>.Instance.Timers.ActionTickOneSecond += OnTickSecond;

            UnityEngine.Advertisements.Advertisement.Initialize(_gameId);
        }
    }

    /// <summary>
    /// Shows an interstitial only to players who have made no in-app purchase in the last month and
    /// are not VIP. The timestamp is kept on GameEnvironment in seconds since startup, so it is
    /// shared beyond this instance.
    /// </summary>
    public void CheckInterstitialAd()
    {
        bool isBoughtLastMonth = _playerEntity.GetData().IsBoughtInappLastMonth();
        bool isVip = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.IsVip();
        UnityEngine.Debug.LogFormat("OnCheckInterstitialAd. IsBoughtLastMonth: {0}. IsVip: {1}", isBoughtLastMonth, isVip);
        if (!isBoughtLastMonth && !isVip)
        {
            // Every platform other than android uses the iOS delay.
            Int32 delayTime = _currentPlatform == PlatformSocial.android ? _staticData.GetSettings().advertisement.delayTimeInterstitialAndroid : _staticData.GetSettings().advertisement.delayTimeInterstitialIOS;
            // Zero means nothing has been shown yet. Seeding the timestamp with the delay makes
            // the first interstitial wait delayTime seconds after startup.
            if (MonoBehaviourSingleton<GameEnvironment>.Instance.LastInterstitialAdShowTimestamp == 0)
            {
                MonoBehaviourSingleton<GameEnvironment>.Instance.LastInterstitialAdShowTimestamp = delayTime;
            }

            // Example: with delay 120 and a timestamp of 0, the timestamp becomes 120. At 90 s
            // nothing shows; at 121 s with the placement ready, the video shows and the timestamp
            // becomes 121+120=241.
            if (Time.realtimeSinceStartup > MonoBehaviourSingleton<GameEnvironment>.Instance.LastInterstitialAdShowTimestamp && UnityEngine.Advertisements.Advertisement.IsReady(_interstitialVideoPlacementId))
            {
                // The cast drops the fractional seconds. The timestamp is moved forward before
                // showing, so a repeat call during playback cannot show another interstitial.
                MonoBehaviourSingleton<GameEnvironment>.Instance.LastInterstitialAdShowTimestamp = ((Int32) Time.realtimeSinceStartup) + delayTime;

                ShowInterstitialVideo();
            }
        }
    }

    /// <summary>
    /// Reports whether a vk/ok reward video loaded. mm, fb, rambler and torvelin log an error and
    /// keep the Undifined event name; any other platform throws.
    /// </summary>
    public void RewardVideoLoadedOK(bool isLoaded)
    {
        AnalyticsEventName eventName = AnalyticsEventName.Undifined;

        switch (_currentPlatform)
        {
            case PlatformSocial.vk:
                eventName = AnalyticsEventName.AdRewardVideoVK_v1;
                break;
            case PlatformSocial.mm:
                Debug.LogError("OnRewardVideoLoadedOK not implemented mm");
                break;
            case PlatformSocial.ok:
                eventName = AnalyticsEventName.AdRewardVideoOK_v1;
                break;
            case PlatformSocial.fb:
                Debug.LogError("OnRewardVideoLoadedOK not implemented fb");
                break;
            case PlatformSocial.rambler:
                Debug.LogError("OnRewardVideoLoadedOK not implemented rambler");
                break;
            case PlatformSocial.torvelin:
                Debug.LogError("OnRewardVideoLoadedOK not implemented torvelin");
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (isLoaded)
        {
            // Clears the old hash so the next cycle starts from the empty-hash request.
            this._adsHashCode = String.Empty;
            this.NotifyRewardVideoReady(true);

            CustomEventDelegate.OnEvent(new CEAnalytics
            {
                EventName = eventName,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    { "SuccessfulRewardVideo", null },
                }
            });
        }
        else
        {
            this.NotifyRewardVideoReady(false);
        }
    }

    /// <summary>
    /// Reports whether a vk/ok video played to the end. It first restores sound that the reply
    /// handler muted, using the without-saving setters so the stored preferences stay unchanged.
    /// </summary>
    public void FinishRewardVideoOK(bool isSuccessful)
    {
        UnityEngine.Debug.Log("OnFinishRewardVideoOK isSuccessful = " + isSuccessful + "; GetMusicFlag() = " + Prefs.GetMusicFlag() + "; GetSFXFlag() = " + Prefs.GetSFXFlag());
        if (Prefs.GetMusicFlag())
        {
            MonoBehaviourSingleton<SoundManager>.Instance.SetMusicWithOutSaving(true);
        }
        if (Prefs.GetSFXFlag())
        {
            MonoBehaviourSingleton<SoundManager>.Instance.SetSFXWithOutSaving(true);
        }

        Int32 goldReward = 0;
        AnalyticsEventName eventName = AnalyticsEventName.Undifined;

        switch (_currentPlatform)
        {
            case PlatformSocial.vk:
                goldReward = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetSettings().advertisement.goldRewardVK;
                eventName = AnalyticsEventName.AdRewardVideoVK_v1;
                break;
            case PlatformSocial.mm:
                Debug.LogError("OnFinishRewardVideoOK not implemented mm");
                break;
            case PlatformSocial.ok:
                goldReward = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetSettings().advertisement.goldRewardOK;
                eventName = AnalyticsEventName.AdRewardVideoOK_v1;
                break;
            case PlatformSocial.fb:
                Debug.LogError("OnFinishRewardVideoOK not implemented fb");
                break;
            case PlatformSocial.rambler:
                Debug.LogError("OnFinishRewardVideoOK not implemented rambler");
                break;
            case PlatformSocial.torvelin:
                Debug.LogError("OnFinishRewardVideoOK not implemented torvelin");
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Only a successful view goes back to the server; a failure ends the cycle here with the
        // reward window showing failure.
        if (isSuccessful)
        {
            // Saved for the reply handler, which logs "FinishRewardVideo" under this name when the
            // server answers with an empty hash.
            this._lastAnalyticsEventName = eventName;
            // The flag was set by whichever reply started this video. The usual path confirms with
            // Adv and the energy path with AdvEnergy, so the right reply handler completes the
            // reward.
            if (this._isFinishUsualRewardAdvertisement)
            {
                MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.Adv(this._adsHashCode);
            }
            else
            {
                MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.AdvEnergy(this._adsHashCode);
            }
        }
        else
        {
            // Also clears the ready flag, which lets polling look for the next video.
            OnRewardVideoFinished(false);
        }
    }

    /// <summary>
    /// First step of the usual reward cycle: an empty-hash Adv request whose reply reaches
    /// OnAdvResponse.
    /// </summary>
    public void StartShowRewardVideo()
    {
        Debug.Log("StartShowRewardVideo");
        
        switch (_currentPlatform)
        {
            case PlatformSocial.vk:
            case PlatformSocial.ok:
                MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.Adv(string.Empty);
                break;
            case PlatformSocial.android:
            case PlatformSocial.ios:
                // On mobile nothing is sent unless the Unity placement is ready, and no event is
                // raised in that case. Other platforms do nothing.
                if (Advertisement.IsReady(_rewardedVideoPlacementId))
                {
                    MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.Adv(string.Empty);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same as StartShowRewardVideo but for the energy/battle reward: the AdvEnergy reply goes to
    /// OnAdvEnergyResponse.
    /// </summary>
    public void StartShowBattleRewardVideo()
    {
        switch (_currentPlatform)
        {
            case PlatformSocial.vk:
            case PlatformSocial.ok:
                MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.AdvEnergy(string.Empty);
                break;
            case PlatformSocial.android:
            case PlatformSocial.ios:
                if (Advertisement.IsReady(_rewardedVideoPlacementId))
                {
                    MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.AdvEnergy(string.Empty);
                }
                break;
            default:
                break;
        }
    }
    
    #endregion

    #region Private functionality

    /// <summary>
    /// Shows the interstitial and returns at once; the outcome arrives later through
    /// OnInterstitialVideoShowResult.
    /// </summary>
    private void ShowInterstitialVideo()
    {
        UnityEngine.Debug.LogFormat("ShowInterstitialVideo. placementId: {0}", _interstitialVideoPlacementId);

        ShowOptions options = new ShowOptions();
        options.resultCallback = OnInterstitialVideoShowResult;

        UnityEngine.Advertisements.Advertisement.Show(_interstitialVideoPlacementId, options);

        // Logged right after Show is called, whatever the outcome turns out to be.
        CustomEventDelegate.OnEvent(new CEAnalytics
        {
            EventName = this._currentPlatform == PlatformSocial.android ? AnalyticsEventName.AdInterstitialVideoAndroid : AnalyticsEventName.AdInterstitialVideoIOS,
            IsHasEventValue = false,
            Parameters = new Dictionary<string, object>
            {
                { "ShowInterstitial", null },
            }
        });
    }

    /// <summary>
    /// Logs one analytics event per outcome. It grants nothing and changes no state.
    /// </summary>
    private void OnInterstitialVideoShowResult(ShowResult result)
    {
        UnityEngine.Debug.LogFormat("OnInterstitialVideoShowResult. result: {0}", result);

        // Any platform other than android is labelled iOS in these events.
        switch (result)
        {
            case ShowResult.Finished:
                CustomEventDelegate.OnEvent(new CEAnalytics
                {
                    EventName = this._currentPlatform == PlatformSocial.android ? AnalyticsEventName.AdInterstitialVideoAndroid : AnalyticsEventName.AdInterstitialVideoIOS,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>
                    {
                        { "FinishedInterstitial", null },
                    }
                });
                break;
            case ShowResult.Skipped:
                CustomEventDelegate.OnEvent(new CEAnalytics
                {
                    EventName = this._currentPlatform == PlatformSocial.android ? AnalyticsEventName.AdInterstitialVideoAndroid : AnalyticsEventName.AdInterstitialVideoIOS,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>
                    {
                        { "SkippedInterstitial", null },
                    }
                });
                break;
            case ShowResult.Failed:
                CustomEventDelegate.OnEvent(new CEAnalytics
                {
                    EventName = this._currentPlatform == PlatformSocial.android ? AnalyticsEventName.AdInterstitialVideoAndroid : AnalyticsEventName.AdInterstitialVideoIOS,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>
                    {
                        { "FailedInterstitial", null },
                    }
                });
                break;
        }
    }

    /// <summary>
    /// Called only from OnAdvEnergyResponse on android/ios, after the server has issued a hash.
    /// </summary>
    private void ShowBattleRewardedVideo()
    {
        UnityEngine.Debug.LogFormat("ShowBattleRewardedVideo. placementId: {0}", _rewardedVideoPlacementId);

        ShowOptions options = new ShowOptions();
        options.resultCallback = OnBattleRewardedVideoShowResult;

        UnityEngine.Advertisements.Advertisement.Show(_rewardedVideoPlacementId, options);
    }

    /// <summary>
    /// Restores the sound muted before the show. A finished video is sent back through AdvEnergy
    /// with the stored hash, and OnAdvEnergyResponse grants energy when that reply's hash is empty.
    /// </summary>
    private void OnBattleRewardedVideoShowResult(ShowResult result)
    {
        UnityEngine.Debug.LogFormat("OnBattleRewardedVideoShowResult. result: {0}", result);

        if (Prefs.GetMusicFlag())
        {
            MonoBehaviourSingleton<SoundManager>.Instance.SetMusicWithOutSaving(true);
        }
        if (Prefs.GetSFXFlag())
        {
            MonoBehaviourSingleton<SoundManager>.Instance.SetSFXWithOutSaving(true);
        }

        // Set before the switch so the later server reply logs under the mobile event name.
        this._lastAnalyticsEventName = this._currentPlatform == PlatformSocial.android ? AnalyticsEventName.AdRewardVideoAndroid : AnalyticsEventName.AdRewardVideoIOS;

        // Skipped and Failed both count as failure: nothing is sent to the server, and the reward
        // window is told the view failed.
        switch (result)
        {
            case ShowResult.Finished:
                MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.AdvEnergy(this._adsHashCode);
                break;
            case ShowResult.Skipped:
            case ShowResult.Failed:
                CustomEventDelegate.OnEvent(new CEAnalytics
                {
                    EventName = this._lastAnalyticsEventName,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>
                    {
                        { "FailRewardVideo", null },
                    }
                });
                OnRewardVideoFinished(false);
                break;
        }
    }

    /// <summary>
    /// Usual-path counterpart of ShowBattleRewardedVideo, called from OnAdvResponse on android/ios.
    /// </summary>
    private void ShowRewardedVideo()
    {
        UnityEngine.Debug.LogFormat("ShowRewardedVideo. placementId: {0}", _rewardedVideoPlacementId);

        ShowOptions options = new ShowOptions();
        options.resultCallback = OnRewardedVideoShowResult;

        UnityEngine.Advertisements.Advertisement.Show(_rewardedVideoPlacementId, options);
    }

    /// <summary>
    /// Same as the battle result handler, except a finished video is confirmed through Adv, so
    /// OnAdvResponse completes the cycle.
    /// </summary>
    private void OnRewardedVideoShowResult(ShowResult result)
    {
        UnityEngine.Debug.LogFormat("OnRewardedVideoShowResult. result: {0}", result);

        if (Prefs.GetMusicFlag())
        {
            MonoBehaviourSingleton<SoundManager>.Instance.SetMusicWithOutSaving(true);
        }
        if (Prefs.GetSFXFlag())
        {
            MonoBehaviourSingleton<SoundManager>.Instance.SetSFXWithOutSaving(true);
        }
        
        // Read later by OnAdvResponse when the empty-hash confirmation arrives.
        this._lastAnalyticsEventName = this._currentPlatform == PlatformSocial.android ? AnalyticsEventName.AdRewardVideoAndroid : AnalyticsEventName.AdRewardVideoIOS;

        switch (result)
        {
            case ShowResult.Finished:
                MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.Adv(this._adsHashCode);
                break;
            case ShowResult.Skipped:
            case ShowResult.Failed:
                CustomEventDelegate.OnEvent(new CEAnalytics
                {
                    EventName = this._lastAnalyticsEventName,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>
                    {
                        { "FailRewardVideo", null },
                    }
                });
                OnRewardVideoFinished(false);
                break;
        }
    }

    /// <summary>
    /// Called once per second after Unity Ads initialization, to detect when a rewarded video
    /// becomes available on mobile.
    /// </summary>
    private void OnTickSecond()
    {
        // Polling pauses while a video is ready and resumes once OnRewardVideoFinished clears the
        // flag.
        if (_isRewardVideoReady == true)
        {
            return;
        }

        Int32 currentRankLevel = _playerEntity.GetCurrentRankLevel();
        // Example: with a threshold of 3, a rank-2 player is never told a video is ready, even if
        // the placement is loaded.
        if (currentRankLevel >= _showRewardVideoRankLevel)
        {
            if (UnityEngine.Advertisements.Advertisement.IsReady(_rewardedVideoPlacementId))
            {
                // A fresh cycle starts with no hash, so the first request sent is the empty-hash
                // Start request.
                this._adsHashCode = String.Empty;

                CustomEventDelegate.OnEvent(new CEAnalytics
                {
                    EventName = this._currentPlatform == PlatformSocial.android ? AnalyticsEventName.AdRewardVideoAndroid : AnalyticsEventName.AdRewardVideoIOS,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>
                    {
                        { "SuccessfulRewardVideo", null },
                    }
                });
                // Sets the flag, so the next ticks return early until the cycle finishes.
                NotifyRewardVideoReady(true);
            }
        }
    }

    private void NotifyInterstitialVideoAdEventsHandlers()
    {
        this.ActionInitInterstitialVideoEventHandlers();
    }

    /// <summary>
    /// Handles both replies of the energy cycle. A non-empty hash allows a showing; an empty hash
    /// confirms the view and grants energy.
    /// </summary>
    private void OnAdvEnergyResponse(string hashCode)
    {
        // Null and empty are treated alike; both mean the reward is confirmed.
        bool isReady = !String.IsNullOrEmpty(hashCode);
        if (isReady)
        {
            this._adsHashCode = hashCode;

            switch (_currentPlatform)
            {
                case PlatformSocial.vk:
                case PlatformSocial.ok:
                    if (Prefs.GetMusicFlag())
                    {
                        MonoBehaviourSingleton<SoundManager>.Instance.SetMusicWithOutSaving(false);
                    }
                    if (Prefs.GetSFXFlag())
                    {
                        MonoBehaviourSingleton<SoundManager>.Instance.SetSFXWithOutSaving(false);
                    }
                    // No video is shown here for vk/ok. This flag makes FinishRewardVideoOK
                    // confirm through AdvEnergy, so the confirmation comes back to this handler.
                    this._isFinishUsualRewardAdvertisement = false;

                    CustomEventDelegate.OnEvent(new CEAnalytics
                    {
                        EventName = _currentPlatform == PlatformSocial.ok ? AnalyticsEventName.AdRewardVideoOK_v1 : AnalyticsEventName.AdRewardVideoVK_v1,
                        IsHasEventValue = false,
                        Parameters = new Dictionary<string, object>
                        {
                            { "ShowRewardVideo", null },
                        }
                    });
                    break;
                case PlatformSocial.android:
                case PlatformSocial.ios:
                    if (Prefs.GetMusicFlag())
                    {
                        MonoBehaviourSingleton<SoundManager>.Instance.SetMusicWithOutSaving(false);
                    }
                    if (Prefs.GetSFXFlag())
                    {
                        MonoBehaviourSingleton<SoundManager>.Instance.SetSFXWithOutSaving(false);
                    }

                    // Sound is muted before Show so the video plays without game audio. The result
                    // callback later restores it.
                    ShowBattleRewardedVideo();
                    
                    CustomEventDelegate.OnEvent(new CEAnalytics
                    {
                        EventName = this._currentPlatform == PlatformSocial.android ? AnalyticsEventName.AdRewardVideoAndroid : AnalyticsEventName.AdRewardVideoIOS,
                        IsHasEventValue = false,
                        Parameters = new Dictionary<string, object>
                        {
                            { "ShowRewardVideo", null },
                        }
                    });
                    break;
                default:
                    break;
            }

            // Raised for every platform once a hash is stored, including platforms the switch
            // ignores.
            this.ActionStartShowRewardVideo();
        }
        else
        {
            // VIP players receive energyRewardPremium; everyone else receives energyReward.
            MonoBehaviourSingleton<GameEnvironment>.Instance.Resources.CreditEnergy(MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.IsVip() ? this._staticData.GetSettings().advertisement.energyRewardPremium : this._staticData.GetSettings().advertisement.energyReward);
            ActionBattleRewardVideoFinish();
            // Passing false suppresses ActionRewardVideoFinished, and
            // ActionBattleRewardVideoFinish above takes its place. The ready flag is still
            // cleared.
            this.OnRewardVideoFinished(true, false);

            CustomEventDelegate.OnEvent(new CEAnalytics
            {
                EventName = this._lastAnalyticsEventName,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    { "FinishRewardVideo", null },
                }
            });
        }
    }

    /// <summary>
    /// Usual-path counterpart of OnAdvEnergyResponse. An empty hash completes the cycle with the
    /// reward window, but this handler credits no resources itself.
    /// </summary>
    private void OnAdvResponse(string hashCode)
    {
        bool isReady = !String.IsNullOrEmpty(hashCode);
        if (isReady)
        {
            this._adsHashCode = hashCode;

            switch (_currentPlatform)
            {
                case PlatformSocial.vk:
                case PlatformSocial.ok:
                    if (Prefs.GetMusicFlag())
                    {
                        MonoBehaviourSingleton<SoundManager>.Instance.SetMusicWithOutSaving(false);
                    }
                    if (Prefs.GetSFXFlag())
                    {
                        MonoBehaviourSingleton<SoundManager>.Instance.SetSFXWithOutSaving(false);
                    }
                    // Makes FinishRewardVideoOK confirm through Adv, so the confirmation returns
                    // to this handler.
                    this._isFinishUsualRewardAdvertisement = true;
                    
                    CustomEventDelegate.OnEvent(new CEAnalytics
                    {
                        EventName = _currentPlatform == PlatformSocial.ok ? AnalyticsEventName.AdRewardVideoOK_v1 : AnalyticsEventName.AdRewardVideoVK_v1,
                        IsHasEventValue = false,
                        Parameters = new Dictionary<string, object>
                        {
                            { "ShowRewardVideo", null },
                        }
                    });
                    break;
                case PlatformSocial.android:
                case PlatformSocial.ios:
                    if (Prefs.GetMusicFlag())
                    {
                        MonoBehaviourSingleton<SoundManager>.Instance.SetMusicWithOutSaving(false);
                    }
                    if (Prefs.GetSFXFlag())
                    {
                        MonoBehaviourSingleton<SoundManager>.Instance.SetSFXWithOutSaving(false);
                    }

                    // Android/ios show the video here; its result callback sends the confirmation
                    // Adv.
                    ShowRewardedVideo();

                    CustomEventDelegate.OnEvent(new CEAnalytics
                    {
                        EventName = this._currentPlatform == PlatformSocial.android ? AnalyticsEventName.AdRewardVideoAndroid : AnalyticsEventName.AdRewardVideoIOS,
                        IsHasEventValue = false,
                        Parameters = new Dictionary<string, object>
                        {
                            { "ShowRewardVideo", null },
                        }
                    });
                    break;
                default:
                    break;
            }

            this.ActionStartShowRewardVideo();
        }
        else
        {
            // Success with the reward window; it also clears the ready flag so polling can find
            // the next video.
            OnRewardVideoFinished(true);

            CustomEventDelegate.OnEvent(new CEAnalytics
            {
                EventName = this._lastAnalyticsEventName,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>
                {
                    { "FinishRewardVideo", null },
                }
            });
        }
    }

    /// <summary>
    /// Stores the flag first, so IsRewardVideoReady and OnTickSecond see it at once, even when the
    /// event itself is deferred.
    /// </summary>
    private void NotifyRewardVideoReady(bool isReady)
    {
        UnityEngine.Debug.LogFormat("NotifyRewardVideoReady. isReady: {0}", isReady);

        _isRewardVideoReady = isReady;

        // While public chat is active, the event waits until chat stops instead of being raised
        // now.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Chat.IsPublicChatActive())
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.Chat.ActionPublicChatStopped += OnPublicChatStopped;
        }
        else
        {
            this.ActionRewardVideoReady(isReady);
        }
    }

    /// <summary>
    /// Unsubscribes before re-notifying. If chat is active again by then, the re-notify subscribes
    /// anew instead of raising the event.
    /// </summary>
    private void OnPublicChatStopped()
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.Chat.ActionPublicChatStopped -= OnPublicChatStopped;
        // Uses the flag's current value, not the one from when the event was deferred. If the
        // cycle finished in between, listeners receive false.
        this.NotifyRewardVideoReady(this._isRewardVideoReady);
    }

    /// <summary>
    /// Common end of every cycle. Success also sends the CINEMADDICT achievement event.
    /// </summary>
    private void OnRewardVideoFinished(bool isSuccessful, bool isShowRewardWindow = true)
    {
        UnityEngine.Debug.LogFormat("NotifyRewardVideoFinished. isSuccessful: {0}", isSuccessful);

        if (isSuccessful)
        {
            CustomEventDelegate.OnEvent(new CEAchievements
            {
                AchievementEventType = AchievementEventType.CINEMADDICT
            });
        }
        // Cleared whatever the outcome, which lets OnTickSecond poll again.
        _isRewardVideoReady = false;

        // Only the energy-grant path passes false; every other caller gets the default true.
        if (isShowRewardWindow)
        {
            ActionRewardVideoFinished(isSuccessful);
        }
    }

    /// <summary>
    /// Any error on either request ends the cycle as a failure. The result code and response are
    /// not inspected.
    /// </summary>
    private void OnAdvResponseError(Int32 result, IResponse repsonse)
    {
        this.OnRewardVideoFinished(false);
    }

    #endregion
}
