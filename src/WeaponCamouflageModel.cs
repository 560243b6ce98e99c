/*
 * Keeps the camouflage state shown in the weapon lobby and drives camouflage purchases. From
 * static balance data it builds a sorted list of display entries (_camouflagesViewList). From the
 * player's saved weapons it builds one applied-camouflage record per painted weapon
 * (_camouflagesDataList). Buying takes money up front, then waits for the network's BuyWeaponPaint
 * success event before writing player data and updating both lists. It calls back into
 * WeaponLobbyModel.CorrectValuesCamouflage to keep weapon damage modifiers in step. It reports
 * changes to the UI through public Action fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

/// <summary>
/// Links one camouflage to one target weapon, with the battles it has left and its balance data;
/// entries queued in _listWaitBuyCam leave data unset.
/// </summary>
public class WeaponCamouflageModelData
{
    public string idCamouflage;
    public string idTarget;
    public int countLeft;
    public WeaponCamouflagesBalanceData data;
}

/// <summary>
/// Display entry for one camouflage in the lobby carousel; isSet and countLeft describe the weapon
/// currently shown and are rewritten by ChangeCamouflagesView.
/// </summary>
public class CamouflageViewData
{
    public string idWeapon;
    public string idCamouflage;
    public string nameCamouflage;
    public string textureCamouflage;
    public int countLeft;
    public int countMax;
    public int unlockLevel;
    public int priceMoney;
    public int priceReal;
    public bool isSet;
    public bool isLock;
    public List<ValuesCamouflageViewData> values;
}

/// <summary>
/// One positive bonus of a camouflage, such as damage or points, with its amount as read from
/// balance data.
/// </summary>
public class ValuesCamouflageViewData
{
    public float value;
    public TypeValuesCamouflage type;
}

public class WeaponCamouflageModel
{
    /// <summary>
    /// The two lobby models are shared with WeaponLobbyModel: purchases debit through the first,
    /// and damage modifiers are corrected through the second.
    /// </summary>
    private PlayerLobbyModel _playerLobbyModel;
    private WeaponLobbyModel _weaponLobbyModel;
    
    private INetworkProvider _networkProvider;
    private IPlayerEntity _playerEntity;
    private IStaticData _staticData;

    /// <summary>
    /// Holds every static camouflage, once each, in the order set by FillCamouflagesView and later
    /// by CheckLock; carousel navigation uses indexes into this list.
    /// </summary>
    private readonly List<CamouflageViewData> _camouflagesViewList = new List<CamouflageViewData>();
    /// <summary>
    /// At most one entry per target weapon while AddNewCamouflage is the only writer after
    /// start-up, because it removes any earlier entry for that weapon before adding.
    /// </summary>
    private readonly List<WeaponCamouflageModelData> _camouflagesDataList = new List<WeaponCamouflageModelData>();
    /// <summary>
    /// Purchases sent to the server and not yet confirmed; SuccessBuyCamouflage consumes them
    /// oldest first.
    /// </summary>
    private readonly List<WeaponCamouflageModelData> _listWaitBuyCam = new List<WeaponCamouflageModelData>();

    private CustomPlayerDatas _playerData;
    
    #region data

    /// <summary>
    /// Camouflage state of the weapon passed to ChangeWeapon; it is created in the constructor
    /// before the first ChangeWeapon call, which writes into it.
    /// </summary>
    private WeaponCamouflageModelData _currentWeaponCamouflage;

    #endregion

    #region view

    /// <summary>
    /// Entry currently centred in the carousel; swipes and clicks move it by index within
    /// _camouflagesViewList.
    /// </summary>
    private CamouflageViewData _currentShowCamouflage;

    #endregion
    
    #region events

    /// <summary>
    /// Initialised with empty delegates so they can be invoked without any subscriber attached.
    /// </summary>
    public Action<WeaponCamouflagesBalanceData> ActionBuyCamouflage = delegate { };
    public Action<CamouflageViewData, FingerGestures.SwipeDirection> ActionChangeCamouflage = delegate { };
    public Action<string> ActionOpenCamouflageWindow = delegate { };
    public Action ActionUpdatePlayerDataWeaponCamouflage = delegate { };
    public Action<string> ActionBuyCamouflageOther = delegate { };

    #endregion

    /// <summary>
    /// WeaponLobbyModel builds this model after picking its current gun, so GetCurrentGun is
    /// already set when the last line runs.
    /// </summary>
    public WeaponCamouflageModel(INetworkProvider networkProvider, IPlayerEntity playerEntity,
            IStaticData staticData, IShopEntity shop, PlayerLobbyModel playerLobbyModel, WeaponLobbyModel weaponLobbyModel)
    {
        _networkProvider = networkProvider;
        _playerEntity = playerEntity;
        _staticData = staticData;
        _playerLobbyModel = playerLobbyModel;

        _playerData = _playerEntity.GetData();

        _weaponLobbyModel = weaponLobbyModel;

        // Both lists are filled before the first ChangeWeapon, because ChangeCamouflagesView walks
        // the view list.
        FillCamouflagesView();
        FillAllCamouflages();
        
        _currentWeaponCamouflage = new WeaponCamouflageModelData();
        _currentShowCamouflage = new CamouflageViewData();
        
        // Syncs isSet and countLeft to the lobby's current gun; if the player does not own that
        // gun, ChangeWeapon leaves everything unchanged.
        ChangeWeapon(_playerEntity.GetBoughtPlayerWeapon(weaponLobbyModel.GetCurrentGun().idWeapon));
    }

    /// <summary>
    /// Drops every subscriber and all cached state; WeaponLobbyModel.Reset calls this when the
    /// lobby is torn down.
    /// </summary>
    public void Reset()
    {
        ActionBuyCamouflage = null;
        ActionChangeCamouflage = null;
        ActionOpenCamouflageWindow = null;
        ActionUpdatePlayerDataWeaponCamouflage = null;
        ActionBuyCamouflageOther = null;
        _currentWeaponCamouflage = null;
        _currentShowCamouflage = null;
        _camouflagesViewList.Clear();
        _camouflagesDataList.Clear();
        _listWaitBuyCam.Clear();
    }

    /// <summary>
    /// Returns null when no entry has this id.
    /// </summary>
    public CamouflageViewData GetCamouflageVies(string idCamouflage)
    {
        return _camouflagesViewList.Find(f => f.idCamouflage == idCamouflage);
    }

    public ReadOnlyCollection<CamouflageViewData> GetCamouflagesView()
    {
        return _camouflagesViewList.AsReadOnly();
    }

    public ReadOnlyCollection<WeaponCamouflageModelData> GetCamouflagesDataList()
    {
        return _camouflagesDataList.AsReadOnly();
    }

    /// <summary>
    /// Sorting by false before true puts camouflages whose content is unlocked first, then those
    /// within the player's rank, then by rating ascending. For example, at rank 5 an unlocked
    /// camouflage needing level 3 comes before one needing level 8, whatever their ratings.
    /// </summary>
    private void FillCamouflagesView()
    {
        var rank = _playerEntity.GetCurrentRankLevel();
        var camList = _staticData.GetWeaponCamouflages()
            .OrderBy(f => _playerEntity.IsLockedContent(f.id))
            .ThenBy(f => rank < f.unlockLevel)
            .ThenBy(f => f.rating);
        
        foreach (var cam in camList)
        {
            // An entry is locked when the player's rank is below its unlock level, or when it
            // needs unlocking and its content is still locked.
            _camouflagesViewList.Add(new CamouflageViewData
            {
                idCamouflage = cam.id,
                nameCamouflage = cam.name,
                countMax = cam.battles,
                countLeft = 0,
                unlockLevel = cam.unlockLevel,
                priceMoney = cam.moneyPrice,
                priceReal = cam.realPrice,
                isSet = false,
                textureCamouflage = cam.texture,
                isLock = cam.unlockLevel > rank || (cam.needUnlock && _playerEntity.IsLockedContent(cam.id)),
                values = Value(cam)
            });
        }
    }

    /// <summary>
    /// Adds a bonus only when its amount is above zero, always in the order points, damage, health,
    /// money, locator; a camouflage with no positive bonus yields an empty list.
    /// </summary>
    private List<ValuesCamouflageViewData> Value(WeaponCamouflagesBalanceData cam)
    {
        var list = new List<ValuesCamouflageViewData>();
        
        if (cam.pointsFactorAdd > 0)
        {
            list.Add(new ValuesCamouflageViewData
            {
                value = cam.pointsFactorAdd,
                type = TypeValuesCamouflage.Points
            });
        }
        
        if (cam.damageFactorAdd > 0)
        {
            list.Add(new ValuesCamouflageViewData
            {
                value = cam.damageFactorAdd,
                type = TypeValuesCamouflage.Damage
            });
        }
        
        if (cam.healthFactorAdd > 0)
        {
            list.Add(new ValuesCamouflageViewData
            {
                value = cam.healthFactorAdd,
                type = TypeValuesCamouflage.Health
            });
        }
        
        if (cam.moneyFactorAdd > 0)
        {
            list.Add(new ValuesCamouflageViewData
            {
                value = cam.moneyFactorAdd,
                type = TypeValuesCamouflage.Money
            });
        }
        
        if (cam.threatLocatorTime > 0)
        {
            list.Add(new ValuesCamouflageViewData
            {
                value = cam.threatLocatorTime,
                type = TypeValuesCamouflage.Locator
            });
        }

        return list;
    }

    /// <summary>
    /// Marks only the entry matching the weapon's paint as set and copies its remaining battles to
    /// it; every other entry gets zero.
    /// </summary>
    public void ChangeCamouflagesView(CustomPlayerDataWeapon weaponPlayer)
    {
        foreach (var cam in _camouflagesViewList)
        {
            cam.isSet = weaponPlayer.paint == cam.idCamouflage;

            cam.countLeft = cam.isSet ? weaponPlayer.paintLeft : 0;
        }
    }

    /// <summary>
    /// Copies the weapon's paint id, battles left and balance data into the shared current record,
    /// then refreshes the view flags.
    /// </summary>
    public void ChangeWeapon(CustomPlayerDataWeapon weaponPlayer)
    {
        if (weaponPlayer == null)
            return;
        
        var cam = _staticData.GetWeaponCamouflagesFromID(weaponPlayer.paint);
        
        _currentWeaponCamouflage.idCamouflage = weaponPlayer.paint;
        _currentWeaponCamouflage.idTarget = weaponPlayer.weaponId;
        _currentWeaponCamouflage.countLeft = weaponPlayer.paintLeft;
        _currentWeaponCamouflage.data = cam;
        
        ChangeCamouflagesView(weaponPlayer);
    }
    
    /// <summary>
    /// Runs once at start-up. Weapons with no paint are skipped, as are paints missing from static
    /// data, which are logged, so every stored record has balance data.
    /// </summary>
    private void FillAllCamouflages()
    {
        foreach (var weaponPlayerData in _playerData.weapon)
        {
            if (string.IsNullOrEmpty(weaponPlayerData.paint))
                continue;

            var cam = _staticData.GetWeaponCamouflagesFromID(weaponPlayerData.paint);
            if (cam == null)
            {
                Debug.LogErrorFormat("Camouflage [{0}] not found in data", weaponPlayerData.paint);
                continue;
            }
            
            _camouflagesDataList.Add(new WeaponCamouflageModelData
            {
                idCamouflage = weaponPlayerData.paint,
                idTarget = weaponPlayerData.weaponId,
                countLeft = weaponPlayerData.paintLeft,
                data = cam
            });
        }
    }
    
    /// <summary>
    /// Deletes only the record matching both ids, and then clears the lobby weapon's camouflage so
    /// its damage modifier drops back to 1.
    /// </summary>
    private void RemoveCamouflage(string idCam, string idTarget)
    {
        var camData = _camouflagesDataList.Find(f => f.idCamouflage == idCam && f.idTarget == idTarget);
        if (camData != null)
        {
            _camouflagesDataList.Remove(camData);
            _weaponLobbyModel.CorrectValuesCamouflage(idTarget, string.Empty);
        }
    }

    /// <summary>
    /// Records that SpendCamouflage took to zero or below are pruned here;
    /// WeaponLobbyModel.CheckAllValuesWeapon then clears camouflage ids that lost their record.
    /// </summary>
    public void RemoveAllOverCamouflage()
    {
        _camouflagesDataList.RemoveAll(f => f.countLeft <= 0);
    }

    /// <summary>
    /// Charges one battle to the camouflage on the player's active weapon. For example, countLeft 1
    /// becomes 0, and the record is removed on the next RemoveAllOverCamouflage; with no record for
    /// that weapon nothing changes.
    /// </summary>
    public void SpendCamouflage()
    {
        var data = _camouflagesDataList.Find(f => f.idTarget == _playerData.weaponActive);
        if (data != null)
        {
            data.countLeft -= 1;
        }
    }
    
    /// <summary>
    /// First recomputes each entry's lock with the same rule as FillCamouflagesView at the current
    /// rank, which may have risen. Entries missing from static data end up unlocked.
    /// </summary>
    public void CheckLock()
    {
        var rank = _playerEntity.GetCurrentRankLevel();
        foreach (var cam in _camouflagesViewList)
        {
            var camObj = _staticData.GetWeaponCamouflagesFromID(cam.idCamouflage);

            cam.isLock = camObj != null ? (camObj.unlockLevel > rank || (camObj.needUnlock && _playerEntity.IsLockedContent(camObj.id))) : false;
        }
        
        // Re-sorts the static data with the same keys, so that entries can move when rank or
        // unlocked content has changed.
        var newList = _staticData.GetWeaponCamouflages()
            .OrderBy(f => _playerEntity.IsLockedContent(f.id))
            .ThenBy(f => rank < f.unlockLevel)
            .ThenBy(f => f.rating).ToList();
        
        // The loop runs over a copy because it assigns into _camouflagesViewList by index.
        var camList = _camouflagesViewList.ToList();

        foreach (var cam in camList)
        {
            var camData = _staticData.GetWeaponCamouflagesFromID(cam.idCamouflage);
            // Places each entry at the index its balance object holds in the new order; IndexOf
            // compares the objects returned by GetWeaponCamouflagesFromID and
            // GetWeaponCamouflages.
            var index = newList.IndexOf(camData);
            if (index >= 0 && _camouflagesViewList.Count > index)
                _camouflagesViewList[index] = cam;
        }
    }

    /// <summary>
    /// Starts a fresh record with the camouflage's full battle count and replaces any record the
    /// weapon had, then pushes the new damage bonus to the lobby weapon.
    /// </summary>
    private void AddNewCamouflage(string idCam, string idTarget)
    {
        var cam = _staticData.GetWeaponCamouflagesFromID(idCam);
        if (cam == null)
        {
            Debug.LogErrorFormat("Camouflage [{0}] not found in data", idCam);
            return;
        }
        
        _camouflagesDataList.RemoveAll(f => f.idTarget == idTarget);
        _camouflagesDataList.Add(new WeaponCamouflageModelData
        {
            idCamouflage = idCam,
            idTarget = idTarget,
            countLeft = cam.battles,
            data = cam
        });

        _weaponLobbyModel.CorrectValuesCamouflage(idTarget, idCam);
    }

    /// <summary>
    /// Paints the active weapon, not the one shown in the carousel. A camouflage already waiting
    /// for confirmation is ignored, so a double tap sends only one request.
    /// </summary>
    public void BuyCamouflage(string upaint, bool isAskOtherCamouflage = false)
    {
        if (_listWaitBuyCam != null)
        {
            
            var listWaitBuyCam = _listWaitBuyCam.Find(w => w.idCamouflage == upaint);
            if (listWaitBuyCam != null)
            {
                return;
            }
        }        
        
        var active = _playerEntity.GetActivePlayerWeapon();
        
        var type = AnalyticsItemType.purchaseWeaponCamouflage;
        
        var cam = _staticData.GetWeaponCamouflagesFromID(upaint);
        var camBalans = cam != null ? cam.battles : 0;

        if (active == null)
        {
            Debug.LogError("Player's weapons is not exist active weapon");
            return;
        }

        if (cam == null)
        {
            Debug.LogError("Camouflage is not found in data");
            return;
        }

        // Repainting the camouflage the weapon already carries does nothing and charges nothing.
        if (upaint == active.paint)
        {
            return;
        }

        if (cam.unlockLevel > _playerEntity.GetCurrentRankLevel())
        {
            return;
        }

        if (_camouflagesViewList.Find(f => f.idCamouflage == upaint).isLock)
        {
            return;
        }

        // When the weapon already has a paint and the caller asks for confirmation, the request is
        // handed to ActionBuyCamouflageOther and nothing is charged here.
        if (!string.IsNullOrEmpty(active.paint) && isAskOtherCamouflage)
        {
            ActionBuyCamouflageOther(upaint);
            return;
        }
        
        // isBuying is passed by ref to each debit call, which can clear it; a camouflage with both
        // prices is debited for both.
        var isBuying = true;
        AnalyticsResoucesCurrency resourceCurrency = AnalyticsResoucesCurrency.notdefined;

        if (cam.moneyPrice > 0)
        {
            resourceCurrency =
                _playerData.resource_money > 0 ? AnalyticsResoucesCurrency.money_real : AnalyticsResoucesCurrency.money_free;
            _playerLobbyModel.DebitMoney(cam.moneyPrice, type, upaint, ref isBuying);
        }

        // Checked after money, so for a camouflage priced in both currencies the analytics
        // currency reports the real-currency source.
        if (cam.realPrice > 0)
        {
            resourceCurrency =
                _playerData.resource_real > 0 ? AnalyticsResoucesCurrency.real_real : AnalyticsResoucesCurrency.real_free;
            _playerLobbyModel.DebitReal(cam.realPrice, type, upaint, ref isBuying);
        }

        if (!isBuying)
        {
            return;
        }

        // Queued before the request is sent so the success handler can find it; its countLeft is
        // the camouflage's full battle count.
        _listWaitBuyCam.Add(new WeaponCamouflageModelData
        {
            idCamouflage = upaint,
            idTarget = active.weaponId,
            countLeft = camBalans
        });

        // Subscribes once for each request sent; SuccessBuyCamouflage removes one subscription per
        // response.
        _networkProvider.EventsAgregator.BuyWeaponPaintEvent.ResponseSuccess += SuccessBuyCamouflage;
        _networkProvider.BuyWeaponPaint(upaint);

        CustomEventDelegate.OnEvent(new CEAnalytics
        {
            EventName = AnalyticsEventName.WeaponCamoBought_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>
            {
                {upaint, resourceCurrency.ToString()}
            },
            EventValue = cam.moneyPrice > 0 ? cam.moneyPrice : cam.realPrice
        });
    }

    /// <summary>
    /// Takes the oldest pending purchase, writes paint and battle count to player data, rebuilds
    /// the model record through AddNewCamouflage and marks the view entry as set. It removes the
    /// pending entry only after notifying listeners.
    /// </summary>
    private void SuccessBuyCamouflage()
    {
        // Unsubscribed first so that this response is handled once, even when the method returns
        // early below.
        _networkProvider.EventsAgregator.BuyWeaponPaintEvent.ResponseSuccess -= SuccessBuyCamouflage;

        if (_listWaitBuyCam == null || _listWaitBuyCam.Count <= 0)
        {
            Debug.LogError("Camouflage shopping list is empty");
            return;
        }

        var boughtCamouflage = _listWaitBuyCam[0];
        if (boughtCamouflage == null)
        {
            Debug.LogError("Bought Camouflage is null");
            return;
        }
        
        _playerData.SetWeaponPaint(boughtCamouflage.idCamouflage, boughtCamouflage.idTarget);
        _playerData.SetCountBattleWeaponPaint(boughtCamouflage.countLeft, boughtCamouflage.idTarget);

        AddNewCamouflage(boughtCamouflage.idCamouflage, boughtCamouflage.idTarget);

        var viewCam = _camouflagesViewList.Find(f => f.idCamouflage == boughtCamouflage.idCamouflage);
        viewCam.countLeft = boughtCamouflage.countLeft;
        viewCam.isSet = true;

        _playerEntity.AddUsedCamouflage(boughtCamouflage.idCamouflage);
        
        // Looks up the record AddNewCamouflage just added, so listeners get the camouflage's
        // balance data.
        ActionBuyCamouflage(_camouflagesDataList.Find(f => f.idCamouflage == boughtCamouflage.idCamouflage).data);
        ActionUpdatePlayerDataWeaponCamouflage();
        
        _listWaitBuyCam.Remove(boughtCamouflage);
    }

    /// <summary>
    /// Picks the entry to show first: the requested id; otherwise the current gun's own camouflage
    /// if the player owns the gun and it is painted; otherwise the last unlocked entry.
    /// </summary>
    public void OpenCamouflage(string camId = "")
    {
        var weapon = _weaponLobbyModel.GetCurrentGun();
        if (weapon == null)
        {
            Debug.LogError("Weapon is null");
            return;
        }

        if (string.IsNullOrEmpty(camId))
        {
            if (weapon.isPlayerBuy && !string.IsNullOrEmpty(weapon.idCamouflage))
            {
                _currentShowCamouflage = _camouflagesViewList.Find(f => f.idCamouflage == weapon.idCamouflage); 
            }
            else
            {
                // Because the list is ordered mostly unlocked-first and by rating, this tends to
                // land on a high-rated camouflage the player can use.
                _currentShowCamouflage = _camouflagesViewList.LastOrDefault(f => !f.isLock);
            }
        }
        else
        {
            _currentShowCamouflage = _camouflagesViewList.Find(f => f.idCamouflage == camId);
        }

        if (_currentShowCamouflage == null)
        {
            // Falls back to the first entry when nothing matched; with an empty list the current
            // entry stays null.
            _currentShowCamouflage = _camouflagesViewList.FirstOrDefault();
        }
        
        ActionOpenCamouflageWindow(weapon.idWeapon);
    }
    
    /// <summary>
    /// Left moves to the next index and Right to the previous one, both wrapping. With five
    /// entries, Left from index 4 gives 0 and Right from index 0 gives 4.
    /// </summary>
    public void SwipeCamouflage(FingerGestures.SwipeDirection direction)
    {
        var index = _camouflagesViewList.FindIndex(f => f.idCamouflage == _currentShowCamouflage.idCamouflage);
        var newIndex = 0;
        

        // When the current entry is not found, index stays -1. Left then lands on index 0 and
        // Right on the last entry.
        if (index < 0)
        {
            Debug.LogErrorFormat("Camouflage [{0}] not found", _currentShowCamouflage.idCamouflage);
            _currentShowCamouflage = _camouflagesViewList.FirstOrDefault();
        }
        
        if (direction == FingerGestures.SwipeDirection.Left)
        {
            newIndex = _camouflagesViewList.Count - 1 > index ? ++index : 0;
            _currentShowCamouflage = _camouflagesViewList[newIndex];
        }
        if (direction == FingerGestures.SwipeDirection.Right)
        {
            newIndex = 0 <= (index - 1) ? --index : _camouflagesViewList.Count - 1;
            _currentShowCamouflage = _camouflagesViewList[newIndex];
        }
        
        ActionChangeCamouflage(_currentShowCamouflage, direction);
    }

    public CamouflageViewData GetCurrentShowCamouflage()
    {
        return _currentShowCamouflage;
    }

    /// <summary>
    /// Jumps straight to the clicked entry and picks the animation direction from the relative
    /// positions. Current 3 and clicked 1 give Right, the same way a right swipe moves toward lower
    /// indexes.
    /// </summary>
    public void ClickCamouflage(string idCamouflage)
    {
        var curentIndex = _camouflagesViewList.FindIndex(f => f.idCamouflage == _currentShowCamouflage.idCamouflage);
        var newIndex = _camouflagesViewList.FindIndex(f => f.idCamouflage == idCamouflage);

        if (curentIndex < 0)
        {
            Debug.LogErrorFormat("Current camouflage [{0}] for swipe not found", _currentShowCamouflage.idCamouflage);
            return;
        }
        if (newIndex < 0)
        {
            Debug.LogErrorFormat("Choose camouflage [{0}] for swipe not found", idCamouflage);
            return;
        }
        
        _currentShowCamouflage = _camouflagesViewList[newIndex];
        ActionChangeCamouflage(_currentShowCamouflage, curentIndex > newIndex ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left);
    }
}
