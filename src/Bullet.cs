/*
 * Moves a bullet object straight along its forward axis each frame. When it passes a precomputed
 * impact point, it spawns the impact effect, sound or hit reaction for the layer struck and then
 * deactivates itself. Each enable after the first raycasts against level and collider layers to
 * fix the impact point and starts a lifetime timer; the RaycastHit and Ray saved then are reused
 * on arrival. Collider hits branch between the tutorial scene, which reports the shot to
 * TutorialSceneManager, and the normal case, which reads the body part from a BodyColliderScript.
 */
using System.Collections;
using MLSpace;
using UnityEngine;

public enum BulletType
{
    BulletSimple,
    BulletTracer
}

public class Bullet : MonoBehaviour
{
    /// <summary>
    /// Speed in units per second, before the lag factor applied in Update.
    /// </summary>
    public float Speed = 100f;
    /// <summary>
    /// Seconds after activation at which the bullet is deactivated even if it never arrives.
    /// </summary>
    public float LifeTime = 5f;
    public BulletType BulletType;

    private Transform tr;

    public float hitparticleLifeTime = 5f;

    /// <summary>
    /// Filled by the enable-time raycast and read on arrival, so arrival effects use where the ray
    /// hit, not where the bullet ends up.
    /// </summary>
    RaycastHit _hit = new RaycastHit();

    /// <summary>
    /// Zero means the enable-time raycast found nothing; such a bullet only flies until LifeTime
    /// expires.
    /// </summary>
    [SerializeField] Vector3 idealHitPosition;

    const float RayLength = 1000f;

    Ray ray;

    private int countAction = 0;

    void Awake()
    {
        tr = GetComponent<Transform>();
    }

    private void OnEnable()
    {
        // The first enable only increments the counter. From the second enable on, the impact
        // point is fixed and the lifetime timer is started.
        if (countAction > 0)
        {
            idealHitPosition = GetHitBoxPoint();
            StartCoroutine(Deactivate(LifeTime));
        }
        countAction++;
    }

    Vector3 GetIdealHitPoint()
    {
        Vector3 hitPoint = Vector3.zero;
        if (Physics.Raycast(tr.position, tr.forward, out _hit, RayLength))
        {
            hitPoint = _hit.point;
        }
        return hitPoint;
    }

    Vector3 GetHitBoxPoint()
    {
        Vector3 hitPoint = Vector3.zero;
        // The ray is kept for ShotMob, which passes it to the ragdoll hit reaction.
        ray = new Ray(tr.position, tr.forward);
        // Only these layers can stop the ray, and a miss leaves the point at zero.
        LayerMask mask = LayerMask.GetMask("LevelMetal", "LevelRubber", "LevelConcrete", "LevelGlass", "LevelWood", "LevelSand", "LevelWater", "ColliderLayer", "ColliderInactiveLayer", "Level");
        if (Physics.Raycast(tr.position, tr.forward, out _hit, RayLength, mask))
        {
            hitPoint = _hit.point;
        }
        return hitPoint;
    }

    void Update()
    {
        // The step is scaled by 1 plus the lag value over 1000. A lag of 200 gives 1.2, so at
        // Speed 100 and a 0.02 s frame the bullet moves 2.4 units instead of 2.
        float concreteLagLatencyValue = 1f;
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider != null)
        {
            concreteLagLatencyValue += MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.GetLagValue() * 0.001f;
        }

        float distance = Speed * Time.deltaTime * concreteLagLatencyValue;
        tr.Translate(tr.forward * distance, Space.World);

        // Bullets without an impact point skip the arrival check entirely.
        if (idealHitPosition != Vector3.zero)
        {
            // Arrival is judged along the bullet's flight direction, so it works for any heading.
            if (Vector3.Dot(idealHitPosition - tr.position, tr.forward) <= 0)
            {
                // With no stored collider the bullet simply disappears on arrival; otherwise the
                // collider's layer name picks the response.
                if (_hit.collider != null)
                {
                    switch (LayerMask.LayerToName(_hit.collider.gameObject.layer))
                    {
                        // Level surface layers spawn the matching impact particle. Only
                        // BulletSimple adds the surface sound, so tracers are silent on impact.
                        case "LevelMetal":
                            ShowParticleHit(PoolObjectType.BulletHitMetal, _hit);
                            if (this.BulletType == BulletType.BulletSimple)
                            {
                                SoundManager.Instance.PlayPlayerHit(PlayerSound.PlayerHitSound.METAL);
                            }
                            break;
                        case "LevelRubber":
                            ShowParticleHit(PoolObjectType.BulletHitRubber, _hit);
                            if (this.BulletType == BulletType.BulletSimple)
                            {
                                SoundManager.Instance.PlayPlayerHit(PlayerSound.PlayerHitSound.RUBBER);
                            }
                            break;
                        case "LevelConcrete":
                            ShowParticleHit(PoolObjectType.BulletHitConcrete, _hit);
                            if (this.BulletType == BulletType.BulletSimple)
                            {
                                SoundManager.Instance.PlayPlayerHit(PlayerSound.PlayerHitSound.CONCRETE);
                            }
                            break;
                        case "LevelGlass":
                            ShowParticleHit(PoolObjectType.BulletHitGlass, _hit);
                            if (this.BulletType == BulletType.BulletSimple)
                            {
                                SoundManager.Instance.PlayPlayerHit(PlayerSound.PlayerHitSound.GLASS);
                            }
                            break;
                        case "LevelWood":
                            ShowParticleHit(PoolObjectType.BulletHitWood, _hit);
                            if (this.BulletType == BulletType.BulletSimple)
                            {
                                SoundManager.Instance.PlayPlayerHit(PlayerSound.PlayerHitSound.WOOD);
                            }
                            break;
                        case "LevelSand":
                            ShowParticleHit(PoolObjectType.BulletHitSand, _hit);
                            if (this.BulletType == BulletType.BulletSimple)
                            {
                                SoundManager.Instance.PlayPlayerHit(PlayerSound.PlayerHitSound.SAND);
                            }
                            break;
                        case "LevelWater":
                            ShowParticleHit(PoolObjectType.BulletHitWater, _hit);
                            if (this.BulletType == BulletType.BulletSimple)
                            {
                                SoundManager.Instance.PlayPlayerHit(PlayerSound.PlayerHitSound.WATER);
                            }
                            break;
                        case "Level":
                            ShowParticleHit(PoolObjectType.BulletHitGround, _hit);
                            if (this.BulletType == BulletType.BulletSimple)
                            {
                                SoundManager.Instance.PlayPlayerHit(PlayerSound.PlayerHitSound.GROUND);
                            }
                            break;
                        case "ColliderLayer":
                            PlayersDataBattle pdb;
                            bool isHeadshot = false;
                            // In the tutorial, the head is recognised by the transform name. A
                            // head shot sets hp to 0 before the shot is reported, which sends
                            // ShotMob into its tutorial death branch.
                            if (TutorialSceneManager.Instance)
                            {
                                pdb = _hit.transform.root.GetComponentInChildren<PlayersDataBattle>();
                                isHeadshot = _hit.transform.name == "Base HumanHead";
                                if (isHeadshot)
                                {
                                    pdb.hp = 0;
                                }
                                TutorialSceneManager.Instance.CheckShot(pdb, isHeadshot);
                            }
                            else
                            {
                                // Elsewhere, the head is recognised by the BodyColliderScript
                                // part, and the battle data is read from the collider's root
                                // object.
                                BodyColliderScript bodyColliderScript = _hit.collider.transform.GetComponent<BodyColliderScript>();
                                isHeadshot = bodyColliderScript != null && bodyColliderScript.bodyPart == BodyParts.Head;
                                pdb = _hit.collider.transform.root.GetComponent<PlayersDataBattle>();
                                
                            }
                            if (pdb)
                            {
                                ApplyBuletEffect(pdb, isHeadshot);
                            }
                            break;
                        // Inactive colliders get the same handling as ColliderLayer.
                        case "ColliderInactiveLayer":
                            bool isHeadshotCollider = false;
                            if (TutorialSceneManager.Instance)
                            {
                                pdb = _hit.transform.root.GetComponentInChildren<PlayersDataBattle>();
                                isHeadshotCollider = _hit.transform.name == "Base HumanHead";
                                if (isHeadshotCollider)
                                {
                                    pdb.hp = 0;
                                }
                                TutorialSceneManager.Instance.CheckShot(pdb, isHeadshotCollider);
                            }
                            else
                            {
                                BodyColliderScript bodyColliderScript = _hit.collider.transform.GetComponent<BodyColliderScript>();
                                isHeadshotCollider = bodyColliderScript != null && bodyColliderScript.bodyPart == BodyParts.Head;
                                pdb = _hit.collider.transform.root.GetComponent<PlayersDataBattle>();

                            }
                            if (pdb)
                            {
                                ApplyBuletEffect(pdb, isHeadshotCollider);
                            }
                            break;
                        // Player hits produce nothing; HitBox and Enemy hits only spawn the flesh
                        // particle.
                        case "Player":
                            break;
                        case "HitBox":
                            ShowParticleHit(PoolObjectType.BulletHitFlesh, _hit);
                            break;
                        case "Enemy":
                            ShowParticleHit(PoolObjectType.BulletHitFlesh, _hit);
                            break;

                    }
                }
                // Deactivation on arrival happens whether or not any case above handled the hit.
                gameObject.SetActive(false);
            }
        }
    }

    private void ApplyBuletEffect(PlayersDataBattle pdb, bool isHeadshot)
    {
        if (pdb != null)
        {
            ShotMob(pdb);
            ShowParticleHit(PoolObjectType.BulletHitFlesh, _hit);
        }
    }

    private void ShotMob(PlayersDataBattle playerTr)
    {
        // Live targets react according to bullet type: tracers trigger the head reaction and
        // simple bullets the ray-based one. At hp 0 or below, a reaction plays only in the
        // tutorial, where hp is also passed.
        RagDollTools rdt = playerTr.transform.GetComponent<RagDollTools>();
        if (rdt)
        {
            if (playerTr.hp > 0)
            {
                if (BulletType == BulletType.BulletTracer)
                {
                    rdt.HitReactionHead();
                }
                else
                {
                    rdt.HitReaction(ray);
                }
            }
            else
                if (TutorialSceneManager.Instance)
                {
                    rdt.HitReaction(ray, playerTr.hp);
                }
        }
        else
        {
            Debug.LogError("not found RagDollTools component");
        }
    }

    /// <summary>
    /// Deactivating the object earlier also stops this coroutine, because Unity halts coroutines
    /// when a GameObject becomes inactive.
    /// </summary>
    IEnumerator Deactivate(float timeDeactivate)
    {
        yield return new WaitForSeconds(timeDeactivate);
        gameObject.SetActive(false);
    }

    void ShowParticleHit(PoolObjectType poType, RaycastHit hit)
    {
        // The pooled particle is placed at the hit point and then turned to face along the surface
        // normal; a null returned from the pool is skipped.
        GameObject hitParticleFlesh = PoolManager.Instance.InstantiatePoolGO(poType, hit.point, hit.transform.rotation, hitparticleLifeTime);
        if (hitParticleFlesh != null)
        {
            hitParticleFlesh.transform.forward = hit.normal;
        }
    } 
}
