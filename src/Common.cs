/*
 * Weapon-side MonoBehaviours that tie the player's gun to sound, spread, timing and the zoom UI.
 * GunSound subscribes to the player weapon model's shoot event and forwards shots and animation
 * callbacks to the SoundManager singleton, keyed by the attached Gun's weapon type. WeaponAction
 * reads the sibling WeaponData to time reloads and focusing with coroutines, and to widen bullet
 * spread under automatic fire and then relax it. WeaponData is filled in the inspector or from a
 * WeaponBalanceData record. ZoomSlider maps a step index onto a list of ZoomData entries, rotating
 * its parent and relabelling a child Text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each public Anim method plays one reload or bolt cue for GunLink.TypeWeapon, so GunLink must be
/// assigned before any of them or a shot runs.
/// </summary>
public class GunSound : MonoBehaviour
{
	private void Start()
	{
		// Caches the player weapon model once, so GameEnvironment and its BattleModel must already
		// exist when Start runs.
		_weaponModel = MonoBehaviourSingleton<GameEnvironment>.Instance.BattleModel.PlayerModel.WeaponModel;
		_weaponModel.ActionShoot += OnShoot;
	}

	private void OnDestroy()
	{
		// Unsubscribes only when the environment singleton still exists and Start has cached the
		// model, so the handler does not outlive this component.
		if (MonoBehaviourSingleton<GameEnvironment>.HasInstance && _weaponModel != null)
		{
			_weaponModel.ActionShoot -= OnShoot;
		}
	}

	/// <summary>
	/// Bullet direction and spawn id are ignored, and every shot event only plays the shot sound.
	/// </summary>
	private void OnShoot(Vector3 bulletDirection, int idSpawn)
	{
		Shoot();
	}

	private void Shoot()
	{
		// The second argument is true when GetBulletsCount() returns 0 at the moment the event
		// fires.
		MonoBehaviourSingleton<SoundManager>.Instance.PlayGunShoot(GunLink.TypeWeapon, _weaponModel.GetBulletsCount() == 0, 1f, false, 0f);
	}

	public void AnimStartReloading()
	{
		MonoBehaviourSingleton<SoundManager>.Instance.PlayStartReloading(GunLink.TypeWeapon);
	}

	public void AnimMagazineLocker()
	{
		MonoBehaviourSingleton<SoundManager>.Instance.PlayMagazineLocker(GunLink.TypeWeapon);
	}

	public void AnimEjectMagazine()
	{
		MonoBehaviourSingleton<SoundManager>.Instance.PlayEjectMagazine(GunLink.TypeWeapon);
	}

	public void AnimInjectMagazine()
	{
		MonoBehaviourSingleton<SoundManager>.Instance.PlayInjectMagazine(GunLink.TypeWeapon);
	}

	public void AnimHitMagazine()
	{
		MonoBehaviourSingleton<SoundManager>.Instance.PlayHitMagazine(GunLink.TypeWeapon);
	}

	public void AnimStartBolt()
	{
		MonoBehaviourSingleton<SoundManager>.Instance.PlayStartBolt(GunLink.TypeWeapon);
	}

	public void AnimEndBolt()
	{
		MonoBehaviourSingleton<SoundManager>.Instance.PlayEndBolt(GunLink.TypeWeapon);
	}

	/// <summary>
	/// Zoom cues depend only on the zoom sound type, not on GunLink.
	/// </summary>
	public void Zoom(ZoomSoundType zoomSoundType)
	{
		MonoBehaviourSingleton<SoundManager>.Instance.PlayGunZoom(zoomSoundType);
	}

	public Gun GunLink;

	private IWeaponModel _weaponModel;
}

/// <summary>
/// Deactivates its own GameObject once timeSecondsShow seconds of frame time have passed after each
/// enable, so re-enabling restarts the countdown.
/// </summary>
public class HideFlash : MonoBehaviour
{
	private void OnEnable()
	{
		timeleft = timeSecondsShow;
		isShow = true;
	}

	private void Update()
	{
		if (isShow)
		{
			// With timeSecondsShow at 0 or below, the object hides on the first Update after it is
			// enabled.
			if (timeleft > 0f)
			{
				timeleft -= Time.deltaTime;
				return;
			}
			isShow = false;
			gameObject.SetActive(false);
		}
	}

	public float timeSecondsShow;

	private bool isShow;

	private float timeleft;
}

public class ScopeImage : MonoBehaviour
{
	public WeaponType WeaponType;
}

public class ShellDrop : MonoBehaviour
{
	/// <summary>
	/// Every collision, including repeated bounces, plays the drop sound, and the optional hit
	/// particle is spawned at the shell's pose and destroyed after 3 seconds.
	/// </summary>
	private void OnCollisionEnter(Collision collision)
	{
		MonoBehaviourSingleton<SoundManager>.Instance.PlayShellDrop();
		if (ParticleHit)
		{
			UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(ParticleHit, transform.position, transform.rotation), 3f);
		}
	}

	public GameObject ParticleHit;
}

[RequireComponent(typeof(WeaponData))]
public class WeaponAction : MonoBehaviour
{
	private void Start()
	{
		if (!GetComponent<Gun>())
		{
			new ArgumentNullException("Components for recoil not found or null");
		}
		_weaponData = GetComponent<WeaponData>();
		// The base spread is copied once here, so WeaponData must hold its values before Start;
		// later resets read the current BulletsScatter again.
		currentBulletsScatter = _weaponData.BulletsScatter;
	}

	public void StartReloading(Action actionReloadingFinish)
	{
		// Each call starts a new coroutine and overwrites the stored reference without stopping an
		// earlier one, so two calls give two callbacks.
		coroutineReloadingProcess = ReloadingProcess(_weaponData.CooldownTime, delegate()
		{
			if (actionReloadingFinish != null)
			{
				actionReloadingFinish();
			}
		});
		StartCoroutine(coroutineReloadingProcess);
	}

	public void StartFocusing(Action actionFocusingFinish)
	{
		// Focusing always takes a fixed 0.3 s of scaled time, independent of WeaponData.
		coroutineFocusingProcess = FocusingProcess(0.3f, delegate()
		{
			if (actionFocusingFinish != null)
			{
				actionFocusingFinish();
			}
		});
		StartCoroutine(coroutineFocusingProcess);
	}

	/// <summary>
	/// idealPoint is treated as a direction, rotated toward a random rotation by up to
	/// currentBulletsScatter degrees, and returned as a unit forward vector.
	/// </summary>
	public Vector3 GetScatter(Vector3 idealPoint)
	{
		// A new shot cancels the running recovery, so spread keeps its current widened value
		// instead of continuing to shrink.
		if (coroutineSetScatterToZero != null)
		{
			StopCoroutine(coroutineSetScatterToZero);
		}
		if (_weaponData.WeaponShotType == WeaponShootType.Automatic)
		{
			shotBuletCount++;
			// Spread grows only from the second consecutive automatic shot. With BulletsScatter 1
			// and IncreaseBulletsScatter 1.1, and no recovery frame between shots, shots 1, 2 and
			// 3 allow up to 1, 2.1 and 3.2 degrees.
			if (shotBuletCount >= 2)
			{
				currentBulletsScatter += _weaponData.IncreaseBulletsScatter;
			}
		}
		idealPoint = (Quaternion.RotateTowards(Quaternion.LookRotation(idealPoint), UnityEngine.Random.rotation, UnityEngine.Random.Range(0f, currentBulletsScatter)) * Vector3.forward);
		// Every shot restarts recovery from the current spread, for automatic and single fire
		// alike.
		coroutineSetScatterToZero = SetScatterToZero(_weaponData.BulletsScatterReturnTime);
		StartCoroutine(coroutineSetScatterToZero);
		return idealPoint;
	}

	private System.Collections.IEnumerator SetScatterToZero(float timeToSetZero)
	{
		float elapsedTime = 0f;
		// Recovery interpolates linearly from the spread at shot time back to the base over
		// timeToSetZero seconds. For example, from 3.2 to 1 over 0.1 s, spread after 0.05 s is 3.2
		// - 0.5 * 2.2 = 2.1.
		float deltaScatter = currentBulletsScatter - _weaponData.BulletsScatter;
		float maxScatter = currentBulletsScatter;
		while (elapsedTime < timeToSetZero)
		{
			elapsedTime += Time.deltaTime;
			currentBulletsScatter = maxScatter - elapsedTime / timeToSetZero * deltaScatter;
			yield return null;
		}
		// The shot counter resets only after the full recovery, so the next burst again starts
		// growing from its second shot.
		shotBuletCount = 0;
		currentBulletsScatter = _weaponData.BulletsScatter;
		yield break;
	}

	/// <summary>
	/// Reaches the same end state as a finished recovery, but at once.
	/// </summary>
	public void SetScatterToZeroNow()
	{
		if (coroutineSetScatterToZero != null)
		{
			StopCoroutine(coroutineSetScatterToZero);
		}
		shotBuletCount = 0;
		currentBulletsScatter = _weaponData.BulletsScatter;
	}

	private System.Collections.IEnumerator ReloadingProcess(float timeReloading, Action sucess)
	{
		float elapsedTime = 0f;
		// Counts scaled frame time. With a duration of 0 or below, the loop is skipped and the
		// callback runs synchronously inside StartReloading.
		while (elapsedTime < timeReloading)
		{
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		if (sucess != null)
		{
			sucess();
		}
		yield break;
	}

	private System.Collections.IEnumerator FocusingProcess(float time, Action sucess)
	{
		yield return new WaitForSeconds(time);
		if (sucess != null)
		{
			sucess();
		}
		yield break;
	}

	private WeaponData _weaponData;

	private Vector3 recoilRotate;

	private float lastShotTime;

	private float currentBulletsScatter;

	private int shotBuletCount;

	private const int SECOND_SHOT = 2;

	private const int THIRD_SHOT = 3;

	private const float recoilUpTime = 0.1f;

	private const float zeroCounterTime = 0.2f;

	private System.Collections.IEnumerator coroutineReloadingProcess;

	private System.Collections.IEnumerator coroutineFocusingProcess;

	private System.Collections.IEnumerator coroutineSetScatterToZero;
}

/// <summary>
/// SetWeaponData overwrites every field except WeaponShotType, WeaponType and WeaponPointRoot,
/// which keep their inspector values.
/// </summary>
public class WeaponData : MonoBehaviour
{
	public void SetWeaponData(WeaponBalanceData data)
	{
		AmmoPack = data.cage;
		Damage = data.damage;
		BulletSpeed = data.bulletSpeed;
		BulletsScatter = data.spreadBullet;
		IncreaseBulletsScatter = data.spreadInc;
		BulletsScatterReturnTime = data.spreadReturn;
		FireRate = data.shootTimeout;
		CooldownTime = data.reloadTimeout;
		Modifier2ndShot = data.recoilSecondMult;
		RecoilLeft = data.recoilLeft;
		RecoilLeftMax = data.recoilLeftMax;
		RecoilRight = data.recoilRight;
		RecoilRightMax = data.recoilRightMax;
		RecoilUp = data.recoilTop;
		RecoilUpMax = data.recoilTopMax;
		ReturnZeroTime = data.recoilStartTimeout;
		MaxZoom = data.zoom;
		NoiseRangeRandomX = data.noiseScaleX;
		NoiseRangeRandomY = data.noiseScaleY;
		NoiseScale = data.noiseScaleZ;
	}

	[Header("тип оружия")]
	public WeaponShootType WeaponShotType;

	[Header("оружие")]
	public WeaponType WeaponType;

	[Header("Отдача влево (-Х)")]
	public float RecoilLeft;

	[Header("Отдача влево MAX (-Х)")]
	public float RecoilLeftMax;

	[Header("Отдача вправо (Х)")]
	public float RecoilRight;

	[Header("Отдача вправо MAX (Х)")]
	public float RecoilRightMax;

	[Header("Отдача вверх (+У)")]
	public float RecoilUp;

	[Header("Отдача вверх MAX (+У)")]
	public float RecoilUpMax;

	[Header("Время возврата прицела")]
	public float ReturnZeroTime = 0.1f;

	public float NoiseScale = 0.28f;

	public float NoiseRangeRandomX = 3f;

	public float NoiseRangeRandomY = 1f;

	[Header("Разброс")]
	public float BulletsScatter;

	[Header("Увеличение разброса")]
	public float IncreaseBulletsScatter = 1.1f;

	[Header("Возврат разброса к первоначальным значениям")]
	public float BulletsScatterReturnTime = 0.1f;

	[Header("Множитель 2го выстрела")]
	public float Modifier2ndShot = 1.2f;

	[Header("Скорострельность: Количество выстрелов  в секунду")]
	public float FireRate = 0.2f;

	[Header("Размер магазина")]
	public int AmmoPack = 5;

	[Header("Скорость перезарядки")]
	public float CooldownTime = 0.5f;

	[Header("Урон")]
	public float Damage = 1f;

	[Header("Зум")]
	public float MaxZoom = 10f;

	[Header("Скорость полета пули")]
	public float BulletSpeed = 830f;

	[Header("Root оружия")]
	public Transform WeaponPointRoot;
}

/// <summary>
/// Init must run before UpdateZoomLabel or SetZoomSlider, because both index _zoomList.
/// </summary>
public class ZoomSlider : MonoBehaviour
{
	private void Awake()
	{
		_zoomLabelText = GetComponentInChildren<Text>();
		_parentContainer = base.transform.parent;
		_containerInitRotationZ = _parentContainer.eulerAngles.z;
		// The rotation end is fixed at 45 degrees past the parent's Z angle, captured once in
		// Awake.
		_containerEndRotationZ = _parentContainer.eulerAngles.z + _rotationDegree;
	}

	private void Start()
	{
	}

	public void Init(int _maxZoomValue)
	{
		// Uses the battle settings' zoom list when static data exists, and
		// ZoomDataHandler.ZoomList otherwise.
		_zoomList = ((MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData != null) ? MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetSettings().battle.zoom : ZoomDataHandler.ZoomList);
		// MaxZoomSteps is the index of the first entry whose fovValue equals the argument, so a
		// match at index 4 allows steps 0 to 4 and later entries are unreachable.
		MaxZoomSteps = _zoomList.IndexOf(_zoomList.Find((ZoomData zoom) => zoom.fovValue == _maxZoomValue));
		if (_zoomLabelText == null)
		{
			_zoomLabelText = GetComponentInChildren<Text>();
		}
		if (_zoomLabelText != null)
		{
			// The label starts at the first entry regardless of ZoomStep.
			_zoomLabelText.text = string.Format("X{0}", _zoomList[0].zoom);
		}
	}

	public void UpdateZoomLabel(float zoomSliderValue)
	{
		// Only the sign matters: any positive input moves one step in, and zero or negative input
		// moves one step out.
		if (zoomSliderValue > 0f)
		{
			ZoomStep++;
		}
		else
		{
			ZoomStep--;
		}
		ZoomStep = Mathf.Clamp(ZoomStep, 0, MaxZoomSteps);
		// With MaxZoomSteps 4 and ZoomStep 2, SliderValue is 0.5 and the parent turns 22.5 degrees
		// past its start.
		SliderValue = (float)ZoomStep / (float)MaxZoomSteps;
		_parentContainer.eulerAngles = new Vector3(0f, 0f, _containerInitRotationZ + SliderValue * (_containerEndRotationZ - _containerInitRotationZ));
		_zoomLabelText.text = string.Format("X{0}", _zoomList[ZoomStep].zoom);
	}

	public void SetZoomSlider(EZoomStep zoomStepValue)
	{
		// Any other enum value keeps the current ZoomStep but still refreshes the rotation and
		// label.
		if (zoomStepValue == EZoomStep.None)
		{
			ZoomStep = 0;
		}
		if (zoomStepValue == EZoomStep.Half)
		{
			// Half takes 20% of the range, truncated: MaxZoomSteps 4 gives step 0, and 10 gives
			// step 2.
			ZoomStep = (int)(MaxZoomSteps * 0.2f);
		}
		if (zoomStepValue == EZoomStep.Full)
		{
			ZoomStep = MaxZoomSteps;
		}
		SliderValue = (float)ZoomStep / (float)MaxZoomSteps;
		_parentContainer.eulerAngles = new Vector3(0f, 0f, _containerInitRotationZ + SliderValue * (_containerEndRotationZ - _containerInitRotationZ));
		_zoomLabelText.text = string.Format("X{0}", _zoomList[ZoomStep].zoom);
	}

	public float SliderValue;

	public int ZoomStep;

	public int MaxZoomSteps;

	private float _rotationDegree = 45f;

	private Text _zoomLabelText;

	private int _maxZoomValue;

	private float _containerInitRotationZ;

	private float _containerEndRotationZ;

	private Transform _parentContainer;

	private List<ZoomData> _zoomList;
}

/// <summary>
/// Groups a rotation, a material and a mesh for a 3D scope plane.
/// </summary>
public class ZoomLogicData
{
	public Vector3 VectorRotation;

	public Material ImagePlane3D;

	public Mesh MeshScopePlane3D;
}
