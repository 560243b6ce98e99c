/*
 * Shows a headshot streak counter on the HUD. Each headshot hit from the player model adds one,
 * shows the panel and restarts a hide timer of ShowSeconds. Hits that are not headshots reset the
 * counter. So do shots with idSpawn 0 and shots on a bonus hit box. Any other shot schedules a
 * reset after 0.5 s, which a following headshot cancels. Death, respawn and game over hide the
 * panel and reset the counter. Visibility tweens carry this component as their id, so
 * DOTween.Kill(this) stops them as a group.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HeadshotHUDManager : MonoBehaviour, ISetAction
{
    public CanvasGroup CanvasGroupHeadshot;
    public Text TextHeadshots;

    public float ShowSeconds = 3f;
    public float MainAnimationDuration = 0.3f;
    private Vector3 _punchScaleSize = new Vector3(1.05f, 1.05f, 1f);
    private bool _isVisible;
    /// <summary>
    /// Hide timer; it is null whenever none is running, because its OnKill clears the field.
    /// </summary>
    private Tween _showDurationTween;
    /// <summary>
    /// Id of the delayed reset started in OnMyShoot.
    /// </summary>
    private const string HEADSHOT_RESET_TIMER_TWEEN = "headshotResetTimerTween";

    private Sequence _visibleSequence;

    private int _headshotsCounter;

    private IBattleModel _batttleModel;
    private IPlayerBattleModel _playerModel;
    private IWeaponModel _weaponModel;

    private void Start()
    {
        _batttleModel = MonoBehaviourSingleton<GameEnvironment>.Instance.BattleModel;
        _playerModel = _batttleModel.PlayerModel;
        _weaponModel = _playerModel.WeaponModel;

        // Hidden until the first headshot; SetHUDVisible activates it again.
        CanvasGroupHeadshot.gameObject.SetActive(false);

        RegisterActions();
    }

    public void RegisterActions()
    {
        _batttleModel.ActionGameOver += GameOverEvent;

        _playerModel.ActionHit += OnMyHit;
        _playerModel.ActionDie += OnDieMe;
        _playerModel.ActionRespawn += OnRespawnMe;
        _weaponModel.ActionShoot += OnMyShoot;
    }

    public void UnregisterActions()
    {
        if (MonoBehaviourSingleton<GameEnvironment>.HasInstance)
        {
            if (_batttleModel != null)
                _batttleModel.ActionGameOver -= GameOverEvent;

            if (_playerModel != null)
            {
                _playerModel.ActionHit -= OnMyHit;
                _playerModel.ActionDie -= OnDieMe;
                _playerModel.ActionRespawn -= OnRespawnMe;
            }

            if (_weaponModel != null)
                _weaponModel.ActionShoot -= OnMyShoot;
        }
    }

    public void OnDestroy()
    {
        DOTween.Kill(this);
        // Also kills any pending reset timer by its id.
        ResetHeadshotsCounter();
        UnregisterActions();
    }

    private void OnMyHit(HitData hitData)
    {
        if (hitData.isHeadShot)
            StartHeadshotHUD();
        else
            ResetHeadshotsCounter();
    }

    private void OnDieMe(HitData hitData)
    {
        DisableHeadshotHUD();
    }

    private void OnRespawnMe()
    {
        DisableHeadshotHUD();
    }

    private void OnMyShoot(Vector3 bulletDirection, int idSpawn)
    {
        // A shot with idSpawn 0 ends the streak at once, as does a shot on a bonus hit box.
        if (idSpawn == 0)
        {
            ResetHeadshotsCounter();
            return;
        }

        var hitBox = BattleSceneManager.Instance.GetHitBox(idSpawn);

        if (hitBox != null)
            if (hitBox.Type == SpawnPointType.bonus)
            {
                ResetHeadshotsCounter();
                return;
            }

        // For the streak to continue, the headshot hit has to arrive within 0.5 s of the shot, or
        // the counter resets.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            ResetHeadshotsCounter();
        }).SetId(HEADSHOT_RESET_TIMER_TWEEN);
    }

    private void GameOverEvent(int voteTime)
    {
        DisableHeadshotHUD();
    }

    public void StartHeadshotHUD(bool isResetCounter = false)
    {
        // Cancels the reset scheduled by OnMyShoot, so the streak continues.
        if (DOTween.IsTweening(HEADSHOT_RESET_TIMER_TWEEN))
            DOTween.Kill(HEADSHOT_RESET_TIMER_TWEEN);

        if (isResetCounter)
            ResetHeadshotsCounter();

        if (!_isVisible)
            SetHUDVisible(true);

        // The first headshot creates the timer, whose completion hides the panel. Auto-kill after
        // completion runs OnKill and nulls the field, so the next streak builds a new timer.
        if (_showDurationTween == null)
        {
            _showDurationTween = DOVirtual.DelayedCall(ShowSeconds, () =>
            {
            }).SetAutoKill().SetId(this)
                                     .OnComplete(() =>
                                     {
                                         SetHUDVisible(false);
                                     }).OnKill(() =>
                                     {
                                         _showDurationTween = null;
                                     });
        }
        else
        {
            // Later headshots punch the text and restart the timer, keeping the panel up for
            // ShowSeconds from now.
            TextHeadshots.transform.DOPunchScale(_punchScaleSize, MainAnimationDuration * 0.5f, 1)
                .SetAutoKill().SetId(this)
                .OnKill(() =>
                {
                    TextHeadshots.transform.localScale = Vector3.one;
                });

            if (_showDurationTween.IsActive())
                _showDurationTween.Restart(true);
        }

        // Pre-increment, so the first headshot shows "x1".
        TextHeadshots.text = string.Format("x{0}", ++_headshotsCounter);
    }

    private void DisableHeadshotHUD()
    {
        SetHUDVisible(false);
        ResetHeadshotsCounter();
    }

    private void SetHUDVisible(bool isVisible)
    {
        // Does nothing if the panel is already in the requested state, so repeated calls don't
        // restart the animation.
        if (isVisible.Equals(_isVisible))
            return;

        if (_visibleSequence != null && _visibleSequence.IsActive())
            _visibleSequence.Kill();

        _visibleSequence = DOTween.Sequence();

        if (isVisible)
        {
            if (!CanvasGroupHeadshot.gameObject.activeInHierarchy)
                CanvasGroupHeadshot.gameObject.SetActive(true);

            CanvasGroupHeadshot.alpha = 0;
            // Starts from transparent and zero scale.
            CanvasGroupHeadshot.transform.localScale = Vector3.zero;

            // The fade and the scale to 0.7 run together, because the scale is inserted at time 0.
            // A punch follows when the scale finishes.
            _visibleSequence
                .Append(CanvasGroupHeadshot.DOFade(1, MainAnimationDuration))
                .Insert(0, CanvasGroupHeadshot.transform.DOScale(Vector3.one * 0.7f, MainAnimationDuration).SetEase(Ease.InExpo).
                        OnComplete(() =>
                        {
                            CanvasGroupHeadshot.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0f), MainAnimationDuration * 0.5f, 0, 1).SetEase(Ease.Flash);
                        }))
                .SetAutoKill().SetId(this);
        }
        else
        {
            // Kills the hide timer, which nulls _showDurationTween, and the text punch, which
            // resets its scale. The new sequence has no id yet, so it survives this call.
            DOTween.Kill(this);

			_visibleSequence.Append(CanvasGroupHeadshot.DOFade(0, MainAnimationDuration))
								.SetAutoKill().SetId(this);
        }

        _visibleSequence.Play();
        _isVisible = isVisible;
    }

    private void ResetHeadshotsCounter()
    {
        _headshotsCounter = 0;
        // Also cancels the pending 0.5 s reset.
        DOTween.Kill(HEADSHOT_RESET_TIMER_TWEEN);
    }
}
