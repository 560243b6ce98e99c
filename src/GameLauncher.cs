/*
 * Drives the app's startup: it reads build settings, may play an intro video, then downloads a
 * router JSON and uses it to pick the game server, asset and localization URLs and analytics keys
 * for the current platform and server tier. Control runs Awake, then Start, then the
 * video-finished callback or a direct call, then StartGameConnection, GetRouterAndContinue and the
 * Google Play result handler. From there it goes through ConfigureServerChecker and localization
 * init to the success method, which calls StartConnectToServer. The fields serverIp, serverPort,
 * serverStatus, ActualBuildVersion and isProductionVersion are written by ConfigureServerChecker
 * and read by the later steps, so it must run only after _routerData is filled. The public
 * string-taking methods feed social profiles, the auth key, the version text, load timing and an
 * attribution hash into GameEnvironment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Facebook.Unity;
using GameAnalyticsSDK;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// MonoBehaviour that owns the launch sequence; its state is shared across asynchronous callbacks
/// (video, router download, platform sign-in, localization), so field values depend on which
/// callbacks have already run.
/// </summary>
public class GameLauncher : MonoBehaviour
{
    /// <summary>
    /// Hidden in Awake while the intro video plays and shown again by OnVideoFinished, so the video
    /// is not covered by the loading UI.
    /// </summary>
    public RectTransform CanvasLoading;

    /// <summary>
    /// Replaced in StartGameConnection by a per-tier value before it is parsed, so only the host of
    /// that replacement reaches the router path.
    /// </summary>
    [SerializeField] private string appUrl = "https://dranodex.example/static/WebGL";
    /// <summary>
    /// Seeds serverIp at the start of StartGameConnection; ConfigureServerChecker overwrites it
    /// with the router's serverURL whenever a platform branch matches the tier.
    /// </summary>
    public string ServerIpTest = "dranodex.example";
    public string ServerIpBeta = "beta.dranodex.example";
    public string ServerIpProd = "prod.dranodex.example";

    /// <summary>
    /// Appended after "/source/" on the router host to form the download path.
    /// </summary>
    private const string ROUTER_FILE = "router.json";
    /// <summary>
    /// Null until the router download succeeds; ConfigureServerChecker dereferences it on every
    /// mobile and social branch, so ConfigureServer and the sign-in handlers depend on the download
    /// having completed.
    /// </summary>
    private RouterData _routerData;

    /// <summary>
    /// Taken from BuildSettings in Awake, but ConfigureServerChecker re-parses it from a string, so
    /// a call to ConfigureServer can switch the tier afterwards.
    /// </summary>
    private ServerType _serverType;
    private string serverIp = string.Empty;
    /// <summary>
    /// Default port, kept only when no router entry for the platform and tier is applied.
    /// </summary>
    private int serverPort = 9933;
    /// <summary>
    /// Starts as online; ConfigureServerChecker replaces it with the router's serverSTATUS, parsed
    /// case-insensitively into the enum.
    /// </summary>
    private ServerStatus serverStatus = ServerStatus.online;

    public GameObject AppMetricaGameObject;
    /// <summary>
    /// These profile fields hold the latest profile given to the matching InitDone method, which
    /// also passes it to GameEnvironment.
    /// </summary>
    private VKProfile vkProfile = new VKProfile();
    private OKProfile okProfile = new OKProfile();
    private MMProfile mmProfile = new MMProfile(string.Empty);
    private TORVELINProfile torvelinProfile = new TORVELINProfile(string.Empty);
    /// <summary>
    /// Passed to GameEnvironment.Init when the connection sequence starts.
    /// </summary>
    public List<LanguageFlagTemplate> languageFlags = new List<LanguageFlagTemplate>();

    /// <summary>
    /// When false, or when the video has already played in this session, Start goes straight to
    /// StartGameConnection.
    /// </summary>
    public bool IsShowStartVideo = true;

    /// <summary>
    /// Latest version reported by the router and compared with the build's own version. It stays 0
    /// until ConfigureServerChecker sets it. On the mobile Beta and Prod tiers the entry is found
    /// by matching the build version exactly, so the two are equal and the outdated dialog cannot
    /// open; only the Test tier can report a newer version.
    /// </summary>
    private float ActualBuildVersion;

    /// <summary>
    /// Set by SetVersion and appended with a trailing slash to the bundle and localization URLs; if
    /// it is still empty, the URLs just gain "/".
    /// </summary>
    private string _versionBuild = string.Empty;

    /// <summary>
    /// Wait before the attribution design event is sent in sendHashWithDelay.
    /// </summary>
    private const float timeHashSendDelaySeconds = 30f;

    private GameEnvironment gameEnvironment;
    /// <summary>
    /// Set to true in every Prod branch of ConfigureServerChecker before the entry lookup, and
    /// passed to StartConnectToServer.
    /// </summary>
    private bool isProductionVersion;

    private void Awake()
    {
        // Loaded by name from Resources; a missing or wrongly typed asset makes the cast yield
        // null.
        BuildSettingsScriptableObject buildSettings =
            Resources.Load("BuildSettings") as BuildSettingsScriptableObject;
        if (buildSettings == null)
        {
            Debug.LogError("BuildSettings not load - check file in Resources folder");
            // Throwing here stops Awake, so the launcher never reaches Start's connection logic
            // without settings.
            throw new Exception("BuildSettings not load - check file in Resources folder");
        }

        // Applied before the serverType log below so that line already respects the build's
        // logging flag.
        Debug.unityLogger.logEnabled = buildSettings.LogEnabled;

        _serverType = buildSettings.serverType;
        Debug.Log("serverType = " + _serverType);

        // Same condition Start checks; hiding the canvas here keeps it from flashing for one frame
        // before the video starts.
        if (!Utils.IsStartVideoPlayed && IsShowStartVideo)
        {
            CanvasLoading.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the in-game log viewer on every tier except Prod, then either waits for the intro
    /// video or starts connecting at once.
    /// </summary>
    private void Start()
    {
        SetActiveLogViewer(_serverType != ServerType.Prod);

        if (!Utils.IsStartVideoPlayed && IsShowStartVideo)
        {
            // Subscribed before PlayStartVideo so that a finish event raised during that call is
            // not missed; OnDestroy removes this handler.
            VideoManager.Instance.ActionStartVideoFinished += OnVideoFinished;
            VideoManager.Instance.PlayStartVideo();
        }
        else
        {
            StartGameConnection();
        }
    }

    /// <summary>
    /// Opens a button-less error window only for engineeringWorks; any other status leaves the
    /// screen unchanged.
    /// </summary>
    private void ShowWindowEngineeringWorks(ServerStatus status)
    {
        if (status == ServerStatus.engineeringWorks)
        {
            MsgErrorNoButton.Open(Localization.CheckKey("TK_ERROR_SERVER_NOT_AVAILABLE_TITLE"),
                Localization.CheckKey("TK_ERROR_SERVER_NOT_AVAILABLE_CAPTION"));
            return;
        }
    }

    /// <summary>
    /// Runs when the intro video ends; fadeOutDelay is how long to wait before connecting, for
    /// example 0.5 gives a half-second delay through a DOTween virtual call.
    /// </summary>
    private void OnVideoFinished(float fadeOutDelay)
    {
        // Re-shows the loading canvas only the first time, matching the hide done in Awake under
        // the same flag.
        if (!Utils.IsStartVideoPlayed)
        {
            CanvasLoading.gameObject.SetActive(true);
        }

        // Set before the delayed call, so a scene reload in this session skips the video in both
        // Awake and Start.
        Utils.IsStartVideoPlayed = true;
        DOVirtual.DelayedCall(fadeOutDelay, () => { StartGameConnection(); });
    }

    /// <summary>
    /// Initialises GameEnvironment and its build version first, because ConfigureServerChecker
    /// later reads BuildVersion and SocialGateway from it. It then picks the router host for the
    /// tier and starts the download.
    /// </summary>
    private void StartGameConnection()
    {
        Debug.Log("Start game connection serverType = " + _serverType);

        // Reset to the test address on each run; the router configuration replaces it later.
        serverIp = ServerIpTest;
        gameEnvironment = GameEnvironment.Instance;
        gameEnvironment.Init(languageFlags);
        gameEnvironment.InitBuildVersion();
        switch (_serverType)
        {
            case ServerType.Test:
                appUrl = "http://dranodex.example";
                break;
            case ServerType.Beta:
                appUrl = "http://beta.dranodex.example";
                break;
            case ServerType.Prod:
                appUrl = "http://cdn.dranodex.example";
                break;
            // Any tier other than the three known ones stops startup with an exception.
            default:
                throw new ArgumentOutOfRangeException("serverType not define");
        }

        Debug.Log("appUrl = " + appUrl);
        Uri currentURI = new Uri(appUrl);
        Debug.Log("currentURI = " + currentURI);

        // The query suffix is the number of seconds since the Unix epoch, fractional part
        // included, giving a new URL on each attempt so cached copies of the router file are
        // bypassed; the result has the form host/source/router.json?V<seconds>.
        string routerPath = currentURI.Host + "/source/" + ROUTER_FILE + "?V" +
                            (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
        Debug.Log("routerPath = " + routerPath);

        GetRouterAndContinue(routerPath);
    }

    /// <summary>
    /// Downloads the router through a loader from LoadingManagerCore. On success it deserializes
    /// the JSON, starts platform sign-in and disables screen sleep. On failure it shows an error
    /// whose retry button calls this method again with the same routerPath, so the cache-busting
    /// suffix is not renewed on retry.
    /// </summary>
    private void GetRouterAndContinue(string routerPath)
    {
        LoaderRouter router = MonoBehaviourSingleton<LoadingManagerCore>.Instance.CreateLoader<LoaderRouter>();
        router.GetRouterData(routerPath, stringJson =>
        {
            Debug.Log("GetRouterData loading complete");
            // Must run before sign-in starts, because the sign-in callback reaches
            // ConfigureServerChecker, which reads _routerData.
            _routerData = JsonConvert.DeserializeObject<RouterData>(stringJson);
            // The result is delivered to AndroidGooglePlayResult, which continues the launch
            // chain.
            GooglePlayServices.Authenticate(AndroidGooglePlayResult);
            // Keeps the device awake for the remainder of loading and play.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }, (fullPath, errorCode) =>
        {
            Debug.LogError("Error loading router path = " + fullPath + " error = " + errorCode);
            MsgError.Open("Error loading router path", errorCode, () => { GetRouterAndContinue(routerPath); });
        });
    }

    /// <summary>
    /// Records whether Google Play sign-in succeeded and starts Facebook, giving a default Android
    /// profile when sign-in failed. It then configures servers from the router and stops with an
    /// update prompt if that fails. Otherwise it loads localization and continues in
    /// AndroidSeccessInit.
    /// </summary>
    private void AndroidGooglePlayResult(bool result)
    {
        Debug.LogFormat("AndroidGooglePlayResult. Is connected to Google Play Service {0}", result);
        gameEnvironment.SetSocialMobileAuthorized(result);
        InitFB();
        if (!result)
        {
            // Without a signed-in account, a profile with an empty id keeps SocialGateway usable
            // for ConfigureServerChecker's platform lookup.
            AndroidProfile ap = new AndroidProfile(string.Empty, "android_default");
            gameEnvironment.SetSocialData(ap);
        }

        // The enum is turned into a string and parsed back inside ConfigureServerChecker; a false
        // result here means no router entry matched this build's version on Beta or Prod.
        if (!ConfigureServerChecker(_serverType.ToString()))
        {
            MsgInfoFrontLoadingScreen.Open("Your version of the game is outdated!",
                "Please update in the Google Play\n current version: " + gameEnvironment.BuildVersion,
                () => { Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID"); },
                () => { Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID"); },
                "UPDATE");
            Debug.LogError("json data error version build for a serverType = " + _serverType + " not found " +
                           gameEnvironment.BuildVersion);
            // Ends the chain: localization is not loaded and no server connection is attempted.
            return;
        }


        Debug.Log("Start InitLanguage");
        // The connection step waits for this callback so localized texts are ready for the version
        // and maintenance windows.
        Localization.InitLanguage(null, true, () =>
        {
            Debug.Log("InitLanguage done");
            AndroidSeccessInit();
        });
    }

    /// <summary>
    /// Runs after localization. It blocks on an outdated build, then on engineering works, and
    /// otherwise connects using the server values set by ConfigureServerChecker.
    /// </summary>
    private void AndroidSeccessInit()
    {
        Debug.Log("AndroidsSeccessInit");
        // For example, with BuildVersion 1.2 and a router Test entry version of 1.3, the update
        // window opens and no connection is made.
        if (gameEnvironment.BuildVersion < ActualBuildVersion)
        {
            MsgVersionNew.Open(Localization.CheckKey("TK_ERROR_VERSION_TITLE"),
                Localization.CheckKey("TK_ERROR_VERSION_CAPTION_1") + " : " + gameEnvironment.BuildVersion + "\n" +
                Localization.CheckKey("TK_ERROR_VERSION_CAPTION_1_MARKET"),
                () => { Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID"); });
            Debug.LogError("текущая версия билда = " + gameEnvironment.BuildVersion + " актуальная версия (router data) = " +
                           ActualBuildVersion);
        }
        else
        {
            // Only engineeringWorks blocks here; any other status still connects, whereas
            // DataLoadingComplete connects only when the status is online.
            if (serverStatus == ServerStatus.engineeringWorks)
            {
                ShowWindowEngineeringWorks(serverStatus);
            }
            else
            {
                GameEnvironment.Instance.StartConnectToServer(serverIp, serverPort, isProductionVersion,
                    _serverType);
            }
        }
    }

    /// <summary>
    /// iOS counterpart of AndroidGooglePlayResult: it records Game Center sign-in, starts Facebook,
    /// gives a default iOS profile on failure, then configures servers and loads localization
    /// before IosSeccessInit.
    /// </summary>
    private void IOSGameCenterResult(bool result)
    {
        Debug.LogFormat("IOSGameCenterResult. Is connected to Game Center {0}", result);
        gameEnvironment.SetSocialMobileAuthorized(result);
        InitFB();
        if (!result)
        {
            IOSProfile ip = new IOSProfile(string.Empty, "ios_default");
            gameEnvironment.SetSocialData(ip);
        }

        if (!ConfigureServerChecker(_serverType.ToString()))
        {
            MsgInfoFrontLoadingScreen.Open("Your version of the game is outdated!",
                "Please update in the  App Store\n current version: " + gameEnvironment.BuildVersion,
                () => { Application.OpenURL("https://itunes.apple.com/app/idYOUR_APP_STORE_ID"); },
                () => { Application.OpenURL("https://itunes.apple.com/app/idYOUR_APP_STORE_ID"); },
                "UPDATE");
            Debug.LogError("json data error version build for a serverType = " + _serverType + " not found " +
                           gameEnvironment.BuildVersion);
            return;
        }


        Debug.Log("Start InitLanguage");
        Localization.InitLanguage(null, true, () =>
        {
            Debug.Log("InitLanguage done");
            IosSeccessInit();
        });
    }

    /// <summary>
    /// Same decision order as AndroidSeccessInit, with the update link and caption key for the iOS
    /// store.
    /// </summary>
    private void IosSeccessInit()
    {
        Debug.Log("IOSSeccessInit");
        if (gameEnvironment.BuildVersion < ActualBuildVersion)
        {
            MsgVersionNew.Open(Localization.CheckKey("TK_ERROR_VERSION_TITLE"),
                Localization.CheckKey("TK_ERROR_VERSION_CAPTION_1") + " : " + gameEnvironment.BuildVersion + "\n" +
                Localization.CheckKey("TK_ERROR_VERSION_CAPTION_1_STORE"),
                () => { Application.OpenURL("https://itunes.apple.com/app/idYOUR_APP_STORE_ID"); });
            Debug.LogError("текущая версия билда = " + gameEnvironment.BuildVersion + " актуальная версия (router data) = " +
                           ActualBuildVersion);
        }
        else
        {
            if (serverStatus == ServerStatus.engineeringWorks)
            {
                ShowWindowEngineeringWorks(serverStatus);
            }
            else
            {
                GameEnvironment.Instance.StartConnectToServer(serverIp, serverPort, isProductionVersion,
                    _serverType);
            }
        }
    }

    /// <summary>
    /// Initialises the Facebook SDK once; on later calls it only logs an app activation, so it is
    /// safe to reach from both sign-in handlers.
    /// </summary>
    private void InitFB()
    {
        Debug.Log("InitFB");
        if (!FB.IsInitialized)
        {
            FB.Init(SuccessFBCallback, FailFBCallback);
        }
        else
        {
            Debug.Log("FB.ActivateApp");
            FB.ActivateApp();
        }
    }

    /// <summary>
    /// The init callback can fire even if initialization did not finish, so IsInitialized is
    /// checked again before activation.
    /// </summary>
    private void SuccessFBCallback()
    {
        Debug.Log("SuccessFBCallback");
        if (FB.IsInitialized)
        {
            Debug.Log("FB.ActivateApp");
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// Only logs; a failed Facebook init does not stop the launch chain.
    /// </summary>
    private void FailFBCallback(bool isGameShown)
    {
        Debug.Log("Fail FB Init isGameShown = " + isGameShown);
    }

    /// <summary>
    /// Expects a JSON array of VK profiles and uses the first element as the player's social data;
    /// an empty array raises an error event with a window instead.
    /// </summary>
    public void InitDoneVK(string state)
    {
        Debug.Log("VK init state: " + state);
        var data = JsonConvert.DeserializeObject<VKProfile[]>(state);
        if (data.Length > 0)
        {
            vkProfile = data[0];
            gameEnvironment.SetSocialData(vkProfile);
        }
        else
        {
            Debug.LogError("Can't initialize VK API");
            CustomEventDelegate.ActionCustomEvent(
                new CEError
                {
                    Type = TypeErrors.ErrorErrors,
                    Title = "InitDoneVK",
                    Desc = "Can't initialize VK API",
                    isShowWindow = true
                });
        }
    }

    /// <summary>
    /// Keys must be set on the settings object before GameAnalytics.Init reads them;
    /// ConfigureServerChecker calls this every time it runs to completion.
    /// </summary>
    private void InitGameAnalytics(string gameKey, string secretKey)
    {
        Debug.Log("InitGameAnalytics gameKey = " + gameKey);
        GameAnalytics.SettingsGA.SetKeysExtension(gameKey, secretKey);
        GameAnalytics.Init();
    }

    /// <summary>
    /// Deserializes one OK profile object from the JSON text and hands it to GameEnvironment.
    /// </summary>
    public void InitDoneOK(string state)
    {
        Debug.Log("OK init state: " + state);
        okProfile = JsonConvert.DeserializeObject<OKProfile>(state);
        gameEnvironment.SetSocialData(okProfile);
    }

    /// <summary>
    /// Builds a Rambler profile from a bare user id string with no parsing.
    /// </summary>
    public void InitDoneRambler(string userId)
    {
        Debug.Log("Rambler init userId: " + userId);
        RamblerProfile rp = new RamblerProfile(userId);
        gameEnvironment.SetSocialData(rp);
    }

    public void InitDoneMM(string userId)
    {
        Debug.Log("MM init userId: " + userId);
        mmProfile = new MMProfile(userId);
        gameEnvironment.SetSocialData(mmProfile);
    }

    public void InitDoneTORVELIN(string userId)
    {
        Debug.Log("TORVELIN init userId: " + userId);
        torvelinProfile = new TORVELINProfile(userId);
        gameEnvironment.SetSocialData(torvelinProfile);
    }

    /// <summary>
    /// Sets the key on whatever profile SocialGateway reports as owner at the time of the call.
    /// </summary>
    public void SetAuthKey(string authKey)
    {
        Debug.Log("SetAuthKey");
        gameEnvironment.SocialGateway.GetOwnerProfile().SetAuthKey(authKey);
    }

    /// <summary>
    /// Must be called before ConfigureServerChecker for the version folder to appear in the asset
    /// URLs built there.
    /// </summary>
    public void SetVersion(string version)
    {
        Debug.Log("version = " + version);
        _versionBuild = version;
    }

    /// <summary>
    /// Expects "milliseconds,serverIp", for example "1234.6,srv1", which splits into two parts,
    /// rounds to 1235 and reports that with "srv1". Empty input or any count of parts other than
    /// two raises an error event and returns.
    /// </summary>
    public void SetLoadingTime(string loadingTimeAndIp)
    {
        Debug.Log("SetLoadingTime = " + loadingTimeAndIp);
        if (string.IsNullOrEmpty(loadingTimeAndIp))
        {
            Debug.LogError("Got empty string for SetLoadingTime!");
            CustomEventDelegate.ActionCustomEvent(
                new CEError
                {
                    Type = TypeErrors.ErrorErrors,
                    Title = "SetLoadingTime",
                    Desc = "Got empty string for SetLoadingTime!",
                    isShowWindow = true
                });
            return;
        }

        string[] parts = loadingTimeAndIp.Split(',');

        if (parts.Length != 2)
        {
            Debug.LogError("Wrong format for SetLoadingTime.");
            CustomEventDelegate.ActionCustomEvent(
                new CEError
                {
                    Type = TypeErrors.ErrorErrors,
                    Title = "SetLoadingTime",
                    Desc = "Wrong format for SetLoadingTime.",
                    isShowWindow = true
                });
            return;
        }

        // float.Parse uses the current culture and throws on text that is not a number;
        // Mathf.RoundToInt rounds halves to the nearest even integer.
        int loadingTimeMs = Mathf.RoundToInt(float.Parse(parts[0]));
        string availableServerIp = parts[1];

        gameEnvironment.NetProvider.ReportDownloadTime(loadingTimeMs, availableServerIp);
    }

    /// <summary>
    /// Ignores empty hashes; otherwise schedules the delayed GameAnalytics event and immediately
    /// rebuilds the attribution dictionary from the same text.
    /// </summary>
    public void SetHash(string hash)
    {
        Debug.Log("SetHash " + hash);
        if (string.IsNullOrEmpty(hash))
        {
            Debug.Log("hash is null or empty");
            return;
        }

        StartCoroutine(sendHashWithDelay(hash, timeHashSendDelaySeconds));
        UpdateAttributionsDictionary(hash);
    }

    /// <summary>
    /// Lets outside callers reselect the tier by name; the success flag is discarded, so a failed
    /// lookup shows no update prompt here.
    /// </summary>
    public void ConfigureServer(string ipType)
    {
        ConfigureServerChecker(ipType);
    }

    /// <summary>
    /// Alternative completion path: it loads localization and connects only when serverStatus is
    /// online; any other status goes to ShowWindowEngineeringWorks, which shows a window only for
    /// engineeringWorks.
    /// </summary>
    public void DataLoadingComplete()
    {
        Debug.Log("Start InitLanguage");
        Localization.InitLanguage(null, true, () =>
        {
            Debug.Log("InitLanguage done");
            Debug.Log("check server status for the platform : " + gameEnvironment.SocialGateway.GetPlatform());
            Debug.Log("server status : " + serverStatus);
            if (serverStatus == ServerStatus.online)
            {
                GameEnvironment.Instance.StartConnectToServer(serverIp, serverPort, isProductionVersion, _serverType);
            }
            else
            {
                ShowWindowEngineeringWorks(serverStatus);
            }
        });
    }

    /// <summary>
    /// Reports a social gateway initialization failure as an error event that opens a window,
    /// including the received text.
    /// </summary>
    public void InitError(string state)
    {
        Debug.LogError("Init sosial gateway error " + state);
        CustomEventDelegate.ActionCustomEvent(
            new CEError
            {
                Type = TypeErrors.ErrorErrors,
                Title = "InitError",
                Desc = "Init sosial gateway error " + state,
                isShowWindow = true
            });
    }

    /// <summary>
    /// Only logs the order status; nothing else reacts to it here.
    /// </summary>
    public void OrderStatus(string status)
    {
        Debug.LogFormat("OrderStatus. status: {0}", status);
    }

    public void PostStatus(string status)
    {
        Debug.Log("PostStatus = " + status);
    }

    /// <summary>
    /// Return false if error - json data not found
    /// </summary>
    private bool ConfigureServerChecker(string ipType)
    {
        // Parses the tier name, then copies server address, port, status, asset URLs, analytics
        // keys and the router version from the router entry that matches the platform and tier.
        // Afterwards it appends the version folder to the URLs, pushes them to GameEnvironment and
        // starts analytics. It returns false for a missing Beta or Prod mobile entry and for the
        // fb platform, and throws for unknown enum values.
        Debug.Log("ConfigureServer serverType = " + ipType);
        Debug.Log("platform = " + gameEnvironment.SocialGateway.GetPlatform());

        // Parsing ignores case, so "prod" and "Prod" are equal; an unknown name throws
        // ArgumentException before anything else changes.
        _serverType = (ServerType) Enum.Parse(typeof(ServerType), ipType, true);

        // These placeholders remain when no branch assigns them, as on the editor platform, and
        // are then used as-is for the URLs and analytics init below.
        string urlBundlesRaw = "NotDefined";
        string urlLocalizationRaw = "NotDefined";
        string gamekey = "NotDefined";
        string skey = "NotDefined";
        string appMetricaKey = "NotDefined";
        switch (gameEnvironment.SocialGateway.GetPlatform())
        {
            case PlatformSocial.android:
                if (_serverType == ServerType.Test)
                {
                    // Test uses one fixed router entry with no version matching, so any build
                    // version is accepted.
                    Test6 t = _routerData.android.test;
                    serverIp = t.serverURL;
                    serverPort = t.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), t.serverSTATUS, true);
                    urlBundlesRaw = t.bundlesURL;
                    urlLocalizationRaw = t.localizationURL;
                    gamekey = t.analytics.ga.gamekey;
                    skey = t.analytics.ga.skey;
                    appMetricaKey = t.analytics.appMetrica;
                    ActualBuildVersion = t.version;
                }

                if (_serverType == ServerType.Beta)
                {
                    // Finds the list entry whose version equals the build version exactly as a
                    // float. Server data comes from androidBETA while the analytics keys come from
                    // android.beta.
                    var myListAndroid = _routerData.androidBETA.servers.Find(f => f.version == gameEnvironment.BuildVersion);
                    if (myListAndroid != null)
                    {
                        serverIp = myListAndroid.serverURL;
                        serverPort = myListAndroid.serverPORT;
                        serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), myListAndroid.serverSTATUS, true);
                        urlBundlesRaw = myListAndroid.bundlesURL;
                        urlLocalizationRaw = myListAndroid.localizationURL;
                        ActualBuildVersion = myListAndroid.version;
                        GameEnvironment.Instance.NetProvider.SetZoneName(myListAndroid.serverZone);
                        gamekey = _routerData.android.beta.analytics.ga.gamekey;
                        skey = _routerData.android.beta.analytics.ga.skey;
                        appMetricaKey = _routerData.android.beta.analytics.appMetrica;
                    }
                    else
                    {
                        // Returning here skips URL setup, analytics and AppMetrica init, and the
                        // caller shows the update prompt.
                        return false;
                    }
                }

                if (_serverType == ServerType.Prod)
                {
                    // Set before the lookup, so it stays true even when this method returns false.
                    isProductionVersion = true;
                    var myListAndroid = _routerData.androidPROD.servers.Find(f =>
                        f.version == gameEnvironment.BuildVersion);
                    if (myListAndroid != null)
                    {
                        serverIp = myListAndroid.serverURL;
                        serverPort = myListAndroid.serverPORT;
                        serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), myListAndroid.serverSTATUS, true);
                        urlBundlesRaw = myListAndroid.bundlesURL;
                        urlLocalizationRaw = myListAndroid.localizationURL;
                        ActualBuildVersion = myListAndroid.version;
                        GameEnvironment.Instance.NetProvider.SetZoneName(myListAndroid.serverZone);
                        gamekey = _routerData.android.prod.analytics.ga.gamekey;
                        skey = _routerData.android.prod.analytics.ga.skey;
                        appMetricaKey = _routerData.android.prod.analytics.appMetrica;
                    }
                    else
                    {
                        return false;
                    }
                }

                break;
            case PlatformSocial.ios:
                if (_serverType == ServerType.Test)
                {
                    Test7 t = _routerData.ios.test;
                    serverIp = t.serverURL;
                    serverPort = t.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), t.serverSTATUS, true);
                    urlBundlesRaw = t.bundlesURL;
                    urlLocalizationRaw = t.localizationURL;
                    gamekey = t.analytics.ga.gamekey;
                    skey = t.analytics.ga.skey;
                    appMetricaKey = t.analytics.appMetrica;
                    ActualBuildVersion = t.version;
                }

                if (_serverType == ServerType.Beta)
                {
                    var myListIos =
                        _routerData.iosBETA.servers.Find(f => f.version == gameEnvironment.BuildVersion);
                    if (myListIos != null)
                    {
                        serverIp = myListIos.serverURL;
                        serverPort = myListIos.serverPORT;
                        serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), myListIos.serverSTATUS, true);
                        urlBundlesRaw = myListIos.bundlesURL;
                        urlLocalizationRaw = myListIos.localizationURL;
                        ActualBuildVersion = myListIos.version;
                        GameEnvironment.Instance.NetProvider.SetZoneName(myListIos.serverZone);
                        gamekey = _routerData.ios.beta.analytics.ga.gamekey;
                        skey = _routerData.ios.beta.analytics.ga.skey;
                        appMetricaKey = _routerData.ios.beta.analytics.appMetrica;
                    }
                    else
                    {
                        return false;
                    }
                }

                if (_serverType == ServerType.Prod)
                {
                    isProductionVersion = true;
                    var myListIos = _routerData.iosPROD.servers.Find(f => f.version == gameEnvironment.BuildVersion);
                    if (myListIos != null)
                    {
                        serverIp = myListIos.serverURL;
                        serverPort = myListIos.serverPORT;
                        serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), myListIos.serverSTATUS, true);
                        urlBundlesRaw = myListIos.bundlesURL;
                        urlLocalizationRaw = myListIos.localizationURL;
                        ActualBuildVersion = myListIos.version;
                        GameEnvironment.Instance.NetProvider.SetZoneName(myListIos.serverZone);
                        gamekey = _routerData.ios.prod.analytics.ga.gamekey;
                        skey = _routerData.ios.prod.analytics.ga.skey;
                        appMetricaKey = _routerData.ios.prod.analytics.appMetrica;
                    }
                    else
                    {
                        return false;
                    }
                }

                break;
            // The social platforms read fixed Test, Beta and Prod entries without version
            // matching, so these branches never return false.
            case PlatformSocial.vk:
                if (_serverType == ServerType.Test)
                {
                    Test t = _routerData.vk.test;
                    serverIp = t.serverURL;
                    serverPort = t.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), t.serverSTATUS, true);
                    urlBundlesRaw = t.bundlesURL;
                    urlLocalizationRaw = t.localizationURL;
                    gamekey = t.analytics.ga.gamekey;
                    skey = t.analytics.ga.skey;
                    appMetricaKey = t.analytics.appMetrica;
                    ActualBuildVersion = t.version;
                }

                if (_serverType == ServerType.Beta)
                {
                    Beta tb = _routerData.vk.beta;
                    serverIp = tb.serverURL;
                    serverPort = tb.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), tb.serverSTATUS, true);
                    urlBundlesRaw = tb.bundlesURL;
                    urlLocalizationRaw = tb.localizationURL;
                    gamekey = tb.analytics.ga.gamekey;
                    skey = tb.analytics.ga.skey;
                    appMetricaKey = tb.analytics.appMetrica;
                    ActualBuildVersion = tb.version;
                }

                if (_serverType == ServerType.Prod)
                {
                    isProductionVersion = true;
                    Prod tp = _routerData.vk.prod;
                    serverIp = tp.serverURL;
                    serverPort = tp.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), tp.serverSTATUS, true);
                    urlBundlesRaw = tp.bundlesURL;
                    urlLocalizationRaw = tp.localizationURL;
                    gamekey = tp.analytics.ga.gamekey;
                    skey = tp.analytics.ga.skey;
                    appMetricaKey = tp.analytics.appMetrica;
                    ActualBuildVersion = tp.version;
                }

                break;
            case PlatformSocial.mm:
                if (_serverType == ServerType.Test)
                {
                    Test2 t = _routerData.mm.test;
                    serverIp = t.serverURL;
                    serverPort = t.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), t.serverSTATUS, true);
                    urlBundlesRaw = t.bundlesURL;
                    urlLocalizationRaw = t.localizationURL;
                    gamekey = t.analytics.ga.gamekey;
                    skey = t.analytics.ga.skey;
                    appMetricaKey = t.analytics.appMetrica;
                    ActualBuildVersion = t.version;
                }

                if (_serverType == ServerType.Beta)
                {
                    Beta2 tb = _routerData.mm.beta;
                    serverIp = tb.serverURL;
                    serverPort = tb.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), tb.serverSTATUS, true);
                    urlBundlesRaw = tb.bundlesURL;
                    urlLocalizationRaw = tb.localizationURL;
                    gamekey = tb.analytics.ga.gamekey;
                    skey = tb.analytics.ga.skey;
                    appMetricaKey = tb.analytics.appMetrica;
                    ActualBuildVersion = tb.version;
                }

                if (_serverType == ServerType.Prod)
                {
                    isProductionVersion = true;
                    Prod2 tp = _routerData.mm.prod;
                    serverIp = tp.serverURL;
                    serverPort = tp.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), tp.serverSTATUS, true);
                    urlBundlesRaw = tp.bundlesURL;
                    urlLocalizationRaw = tp.localizationURL;
                    gamekey = tp.analytics.ga.gamekey;
                    skey = tp.analytics.ga.skey;
                    appMetricaKey = tp.analytics.appMetrica;
                    ActualBuildVersion = tp.version;
                }

                break;
            case PlatformSocial.ok:
                if (_serverType == ServerType.Test)
                {
                    Test5 t = _routerData.ok.test;
                    serverIp = t.serverURL;
                    serverPort = t.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), t.serverSTATUS, true);
                    urlBundlesRaw = t.bundlesURL;
                    urlLocalizationRaw = t.localizationURL;
                    gamekey = t.analytics.ga.gamekey;
                    skey = t.analytics.ga.skey;
                    appMetricaKey = t.analytics.appMetrica;
                    ActualBuildVersion = t.version;
                }

                if (_serverType == ServerType.Beta)
                {
                    Beta5 tb = _routerData.ok.beta;
                    serverIp = tb.serverURL;
                    serverPort = tb.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), tb.serverSTATUS, true);
                    urlBundlesRaw = tb.bundlesURL;
                    urlLocalizationRaw = tb.localizationURL;
                    gamekey = tb.analytics.ga.gamekey;
                    skey = tb.analytics.ga.skey;
                    appMetricaKey = tb.analytics.appMetrica;
                    ActualBuildVersion = tb.version;
                }

                if (_serverType == ServerType.Prod)
                {
                    isProductionVersion = true;
                    Prod5 tp = _routerData.ok.prod;
                    serverIp = tp.serverURL;
                    serverPort = tp.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), tp.serverSTATUS, true);
                    urlBundlesRaw = tp.bundlesURL;
                    urlLocalizationRaw = tp.localizationURL;
                    gamekey = tp.analytics.ga.gamekey;
                    skey = tp.analytics.ga.skey;
                    appMetricaKey = tp.analytics.appMetrica;
                    ActualBuildVersion = tp.version;
                }

                break;
            case PlatformSocial.rambler:
                if (_serverType == ServerType.Test)
                {
                    Test3 t = _routerData.rambler.test;
                    serverIp = t.serverURL;
                    serverPort = t.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), t.serverSTATUS, true);
                    urlBundlesRaw = t.bundlesURL;
                    urlLocalizationRaw = t.localizationURL;
                    gamekey = t.analytics.ga.gamekey;
                    skey = t.analytics.ga.skey;
                    appMetricaKey = t.analytics.appMetrica;
                    ActualBuildVersion = t.version;
                }

                if (_serverType == ServerType.Beta)
                {
                    Beta3 tb = _routerData.rambler.beta;
                    serverIp = tb.serverURL;
                    serverPort = tb.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), tb.serverSTATUS, true);
                    urlBundlesRaw = tb.bundlesURL;
                    urlLocalizationRaw = tb.localizationURL;
                    gamekey = tb.analytics.ga.gamekey;
                    skey = tb.analytics.ga.skey;
                    appMetricaKey = tb.analytics.appMetrica;
                    ActualBuildVersion = tb.version;
                }

                if (_serverType == ServerType.Prod)
                {
                    isProductionVersion = true;
                    Prod3 tp = _routerData.rambler.prod;
                    serverIp = tp.serverURL;
                    serverPort = tp.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), tp.serverSTATUS, true);
                    urlBundlesRaw = tp.bundlesURL;
                    urlLocalizationRaw = tp.localizationURL;
                    gamekey = tp.analytics.ga.gamekey;
                    skey = tp.analytics.ga.skey;
                    appMetricaKey = tp.analytics.appMetrica;
                    ActualBuildVersion = tp.version;
                }

                break;
            case PlatformSocial.torvelin:
                if (_serverType == ServerType.Test)
                {
                    Test4 t = _routerData.torvelin.test;
                    serverIp = t.serverURL;
                    serverPort = t.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), t.serverSTATUS, true);
                    urlBundlesRaw = t.bundlesURL;
                    urlLocalizationRaw = t.localizationURL;
                    gamekey = t.analytics.ga.gamekey;
                    skey = t.analytics.ga.skey;
                    appMetricaKey = t.analytics.appMetrica;
                    ActualBuildVersion = t.version;
                }

                if (_serverType == ServerType.Beta)
                {
                    Beta4 tb = _routerData.torvelin.beta;
                    serverIp = tb.serverURL;
                    serverPort = tb.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), tb.serverSTATUS, true);
                    urlBundlesRaw = tb.bundlesURL;
                    urlLocalizationRaw = tb.localizationURL;
                    gamekey = tb.analytics.ga.gamekey;
                    skey = tb.analytics.ga.skey;
                    appMetricaKey = tb.analytics.appMetrica;
                    ActualBuildVersion = tb.version;
                }

                if (_serverType == ServerType.Prod)
                {
                    isProductionVersion = true;
                    Prod4 tp = _routerData.torvelin.prod;
                    serverIp = tp.serverURL;
                    serverPort = tp.serverPORT;
                    serverStatus = (ServerStatus) Enum.Parse(typeof(ServerStatus), tp.serverSTATUS, true);
                    urlBundlesRaw = tp.bundlesURL;
                    urlLocalizationRaw = tp.localizationURL;
                    gamekey = tp.analytics.ga.gamekey;
                    skey = tp.analytics.ga.skey;
                    appMetricaKey = tp.analytics.appMetrica;
                    ActualBuildVersion = tp.version;
                }

                break;
            // The fb platform has no router section; it raises an error event and returns false so
            // the caller stops.
            case PlatformSocial.fb:
                Debug.LogError("Not implemented FB platform");
                CustomEventDelegate.ActionCustomEvent(
                    new CEError
                    {
                        Type = TypeErrors.ErrorErrors,
                        Title = "ConfigureServer",
                        Desc = "Not implemented FB platform",
                        isShowWindow = true
                    });
                return false;
            // Unlike fb, this case raises the error but breaks instead of returning, so the code
            // below still runs with the placeholder values.
            case PlatformSocial.editor:
                Debug.LogError("Error in GAmeLauncher: unidentified platform");
                CustomEventDelegate.ActionCustomEvent(
                    new CEError
                    {
                        Type = TypeErrors.ErrorErrors,
                        Title = "ConfigureServer",
                        Desc = "Error in GAmeLauncher: unidentified platform",
                        isShowWindow = true
                    });
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }


        // For example, with _versionBuild "1.2" a bundles base of "base/" becomes "base/1.2/"; if
        // SetVersion was never called it becomes "base//".
        string version = _versionBuild + "/";
        urlBundlesRaw = urlBundlesRaw + version;
        urlLocalizationRaw = urlLocalizationRaw + version;
        Debug.Log("final urls bundlesURL = " + urlBundlesRaw + "; localizationURL = " + urlLocalizationRaw +
                  "; gamekey = " + gamekey + "; serverPort = " + serverPort);
        Debug.Log("serverStatus = " + serverStatus);
        GameEnvironment.Instance.SetUrls(urlBundlesRaw, urlLocalizationRaw);

        InitGameAnalytics(gamekey, skey);

        // AppMetrica is started only on iOS and Android; each call to this method on those
        // platforms instantiates another AppMetrica object.
        if (gameEnvironment.SocialGateway.GetPlatform() == PlatformSocial.ios)
        {
            Debug.Log("call InitAppMetrica key = " + appMetricaKey + "; platform ios");
            InitAppMetrica(appMetricaKey);
        }

        if (gameEnvironment.SocialGateway.GetPlatform() == PlatformSocial.android)
        {
            Debug.Log("call InitAppMetrica key = " + appMetricaKey + "; platform android");
            InitAppMetrica(appMetricaKey);
        }

        return true;
    }

    /// <summary>
    /// Writes the key into the AppMetrica component of the referenced object before cloning it, so
    /// the clone carries the key. A missing reference or component only logs an error.
    /// </summary>
    private void InitAppMetrica(string key)
    {
        Debug.Log("InitAppMetrica key = " + key);
        if (AppMetricaGameObject)
        {
            AppMetrica am = AppMetricaGameObject.GetComponent<AppMetrica>();
            if (am)
            {
                am.APIKey = key;
                Instantiate(AppMetricaGameObject);
                Debug.LogFormat("AppMetricaGameObject create succes, set key = {0}", key);
            }
            else
            {
                Debug.LogError("Error: AppMetrica component not found on AppMetricaGameObject");
            }
        }
        else
        {
            Debug.LogError("Error: AppMetricaGameObject not set - check Launcher reference");
        }
    }

    /// <summary>
    /// After the delay, it splits the hash on '&amp;', skips the first segment, and joins the
    /// values of later "name=value" segments with '-' after stripping whitespace. For example,
    /// "x&amp;src=ad&amp;camp= summer" gives the event "Attribution_v1:ad-summer". A hash with one
    /// segment sends nothing.
    /// </summary>
    private IEnumerator sendHashWithDelay(string hash, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        string[] parseHash = hashParse(hash);
        string eventId = "Attribution_v1:";
        string param = string.Empty;
        if (parseHash.Length > 1)
        {
            for (int i = 1; i < parseHash.Length; i++)
            {
                // Only the text between the first and second '=' is kept, so "a=b=c" contributes
                // "b"; segments without '=' are skipped.
                string[] temp = parseHash[i].Split('=');
                if (temp.Length > 1)
                {
                    param += "-" + RemoveWhiteSpace(temp[1]);
                }
            }

            if (param.Length > 0)
            {
                // Drops the leading '-' added before the first value; if no later segment had a
                // value, the event is sent as "Attribution_v1:" with an empty suffix.
                param = param.Remove(0, 1);
            }
            string fullDesignEvent = eventId + param;
            GameAnalytics.NewDesignEvent(fullDesignEvent);
            // Sends the same string as a design event and as custom dimension 01 so later events
            // carry the attribution.
            GameAnalytics.SetCustomDimension01(fullDesignEvent);
            Debug.Log("send GA DesignEvent Attribution_v1 = " + fullDesignEvent);
        }
        else
        {
            Debug.Log("hash not send, please check parameters list");
        }
    }

    /// <summary>
    /// Replaces the whole attribution dictionary. Unlike sendHashWithDelay, it includes the first
    /// segment, with whitespace stripped from names and values. A repeated name makes
    /// Dictionary.Add throw, leaving the entries added before it.
    /// </summary>
    private void UpdateAttributionsDictionary(string hash)
    {
        string[] parseHash = hashParse(hash);
        GameEnvironment.Instance.TrackAttributionsDictionary = new Dictionary<string, string>();
        for (int i = 0; i < parseHash.Length; i++)
        {
            string[] temp = parseHash[i].Split('=');
            if (temp.Length > 1)
            {
                GameEnvironment.Instance.TrackAttributionsDictionary.Add(RemoveWhiteSpace(temp[0]), RemoveWhiteSpace(temp[1]));
            }
        }
    }

    /// <summary>
    /// Removes every character that char.IsWhiteSpace accepts, including tabs and newlines, not
    /// just spaces.
    /// </summary>
    public string RemoveWhiteSpace(string self) => new string(self.Where(c => !Char.IsWhiteSpace(c)).ToArray());

    private string[] hashParse(string hash)
    {
        return hash.Split('&');
    }

    /// <summary>
    /// Reporter may be absent from the scene, so a null instance is skipped.
    /// </summary>
    private void SetActiveLogViewer(bool isActive)
    {
        if (Reporter.Instance != null)
        {
            Reporter.Instance.gameObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// Logs an app activation with Facebook each time the app regains focus after the SDK is
    /// initialised.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus && FB.IsInitialized)
        {
            Debug.Log("OnApplicationFocus FB.ActivateApp");
            FB.ActivateApp();
        }
    }

    /// <summary>
    /// Removes the handler added in Start so a later video finish does not call into a destroyed
    /// launcher; the instance check skips this when the video manager is already gone.
    /// </summary>
    private void OnDestroy()
    {
        if (VideoManager.Instance)
        {
            VideoManager.Instance.ActionStartVideoFinished -= OnVideoFinished;
        }
    }

    /// <summary>
    /// Toggles spawn-point display only while a battle scene is active, using the first MobsManager
    /// found in the scene.
    /// </summary>
    public void ButtonShowSpawnPoints()
    {
        if (BattleSceneManager.Instance)
        {
            var mobsMan = FindObjectOfType<MobsManager>();
            if (mobsMan)
            {
                mobsMan.ShowHideRollSpawnPoints();
            }
        }
    }

    /// <summary>
    /// Forwards directly to the player's WipePlayer on GameEnvironment.
    /// </summary>
    public void WipePlayer()
    {
        Debug.Log("WipePlayer");
        GameEnvironment.Instance.Player.WipePlayer();
    }
}
