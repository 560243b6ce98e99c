/*
 * Tracks the armor upgrades the player owns and can buy, and drives each upgrade through start,
 * optional paid speed-up, and finish. The constructor builds one entry per owned upgrade plus a
 * level-0 entry for each upgrade type not yet bought, then computes display values and states from
 * the player data. A start request debits soft money and waits for the network reply, while a
 * one-second timer tick counts down the single pending upgrade and prices its speed-up. Force and
 * finish update the player data locally, then send the request, and on success replace the entry
 * with the next level. A second upgrade picked while one is pending is queued and started once the
 * pending one is forced or finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;

public class ArmorUpgradesModel
{
    #region Save and Loaded in file
    private PlayerLobbyModel _playerLobbyModel;
    private INetworkProvider _networkProvider;
    private IPlayerEntity _playerEntity;
    private IStaticData _staticData;
    private ITickable _timers;
    private IShopEntity _shop;
    private ArmorLobbyModel _armorLobbyModel;

    #endregion

    #region Events

    /// <summary>
    /// Each event starts as an empty delegate, so it can be raised with no listener check until
    /// Reset sets it to null.
    /// </summary>
    public event Action<ArmorUpgradeModelData> ActionUpdateTimeArmorUpgrade = delegate { };
    public event Action<string> ActionSetupArmorUpgrade = delegate { };
    public event Action<string> ActionEndArmorUpgrade = delegate { };
    public event Action<string> ActionFinishArmorUpgrade = delegate { };
    public event Action<ArmoryUpgradesBalanceData> ActionStartArmorUpgrade = delegate { };
    public event Action<int> ActionErrorResult = delegate { };
    public event Action<int> ActionUpgradeStartOther = delegate { };
    public event Action ActionUpdatePlayerDataArmorUpgrade = delegate { };
    public event Action<List<ArmorUpgradeModelData>, PoolPoint> ActionLoadUpgrade = delegate { };

    public event Action ActionTutorialStartUpgrade = delegate { };
    public event Action ActionTutorialForceUpgrade = delegate { };
    public event Action ActionTutorialFinishUpgrade = delegate { };
    #endregion
    /// <summary>
    /// Mutable player record shared with the player entity; upgrade id, target armor and end time
    /// are read from it and written to it.
    /// </summary>
    private CustomPlayerDatas _playerData = default;
    
    /// <summary>
    /// Current server time minus the pending upgrade's end time: negative while it runs, zero or
    /// positive once it is done. It stays 0 when nothing is pending.
    /// </summary>
    private long _timeUpgradesArmor;
    /// <summary>
    /// Speed-up price held from the debit until the force reply, so analytics can report it;
    /// cleared after the reply.
    /// </summary>
    private int _costForce;
    /// <summary>
    /// Entry whose nextData is the upgrade now pending; null when none is pending.
    /// </summary>
    private ArmorUpgradeModelData _currentArmorUpgrade;
    /// <summary>
    /// One entry per armor and upgrade type, covering both owned levels and level-0 placeholders.
    /// </summary>
    public List<ArmorUpgradeModelData> _upgradesList = new List<ArmorUpgradeModelData>();
    /// <summary>
    /// Gates the per-second countdown; set when an upgrade starts or is found pending at load,
    /// cleared after force or finish.
    /// </summary>
    private bool _isTickableUpgrade;

    /// <summary>
    /// Upgrade id queued while another upgrade is pending; started from the force or finish success
    /// handler.
    /// </summary>
    private string _idUpgradeStartLater = string.Empty;

    public ArmorUpgradesModel(INetworkProvider networkProvider, IPlayerEntity playerEntity, IStaticData staticData, ITickable timers, IShopEntity shop, PlayerLobbyModel playerLobbyModel, ArmorLobbyModel armorLobbyModel)
    {
        _networkProvider = networkProvider;
        _playerEntity = playerEntity;
        _staticData = staticData;
        _timers = timers;
        _shop = shop;
        _playerLobbyModel = playerLobbyModel;
        _playerData = _playerEntity.GetData();
        _armorLobbyModel = armorLobbyModel;
        // Read before the entries are built, so the pending entry can be matched against the saved
        // id.
        string playerArmoryUpgrade = _playerData.armoryUpgrade;

        // Builds the entries, computes their values, then picks the entry whose next level is the
        // saved pending id; with several matches the last one wins.
        FillAllUprgades();
        CheckStateUpgrades();
        FillValuesUpgrade();

        foreach (var item in _upgradesList)
        {
            if (item.nextData != null && item.nextData.id == playerArmoryUpgrade)
            {
                _currentArmorUpgrade = item;
            }
        }

        // The tick handler returns early unless _isTickableUpgrade is set, so subscribing while
        // nothing is pending is harmless.
        _timers.ActionTickOneSecond += UpdateTimeUpgrades;
        UpdatePlayerDataArmorUpgrade();
        _isTickableUpgrade = !string.IsNullOrEmpty(_playerData.armoryUpgrade);

        if (!string.IsNullOrEmpty(_playerData.armoryUpgrade))
        {
            // Example: end time 1300 and server time 1000 give -300, so UpgradeArmorIsOn is true
            // right after loading.
            _timeUpgradesArmor = _timers.GetServerTimeSeconds() - _playerData.armoryUpgradeTime;
        }
    }

    /// <summary>
    /// Detaches from the timer tick, drops the listed event listeners and empties the entry list.
    /// </summary>
    public void Reset()
    {
        _timers.ActionTickOneSecond -= UpdateTimeUpgrades;

        ActionUpdateTimeArmorUpgrade = null;
        ActionSetupArmorUpgrade = null;
        ActionEndArmorUpgrade = null;
        ActionStartArmorUpgrade = null;
        ActionErrorResult = null;
        ActionUpgradeStartOther = null;
        ActionUpdatePlayerDataArmorUpgrade = null;
        ActionLoadUpgrade = null;
        ActionTutorialStartUpgrade = null;
        ActionTutorialForceUpgrade = null;
        ActionTutorialFinishUpgrade = null;

        _currentArmorUpgrade = null;
        _upgradesList.Clear();
    }

    #region Static Function
    /// <summary>
    /// Sends the entries of the armor now shown in the lobby to the view, but only when the player
    /// owns that armor.
    /// </summary>
    public void ChangeArmor(PoolPoint poolPoints)
    {
        if(poolPoints == null || poolPoints.ListPointData == null)
        {
            return;
        }

        if (_playerData.armory.Exists(f=>f.armorId == _armorLobbyModel.GetCurrentArmor().idArmor))
        {
            foreach (var item in _upgradesList)
            {
                // Every entry is tagged, not only those of the current armor.
                item.values.typeTarget = "armor";
            }

            ActionLoadUpgrade(_upgradesList.FindAll(f => f.target == _armorLobbyModel.GetCurrentArmor().idArmor), poolPoints);
        }
    }

    private bool _isGetAnswerStartUpgrade = true;

    /// <summary>
    /// Appends one entry per upgrade id on each owned armor: currentData is that level and nextData
    /// is the same type on the same armor at level + 1. nextData is null at max level. Unknown ids
    /// are logged and skipped. The list is not cleared first.
    /// </summary>
    public void FillAllUprgades()
    {
        var allUpgrades = _staticData.GetUpgradeArmorData().ToList();
        foreach (var armor in _playerData.armory)
        {
            foreach (var playerUpgrade in armor.upgrades)
            {
                var upgradeStatic = allUpgrades.Find(f => f.id == playerUpgrade);
                if (upgradeStatic == null)
                {
                    Debug.LogErrorFormat("Upgrade armor [{0}] not found in data", playerUpgrade);
                    continue;
                }

                _upgradesList.Add(new ArmorUpgradeModelData
                {
                    numberUpgrade = _upgradesList.Count,
                    idUpgrade = upgradeStatic.id,
                    target = upgradeStatic.armoryName,
                    currentData = _staticData.GetUpgradeArmorDataFromID(upgradeStatic.id),
                    nextData = allUpgrades.Find(f => f.type == upgradeStatic.type && f.armoryName == upgradeStatic.armoryName && f.lvl == upgradeStatic.lvl + 1),
                    type = Utils.ParseEnum<UpgradeTypes>(upgradeStatic.type, UpgradeTypes.damage),
                    levelUpgrade = upgradeStatic.lvl,
                    values = new UpgradeValueData()
                });
            }
        }
        // Level-0 entries are added after the owned ones, so they are only created for types with
        // no owned level.
        FillFirstLevelUpgrades();
        CheckStateUpgrades();
    }

    /// <summary>
    /// Adds a level-0 entry (currentData null, nextData the level-1 record) for each level-1
    /// upgrade of an owned armor, unless an entry of that armor and type already exists.
    /// </summary>
    private void FillFirstLevelUpgrades()
    {
        var allUpgrades = _staticData.GetUpgradeArmorData().ToList();
        var arrayUpgradesStatic = allUpgrades.FindAll(f => f.lvl == 1);

        foreach (var upgrade in arrayUpgradesStatic)
        {
            var armorFind = _playerData.armory.Find(f => f.armorId == upgrade.armoryName);
            if (armorFind != null)
            {
                // Compares the parsed enum's name with the raw type text, so the check only
                // matches when the data's type string equals the enum name exactly.
                if (!_upgradesList.Exists(f=>f.type.ToString() == upgrade.type && f.target == upgrade.armoryName))
                {
                    _upgradesList.Add(new ArmorUpgradeModelData
                    {
                        numberUpgrade = _upgradesList.Count,
                        idUpgrade = upgrade.id,
                        target = upgrade.armoryName,
                        currentData = null,
                        nextData = upgrade,
                        type = Utils.ParseEnum<UpgradeTypes>(upgrade.type, UpgradeTypes.damage),
                        levelUpgrade = 0,
                        values = new UpgradeValueData()
                    });
                }
            }
        }
    }

    /// <summary>
    /// Adds level-0 entries for every level-1 upgrade of a newly gained armor, computes their
    /// values, refreshes states and reloads the view for the armor now shown.
    /// </summary>
    public void AddUpgradesForNewArmor(string idArmor)
    {
        ArmoryBalanceData dataArmor = _staticData.GetArmorDataFromID(idArmor);
        var allUpgrades = _staticData.GetUpgradeArmorData().ToList();
        var arrayUpgradesStatic = allUpgrades.FindAll(f => f.lvl == 1 && f.armoryName == dataArmor.id);

        foreach (var upgrade in arrayUpgradesStatic)
        {
            _upgradesList.Add(new ArmorUpgradeModelData
            {
                numberUpgrade = _upgradesList.Count,
                idUpgrade = upgrade.id,
                target = upgrade.armoryName,
                currentData = null,
                nextData = upgrade,
                type = Utils.ParseEnum<UpgradeTypes>(upgrade.type, UpgradeTypes.damage),
                levelUpgrade = 0,
                values = new UpgradeValueData()
            });
            // Last() is the entry just added, so each new entry gets its values at once.
            FormulaUpgrades(_upgradesList.Last());
        }
        UpdatePlayerDataArmorUpgrade();
        ChangeArmor(_armorLobbyModel.GetCurrentArmor().poolPoint);
    }

    /// <summary>
    /// Derives each entry's state from the player's pending upgrade. With nothing pending, every
    /// entry that has a next level is Show and maxed entries are None. With one pending, maxed
    /// entries are Good on the target armor and None elsewhere. Other entries are Good on the
    /// target armor and Show elsewhere. The pending entry itself is Force before its end time and
    /// Finish at or after it.
    /// </summary>
    private void CheckStateUpgrades()
    {
        foreach (var item in _upgradesList)
        {
            if (string.IsNullOrEmpty(_playerData.armoryUpgrade))
            {
                item.state = item.nextData != null ? TypeStateUpgrades.Show : TypeStateUpgrades.None;
                continue;
            }

            if (item.nextData == null)
            {
                item.state = _playerData.armoryUpgradeTargetId == item.target ? TypeStateUpgrades.Good : TypeStateUpgrades.None;
                continue;
            }

            if (_playerData.armoryUpgrade != item.nextData.id)
            {
                item.state = _playerData.armoryUpgradeTargetId == item.target ? TypeStateUpgrades.Good : TypeStateUpgrades.Show;
                continue;
            }

            // Example: end 1300 at server time 1299 gives Force; at 1300 the check fails and the
            // state is Finish.
            if (_playerData.armoryUpgradeTime > _timers.GetServerTimeSeconds())
            {
                item.state = TypeStateUpgrades.Force;
                continue;
            }

            item.state = TypeStateUpgrades.Finish;
        }
    }
    #endregion

    #region Values Calculation
    /// <summary>
    /// Recomputes display values for every entry, not only one armor.
    /// </summary>
    private void FillValuesUpgrade()
    {
        foreach (var item in _upgradesList)
        {
            FormulaUpgrades(item);
        }
    }

    /// <summary>
    /// Fills an entry's values from the armor's static base data; types with no case here keep
    /// default values. A missing armor record is logged and leaves the values unset.
    /// </summary>
    private void FormulaUpgrades(ArmorUpgradeModelData upgrade)
    {
        ArmoryBalanceData armorPlayer = _staticData.GetArmorDataFromID(upgrade.target);
        if (armorPlayer == null)
        {
            Debug.LogError("Not found armor for upgrade: " + upgrade.target);
            return;
        }

        switch (upgrade.type)
        {
            case UpgradeTypes.invis:
                FormulaInviz(upgrade, armorPlayer);
                break;
            case UpgradeTypes.antihead:
                FormulaAntihead(upgrade, armorPlayer);
                break;
            case UpgradeTypes.health:
                FormulaHealth(upgrade, armorPlayer);
                break;
            case UpgradeTypes.armor:
                FormulaProtection(upgrade, armorPlayer);
                break;
        }        
    }

    private void FormulaProtection(ArmorUpgradeModelData upgrade, ArmoryBalanceData armorPlayer)
    {
        UpgradeValueData values = upgrade.values;

        // With no level bought, the lobby model supplies the current protection, and the next
        // value is the level-1 bonus plus the armor base. At max level nextValue is not set and
        // maxValue mirrors currentValue.
        values.currentValue = upgrade.currentData != null ? FormulaUpgradeProtection(upgrade.currentData, armorPlayer) : (int)_armorLobbyModel.ValueProtection(upgrade.target);
        if (upgrade.nextData != null)
        {
            values.nextValue = FormulaUpgradeProtection(upgrade.nextData, armorPlayer);
            values.costStart = upgrade.nextData.moneyPrice;
            values.time = upgrade.nextData.timeout;
        }
        else
        {
            values.maxValue = values.currentValue;
        }
    }

    private int FormulaUpgradeProtection(ArmoryUpgradesBalanceData upgrade, ArmoryBalanceData armorPlayer)
    {
        // Example: an upgrade bonus of 5 on an armor base of 20 shows 25.
        return upgrade.armory + armorPlayer.armory;
    }

    private void FormulaHealth(ArmorUpgradeModelData upgrade, ArmoryBalanceData armorPlayer)
    {
        UpgradeValueData values = upgrade.values;
        values.currentValue = upgrade.currentData != null ? FormulaUpgradeHealth(upgrade.currentData, armorPlayer) : (int)_armorLobbyModel.ValueHealth(upgrade.target);
        // The battle setting maxHp is added to both values, so displayed health includes that
        // setting. Example: maxHp 100, armor hp 20 and upgrade hp 10 give a next value of 130.
        values.currentValue += _staticData.GetSettings().battle.maxHp;
        if (upgrade.nextData != null)
        {
            values.nextValue = FormulaUpgradeHealth(upgrade.nextData, armorPlayer);
            values.nextValue += _staticData.GetSettings().battle.maxHp;
            values.costStart = upgrade.nextData.moneyPrice;
            values.time = upgrade.nextData.timeout;
        }
        else
        {
            values.maxValue = values.currentValue;
        }
    }

    private int FormulaUpgradeHealth(ArmoryUpgradesBalanceData upgrade, ArmoryBalanceData armorPlayer)
    {
        return upgrade.hp + armorPlayer.hp;
    }

    private void FormulaInviz(ArmorUpgradeModelData upgrade, ArmoryBalanceData armorPlayer)
    {
        UpgradeValueData values = upgrade.values;
        values.currentValue = upgrade.currentData != null ? FormulaUpgradeInviz(upgrade.currentData, armorPlayer) : _armorLobbyModel.ValueInviz(upgrade.target);
        // Both invisibility values are scaled by 0.001 before display.
        values.currentValue *= 0.001f;

        if (upgrade.nextData != null)
        {
            values.nextValue = FormulaUpgradeInviz(upgrade.nextData, armorPlayer);
            values.nextValue *= 0.001f;
            values.costStart = upgrade.nextData.moneyPrice;
            values.time = upgrade.nextData.timeout;
        }
        else
        {
            values.maxValue = values.currentValue;
        }
    }

    private float FormulaUpgradeInviz(ArmoryUpgradesBalanceData upgrade, ArmoryBalanceData armorPlayer)
    {
        return upgrade.invisible + armorPlayer.invisible;
    }

    private void FormulaAntihead(ArmorUpgradeModelData upgrade, ArmoryBalanceData armorPlayer)
    {
        UpgradeValueData values = upgrade.values;
        values.currentValue = upgrade.currentData != null ? FormulaUpgradeAntihead(upgrade.currentData, armorPlayer) : _armorLobbyModel.ValueAntihead(upgrade.target);
        // Converts head protection into a percentage of the extra head damage. Example:
        // headDamageScale 2 and a summed protection of 0.25 give 0.25 / (2 - 1) * 100 = 25.
        values.currentValue = (values.currentValue / (_staticData.GetSettings().battle.headDamageScale - 1)) * 100;

        if (upgrade.nextData != null)
        {
            values.nextValue = FormulaUpgradeAntihead(upgrade.nextData, armorPlayer);
            values.nextValue = (values.nextValue / (_staticData.GetSettings().battle.headDamageScale - 1)) * 100;
            values.costStart = upgrade.nextData.moneyPrice;
            values.time = upgrade.nextData.timeout;
        }
        else
        {
            values.maxValue = values.currentValue;
        }
    }

    private float FormulaUpgradeAntihead(ArmoryUpgradesBalanceData upgrade, ArmoryBalanceData armorPlayer)
    {
        return upgrade.headshotProtect + armorPlayer.headshotProtect;
    }

    #endregion

    #region Metods Click Btn ==============================================================

    #region Start Upgrade

    /// <summary>
    /// Id of the upgrade whose start request is in flight; the success handler matches entries
    /// against it, and every failure path clears it.
    /// </summary>
    private string startedUpgrade = string.Empty;

    /// <summary>
    /// Starts a timed upgrade of the active armor. The guard flag blocks a second request until a
    /// reply arrives or validation fails, and every early return resets it. The tutorial event
    /// fires before any check.
    /// </summary>
    public void StartArmorUpgrade(string upgrade)
    {
        if (!_isGetAnswerStartUpgrade)
        {
            return;
        }
        _isGetAnswerStartUpgrade = false;

        ActionTutorialStartUpgrade();

        ArmoryUpgradesBalanceData staticData = _staticData.GetUpgradeArmorDataFromID(upgrade);
        if (staticData == null)
        {
            Debug.LogError("Upgrade armor is not found: " + upgrade);
            ResetIsGetAnswerStartUpgrade();
            startedUpgrade = string.Empty;
            return;
        }

        if (_playerData == null)
        {
            Debug.LogError("PlayerData is null");
            ResetIsGetAnswerStartUpgrade();
            startedUpgrade = string.Empty;
            return;
        }

        if (staticData.armoryName != _playerData.armoryActive)
        {
            Debug.LogErrorFormat("Upgrade armor {0} does not match armorActive {1}", staticData.armoryName, _playerData.armoryActive);
            ResetIsGetAnswerStartUpgrade();
            startedUpgrade = string.Empty;
            return;
        }

        bool isDebitMoney = true;
        // The ref flag reports whether the soft money debit went through; when it did not, the
        // start is abandoned before any network call.
        _playerLobbyModel.DebitMoney(staticData.moneyPrice,
            AnalyticsItemType.purchaseArmorUpgrade, _playerData.armoryActive, ref isDebitMoney);
        if (!isDebitMoney)
        {
            ResetIsGetAnswerStartUpgrade();
            startedUpgrade = string.Empty;
            return;
        }

        startedUpgrade = staticData.id;

        // The target armor is stored before the request, so the success handler can filter entries
        // by it and the error handler can clear it.
        _playerData.SetArmoryUpgradeTargetId(_playerData.armoryActive);
        // One-shot subscription; the handlers remove themselves when the response arrives.
        _networkProvider.EventsAgregator.StartUpgradeArmoryEvent.ResponseSuccess += SucсessStartArmorUpgrade;
        _networkProvider.EventsAgregator.StartUpgradeArmoryEvent.ResponseError += ErrorStartArmorUpgrade;
        _networkProvider.StartUpgradeArmory(upgrade);

        // Sound and analytics run right after the request is sent, not when the reply arrives.
        MonoBehaviourSingleton<SoundManager>.Instance.PlayUpgradeStart();

        CustomEventDelegate.OnEvent(new CEAnalytics()
        {
            EventName = AnalyticsEventName.ArmorUpgrades_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>()
                        {
                            {upgrade, "startUpgrade"}
                        },
            EventValue = staticData.moneyPrice
        });
    }

    /// <summary>
    /// Handles the start reply by detaching both one-shot handlers first, since either reply ends
    /// the request. A nonzero result is passed to ActionErrorResult.
    /// </summary>
    private void SucсessStartArmorUpgrade(int result, long timeEndUpgrade)
    {
        ResetIsGetAnswerStartUpgrade();

        _networkProvider.EventsAgregator.StartUpgradeArmoryEvent.ResponseSuccess -= SucсessStartArmorUpgrade;
        _networkProvider.EventsAgregator.StartUpgradeArmoryEvent.ResponseError -= ErrorStartArmorUpgrade;
        if (result != 0)
        {
            ActionErrorResult(result);
            return;
        }

        if (!string.IsNullOrEmpty(startedUpgrade))
        {
            foreach (var item in _upgradesList)
            {
                if (item.target != _playerData.armoryUpgradeTargetId) continue;

                // An entry matches when either its next or its current level is the started id;
                // the end time is taken from nextData.timeout.
                if ((item.nextData != null && item.nextData.id == startedUpgrade) || (item.currentData != null && item.currentData.id == startedUpgrade))
                {
                    _currentArmorUpgrade = item;
                    long nowTimeSeconds = _timers.GetServerTimeSeconds();
                    // Example: timeout 300 at server time 1000 stores end 1300 and sets
                    // _timeUpgradesArmor to -300, so timeleft becomes 300 and the speed-up is
                    // priced for 300 seconds.
                    long endTimeUpgradeInSeconds = nowTimeSeconds + _currentArmorUpgrade.nextData.timeout;

                    _playerData.SetArmoryUpgradeTime(endTimeUpgradeInSeconds);

                    _timeUpgradesArmor = nowTimeSeconds - endTimeUpgradeInSeconds;
                    _currentArmorUpgrade.values.costForce = CalculateForceUpgradeCost(-_timeUpgradesArmor);
                    _currentArmorUpgrade.values.timeleft = -_timeUpgradesArmor;

                    item.state = TypeStateUpgrades.Force;
                    ActionUpdateTimeArmorUpgrade(_currentArmorUpgrade);
                    // Saving the pending id lets the tick handler and UpgradeArmorIsOn /
                    // UpgradeArmorIsFinish see the upgrade.
                    _playerData.SetArmorUpgrade(item.nextData.id);
                    _isTickableUpgrade = true;
                }
                else
                {
                    // Other entries of the target armor are set to None here, then recomputed from
                    // player data by UpdatePlayerDataArmorUpgrade below.
                    item.state = TypeStateUpgrades.None;
                }
            }
            if (_currentArmorUpgrade == null)
            {
                Debug.LogError("Upgrade armor is not found: " + startedUpgrade);
                return;
            }
            startedUpgrade = string.Empty;
            ActionStartArmorUpgrade(_currentArmorUpgrade.nextData);
            UpdatePlayerDataArmorUpgrade();
        }
        else
        {
            Debug.LogError("ArmorUpgrade is empty, but the server sent a positive response");
        }
    }

    /// <summary>
    /// An error reply clears the success handler without calling it, so the start is undone here:
    /// the pending-request guard is released and the target set before the request is cleared.
    /// </summary>
    private void ErrorStartArmorUpgrade(int result, IResponse response)
    {
        _networkProvider.EventsAgregator.StartUpgradeArmoryEvent.ResponseError -= ErrorStartArmorUpgrade;
        ResetIsGetAnswerStartUpgrade();
        startedUpgrade = string.Empty;
        _playerData.SetArmoryUpgradeTargetId(string.Empty);
    }

    /// <summary>
    /// Rebuilds one armor's entries from its owned upgrade ids, then re-adds missing level-0
    /// entries and recomputes values for every entry before refreshing states.
    /// </summary>
    public void RefillUpgradesForArmor(string armorId)
    {
        var allStaticDataUpgrades = _staticData.GetUpgradeArmorData().ToList();

        CustomPlayerDataArmor armorData = _playerData.armory.Find(a => a.armorId == armorId);
        if (armorData == null)
        {
            Debug.LogErrorFormat("RefillUpgradesForArmor. Error: not armor weapon: {0} in custom player's data", armorId);
            return;
        }

        _upgradesList.RemoveAll(u => u.target == armorId);

        foreach (var playerUpgrade in armorData.upgrades)
        {
            var upgradeStatic = allStaticDataUpgrades.Find(f => f.id == playerUpgrade);
            if (upgradeStatic == null)
            {
                Debug.LogErrorFormat("Upgrade armor [{0}] not found in data", playerUpgrade);
                continue;
            }
            // Unparseable types fall back to health here, while the other entry builders fall back
            // to damage; numberUpgrade is left at its default.
            UpgradeTypes type = Utils.ParseEnum<UpgradeTypes>(upgradeStatic.type, UpgradeTypes.health);
            _upgradesList.Add(new ArmorUpgradeModelData
            {
                idUpgrade = upgradeStatic.id,
                target = upgradeStatic.armoryName,
                currentData = _staticData.GetUpgradeArmorDataFromID(upgradeStatic.id),
                nextData = allStaticDataUpgrades.Find(f => f.type == upgradeStatic.type && f.armoryName == upgradeStatic.armoryName && f.lvl == upgradeStatic.lvl + 1),
                type = type,
                levelUpgrade = upgradeStatic.lvl,
                values = new UpgradeValueData()
            });
        }

        FillFirstLevelUpgrades();
        FillValuesUpgrade();
        UpdatePlayerDataArmorUpgrade();
    }
    #endregion

    #region Start Upgrade -> Later

    /// <summary>
    /// Called when a start is picked while another upgrade is pending. It queues the id, then
    /// either offers to speed up the running one by raising its current price, or completes the
    /// finished one at once. With nothing pending, only the id is stored.
    /// </summary>
    public void StartArmorUpgradeLater(string upgrade)
    {
        if (!_isGetAnswerStartUpgrade)
        {
            return;
        }

        _idUpgradeStartLater = upgrade;
        if (UpgradeArmorIsOn())
        {
            // The price is computed from the stored end time rather than the cached offset.
            // Example: end 1300 at server time 1200 prices 100 seconds.
            ActionUpgradeStartOther(CalculateForceUpgradeCost(_playerData.armoryUpgradeTime - _timers.GetServerTimeSeconds()));
        }
        else if (UpgradeArmorIsFinish())
        {
            ApplyStartArmorUpgradeLater();
        }
    }

    /// <summary>
    /// Completes the pending upgrade by paying or by finishing; the queued id is then started from
    /// the matching success handler.
    /// </summary>
    public void ApplyStartArmorUpgradeLater()
    {
        if (UpgradeArmorIsOn())
        {
            ForceArmorUpgrade();
        }
        else if (UpgradeArmorIsFinish())
        {
            FinishArmorUpgrade();
        }
    }

    #endregion

    #region Force Upgrade

    /// <summary>
    /// Pays to end the pending upgrade early. The player data is updated before the request: the
    /// previous level of that type is removed, the pending id is added to the target armor, the
    /// target is cleared and the end time is set to now. The rest of the work happens in the
    /// success handler.
    /// </summary>
    public void ForceArmorUpgrade()
    {
        ActionTutorialForceUpgrade();

        string nextUpgrade = _playerData.armoryUpgrade;
        string idTargetArmor = _playerData.armoryUpgradeTargetId;

        if (_playerData == null)
        {
            Debug.LogError("PlayerData is null");
            return;
        }
        if (string.IsNullOrEmpty(nextUpgrade) || string.IsNullOrEmpty(idTargetArmor))
        {
            Debug.LogError("PlayerData does not contain upgrade information");
            return;
        }

        ArmoryUpgradesBalanceData staticData = _staticData.GetUpgradeArmorDataFromID(nextUpgrade);
        if (staticData == null)
        {
            Debug.LogError("Upgrade armor is not found: " + nextUpgrade);
            return;
        }

        // The active-armor check is skipped when a start is queued, because the pending upgrade
        // may belong to another armor than the one being upgraded next.
        if (staticData.armoryName != _playerData.armoryActive && string.IsNullOrEmpty(_idUpgradeStartLater))
        {
            Debug.LogErrorFormat("Upgrade armor {0} does not match armorActive {1}", staticData.armoryName, _playerData.armoryActive);
            return;
        }

        long endUpgradeTimestep = _playerData.armoryUpgradeTime;
        long nowTimestep = _timers.GetServerTimeSeconds();
        // At or after the end time there is nothing to speed up; FinishArmorUpgrade handles that
        // case.
        if (nowTimestep >= endUpgradeTimestep)
        {
            Debug.LogError("Upgrade armor is already done: " + nextUpgrade);
            return;
        }


        // Priced from the exact seconds left, computed at this moment rather than read from the
        // per-tick cached cost.
        _costForce = CalculateForceUpgradeCost(endUpgradeTimestep - nowTimestep);

        bool isDebitReal = true;
        // Charged in premium currency; the ref flag reports whether the debit went through.
        _playerLobbyModel.DebitReal(_costForce,
            AnalyticsItemType.purchaseArmorForceUpgrade, idTargetArmor, ref isDebitReal);
        if (!isDebitReal)
        {
            return;
        }


        FindAndRemovPreviousArmorUpgrade(staticData);

        _playerEntity.AddArmorUpgrade(idTargetArmor, _playerData.armoryUpgrade);
        _playerData.SetArmoryUpgradeTargetId(string.Empty);
        _playerData.SetArmoryUpgradeTime(_timers.GetServerTimeSeconds());

        MonoBehaviourSingleton<SoundManager>.Instance.PlayUpgradeStart();

        _networkProvider.EventsAgregator.ForceUpgradeArmoryEvent.ResponseSuccess += SuccsessForceArmorUpgrade;
        _networkProvider.ForceUpgradeArmory();
    }

    /// <summary>
    /// Handles the force reply. On success it reads _currentArmorUpgrade for the target and the
    /// analytics id, so that field must still point at the pending entry. It then replaces the
    /// entry with the next level, refreshes states and starts any queued upgrade.
    /// </summary>
    private void SuccsessForceArmorUpgrade(int result)
    {
        _networkProvider.EventsAgregator.ForceUpgradeArmoryEvent.ResponseSuccess -= SuccsessForceArmorUpgrade;
        if (result != 0)
        {
            ActionErrorResult(result);
            _costForce = 0;
            return;
        }

        string targetArmor = _currentArmorUpgrade.target;

        // Labels the analytics event by whether the premium balance is above zero after the debit.
        AnalyticsResoucesCurrency currency = _playerData.resource_real > 0 ? AnalyticsResoucesCurrency.premium : AnalyticsResoucesCurrency.soft;

        CustomEventDelegate.OnEvent(new CEAnalytics()
        {
            EventName = AnalyticsEventName.ArmorUpgradesForce_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>()
                        {
                            {_currentArmorUpgrade.nextData.id, currency.ToString()}
                        },
            EventValue = _costForce
        });
        _isTickableUpgrade = false;

        // Resets the target armor's entries to Show before LevelUpUpgrades swaps in the new level
        // and the state refresh recomputes them.
        foreach (var item in _upgradesList)
        {
            if (item.target != targetArmor) continue;
            item.state = TypeStateUpgrades.Show;
        }

        LevelUpUpgrades(_currentArmorUpgrade.nextData.id);

        _timeUpgradesArmor = 0;

        ActionSetupArmorUpgrade(targetArmor);
        UpdatePlayerDataArmorUpgrade();

        if (!string.IsNullOrEmpty(_idUpgradeStartLater))
        {
            StartArmorUpgrade(_idUpgradeStartLater);
            _idUpgradeStartLater = string.Empty;
        }

        _currentArmorUpgrade = null;
        _costForce = 0;
    }

    /// <summary>
    /// Converts seconds left into a premium price using tiers from the lobby settings. Each tier
    /// charges one unit per interval seconds up to its period, and time past the last tier uses the
    /// base interval. Example: tiers (60 s, 10), (600 s, 30) and (3600 s, 120) with 1000 s left
    /// give 60/10 + 540/30 + 400/120 = 27.3, rounded up to 28. With 30 s left the result is 30/10 =
    /// 3.
    /// </summary>
    private int CalculateForceUpgradeCost(long timeLeftSeconds)
    {
        float executionResult = 0f;
        // period & interval in seconds
        List<TimeBoostValue> listTimeBoost = _staticData.GetSettings().lobby.timeBoostValues;
        int baseInterval = _staticData.GetSettings().lobby.timeBoostBaseInterval;
        // The tier with the smallest period is the first tier; Min throws on an empty sequence, so
        // the settings must hold at least one tier.
        TimeBoostValue startPeriod = listTimeBoost.Find(f => f.period == listTimeBoost.Min(y => y.period));

        TimeBoostValue previousValue = startPeriod;
        if (timeLeftSeconds >= startPeriod.period)
        {
            // The differences are taken in list order through previousValue, so they add up to the
            // covered time only when the tiers are sorted by ascending period.
            foreach (var item in listTimeBoost)
            {
                if (timeLeftSeconds >= item.period)
                {
                    if (item.period == startPeriod.period)
                    {
                        executionResult += (float)item.period / (float)item.interval;
                        continue;
                    }
                    executionResult += (float)(item.period - previousValue.period) / (float)item.interval;
                    previousValue = item;
                }
            }

            // The part of the time beyond the last reached tier is charged at the interval of the
            // nearest tier above it.
            var moreList = listTimeBoost.FindAll(f => f.period > timeLeftSeconds);
            if (moreList.Count > 0)
            {
                var valueFind = moreList.Find(f=>f.period == moreList.Min(y=>y.period));
                if(valueFind != null)
                    executionResult += (float)(timeLeftSeconds - previousValue.period) / (float)valueFind.interval;
            }
            else
            {
                executionResult += (float)(timeLeftSeconds - previousValue.period) / (float)baseInterval;
            }
        }
        else
        {
            executionResult += (float)timeLeftSeconds / (float)startPeriod.interval;
        }

        // The price is rounded up to a whole unit, so any fraction of an interval costs a full
        // unit.
        float taskResult = Mathf.CeilToInt(executionResult);

        return Mathf.CeilToInt(taskResult);
    }
    #endregion

    #region Finish Upgrade

    /// <summary>
    /// Completes an upgrade whose end time has passed, with no payment. The player data is updated
    /// before the request: the previous level of that type is removed, the new id is added and the
    /// target is cleared. The end time is left unchanged.
    /// </summary>
    public void FinishArmorUpgrade()
    {
        ActionTutorialFinishUpgrade();

        string nextUpgrade = _playerData.armoryUpgrade;
        string idTargetArmor = _playerData.armoryUpgradeTargetId;

        if (_playerData == null)
        {
            Debug.LogError("PlayerData is null");
            return;
        }
        if (string.IsNullOrEmpty(nextUpgrade) || string.IsNullOrEmpty(idTargetArmor))
        {
            Debug.LogError("PlayerData does not contain upgrade information");
            return;
        }

        ArmoryUpgradesBalanceData staticData = _staticData.GetUpgradeArmorDataFromID(nextUpgrade);
        if (staticData == null)
        {
            Debug.LogError("Upgrade armor is not found: " + nextUpgrade);
            return;
        }

        if (staticData.armoryName != _playerData.armoryActive && string.IsNullOrEmpty(_idUpgradeStartLater))
        {
            Debug.LogErrorFormat("Upgrade armor {0} does not match armoryActive {1}", staticData.armoryName, _playerData.armoryActive);
            return;
        }

        if (_timers.GetServerTimeSeconds() < _playerData.armoryUpgradeTime)
        {
            Debug.LogError("Upgrade armor is not finished: " + nextUpgrade);
            return;
        }

        FindAndRemovPreviousArmorUpgrade(staticData);

        _playerEntity.AddArmorUpgrade(idTargetArmor, nextUpgrade);
        _playerData.SetArmoryUpgradeTargetId(string.Empty);

        _networkProvider.EventsAgregator.FinishUpgradeArmoryEvent.ResponseSuccess += SuccsessFinishArmorUpgrade;
        _networkProvider.FinishUpgradeArmory();
    }

    /// <summary>
    /// Handles the finish reply and mirrors the force handler: it reads _currentArmorUpgrade,
    /// replaces the entry with the next level, raises finish and setup for the target armor,
    /// refreshes states and starts any queued upgrade.
    /// </summary>
    private void SuccsessFinishArmorUpgrade(int result)
    {
        _networkProvider.EventsAgregator.FinishUpgradeArmoryEvent.ResponseSuccess -= SuccsessFinishArmorUpgrade;
        if (result != 0)
        {
            ActionErrorResult(result);
            return;
        }
        string targetArmor = _currentArmorUpgrade.target;

        CustomEventDelegate.OnEvent(new CEAnalytics()
        {
            EventName = AnalyticsEventName.ArmorUpgrades_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>()
                        {
                            {_currentArmorUpgrade.nextData.id, "finishUpgrade"}
                        },
            EventValue = 0
        });
        _isTickableUpgrade = false;

        foreach (var item in _upgradesList)
        {
            if (item.target != targetArmor) continue;
            item.state = TypeStateUpgrades.Show;
        }

        LevelUpUpgrades(_currentArmorUpgrade.nextData.id);

        _timeUpgradesArmor = 0;

        ActionFinishArmorUpgrade(targetArmor);
        ActionSetupArmorUpgrade(targetArmor);
        UpdatePlayerDataArmorUpgrade();

        if (!string.IsNullOrEmpty(_idUpgradeStartLater))
        {
            StartArmorUpgrade(_idUpgradeStartLater);
            _idUpgradeStartLater = string.Empty;
        }

        _currentArmorUpgrade = null;
    }
    #endregion

    #region Moving Upgrades

    /// <summary>
    /// Swaps the entry that was upgrading for a new one at the reached level, with a next level of
    /// lvl + 1, or None state when none exists. The new entry goes to the end of the list with
    /// numberUpgrade equal to its index, computes its values and asks the lobby model to update the
    /// armor.
    /// </summary>
    private void LevelUpUpgrades(string idNextUpgrade)
    {
        ArmorUpgradeModelData curUpgradeItem = null;
        foreach (var item in _upgradesList)
        {
            // With several entries sharing this next id, the last one is removed.
            if (item.nextData != null && item.nextData.id == idNextUpgrade)
            {
                curUpgradeItem = item;
            }
        }

        if (curUpgradeItem != null)
        {
            _upgradesList.Remove(curUpgradeItem);
        }

        var allUpgrades = _staticData.GetUpgradeArmorData().ToList();
        ArmoryUpgradesBalanceData newUpgrade = allUpgrades.Find(f => f.id == idNextUpgrade);
        if (newUpgrade != null)
        {
            var nextUpgrade = allUpgrades.Find(f => f.type == newUpgrade.type && f.armoryName == newUpgrade.armoryName && f.lvl == newUpgrade.lvl + 1);
            _upgradesList.Add(new ArmorUpgradeModelData
            {
                numberUpgrade = _upgradesList.Count,
                idUpgrade = newUpgrade.id,
                target = newUpgrade.armoryName,
                currentData = _staticData.GetUpgradeArmorDataFromID(newUpgrade.id),
                nextData = nextUpgrade,
                type = Utils.ParseEnum<UpgradeTypes>(newUpgrade.type, UpgradeTypes.damage),
                levelUpgrade = newUpgrade.lvl,
                values = new UpgradeValueData(),
                state = nextUpgrade == null ? TypeStateUpgrades.None : TypeStateUpgrades.Show
            });
            var lastUpgrade = _upgradesList.Last();
            lastUpgrade.values.typeTarget = "armor";
            FormulaUpgrades(lastUpgrade);
            _armorLobbyModel.CorrectValues(newUpgrade.armoryName);
        }
        else
        {
            Debug.LogError("newUpgrade is null");
        }
    }

    /// <summary>
    /// Removes from the target armor's owned ids the first one of the same type as the new upgrade,
    /// so only one level per type stays owned. At level 0 there is none, and nothing is removed.
    /// </summary>
    private void FindAndRemovPreviousArmorUpgrade(ArmoryUpgradesBalanceData upgradeItem)
    {
        string armorId = _playerData.armoryUpgradeTargetId;
        var armorData = _playerData.armory.Find(f=>f.armorId == armorId);
        var upgrades = armorData.upgrades;
        foreach (string item in upgrades)
        {
            var staticData = _staticData.GetUpgradeArmorDataFromID(item);
            string type = staticData.type;
            if (upgradeItem.type == type)
            {
                _playerData.RemoveArmorUpgrade(armorId, item);
                // Stopping at the first match removes at most one id per call.
                break;
            }
        }
    }

    #endregion


    #endregion

    /// <summary>
    /// Recomputes every entry's state from player data, then notifies listeners; most state changes
    /// end with this call.
    /// </summary>
    private void UpdatePlayerDataArmorUpgrade()
    {
        CheckStateUpgrades();
        ActionUpdatePlayerDataArmorUpgrade();
    }

    /// <summary>
    /// Runs once per second. While an upgrade is pending it refreshes the time offset, and for the
    /// armor now shown it updates the countdown and speed-up price, or marks the entry Finish.
    /// </summary>
    private void UpdateTimeUpgrades()
    {
        if (_playerData == null)
        {
            Debug.LogError("Player informantion not found");
            return;
        }

        if (!_isTickableUpgrade)
        {
            return;
        }

        if (!string.IsNullOrEmpty(_playerData.armoryUpgrade))
        {
            // Updated even when another armor is shown, so UpgradeArmorIsOn and
            // UpgradeArmorIsFinish stay current.
            _timeUpgradesArmor = _timers.GetServerTimeSeconds() - _playerData.armoryUpgradeTime;

            if (_playerData.armoryUpgradeTargetId != _armorLobbyModel.GetCurrentArmor().idArmor)
            {
                return;
            }
            // A positive value means the end time has already passed; once the entry is in the
            // Finish state no further ticks are sent. The end event fires on the first tick at or
            // after the end time.
            if (_timeUpgradesArmor > 0 && _currentArmorUpgrade.state == TypeStateUpgrades.Finish)
            {
                return;
            }

            // Example: end 1300 at tick 1299 gives -1, so timeleft is 1 and the price is
            // recomputed for 1 second.
            if (_timeUpgradesArmor < 0)
            {
                long absTimeSec = _timeUpgradesArmor * -1;
                _currentArmorUpgrade.values.costForce = CalculateForceUpgradeCost(absTimeSec);
                _currentArmorUpgrade.values.timeleft = absTimeSec;
                ActionUpdateTimeArmorUpgrade(_currentArmorUpgrade);
                return;
            }
            _currentArmorUpgrade.values.timeleft = 0;
            _currentArmorUpgrade.state = TypeStateUpgrades.Finish;
            ActionEndArmorUpgrade(_currentArmorUpgrade.target);
        }
    }

    #region Checking

    /// <summary>
    /// Relies on the offset from the last tick or start, so it can lag server time by up to one
    /// second.
    /// </summary>
    public bool UpgradeArmorIsOn()
    {
        return !string.IsNullOrEmpty(_playerData.armoryUpgrade) && _timeUpgradesArmor < 0;
    }

    public bool UpgradeArmorIsFinish()
    {
        return !string.IsNullOrEmpty(_playerData.armoryUpgrade) && _timeUpgradesArmor >= 0;
    }

    public bool UpgradeArmorIsForTarget(string idTargetArmor, string idUpgradeArmor)
    {
        return idUpgradeArmor == _playerData.armoryUpgrade && idTargetArmor == _playerData.armoryUpgradeTargetId;
    }

    #endregion

    #region Setters/Getters

    /// <summary>
    /// Returns the static record of the level being upgraded to, or null when nothing is pending.
    /// </summary>
    public ArmoryUpgradesBalanceData GetCurrentArmorUpgrade()
    {
        return _currentArmorUpgrade == null ? null : _currentArmorUpgrade.nextData;
    }

    #endregion

    /// <summary>
    /// Dispatches a click on an upgrade by the state of its entry. The entry whose current level is
    /// IdUpgrade is preferred; otherwise the one whose next level is idNextUpgrade is used, as for
    /// level-0 entries. Show starts the upgrade now when no target is set, or queues it otherwise.
    /// Force and Finish complete the pending upgrade.
    /// </summary>
    public void ClickUpgrade(string IdUpgrade, string idNextUpgrade)
    {
        if (string.IsNullOrEmpty(idNextUpgrade))
        {
            Debug.LogError("IsNullOrEmpty");
            return;
        }

        ArmorUpgradeModelData curUpgradeItem = null;
        ArmorUpgradeModelData nextUpgradeItem = null;
        foreach (ArmorUpgradeModelData item in _upgradesList)
        {
            if (item.currentData != null && item.currentData.id == IdUpgrade)
            {
                curUpgradeItem = item;
            }
            if (item.nextData != null && item.nextData.id == idNextUpgrade)
            {
                nextUpgradeItem = item;
            }
        }

        if (nextUpgradeItem == null)
        {
            Debug.LogErrorFormat("Next upgrade not found, but idNextUpgrade is not empty [{0}]", idNextUpgrade);
            return;
        }

        ArmorUpgradeModelData targetUpgrade = curUpgradeItem != null ? curUpgradeItem : nextUpgradeItem;
        if (targetUpgrade.state == TypeStateUpgrades.Show)
        {
            if (string.IsNullOrEmpty(_playerData.armoryUpgradeTargetId))
            {
                StartArmorUpgrade(nextUpgradeItem.nextData.id);
            }
            else
            {
                StartArmorUpgradeLater(nextUpgradeItem.nextData.id);
            }
        }
        else if (targetUpgrade.state == TypeStateUpgrades.Force)
        {
            ForceArmorUpgrade();
        }
        else if (targetUpgrade.state == TypeStateUpgrades.Finish)
        {
            FinishArmorUpgrade();
        }
    }

    /// <summary>
    /// Releases the start guard; also called from outside this class.
    /// </summary>
    public void ResetIsGetAnswerStartUpgrade()
    {
        _isGetAnswerStartUpgrade = true;
    }

    /// <summary>
    /// Returns a new list, so callers may change it without touching _upgradesList, though the
    /// entries themselves are shared.
    /// </summary>
    public List<ArmorUpgradeModelData> GetUpgradesArmor(string idArmor)
    {
        return _upgradesList.FindAll(f => f.target == idArmor);
    }
}
