/*
 * Runs the shooting tutorial as a state machine over TutorialState. Start sets up the UI context
 * and the targets, then loads the first weapon asynchronously. OnLoadGun enters Level_1. From
 * there, three inputs drive GoToState: Update's camera-angle check, kill reports through CheckShot
 * and CheckShotTarget, and the dialog-close buttons. Most transitions apply their UI changes after
 * a delay through the DelayAndExecute coroutine, so State changes at once and the visible effect
 * follows later. Update also raycasts each frame to drive the aim dialogs and the mob health bar,
 * and analytics events go to CustomEventDelegate at each milestone.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Скрипт управляющий tutorial сценой
/// </summary>
[RequireComponent(typeof(HeadshotHUDManager))]
public class TutorialSceneManager : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake; the last instance to wake is the one held here.
    /// </summary>
    public static TutorialSceneManager Instance;
    private List<LoadedWeapon> LoadedWeaponList = new List<LoadedWeapon>();
    [Header("Первое оружие - автомат")] public WeaponType FirstWeaponType;
    [Header("Второе оружие - винтовка")] public WeaponType SecondWeaponType;
    /// <summary>
    /// Indexed by position: 0 is the first aim-and-kill target, 1 and 2 appear together in Level_5,
    /// and 3 appears in Level_9, so those states need at least four entries.
    /// </summary>
    [Header("Цели")] public List<GameObject> TargetsList;
    [Header("Индикаторы gui для мыши")] public GameObject ImageMouseButton_0;
    public GameObject ImageMouseButton_1;
    public GameObject CanvasTitorial;

    //UI
    [Header("угол для активации стрельбы")] public float AngleCameraActivation = 10f;
    [Header("секунд для блика гуи элемента")] public float BlickTime = 1.5f;
    /// <summary>
    /// Passed to the crosshair blink in Level_MoveCam as the blink off-time, with CountBlicks as
    /// the number of blinks.
    /// </summary>
    public float DisableBlickTime = 0.3f;
    public int CountBlicks = 3;
    /// <summary>
    /// Seconds the detached ragdoll stays in the scene before DieMob destroys it.
    /// </summary>
    [Header("Время задержки перед удалением моба после убийства")] public float MobDieTimeDelay = 4f;
    [Header("Время фейда прицела")] public float FadeSpeed = 1;
    [Header("Время сокрытия окна диалога")] public float HideDialogTimeOut = 1;
    /// <summary>
    /// Delay most GoToState branches wait before applying their UI changes; Level_10 waits it
    /// twice.
    /// </summary>
    [Header("общий таймаут")] public float GeneralTimeout = 0.5f;
    /// <summary>
    /// Seconds OnDamage waits before firing the indicator. In Level_2 the indicator for target 0
    /// therefore appears GeneralTimeout plus this delay after the state change, which is 3.5 s with
    /// the defaults.
    /// </summary>
    [Header("время задержки появления индикатора урона")] public float DamageIndicatorDelay = 3;

    [HideInInspector]
    public bool Ready = false; //Данные о сцене получены

    private HeadshotHUDManager _headshotHudManager;
    private TutorialUIContext MainContext; // Контекст окна ресурсов. Используется для управления окном.
    private GameObject PlayerGO;           // Обьект игрока
    private FPSPlayerController PlayerController; //Контроллер игрока
    public PlayerPrefabController PlayerPrefabController;
    public GameObject PlayerCanvasControls;
    public GameObject ButtonShoot;
    public GameObject ButtonZoom;
    public Image ButtonShootImage;
    public Image ButtonZoomImage;
    public Image CooldownIndicator_Shoot;
    public Image CooldownIndicator_Reload;
    public Image ImageCrosshair;
    public GameObject PanelAmmoIndicator;
    private GameObject foundTarget;
    /// <summary>
    /// Changed only through GoToState; Update, CheckShotTarget, ZoomClick and the end-round methods
    /// all branch on it.
    /// </summary>
    private TutorialState State;
    private Vector3 startAngleCamera;
    private bool firstTarget = false; //Первый раз наведён на цель
    /// <summary>
    /// Id of the mob whose health bar is shown. 0 means none, which is why Start numbers the
    /// targets from 1.
    /// </summary>
    public int showMobId = 0;
    /// <summary>
    /// Counts kills of targets other than TargetsList[0]; SendAnalitics uses it to pick the event
    /// name.
    /// </summary>
    private int rifleMobsKillCount = 0;
    private int sniperMobsKillCount = 0;
    private IWeaponModel _weaponModel;
    private IPlayerBattleModel _playerModel;

    /// <summary>
    /// Targets start at 100 hp. One hit leaves 49 and a second leaves -2, so a target dies on its
    /// second hit.
    /// </summary>
    [Header("Дамаг от пули")] public int SHOOT_DAMAG = 51;
    
    /// <summary>
    /// Set to true in Awake; branches that test it choose the touch buttons over the mouse-button
    /// hints.
    /// </summary>
    public bool MobileInput {
        get;
        private set;
    }

    /// <summary>
    /// Reads the context flag that Start raises when input is not mobile and that
    /// Button_StartBattle clears.
    /// </summary>
    public bool PlayerBeginFirstBattle 
    {
        get { return MainContext.ShowButtonStatBattle; }
    }

    private bool _canShoot = true;

    /// <summary>
    /// Cleared by ShowEndRoundTable and restored by HideEndRoundTable.
    /// </summary>
    public bool CanShoot {
        get { return _canShoot; }
    }

    /// <summary>
    /// Caches the player's weapon and battle models, and deactivates every target with its child
    /// light off, so none shows until its state turns it on.
    /// </summary>
    private void Awake() {
        _weaponModel = GameEnvironment.Instance.BattleModel.PlayerModel.WeaponModel;
        _playerModel = GameEnvironment.Instance.BattleModel.PlayerModel;
        MobileInput = true;
        Instance = this;
        _headshotHudManager = GetComponent<HeadshotHUDManager>();
        foreach (var ob in TargetsList) {
            ob.GetComponentInChildren<Light>().enabled = false;
            ob.SetActive(false); //Выключить цели
        }

        PlayerPrefabController = FindObjectOfType<PlayerPrefabController>();
        if (!PlayerPrefabController) {
            new ArgumentNullException("PlayerPrefabController is not found");
        }
    }

    // Use this for initialization
    private void Start() {
        Debug.Log("Start TutorialSceneManager");
        // Awake has already found PlayerPrefabController, so Start can take the player object and
        // its controller from it.
        PlayerGO = PlayerPrefabController.gameObject;
        PlayerController = PlayerPrefabController.FPSPlayerController;
        var holder = CanvasTitorial.GetComponent<Slash.Unity.DataBind.Core.Presentation.ContextHolder>();
        // The tutorial UI is driven through this data-bind context; every dialog flag set here and
        // in GoToState is a property on it.
        MainContext = (TutorialUIContext) holder.Context;
        MainContext.IsStandartInput = MobileInput;
        MainContext.ShowHeathBar = false;
        Debug.Log("MainContext.IsStandartInput = " + MainContext.IsStandartInput);

        // The player can neither look nor shoot until Level_MoveCam re-enables the controller.
        DisablePlayerController();

        ImageMouseButton_0.SetActive(false);
        ImageMouseButton_1.SetActive(false);

        if (TargetsList.Count > 0) {
            for (int i = 0; i < TargetsList.Count; i++) {
                // The true argument includes inactive children, which is needed because Awake has
                // already deactivated every target.
                PlayersDataBattle data = TargetsList[i].GetComponentInChildren<PlayersDataBattle>(true);
                data.name = Localization.CheckKey("TK_ENEMYTUTORIAL_NAME");
                data.hp = 100;
                // Ids run from 1 to N so that 0 stays free to mean no mob shown in showMobId.
                data.id = i + 1;
            }
        }
        else {
            Debug.LogError("неправильно заполнен список имен для целей");
        }
        // The load is asynchronous, so the state machine starts only when OnLoadGun receives the
        // gun.
        LoadAndSetWeaponModel(FirstWeaponType);
        // Reference direction for the look-around step; Update compares the camera's forward
        // against it while in Level_MoveCam.
        startAngleCamera = PlayerController.transform.forward;

        if (!MobileInput) {
            MainContext.ShowButtonStatBattle = true;
        }
    }

    /// <summary>
    /// Simulates incoming damage from Sender so the damage indicator points the player toward that
    /// target. The call returns at once, and the indicator fires DamageIndicatorDelay seconds
    /// later.
    /// </summary>
    private void OnDamage(float damage, GameObject Sender) { 
        StartCoroutine(DelayAndExecute(DamageIndicatorDelay, () => {
            bl_DamageInfo DI = new bl_DamageInfo(damage, false);
            DI.Sender = Sender;
            bl_IndicatorUtils.SetIndicator(DI.Sender, -1);
            bl_DamageDelegate.OnDamageEvent.Invoke(DI);
        }));
    }
    

    /// <summary>
    /// Для переключения между состояниями
    /// </summary>
    /// <param name="newState"></param>
    private void GoToState(TutorialState newState) {

        // State is set before the switch, so when a branch recurses into GoToState, the nested
        // state is the one that remains. Delayed callbacks run later whatever the state is by
        // then.
        State = newState;
        switch (State) {
            //Обучающие сценарии начало драмы
            case TutorialState.Level_1:
                // Level_1 passes straight through to Level_MoveCam, whose angle check in Update
                // advances to Level_2.
                GoToState(TutorialState.Level_MoveCam);
                break;
            case TutorialState.Level_MoveCam:
                MainContext.Dialog_1_Show = false;
                // The crosshairs that OnLoadGun hid reappear here with the configured blinks.
                PlayerPrefabController.ZoomController.ShowCrossHairsWith3Blick(DisableBlickTime, CountBlicks);
                EnablePlayerController();
                // On touch input the fire and zoom buttons stay hidden until later steps turn them
                // on.
                if (MobileInput) {
                    ButtonShoot.SetActive(false);
                    ButtonZoom.SetActive(false);
                }
                MainContext.Dialog_MoveCam_Show = true;
                CustomEventDelegate.OnEvent(new CEAnalytics
                {
                    EventName = AnalyticsEventName.Tutorial_v4,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>{
                            {
                                "02_0LocationLoaded", null
                            }
                        }
                });
                break;
            //Обучающие сценарии
            case TutorialState.Level_2:
                // The UI switch waits GeneralTimeout, but State is already Level_2, so a kill of
                // target 0 is accepted as soon as the target is visible.
                StartCoroutine(DelayAndExecute(GeneralTimeout, () => {
                    MainContext.Dialog_MoveCam_Show = false;
                    MainContext.Dialog_2_Show = true;
                    ShowTarget(0);
                    OnDamage(5, TargetsList[0]);
                    if (MobileInput) {
                        ButtonShoot.SetActive(true);
                    }
                }));
                CustomEventDelegate.OnEvent(new CEAnalytics
                {
                    EventName = AnalyticsEventName.Tutorial_v4,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>{
                            {
                                "02_1PlayerMove", null
                            }
                        }
                });
                break;
            case TutorialState.Level_3:
                // Level_3 only passes through: after the delay it clears the aim dialogs and jumps
                // straight to Level_5. Level_4 is reached only through Dailog_4_Close.
                StartCoroutine(DelayAndExecute(GeneralTimeout, () => {
                    MainContext.Dialog_2_Show = false;
                    MainContext.Dialog_3_Show = false;
                    ImageMouseButton_0.SetActive(false);
                    GoToState(TutorialState.Level_5);
                }));
                CustomEventDelegate.OnEvent(new CEAnalytics
                {
                    EventName = AnalyticsEventName.Tutorial_v4,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>{
                            {
                                "04_0PlayerKill", null
                            }
                        }
                });
                break;
            case TutorialState.Level_4:
                StartCoroutine(DelayAndExecute(GeneralTimeout, () => {
                    MainContext.Dialog_4_Show = false;
                    MainContext.Dialog_5_Show = true;
                }));
                break;
            case TutorialState.Level_5:
                // Dialog 6 shows at once. Targets 1 and 2 activate after GeneralTimeout, and
                // CheckShotTarget moves on to Level_6 once DieMob has deactivated both.
                MainContext.Dialog_6_Show = true;
                StartCoroutine(DelayAndExecute(GeneralTimeout, () => {
                    MainContext.Dialog_5_Show = false;
                    EnablePlayerController();
                    if (MobileInput) {
                        ButtonShoot.SetActive(true);
                        ButtonZoom.SetActive(false); 
                    }
                    TargetsList[1].SetActive(true);
                    TargetsList[2].SetActive(true);
                    // Only target 1 gets an indicator now; target 2 gets one in CheckShotTarget
                    // after target 1 dies.
                    OnDamage(5, TargetsList[1]);
                    CustomEventDelegate.OnEvent(new CEAnalytics
                    {
                        EventName = AnalyticsEventName.Tutorial_v4,
                        IsHasEventValue = false,
                        Parameters = new Dictionary<string, object>{
                            {
                                "05_0RifleMobsSpawn", null
                            }
                        }
                    });
                }));
                break;
            case TutorialState.Level_6:
                // Level_6 and Level_7 are chained. After the delay, Level_7 shows the zoom hint
                // and immediately calls Level_9, so State never rests on Level_7.
                StartCoroutine(DelayAndExecute(GeneralTimeout, () => {
                    MainContext.Dialog_6_Show = false;
                    GoToState(TutorialState.Level_7);
                }));
                break;
            case TutorialState.Level_7:
                MainContext.Dialog_8_Show = true;

                // Desktop input shows the mouse hint that ZoomClick checks; touch input reveals
                // the zoom button instead.
                if (!MobileInput) {
                    ImageMouseButton_1.SetActive(true);
                }
                else {
                    ButtonZoom.SetActive(true);
                }
                GoToState(TutorialState.Level_9);
                break;
            case TutorialState.Level_8: //Больше не используется
                
                
                break;
            case TutorialState.Level_9:
                // A fixed 2-second wait, not GeneralTimeout, before target 3 appears. Dialog_8
                // stays up until ZoomClick or Level_10 hides it.
                StartCoroutine(DelayAndExecute(2, () => {
                    MainContext.Dialog_9_Show = false;
                    TargetsList[3].SetActive(true);
                    OnDamage(5, TargetsList[3]);
                }));
                break;
            case TutorialState.Level_10:
                StartCoroutine(DelayAndExecute(GeneralTimeout, () => {
                    MainContext.Dialog_8_Show = false;
                    MainContext.Dialog_ZoomShot_Show = false;
                    MainContext.Dialog_11_Show = true;

                    // Zoom is closed before the controller is disabled, so the view is not left
                    // zoomed on the final screen.
                    if (_weaponModel.IsZoomActive()) {
                        PlayerPrefabController.ZoomController.CloseZoom();
                        PlayerPrefabController.AnimatorCurrentGun.SetTrigger("FocusOut");
                    }

                    DisablePlayerController();
                    // The second delay hides the player controls and unlocks the mouse.
                    // ShowFinalButton runs 1 s later, about 2 s after Level_10 began with the
                    // defaults. Invoke looks the method up by name, so renaming ShowFinalButton
                    // breaks this without an error.
                    StartCoroutine(DelayAndExecute(GeneralTimeout, () => {
                        PlayerCanvasControls.SetActive(false);
                        Invoke("ShowFinalButton", 1f);
                        MouseLock.MouseLocked = false;
                    }));
                }));
                break;
            case TutorialState.Level_11:
                // Dailog_11_Close leads here, and the scene is left through Button_Final.
                Button_Final();
                break;
            default:
                // Any state without its own branch throws.
                throw new ArgumentOutOfRangeException("newState", newState, null);
        }
    }

    /// <summary>
    /// Called by name from Level_10's Invoke; reports analytics, then shows the final button.
    /// </summary>
    private void ShowFinalButton() {
        CustomEventDelegate.OnEvent(new CEAnalytics
        {
            EventName = AnalyticsEventName.Tutorial_v4,
            IsHasEventValue = false,
            Parameters = new Dictionary<string, object>{
                    {
                        "10_0ShootingFinished", null
                    }
                }
        });
        MainContext.ShowFinalButton = true;
    }

    private void Update() {
        // Level_MoveCam ends once the camera has turned more than AngleCameraActivation degrees
        // from the forward direction saved in Start, for example 12 degrees against the default of
        // 10. GoToState changes State at once, so this fires only once.
        if (State == TutorialState.Level_MoveCam) {
            float angle = Vector3.Angle(PlayerGO.GetComponent<PlayerPrefabController>().FPSCamera.transform.forward, startAngleCamera);
            if (angle > AngleCameraActivation) {
                GoToState(TutorialState.Level_2);
            }
        }
        //Если наведён на моба
        var target = CheckTarget();
        // foundTarget remembers the last object hit, so the dialog swap below runs only when aim
        // enters or leaves a target, not every frame.
        if (target) {
            if (!foundTarget) {
                foundTarget = target;
                // The aim dialogs swap only while the first target is active; later targets still
                // set foundTarget but change no dialog.
                if (TargetsList[0].activeInHierarchy) {
                    MainContext.Dialog_2_Show = false;
                    MainContext.Dialog_3_Show = true;
                    if (!MobileInput) {
                        ImageMouseButton_0.SetActive(true);
                    }
                    // firstTarget makes the aim analytics event fire once, even though aim can
                    // enter target 0 many times.
                    if (!firstTarget) {
                        firstTarget = true;
                        CustomEventDelegate.OnEvent(new CEAnalytics
                        {
                            EventName = AnalyticsEventName.Tutorial_v4,
                            IsHasEventValue = false,
                            Parameters = new Dictionary<string, object>{
                                {
                                    "03_0PlayerAim", null
                                }
                            }
                        });
                    }
                }
            }
        }
        else {
            if (foundTarget) {
                foundTarget = null;
                if (TargetsList[0].activeInHierarchy) {
                    MainContext.Dialog_2_Show = true;
                    MainContext.Dialog_3_Show = false;
                    ImageMouseButton_0.SetActive(false);
                }
            }
        }

        // Health values are hp/100; for example, 49 hp gives 0.49.
        if (target) {
            var pdbTarget = target.GetComponentInChildren<PlayersDataBattle>();
            if (pdbTarget) {
                MainContext.ShowHeathBar = true;
                MainContext.NameMob = pdbTarget.name;
                // A new mob snaps the drawn line to its current health, so the bar does not
                // animate from the previous mob's value.
                if (pdbTarget.id != showMobId) {
                    showMobId = pdbTarget.id;
                    MainContext.HealthMob = pdbTarget.hp / 100f;
                    MainContext.HealthLineMob = MainContext.HealthMob;
                    SweetHealthbarMob(0.5f, MainContext.HealthLineMob, pdbTarget.hp / 100f);
                }
                else {
                    // For the same mob, the target value updates and the line eases toward it over
                    // the following frames.
                    MainContext.HealthMob = pdbTarget.hp / 100f;
                    SweetHealthbarMob(0.5f, MainContext.HealthLineMob, pdbTarget.hp / 100f);
                }
            }
            else {
                MainContext.ShowHeathBar = false;
                showMobId = 0;
            }
        }
        else {
            MainContext.ShowHeathBar = false;
            // Resetting to 0 sends the next aimed mob, even the same one again, through the
            // new-mob branch.
            showMobId = 0;
        }
    }

    /// <summary>
    /// Для установки hp нпс
    /// </summary>
    /// <param name="scale"></param>
    /// <param name="startHP"></param>
    /// <param name="endHP"></param>
    private void SweetHealthbarMob(float scale, float startHP, float endHP) {
        // Moves the drawn line down toward endHP at scale per second but jumps up at once. From
        // 1.0 to 0.49 at 0.5 per second takes about a second of frames. A step can dip slightly
        // below endHP; the next call then snaps it back, because startHP is no longer above endHP.
        if (startHP > endHP) {
            startHP -= scale * Time.deltaTime;
        }
        else {
            startHP = endHP;
        }
        MainContext.HealthLineMob = startHP;
        // The percent text rounds up, so a line at 0.745 shows 75%.
        MainContext.PersentHeathMob = string.Format("{0}%", Math.Ceiling(MainContext.HealthLineMob * 100));
    }

    /// <summary>
    /// проверка наличия цели. возвращает цель
    /// </summary>
    private GameObject CheckTarget() {
        GameObject target = null;

        // Casts from the FPS camera along its view for up to 500 units. The mask limits the test
        // to the TutorialTarget layer, so other colliders neither block nor count.
        Ray ray = new Ray(PlayerPrefabController.FPSCamera.transform.position, PlayerPrefabController.FPSCamera.transform.forward);
        RaycastHit hit;
        LayerMask mask = LayerMask.GetMask("TutorialTarget");
        if (Physics.Raycast(ray, out hit, 500, mask)) {
            target = hit.transform.gameObject;
        }
        return target;
    }

    /// <summary>
    /// Выключить контроллер игрока
    /// </summary>
    private void DisablePlayerController() {
        // Releases the fire input first, so a held shot is not left set while the controller is
        // off.
        ShotEnd();
        PlayerController.enabled = false;
    }

    /// <summary>
    /// Включить контроллер игрока
    /// </summary>
    private void EnablePlayerController() {
        PlayerController.enabled = true;
    }

    /// <summary>
    /// Показать цель
    /// </summary>
    /// <param name="index"></param>
    private void ShowTarget(int index) {
        // The index must lie within TargetsList; no range check happens here.
        TargetsList[index].SetActive(true);
    }

    /// <summary>
    /// Спрятать цель
    /// </summary>
    /// <param name="index"></param>
    private void HideTarget(int index) {
        TargetsList[index].SetActive(false);
    }

    /// <summary>
    /// Проигрывает анимацию смерти обьедененой с рэгдоллом
    /// </summary>
    private void DieMob(GameObject root, bool isHeadShoot) {
        // Detaches the ragdoll from the root before deactivating the root. The body stays in the
        // scene while the root turns off, and CheckShotTarget reads that through
        // activeInHierarchy.
        var ragDollTools = root.GetComponentInChildren<RagDollTools>();
        // A ragdoll that is already detached is no longer found under the root, so repeated kill
        // reports for the same mob send no second analytics event.
        if (ragDollTools && ragDollTools.transform.parent != null) {
            SendAnalitics(root, isHeadShoot);
            ragDollTools.transform.parent = null;
            root.SetActive(false);
            // Destruction waits MobDieTimeDelay seconds; the null check covers the ragdoll having
            // been destroyed already.
            StartCoroutine(DelayAndExecute(MobDieTimeDelay, () => {
                if (ragDollTools) {
                    Destroy(ragDollTools.gameObject);
                }
            }));
        }
    }

    private void SendAnalitics(GameObject root, bool isHeadShoot) {
        // The first target's kill is reported by Level_3's event instead.
        if (root == TargetsList[0]) {
            return;
        }
        rifleMobsKillCount++;
        string analEventName = string.Empty;
        // Counts 1 and 2 are the two rifle-stage targets; count 3 is target 3 in the zoom stage.
        switch (rifleMobsKillCount) {
            case 1:
                analEventName = "05_1RifleMobsKill1";
                break;
            case 2:
                analEventName = "05_2RifleMobsKill2";
                break;
            case 3:
                analEventName = "08_0ZoomOpenKill";
                break;
        }

        CustomEventDelegate.OnEvent(new CEAnalytics
        {
            EventName = AnalyticsEventName.Tutorial_v4,
            IsHasEventValue = false,
            Parameters = new Dictionary<string, object>{
                        {
                            analEventName, null
                        }
                    }
        });
        // A headshot on that third kill adds a second event.
        if (rifleMobsKillCount == 3 && isHeadShoot) {
            analEventName = "08_1ZoomOpenKillHead";
            CustomEventDelegate.OnEvent(new CEAnalytics
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>{
                        {
                            analEventName, null
                        }
                    }
            });
        }
    }

    /// <summary>
    /// диагностика попадания в моба
    /// </summary>
    /// <param name="pdb"></param>
    /// <param name="isHeadShoot"></param>
    public void CheckShot(PlayersDataBattle pdb, bool isHeadShoot) {
        if (isHeadShoot) {
            Debug.Log("Head Shoot");
            _headshotHudManager.StartHeadshotHUD(true);
        }
        // Only hp at or above 0 takes damage, so a mob already pushed below 0 ignores further
        // hits. The kill path runs when this hit brings hp to 0 or below.
        if (pdb.hp >= 0) {
            pdb.hp -= SHOOT_DAMAG;
            if (pdb.hp <= 0) { //Если моб умер
                // Passes the hit component's root; CheckShotTarget takes the root again, which
                // yields the same object.
                CheckShotTarget(pdb.transform.root.gameObject, isHeadShoot);
            }
        }
    }

    /// <summary>
    /// диагностика убийства моба
    /// </summary>
    /// <param name="bulletTarget"></param>
    public void CheckShotTarget(GameObject bulletTarget, bool isHeadShoot) {
        GameObject root = bulletTarget.transform.root.gameObject;

        // Roots with this name are ignored entirely, including their kill analytics.
        if (root.name == "TerroristCharacter") { //Моб из тренинг-камп
            return;
        }

        //Первый моб
        if (TargetsList[0] == root && State == TutorialState.Level_2) {
            DieMob(root, isHeadShoot);
            foundTarget = null;
            GoToState(TutorialState.Level_3);
        }
        else if (State == TutorialState.Level_5) {
            // DieMob must run before these checks, because it is what deactivates the root.
            DieMob(root, isHeadShoot);
            // If target 1 is down and target 2 is still up, the damage indicator now points at
            // target 2.
            if (!TargetsList[1].activeInHierarchy && TargetsList[2].activeInHierarchy) {
                OnDamage(5, TargetsList[2]);
            }

            if (!TargetsList[1].activeInHierarchy & !TargetsList[2].activeInHierarchy) {
                GoToState(TutorialState.Level_6);
            }
            // Cleared so that Update treats the next aimed target as new.
            foundTarget = null;
        }
        else if (State == TutorialState.Level_9) {
            DieMob(root, isHeadShoot);
            foundTarget = null;
            // Target 3's death moves the tutorial on to Level_10.
            if (!TargetsList[3].activeInHierarchy) {
                GoToState(TutorialState.Level_10);
            }
        }
    }

    public void ShotBegin() {
        // Sets the controller's fire-held flag; ShotEnd and DisablePlayerController clear it.
        PlayerPrefabController.FPSPlayerController.IsButtonDown = true;
    }

    public void ShotEnd() {
        PlayerPrefabController.FPSPlayerController.IsButtonDown = false;
    }

    public void ZoomClick() {
        // The analytics event and dialog swap run at most once. Desktop input gates on the mouse
        // hint and hides it; touch input gates on Dialog_8_Show and clears it.
        if (!MobileInput) {
            if (ImageMouseButton_1.activeInHierarchy) {
                ImageMouseButton_1.SetActive(false);
                CustomEventDelegate.OnEvent(new CEAnalytics
                {
                    EventName = AnalyticsEventName.Tutorial_v4,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>{
                            {
                                "07_0ZoomOpen", null
                            }
                        }
                });
                MainContext.Dialog_8_Show = false;
                MainContext.Dialog_ZoomShot_Show = true;
            }
        }
        else {
            if (MainContext.Dialog_8_Show) {
                CustomEventDelegate.OnEvent(new CEAnalytics
                {
                    EventName = AnalyticsEventName.Tutorial_v4,
                    IsHasEventValue = false,
                    Parameters = new Dictionary<string, object>{
                            {
                                "07_0ZoomOpen", null
                            }
                        }
                });
                MainContext.Dialog_8_Show = false;
                MainContext.Dialog_ZoomShot_Show = true;
            }
        }
        // Compares the underlying enum values, so zoom activates only for states whose value is at
        // least Level_7's.
        if (State >= TutorialState.Level_7) {
            _playerModel.ActivateZoom();
        }
    }

    private void ResetShot() {
    }

    /// <summary>
    /// Picks the gun bundle name and registers the weapon with the battle model when a
    /// NetController exists. It then starts an async load whose progress the modal progress bar
    /// shows; OnLoadGun receives the result.
    /// </summary>
    private void LoadAndSetWeaponModel(WeaponType weapon) {
        Debug.Log("LoadAndSetWeaponPlayer weapon type = " + weapon);
        if(weapon == WeaponType.None)
        {
            Debug.LogError("Weapon not selected");
        }

        // The default bundle name comes from the configured first weapon type plus a _battle
        // suffix; when a NetController instance exists, the balance data's model name replaces it.
        string weaponModel3d = Utils.ParseWeaponTypeForModel3d(FirstWeaponType) + "_battle";
        if (NetController.Instance != null) {
            WeaponBalanceData weaponBalanceData = GameEnvironment.Instance.StaticData.GetWeaponDataFromID(weapon.ToString());
            GameEnvironment.Instance.BattleModel.PlayerModel.WeaponModel.SetWeapon(weaponBalanceData);
            weaponModel3d = weaponBalanceData.model3d + "_battle";
        }

        LoaderGun loader = LoadingManagerCore.Instance.CreateLoader<LoaderGun>();
        loader.LoadAsset(weaponModel3d, GameEnvironment.Instance.GetUrlBundles(), GameEnvironment.Instance.GetManifestData(),
            weapon, OnLoadGun);
        ModaleWindowsController.Instance.ProgressBar.Open(loader);
    }

    /// <summary>
    /// Loader callback: the tutorial starts only if the gun was instantiated.
    /// </summary>
    private void OnLoadGun(LoaderBundles loader) {
        Debug.Log("OnLoadGun " + loader.GetPrefabName());
        LoaderGun loaderGun = (LoaderGun) loader;
        GameObject gunObject = loaderGun.Instaniate();

        if (gunObject != null) {
            PlayerPrefabController.SetParentCurrentGunModel3d(loaderGun.GetWeaponType(), gunObject);
            PlayerPrefabController.SetGameObjectGun(gunObject, loaderGun.GetWeaponType());
            // The crosshairs stay hidden until Level_MoveCam blinks them in.
            PlayerPrefabController.ZoomController.HideCrossHairs();

            // Ready is set after GoToState, so it turns true with the state machine already in
            // Level_MoveCam.
            GoToState(TutorialState.Level_1);
            Ready = true;

            GameEnvironment.Instance.StartDestoyLoadingScreenRoutine();
        }
        else
        {
            // On failure State is not set and Ready stays false.
            Debug.LogError("Weapon not loaded: " + loaderGun.GetPrefabName());
        }
    }

    /// <summary>
    /// Lerps by deltaTime*3 of the remaining distance each frame, so the motion slows as it nears
    /// the end; at 60 fps that is 5% per frame. It stops within 0.1 units and then calls succes.
    /// </summary>
    private IEnumerator GunMove(GameObject gunGO, Vector3 addVector, Action succes) {
        Vector3 endVector3 = gunGO.transform.position + addVector;
        float speedMove = 3;
        while (Vector3.Distance(gunGO.transform.position, endVector3) > 0.1f) {
            gunGO.transform.position = Vector3.Lerp(gunGO.transform.position, endVector3, Time.deltaTime * speedMove);

            yield return null;
        }
        if (succes != null) {
            succes();
        }
    }

    // Закрывает Диалог_1 и переходит в состояние Level_MoveCam
    public void Dailog_1_Close() {
        GoToState(TutorialState.Level_MoveCam);
    }

    // Закрывает Диалог_4 и переходит в состояние Level_4
    public void Dailog_4_Close() {
        GoToState(TutorialState.Level_4);
    }

    // Закрывает Диалог_5 и переходит в состояние Level_5
    public void Dailog_5_Close() {
        GoToState(TutorialState.Level_5);
    }

    // Закрывает Диалог_7 и переходит в состояние Level_7
    public void Dailog_7_Close() {
        GoToState(TutorialState.Level_7);
    }

    // Закрывает Диалог_11 и переходит в состояние Level_11
    public void Dailog_11_Close() {
        // The State check stops a second click from resending analytics or calling Button_Final
        // again.
        if (State != TutorialState.Level_11) {
            CustomEventDelegate.OnEvent(new CEAnalytics
            {
                EventName = AnalyticsEventName.Tutorial_v4,
                IsHasEventValue = false,
                Parameters = new Dictionary<string, object>{
                            {
                                "10_1PlayerClickNext", null
                            }
                        }
            });
            GoToState(TutorialState.Level_11);
        }
    }

    // Переход в лобби
    public void Button_Final() {
        
        Debug.Log("Button_Final");
        // Without a NetController the lobby is not loaded and only dialog 12 is hidden; the
        // analytics event is sent either way.
        if (NetController.Instance != null) {
            LoadingLobbyScene();
        }
        else {
            MainContext.Dialog_12_Show = false;
        }
        CustomEventDelegate.OnEvent(new CEAnalytics
        {
            EventName = AnalyticsEventName.Tutorial_v4,
            IsHasEventValue = false,
            Parameters = new Dictionary<string, object>{
                        {
                            "10_2PlayerLeaveBattle", null
                        }
                    }
        });
    }
    // Перезарядка
    public void Reloading() {
        
    }

    /// <summary>
    /// Coroutine helper behind every delayed step; succes may be null.
    /// </summary>
    private IEnumerator DelayAndExecute(float timeDelay, Action succes) {
        yield return new WaitForSeconds(timeDelay);
        if (succes != null) {
            succes();
        }
    }

    /// <summary>
    /// Загрузка сцены лобби 
    /// </summary>
    public void LoadingLobbyScene() {
        Debug.Log("LoadScene Lobby");
        // The completion callback does nothing.
        LoadingScene.LoadScene("Lobby", false, () => { });
    }

    public void ShowEndRoundTable() {
        // Pauses shooting through CanShoot; once State is Level_11 the dialog is left untouched.
        _canShoot = false;
        if (State != TutorialState.Level_11) {
            MainContext.Dialog_13_Show = true;    
        }
    }

    public void HideEndRoundTable() {
        _canShoot = true;
        if (State != TutorialState.Level_11) {
            MainContext.Dialog_13_Show = false;  
        }
    }

    public void Button_StartBattle() {
        // Hides the start-battle button, whose state PlayerBeginFirstBattle reports.
        MainContext.ShowButtonStatBattle = false;
    }

    public void ShowStartButton() {
        MainContext.ShowButtonStatBattle = true;
    }
}
