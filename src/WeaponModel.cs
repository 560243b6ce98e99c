/*
 * Keeps the ammo, fire-rate, reload and zoom state of the equipped weapon and reports changes
 * through events. SetWeapon or SetOfflineWeapon loads balance data and resets that state; Shoot
 * then spends a bullet, stamps the shot time, batches the shot for the server and starts a reload
 * when the clip is empty. Reload, the post-shot zoom delay and the zoom transition are DOTween
 * timers whose running state the Is queries report. Game over and Reset close the zoom and flush
 * queued shots.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class WeaponModel : IWeaponModel, IDisposable
{
    #region Fields
    /// <summary>
    /// Non-mobile manual weapons zoom by click count: click 1 opens, click 2 changes the zoom step,
    /// click 3 closes and resets the count to 0.
    /// </summary>
    private const int MAX_COUNT_CLICK_ZOOM_WEB = 2;
    /// <summary>
    /// Automatic fire sends the first shot alone and then in threes: the queue is flushed at
    /// counter 1, 4, 7 and so on, so shots 2 to 4 go out together.
    /// </summary>
    private const int SEND_SHOTS_PACK_AUTOMATIC = 3;
    public const float RECOIL_MIN_TIMEOUT = 0.1f;
    public const float MAX_CROSSHAIR_RECOIL_SIZE_MULTIPLY = 1.5f;
    /// <summary>
    /// Upper bound on the wait between the last shot and the reload start, also the zoom transition
    /// time.
    /// </summary>
    public const float MAX_RELOAD_SHOOT_TIMEOUT_DELAY = 0.3f;

    INetworkProvider _networkProvider;
    IPlayerBattleModel _playerModel;
    IBattleModel _battleModel;
    WeaponModelData _weaponModelData;
    WeaponBalanceData _weaponBalanceData;

    List<ShootData> _shotsDataList = new List<ShootData>();
    private int _shotsCounter;

    private bool _isMobilePlatform;
    private int _zoomClicksCountWeb;

    private Sequence _reloadSequence;
    private Tween _zoomingProcessTween;
    private Tween _afterShootZoomDelayTween;

    private bool _isAlwaysMaxZoom;

    public event Action ActionStartShoot = delegate { };
    public event Action<Vector3, int> ActionShoot = delegate { };
    public event Action ActionFinishShoot = delegate { };

    public event Action ActionStartReload = delegate { };
    public event Action ActionFinishReload = delegate { };

    public event Action ActionOpenZoom = delegate { };
    public event Action<Vector2> ActionChangeZoom = delegate { };
    public event Action ActionCloseZoom = delegate { };

    public event Action ActionResetReloading = delegate { };
    #endregion

    #region Constructors
    public WeaponModel(INetworkProvider networkProvider, IPlayerBattleModel playerModel, IBattleModel battleModel)
    {
        _networkProvider = networkProvider;
        _playerModel = playerModel;
        _battleModel = battleModel;

        _isMobilePlatform = Application.isMobilePlatform;

        RegisterActions();
    }
    #endregion

    #region Methods
    private void RegisterActions()
    {
        _battleModel.ActionGameOver += OnGameOver;
    }

    private void UnregisterActions()
    {
        if (_battleModel != null)
        {
            _battleModel.ActionGameOver -= OnGameOver;
        }
    }

    public void Dispose()
    {
        UnregisterActions();
        KillReloadSequence();
        KillAfterShootZoomDelayTween();
    }

    public void SetWeapon(WeaponBalanceData weaponBalanceData)
    {
        if (weaponBalanceData == null)
        {
            Debug.LogErrorFormat("WeaponModel.SetWeapon. Error: weaponBalanceData == null!");
            return;
        }

        InitWeaponModelData(weaponBalanceData);
    }

    /// <summary>
    /// Automatic weapons become type "rifle" and others "sniper", which InitWeaponModelData turns
    /// back into Automatic and Manual.
    /// </summary>
    public void SetOfflineWeapon(WeaponData weaponData)
    {
        WeaponBalanceDataDeserialize weaponBalanceDataDeserialize = new WeaponBalanceDataDeserialize
        {
            cage = weaponData.AmmoPack,
            shootTimeout = weaponData.FireRate,
            reloadTimeout = weaponData.CooldownTime,
            type = weaponData.WeaponShotType == WeaponShootType.Automatic ? "rifle" : "sniper",
        };

        InitWeaponModelData(new WeaponBalanceData(weaponBalanceDataDeserialize));
    }

    public void StartShoot()
    {
        ActionStartShoot?.Invoke();
    }

    /// <summary>
    /// The reload check reads the count right after the bullet is spent, so firing the last round
    /// of the cage starts the reload in this same call; the shot time is stamped first so
    /// IsShootTime gates the next shot from now.
    /// </summary>
    public void Shoot(ShootData shootData, bool isTutorial)
    {
        DecreaseBullets();
        bool needReload = GetBulletsCount() == 0;
        float shootTimeout = _weaponBalanceData.shootTimeout;

        ResetShootTime();

        if (NetController.Instance != null && !isTutorial)
        {
            SendShootToServer(shootData);
        }

        if (needReload)
        {
            InitReloading();
        }

        // The post-shot delay lasts one shootTimeout; it is not auto-killed so each shot restarts
        // it, and its OnKill clears the field so a killed timer is rebuilt.
        if (_afterShootZoomDelayTween == null)
        {
            _afterShootZoomDelayTween = DOVirtual.DelayedCall(shootTimeout, null).OnKill(() =>
            {
                _afterShootZoomDelayTween = null;
            })
            .SetAutoKill(false)
            .Play();
        }
        else
        {
            _afterShootZoomDelayTween.Restart();
        }

        ActionShoot?.Invoke(shootData.direction, shootData.spawn);
    }

    public void FinishShoot()
    {
        ResetShotsList();
        ActionFinishShoot?.Invoke();
    }

    /// <summary>
    /// Automatic weapons and mobile devices simply toggle zoom on each call.
    /// </summary>
    public void ActivateZoom()
    {
        bool isZoomActive = _weaponModelData.isZooming;

        if (_weaponModelData.shootType == WeaponShootType.Automatic ||
            _isMobilePlatform)
        {
            if (!isZoomActive)
            {
                OpenZoom();
            }
            else
            {
                CloseZoom();
            }
        }
        else
        {
            // With the always-max-zoom preference the first click jumps the count to 2, so the
            // second click makes it 3 and closes: open and close in two clicks with no middle
            // step.
            if (_isAlwaysMaxZoom && _zoomClicksCountWeb < MAX_COUNT_CLICK_ZOOM_WEB)
            {
                _zoomClicksCountWeb = 2;
            }
            else
            {
                _zoomClicksCountWeb++;
            }

            if (!isZoomActive)
            {
                OpenZoom();
            }
            else if (_zoomClicksCountWeb <= MAX_COUNT_CLICK_ZOOM_WEB)
            {
                ActionChangeZoom?.Invoke(Vector2.zero);
            }
            else
            {
                CloseZoom();
            }
        }
    }

    public bool IsZoomActive()
    {
        return _weaponModelData.isZooming;
    }

    public float GetZoomActivationDuration()
    {
        return MAX_RELOAD_SHOOT_TIMEOUT_DELAY;
    }

    public bool IsActiveZoomProcess()
    {
        return (_zoomingProcessTween != null && _zoomingProcessTween.IsPlaying());
    }

    public void ChangeZoomValue(Vector2 deltaMove)
    {
        ActionChangeZoom?.Invoke(deltaMove);
    }

    public bool IsAfterShootZoomDelay()
    {
        return _afterShootZoomDelayTween != null && _afterShootZoomDelayTween.IsPlaying();
    }

    public int GetBulletsCount()
    {
        return _weaponModelData.bulletsCount;
    }

    public int GetZoomClicksCountWeb()
    {
        return _zoomClicksCountWeb;
    }

    public WeaponShootType GetShootType()
    {
        return _weaponModelData.shootType;
    }

    public WeaponType GetWeaponType()
    {
        return _weaponModelData.weaponType;
    }

    public float GetStartRecoilTimeout()
    {
        return _weaponBalanceData.recoilStartTimeout;
    }

    public float GetShootTimeout()
    {
        return _weaponBalanceData.shootTimeout;
    }

    public float GetReloadTimeout()
    {
        return _weaponBalanceData.reloadTimeout;
    }

    /// <summary>
    /// Looks one frame ahead: timeout 0.5, last shot at 10.0, time 10.48 and deltaTime 0.02 sum to
    /// 10.5, so the shot is allowed this frame rather than the next.
    /// </summary>
    public bool IsShootTime()
    {
        float currentTime = Time.time + Time.deltaTime;
        return currentTime - _weaponModelData.lastShootTimestamp >= _weaponBalanceData.shootTimeout;
    }

    public void Reset()
    {
        ResetZoom();
        ResetReloading();
        ResetShotsList();

        _weaponModelData.lastShootTimestamp = 0;
        _weaponModelData.lastReloadTimestamp = 0;
    }

    public void ResetZoom()
    {
        if (IsZoomActive())
        {
            CloseZoom();
        }
    }

    /// <summary>
    /// Cancels a running reload without refilling bullets; does nothing when no reload runs.
    /// </summary>
    public void ResetReloading()
    {
        if (IsReloading())
        {
            KillReloadSequence();
            ActionResetReloading?.Invoke();
        }
    }

    public bool IsReloading()
    {
        return _reloadSequence != null && _reloadSequence.IsPlaying();
    }

    public void RefillBullets()
    {
        _weaponModelData.bulletsCount = _weaponBalanceData.cage;
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Kills the previous weapon's reload and post-shot timers first so their callbacks cannot
    /// refill or act on the new state, then loads a full cage and zeroed timestamps. Only type
    /// "rifle" counts as automatic.
    /// </summary>
    private void InitWeaponModelData(WeaponBalanceData weaponBalanceData)
    {
        KillReloadSequence();
        KillAfterShootZoomDelayTween();

        _weaponBalanceData = weaponBalanceData;

        _weaponModelData.bulletsCount = weaponBalanceData.cage;
        _weaponModelData.lastShootTimestamp = 0f;
        _weaponModelData.lastReloadTimestamp = 0f;
        _weaponModelData.isZooming = false;
        _weaponModelData.shootType = "rifle" == weaponBalanceData.type ? WeaponShootType.Automatic : WeaponShootType.Manual;
        _weaponModelData.weaponType = Utils.ParseEnum(_weaponBalanceData.id, WeaponType.None);

        _isAlwaysMaxZoom = Prefs.IsAlwaysMaxZoom();
    }

    private void OnGameOver(int voteTime)
    {
        ResetZoom();
        ResetShotsList();
    }

    private void OpenZoom()
    {
        _weaponModelData.isZooming = true;
        StartZoomingProcessTween();
        ActionOpenZoom?.Invoke();
    }

    /// <summary>
    /// Completing the post-shot delay ends IsAfterShootZoomDelay at once; the click count resets so
    /// the next click opens again.
    /// </summary>
    private void CloseZoom()
    {
        if (_afterShootZoomDelayTween != null && _afterShootZoomDelayTween.IsPlaying())
        {
            _afterShootZoomDelayTween.Complete();
        }

        _weaponModelData.isZooming = false;
        _zoomClicksCountWeb = 0;
        StartZoomingProcessTween();
        ActionCloseZoom?.Invoke();
    }

    /// <summary>
    /// One reusable timer: each open or close restarts it, and IsActiveZoomProcess is true for the
    /// 0.3 seconds after. With ignoreTimeScale false it follows Time.timeScale.
    /// </summary>
    private void StartZoomingProcessTween()
    {
        if (_zoomingProcessTween == null)
        {
            _zoomingProcessTween = DOVirtual.DelayedCall(GetZoomActivationDuration(), () => { }, false).SetAutoKill(false).Play();
        }
        else
        {
            _zoomingProcessTween.Restart();
        }
    }

    /// <summary>
    /// Manual weapons reset the counter after each send, so it stays at 1 and every shot goes out
    /// at once; automatic weapons keep counting until FinishShoot, a reload or game over flushes
    /// the rest.
    /// </summary>
    private void SendShootToServer(ShootData shootData)
    {
        _shotsCounter++;
        _shotsDataList.Add(shootData);

        if (_shotsCounter == 1 || (_shotsCounter - 1) % SEND_SHOTS_PACK_AUTOMATIC == 0)
        {
            SendShotsList(_shotsDataList);
            if (_weaponModelData.shootType == WeaponShootType.Manual)
            {
                _shotsCounter = 0;
            }
        }
    }

    private void ResetShotsList()
    {
        if (_shotsDataList.Count > 0)
        {
            SendShotsList(_shotsDataList);
            _shotsDataList.Clear();
        }

        _shotsCounter = 0;
    }

    /// <summary>
    /// The queue is cleared only when a NetController exists; otherwise the shots stay queued.
    /// </summary>
    private void SendShotsList(List<ShootData> shootsDataList)
    {
        if (NetController.Instance != null)
        {
            _networkProvider.ShotEvents(shootsDataList);
            _shotsDataList.Clear();
        }
    }

    private void InitReloading()
    {
        ResetShotsList();
        PlayReloadSequence();
    }

    /// <summary>
    /// Timeline: wait the shoot timeout clamped to 0..0.3 seconds (1.2 gives 0.3, 0.1 gives 0.1),
    /// then if zoomed close the zoom and wait 0.3 more, then StartReload, wait reloadTimeout and
    /// FinishReload. Not recyclable, so DOTween never reuses the held reference for another tween
    /// while IsReloading reads it.
    /// </summary>
    private void PlayReloadSequence()
    {
        _reloadSequence = DOTween.Sequence();
        _reloadSequence.AppendInterval(Mathf.Clamp(_weaponBalanceData.shootTimeout, 0f, MAX_RELOAD_SHOOT_TIMEOUT_DELAY));

        if (IsZoomActive())
        {
            _reloadSequence.AppendCallback(ResetZoom)
                .AppendInterval(GetZoomActivationDuration());
        }

        _reloadSequence.AppendCallback(StartReload)
                .AppendInterval(_weaponBalanceData.reloadTimeout)
                .AppendCallback(FinishReload)
            .SetAutoKill(true)
            .SetRecyclable(false)
            .Play();
    }

    /// <summary>
    /// Also zeroes the reload timestamp, whereas StartReload stamps the current time.
    /// </summary>
    private void KillReloadSequence()
    {
        if (_reloadSequence != null)
        {
            _reloadSequence.Kill();
            _reloadSequence = null;
        }

        ResetReloadTime(0);
    }

    private void KillAfterShootZoomDelayTween()
    {
        if (_afterShootZoomDelayTween != null)
        {
            _afterShootZoomDelayTween.Kill();
            _afterShootZoomDelayTween = null;
        }
    }

    private void StartReload()
    {
        ResetReloadTime();
        ActionStartReload?.Invoke();
    }

    private void FinishReload()
    {
        RefillBullets();
        ActionFinishReload?.Invoke();
    }

    /// <summary>
    /// Clamped to 0..cage, so firing with an empty clip leaves the count at 0.
    /// </summary>
    private void DecreaseBullets()
    {
        _weaponModelData.bulletsCount = Mathf.Clamp(--_weaponModelData.bulletsCount, 0, _weaponBalanceData.cage);
    }

    private void ResetShootTime()
    {
        _weaponModelData.lastShootTimestamp = Time.time;
    }

    private void ResetReloadTime(float? time = null)
    {
        _weaponModelData.lastReloadTimestamp = time == null ? Time.time : time.Value;
    }
    #endregion
}
