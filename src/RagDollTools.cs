/*
 * Drives a character's hit reactions, its death ragdoll and a night-vision emissive fade on its
 * body material. Hits raycast against body colliders and pass the struck part's index to
 * RagdollManagerHum. A fatal hit sets the fatality flag once, waits for the ragdoll blend,
 * ragdolls one chosen body part and drops the weapon, which is destroyed four seconds later.
 * OnEnable undoes an earlier fatality so the object can be reused. NVFadeOn and NVFadeOff step a
 * small state machine whose coroutines share the fade fields and stop once _fadeRun changes.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using MLSpace;

#pragma warning disable 618
public class RagDollTools : MonoBehaviour
{
    public Transform Head;
    public Transform HeadFatalityTarget;
    public BodyColliderScript HeadBodyColliderScript;
    public Transform WeaponRoot;
    public Transform WeaponMesh;
    public GameObject PodiumCollider;

    //Fatality
    private float m_HitForce = 16;
    private RagdollManagerHum m_Ragdoll;
    /// <summary>
    /// Set by FatalityShot and cleared only in OnEnable; while set, FatalityShot and
    /// HitReaction(Ray, int) do nothing.
    /// </summary>
    private bool fatality = false;
    /// <summary>
    /// Weapon's local pose, captured on an enable with no fatality pending and restored on the
    /// enable after a fatality.
    /// </summary>
    private Vector3 _weaponStartPosition;
    private Quaternion _weaponStartRotation;

    //HUM
    public Transform BodyMain;
    private Material _bodyMainMaterial;
    private const int WEAPON_DESTROY_TIME_SECONDS = 4;
    private IEnumerator сheckStateEnumerator;
    private IEnumerator weaponDestroyEnumerator;

    //NVFade
    private const float EMISSIVE_LIMIT = 1f;
    /// <summary>
    /// Remaining seconds of the pause and manifest phases; they start at the full constants, count
    /// down while a phase runs, and are passed back in when NVFadeOn resumes an interrupted phase.
    /// </summary>
    private float _elapsedOnPauseTime = 0.3f;
    private float _elapsedManifestedTime = 0.5f;
    private const float EMISSIVE_ON_PAUSE_TIME = 0.3f;
    private const float EMISSIVE_ON_MANIFISTED_TIME = 0.5f;
    /// <summary>
    /// Current emissive intensity between 0 and EMISSIVE_LIMIT, kept so a resumed fade continues
    /// from where it stopped.
    /// </summary>
    private float _emessiveCurentValue;
    /// <summary>
    /// Direction of the manifest fade, flipped each time NVFadeOn is called in ManifestedComplete.
    /// </summary>
    private bool _isIncreaseEmissive = true;
    private State _state;
    /// <summary>
    /// Generation counter: each fade coroutine saves it on start and exits once NVFadeOff has
    /// incremented it.
    /// </summary>
    private int _fadeRun;

    public enum State
	{
		Invisible,
		InvisibleOnPauseProsess,
		ManifestedProcess,
		ManifestedComplete,
		/// <summary>
		/// Alias with the same value as Invisible, so a switch handles it in the Invisible case.
		/// </summary>
		AlreadyNoDisplay = Invisible,
	}

    //HUM
    private void Start()
	{
        // Renderer.material gives this renderer its own material instance, so the colour and
        // emissive changes below don't reach other objects that share the asset.
        if (!_bodyMainMaterial && BodyMain)
		{
			_bodyMainMaterial = BodyMain.GetComponent<Renderer>().material;
		}
	}

	void OnEnable()
	{
		m_Ragdoll = GetComponent<RagdollManagerHum>();
		// Re-enabling after a fatality blends the ragdoll back to animation and, if the weapon is
		// still parented, puts it back at its captured local pose.
		if (fatality)
		{
			m_Ragdoll.BlendToMecanim();
			if (WeaponRoot && WeaponRoot.parent != null)
			{
				WeaponRoot.localPosition = _weaponStartPosition;
				WeaponRoot.localRotation = _weaponStartRotation;
			}
		}
		else if (WeaponRoot)
		{
			_weaponStartPosition = WeaponRoot.localPosition;
			_weaponStartRotation = WeaponRoot.localRotation;
		}

		fatality = false;

        // The weapon rides the hand as a kinematic trigger until CheckState hands it to physics.
        if (WeaponRoot)
        {
            Rigidbody weaponRigidbody = WeaponRoot.GetComponent<Rigidbody>();
            weaponRigidbody.isKinematic = true;
            weaponRigidbody.useGravity = false;
            WeaponRoot.GetComponent<Collider>().isTrigger = true;
        }

        // The podium collider stays off while the character is alive and is switched on when the
        // ragdoll starts.
        if (PodiumCollider != null)
            PodiumCollider.SetActive(false);
    }

    public void SetAmbientColor(Color color)
	{
		// Fetches the material lazily so the colour can be set even when this runs before Start.
		if (!_bodyMainMaterial)
		{
			if (BodyMain)
			{
				_bodyMainMaterial = BodyMain.GetComponent<Renderer>().material;
			}
		}

		if (_bodyMainMaterial)
		{
			_bodyMainMaterial.SetColor("_AmbientColor", color);
		}
	}

	public void HitReaction(Ray currentRay)
	{
		// The ray reaches 1000 units and only hits colliders on these two layers; the hit
		// collider's BodyColliderScript index names the bone to push.
		int layerMask = LayerMask.GetMask("ColliderLayer", "ColliderInactiveLayer");
		RaycastHit hit;
		if (Physics.Raycast(currentRay, out hit, 1000, layerMask))
		{
			var bodyColliderScript = hit.collider.GetComponent<BodyColliderScript>();
			var indexes = new int[] { bodyColliderScript.index };

			if (m_Ragdoll)
			{
				m_Ragdoll.StartHitReaction(indexes, currentRay.direction * m_HitForce);
			}
		}
	}

	public void HitReaction(Ray currentRay, int hp)
	{
		if (fatality)
			return;

        // A killing hit starts the delayed fatality but still falls through, so this same ray also
        // applies an immediate hit reaction.
        if (hp <= 0)
        {
            FatalityShot();
        }

		int layerMask = LayerMask.GetMask("ColliderLayer", "ColliderInactiveLayer");
		RaycastHit hit;
		if (Physics.Raycast(currentRay, out hit, 1000, layerMask))
		{
			var bodyColliderScript = hit.collider.GetComponent<BodyColliderScript>();
			var indexes = new int[] { bodyColliderScript.index };

			if (m_Ragdoll)
			{
				m_Ragdoll.StartHitReaction(indexes, currentRay.direction * m_HitForce);
			}
		}
	}

	public void HitReactionHead()
    {
        // The ray starts at HeadFatalityTarget and points toward Head.
        var dir = Head.position - HeadFatalityTarget.position;
        var ray = new Ray(HeadFatalityTarget.position, dir);
        HitReaction(ray);
    }

    public void FatalityShot(HitBodyType data = HitBodyType.head)
    {
        if (fatality)
            return;

        fatality = true;

        // Kept in a field; OnDisable and OnDestroy stop it along with every other coroutine.
        сheckStateEnumerator = CheckState(data);
        StartCoroutine(сheckStateEnumerator);
    }

    IEnumerator CheckState(HitBodyType data)
    {
        // Waits the ragdoll manager's blend time plus 0.1 s before ragdolling.
        yield return new WaitForSeconds(m_Ragdoll.blendTime + 0.1f);

        if (PodiumCollider != null)
            PodiumCollider.SetActive(true);

        // Find returns the first child collider with the matching part, or null, which leads to
        // the head fallback below.
        var allBodyColliderScript = GetComponentsInChildren<BodyColliderScript>().ToList();
        BodyColliderScript actualBodyColliderScript = null;
        switch (data)
        {
            case HitBodyType.body_down:
                actualBodyColliderScript = allBodyColliderScript.Find(f => f.bodyPart == BodyParts.Spine);
                break;
            case HitBodyType.body_up:
                actualBodyColliderScript = allBodyColliderScript.Find(f => f.bodyPart == BodyParts.Chest);
                break;
            case HitBodyType.head:
                actualBodyColliderScript = allBodyColliderScript.Find(f => f.bodyPart == BodyParts.Head);
                break;
            case HitBodyType.arm_left_up:
                actualBodyColliderScript = allBodyColliderScript.Find(f => f.bodyPart == BodyParts.LeftShoulder);
                break;
            case HitBodyType.arm_right_up:
                actualBodyColliderScript = allBodyColliderScript.Find(f => f.bodyPart == BodyParts.RightShoulder);
                break;
            case HitBodyType.arm_left_down:
                actualBodyColliderScript = allBodyColliderScript.Find(f => f.bodyPart == BodyParts.LeftElbow);
                break;
            case HitBodyType.arm_right_down:
                actualBodyColliderScript = allBodyColliderScript.Find(f => f.bodyPart == BodyParts.RightElbow);
                break;
            case HitBodyType.leg_left_up:
                actualBodyColliderScript = allBodyColliderScript.Find(f => f.bodyPart == BodyParts.LeftHip);
                break;
            case HitBodyType.leg_right_up:
                actualBodyColliderScript = allBodyColliderScript.Find(f => f.bodyPart == BodyParts.RightHip);
                break;
            case HitBodyType.leg_left_down:
                actualBodyColliderScript = allBodyColliderScript.Find(f => f.bodyPart == BodyParts.LeftKnee);
                break;
            case HitBodyType.leg_right_down:
                actualBodyColliderScript = allBodyColliderScript.Find(f => f.bodyPart == BodyParts.RightKnee);
                break;
            default:
                throw new ArgumentOutOfRangeException("HitBodyType not found", data, null);
        }

        if (actualBodyColliderScript)
        {
            Debug.Log("RagDollTools apply HitBodyType = " + data);
            var indexes = new int[] { actualBodyColliderScript.index };
            // The impulse points from the main camera toward the chosen part and is scaled to
            // m_HitForce.
            var dir = actualBodyColliderScript.transform.position - Camera.main.transform.position;
            var ray = new Ray(Camera.main.transform.position, dir);
            m_Ragdoll.StartRagdoll(indexes, ray.direction * m_HitForce);
        }
        else
        {
            Debug.LogError("Error: RagDollTools actualBodyColliderScript not found");
            // The fallback pushes the head along the HeadFatalityTarget-to-Head direction, the
            // same ray HitReactionHead uses.
            var indexes = new int[] { HeadBodyColliderScript.index };
            var dir = Head.position - HeadFatalityTarget.position;
            var ray = new Ray(HeadFatalityTarget.position, dir);
            m_Ragdoll.StartRagdoll(indexes, ray.direction * m_HitForce);
        }

        // The weapon becomes a dynamic, colliding body and is detached from the skeleton so it
        // falls on its own.
        Rigidbody weaponRigidbody = WeaponRoot.GetComponent<Rigidbody>();
        weaponRigidbody.isKinematic = false;
        weaponRigidbody.useGravity = true;
        WeaponRoot.GetComponent<Collider>().isTrigger = false;
        WeaponRoot.transform.SetParent(null);

        weaponDestroyEnumerator = WeaponDestroy(WEAPON_DESTROY_TIME_SECONDS);
        StartCoroutine(weaponDestroyEnumerator);
    }

    IEnumerator WeaponDestroy(float time)
    {
        // This wait uses scaled time, unlike the fades, which use real time.
        yield return new WaitForSeconds(time);

        if(WeaponRoot.gameObject)
            Destroy(WeaponRoot.gameObject);
    }

    public State GetState()
	{
		return _state;
	}

    public void NVFadeOn()
	{
		// Invisible and the pause phase restart or resume the pause; ManifestedProcess resumes the
		// manifest fade with its remaining time; ManifestedComplete reverses direction.
		switch (_state)
		{
			case State.Invisible:
				StartCoroutine(FadeOnPause(_elapsedOnPauseTime));
				break;

			case State.InvisibleOnPauseProsess:
				StartCoroutine(FadeOnPause(_elapsedOnPauseTime));
				break;

			case State.ManifestedProcess:
				StartCoroutine(FadeOnManifested(_elapsedManifestedTime));
				break;

			case State.ManifestedComplete:
				// Example: after a full fade-in, the next call flips to fading out over 0.5 * 0.2
				// = 0.1 s from 1 to 0, and the call after that fades back in over 0.5 s from 0 to
				// 1.
				_elapsedOnPauseTime = EMISSIVE_ON_PAUSE_TIME;
				_elapsedManifestedTime = EMISSIVE_ON_MANIFISTED_TIME;
				_emessiveCurentValue = default;
				_isIncreaseEmissive = !_isIncreaseEmissive;
				if(!_isIncreaseEmissive)
				{
					_elapsedManifestedTime = EMISSIVE_ON_MANIFISTED_TIME * 0.2f;
				}
				
				StartCoroutine(FadeOnManifested(_elapsedManifestedTime));
				break;

			default:
				throw new ArgumentOutOfRangeException();
		}
	}

    public void NVFadeOff()
	{
		// Ends any running fade; a pending ragdoll or weapon-destroy step keeps running.
		_fadeRun++;
		_elapsedOnPauseTime = EMISSIVE_ON_PAUSE_TIME;
		_elapsedManifestedTime = EMISSIVE_ON_MANIFISTED_TIME;
		_emessiveCurentValue = default;
		_state = State.Invisible;
		_bodyMainMaterial.SetFloat("_EmissiveIntensity", _emessiveCurentValue);
	}

	private IEnumerator FadeOnPause(float time)
	{
		var run = _fadeRun;
		_state = State.InvisibleOnPauseProsess;
		// Time.realtimeSinceStartup keeps the pause and fade at real speed even when
		// Time.timeScale is 0 or slowed.
		var endTime = Time.realtimeSinceStartup + time;
		while (Time.realtimeSinceStartup < endTime)
		{
			if (run != _fadeRun)
				yield break;
			// The remaining time is stored each frame so an interrupted pause can resume with only
			// what is left.
			_elapsedOnPauseTime = endTime - Time.realtimeSinceStartup;
			yield return null;
		}

		if (run != _fadeRun)
			yield break;
		_elapsedOnPauseTime = 0;
		// The pause chains straight into the manifest phase with its stored remaining time.
		StartCoroutine(FadeOnManifested(_elapsedManifestedTime));
	}

	private IEnumerator FadeOnManifested(float time)
	{
		var run = _fadeRun;
		_state = State.ManifestedProcess;
		// The rate comes from the current value and the time left. For example, resuming an
		// increase at 0.5 with 0.25 s left gives delta 0.5 and rate 2, and 1 - 2 * remaining still
		// ends at 1.
		var delta = EMISSIVE_LIMIT - _emessiveCurentValue;
		var deltaTime = delta / time;
		var endTime = Time.realtimeSinceStartup + time;
		while (Time.realtimeSinceStartup < endTime)
		{
			if (run != _fadeRun)
				yield break;
			_elapsedManifestedTime = endTime - Time.realtimeSinceStartup;
			// When increasing, the value climbs to EMISSIVE_LIMIT as the remaining time reaches 0;
			// when decreasing, it falls to 0.
			_emessiveCurentValue = _isIncreaseEmissive ? EMISSIVE_LIMIT - deltaTime * _elapsedManifestedTime : deltaTime * _elapsedManifestedTime;
			_bodyMainMaterial.SetFloat("_EmissiveIntensity", _emessiveCurentValue);
			yield return null;
		}

		if (run != _fadeRun)
			yield break;
		_elapsedManifestedTime = 0;
		// Snaps to the exact end value, because the last frame inside the loop can stop short of
		// it.
		_bodyMainMaterial.SetFloat("_EmissiveIntensity", _isIncreaseEmissive ? EMISSIVE_LIMIT : 0);
		_state = State.ManifestedComplete;
	}

    void OnDisable()
    {
        // Stops CheckState, WeaponDestroy and any fades; _state and fatality keep their values, so
        // NVFadeOn and OnEnable pick up from them later.
        StopAllCoroutines();
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
#pragma warning restore 618
