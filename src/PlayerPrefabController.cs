/*
 * Wires a first-person player prefab to its cameras, guns and controllers. Awake checks the
 * required references and stops on an empty gun list. Start caches the player and weapon models,
 * saves the camera's rest pose and subscribes to zoom triggers and player creation.
 * SetGameObjectGun is the main setup path: it picks CurrentGun from offline, battle or tutorial
 * state and feeds weapon data into the gun list. It then sets up sound, animator, zoom and
 * shooting for that gun. The other public methods swap gun models, toggle the gun view camera and
 * play or undo the camera death animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerPrefabController : MonoBehaviour
{
    [Header("Camera")]
    public Camera FPSCamera;
    public Camera GunViewCamera;
    public Camera ScopeCamera;
    public GameObject CameraNightVision;

    [Header("Guns")]
    public List<Gun> GunList;

    [Header("Managers and Controllers")]
    public FPSPlayerController FPSPlayerController;
    public DragRecognizer DragRecognizer;
    public PlayerSound PlayerSound;
    public ZoomController ZoomController;
    public ShootingController ShootingController;
    public PlayersDataBattle PlayersDataBattle;
    public GunSound GunSound;

    /// <summary>
    /// Chosen in SetDefaultValues and replaced by both SwitchGun overloads; it is null until
    /// SetGameObjectGun runs.
    /// </summary>
    [HideInInspector] public Gun CurrentGun { get; private set; }
    [HideInInspector] public PrefabWeaponLogic PrefabWeaponLogic;
    [HideInInspector] public SceneSettings SceneSettings;

    public Animator AnimatorCurrentGun;
    public bool IsMobileInput;

    /// <summary>
    /// Set together in SetDefaultValues from which singletons exist; SetZoomController reads them,
    /// so it must run after that call.
    /// </summary>
    private bool
        _isOfflineWork,
        _isTutorial,
        _isBattle;

    /// <summary>
    /// Weapon holder bone position captured in SetGameObjectGun so that ResetWeaponBone can put it
    /// back.
    /// </summary>
    private Vector3 _initWeaponBoneLocalPosition;

    /// <summary>
    /// Camera rest pose captured in Start; ResetDeathAnimation writes it back after the camera has
    /// been detached.
    /// </summary>
    private Vector3 _localCameraPositionTemp;
    private Quaternion _localCameraRotationTemp;

    private BattleSceneManager _battleSceneManager;
    private TutorialSceneManager _tutorialSceneManager;
    private Animator _fpsCameraAnimator;
    private IPlayerBattleModel _playerModel;
    private IWeaponModel _weaponModel;

    private void Awake()
    {
        // Throws when GunList is null or empty, which ends Awake before SceneSettings is looked
        // up; later gun selection relies on the list holding at least one gun.
        CheckValidComponents();
        SceneSettings = FindObjectOfType<SceneSettings>();

        if (!CameraNightVision)
        {
            Debug.LogError("Erroro PlayerPrefabController Termall camera not set");
        }
    }

	private void Start()
	{
		// Caches the model whose ActionCreated event copies player stats into PlayersDataBattle.
		_playerModel = GameEnvironment.Instance.BattleModel.PlayerModel;
		_weaponModel = _playerModel.WeaponModel;

        _fpsCameraAnimator = FPSCamera.GetComponent<Animator>();
        if (_fpsCameraAnimator == null)
        {
            Debug.LogErrorFormat("There is no animator on FPS Camera!");
        }

		// Saved before any death animation can move the camera, so ResetDeathAnimation has a pose
		// to return to.
		_localCameraPositionTemp = FPSCamera.transform.localPosition;
		_localCameraRotationTemp = FPSCamera.transform.localRotation;

        RegisterActions();
    }

    private void RegisterActions()
    {
        // Zoom triggers are forwarded to the current gun's animator through SetTriggerAnimations.
        ZoomController.ActionSetTrigger += SetTriggerAnimations;
        _playerModel.ActionCreated += OnPlayerCreated;
    }

	private void UnregisterActions()
	{
        ZoomController.ActionSetTrigger -= SetTriggerAnimations;

		// During teardown the environment singleton may already be gone, so the player model is
		// only unsubscribed while both still exist.
		if (GameEnvironment.HasInstance && _playerModel != null)
		{
			_playerModel.ActionCreated -= OnPlayerCreated;
		}
	}

    private void OnDestroy()
    {
        UnregisterActions();
    }

    public void SetGameObjectGun(GameObject gameObject, WeaponType type)
    {
        // Only in an online battle does the weapon model take the active weapon's balance here;
        // offline, SetDefaultValues sets it through SetOfflineWeapon instead.
        if (NetController.Instance != null && BattleSceneManager.Instance != null)
        {
            GameEnvironment.Instance.BattleModel.PlayerModel.WeaponModel.SetWeapon(GameEnvironment.Instance.Weapon.GetActiveWeaponBalance());
        }

        // Order matters: SetDefaultValues picks CurrentGun and the mode flags that
        // SetValuesGunSound and SetZoomController read.
        SetDefaultValues();
        SetValuesGunsList();
        SetValuesGunSound();

        // The passed object is attached to the gun matching the given type, which need not be
        // CurrentGun.
        Gun gun = GunList.Find(f => f.TypeWeapon == type);

        if (gun)
        {
            gun.GameObjectweapon = gameObject;
        }
        else
        {
            Debug.LogError("WeaponType " + type + "not found in GunList");
        }

        AnimatorCurrentGun = gameObject.GetComponent<Animator>();
        Utils.CheckNullObjects(AnimatorCurrentGun, name);

        // Weapon logic is read through CurrentGun's weapon object, so it is found only when that
        // gun has had an object assigned, here or earlier.
        PrefabWeaponLogic = CurrentGun.GameObjectweapon.GetComponent<PrefabWeaponLogic>();
        Utils.CheckNullObjects(PrefabWeaponLogic, name);

        if (PrefabWeaponLogic.WeaponHolderBone != null)
        {
            // Captured on every setup so ResetWeaponBone can undo later bone movement.
            _initWeaponBoneLocalPosition = PrefabWeaponLogic.WeaponHolderBone.localPosition;
        }
        else
        {
            Debug.LogErrorFormat("SetGameObjectGun.Error:  WeaponHolderBone == null");
        }

        AnimatorCurrentGun.SetTrigger("Idle");

        // Runs after CurrentGun and the mode flags are set, since it picks the zoom steps and the
        // maximum zoom from them.
        SetZoomController();

        ShootingController.SetDefaultValues(CurrentGun);
    }

    private void CheckValidComponents()
    {
        Utils.CheckNullObjects(FPSPlayerController, name);
        Utils.CheckNullObjects(DragRecognizer, name);
        Utils.CheckNullObjects(ZoomController, name);
        Utils.CheckNullObjects(ShootingController, name);
        Utils.CheckNullObjects(PlayersDataBattle, name);
        Utils.CheckNullObjects(GunSound, name);

        // An empty list is rejected here because gun selection falls back to
        // GunList.FirstOrDefault.
        if (GunList == null || GunList.Count <= 0)
        {
            throw new ArgumentNullException("GunList is null or empty");
        }
    }

    private void SetDefaultValues()
    {
        // Mobile input is forced on for every setup; SetZoomController passes it on to the zoom
        // controller.
        IsMobileInput = true;
        _battleSceneManager = BattleSceneManager.Instance;
        _tutorialSceneManager = TutorialSceneManager.Instance;
        _isOfflineWork = NetController.Instance == null;
        _isBattle = BattleSceneManager.Instance != null;
        _isTutorial = TutorialSceneManager.Instance != null;

        if (!SceneSettings)
        {
            SceneSettings = FindObjectOfType<SceneSettings>();
        }

        Utils.CheckNullObjects(SceneSettings, name);

        // Offline, the tutorial uses its first weapon type and otherwise the scene's configured
        // weapon is used; for example, a SceneSettings.Weapon absent from GunList falls back to
        // the first list entry, whose data then becomes the offline weapon.
        if (_isOfflineWork)
        {
            if (_isTutorial)
            {
                CurrentGun = GunList.Find(f => f.TypeWeapon == _tutorialSceneManager.FirstWeaponType);
            }
            else
            {
                CurrentGun = GunList.Find(f => f.TypeWeapon == SceneSettings.Weapon);
            }

            if (!CurrentGun)
            {
                CurrentGun = GunList.FirstOrDefault();
            }

            GameEnvironment.Instance.BattleModel.PlayerModel.WeaponModel.SetOfflineWeapon(CurrentGun.WeaponData);
        }
        else
        {
            // Online, a battle parses the player's active weapon string and uses WeaponType.None
            // when parsing fails; when both battle and tutorial managers exist, the tutorial check
            // runs second and its choice wins.
            if (_isBattle)
            {
                CurrentGun = GunList.Find(f => f.TypeWeapon ==
                    Utils.ParseEnum(GameEnvironment.Instance.Player.GetData().weaponActive, WeaponType.None));
            }

            if (_isTutorial)
            {
                CurrentGun = GunList.Find(f => f.TypeWeapon == _tutorialSceneManager.FirstWeaponType);
            }
        }

        // Online with neither manager present, or with no matching gun, this falls back to the
        // first gun.
        if (!CurrentGun)
        {
            CurrentGun = GunList.FirstOrDefault();
        }

        ZoomController.SetGun(CurrentGun, GunSound);
    }

    /// <summary>
    /// Copies only id, name, hp and maxHp; the other PlayersDataBattle fields keep their values.
    /// </summary>
    private void OnPlayerCreated(PlayersData playerData)
    {
        PlayersDataBattle.id = playerData.id;
        PlayersDataBattle.name = playerData.name;
        PlayersDataBattle.hp = playerData.hp;
        PlayersDataBattle.maxHp = playerData.maxHp;
    }

    private void SetValuesGunsList()
    {
        // Offline, every non-null gun just gets the motor reference and keeps its own weapon data.
        if (NetController.Instance == null)
        {
            foreach (Gun gun in GunList)
            {
                if (gun == null)
                {
                    continue;
                }

                gun.FPSmotor = FPSPlayerController;
            }
        }
        else
        {
            var fromEnumerable = GameEnvironment.Instance.StaticData.GetWeaponData().ToList();

            foreach (Gun gun in GunList)
            {
                if (gun == null)
                {
                    continue;
                }

                // A gun is matched by comparing its WeaponType name with the static data id
                // string, so an id spelled differently from the enum name leaves that gun without
                // motor and balance data.
                var exists = fromEnumerable.Exists(w => w.id.Equals(gun.TypeWeapon.ToString()));

                if (!exists)
                {
                    continue;
                }

                gun.FPSmotor = FPSPlayerController;
                gun.WeaponData.SetWeaponData(GameEnvironment.Instance.Weapon.GetWeaponBalance(gun.TypeWeapon.ToString()));
            }
        }
    }

    private void SetValuesGunSound()
    {
        GunSound.GunLink = CurrentGun;
    }

    /// <summary>
    /// Skipped while no gun animator is assigned, which is the case before SetGameObjectGun,
    /// because zoom events can arrive from Start onward.
    /// </summary>
    private void SetTriggerAnimations(string nameTrigger)
    {
        if (AnimatorCurrentGun)
        {
            AnimatorCurrentGun.SetTrigger(nameTrigger);
        }
    }

    private void SetFloatAnimations(string name, float value)
    {
        if (AnimatorCurrentGun)
        {
            AnimatorCurrentGun.SetFloat(name, value);
        }
    }

    private void SetZoomController()
    {
        List<ZoomData> listZoom = null;
        float maxZoom = 0;

        // Offline, the zoom steps come from ZoomDataHandler and the cap comes from the gun's own
        // data; online, the steps come from static settings.
        if (_isOfflineWork)
        {
            listZoom = ZoomDataHandler.ZoomList;
            maxZoom = CurrentGun.WeaponData.MaxZoom;
        }
        else
        {
            listZoom = GameEnvironment.Instance.StaticData.GetSettings().battle.zoom;

            // A battle uses the balance zoom of the player's active weapon, and a tutorial,
            // checked second, overrides it with the gun data; with neither, maxZoom stays 0.
            if (_isBattle)
            {
                maxZoom = GameEnvironment.Instance.Weapon.GetWeaponBalance(GameEnvironment.Instance.Player.GetData().weaponActive).zoom; 
            }

            if (_isTutorial)
            {
                maxZoom = CurrentGun.WeaponData.MaxZoom;
            }
        }

        ZoomController.ActivateZoomController(IsMobileInput, CurrentGun, GunSound, maxZoom, listZoom, GunViewCamera);
    }

    public void SetStateGunView(bool visible)
    {
        if (GunViewCamera)
        {
            GunViewCamera.enabled = visible;
        }
    }

    /// <summary>
    /// Removes the current gun's attached model, the first child under its RootWeaponPoint, before
    /// looking up the new gun.
    /// </summary>
    public void SwitchGun(WeaponType weapon)
    {
        if (CurrentGun)
        {
            Transform childGun = CurrentGun.transform.Find("RootWeaponPoint").GetChild(0);
            Destroy(childGun.gameObject);
        }

        // If no gun matches, CurrentGun becomes null and the other guns' active states are left as
        // they were.
        CurrentGun = GunList.Find(f => f.TypeWeapon == weapon);

        if (!CurrentGun)
        {
            Debug.LogError("SwithGun in GunHanddle not found weaponType: " + weapon.ToString());
        }
        else
        {
            CurrentGun.gameObject.SetActive(true);
            foreach (Gun gun in GunList)
            {
                if (gun != CurrentGun)
                {
                    gun.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Activates only the matching gun and seats the model at its weapon point with zero local
    /// offset and rotation; CurrentGun is not changed.
    /// </summary>
    public void SetParentCurrentGunModel3d(WeaponType weapon, GameObject weaponGO)
    {
        foreach (Gun gun in GunList)
        {
            gun.gameObject.SetActive(false);
        }
        var newGun = GunList.Find(f => f.TypeWeapon == weapon);
        if (newGun != null)
        {
            newGun.gameObject.SetActive(true);
            Transform tr = newGun.WeaponData.WeaponPointRoot;
            weaponGO.transform.parent = tr;
            weaponGO.transform.localRotation = Quaternion.identity;
            weaponGO.transform.localPosition = Vector3.zero;
        }
        else
        {
            Debug.LogError("newGun is NULL");
        }
    }

    /// <summary>
    /// Unlike the one-argument overload, this parents the new model itself and keeps the previous
    /// CurrentGun when the type is not found.
    /// </summary>
    public void SwitchGun(WeaponType weapon, GameObject weaponGO)
    {
        if (CurrentGun)
        {
            Transform childGun = CurrentGun.transform.Find("RootWeaponPoint").GetChild(0);
            Destroy(childGun.gameObject);
            CurrentGun.gameObject.SetActive(false);
        }

        var newGun = GunList.Find(f => f.TypeWeapon == weapon);
        if (newGun != null)
        {
            newGun.gameObject.SetActive(true);
            Transform tr = newGun.WeaponData.WeaponPointRoot;
            weaponGO.transform.parent = tr;
            weaponGO.transform.localRotation = Quaternion.identity;
            weaponGO.transform.localPosition = Vector3.zero;
            CurrentGun = newGun;
        }
        else
        {
            Debug.LogError("newGun is NULL");
        }

        // Every gun except CurrentGun ends inactive.
        foreach (Gun gun in GunList)
        {
            if (gun != CurrentGun)
            {
                gun.gameObject.SetActive(false);
            }
        }
    }

    public void StartDeathAnimation()
    {
        // Detaching the camera and turning off root motion lets the Death state move it in world
        // space, free of the player transform.
        FPSCamera.transform.SetParent(null);
        _fpsCameraAnimator.applyRootMotion = false;
        _fpsCameraAnimator.SetBool("Death", true);
    }

    public void ResetDeathAnimation()
    {
        // Reparents under this object and restores the pose saved in Start, since the death
        // animation left the camera elsewhere.
        FPSCamera.transform.SetParent(transform);
        _fpsCameraAnimator.applyRootMotion = true;
        _fpsCameraAnimator.SetBool("Death", false);
        FPSCamera.transform.localPosition = _localCameraPositionTemp;
		FPSCamera.transform.localRotation = _localCameraRotationTemp;
    }

    /// <summary>
    /// Needs SetGameObjectGun to have run first, as it uses the gun animator and CurrentGun.
    /// </summary>
    public void Reset()
    {
        ShootingController.Reset();
        ZoomController.Reset();

        AnimatorCurrentGun.SetTrigger("Idle");
        CurrentGun.WeaponAction.SetScatterToZeroNow();
    }

    public void ResetWeaponBone()
    {
        // Returns the holder bone to the position recorded in the last SetGameObjectGun.
        if (PrefabWeaponLogic.WeaponHolderBone != null)
        {
            PrefabWeaponLogic.WeaponHolderBone.localPosition = _initWeaponBoneLocalPosition;
        }
    }
}
