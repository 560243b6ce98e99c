/*
 * Builds the hitbox objects for a battle room from the room's spawn list. When the battle model
 * reports a spawn, it places an animated enemy model on a hitbox. It keeps a list of MobData
 * records, each tying an enemy model to its scene object, hitbox and ragdoll. Handlers subscribed
 * in Start drive the flow: a room join creates the hitboxes, a spawn creates the character and
 * then its MobData, and a kill, removal or game over detaches it. Each record hooks four
 * enemy-model events that are unhooked when it is removed, and other components hear of new and
 * dead enemies through ActionMobCreate and ActionEnemyDead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

/// <summary>
/// Создание объектов врагов. Спавн и перемещение врагов.
/// </summary>
public class MobsManager : MonoBehaviour
{
    /// <summary>
    /// Seconds a killed mob's object stays in the scene; FatalityShot passes it as the delay to
    /// Destroy, so the ragdoll death stays visible that long.
    /// </summary>
    public const float TIME_DELETE_DEAD_MOB = 5f;

    /// <summary>
    /// Prefab instantiated both for the offline dummies in Awake and for spawned enemies; the code
    /// reads its Animator, RagDollTools and PlayersDataBattle components.
    /// </summary>
    public GameObject PlayerMobPrefab;

    private IBattleModel _battleModel;
    private IPlayerBattleModel _playerModel;

    /// <summary>
    /// The scene's SpawnPoints container; its children are placement markers, used in Awake and
    /// toggled by ShowHideRollSpawnPoints.
    /// </summary>
    private GameObject _spawnPointsUtils;
    /// <summary>
    /// Template that CreateHitBox clones once per spawn point and then destroys.
    /// </summary>
    private GameObject _hitBoxGameObject;

    /// <summary>
    /// Both events start with an empty delegate, so Invoke needs no null check.
    /// </summary>
    public System.Action<MobData> ActionEnemyDead = delegate(MobData mobData) { };
    public System.Action<MobData> ActionMobCreate = delegate(MobData mobData) { };

    /// <summary>
    /// Replaced wholesale on each room join; CreateMobData, OnKillEvent and ChangeMobPosition find
    /// hitboxes by spawn id in this list.
    /// </summary>
    private List<HitBoxData> _hitBoxDataList = new List<HitBoxData>();
    /// <summary>
    /// Live enemies: an entry is added in CreateMobData, removed in DeleteMob or FatalityShot, and
    /// the whole list is cleared at game over.
    /// </summary>
    private List<MobData> _mobsDataList = new List<MobData>();

    public List<HitBoxData> HitBoxDataList
    {
        get { return _hitBoxDataList; }
    }

    private void Awake()
    {
        _hitBoxGameObject = GameObject.Find("HitBoxGameObject");
        if (_hitBoxGameObject == null)
        {
            Debug.LogError("HitBoxGameObject not found in scene " + SceneManager.GetActiveScene().name);
        }

        _spawnPointsUtils = GameObject.Find("SpawnPoints");
        if (_spawnPointsUtils == null)
            Debug.LogError("_spawnPointsUtils not found in scene " + SceneManager.GetActiveScene().name);

        // With no network controller every child of SpawnPoints gets a dummy character copying its
        // position, rotation and animator controller. In both branches the markers are then
        // hidden.
        if (NetController.Instance == null)
        {
            for (int i = 0; i < _spawnPointsUtils.transform.childCount; i++)
            {
                var prefab = Instantiate(PlayerMobPrefab);
                var point = _spawnPointsUtils.transform.GetChild(i);
                prefab.transform.position = point.position;
                prefab.transform.rotation = point.rotation;
                prefab.GetComponent<Animator>().runtimeAnimatorController =
                    point.GetComponent<Animator>().runtimeAnimatorController;
                // Each dummy takes the ambient colour set on its marker's SpawnPoint component.
                Color color = point.GetComponent<SpawnPoint>().AmbientColor;
                prefab.GetComponent<RagDollTools>().SetAmbientColor(color);
            }

            _spawnPointsUtils.SetActive(false);
        }
        else
        {
            _spawnPointsUtils.SetActive(false);
        }
    }

    private void Start()
    {
        // The local player model is cached before subscribing because OnKillEvent compares each
        // kill target against it.
        _battleModel = GameEnvironment.Instance.BattleModel;
        _playerModel = _battleModel.PlayerModel;
        RegisterActions();
    }

    private void RegisterActions()
    {
        _battleModel.ActionSpawnPlayer += OnSpawnPlayer;
        _battleModel.ActionRemovePlayers += OnDeleteMobCharacters;
        _battleModel.ActionJoinBattleRoom += OnJoinBattleRoom;
        _battleModel.ActionKill += OnKillEvent;
        _battleModel.ActionGameOver += OnGameOverEvent;
    }

    private void UnregisterActions()
    {
        // Returns early when the environment singleton is gone or Start never set the model, so
        // teardown touches no missing model.
        if (!GameEnvironment.HasInstance || _battleModel == null)
            return;
        _battleModel.ActionSpawnPlayer -= OnSpawnPlayer;
        _battleModel.ActionRemovePlayers -= OnDeleteMobCharacters;
        _battleModel.ActionJoinBattleRoom -= OnJoinBattleRoom;
        _battleModel.ActionKill -= OnKillEvent;
        _battleModel.ActionGameOver -= OnGameOverEvent;
    }

    private void OnDestroy()
    {
        UnregisterActions();
    }

    /// <summary>
    /// Returns the last two decimal digits of a hitbox id, so 10237 gives 37. Any id below 10000,
    /// including negatives, is rejected with -1.
    /// </summary>
    public int GetLocalSpawnId(int hitboxId)
    {
        int res = -1;

        if (hitboxId < 10000)
        {
            Debug.LogErrorFormat("Error: wrong hitbox id format! Less than 5 symbols!");
            return res;
        }

        res = hitboxId % 100;

        Debug.LogFormat("GetLocalSpawnId. hitboxId: {0}. local: {1}", hitboxId, res);
        return res;
    }

    /// <summary>
    /// Linear search of live mobs by player id; returns null when absent. In squad battles the
    /// error is logged only when the missing player is not a friend.
    /// </summary>
    public MobData GetMobDataById(int playerId)
    {
        bool isSquadBattle = BattleSceneManager.Instance.IsCommandBattle();
        MobData mobData = _mobsDataList.Find(mData => mData.enemyModel.GetId() == playerId);
        if (mobData == null)
        {
            // NOTE: у командных боёв сработает при отключении друга
            if (!isSquadBattle || (isSquadBattle && !_battleModel.IsFriend(playerId)))
            {
                Debug.LogErrorFormat("GetMobDataById. Error: mobData == null for playerId: {0}. isSquadBattle: {1}",
                    playerId, isSquadBattle);
            }
        }

        return mobData;
    }

    /// <summary>
    /// Matches on the hitbox id, which equals the spawn id, so it finds the mob standing at that
    /// spawn. After ChangeMobPosition the record's hitBox points at the new spawn.
    /// </summary>
    public MobData GetMobDataBySpawn(int spawnId)
    {
        MobData mobData = _mobsDataList.Find(mData => mData.hitBox.Id == spawnId);
        if (mobData == null)
        {
            Debug.LogErrorFormat("GetMobDataBySpawn. Error: mobData == null for spawnId: {0}", spawnId);
        }

        return mobData;
    }

    /// <summary>
    /// Read-only wrapper over the live list: callers see later additions and removals but cannot
    /// modify it.
    /// </summary>
    public ReadOnlyCollection<MobData> GetMobs()
    {
        return _mobsDataList.AsReadOnly();
    }

    public void ShowHideRollSpawnPoints()
    {
        // Flips the SpawnPoints markers that Awake hid.
        _spawnPointsUtils.SetActive(!_spawnPointsUtils.activeInHierarchy);
    }

    /// <summary>
    /// Handles a batch removal from the battle model by deleting each player's mob in turn.
    /// </summary>
    private void OnDeleteMobCharacters(List<IPrimitivePlayerModel> playersModelsList)
    {
        foreach (var playerModel in playersModelsList)
        {
            DeleteMob(playerModel);
        }
    }

    private void DeleteMob(IPrimitivePlayerModel playerModel)
    {
        // Spawn id 0 means the player holds no spawn, so nothing is touched.
        int playerSpawnId = playerModel.GetSpawnId();
        if (playerSpawnId == 0)
            return;

        var oldHitBoxData = BattleSceneManager.Instance.GetHitBox(playerModel.GetSpawnId());
        if (oldHitBoxData != null)
        {
            if (oldHitBoxData.PlayerGO != null)
            {
                // Destroyed at once, unlike a kill, which delays destruction so the ragdoll can be
                // seen.
                Destroy(oldHitBoxData.PlayerGO);
                oldHitBoxData.PlayerGO = null;
            }

            oldHitBoxData.GetComponent<CapsuleCollider>().enabled = false;
        }
        else
        {
            Debug.LogErrorFormat("DeleteMob. Error: HitBox == null. For player id: {0}. spawn: {1}",
                playerModel.GetId(), playerModel.GetSpawnId());
        }

        // The record is unsubscribed and dropped only if one exists; a mob whose creation failed
        // has none.
        MobData mobData = _mobsDataList.Find(mData => mData.enemyModel.GetId() == playerModel.GetId());
        if (mobData != null)
        {
            mobData.enemyModel.ActionShoot -= OnMobShoot;
            mobData.enemyModel.ActionStartChangePosition -= OnMobChangePosition;
            mobData.enemyModel.ActionStartInvisibility -= OnStartInvisibility;
            mobData.enemyModel.ActionFinishInvisibility -= OnFinishInvisibility;
            _mobsDataList.Remove(mobData);
        }
    }

    private void OnSpawnPlayer(IPrimitivePlayerModel playerModel)
    {
        if (playerModel == null)
        {
            Debug.LogErrorFormat("OnSpawnPlayer. playerData == null");
        }

        // The spawn runs in two steps that must stay in this order. InstantiateMobCharacter stores
        // the new object in hitBox.PlayerGO. CreateMobData then reads it from the hitbox with the
        // same spawn id in HitBoxDataList. An unknown spawn stops before either step.
        int playerSpawn = playerModel.GetSpawnId();
        Debug.LogFormat("OnSpawnPlayer. Player id = {0}; spawn = {1}", playerModel.GetId(), playerSpawn);
        var hitBox = BattleSceneManager.Instance.GetHitBox(playerSpawn);
        if (hitBox == null)
        {
            Debug.LogErrorFormat("OnSpawnPlayer. Player spawn = {0} not found in hitBoxList", playerSpawn);
            return;
        }

        InstantiateMobCharacter(playerModel, hitBox);
        CreateMobData(playerModel);
    }

    private void InstantiateMobCharacter(IPrimitivePlayerModel playerModel, HitBoxData hitBox)
    {
        Vector3 forward = BattleSceneManager.Instance.GetMainPlayer().transform.position - hitBox.transform.position;
        // Zeroing y keeps the model upright: only the horizontal direction to the main player sets
        // its facing.
        forward.y = 0;

        var playerMobGO = Instantiate(PlayerMobPrefab);
        var animator = playerMobGO.GetComponent<Animator>();
        RuntimeAnimatorController runtimeAnimatorController = null;
        // The pose picks one of three controllers loaded from Resources. Pose none logs and leaves
        // the controller null, and any other enum value throws.
        switch (hitBox.PosType)
        {
            case global::SpawnPointPosType.sit:
                runtimeAnimatorController =
                    (RuntimeAnimatorController) Resources.Load("SniperController_Sit");
                break;
            case global::SpawnPointPosType.lie:
                runtimeAnimatorController =
                    (RuntimeAnimatorController) Resources.Load("SniperController_Lie");
                break;
            case global::SpawnPointPosType.stand:
                runtimeAnimatorController =
                    (RuntimeAnimatorController) Resources.Load("SniperController_Stand");
                break;
            case global::SpawnPointPosType.none:
                Debug.LogError("не задана позиция для hitbox " + hitBox.Id);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        animator.runtimeAnimatorController = runtimeAnimatorController;
        playerMobGO.transform.position = hitBox.transform.position;
        playerMobGO.transform.forward = forward;
        // The collider is enabled only while a character occupies the hitbox; CreateHitBox starts
        // it disabled.
        hitBox.GetComponent<CapsuleCollider>().enabled = true;
        hitBox.PlayerGO = playerMobGO;
        var playersDataBattle = playerMobGO.GetComponent<PlayersDataBattle>();
        // Unity's object truth test, which is false when the component is missing.
        if (playersDataBattle)
        {
            playersDataBattle.id = playerModel.GetId();
            playersDataBattle.name = playerModel.GetName();
            // A fresh mob starts at full health, so hp and maxHp both take the model's maximum.
            playersDataBattle.hp = playerModel.GetMaxHp();
            playersDataBattle.maxHp = playerModel.GetMaxHp();
            playersDataBattle.avatarId = playerModel.GetAvatarId();
            playersDataBattle.squadEmblemId = playerModel.GetSquadAvatarId();

            // When the mob name panel is not shown, the main player's mob health bar is set back
            // to 1.
            if (!BattleSceneManager.Instance.MainContext.PlayerMobNameContext.IsShow)
            {
                BattleSceneManager.Instance.MainPlayerContext.HealthMob = 1;
                BattleSceneManager.Instance.MainPlayerContext.SweetHealthbarMob(0.5f, 1f, 1);
            }
        }
        else
        {
            Debug.LogError("not found conponent PlayersDataBattle in MobCharacter prefab");
        }
    }

    private void OnJoinBattleRoom(JoinRoomData room)
    {
        // Each room join rebuilds the hitbox list from the room's spawn points, replacing the
        // previous list.
        _hitBoxDataList = CreateHitBox(room.spawnPointsList);
    }

    private List<HitBoxData> CreateHitBox(List<SpawnsBalanceDataDeserialize> spawnPoints)
    {
        var hitBoxList = new List<HitBoxData>();
        foreach (var p in spawnPoints)
        {
            // Each clone sits at the spawn's coordinates with identity rotation. Its mesh,
            // collider and Bonus child start off, so it is invisible and unhittable until a
            // character arrives.
            var point = Instantiate(_hitBoxGameObject, new Vector3(p.x, p.y, p.z), Quaternion.identity);
            point.GetComponent<MeshRenderer>().enabled = false;
            HitBoxData hitBoxData = point.GetComponent<HitBoxData>();
            hitBoxData.Id = p.id;
            // none and player are passed to Utils.ParseEnum as the default values for pose and
            // type.
            hitBoxData.PosType = Utils.ParseEnum(p.pos, SpawnPointPosType.none);
            hitBoxData.Type = Utils.ParseEnum(p.type, SpawnPointType.player);
            point.GetComponent<CapsuleCollider>().enabled = false;
            point.transform.Find("Bonus").gameObject.SetActive(false);
            hitBoxList.Add(hitBoxData);
        }

        Destroy(_hitBoxGameObject);
        return hitBoxList;
    }

    private void CreateMobData(IPrimitivePlayerModel playerModel)
    {
        // The record is built only when every piece is present: the hitbox in HitBoxDataList, a
        // character on it, and PlayersDataBattle and RagDollTools components. Any gap logs and
        // leaves the mob untracked and unsubscribed.
        IEnemyModel enemyModel = (IEnemyModel) playerModel;
        if (enemyModel == null)
        {
            Debug.LogErrorFormat("OnMobCreated. not found enemyModel!");
            return;
        }

        HitBoxData hitBoxData = HitBoxDataList.Find(f => f.Id == enemyModel.GetSpawnId());
        if (hitBoxData == null)
        {
            Debug.LogErrorFormat("OnMobCreated. hitbox of spawn {0} not found in HitBoxDataList",
                enemyModel.GetSpawnId());
            return;
        }

        GameObject playerMobGO = hitBoxData.PlayerGO;
        if (playerMobGO == null)
        {
            Debug.LogErrorFormat("OnMobCreated. hitbox.PlayerGO of spawn {0} is NULL ", enemyModel.GetSpawnId());
            return;
        }

        PlayersDataBattle playersDataBattle = playerMobGO.GetComponent<PlayersDataBattle>();
        if (playersDataBattle == null)
        {
            Debug.LogErrorFormat("OnMobCreated. hitbox.BattleData of spawn {0} is NULL", enemyModel.GetSpawnId());
            return;
        }

        RagDollTools ragDollTools = playerMobGO.GetComponent<RagDollTools>();
        if (ragDollTools == null)
        {
            Debug.LogErrorFormat("OnMobCreated. RagDollTools of spawn {0} is NULL of playerMobGo",
                playerModel.GetSpawnId());
            return;
        }

        // These four subscriptions mirror the unsubscriptions in DeleteMob and FatalityShot.
        enemyModel.ActionShoot += OnMobShoot;
        enemyModel.ActionStartChangePosition += OnMobChangePosition;
        enemyModel.ActionStartInvisibility += OnStartInvisibility;
        enemyModel.ActionFinishInvisibility += OnFinishInvisibility;

        MobData mobData = new MobData(enemyModel, playerMobGO, hitBoxData, playersDataBattle, ragDollTools);
        _mobsDataList.Add(mobData);
        // Listeners are told only after the record is in the list, so GetMobDataById already finds
        // it.
        ActionMobCreate.Invoke(mobData);
    }

    private void OnMobShoot(ShotData shotData)
    {
        MobData mobData = GetMobDataById(shotData.sourcePlayerModel.GetId());
        // Fire is triggered only for a tracked mob that is fully visible (ragdoll state
        // ManifestedComplete) and whose object still exists.
        if (mobData != null && mobData.isVisible && mobData.playerGO)
        {
            Animator animation = mobData.playerGO.GetComponent<Animator>();
            if (animation)
            {
                animation.SetTrigger("Fire");
            }
            else
            {
                Debug.LogError("not found Animator component");
            }
        }
    }

    private void OnKillEvent(HitData hitData)
    {
        // The local player's own death is handled elsewhere, not by this class.
        if (hitData.targetModel == _playerModel)
        {
            return;
        }

        IPrimitivePlayerModel playerTarget = hitData.targetModel;
        if (playerTarget == null)
        {
            Debug.LogErrorFormat("OnKillEvent. playerTarget id = {0} not found ", hitData.targetModel);
            return;
        }

        bool isHeadshot = hitData.bodyType == HitBodyType.head;
        HitBoxData hitBoxData = HitBoxDataList.Find(f => f.Id == playerTarget.GetSpawnId());
        // A headshot adds a pooled headshot effect at the ragdoll's head for 3 seconds; every kill
        // then goes on to FatalityShot with the body part hit.
        if (isHeadshot && hitBoxData != null)
        {
            var hitBoxGo = hitBoxData.PlayerGO;
            if (hitBoxGo != null)
            {
                var ragDollTools = hitBoxGo.GetComponent<RagDollTools>();
                Vector3 headPosition = ragDollTools.Head.position;
                PoolManager.Instance.InstantiatePoolGO(PoolObjectType.BulletHitHeadshot, headPosition,
                    hitBoxGo.transform.rotation, 3.0f);
            }
        }

        FatalityShot(playerTarget.GetId(), hitData.bodyType);
    }

    private void FatalityShot(int playerId, HitBodyType hitType)
    {
        MobData mobData = GetMobDataById(playerId);

        bool isSquadBattle = BattleSceneManager.Instance.IsCommandBattle();

        if (mobData == null)
        {
            if (!isSquadBattle || (isSquadBattle && !_battleModel.IsFriend(playerId)))
            {
                // NOTE: у командных боёв сработает при отключении друга
                Debug.LogErrorFormat("FatalityShot. Error: mobData == null for playerId: {0}", playerId);
            }

            return;
        }

        // Order matters: the ragdoll death is triggered and destruction is scheduled. Then the
        // hitbox is freed, events are unhooked and the record removed. ActionEnemyDead fires last,
        // so listeners get a record no longer in the list whose object still exists for
        // TIME_DELETE_DEAD_MOB seconds.
        mobData.ragDollTool.FatalityShot(hitType);
        Destroy(mobData.playerGO, TIME_DELETE_DEAD_MOB);
        var prebattleData = mobData.playerGO.GetComponent<PlayersDataBattle>();
        // Readers of the component see zero health while the body remains.
        prebattleData.hp = 0;
        mobData.hitBox.PlayerGO = null;
        mobData.hitBox.GetComponent<CapsuleCollider>().enabled = false;

        mobData.enemyModel.ActionShoot -= OnMobShoot;
        mobData.enemyModel.ActionStartChangePosition -= OnMobChangePosition;
        mobData.enemyModel.ActionStartInvisibility -= OnStartInvisibility;
        mobData.enemyModel.ActionFinishInvisibility -= OnFinishInvisibility;

        _mobsDataList.Remove(mobData);

        ActionEnemyDead.Invoke(mobData);
    }

    private void OnStartInvisibility(IPrimitivePlayerModel enemyModel, float invisibilityTime)
    {
        MobData mobData = GetMobDataById(enemyModel.GetId());
        if (mobData != null)
        {
            Debug.Log("Player " + enemyModel.GetName() + " is invisible for " + invisibilityTime);

            // The delayed call below carries the enemy model as its DOTween id. A new invisibility
            // first kills any pending call, so the timer restarts instead of an earlier call
            // ending invisibility early.
            if (DOTween.IsTweening(enemyModel))
            {
                DOTween.Kill(enemyModel);
            }

            // The enemy mesh and the weapon both move to the InvisibleEnemy layer.
            mobData.playerGO.transform.Find("enemy").gameObject.layer = LayerMask.NameToLayer("InvisibleEnemy");
            mobData.ragDollTool.WeaponMesh.gameObject.layer = LayerMask.NameToLayer("InvisibleEnemy");

            DOVirtual.DelayedCall(invisibilityTime, () =>
            {
                // The mob may have been killed and its object destroyed before the delay ends, so
                // the object is checked again.
                if (mobData != null && mobData.playerGO != null)
                {
                    mobData.playerGO.transform.Find("enemy").gameObject.layer = LayerMask.NameToLayer("Enemy");
                    mobData.ragDollTool.WeaponMesh.gameObject.layer = LayerMask.NameToLayer("Enemy");
                }
            }).SetAutoKill(true).SetRecyclable(true).SetId(enemyModel);
        }
        else
        {
            Debug.LogErrorFormat("OnStartInvisibility. Error: mobData == null for enemy id: {0}", enemyModel.GetId());
        }
    }

    private void OnFinishInvisibility(IPrimitivePlayerModel enemyModel)
    {
        StartCoroutine(FinishInvisibilityRoutine(enemyModel));
    }

    private System.Collections.IEnumerator FinishInvisibilityRoutine(IPrimitivePlayerModel enemyModel)
    {
        // The layers are restored at the end of the frame. The mob is looked up again after the
        // wait because it may have been removed meanwhile.
        yield return new WaitForEndOfFrame();
        MobData mobData = GetMobDataById(enemyModel.GetId());
        if (mobData != null && mobData.playerGO != null)
        {
            mobData.playerGO.transform.Find("enemy").gameObject.layer = LayerMask.NameToLayer("Enemy");
            mobData.ragDollTool.WeaponMesh.gameObject.layer = LayerMask.NameToLayer("Enemy");
        }
    }

    private void OnMobChangePosition(int oldSpawnId, int newSpawnId)
    {
        MobData mobData = GetMobDataBySpawn(oldSpawnId);
        if (mobData != null)
        {
            // Smoke appears at the old spot only when the mob is fully visible.
            if (mobData.isVisible)
            {
                PoolManager.Instance.InstantiatePoolGO(PoolObjectType.ChangePositionSmoke,
                    mobData.ragDollTool.WeaponRoot.transform.position, mobData.playerGO.transform.rotation, 3.0f);
            }

            // The character moves after 0.3 seconds. OnStart clears the old hitbox's collider and
            // link before the move runs.
            DOVirtual.DelayedCall(0.3f, () => { ChangeMobPosition(mobData, newSpawnId); })
                .OnStart(() =>
                {
                    mobData.hitBox.GetComponent<CapsuleCollider>().enabled = false;
                    mobData.hitBox.PlayerGO = null;
                });
        }
    }

    private void ChangeMobPosition(MobData mobData, int newSpawnId)
    {
        // An unknown spawn, or a model already dead, stops here and leaves the character unlinked
        // from any hitbox.
        HitBoxData hitBoxData = _hitBoxDataList.Find(hitBoxData1 => hitBoxData1.Id == newSpawnId);
        if (hitBoxData == null)
        {
            Debug.LogErrorFormat("ChangeMobPosition. No newSpawnId == {0}", newSpawnId);
            return;
        }

        if (mobData.enemyModel.IsDead())
        {
            return;
        }

        hitBoxData.GetComponent<CapsuleCollider>().enabled = true;
        hitBoxData.PlayerGO = mobData.playerGO;

        // As in InstantiateMobCharacter: the character faces the main player horizontally and its
        // controller is swapped for the new hitbox's pose.
        Vector3 forward = BattleSceneManager.Instance.GetMainPlayer().transform.position - hitBoxData.transform.position;
        forward.y = 0;

        var animator = hitBoxData.PlayerGO.GetComponent<Animator>();
        RuntimeAnimatorController runtimeAnimatorController = null;
        switch (hitBoxData.PosType)
        {
            case global::SpawnPointPosType.sit:
                runtimeAnimatorController =
                    (RuntimeAnimatorController) Resources.Load("SniperController_Sit");
                break;
            case global::SpawnPointPosType.lie:
                runtimeAnimatorController =
                    (RuntimeAnimatorController) Resources.Load("SniperController_Lie");
                break;
            case global::SpawnPointPosType.stand:
                runtimeAnimatorController =
                    (RuntimeAnimatorController) Resources.Load("SniperController_Stand");
                break;
            case global::SpawnPointPosType.none:
                Debug.LogError("не задана позиция для hitbox " + hitBoxData.Id);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        animator.runtimeAnimatorController = runtimeAnimatorController;

        hitBoxData.PlayerGO.transform.position = hitBoxData.transform.position;
        hitBoxData.PlayerGO.transform.forward = forward;

        // Done last so GetMobDataBySpawn finds the mob at its new spawn from now on.
        mobData.hitBox = hitBoxData;
    }

    private void OnGameOverEvent(int voteTime)
    {
        // Unlinks every hitbox from its character and forgets all mob records; character objects
        // are not destroyed here.
        foreach (var hitBox in _hitBoxDataList)
        {
            hitBox.PlayerGO = null;
        }

        _mobsDataList.Clear();
    }
}

/// <summary>
/// Mob data.
/// </summary>
public class MobData
{
    public IEnemyModel enemyModel;
    public GameObject playerGO;

    public HitBoxData hitBox;
    public RagDollTools ragDollTool;

    /// <summary>
    /// Read from playerGO on every access rather than stored; null once the object is destroyed.
    /// </summary>
    public PlayersDataBattle playerDataBattle
    {
        get
        {
            if (playerGO == null)
                return null;

            return playerGO.GetComponent<PlayersDataBattle>();
        }
    }

    public bool isVisible
    {
        // True only in the ragdoll's ManifestedComplete state.
        get { return ragDollTool.GetState() == RagDollTools.State.ManifestedComplete; }
    }

    /// <summary>
    /// The PlayersDataBattle argument is not stored; playerDataBattle reads it from playerGO.
    /// </summary>
    public MobData(IEnemyModel mobModel, GameObject playerGO, HitBoxData hitBoxData,
        PlayersDataBattle playersDataBattle, RagDollTools ragDollTools)
    {
        enemyModel = mobModel;
        this.playerGO = playerGO;
        hitBox = hitBoxData;
        ragDollTool = ragDollTools;
    }
}
