/*
 * Handles flash grenades from the player's point of view. When the player model raises its
 * throw-grenade event, the player's own throw only fires the gun animator trigger. An enemy throw
 * instead spawns a pooled grenade beside and above the view and launches it toward the centre of
 * the view. After the ability duration, the most recent grenade (_lastGranade) is measured against
 * the player's facing. If it lies in front, a HUD canvas group fades up and back down while
 * _isPlayerFlashed stays true. ThrowMyGrenade releases the grenade that InstantiateMyGrenade put
 * in the left hand, so the instantiate call must come first.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class GrenadeManager : MonoBehaviour, ISetAction
{

    /// <summary>
    /// Impulse scale for enemy grenades; OnEnemyGrenade applies it to a normalized direction, so it
    /// equals the impulse magnitude.
    /// </summary>
    [Range(10f, 30f)]
	public float GrenadeEnemyDropForce = 5f;
    [Range(5f, 80f)]
	public float GrenadeEnemyDropAngle = 10f;

    /// <summary>
    /// Impulse scale for the player's throw, applied to the camera-forward plus lift vector in
    /// ThrowMyGrenade.
    /// </summary>
    [Range(10f, 30f)]
	public float GrenadePlayerDropForce = 10f;
    [Range(5f, 45f)]
	public float GrenadePlayerDropAngle = 10f;

    public GameObject GrenadePrefab;
    public CanvasGroup CanvasGroupFlashHUD;

    private PlayerPrefabController _playerPrefabController;
    
	private Sequence _flashSequence;
	/// <summary>
	/// Id on the flash sequence, so OnGrenadeDrop and DisableFlash can find and kill it without
	/// holding the Sequence.
	/// </summary>
	private const string FLASH_TWEEN = "FlashTween";

    private bool _isPlayerFlashed;
    /// <summary>
    /// Set only by InstantiateMyGrenade and read by ThrowMyGrenade.
    /// </summary>
    private GameObject _grenadeObject;
	private IPlayerBattleModel _playerModel;
    /// <summary>
    /// Most recent grenade from either the player or the enemy path; the detonation callback and
    /// OnMyDie read it.
    /// </summary>
    private GameObject _lastGranade;
    /// <summary>
    /// Spawn point of the last enemy grenade, drawn by OnDrawGizmos.
    /// </summary>
    private Vector3 _greandeInitPosGizmo = Vector3.zero;

    // Use this for initialization
    private void Start()
    {
        _playerModel = MonoBehaviourSingleton<GameEnvironment>.Instance.BattleModel.PlayerModel;
        _playerPrefabController = BattleSceneManager.Instance.PlayerPrefabController;

        RegisterActions();
    }

    public void RegisterActions()
    {
        _playerModel.ActionStartThrowGrenade += OnGrenadeDrop;
        _playerModel.ActionDie += OnMyDie;
    }

    public void UnregisterActions()
    {
        // Skips unsubscribing when the environment singleton is gone or Start never assigned
        // _playerModel.
        if (MonoBehaviourSingleton<GameEnvironment>.HasInstance && _playerModel != null)
        {
            _playerModel.ActionStartThrowGrenade -= OnGrenadeDrop;
            _playerModel.ActionDie -= OnMyDie;
        }
    }

    public void OnDestroy()
    {
        DOTween.Kill(this);
        UnregisterActions();
    }

    public bool IsPlayerFlashed()
    {
        return _isPlayerFlashed;
    }

    public void InstantiateMyGrenade()
    {
        // Spawns at the left hand bone and passes the ability duration to the pool; OnGrenadeDrop
        // waits the same duration before checking detonation.
        var grenadeInstance = PoolManager.Instance.InstantiatePoolGO(PoolObjectType.FlashGrenade, _playerPrefabController.PrefabWeaponLogic.HandBone_L.transform.position,
            Quaternion.identity, _playerModel.GetAbilityDuration(AbilityType.ThrowGrenade));
        var grenadeInstanceRB = grenadeInstance.GetComponent<Rigidbody>();
        grenadeInstance.layer = LayerMask.NameToLayer("Player");

        // Parented and kinematic, the grenade follows the hand animation instead of falling.
        grenadeInstance.transform.SetParent(_playerPrefabController.PrefabWeaponLogic.HandBone_L);
        grenadeInstanceRB.isKinematic = true;

        grenadeInstance.transform.localScale = Vector3.one;
        // Fixed pose relative to the hand bone; these values depend on that bone's axes.
        grenadeInstance.transform.localPosition = new Vector3(-0.077f, -0.043f, 0.015f);
        grenadeInstance.transform.localEulerAngles = new Vector3(75f, -50f, 0f);

        _grenadeObject = grenadeInstance;
        _lastGranade = grenadeInstance;

        MonoBehaviourSingleton<SoundManager>.Instance.PlayPlayerGroanThrow();
    }

    public void ThrowMyGrenade()
    {
        if (_grenadeObject == null)
        {
            Debug.LogErrorFormat("ThrowGrenade. Error: _grenadeObject == null!");
            return;
        }

        var grenadeInstanceRB = _grenadeObject.GetComponent<Rigidbody>();

        // Detaching and clearing isKinematic hands the grenade over to physics.
        _grenadeObject.transform.SetParent(null);
        grenadeInstanceRB.isKinematic = false;

        grenadeInstanceRB.AddTorque(new Vector3(UnityEngine.Random.Range(20f, 90f), UnityEngine.Random.Range(20f, 90f), UnityEngine.Random.Range(20f, 90f)) * UnityEngine.Random.Range(50f, 100f), ForceMode.Acceleration);

        // After 0.1 s, the grenade is moved into the level. Its gun-view camera screen position is
        // mapped back through the FPS camera, so it stays where it appears on screen, and its
        // layer changes from Player to Level.
        DOVirtual.DelayedCall(0.1f, () =>
        {
            var detPos = _playerPrefabController.FPSCamera.ScreenToWorldPoint(
                    _playerPrefabController.GunViewCamera.WorldToScreenPoint(_grenadeObject.transform.position));

            _grenadeObject.layer = LayerMask.NameToLayer("Level");
            _grenadeObject.transform.position = detPos;
        });

        // The direction is not normalized. With a level forward vector its length is sqrt(1 +
        // 0.35²) ≈ 1.06, so a force of 10 gives an impulse of about 10.6.
        var dropVelocity = _playerPrefabController.FPSCamera.transform.forward + new Vector3(0, 0.35f, 0);
        grenadeInstanceRB.AddForce(dropVelocity * GrenadePlayerDropForce, ForceMode.Impulse);
    }

    private void OnGrenadeDrop(bool isMyGrenade)
    {
        Debug.LogFormat("{0} Drop grenade", isMyGrenade ? "player" : "enemy");

        if (isMyGrenade)
            OnMyGrenade();
        else
            OnEnemyGrenade();

        // The flash duration is read when the grenade is dropped, not when it detonates.
        float flashEffectDuration = _playerModel.GetThrowGrenadeEffectDuration();

        // Detonation check after the ability duration; only _lastGranade is tested, so a later
        // grenade replaces an earlier one.
        DOVirtual.DelayedCall(_playerModel.GetAbilityDuration(AbilityType.ThrowGrenade), () =>
        {
            if (_lastGranade)
            {
                // The angle runs from 0 when the grenade is straight ahead to 180 when it is
                // directly behind; only angles below 90 flash.
                var flashDir = _lastGranade.transform.position - _playerPrefabController.transform.position;
                float flashAngle = Vector3.Angle(flashDir, _playerPrefabController.transform.forward);

                MonoBehaviourSingleton<SoundManager>.Instance.PlayFlashGrenadeExplosion();

                //Flash
                if (flashAngle < 90)
                {
									// A running flash is killed before a new one starts, so two
									// sequences never drive the same alpha.
									if (DOTween.IsTweening(FLASH_TWEEN))
										DOTween.Kill(FLASH_TWEEN);
									
                    // Linear falloff: an angle of 30 gives 60/90 ≈ 0.67, which ActivateFlash
                    // scales to an alpha of about 0.63. An angle of 0 gives the maximum of 0.95.
                    float flashForce = (90f - flashAngle) / 90f;

                    ActivateFlash(true, flashForce, flashEffectDuration);
                }
            }
            else
                Debug.LogError("Error: OnGrenadeDrop _lastGranade gameobject not instance");
        });
    }

    private void OnMyDie(HitData hitData)
    {
        DisableFlash();

        // A grenade still kinematic is still held in the hand; making it dynamic lets it drop when
        // the player dies.
        if (_lastGranade != null && _lastGranade.activeSelf)
        {
            var grenadeInstanceRB = _lastGranade.GetComponent<Rigidbody>();

            if (grenadeInstanceRB != null && grenadeInstanceRB.isKinematic)
                grenadeInstanceRB.isKinematic = false;
        }
    }

    private void OnEnemyGrenade()
    {
        // Coin flip that picks the left or the right side of the screen.
        bool randomSide = UnityEngine.Random.Range(0, 2) == 0;

        // Integer overload with an exclusive maximum, so the depth is a whole number from 15 to
        // 19.
        float dropZ = UnityEngine.Random.Range(15, 20);
        // Viewport x of -0.5 or 1.5 lies half a screen width outside the left or right edge, at
        // the top edge.
        Vector3 dropPos = _playerPrefabController.GunViewCamera.ViewportToWorldPoint(randomSide ? new Vector3(-0.5f, 1, dropZ) : new Vector3(1.5f, 1, dropZ));
        // Keeps the spawn height at or above the FPS camera height, which is itself floored at 5.
        // A camera at y = 2 gives a minimum of 5.
        dropPos.y = Mathf.Clamp(dropPos.y, Mathf.Clamp(_playerPrefabController.FPSCamera.transform.position.y, 5f, Mathf.Infinity), Mathf.Infinity);

        // Aims at the top centre of the view, with the depth jittered by ±5, then normalizes the
        // direction.
        Vector3 dropVelocity = (_playerPrefabController.GunViewCamera.ViewportToWorldPoint(
            new Vector3(0.5f, 1, dropZ - UnityEngine.Random.Range(-5f, 5f))) - dropPos).normalized;

        var grenadeInstance = PoolManager.Instance.InstantiatePoolGO(PoolObjectType.FlashGrenade, dropPos,
            Quaternion.identity, _playerModel.GetAbilityDuration(AbilityType.ThrowGrenade));
        var grenadeInstanceRB = grenadeInstance.GetComponent<Rigidbody>();
        _greandeInitPosGizmo = dropPos;

        _lastGranade = grenadeInstance;

        grenadeInstance.transform.position = dropPos;
        // Enemy grenades are drawn three times larger than the one held in the hand.
        grenadeInstance.transform.localScale = Vector3.one * 3f;
        grenadeInstance.layer = LayerMask.NameToLayer("Level");

        grenadeInstanceRB.isKinematic = false;

        // Constant spin multiplier here, where the player's throw uses a random 50–100.
        grenadeInstanceRB.AddTorque(new Vector3(UnityEngine.Random.Range(20f, 90f), UnityEngine.Random.Range(20f, 90f), UnityEngine.Random.Range(20f, 90f)) * 100f, ForceMode.Acceleration);
        grenadeInstanceRB.AddForce(dropVelocity * GrenadeEnemyDropForce, ForceMode.Impulse);
    }

    private void OnMyGrenade()
    {
        _playerPrefabController.AnimatorCurrentGun.SetTrigger("ThrowGrenade");
    }

    private void ActivateFlash(bool isActive, float flashForce, float effectDuration)
    {
        // Caps the alpha at 95%, so the screen is never fully covered.
        flashForce *= 0.95f;

        // No flash for a dead player; OnMyDie also clears any running flash.
        if (_playerModel.GetCurrentStateType() == PlayerBattleState.Die)
            return;

	    // The sequence fades in over 0.1 s, holds for effectDuration, then fades out over 5 s. The
	    // flag clears only when the sequence reaches its end.
	    _flashSequence = DOTween.Sequence()
                    .Append(CanvasGroupFlashHUD.DOFade(flashForce, 0.1f).SetEase(Ease.InFlash))
                    .AppendInterval(effectDuration)
                    .Append(CanvasGroupFlashHUD.DOFade(0f, 5f).SetEase(Ease.OutFlash))
                    .AppendCallback(() =>
                    {
                        _isPlayerFlashed = false;
                    }).SetId(FLASH_TWEEN);

        _isPlayerFlashed = true;
    }

    private void DisableFlash()
    {
        // Killing the sequence skips its end callback, so the flag is reset by hand below.
        if (DOTween.IsTweening(FLASH_TWEEN))
            DOTween.Kill(FLASH_TWEEN);

        // The HUD fades out over 0.3 s only when a flash was active.
        if (_isPlayerFlashed)
            CanvasGroupFlashHUD.DOFade(0, 0.3f);
        _isPlayerFlashed = false;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawSphere(_greandeInitPosGizmo, 0.8f);
    }
}
