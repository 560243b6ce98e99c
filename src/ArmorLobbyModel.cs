/*
 * Holds the lobby-side state of the armor screen: one ArmorLobbyData per static armor, which armor
 * is shown now, and purchases waiting on the server. The constructor builds that list from static
 * data and the player's owned armor, then picks the starting armor. It creates the upgrade and
 * camouflage sub-models, which receive this object, and fills the displayed stat values through
 * them. Clicks and swipes move the current armor through the rating-sorted list and raise events
 * for views. Purchases are debited locally, queued, sent to the network provider and finished when
 * the success response arrives; Reset detaches every subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class ArmorLobbyModel
{
    #region Events

    /// <summary>
    /// Each event starts with an empty handler, so Invoke is safe even when no view has subscribed.
    /// </summary>
    public event Action<float, float, UpgradeTypes> ActionHoverUpgrade = (a, b, c) => { };
    public event Action<string> ActionBoughtArmor = a => { };
    public event Action<ArmoryBalanceData> ActionChangeArmor = a => { };
    public event Action<FingerGestures.SwipeDirection, string> ActionStartFirstSwipeArmor = (a, b) => { };
    public event Action ActionRefillTabs = () => { };
    public event Action ActionSetArmor = () => { };

    #endregion

    #region Models

    /// <summary>
    /// Created in the constructor with this model passed in, and set to null by Reset; any method
    /// that uses them must not run after Reset.
    /// </summary>
    public ArmorUpgradesModel ArmorUpgradesModel;
    public ArmorCamouflageModel ArmorCamouflageModel;

    #endregion

    #region Fields

    private INetworkProvider _networkProvider;
    private IPlayerEntity _playerEntity;
    private IStaticData _staticData;
    private PlayerLobbyModel _playerLobbyModel;

    /// <summary>
    /// Replaced on every ActionUpdateData, so reads of armoryActive and armory always see the
    /// latest data pushed by the player entity.
    /// </summary>
    private CustomPlayerDatas _playerData;

    /// <summary>
    /// Points to an entry of _listArmor, not a copy, so changes made through the list are seen here
    /// too.
    /// </summary>
    private ArmorLobbyData _currentArmor;

    /// <summary>
    /// Armors whose buy request has been sent but not yet answered, in request order;
    /// OnSuccessBuyArmor takes from the front.
    /// </summary>
    private List<ArmoryBalanceData> _listWaitBuyArmor = new List<ArmoryBalanceData>();

    /// <summary>
    /// Sorted by ascending static rating, and swipe order and the click direction depend on that
    /// order; GetArmors returns this same instance.
    /// </summary>
    private List<ArmorLobbyData> _listArmor = new List<ArmorLobbyData>();

    #endregion

    #region

    public ArmorLobbyModel(INetworkProvider networkProvider, IPlayerEntity playerEntity, IStaticData staticData,
        ITickable timers, IShopEntity shop, PlayerLobbyModel playerLobbyModel)
    {
        Debug.Log("ArmorLobbyModel");

        _networkProvider = networkProvider;
        _playerEntity = playerEntity;
        _staticData = staticData;
        _playerLobbyModel = playerLobbyModel;
        _playerData = playerEntity.GetData();

        // The list must exist before a default armor can be found in it, and the sub-models are
        // built before FillValues because FillValues reads upgrades and camouflages from them.
        FillListArmor();
        SetDefaultCurrentArmor();

        ArmorUpgradesModel = new ArmorUpgradesModel(networkProvider, playerEntity, staticData, timers, shop,
            playerLobbyModel, this);
        ArmorCamouflageModel = new ArmorCamouflageModel(networkProvider, playerEntity, staticData, shop,
            playerLobbyModel, this);

        FillValues();

        // Subscriptions come last, after all state is built; Reset removes exactly these four.
        _networkProvider.EventsAgregator.BuyArmoryEvent.ResponseSuccess += OnSuccessBuyArmor;
        _playerEntity.ActionUpdateData += UpdatePlayerData;
        _playerEntity.ActionApplyArmorOutfit += OnApplyArmorOutfit;
        _playerEntity.ActionUnlockContent += OnUnlockContent;

    }

    public ArmorLobbyData GetArmor(string idArmor)
    {
        return _listArmor.Find(f => f.idArmor == idArmor);
    }

    public List<ArmorLobbyData> GetArmors()
    {
        return _listArmor;
    }

    public void Reset()
    {
        Debug.Log("Reset ArmorLobbyModel");

        _networkProvider.EventsAgregator.BuyArmoryEvent.ResponseSuccess -= OnSuccessBuyArmor;
        _playerEntity.ActionUpdateData -= UpdatePlayerData;
        _playerEntity.ActionApplyArmorOutfit -= OnApplyArmorOutfit;
        _playerEntity.ActionUnlockContent -= OnUnlockContent;

        // The null checks let Reset run a second time, because the sub-models are cleared to null
        // at the end of the first run.
        if (ArmorUpgradesModel != null)
            ArmorUpgradesModel.Reset();

        if (ArmorCamouflageModel != null)
            ArmorCamouflageModel.Reset();

        _listWaitBuyArmor.Clear();
        _listArmor.Clear();
        _currentArmor = null;

        ArmorUpgradesModel = null;
        ArmorCamouflageModel = null;
    }

    #endregion

    private void SetDefaultCurrentArmor()
    {
        ArmoryBalanceData armor = null;
        CustomPlayerDataArmor armorPlayer = null;

        // With no active armor, the cheapest unlock tier is used: if the unlock levels are 1, 3
        // and 5, minLvl is 1 and the first static entry with level 1 is picked.
        if (string.IsNullOrEmpty(_playerData.armoryActive))
        {
            Debug.LogWarning("Player dont have active armor. Please check that you are in tutorial.");
            int minLvl = _staticData.GetArmorData().Min(f => f.unlockLevel);
            armor = _staticData.GetArmorData().First(f => f.unlockLevel <= minLvl);
        }
        else
        {
            armor = _staticData.GetArmorDataFromID(_playerData.armoryActive);
            armorPlayer = _playerEntity.GetActivePlayerArmor();
        }

        if (armor == null)
        {
            Debug.LogError("Static data not exist active armor player");
            return;
        }

        // The player's active armor record, when present, decides the id; otherwise the static id
        // is used. This calls the private overload, which stores a null result without checking
        // it.
        SetCurrentArmor(_listArmor.Find(f => f.idArmor == (armorPlayer != null ? armorPlayer.armorId : armor.id)));
    }

    /// <summary>
    /// Stores the spawned 3D object and its pool point on the current armor's entry; it requires a
    /// current armor to already be set.
    /// </summary>
    public void SetObjectsDataCurrentArmor(GameObject gameObjectArmor, PoolPoint poolPoint)
    {
        if (gameObjectArmor == null)
        {
            Debug.LogError("GameObject armor is null");
            return;
        }

        if (poolPoint == null)
        {
            Debug.LogError("Points not exist in object");
            return;
        }

        SetArmorObjectValues(_currentArmor.idArmor, gameObjectArmor, poolPoint);
        SetCurrentArmor(_listArmor.Find(f => f.idArmor == _currentArmor.idArmor));
    }

    public ArmorLobbyData GetCurrentArmor()
    {
        return _currentArmor;
    }

    /// <summary>
    /// Only replaces a current armor that already exists, so it cannot set the first one; the
    /// lookup by id can still store null if the id is missing from the list.
    /// </summary>
    public void SetCurrentArmor(ArmoryBalanceData currentArmorValues)
    {
        if (currentArmorValues == null)
        {
            Debug.LogError("Changed armor is null");
            return;
        }

        if (_currentArmor == null)
        {
            Debug.LogError("Current armor is null");
            return;
        }

        _currentArmor = _listArmor.Find(f => f.idArmor == currentArmorValues.id);
    }


    #region EventHandlers

    /// <summary>
    /// Copies the owned record onto the lobby entry: its paint becomes the camouflage, the lock
    /// flags clear, and its upgrade list replaces the old one. The upgrade model is refilled before
    /// CorrectValues so that CorrectValues reads fresh upgrade values. The list is re-sorted by
    /// rating at the end.
    /// </summary>
    private void OnApplyArmorOutfit(string armorId)
    {
        ArmorLobbyData armor = _listArmor.Find(a => a.idArmor == armorId);
        var playerArmor = _playerEntity.GetBoughtPlayerArmor(armorId);
        armor.idCamouflage = playerArmor.paint;
        armor.isLock = false;
        armor.isRankLock = false;
        armor.isPlayerBuy = true;

        armor.upgrades.Clear();
        foreach (var upgrade in playerArmor.upgrades)
        {
            armor.upgrades.Add(upgrade);
        }

        ArmorUpgradesModel.RefillUpgradesForArmor(armorId);
        CorrectValues(armorId);
        ArmorCamouflageModel.ChangeCamouflagesView(playerArmor);

        _listArmor.Sort(
            (weaponX, weaponY) => weaponX.valuesStatic.rating.CompareTo(weaponY.valuesStatic.rating)
        );
    }

    /// <summary>
    /// Unlocking content can change any lock flag, so the list is rebuilt, the default armor is
    /// chosen again and the values are refilled, in the same order as the constructor.
    /// </summary>
    private void OnUnlockContent()
    {
        FillListArmor();
        SetDefaultCurrentArmor();
        FillValues();
    }

    private void UpdatePlayerData(CustomPlayerDatas data)
    {
        _playerData = data;
    }

    #endregion

    // --------------------[Static values]----------------

    public float ValueInviz(string armorId)
    {
        // Returns the raw static invisibility value; FillValues scales it by 0.001 for display. An
        // unknown id logs an error and gives 0.
        ArmoryBalanceData armorData = _staticData.GetArmorDataFromID(armorId);
        if (armorData == null)
        {
            Debug.LogErrorFormat("Armor [{0}] not found in data", armorId);
            return 0f;
        }

        return armorData.invisible;
    }

    public float ValueAntihead(string armorId)
    {
        // Same lookup as the other static getters; an unknown id gives 0.
        ArmoryBalanceData armorData = _staticData.GetArmorDataFromID(armorId);
        if (armorData == null)
        {
            Debug.LogErrorFormat("Armor [{0}] not found in data", armorId);
            return 0f;
        }

        return armorData.headshotProtect;
    }

    public float ValueHealth(string armorId)
    {
        // Static health of the armor, or 0 when the id is unknown.
        ArmoryBalanceData armorData = _staticData.GetArmorDataFromID(armorId);
        if (armorData == null)
        {
            Debug.LogErrorFormat("Armor [{0}] not found in data", armorId);
            return 0f;
        }

        return armorData.hp;
    }

    public float ValueProtection(string armorId)
    {
        // Static protection value, or 0 when the id is unknown.
        ArmoryBalanceData armorData = _staticData.GetArmorDataFromID(armorId);
        if (armorData == null)
        {
            Debug.LogErrorFormat("Armor [{0}] not found in data", armorId);
            return 0f;
        }

        return armorData.armory;
    }


    /// <summary>
    /// Finds the upgrade of this type for the current armor and reports the gain together with the
    /// position of the next value inside the global range. For example, with min 0, max 200,
    /// current 120 and next 150, it invokes the hover event with 30, 0.75 and the type.
    /// </summary>
    public void ShowHoverUpgrade(UpgradeTypes type)
    {
        ArmorUpgradeModelData armorUpgradeModel = ArmorUpgradesModel._upgradesList.Find(f => f.type == type && f.target == _currentArmor.idArmor);
        if (armorUpgradeModel == null)
        {
            Debug.LogErrorFormat("Hover upgrade not found: type [{0}]; armor [{1}]", type, _currentArmor.idArmor);
            return;
        }

        // Upgrades without values raise no hover event.
        if (armorUpgradeModel.values != null)
        {
            float value = armorUpgradeModel.values.nextValue - armorUpgradeModel.values.currentValue;
            CharactersViewData currentArmor = GetCurrentArmor().values.Find(f => f.type == type);
            ActionHoverUpgrade.Invoke(value,
                (armorUpgradeModel.values.nextValue - currentArmor.minValueUpgrade) /
                (currentArmor.maxValueUpgrade - currentArmor.minValueUpgrade), type);

        }
    }

    /// <summary>
    /// The camouflage model drops unknown camouflages and rechecks locks first, so the check below
    /// compares against its updated list.
    /// </summary>
    public void CheckAllValuesArmor()
    {
        ArmorCamouflageModel.RemoveAllOverCamouflage();
        ArmorCamouflageModel.CheckLock();

        foreach (var armor in _listArmor)
        {
            // An armor whose camouflage is not in the camouflage list for that armor has it
            // cleared, which also resets its health and invisibility modifiers to 1.
            if (!ArmorCamouflageModel.GetCamouflages().Any(f =>
                f.idTarget == armor.idArmor && f.idCamouflage == armor.idCamouflage))
            {
                CorrectValuesCamouflage(armor.idArmor, string.Empty);
            }

            // These are the same lock rules as FillListArmor: owning the armor always clears both
            // locks.
            armor.isRankLock = armor.valuesStatic.unlockLevel > _playerEntity.GetCurrentRankLevel() &&
                               _playerEntity.GetBoughtPlayerArmor(armor.idArmor) == null;
            armor.isLock = armor.valuesStatic.needUnlock && _playerEntity.IsLockedContent(armor.valuesStatic.id) && _playerEntity.GetBoughtPlayerArmor(armor.idArmor) == null;
        }
    }

    public List<ArmorLobbyData> ListArmorIsShow()
    {
        // isShow is set to true by FillListArmor and narrowed to owned armors by SelectBuyArmor.
        return _listArmor.FindAll(f => f.isShow);
    }

    #region CurrentArmor

    /// <summary>
    /// Rebuilds every entry from static data, so any values, 3D objects and pool points on the old
    /// entries are lost; FillValues and SetArmorObjectValues must run again afterwards.
    /// </summary>
    private void FillListArmor()
    {
        if (_listArmor.Count > 0)
            _listArmor.Clear();

        foreach (var item in _staticData.GetArmorData())
        {
            // A null result means the player does not own this armor, and that drives the lock
            // flags, the camouflage and isPlayerBuy.
            CustomPlayerDataArmor armorPlayer = _playerEntity.GetBoughtPlayerArmor(item.id);
            _listArmor.Add(new ArmorLobbyData()
            {
                idArmor = item.id,
                name = item.name,
                valuesStatic = item,
                isRankLock = item.unlockLevel > _playerEntity.GetCurrentRankLevel() && armorPlayer == null,
                isLock = item.needUnlock && _playerEntity.IsLockedContent(item.id) && armorPlayer == null,
                object3D = null,
                poolPoint = null,
                idCamouflage = armorPlayer != null ? armorPlayer.paint : string.Empty,
                upgrades = new List<string>(),
                values = new List<CharactersViewData>(),
                isShow = true,
                isPlayerBuy = armorPlayer != null
            });
        }

        // Upgrades come from the player's armory list; records whose id is not in static data are
        // skipped.
        foreach (var armorPlayer in _playerData.armory)
        {
            ArmorLobbyData armor = _listArmor.Find(f => f.idArmor == armorPlayer.armorId);
            if (armor == null) continue;
            foreach (var upgrade in armorPlayer.upgrades)
            {
                armor.upgrades.Add(upgrade);
            }
        }

        _listArmor.Sort(
            (armorX, armorY) => armorX.valuesStatic.rating.CompareTo(armorY.valuesStatic.rating)
        );
    }

    /// <summary>
    /// Set all values for all armors
    /// </summary>
    private void FillValues()
    {
        // Appends to armor.values without clearing it, so it expects entries freshly built by
        // FillListArmor.
        foreach (ArmorLobbyData armor in _listArmor)
        {
            List<ArmorUpgradeModelData> listUpgrade = ArmorUpgradesModel.GetUpgradesArmor(armor.idArmor);

            // Owned armors take one entry per upgrade from the upgrade model. Other armors get the
            // four static stats.
            if (armor.isPlayerBuy)
            {
                foreach (ArmorUpgradeModelData upgrade in listUpgrade)
                {
                    armor.values.Add(new CharactersViewData()
                    {
                        type = upgrade.type,
                        currentValue = upgrade.values.currentValue,
                        name = SetNameCharacter(upgrade.type),
                        minValueUpgrade = ExtremeValues(upgrade.type),
                        maxValueUpgrade = ExtremeValues(upgrade.type, true),
                        currentModifier = 1f
                    });
                }
            }
            else
            {
                armor.values.Add(new CharactersViewData()
                {
                    type = UpgradeTypes.antihead,
                    currentValue = ValueAntihead(armor.idArmor),
                    name = SetNameCharacter(UpgradeTypes.antihead),
                    minValueUpgrade = ExtremeValues(UpgradeTypes.antihead),
                    maxValueUpgrade = ExtremeValues(UpgradeTypes.antihead, true),
                    currentModifier = 1f
                });
                armor.values.Add(new CharactersViewData()
                {
                    type = UpgradeTypes.armor,
                    currentValue = ValueProtection(armor.idArmor),
                    name = SetNameCharacter(UpgradeTypes.armor),
                    minValueUpgrade = ExtremeValues(UpgradeTypes.armor),
                    maxValueUpgrade = ExtremeValues(UpgradeTypes.armor, true),
                    currentModifier = 1f
                });
                armor.values.Add(new CharactersViewData()
                {
                    type = UpgradeTypes.health,
                    currentValue = ValueHealth(armor.idArmor),
                    name = SetNameCharacter(UpgradeTypes.health),
                    minValueUpgrade = ExtremeValues(UpgradeTypes.health),
                    maxValueUpgrade = ExtremeValues(UpgradeTypes.health, true),
                    currentModifier = 1f
                });
                // Invisibility is stored multiplied by 0.001, the same scale ExtremeValues uses
                // for its bounds: a raw 250 becomes 0.25.
                armor.values.Add(new CharactersViewData()
                {
                    type = UpgradeTypes.invis,
                    currentValue = ValueInviz(armor.idArmor) * 0.001f,
                    name = SetNameCharacter(UpgradeTypes.invis),
                    minValueUpgrade = ExtremeValues(UpgradeTypes.invis),
                    maxValueUpgrade = ExtremeValues(UpgradeTypes.invis, true),
                    currentModifier = 1f
                });
            }

            // A camouflage adds multipliers. A health bonus of 0.1 gives a modifier of 1.1. An
            // invisibility bonus of 0.05 on a value of 0.25 gives (0.05 + 0.25) / 0.25 = 1.2.
            if (!string.IsNullOrEmpty(armor.idCamouflage))
            {
                CamouflageViewData camouflageData = ArmorCamouflageModel.GetCamouflageVies(armor.idCamouflage);
                ValuesCamouflageViewData values = camouflageData.values.Find(f => f.type == TypeValuesCamouflage.Health);
                if (values != null)
                {
                    // Assumes a health entry exists, which holds for unowned armors and for owned
                    // armors whose upgrades include health.
                    armor.values.Find(f => f.type == UpgradeTypes.health).currentModifier = 1F + values.value;
                }

                values = camouflageData.values.Find(f => f.type == TypeValuesCamouflage.Inviz);
                if (values != null)
                {
                    CharactersViewData value = armor.values.Find(f => f.type == UpgradeTypes.invis);
                    value.currentModifier = ((values.value + value.currentValue) / value.currentValue);
                }

            }

            // Entries are ordered by the UpgradeTypes enum value, so every armor lists its stats
            // in the same order.
            armor.values.Sort(
                (x, y) => x.type.CompareTo(y.type)
            );
        }
    }

    /// <summary>
    /// Copies the current upgrade values into the matching display entries and resets each modifier
    /// to 1, which drops any camouflage bonus. Every upgrade type needs an existing entry in
    /// armor.values.
    /// </summary>
    public void CorrectValues(string idArmor)
    {
        ArmorLobbyData armor = _listArmor.Find(f => f.idArmor == idArmor);
        if (armor == null)
        {
            Debug.LogErrorFormat("Armor [{0}] for correct not found", idArmor);
            return;
        }

        List<ArmorUpgradeModelData> listUpgrade = ArmorUpgradesModel.GetUpgradesArmor(armor.idArmor);

        foreach (ArmorUpgradeModelData upgrade in listUpgrade)
        {
            CharactersViewData data = armor.values.Find(f => f.type == upgrade.type);

            data.currentValue = upgrade.values.currentValue;
            data.currentModifier = 1f;
        }
    }

    /// <summary>
    /// Resets both modifiers, stores the new camouflage and then applies its bonuses the same way
    /// FillValues does. Passing an empty id removes the camouflage and leaves both modifiers at 1.
    /// </summary>
    public void CorrectValuesCamouflage(string idArmor, string idCamouflage)
    {
        ArmorLobbyData armor = _listArmor.Find(f => f.idArmor == idArmor);
        if (armor == null)
        {
            Debug.LogErrorFormat("Armor [{0}] for correct not found", idArmor);
            return;
        }

        CharactersViewData healthData = armor.values.Find(f => f.type == UpgradeTypes.health);
        CharactersViewData invizData = armor.values.Find(f => f.type == UpgradeTypes.invis);

        // Armors without both stat entries are left unchanged, and their camouflage id is not
        // updated either.
        if (healthData == null || invizData == null) return;

        healthData.currentModifier = 1f;
        invizData.currentModifier = 1f;

        armor.idCamouflage = idCamouflage;

        if (!string.IsNullOrEmpty(armor.idCamouflage))
        {
            var camouflage = ArmorCamouflageModel.GetCamouflageVies(armor.idCamouflage);
            ValuesCamouflageViewData values = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Health);
            if (values != null)
            {
                healthData.currentModifier = 1F + values.value;
            }

            values = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Inviz);
            if (values != null)
            {
                invizData.currentModifier = ((values.value + invizData.currentValue) / invizData.currentValue);
            }
        }
    }

    /// <summary>
    /// The direction comes from list positions: if the current armor is at index 3 and the chosen
    /// one at 1, the move is Left. Choosing the armor that is already current does nothing.
    /// </summary>
    public void ClickArmor(string idArmor, bool isOnlyView = false)
    {
        int currentIndex = _listArmor.FindIndex(f => f.idArmor == _currentArmor.idArmor);
        int chooseIndex = _listArmor.FindIndex(f => f.idArmor == idArmor);

        if (currentIndex < 0)
        {
            Debug.LogErrorFormat("Current armor [{0}] for swipe not found", _currentArmor.idArmor);
            return;
        }
        if (chooseIndex < 0)
        {
            Debug.LogErrorFormat("Choose armor [{0}] for swipe not found", idArmor);
            return;
        }

        if (idArmor != _currentArmor.idArmor)
        {
            ChangeArmor(idArmor,
                currentIndex > chooseIndex ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right,
                isOnlyView);
        }
    }

    /// <summary>
    /// Left moves to the next visible armor at a higher index and wraps to the start; Right moves
    /// to a lower index and wraps to the end. If no other armor is visible, nothing changes.
    /// </summary>
    public void SwipeArmor(FingerGestures.SwipeDirection direction)
    {
        int currentIndex = _listArmor.FindIndex(f => f.idArmor == _currentArmor.idArmor);

        if (currentIndex < 0)
        {
            Debug.LogErrorFormat("Current armor [{0}] for swipe not found", _currentArmor.idArmor);
            return;
        }

        if (direction == FingerGestures.SwipeDirection.Left)
        {
            bool flag = false;
            for (int i = currentIndex + 1; i < _listArmor.Count; i++)
            {
                if (_listArmor[i].isShow)
                {
                    flag = true;
                    ChangeArmor(_listArmor[i].idArmor, direction, false);
                    break;
                }
            }
            if (!flag)
            {
                for (int i = 0; i < currentIndex; i++)
                {
                    if (_listArmor[i].isShow)
                    {
                        ChangeArmor(_listArmor[i].idArmor, direction, false);
                        break;
                    }
                }
            }
        }
        if (direction == FingerGestures.SwipeDirection.Right)
        {
            bool flag = false;
            for (int i = currentIndex - 1; i >= 0; i--)
            {
                if (_listArmor[i].isShow)
                {
                    flag = true;
                    ChangeArmor(_listArmor[i].idArmor, direction, false);
                    break;
                }
            }
            if (!flag)
            {
                for (int i = _listArmor.Count - 1; i > currentIndex; i--)
                {
                    if (_listArmor[i].isShow)
                    {
                        ChangeArmor(_listArmor[i].idArmor, direction, false);
                        break;
                    }
                }
            }
        }

        // None returns to the player's active armor, or stays on the current one when no armor is
        // active.
        if (direction == FingerGestures.SwipeDirection.None)
        {
            ChangeArmor(string.IsNullOrEmpty(_playerData.armoryActive) ? _currentArmor.idArmor : _playerData.armoryActive,
              direction, false);
        }

    }

    /// <summary>
    /// Hides every armor the player does not own, then opens the given one as view only, so the
    /// current armor and the server selection stay unchanged.
    /// </summary>
    public void SelectBuyArmor(string idArmor)
    {
        foreach (var armor in _listArmor)
        {
            armor.isShow = armor.isPlayerBuy;
        }

        ClickArmor(idArmor, true);
    }


    /// <summary>
    /// An unknown id is logged and ignored.
    /// </summary>
    public void SetArmorObjectValues(string idArmor, GameObject armorObject, PoolPoint poolPoint)
    {
        ArmorLobbyData armor = _listArmor.Find(f => f.idArmor == idArmor);
        if (armor == null)
        {
            Debug.LogErrorFormat("Armor [{0}] not found", idArmor);
            return;
        }

        armor.object3D = armorObject;
        armor.poolPoint = poolPoint;
    }

    /// <summary>
    /// Without isOnlyView, the current armor is switched (which may send a server request), then
    /// the swipe and change events fire. The camouflage model is always told about the owned
    /// record, which is null for armors the player does not own.
    /// </summary>
    public void ChangeArmor(string idArmor, FingerGestures.SwipeDirection direction, bool isOnlyView = false)
    {
        if (!isOnlyView)
        {
            SetCurrentArmor(idArmor);
            ActionStartFirstSwipeArmor.Invoke(direction, idArmor);

            ArmorLobbyData armor = _listArmor.Find(f => f.idArmor == idArmor);
            if (armor != null)
            {
                ActionChangeArmor.Invoke(armor.valuesStatic);
            }
        }

        ArmorCamouflageModel.ChangeArmor(_playerEntity.GetBoughtPlayerArmor(idArmor));
    }

    private void SetCurrentArmor(ArmorLobbyData armor)
    {
        _currentArmor = armor;
    }

    /// <summary>
    /// Can return null when no armor is active or the active id is not in the list.
    /// </summary>
    public ArmorLobbyData GetActiveArmor()
    {
        return _listArmor.Find(f => f.idArmor == _playerData.armoryActive);
    }

    /// <summary>
    /// Requires a current armor already set. For owned armors, it also sends the selection to the
    /// server and records it in the local player data right away, without waiting for the response.
    /// </summary>
    public void SetCurrentArmor(string idArmor)
    {
        if (_currentArmor == null)
        {
            Debug.LogError("Current armor is null");
            return;
        }

        SetCurrentArmor(_listArmor.Find(f => f.idArmor == idArmor));
        if (_playerData.armory.Exists(f => f.armorId == idArmor))
        {
            // A handler is added for each request and removes itself on the first success, so
            // ActionSetArmor fires once for each response.
            _networkProvider.EventsAgregator.SetArmoryEvent.ResponseSuccess += SetArmorSuccess;
            _networkProvider.SetArmory(idArmor);
            _playerData.SetOwnedArmor(idArmor);
        }
    }

    private void SetArmorSuccess(int obj)
    {
        _networkProvider.EventsAgregator.SetArmoryEvent.ResponseSuccess -= SetArmorSuccess;
        ActionSetArmor.Invoke();
    }

    /// <summary>
    /// A camouflage only counts as owned when the current armor is the active one and it wears that
    /// camouflage.
    /// </summary>
    public bool IsOwnedCamouflage(string idCamouflage)
    {
        if (_currentArmor.idArmor != _playerData.armoryActive)
        {
            return false;
        }

        return _currentArmor.idCamouflage == idCamouflage;
    }

    public bool isOwnedArmor()
    {
        if (_currentArmor == null)
        {
            Debug.LogError("Current armor is null");
            return false;
        }
        return _currentArmor.isPlayerBuy;
    }

    #endregion

    #region BUYING

    /// <summary>
    /// Rejects ids already waiting, ids missing from static data, locked armors and armors already
    /// owned. The real and money debits share the isCanBuy flag by reference, and the request is
    /// only queued and sent when the flag is still true after both debits.
    /// </summary>
    public void BuyArmor(string uarmor)
    {
        //Покупка уже идет
        if (_listWaitBuyArmor != null && _listWaitBuyArmor.Find(w => w.id == uarmor) != null)
        {
            return;
        }

        ArmoryBalanceData armorData = _staticData.GetArmorDataFromID(uarmor);
        if (armorData == null)
        {
            Debug.LogErrorFormat("Armor [{0}] not found in data", uarmor);
            return;
        }

        ArmorLobbyData armor = _listArmor.Find(f => f.idArmor == uarmor);

        if (armor == null || armor.isLock || armor.isRankLock)
        {
            return;
        }

        if (_playerData.armory.Exists(f => f.armorId == uarmor))
        {
            return;
        }

        bool isCanBuy = true;
        if (armorData.realPrice > 0)
        {
            _playerLobbyModel.DebitReal(armorData.realPrice, AnalyticsItemType.purchaseArmor, armorData.id, ref isCanBuy);
        }
        if (armorData.moneyPrice > 0)
        {
            _playerLobbyModel.DebitMoney(armorData.moneyPrice, AnalyticsItemType.purchaseArmor, armorData.id, ref isCanBuy);
        }

        if (!isCanBuy)
        {
            return;
        }

        _listWaitBuyArmor.Add(armorData);
        _networkProvider.BuyArmory(armorData.id);
    }

    /// <summary>
    /// The response carries no armor id, so it is matched to the oldest pending purchase; this
    /// relies on responses arriving in the order the requests were sent.
    /// </summary>
    private void OnSuccessBuyArmor(int result)
    {
        if (_listWaitBuyArmor == null || _listWaitBuyArmor.Count <= 0)
        {
            Debug.LogError("Armor shopping list is empty");
            return;
        }

        ArmoryBalanceData boughtArmor = _listWaitBuyArmor[0];
        if (boughtArmor == null)
        {
            Debug.LogError("Bought armor is null");
            return;
        }

        // The armor is added to the player entity before SetCurrentArmor, which then sees it in
        // the armory and sends the selection to the server.
        _playerEntity.AddArmor(boughtArmor.id);

        SetCurrentArmor(boughtArmor.id);
        ArmorLobbyData armor = _listArmor.Find(f => f.idArmor == boughtArmor.id);
        if (armor == null)
        {
            Debug.LogError("Bought armor not found");
            return;
        }

        armor.isPlayerBuy = true;

        ArmorUpgradesModel.AddUpgradesForNewArmor(boughtArmor.id);

        MonoBehaviourSingleton<GameEnvironment>.Instance.AddNotice(TypeNotice.Buy,
            string.Format("{0} {1}", Localization.CheckKey("TK_BUY_EVENT_DESC"), Localization.CheckKey(boughtArmor.name)), string.Empty);

        ActionBoughtArmor.Invoke(boughtArmor.id);
        MonoBehaviourSingleton<SoundManager>.Instance.PlayArmoryBuy();

        TutorialLobbyManager.Instance.BuyFirstArmorComplete();

        // When an armor has both prices, the money branch runs last and its currency and price are
        // the ones reported.
        var currency = AnalyticsResoucesCurrency.notdefined;
        var price = 0;
        if (boughtArmor.realPrice > 0)
        {
            currency = _playerData.resource_real > 0 ? AnalyticsResoucesCurrency.real : AnalyticsResoucesCurrency.soft;
            price = boughtArmor.realPrice;
        }

        if (boughtArmor.moneyPrice > 0)
        {
            currency = _playerData.resource_money > 0 ? AnalyticsResoucesCurrency.money : AnalyticsResoucesCurrency.hard;
            price = boughtArmor.moneyPrice;
        }

        CustomEventDelegate.OnEvent(new CEAnalytics()
        {
            EventName = AnalyticsEventName.ArmorBought_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object> { { boughtArmor.id, currency.ToString() } },
            EventValue = price
        });

        // The pending entry is removed only on full success; the early returns above leave it in
        // the queue, and it keeps blocking a new purchase of that id.
        _listWaitBuyArmor.Remove(boughtArmor);
    }

    #endregion

    /// <summary>
    /// Passing true does nothing. Otherwise the tabs are refilled and the owned visible armor with
    /// the highest rating is chosen, or the first visible one if none is owned. Some armor must be
    /// visible, since chooseArmor is dereferenced.
    /// </summary>
    public void SelectArmor(bool isOpenWindow = false)
    {
        if (isOpenWindow)
            return;

        ActionRefillTabs.Invoke();

        ArmorLobbyData chooseArmor = _listArmor.FindLast(f => f.isPlayerBuy && f.isShow);
        if (chooseArmor == null)
        {
            chooseArmor = _listArmor.Find(f => f.isShow);
        }

        ClickArmor(chooseArmor.idArmor);
    }

    /// <summary>
    /// Maps a stat to its localization key; any other type gives an empty string.
    /// </summary>
    private string SetNameCharacter(UpgradeTypes type)
    {
        string name = string.Empty;

        switch (type)
        {
            case UpgradeTypes.armor:
                name = "TK_ARMORPROPERTY_DEFENSE_NAME";
                break;
            case UpgradeTypes.health:
                name = "TK_ARMORPROPERTY_HEALTH_NAME";
                break;
            case UpgradeTypes.invis:
                name = "TK_ARMORPROPERTY_INVIZ_NAME";
                break;
            case UpgradeTypes.antihead:
                name = "TK_ARMORPROPERTY_ANTIHEAD_NAME";
                break;
        }

        return name;
    }

    /// <summary>
    /// Reads the global min or max stat bounds used to normalise the bars; invisibility gets the
    /// same 0.001 scale as FillValues, and any other type gives 0.
    /// </summary>
    private float ExtremeValues(UpgradeTypes type, bool isMax = false)
    {
        float maxValue = 0f;
        IArmory armory = MonoBehaviourSingleton<GameEnvironment>.Instance.Armory;
        ArmoryValues values = isMax ? armory.GetMaxValuesArmory() : armory.GetMinValuesArmory();

        switch (type)
        {
            case UpgradeTypes.antihead:
                maxValue = values.Antihead;
                break;
            case UpgradeTypes.armor:
                maxValue = values.Armor;
                break;
            case UpgradeTypes.health:
                maxValue = values.Hp;
                break;
            case UpgradeTypes.invis:
                maxValue = values.Inviz * 0.001f;
                break;
        }

        return maxValue;
    }

}
