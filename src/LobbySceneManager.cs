/*
 * The lobby scene's central MonoBehaviour: a static accessor finds it only while the active scene
 * is named "Lobby", Start binds GameEnvironment's shared main context to the GUI canvas and
 * activates the per-window controllers, and then subscribes handlers to events of the player
 * entity, shop, squad, tournaments, offers and lobby models, which OnDisable removes again while
 * the environment singleton still exists. Most handlers open a modal message window with localized
 * text and apply the reward or state change when it closes. Gesture callbacks route swipes, drags,
 * taps and pinches to whichever window MainContext shows. 3D weapon and armor models are loaded
 * through two shared loaders, parented under TargetGun and TargetArmor and recorded in PoolGun and
 * PoolArmor, and the top of StackSwipeWeapon or StackSwipeArmor decides which model is made
 * visible. Start relies on the player entity, static data and swipe stacks that Awake sets up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DG.Tweening;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scene-level coordinator for the lobby. Awake reads local positions from TargetBattle,
/// TargetSquard, TargetProfile and TargetBattleWindow without null checks, so these public
/// references must be set before the component wakes.
/// </summary>
public class LobbySceneManager : MonoBehaviour
{
    /// <summary>
    /// Cached scene instance: the Instance getter fills it lazily and Start fills it eagerly.
    /// OnDisable clears it, so a later load of the Lobby scene searches again instead of keeping a
    /// reference to a destroyed object.
    /// </summary>
    private static LobbySceneManager _instance;

    public delegate void UpgradeHoverEnterDelegate(UpgradeTypes type);
    public delegate void UpgradeHoverExitDelegate(UpgradeTypes type);
    public UpgradeHoverEnterDelegate OnUpgradeHoverEnterEvent;
    public UpgradeHoverExitDelegate OnUpgradeHoverExitEvent;

    public GameObject CanvasWindowGUI;
    public Canvas CanvasGui;
    
    [Header("Controllers")]
    public MainContextLobby MainContext;
    public LobbyAnimationsManager AnimationsManager;
    public AdvertisementManager AdvertisementManager;
    public SpritesLobbyContainer spritesLobbyContainer;
    public ProgressIndicator ProgressIndicator;
    public MainContextController MainContextController;
    public ShopWindowController ShopController;
    public SettingsContextController SettingsContextController;
    public WeaponContextController WeaponContextController;
    public EquipmentContextController EquipmentContextController;
    public MyProfileContextController MyProfileContextController;
    public StatisticPlayerContextController StatisticPlayerContextController;
    public InBattleContextController InBattleContextController;
    public SquadContextController SquadContextController;
    public BattleResultContextController BattleResultContextController;
    public StatitsticAnotherPlayerContextController StatitsticAnotherPlayerContextController;
    public ViewSquadContextController ViewSquadContextController;
    public VipContextController VipContextController;
    public DownPanelController DownPanelController;
    public StoryController StoryController;

    [Header("Settings")]
    public float HalfTimeAnimationsWeaponSwipe;

    [Header("In-game data")]
    public List<string> PoolGun;
    /// <summary>
    /// Prefab names of armor models already instantiated under TargetArmor, filled by
    /// OnArmorLoaded, checked by ShowArmorModel3d and emptied by DestroyAllArmor.
    /// </summary>
    public List<string> PoolArmor;
    /// <summary>
    /// These actions start as empty lambdas so they can be invoked without null checks, for example
    /// ActionEndAnimationsGun(false) in FirstSwipeWeapon and ActionClickButtonBattleContextDisable
    /// in OnTap. Other code adds the real handlers.
    /// </summary>
    public Action<bool> ActionEndAnimationsGun = (a) => { };
    public Action<bool> ActionEndAnimationsArmor = (a) => { };
    public Action ActionClickButtonBattleContextDisable = () => { };
    public Action ActionClickButtonBattleContextEnable = () => { };
    public Action<EStoreEvents> ActionStoryWindowClose = (a) => { };
    public Action<EStoreEvents> ActionStoryWindowOpen = (a) => { };
    public Action ActionStoryContentUload = () => { };

    public Camera Camera3D;
    public Camera CameraGUI;

    public GameObject FingerGestue;
    public GameObject SwipeArea;
    public GameObject TapArea;

    public Transform TargetGun;
    public Transform TargetArmor;
    public Transform TargetBattle;
    public Transform TargetBattleWindow;
    public Transform TargetSquard;
    public Transform TargetProfile;
    public Transform TargetShop;
    /// <summary>
    /// Resting local positions captured in Awake. The swipe tweens slide a window out, jump it to
    /// the opposite side and slide it back to these values.
    /// </summary>
    private Vector3 _targetBattleVector;
    private Vector3 _targetBattleWindowVector;
    private Vector3 _targetProfileVector;
    private Vector3 _targetSquardVector;
    /// <summary>
    /// Unlike the other resting positions, this one is not captured in Awake and stays Vector3.zero
    /// unless set elsewhere. GetCurrentWindowInitPos returns it for the shop window.
    /// </summary>
    private Vector3 _targetShopVector = Vector3.zero;

    public GameObject PanelMask;
    public GameObject SwipeObject;
    public GameObject DragObject;
    public GameObject PinchObject;
    /// <summary>
    /// Sequence built by setPosBattle for the vertical battle swipe. It is replaced on each call.
    /// </summary>
    private Sequence _equipSwipeSequence;
    /// <summary>
    /// Most recently instantiated gun or armor model. Both load callbacks overwrite it.
    /// </summary>
    private GameObject _show3DObject;
    /// <summary>
    /// Model ids requested through LoadingGun, and through LoadingArmor for the armor list below.
    /// Only the DestroyAll methods read them, and only to clear them.
    /// </summary>
    private List<string> _weaponsPoolList = new List<string>();
    private List<string> _armorPoolList = new List<string>();
    /// <summary>
    /// Weapon ids pushed by AddStackSwipeWeapon on every weapon change. Only the top is read, as
    /// the weapon that should be visible now. Awake seeds it with string.Empty so Peek does not
    /// throw before the first change, and OnDisable and DestroyAllWeapons clear it, seed included.
    /// </summary>
    public Stack<string> StackSwipeWeapon;
    public bool IsCanFirstSwipeWeapon;
    /// <summary>
    /// Armor counterpart of StackSwipeWeapon. It starts empty, so ShowArmorModel3d's Peek needs at
    /// least one AddStackSwipeArmor call first; Stack.Peek throws InvalidOperationException on an
    /// empty stack.
    /// </summary>
    public Stack<string> StackSwipeArmor;
    public bool IsCanFirstSwipeArmor;
    public ScrollRect PublicChatScrollrect;
    public InputField SquadChatInputField;
    public ScrollRect SquadChatScrollrect;
    
    private bool _isPublicChatOpened;
    /// <summary>
    /// A location reported by OnUnlockNewLocation is held here until the battle window appears. It
    /// is then shown once and reset to null, either in OnContextStateChanged or in OnStoryClosed.
    /// </summary>
    private RoomsBalanceData _unlockedNewLocation;
    /// <summary>
    /// The running submenu slide sequence. SetPositionCurrentWindowSubmenu kills it before starting
    /// a new one, so two slides never fight over the same transform.
    /// </summary>
    private Sequence _submenuItemMoveSeq;
    private bool _isTapStartBattle = true;
    private IPlayerEntity _playerEntity;
    private IStaticData _staticData;
    private LoaderGun _loaderGun;
    private LoaderArmor _loaderArmor;
    /// <summary>
    /// Set while the Android quit dialog is open so repeated Escape presses do not stack dialogs.
    /// Only the dialog's cancel callback clears it.
    /// </summary>
    private bool _isShowQuitWindow;
    /// <summary>
    /// Bounds and state for pinch zoom. IdealScaleAmount is the clamped target in [1, 2].
    /// _scaleAmount is the factor last applied by SetScaleAmount, shared by the gun and armor
    /// targets.
    /// </summary>
    private float minScaleAmount = 1f, maxScaleAmount = 2f, _idealScaleAmount = 1f, _scaleAmount = 1f;
    /// <summary>
    /// Scale of the target at the moment presentation mode started. SetScaleAmount multiplies it by
    /// the zoom factor, so zooming is relative to that snapshot.
    /// </summary>
    private Vector3 _baseScale = Vector3.one;
    /// <summary>
    /// Per-axis multipliers applied after the zoom factor. With the initial Vector3.one they change
    /// nothing.
    /// </summary>
    private Vector3 _scaleWeights = Vector3.one;
    /// <summary>
    /// Limits in degrees for the gun's Z tilt during drag and inertia, applied through
    /// Utils.ClampAngle.
    /// </summary>
    private float minAngleX = -45f, maxAngleX = 45f;

    // Static singleton property
    public static LobbySceneManager Instance
    {
        // Returns null and logs an error whenever the active scene is not "Lobby", even if an
        // instance is cached. In the Lobby scene it returns the cache, or searches the scene once
        // with FindObjectOfType when the cache is empty.
        get
        {
            string activeSceneName = SceneManager.GetActiveScene().name;
            if (activeSceneName != "Lobby")
            {
                Debug.LogError("LobbySceneManager not Instance. Active Scene is " + activeSceneName);
                return null;
            }

            // The lazy search covers access before Start has run. If nothing is found, the error
            // is logged and null is returned without caching, so the next access searches again.
            if (_instance == null)
            {
                _instance = (LobbySceneManager) FindObjectOfType(typeof(LobbySceneManager));
                if (_instance == null)
                {
                    Debug.LogError("There is not LobbySceneManager on scene Lobby");
                }
            }
            return _instance;
        }
    }

    public static bool HasInstance
    {
        // Looks only at the cache: it neither searches nor checks the scene name. It is therefore
        // false before Start or the first Instance access, and false again after OnDisable.
        get
        {
            return _instance != null;
        }
    }

    public static bool HasInstanceMainContext
    {
        // True only when an instance is cached and its MainContext has been bound. Presentation
        // uses this as its guard, because it touches MainContext and the gesture objects.
        get
        {
            bool res = false;
            if (_instance != null)
            {
                res = (_instance.MainContext != null);
            }
            return res;
        }
    }

    /// <summary>
    /// Quit handling applies only on Android. There Unity reports the device back button as
    /// KeyCode.Escape, and GetKeyDown is true just in the frame of the press.
    /// </summary>
    private void Update()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The flag blocks a second dialog while the first one is still open.
            if (!_isShowQuitWindow)
            {
                ShowCloseDailog();
            }
        }
    }

    private Tween presentationTween;
    /// <summary>
    /// Raises the flag before opening the two-button info window. Confirming quits the application.
    /// Cancelling only clears the flag, so the next Escape press can open the dialog again.
    /// </summary>
    private void ShowCloseDailog()
    {
        Debug.Log("LobbySceneManager ShowCloseDailog");
        _isShowQuitWindow = true;

        // Arguments are title, body, confirm action, cancel action, and the upper-cased label for
        // the confirm button.
        MsgInfo.Open(
            Localization.CheckKey("TK_QUIT_TITLE"),
            Localization.CheckKey("TK_QUIT_INFO_TEXT"),
            () =>
            {
                Debug.Log("ShowCloseDailog Quit");
                Application.Quit();
            },
            () =>
            {
                Debug.Log("ShowCloseDailog Cancel");
                _isShowQuitWindow = false;
            },
            Localization.CheckKey("TK_QUIT_NAME").ToUpper()
        );
    }

    /// <summary>
    /// Target zoom factor for pinch gestures. The setter clamps every write into [minScaleAmount,
    /// maxScaleAmount]: assigning 2.6 stores 2, assigning 0.3 stores 1.
    /// </summary>
    public float IdealScaleAmount
    {
        get { return _idealScaleAmount; }
        set { _idealScaleAmount = Mathf.Clamp(value, minScaleAmount, maxScaleAmount); }
    }

    /// <summary>
    /// Tears down what Start set up. It stops public chat messaging if it is running, removes the
    /// event handlers, empties the swipe stacks and drops the cached instance.
    /// </summary>
    private void OnDisable()
    {
        // Going through OnPublicChatClosed calls StopPublicMessaging on the shared chat, which
        // outlives this scene.
        if (_isPublicChatOpened)
        {
            OnPublicChatClosed();
        }

        // Unsubscription touches GameEnvironment, which may already be gone during application
        // shutdown. Its Shop, Squad, TournamentsModel, LobbyModel and OfferModel members are each
        // null-checked before their events are touched.
        if (MonoBehaviourSingleton<GameEnvironment>.HasInstance)
        {
            _playerEntity.ActionAwardRank -= OnAwardRank;
            _playerEntity.ActionNewMastering -= OnNewMastering;
            if (MonoBehaviourSingleton<GameEnvironment>.Instance.Shop != null)
            {
                MonoBehaviourSingleton<GameEnvironment>.Instance.Shop.ActionPurchaseInapp -= OnPurchaseInapp;
            }
            _playerEntity.ActionChangeLeague -= OnChangePlayerLeague;
            _playerEntity.ActionChangeSubLeague -= OnChangePlayerSubLeague;
            _playerEntity.ActionUnlockLocation -= OnUnlockNewLocation;
            _playerEntity.ActionApplyArmorOutfit -= GoToShowEquipment;
            _playerEntity.ActionApplyWeaponOutfit -= GoToShowWeapon;
            if (MonoBehaviourSingleton<GameEnvironment>.Instance.Squad != null)
            {
                MonoBehaviourSingleton<GameEnvironment>.Instance.Squad.ActionSquadLeagueChanged -= OnSquadChangeLeague;
            }
            if (MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel != null)
            {
                MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.ActionTournamentIdCallback -= AnswerGetQualifiedTournament;
            }
            if (MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel != null)
            {
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ActionDailyVisitAward -= OnDailyVisitAward;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.PlayerLobbyModel.ActionNotHaveReal -= OpenWindowNotEnoughResourceReal;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.PlayerLobbyModel.ActionNotHaveMoney -= OpenWindowNotEnoughResourceMoney;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionKickSquad -= OnKickMeFromSquad;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.ActionVipDailyIncome -= OnDailyVipIncome;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.ActionVipPurchased -= OnVipPurchased;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.ActionVipSubscriptionCanceled -= OnVipFinished;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.ActionVipEnds -= OnVipEnds;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.ActionVipFinished -= OnVipFinished;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.ActionStartFirstSwipeWeapon -= FirstSwipeWeapon;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.ActionChangeWeapon -= AddStackSwipeWeapon;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponCamouflageModel.ActionOpenCamouflageWindow -= ChangeCamouflageWindowViewWeapon;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.ActionStartFirstSwipeArmor -= FirstSwipeArmor;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.ActionChangeArmor -= AddStackSwipeArmor;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.ArmorCamouflageModel.ActionOpenCamouflageWindow -= ChangeCamouflageWindowViewArmor;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionRespondSquadJoinRequest -= OnRespondSquadJoinRequest;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionShowAnotherSquad -= ShowFoundSquad;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ActionCloseBattleResult -= OnCloseBattleResult;
            }
            // The squad name and slogan error events live directly on GameEnvironment, so they
            // need no model null check.
            MonoBehaviourSingleton<GameEnvironment>.Instance.ActionWrongSquadName -= OnWrongSquadName;
            MonoBehaviourSingleton<GameEnvironment>.Instance.ActionWrongSquadSlogan -= OnWrongSquadSlogan;
            if (MonoBehaviourSingleton<GameEnvironment>.Instance.OfferModel != null)
            {
                MonoBehaviourSingleton<GameEnvironment>.Instance.OfferModel.ActionSetupOffer -= CheckNewOffers;
            }
        }

        // Clearing removes the string.Empty seed of the weapon stack too. A fresh Awake on the
        // next scene load creates and seeds new stacks.
        StackSwipeArmor.Clear();
        StackSwipeWeapon.Clear();

        if (MyProfileContextController != null)
        {
            MyProfileContextController.ActionPublicChatOpened -= OnPublicChatOpened;
            MyProfileContextController.ActionPublicChatClosed -= OnPublicChatClosed;
        }

        if (MainContext != null)
        {
            MainContext.ActionContextStateChanged -= OnContextStateChanged;
        }

        // Dropping the cache makes HasInstance false and forces the Instance getter to search
        // again in the next Lobby scene.
        _instance = null;
    }

    /// <summary>
    /// Captures the player entity and static data, saves the resting positions used by the swipe
    /// tweens, creates the swipe stacks and creates one gun loader and one armor loader. Start and
    /// every later method use these.
    /// </summary>
    private void Awake()
    {
        _playerEntity = MonoBehaviourSingleton<GameEnvironment>.Instance.Player;
        _staticData = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData;

        // These positions are read once here. The tweens always return to them, so moving these
        // transforms in the editor after Awake has no effect on the swipe targets.
        _targetBattleVector = TargetBattle.localPosition;
        _targetSquardVector = TargetSquard.localPosition;
        _targetProfileVector = TargetProfile.localPosition;
        _targetBattleWindowVector = TargetBattleWindow.localPosition;

        // The empty-string seed lets ShowGunModel3d and SetReadyWeapon call Peek before any weapon
        // change has been pushed.
        StackSwipeWeapon = new Stack<string>();
        StackSwipeWeapon.Push(string.Empty);
        StackSwipeArmor = new Stack<string>();
        // The two loaders are created once and reused for every model load. LoadingGun and
        // LoadingArmor cancel whichever of them is still busy before starting a new request.
        _loaderGun = MonoBehaviourSingleton<LoadingManagerCore>.Instance.CreateLoader<LoaderGun>();
        _loaderArmor = MonoBehaviourSingleton<LoadingManagerCore>.Instance.CreateLoader<LoaderArmor>();
    }

    /// <summary>
    /// Binds data, activates the controllers, subscribes the event handlers, notifies
    /// GameEnvironment that the lobby has started, then runs the one-time checks for pending
    /// rewards, news and unlock windows.
    /// </summary>
    private void Start()
    {
        // Caches the instance eagerly so HasInstance and HasInstanceMainContext become true
        // without a call to Instance.
        _instance = (LobbySceneManager) FindObjectOfType(typeof(LobbySceneManager));
        // Releases any mouse lock left over from a previous scene, so the lobby UI gets a free
        // cursor.
        MouseLock.MouseLocked = false;

        // Contexts
        ContextHolder canvasHolder = CanvasWindowGUI.GetComponent<ContextHolder>();
        // The canvas carries a ContextHolder. Without it no context is bound and no controller is
        // activated; only the error below is logged.
        if (canvasHolder != null)
        {
            GameEnvironment env = MonoBehaviourSingleton<GameEnvironment>.Instance;
            // The context object belongs to GameEnvironment, not to this scene. UnloadState is
            // called on it before it is attached to the canvas holder, and the cast below requires
            // it to be a MainContextLobby.
            env.MainContext.UnloadState();
            canvasHolder.Context = env.MainContext;
            MainContext = (MainContextLobby) canvasHolder.Context;
            // Each controller receives the environment services it needs. They are activated here,
            // after MainContext is bound, so they can rely on the bound context.
            MainContextController.ActivateMainContextController(_playerEntity.GetData(), _staticData, _playerEntity, env.Resources, env.Timers, env.Shop, env.AchievementManager, env.Squad);
            WeaponContextController.ActivateWeaponContextController();
            EquipmentContextController.ActivateEquipmentContextController();
            MyProfileContextController.ActivateMyProfileContextController(_playerEntity.GetData(), env.Weapon, env.AchievementManager, env.Squad);
            StatisticPlayerContextController.ActivateStatisticPlayerContextController(_playerEntity.GetData(), env.Weapon, env.Armory);
            InBattleContextController.ActivateInBattleContextController();
            SquadContextController.ActivateWeaponContextController(env.Squad, env.Chat, _playerEntity, _staticData, _playerEntity.GetData());
            ShopController.ActivateShopWindowController();
            SettingsContextController.ActivateSettingsContextController();
            VipContextController.ActivateVipContextController();

            IsCanFirstSwipeWeapon = true;
            IsCanFirstSwipeArmor = true;

            // Hides the progress indicator once the contexts are ready. Model loads start it again
            // and EnableGun or EnableArmor stop it.
            ProgressIndicator.StopIndicator();
        }
        else
        {
            Debug.LogError("ContextHolder not found in " + CanvasWindowGUI.name);
        }

        // Every subscription made below has a matching removal in OnDisable.
        MyProfileContextController.ActionPublicChatOpened += OnPublicChatOpened;
        MyProfileContextController.ActionPublicChatClosed += OnPublicChatClosed;
        MainContext.ActionContextStateChanged += OnContextStateChanged;
        MonoBehaviourSingleton<GameEnvironment>.Instance.Shop.ActionPurchaseInapp += OnPurchaseInapp;
        _playerEntity.ActionAwardRank += OnAwardRank;
        _playerEntity.ActionChangeLeague += OnChangePlayerLeague;
        _playerEntity.ActionChangeSubLeague += OnChangePlayerSubLeague;
        MonoBehaviourSingleton<GameEnvironment>.Instance.Squad.ActionSquadLeagueChanged += OnSquadChangeLeague;
        _playerEntity.ActionNewMastering += OnNewMastering;
        _playerEntity.ActionUnlockLocation += OnUnlockNewLocation;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ActionDailyVisitAward += OnDailyVisitAward;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.PlayerLobbyModel.ActionNotHaveReal += OpenWindowNotEnoughResourceReal;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.PlayerLobbyModel.ActionNotHaveMoney += OpenWindowNotEnoughResourceMoney;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionKickSquad += OnKickMeFromSquad;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.ActionVipDailyIncome += OnDailyVipIncome;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.ActionVipPurchased += OnVipPurchased;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.ActionVipSubscriptionCanceled += OnVipFinished;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.ActionVipEnds += OnVipEnds;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.ActionVipFinished += OnVipFinished;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponCamouflageModel.ActionOpenCamouflageWindow += ChangeCamouflageWindowViewWeapon;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.ActionStartFirstSwipeWeapon += FirstSwipeWeapon;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.ActionChangeWeapon += AddStackSwipeWeapon;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.ActionStartFirstSwipeArmor += FirstSwipeArmor;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.ActionChangeArmor += AddStackSwipeArmor;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.ArmorCamouflageModel.ActionOpenCamouflageWindow += ChangeCamouflageWindowViewArmor;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionRespondSquadJoinRequest += OnRespondSquadJoinRequest;
        _playerEntity.ActionApplyArmorOutfit += GoToShowEquipment;
        _playerEntity.ActionApplyWeaponOutfit += GoToShowWeapon;
        MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.ActionTournamentIdCallback += AnswerGetQualifiedTournament;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ActionCloseBattleResult += OnCloseBattleResult;
        MonoBehaviourSingleton<GameEnvironment>.Instance.ActionWrongSquadName += OnWrongSquadName;
        MonoBehaviourSingleton<GameEnvironment>.Instance.ActionWrongSquadSlogan += OnWrongSquadSlogan;
        MonoBehaviourSingleton<GameEnvironment>.Instance.OfferModel.ActionSetupOffer += CheckNewOffers;
        // After the handlers are attached, the environment is asked to remove its loading screen
        // and to raise its lobby-start action, so events raised by that start reach this manager.
        MonoBehaviourSingleton<GameEnvironment>.Instance.StartDestoyLoadingScreenRoutine();
        MonoBehaviourSingleton<GameEnvironment>.Instance.ActionStartLobby();

        Debug.Log("LobbySceneManager->Start");

        // Startup checks run in this order: pending battle result, locked windows, tournament cup
        // awards, news, the social sign-in hint, debug button visibility, then the VIP button.
        СheckAwardBattle();
        CheckLockedContent();
        CheckAwardCup();
        CheckNews();
        CheckConnectSocialOnMobile();
        SetActiveDebugButton(!MonoBehaviourSingleton<GameEnvironment>.Instance.IsProductionVersion);
        CheckDisableVipBuyButton();
    }

    /// <summary>
    /// Shows the VIP button only once the player has fought enough battles.
    /// </summary>
    private void CheckDisableVipBuyButton()
    {
        // With visibleAfterFirstBattles = 3, a player with 2 battles gets false and the button
        // stays hidden; at 3 or more it becomes true.
        MainContext.IsShowVipButton = (_playerEntity.GetBattlesCount() >= _staticData.GetSettings().vip.visibleAfterFirstBattles) ? true : false;
    }

    /// <summary>
    /// Triggered when the weapon camouflage window opens. It looks up animation data for the weapon
    /// id and animates TargetGun from the shop pose to the camouflage pose. List.Find returns null
    /// when no entry matches.
    /// </summary>
    private void ChangeCamouflageWindowViewWeapon(string idWeapon)
    {
        AnimationsData findAnimData = AnimationsManager.animationsData.Find(f => f.id == idWeapon);
        AnimationsManager.ChangeView(findAnimData, StateAnimationsWeapon.shop, StateAnimationsWeapon.camouflage, HalfTimeAnimationsWeaponSwipe, TargetGun);
    }

    /// <summary>
    /// Armor version of the camouflage view change. It uses the armor animation list and
    /// TargetArmor.
    /// </summary>
    private void ChangeCamouflageWindowViewArmor(string idArmor)
    {
        AnimationsData findAnimData = AnimationsManager.animationsArmorData.Find(f => f.id == idArmor);
        AnimationsManager.ChangeView(findAnimData, StateAnimationsWeapon.shop, StateAnimationsWeapon.camouflage, HalfTimeAnimationsWeaponSwipe, TargetArmor);
    }

    /// <summary>
    /// Shows the squad's answer to the player's join request. The description key is picked by
    /// isAccept, and both callbacks do nothing.
    /// </summary>
    private void OnRespondSquadJoinRequest(bool isAccept)
    {
        MsgInfo.Open(
            Localization.CheckKey("TK_JOIN_SQUAD_REQUEST_RESPOND_TITLE"),
            Localization.CheckKey(string.Format("{0}", isAccept ? "TK_JOIN_SQUAD_REQUEST_RESPOND_ACCEPT_DESC" : "TK_JOIN_SQUAD_REQUEST_RESPOND_REJECT_DESC")),
            () => { },
            () => { },
            string.Empty
        );
    }

    /// <summary>
    /// Pushes on every change, so the stack grows with the swipe history. Readers only peek at the
    /// top, the weapon the player currently wants shown.
    /// </summary>
    private void AddStackSwipeWeapon(WeaponBalanceData weapon)
    {
        StackSwipeWeapon.Push(weapon.id);
    }

    /// <summary>
    /// Armor counterpart of AddStackSwipeWeapon: the pushed id becomes the armor that
    /// OnArmorLoaded, SetReadyArmor and ShowArmorModel3d treat as current.
    /// </summary>
    private void AddStackSwipeArmor(ArmoryBalanceData weapon)
    {
        StackSwipeArmor.Push(weapon.id);
    }

    /// <summary>
    /// After the battle result window closes, asks the tournaments model for qualification data.
    /// The answer arrives in AnswerGetQualifiedTournament.
    /// </summary>
    private void OnCloseBattleResult()
    {
        CheckTournamentQualification();
    }

    /// <summary>
    /// Error window for a rejected squad name. Both buttons only close it.
    /// </summary>
    private void OnWrongSquadName()
    {
        MsgInfo.Open(
            Localization.CheckKey("TK_ERROR_SQUAD_TITLE"),
            string.Format("{0}", Localization.CheckKey("TK_ERROR_WRONGSQUADNAME_DESC")),
            () => { },
            () => { },
            string.Empty
        );
    }

    /// <summary>
    /// Same window as OnWrongSquadName, with the slogan error text.
    /// </summary>
    private void OnWrongSquadSlogan()
    {
        MsgInfo.Open(
            Localization.CheckKey("TK_ERROR_SQUAD_TITLE"),
            string.Format("{0}", Localization.CheckKey("TK_ERROR_WRONGSQUADSLOGAN_DESC")),
            () => { },
            () => { },
            string.Empty
        );
    }

    /// <summary>
    /// Entry point for buying an inapp pack. If the pack's outfits would replace something the
    /// player has, a confirm dialog comes first and only its confirm button starts the purchase;
    /// otherwise the purchase starts at once.
    /// </summary>
    public void GoPurchaseInnap(InappsBalanceData inappBalanceData)
    {
        // Which outfits count as a replacement is decided by the player entity from
        // inappBalanceData.outfits.
        if (_playerEntity.IsShowOutfitReplaceWarning(inappBalanceData.outfits))
        {
            MsgInfoTwoButtons.Open(
                string.Format("{0}", Localization.CheckKey("TK_OUTFIT_REPLACE_WARN_TITLE")).ToUpper(),
                string.Format("{0}", Localization.CheckKey("TK_OUTFIT_REPLACE_WARN_DESC")).ToUpper(),
                () =>
                {
                    PurchaseInapp(inappBalanceData);
                },
                () => { },
                string.Empty
            );
        }
        else
        {
            PurchaseInapp(inappBalanceData);
        }

        // The analytics event is sent as soon as the flow starts, whether the player later
        // confirms or cancels the warning. The pack id is its only parameter key, with a null
        // value.
        CustomEventDelegate.OnEvent(new CEAnalytics { EventName = AnalyticsEventName.BillingPackOpen_v1, IsHasEventValue = false, Parameters = new Dictionary<string, object> { { inappBalanceData.id, null } } });
    }

    /// <summary>
    /// Forwards the pack to the purchaser as a Purchasable with its id, localized name and price. A
    /// null pack is ignored.
    /// </summary>
    private void PurchaseInapp(InappsBalanceData inappBalanceData)
    {
        if (inappBalanceData != null)
        {
            // The (int) cast drops any fractional part of storePrice: 4.99 would be sent as 4.
            MonoBehaviourSingleton<GameEnvironment>.Instance.Purchaser.PurchaseProduct(new Purchasable
            {
                itemId = inappBalanceData.id,
                displayName = Localization.CheckKey(inappBalanceData.name),
                realPrice = (int)inappBalanceData.storePrice
            });
        }
    }

    /// <summary>
    /// Success window after an inapp purchase completes, with the localized pack name in upper
    /// case. Closing it does nothing further.
    /// </summary>
    private void OnPurchaseInapp(InappsBalanceData inappData)
    {
        MsgInappPurchase.Open(
            inappData,
            string.Format("{0}", Localization.CheckKey("TK_SUCCESSFUL_PURCHASE_TITLE")),
            string.Format("{0}", Localization.CheckKey(inappData.name).ToUpper()),
            () => { }
        );
    }

    /// <summary>
    /// Marks the public chat open and starts messaging on the shared chat. The flag lets
    /// OnPublicChatClosed and OnDisable stop messaging exactly once.
    /// </summary>
    private void OnPublicChatOpened()
    {
        _isPublicChatOpened = true;
        MonoBehaviourSingleton<GameEnvironment>.Instance.Chat.StartPublicMessaging();
    }

    /// <summary>
    /// Runs on every lobby state change. Any change first stops public chat. Only entering the
    /// battle window continues, to show a pending new-location window.
    /// </summary>
    private void OnContextStateChanged(StateTypeLobby stateType)
    {
        // OnPublicChatClosed checks the flag itself, so calling it on every change is harmless
        // when the chat is already closed.
        OnPublicChatClosed();
        if (stateType != StateTypeLobby.InBattleContextLobby)
        {
            return;
        }
        // A location unlocked earlier waits in _unlockedNewLocation until the player reaches the
        // battle window.
        if (_unlockedNewLocation != null)
        {
            // The decision waits one frame, which gives the story context time to update its
            // skip-button flag after the state change.
            StartCoroutine(Utils.ExecuteNextFrameRoutine(() =>
            {
                // While a story with a skip button is showing, the location window is deferred to
                // OnStoryClosed. Otherwise it is shown now and the pending value is cleared so it
                // appears only once.
                if (MainContext.StoryContextLobby.IsShowSkipButton)
                {
                    StoryController.ActionStoryClosed += OnStoryClosed;
                }
                else
                {
                    ShowUnlockLocation(_unlockedNewLocation);
                    _unlockedNewLocation = null;
                }
            }));
        }
    }

    /// <summary>
    /// Stops public messaging only if OnPublicChatOpened started it, so repeated calls from state
    /// changes and OnDisable stop it at most once.
    /// </summary>
    private void OnPublicChatClosed()
    {
        if (_isPublicChatOpened)
        {
            _isPublicChatOpened = false;
            MonoBehaviourSingleton<GameEnvironment>.Instance.Chat.StopPublicMessaging();
        }
    }

    /// <summary>
    /// Shows a one-time hint about the platform's game service sign-in. It needs a mobile platform,
    /// rank level 3 or higher, no current sign-in, and a hint not shown before.
    /// </summary>
    private void CheckConnectSocialOnMobile()
    {
        bool res = Application.isMobilePlatform;
        if (!res)
        {
            return;
        }
        Debug.Log("CheckConnectSocialOnMobile RankLevel = " + _playerEntity.GetCurrentRankLevel());
        // Low-rank players are skipped entirely. The stored flag is not touched, so the hint can
        // still appear after they reach level 3.
        if (_playerEntity.GetCurrentRankLevel() < 3)
        {
            Debug.Log("CheckConnectSocialOnMobile RankLevel < 3 return");
            return;
        }

        Debug.Log("CheckConnectSocialOnMobile IsSocialMobileAuthorized = " + MonoBehaviourSingleton<GameEnvironment>.Instance.IsSocialMobileAuthorized());
        Debug.Log("CheckConnectSocialOnMobile ShowSocialMobileAuthorized = " + PlayerPrefsX.GetBool("ShowSocialMobileAuthorized"));
        // Only Android and iPhone have a hint. Any other mobile platform falls to the default
        // branch and just logs.
        switch (Application.platform)
        {
            // The stored flag is set before the window opens, so the hint is not shown again on
            // later visits even if this window is closed without signing in.
            case RuntimePlatform.Android:
                // GooglePlayGames
                if (!MonoBehaviourSingleton<GameEnvironment>.Instance.IsSocialMobileAuthorized() && !Prefs.IsShowSocialMobileAuthorized())
                {
                    Debug.Log("CheckConnectSocialOnMobile show info google play");
                    Prefs.SetShowSocialMobileAuthorized();
                    MsgInfoGameCenter.Open(
                        Localization.CheckKey("TK_INFO_GOOGLEPLAY_TITLE"),
                        Localization.CheckKey("TK_INFO_GOOGLEPLAY_TEXT"),
                        null,
                        null,
                        string.Empty,
                        true
                    );
                }
                break;
            case RuntimePlatform.IPhonePlayer:
                // Apple GameCenter
                if (!MonoBehaviourSingleton<GameEnvironment>.Instance.IsSocialMobileAuthorized() && !Prefs.IsShowSocialMobileAuthorized())
                {
                    Debug.Log("CheckConnectSocialOnMobile show info game center");
                    Prefs.SetShowSocialMobileAuthorized();
                    MsgInfoGameCenter.Open(
                        Localization.CheckKey("TK_INFO_GAMECENTER_TITLE"),
                        Localization.CheckKey("TK_INFO_GAMECENTER_TEXT"),
                        null,
                        null,
                        string.Empty,
                        false
                    );
                }
                break;
            default:
                Debug.Log("CheckConnectSocialOnMobile it's not a mobile platform");
                break;
        }
    }

    /// <summary>
    /// Requests news only for returning players of rank level 3 or higher. The handler is attached
    /// before the request so a fast response is not missed, and GetNewsSuccess detaches it again.
    /// </summary>
    private void CheckNews()
    {
        bool res = (!_playerEntity.IsFirstSession()) && (_playerEntity.GetCurrentRankLevel() >= 3);
        if (res)
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.EventsAgregator.GetNewsEvent.ResponseSuccess += GetNewsSuccess;
            MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.GetNews();
        }
    }

    /// <summary>
    /// Shows each news item the player has not seen yet, once. Plain items open a news window;
    /// tournament announcements open a cup window with a button to the tournament.
    /// </summary>
    private void GetNewsSuccess(NewsData newsData)
    {
        // One-shot handler: it is detached on the first response, and a later CheckNews attaches
        // it again.
        MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.EventsAgregator.GetNewsEvent.ResponseSuccess -= GetNewsSuccess;

        List<string> addedTournaments = new List<string>();

        // Ids of news already shown, kept in Prefs between sessions.
        List<string> showedNews = new List<string>(Prefs.GetNewsArray());
        // Sorts the response list in place by date, oldest first, so windows open in publication
        // order.
        newsData.news.Sort((NewsModel n1, NewsModel n2) => { return n1.date.CompareTo(n2.date); });
        foreach (NewsModel newsModel in newsData.news)
        {
            // Every unseen id is recorded, even when the item is older than the account and gets
            // no window. Such items are therefore never offered later.
            if (!showedNews.Contains(newsModel.id))
            {
                showedNews.Add(newsModel.id);
                // News published before the account was created is not shown.
                if (newsModel.date >= _playerEntity.GetData().createdAt)
                {
                    TournamentId tournamentId = TournamentId.NONE;

                    // The tournament type is guessed from substrings of the localization key.
                    // Later checks override earlier ones, so a text containing both "DAY_CUP" and
                    // "WEEK_CUP" plus "PLAYERS" ends up as PLAYER_WEEK_TOURNAMENT.
                    if (newsModel.text.Contains("DAY_CUP") && newsModel.text.Contains("PLAYERS"))
                    {
                        tournamentId = TournamentId.PLAYER_DAY_TOURNAMENT;
                    }
                    if (newsModel.text.Contains("DAY_CUP") && newsModel.text.Contains("SQUADS"))
                    {
                        tournamentId = TournamentId.SQUAD_DAY_TOURNAMENT;
                    }
                    if (newsModel.text.Contains("MONTH_CUP") && newsModel.text.Contains("SQUADS"))
                    {
                        tournamentId = TournamentId.SQUAD_MONTH_TOURNAMENT;
                    }
                    if (newsModel.text.Contains("MONTH_CUP") && newsModel.text.Contains("PLAYERS"))
                    {
                        tournamentId = TournamentId.PLAYER_MONTH_TOURNAMENT;
                    }
                    if (newsModel.text.Contains("WEEK_CUP") && newsModel.text.Contains("SQUADS"))
                    {
                        tournamentId = TournamentId.SQUAD_WEEK_TOURNAMENT;
                    }
                    if (newsModel.text.Contains("WEEK_CUP") && newsModel.text.Contains("PLAYERS"))
                    {
                        tournamentId = TournamentId.PLAYER_WEEK_TOURNAMENT;
                    }

                    // NONE means no cup pattern matched, so a plain news window is shown.
                    if (tournamentId == TournamentId.NONE)
                    {
                        MsgNews.Open(
                            Localization.CheckKey("TK_NEWS_TITLE_NAME").ToUpper(),
                            Localization.CheckKey(newsModel.text).ToUpper(),
                            () => { },
                            () => { }
                        );
                    }
                    else
                    {
                        // Within one response, the same tournament text opens at most one cup
                        // window.
                        if (!addedTournaments.Contains(newsModel.text))
                        {
                            MsgNewsStartCup.Open(
                                Localization.CheckKey("TK_NEWS_TITLE_NAME").ToUpper(),
                                Localization.CheckKey(newsModel.text).ToUpper(),
                                tournamentId,
                                () => { OpenTournamentWindow(tournamentId); },
                                () => { }
                            );
                            addedTournaments.Add(newsModel.text);
                        }
                    }
                }
            }
        }
        // Saves the updated list of shown ids after all windows are queued.
        Prefs.SetNewsArray(showedNews.ToArray());
    }

    /// <summary>
    /// Opens an ability unlock window for each ability whose unlock level equals the newly awarded
    /// rank. The three checks are independent, so if two abilities share a level, both windows
    /// open.
    /// </summary>
    private void CheckAbility(int awardRankLevel)
    {
        Battle battleData = _staticData.GetSettings().battle;
        // With grenadeUnlockLevel = 5, only reaching exactly rank 5 shows the grenade window. Any
        // other level skips it.
        if (awardRankLevel == battleData.grenadeUnlockLevel)
        {
            MsgAilityUnlock.Open(
                Localization.CheckKey("TK_ABILITYUNLOCK_TITLE"),
                Localization.CheckKey("TK_ABILITYUNLOCK_TEXT_GRANADE"),
                Localization.CheckKey("TK_ABILITYUNLOCK_GRANADE_NAME"),
                AbilityType.ThrowGrenade,
                null
            );
        }
        if (awardRankLevel == battleData.nightVisionUnlockLevel)
        {
            MsgAilityUnlock.Open(
                Localization.CheckKey("TK_ABILITYUNLOCK_TITLE"),
                Localization.CheckKey("TK_ABILITYUNLOCK_TEXT_NIGHTVISION"),
                Localization.CheckKey("TK_ABILITYUNLOCK_NIGHTVISION_NAME"),
                AbilityType.NightVision,
                null
            );
        }
        if (awardRankLevel == battleData.positionUnlockLevel)
        {
            MsgAilityUnlock.Open(
                Localization.CheckKey("TK_ABILITYUNLOCK_TITLE"),
                Localization.CheckKey("TK_ABILITYUNLOCK_TEXT_CHANGEOFPOSITION"),
                Localization.CheckKey("TK_ABILITYUNLOCK_CHANGEOFPOSITION_NAME"),
                AbilityType.ChangePosition,
                null
            );
        }
    }

    /// <summary>
    /// Fires a request only. The result comes back through
    /// TournamentsModel.ActionTournamentIdCallback into AnswerGetQualifiedTournament.
    /// </summary>
    private void CheckTournamentQualification()
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.GetQualifiedTournaments();
    }

    /// <summary>
    /// Builds a small leaderboard around the player and opens the qualification window. A null
    /// tournamentData means no qualification and nothing is shown.
    /// </summary>
    private void AnswerGetQualifiedTournament(TournamentData tournamentData)
    {
        Debug.LogFormat("AnswerGetQualifiedTournament tournamentData: {0} ", tournamentData != null);
        if (tournamentData != null)
        {
            TournamentsModel tournamentsModel = MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel;
            TournamentId tournamentId = tournamentData.tournamentId;
            // The cup sprite uses the player's league from TournamentsModel, while the league name
            // below comes from the tournament group's leagueId.
            Sprite tournamentCupSprite = spritesLobbyContainer.GetTournamentCupByLeagueId(tournamentId, tournamentsModel.GetLeagueId(null, true));
            // place is treated as 1-based: the player is topPlayersList[place - 1], the entry
            // above is [place - 2], and the entry below is [place].
            int place = tournamentsModel.GetPlayerPlace(tournamentId);
            LeaguesBalanceData leagueData = _staticData.GetLeagueById(tournamentData.groupData.leagueId);
            Debug.LogFormat("CheckTournamentQualification. TournamentId: {0}. place: {1}. topPlayersList.Count: {2}", tournamentId, place, tournamentData.topPlayersList.Count);

            // Collects up to three rows: the one above the player, the player, and the one below.
            // The flags record whether a further row exists above or below, to refill the list
            // when the player sits at an edge.
            List<TopPlayerData> topPlayersForQualification = new List<TopPlayerData>();
            bool isPlayersAbove = false;
            bool isPlayersUnder = false;
            if (place > 1)
            {
                topPlayersForQualification.Add(tournamentData.topPlayersList[place - 2]);
                if (place > 2)
                {
                    isPlayersAbove = true;
                }
            }
            if (place > 0)
            {
                topPlayersForQualification.Add(tournamentData.topPlayersList[place - 1]);
            }
            if (place < tournamentData.topPlayersList.Count)
            {
                topPlayersForQualification.Add(tournamentData.topPlayersList[place]);
                if (place + 1 < tournamentData.topPlayersList.Count)
                {
                    isPlayersUnder = true;
                }
            }

            // If only two rows were found but the list holds three or more, one more row is added
            // on the side that has room. With 10 entries: place 1 gives [0],[1],[2]; place 10
            // gives [7],[8],[9]; place 5 gives [3],[4],[5] with no refill.
            if (topPlayersForQualification.Count < 3 && tournamentData.topPlayersList.Count >= 3)
            {
                if (isPlayersAbove)
                {
                    topPlayersForQualification.Insert(0, tournamentData.topPlayersList[place - 3]);
                }
                else if (isPlayersUnder)
                {
                    topPlayersForQualification.Insert(topPlayersForQualification.Count, tournamentData.topPlayersList[place + 1]);
                }
            }
            Debug.Log("MsgTournamentQualification");

            // The VIP callback is offered only to players without VIP. The first callback opens
            // the tournament in the profile window.
            MsgTournamentQualification.Open(
                Localization.CheckKey("TK_TOURNAMENT_QUALIFICATION_TITLE").ToUpper(),
                Localization.CheckKey("TK_TOURNAMENT_QUALIFICATION_INFO").ToUpper(),
                string.Format("{0}", Localization.CheckKey(leagueData.name)).ToUpper(),
                topPlayersForQualification,
                tournamentCupSprite,
                !MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.IsVip(),
                () => { OpenTournamentWindow(tournamentId); },
                () => { MainContextController.ClickVipButton(); },
                () => { }
            );
        }
    }

    /// <summary>
    /// Switches to the profile window only when it is not already showing, then selects the given
    /// tournament there.
    /// </summary>
    private void OpenTournamentWindow(TournamentId tournamentId)
    {
        // The check avoids re-entering a state that is already current.
        if (MainContext.CurrentState.State != StateTypeLobby.MyProfileContextLobby)
        {
            MainContext.GoToState(StateTypeLobby.MyProfileContextLobby, 2);
        }
        // The tournament is selected in both cases, so calling this from inside the profile window
        // still jumps to the right tournament.
        MyProfileContextController.SelectTournament(tournamentId, false);
    }

    /// <summary>
    /// Reacts to a newly set-up offer. Only offers flagged mainOffer open a window; its action
    /// opens the profile window.
    /// </summary>
    private void CheckNewOffers(OffersBalanceData offerData)
    {
        Debug.LogFormat("CheckNewOffers. offerId: {0}", offerData.id);
        // Offers without the mainOffer flag are logged and ignored here.
        if (!offerData.mainOffer)
        {
            return;
        }

        List<InappsBalanceData> inappsDataList = _staticData.GetInappsData();
        List<OffersBalanceData> offersData = new List<OffersBalanceData>();
        offersData.Add(offerData);
        // The list holds just this offer, ordered by the store price of the inapp it links to,
        // because MsgNewOffers.Open takes a list of offers.
        offersData = offersData.OrderBy(o => inappsDataList.Find(iData => iData.id.Equals(o.inapp)).storePrice).ToList();

        MsgNewOffers.Open(
            offersData,
            () =>
            {
                MainContext.OnMyProfileWindowClick();
            },
            () => { }
        );
    }

    /// <summary>
    /// Fetches tournament cup awards only when the player entity reports they have not been checked
    /// yet. GetAwardsSuccess handles the answer.
    /// </summary>
    private void CheckAwardCup()
    {
        bool res = _playerEntity.IsCheckedAwardsCup();
        if (!res)
        {
            // The handler is attached before the request is sent and detaches itself on the first
            // response.
            MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.EventsAgregator.GetAwardsEvent.ResponseSuccess += GetAwardsSuccess;
            MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.GetAwards();
        }
    }

    /// <summary>
    /// Hands the server list to the player entity first, so ShowAwardsCup reads the updated awards
    /// from it.
    /// </summary>
    private void GetAwardsSuccess(List<AwardTopData> list)
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.EventsAgregator.GetAwardsEvent.ResponseSuccess -= GetAwardsSuccess;
        _playerEntity.SetupAwards(list);
        ShowAwardsCup();
    }

    /// <summary>
    /// Announces the chat once, when the battle count equals the configured threshold exactly. At
    /// any other count nothing happens.
    /// </summary>
    public void CheckMyProfileButtonBlinkShow()
    {
        // Exact equality: with showChatBattlesCount = 5, the window appears only when the count is
        // exactly 5, never at 4 or 6.
        if (_playerEntity.GetBattlesCount() == _staticData.GetSettings().lobby.showChatBattlesCount)
        {
            MsgInfo.Open(
                string.Empty,
                Localization.CheckKey("TK_CHAT_AVAILABLE_DESC"),
                () => 
                {
                    StartBlinkUnlockedButton(LobbyUnlockBlinkButtonType.Chat);
                },
                () =>
                {
                    StartBlinkUnlockedButton(LobbyUnlockBlinkButtonType.Chat);
                },
                string.Empty
            );
        }
    }

    /// <summary>
    /// Opens the window that holds the newly unlocked button, then asks MainContext to blink that
    /// button.
    /// </summary>
    private void StartBlinkUnlockedButton(LobbyUnlockBlinkButtonType buttonType)
    {
        // Squad opens the squad window. Every other type, such as Chat, Cups or Achievements,
        // opens the profile window.
        switch (buttonType)
        {
            case LobbyUnlockBlinkButtonType.Squad:
                MainContext.OnSquardWindowClick();
                break;
            default:
                MainContext.OnMyProfileWindowClick();
                break;
        }

        // The blink starts after the window switch.
        MainContext.BlinkLobbyUnlockButton(buttonType);
    }

    /// <summary>
    /// Opens one cup award window per award the player has earned, when the player entity reports
    /// cup awards. Awards whose id is missing from static data are skipped.
    /// </summary>
    private void ShowAwardsCup()
    {
        List<AwardTopData> awards = _playerEntity.GetListIdMyAwards(false);
        IStaticData staticData = _staticData;
        // IsAwardCup gates all awards. If it is false, none are shown, even when the list is not
        // empty.
        if (_playerEntity.IsAwardCup())
        {
            foreach (AwardTopData data in awards)
            {
                AwardsBalanceData award = staticData.GetAwardFromID(data.name);
                if (award != null)
                {
                    // Each reward currency is looked up by its type name. A missing entry shows 0
                    // in the window but is passed on as null when the award is applied.
                    AwardTopDataValues moneyAward = data.values.Find(f => f.type == AwardValueType.money.ToString());
                    AwardTopDataValues goldAward = data.values.Find(f => f.type == AwardValueType.gold.ToString());
                    AwardTopDataValues ticketsAward = data.values.Find(f => f.type == AwardValueType.tickets.ToString());
                    int money = moneyAward != null ? moneyAward.count : 0;
                    int gold = goldAward != null ? goldAward.count : 0;
                    int tickets = ticketsAward != null ? ticketsAward.count : 0;
                    // Collecting the award happens in the window's callback, so the player gets
                    // the rewards only after closing the window.
                    MsgAwardCup.Open(
                        Localization.CheckKey(award.name),
                        Localization.CheckKey(award.description),
                        gold,
                        money,
                        tickets,
                        spritesLobbyContainer.GetTournamentCupByAward(award.id, data.leagueId),
                        () =>
                        {
                            GetAndAddAwardsCup(award.id, moneyAward, goldAward, ticketsAward);
                        }
                    );
                }
            }
        }
    }

    private void GetAndAddAwardsCup(string awardId, AwardTopDataValues money, AwardTopDataValues gold, AwardTopDataValues tickets)
    {
        _playerEntity.ApplyCupAwards(awardId, money, gold, tickets);
    }

    /// <summary>
    /// Locks or unlocks the equipment and squad windows and shows or hides the camouflage buttons,
    /// based on the current rank level. Start runs it, and OnAwardRank runs it again after each
    /// rank-up.
    /// </summary>
    private void CheckLockedContent()
    {
        Lobby lobbyData = _staticData.GetSettings().lobby;
        int rankLevel = _playerEntity.GetCurrentRankLevel();
        // With unlockLevelArmor = 4, rank 3 leaves equipment locked and rank 4 unlocks it. The
        // camouflage and squad checks below follow the same rule with their own thresholds.
        if (rankLevel < lobbyData.unlockLevelArmor)
        {
            MainContext.EquipmentContextLobby.IsLocked = true;
        }
        else
        {
            MainContext.EquipmentContextLobby.IsLocked = false;
        }
        // Weapon camouflage visibility goes through the weapon controller. The armor flag is set
        // directly on the equipment controller's context.
        WeaponContextController.SetShowCamouflageButton(rankLevel >= lobbyData.unlockLevelCamouflages);
        if (rankLevel < lobbyData.unlockLevelCamouflages)
        {
            EquipmentContextController._armoryContext.IsShowCamouflageButton = false;
        }
        else
        {
            EquipmentContextController._armoryContext.IsShowCamouflageButton = true;
        }
        // Squad access uses its own threshold, unlockLevelSquad, checked in the same way.
        if (rankLevel < lobbyData.unlockLevelSquad)
        {
            MainContext.SquardContextLobby.IsLocked = true;
        }
        else
        {
            MainContext.SquardContextLobby.IsLocked = false;
        }
    }

    /// <summary>
    /// Opens statistics for a player id. The player's own id opens their own statistics window
    /// directly; any other id is fetched from the server first.
    /// </summary>
    public void OpenStatitsticAnotherPlayer(string idPlayer)
    {
        // Comparing against the local player's id avoids a network request for one's own profile.
        if (_playerEntity.GetData().id == idPlayer)
        {
            MainContextController.OnStatisticPlayerClick();
        }
        else
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.EventsAgregator.GetPlayerEvent.ResponseSuccess += GetPlayerAnswer;
            MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.GetPlayer(idPlayer);
        }
    }

    /// <summary>
    /// One-shot response handler: it detaches itself, fills the other-player window, then switches
    /// to it.
    /// </summary>
    private void GetPlayerAnswer(string idPlayer, AnotherPlayerData player)
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.EventsAgregator.GetPlayerEvent.ResponseSuccess -= GetPlayerAnswer;
        StatitsticAnotherPlayerContextController.OpenStatitsticAnotherPlayerWindow(player, idPlayer);
        MainContext.GoToState(StateTypeLobby.StatitsticAnotherPlayerContextLobby, -1);
    }

    /// <summary>
    /// Destroys every armor model and forgets all armor bookkeeping, so the next ShowArmorModel3d
    /// has to load its model again.
    /// </summary>
    public void DestroyAllArmor()
    {
        PoolArmor.Clear();
        StackSwipeArmor.Clear();
        _armorPoolList.Clear();
        if (TargetArmor != null)
        {
            int count = TargetArmor.childCount;
            // Unity's Destroy is deferred to the end of the frame, so childCount and the child
            // indices stay valid while this loop runs.
            for (int i = 0; i < count; i++)
            {
                Transform child = TargetArmor.GetChild(i);
                Destroy(child.gameObject);
            }
        }
        // Once the instances are gone, Unity can release the assets they held.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Weapon counterpart of DestroyAllArmor.
    /// </summary>
    public void DestroyAllWeapons()
    {
        PoolGun.Clear();
        // This also removes the empty-string seed that Awake pushed, so a weapon id has to be
        // pushed again before the next Peek.
        StackSwipeWeapon.Clear();
        _weaponsPoolList.Clear();
        if (TargetGun != null)
        {
            int count = TargetGun.childCount;
            for (int i = 0; i < count; i++)
            {
                Transform child = TargetGun.GetChild(i);
                Destroy(child.gameObject);
            }
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Only stores the location. The window opens once the player reaches the battle window, in
    /// OnContextStateChanged or OnStoryClosed.
    /// </summary>
    private void OnUnlockNewLocation(RoomsBalanceData locationData)
    {
        _unlockedNewLocation = locationData;
    }

    /// <summary>
    /// Shows the new mastering window and applies its award when the window closes.
    /// </summary>
    private void OnNewMastering(RoomsBalanceData masteringData)
    {
        MsgNewMastering.Open(
            masteringData,
            () => { _playerEntity.ApplyMasteringAward(masteringData); }
        );
    }

    /// <summary>
    /// One-shot handler that OnContextStateChanged attaches while a skippable story is showing. It
    /// detaches itself and then shows the pending location window, if any.
    /// </summary>
    private void OnStoryClosed()
    {
        StoryController.ActionStoryClosed -= OnStoryClosed;
        if (_unlockedNewLocation != null)
        {
            ShowUnlockLocation(_unlockedNewLocation);
            _unlockedNewLocation = null;
        }
    }

    /// <summary>
    /// Unlock window with the localized room name, a fixed description and the room's map preview
    /// icon. Closing it does nothing further.
    /// </summary>
    private void ShowUnlockLocation(RoomsBalanceData locationData)
    {
        MsgUnlockLocation.Open(
            Localization.CheckKey(locationData.roomName).ToUpper(),
            Localization.CheckKey("TK_OPENED_NEW_LOCATION_DESC").ToUpper(),
            spritesLobbyContainer.GetIconPreviewMap(locationData.roomIcon),
            () => { }
        );
    }

    /// <summary>
    /// League change window for the player. The rank level stays the same, so the old and new icons
    /// differ only by league. The title is the new sub-league's name.
    /// </summary>
    private void OnChangePlayerLeague(LeagueId currentLeagueId, LeagueId newLeagueId, SubLeagueId newSubLeague, bool isIncreaseLeague)
    {
        int rankLvl = _playerEntity.GetCurrentRankLevel();
        // Both icons use the same rank level with the old and new league, showing the change side
        // by side.
        Sprite currentRankIcon = Utils.GetRankIconByLevel(rankLvl, currentLeagueId);
        Sprite newRankIcon = Utils.GetRankIconByLevel(rankLvl, newLeagueId);
        // The sub-league name is used because the player always enters a specific sub-league of
        // the new league.
        SubLeaguesBalanceData subLeagueData = _staticData.GetSubLeagueById(newSubLeague);

        string lvlName = string.Format("{0}", Localization.CheckKey(subLeagueData.name)).ToUpper();
        // The two branches differ in the description key and in the fixed numeric arguments passed
        // to MsgNewLeague.
        if (isIncreaseLeague)
        {
            MsgNewLeague.Open(
                false,
                lvlName,
                string.Format("{0}", Localization.CheckKey("TK_LEAGUE_PLAYER_INCREASE_DESC")),
                currentRankIcon,
                newRankIcon,
                () => { },
                5,
                1,
                1
            );
        }
        else
        {
            MsgNewLeague.Open(
                false,
                lvlName,
                string.Format("{0}", Localization.CheckKey("TK_LEAGUE_PLAYER_DECREASE_DESC")),
                currentRankIcon,
                newRankIcon,
                () => { },
                5,
                5,
                5
            );
        }
    }

    /// <summary>
    /// Sub-league change within the same league. One rank icon is shown, and the star counts of the
    /// old and new sub-leagues are passed so the window can show the change.
    /// </summary>
    private void OnChangePlayerSubLeague(SubLeagueId currentLeagueId, SubLeagueId newLeagueId, bool isIncreaseLeague)
    {
        int rankLvl = _playerEntity.GetCurrentRankLevel();
        // The league comes from TournamentsModel, not from the event, because the event carries
        // only sub-league ids.
        Sprite rankIcon = Utils.GetRankIconByLevel(rankLvl, MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.GetLeagueId(null, true));
        SubLeaguesBalanceData newSubLeagueData = _staticData.GetSubLeagueById(newLeagueId);
        SubLeaguesBalanceData currentSubLeagueData = _staticData.GetSubLeagueById(currentLeagueId);
        string lvlName = string.Format("{0}", Localization.CheckKey(newSubLeagueData.name)).ToUpper();
        if (isIncreaseLeague)
        {
            MsgNewLeague.Open(
                true,
                lvlName,
                string.Format("{0}", Localization.CheckKey("TK_LEAGUE_PLAYER_INCREASE_DESC")),
                rankIcon,
                null,
                () => { },
                5,
                currentSubLeagueData.stars,
                newSubLeagueData.stars
            );
        }
        else
        {
            MsgNewLeague.Open(
                true,
                lvlName,
                string.Format("{0}", Localization.CheckKey("TK_LEAGUE_PLAYER_DECREASE_DESC")),
                rankIcon,
                null,
                () => { },
                5,
                currentSubLeagueData.stars,
                newSubLeagueData.stars
            );
        }
    }

    /// <summary>
    /// Squad league change window. The icons are the weekly squad tournament cups for the squad's
    /// current league and for the new league.
    /// </summary>
    private void OnSquadChangeLeague(LeagueId leagueId, bool isIncreaseLeague)
    {
        SquadData squadData = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.GetMySquadLobbyData().data;
        LeagueId currentLeagueId = MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.GetLeagueId(null, false);
        // Both icons use SQUAD_WEEK_TOURNAMENT cups: one for the current league from
        // TournamentsModel, one for the league reported by the event.
        Sprite currentCupIcon = spritesLobbyContainer.GetTournamentCupByLeagueId(TournamentId.SQUAD_WEEK_TOURNAMENT, currentLeagueId);
        Sprite newLeagueIcon = spritesLobbyContainer.GetTournamentCupByLeagueId(TournamentId.SQUAD_WEEK_TOURNAMENT, leagueId);
        Sprite squadEmblem = Utils.GetSquadEmblemById(squadData.avatar);
        LeaguesBalanceData leagueData = _staticData.GetLeagueById(leagueId);
        string leagueName = string.Format("{0}", Localization.CheckKey(leagueData.name)).ToUpper();
        string squadName = squadData.name;
        if (isIncreaseLeague)
        {
            MsgNewSquadLeague.Open(
                leagueName,
                string.Format("{0}", Localization.CheckKey("TK_LEAGUE_SQUAD_INCREASE_DESC")),
                currentCupIcon,
                newLeagueIcon,
                squadEmblem,
                squadName,
                () => { }
            );
        }
        else
        {
            MsgNewSquadLeague.Open(
                leagueName,
                string.Format("{0}", Localization.CheckKey("TK_LEAGUE_SQUAD_DECREASE_DESC")),
                currentCupIcon,
                newLeagueIcon,
                squadEmblem,
                squadName,
                () => { }
            );
        }
    }

    /// <summary>
    /// Shows the daily VIP income. Closing the window asks the player entity to refresh its data,
    /// so the balances shown in the lobby update.
    /// </summary>
    private void OnDailyVipIncome(VipDailyIncomeData incomeData)
    {
        MsgVipDailyIncome.Open(
            Localization.CheckKey("TK_VIP_DAILY_INCOME_TITLE").ToUpper(),
            Localization.CheckKey("TK_VIP_DAILY_INCOME_DESC"),
            incomeData.money,
            incomeData.real,
            incomeData.tickets,
            () => { _playerEntity.UpdateData(); }
        );
    }

    /// <summary>
    /// After a VIP purchase, shows the daily income window and moves to the profile window, but
    /// only when the event asks for the first-purchase window.
    /// </summary>
    private void OnVipPurchased(VipsBalanceData vipData, bool isShowFirstVipPurchaseWindow)
    {
        // When the flag is false, nothing is shown and the lobby state stays unchanged.
        if (isShowFirstVipPurchaseWindow)
        {
            VipModel vipModel = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel;
            SettingsBalanceData settingsData = _staticData.GetSettings();
            VipState vipState = vipModel.GetVipState();
            // Subscription VIP uses the subscription title and description and an unlimited
            // duration. Other VIP types show the time left until vipEndTime. The unlock list keeps
            // only items the player does not have yet.
            MsgPurchaseVipDailyIncome.Open(
                string.Format("{0}", vipState == VipState.Subscription ? Localization.CheckKey("TK_VIP_SUBSCRIPTION_PURCHASE_DAILY_INCOME_TITLE") : Localization.CheckKey("TK_VIP_PURCHASE_DAILY_INCOME_TITLE")).ToUpper(),
                string.Format("{0}", vipState == VipState.Subscription ? Localization.CheckKey("TK_VIP_SUBSCRIPTION_PURCHASE_DAILY_INCOME_DESC") : Localization.CheckKey("TK_VIP_PURCHASE_DAILY_INCOME_DESC")),
                string.Format("{0}", vipState == VipState.Subscription ? Localization.CheckKey("TK_VIP_TIMETYPE_UNLIMITED_NAME") : MonoBehaviourSingleton<GameEnvironment>.Instance.Timers.GetTimeLeft(_playerEntity.GetData().vipEndTime)).ToUpper(),
                settingsData.vip.moneyDaily,
                settingsData.vip.realDaily,
                settingsData.vip.ticketsDaily,
                CreateUnlocksData(vipData.unlocks, true),
                () =>
                {
                    _playerEntity.UpdateData();
                }
            );
            // Moves to the profile window right after queueing the income window.
            MainContext.GoToState(StateTypeLobby.MyProfileContextLobby, -1);
        }
    }

    /// <summary>
    /// Warning that VIP is about to end, with the time left until vipEndTime and the current VIP
    /// offers.
    /// </summary>
    private void OnVipEnds()
    {
        List<VipsBalanceData> vipDatas = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.GetCurrentVipsList();
        List<VipItemContextData> listContext = CreateVipContextItems(vipDatas);
        string timeLeft = MonoBehaviourSingleton<GameEnvironment>.Instance.Timers.GetTimeLeft(_playerEntity.GetData().vipEndTime);
        MsgVipEnds.Open(
            Localization.CheckKey("TK_VIP_ENDS_TITLE").ToUpper(),
            Utils.GetTextFirstUpper(Localization.CheckKey("TK_VIP_ENDS_DESC")),
            timeLeft.ToUpper(),
            listContext,
            () => { }
        );
    }

    /// <summary>
    /// Shown when VIP ends or a subscription is cancelled: it updates the VIP flag in MainContext
    /// and opens a window with renewal offers.
    /// </summary>
    private void OnVipFinished()
    {
        List<VipsBalanceData> vipDatas = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.GetCurrentVipsList();
        List<VipItemContextData> listContext = CreateVipContextItems(vipDatas);
        // The flag is refreshed first so the lobby UI stops showing VIP even before the window is
        // closed.
        MainContext.SetVip(MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.IsVip());
        // The subscription price line appears only on subscription platforms and only when at
        // least two VIP entries exist. The first two entries' prices are formatted into the
        // localized template; otherwise the line is empty.
        string realPriceSubscription = ((MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.IsSubscriptionPlatform()) && (vipDatas != null) && (vipDatas.Count >= 2)) ?
            string.Format(Localization.CheckKey("TK_SUBSCRIPTION_REAL_PRICE_DESC"),
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.GetVipStorePrice(vipDatas[0], 15, true),
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.GetVipStorePrice(vipDatas[1], 15, true)) : string.Empty;
        MsgVipFinished.Open(
            Localization.CheckKey("TK_VIP_FINISHED_TITLE").ToUpper(),
            Utils.GetTextFirstUpper(Localization.CheckKey("TK_VIP_FINISHED_DESC")),
            realPriceSubscription,
            listContext,
            () => { });
    }

    /// <summary>
    /// Clicked from an unlock item in the battle result window. It closes that window and opens the
    /// matching weapon, equipment or camouflage view. Unknown types only close the window.
    /// </summary>
    public void ClickUnlockItem(ItemUnlockType unlockType, string itemId)
    {
        // The battle result window is closed before navigating, so the target window is not hidden
        // behind it.
        BattleResultContextController.CloseBattleResultWindow();
        switch (unlockType)
        {
            case ItemUnlockType.Equipment:
                GoToShowEquipment(itemId);
                break;
            case ItemUnlockType.Weapon:
                GoToShowWeapon(itemId);
                break;
            case ItemUnlockType.EquipmentCamouflage:
                GoToShowEquipmentCamouflage(itemId);
                break;
            case ItemUnlockType.WeaponCamouflage:
                GoToShowWeaponCamouflage(itemId);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Opens the weapon window focused on the given weapon. Ids unknown to static data are ignored.
    /// It also handles the player entity's ActionApplyWeaponOutfit event.
    /// </summary>
    public void GoToShowWeapon(string weaponId)
    {
        WeaponBalanceData weaponData = _staticData.GetWeaponDataFromID(weaponId);
        // The null check comes before any navigation, so an unknown id leaves the current window
        // unchanged.
        if (weaponData == null)
        {
            return;
        }

        MainContext.OnWeaponWindowClick();
        WeaponContextController.GoToChooseGun(weaponData);
    }

    /// <summary>
    /// Opens the weapon window, then asks the camouflage model to open the given camouflage. The id
    /// is not checked here.
    /// </summary>
    public void GoToShowWeaponCamouflage(string camId)
    {
        MainContext.OnWeaponWindowClick();
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponCamouflageModel.OpenCamouflage(camId);
    }

    /// <summary>
    /// Equipment counterpart of GoToShowWeapon. It also handles ActionApplyArmorOutfit.
    /// </summary>
    public void GoToShowEquipment(string equipmentId)
    {
        ArmoryBalanceData equipmentData = _staticData.GetArmorDataFromID(equipmentId);
        if (equipmentData == null)
        {
            return;
        }

        MainContext.OnEquipmentWindowClick();
        EquipmentContextController.GoToChooseArmory(equipmentData);
    }

    public void GoToShowEquipmentCamouflage(string camId)
    {
        MainContext.OnEquipmentWindowClick();
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.ArmorCamouflageModel.OpenCamouflage(camId);
    }

    /// <summary>
    /// Starts loading one armor model from the asset bundles. Whatever either loader is still doing
    /// is cancelled first, so this request is the only load in flight.
    /// </summary>
    public void LoadingArmor(string armorIDModel)
    {
        Debug.Log("LoadingArmor weaponIDModel = " + armorIDModel);
        _armorPoolList.Add(armorIDModel);
        // Both loaders are cancelled, not only the armor one, so a late gun load cannot finish
        // after the armor request.
        if (!_loaderArmor.IsComplete())
        {
            _loaderArmor.CancelLoading();
        }
        if (!_loaderGun.IsComplete())
        {
            _loaderGun.CancelLoading();
        }
        _loaderArmor.LoadAsset(armorIDModel, MonoBehaviourSingleton<GameEnvironment>.Instance.GetUrlBundles(), MonoBehaviourSingleton<GameEnvironment>.Instance.GetManifestData(), OnArmorLoaded);
        // The indicator follows this loader. EnableArmor stops it once a model is shown.
        ProgressIndicator.StartIndicator(_loaderArmor);
    }

    /// <summary>
    /// Instantiates the loaded armor, registers it with the armor lobby model, parents it under
    /// TargetArmor with a reset local transform and records it in PoolArmor. It is shown only if it
    /// is still the armor on top of the swipe stack.
    /// </summary>
    private void OnArmorLoaded(LoaderBundles loader)
    {
        Debug.Log("ArmorLoaded name = " + ((LoaderArmor)loader).GetPrefabName());
        Debug.Log("SetValuesEndLoadArmor " + loader.GetPrefabName());
        _show3DObject = loader.Instaniate();
        Transform tr = _show3DObject.GetComponent<Transform>();
        // The model gets the new instance and its PoolPoint before reparenting.
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.SetObjectsDataCurrentArmor(_show3DObject, _show3DObject.GetComponent<PoolPoint>());
        // Parenting comes before the resets so the zero position, unit scale and identity rotation
        // are relative to TargetArmor.
        tr.SetParent(TargetArmor.transform);
        PoolArmor.Add(loader.GetPrefabName());
        tr.localPosition = Vector3.zero;
        tr.localScale = Vector3.one;
        tr.localRotation = Quaternion.identity;

        ArmoryBalanceData armorBalanceData = _staticData.GetArmorDataFromModel3D(loader.GetPrefabName());

        // If the player has swiped to another armor during the load, the top no longer matches and
        // EnableArmor is not called for this model.
        if (StackSwipeArmor.Count > 0)
        {
            if (StackSwipeArmor.Peek() == armorBalanceData.id)
            {
                EnableArmor(loader.GetPrefabName());
            }
        }
    }

    /// <summary>
    /// Gun counterpart of LoadingArmor. It cancels both loaders, loads the gun model and shows the
    /// progress indicator.
    /// </summary>
    public void LoadingGun(string weaponIDModel)
    {
        Debug.Log("LoadingGun weaponIDModel = " + weaponIDModel);
        _weaponsPoolList.Add(weaponIDModel);
        if (!_loaderGun.IsComplete())
        {
            _loaderGun.CancelLoading();
        }
        if (!_loaderArmor.IsComplete())
        {
            _loaderArmor.CancelLoading();
        }
        _loaderGun.LoadAsset(weaponIDModel, MonoBehaviourSingleton<GameEnvironment>.Instance.GetUrlBundles(), MonoBehaviourSingleton<GameEnvironment>.Instance.GetManifestData(), OnGunLoaded);
        ProgressIndicator.StartIndicator(_loaderGun);
    }

    /// <summary>
    /// Gun counterpart of OnArmorLoaded. The model is instantiated, registered, parented under
    /// TargetGun and recorded in PoolGun.
    /// </summary>
    private void OnGunLoaded(LoaderBundles loader)
    {
        Debug.Log("GunLoaded name = " + ((LoaderGun)loader).GetPrefabName());
        _show3DObject = loader.Instaniate();
        Transform tr = _show3DObject.GetComponent<Transform>();
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.SetObjectsDataCurrentGun(_show3DObject, _show3DObject.GetComponent<PoolPoint>());
        tr.SetParent(TargetGun.transform);
        PoolGun.Add(loader.GetPrefabName());
        tr.localPosition = Vector3.zero;
        tr.localScale = Vector3.one;
        tr.localRotation = Quaternion.identity;

        WeaponBalanceData weaponBalanceData = _staticData.GetWeaponDataFromModel3D(loader.GetPrefabName());

        // Only enables the model if static data knows the prefab and its weapon id is still on top
        // of StackSwipeWeapon.
        if (StackSwipeWeapon.Count > 0 && weaponBalanceData != null)
        {
            if (StackSwipeWeapon.Peek() == weaponBalanceData.id)
            {
                EnableGun(loader.GetPrefabName());
            }
        }
    }

    /// <summary>
    /// Returns the resource folder prefix for a bundle type: "Armor/" for armor, "Weapons/Guns/"
    /// for every other non-scene type. Scene bundles throw, because no path is defined for them
    /// here.
    /// </summary>
    public string PathObject(BundleType type)
    {
        if (type == BundleType.Scene)
        {
            throw new Exception("Type is Scene");
        }
        return type == BundleType.Armor ? "Armor/" : "Weapons/Guns/";
    }

    /// <summary>
    /// Vertical battle swipe. TargetBattle slides 500 units out in the swipe direction, jumps to
    /// the opposite side, runs the callback, then slides back to its resting Y.
    /// </summary>
    private void setPosBattle(float speed, FingerGestures.SwipeDirection direction, Action action)
    {
        // Up moves by +500 and Down by -500. With a resting y of 100, Up goes to 600, jumps to
        // -400 and returns to 100.
        float offsetY = 500;
        if (direction == FingerGestures.SwipeDirection.Down)
        {
            offsetY *= -1;
        }
        _equipSwipeSequence = DOTween.Sequence();
        _equipSwipeSequence.Append(
            TargetBattle.DOLocalMoveY(_targetBattleVector.y + offsetY, speed)
            .OnComplete(() =>
            {
                // The callback runs while the panel is off-screen on the far side, so content
                // swapped there is not seen changing.
                TargetBattle.localPosition = new Vector3(_targetBattleVector.x, _targetBattleVector.y - offsetY, _targetBattleVector.z);
                if (action != null)
                {
                    action();
                }
            })
        );
        // The return tween is appended, so it starts only after the jump and the callback.
        _equipSwipeSequence.Append(
            TargetBattle.DOLocalMoveY(_targetBattleVector.y, speed)
        );
    }

    /// <summary>
    /// Horizontal battle mode swipe. TargetBattle and TargetBattleWindow slide out together, jump
    /// to the far side, run the callback, pause for half the duration, then slide back.
    /// </summary>
    private void setPosBattleMode(float speed, FingerGestures.SwipeDirection direction, Action swipeFinished = null)
    {
        Sequence mySequence = DOTween.Sequence();
        // The offset is 1.2 screen widths, so the panels leave the screen entirely. On a
        // 1000-pixel screen, Right moves them +1200 and Left -1200.
        float offsetX = Screen.width * 1.2f;
        if (direction == FingerGestures.SwipeDirection.Left)
        {
            offsetX *= -1;
        }
        mySequence
            .Append(TargetBattle.DOLocalMoveX(_targetBattleVector.x + offsetX, speed).SetUpdate(UpdateType.Normal))
            .Join(TargetBattleWindow.DOLocalMoveX(_targetBattleWindowVector.x + offsetX, speed).SetUpdate(UpdateType.Normal))
            .AppendCallback(() =>
            {
                // Both transforms jump to the mirrored side of their resting X before the
                // callback, so they re-enter from the opposite edge.
                TargetBattleWindow.localPosition = new Vector3(_targetBattleWindowVector.x - offsetX, _targetBattleWindowVector.y, _targetBattleWindowVector.z);
                TargetBattle.localPosition = new Vector3(_targetBattleVector.x - offsetX, _targetBattleVector.y, _targetBattleVector.z);
                if (swipeFinished != null)
                {
                    swipeFinished();
                }
            })
            .AppendInterval(speed / 2f)
            .OnComplete(() =>
            {
                // The return moves are separate tweens started from OnComplete, so they are not
                // part of mySequence and are not killed with it.
                TargetBattleWindow.DOLocalMoveX(_targetBattleWindowVector.x, speed).SetUpdate(UpdateType.Normal);
                TargetBattle.DOLocalMoveX((_targetBattleVector.x), speed).SetUpdate(UpdateType.Normal);
            });
        mySequence.Play();
    }

    /// <summary>
    /// Routes a swipe to the window that is showing. It is ignored while a modal window is open,
    /// for directions other than the four cardinal ones, and for swipes that did not start on
    /// SwipeArea.
    /// </summary>
    private void OnSwipe(SwipeGesture gesture)
    {
        // Any open modal window blocks swipes.
        if (ModaleWindowsController.Instance.IsActiveModaleWindow)
        {
            return;
        }

        // isHorizontalSwipe is true when the direction is neither Left nor Right, and
        // isVerticalSwipe when it is neither Up nor Down. Both true means the direction is none of
        // the four, so the gesture is dropped.
        bool isHorizontalSwipe = !((gesture.Direction == FingerGestures.SwipeDirection.Left) || (gesture.Direction == FingerGestures.SwipeDirection.Right));
        bool isVerticalSwipe = !((gesture.Direction == FingerGestures.SwipeDirection.Up) || (gesture.Direction == FingerGestures.SwipeDirection.Down));
        // Diagonal or none directions end here.
        if (isHorizontalSwipe && isVerticalSwipe)
        {
            return;
        }

        // The tutorial is told about vertical swipes before the SwipeArea check, so during the
        // first session it counts them anywhere on screen.
        if (((gesture.Direction == FingerGestures.SwipeDirection.Up) || (gesture.Direction == FingerGestures.SwipeDirection.Down)) && (_playerEntity.IsFirstSession()))
        {
            TutorialLobbyManager.Instance.OnSwipeVertical();
        }

        // Only swipes that began on SwipeArea drive the windows below.
        if (gesture.Selection != SwipeArea)
        {
            return;
        }

        // After the early return above, isVerticalSwipe being true means the direction is Left or
        // Right. The first visible window in this order takes the swipe: weapon, equipment, own
        // statistics, another player's statistics, profile, squad.
        if (isVerticalSwipe)
        {
            if (MainContext.WeaponContextLobby.IsShow)
            {
                if (WeaponContextController.GetShowCamouflage())
                {
                    DirectionSwipeWeaponCamouflage(gesture.Direction);
                }
                else
                {
                    SwipeWeapon(gesture.Direction);
                }
                return;
            }
            if (MainContext.EquipmentContextLobby.IsShow)
            {
                if (EquipmentContextController.GetShowCamouflage())
                {
                    DirectionSwipeArmorCamouflage(gesture.Direction);
                }
                else
                {
                    SwipeArmor(gesture.Direction);
                }
                return;
            }
            if (MainContext.StatisticPlayerContextLobby.IsShow)
            {
                if (MainContext.StatisticPlayerContextLobby.IsWeaponStatisticShow)
                {
                    StatisticPlayerContextController.ShowModel(gesture.Direction);
                    return;
                }
                if (MainContext.StatisticPlayerContextLobby.IsArmorStatisticShow)
                {
                    StatisticPlayerContextController.ShowModelArmor(gesture.Direction);
                    return;
                }
            }
            if (MainContext.StatitsticAnotherPlayerContextLobby.IsShow)
            {
                if (MainContext.StatitsticAnotherPlayerContextLobby.IsWeaponStatisticShow)
                {
                    StatitsticAnotherPlayerContextController.ShowModel(gesture.Direction);
                    return;
                }
                if (MainContext.StatitsticAnotherPlayerContextLobby.IsArmorStatisticShow)
                {
                    StatitsticAnotherPlayerContextController.ShowModelArmor(gesture.Direction);
                    return;
                }
            }
            if (MainContext.MyProfileContextLobby.IsShow)
            {
                MyProfileContextController.ShowWindow(gesture.Direction);
                return;
            }
            if (MainContext.SquardContextLobby.IsShow)
            {
                SquadContextController.ChooseWindow(gesture.Direction);
                return;
            }

        }
        // Up and Down swipes, and Left or Right swipes no earlier window took, go to the battle
        // window when it is visible.
        if (MainContext.InBattleContextLobby.IsShow)
        {
            InBattleContextController.ShowWindow(gesture.Direction);
            return;
        }
    }

    /// <summary>
    /// Passes the direction to the weapon lobby model. The model then raises its change and
    /// first-swipe events, which this class handles.
    /// </summary>
    public void SwipeWeapon(FingerGestures.SwipeDirection direction)
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.SwipeWeapon(direction);
    }

    private void SwipeArmor(FingerGestures.SwipeDirection direction)
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.SwipeArmor(direction);
    }

    /// <summary>
    /// First half of a weapon swipe animation, raised by the weapon model. A None direction does
    /// nothing.
    /// </summary>
    public void FirstSwipeWeapon(FingerGestures.SwipeDirection direction, string weaponID)
    {
        if (direction != FingerGestures.SwipeDirection.None)
        {
            AnimationsData findAnimData = AnimationsManager.animationsData.Find(f => f.id == weaponID);
            AnimationsManager.SwipeWeaponFirst(findAnimData, HalfTimeAnimationsWeaponSwipe, direction);
            // Tells listeners that the gun animation has not ended yet.
            ActionEndAnimationsGun(false);
        }
    }

    /// <summary>
    /// Armor counterpart of FirstSwipeWeapon, with a log line for the direction and id.
    /// </summary>
    public void FirstSwipeArmor(FingerGestures.SwipeDirection direction, string armorID)
    {
        Debug.LogFormat("FirstSwipeArmor = {0}; {1}", direction, armorID);
        if (direction != FingerGestures.SwipeDirection.None)
        {
            AnimationsData findAnimData = AnimationsManager.animationsArmorData.Find(f => f.id == armorID);
            AnimationsManager.swipeArmorFirst(findAnimData, HalfTimeAnimationsWeaponSwipe, direction);
            ActionEndAnimationsArmor(false);
        }
    }

    /// <summary>
    /// Hides every gun child. A non-zero offset moves TargetGun to the negated X and Y with the
    /// same Z: (2, 1, 5) becomes (-2, -1, 5). A zero vector leaves the position as it is.
    /// </summary>
    public void DisableAllGuns(string weaponId, Vector3 vectorPosTargetGun)
    {
        int count = TargetGun.childCount;
        for (int i = 0; i < count; i++)
        {
            TargetGun.GetChild(i).gameObject.SetActive(false);
        }
        // Vector3.zero is the value for keeping the current position.
        if (vectorPosTargetGun != Vector3.zero)
        {
            TargetGun.localPosition = new Vector3(-vectorPosTargetGun.x, -vectorPosTargetGun.y, vectorPosTargetGun.z);
        }
        return;
    }

    /// <summary>
    /// Armor counterpart of DisableAllGuns, acting on TargetArmor.
    /// </summary>
    public void DisableAllArmors(string armorID, Vector3 vectorPosTargetArmor)
    {
        int count = TargetArmor.childCount;
        for (int i = 0; i < count; i++)
        {
            TargetArmor.GetChild(i).gameObject.SetActive(false);
        }
        if (vectorPosTargetArmor != Vector3.zero)
        {
            TargetArmor.localPosition = new Vector3(-vectorPosTargetArmor.x, -vectorPosTargetArmor.y, vectorPosTargetArmor.z);
        }
        return;
    }

    /// <summary>
    /// Makes exactly the gun child whose InfoGunPrefab.weaponId matches the model's weapon id
    /// visible and hides the rest. Then it refreshes the paint of whichever window shows the gun
    /// and stops the progress indicator.
    /// </summary>
    public void EnableGun(string weaponIDModel)
    {
        WeaponBalanceData weaponBalanceData = _staticData.GetWeaponDataFromModel3D(weaponIDModel);
        int count = TargetGun.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform curWeapon = TargetGun.GetChild(i);
            // When static data does not know the model, the comparison is against an empty string,
            // so only a child with an empty weaponId would stay visible.
            string weaponBalanceDataID = weaponBalanceData != null ? weaponBalanceData.id : string.Empty;
            if (curWeapon.GetComponent<InfoGunPrefab>().weaponId == weaponBalanceDataID)
            {
                curWeapon.gameObject.SetActive(true);
            }
            else
            {
                curWeapon.gameObject.SetActive(false);
            }
        }
        // Only the first matching window is refreshed: weapon window, own weapon statistics, then
        // another player's weapon statistics, which calls PaintGun instead of UnPaintGun.
        if (MainContext.WeaponContextLobby.IsShow)
        {
            WeaponContextController.UnPaintGun();
        }
        else if (MainContext.StatisticPlayerContextLobby.IsWeaponStatisticShow)
        {
            StatisticPlayerContextController.UnPaintGun();
        }
        else if (MainContext.StatitsticAnotherPlayerContextLobby.IsWeaponStatisticShow)
        {
            StatitsticAnotherPlayerContextController.PaintGun();
        }
        // This is the usual place the indicator started by LoadingGun is stopped.
        ProgressIndicator.StopIndicator();
    }

    /// <summary>
    /// Armor counterpart of EnableGun, using InfoArmorPrefab.armorId and the equipment and
    /// statistics windows.
    /// </summary>
    public void EnableArmor(string armorIDModel)
    {
        ArmoryBalanceData armorBalanceData = _staticData.GetArmorDataFromModel3D(armorIDModel);
        int count = TargetArmor.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform curArmor = TargetArmor.GetChild(i);
            string armorBalanceDataID = armorBalanceData != null ? armorBalanceData.id : string.Empty;
            if (curArmor.GetComponent<InfoArmorPrefab>().armorId == armorBalanceDataID)
            {
                curArmor.gameObject.SetActive(true);
            }
            else
            {
                curArmor.gameObject.SetActive(false);
            }
        }
        if (MainContext.EquipmentContextLobby.IsShow)
        {
            EquipmentContextController.UnPaintArmor();
        }
        else if (MainContext.StatisticPlayerContextLobby.IsArmorStatisticShow)
        {
            StatisticPlayerContextController.UnPaintArmor();
        }
        else if (MainContext.StatitsticAnotherPlayerContextLobby.IsArmorStatisticShow)
        {
            StatitsticAnotherPlayerContextController.PaintArmor();
        }
        ProgressIndicator.StopIndicator();
    }

    /// <summary>
    /// Hides every gun except weaponID, leaving that one as it is, and plays the second half of the
    /// swipe only if weaponID is still the top of the stack.
    /// </summary>
    public void SetReadyWeapon(string weaponID)
    {
        int count = TargetGun.childCount;
        for (int i = 0; i < count; i++)
        {
            GameObject curWeapon = TargetGun.GetChild(i).gameObject;
            if (curWeapon.GetComponent<InfoGunPrefab>().weaponId != weaponID)
            {
                curWeapon.SetActive(false);
            }
        }
        // A stale id from an earlier swipe hides the others but plays no animation.
        if ((StackSwipeWeapon.Count > 0) && (weaponID == StackSwipeWeapon.Peek()))
        {
            AnimationsData findAnimData = AnimationsManager.animationsData.Find(f => f.id == weaponID);
            AnimationsManager.SwipeWeaponSecond(findAnimData, HalfTimeAnimationsWeaponSwipe);
        }
    }

    /// <summary>
    /// Armor counterpart of SetReadyWeapon.
    /// </summary>
    public void SetReadyArmor(string armorID)
    {
        int count = TargetArmor.childCount;
        for (int i = 0; i < count; i++)
        {
            GameObject curArmor = TargetArmor.GetChild(i).gameObject;
            if (curArmor.GetComponent<InfoArmorPrefab>().armorId != armorID)
            {
                curArmor.SetActive(false);
            }
        }
        if ((StackSwipeArmor.Count > 0) && (armorID == StackSwipeArmor.Peek()))
        {
            AnimationsData findAnimData = AnimationsManager.animationsArmorData.Find(f => f.id == armorID);
            AnimationsManager.swipeArmorSecond(findAnimData, HalfTimeAnimationsWeaponSwipe);
        }
    }

    /// <summary>
    /// Shows the gun on top of StackSwipeWeapon, not the weaponId argument, which only reaches
    /// DisableAllGuns. The model is enabled from the pool if it was loaded before, or loaded
    /// otherwise.
    /// </summary>
    public void ShowGunModel3d(string weaponId, Vector3 vectorPosTargetGun)
    {
        Debug.Log("ShowGunModel3d weaponId = " + weaponId);
        DisableAllGuns(weaponId, vectorPosTargetGun);
        // The top of the stack is the latest weapon change, so a quick series of swipes shows only
        // the last weapon.
        string curItemId = StackSwipeWeapon.Peek();
        WeaponBalanceData weaponData = _staticData.GetWeaponDataFromID(curItemId);
        string weaponIDNameModel = weaponData.model3d;
        if (PoolGun.Contains(weaponIDNameModel))
        {
            EnableGun(weaponIDNameModel);
        }
        else
        {
            LoadingGun(weaponIDNameModel);
        }
    }

    /// <summary>
    /// Armor counterpart of ShowGunModel3d, reading the top of StackSwipeArmor.
    /// </summary>
    public void ShowArmorModel3d(string armorID, Vector3 vectorPosTargetArmor)
    {
        Debug.LogFormat("ShowArmorModel3d = {0}; {1}", armorID, vectorPosTargetArmor);
        DisableAllArmors(armorID, vectorPosTargetArmor);
        // StackSwipeArmor starts empty, so an armor id must have been pushed before this Peek.
        string curItemId = StackSwipeArmor.Peek();
        ArmoryBalanceData armorData = _staticData.GetArmorDataFromID(curItemId);
        string armorIDNameModel = armorData.model3d;
        if (PoolArmor.Contains(armorIDNameModel))
        {
            EnableArmor(armorIDNameModel);
        }
        else
        {
            LoadingArmor(armorIDNameModel);
        }
    }

    /// <summary>
    /// Camouflage swipes go straight to the camouflage model, which decides what to show next.
    /// </summary>
    private void DirectionSwipeWeaponCamouflage(FingerGestures.SwipeDirection direction)
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponCamouflageModel.SwipeCamouflage(direction);
    }

    private void DirectionSwipeArmorCamouflage(FingerGestures.SwipeDirection direction)
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.ArmorCamouflageModel.SwipeCamouflage(direction);
    }

    /// <summary>
    /// Animates the battle panels for a swipe. Up and Down use setPosBattle over 0.3 s, Left and
    /// Right use setPosBattleMode over 0.2 s. Any other direction does nothing and does not call
    /// swipeFinished.
    /// </summary>
    public void DirectionSwipeBattle(FingerGestures.SwipeDirection direction, Action swipeFinished = null)
    {
        if ((direction == FingerGestures.SwipeDirection.Up) || (direction == FingerGestures.SwipeDirection.Down))
        {
            setPosBattle(0.3f, direction, swipeFinished);
        }
        // Two separate ifs, but a direction matches at most one of them.
        if ((direction == FingerGestures.SwipeDirection.Left) || (direction == FingerGestures.SwipeDirection.Right))
        {
            setPosBattleMode(0.2f, direction, swipeFinished);
        }
    }

    /// <summary>
    /// Slides the current submenu window with a fixed 0.3 s duration.
    /// </summary>
    public void DirectionSwipeSubmenu(FingerGestures.SwipeDirection direction, Action swipeFinished = null)
    {
        SetPositionCurrentWindowSubmenu(0.3f, direction, swipeFinished);
    }

    /// <summary>
    /// Moves the window that belongs to the current lobby state. A None or DefaultNone direction
    /// snaps it home at once; a real direction slides it out 1.2 screen widths, jumps it to the
    /// other side, runs the callback, pauses half the time and slides it back linearly.
    /// </summary>
    private void SetPositionCurrentWindowSubmenu(float swipeTime, FingerGestures.SwipeDirection direction, Action swipeFinished = null)
    {
        float offsetX = Screen.width * 1.2f;
        // Directions other than Left, None and DefaultNone all slide right, because only Left
        // flips the offset.
        bool isDefaultSwhipe = (direction == FingerGestures.SwipeDirection.DefaultNone) || (direction == FingerGestures.SwipeDirection.None);
        if (direction == FingerGestures.SwipeDirection.Left)
        {
            offsetX *= -1;
        }

        Transform currentWindowTransform = GetCurrentWindowTrans();
        Vector3 currentWindowInitPosition = GetCurrentWindowInitPos();
        // States without a submenu transform, such as the battle window, end here. swipeFinished
        // is not called in that case.
        if (currentWindowTransform == null)
        {
            Debug.LogErrorFormat("SetPositionCurrentWindowSubmenu. currentWindowTransform == null!");
            return;
        }

        // Snapping still calls the callback, so callers get their completion in both modes.
        if (isDefaultSwhipe)
        {
            currentWindowTransform.localPosition = currentWindowInitPosition;
            if (swipeFinished != null)
            {
                swipeFinished();
            }
        }
        else
        {
            // A running slide is killed first, so a new swipe starts from wherever the window
            // currently is.
            if ((_submenuItemMoveSeq != null) && (_submenuItemMoveSeq.IsActive()))
            {
                _submenuItemMoveSeq.Kill();
            }
            _submenuItemMoveSeq = DOTween.Sequence();
            _submenuItemMoveSeq
                .Append
                (
                    currentWindowTransform.DOLocalMoveX(currentWindowInitPosition.x + offsetX, swipeTime).SetUpdate(UpdateType.Normal).SetEase(Ease.Linear)
                )
                .AppendCallback(() =>
                {
                    // With screen width 1000, a resting x of 0 and a Right swipe, the window moves
                    // to 1200, jumps to -1200 here, then returns to 0 after the pause.
                    currentWindowTransform.localPosition = new Vector3(currentWindowInitPosition.x - offsetX, currentWindowInitPosition.y, currentWindowInitPosition.z);

                    if (swipeFinished != null)
                    {
                        swipeFinished();
                    }
                })
                .AppendInterval(swipeTime / 2f)
                .Append
                (
                    currentWindowTransform.DOLocalMoveX(currentWindowInitPosition.x, swipeTime).SetUpdate(UpdateType.Normal).SetEase(Ease.Linear)
                );
            _submenuItemMoveSeq.Play();
        }
    }

    /// <summary>
    /// Maps the current lobby state to the transform that SetPositionCurrentWindowSubmenu moves.
    /// States without an entry, including the battle window, give null.
    /// </summary>
    private Transform GetCurrentWindowTrans()
    {
        // Reads the state from GameEnvironment's MainContext, the object Start bound as
        // MainContext. A null state is treated as the profile window.
        StateTypeLobby type = (MonoBehaviourSingleton<GameEnvironment>.Instance.MainContext.CurrentState != null) ?
            MonoBehaviourSingleton<GameEnvironment>.Instance.MainContext.CurrentState.State : StateTypeLobby.MyProfileContextLobby;
        Transform res = null;
        switch (type)
        {
            case StateTypeLobby.ShopContextLobby:
                res = TargetShop;
                break;
            case StateTypeLobby.MyProfileContextLobby:
                res = TargetProfile;
                break;
            case StateTypeLobby.SquardContextLobby:
                res = TargetSquard;
                break;
            case StateTypeLobby.InBattleContextLobby:
                break;
            case StateTypeLobby.EquipmentContextLobby:
                res = TargetArmor;
                break;
            case StateTypeLobby.WeaponContextLobby:
                res = TargetGun;
                break;
            default:
                break;
        }
        return res;
    }

    /// <summary>
    /// Resting position that matches GetCurrentWindowTrans. Only shop, profile and squad have saved
    /// positions; equipment, weapon and every other state give Vector3.zero.
    /// </summary>
    private Vector3 GetCurrentWindowInitPos()
    {
        Vector3 res = Vector3.zero;
        StateTypeLobby type = (MonoBehaviourSingleton<GameEnvironment>.Instance.MainContext.CurrentState != null) ?
            MonoBehaviourSingleton<GameEnvironment>.Instance.MainContext.CurrentState.State : StateTypeLobby.MyProfileContextLobby;
        switch (type)
        {
            case StateTypeLobby.ShopContextLobby:
                res = _targetShopVector;
                break;
            case StateTypeLobby.MyProfileContextLobby:
                res = _targetProfileVector;
                break;
            case StateTypeLobby.SquardContextLobby:
                res = _targetSquardVector;
                break;
            case StateTypeLobby.InBattleContextLobby:
                break;
            case StateTypeLobby.EquipmentContextLobby:
                break;
            case StateTypeLobby.WeaponContextLobby:
                break;
            default:
                break;
        }
        return res;
    }

    /// <summary>
    /// Rotates the visible gun or armor model by drag distance. The gun turns around Y and tilts
    /// around Z within ±45°, while armor only turns around Y. When the drag ends, an inertia
    /// coroutine keeps the spin going.
    /// </summary>
    private void OnDrag(DragGesture gesture)
    {
        Vector2 delta = gesture.DeltaMove;
        Transform item = null;
        bool isTopOrBottomRotation = false;
        // The gun takes priority if both flags are set.
        if (MainContext.IsShowTargetGun)
        {
            item = TargetGun;
        }
        else if (MainContext.IsShowTargetArmor)
        {
            item = TargetArmor;
        }
        // Armor is turned only around its vertical axis, so its tilt is forced to 0 and its
        // vertical delta is dropped before inertia.
        if (item == TargetArmor)
        {
            isTopOrBottomRotation = true;
        }

        if (item)
        {
            Vector3 localRotation = item.rotation.eulerAngles;
            // Drag pixels are divided by 7: a horizontal move of 14 turns the model by -2° around
            // Y, and a vertical move of 14 tilts it by -2° around Z.
            float valueZ = localRotation.z - delta.y / 7;
            // The gun's tilt is clamped between minAngleX and maxAngleX. Armor gets 0 regardless
            // of the drag.
            valueZ = isTopOrBottomRotation ? 0 : Utils.ClampAngle(valueZ, minAngleX, maxAngleX);
            item.rotation = Quaternion.Euler(0f, localRotation.y - delta.x / 7, valueZ);
        }

        if (isTopOrBottomRotation)
        {
            delta.y = 0;
        }

        // Inertia starts with the last frame's delta, which for armor has had its Y part zeroed
        // above.
        if (gesture.Phase == ContinuousGesturePhase.Ended)
        {
            StartCoroutine(Inertia(item, delta));
        }
    }

    /// <summary>
    /// Keeps rotating for 0.5 s after a drag ends. The rotation per frame is delta times the frame
    /// time, and delta shrinks by 10% each frame.
    /// </summary>
    private IEnumerator Inertia(Transform item, Vector2 delta)
    {
        float timeForInertia = 0.5f;
        float timeStamp = Time.time + timeForInertia;
        // The loop runs by elapsed time, so the length stays 0.5 s regardless of frame rate. The
        // decay is per frame, so the total spin still depends on the frame rate.
        while (timeStamp > Time.time)
        {
            float valueZ = item.rotation.eulerAngles.z - delta.y * Time.deltaTime;
            valueZ = Utils.ClampAngle(valueZ, minAngleX, maxAngleX);
            item.rotation = Quaternion.Euler(0f, item.rotation.eulerAngles.y - delta.x * Time.deltaTime, valueZ);
            // At 60 fps with delta.x = 300, the first frame turns the model by 5°, the next by
            // 4.5°, and so on.
            delta *= 0.9f;
            yield return null;
        }
    }

    /// <summary>
    /// Shown at Start: if the lobby model still has a battle result to show, the result window is
    /// prepared and made visible.
    /// </summary>
    private void СheckAwardBattle()
    {
        Debug.Log("СheckAwardBattle");
        // The lobby model decides whether a result is pending, for example after returning from a
        // battle.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.IsShowingBattleResult())
        {
            Debug.Log("IsShowingBattleResult");
            BattleResultContextController.InitWindow();
            MainContext.IsShowBattleResult = true;
        }
    }

    /// <summary>
    /// Handles a rank-up. It logs an analytics event, opens the new rank window with bonuses and
    /// unlocks, and rechecks offers, locked windows and abilities. The rank itself is applied only
    /// when the window closes.
    /// </summary>
    public void OnAwardRank(RanksBalanceData awardRank)
    {
        // The parameter key is built from the level: rank 7 sends "Level7", with an event value of
        // 1.
        CustomEventDelegate.OnEvent(new CEAnalytics { EventName = AnalyticsEventName.LevelUp_v1, IsHasEventValue = true, Parameters = new Dictionary<string, object> { { string.Format("Level{0}", awardRank.lvl), null } }, EventValue = 1 });
        MsgAwardLevel.Open(
            Localization.CheckKey("TK_GOTNEWRANK_TITLE").ToUpper(),
            awardRank.lvl,
            Localization.CheckKey("TK_GOTNEWRANK_DESC").ToUpper(),
            Localization.CheckKey("TK_GOTNEWRANK_UNLOCKED_DESC").ToUpper(),
            awardRank.bonusReal.ToString(),
            awardRank.bonusMoney.ToString(),
            awardRank.bonusTickets.ToString(),
            FindUnlocksDataByLevel(awardRank.lvl),
            () =>
            {
                TutorialLobbyManager.Instance.ApplyNewRank(awardRank.lvl);
                ApplyNewRank(awardRank);
            }
        );
        // These three checks run right away, not after the window closes, so offers, locks and
        // ability windows update while the rank window is still open.
        MonoBehaviourSingleton<GameEnvironment>.Instance.OfferModel.CheckoutAvailableOffers();
        CheckLockedContent();
        CheckAbility(awardRank.lvl);
    }

    /// <summary>
    /// Runs after the rank window closes. It announces what the new rank opens (squad, tournaments,
    /// achievements, daily quests) and then applies the rank award to the player entity.
    /// </summary>
    private void ApplyNewRank(RanksBalanceData awardRank)
    {
        IPlayerEntity curPlayerEntity = _playerEntity;
        int awardRankLevel = awardRank.lvl;
        if (awardRankLevel == _staticData.GetSettings().lobby.unlockLevelSquad)
        {
            MsgInfo.Open(
                string.Empty,
                Localization.CheckKey("TK_SQUAD_AVAILABLE_DESC"),
                () =>
                {
                    StartBlinkUnlockedButton(LobbyUnlockBlinkButtonType.Squad);
                },
                () =>
                {
                    StartBlinkUnlockedButton(LobbyUnlockBlinkButtonType.Squad);
                },
                string.Empty
            );
        }
        // The tournaments window opens at the lowest unlockLevel among the rating entries in
        // static data.
        if (awardRankLevel == _staticData.GetRatingsData().Min(rating => rating.unlockLevel))
        {
            Debug.Log("MsgUnlockTournaments");
            MsgUnlockTournaments.Open(
                Localization.CheckKey("TK_CUPS_AVAILABLE_TITLE"),
                Localization.CheckKey("TK_CUPS_AVAILABLE_DESC"),
                Localization.CheckKey("TK_CUPS_AVAILABLE_INFO"),
                () =>
                {
                    StartBlinkUnlockedButton(LobbyUnlockBlinkButtonType.Cups);
                },
                () =>
                {
                    StartBlinkUnlockedButton(LobbyUnlockBlinkButtonType.Cups);
                },
                string.Empty
            );
        }
        if (awardRankLevel == _staticData.GetSettings().player.minLevelAchievements)
        {
            StartBlinkUnlockedButton(LobbyUnlockBlinkButtonType.Achievements);
        }
        if (awardRankLevel == _staticData.GetSettings().player.minLevelDailyQuests)
        {
            MsgInfo.Open(
                string.Empty,
                Localization.CheckKey("TK_DAILY_QUESTS_AVAILABLE_DESC"),
                () =>
                {
                    MyProfileContextController.SelectTabSubMenu(SubTabType.dailyQuests);
                },
                () => { },
                string.Empty
            );
        }
        // The award is applied last, after the windows above have been queued.
        curPlayerEntity.ApplyAwardRank(awardRank);
    }

    /// <summary>
    /// Dispatches a submenu tab click to the controller of the current lobby state. ID is passed
    /// through as the tab index, and idObject is used only in the weapon and equipment windows,
    /// where it names the clicked item or camouflage.
    /// </summary>
    public void ChooseTab(int ID, string idObject = "")
    {
        switch (MainContext.CurrentState.State)
        {
            case StateTypeLobby.ShopContextLobby:
                ShopController.ChooseTabByIndex(ID);
                break;
            case StateTypeLobby.MyProfileContextLobby:
                MyProfileContextController.SelectSubmenuItem(ID, FingerGestures.SwipeDirection.DefaultNone, TournamentId.NONE);
                break;
            case StateTypeLobby.InBattleContextLobby:
                InBattleContextController.SelectTabSubMenu(ID, FingerGestures.SwipeDirection.DefaultNone);
                break;
            case StateTypeLobby.SquardContextLobby:
                SquadContextController.SelectTabSubMenu(ID, FingerGestures.SwipeDirection.DefaultNone);
                break;
            case StateTypeLobby.StatisticPlayerContextLobby:
                // The weapon and armor statistics checks are independent ifs, so if both flags are
                // set both tabs are selected.
                if (MainContext.StatisticPlayerContextLobby.IsWeaponStatisticShow)
                {
                    StatisticPlayerContextController.SelectTabSubMenuWeapon(ID, FingerGestures.SwipeDirection.DefaultNone);
                }
                if (MainContext.StatisticPlayerContextLobby.IsArmorStatisticShow)
                {
                    StatisticPlayerContextController.SelectTabSubMenuArmor(ID, FingerGestures.SwipeDirection.Left);
                }
                break;
            case StateTypeLobby.StatitsticAnotherPlayerContextLobby:
                if (MainContext.StatitsticAnotherPlayerContextLobby.IsWeaponStatisticShow)
                {
                    StatitsticAnotherPlayerContextController.SelectTabSubMenuWeapon(ID, FingerGestures.SwipeDirection.DefaultNone);
                }
                if (MainContext.StatitsticAnotherPlayerContextLobby.IsArmorStatisticShow)
                {
                    StatitsticAnotherPlayerContextController.SelectTabSubMenuArmor(ID, FingerGestures.SwipeDirection.DefaultNone);
                }
                break;
            case StateTypeLobby.WeaponContextLobby:
                // Without the camouflage view, the click selects a weapon; with it, it selects a
                // camouflage. The equipment case below follows the same pattern.
                if (!WeaponContextController.GetShowCamouflage())
                {
                    MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.ClickWeapon(idObject, false);
                }
                else
                {
                    MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.WeaponLobbyModel.WeaponCamouflageModel.ClickCamouflage(idObject);
                }
                break;
            case StateTypeLobby.EquipmentContextLobby:
                if (!EquipmentContextController.GetShowCamouflage())
                {
                    MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.ClickArmor(idObject, false);
                }
                else
                {
                    MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.ArmorLobbyModel.ArmorCamouflageModel.ClickCamouflage(idObject);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A tap on TapArea raises ActionClickButtonBattleContextDisable. Taps are ignored while a
    /// modal window is open, when they hit nothing, or when they hit another object.
    /// </summary>
    private void OnTap(TapGesture gesture)
    {
        if (ModaleWindowsController.Instance.IsActiveModaleWindow)
        {
            return;
        }

        // A tap with no selected object does nothing.
        if (gesture.Selection)
        {
            if (gesture.Selection != TapArea)
            {
                return;
            }

            // Only taps on TapArea reach this action.
            ActionClickButtonBattleContextDisable();
        }
    }

    /// <summary>
    /// Pinch zoom for presentation mode. The pinch distance in centimeters adds to the clamped
    /// target scale, and the current scale eases toward it with a damping factor of 12.
    /// </summary>
    private void OnPinch(PinchGesture gesture)
    {
        float percentSpeed = 1f, timeToDamp = 12;
        // The target is updated even outside presentation mode; only the scaling below is gated.
        IdealScaleAmount += percentSpeed * gesture.Delta.Centimeters();
        // Scaling only happens while the presentation view is active.
        if (MainContext.IsPresentation)
        {
            if (timeToDamp > 0)
            {
                if (MainContext.WeaponContextLobby.IsShow)
                {
                    // With _scaleAmount = 1, target = 1.5 and a frame time of 0.02 s, the lerp
                    // factor is 0.24, giving 1.12 for this gesture update.
                    SetScaleAmount(TargetGun, Mathf.Lerp(_scaleAmount, IdealScaleAmount, Time.deltaTime * timeToDamp));
                }
                if (MainContext.EquipmentContextLobby.IsShow)
                {
                    SetScaleAmount(TargetArmor, Mathf.Lerp(_scaleAmount, IdealScaleAmount, Time.deltaTime * timeToDamp));
                }
                // The player statistics window scales the gun target, not the armor target.
                if (MainContext.StatisticPlayerContextLobby.IsShow)
                {
                    SetScaleAmount(TargetGun, Mathf.Lerp(_scaleAmount, IdealScaleAmount, Time.deltaTime * timeToDamp));
                }
            }
            else
            {
                _scaleAmount = IdealScaleAmount;
            }
        }
    }

    /// <summary>
    /// Applies a zoom factor to a target transform. The value is clamped to [1, 2] and the
    /// transform is only touched when the clamped value differs from the last one applied.
    /// </summary>
    private void SetScaleAmount(Transform item, float value)
    {
        value = Mathf.Clamp(value, minScaleAmount, maxScaleAmount);

        // Skipping equal values avoids rewriting localScale when the pinch is already at a limit.
        if (value != _scaleAmount)
        {
            _scaleAmount = value;

            // The scale is the presentation-start scale times the factor, then multiplied per axis
            // by the weights: a base of (1, 1, 1) and a factor of 1.12 give (1.12, 1.12, 1.12).
            Vector3 targetScale = _scaleAmount * _baseScale;
            targetScale.x *= _scaleWeights.x;
            targetScale.y *= _scaleWeights.y;
            targetScale.z *= _scaleWeights.z;

            item.localScale = targetScale;
        }
    }

    /// <summary>
    /// Applies the texture of a weapon camouflage from static data. Unknown ids are only logged.
    /// </summary>
    public void SetСamouflageWeapon(string camouflageId)
    {
        WeaponCamouflagesBalanceData camouflageData = _staticData.GetWeaponCamouflagesFromID(camouflageId);
        if (camouflageData != null)
        {
            setСamouflage(camouflageData.texture);
            return;
        }
        Debug.LogError("camouflage static data not found for camouflageId = " + camouflageId);
    }

    /// <summary>
    /// Armor camouflage counterpart. It also ends up in setСamouflage.
    /// </summary>
    public void SetСamouflageArmor(string camouflageId)
    {
        ArmoryCamouflagesBalanceData camouflageData = _staticData.GetArmoryCamouflagesFromID(camouflageId);
        if (camouflageData != null)
        {
            setСamouflage(camouflageData.texture);
            return;
        }
        Debug.LogError("camouflage static data not found for camouflageId = " + camouflageId);
    }

    /// <summary>
    /// Sends the texture to the PrefabWeaponLogic found in the scene. Both weapon and armor
    /// camouflage use this path. If none is found, nothing happens.
    /// </summary>
    private void setСamouflage(string camouflageTexture)
    {
        // FindObjectOfType returns one active instance, so the visible model is expected to be the
        // only active one.
        PrefabWeaponLogic weaponRotator = FindObjectOfType<PrefabWeaponLogic>();
        if (weaponRotator)
        {
            weaponRotator.SetСamouflageTexture(camouflageTexture);
        }
    }

    /// <summary>
    /// Resets the found model's camouflage to its default texture. If no model is found, nothing
    /// happens.
    /// </summary>
    public void SetСamouflageDefault()
    {
        PrefabWeaponLogic weaponRotator = FindObjectOfType<PrefabWeaponLogic>();
        if (weaponRotator)
        {
            weaponRotator.SetСamouflageDefault();
        }
    }

    /// <summary>
    /// Scrolls the squad chat to its newest message once the layout has caught up with the new
    /// content.
    /// </summary>
    private IEnumerator SetSquadChatScrollToBottom()
    {
        // The layout rebuild runs as its own coroutine, in parallel with this one.
        StartCoroutine(Utils.RebuildLayoutGroups(SquadChatScrollrect.GetComponent<RectTransform>(), false));
        yield return null;
        yield return null;
        // Waiting two frames and then for the end of a frame gives the rebuild time to resize the
        // content before scrolling.
        yield return new WaitForEndOfFrame();
        // A verticalNormalizedPosition of 0 is the bottom of a ScrollRect.
        SquadChatScrollrect.verticalNormalizedPosition = 0f;
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// Clears the input field and scrolls to the bottom, so the sent message is visible.
    /// </summary>
    public void SendSquadChatMessage()
    {
        SquadChatInputField.text = string.Empty;
        StartCoroutine(SetSquadChatScrollToBottom());
    }

    /// <summary>
    /// Scrolls the squad chat down for an incoming message.
    /// </summary>
    public void GetSquadChatMessage()
    {
        StartCoroutine(SetSquadChatScrollToBottom());
    }

    private IEnumerator SetPublicChatScrollToBottom()
    {
        StartCoroutine(Utils.RebuildLayoutGroups(PublicChatScrollrect.GetComponent<RectTransform>(), false));
        yield return null;
        yield return null;
        yield return new WaitForEndOfFrame();
        PublicChatScrollrect.verticalNormalizedPosition = 0f;
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// Scrolls the public chat down for an incoming message.
    /// </summary>
    public void GetPublicChatMessage()
    {
        StartCoroutine(SetPublicChatScrollToBottom());
    }

    /// <summary>
    /// Shows a squad by id. For the player's own squad it switches to the squad window if needed;
    /// any other squad is requested from the squad model and shown when ShowFoundSquad receives it.
    /// </summary>
    public void ViewFoundSquad(string squadId)
    {
        Debug.LogFormat("ViewFoundSquad. squadId: [{0}]", squadId);
        // The own-squad id is compared with string.Equals, so the ids must match exactly.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.GetMySquadId().Equals(squadId))
        {
            if (MainContext.CurrentState.State != StateTypeLobby.SquardContextLobby)
            {
                MainContext.GoToState(StateTypeLobby.SquardContextLobby, 0);
            }
        }
        else
        {
            // One-shot handler: it is attached just before the request and ShowFoundSquad detaches
            // it.
            MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionShowAnotherSquad += ShowFoundSquad;
            MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ShowSquad(squadId, false);
        }
    }

    /// <summary>
    /// Receives the requested squad, detaches itself, switches to the squad view state and fills it
    /// with the squad and its members.
    /// </summary>
    private void ShowFoundSquad(SquadLobbyData squadShow)
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionShowAnotherSquad -= ShowFoundSquad;
        MainContext.GoToState(StateTypeLobby.ViewSquadContextLobby, -1);
        ViewSquadContextController.OpenViewSquad(squadShow.data, squadShow.dataUsers);
    }

    /// <summary>
    /// Maps a notice click to the window it refers to. Buy, DailyQuestDone and FinishAllDailyQuest
    /// do nothing, and any value not listed throws.
    /// </summary>
    public void ClickNotice(TypeNotice typeNotice)
    {
        switch (typeNotice)
        {
            case TypeNotice.EndUpgradeWeapon:
                MainContext.OnWeaponWindowClick();
                break;
            case TypeNotice.EndUpgradeArmor:
                MainContext.OnEquipmentWindowClick();
                break;
            case TypeNotice.AchievementDone:
                MainContext.GoToState(StateTypeLobby.MyProfileContextLobby, 3);
                break;
            case TypeNotice.Buy:
                break;
            case TypeNotice.JoinCommandBattle:
                MainContext.OnInBattleWindowClick();
                break;
            case TypeNotice.ExpiredCamouflageArmor:
                MainContext.OnEquipmentWindowClick();
                break;
            case TypeNotice.ExpiredCamouflageWeapon:
                MainContext.OnWeaponWindowClick();
                break;
            case TypeNotice.DailyQuestDone:
                break;
            case TypeNotice.FinishAllDailyQuest:
                break;
            case TypeNotice.NewMessageInClanChat:
                MainContext.OnSquadChatWindowClick();
                break;
            case TypeNotice.KikedSquad:
                MainContext.OnSquardWindowClick();
                break;
            case TypeNotice.NewLevelArmor:
                MainContext.OnEquipmentWindowClick();
                break;
            case TypeNotice.NewLevelWeapon:
                MainContext.OnWeaponWindowClick();
                break;
            case TypeNotice.NewLevelMaps:
                MainContext.OnInBattleWindowClick();
                break;
            case TypeNotice.DecreaseOfferCount:
                MainContext.OnMyProfileWindowClick();
                break;
            default:
                // Throws ArgumentOutOfRangeException with the notice value, so new TypeNotice
                // values must be added here.
                throw new ArgumentOutOfRangeException("state", typeNotice, null);
        }
    }

    /// <summary>
    /// Marks the language item with the matching Id as chosen and clears all others. If none
    /// matches, every item ends up unchosen.
    /// </summary>
    public void ActivateLanguageButton(int LanguageButtonId)
    {
        foreach (SettingsLanguageItemData item in MainContext.SettingsContextLobby.ItemsLanguageFlags)
        {
            if (item.Id != LanguageButtonId)
            {
                item.IsChoosen = false;
            }
            else
            {
                item.IsChoosen = true;
            }
        }
    }

    /// <summary>
    /// Same selection, matched by language code instead of Id.
    /// </summary>
    public void ActivateLanguageButton(string languageCode)
    {
        foreach (SettingsLanguageItemData item in MainContext.SettingsContextLobby.ItemsLanguageFlags)
        {
            if (item.LanguageCode != languageCode)
            {
                item.IsChoosen = false;
            }
            else
            {
                item.IsChoosen = true;
            }
        }
    }

    /// <summary>
    /// Finds the animation data for the visible gun: the id of the active child that carries
    /// InfoGunPrefab, looked up in the weapon animation list. Presentation uses it to animate the
    /// view change.
    /// </summary>
    private AnimationsData getActiveObjectInTargetGun()
    {
        int count = TargetGun.childCount;
        string animID = string.Empty;
        int countAnim = 0;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Transform curAnimTrs = TargetGun.GetChild(i);
                InfoGunPrefab curAnim = curAnimTrs.GetComponent<InfoGunPrefab>();
                // Inactive children and children without InfoGunPrefab are skipped. If several are
                // active, the last one in child order wins.
                if (curAnimTrs.gameObject.activeSelf && (curAnim != null))
                {
                    animID = curAnim.weaponId;
                    countAnim++;
                }
            }
        }
        // More than one active gun is logged as an error but still returns a result.
        if (countAnim > 1)
        {
            Debug.LogError("Too many open objects in TargetGun!");
        }
        // With no active gun the id stays empty, and List.Find returns null unless an entry has an
        // empty id.
        return AnimationsManager.animationsData.Find(f => f.id == animID);
    }

    /// <summary>
    /// Armor counterpart of getActiveObjectInTargetGun, using InfoArmorPrefab and the armor
    /// animation list.
    /// </summary>
    private AnimationsData getActiveObjectInTargetArmor()
    {
        int count = TargetArmor.childCount;
        string animID = string.Empty;
        int countAnim = 0;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                Transform curAnimTrs = TargetArmor.GetChild(i);
                InfoArmorPrefab curAnim = curAnimTrs.GetComponent<InfoArmorPrefab>();
                if (curAnimTrs.gameObject.activeSelf && (curAnim != null))
                {
                    animID = curAnim.armorId;
                    countAnim++;
                }
            }
        }
        if (countAnim > 1)
        {
            Debug.LogError("Too many open objects in TargetArmor!");
        }
        return AnimationsManager.animationsArmorData.Find(f => f.id == animID);
    }

    /// <summary>
    /// Enters or leaves the close-up presentation view. It swaps the gesture objects, fades the
    /// panel mask and animates the visible gun or armor between its normal pose and the
    /// presentation pose.
    /// </summary>
    public void Presentation(bool IsPresentation)
    {
        if (!HasInstanceMainContext)
        {
            return;
        }

        // In presentation, drag and pinch are active and swipe is off. Leaving reverses this.
        DragObject.SetActive(IsPresentation);
        PinchObject.SetActive(IsPresentation);
        SwipeObject.SetActive(!IsPresentation);

        if (IsPresentation)
        {
            // Alpha 0 hides the panel mask during presentation, and leaving sets it back to 1.
            MainContextController.PanelMask.alpha = 0;
            StateAnimationsWeapon target = StateAnimationsWeapon.shop;
            StateAnimationsWeapon targetMode = StateAnimationsWeapon.show;
            // From statistics windows the model animates from the statistics pose instead of the
            // shop pose.
            if (MainContext.StatisticPlayerContextLobby.IsWeaponStatisticShow || MainContext.StatisticPlayerContextLobby.IsArmorStatisticShow)
            {
                target = StateAnimationsWeapon.statistic;
            }
            if (TargetGun.gameObject.activeInHierarchy)
            {
                AnimationsManager.ChangeView(getActiveObjectInTargetGun(), target, targetMode, HalfTimeAnimationsWeaponSwipe, TargetGun);
                // The current scale becomes the zoom base, and the target is reset to the current
                // factor so the first pinch starts from it. If both targets are active, the armor
                // values are the ones kept.
                _baseScale = TargetGun.localScale;
                IdealScaleAmount = _scaleAmount;
            }
            if (TargetArmor.gameObject.activeInHierarchy)
            {
                AnimationsManager.ChangeView(getActiveObjectInTargetArmor(), target, targetMode, HalfTimeAnimationsWeaponSwipe, TargetArmor);
                _baseScale = TargetArmor.localScale;
                IdealScaleAmount = _scaleAmount;
            }
        }
        else
        {
            // Leaving presentation animates from the current pose back to the shop or statistics
            // pose. The zoom state is not reset here.
            MainContextController.PanelMask.alpha = 1;
            StateAnimationsWeapon startShowActive = StateAnimationsWeapon.current;
            StateAnimationsWeapon target = StateAnimationsWeapon.shop;
            if (MainContext.StatisticPlayerContextLobby.IsWeaponStatisticShow || MainContext.StatisticPlayerContextLobby.IsArmorStatisticShow)
            {
                target = StateAnimationsWeapon.statistic;
            }
            if (TargetGun.gameObject.activeInHierarchy)
            {
                AnimationsManager.ChangeView(getActiveObjectInTargetGun(), startShowActive, target, HalfTimeAnimationsWeaponSwipe, TargetGun);
            }
            if (TargetArmor.gameObject.activeInHierarchy)
            {
                AnimationsManager.ChangeView(getActiveObjectInTargetArmor(), startShowActive, target, HalfTimeAnimationsWeaponSwipe, TargetArmor);
            }
        }
    }

    /// <summary>
    /// Opens the shop if it is not already showing, then selects the tab for the given type.
    /// </summary>
    public void GoToShopWindow(SubTabType windowType)
    {
        if (!MainContext.ShopContextLobby.IsShow)
        {
            MainContext.OnShopClick();
        }
        ShopController.ChooseTabByType(windowType);
    }

    public void GoToShopWindowMoney()
    {
        GoToShopWindow(SubTabType.money);
    }

    /// <summary>
    /// The gold button opens the SubTabType.real tab.
    /// </summary>
    public void GoToShopWindowGold()
    {
        GoToShopWindow(SubTabType.real);
    }

    /// <summary>
    /// Window shown when the player lacks money. GoToShopWindow is passed as its action together
    /// with SubTabType.money.
    /// </summary>
    public void OpenWindowNotEnoughResourceMoney()
    {
        MsgNotEnoughResource.Open(
            Localization.CheckKey("TK_QUESTION_NOTHAVERESOURCE_TITLE"),
            Localization.CheckKey("TK_QUESTION_NOTHAVEMONEY_DESC"),
            SubTabType.money,
            GoToShopWindow,
            null
        );
    }

    public void OpenWindowNotEnoughResourceReal()
    {
        MsgNotEnoughResource.Open(
            Localization.CheckKey("TK_QUESTION_NOTHAVERESOURCE_TITLE"),
            Localization.CheckKey("TK_QUESTION_NOTHAVEREAL_DESC"),
            SubTabType.real,
            GoToShopWindow,
            null
        );
    }

    /// <summary>
    /// Tells the player they were removed from their squad. Closing the window does nothing
    /// further.
    /// </summary>
    private void OnKickMeFromSquad()
    {
        Debug.Log("OnKickMeFromSquad");
        MsgYouKickedFromSquad.Open(
            Localization.CheckKey("TK_SQUAD_EXPELED_TITLE"),
            Localization.CheckKey("TK_SQUAD_EXPELED_DESC"),
            () => {}
        );
    }

    /// <summary>
    /// Shows the daily visit reward for a day number with a strip of neighbouring days, and applies
    /// the reward when the window closes. Negative day numbers are ignored, and a day without
    /// static data only logs an error.
    /// </summary>
    private void OnDailyVisitAward(int dayNumber)
    {
        Debug.LogFormat("OnDailyVisitAward. dayNumber == {0}", dayNumber);
        // A negative dayNumber means there is nothing to award.
        if (dayNumber < 0)
        {
            return;
        }

        DailyVisitAwardsBalanceData visitAwardData = _staticData.GetDailyVisitAwardDataByDay(dayNumber);
        if (visitAwardData != null)
        {
            List<DailyBonusSlotData> slotsData = GetDailyBonusSlotsData(dayNumber);
            // Only slots after today can be flagged as anniversaries, and the first one found in
            // the strip counts.
            DailyBonusSlotData anniversaryData = slotsData.Find(slot => slot.IsAnniversary && slot.DayNumberInt > dayNumber);
            // With today = 3 and the next anniversary on day 10, the window shows 7 days. Without
            // an anniversary in the strip it gets -1.
            int daysUntilAnniversary = (anniversaryData == null) ? -1 : anniversaryData.DayNumberInt - dayNumber;
            MsgDailyVisitAward.Open(   
                Localization.CheckKey("TK_DAILY_VISIT_BONUS_TITLE").ToUpper(),
                Localization.CheckKey("TK_DAILY_VISIT_BONUS_DESC").ToUpper(),
                daysUntilAnniversary,
                dayNumber,
                slotsData,
                () =>
                {
                    // The reward is applied only when the window closes.
                    _playerEntity.ApplyDailyVisitAward(visitAwardData);
                }
            );
        }
        else
        {
            Debug.LogErrorFormat("OnDailyVisitAward. Error: visitAwardBalanceData == null for day: {0}", dayNumber);
        }
    }

    /// <summary>
    /// Collects what a rank level opens for the rank window: at most one weapon, one armor, one
    /// weapon camouflage and one armor camouflage, each the first static entry whose unlockLevel
    /// equals the level.
    /// </summary>
    private List<UnlockItemDataContext> FindUnlocksDataByLevel(int rankLevel)
    {
        List<UnlockItemDataContext> res = new List<UnlockItemDataContext>();

        WeaponBalanceData newWeapon = null;
        ReadOnlyCollection<WeaponBalanceData> weaponsList = _staticData.GetWeaponData();
        List<CustomPlayerDataWeapon> ownWeaponsList = _playerEntity.GetData().weapon;
        foreach (WeaponBalanceData weapon in weaponsList)
        {
            // Weapons the player already owns are skipped with an error log, and the search moves
            // on to the next weapon of the same level.
            if (weapon.unlockLevel == rankLevel)
            {
                bool isnNewWeapon = true;
                foreach (CustomPlayerDataWeapon ownWeaponId in ownWeaponsList)
                {
                    if (weapon.id == ownWeaponId.weaponId)
                    {
                        isnNewWeapon = false;
                        Debug.LogError("Error! Already have " + ownWeaponId.weaponId + " but unlocked just now!");
                    }
                }
                if (isnNewWeapon)
                {
                    newWeapon = weapon;
                    break;
                }
            }
        }
        if (newWeapon != null)
        {
            // The item's button is active only after the lobby tutorial is complete.
            res.Add(new UnlockItemDataContext()
            {
                ImageItem = spritesLobbyContainer.GetWeaponSprite(newWeapon.id),
                NameText = string.Format("{0}", Localization.CheckKey(newWeapon.name)).ToUpper(),
                TypeText = string.Format("{0}", Localization.CheckKey("TK_WEAPON_NAME")).ToUpper(),
                IsCamouflageTexture = false,
                UnlockType = ItemUnlockType.Weapon,
                ItemId = newWeapon.id,
                IsActiveButton = TutorialLobbyManager.Instance.IsTutorialComplete()
            });
        }

        ArmoryBalanceData newArmor = null;
        ReadOnlyCollection<ArmoryBalanceData> armorsList = _staticData.GetArmorData();
        List<CustomPlayerDataArmor> ownArmorList = _playerEntity.GetData().armory;
        foreach (ArmoryBalanceData armor in armorsList)
        {
            if (armor.unlockLevel == rankLevel)
            {
                bool isnNewArmor = true;
                foreach (CustomPlayerDataArmor ownArmorId in ownArmorList)
                {
                    if (armor.id == ownArmorId.armorId)
                    {
                        isnNewArmor = false;
                        Debug.LogError("Error! Already have " + ownArmorId.armorId + " but unlocked just now!");
                    }
                }
                if (isnNewArmor)
                {
                    newArmor = armor;
                    break;
                }
            }
        }
        if (newArmor != null)
        {
            res.Add(new UnlockItemDataContext()
            {
                ImageItem = spritesLobbyContainer.GetEquipmentSprite(newArmor.id),
                NameText = string.Format("{0}", Localization.CheckKey(newArmor.name)).ToUpper(),
                TypeText = string.Format("{0}", Localization.CheckKey("TK_EQUIPMENT_NAME")).ToUpper(),
                IsCamouflageTexture = false,
                UnlockType = ItemUnlockType.Equipment,
                ItemId = newArmor.id,
                IsActiveButton = TutorialLobbyManager.Instance.IsTutorialComplete()
            });
        }

        // Camouflages are not checked against ownership; the first one of the level is taken.
        WeaponCamouflagesBalanceData weaponCam = null;
        ReadOnlyCollection<WeaponCamouflagesBalanceData> weaponCamList = _staticData.GetWeaponCamouflages();
        foreach (WeaponCamouflagesBalanceData wCam in weaponCamList)
        {
            if (wCam.unlockLevel == rankLevel)
            {
                weaponCam = wCam;
                break;
            }
        }
        if (weaponCam != null)
        {
            // Camouflage rows use a texture instead of a sprite. The texture is the environment's
            // camouflage whose CamouflageType name equals the balance entry's texture string.
            res.Add(new UnlockItemDataContext()
            {
                ImageItem = null,
                NameText = string.Format("{0}", Localization.CheckKey(weaponCam.name)).ToUpper(),
                TypeText = string.Format("{0}", Localization.CheckKey("TK_CAMOUFLAGE_WEAPON_NAME")).ToUpper(),
                CamouflageIconTexture = MonoBehaviourSingleton<GameEnvironment>.Instance.GetCamouflagesData().Find(f => f.CamouflageType.ToString() == weaponCam.texture).CamouflageTexture,
                IsCamouflageTexture = true,
                UnlockType = ItemUnlockType.WeaponCamouflage,
                ItemId = weaponCam.id,
                IsActiveButton = TutorialLobbyManager.Instance.IsTutorialComplete()
            });
        }

        // Armor camouflage lookup, matching the weapon camouflage one above.
        ArmoryCamouflagesBalanceData equipmentCam = null;
        ReadOnlyCollection<ArmoryCamouflagesBalanceData> armorCamList = _staticData.GetArmoryCamouflages();
        foreach (ArmoryCamouflagesBalanceData aCam in armorCamList)
        {
            if (aCam.unlockLevel == rankLevel)
            {
                equipmentCam = aCam;
                break;
            }
        }
        if (equipmentCam != null)
        {
            res.Add(new UnlockItemDataContext()
            {
                ImageItem = null,
                NameText = string.Format("{0}", Localization.CheckKey(equipmentCam.name)).ToUpper(),
                TypeText = string.Format("{0}", Localization.CheckKey("TK_CAMOUFLAGE_ARMOR_NAME")).ToUpper(),
                CamouflageIconTexture = MonoBehaviourSingleton<GameEnvironment>.Instance.GetCamouflagesData().Find(f => f.CamouflageType.ToString() == equipmentCam.texture).CamouflageTexture,
                IsCamouflageTexture = true,
                UnlockType = ItemUnlockType.EquipmentCamouflage,
                ItemId = equipmentCam.id,
                IsActiveButton = TutorialLobbyManager.Instance.IsTutorialComplete()
            });
        }

        return res;
    }

    /// <summary>
    /// Turns unlock ids into display rows. Each id is tried as armor, weapon, avatar, emblem,
    /// weapon camouflage and armor camouflage, in that order, and the first kind that matches is
    /// used. Ids matching nothing are skipped.
    /// </summary>
    private List<UnlockItemDataContext> CreateUnlocksData(List<string> unlocksList, bool isCheckUnlockedAlready = false)
    {
        // A null or empty input gives null, not an empty list, so callers check for null.
        if ((unlocksList == null) || (unlocksList.Count <= 0))
        {
            return null;
        }

        List<UnlockItemDataContext> res = new List<UnlockItemDataContext>();
        IStaticData staticData = _staticData;
        foreach (string unlockId in unlocksList)
        {
            ArmoryBalanceData armorData = staticData.GetArmorDataFromID(unlockId);
            // When isCheckUnlockedAlready is set, ids the player has already unlocked are dropped,
            // so only new content is listed.
            if (isCheckUnlockedAlready && !_playerEntity.IsLockedContent(unlockId))
            {
                continue;
            }
            // Armor and weapon rows set UnlockType and ItemId so the row can navigate to the item.
            // The avatar, emblem and camouflage rows below leave them at their defaults.
            if (armorData != null)
            {
                res.Add(new UnlockItemDataContext()
                {
                    ImageItem = spritesLobbyContainer.GetEquipmentSprite(armorData.id),
                    NameText = string.Format("{0}", Localization.CheckKey(armorData.name)).ToUpper(),
                    TypeText = string.Format("{0}", Localization.CheckKey("TK_EQUIPMENT_NAME")).ToUpper(),
                    IsCamouflageTexture = false,
                    UnlockType = ItemUnlockType.Equipment,
                    ItemId = armorData.id
                });
                continue;
            }
            WeaponBalanceData weaponData = staticData.GetWeaponDataFromID(unlockId);
            if (weaponData != null)
            {
                res.Add(new UnlockItemDataContext()
                {
                    ImageItem = spritesLobbyContainer.GetWeaponSprite(weaponData.id),
                    NameText = string.Format("{0}", Localization.CheckKey(weaponData.name)).ToUpper(),
                    TypeText = string.Format("{0}", Localization.CheckKey("TK_WEAPON_NAME")).ToUpper(),
                    IsCamouflageTexture = false,
                    UnlockType = ItemUnlockType.Weapon,
                    ItemId = weaponData.id
                });
                continue;
            }
            AvatarsBalanceData avatarData = staticData.GetAvatarDataById(unlockId);
            if (avatarData != null)
            {
                // Avatar and emblem rows have an empty name and show only the image and a type
                // label.
                res.Add(new UnlockItemDataContext()
                {
                    ImageItem = Utils.GetPlayerAvatarById(avatarData.id),
                    NameText = string.Format(""),
                    TypeText = string.Format("{0}", Localization.CheckKey("TK_AVATAR_NAME")).ToUpper(),
                    IsCamouflageTexture = false
                });
                continue;
            }
            EmblemsBalanceData emblemData = staticData.GetEmblemDataById(unlockId);
            if (emblemData != null)
            {
                res.Add(new UnlockItemDataContext()
                {
                    ImageItem = Utils.GetSquadEmblemById(emblemData.id),
                    NameText = string.Format(""),
                    TypeText = string.Format("{0}", Localization.CheckKey("TK_EMBLEM_NAME")).ToUpper(),
                    IsCamouflageTexture = false
                });
                continue;
            }
            // Camouflage rows use the matching camouflage texture instead of an image.
            WeaponCamouflagesBalanceData weaponCamouflageData = staticData.GetWeaponCamouflagesFromID(unlockId);
            if (weaponCamouflageData != null)
            {
                res.Add(new UnlockItemDataContext()
                {
                    ImageItem = null,
                    NameText = string.Format("{0}", Localization.CheckKey(weaponCamouflageData.name)).ToUpper(),
                    TypeText = string.Format("{0}", Localization.CheckKey("TK_CAMOUFLAGE_WEAPON_NAME")).ToUpper(),
                    IsCamouflageTexture = true,
                    CamouflageIconTexture = MonoBehaviourSingleton<GameEnvironment>.Instance.GetCamouflagesData().Find(f => f.CamouflageType.ToString() == weaponCamouflageData.texture).CamouflageTexture
                });
                continue;
            }
            ArmoryCamouflagesBalanceData armoryCamouflageData = staticData.GetArmoryCamouflagesFromID(unlockId);
            if (armoryCamouflageData != null)
            {
                res.Add(new UnlockItemDataContext()
                {
                    ImageItem = null,
                    NameText = string.Format("{0}", Localization.CheckKey(armoryCamouflageData.name)).ToUpper(),
                    TypeText = string.Format("{0}", Localization.CheckKey("TK_CAMOUFLAGE_ARMOR_NAME")).ToUpper(),
                    IsCamouflageTexture = true,
                    CamouflageIconTexture = MonoBehaviourSingleton<GameEnvironment>.Instance.GetCamouflagesData().Find(f => f.CamouflageType.ToString() == armoryCamouflageData.texture).CamouflageTexture
                });
                continue;
            }
        }
        return res;
    }

    /// <summary>
    /// Shows or hides the debug entry in settings. Start shows it only for non-production builds.
    /// </summary>
    public void SetActiveDebugButton(bool isActive)
    {
        MainContext.SettingsContextLobby.IsShowDebug = isActive;
    }

    /// <summary>
    /// Opens five MsgNewLeague windows with fixed literal texts and star counts, no icons and no
    /// callback.
    /// </summary>
    public void TestMsg()
    {
        MsgNewLeague.Open(
            true,
            "12",
            "12",
            null,
            null,
            null,
            5,
            1,
            2
        );
        MsgNewLeague.Open(
            true,
            "32",
            "32",
            null,
            null,
            null,
            5,
            3,
            2
        );
        MsgNewLeague.Open(
            true,
            "14",
            "14",
            null,
            null,
            null,
            5,
            1,
            4
        );
        MsgNewLeague.Open(
            true,
            "41",
            "41",
            null,
            null,
            null,
            5,
            4,
            1
        );
        MsgNewLeague.Open(
            false,
            "f",
            "f",
            null,
            null,
            null,
            0,
            0,
            0
        );
    }

    /// <summary>
    /// Hides the buy-tickets panel in the battle window.
    /// </summary>
    public void SetActivePanelBuyTickets(bool? isActive = null)
    {
        MainContext.InBattleContextLobby.IsShowPanelBuyTickets = false;
    }

    /// <summary>
    /// Asks the player entity to wipe the player's data.
    /// </summary>
    public void WipePlayer()
    {
        Debug.Log("WipePlayer");
        _playerEntity.WipePlayer();
    }

    /// <summary>
    /// Builds the daily bonus strip: up to seven earlier days, today, up to six later days, and
    /// every anniversary day after that. Each slot shows a single reward kind.
    /// </summary>
    private List<DailyBonusSlotData> GetDailyBonusSlotsData(int currentDayNumber)
    {
        List<DailyVisitAwardsBalanceData> awardsList = _staticData.GetDailyVisitAwardsData().ToList();
        List<DailyBonusSlotData> res = new List<DailyBonusSlotData>();
        // The window starts seven indices before today and is clamped to the list bounds: today =
        // 10 starts at index 3, today = 2 starts at 0.
        int initIndex = Mathf.Clamp(currentDayNumber - 7, 0, awardsList.Count);
        for (int i = initIndex; i < awardsList.Count; i++)
        {
            DailyVisitAwardsBalanceData awardsData = awardsList[i];
            // The window bounds are compared with list indices, while isToday and isChecked below
            // use the entry's own dayNumber.
            if ((i >= currentDayNumber + 7) && (!awardsData.isAnniversary))
            {
                continue;
            }

            List<UnlockItemDataContext> unlockItemsList = CreateUnlocksData(awardsData.unlocks);
            int dayNum = awardsData.dayNumber;
            // Reward display priority is unlock items, then money, then gold, then tickets. Only
            // the first kind present is shown.
            bool hasUnlockItems = (unlockItemsList != null) && (unlockItemsList.Count > 0);
            // With money 100 and gold 5 and no unlocks, only the money text is filled.
            bool hasMoney = (awardsData.money > 0) && !hasUnlockItems;
            bool hasGold = (awardsData.gold > 0) && !hasMoney && !hasUnlockItems;
            bool hasTickets = (awardsData.tickets > 0) && !hasMoney && !hasGold && !hasUnlockItems;
            bool isToday = dayNum == currentDayNumber;
            bool isChecked = dayNum < currentDayNumber;
            // Today and past days are never shown as anniversaries, even if their data is flagged.
            bool isAnniversary = (!isToday && !isChecked) && awardsData.isAnniversary;
            // Past days are drawn at half opacity and today gets a white day label. The title is
            // the award title for today, the anniversary text for anniversaries, and otherwise
            // text from Utils.GetDaySince.
            res.Add(new DailyBonusSlotData()
            {
                TitleText = string.Format("{0}", isToday ? Localization.CheckKey("TK_DAILY_VISIT_BONUS_AWARD_TITLE") : (isAnniversary ? Localization.CheckKey("TK_ANNIVERSARY_BONUS") : Utils.GetDaySince(currentDayNumber, dayNum))).ToUpper(),
                IsAnniversary = isAnniversary,
                MoneyText = hasMoney ? string.Format("{0}", awardsData.money) : string.Empty,
                GoldText = hasGold ? string.Format("{0}", awardsData.gold) : string.Empty,
                TicketsText = hasTickets ? string.Format("{0}", awardsData.tickets) : string.Empty,
                IsShowUnlock = hasUnlockItems,
                ImageUnlock = hasUnlockItems ? unlockItemsList[0].ImageItem : null,
                UnlockType = hasUnlockItems ? unlockItemsList[0].TypeText : string.Empty,
                IsChecked = isChecked,
                IsToday = isToday,
                ResourcesAlpha = isChecked ? 0.5f : 1f,
                DayText = string.Format("{0} {1}", Localization.CheckKey("TK_DAY_NAME"), dayNum).ToUpper(),
                DaySubmenuColor = isToday ? Color.white : new Color(98f / 255f, 117f / 255f, 126f / 255f, 1f),
                DayNumberInt = dayNum
            });
        }
        return res;
    }

    /// <summary>
    /// Builds the VIP offer rows for the ending and finished windows: name, sale percent, bonus
    /// factors, daily tickets, current price and pre-sale price. A null or empty list gives null.
    /// </summary>
    public List<VipItemContextData> CreateVipContextItems(List<VipsBalanceData> vipsDataList)
    {
        // Callers pass this result straight to the windows, so no offers means a null list.
        if ((vipsDataList == null) || (vipsDataList.Count == 0))
        {
            return null;
        }

        List<VipItemContextData> res = new List<VipItemContextData>();
        for (int i = 0; i < vipsDataList.Count; i++)
        {
            VipItemContextData item = new VipItemContextData();
            VipsBalanceData vipData = vipsDataList[i];
            Vip settingsVipData = _staticData.GetSettings().vip;
            item.ID = vipData.id;
            item.TitleText = string.Format("{0}", Localization.CheckKey(vipData.name)).ToUpper();
            item.SalePercentText = string.Format("{0}%", vipData.salePercent);
            // Factors of 1 or more are treated as multipliers and smaller values as fractions:
            // 1.25 and 0.25 both display "+25%".
            item.MoneyBonusFactorText = string.Format("+{0}%", ((settingsVipData.moneyRewardFactorAdd >= 1f) ? (settingsVipData.moneyRewardFactorAdd - 1f) : settingsVipData.moneyRewardFactorAdd) * 100f);
            item.RankBonusFactorText = string.Format("+{0}%", ((settingsVipData.pointsRewardFactorAdd >= 1f) ? (settingsVipData.pointsRewardFactorAdd - 1f) : settingsVipData.pointsRewardFactorAdd) * 100f);
            item.TicketsBonusText = string.Format("{0}", settingsVipData.ticketsDaily);
            item.StorePriceIcon = LobbySceneManager.Instance.ShopController.GetStorePriceIcon(false);
            item.CurrentPriceText = string.Format("{0}", MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.GetVipStorePrice(vipData, 25, false));
            // The old price is recomputed from the sale: a price of 6 at a 40% sale gives 6 × 100
            // / 60 = 10. On mobile, the store currency is prefixed in a rich-text size tag.
            item.OldPriceText = Application.isMobilePlatform ?
                string.Format("<size=20>{0}</size> {1}", vipData.mobileStoreCurrency, Utils.RoundOffTenth((vipData.mobileStorePrice * 100f / (100 - vipData.salePercent))))
                : string.Format("{0}", Utils.RoundOffTenth((vipData.storePrice * 100f / (100 - vipData.salePercent))));
            // The trial line is shown only on platforms that use subscriptions.
            item.IsShowSubscriptionTrial = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.IsSubscriptionPlatform();
            res.Add(item);
        }
        return res;
    }

    /// <summary>
    /// Moves the player to the window the tutorial expects: profile when the tutorial is complete,
    /// weapons at the weapon-upgrade stage. Nothing changes when that window is already showing.
    /// </summary>
    public void CheckStateTutotialComplete()
    {
        if (TutorialLobbyManager.Instance.GetState() == ETutorialStageType.TutorialComplete && !MainContext.MyProfileContextLobby.IsShow)
        {
            MainContext.OnMyProfileWindowClick();
        }
        if (TutorialLobbyManager.Instance.GetState() == ETutorialStageType.TutorialStartWeaponUpgrade && !MainContext.WeaponContextLobby.IsShow)
        {
            MainContext.OnWeaponWindowClick();
        }
    }
}
