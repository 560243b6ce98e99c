/*
 * Drives the local player's first-person firing feedback from weapon-model events: ammo text,
 * reload and single-shot cooldown fills, gun animator triggers, muzzle flash, pooled bullets and
 * tracers, shells and camera recoil. Start finds the HUD through whichever scene manager exists
 * and subscribes to model events. SetDefaultValues must supply a Gun before any shot, since the
 * shot and recoil code read _weaponData. Each shot ends in SetRecoilWeapon, which restarts
 * RecoilProcess, a coroutine that writes the FPS camera's local rotation every frame. Shot count,
 * last shot time and lastY carry recoil between shots, and Reset stops coroutines and tweens and
 * hides both indicators.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class ShootingController : MonoBehaviour
    {
        [Header("Objects")]
        public GameObject Shell;
        /// <summary>
        /// Flash and ShellSpawn are overwritten from the Gun in SetDefaultValues, while Shell keeps
        /// its inspector value and is cloned in CreateShell.
        /// </summary>
        public GameObject Flash;
        public Transform ShellSpawn;
        /// <summary>
        /// Replaced by the weapon prefab's own point in SetDefaultValues, so the inspector value
        /// only matters before a gun is set.
        /// </summary>
        public Transform TracerRootPoint; // start point of tracer (child of BulletPointIndicator)
        /// <summary>
        /// World point used as the tracer origin while zoom is active, instead of the projected
        /// muzzle point.
        /// </summary>
        public Transform TracerPositionFPSCamera;

        private Camera _fpsCamera;
        private Image _cooldownIndicator_Shoot;
        private Image _cooldownIndicator_Reload;
        private GameObject _ammoIndicator;
        private Text _ammoIndicatorText;
        private WeaponData _weaponData;
        private Text _reloadIndicatorText;
        private PrefabWeaponLogic _prefabWeaponLogic;
        /// <summary>
        /// Tweens for the two cooldown fills, kept so Reset can kill them.
        /// </summary>
        private Tween _reloadTween;
        private Tween _shootTween;

        private Gun _currentGun;

        #region Settings Variables

        /// <summary>
        /// Both constants scale animator speed: RELOAD_SPEED is divided by the weapon's
        /// CooldownTime in OnStartReload, and FIRE_SPEED is used in PlayAnimationShoot.
        /// </summary>
        private const float RELOAD_SPEED = 4.0f;
        private const float FIRE_SPEED = 4.0f;
        /// <summary>
        /// Grows by one on each shot handled by OnMyShoot.
        /// </summary>
        public float _cumulativeAutomaticRecoil; // counter 

        #endregion

        private PlayerPrefabController _playerPrefabController;
        private IPlayerBattleModel _playerModel;
        private IWeaponModel _weaponModel;

        #region Recoil Process

        /// <summary>
        /// Shot indices at which Modifier2ndShot scales the vertical recoil in automatic mode: the
        /// third shot for weapon_hk416, the second shot for every other weapon type.
        /// </summary>
        private const int SECOND_SHOT = 2;
        private const int THIRD_SHOT = 3;
        /// <summary>
        /// Shots in the current burst. It widens the horizontal recoil range and is zeroed 0.2 s
        /// (_zeroCounterTime) after the last shot, when a recoil animation ends, or on Reset.
        /// </summary>
        private int _shotAutomaticCount;
        /// <summary>
        /// Time.time of the previous recoil start; RecoilProcess uses the gap since then to decide
        /// how much of lastY to keep.
        /// </summary>
        private float _lastShotTime;
        private const float _zeroCounterTime = 0.2f;

        /// <summary>
        /// Handles of running coroutines, kept so a new shot or Reset can stop the previous one.
        /// </summary>
        private IEnumerator coroutineRecoilProcess;
        private IEnumerator coroutineSetScatterToZero;
        private IEnumerator coroutineZeroShotAutomaticCounter;

        /// <summary>
        /// Accumulated pitch offset in degrees, never positive, carried between shots so automatic
        /// fire climbs toward -RecoilUpMax.
        /// </summary>
        private float lastY;

        #endregion



        private void CheckValidObjects()
        {
            Utils.CheckNullObjects(Shell, name);
            Utils.CheckNullObjects(ShellSpawn, name);
        }

        /// <summary>
        /// Gets called on program start after Awake.
        /// </summary>
        private void Start()
        {
            // Models come from GameEnvironment and the HUD pieces from a scene manager. When both
            // the tutorial and battle managers exist, the battle one wins because it is assigned
            // last.
            _playerModel = GameEnvironment.Instance.BattleModel.PlayerModel;
            _weaponModel = _playerModel.WeaponModel;

            bool mobileInput = false;
            if (TutorialSceneManager.Instance)
            {
                _playerPrefabController = TutorialSceneManager.Instance.PlayerPrefabController;
                _cooldownIndicator_Shoot = TutorialSceneManager.Instance.CooldownIndicator_Shoot;
                _cooldownIndicator_Reload = TutorialSceneManager.Instance.CooldownIndicator_Reload;
                _ammoIndicator = TutorialSceneManager.Instance.PanelAmmoIndicator;
                _ammoIndicatorText = _ammoIndicator.GetComponentInChildren<Text>();
                _reloadIndicatorText = _cooldownIndicator_Reload.GetComponentInChildren<Text>();
                mobileInput = TutorialSceneManager.Instance.MobileInput;
            }
            if (BattleSceneManager.Instance)
            {
                _playerPrefabController = BattleSceneManager.Instance.PlayerPrefabController;
                _cooldownIndicator_Shoot = BattleSceneManager.Instance.CooldownIndicator_Shoot;
                _cooldownIndicator_Reload = BattleSceneManager.Instance.CooldownIndicator_Reload;
                _ammoIndicator = BattleSceneManager.Instance.PanelAmmoIndicator;
                _ammoIndicatorText = _ammoIndicator.GetComponentInChildren<Text>();
                _reloadIndicatorText = _cooldownIndicator_Reload.GetComponentInChildren<Text>();
                mobileInput = BattleSceneManager.Instance.MobileInput;
            }

            // Needs one of the scene managers above to have provided the player prefab controller.
            _fpsCamera = _playerPrefabController.FPSCamera;

            if (!mobileInput)
            {
                _ammoIndicator.GetComponent<RectTransform>().anchoredPosition = new Vector3(10, 10, 1f);
            }

            // Both cooldown indicators start hidden; they are shown only while a reload or a
            // zoomed single-shot cooldown runs.
            _cooldownIndicator_Reload.gameObject.SetActive(false);
            _cooldownIndicator_Shoot.gameObject.SetActive(false);
            _reloadIndicatorText.text = string.Empty;

            // Fills the ammo text from AmmoPack only when a gun was set before Start ran;
            // otherwise SetDefaultValues refreshes it from the model's bullet count.
            if (_currentGun && _ammoIndicatorText)
            {
                _ammoIndicatorText.text = _currentGun.WeaponData.AmmoPack.ToString();
            }

            RegisterActions();
        }

        #region Subscriptions

        /// <summary>
        /// Each subscription made here is removed again in UnregisterActions, which OnDestroy
        /// calls.
        /// </summary>
        private void RegisterActions()
        {
            _playerModel.ActionRespawn += OnRespawnMe;
            _weaponModel.ActionStartReload += OnStartReload;
            _weaponModel.ActionResetReloading += OnResetReloading;
            _weaponModel.ActionFinishReload += OnFinishReload;
            _weaponModel.ActionShoot += OnMyShoot;
        }

        private void UnregisterActions()
        {
            // Checks HasInstance first, so unsubscribing reads the models only while
            // GameEnvironment still exists.
            if (GameEnvironment.HasInstance)
            {
                if (_playerModel != null)
                {
                    _playerModel.ActionRespawn -= OnRespawnMe;
                }
                if (_weaponModel != null)
                {
                    _weaponModel.ActionStartReload -= OnStartReload;
                    _weaponModel.ActionResetReloading -= OnResetReloading;
                    _weaponModel.ActionFinishReload -= OnFinishReload;
                    _weaponModel.ActionShoot -= OnMyShoot;
                }
            }
        }

        private void OnDestroy()
        {
            UnregisterActions();
        }

        #endregion

        #region Actions

        /// <summary>
        /// Binds a gun: caches its WeaponData, refreshes the ammo text, and takes the tracer point,
        /// flash and shell spawn from it, checking each with Utils.CheckNullObjects. Must run
        /// before any shot event, because OnMyShoot and the recoil code use _weaponData without a
        /// null check.
        /// </summary>
        public void SetDefaultValues(Gun gun)
        {
            _currentGun = gun;
            _weaponData = _currentGun.WeaponData;
            UpdateBulletsText();
            _prefabWeaponLogic = _currentGun.GameObjectweapon.GetComponent<PrefabWeaponLogic>();
            Utils.CheckNullObjects(_prefabWeaponLogic, name);

            TracerRootPoint = _prefabWeaponLogic.TracerRootPoint;
            Utils.CheckNullObjects(TracerRootPoint, name);

            Flash = _currentGun.Flash;
            Utils.CheckNullObjects(Flash, name);

            ShellSpawn = _currentGun.ShellSpawn;
            Utils.CheckNullObjects(ShellSpawn, name);
        }

        /// <summary>
        /// listen ActionOnReload
        /// </summary>
        private void OnStartReload()
        {
            // With no gun set there is no cooldown time to animate.
            if (_weaponData == null)
            {
                return;
            }

            _cooldownIndicator_Shoot.gameObject.SetActive(false);
            UpdateBulletsText();

            _cooldownIndicator_Reload.gameObject.SetActive(true);
            // Animator speed scales inversely with reload time: CooldownTime 2 s gives 4 / 2 = 2,
            // and 8 s gives 0.5.
            float reloadSpeedMultiplier = RELOAD_SPEED / _weaponData.CooldownTime;

            // Pending Focus and FocusOut triggers are cleared so a queued zoom transition does not
            // fire alongside the reload trigger.
            _playerPrefabController.AnimatorCurrentGun.ResetTrigger("Focus");
            _playerPrefabController.AnimatorCurrentGun.ResetTrigger("FocusOut");
            _playerPrefabController.AnimatorCurrentGun.SetFloat("ReloadSpeedMultiplier", reloadSpeedMultiplier);
            _playerPrefabController.AnimatorCurrentGun.SetTrigger("Reload");

            // The fill drains from 1 to 0 over CooldownTime seconds; Update reads it back to show
            // the seconds left.
            _cooldownIndicator_Reload.fillAmount = 1.0f;
            _reloadTween = _cooldownIndicator_Reload.DOFillAmount(0.0f, _weaponData.CooldownTime);
        }

        /// <summary>
        /// Returns the gun animator to Idle and then clears all shot and reload feedback through
        /// Reset.
        /// </summary>
        private void OnResetReloading()
        {
            _playerPrefabController.AnimatorCurrentGun.ResetTrigger("Reload");
            _playerPrefabController.AnimatorCurrentGun.SetTrigger("Idle");
            Reset();
        }

        private void OnFinishReload()
        {
            UpdateBulletsText();
            _cooldownIndicator_Reload.gameObject.SetActive(false);
        }

        private void OnRespawnMe()
        {
            UpdateBulletsText();
        }

        /// <summary>
        /// listen shot
        /// </summary>
        /// <param name="bulletDirection"></param>
        /// <param name="idSpawn"></param>
        private void OnMyShoot(Vector3 bulletDirection, int idSpawn)
        {
            _cumulativeAutomaticRecoil++;
            UpdateBulletsText();

            // While zoomed, the gun model's shot animation and muzzle flash are skipped; bullet,
            // tracer and recoil still run.
            if (!_weaponModel.IsZoomActive())
            {
                PlayAnimationShoot();
                CreateFlash();
            }

            CreateBullet(bulletDirection);
            CreateTracer(bulletDirection);
            SetRecoilWeapon();

            // Only zoomed single-shot weapons show the shot cooldown, a fill that drains over
            // FireRate seconds and hides itself when done.
            if (_weaponData.WeaponShotType == WeaponShootType.Single && _weaponModel.IsZoomActive())
            {
                _cooldownIndicator_Shoot.gameObject.SetActive(true);

                _cooldownIndicator_Shoot.fillAmount = 1.0f;
                _shootTween = _cooldownIndicator_Shoot.DOFillAmount(0.0f, _weaponData.FireRate).OnComplete(() => {
                    _cooldownIndicator_Shoot.gameObject.SetActive(false);

                });
            }
        }

        #endregion

        /// <summary>
        /// Updates the bullets text.
        /// </summary>
        private void UpdateBulletsText(int? bulletsCount = null)
        {
            // Without a value, the count comes from the weapon model; nothing is written until the
            // ammo text has been found in Start.
            if (_ammoIndicatorText != null)
            {
                int amount = (bulletsCount == null) ? _weaponModel.GetBulletsCount() : (int)bulletsCount;
                _ammoIndicatorText.text = $"{amount}";
            }
        }

        /// <summary>
        /// Plays the shot animation with a speed based on the fire rate
        /// </summary>
        private void PlayAnimationShoot()
        {
            // Example: FireRate 0.5 gives 0.5 * 4 = 2, and FireRate 2 gives 4 / 2 * 0.5 = 1.
            // Automatic weapons override both branches with FireRate * 10, so 0.1 gives 1.
            float shotSpeedMultiplier = _weaponData.FireRate;
            if (_weaponData.FireRate < 1f)
            {
                shotSpeedMultiplier = _weaponData.FireRate * FIRE_SPEED;
            }
            else
            {
                shotSpeedMultiplier = FIRE_SPEED / _weaponData.FireRate * 0.5f;
            }

            if (_weaponData.WeaponShotType == WeaponShootType.Automatic)
            {
                shotSpeedMultiplier = _weaponData.FireRate * 10f;
            }

            _playerPrefabController.AnimatorCurrentGun.SetFloat("ShotSpeedMultiplier", shotSpeedMultiplier);
            _playerPrefabController.AnimatorCurrentGun.SetTrigger("Shoot");
        }

        /// <summary>
        /// Creates a bullet out of the gun
        /// </summary>
        private void CreateBullet(Vector3 bulletDirection)
        {
            // The bullet starts at the screen centre projected at zero depth from the FPS camera,
            // not at the muzzle; its forward and speed come from the shot direction and
            // BulletSpeed.
            var bulletPoint = _fpsCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2));
            var b = PoolManager.Instance.InstantiatePoolGO(PoolObjectType.Bullet, bulletPoint, bulletDirection);
            b.transform.forward = bulletDirection;
            b.GetComponent<Bullet>().Speed = _weaponData.BulletSpeed;
        }

        /// <summary>
        /// Creates the shell falling out of the gun
        /// </summary>
        public void CreateShell()
        {
            // No shell is ejected while zoomed. A shell with a Rigidbody gets a small push along
            // the spawn's right axis and a random spin, and every shell is destroyed after 5
            // seconds.
            if (!_weaponModel.IsZoomActive())
            {
                GameObject tempShell;
                tempShell = Instantiate(Shell, ShellSpawn.position, ShellSpawn.rotation);
                Rigidbody tempRigidBody = tempShell.GetComponent<Rigidbody>();
                if (tempRigidBody)
                {
                    tempRigidBody.AddForce(ShellSpawn.transform.right * 1);
                    tempRigidBody.AddTorque(UnityEngine.Random.rotation.eulerAngles * 10);
                }
                Destroy(tempShell, 5.0f);
            }
        }

        /// <summary>
        /// Creates tracer
        /// </summary>
        private void CreateTracer(Vector3 bulletDirection)
        {
            GameObject tracer;
            if (!_weaponModel.IsZoomActive())
            {
                // The muzzle point is rendered by GunViewCamera, so it is projected to screen
                // space with that camera and back into the world with the FPS camera. This places
                // the tracer where the muzzle appears on screen.
                var positionTracer = _fpsCamera.ScreenToWorldPoint(_playerPrefabController.GunViewCamera.WorldToScreenPoint(TracerRootPoint.position));
                tracer = PoolManager.Instance.InstantiatePoolGO(PoolObjectType.BulletTracerFirstPerson_1, positionTracer, bulletDirection, 2);
            }
            else
            {
                tracer = PoolManager.Instance.InstantiatePoolGO(PoolObjectType.BulletTracerFirstPerson_2, TracerPositionFPSCamera.position, bulletDirection, 2);
            }

            // A missing pool object or particle system logs an error and skips setup rather than
            // throwing.
            if (tracer == null)
            {
                Debug.LogErrorFormat("CreateTracer. Error: tracer == null");
                return;
            }

            ParticleSystem tracerParticleSystem = tracer.GetComponent<ParticleSystem>();
            if (tracerParticleSystem == null)
            {
                Debug.LogErrorFormat("CreateTracer. Error: tracerParticleSystem == null");
                return;
            }

            var tracerMainModule = tracerParticleSystem.main;
            tracer.transform.forward = bulletDirection;
            // Particle start speed matches BulletSpeed so the tracer moves with the bullet.
            tracerMainModule.startSpeed = _weaponData.BulletSpeed;
        }

        /// <summary>
        /// Creates the flash of light
        /// </summary>
        private void CreateFlash()
        {
            // Single-shot flashes get a random 0.3–0.6 scale per axis and automatic ones 0.1–0.2;
            // the flash is only switched on here.
            if (_weaponData.WeaponShotType == WeaponShootType.Single)
            {
                Flash.transform.localScale = new Vector3(UnityEngine.Random.Range(0.3f, 0.6f), UnityEngine.Random.Range(0.3f, 0.6f), UnityEngine.Random.Range(0.3f, 0.6f));
            }
            else
            {
                Flash.transform.localScale = new Vector3(UnityEngine.Random.Range(0.1f, 0.2f), UnityEngine.Random.Range(0.1f, 0.2f), UnityEngine.Random.Range(0.1f, 0.2f));
            }
            Flash.SetActive(true);
        }

        void Update()
        {
            // During reload the text shows the seconds left: a fill of 0.5 with a 3 s cooldown
            // shows 1.5.
            if (_playerModel.GetCurrentStateType() == PlayerBattleState.Reload)
            {
                _reloadIndicatorText.text = string.Format("{0:0.0}", _cooldownIndicator_Reload.fillAmount * _weaponData.CooldownTime);
            }
        }

        private void SetRecoilWeapon()
        {
            // The burst count scales the horizontal range: with RecoilLeft -1 and RecoilRight 1,
            // the third quick shot picks from -3 to 3. Vertical recoil is negated into a pitch
            // between -RecoilUp and 0.
            _shotAutomaticCount++;

            float upRecoil = UnityEngine.Random.Range(0, _weaponData.RecoilUp);
            float leftRightRecoil = UnityEngine.Random.Range(_weaponData.RecoilLeft * _shotAutomaticCount, _weaponData.RecoilRight * _shotAutomaticCount);
            Vector3 recoilVectorNormal = new Vector3(-upRecoil, leftRightRecoil, 0);

            // Only in automatic mode does one shot of the burst get its pitch scaled by
            // Modifier2ndShot.
            if (_weaponModel.GetShootType() == WeaponShootType.Automatic)
            {
                switch (_weaponData.WeaponType)
                {
                    case WeaponType.weapon_hk416:
                        if (_shotAutomaticCount == THIRD_SHOT)
                        {
                            recoilVectorNormal.x *= _weaponData.Modifier2ndShot;
                        }
                        break;
                    default:
                        if (_shotAutomaticCount == SECOND_SHOT)
                        {
                            recoilVectorNormal.x *= _weaponData.Modifier2ndShot;
                        }
                        break;
                }
            }

            // A new shot stops the previous recoil animation so only one coroutine writes the
            // camera rotation. It also restarts the 0.2 s timer that clears the burst count if no
            // further shot arrives.
            if (coroutineRecoilProcess != null)
            {
                StopCoroutine(coroutineRecoilProcess);
            }
            coroutineRecoilProcess = RecoilProcess(recoilVectorNormal);
            StartCoroutine(coroutineRecoilProcess);

            if (coroutineZeroShotAutomaticCounter != null)
            {
                StopCoroutine(coroutineZeroShotAutomaticCounter);
            }
            coroutineZeroShotAutomaticCounter = ZeroshotAutomaticCounter(_zeroCounterTime);
            StartCoroutine(coroutineZeroShotAutomaticCounter);
        }

        /// <summary>
        /// Animates one recoil kick on the FPS camera: over 0.1 s it eases toward recoilMaxPoint,
        /// then over the model's recoil timeout back to zero, setting localEulerAngles directly
        /// each frame.
        /// </summary>
        private IEnumerator RecoilProcess(Vector3 newRotation)
        {
            float elapsedTime = 0f;
            float recoilTime = 0.1f;
            float recoilBackTime = _weaponModel.GetStartRecoilTimeout();

            // After a pause longer than FireRate plus the kick time, part of the stored climb is
            // dropped. With recoilBackTime 0.5, FireRate 0.2 and a gap of 0.35 s, coeff is (0.35 -
            // 0.1) / 0.5 = 0.5, so lastY halves; the clamp keeps coeff between 0.001 and 1.
            if (Time.time - _lastShotTime > _weaponData.FireRate + recoilTime)
            {
                float coeff = ((Time.time - (_lastShotTime + recoilTime)) / recoilBackTime);
                coeff = Mathf.Clamp(coeff, 0.001f, 1f);
                lastY = lastY * (1f - coeff);
            }

            _lastShotTime = Time.time;
            // Pitch accumulates across shots but stays within -RecoilUpMax to 0. Yaw does not
            // accumulate and is clamped per shot between RecoilLeftMax and RecoilRightMax.
            lastY = Mathf.Clamp(lastY + newRotation.x, -_weaponData.RecoilUpMax, 0f);
            float lastX = Mathf.Clamp(newRotation.y , _weaponData.RecoilLeftMax, _weaponData.RecoilRightMax);

            Vector3 recoilMaxPoint = new Vector3(lastY, lastX, 0f);
            
            yield return new WaitForEndOfFrame();

            while (elapsedTime < (recoilTime + recoilBackTime))
            {
                Vector3 deltaRecoil;
                elapsedTime += Time.deltaTime;

                if (elapsedTime < recoilTime)
                {
                    // Automatic fire starts the lerp at the accumulated pitch, so only yaw eases
                    // in while the camera holds its climb; single shots ease both axes up from
                    // zero.
                    if (_weaponData.WeaponShotType == WeaponShootType.Automatic)
                    {
                        deltaRecoil = Vector3.Lerp((Vector3.zero + new Vector3(lastY,0,0)), recoilMaxPoint, elapsedTime / recoilTime);
                    }
                    else
                    {
                        deltaRecoil = Vector3.Lerp(Vector3.zero, recoilMaxPoint, elapsedTime / recoilTime);
                    }
                }
                else
                {
                    deltaRecoil = Vector3.Lerp(recoilMaxPoint, Vector3.zero, (elapsedTime - recoilTime) / recoilBackTime);
                }

                _fpsCamera.gameObject.transform.localEulerAngles = deltaRecoil;
                yield return null;
            }
            // A finished kick also ends the burst.
            _shotAutomaticCount = 0;
        }

        private IEnumerator ZeroshotAutomaticCounter(float time)
        {
            yield return new WaitForSeconds(time);
            _shotAutomaticCount = 0;
        }

        /// <summary>
        /// Stops the recoil coroutines and kills both tweens without completing them, so the shot
        /// tween's OnComplete does not run; for that reason the indicators are hidden explicitly
        /// below.
        /// </summary>
        public void Reset()
        {
            if (coroutineRecoilProcess != null)
            {
                StopCoroutine(coroutineRecoilProcess);
            }
            if (coroutineZeroShotAutomaticCounter != null)
            {
                StopCoroutine(coroutineZeroShotAutomaticCounter);
            }
            if (_shootTween != null)
            {
                _shootTween.Kill(false);
            }
            if (_reloadTween != null)
            {
                _reloadTween.Kill(false);
            }

            _cooldownIndicator_Reload.gameObject.SetActive(false);
            _cooldownIndicator_Shoot.gameObject.SetActive(false);

            UpdateBulletsText();

            _shotAutomaticCount = 0;
        }
    }
