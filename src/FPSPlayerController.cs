/*
 * Handles first-person looking and firing for the local player in a battle or tutorial scene.
 * Start picks the scene manager, camera and scene settings and chooses touch or mouse mode, which
 * decides whether the gesture object and on-screen shoot and zoom buttons stay active. Each Update
 * reads desktop buttons in mouse mode and calls Shoot while IsButtonDown is set. It then rotates
 * the player prefab by an angular velocity taken from the drag gesture or mouse axes, clamped to
 * the scene's angle limits. Tab and Escape toggle the mouse lock and the statistics window, and
 * modal windows, enabling and disabling unlock the mouse.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class FPSPlayerController : MonoBehaviour
{	
	/// <summary>
	/// These are the mouse-mode sensitivities, while SensitivityX and SensitivityY scale drag
	/// input. Awake negates each pair when the matching invert preference is set.
	/// </summary>
	public float SensitivityXMouse = 5.0f;
	public float SensitivityYMouse = 2.0f;
	public float SensitivityX;
	public float SensitivityY;
	/// <summary>
	/// Used as the Lerp factor toward the ideal velocity. Vector2.Lerp clamps it to 0..1, so any
	/// value of 1 or more, such as 7, makes the velocity equal the ideal every frame.
	/// </summary>
	public float DragDeceleration = 7.0f;
    public bool IsButtonDown;

	private Vector2 angularVelocity = Vector2.zero;
    /// <summary>
    /// Stays true until Start reads the scene manager's setting.
    /// </summary>
    private bool _isMobileInput = true;
    private GameObject ButtonZoom;
    private GameObject ButtonShot;

    private DragGesture dragGesture;
    private BattleSceneManager _battleSceneManager;
    private TutorialSceneManager _tutorialSceneManager;
    private SceneSettings _sceneSettings;
    private PlayerPrefabController _playerPrefabController;

    private Camera _fpsCamera;
    private Transform tranformCache;
    private float _genericSenseValue = 1;

    [HideInInspector]
    public Vector3 direction;
    /// <summary>
    /// rotationDif holds this frame's change of the world Euler angles, computed by plain
    /// subtraction, so a turn across 0 degrees from 359 to 1 reads as -358.
    /// </summary>
    [HideInInspector]
    public Vector3 rotationDif;

    private Quaternion idealRotation;
    public Quaternion IdealRotation
    {
        get { return idealRotation; }
        set { idealRotation = value; }
    }

    private Vector3 localAngles;
    private Vector3 lastRotation;

    private float originalFOV;
    private bool _isStartedShoot;
    private IPlayerBattleModel _playerModel;
    private IWeaponModel _weaponModel;

    private Vector2 idealAngularVelocity;
    private Vector2 deltaMove;
    private float accel;
    private float zoomCorrection;

    /// <summary>
    /// True while the scene manager reports that the first battle has not begun; it blocks the
    /// desktop buttons and the Tab and Escape keys.
    /// </summary>
    private bool _isShowButtonStartBattle
    {
        get
        {
            return _battleSceneManager
                ? _battleSceneManager.PlayerBeginFirstBattle
                : _tutorialSceneManager ? _tutorialSceneManager.PlayerBeginFirstBattle : false; 
        }
    }

    private void Awake()
    {
        // Awake runs once per instance, so each invert preference negates its sensitivities once.
        _genericSenseValue = Prefs.GetSenseValue();
        if (Prefs.GetInvertAxisX())
        {
            SensitivityX*= -1;
            SensitivityXMouse *= -1;
        }
        if (Prefs.GetInvertAxisY())
        {
            SensitivityY *= -1;
            SensitivityYMouse *= -1;
        }

        if (ModaleWindowsController.HasInstance)
        {
            // Subscribed here and removed in OnDestroy.
            ModaleWindowsController.Instance.ActionOpenModaleWindow += UnlockMouse;
        }
    }

    // Use this for initialization
    void Start ()
	{
        _playerModel = GameEnvironment.Instance.BattleModel.PlayerModel;
        _weaponModel = _playerModel.WeaponModel;
        
        // One of the two scene managers has to exist, since the tutorial manager is read without a
        // check.
        _playerPrefabController = BattleSceneManager.Instance != null
            ? BattleSceneManager.Instance.PlayerPrefabController
            : TutorialSceneManager.Instance.PlayerPrefabController;
        _sceneSettings = BattleSceneManager.Instance != null
            ? BattleSceneManager.Instance.SceneSettings
            : FindObjectOfType<SceneSettings>();
        _fpsCamera = _playerPrefabController.FPSCamera;
        if (_fpsCamera == null)
        {
            Debug.LogError("_fpsCamera is NULL");
        }
        if (_sceneSettings == null)
        {
            Debug.LogError("_sceneSettings is NULL");
        }

        _fpsCamera.fieldOfView = _sceneSettings.FPSCameraFOV;
        _fpsCamera.nearClipPlane = _sceneSettings.FPSCameraNear;
        _fpsCamera.farClipPlane = _sceneSettings.FPSCameraFar;

        // The tutorial manager is read first; if a battle manager also exists, its MobileInput
        // wins.
        if (TutorialSceneManager.Instance)
        {
            _tutorialSceneManager = TutorialSceneManager.Instance;

            _isMobileInput = _tutorialSceneManager.MobileInput;
            ButtonShot = _tutorialSceneManager.ButtonShoot;
            ButtonZoom = _tutorialSceneManager.ButtonZoom;
        }
        if (BattleSceneManager.Instance)
        {
            _battleSceneManager = BattleSceneManager.Instance;
            _isMobileInput = _battleSceneManager.MobileInput;            
        }

        // Mouse mode disables the gesture object and the on-screen shoot and zoom buttons.
        if (!_isMobileInput)
        {
            FingerGestures fingers = FindObjectOfType<FingerGestures>();
            if (fingers)
            {
                Debug.Log("Destroy FingerGestures");
                fingers.gameObject.SetActive(false);
            }
            else
            {
                Debug.LogWarning("FingerGestures not found");
            }
            
            if (ButtonShot)
            {
                ButtonShot.SetActive(false);
            }
            if (ButtonZoom)
            {
                ButtonZoom.SetActive(false);
            }
        }

        tranformCache = _playerPrefabController.transform;
        IdealRotation = tranformCache.rotation;
        // Baseline for zoomCorrection in Update.
        originalFOV = _sceneSettings.FPSCameraFOV;

        _playerModel.ActionDie += OnDie;        
    }

    /// <summary>
    /// Killing the burst runs its OnKill, which clears the field, so no queued shots fire after
    /// death.
    /// </summary>
    private void OnDie(HitData hitData)
    {
        if (_shootThreeSequence != null)
        {
            _shootThreeSequence.Kill(false);
        }
    }

    public bool Dragging
	{
		get
		{
			return dragGesture != null;
		}
	}
	/// <summary>
	/// Keeps the gesture while it lasts and drops it when it ends, or whenever the battle context
	/// is not in battle, which stops drag turning.
	/// </summary>
	private void OnDrag( DragGesture gesture)
	{
		if( gesture.Phase != ContinuousGesturePhase.Ended )
			dragGesture = gesture;
		else
			dragGesture = null;

		if (_battleSceneManager != null)
		{
			if (!_battleSceneManager.MainPlayerContext.IsBattle)
			{
				dragGesture = null;
			}
		}
	}

    /// <summary>
    /// On the first enable this runs before Start, while _isMobileInput is still true and the
    /// buttons are unset, so the mode-specific branches take effect on later enables.
    /// </summary>
    void OnEnable()
    {
        if (_isMobileInput)
        {
            if (ButtonShot)
            {
                ButtonShot.SetActive(true);
            }
            if (ButtonZoom)
            {
                ButtonZoom.SetActive(true);
            }
        }
        else
        {
            if (_tutorialSceneManager != null)
            {
                MouseLock.MouseLocked = false;
                _tutorialSceneManager.ShowStartButton();
            }
            if (_battleSceneManager)
            {
                MouseLock.MouseLocked = false;
                _battleSceneManager.ShowStartButton();
            }
        }
    }

    void OnDisable()
    {
        if (_isMobileInput)
        {
            if (ButtonShot)
            {
                ButtonShot.SetActive(false);
            }
            if (ButtonZoom)
            {
                ButtonZoom.SetActive(false);
            }
        }
        else if (_battleSceneManager)
        {
            MouseLock.MouseLocked = false;
        }
    }

    private void OnDestroy()
    {
        if (_playerModel != null)
        { 
            _playerModel.ActionDie -= OnDie;
        }
        if (ModaleWindowsController.HasInstance)
        {
            ModaleWindowsController.Instance.ActionOpenModaleWindow -= UnlockMouse;
        }
    }

    /// <summary>
    /// Runs when a modal window opens. In mouse mode it frees the cursor and shows the start
    /// button, except in battle when the player is dead.
    /// </summary>
    private void UnlockMouse()
    {
        if (!_isMobileInput)
        {
            if (_tutorialSceneManager != null)
            {
                MouseLock.MouseLocked = false;
                _tutorialSceneManager.ShowStartButton();
            }
            if (_battleSceneManager)
            {
                MouseLock.MouseLocked = false;
                if (!_playerModel.IsDead())
                {
                    _battleSceneManager.ShowStartButton();
                }
            }
        }
    }

	// Update is called once per frame
	void Update () 
	{
        if (!_isMobileInput)
        {
            if (_battleSceneManager && !_isShowButtonStartBattle)
            {
                if (_battleSceneManager.MainPlayerContext.IsBattle)
                {
                    OnInputButton();
                }
            }
            else if (_tutorialSceneManager && _tutorialSceneManager.CanShoot && !_isShowButtonStartBattle)
            {
                OnInputButton();
            }
        }

        // _isStartedShoot is false only on the first frame of a press, so Shoot gets
        // isJustStartFire true once per press and false while the button is held.
        if (IsButtonDown)
        {
            Shoot(!_isStartedShoot);

            if (!_isStartedShoot)
            {
                _isStartedShoot = true;
            }
        }
        else if (_isStartedShoot)
        {
            _isStartedShoot = false;
        }

		localAngles = tranformCache.localEulerAngles;

		idealAngularVelocity = Vector2.zero;
		accel = DragDeceleration;
		// Turn speed scales with field of view: zooming to 15 from 30 gives 0.5, which halves
		// rotation.
		zoomCorrection = _fpsCamera.fieldOfView / originalFOV;

		if (_isMobileInput && Dragging)
		{
			// The drag delta is in centimetres, so touch turning depends on physical finger
			// travel.
			deltaMove = dragGesture.DeltaMove.Centimeters();
			idealAngularVelocity.x = SensitivityX * zoomCorrection* deltaMove.x * _genericSenseValue;
			idealAngularVelocity.y = SensitivityY * zoomCorrection* deltaMove.y * _genericSenseValue;
		}

        // Mouse look applies only while the cursor is locked.
        if (!_isMobileInput && MouseLock.MouseLocked)
        {
            idealAngularVelocity.x = SensitivityXMouse * zoomCorrection * Input.GetAxis("Mouse X") * _genericSenseValue;
            idealAngularVelocity.y = SensitivityYMouse * zoomCorrection * Input.GetAxis("Mouse Y") * _genericSenseValue;
        }

		angularVelocity = Vector2.Lerp(angularVelocity, idealAngularVelocity, accel );

		// Local Euler angles come back in 0..360, so NormalizePitch maps 350 to -10 before
		// clamping against limits that can be negative. Subtracting the vertical velocity makes
		// upward input reduce the x angle.
		localAngles.x = Mathf.Clamp(NormalizePitch(localAngles.x - angularVelocity.y), _sceneSettings.PitchAngleX.Min, _sceneSettings.PitchAngleX.Max);
		localAngles.y = Mathf.Clamp(NormalizePitch(localAngles.y + angularVelocity.x), _sceneSettings.PitchAngleY.Min, _sceneSettings.PitchAngleY.Max);

        tranformCache.localEulerAngles = localAngles;

		rotationDif = tranformCache.rotation.eulerAngles - lastRotation;
        lastRotation = tranformCache.rotation.eulerAngles;

        if (!_isShowButtonStartBattle)
        {
            // Tab toggles the lock: unlocking shows the statistics or end-round table, and locking
            // hides them.
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                MouseLock.MouseLocked = !MouseLock.MouseLocked;
                if (!MouseLock.MouseLocked)
                {
                    if (_battleSceneManager != null)
                    {
                        _battleSceneManager.ShowStatisticWindow();
                    }
                    if (_tutorialSceneManager)
                    {
                        _tutorialSceneManager.ShowEndRoundTable();
                    }
                }
                else
                {
                    if (_battleSceneManager != null)
                    {
                        _battleSceneManager.HideStatisticWindow();
                    }
                    if (_tutorialSceneManager)
                    {
                        _tutorialSceneManager.HideEndRoundTable();
                    }
                }
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape acts only in battle, and it relocks the mouse and hides statistics only
                // when the mouse was unlocked.
                if (_battleSceneManager == null)
                {
                    return;
                }
                if (!MouseLock.MouseLocked)
                {
                    MouseLock.MouseLocked = !MouseLock.MouseLocked;
                    _battleSceneManager.HideStatisticWindow();
                }
            }
        }
	}

    private Sequence _shootThreeSequence;
    private void Shoot(bool isJustStartFire)
    {
        // No new shots start while a burst is running, or while the model reports shooting as
        // unavailable.
        if (!_playerModel.IsShootAvailable() || _shootThreeSequence != null)
        {
            return;
        }

        WeaponType weaponType = _weaponModel.GetWeaponType();
        switch (weaponType)
        {
            // This weapon fires a three-shot burst only on the first frame of a press, so holding
            // does not repeat it. Other weapons call Fire every frame that passes the guard above.
            case WeaponType.weapon_hk416:
                if (isJustStartFire)
                {
                    _shootThreeSequence = DOTween.Sequence();
                    for (var i = 0; i < 3; i++)
                    {
                        // Each gap is the shoot timeout plus the frame time when the burst was
                        // built: 0.1 and 0.016 give 0.116 seconds between shots.
                        _shootThreeSequence.AppendCallback(() => Fire()).AppendInterval(_weaponModel.GetShootTimeout() + Time.deltaTime);
                    }
                    // Runs on scaled time. Auto-kill at the end runs OnKill, which clears the
                    // field and lifts the guard in Shoot.
                    _shootThreeSequence.SetUpdate(false).SetAutoKill().OnKill(() => _shootThreeSequence = null);
                }
                break;
            default:
                Fire();
                break;
        }
    }

    /// <summary>
    /// Applies the gun's scatter to the camera's forward direction. Outside battle the spawner id
    /// and shot type are 0, and the last argument tells the model whether this is the tutorial.
    /// </summary>
    private void Fire()
    {
        var cameraTransform = _fpsCamera.transform.forward;
        var shoot = _playerPrefabController.CurrentGun.WeaponAction.GetScatter(cameraTransform);
        var bulletSpawnerId = _battleSceneManager != null ? _battleSceneManager.CalculateShotSpawn(shoot) : 0;
        var shotType = _battleSceneManager != null ? _battleSceneManager.CalculateShotType(bulletSpawnerId) : 0;

        _playerModel.Shoot(shoot, bulletSpawnerId, shotType, _tutorialSceneManager != null);
    }

    /// <summary>
    /// Reads Input Manager buttons. Shot and zoom presses lock the mouse in battle unless
    /// statistics are shown, and in the tutorial only while shooting is allowed; grenade, change
    /// position and thermal vision act only in battle.
    /// </summary>
    private void OnInputButton()
    {
        // Shot button
        if (Input.GetButtonDown("Fire1"))
        {
            if (_battleSceneManager)
            {
                if (!_isMobileInput && !_battleSceneManager.ShowStatistic)
                {
                    MouseLock.MouseLocked = true;
                }
                _battleSceneManager.ShotBegin();
            }
            else if (!_isMobileInput && _tutorialSceneManager.CanShoot)
            {
                MouseLock.MouseLocked = true;
                _tutorialSceneManager.ShotBegin();
            }
        }
        if (Input.GetButtonUp("Fire1"))
        {
            if (_battleSceneManager)
            {
                _battleSceneManager.ShotEnd();
            }
            else
            {
                // Without a battle manager the tutorial manager is used here, since Update calls
                // this only when one of the two exists.
                _tutorialSceneManager.ShotEnd();
            }
        }

        // Zoom button
        if (Input.GetButtonDown("Fire2"))
        {
            if (_battleSceneManager)
            {
                _battleSceneManager.ZoomClick();
                if (!_isMobileInput && !_battleSceneManager.ShowStatistic)
                {
                    MouseLock.MouseLocked = true;
                }
            }
            else if (_tutorialSceneManager.CanShoot)
            {
                MouseLock.MouseLocked = true;
                _tutorialSceneManager.ZoomClick();
            }
        }

        // Grenade button.
        if (Input.GetButtonDown("Granade") && _battleSceneManager)
        {
            _battleSceneManager.GrenadeClick();
        }

        // Change position button
        if (Input.GetButtonDown("ChangePosition") && _battleSceneManager)
        {
            _battleSceneManager.ChangePositionClick();
        }

        // Night vision button
        if (Input.GetButtonDown("ThermalVision") && _battleSceneManager)
        {
            _battleSceneManager.NightVisionClick();
        }
    }

	/// <summary>
	/// Only angles above 180 are shifted, which covers the 0..360 range from localEulerAngles and
	/// yields -180..180.
	/// </summary>
	float NormalizePitch(float angle) {
		if (angle > 180.0f) angle -= 360.0f;
		return angle;
	}
}
