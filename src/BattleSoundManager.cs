/*
 * Turns battle and local-player events into sound cues through SoundManager. Start pulls the scene
 * and environment singletons, caches the battle model and its player model, and only then
 * subscribes the handlers, which read those cached fields; OnDestroy removes the same
 * subscriptions. Shot broadcasts are the busiest path. Hits on the local player and shots by other
 * players are each staggered by their own running random delay, and other players' shots get a
 * volume that falls with distance. Kills by the local player choose between a revenge cue and a
 * kill-streak cue.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MLSpace;
using UnityEngine;
using Random = UnityEngine.Random;

public class BattleSoundManager : MonoBehaviour, ISetAction
{
    /// <summary>
    /// Inclusive range of the local player's kill row that gets a streak sound; a row of 1, or any
    /// row above 8, plays nothing.
    /// </summary>
    private const int KILL_ROW_FOR_SOUND_MIN = 2;
    private const int KILL_ROW_FOR_SOUND_MAX = 8;

    private BattleSceneManager _battleSceneManager;
    private GameEnvironment _gameEnviroment;
    private IBattleModel _battleModel;
    private IPlayerBattleModel _playerModel;
    
    // Use this for initialization
    void Start()
    {
        // Both singletons must be read before RegisterActions, because subscribing dereferences
        // _battleModel and _playerModel.
        _battleSceneManager = BattleSceneManager.Instance;
        _gameEnviroment = GameEnvironment.Instance;

        _battleModel = _gameEnviroment.BattleModel;
        _playerModel = _battleModel.PlayerModel;
        RegisterActions();
    }

    public void RegisterActions()
    {
        _battleModel.ActionJoinBattleRoom += OnJoinBattleRoom;
        _battleModel.ActionShotBroadcast += ShotBroadcast;
        _battleModel.ActionFirstBlood += OnFirstBlood;
        _battleModel.ActionHitBonusBroadcast += HitBonusBroadcast;
        _playerModel.ActionDamage += OnDamageMe;
        _playerModel.ActionHit += OnMyHitEvent;
        _playerModel.ActionStartThrowGrenade += ThrowGrenade;
        _playerModel.ActionUseAbility += OnUseAbility;
        _playerModel.ActionFinishAbility += OnFinishAbility;
    }

    public void UnregisterActions()
    {
        // The models were taken from the GameEnvironment instance, so nothing is unsubscribed once
        // that instance is gone. The null checks cover a component destroyed before Start cached
        // the models.
        if (GameEnvironment.HasInstance)
        {
            if (_battleModel != null)
            {
                _battleModel.ActionJoinBattleRoom -= OnJoinBattleRoom;
                _battleModel.ActionShotBroadcast -= ShotBroadcast;
                _battleModel.ActionFirstBlood -= OnFirstBlood;
                _battleModel.ActionHitBonusBroadcast -= HitBonusBroadcast;
            }

            if (_playerModel != null)
            {
                _playerModel.ActionDamage -= OnDamageMe;
                _playerModel.ActionHit -= OnMyHitEvent;
                _playerModel.ActionStartThrowGrenade -= ThrowGrenade;
                _playerModel.ActionUseAbility -= OnUseAbility;
                _playerModel.ActionFinishAbility -= OnFinishAbility;
            }
        }
    }

    public void OnDestroy()
    {
        UnregisterActions();
    }

    private void OnUseAbility(AbilityType abilityType, AbilityResourceType abilityResourceType)
    {
        // Abilities used with no resource make no sound. Otherwise NightVision and ChangePosition
        // play their start cue and ThrowGrenade plays the pull cue.
        if (abilityResourceType == AbilityResourceType.None)
            return;
        switch (abilityType)
        {
            case AbilityType.NightVision:
                SoundManager.Instance.PlayStartAbility(AbilityType.NightVision);
                break;
            case AbilityType.ChangePosition:
                SoundManager.Instance.PlayStartAbility(AbilityType.ChangePosition);
                break;
            case AbilityType.ThrowGrenade:
                SoundManager.Instance.PlayFlashGrenadePull();
                break;
            default:
                break;
        }
    }

    private void OnFinishAbility(AbilityType abilityType)
    {
        // Only NightVision has a finish cue; every other ability ends silently.
        switch (abilityType)
        {
            case AbilityType.NightVision:
                SoundManager.Instance.PlayFinishAbility(AbilityType.NightVision);
                break;
        }
    }

    private void OnJoinBattleRoom(JoinRoomData room)
    {
        SoundManager.Instance.PlayPlayerJoinBattleRoom();
    }

    private void OnFirstBlood(HitData hitData)
    {
        SoundManager.Instance.PlayFirstBlood();
    }

    private void HitBonusBroadcast(hitBonusBroadcastEvent data)
    {
        // The bonus sound plays only when the spawn in the event belongs to the local player; an
        // unknown spawn is logged and ignored.
        IPrimitivePlayerModel playerTarget = _battleModel.GetPlayerModelBySpawn(data.uid);
        if (playerTarget != null)
        {
            if (playerTarget.GetId() == _playerModel.GetId())
            {
                PlayerHit(PlayerSound.PlayerHitSound.BONUS);
            }
        }
        else
        {
            Debug.LogErrorFormat("playerTarget id = {0} not found ", data.uid);
        }
    }

    private void ShotBroadcast(List<ShotData> shotsDataList)
    {
        int myShootSpawnId = _battleSceneManager.GetPlayerHitBox();
        float myShootDelayTimeAdder = 0f;
        float otherShootDelayTimeAdder = 0f;
        // Ordering by source spawn id makes the stagger order the same whatever order the list
        // arrives in; the sort reorders the caller's list in place.
        shotsDataList.Sort((a, b) => a.sourcePlayerModel.GetSpawnId().CompareTo(b.sourcePlayerModel.GetSpawnId()));
        foreach (ShotData shotData in shotsDataList)
        {
            // Shots aimed at spawn 0 are skipped before either sound is considered.
            if (shotData.targetPlayerModel.GetSpawnId() == 0)
                continue;
            if (shotData.targetPlayerModel.Equals(_playerModel))
            {
                // Each hit on the local player is scheduled at the running delay, which then grows
                // by a random 0.03–0.15 s. Three hits therefore play at 0 s and then roughly 0.09
                // s and 0.18 s, rather than all at once.
                var shootTime = myShootDelayTimeAdder;
                DOVirtual.DelayedCall(shootTime, () => HitPlayer(PlayerSound.HitPlayerSound.NEAR));
                var delayTimeAdder = Random.Range(0.03f, 0.15f);
                myShootDelayTimeAdder += delayTimeAdder;
            }

            // Shots fired by the local player's own hitbox spawn, or by spawn 0, get no shot
            // sound, though the same shot may already have scheduled the hit sound above.
            if (shotData.sourcePlayerModel.GetSpawnId() == myShootSpawnId)
                continue;

            if (shotData.sourcePlayerModel.GetSpawnId() == 0)
                continue;

            if (shotData.targetPlayerModel.GetSpawnId() == 0)
                continue;

            // The shooter's hitbox supplies the position used for distance; shooters without a
            // hitbox or player object are skipped.
            HitBoxData hitBox = BattleSceneManager.Instance.GetHitBox(shotData.sourcePlayerModel.GetSpawnId());
            if (hitBox == null || hitBox.PlayerGO == null)
                continue;

            var playerDistance = Vector3.Distance(transform.position, hitBox.transform.position);
            // Volume is 0.5 minus a hundredth of the distance, clamped between two random bounds.
            // At 20 units, 0.3 becomes the upper bound drawn from 0.2–0.3. At 40 units, 0.1 is
            // kept. At 60 units, −0.1 is raised to the lower bound drawn from 0.05–0.1.
            float vol = Mathf.Clamp(0.5f - playerDistance / 100,
                Random.Range(0.05f, 0.1f),
                Random.Range(0.2f, 0.3f));
            
            // The shot sound comes from the shooter's current weapon id, looked up in static data.
            IPrimitivePlayerModel model = _battleModel.GetPlayerModelBySpawn(hitBox.Id);
            WeaponBalanceData weaponData = _gameEnviroment.StaticData.GetWeaponDataFromID(model.GetWeaponId());
            if (weaponData != null)
            {
                try
                {
                    // An exception from parsing or playback is logged and leaves that shot silent,
                    // and in that case its delay is not added to the running total.
                    WeaponType currentWeaponType = Utils.ParseEnum(weaponData.id, WeaponType.None);
                    // Other players' shots receive their own running delay as the last argument,
                    // which then grows by 0.03–0.15 s. This staggers them separately from the hits
                    // on the local player.
                    SoundManager.Instance.PlayGunShoot(currentWeaponType, false, vol, true, otherShootDelayTimeAdder);
                    var delayTimeAdder = Random.Range(0.03f, 0.15f);
                    otherShootDelayTimeAdder += delayTimeAdder;

                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("Can't parse weaponType from model3d name: {0} /n {1}", weaponData.model3d, e.StackTrace);
                }
            }
            else
            {
                Debug.LogErrorFormat("Can't find player weapon at static data. pid: {0}", hitBox.Id);
            }
        }
    }

    private void OnDamageMe(HitData hitData)
    {
        CheckHitMyBodySound(hitData.bodyType);
    }

    private void CheckHitMyBodySound(HitBodyType bodyType)
    {
        // Head hits play the head cue. Upper or lower body hits play the armour cue when an active
        // armory entry with a non-empty armorId exists, and the body cue otherwise. Any other body
        // part plays the body cue.
        IArmory armoryModel = GameEnvironment.Instance.Armory;
        switch (bodyType)
        {
            case HitBodyType.head:
                HitPlayer(PlayerSound.HitPlayerSound.HEAD);
                break;
            case HitBodyType.body_down:
            case HitBodyType.body_up:
                if (armoryModel.GetActiveArmory() != null && !string.IsNullOrEmpty(armoryModel.GetActiveArmory().armorId))
                {
                    HitPlayer(PlayerSound.HitPlayerSound.MUNITION);
                }
                else
                {
                    HitPlayer(PlayerSound.HitPlayerSound.BODY);
                }
                break;
            default:
                HitPlayer(PlayerSound.HitPlayerSound.BODY);
                break;
        }
    }

    private void OnMyHitEvent(HitData hitData)
    {
        IPrimitivePlayerModel sourcePlayerModel = hitData.sourceModel;
        IPrimitivePlayerModel targetPlayerModel = hitData.targetModel;

        // Only kills count; a hit that leaves the target alive makes no sound here.
        if (hitData.isTargetDead)
        {
            bool isPlayerRevenge = false;
            int myKillRow = _playerModel.GetKillRow();
                
            // Killing the player whose id matches GetKillerId plays the revenge cue and suppresses
            // the streak cue for this kill.
            if (targetPlayerModel.GetId() == _playerModel.GetKillerId())
            {
                SoundManager.Instance.PlayPlayerRevenge();
                isPlayerRevenge = true;
            }

            // Streak cues play for rows 2 through 8 inclusive: a row of 5 plays, while a row of 1
            // or 9 plays nothing.
            if (!isPlayerRevenge && myKillRow >= KILL_ROW_FOR_SOUND_MIN && myKillRow <= KILL_ROW_FOR_SOUND_MAX)
            {
                SoundManager.Instance.PlayPlayerKillRow(myKillRow);
            }
        }
    }

    private void PlayerHit(PlayerSound.PlayerHitSound playerHitType)
    {
        SoundManager.Instance.PlayPlayerHit(playerHitType);
    }

    private void HitPlayer(PlayerSound.HitPlayerSound hitPlayerType)
    {
        SoundManager.Instance.PlayHitPlayer(hitPlayerType);
    }
        
    private void ThrowGrenade(bool isMyGrenade)
    {
        // Someone else's grenade plays the drop cue at once; the local player's grenade plays it
        // 0.4 s later.
        if (isMyGrenade == false)
        {
            SoundManager.Instance.PlayGrenadeDrop();
        }
        else
        {
            DOVirtual.DelayedCall(0.4f, () => SoundManager.Instance.PlayGrenadeDrop());
        }
    }
}
