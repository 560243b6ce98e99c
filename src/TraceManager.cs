/*
 * Listens for the battle model's shot broadcasts and spawns pooled bullet tracers for each batch
 * of shots. OnShotBroadcastEvent drops a shot when its source has already had too many shots in a
 * row, when the shot comes from the player's own hitbox, or when the source's GameObject is not on
 * the Enemy layer. Shots aimed at the player are drawn from the mob's weapon toward the current
 * gun. All other shots go to the team or solo helpers, which pick the endpoints by mob visibility.
 * StartBulletTracer adds random jitter, spreads the tracers out in time, and tags each delayed
 * call with this instance so OnDestroy can cancel any still pending.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class TraceManager : MonoBehaviour, ISetAction
{
    public bool ShowGizmo = false;
    private Vector3 _dirLastGizmo = Vector3.zero;
    private Vector3 _soursePosGizmo = Vector3.zero;
    private Vector3 _headPosGizmo = Vector3.zero;

    /// <summary>
    /// This is set only when BattleSceneManager exists at Start, yet shots aimed at the player read
    /// it.
    /// </summary>
    PlayerPrefabController _playerPrefabController;
    IBattleModel _battleModel;
    /// <summary>
    /// Delay for the next tracer. It is reset at the start of each batch and grows after every
    /// tracer is scheduled.
    /// </summary>
    private float _tracersTime = 0;

    const int MAX_TRACERS_FROM_PLAYER = 3;

    private void Start()
    {
        _battleModel = GameEnvironment.Instance.BattleModel;
        if (BattleSceneManager.Instance != null)
            _playerPrefabController = BattleSceneManager.Instance.PlayerPrefabController;

        RegisterActions();
    }

    public void RegisterActions()
    {
        _battleModel.ActionShotBroadcast += OnShotBroadcastEvent;
    }

    /// <summary>
    /// Skips the unsubscribe when GameEnvironment is gone or when Start never cached the model.
    /// </summary>
    public void UnregisterActions()
    {
        if (GameEnvironment.HasInstance && _battleModel != null)
        {
            _battleModel.ActionShotBroadcast -= OnShotBroadcastEvent;
        }
    }

    public void OnDestroy()
    {
        UnregisterActions();
        // Kills the delayed spawn calls tagged with SetId(this), so none of them fire after this
        // object is destroyed.
        DOTween.Kill(this);
    }

    private void OnShotBroadcastEvent(List<ShotData> shotsDataList)
    {
        if (shotsDataList.Count == 0)
            return;

        _tracersTime = 0;
        int tracersCount = 0;
        // The first shot matches this id, so its count starts at 1. For example, with sources
        // A,A,A,A,B,B,B,B,B, A counts 1–4 and three of its shots pass, while B resets to 0, counts
        // 0–4 and four of its shots pass.
        int lastTraceSourcePlayerSpawnId = shotsDataList[0].sourcePlayerModel.GetSpawnId();
        // This value is compared against spawn ids, both for the shooter and for the target.
        int playerHitBox = BattleSceneManager.Instance.GetPlayerHitBox();
        // перебираем информацию о выстрелах
        foreach (ShotData shotData in shotsDataList)
        {
            // ограничиваем спавн трассеров
            if (lastTraceSourcePlayerSpawnId == shotData.sourcePlayerModel.GetSpawnId())
                tracersCount++;
            else
            {
                lastTraceSourcePlayerSpawnId = shotData.sourcePlayerModel.GetSpawnId();
                tracersCount = 0;
            }

            if (tracersCount > MAX_TRACERS_FROM_PLAYER)
                continue;

            // если стреляет игрок - перестать спавнить трейсы, так как они уже спавниться из оружия
            if (shotData.sourcePlayerModel.GetSpawnId() == playerHitBox)
            {
                Debug.Log("выстрел игрока - игнорировать трасер");
                continue;
            }

            // получаем информацию о мобе
            MobData sourceMobData = BattleSceneManager.Instance.MobsManager.GetMobDataById(shotData.sourcePlayerModel.GetId());

            // A source with no mob data is still processed; only a mob whose GameObject exists on
            // a layer other than Enemy is skipped.
            if (sourceMobData != null && sourceMobData.playerGO != null &&
                sourceMobData.playerGO.layer != LayerMask.NameToLayer("Enemy"))
                continue;

            if (shotData.targetPlayerModel.GetSpawnId() == playerHitBox)
            {
                if (sourceMobData == null)
                {
                    Debug.LogErrorFormat("OnShotBroadcastEvent. Error: sourceMobData == null!");
                    continue;
                }

                Vector3 fromPosition = sourceMobData.hitBox.transform.position;
                if (sourceMobData.playerGO != null)
                    fromPosition = sourceMobData.ragDollTool.WeaponRoot.position;

                // This is a direction from the weapon to the gun, not a point; StartBulletTracer
                // passes it on to the pool as given.
                Vector3 toPosition = _playerPrefabController.CurrentGun.transform.position - fromPosition;
                StartBulletTracer(fromPosition, toPosition);
            }
            else
            {
                // промежуточные выстрелы в коммандном бою (mob -> mob)
                if (BattleSceneManager.Instance.IsCommandBattle())
                {
                    CheckCommandTrace(shotData.sourcePlayerModel, shotData.targetPlayerModel);
                }
                // соло бой
                else
                {
                    CheckSoloTrace(shotData.sourcePlayerModel, shotData.targetPlayerModel);
                }
            }
        }
    }

    /// <summary>
    /// Handles team battles where either mob record may be missing. Each trace point falls back to
    /// the other mob's point, or to the first mob in GetMobs. When both mobs are found, or neither
    /// is, no tracer is drawn.
    /// </summary>
    private void CheckCommandTrace(IPrimitivePlayerModel sourcePlayerModel, IPrimitivePlayerModel targetPlayerModel)
    {
        MobData sourceMobData = BattleSceneManager.Instance.MobsManager.GetMobDataById(sourcePlayerModel.GetId());
        MobData targetMobData = BattleSceneManager.Instance.MobsManager.GetMobDataById(targetPlayerModel.GetId());

        // получить позицию выстрела для отрисовки трейсера
        Vector3 sourceTracePoint = sourceMobData != null ? sourceMobData.hitBox.GetTracePoint() :
            targetMobData != null ? targetMobData.hitBox.GetTracePoint() : BattleSceneManager.Instance.MobsManager.GetMobs()[0].hitBox.GetTracePoint();
        // получить позицию прилета выстрела для отрисовки трейсера
        Vector3 targetTracePoint = targetMobData != null ? targetMobData.hitBox.GetTracePoint() :
            sourceMobData != null ? sourceMobData.hitBox.GetTracePoint() : BattleSceneManager.Instance.MobsManager.GetMobs()[0].hitBox.GetTracePoint();

        // если моба не видно
        if (sourceMobData == null && targetMobData != null)
        {
            // показываем трейсер, только если цель(чл.моб) видна
            if (targetMobData.isVisible)
            {
                // Because the target is visible, the tracer ends at its head, or at its hitbox
                // when it has no GameObject.
                Vector3 fromPosition = targetMobData.hitBox.transform.position;
                if (targetMobData.playerGO != null)
                    fromPosition = targetMobData.ragDollTool.Head.position;

                Vector3 toPosition = fromPosition - sourceTracePoint;
                StartBulletTracer(sourceTracePoint, toPosition);
            }
            else
            {
                Vector3 fromPosition = sourceTracePoint;
                Vector3 toPosition = targetTracePoint - fromPosition;
                if (targetMobData.playerGO != null)
                    toPosition = targetMobData.playerGO.transform.position - fromPosition;
               
                StartBulletTracer(fromPosition, toPosition);
            }
        }

        // если выстрел пытается сделать моб по юниту
        if (sourceMobData != null && targetMobData == null && sourceMobData.isVisible)
        {
            Vector3 fromPosition = sourceMobData.hitBox.transform.position;
            if (sourceMobData.playerGO != null)
                fromPosition = sourceMobData.ragDollTool.WeaponRoot.position;

            // The target has no mob data, so targetTracePoint is the source's own trace point
            // here.
            Vector3 toPosition = targetTracePoint - fromPosition;
            StartBulletTracer(fromPosition, toPosition);
        }
    }

    /// <summary>
    /// Requires both mobs. The four visibility checks exclude each other, so at most one branch
    /// runs for a shot.
    /// </summary>
    private void CheckSoloTrace(IPrimitivePlayerModel sourcePlayerModel, IPrimitivePlayerModel targetPlayerModel)
    {
        MobData sourceMobData = BattleSceneManager.Instance.MobsManager.GetMobDataById(sourcePlayerModel.GetId());
        if (sourceMobData == null)
            return;

        MobData targetMobData = BattleSceneManager.Instance.MobsManager.GetMobDataById(targetPlayerModel.GetId());
        if (targetMobData == null)
            return;

        // получить позицию выстрела для отрисовки трейсера
        Vector3 sourceTracePoint = sourceMobData.hitBox.GetTracePoint();
        // получить позицию прилета выстрела для отрисовки трейсера
        Vector3 targetTracePoint = targetMobData.hitBox.GetTracePoint();

        if (!sourceMobData.isVisible && !targetMobData.isVisible)
        {
            // When neither mob is visible and both have GameObjects, the tracer runs from the
            // weapon root to the target's body position.
            Vector3 fromPosition = sourceTracePoint;
            Vector3 toPosition = targetTracePoint - fromPosition;
            if (targetMobData.playerGO != null && sourceMobData.playerGO != null)
            {
                fromPosition = sourceMobData.ragDollTool.WeaponRoot.position;
                toPosition = targetMobData.playerGO.transform.position - fromPosition;
            }
            StartBulletTracer(fromPosition, toPosition);
        }

        if (targetMobData.isVisible && !sourceMobData.isVisible)
        {
            Vector3 fromPosition = targetMobData.hitBox.transform.position;
            if (targetMobData.playerGO != null)
                fromPosition = targetMobData.ragDollTool.Head.position;
            Vector3 toPosition = fromPosition - sourceTracePoint;
            StartBulletTracer(sourceTracePoint, toPosition);
        }

        if (sourceMobData.isVisible && !targetMobData.isVisible)
        {
            Vector3 fromPosition = sourceMobData.hitBox.transform.position;
            if (sourceMobData.playerGO != null)
                fromPosition = sourceMobData.ragDollTool.WeaponRoot.position;

            Vector3 toPosition = targetTracePoint - fromPosition;
            StartBulletTracer(fromPosition, toPosition);
        }

        // оба видят
        if (sourceMobData.isVisible && targetMobData.isVisible)
        {
            Vector3 fromPosition = sourceMobData.hitBox.transform.position;
            if (sourceMobData.playerGO != null)
                fromPosition = sourceMobData.ragDollTool.WeaponRoot.position;

            Vector3 toPosition = targetTracePoint - fromPosition;
            StartBulletTracer(fromPosition, toPosition);

            Vector3 bulletTracePoint = targetMobData.hitBox.transform.position;
            if (targetMobData.playerGO != null)
                bulletTracePoint = targetMobData.ragDollTool.Head.position;

            // The second segment runs from the target's trace point on to its head, and the head
            // hit reaction follows only when a GameObject exists.
            toPosition = bulletTracePoint - targetTracePoint;
            StartBulletTracer(targetTracePoint, toPosition);
            if (targetMobData.playerGO)
                targetMobData.ragDollTool.HitReactionHead();
        }
    }

    private void StartBulletTracer(Vector3 fromPosition, Vector3 toPosition)
    {
        // Jitter box of ±1, ±0.5 and ±0.8. Random.Range(0,2) returns 0 or 1, so the jitter is
        // added or subtracted with equal odds.
        Vector3 betweenDeviation = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.8f, 0.8f));
        toPosition = (UnityEngine.Random.Range(0, 2) == 0) ? toPosition + betweenDeviation : toPosition - betweenDeviation;

        Vector3 directionTrace = toPosition;
        _dirLastGizmo = directionTrace;

        Vector3 sourcePos = fromPosition;
        _soursePosGizmo = sourcePos;
        // отправляем трейсер с задержкой
        DOVirtual.DelayedCall(_tracersTime, () =>
        {
            // The closure captures fromPosition and the jittered direction after the change above.
            PoolManager.Instance.InstantiatePoolGO(PoolObjectType.BulletTracer, fromPosition, toPosition);
        }).SetAutoKill(true).SetRecyclable(false).SetId(this);

        // The delay is increased after scheduling, so the first tracer of a batch fires with no
        // delay and later ones follow 0.05–0.1 s apart.
        _tracersTime += UnityEngine.Random.Range(0.05f, 0.1f);
    }

    /// <summary>
    /// When ShowGizmo is on, shows where the most recent tracer started and which way it pointed.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (ShowGizmo)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(_soursePosGizmo, 0.5F);
            Gizmos.DrawRay(_soursePosGizmo, _dirLastGizmo);

            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(_headPosGizmo, 0.2F);
        }
    }
}
