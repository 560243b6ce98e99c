using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DRARITEC.NotificationAndroid;
using UnityEngine;
using UnityEngine.Advertisements;

public class GameEnvironment : MonoBehaviourSingleton<GameEnvironment> {
   public event System.Action ActionTickOneSecond = () => { };

   public System.Action ActionAddNotice = () => { };
   public System.Action<TypeNotice> ActionRemoveNoticeForType = noticeType => { };
   public System.Action ActionStartCommandBattle = () => { };
   public System.Action ActionCloseLoadingScreen = () => { };
   public System.Action<string> OnQualitySwitch = quality => { };
   public System.Action ActionStartLobby = () => { };
   public System.Action ActionWrongSquadName = () => { };
   public System.Action ActionWrongSquadSlogan = () => { };

   internal Queue<NotificationData> NotificationsQueue = new Queue<NotificationData>();

#region fields

   // db
   public IPlayerEntity Player;

   public IStaticData StaticData;
   public IChatEntity Chat;
   public IShopEntity Shop;
   public IResourcesEntity Resources;
   public ISquad Squad;
   public INetworkProvider NetProvider;
   public ITickable Timers;
   public IQuestManager QuestsManager;
   public IAchievementManager AchievementManager;
   public IWeapon Weapon;
   public IArmory Armory;
   public IAwardBattle AwardBattle;
   public IPurchaser Purchaser;
   public ISocialGateway SocialGateway;

   public IErrors Errors;

   public IBattle Battle;

   public IBattleModel BattleModel;

   public UnityEngine.Purchasing.IStoreController StoreController;

   public LobbyModel LobbyModel;
   public AdvertisementModel AdvertisementModel;
   public TournamentsModel TournamentsModel;
   public OfferModel OfferModel;

   public ServerType ServerType;

   private IAnalyticsManager AnalyticsManager;
   private TutorialAnalyticsDispatcher TutorialAnalyticsDispatcher;

   public MainContextLobby MainContext;
   public Slash.Unity.DataBind.Core.Data.Context MainBattleContext;

  public bool UseBundleInEditor = false;

  private bool _isProductionVersion = false;

  private bool _isAskFirstTournamentsQualification = false;

  private List<CamouflagesData> _camouflageTexturesList;

   public MsgProgressIndicator ProgressIndicator;

   public bool isUpdateinfoSquad;

   public int SecondsWaitForUpdateGetBattleSquad = 10;

   private List<IDisposable> _disposeEntityList = new List<IDisposable>();

   #endregion
   private List<string> qualitySettings = new List<string>();

   #region props

   public bool IsProductionVersion { get { return _isProductionVersion; } }

   public float BuildVersion { get; private set; }
   public string CurrentQuality { get; private set; }

   #endregion

   #region UnityCallbacks

   private void Awake() {
      InitQuality();
      if (NetController.Instance == null) {
         BattleModel = new BattleModel(StaticData, Player, NetProvider, this.Battle);
      }
   }

   public bool isPaused = false;

   private void InitQuality() {
      qualitySettings = QualitySettings.names.ToList();
      CurrentQuality = null;
      CurrentQuality = SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES2
         ? GetLowQuality()
         : GetHiQuality();
      SetQuality(CurrentQuality);
   }

   private void SetQuality(string currentQuality) {
      if (!String.IsNullOrEmpty(currentQuality)) {
         int index = qualitySettings.IndexOf(currentQuality);
         Debug.Log("graphicsDeviceType = " + SystemInfo.graphicsDeviceType);
         Debug.Log("SetQualityLevel = " + currentQuality + " ; index = " + index);
         QualitySettings.SetQualityLevel(index);
         OnQualitySwitch(currentQuality);
      } else
         Debug.LogError("Error: not set SetQualityLevel CurrentQuality not found");
   }

   private string GetHiQuality() {
      string currentQuality = null;

      currentQuality = qualitySettings.Find(f => f == QualityPlatform.Android.ToString());

      return currentQuality;
   }

   private string GetLowQuality() {
      string currentQuality = null;
      currentQuality = qualitySettings.Find(f => f == QualityPlatform.Android_low.ToString());
      return currentQuality;
   }

   public void IncreaseQuality() {
      CurrentQuality = GetHiQuality();
      SetQuality(CurrentQuality);
   }

   public void DecreaseQuality() {
      CurrentQuality = GetLowQuality();
      SetQuality(CurrentQuality);
   }

   #endregion

   #region Init

   public void Init(List<LanguageFlagTemplate> languageFlagList) {
      this.Timers = new TickableEntity();
      this._disposeEntityList.Add(this.Timers);

      this.NetProvider = new NetEntity(SFSX2Manager.Instance, this.Timers);
      this._disposeEntityList.Add(this.NetProvider);

      this.Errors = new ErrorsEntity(this.NetProvider);
      this._disposeEntityList.Add(this.Errors);

      this.StaticData = new StaticData(this.NetProvider);
      this._disposeEntityList.Add(this.StaticData);

      this.Player = new PlayerEntity(this.NetProvider, this.StaticData, this.Timers);
      this._disposeEntityList.Add(this.Player);

      this.Chat = new ChatEntity(this.NetProvider);
      this._disposeEntityList.Add(this.Chat);

      this.Resources = new ResourcesEntity(this.NetProvider, this.Player, this.Timers, this.StaticData);
      this._disposeEntityList.Add(this.Resources);

      this.Shop = new ShopEntity(this.NetProvider, this.StaticData, this.Player, this.Resources, this.Timers);
      this._disposeEntityList.Add(this.Shop);

      this.Squad = new SquadEntity(this.NetProvider, this.Player, this.StaticData, this.Resources);
      this._disposeEntityList.Add(this.Squad);

      this.AchievementManager = new AchievementManager(this.NetProvider, this.Player, this.StaticData, this.Resources);
      this._disposeEntityList.Add(this.AchievementManager);

      this.QuestsManager = new QuestManager(this.NetProvider, this.Player, this.StaticData, this.Resources);
      this._disposeEntityList.Add(this.QuestsManager);

      this.Weapon = new WeaponEntity(this.StaticData, this.Player);
      this._disposeEntityList.Add(this.Weapon);

      this.Armory = new ArmorEntity(this.StaticData, this.Player);
      this._disposeEntityList.Add(this.Armory);

      this.AwardBattle = new AwardBattleEntity(this.Resources, this.NetProvider, this.Player);
      this._disposeEntityList.Add(this.AwardBattle);

      this.Battle = new BattleEntity(NetProvider, Squad);
      this._disposeEntityList.Add(this.Battle);

      this.BattleModel = new BattleModel(StaticData, Player, NetProvider, this.Battle);
      this._disposeEntityList.Add(this.BattleModel);

      this.AdvertisementModel = new AdvertisementModel(StaticData, Player, NetProvider);
      this._disposeEntityList.Add(this.AdvertisementModel);

      this.TournamentsModel = new TournamentsModel(NetProvider, Player, StaticData);
      this._disposeEntityList.Add(this.TournamentsModel);

      this.OfferModel = new OfferModel(Player, StaticData, Timers);
      this._disposeEntityList.Add(this.OfferModel);

      this.SocialGateway = new SocialGateway(null);
      this._disposeEntityList.Add(this.SocialGateway);

      this._languageFlagList = languageFlagList;

      this.AnalyticsManager = new AnalyticsManager(this.SocialGateway);
      this._disposeEntityList.Add(this.AnalyticsManager);

      this.TutorialAnalyticsDispatcher = new TutorialAnalyticsDispatcher(this.SocialGateway);
      this._disposeEntityList.Add(this.TutorialAnalyticsDispatcher);

      NotificationAndroidService.Init();
      CancelAllPushMessage();

      this.MainContext = new MainContextLobby();

      this.Player.ActionSetupCustomPlayerData += this.LoadLobbyModel;
   }

   private void OnDestroy() {
      if (Player != null)
         this.Player.ActionSetupCustomPlayerData -= this.LoadLobbyModel;
      this._disposeEntityList.ForEach(entity => entity.Dispose());
      if (this.LobbyModel != null) {
         this.LobbyModel.Reset();
      }
   }

   private void LoadLobbyModel(CustomPlayerDatas obj) {
      if (this.LobbyModel == null) {
         Debug.Log("LobbyModel");
         Weapon.AddMaxValueWeapon("sniper");
         Weapon.AddMaxValueWeapon("rifle");
         Weapon.AddMinValueWeapon("sniper");
         Weapon.AddMinValueWeapon("rifle");

         Armory.AddMaxValueWeapon();
         Armory.AddMinValueWeapon();

         this.LobbyModel = new LobbyModel(
            this.NetProvider,
            this.StaticData,
            this.Player,
            this.Timers,
            this.Shop,
            this.Resources,
            this.Chat,
            Squad);
         this.LobbyModel.LoadLobbyModels();
      }
   }

   public void ClearCasheDatasReconnect() {
      Player.ClearCachedPlayerProgress();
      _isFirstLoadingDataComplete = false;
   }

   public string BundlesVersion = string.Empty;

   public void StartConnectToServer(string serverIp, int serverPort, bool isProductionVersion, ServerType serverType) {

      //При повторном подключении не перезакачиваем бандлы
      if (_camouflageTexturesList == null) {

         LoaderMainBundlesManifest manifestLoader =  LoadingManagerCore.Instance.CreateLoader<LoaderMainBundlesManifest>();
         manifestLoader.GetMainManifest(GetUrlBundles(), (AssetBundleManifest manifest) => {

            SetMainBundlesManifest(manifest);

            var loaderVersion = LoadingManagerCore.Instance.CreateLoader<LoaderText>();
            string versionTxtName = "version.txt";
            string url = GetUrlBundles() + GetPlatform() + "/" + versionTxtName;

            _bundlesVersion = Prefs.GetBundlesVersion();

            loaderVersion.LoadText(url, isCorrectTxt => {

              Debug.LogFormat("CheckBundlesVersionRoutine. Current: {0}. Downloaded: {1}", _bundlesVersion, isCorrectTxt);

              if (!_bundlesVersion.Equals(isCorrectTxt)) {
                  _bundlesVersion = isCorrectTxt;
                  Prefs.SetBundlesVersion(isCorrectTxt);

                  if (Caching.ClearCache()) {
                     Debug.LogFormat("CheckBundlesVersionRoutine. Versions not equal. Clear Cached Bundles success.");
                  }
                  else {
                     Debug.LogErrorFormat("CheckBundlesVersionRoutine. Fail clear cached bundles!");
                  }
               }

               LoaderCamouflage loader2 =
                  LoadingManagerCore.Instance.CreateLoader<LoaderCamouflage>();
               loader2.LoadAsset("camouflages",
                  GetUrlBundles(),
                  GetManifestData(),
                  (LoaderBundles loader) => {
                    Debug.Log("LoadedCamouflages");

                     LoaderCamouflage loaderCamuf = (LoaderCamouflage) loader;

                     GameObject lightObj = loaderCamuf.Instaniate();

                     _camouflageTexturesList = new List<CamouflagesData>();
                     CamouflagesBundle camouflages = lightObj.GetComponent<CamouflagesBundle>();

                     foreach (var bundleCamouflageData in camouflages.CamouflagesList) {
                        _camouflageTexturesList.Add(new CamouflagesData() {
                           CamouflageType = bundleCamouflageData.CamouflageType, CamouflageTexture = bundleCamouflageData.CamouflageTexture}) ;
                     }

                     lightObj.transform.parent = this.transform;
                     _isProductionVersion = isProductionVersion;
                     this.ServerType = serverType;
                     this.NetProvider.StartConnectToServer(serverIp, serverPort);
                  });
            });
         });

      } else {
         _isProductionVersion = isProductionVersion;
         this.ServerType = serverType;
         this.NetProvider.StartConnectToServer(serverIp, serverPort);
      }
   }

   private AssetBundle _mapBundle;

   public AssetBundle GetMapBundle() {
      return _mapBundle;
   }

   public void SetMapBundle(string mapName, AssetBundle bundle) {
      _mapBundleName = mapName;
      _mapBundle = bundle;
   }

   private string _mapBundleName = string.Empty;

   public bool IsMapLoaded(string mapName) {
      return _mapBundleName.Equals(mapName);
   }

   private AssetBundleManifest _mainAssetBundleManifest;

   public void SetMainBundlesManifest(AssetBundleManifest manifest) {
      this._mainAssetBundleManifest = manifest;
   }

   public AssetBundleManifest GetManifestData () {
      return this._mainAssetBundleManifest;
   }

   private string _urlBundles = "Undifined _urlBundles";
   private string _urlLocalization = "Undifined UrlLocalization";

   private string _bundlesVersion;

   public long LastInterstitialAdShowTimestamp;

   public void StartDestoyLoadingScreenRoutine() {
      Debug.Log("Start destroy loading screen");
      StartCoroutine(DestroyLoadingScreen());
   }

   private IEnumerator DestroyLoadingScreen() {
      bool notReady = true;
      BattleSceneManager bsm = FindObjectOfType<BattleSceneManager>();
      TutorialSceneManager tsm = FindObjectOfType<TutorialSceneManager>();

      string savedSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

      Debug.Log("Waiting data from server for Battle or TutorialScene scene... scene = " + savedSceneName);
      while (bsm && notReady) {
         if (bsm.Ready) {
            notReady = false;
         }

         yield return null;
      }

      while (tsm && notReady) {
         if (tsm.Ready) {
            notReady = false;
         }

         yield return null;
      }

      if (savedSceneName != UnityEngine.SceneManagement.SceneManager.GetActiveScene().name) {
         yield break;
      }

      this.ActionCloseLoadingScreen();
   }
   /// <summary>
   /// Устанавливаем URL бандлов и локализации, ДО подключения к серверу
   /// </summary>
   /// <param name="bundlesUrl"></param>
   public void SetUrls(string bundlesUrl, string localizationUrl) {
      this._urlBundles = bundlesUrl;
      this._urlLocalization = localizationUrl;
   }

   /// <summary>
   /// Получить номер версии билда.
   /// </summary>
   public void InitBuildVersion() {
      TextAsset versionAsset = UnityEngine.Resources.Load("version") as TextAsset;
      if (versionAsset != null) {
         var arr = versionAsset.text.Split('.');
         string buildVersion = arr[1] + "." + arr[2];
         try {
            this.BuildVersion = float.Parse(buildVersion, CultureInfo.InvariantCulture);
         }
         catch (Exception) {
            Debug.LogError("Error fail parse version data, check version.txt format");
            throw new Exception("fail parse version data, check version.txt format");
         }
      }
      else {
         Debug.LogError("Error: file version not found in resources set version max float");
         this.BuildVersion = float.MinValue;
      }
   }

   public void SetSocialData(ISocialProfileData data) {
      Debug.Log("SetSocialData platform = " + data.GetPlatform());

      this.SocialGateway = new SocialGateway(data);
      this.AnalyticsManager.InitComplete(this.SocialGateway);
   }
   #endregion

   #region ClassMethod

   void StartTimers() {
      Debug.Log("StartTimers");

      this.InvokeRepeating("TickOneSecond", 0f, 1f);
   }

   private void TickOneSecond() {
      this.ActionTickOneSecond();
   }

   /// <summary>
   /// Получить URL бандловы
   /// </summary>
   /// <returns>строка URL, если не установили строка равна "undifinedURL + _urlBundles"</returns>
   public string GetUrlBundles() {
      return this._urlBundles;
   }

   public string GetLocalizationURL() {
      return this._urlLocalization;
   }



   #endregion

   #region Camouflage

   private List<LanguageFlagTemplate> _languageFlagList;

   public List<LanguageFlagTemplate> GetLanguageFlags() {
      return this._languageFlagList;
   }

   public List<CamouflagesData> GetCamouflagesData() {
      return this._camouflageTexturesList;
   }

   public Texture2D GetCamouflageTexture(int value) {
      return this._camouflageTexturesList.ElementAt(value).CamouflageTexture;
   }

   public List<Texture2D> GetCamouflageTextureList() {
      List<Texture2D> loadedTextures = new List<Texture2D>();

      foreach (var loadedTexture in _camouflageTexturesList) {
         loadedTextures.Add(loadedTexture.CamouflageTexture);
      }

      return loadedTextures;
   }

   #endregion

   #region Pause

   private void OnApplicationFocus(bool hasFocus) {
      Debug.Log("OnApplicationFocus " + hasFocus);

      isPaused = !hasFocus;
      if (hasFocus == true) {
                  
         if (NetProvider != null) NetProvider.SyncClient(Timers.SetServerTime);

         try {
            // Очистка нотифайков
            CancelAllPushMessage();
         } 
         catch(Exception e) {
            Debug.Log("NotificationAndroid not init; " + e.StackTrace);
         }

      } else {
         if (Localization.Ready)
            SetPushMessage();
      }
   }

   private void OnApplicationQuit() {
      this.ActionApplicationQuit();
   }

   public System.Action ActionApplicationQuit = () => { };

   #endregion

   #region Authorization

   private bool _isFirstLoadingDataComplete = false;

   #endregion

   #region LoadingsGame

   private bool _isTimerInit = false;

   public void LoadingDataComplete() {
      if (!_isTimerInit) {
         this.StartTimers();
         this._isTimerInit = true;
      }

      if (this.Purchaser != null) {
         this.Purchaser.Clear();
         this.Purchaser = null;
      }

      if (Application.isMobilePlatform) {
         this.Purchaser = new MobilePurchaser(this.NetProvider, this.StaticData, this.Shop);
      } else {
         this.Purchaser = new SocialPurchaser(this.NetProvider, this.StaticData, this.Shop);
      }

      if (!_isFirstLoadingDataComplete) {

         this.Squad.LoadDataComplete();
         this.AchievementManager.LoadDataComplete();
         this.QuestsManager.LoadDataComplete();
         this.LobbyModel.LobbyNotificationsModel.LoadingDataComplete();

         this.Player.LoadDataComplete();
         this.OfferModel.LoadDataComplete();
         CheckSendAttribution();

         if (!string.IsNullOrEmpty(this.Player.GetData().squadJoinRequest[0].id))
         {
           NetProvider.CheckSquadJoinRequest();
         }

       _isFirstLoadingDataComplete = true;
      }

       if (Player.IsFirstSession() & Player.GetData().weapon.Count == 0) {
         CustomEventDelegate.OnEvent(new CEAnalytics() { EventName = AnalyticsEventName.Tutorial_v4, IsHasEventValue = false, Parameters = new Dictionary<string, object>() { { "01_GameStart", null } } });

         LoadingScene.LoadScene("level_tutorial", false, () => { });
      } else {
         LoadingScene.LoadScene("Lobby", false, () => { });
      }

      if (!_isAskFirstTournamentsQualification)
      {
        this.TournamentsModel.GetQualifiedTournaments();
        _isAskFirstTournamentsQualification = true;
      }
   }

  /// <summary>
  /// Добавляет запись сообщений в очередь для уведомлений
  /// </summary>
  /// <param name="noticeType">Тип уведомления</param>
  /// <param name="description">Текст уведомления</param>
   public void AddNotice(TypeNotice noticeType, string description, string title = "") {
      Debug.LogFormat("AddNotice. type: {0}. desc: {1}. title: {2}", noticeType, description, title);

     NotificationData notification = new NotificationData()
     {
       TypeNotice = noticeType,
       TextNotice = description,
        TextTitle = title
     };

     NotificationsQueue.Enqueue(notification);
     ActionAddNotice();
   }

   public Dictionary<string, string> TrackAttributionsDictionary;

   private void CheckSendAttribution() {

      if (TrackAttributionsDictionary != null) {
         Debug.LogFormat("Start send track attribution dictionary. Dict Count: {0}", TrackAttributionsDictionary.Count);
         if (this.NetProvider != null) {
            this.NetProvider.TrackAttribution(TrackAttributionsDictionary.ContainsKey("ad_id") ? TrackAttributionsDictionary["ad_id"] : string.Empty,
               TrackAttributionsDictionary.ContainsKey("sm_st1") ? TrackAttributionsDictionary["sm_st1"] : string.Empty,
               TrackAttributionsDictionary.ContainsKey("sm_st2") ? TrackAttributionsDictionary["sm_st2"] : string.Empty,
               TrackAttributionsDictionary.ContainsKey("sm_st3") ? TrackAttributionsDictionary["sm_st3"] : string.Empty);

            Debug.Log("Finish send track attribution dictionary.");
         } else {
            Debug.Log("Can't send track attribution. NetProvider = null!");
         }
      } else {
         Debug.Log("No attribution to send");
      }
   }

   public void UpdateSquadBattlesToJoin() {
      if (this.Squad != null) this.Squad.GetSquadBattlesToJoin();
   }
   #endregion


   #region NotificationPush

   private void SetPushMessage() {
      DateTime localTime;
      localTime = new DateTime();

      Notification newPushMessage = new Notification();
      long leave = 0;

      if (this.Shop != null && this.Resources != null && this.Player != null && this.Player.GetData() != null && this.StaticData != null && this.StaticData.GetSettings() != null) {
         if (this.Shop.WeaponIsUpgrade(ref leave)) this.AddWeaponUpPush(leave);
         if (this.Shop.ArmorIsUpgrade(ref leave)) this.AddArmorUpPush(leave);

         if (this.Resources.GetEnergy() < this.StaticData.GetSettings().lobby.energyMax) {

            int energyToMax = this.Resources.GetEnergy() < 2 ? 2 : this.StaticData.GetSettings().lobby.energyMax;
            leave = this.Resources.GetCulculateEnergyByCount(energyToMax);

            localTime = DateTime.Now + new TimeSpan(0, 0, (int)leave);
            newPushMessage = this.PushMessage(localTime, Localization.CheckKey("TK_PUSH_ENERGYFULL_DESC"));
            NotificationAndroidService.Create(newPushMessage);

         }
      }

      // day leave
      localTime = DateTime.Now + new TimeSpan(24, 0, 0);
      newPushMessage = this.PushMessage(localTime, Localization.CheckKey("TK_PUSH_DAYLEAVE_DESC"));
      NotificationAndroidService.Create(newPushMessage);

      //week leave
      localTime = DateTime.Now + new TimeSpan(7, 0, 0, 0);
      newPushMessage = this.PushMessage(localTime, Localization.CheckKey("TK_PUSH_WEEKLEAVE_DESC"));
      NotificationAndroidService.Create(newPushMessage);

      Debug.Log("SetPushMessage");
   }

   public void AddWeaponUpPush(long timeLeft) {
      DateTime localTime = DateTime.Now + new TimeSpan(0, 0, (int)timeLeft);
      Notification newPushMessage = this.PushMessage(localTime, Localization.CheckKey("TK_PUSH_WEAPONUPEND_DESC"));
      NotificationAndroidService.Create(newPushMessage);
   }

   public void AddArmorUpPush(long timeLeft) {
      DateTime localTime = DateTime.Now + new TimeSpan(0, 0, (int)timeLeft);
      Notification newPushMessage = this.PushMessage(localTime, Localization.CheckKey("TK_PUSH_ARMORUPEND_DESC"));
      NotificationAndroidService.Create(newPushMessage);
   }

   private Notification PushMessage(DateTime delay, string messageText) {
      Notification newPushMessage = new Notification() {Time = delay, Message = messageText};

      return newPushMessage;
   }

   public void CancelAllPushMessage() {
      NotificationAndroidService.CancelAllScheduledNotifications();
   }

   #endregion

   #region social authorization

   //Запрос и подтверждение авторизации в соцсетях
   private bool _isSocialMobileauthorized = false;

   public bool IsSocialMobileAuthorized() {
      return _isSocialMobileauthorized;
   }

   public void SetSocialMobileAuthorized(bool isAuthorized) {
      Debug.Log("SetSocialMobileAuthorized isAuthorized = " + isAuthorized);
      this._isSocialMobileauthorized = isAuthorized;
      PlayerPrefsX.SetBool("ShowSocialMobileAuthorized", false);
   }

   #endregion

   #region commands

   public bool IsDebugMode { get; private set; }
   public void SetDebugMode(bool mode = true) {
      IsDebugMode = mode;
   }
   

   public void ButtonDebugCommand(bool isDebugCommand2, string arg1, string arg2, string arg3) {

      Debug.LogFormat("Click ButtonDebugCommand");

      if (this.NetProvider != null) {

         if (isDebugCommand2) {
            this.NetProvider.DebugCommand2(arg1, arg2, arg3);
         } else {
            this.NetProvider.DebugCommand(arg1, arg2, arg3);
         }
      }
   }
   #endregion
   
   protected string GetPlatform(){
      string platform = "Android";
      #region unity base

      #if UNITY_ANDROID  && USE_ATLAS            
         platform = "Android";
      #elif UNITY_ANDROID && USE_FIREBASE_APPSTORE
         platform = "Android";
      #elif UNITY_ANDROID
            platform = "Android";
      #elif UNITY_IPHONE
                platform = "iOS";
      #elif UNITY_WEBGL
                platform = "WebGL";
      #else
                platform = "Undefined";
                Debug.LogError("Android_VERSION _bundlesVersion:" + Application.version + "UNDEFINED PLATFORM, DEFAULT PLATFORM = " + platform);
      #endif
      #endregion

      return platform;
   }
}

/// <summary>
/// Объект, который хранит информацию из фалйла language.xml, по конкретному языку
/// </summary>
[Serializable]
public class LanguageFlagTemplate
{
  /// <summary>
  /// Код текущего языка
  /// </summary>
  public string languageCode;

  /// <summary>
  /// Имя языка для отображение в интерфейсе
  /// </summary>
  public string languageName;

  /// <summary>
  /// Спрайт логотипа флага страны
  /// </summary>
  public Sprite languageFlagSprite;
}
