/*
 * Plays the visual side of the change-position ability for the local player. Start takes the
 * player model and, when a battle scene manager exists, the camera, crosshair, gun controller and
 * base field of view, then subscribes to the model's events. A start event builds two DOTween
 * sequences. One widens the camera and fades an overlay in and out around a sound cue while a
 * countdown text and fill image run down; the other dips the current gun and brings it back. A
 * finish event for this ability kills both sequences and restores the crosshair and overlay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChangePositionManager : MonoBehaviour, ISetAction
{
    public CanvasGroup						CanvasGroupChangePosition;
    public Image							ImageFillIndicator;
    public Text								TextFillIndicator;

    private PlayerPrefabController			_playerPrefabController;
    private IPlayerBattleModel				_playerModel;
    private Camera							_fpsCamera;
    private Image							_imageCrosshair;
    /// <summary>
    /// Fallback used only when no battle scene manager exists at Start; otherwise the scene
    /// settings value replaces it.
    /// </summary>
    private float							_defaultFPSCameraFOV = 30f;
    private Sequence						_changePositionSequence;
    private Sequence						_changePositionGunSequence;

    private void Start()
    {
        _playerModel = GameEnvironment.Instance.BattleModel.PlayerModel;

        // Each of these references is set only here, and only when a battle scene manager exists;
        // both event handlers read them.
        if (BattleSceneManager.Instance != null)
        {
            _playerPrefabController = BattleSceneManager.Instance.PlayerPrefabController;
            _defaultFPSCameraFOV = BattleSceneManager.Instance.SceneSettings.FPSCameraFOV;
            _fpsCamera = BattleSceneManager.Instance.PlayerPrefabController.FPSCamera;
            _imageCrosshair = BattleSceneManager.Instance.ImageCrosshair;
        }

        RegisterActions();
    }

    public void RegisterActions()
    {
        _playerModel.ActionStartChangePosition += OnStartChangePosition;
        _playerModel.ActionFinishAbility += OnFinishAbility;
    }

    public void UnregisterActions()
    {
        if (!GameEnvironment.HasInstance || _playerModel == null)
        {
            return;
        }
        _playerModel.ActionStartChangePosition -= OnStartChangePosition;
        _playerModel.ActionFinishAbility -= OnFinishAbility;
    }

    public void OnDestroy()
    {
        DOTween.Kill(this);

        UnregisterActions();
    }

    private void OnStartChangePosition(int oldSpawnId, int newSpawnId)
    {
        var changePositionDuration = _playerModel.GetAbilityDuration(AbilityType.ChangePosition);
        // Each half of the effect takes half the ability time, so a 4 second duration gives 2
        // seconds to widen and 2 to narrow.
        var delta = changePositionDuration * 0.5f;

        _changePositionSequence = DOTween.Sequence();
        _changePositionGunSequence = DOTween.Sequence();
        // While a zoom is in progress, both sequences first wait for the zoom activation time, so
        // the widening starts after the zoom transition.
        if (_playerModel.WeaponModel.IsActiveZoomProcess())
        {
            _changePositionSequence.AppendInterval(_playerModel.WeaponModel.GetZoomActivationDuration());
            _changePositionGunSequence.AppendInterval(_playerModel.WeaponModel.GetZoomActivationDuration());
        }
        _changePositionSequence.AppendCallback(() => _imageCrosshair.enabled = false)
			.Append(_fpsCamera.DOFieldOfView(_defaultFPSCameraFOV + 20f, delta)).Join(CanvasGroupChangePosition.DOFade(1f, delta))
			.AppendCallback(() =>
		{
			SoundManager.Instance.PlayFinishAbility(AbilityType.ChangePosition);
		})
			.Append(CanvasGroupChangePosition.DOFade(0f, delta)).Join(_fpsCamera.DOFieldOfView(_defaultFPSCameraFOV, delta))
			.Insert(0, DOVirtual.Float(changePositionDuration, 0f, changePositionDuration, (val) =>
		{
			// Insert at 0 starts the countdown at the very start of the sequence, alongside any
			// zoom wait. The value is split into whole seconds and one tenth digit: 3.47 gives 3
			// and round(34.7) % 10 = 5, shown as 3.5.
			int val1 = (int) val;
			var val2 = Mathf.RoundToInt((val%10f)*10f) % 10;
			TextFillIndicator.text = string.Format("{0:0}.{1:0}", val1, val2);
			// The fill falls from 1 to 0 as the countdown reaches zero.
			ImageFillIndicator.fillAmount = val/changePositionDuration;
        }))
		.OnComplete(() => _imageCrosshair.enabled = true);

        // Holds the current gun's transform; the targets below are taken from its pose at this
        // moment.
        var playerTransform = _playerPrefabController.CurrentGun.transform;
        // Move gun down.
        var target = playerTransform.localEulerAngles + new Vector3(-50f, 0f, 0f);
        var targetZ = playerTransform.localPosition.z - 1f;
        var targetY = playerTransform.localPosition.y - 0.2f;
        // Each move takes a quarter of the ability time: rotate and drop, then hold, and the
        // two-loop yoyo plays the same in reverse. With 4 seconds that is 1 s move, 1 s hold, 1 s
        // hold, 1 s return.
        var duration = delta*0.5f;
        _changePositionGunSequence
						.Append(playerTransform.DOLocalRotate(target, duration))
						.Join(playerTransform.DOLocalMoveZ(targetZ, duration))
						.Join(playerTransform.DOLocalMoveY(targetY, duration))
						.AppendInterval(duration)
						.SetLoops(2, LoopType.Yoyo);

        _changePositionSequence.Play();
        _changePositionGunSequence.Play();
    }

    private void OnFinishAbility(AbilityType abilityType)
    {
        // The model raises this event for every ability type, and only change position is handled
        // here.
        if (abilityType != AbilityType.ChangePosition)
        {
            return;
        }

        // Kill(false) skips completion, so the OnComplete that re-enables the crosshair never
        // runs; the crosshair and overlay are restored directly below instead.
        if (_changePositionSequence != null)
        {
            if (_changePositionSequence.IsActive())
            {
                _changePositionSequence.Kill(false);
            }
            _changePositionSequence = null;
        }
        if (_changePositionGunSequence != null)
        {
            if (_changePositionGunSequence.IsActive())
            {
                _changePositionGunSequence.Kill(false);
            }
            _changePositionGunSequence = null;
        }
        _imageCrosshair.enabled = true;
        CanvasGroupChangePosition.DOFade(0f, 0.1f);
    }
}
