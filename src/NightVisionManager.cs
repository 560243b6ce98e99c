/*
 * Switches the night-vision camera on when the local player's night-vision ability starts and off
 * when it finishes or the player dies. While it is on, each frame enemy ragdolls are asked to fade
 * into the night-vision look. Offline scenes have no network controller, so every RagDollTools in
 * the scene is used. Online, the live mobs from MobsManager are used, plus bodies of mobs that
 * died meanwhile. Start subscribes and hides the camera; OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Управление NV(NightVision)(прибор ночного видения), подсветка врагов в нем
/// </summary>
public class NightVisionManager : MonoBehaviour
{
    private PlayerPrefabController _playerPrefabController;
    private MobsManager _mobsManager;
    private bool _isActive;
    private IPlayerBattleModel _playerModel;
    /// <summary>
    /// MobsManager drops dead mobs from its list while their bodies stay for a few seconds, so
    /// DisableNVMode fades these off separately and then empties this list.
    /// </summary>
    private List<MobData> _deadMobsList = new List<MobData>();

    void Start()
    {
        _playerModel = GameEnvironment.Instance.BattleModel.PlayerModel;
        _playerPrefabController = BattleSceneManager.Instance.PlayerPrefabController;
        if (BattleSceneManager.Instance != null)
        {
            _mobsManager = BattleSceneManager.Instance.MobsManager;
        }
        
        RegisterActions();
        // The scanning effect and the night-vision camera start off until the ability is used.
        var scanings = _playerPrefabController.CameraNightVision.GetComponent<UBScanningsPE>();
        if (scanings)
        {
            scanings.enabled = false;
        }

        if (_playerPrefabController.CameraNightVision.activeInHierarchy)
        {
            _playerPrefabController.CameraNightVision.SetActive(false);
        }
    }

    private void RegisterActions()
    {
        _playerModel.ActionStartNightVision += OnStartNightVision;
        _playerModel.ActionFinishAbility += OnFinishNightVision;
        _playerModel.ActionDie += OnDie;
        if (_mobsManager != null)
        {
            _mobsManager.ActionEnemyDead += OnMobDead;
        }
    }

    /// <summary>
    /// Call from OnDestroy, or scene will not be unloaded
    /// </summary>
    private void UnregisterActions()
    {
        if (GameEnvironment.HasInstance && _playerModel != null)
        {
            _playerModel.ActionDie -= OnDie;
            _playerModel.ActionStartNightVision -= OnStartNightVision;
            _playerModel.ActionFinishAbility -= OnFinishNightVision;
        }

        if (_mobsManager != null)
        {
            _mobsManager.ActionEnemyDead -= OnMobDead;
        }
    }

    private void OnDestroy()
    {
        UnregisterActions();
    }

    private void OnStartNightVision(float nightVisionDuration)
    {
        EnableNVMode();
    }

    private void OnFinishNightVision(AbilityType abilityType)
    {
        // The finish event is shared by all abilities, so only NightVision turns the mode off.
        if (abilityType != AbilityType.NightVision)
        {
            return;
        }

        DisableNVMode();
    }

    private void OnMobDead(MobData mobData)
    {
        // Dead mobs are collected only if the player has night vision unlocked.
        if (!_playerModel.IsAbilityUnlocked(AbilityType.NightVision))
        {
            return;
        }

        _deadMobsList.Add(mobData);
    }

    private void OnDie(HitData obj)
    {
        if (!_playerModel.IsAbilityUnlocked(AbilityType.NightVision))
        {
            return;
        }

        DisableNVMode();
    }

    private void EnableNVMode()
    {
        Debug.Log("EnableNVMode");
        _isActive = true;
        _playerPrefabController.CameraNightVision.SetActive(true);
    }

    private void DisableNVMode()
    {
        Debug.Log("DisableNVMode");
        // Guarded by _isActive, so a second finish or a death while the mode is off does nothing.
        if (_isActive)
        {
            _isActive = false;
            _playerPrefabController.CameraNightVision.SetActive(false);

            if (NetController.Instance == null)
            {
                RagDollTools[] manikensArray = FindObjectsOfType<RagDollTools>();
                foreach (RagDollTools ragDoll in manikensArray)
                {
                    ragDoll.NVFadeOff();
                }
            }
            else
            {
                ReadOnlyCollection <MobData> mobs = _mobsManager.GetMobs();
                foreach (MobData midData in mobs)
                {
                    if (midData.ragDollTool != null)
                    {
                        midData.ragDollTool.NVFadeOff();
                    }
                }

                foreach (MobData deadMob in _deadMobsList)
                {
                    // A body may already be destroyed after its delay, so the object is checked
                    // first.
                    if (deadMob.playerGO != null && deadMob.ragDollTool != null)
                    {
                        deadMob.ragDollTool.NVFadeOff();
                    }
                }
                _deadMobsList.Clear();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only ragdolls in the AlreadyNoDisplay or ManifestedComplete state fade on. In the online
        // branch, mobs that are not visible are skipped first, so only ManifestedComplete ones
        // pass.
        if (_isActive)
        {
            if (NetController.Instance == null)
            {
                RagDollTools[] manikensArray = FindObjectsOfType<RagDollTools>();
                foreach (RagDollTools ragDoll in manikensArray)
                {
                    if (ragDoll.GetState() == RagDollTools.State.AlreadyNoDisplay ||
                        ragDoll.GetState() == RagDollTools.State.ManifestedComplete)
                    {
                        ragDoll.NVFadeOn();
                    }
                }
            }
            else
            {
                ReadOnlyCollection <MobData> mobs = _mobsManager.GetMobs();

                foreach (MobData midData in mobs)
                {
                    if (midData.isVisible == false)
                    {
                        continue;
                    }

                    if (midData.ragDollTool.GetState() == RagDollTools.State.AlreadyNoDisplay ||
                        midData.ragDollTool.GetState() == RagDollTools.State.ManifestedComplete)
                    {
                        midData.ragDollTool.NVFadeOn();
                    }
                }
            }
        }
    }
}
