/*
 * Drives the local player's battle scene. Awake finds the scene settings and player prefab, then
 * hides the player and shows the scene-view camera object. Start takes the battle, player and
 * weapon models from the game environment, binds the GUI data contexts, starts the weapon bundle
 * load and subscribes to model events. Without a NetController the scene activates itself and
 * abilities run locally; with one, clicks become ability requests and activation waits for the
 * join-room event. Death, respawn, round start and game over then toggle three things together:
 * the player object, the scene-view camera object and the canvas controls, while MobsManager hit
 * boxes map spawn ids to scene objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MLSpace;
using Slash.Unity.DataBind.Core.Presentation;
using UnityEngine;
using UnityEngine.UI;

public class BattleSceneManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no check, so the most recently awakened manager replaces any earlier
    /// one.
    /// </summary>
    public static BattleSceneManager Instance;

    public GameObject CanvasGUI;
    public BattleSceneMainContext MainContext;
    public PlayerContext MainPlayerContext;
    public LayoutRebuilderComponent StatTabLayout;

    public PlayerContextController playerController;

    /// <summary>
    /// Set true only by OnCreatedMe; until then CalculateShotSpawn and CalculateShotBodyPart skip
    /// their raycasts and return 0 and BodyParts.None.
    /// </summary>
    public bool Ready { get; private set; }

    [Header("Объекты гуи для передачи")] public GameObject PlayerCanvasControls;

    public Image CooldownIndicator_Shoot;
    public Image CooldownIndicator_Reload;
    public GameObject PanelAmmoIndicator;

    public Image ImageCrosshair;

    /// <summary>
    /// True while the statistic window was opened through ShowStatisticWindow; HideStatisticWindow
    /// clears it.
    /// </summary>
    public bool ShowStatistic;

    public bool IsAlwaysMaxZoom;

    /// <summary>
    /// The player prefab's object; its active state is what PlayerIsLife reports.
    /// </summary>
    private GameObject PlayerGO;
    /// <summary>
    /// Instantiated weapon from the loaded bundle; null until LoadedGun succeeds, which
    /// IsWeaponLoaded and ReApplyCamuflage check.
    /// </summary>
    private GameObject _weaponGO;
    public SceneSettings SceneSettings;

    /// <summary>
    /// GO sets the slot at which the camera is focused during a respawn
    /// </summary>
    private GameObject _cameraSceneViewGO;

    //  ожидание лишенного кадра в LazyActionCoroutine
    private const int _cgCollectFrame = 4;
    private IWeaponModel _weaponModel;
    private IBattleModel _battleModel;
    private IPlayerBattleModel _playerModel;

    /// <summary>
    /// Awake sets this to true; Start forces the start-battle button on only when it is false.
    /// </summary>
    [HideInInspector] public bool MobileInput { get; private set; }

    public PlayerPrefabController PlayerPrefabController { get; private set; }
    public GrenadeManager GrenadeManager { get; private set; }
    public MobsManager MobsManager { get; private set; }

    /// <summary>
    /// Reads the same context flag that Button_StartBattle clears and ShowStartButton sets.
    /// </summary>
    public bool PlayerBeginFirstBattle
    {
        get { return MainContext.PlayerContext.ShowButtonStatBattle; }
    }

    private void Awake()
    {
        IsAlwaysMaxZoom = Prefs.IsAlwaysMaxZoom();
        MobileInput = true;
        // MobsManager and GrenadeManager must sit on this same GameObject; a missing one is only
        // logged, and every hit-box lookup later goes through MobsManager.
        MobsManager = GetComponent<MobsManager>();
        if (MobsManager == null)
        {
            Debug.LogError("MobsManager component not found");
        }

        GrenadeManager = GetComponent<GrenadeManager>();
        if (GrenadeManager == null)
        {
            Debug.LogError("GrenadeManager component not found");
        }   
        Instance = this;
        Ready = false;
        SceneSettings = FindObjectOfType<SceneSettings>();
        Utils.CheckNullObjects(SceneSettings, name);
        PlayerPrefabController = FindObjectOfType<PlayerPrefabController>();
        Utils.CheckNullObjects(PlayerPrefabController, name);
        // PlayerGO is read straight from the found controller, so the scene must contain a
        // PlayerPrefabController.
        PlayerGO = PlayerPrefabController.gameObject;
        _cameraSceneViewGO = SceneSettings.CameraSceneViewGO;
        // The scene starts in viewing mode: player object off, scene-view camera object on, until
        // ActivateScene or a respawn swaps them.
        PlayerGO.SetActive(false);
        _cameraSceneViewGO.SetActive(true);
        SetActiveCanvasControls(false);
        PlayerGO.transform.forward = Vector3.zero;
    }

    private void Start()
    {
        // Models are read in Start, so GameEnvironment must already hold a battle model;
        // RegisterActions at the end relies on all three.
        _battleModel = MonoBehaviourSingleton<GameEnvironment>.Instance.BattleModel;
        _playerModel = _battleModel.PlayerModel;
        _weaponModel = _playerModel.WeaponModel;
        // With no NetController the scene is activated at once instead of waiting for
        // OnJoinBattleRoom.
        if (NetController.Instance == null)
        {
            Debug.Log("Запуск сцены без сервера");
            ActivateScene();
        }

        // The GUI's ContextHolder supplies the data-bound contexts, which are handed to
        // playerController so both update the same UI state; without the holder the contexts keep
        // whatever they held before.
        var contextHolder = CanvasGUI.GetComponent<ContextHolder>();
        if (contextHolder != null)
        {
            // The cast expects a BattleSceneMainContext; its PlayerContext becomes
            // MainPlayerContext, used by every window and button handler.
            this.MainContext = (BattleSceneMainContext) contextHolder.Context;
            if (this.MainContext == null)
            {
                Debug.LogError("Main context gui not found in " + CanvasGUI.name);
            }

            this.MainPlayerContext = this.MainContext.PlayerContext;
            playerController.PlayerContext = this.MainPlayerContext;
            playerController.PlayerControlsContext = this.MainContext.PlayerControlsContext;
            playerController.PlayerMobNameContext = this.MainContext.PlayerMobNameContext;
        }
        else
        {
            Debug.LogError("ContextHolder not found in " + CanvasGUI.name);
        }

        // The weapon is loaded once; a weapon already present is logged instead of reloaded.
        if (!_weaponGO)
        {
            LoadAndSetWeaponModel(GetCurrentWeapon());
        }
        else
        {
            Debug.LogError("weapon go also downloaded " + _weaponGO.name);
        }

        if (!MobileInput)
        {
            this.MainContext.PlayerContext.ShowButtonStatBattle = true;
        }

        // Subscriptions come last, after models and contexts are set, because the handlers use
        // both.
        RegisterActions();
    }

    /// <summary>
    /// Every subscription here has a matching removal in UnregisterActions, so a new handler must
    /// be added in both places.
    /// </summary>
    private void RegisterActions()
    {
        _battleModel.ActionJoinBattleRoom += OnJoinBattleRoom;
        _battleModel.ActionGameOver += GameOverEvent;
        _battleModel.ActionVote += VoteSucces;
        _battleModel.ActionHitEnemyBroadcast += HitEnemyBroadcast;
        _battleModel.ActionSpawnBonusBroadcast += SpawnBonusBroadcast;
        _battleModel.ActionHitBonusBroadcast += HitBonusBroadcast;
        _battleModel.ActionAwardBattle += OnAwardBattle;
        _battleModel.ActionStartNewRound += OnStartNewRound;
        _battleModel.ActionTickRespawnTimer += OnTickRespawnTimer;
        _battleModel.ActionTickTimeLeftTimer += OnTickTimeLeftTimer;
        _battleModel.ActionTickVoteTimer += OnTickVoteTimer;
        _battleModel.BattleStatisticModel.ActionUpdateStatistics += OnUpdateStatistics;

        _playerModel.ActionCreated += OnCreatedMe;
        _playerModel.ActionRespawn += OnRespawnMe;
        _playerModel.ActionDie += OnDieMe;
        _playerModel.ActionDamage += OnDamageMe;
        // The repeat-button event is wired only in networked play.
        if (NetController.Instance != null)
        {
            GameEnvironment.Instance.Player.ActionHideButtonRepeat += HideButtonRepeat;
        }
    }

    private void UnregisterActions()
    {
        // Runs from OnDestroy, when the GameEnvironment singleton may already be gone; the
        // HasInstance and null checks keep teardown from touching missing models.
        if (MonoBehaviourSingleton<GameEnvironment>.HasInstance)
        {
            if (_battleModel != null)
            {
                _battleModel.ActionJoinBattleRoom -= OnJoinBattleRoom;
                _battleModel.ActionGameOver -= GameOverEvent;
                _battleModel.ActionVote -= VoteSucces;
                _battleModel.ActionHitEnemyBroadcast -= HitEnemyBroadcast;
                _battleModel.ActionSpawnBonusBroadcast -= SpawnBonusBroadcast;
                _battleModel.ActionHitBonusBroadcast -= HitBonusBroadcast;
                _battleModel.ActionAwardBattle -= OnAwardBattle;
                _battleModel.ActionStartNewRound -= OnStartNewRound;
                _battleModel.ActionTickRespawnTimer -= OnTickRespawnTimer;
                _battleModel.ActionTickTimeLeftTimer -= OnTickTimeLeftTimer;
                _battleModel.ActionTickVoteTimer -= OnTickVoteTimer;
                _battleModel.BattleStatisticModel.ActionUpdateStatistics -= OnUpdateStatistics;
            }

            if (_playerModel != null)
            {
                _playerModel.ActionCreated -= OnCreatedMe;
                _playerModel.ActionRespawn -= OnRespawnMe;
                _playerModel.ActionDamage -= OnDamageMe;
                _playerModel.ActionDie -= OnDieMe;
            }

            if (GameEnvironment.Instance.Player != null)
            {
                GameEnvironment.Instance.Player.ActionHideButtonRepeat -= HideButtonRepeat;
            }
        }
    }

    private void OnDestroy()
    {
        // Unsubscribing first stops model events reaching this destroyed component;
        // StopAllCoroutines drops any pending DelaySeconds callback.
        UnregisterActions();
        StopAllCoroutines();
    }

    public List<HitBoxData> GetHitBoxDataList()
    {
        return MobsManager.HitBoxDataList;
    }

    public GameObject GetMainPlayer()
    {
        return PlayerGO;
    }

    public bool PlayerIsLife()
    {
        // Alive means the player object is active in the hierarchy, which OnDieMe turns off half a
        // second after death and RespawnMe turns back on.
        return PlayerGO.activeInHierarchy;
    }

    public HitBoxData GetHitBox(int spawnId)
    {
        // List.Find returns the first hit box with this Id, or null when none matches; callers
        // here check for null.
        return GetHitBoxDataList().Find(f => f.Id == spawnId);
    }

    public int GetPlayerHitBox()
    {
        return _playerModel.GetSpawnId();
    }

    public bool IsCommandBattle()
    {
        return _battleModel.GetBattleMode() == BattleMode.SQUAD_MATCH;
    }

    public string GetBotName(string botNameKey, int botId)
    {
        return _battleModel.GetBotName(botNameKey, botId);
    }

    public void ShowStatisticWindow()
    {
        // Opens only from the in-battle state; ShotEnd releases the weapon and the button flag so
        // firing does not continue behind the window.
        if (MainPlayerContext.IsBattle)
        {
            ShowStatistic = true;
            MainPlayerContext.GoToState(BattleStateType.StatisticWindow);
            ShotEnd();
        }
    }

    public void HideStatisticWindow()
    {
        if (MainPlayerContext.IsStatistic)
        {
            ShowStatistic = false;
            MainPlayerContext.GoToState(BattleStateType.InBattlePlayerWindow);
        }
    }

    public bool IsWeaponLoaded()
    {
        return _weaponGO != null;
    }

    public void NightVisionClick()
    {
        Debug.Log("ThermalVisionClick");

        // Networked play sends an ability request; offline play enables night vision directly.
        // Grenade and position clicks follow the same pattern.
        if (MainPlayerContext.IsBattle)
        {
            if (NetController.Instance != null)
            {
                _playerModel.SendUseAbility(AbilityType.NightVision);
            }
            else
            {
                _playerModel.EnableNightVision();
            }
        }
    }

    public void GrenadeClick()
    {
        if (MainPlayerContext.IsBattle)
        {
            if (NetController.Instance != null)
            {
                _playerModel.SendUseAbility(AbilityType.ThrowGrenade);
            }
            else
            {
                _playerModel.ThrowGrenade(true);
            }
        }
    }

    public void ChangePositionClick()
    {
        if (MainPlayerContext.IsBattle)
        {
            if (NetController.Instance != null)
            {
                _playerModel.SendUseAbility(AbilityType.ChangePosition);
            }
            else
            {
                _playerModel.ChangePosition(0, 0);
            }
        }
    }

    #region Shoot Event

    public void ShotBegin()
    {
        // Firing starts only in the battle state, but ShotEnd has no such check, so a release
        // always stops the weapon.
        if (MainPlayerContext.IsBattle)
        {
            _weaponModel.StartShoot();
            PlayerPrefabController.FPSPlayerController.IsButtonDown = true;
        }
    }

    public void ShotEnd()
    {
        _weaponModel.FinishShoot();
        PlayerPrefabController.FPSPlayerController.IsButtonDown = false;
    }

    public void ZoomClick()
    {
        if (MainPlayerContext.IsBattle)
        {
            _playerModel.ActivateZoom();
        }
    }

    #endregion

    /// <summary>
    /// Casts up to 1000 units from the FPS camera along forwardVector, or the camera's own forward
    /// when none is given, against the HitBox and Bonus layers, and returns the HitBoxData Id; a
    /// miss, a missing HitBoxData or Ready being false all give 0.
    /// </summary>
    public int CalculateShotSpawn(Vector3? forwardVector = null)
    {
        var shotSpawn = 0;
        if (Ready)
        {
            var Mask = LayerMask.GetMask("HitBox", "Bonus");
            var ray = new Ray(PlayerPrefabController.FPSCamera.transform.position,
                forwardVector ?? (PlayerPrefabController.FPSCamera.transform.forward));
            if (Physics.Raycast(ray, out var hit, 1000, Mask))
            {
                // transform.root is used, so HitBoxData must be on the topmost object of the hit
                // collider's hierarchy, not on the collider itself.
                var hitBoxData = hit.collider.gameObject.transform.root.GetComponent<HitBoxData>();
                if (hitBoxData != null)
                {
                    shotSpawn = hitBoxData.Id;
                }
                else
                {
                    Debug.LogError("HitBoxData component not found in " + hit.collider.gameObject.name);
                }
            }
        }

        return shotSpawn;
    }
    /// <summary>
    /// Same ray as CalculateShotSpawn but against the body-collider layers; the BodyColliderScript
    /// must be on the hit collider's own object, and a miss or Ready being false gives
    /// BodyParts.None.
    /// </summary>
    public BodyParts CalculateShotBodyPart(Vector3? forwardVector = null)
    {
        var shotBodypart = BodyParts.None;
        if (Ready)
        {
            var bodyColliderMask = LayerMask.GetMask("ColliderLayer", "ColliderInactiveLayer");
            var ray = new Ray(PlayerPrefabController.FPSCamera.transform.position,
                forwardVector ?? PlayerPrefabController.FPSCamera.transform.forward);
            if (Physics.Raycast(ray, out var hit, 1000, bodyColliderMask))
            {
                var bodyCollider = hit.collider.gameObject.GetComponent<BodyColliderScript>();
                if (bodyCollider != null)
                {
                    shotBodypart = bodyCollider.bodyPart;
                }
                else
                {
                    Debug.LogError("HitBoxData component not found in " + hit.collider.gameObject.name);
                }
            }
        }

        return shotBodypart;
    }

    /// <summary>
    /// Returns 1 when the spawn id belongs to a bonus hit box and 0 otherwise, including unknown
    /// ids; for example the 0 that CalculateShotSpawn returns on a miss gives 0 unless some bonus
    /// hit box has Id 0.
    /// </summary>
    public int CalculateShotType(int idSpawn)
    {
        var shotType = 0;
        var hitBox = GetHitBox(idSpawn);
        Debug.Log("CalculateShotType idSpawn = " + idSpawn + "; hitBox = " + hitBox);
        // Unity's bool conversion on hitBox is false both for null and for a destroyed object.
        if (hitBox && hitBox.Type == SpawnPointType.bonus)
        {
            shotType = 1;
        }

        return shotType;
    }

    public GameObject GetPlayerByHitBox(int spawn)
    {
        // Returns null, with an error log, when no hit box has this id.
        GameObject went = null;
        var hitBox = GetHitBox(spawn);
        if (hitBox != null)
        {
            went = hitBox.PlayerGO;
        }
        else
        {
            Debug.LogError("not found hitBox in hitBoxDataList with id = " + spawn);
        }


        return went;
    }

    public void DisableBots()
    {
        Debug.Log("DisableBots bitton pressed");
        if (NetController.Instance != null)
        {
            GameEnvironment.Instance.NetProvider.DisableBots();
        }
        else
        {
            Debug.Log("NetController not init");
        }
    }

    /// <summary>
    /// Получить тип оружия которое должно быть запущено
    /// </summary>
    /// <returns></returns>
    public WeaponType GetCurrentWeapon()
    {
        // Offline, SceneSettings.Weapon is used and None falls back to assault_rifle; online the
        // player's active weapon string is parsed with None passed as the default.
        if (NetController.Instance == null)
        {
            var weaponBattle = SceneSettings.Weapon;
            return weaponBattle == WeaponType.None ? WeaponType.assault_rifle : weaponBattle;
        }

        var weaponCurrent = GameEnvironment.Instance.Player.GetData().weaponActive;
        return Utils.ParseEnum(weaponCurrent, WeaponType.None);
    }

    public void Button_StartBattle()
    {
        MainContext.PlayerContext.ShowButtonStatBattle = false;
    }

    public void ShowStartButton()
    {
        MainContext.PlayerContext.ShowButtonStatBattle = true;
    }
    
    #region Net Event

    /// <summary>
    /// Получено оповещение о окончании боя
    /// </summary>
    /// <param name="data"></param>
    private void OnAwardBattle(AwardBattleData data)
    {
        // Looks up the rank one above the cached rank level; if its exp threshold is at or below
        // cached points plus this session's points, the repeat button is hidden. Example:
        // threshold 1000, cached 900, session 150 gives 1050 ≥ 1000, so it hides; a null rank
        // entry leaves the button as it is.
        var playerEntity = GameEnvironment.Instance.Player;
        var ranksBalanceData =
            GameEnvironment.Instance.StaticData.GetRanksDataFromLvl(playerEntity.GetCachedPlayerProgress().rankLevel + 1);
        if (ranksBalanceData != null)
        {
            if (ranksBalanceData.exp <= playerEntity.GetCachedPlayerProgress().allPoints + _battleModel.CustomStatistics.battleSessionPoints)
            {
                MainPlayerContext.IsShowButtonRepeat = false;
            }
        }
    }

    /// <summary>
    /// Срабатывает когда игрок получил опыт уванличевший его уровень
    /// </summary>
    private void HideButtonRepeat()
    {
        MainPlayerContext.IsShowButtonRepeat = false;
    }

    private void GameOverEvent(int voteTime)
    {
        // Returns to viewing mode: controls off, firing stopped, player reset and hidden,
        // scene-view camera object on.
        PlayerCanvasControls.SetActive(false);
        ShotEnd();
        PlayerPrefabController.Reset();
        PlayerPrefabController.ResetDeathAnimation();
        PlayerGO.SetActive(false);
        _cameraSceneViewGO.SetActive(true);
        // The collection runs _cgCollectFrame (4) frames later through BattleSceneUtils rather
        // than in this frame, so a BattleSceneUtils must exist in the scene.
        BattleSceneUtils.Instance.LazyAction(_cgCollectFrame, () => GC.Collect());
    }

    private void OnStartNewRound()
    {
        // Reverses GameOverEvent; camouflage is reapplied first so the weapon shows the currently
        // active paint.
        ReApplyCamuflage();
        PlayerCanvasControls.SetActive(true);
        PlayerGO.SetActive(true);
        PlayerPrefabController.ResetDeathAnimation();
        _cameraSceneViewGO.SetActive(false);
    }

    /// <summary>
    /// from the server we receive an acknowledgment that a player has entered a battle room
    /// </summary>
    /// <param name="roomData"></param>
    private void OnJoinBattleRoom(JoinRoomData roomData)
    {
        // Networked counterpart of the direct ActivateScene call in Start; any mode other than
        // squad match is flagged as one-mode battle.
        ActivateScene();
        this.MainContext.IsOneModeBattle = !IsCommandBattle();
        MainPlayerContext.GoToState(BattleStateType.InBattlePlayerWindow);
        GameEnvironment.Instance.StartDestoyLoadingScreenRoutine();
    }

    #endregion

    private void ActivateScene()
    {
        Debug.Log("ActivateScene");
        PlayerGO.SetActive(true);
        _cameraSceneViewGO.SetActive(false);
        SetActiveCanvasControls(true);
    }

    private void SetActiveCanvasControls(bool isActive)
    {
        PlayerCanvasControls.SetActive(isActive);
    }

    /// <summary>
    /// download and set weapon in scene for display
    /// </summary>
    /// <param name="weapon"></param>
    private void LoadAndSetWeaponModel(WeaponType weapon)
    {
        // Builds a bundle name from a model name plus "_battle" and starts an asynchronous load
        // whose callback is LoadedGun, with the progress bar opened on the same loader; a None
        // weapon is only logged and loading still proceeds.
        Debug.Log("LoadAndSetWeaponPlayer weapon type = " + weapon);
        if (weapon == WeaponType.None)
        {
            Debug.LogError("Weapon not selected");
        }
        
        // Offline the model name comes from SceneSettings.Weapon; online it is replaced by model3d
        // from the static data for the passed weapon.
        var weaponModelName = Utils.ParseWeaponTypeForModel3d(SceneSettings.Weapon) + "_battle";
        
        if (NetController.Instance != null)
        {
            weaponModelName = GameEnvironment.Instance.StaticData.GetWeaponDataFromID(weapon.ToString()).model3d +
                              "_battle";
        }
        
        LoaderGun loaderGun = LoadingManagerCore.Instance.CreateLoader<LoaderGun>();
        loaderGun.LoadAsset(weaponModelName, GameEnvironment.Instance.GetUrlBundles(),
            GameEnvironment.Instance.GetManifestData(), weapon, LoadedGun);
        ModaleWindowsController.Instance.ProgressBar.Open(loaderGun);
    }

    private void LoadedGun(LoaderBundles loader)
    {
        Debug.Log("LoadedGun " + loader.GetPrefabName());
        // The loader handed back must be a LoaderGun, otherwise this cast throws.
        LoaderGun loaderGun = (LoaderGun) loader;
        _weaponGO = loaderGun.Instaniate();
        Debug.Log("LoadWeaponModel in BattleSceneManager weapon = " + loaderGun.GetWeaponType());
        if (_weaponGO != null)
        {
            // The spawn point is the WeaponPointRoot of the first WeaponData under the player
            // whose type matches the loaded weapon.
            var weaponDataList = new List<WeaponData>(PlayerGO.GetComponentsInChildren<WeaponData>());
            var spawnPoint = GetWeaponSpawnPoint(weaponDataList, loaderGun.GetWeaponType());


            // Local rotation and position are zeroed so the weapon sits exactly on the spawn
            // point; a null spawn point leaves it at the scene root.
            _weaponGO.transform.parent = spawnPoint;
            _weaponGO.transform.localRotation = Quaternion.identity;
            _weaponGO.transform.localPosition = Vector3.zero;
            // Camouflage and the loading-complete report happen only in networked play;
            // CompleteLoadingResources also checks NetController itself.
            if (NetController.Instance != null)
            {
                ApplyCamuflage(_weaponGO);
                CompleteLoadingResources();
            }

            PlayerPrefabController.SetGameObjectGun(_weaponGO, loaderGun.GetWeaponType());
        }
        else
        {
            Debug.LogError("Weapon not loaded: " + loaderGun.GetWeaponType());
        }
    }

    /// <summary>
    /// Set loading complete
    /// </summary>
    private void CompleteLoadingResources()
    {
        if (NetController.Instance != null)
        {
            Debug.Log("weapon loading complete in battle");
            GameEnvironment.Instance.Battle.CompleteLoadingResources();
        }
    }

    /// <summary>
    /// Set camuflage
    /// </summary>
    /// <param name="gunGameObject"></param>
    private void ApplyCamuflage(GameObject gunGameObject)
    {
        // The active weapon's paint id selects camouflage data whose texture goes to the first
        // PrefabWeaponLogic under the gun; no matching data means no change.
        var camouflageInstall = GameEnvironment.Instance.Weapon.GetActiveWeapon().paint;
        var camouflageData = GameEnvironment.Instance.StaticData.GetWeaponCamouflagesFromID(camouflageInstall);
        if (camouflageData != null)
        {
            var prefabWeaponLogic = gunGameObject.GetComponentInChildren<PrefabWeaponLogic>();
            if (prefabWeaponLogic != null)
            {
                prefabWeaponLogic.SetСamouflageTextureNow(camouflageData.texture);
            }
            else
            {
                Debug.Log("weaponLogic not found " + gunGameObject.name);
            }
        }
    }

    private void ReApplyCamuflage()
    {
        if (_weaponGO)
        {
            ApplyCamuflage(_weaponGO);
        }
    }

    /// <summary>
    /// Returns the weapon spawn point in the hierarchy
    /// </summary>
    /// <param name="weaponDataList"></param>
    /// <param name="weaponType"></param>
    /// <returns></returns>
    private Transform GetWeaponSpawnPoint(List<WeaponData> weaponDataList, WeaponType weaponType)
    {
        Transform wpRoot = null;
        // Returns the matching WeaponData's root, or null with an error log when the player has no
        // point for this weapon type.
        var wd = weaponDataList.Find(f => f.WeaponType == weaponType);
        if (!wd)
        {
            Debug.LogErrorFormat("Not found weapon type {0} point in Player", weaponType.ToString());
        }
        else
        {
            wpRoot = wd.WeaponPointRoot;
        }

        return wpRoot;
    }

    #region Player Model

    private void OnCreatedMe(PlayersData playerData)
    {
        // The only place Ready becomes true, which enables the shot raycasts.
        Ready = true;
    }

    private void DelaySeconds(float seconds, Action action)
    {
        // The coroutine runs on this component, so destroying or disabling it cancels the delayed
        // action.
        StartCoroutine(delayAndExecute(seconds, action));
    }

    private IEnumerator delayAndExecute(float delayTime, Action action)
    {
        yield return new WaitForSeconds(delayTime);
        if (action != null)
        {
            action();
        }
    }

    private void OnDieMe(HitData hitData)
    {
        // Killer display, shot stop and control hiding happen at once; the death animation gets
        // 0.5 s before the player object is deactivated and the weapon bone reset.
        MainPlayerContext.ShowMyKiller(hitData.sourceModel.GetId());
        ShotEnd();
        PlayerCanvasControls.SetActive(false);
        PlayerPrefabController.Reset();
        PlayerPrefabController.SetStateGunView(false);
        PlayerPrefabController.StartDeathAnimation();
        DelaySeconds(0.5f, () =>
        {
            PlayerGO.SetActive(false);
            PlayerPrefabController.ResetWeaponBone();
        });
        BattleSceneUtils.Instance.LazyAction(_cgCollectFrame, () => GC.Collect());
    }

    private void OnRespawnMe()
    {
        // The respawn is deferred three frames through BattleSceneUtils.
        BattleSceneUtils.Instance.LazyAction(3, RespawnMe);
    }

    private void RespawnMe()
    {
        Debug.Log("RespawnMe");
        _cameraSceneViewGO.SetActive(false);
        // The held-button flag is cleared before reactivation so the player does not resume firing
        // on respawn.
        PlayerPrefabController.FPSPlayerController.IsButtonDown = false;
        PlayerPrefabController.ResetDeathAnimation();
        PlayerGO.SetActive(true);
        PlayerPrefabController.Reset();
        PlayerPrefabController.SetStateGunView(true);
        PlayerGO.transform.rotation = new Quaternion();
        PlayerCanvasControls.SetActive(true);
        var pdb = PlayerPrefabController.PlayersDataBattle;
        // Health is restored locally to maxHp on the player's battle data.
        pdb.hp = pdb.maxHp;
    }

    #endregion

    private void VoteSucces(List<voteBroadcastEvent> voteList)
    {
        foreach (var voteItem in voteList)
        {
            Debug.Log("VoteSucces id = " + voteItem.id);
            // Each vote id in the broadcast is marked as a yes in the player context.
            MainPlayerContext.ShowPlayerRepeatYes(voteItem.id);
        }
    }

    private void OnDamageMe(HitData hitData)
    {
        // A sender is attached only when the source model's spawn id resolves to a hit box that
        // has a player object, which also places the direction indicator.
        var damageInfo = new bl_DamageInfo(hitData.damage, hitData.isTargetDead);
        if (hitData.sourceModel != null)
        {
            var hitBoxData = GetHitBox(hitData.sourceModel.GetSpawnId());
            if (hitBoxData != null)
            {
                var senderObject = hitBoxData.PlayerGO;
                if (senderObject != null)
                {
                    damageInfo.Sender = senderObject;
                    bl_IndicatorUtils.SetIndicator(damageInfo.Sender, hitBoxData.Id);
                }
            }
        }
        
        bl_DamageDelegate.OnDamageEvent(damageInfo);
        
        #region СGemification

        // Headshots shake the camera rotation for 0.5 s by 4 on one axis: x with chance 1/2, y
        // 1/4, z 1/4, from two Random.Range(0,2) draws, with DOTween vibrato 10, randomness 90 and
        // fade-out.
        if (hitData.bodyType == HitBodyType.head)
        {
            float amountRotation = 4;
            var directionRotation = UnityEngine.Random.Range(0, 2) == 0 ? new Vector3(amountRotation, 0, 0) : 
                UnityEngine.Random.Range(0, 2) == 0 ? new Vector3(0, amountRotation, 0) : new Vector3(0, 0, amountRotation);

            PlayerPrefabController.FPSCamera
                .DOShakeRotation(0.5f, directionRotation, 10, 90, true)
                .SetEase(Ease.Linear);
        }
        if (PlayerPrefabController.PlayersDataBattle != null)
        {
            // Local hp takes the server's value rather than subtracting damage.
            PlayerPrefabController.PlayersDataBattle.hp = hitData.hp;
        }

        #endregion
    }

    private void HitBonusBroadcast(hitBonusBroadcastEvent data)
    {
        // Every bonus hit box with the hit bonus id has its direct child named Bonus turned off,
        // so each such hit box needs that child.
        var hitBoxDataList = GetHitBoxDataList().FindAll(f => f.Type == SpawnPointType.bonus && f.Id == data.bid);
        foreach (var hitBoxBonus in hitBoxDataList)
        {
            hitBoxBonus.transform.Find("Bonus").gameObject.SetActive(false);
        }
    }

    private void SpawnBonusBroadcast(spawnBonusBroadcastEvent data)
    {
        var hitBoxBonus = GetHitBox(data.pid);
        // Turns the Bonus child back on for the spawned id; an unknown or non-bonus id is logged
        // instead.
        if (hitBoxBonus && hitBoxBonus.GetComponent<HitBoxData>().Type == SpawnPointType.bonus)
        {
            hitBoxBonus.transform.Find("Bonus").gameObject.SetActive(true);
        }
        else
        {
            Debug.LogErrorFormat("not found hitBox id={0} for bonus or hitBox not a bonus type", data.pid);
        }
    }
    
    private void HitEnemyBroadcast(List<HitData> hitsDataList)
    {
        foreach (var hitData in hitsDataList)
        {
            // Hits on the local player are skipped; only other players' hit boxes and health are
            // updated here.
            if (hitData.targetModel == _playerModel)
            {
                continue;
            }
            var source = hitData.sourceModel;
            var target = hitData.targetModel;
            var hitBoxData = GetHitBox(target.GetSpawnId());
            if (hitBoxData != null)
            {
                var playerGameObject = hitBoxData.PlayerGO;
                if (playerGameObject != null)
                {
                    var playersDataBattle = playerGameObject.GetComponent<PlayersDataBattle>();
                    playersDataBattle.hp = hitData.hp;
                    // The mob health readout changes only when the target is the mob currently
                    // seen (SeeMobId). Example: hp 30 of maxHp 120 gives HealthMob 0.25 and text
                    // "25"; 0.251 rounds up to "26" through Math.Ceiling.
                    if (playerController.SeeMobId != null && playerController.SeeMobId == target.GetId())
                    {
                        MainPlayerContext.HealthMob = (float) hitData.hp / playersDataBattle.maxHp;
                        // The defence ratio is refreshed only for hits the local player made.
                        if (source.Equals(_playerModel))
                        {
                            MainPlayerContext.EquipmentDefenceMobRatio =
                                _battleModel.GetMobDefenceRatio(target, hitData.bodyType, hitData.damage);
                        }

                        MainPlayerContext.PersentHeathMob =
                            String.Format("{0}", Math.Ceiling(MainPlayerContext.HealthMob * 100));
                    }
                }
            }
        }
    }

    #region Timers

    private void OnTickVoteTimer(int voteTimeLeft)
    {
        MainPlayerContext.SetVoteTimeLeft(voteTimeLeft);
    }

    private void OnTickRespawnTimer(int respTime)
    {
        MainPlayerContext.SetRespawnTimeLeft(respTime);
    }

    private void OnTickTimeLeftTimer(int secondsLeft)
    {
        MainContext.TimeLeftContext.SetTimeLeft(secondsLeft);
        // A positive count shows the time-left panel if hidden and passes the seconds to
        // playerController's scaling action; zero or below hides the panel.
        if (secondsLeft > 0)
        {
            if (!MainContext.TimeLeftContext.IsShow)
            {
                MainContext.TimeLeftContext.ShowTimeLeft();
            }

            playerController.ActionTimeObjectScale(secondsLeft);
        }
        else
        {
            MainContext.TimeLeftContext.HideTimeLeft();
        }
    }

    #endregion

    #region Event Focus

    /// <summary>
    /// Calls whenever player switches off or on the game (call not checked)
    /// </summary>
    /// <param name="focusStatus"></param>
    private void OnApplicationFocus(bool focusStatus)
    {
        // _battleModel is null until Start, so focus changes before then are ignored.
        if (_battleModel != null)
        {
            _battleModel.CheckBattleOnFocus(focusStatus);
        }
    }

    #endregion

    #region Statistic

    private void OnUpdateStatistics(List<PlayerStatisticData> playesList, BattleStatisticUpdateType updateType)
    {
        // Statistic updates force a rebuild of the stat tab layout.
        StatTabLayout.ForceRebuild(false);
    }

    #endregion
}

/// <summary>
/// Frame-delay helper reached through the static Instance set in Awake; BattleSceneManager uses it
/// for deferred respawn and garbage collection.
/// </summary>
public class BattleSceneUtils : MonoBehaviour
{
    public static BattleSceneUtils Instance;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// after a few frames, call succes
    /// </summary>
    /// <param name="frameCount"></param>
    /// <param name="succes"></param>
    public void LazyAction(int frameCount, Action succes)
    {
        // With a count of 0 or less the action runs immediately inside StartCoroutine, in the same
        // frame; a count of 3 yields three times and runs it three frames later.
        StartCoroutine(LazyActionCoroutine(frameCount, succes));
    }

    private IEnumerator LazyActionCoroutine(int frameCount, Action succes)
    {
        while (frameCount > 0)
        {
            frameCount--;
            yield return null;
        }

        if (succes != null)
        {
            succes();
        }
    }

    private void OnDisable()
    {
        // Disabling this object drops every pending callback, including deferred respawns and
        // collections, and they are not rerun on enable.
        StopAllCoroutines();
    }
}
