/*
 * Runs a weapon scope: opening it hides the crosshair and, after a delayed call, shows the scope
 * planes and scope camera, hides the gun-view camera and tweens the FPS camera's field of view to
 * a zoom step. The step comes from a slider angle kept between 25 and 80 degrees, moved by drag on
 * mobile or set from the click count otherwise; GetValueZoom maps that angle to an entry of the
 * sorted zoom list. ActivateZoomController must run first, since it caches transforms, picks
 * per-weapon scope assets and subscribes to the weapon model's events. While zoomed, shots add FOV
 * kicks tagged with one shared tween id, and Update adds Perlin-noise sway to the camera rotation.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ZoomController : MonoBehaviour
{
    [Header("Objects")]
    public GameObject Plane3D;

    public GameObject ScopePlane3D;
    public ScopeContainer ScopeContainer;
    public GameObject SliderZoom;
    public Text TextSliderZoom;
    public Camera FPSCamera;
    public GameObject CameraScope;

    /// <summary>
    /// Receives "Focus" on open and "FocusOut" on close; the empty default lets it be invoked
    /// without a null check.
    /// </summary>
    public Action<string> ActionSetTrigger = delegate { };

    [HideInInspector]
    public float ValueAngleZoom;

    [HideInInspector]
    public ZoomData ValueZoom = new ZoomData();

    private Image _crossHairImage;
    /// <summary>
    /// Per-weapon rotation, material and mesh filled by SetValuesWeapon and read by
    /// SetValuesTransformZoom and SetValuesMaterialsZoom.
    /// </summary>
    private ZoomLogicData zoomData = new ZoomLogicData();
    /// <summary>
    /// Lazy lookup that retries GetCrosshairImage on each access while no image has been found.
    /// </summary>
    private Image _crossHairImageRef => _crossHairImage == null ? (_crossHairImage = GetCrosshairImage()) : _crossHairImage;
    private Transform tPlane3D;
    private Transform tScopePlane3D;
    private MeshRenderer mrPlane3D;
    private MeshFilter mfScopePlane3D;
    private Transform tSliderZoom;
    /// <summary>
    /// Shared reference to the caller's list, sorted ascending by zoom during activation.
    /// </summary>
    private List<ZoomData> zoomList;
    private Camera _gunViewCamera;

    /// <summary> Оружие, к которому привязан этот зум. </summary>
    public Gun Gun;

    public GunSound GunSound;
    private Transform tFPSCamera;
    private bool _isMobilePlatform;
    private float _normalFOV;
    /// <summary>
    /// FOV used once the step index passes the end of zoomList, and the threshold for counting
    /// sniper steps.
    /// </summary>
    private float _maxStepZoom;
    /// <summary>
    /// Degrees of slider rotation per zoom step, _distanceRotation / _countSteps.
    /// </summary>
    private float _distRotStep;
    private bool _isRecoilZoom;
    public bool _isNoise; //эффект шума работает ли сейчас
    /// <summary>
    /// Extra FOV stacked by automatic fire while zoomed; cleared on finish shoot, close and Reset.
    /// </summary>
    private float _cumulativeAutomaticRecoil;
    private int _countSteps = 1;
    /// <summary>
    /// Equals MAX_ANGLE_ROTATION minus MIN_ANGLE_ROTATION, the full slider range (80 - 25 = 55).
    /// </summary>
    private float _distanceRotation = 55;
    /// <summary>
    /// Used both as a tween duration in seconds and as a fraction of the slider range in
    /// ChageFOVCameraNotMobile.
    /// </summary>
    private const float ANGLE_ROTATE_NOT_MOBILE = 0.3f;
    private const float MIN_ANGLE_ROTATION = 25.0f;
    private const float MAX_ANGLE_ROTATION = 80.0f;
    /// <summary>
    /// Tags recoil FOV tweens so KillCameraFovTweens can stop them by id.
    /// </summary>
    private const string ZOOM_RANDOM_FOV_TWEEN_ID = "zoom.random.fov.tween";
    private IWeaponModel _weaponModel;
    private Tween tSliderTween;
    private Tween _cameraFOVTween;
    /// <summary>
    /// Pending delayed call that activates the scope after opening.
    /// </summary>
    private Tween _twinFocus;
    /// <summary>
    /// Sway offset currently added to the camera's local rotation; Update removes it before adding
    /// the next so offsets never pile up.
    /// </summary>
    public Vector3 NoiseVector;

    private void Start()
    {
        CheckDefaultValues();
        CameraScope.SetActive(false);
        // The result is not stored here; the call only logs early if no crosshair exists.
        GetCrosshairImage();
    }

    /// <summary>
    /// Each call adds another subscription, so this must run once per activation.
    /// </summary>
    private void RegisterActions()
    {
        _weaponModel.ActionChangeZoom += OnChangeZoom;
        _weaponModel.ActionShoot += OnMyShoot;
        _weaponModel.ActionOpenZoom += OnOpenZoom;
        _weaponModel.ActionCloseZoom += OnCloseZoom;
        _weaponModel.ActionFinishShoot += OnFinishShoot;
    }

    private void UnregisterActions()
    {
        // Skips unsubscribing when the environment singleton is gone or activation never set the
        // model.
        if (GameEnvironment.HasInstance && _weaponModel != null)
        {
            _weaponModel.ActionChangeZoom -= OnChangeZoom;
            _weaponModel.ActionShoot -= OnMyShoot;
            _weaponModel.ActionOpenZoom -= OnOpenZoom;
            _weaponModel.ActionCloseZoom -= OnCloseZoom;
            _weaponModel.ActionFinishShoot -= OnFinishShoot;
        }
    }

    private void OnDestroy()
    {
        UnregisterActions();
    }

    private Image GetCrosshairImage()
    {
        Image res = null;
        // The battle scene is checked before the tutorial scene; with neither, null is returned
        // after an error log.
        if (BattleSceneManager.Instance != null)
        {
            res = BattleSceneManager.Instance.ImageCrosshair;
        }
        else if (TutorialSceneManager.Instance != null)
        {
            res = TutorialSceneManager.Instance.ImageCrosshair;
        }

        if (res == null)
        {
            Debug.LogError("ZoomController->Error: not found CrossHairImage!");
        }

        return res;
    }

    public void HideCrossHairs()
    {
        _crossHairImageRef.enabled = false;
    }

    /// <summary> Blick crosshairs and show them. </summary>
    /// <param name="blickTimePart">part of loop time blick whole time loop</param>
    /// <param name="countLoops">count loop for blick</param>
    public void ShowCrossHairsWith3Blick(float blickTimePart, int countLoops)
    {
        _crossHairImageRef.enabled = true;
        Utils.BlickGraphic(_crossHairImageRef, blickTimePart, countLoops);
    }

    /// <summary>
    /// Order matters: SetDefaultValues caches the transforms and components that later setters use,
    /// and SetValuesWeapon fills zoomData before the transform and material setters read it. A
    /// missing gun-view camera returns early with no events registered.
    /// </summary>
    public void ActivateZoomController(bool isMobilePlatform, Gun gun, GunSound gunSound, float maxStepZoom,
        List<ZoomData> zoomDataList, Camera gunViewCamera)
    {
        _weaponModel = GameEnvironment.Instance.BattleModel.PlayerModel.WeaponModel;
        tFPSCamera = FPSCamera.transform;
        _gunViewCamera = gunViewCamera;
        if (_gunViewCamera == null)
        {
            Debug.LogErrorFormat("ActivateZoomController. _gunViewCamera is == null.");
            return;
        }
        zoomList = zoomDataList;
        
        // Sorting puts the smallest zoom at index 0, so a higher slider step selects a larger
        // zoom.
        if (zoomList != null) zoomList.Sort((zoomX, zoomY) => zoomX.zoom.CompareTo(zoomY.zoom));

        SetDefaultValues(isMobilePlatform);
        SetValuesWeapon(gun.TypeWeapon);
        SetValuesTransformZoom();
        SetValuesMaterialsZoom();
        SetGun(gun, gunSound);
        _maxStepZoom = maxStepZoom;


        // One step means angle 25 maps to index 0 and angle 80 to index 1, via a 55-degree step.
        if (_weaponModel.GetShootType() == WeaponShootType.Automatic)
        {
            _countSteps = 1;
        }

        if (_weaponModel.GetShootType() == WeaponShootType.SniperRifle)
        {
            // Counts entries whose FOV is above _maxStepZoom; e.g. FOVs 40, 20, 10 with a maximum
            // of 15 give 2 steps of 27.5 degrees. A count of 0 makes the float division infinite,
            // so every angle maps to index 0.
            _countSteps = zoomList != null
                ? zoomList.FindAll(f => f.fovValue > _maxStepZoom).Count
                : 1;
        }

        _distRotStep = _distanceRotation / _countSteps;
        RegisterActions();
    }

    private void CheckDefaultValues()
    {
        Utils.CheckNullObjects(Plane3D, name);
        Utils.CheckNullObjects(ScopePlane3D, name);
        Utils.CheckNullObjects(ScopeContainer, name);
        Utils.CheckNullObjects(SliderZoom, name);
        Utils.CheckNullObjects(TextSliderZoom, name);
        Utils.CheckNullObjects(FPSCamera, name);
        Utils.CheckNullObjects(CameraScope, name);
    }

    public void SetGun(Gun gun, GunSound gunsound)
    {
        // A null gun is ignored and the sound is kept along with the previous gun.
        if (gun != null)
        {
            Gun = gun;
            GunSound = gunsound;
        }
    }

    /// <summary>
    /// Hides the scope objects and caches their components; ValueZoom starts at the camera's normal
    /// FOV with zoom 0, so the first step choice compares against that.
    /// </summary>
    private void SetDefaultValues(bool isMobilePlatform)
    {
        _isMobilePlatform = isMobilePlatform;
        ValueAngleZoom = MIN_ANGLE_ROTATION;

        if (Plane3D != null)
        {
            Plane3D.SetActive(false);
            tPlane3D = Plane3D.transform;
            mrPlane3D = Plane3D.GetComponent<MeshRenderer>();
        }

        if (ScopePlane3D != null)
        {
            ScopePlane3D.SetActive(false);
            tScopePlane3D = ScopePlane3D.transform;
            mfScopePlane3D = ScopePlane3D.GetComponent<MeshFilter>();
        }

        if (SliderZoom != null)
        {
            SliderZoom.SetActive(false);
            tSliderZoom = SliderZoom.transform;
        }

        // Without a camera, _normalFOV keeps its previous value.
        if (FPSCamera != null)
            _normalFOV = FPSCamera.fieldOfView;

        ValueZoom.fovValue = _normalFOV;
        ValueZoom.zoom = 0;
    }

    /// <summary>
    /// Picks one of two rotation presets plus the scope material and mesh; AK variants use the
    /// square mesh and AUG its own. Types not listed leave zoomData unchanged.
    /// </summary>
    private void SetValuesWeapon(WeaponType weaponType)
    {
        Vector3 vectorRotSteyr = new Vector3(-270f, -180f); //270, 180, 0
        Vector3 vectorRotAK74 = new Vector3(-90f, 0f); //90, 0, 0

        switch (weaponType)
        {
            case WeaponType.weapon_steyr:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.StayerScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeCircle;
                break;
            case WeaponType.weapon_m16:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.M16ScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeCircle;
                break;
            case WeaponType.weapon_L115:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.L115ScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeCircle;
                break;
            case WeaponType.weapon_L85:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.L85ScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeCircle;
                break;
            case WeaponType.weapon_vintorez:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.VintoresScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeCircle;
                break;
            case WeaponType.weapon_ak:
                zoomData.VectorRotation = vectorRotAK74;
                zoomData.ImagePlane3D = ScopeContainer.AK74ScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeSquare;
                break;
            case WeaponType.weapon_svd:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.SVDScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeCircle;
                break;
            case WeaponType.weapon_famas:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.FamasScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeCircle;
                break;
            case WeaponType.weapon_orsis:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.OrsisScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeCircle;
                break;
            case WeaponType.weapon_aug:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.AUGScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeAUG;
                break;
            case WeaponType.weapon_arx160:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.ARX160ScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeCircle;
                break;
            case WeaponType.weapon_scar:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.ScarScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeCircle;
                break;
            case WeaponType.weapon_ssg08:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.Ssg08ScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeCircle;
                break;
            case WeaponType.weapon_sv98:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.sv98ScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeCircle;
                break;
                
            case WeaponType.weapon_sr25:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.sr25ScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeCircle;
                break;
                
            case WeaponType.weapon_akalpha:
                zoomData.VectorRotation = vectorRotAK74;
                zoomData.ImagePlane3D = ScopeContainer.AKAlphaScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeSquare;
                break;
            case WeaponType.weapon_dxl3:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.DXL3ScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeCircle;
                break;
            case WeaponType.weapon_hk416:
                zoomData.VectorRotation = vectorRotSteyr;
                zoomData.ImagePlane3D = ScopeContainer.HK416ScopeImage;
                zoomData.MeshScopePlane3D = ScopeContainer.planeCircle;
                break;
        }
    }

    private void OnChangeZoom(Vector2 deltaMove)
    {
        // Mobile uses the drag delta; other platforms ignore it and recompute the angle from the
        // click count.
        if (_isMobilePlatform)
        {
            ChangeValuesSlider(deltaMove);
        }
        else
        {
            ChageFOVCameraNotMobile();
        }
    }

    private void SetValuesTransformZoom()
    {
        Vector3 vectorScopeRot = zoomData.VectorRotation;
        tScopePlane3D.eulerAngles = new Vector3(vectorScopeRot.x, vectorScopeRot.y, vectorScopeRot.z);
        tSliderZoom.localPosition.Set(0f, 0f, 0f);
        // The slider starts at the minimum angle with no tween.
        SetZoomSliderRotation(MIN_ANGLE_ROTATION, true);
    }

    private void SetZoomSliderRotation(float rotationValue, bool isImmediate = false)
    {
        if (isImmediate)
        {
            // Sets the angle at once; otherwise any running slider tween is killed so only one
            // rotation animates.
            tSliderZoom.localEulerAngles = new Vector3(0f, 0f, rotationValue);
        }
        else
        {
            if (tSliderTween != null && tSliderTween.IsActive())
            {
                tSliderTween.Kill();
            }

            tSliderTween = tSliderZoom.DOLocalRotate(new Vector3(0f, 0f, rotationValue), ANGLE_ROTATE_NOT_MOBILE,
                RotateMode.Fast);
        }
    }

    private void SetValuesMaterialsZoom()
    {
        mrPlane3D.material = zoomData.ImagePlane3D;
        mfScopePlane3D.mesh = zoomData.MeshScopePlane3D;
    }

    public void ChangeValuesSlider(Vector2 vector)
    {
        MoveSliderZoom(vector);
        // Read back from the transform after the move; this must precede ChageFOVCamera, which
        // reads the angle through GetValueZoom.
        ValueAngleZoom = tSliderZoom.localEulerAngles.z;
        ChageFOVCamera();
        SetTextSliderZoom(ValueZoom.zoom);
    }

    private void OnOpenZoom()
    {
        // The crosshair hides and the trigger fires at once, but the scope appears only after the
        // model's activation duration. A pending delayed call is not restarted, so repeated opens
        // during the delay do not stack, and CloseZoom kills it.
        _crossHairImageRef.enabled = false;
        ActionSetTrigger("Focus");
        GunSound.Zoom(ZoomSoundType.START);
        if(_twinFocus == null || (_twinFocus != null && !_twinFocus.IsActive())) {
            _twinFocus = DOVirtual.DelayedCall(_weaponModel.GetZoomActivationDuration(), () => {
                GunSound.Zoom(ZoomSoundType.ACTIVATE);
                SetActiveZoom(true);
                if (!_isMobilePlatform) {
                    ChageFOVCameraNotMobile();
                } else {
                    // With always-max zoom the slider jumps to 80 degrees, and the zero-delta call
                    // then applies that angle's FOV.
                    if (BattleSceneManager.Instance != null && BattleSceneManager.Instance.IsAlwaysMaxZoom) {
                        SetZoomSliderRotation(MAX_ANGLE_ROTATION, true);
                    }
                    ChangeValuesSlider(Vector2.zero);
                }
                // Sway starts only once the scope is actually shown.
                _isNoise = true;
            }, false);
        }
    }

    private void OnCloseZoom()
    {
        CloseZoom();
    }

    public void CloseZoom()
    {
        // Clears sway and recoil, kills pending recoil tweens and activation, then tweens FOV back
        // to normal.
        _isNoise = false;
        _isRecoilZoom = false;
        _cumulativeAutomaticRecoil = 0f;

        GunSound.Zoom(ZoomSoundType.DEACTIVATE);
        GunSound.Zoom(ZoomSoundType.END);
        ActionSetTrigger("FocusOut");
        KillCameraFovTweens();
        // If this tween is killed midway, for instance by Reset, the FOV snaps to normal instead
        // of stopping partway.
        _cameraFOVTween = FPSCamera.DOFieldOfView(_normalFOV, ANGLE_ROTATE_NOT_MOBILE).OnKill(()=> { 
            FPSCamera.fieldOfView = _normalFOV;
        });
        _crossHairImageRef.enabled = true;
        SetActiveZoom(false);
    }

    private void SetActiveZoom(bool isActive)
    {
        Plane3D.SetActive(isActive);
        ScopePlane3D.SetActive(isActive);
        // The zoom slider is shown only for sniper rifles.
        SliderZoom.SetActive(_weaponModel.GetShootType() == WeaponShootType.SniperRifle ? isActive : false);

        // The gun-view camera and crosshair are always the opposite of the scope.
        _gunViewCamera.enabled = !isActive;
        _crossHairImageRef.enabled = !isActive;
        CameraScope.SetActive(isActive);
    }

    /// <summary> Убить текущую анимацию изменения FOV. </summary>
    private void KillCameraFovTweens()
    {
        // Stops recoil tweens by id, the pending activation and the current FOV tween.
        if (DOTween.IsTweening(ZOOM_RANDOM_FOV_TWEEN_ID))
        {
            DOTween.Kill(ZOOM_RANDOM_FOV_TWEEN_ID);
        }

        if (_twinFocus != null && _twinFocus.IsActive())
        {
            _twinFocus.Kill();
        }

        if (_cameraFOVTween != null && _cameraFOVTween.IsActive())
        {
            _cameraFOVTween.Kill();
        }
    }

    /// <summary> Передвинуть слайдер зума на определённую позицию. </summary>
    private void MoveSliderZoom(Vector2 vector)
    {
        float currentRotation = tSliderZoom.localEulerAngles.z;
        float nextRotation = vector.y * 0.2f + currentRotation;
        float resultRotation = -1.0f;

        // Проверка возможности выставить угол поворота.
        if (nextRotation >= MIN_ANGLE_ROTATION && nextRotation <= MAX_ANGLE_ROTATION)
        {
            resultRotation = nextRotation;
        }
        else
        {
            // Out of range, an angle already below 25 snaps to 25 and one above 80 snaps to 80.
            // Otherwise the result stays -1 and nothing moves: angle 78 with y = 20 would give 82,
            // so the slider stays at 78.
            currentRotation = tSliderZoom.localEulerAngles.z;
            if (currentRotation < MIN_ANGLE_ROTATION)
            {
                resultRotation = MIN_ANGLE_ROTATION;
            }
            else if (currentRotation > MAX_ANGLE_ROTATION)
            {
                resultRotation = MAX_ANGLE_ROTATION;
            }
        }

        if (resultRotation >= 0)
        {
            SetZoomSliderRotation(resultRotation, true);
        }
    }

    private void SetTextSliderZoom(float value)
    {
        TextSliderZoom.text = Utils.FormatString((float) value, 0, TypeStringText.multiplier);
    }

    /// <summary> Выставить FOV камеры соответствующий текущему зуму. </summary>
    public void ChageFOVCamera()
    {
        // Only one FOV tween from this field runs; GetValueZoom also plays the in/out sound when
        // the step changes.
        if (_cameraFOVTween != null && _cameraFOVTween.IsActive())
        {
            _cameraFOVTween.Kill();
        }

        _cameraFOVTween = FPSCamera.DOFieldOfView(GetValueZoom().fovValue, ANGLE_ROTATE_NOT_MOBILE);
    }

    private void ChageFOVCameraNotMobile()
    {
        //если простовили нажатие то отменяем твин слайдера
        tSliderTween.Kill();
        // Sniper: one click gives 25 + 55 * 0.3 = 41.5 degrees, two clicks give 80, and other
        // counts keep the previous angle. With 2 steps of 27.5, 41.5 gives (41.5 - 25) / 27.5 =
        // 0.6, which rounds to index 1.
        if (_weaponModel.GetShootType() == WeaponShootType.SniperRifle)
        {
            if (_weaponModel.GetZoomClicksCountWeb() == 1)
            {
                ValueAngleZoom = MIN_ANGLE_ROTATION + _distanceRotation * ANGLE_ROTATE_NOT_MOBILE;
            }

            if (_weaponModel.GetZoomClicksCountWeb() == 2)
            {
                ValueAngleZoom = MAX_ANGLE_ROTATION;
            }
        }
        // Для автоматического оружия выставляем фиксированный максимальный зум.
        else
        {
            ValueAngleZoom = MAX_ANGLE_ROTATION;
        }

        // The slider animates, but the FOV is taken from ValueAngleZoom directly; the GetValueZoom
        // call on the next line updates ValueZoom before the tween below reads it.
        SetZoomSliderRotation(ValueAngleZoom);
        SetTextSliderZoom(GetValueZoom().zoom);

        if (_cameraFOVTween != null && _cameraFOVTween.IsActive())
        {
            _cameraFOVTween.Kill();
        }

        _cameraFOVTween = FPSCamera.DOFieldOfView(ValueZoom.fovValue, ANGLE_ROTATE_NOT_MOBILE);
    }

    /// <summary> Получить текущий ZoomData по углу слайдера. </summary>
    private ZoomData GetValueZoom()
    {
        // Index = round((angle - 25) / step), clamped at 0. Example: step 27.5 and angle 80 give
        // 2.
        int indexStep = Mathf.RoundToInt((ValueAngleZoom - MIN_ANGLE_ROTATION) / _distRotStep);
        // A null list is treated as empty.
        int lastIndex = zoomList != null ? zoomList.Count : 0;

        if (indexStep < 0)
        {
            indexStep = 0;
        }

        float lastFovValue = ValueZoom.fovValue;
        bool isNotMax = zoomList != null && indexStep < lastIndex;
        // Past the end of the list, the FOV is _maxStepZoom and the zoom is that of the last
        // entry, or 0 for an empty list.
        ValueZoom.fovValue = isNotMax ? zoomList[indexStep].fovValue : _maxStepZoom;
        ValueZoom.zoom = isNotMax ? zoomList[indexStep].zoom : (lastIndex > 0 ? zoomList[lastIndex - 1].zoom : 0);

        // A higher FOV plays IN and a lower one OUT; an equal FOV plays nothing, so Update's
        // repeated calls stay silent while the step is unchanged.
        if (GunSound)
        {
            if (ValueZoom.fovValue > lastFovValue)
            {
                GunSound.Zoom(ZoomSoundType.IN);
            }

            if (ValueZoom.fovValue < lastFovValue)
            {
                GunSound.Zoom(ZoomSoundType.OUT);
            }
        }

        return ValueZoom;
    }

    public void OnMyShoot(Vector3 bulletDirection, int idSpawn)
    {
        // Shots are ignored unless the model reports zoom active, and while a recoil tween is
        // pending.
        if (!_weaponModel.IsZoomActive())
        {
            return;
        }

        if (!_isRecoilZoom)
        {
            switch (_weaponModel.GetShootType())
            {
                case WeaponShootType.Automatic:
                    // Each automatic shot adds 0.05 to 0.2 to the stacked recoil and tweens the
                    // FOV up by the total. Example: 0.9 + 0.15 = 1.05. Once the total reaches 1,
                    // the flag is set with no tween to clear it, so later shots add nothing until
                    // OnFinishShoot or CloseZoom.
                    _isRecoilZoom = true;
                    if (_cumulativeAutomaticRecoil < 1f)
                    {
                        _cumulativeAutomaticRecoil += UnityEngine.Random.Range(0.05f, 0.2f);
                        FPSCamera.DOFieldOfView(FPSCamera.fieldOfView + _cumulativeAutomaticRecoil,
                                UnityEngine.Random.Range(0.1f, 0.2f))
                            .SetEase(Ease.InQuad).OnComplete(() => { _isRecoilZoom = false; })
                            .SetId(ZOOM_RANDOM_FOV_TWEEN_ID);
                    }

                    break;
                case WeaponShootType.SniperRifle:
                    // A sniper shot punches the scope plane and kicks the FOV up by 1 to 2 over
                    // 0.1 s, then eases back to the current step.
                    tPlane3D.DOPunchScale(new Vector3(0.1f, 0.1f, 0), ANGLE_ROTATE_NOT_MOBILE, 1, 1f)
                        .SetEase(Ease.InQuad);
                    var randomValue = UnityEngine.Random.Range(1f, 2f);
                    FPSCamera.DOFieldOfView(GetValueZoom().fovValue + randomValue, 0.1f).OnComplete(() =>
                        {
                            _isRecoilZoom = false;
                            ChageFOVCamera();
                        })
                        .SetId(ZOOM_RANDOM_FOV_TWEEN_ID);
                    break;
            }
        }
    }

    private void OnFinishShoot()
    {
        if (_weaponModel.IsZoomActive())
        {
            // Drops stacked recoil and returns the FOV to the current step.
            _isRecoilZoom = false;
            _cumulativeAutomaticRecoil = 0f;
            ChageFOVCamera();
        }
    }

    private void Update()
    {
        if (_isNoise) {
            // The old offset is removed before the new one is added, so the camera keeps its base
            // rotation plus the latest sway.
            tFPSCamera.localEulerAngles -= NoiseVector;

            NoiseVector.x = GetPerlinNoiseX(GetFOVCoeff());
            NoiseVector.y = GetPerlinNoiseY(GetFOVCoeff());

            tFPSCamera.localEulerAngles += NoiseVector;
        }
    }

    public float GetPerlinNoiseY(float zoomValue)
    {
        // Perlin noise of about 0 to 1 is shifted to about plus or minus half the range, then
        // scaled by the FOV ratio. Each axis samples along a different coordinate, so the two
        // offsets follow different curves.
        return (Gun.WeaponData.NoiseRangeRandomX *
                Mathf.PerlinNoise(Time.time * Gun.WeaponData.NoiseScale, 0.0f) -
                Gun.WeaponData.NoiseRangeRandomX * 0.5f) * zoomValue;
    }

    public float GetPerlinNoiseX(float zoomValue)
    {
        return (Gun.WeaponData.NoiseRangeRandomY *
                Mathf.PerlinNoise(0.0f, Time.time * Gun.WeaponData.NoiseScale) -
                Gun.WeaponData.NoiseRangeRandomY * 0.5f) * zoomValue;
    }

    /// <summary>
    /// A narrower FOV gives a smaller coefficient; e.g. 15 over a normal 60 gives 0.25 of full
    /// sway.
    /// </summary>
    public float GetFOVCoeff() {
        return GetValueZoom().fovValue / _normalFOV;
    }

    /// <summary>
    /// Like CloseZoom, but it snaps the FOV and slider immediately and plays no sounds or triggers.
    /// </summary>
    public void Reset() {
        if (tSliderTween != null && tSliderTween.IsActive()) {
            tSliderTween.Kill();
        }

        KillCameraFovTweens();
        _isNoise = false;
        _isRecoilZoom = false;
        _cumulativeAutomaticRecoil = 0f;
        FPSCamera.fieldOfView = _normalFOV;
        SetZoomSliderRotation(ValueAngleZoom, true);
        SetActiveZoom(false);
    }
}
