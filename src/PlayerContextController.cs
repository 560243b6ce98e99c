/*
 * Drives the in-battle HUD for the local player. Start pulls the player, armory, battle, player,
 * weapon and network objects from the GameEnvironment singleton and subscribes to their events.
 * The handlers turn deaths, respawns, rounds, resources, abilities, shots and hits into
 * PlayerContext, PlayerControlsContext and PlayerMobNameContext values, often through DOTween
 * animations. FixedUpdate polls each physics step: it smooths the health bar, advances the death
 * and end-game rings, drains one queued damage number per interval, and shows or hides the name
 * panel of the enemy under the crosshair. Damage numbers flow from HitEnemyBroadcastEvent into
 * listIndicatorsHits, then through AddScoreMessage and ActionCreateItemDamageMob to
 * ShowScoreMessage. OnDestroy kills tweens targeted at this component and removes the event
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using MLSpace;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerContextController : MonoBehaviour
{
	#region In Editor Fields

	/// <summary>
	/// HUD data context written by almost every handler here; only SetActiveButtonRevive checks it
	/// for null.
	/// </summary>
	public PlayerContext PlayerContext;
	public PlayerControlsContext PlayerControlsContext;
	public PlayerMobNameContext PlayerMobNameContext;

	/// <summary>
	/// Set by ActivateContext: 0 when Start finds no NetController, otherwise the id from
	/// OnCreatedMe. OnNewRound passes it to PlayerContext.GetMyID.
	/// </summary>
	public int _myBattleID = 0;

	#endregion

	#region Privat Fields

	/// <summary>
	/// UpLineValue is the target health fraction, set at once on damage; DownLineValue trails it in
	/// SweetHealthbarPlayer. RestoreMyHp resets both to 1.
	/// </summary>
	public float UpLineValue = 1;
	public float DownLineValue = 1;

	private float _scoreMessageShownTime;
	/// <summary>
	/// Armory hp divided by the player's max hp, computed in RestoreMyHp (armory hp 50, max hp 200
	/// gives 0.25), or 0 without an armory; decides how SweetHealthbarPlayer splits the bar.
	/// </summary>
	private float _equipmentHealthRatio;

	/// <summary>
	/// FIFO queue of damage numbers the local player dealt; HitEnemyBroadcastEvent appends, and
	/// MovePanelDamage and AddScoreMessage consume the front entry.
	/// </summary>
	private List<IndicatorHitData> listIndicatorsHits = new List<IndicatorHitData>();

	/// <summary>
	/// Seconds between FixedUpdate's queue drains; ShowScoreMessage also uses twice this (0.4 s) as
	/// the rise time.
	/// </summary>
	private float _delayBetweenScoreMessages = 0.2f;

	private System.Nullable<int> _lastSeeMobId;


	/// <summary>
	/// Starts as a no-op lambda so Invoke in AddScoreMessage has a delegate even before
	/// RegisterActions adds ShowScoreMessage.
	/// </summary>
	System.Action<GameObject> ActionCreateItemDamageMob = (a) => { };

	#region Event Functions

	/// <summary>
	/// Id of the enemy whose name panel is shown, null once hidden; NameShowMob compares it to spot
	/// a switch of target.
	/// </summary>
	public System.Nullable<int> SeeMobId { get; private set; }

	#endregion

	#region Entites

	private IPlayerEntity _playerEntity;
	private IArmory _armorEntity;

	#endregion

	#region Models

	private IBattleModel _battleModel;
	private IPlayerBattleModel _playerModel;
	private IWeaponModel _weaponModel;

	#endregion

	#region Other

	private INetworkProvider _netProvider;

	#endregion

	#region For Panded Canvas

	public RectTransform CanvasGuiRect;
	public Transform ParentDamageMob;
	public GameObject ScoreText;

	public GameObject EffectReviveButton;

	public float ScaleTimeObject = 1.4f;
	public int WarningTimeLeftGame = 10;
	public List<Transform> ListTimeObject = new List<Transform>();

	#endregion

	#region Ability Tweens

	/// <summary>
	/// Ability tweens are kept so later events can kill or rewind them. Each cooldown tween is
	/// built once with auto-kill off and then reused.
	/// </summary>
	private Sequence _invisibilityHudSeq;
	private Tween _throwGrenadeFillTween;
	private Tween _changePositionFillTween;
	private Tween _nighVisionHUDTimerTween;
	private Tween _nighVisionFillTween;
	private Tween _throwGrenadeCooldownTween;
	private Tween _changePositionCooldownTween;
	private Tween _nighVisionCooldownTween;

	#endregion

	#region Crosshair Recoil Tweens

	private Sequence _crosshairRecoilSequence;
	/// <summary>
	/// Current crosshair scale factor, held in 1..1.5 by OnMyShoot and back to 1 when the recoil
	/// sequence completes.
	/// </summary>
	private float _crosshairRecoilMultiply = 1f;

	#endregion

	private Camera _camera;

	/// <summary>
	/// Caches Camera.main on first use and looks it up again once the cached camera is destroyed,
	/// since Unity's null check treats destroyed objects as null.
	/// </summary>
	private Camera mainCamera
	{
		get
		{
			if (_camera == null)
			{
				_camera = Camera.main;
			}
			return _camera;
		}
	}

	#endregion

	/// <summary>
	/// Starts as a no-op; RegisterActions adds TimeObjectScale, so invoking it with the seconds
	/// left pulses the timer objects.
	/// </summary>
	public System.Action<int> ActionTimeObjectScale = a => { };

	/// <summary>
	/// Revive cost copied from settings in UpdateContext; it stays 0 until that runs, and
	/// ClickButtonRespawn debits it.
	/// </summary>
	private int _ticketsToRevive;
	/// <summary>
	/// Blocks repeated revive requests while one is pending; ReviveEventSuccess, OnMyRespawn and
	/// OnGameOverEvent clear it.
	/// </summary>
	private bool _isWaitForRespawn;

	/// <summary>
	/// Order matters: _playerModel comes from _battleModel and _weaponModel from _playerModel.
	/// Without a NetController the HUD is activated at once with id 0; otherwise it waits for
	/// OnCreatedMe.
	/// </summary>
	private void Start()
	{
		_playerEntity  = MonoBehaviourSingleton<GameEnvironment>.Instance.Player;
		_armorEntity   = MonoBehaviourSingleton<GameEnvironment>.Instance.Armory;
		_battleModel   = MonoBehaviourSingleton<GameEnvironment>.Instance.BattleModel;
		_playerModel   = _battleModel.PlayerModel;
		_weaponModel   = _playerModel.WeaponModel;
		_netProvider   = MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider;

		if (NetController.Instance == null)
		{
			ActivateContext(0);
		}

		RegisterActions();
	}

	/// <summary>
	/// Only _playerEntity is null-checked, so the battle, player and weapon models must exist by
	/// now or subscribing throws. ActionGameOver gets two handlers, ShowEndGameStatistic and
	/// OnGameOverEvent.
	/// </summary>
	private void RegisterActions()
	{
		ActionCreateItemDamageMob += ShowScoreMessage;

		ActionTimeObjectScale += TimeObjectScale;

		if(_playerEntity != null)
		{
			_playerEntity.ActionUpdateData 							+= UpdateContext;
		}

		_battleModel.ActionJoinBattleRoom 							+= OnJoinBattleRoom;
		_battleModel.ActionGameOver 								+= ShowEndGameStatistic;
		_battleModel.ActionHitEnemyBroadcast 						+= HitEnemyBroadcastEvent;
		_battleModel.ActionStartNewRound							+= OnNewRound;
        _battleModel.ActionGameOver                                 += OnGameOverEvent;

		_battleModel.BattleStatisticModel.ActionUpdateStatistics   += OnUpdateStatistics;

        _playerModel.ActionCreated                                 += OnCreatedMe;
        _playerModel.ActionDie                                     += OnMyDeath;
        _playerModel.ActionDamage                                  += OnDamageMe;
        _playerModel.ActionRespawn                                 += OnMyRespawn;
        _playerModel.ActionUpdateResources                         += OnUpdateMyResources;
        _playerModel.ActionStartInvisibility                       += OnStartInvisibility;
        _playerModel.ActionFinishInvisibility                      += OnFinishInvisibility;
        _playerModel.ActionStartAbilityCooldown                    += OnStartAbilityCooldown;
        _playerModel.ActionFinishAbilityCooldown                   += OnFinishAbilityCooldown;
        _playerModel.ActionStartNightVision                        += OnStartNightVision;
        _playerModel.ActionFinishAbility                           += OnFinishAbility;
        _playerModel.ActionStartChangePosition                     += OnStartChangePosition;
        _playerModel.ActionFirstDie                                += OnFirstDie;

		_weaponModel.ActionShoot                        += OnMyShoot;
	}

	/// <summary>
	/// Mirrors RegisterActions. The model unsubscriptions are skipped entirely once the
	/// GameEnvironment singleton is gone, and each model is null-checked in case Start never
	/// assigned it.
	/// </summary>
	private void UnregisterActions()
	{
		ActionTimeObjectScale                                       -= TimeObjectScale;

		ActionCreateItemDamageMob								    -= ShowScoreMessage;

		if(MonoBehaviourSingleton<GameEnvironment>.HasInstance)
		{
			if(_playerEntity != null)
			{
				_playerEntity.ActionUpdateData 							-= UpdateContext;
			}

			if(_battleModel != null)
			{
				_battleModel.ActionJoinBattleRoom 							-= OnJoinBattleRoom;
				_battleModel.ActionGameOver 								-= ShowEndGameStatistic;
				_battleModel.ActionHitEnemyBroadcast 						-= HitEnemyBroadcastEvent;
				_battleModel.ActionStartNewRound							-= OnNewRound;
                _battleModel.ActionGameOver                                 -= OnGameOverEvent;
                _battleModel.BattleStatisticModel.ActionUpdateStatistics   -= OnUpdateStatistics;
			}

			if(_playerModel != null)
			{
                _playerModel.ActionCreated                                 -= OnCreatedMe;
                _playerModel.ActionDie                                     -= OnMyDeath;
                _playerModel.ActionDamage                                  -= OnDamageMe;
                _playerModel.ActionRespawn                                 -= OnMyRespawn;
                _playerModel.ActionUpdateResources                         -= OnUpdateMyResources;
                _playerModel.ActionStartInvisibility                       -= OnStartInvisibility;
                _playerModel.ActionFinishInvisibility                      -= OnFinishInvisibility;
                _playerModel.ActionStartAbilityCooldown                    -= OnStartAbilityCooldown;
                _playerModel.ActionFinishAbilityCooldown                   -= OnFinishAbilityCooldown;
                _playerModel.ActionStartNightVision                        -= OnStartNightVision;
                _playerModel.ActionFinishAbility                           -= OnFinishAbility;
                _playerModel.ActionStartChangePosition                     -= OnStartChangePosition;
                _playerModel.ActionFirstDie                                -= OnFirstDie;
			}

			if(_weaponModel != null)
			{
				_weaponModel.ActionShoot -= OnMyShoot;
			}
		}
	}

	private void OnDestroy()
	{
		// Kills only tweens whose target is this component; tweens built with DOTween.To or
		// DOVirtual have no such target.
		DOTween.Kill(this);

		UnregisterActions();
	}

    #region Actions Handlers

    /// <summary>
    /// Activates the HUD with the id the player data carries, then passes the unlock flags to the
    /// controls in the order grenade, change position, night vision.
    /// </summary>
    private void OnCreatedMe(PlayersData playerData)
    {
        ActivateContext(playerData.id);

        PlayerControlsContext.Init(
            _playerModel.IsAbilityUnlocked(AbilityType.ThrowGrenade),
            _playerModel.IsAbilityUnlocked(AbilityType.ChangePosition),
            _playerModel.IsAbilityUnlocked(AbilityType.NightVision));
    }

	/// <summary>
	/// Switches to the in-battle window, resets the crosshair and records the id. In squad matches
	/// it also fills in both team banners.
	/// </summary>
	private void ActivateContext(int myId)
	{
		PlayerContext.GoToState(BattleStateType.InBattlePlayerWindow);
		PlayerContext.CrosshairScale = Vector3.one;

		_myBattleID = myId;

		var isClanWar = _battleModel.GetBattleMode() == BattleMode.SQUAD_MATCH;

		if (isClanWar)
		{
			var firstTeam = _battleModel.GetFirstTeamData();
			var secondTeam = _battleModel.GetSecondTeamData();

			PlayerContext.BlueClanName = firstTeam.name.ToUpper();
			PlayerContext.BlueClanEmblemIcon = Utils.GetSquadEmblemById(firstTeam.avatar);

			// An empty second-team name is treated as a bot team and gets the localized bot label
			// and the default emblem instead of the team's own.
			PlayerContext.RedClanName = string.IsNullOrEmpty(secondTeam.name) ? Localization.CheckKey("TK_TEAMBOTS_NAME"):secondTeam.name.ToUpper();
			PlayerContext.RedClanEmblemIcon = string.IsNullOrEmpty(secondTeam.name) ? Utils.GetSquadEmblemIconByName("default_emblem") : Utils.GetSquadEmblemById(secondTeam.avatar);

			Debug.LogFormat("secondTeam.name = {0}; secondTeam.avatar = {1}", secondTeam.name, string.IsNullOrEmpty(secondTeam.name) ? "default_emblem" : secondTeam.avatar);
		}

		// In a networked battle it also sets the revive and leave buttons and runs OnNewRound,
		// which restores hp and refreshes statistics.
		if (NetController.Instance != null)
		{
			SetActiveButtonRevive();
			SetActiveButtonLeave();

			OnNewRound();
		}

        if (EffectReviveButton != null)
        {
            EffectReviveButton.SetActive(false);
        }
    }

	/// <summary>
	/// Copies ticket, currency and price values into the context. The ticket pack values come from
	/// the first settings entry, so that list must not be empty.
	/// </summary>
	private void UpdateContext(CustomPlayerDatas player)
	{
		PlayerContext.CountTickets 			= MonoBehaviourSingleton<GameEnvironment>.Instance.Resources.GetTickets();
		PlayerContext.RealCurrency 			= MonoBehaviourSingleton<GameEnvironment>.Instance.Resources.GetCurrencyReal();
        var settings                        = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetSettings();
        _ticketsToRevive = PlayerContext.TicketsToRevive = settings.battle.reviveTicketsPrice;
        PlayerContext.TicketsPackPrice = settings.tickets.items[0].realPrice;
        PlayerContext.TicketsPackAmount = settings.tickets.items[0].packAmount;
    }

    /// <summary>
    /// Refreshes the three ability buttons. With 3 frags and a grenade price of 5, the grenade
    /// tickets badge shows, the button is usable only if tickets reach the grenade's ticket price,
    /// and the fill animates toward 0.6.
    /// </summary>
    private void OnUpdateMyResources(int fragsCount, int ticketsCount)
    {
        PlayerControlsContext.IsShowGrenadeTickets = fragsCount < _playerModel.GetAbilityFragsPrice(AbilityType.ThrowGrenade);
        PlayerControlsContext.IsShowPositionTickets = fragsCount <
        _playerModel.GetAbilityFragsPrice(AbilityType.ChangePosition);
        PlayerControlsContext.IsShowNightVisionTickets = fragsCount < _playerModel.GetAbilityFragsPrice(AbilityType.NightVision);

        PlayerControlsContext.IsGrenadeAvailable = fragsCount >= _playerModel.GetAbilityFragsPrice(AbilityType.ThrowGrenade) || ticketsCount >= _playerModel.GetAbilityTicketsPrice(AbilityType.ThrowGrenade);

        PlayerControlsContext.IsChangePositionAvailable = fragsCount >= _playerModel.GetAbilityFragsPrice(AbilityType.ChangePosition) || ticketsCount >= _playerModel.GetAbilityTicketsPrice(AbilityType.ChangePosition);

        PlayerControlsContext.IsNightVisionAvailable = fragsCount >= _playerModel.GetAbilityFragsPrice(AbilityType.NightVision) || ticketsCount >= _playerModel.GetAbilityTicketsPrice(AbilityType.NightVision);

        // A running fill tween is killed without jumping to its end, so the new tween starts from
        // the value currently on screen.
        if (_throwGrenadeFillTween != null && _throwGrenadeFillTween.IsPlaying())
        {
            _throwGrenadeFillTween.Kill(false);
        }

        if (_changePositionFillTween != null && _changePositionFillTween.IsPlaying())
        {
            _changePositionFillTween.Kill(false);
        }

        if (_nighVisionFillTween != null && _nighVisionFillTween.IsPlaying())
        {
            _nighVisionFillTween.Kill(false);
        }

        _throwGrenadeFillTween = DOTween.To(() => PlayerControlsContext.GrenadeFillValue, val => PlayerControlsContext.GrenadeFillValue = val, Mathf.Clamp01((float)(fragsCount) / _playerModel.GetAbilityFragsPrice(AbilityType.ThrowGrenade)), 0.3f).SetAutoKill();

        _changePositionFillTween = DOTween.To(() => PlayerControlsContext.ChangePositionFillValue, val => PlayerControlsContext.ChangePositionFillValue = val, Mathf.Clamp01((float)(fragsCount) / _playerModel.GetAbilityFragsPrice(AbilityType.ChangePosition)), 0.3f).SetAutoKill();

        _nighVisionFillTween = DOTween.To(() => PlayerControlsContext.NightVisionFillValue, val => PlayerControlsContext.NightVisionFillValue = val, Mathf.Clamp01((float)(fragsCount) / _playerModel.GetAbilityFragsPrice(AbilityType.NightVision)), 0.3f).SetAutoKill();
    }

    /// <summary>
    /// Replaces any running invisibility sequence. It fades the HUD in over 0.3 s and, alongside it
    /// (Join), counts the timer text down over the full duration. Unlike the night vision timer,
    /// this countdown sets no linear ease.
    /// </summary>
    private void OnStartInvisibility(IPrimitivePlayerModel playerModel, float invisibilityTime)
    {
        if (_invisibilityHudSeq != null && _invisibilityHudSeq.IsActive())
        {
            _invisibilityHudSeq.Kill();
        }

        _invisibilityHudSeq = DOTween.Sequence();

        _invisibilityHudSeq.
            Append(DOVirtual.Float(0f, 1f, 0.3f, val => PlayerContext.InvisibilityHUDAlpha = val)).
            Join(DOVirtual.Float(invisibilityTime, 0f, invisibilityTime, val =>
            {
                // Whole seconds plus one decimal: for val 3.47, 3.47 % 10 * 10 = 34.7, rounded to
                // 35, % 10 gives 5, so the text is "3.5".
                int sec = (int)val;
                float msec = Mathf.RoundToInt(val % 10 * 10) % 10;

                PlayerContext.InvisibilityTimerText = string.Format("{0:0}.{1:0}", sec, msec);
            }));

        _invisibilityHudSeq.Play();
    }

    private void OnFinishInvisibility(IPrimitivePlayerModel playerModel)
    {
        // The sequence is killed only while it is still tweening, and the fade-out always starts
        // from alpha 1.
        if (_invisibilityHudSeq != null && DOTween.IsTweening(_invisibilityHudSeq))
        {
            _invisibilityHudSeq.Kill();
        }

        DOVirtual.Float(1f, 0f, 0.3f, val => PlayerContext.InvisibilityHUDAlpha = val);
    }

    /// <summary>
    /// Fades the night vision HUD in, counts its timer down linearly, and fades the night vision
    /// button out. The other two ability buttons fade only if unlocked.
    /// </summary>
    private void OnStartNightVision(float nightVisionDuration)
    {
        DOVirtual.Float(0f, 1f, 0.3f, val => PlayerContext.NightVisionHUDAlpha = val);
        _nighVisionHUDTimerTween = DOVirtual.Float(nightVisionDuration, 0f, nightVisionDuration, val =>
        {
            int sec = (int)val;
            float msec = Mathf.RoundToInt(val % 10 * 10) % 10;

            PlayerContext.NightVisionTimerText = string.Format("{0:0}.{1:0}", sec, msec);
        }).SetEase(Ease.Linear);

        DOTween.To(() => 1f, val => PlayerControlsContext.ButtonNightVisionAlpha = val, 0f, 0.3f);

        if (_playerModel.IsAbilityUnlocked(AbilityType.ChangePosition))
        {
            DOTween.To(() => 1f, val => PlayerControlsContext.ButtonChangePositionAlpha = val, 0f, 0.3f);
        }

        if (_playerModel.IsAbilityUnlocked(AbilityType.ThrowGrenade))
        {
            DOTween.To(() => 1f, val => PlayerControlsContext.ButtonGrenadeAlpha = val, 0f, 0.3f);
        }
    }

    /// <summary>
    /// Only night vision is handled. The HUD fades out, the timer tween is killed and cleared, and
    /// the buttons fade back in over 0.2 s.
    /// </summary>
    private void OnFinishAbility(AbilityType abilityType)
    {
        if (abilityType == AbilityType.NightVision)
        {
            DOVirtual.Float(1f, 0f, 0.3f, val => PlayerContext.NightVisionHUDAlpha = val);

            if (_nighVisionHUDTimerTween != null)
            {
                _nighVisionHUDTimerTween.Kill(false);
                _nighVisionHUDTimerTween = null;
            }

            DOTween.To(() => 0f, val => PlayerControlsContext.ButtonNightVisionAlpha = val, 1f, 0.2f);

            if (_playerModel.IsAbilityUnlocked(AbilityType.ChangePosition))
            {
                DOTween.To(() => 0f, val => PlayerControlsContext.ButtonChangePositionAlpha = val, 1f, 0.2f);
            }

            if (_playerModel.IsAbilityUnlocked(AbilityType.ThrowGrenade))
            {
                DOTween.To(() => 0f, val => PlayerControlsContext.ButtonGrenadeAlpha = val, 1f, 0.2f);
            }
        }
    }

    /// <summary>
    /// Each cooldown tween runs linearly from 1 to 0 and is created only on its ability's first
    /// cooldown. Its duration therefore stays at that first cooldownTime, and later calls just play
    /// it again.
    /// </summary>
    private void OnStartAbilityCooldown(AbilityType abilityType, float cooldownTime)
    {
        switch (abilityType)
        {
            case AbilityType.ChangePosition:
                if (_changePositionCooldownTween == null)
                {
                    _changePositionCooldownTween = DOTween.To(() => 1f, (float val) => PlayerControlsContext.ChangePositionCooldownValue = val, 0f, cooldownTime).SetEase(Ease.Linear).SetAutoKill(false);
                }

                _changePositionCooldownTween.Play();

                break;
            case AbilityType.ThrowGrenade:
                if (_throwGrenadeCooldownTween == null)
                {
                    _throwGrenadeCooldownTween = DOTween.To(() => 1f, (float val) => PlayerControlsContext.GrenadeCooldownValue = val, 0f, cooldownTime).SetEase(Ease.Linear).SetAutoKill(false);
                }

                _throwGrenadeCooldownTween.Play();

                break;
            case AbilityType.NightVision:
                if (_nighVisionCooldownTween == null)
                {
                    _nighVisionCooldownTween = DOTween.To(() => 1f, (float val) => PlayerControlsContext.NightVisionCooldownValue = val, 0f, cooldownTime).SetEase(Ease.Linear).SetAutoKill(false);
                }

                _nighVisionCooldownTween.Play();
                break;
        }

    }

    /// <summary>
    /// Rewinding readies the reused tween for its next Play. The value is then set to 0 explicitly
    /// so the cooldown display ends cleared.
    /// </summary>
    private void OnFinishAbilityCooldown(AbilityType abilityType)
    {
        switch (abilityType)
        {
            case AbilityType.ChangePosition:
                if (_changePositionCooldownTween != null)
                {
                    _changePositionCooldownTween.Rewind(true);
                }
                PlayerControlsContext.ChangePositionCooldownValue = 0f;

                break;
            case AbilityType.ThrowGrenade:
                if (_throwGrenadeCooldownTween != null)
                {
                    _throwGrenadeCooldownTween.Rewind(true);
                }
                PlayerControlsContext.GrenadeCooldownValue = 0f;

                break;
            case AbilityType.NightVision:
                if (_nighVisionCooldownTween != null)
                {
                    _nighVisionCooldownTween.Rewind(true);
                }
                PlayerControlsContext.NightVisionCooldownValue = 0f;

                break;
        }
    }

    private void OnStartChangePosition(int oldSpawnId, int newSpawnId)
    {
        // Refreshes the target health fraction after a position change.
        UpdateCurrentHealth();
    }

    /// <summary>
    /// Hides revive at once. After 3 s it opens the ticket award dialog with the current ticket
    /// count, then shows revive and its highlight effect.
    /// </summary>
    private void OnFirstDie()
    {
        SetActiveButtonRevive(false);
        DOVirtual.DelayedCall(3, () =>
        {
            MsgAwardTickets.Open (Localization.CheckKey("TK_TICKETS_FIRST_DIE_TITLE").ToUpper(),
            Localization.CheckKey("TK_TUTORIAL_LOBBY_DIALOG_9"),
                MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().resource_tickets.ToString(),
             () =>
             {});

            SetActiveButtonRevive();

            if (EffectReviveButton != null)
            {
                EffectReviveButton.SetActive(true);
            }
        });
    }

    #endregion

    #region Ctx Methods

    /// <summary>
    /// Shown by default; hidden in a networked battle while the player's tutorial step is below 16.
    /// </summary>
    public void SetActiveButtonLeave()
	{
		PlayerContext.IsShowButtonLeave = true;
		if(NetController.Instance != null && _playerEntity.GetData().tutorialStep < 16)
			PlayerContext.IsShowButtonLeave = false;
	}

	public void SetActiveButtonRevive(bool isActive = true)
	{

		if(PlayerContext!=null)
			PlayerContext.IsShowButtonRevive = isActive;
		else
			Debug.LogError("MainPlayerContext  is null in SetActiveButtonRevive");
	}

	/// <summary>
	/// Sets only the target fraction (hp 75 of 100 gives 0.75); DownLineValue catches up gradually
	/// in FixedUpdate.
	/// </summary>
	private void UpdateCurrentHealth()
	{
		var currHpValue = (float)_playerModel.GetHp() / _playerModel.GetMaxHp();
		UpLineValue = currHpValue;
	}

	/// <summary>
	/// Negative values are raised to 0; values above 1 are left as they are.
	/// </summary>
	private void SetValuesLines(float up, float down)
	{
		UpLineValue = up;
		DownLineValue = down;
		if(UpLineValue < 0)
			UpLineValue = 0;
		if(DownLineValue < 0)
			DownLineValue = 0;
	}

	#endregion

	#region MonoBeh

	float scaleSpeed;

	private void SweetHealthbarPlayer()
	{
		scaleSpeed = 1.5f;

		if(DownLineValue != UpLineValue)
			DownLineValue = Mathf.Lerp(DownLineValue, UpLineValue, Time.deltaTime * scaleSpeed);

		if(_equipmentHealthRatio <= 0)
		{
			PlayerContext.HealthPlayer = UpLineValue;
		}
		else
		{
			if(UpLineValue < 1 - _equipmentHealthRatio)
				PlayerContext.HealthPlayer = UpLineValue;

			PlayerContext.EquipmentHealthSlider = UpLineValue;
		}

		PlayerContext.HealthLinePlayer = DownLineValue;
		// The percent text is rounded up from the trailing line: 0.734 gives "74%".
		PlayerContext.PersentHeathPlayer = string.Format("{0}%", Math.Ceiling(DownLineValue * 100));
	}
	/// <summary>
	/// At or below WarningTimeLeftGame seconds, each timer object scales up to ScaleTimeObject over
	/// 0.4 s and back to 1 over another 0.4 s.
	/// </summary>
	private void TimeObjectScale(int time)
	{
		if(time <= WarningTimeLeftGame)
		{
			foreach(var timeObject in ListTimeObject)
			{
				timeObject.DOScale(new Vector3(ScaleTimeObject, ScaleTimeObject, ScaleTimeObject), 0.4f).OnComplete(()=>
				{
					timeObject.DOScale(new Vector3(1,1,1), 0.4f);
				});
			}
		}
	}
	/// <summary>
	/// Starts at 1 s, above the 0.2 s interval, so the first FixedUpdate drains the queue at once.
	/// </summary>
	float waitSecondAnimation = 1.0f;
	/// <summary>
	/// Does nothing until the player data is ready. The death and end-game rings are advanced on
	/// every step while their state holds.
	/// </summary>
	private void FixedUpdate()
	{
		if(!_playerModel.IsPlayerDataReady())
			return;

		if(!Utils.IsEqual(UpLineValue, DownLineValue))
			SweetHealthbarPlayer();
		if(_playerModel.IsDead())
			PlayerContext.SweetRingDeath(_battleModel.GetReviveTimeSeconds());
		if(PlayerContext.IsEndGame)
			PlayerContext.SweetRingEndGame(_battleModel.GetNewRoundVoteTime());
		waitSecondAnimation += Time.deltaTime;
		if(waitSecondAnimation >= _delayBetweenScoreMessages)
		{
			waitSecondAnimation = 0;
			MovePanelDamage();
		}
		// A non-zero spawn id means a player is under the crosshair; its name panel shows only
		// while zoom is active, otherwise it is hidden.
		int idSpawnShowed = BattleSceneManager.Instance.CalculateShotSpawn();
		if (idSpawnShowed != 0)
			NameShowMob(_battleModel.GetPlayerModelBySpawn(idSpawnShowed), _weaponModel.IsZoomActive());
		else
			NameMobHide();
	}
	#endregion

	#region Another Methods

	/// <summary>
	/// Hides the panel only if shown, but always clears SeeMobId.
	/// </summary>
	public void NameMobHide()
	{
		if(PlayerMobNameContext.IsShow)
		{
			PlayerMobNameContext.IsShow = false;
			PlayerMobNameContext.IsShowHeadshot = false;
		}

		SeeMobId = null;

	}
	/// <summary>
	/// Non-enemy models leave the panel as it is. A first sighting or a different enemy id triggers
	/// a full init; the same enemy only gets its health line smoothed and its headshot marker
	/// refreshed.
	/// </summary>
	public void NameShowMob(IPrimitivePlayerModel playerModel, bool isShowName)
	{
		if(!isShowName)
		{
			NameMobHide();
			return;
		}
		if(playerModel is IEnemyModel)
		{
			var enemyModel = (IEnemyModel)playerModel;

			if(PlayerMobNameContext.IsShow == false || (SeeMobId.HasValue && SeeMobId.Value != enemyModel.GetId()))
            {
                InitCurrentSeeMob(enemyModel);
			}
			else
			{
				PlayerMobNameContext.IsShowAssistance = false;

				// Smooths the mob bar from its current line toward the enemy's hp fraction.
				PlayerContext.SweetHealthbarMob(0.5f, PlayerContext.HealthLineMob, (float)playerModel.GetHp() / playerModel.GetMaxHp());

				PlayerMobNameContext.IsShowHeadshot = BattleSceneManager.Instance.CalculateShotBodyPart() == BodyParts.Head;
			}
		}
	}
	public void ShowStatisticWindow()
	{
		PlayerContext.GoToState(BattleStateType.StatisticWindow);
	}
	public void HideStatisticWindow()
	{
		PlayerContext.GoToState(BattleStateType.InBattlePlayerWindow);
	}
	public void ShowEndGameStatistic(int voteTime)
	{
	}

	/// <summary>
	/// Opens statistics only when a BattleSceneManager exists and uses mobile input.
	/// </summary>
	public void ClickButtonStatistic()
	{
		if(BattleSceneManager.Instance && BattleSceneManager.Instance.MobileInput)
		{
			PlayerContext.GoToState(BattleStateType.StatisticWindow);
		}
	}
	/// <summary>
	/// Asks for confirmation first. On confirm it leaves and sends a battle or clan-war analytics
	/// event whose parameter key is the level name with value "Leave"; cancelling does nothing.
	/// </summary>
	public void ClickButtonLeave()
	{
		MsgInfo.Open(Localization.CheckKey("TK_WARN_LEAVEBATTLE_TITLE"), Localization.CheckKey("TK_WARN_LEAVEBATTLE_DESC"), () =>
		{
			_netProvider.LeaveEvent();
		    AnalyticsEventName eventName = _battleModel.GetBattleMode() == BattleMode.SQUAD_MATCH
		        ? AnalyticsEventName.ClanWar
		        : AnalyticsEventName.Battles;
		    CustomEventDelegate.OnEvent(new CEAnalytics
		    {
		        EventName = eventName,
		        IsHasEventValue = true,
		        Parameters = new Dictionary<string, object>
		        {
		            {
		                MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().levelName,
		                "Leave"
		            }
		        },
		        EventValue = 1f
            });
        }, () =>
		{
		});
	}
	/// <summary>
	/// Debounced by Utils.CheckButtonClickDelay. It then leaves the battle and logs the same event
	/// with value "Finish".
	/// </summary>
	public void ClickButtonContinue()
	{
	    if (!Utils.CheckButtonClickDelay())
	    {
	        return;
	    }
        _netProvider.LeaveEvent();

	    AnalyticsEventName eventName = _battleModel.GetBattleMode() == BattleMode.SQUAD_MATCH
	        ? AnalyticsEventName.ClanWar
	        : AnalyticsEventName.Battles;
	    CustomEventDelegate.OnEvent(new CEAnalytics
	    {
	        EventName = eventName,
	        IsHasEventValue = true,
	        Parameters = new Dictionary<string, object>
	        {
	            {
	                MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().levelName,
	                "Finish"
	            }
	        },
	        EventValue = 1f
	    });
	}

    /// <summary>
    /// Buys the pack size of the first tickets entry in settings.
    /// </summary>
    public void ClickButtonRespawnCredit()
    {
        var tickets = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetSettings().tickets.items.FirstOrDefault();
        MonoBehaviourSingleton<GameEnvironment>.Instance.Shop.BuyTicketsPack(false, tickets.packAmount, null);
    }

    /// <summary>
    /// Returns to the in-battle window, hides statistics and, off mobile, locks the mouse again.
    /// </summary>
    public void ClickButtonInBattle()
	{
		PlayerContext.GoToState(BattleStateType.InBattlePlayerWindow);
		if (BattleSceneManager.Instance != null)
		{
			BattleSceneManager.Instance.ShowStatistic = false;

			if (!BattleSceneManager.Instance.MobileInput)
			{
				MouseLock.MouseLocked = true;
			}
		}
	}
	/// <summary>
	/// Tickets are debited before the request is sent; if the debit fails nothing happens. The
	/// success handler is subscribed before sending, and the flag blocks further clicks until a
	/// reply, respawn or game over.
	/// </summary>
	public void ClickButtonRespawn()
	{
		if (_isWaitForRespawn)
		{
		    return;
		}

	    if (MonoBehaviourSingleton<GameEnvironment>.Instance.Resources.DebitTickets(_ticketsToRevive))
	    {
	        _netProvider.EventsAgregator.ReviveEvent.ResponseSuccess += ReviveEventSuccess;
	        _netProvider.ReviveEvent();
	        _isWaitForRespawn = true;
	    }
	}

	/// <summary>
	/// Unsubscribes itself, so each request gets one success callback. It then returns to the HUD,
	/// plays the sound, and logs a revive event plus a ticket sink of _ticketsToRevive.
	/// </summary>
	private void ReviveEventSuccess()
	{
	    _isWaitForRespawn = false;
	    _netProvider.EventsAgregator.ReviveEvent.ResponseSuccess -= ReviveEventSuccess;
	    PlayerContext.GoToState(BattleStateType.InBattlePlayerWindow);
	    MonoBehaviourSingleton<SoundManager>.Instance.PlayTokenResurrection();

	    AnalyticsEventName eventName = _battleModel.GetBattleMode() == BattleMode.SQUAD_MATCH
	        ? AnalyticsEventName.ClanWar
	        : AnalyticsEventName.Battles;
	    CustomEventDelegate.OnEvent(new CEAnalytics
	    {
	        EventName = eventName,
	        IsHasEventValue = true,
	        Parameters = new Dictionary<string, object>
	        {
	            {
	                MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().levelName,
	                "ReviveWithTicket"
	            }
	        },
	        EventValue = 1f
	    });
	    CustomEventDelegate.OnEvent(new CEAnalyticsResources
	    {
	        flowType = GameAnalyticsSDK.GAResourceFlowType.Sink,
	        amount = _ticketsToRevive,
	        resourceCurrency = AnalyticsResoucesCurrency.tickets,
	        itemId = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().levelName,
	        itemType = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleModeAnalytics()
	    });
    }

	/// <summary>
	/// Negative ids are treated as bots: the name comes from GetBotName and no clan emblem is
	/// shown. Both health lines get the same fraction, so the bar starts without animation; the
	/// percent text has no "%" sign.
	/// </summary>
	private void InitCurrentSeeMob(IEnemyModel enemyModel)
	{
		bool hasClan = !string.IsNullOrEmpty(enemyModel.GetSquadAvatarId());

		SeeMobId = enemyModel.GetId();

		PlayerMobNameContext.IsShow = true;
		PlayerMobNameContext.NameMob = enemyModel.GetId() >= 0
			? enemyModel.GetName()
			: string.Format("{0}", _battleModel.GetBotName(enemyModel.GetName(), enemyModel.GetId()));
		PlayerMobNameContext.IsShowClanEmblem = enemyModel.GetId() >= 0 && hasClan ? true : false;
		PlayerMobNameContext.AvatarIcon = Utils.GetPlayerAvatarById(enemyModel.GetAvatarId());
		PlayerMobNameContext.SquadEmblemIcon = hasClan ? Utils.GetSquadEmblemById(enemyModel.GetSquadAvatarId()) : null;
		PlayerMobNameContext.IsShowAssistance = false;

		var currHpValue = (float)enemyModel.GetHp() / enemyModel.GetMaxHp();
		PlayerContext.HealthMob = currHpValue;
		PlayerContext.HealthLineMob = currHpValue;
		PlayerContext.PersentHeathMob = string.Format("{0}", Math.Ceiling(PlayerContext.HealthLineMob * 100));
		PlayerContext.EquipmentDefenceMobRatio = 0f;
	}

	#endregion

	#region Callbacks

	private void OnJoinBattleRoom(JoinRoomData room)
	{
		PlayerContext.GoToState(BattleStateType.InBattlePlayerWindow);
	}

	/// <summary>
	/// Clears the pending-revive flag before restoring hp and the HUD.
	/// </summary>
	private void OnMyRespawn()
	{
		_isWaitForRespawn = false;

        RestoreMyHp();
		PlayerContext.GoToState(BattleStateType.InBattlePlayerWindow);
	}

    /// <summary>
    /// With armor, HealthPlayer starts at 1 - ratio and the equipment slider at full; with armor
    /// ratio 0.25 that is 0.75 and 1. Without armor, health is full and the slider empty. Both
    /// lines reset to 1.
    /// </summary>
    private void RestoreMyHp()
    {
        var armory = _armorEntity.GetActiveArmory();
        if (armory != null)
        {
            _equipmentHealthRatio = _armorEntity.GetActiveArmoryBalance().hp * 1f / _playerModel.GetMaxHp();
        }
        else
        {
            _equipmentHealthRatio = 0f;
        }

        if (_equipmentHealthRatio <= 0f)
        {
            PlayerContext.HealthPlayer = 1;
            PlayerContext.EquipmentHealthSlider = 0f;
        }
        else
        {
            PlayerContext.HealthPlayer = 1 - _equipmentHealthRatio;
            PlayerContext.EquipmentHealthSlider = 1;
        }

        SetValuesLines(1, 1);
        PlayerContext.PersentHeathPlayer = string.Format("{0}%", 100);
    }

    /// <summary>
    /// Only hits whose source is the local player model (reference equality) are queued. The dead
    /// flag is then copied onto the first queued entry for that target, whoever dealt the hit.
    /// </summary>
    private void HitEnemyBroadcastEvent(List<HitData> dataList)
	{
		foreach(var hitData in dataList)
		{
            if (hitData.sourceModel == _playerModel)
            {
                listIndicatorsHits.Add(new IndicatorHitData
                {
                    damage = hitData.damage,
                    isHeadShot = hitData.bodyType == HitBodyType.head,
                    idTarget = hitData.targetModel.GetId()
                });
            }

	        var indicatorForTargetModel = listIndicatorsHits.Find(f => f.idTarget == hitData.targetModel.GetId());
	        if (indicatorForTargetModel != null)
	        {
	            indicatorForTargetModel.isDead = hitData.isTargetDead;
	        }
		}
	}

	/// <summary>
	/// Defaults to screen centre plus 20 px. If the target's hitbox object is found, its head
	/// position goes from viewport to canvas coordinates: (0.5, 0.7) on 1920x1080 gives (960, 756).
	/// Finally y is raised by 60.
	/// </summary>
	private Vector3 VectorHeadToScreen(int playerId)
	{
        var defaultVectorOffset = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f + 20f);
        var vector = defaultVectorOffset;

        var viewportPosition = new Vector3();

        var playerModel = _battleModel.GetPlayerModelById(playerId);

        if (playerModel != null)
        {
            var hitbox = BattleSceneManager.Instance.GetHitBoxDataList().Find(f => f.Id == playerModel.GetSpawnId());
            if (hitbox != null)
            {
                var playerGO = hitbox.PlayerGO;
                if (playerGO != null)
                {
                    // Assumes RagDollTools is on the player object; rgTools is not null-checked.
                    var rgTools = playerGO.GetComponent<RagDollTools>();

                    viewportPosition = mainCamera.WorldToViewportPoint(rgTools.HeadFatalityTarget.position);
                    vector = new Vector3(viewportPosition.x * CanvasGuiRect.sizeDelta.x, viewportPosition.y * CanvasGuiRect.sizeDelta.y);
                }
            }
        }

        vector.y += 60;

        return vector;
	}



	/// <summary>
	/// Takes the front entry, instantiates the text under ParentDamageMob, resets its scale and
	/// position, toggles the first child for headshots and writes the damage. It stays inactive
	/// until ShowScoreMessage's tween starts.
	/// </summary>
	void AddScoreMessage()
	{
		if(listIndicatorsHits.Count > 0)
		{
			var scoreData = listIndicatorsHits.First();
			var createdElementGameObject = Instantiate(ScoreText, ParentDamageMob.transform);
			var createdElementTransform = createdElementGameObject.transform;

			createdElementTransform.GetComponent<RectTransform>().localScale = Vector3.one;
			createdElementTransform.GetComponent<RectTransform>().localPosition = Vector3.zero;

			createdElementTransform.GetChild(0).gameObject.SetActive(scoreData.isHeadShot);
			createdElementGameObject.GetComponent<Text>().text = string.Format("{0}", scoreData.damage);

			createdElementGameObject.SetActive(false);

			ActionCreateItemDamageMob.Invoke(createdElementGameObject);
			listIndicatorsHits.Remove(scoreData);
		}
	}

	/// <summary>
	/// Moves the item up to local y 60 over 0.4 s. When that tween starts, the item is activated
	/// and its CanvasGroup fades out over 1 s, then the object is destroyed.
	/// </summary>
	private void ShowScoreMessage(GameObject itemGameObject)
	{
		var createdElementTransform = itemGameObject.transform;

		createdElementTransform.DOLocalMoveY(60,  _delayBetweenScoreMessages * 2.0f).OnStart(
			() =>
			{
				itemGameObject.SetActive(true);

				itemGameObject.GetComponent<CanvasGroup>().DOFade(0, 1.0f).OnComplete(
					() =>
					{
						Destroy(itemGameObject);
					});
			});
	}

	/// <summary>
	/// Places the parent over the first queued target's head and spawns one number, so each drain
	/// shows at most one hit.
	/// </summary>
	void MovePanelDamage()
	{
		if(listIndicatorsHits.Count > 0)
		{
			ParentDamageMob.position = VectorHeadToScreen(listIndicatorsHits.First().idTarget);
			AddScoreMessage();
		}
	}

	private void OnMyDeath(HitData hitData)
	{
		PlayerContext.GoToState(BattleStateType.StatisticDeathWindow);
	}

	private void OnDamageMe(HitData hitData)
	{
		UpdateCurrentHealth();
	}

    /// <summary>
    /// Each shot restarts the recoil sequence. Automatic fire adds 0.02, plus 0.05 when the bullet
    /// count is a multiple of 3; other weapons add 0.3. Two single shots give 1.3, then 1.6 clamped
    /// to 1.5.
    /// </summary>
    private void OnMyShoot(Vector3 bulletDirection, int idSpawn)
    {
        if (_crosshairRecoilSequence != null && _crosshairRecoilSequence.IsActive())
        {
            _crosshairRecoilSequence.Kill();
        }

        _crosshairRecoilSequence = DOTween.Sequence();

        float addScale = _weaponModel.GetShootType() == WeaponShootType.Automatic 
            ?  0.02f + (_weaponModel.GetBulletsCount() % 3 == 0 ? 0.05f : 0f)
            : 0.3f;
        _crosshairRecoilMultiply = Mathf.Clamp(_crosshairRecoilMultiply + addScale, 1f, 1.5f);

        _crosshairRecoilSequence.
            Append(DOTween.To(()=> PlayerContext.CrosshairScale, (valVector) => PlayerContext.CrosshairScale = valVector, Vector3.one * _crosshairRecoilMultiply, 0.2f).SetEase(Ease.OutBack)).
            Append(DOTween.To(
                ()=> PlayerContext.CrosshairScale, 
                (valVector) =>
                {
                    PlayerContext.CrosshairScale = valVector;
                    // Equal to valVector.x, so a shot during the return adds to the scale
                    // currently shown.
                    _crosshairRecoilMultiply =  1 + (valVector.x - 1);
                },
                Vector3.one, 
                Mathf.Clamp(_weaponModel.GetStartRecoilTimeout() + 0.1f - 0.2f, 0.1f, float.PositiveInfinity)))
            .OnComplete(()=>
            {
                _crosshairRecoilMultiply = 1f;
            }).SetAutoKill();
    }

	/// <summary>
	/// Resets window, hp and round state before re-selecting this player's statistics by
	/// _myBattleID.
	/// </summary>
	private void OnNewRound()
	{
	    PlayerContext.GoToState(BattleStateType.InBattlePlayerWindow);
        RestoreMyHp();
		PlayerContext.NewRoundGame();
		PlayerContext.GetMyID(_myBattleID);
		PlayerContext.SelectMyStatistic();
	}

	/// <summary>
	/// Too little energy for the map hides the repeat button. Otherwise it is shown only from
	/// tutorial step 14 on; below that it is left unchanged.
	/// </summary>
	private void OnGameOverEvent(int voteTime)
	{
	    this._isWaitForRespawn = false;
        PlayerContext.GoToState(BattleStateType.StatisticEndGameWindow);

        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Resources.GetEnergy() < _battleModel.GetMapEnergyPrice())
        {
            PlayerContext.IsShowButtonRepeat = false;
        }
        else if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().tutorialStep >= 14)
        {
            PlayerContext.IsShowButtonRepeat = true;
        }
	}

	/// <summary>
	/// Ignores the event arguments and reads place, kills and deaths from the battle model.
	/// </summary>
	private void OnUpdateStatistics(List<PlayerStatisticData> playesList, BattleStatisticUpdateType updateType)
	{
		PlayerContext.UpdateStatTab(_battleModel.GetMyPlace(), _battleModel.GetMyKills(), _battleModel.GetMyDeaths());
	}

	#endregion
}
