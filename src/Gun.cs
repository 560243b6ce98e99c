/*
 * Moves and tilts the weapon each physics step so it bobs, sways and follows the player's turning.
 * FixedUpdate runs this only while the player's battle state is not ChangePosition.
 * ApplyWeaponMagnitude measures how far the controller's forward vector moved since the last step
 * and uses that to pick one of three bob/sway strengths. It then eases the local position toward a
 * sine/cosine offset and eases the local rotation toward rotationTemp plus the controller's
 * rotationDif, with roll taken from direction.x.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(WeaponData), typeof(WeaponAction))]
public class Gun : MonoBehaviour
{
    public WeaponType TypeWeapon;
    public GameObject GameObjectweapon;
    public bool Active;
    public GameObject Flash;
    public Transform ShellSpawn;
    private Quaternion rotationTemp;
    [HideInInspector]
    public FPSPlayerController FPSmotor;
    public WeaponAction WeaponAction;
    public WeaponData WeaponData;

    /// <summary>
    /// Forward vector saved at the previous step; the change from it drives the bob strength.
    /// </summary>
    private Vector3 oldDir; // magnitude for gun

    private IPlayerBattleModel _playerModel;

    void Start()
    {
        // Cached once here, so FixedUpdate depends on Start having run first.
        _playerModel = GameEnvironment.Instance.BattleModel.PlayerModel;
    }

    void FixedUpdate()
    {
        if (isActiveAndEnabled && _playerModel.GetCurrentStateType() != PlayerBattleState.ChangePosition)
            ApplyWeaponMagnitude();
    }

    private void ApplyWeaponMagnitude()
    {
        if (!FPSmotor || !isActiveAndEnabled) return;
        Vector3 directionDif = FPSmotor.transform.forward - oldDir;
        // Forward is a unit vector, so for example a 90° turn in one step gives sqrMagnitude 2,
        // which halves to dif 1 and selects the middle tier.
        float dif = directionDif.sqrMagnitude * 0.5f;
        oldDir = FPSmotor.transform.forward;

        dif = Mathf.Clamp(dif, 0f, 10f);
        float speedBobbing = 0f;
        float amountBobbing = 0.1f;
        float amountSwaying = 0.1f;

        if (dif > 2f)
        {
            speedBobbing = 1.4f;
            amountBobbing = 0.2f;
            amountSwaying = 0.2f;
        }
        else if (dif < 1f)
        {
            // Speed 0 makes cos give 1 and sin give 0, so the target stays fixed at (0, 0.03, 0)
            // instead of oscillating.
            speedBobbing = 0f;
            amountBobbing = 0.05f;
            amountSwaying = 0.05f;
        }
        else
        {
            speedBobbing = 1f;
            amountBobbing = 0.1f;
            amountSwaying = 0.1f;
        }

        // In the middle tier the pitch swings ±0.06 and the roll ±0.04.
        var pitchBobbing = Mathf.Cos(Time.time * 5f * speedBobbing) * 0.6f * amountBobbing;
        var rollSwaying = Mathf.Sin(Time.time * 5f * speedBobbing) * 0.4f * amountSwaying;

        // Each step covers fixedDeltaTime·4 of the remaining distance, which is 8% at a 0.02 s
        // step, so the weapon eases toward the target and never snaps.
        transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(rollSwaying, pitchBobbing, 0), Time.fixedDeltaTime * 4f);
        // The roll adds 17° per unit of direction.x, and the factor 13 makes the rotation follow
        // faster than the position does.
        transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(rotationTemp.eulerAngles.x + FPSmotor.rotationDif.x, rotationTemp.eulerAngles.y + FPSmotor.rotationDif.y, rotationTemp.eulerAngles.z + FPSmotor.direction.x * 17), Time.fixedDeltaTime * 13f);
    }
}
