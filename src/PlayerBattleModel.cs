/*
 * Keeps the local player's battle state: health from hits, the frag and ticket resources, the kill
 * row, the killer id, the ability table and a state machine that decides whether shooting, zoom
 * and abilities are allowed. The constructor builds the state table and subscribes to weapon,
 * player-entity and night-vision events. When NetController.Instance exists, the ability table is
 * only built by SetPlayerData, so that call must come before any ability use. Callers feed in
 * outcomes through Hit, Damage, Respawn, ThrowGrenade, ChangePosition and EnableNightVision, and
 * the model re-raises them as Action* events. Dispose and ResetLeftBattleEvent undo the
 * subscriptions and the abilities.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerBattleModel : PrimitivePlayerModel, IPlayerBattleModel
{
    /// <summary>
    /// Every event starts with an empty handler, so the model can raise it directly without a null
    /// check even when nothing has subscribed.
    /// </summary>
    public event Action ActionFirstDie = () => {};
    public event Action<AbilityType, AbilityResourceType> ActionUseAbility = (AbilityType a, AbilityResourceType b) => {};
    public event Action<AbilityType> ActionFinishAbility = (AbilityType a) => {};
    public event Action<AbilityType, float> ActionStartAbilityCooldown = (AbilityType a, float b) => {};
    public event Action<AbilityType> ActionFinishAbilityCooldown = (AbilityType a) => {};
    public event Action ActionRespawn = () => {};
    public event Action<HitData> ActionDamage = (HitData a) => {};
    public event Action<HitData> ActionHit = (HitData a) => {};
    public event Action<HitData> ActionDie = (HitData a) => {};
    public event Action<PlayersData> ActionCreated = (PlayersData a) => {};
    public event Action<int, int> ActionUpdateResources = (int a, int b) => {};
    public event Action<bool> ActionStartThrowGrenade = (bool a) => {};
    public event Action<int, int> ActionStartChangePosition = (int a, int b) => {};
    public event Action<float> ActionStartNightVision = (float a) => {};

    private INetworkProvider _networkProvider;
    private IStaticData _staticData;
    private IPlayerEntity _playerEntity;

    private WeaponModel _weaponModel;

    /// <summary>
    /// Cap for the frag resource. It is 3 until SetPlayerData replaces it with the static battle
    /// maxFrags setting.
    /// </summary>
    private int _fragsMaxLimit = 3;

    /// <summary>
    /// Id of the player whose hit last killed this one. Die sets it; it is cleared by new player
    /// data or when Hit reports that this player killed that killer back.
    /// </summary>
    private int? _myKillerId = null;
    /// <summary>
    /// Kills since the last spawn, player data reset or game over, read through GetKillRow.
    /// </summary>
    private int _killsCounter;

    /// <summary>
    /// True from the moment NotifyUseAbility spends resources until the matching answer reaches
    /// ThrowGrenade, ChangePosition or EnableNightVision, or until SetPlayerData or Respawn. While
    /// it is true, IsAbilityAvailable refuses every ability, so the price cannot be paid twice.
    /// </summary>
    private bool _isWaitAbilityAnswer = false;

    /// <summary>
    /// Frags are earned in Hit, capped at _fragsMaxLimit and spent before tickets when an ability
    /// is bought. Tickets mirror the player's ticket balance.
    /// </summary>
    private int _resourceFrags;
    private int _resourceTickets;
    private bool _isPlayerDataReady = false;

    /// <summary>
    /// Null after ResetLeftBattleEvent until SetPlayerData rebuilds it, so ability methods need
    /// SetPlayerData to have run again.
    /// </summary>
    private Dictionary<AbilityType, IAbility> _abilitiesDictionary;
    /// <summary>
    /// One shared instance per state. Switching state only changes which instance
    /// _currentPlayerState points to.
    /// </summary>
    private Dictionary<PlayerBattleState, IPlayerBattleState> _statesDictionary;

    public PlayerBattleModel(IStaticData staticData, INetworkProvider networkProvider,
        IPlayerEntity playerEntity, IBattleModel battleModel)
    {
        // The weapon model is created before RegisterActions, which subscribes to its zoom and
        // reload events.
        _weaponModel = new WeaponModel(networkProvider, this, battleModel);
        _playerEntity = playerEntity;
        _networkProvider = networkProvider;
        _staticData = staticData;

        // The states must exist before anything touches _currentPlayerState; the player starts in
        // Idle.
        InitStatesDictionary();

        // Without a NetController the abilities are built at once with default values. With one,
        // SetPlayerData builds them from static data.
        if (NetController.Instance == null)
        {
            InitAbilitiesDictionary();
        }

        RegisterActions();
    }

    public IWeaponModel WeaponModel
    {
        get { return _weaponModel; }
    }

    /// <summary>
    /// Always one of the _statesDictionary instances. The state objects move it by calling SetState
    /// back on this model.
    /// </summary>
    private IPlayerBattleState _currentPlayerState { get; set; }

    private void RegisterActions()
    {
        if (_playerEntity != null)
        {
            _playerEntity.ActionUpdateData += OnUpdatePlayerData;
        }

        _weaponModel.ActionOpenZoom += OnOpenZoom;
        _weaponModel.ActionCloseZoom += OnCloseZoom;
        _weaponModel.ActionFinishReload += OnFinishReload;

        if (_networkProvider != null)
        {
            // A successful night-vision start reply activates the ability through
            // EnableNightVision.
            _networkProvider.EventsAgregator.StartNightVisionEvent.ResponseSuccess += EnableNightVision;
        }
    }

    private void UnregisterActions()
    {
        if (_playerEntity != null)
        {
            _playerEntity.ActionUpdateData -= OnUpdatePlayerData;
        }

        if (_weaponModel != null)
        {
            _weaponModel.ActionOpenZoom -= OnOpenZoom;
            _weaponModel.ActionCloseZoom -= OnCloseZoom;
            _weaponModel.ActionFinishReload -= OnFinishReload;
        }
        
        if (_networkProvider != null)
        {
            _networkProvider.EventsAgregator.StartNightVisionEvent.ResponseSuccess -= EnableNightVision;
        }
    }

    /// <summary>
    /// Removes the subscriptions made in RegisterActions, then disposes the weapon model created in
    /// the constructor.
    /// </summary>
    public void Dispose()
    {
        UnregisterActions();
        _weaponModel.Dispose();
    }

    /// <summary>
    /// Leaves the battle by killing all abilities and dropping their table, ending invisibility and
    /// clearing PlayerData. IsPlayerDataReady then reports false until SetPlayerData runs again.
    /// </summary>
    public void ResetLeftBattleEvent()
    {
        KillAbilities();

        if (IsInvisible())
        {
            FinishInvisibility();
        }

        PlayerData = null;

        _isPlayerDataReady = false;
    }

    public void ResetGameOverEvent()
    {
        ResetKillsCounter();
    }

    public void SetState(PlayerBattleState state)
    {
        // The log reads the outgoing state before it is replaced.
        Debug.LogFormat("PlayerBattleModel. CurrentState: {0} SetState: {1}", _currentPlayerState.GetStateType(), state);

        _currentPlayerState = _statesDictionary[state];
    }

    public PlayerBattleState GetCurrentStateType()
    {
        return _currentPlayerState.GetStateType();
    }

    public bool IsPlayerDataReady()
    {
        return _isPlayerDataReady;
    }

    /// <summary>
    /// Prepares the player for a battle from new data. Settings and the ability table are set up
    /// before invisibility and the state reset, and the events are raised last so listeners see
    /// finished data.
    /// </summary>
    public void SetPlayerData(PlayersData playerData)
    {
        _isPlayerDataReady = true;

        PlayerData = playerData;

        _myKillerId = null;

        // Tickets are read from the player entity here, while OnUpdatePlayerData later reads them
        // from the GameEnvironment resources.
        _resourceTickets = _playerEntity.GetData().resource_tickets;

        _isWaitAbilityAnswer = false;

        if (_staticData != null)
        {
            var settings = _staticData.GetSettings();
            var staticDataBattle = settings.battle;
            _fragsMaxLimit = staticDataBattle.maxFrags;
        }

        InitAbilitiesDictionary();

        ResetKillsCounter();
        ResetFragsResource();

        // Passing true adds the static start-of-battle invisibility time to whatever PlayerData
        // carries.
        CheckStartInvisiblity(true);

        _currentPlayerState.Reset(this);

        ActionCreated(playerData);
        ActionUpdateResources(_resourceFrags, _resourceTickets);
    }

    public bool IsShootAvailable()
    {
        // A shot needs a state that allows it (Idle or Zoom), no zoom transition in progress, and
        // the weapon's shot timing satisfied.
        return _currentPlayerState.IsShootAvailable() && !_weaponModel.IsActiveZoomProcess() && _weaponModel.IsShootTime();
    }

    public bool IsZoomAvailable()
    {
        // Zoom needs an allowing state and either the post-shot zoom delay to be over or zoom to
        // be already active. A call made while zoom is open therefore passes even during the
        // delay.
        return _currentPlayerState.IsZoomAvailable() && (!_weaponModel.IsAfterShootZoomDelay() || _weaponModel.IsZoomActive());
    }

    /// <summary>
    /// Unlike SetPlayerData, respawning adds no start-of-battle invisibility, only what PlayerData
    /// carries.
    /// </summary>
    public void Respawn(ReviveData reviveData)
    {
        _isWaitAbilityAnswer = false;

        SetSpawn(reviveData.spawnId);

        ResetKillsCounter();
        RefreshAbilities();
        RestoreHp();

        CheckStartInvisiblity(false);

        _weaponModel.RefillBullets();
        _currentPlayerState.Reset(this);

        ActionRespawn();
    }
    
    public void Hit(HitData hitData)
    {   
        var isDead = hitData.isTargetDead;

        if (isDead)
        {
            // The compound assignment increments first and the clamp then caps the result. With a
            // limit of 3, frags go from 2 to 3, and 3 stays 3. Kills still count past the cap.
            _resourceFrags = Mathf.Clamp(_resourceFrags += 1, 0, _fragsMaxLimit);
            _killsCounter++;
            ActionUpdateResources(_resourceFrags, _resourceTickets);
        }

        ActionHit(hitData);

        // This check runs after ActionHit, so handlers still see the killer id. Killing one's own
        // killer clears it.
        if (isDead && hitData.targetModel.GetId() == _myKillerId)
        {
            _myKillerId = null;
        }
    }

    public void Damage(HitData hitData)
    {
        // Health is taken from the hit data, not computed locally.
        PlayerData.hp = hitData.hp;
        _playerEntity.IncrementHitsActiveArmor();
        ActionDamage(hitData);

        // The death sequence runs after ActionDamage, so damage listeners see the final hit first.
        if (hitData.isTargetDead)
        {
            Die(hitData);
        }
    }

    public void ResetFragsResource()
    {
        _resourceFrags = 0;
    }

    public void Shoot(Vector3 bulletDirection, int idSpawn, int idType, bool isTutorial)
    {
        if (!IsShootAvailable())
        {
            return;
        }

        // Any accepted shot breaks invisibility.
        if (IsInvisible())
        {
            FinishInvisibility();
        }

        var shootData = new ShootData(idSpawn, bulletDirection, idType);
        _weaponModel.Shoot(shootData, isTutorial);

        // An empty weapon moves Idle or Zoom to Reload. OnFinishReload returns the state to Idle
        // when the weapon reports the reload done.
        if (_weaponModel.GetBulletsCount() == 0)
        {
            _currentPlayerState.Reload(this);
        }
    }

    public void ActivateZoom()
    {
        if (!IsZoomAvailable())
        {
            return;
        }

        _weaponModel.ActivateZoom();
    }

    /// <summary>
    /// Asks the network provider for the ability and pays its price locally at once. The ability
    /// only starts when the answer arrives through ThrowGrenade, ChangePosition or
    /// EnableNightVision.
    /// </summary>
    public void SendUseAbility(AbilityType abilityType)
    {
        if (!IsAbilityAvailable(abilityType))
        {
            return;
        }

        var ability = _abilitiesDictionary[abilityType];

        // Frags are preferred over tickets. Example: 2 frags against a frag price of 3, and 10
        // tickets against a ticket price of 5, gives Ticket. If neither resource covers its price,
        // the result is None.
        var useType = _resourceFrags >= ability.GetFragsPrice() ? AbilityResourceType.Frag
              : _resourceTickets >= ability.GetTicketsPrice() ? AbilityResourceType.Ticket
              : AbilityResourceType.None;

        var feature = useType == AbilityResourceType.Frag ? FeatureTypeResource.frags.ToString()
              : useType == AbilityResourceType.Ticket ? FeatureTypeResource.tickets.ToString()
              : string.Empty;

        // With None, no request is sent, but NotifyUseAbility still raises ActionUseAbility with
        // None and spends nothing.
        if (useType != AbilityResourceType.None)
        {
            switch (abilityType)
            {
                case AbilityType.ChangePosition:
                    _networkProvider.ChangePosition(feature);
                    break;
                case AbilityType.NightVision:
                    _networkProvider.StartNightVision(feature);
                    break;
                case AbilityType.ThrowGrenade:
                    _networkProvider.ThrowGrenade(feature);
                    break;
            }
        }

        NotifyUseAbility(ability, useType);
    }

    /// <summary>
    /// Runs for every grenade throw. Only the player's own grenade consumes the ability and changes
    /// state; other throws are only announced.
    /// </summary>
    public void ThrowGrenade(bool isMyGrenade)
    {
        if (isMyGrenade)
        {
            var type = AbilityType.ThrowGrenade;
            // The pending-answer flag is cleared first because IsAbilityAvailable refuses
            // everything while it is set.
            _isWaitAbilityAnswer = false;

            if (IsAbilityAvailable(type))
            {
                UseAbility(type);
                ActionStartThrowGrenade(true);
            }
        }
        else
        {
            ActionStartThrowGrenade(false);
        }
    }

    public void ChangePosition(int oldSpawnId, int newSpawnId)
    {
        var type = AbilityType.ChangePosition;
        // Cleared before the availability check for the same reason as in ThrowGrenade.
        _isWaitAbilityAnswer = false;

        if (!IsAbilityAvailable(type))
        {
            return;
        }

        // Only with a NetController is the new spawn written to PlayerData. Missing PlayerData
        // there stops the move after logging.
        if (NetController.Instance != null)
        {
            if (PlayerData == null)
            {
                Debug.LogErrorFormat("ChangePosition. Error: _playerData == null!");
                return;
            }

            PlayerData.spawn = newSpawnId;
        }

        UseAbility(type);

        ActionStartChangePosition(oldSpawnId, newSpawnId);
    }

    public void EnableNightVision()
    {
        AbilityType type = AbilityType.NightVision;
        _isWaitAbilityAnswer = false;

        if (!IsAbilityAvailable(type))
        {
            return;
        }

        UseAbility(type);

        var ability = _abilitiesDictionary[type];
        // Listeners receive the ability's configured duration.
        ActionStartNightVision(ability.GetDuration());
    }

    public int GetAbilityFragsPrice(AbilityType abilityType)
    {
        var price = _abilitiesDictionary[abilityType].GetFragsPrice();
        return price;
    }

    public int GetAbilityTicketsPrice(AbilityType abilityType)
    {
        var price = _abilitiesDictionary[abilityType].GetTicketsPrice();
        return price;
    }

    public bool IsAbilityUnlocked(AbilityType abilityType)
    {
        // Without a player entity the rank level counts as 100, so any ability with an unlock
        // level up to 100 is unlocked.
        var unlockLevel = _playerEntity != null ? _playerEntity.GetCurrentRankLevel() : 100;
        var isUnlocked = _abilitiesDictionary[abilityType].GetUnlockLevel() <= unlockLevel;
        return isUnlocked;
    }

    private void RefreshAbilities()
    {
        foreach (var ability in _abilitiesDictionary)
        {
            ability.Value.Refresh(this);
        }
    }

    /// <summary>
    /// Kills every ability and drops the table. Only SetPlayerData or the constructor builds a new
    /// one.
    /// </summary>
    private void KillAbilities()
    {
        foreach (var ability in _abilitiesDictionary)
        {
            ability.Value.Kill();
        }

        _abilitiesDictionary = null;
    }

    public void CheckStartInvisiblity(bool isInit = false)
    {
        var invisibilityDuration = 0f;

        if (PlayerData != null)
        {
            // PlayerData's invisible value is scaled by 0.001, and at battle start the static
            // duration is added. For example, 2000 plus a setting of 3 gives 5. A total of zero or
            // less starts nothing.
            invisibilityDuration = PlayerData.GetInvisibleValue() * 0.001f;
            if (isInit)
            {
                invisibilityDuration += _staticData.GetSettings().battle.invisibilityDuration;
            }
        }

        if (invisibilityDuration > 0)
        {
            StartInvisibility(invisibilityDuration);
        }
    }

    /// <summary>
    /// Change position and grenade moved the state machine into a blocking state through
    /// UseAbility, so finishing them resets to Idle. Night vision never changed the state.
    /// </summary>
    public void FinishAbility(AbilityType abilityType)
    {
        switch (abilityType)
        {
            case AbilityType.ChangePosition:
            case AbilityType.ThrowGrenade:
                _currentPlayerState.Reset(this);
                break;
        }

        ActionFinishAbility(abilityType);
    }

    public void StartAbilityCooldown(AbilityType abilityType, float cooldownTime)
    {
        ActionStartAbilityCooldown(abilityType, cooldownTime);
    }

    public void FinishAbilityCooldown(AbilityType abilityType)
    {
        ActionFinishAbilityCooldown(abilityType);
    }

    public void ResetZoom()
    {
        _weaponModel.ResetZoom();
    }

    public float GetAbilityDuration(AbilityType abilityType)
    {
        return _abilitiesDictionary[abilityType].GetDuration();
    }

    public float GetThrowGrenadeEffectDuration()
    {
        // The grenade entry is expected to be an AbilityThrowFlashGrenade, the type that exposes
        // the effect duration.
        var ability = _abilitiesDictionary[AbilityType.ThrowGrenade] as AbilityThrowFlashGrenade;
        return ability.GetEffectDuration();
    }

    public int? GetKillerId()
    {
        return _myKillerId;
    }

    public int GetKillRow()
    {
        return _killsCounter;
    }

    /// <summary>
    /// These overrides only forward to PrimitivePlayerModel.
    /// </summary>
    public override bool IsDead()
    {
        return base.IsDead();
    }

    public override bool IsInvisible()
    {
        return base.IsInvisible();
    }

    public override int GetInvisibilityTime()
    {
        return base.GetInvisibilityTime();
    }

    public override int GetId()
    {
        return base.GetId();
    }

    public override string GetName()
    {
        return base.GetName();
    }

    public override int GetSpawnId()
    {
        return base.GetSpawnId();
    }

    public override string GetSquadId()
    {
        return base.GetSquadId();
    }

    public override string GetAvatarId()
    {
        return base.GetAvatarId();
    }

    public override string GetSquadAvatarId()
    {
        return base.GetSquadAvatarId();
    }

    public override int GetHp()
    {
        return base.GetHp();
    }

    public override int GetMaxHp()
    {
        return base.GetMaxHp();
    }

    public override string GetWeaponId()
    {
        return base.GetWeaponId();
    }

    public override float GetHeadshotProtectionValue()
    {
        return base.GetHeadshotProtectionValue();
    }

    public override int GetSkillRating()
    {
        return base.GetSkillRating();
    }

    private void InitStatesDictionary()
    {
        // A second fill is refused and logged, which keeps the existing states and the current
        // state.
        if (_statesDictionary != null)
        {
            Debug.LogErrorFormat("PlayerBattleModel->FillStatesDictionary. Error: filling states dictionary twice!");
            return;
        }

        _statesDictionary = new Dictionary<PlayerBattleState, IPlayerBattleState>();
        // The Idle instance is both the starting state and the one SetState(Idle) returns.
        _currentPlayerState = new PlayerIdleState();
        _statesDictionary.Add(PlayerBattleState.Idle, _currentPlayerState);
        _statesDictionary.Add(PlayerBattleState.Reload, new PlayerReloadState());
        _statesDictionary.Add(PlayerBattleState.Zoom, new PlayerZoomState());
        _statesDictionary.Add(PlayerBattleState.ChangePosition, new PlayerChangePositionState());
        _statesDictionary.Add(PlayerBattleState.ThrowGrenade, new PlayerThrowFlashGrenadeState());
        _statesDictionary.Add(PlayerBattleState.Die, new PlayerDieState());
    }

    private void InitAbilitiesDictionary()
    {
        // Each call replaces any earlier table with a fresh one.
        _abilitiesDictionary = new Dictionary<AbilityType, IAbility>();

        if (NetController.Instance != null)
        {
            var battleSettings = _staticData.GetSettings().battle;
            
            var grenadeUnlockLevel = battleSettings.grenadeUnlockLevel;
            var grenadeCooldown = battleSettings.grenadeCooldown;
            var grenadeFragsPrice = battleSettings.grenadeFragsPrice;
            var grenadeTicketsPrice = battleSettings.grenadeTicketsPrice;
            var grenadeThrowDuration = battleSettings.grenadeThrowDuration;
            var grenadeEffectDuration = battleSettings.grenadeEffectDuration;
            
            var positionUnlockLevel = battleSettings.positionUnlockLevel;
            var positionCooldown = battleSettings.positionCooldown;
            var positionFragsPrice = battleSettings.positionFragsPrice;
            var positionTicketsPrice = battleSettings.positionTicketsPrice;
            var positionDuration = battleSettings.positionDuration;
            var positionHpRegenPercent = battleSettings.positionHpRegenPercent;
            
            var nightVisionUnlockLevel = battleSettings.nightVisionUnlockLevel;
            var nightVisionCooldown = battleSettings.nightVisionCooldown;
            var nightVisionFragsPrice = battleSettings.nightVisionFragsPrice;
            var nightVisionTicketsPrice = battleSettings.nightVisionTicketsPrice;
            var nightVisionDuration = battleSettings.nightVisionDuration;
            
            // The argument order differs between abilities: change position takes the cooldown
            // before the prices, while night vision and grenade take the prices before the
            // cooldown.
            _abilitiesDictionary.Add(AbilityType.ChangePosition, new AbilityChangePosition(positionUnlockLevel,
                positionCooldown, positionFragsPrice, positionTicketsPrice, positionDuration, positionHpRegenPercent));
            _abilitiesDictionary.Add(AbilityType.NightVision, new AbilityNightVision(nightVisionUnlockLevel,
                nightVisionFragsPrice, nightVisionTicketsPrice, nightVisionCooldown, nightVisionDuration));
            _abilitiesDictionary.Add(AbilityType.ThrowGrenade, new AbilityThrowFlashGrenade(grenadeUnlockLevel,
                grenadeFragsPrice, grenadeTicketsPrice, grenadeCooldown, grenadeThrowDuration, grenadeEffectDuration));
        }
        else
        {
            // Without a NetController the abilities use their parameterless constructors.
            _abilitiesDictionary.Add(AbilityType.ChangePosition, new AbilityChangePosition());
            _abilitiesDictionary.Add(AbilityType.NightVision, new AbilityNightVision());
            _abilitiesDictionary.Add(AbilityType.ThrowGrenade, new AbilityThrowFlashGrenade());
        }
    }

    /// <summary>
    /// Change position and grenade first move the state machine into their blocking state; night
    /// vision leaves the state alone. Use then starts the ability itself.
    /// </summary>
    private void UseAbility(AbilityType abilityType)
    {
        switch (abilityType)
        {
            case AbilityType.ChangePosition:
                _currentPlayerState.ChangePosition(this);
                break;
            case AbilityType.ThrowGrenade:
                _currentPlayerState.ThrowGrenade(this);
                break;
        }

        _abilitiesDictionary[abilityType].Use(this);
    }

    /// <summary>
    /// Records the killer, clears the spawn to 0, enters Die, ends invisibility, resets the weapon
    /// and refreshes abilities before ActionDie, so listeners see a fully dead player.
    /// </summary>
    private void Die(HitData hitData)
    {
        _myKillerId = hitData.sourceModel.GetId();
        PlayerData.spawn = 0;

        // ActionFirstDie fires only when the player entity reports a first death.
        if (_playerEntity.CheckFirstDeath())
        {
            ActionFirstDie();
        }

        _currentPlayerState.Die(this);

        if (IsInvisible())
        {
            FinishInvisibility();
        }

        _weaponModel.Reset();

        RefreshAbilities();

        ActionDie(hitData);
    }

    private void OnOpenZoom()
    {
        _currentPlayerState.Zoom(this);
    }

    private void OnCloseZoom()
    {
        // Only Zoom accepts Idle; in any other state the call just logs a warning.
        _currentPlayerState.Idle(this);
    }

    /// <summary>
    /// Reset returns any state to Idle.
    /// </summary>
    private void OnFinishReload()
    {
        _currentPlayerState.Reset(this);
    }

    private void OnUpdatePlayerData(CustomPlayerDatas player)
    {
        // Tickets are re-read from the shared game resources on every update. The event is raised
        // only once battle data exists.
        _resourceTickets = MonoBehaviourSingleton<GameEnvironment>.Instance.Resources.GetTickets();

        if (PlayerData != null)
        {
            ActionUpdateResources(_resourceFrags, _resourceTickets);
        }
    }

    private bool IsNightVisionActive()
    {
        return _abilitiesDictionary[AbilityType.NightVision].IsActive();
    }

    private bool IsAbilityAvailable(AbilityType abilityType)
    {
        var isCooldown = _abilitiesDictionary[abilityType].IsCooldown();
        var isUnlocked = IsAbilityUnlocked(abilityType);

        // Every condition must hold: no pending answer, no cooldown, unlocked, a state that allows
        // abilities (Idle or Zoom), and night vision not running. Active night vision therefore
        // blocks all abilities, including itself.
        return !this._isWaitAbilityAnswer && !isCooldown && isUnlocked && _currentPlayerState.IsCanUseAbility() && !IsNightVisionActive();
    }

    private void NotifyUseAbility(IAbility ability, AbilityResourceType useType)
    {
        switch (useType)
        {
            case AbilityResourceType.Frag:
                // Spending is local and immediate. SendUseAbility picks Frag only when the frag
                // price is covered.
                _resourceFrags -= ability.GetFragsPrice();
                break;
            case AbilityResourceType.Ticket:
                var price = ability.GetTicketsPrice();
                _resourceTickets -= price;

                // Tickets are also debited from the shared GameEnvironment resources.
                MonoBehaviourSingleton<GameEnvironment>.Instance.Resources.DebitTickets(price, true);

                break;
        }

        // Only a real purchase sets the pending-answer flag and refreshes resource listeners.
        if (useType != AbilityResourceType.None)
        {
            _isWaitAbilityAnswer = true;
            ActionUpdateResources(_resourceFrags, _resourceTickets);
        }

        ActionUseAbility(ability.AbilityType, useType);
    }

    private void ResetKillsCounter()
    {
        _killsCounter = 0;
    }
}
