/*
 * Keeps the lobby's camouflage state for armors in three lists: view records for the UI in a fixed
 * sort order, one applied camouflage per armor with its battles left, and purchases sent to the
 * server but not yet confirmed. The constructor builds the first two lists from static balance
 * data and the player's data, then syncs the views to the lobby's current armor. BuyCamouflage
 * checks, debits currency, queues the purchase and sends the request. SuccessBuyCamouflage applies
 * the oldest queued purchase and fires the callbacks. OpenCamouflage picks the displayed
 * camouflage, SwipeCamouflage and ClickCamouflage move it, and each move raises
 * ActionChangeCamouflage.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

#endregion

/// <summary>
/// Record of one camouflage on one armor: idTarget is the armor id and data is the static balance
/// entry. Pending purchases reuse this type with data left unset.
/// </summary>
public class ArmorCamouflageModelData
{
    public string idCamouflage;
    public string idTarget;
    /// <summary>
    /// SpendCamouflage lowers this by one with no floor, and RemoveAllOverCamouflage drops entries
    /// at zero or below.
    /// </summary>
    public int countLeft;
    public ArmoryCamouflagesBalanceData data;
}

public class ArmorCamouflageModel
{
    /// <summary>
    /// Order comes from the sort in FillCamouflagesView and CheckLock; swiping and clicking work on
    /// index positions, so this order is what the user steps through.
    /// </summary>
    private readonly List<CamouflageViewData> _camouflagesViewList = new List<CamouflageViewData>();
    /// <summary>
    /// After AddNewCamouflage there is at most one entry per idTarget, because it removes the
    /// armor's old entries before adding.
    /// </summary>
    private readonly List<ArmorCamouflageModelData> _camouflagesDataList = new List<ArmorCamouflageModelData>();
    /// <summary>
    /// SuccessBuyCamouflage always consumes entry 0, so confirmations are matched to requests
    /// first-in, first-out; BuyCamouflage also refuses a camouflage id already waiting here.
    /// </summary>
    private readonly List<ArmorCamouflageModelData> _listWaitBuyCam = new List<ArmorCamouflageModelData>();
    private PlayerLobbyModel _playerLobbyModel;
    private ArmorLobbyModel _armorLobbyModel;
    private INetworkProvider _networkProvider;
    private IPlayerEntity _playerEntity;
    private IStaticData _staticData;
    private CustomPlayerDatas _playerData;
    /// <summary>
    /// ChangeArmor writes into this object's fields, so it must already exist when ChangeArmor
    /// runs; Reset sets it to null.
    /// </summary>
    private ArmorCamouflageModelData _currentArmorCamouflage;
    /// <summary>
    /// SwipeCamouflage and ClickCamouflage dereference this, so OpenCamouflage must have set it to
    /// a non-null view first.
    /// </summary>
    private CamouflageViewData _currentShowCamouflage;

    //колдбэки на нажатия кнопок
    public Action<ArmoryCamouflagesBalanceData> ActionBuyCamouflage = _ => { };
    /// <summary>
    /// Each callback starts as a no-op, so the model can invoke it without a subscriber; after
    /// Reset they are null, so an invoke then raises NullReferenceException.
    /// </summary>
    public Action ActionUpdatePlayerDataArmorCamouflage = () => { };
    public Action<string> ActionBuyCamouflageOther = _ => { };
    public Action<CamouflageViewData, FingerGestures.SwipeDirection> ActionChangeCamouflage = (_, __) => { };
    public Action<string> ActionOpenCamouflageWindow = _ => { };

    /// <summary>
    /// Order matters: _playerData is read before both fills, and _currentArmorCamouflage is created
    /// before ChangeArmor fills it. ChangeArmor gets null and does nothing when the player does not
    /// own the lobby's current armor.
    /// </summary>
    public ArmorCamouflageModel(INetworkProvider networkProvider, IPlayerEntity playerEntity,
        IStaticData staticData, IShopEntity shop, PlayerLobbyModel playerLobbyModel, ArmorLobbyModel armorLobbyModel)
    {
        _networkProvider = networkProvider;
        _playerEntity = playerEntity;
        _staticData = staticData;
        _playerLobbyModel = playerLobbyModel;
        _playerData = _playerEntity.GetData();
        _armorLobbyModel = armorLobbyModel;
        FillCamouflagesView();
        FillAllCamouflages();
        _currentArmorCamouflage = new ArmorCamouflageModelData();
        _currentShowCamouflage = new CamouflageViewData();

        ChangeArmor(_playerData.armory.Find(f => f.armorId == armorLobbyModel.GetCurrentArmor().idArmor));
    }

    /// <summary>
    /// Nulls every callback and both current selections and empties the three lists.
    /// </summary>
    public void Reset()
    {
        ActionBuyCamouflage = null;
        ActionChangeCamouflage = null;
        ActionOpenCamouflageWindow = null;
        ActionUpdatePlayerDataArmorCamouflage = null;
        ActionBuyCamouflageOther = null;
        _currentArmorCamouflage = null;
        _currentShowCamouflage = null;
        _camouflagesViewList.Clear();
        _camouflagesDataList.Clear();
        _listWaitBuyCam.Clear();
    }

    //вьюхи камуфляжей для UI
    public ReadOnlyCollection<CamouflageViewData> GetCamouflagesView()
    {
        // AsReadOnly wraps the live list, so later reordering by CheckLock or clearing by Reset
        // shows through the returned collection.
        return _camouflagesViewList.AsReadOnly();
    }

    public ReadOnlyCollection<ArmorCamouflageModelData> GetCamouflages()
    {
        return _camouflagesDataList.AsReadOnly();
    }

    private void FillCamouflagesView()
    {
        var rank = _playerEntity.GetCurrentRankLevel();
        // False sorts before true, so unlocked content comes first, then items the rank already
        // reaches, then by ascending rating. Example at rank 3: A locked with rating 1, B unlocked
        // with unlockLevel 5 and rating 2, C unlocked with unlockLevel 1 and rating 9 gives C, B,
        // A.
        IOrderedEnumerable<ArmoryCamouflagesBalanceData> sortCamouflage =
            _staticData.GetArmoryCamouflages().OrderBy(f => _playerEntity.IsLockedContent(f.id))
                .ThenBy(f => rank < f.unlockLevel)
                .ThenBy(f => f.rating);

        // countLeft and isSet start empty until ChangeCamouflagesView runs. isLock is true when
        // the rank is too low, or when the camouflage needs unlocking and is still locked, because
        // && binds tighter than ||.
        foreach (ArmoryCamouflagesBalanceData camouflageInfo in sortCamouflage)
            _camouflagesViewList.Add(new CamouflageViewData
            {
                idCamouflage = camouflageInfo.id,
                nameCamouflage = camouflageInfo.name,
                countMax = camouflageInfo.battles,
                countLeft = 0,
                unlockLevel = camouflageInfo.unlockLevel,
                priceMoney = camouflageInfo.moneyPrice,
                priceReal = camouflageInfo.realPrice,
                isSet = false,
                textureCamouflage = camouflageInfo.texture,
                isLock = camouflageInfo.unlockLevel > rank || camouflageInfo.needUnlock && _playerEntity.IsLockedContent(camouflageInfo.id),
                values = Value(camouflageInfo)
            });
    }

    /// <summary>
    /// Adds one stat row per bonus above zero, so a camouflage with no positive bonus gets an empty
    /// list.
    /// </summary>
    private List<ValuesCamouflageViewData> Value(ArmoryCamouflagesBalanceData cam)
    {
        var list = new List<ValuesCamouflageViewData>();
        if (cam.pointsFactorAdd > 0)
            list.Add(new ValuesCamouflageViewData {value = cam.pointsFactorAdd, type = TypeValuesCamouflage.Points});
        if (cam.damageFactorAdd > 0)
            list.Add(new ValuesCamouflageViewData {value = cam.damageFactorAdd, type = TypeValuesCamouflage.Damage});
        if (cam.healthFactorAdd > 0)
            list.Add(new ValuesCamouflageViewData {value = cam.healthFactorAdd, type = TypeValuesCamouflage.Health});
        if (cam.moneyFactorAdd > 0)
            list.Add(new ValuesCamouflageViewData {value = cam.moneyFactorAdd, type = TypeValuesCamouflage.Money});
        if (cam.threatLocatorTime > 0)
            list.Add(new ValuesCamouflageViewData
                {value = cam.threatLocatorTime, type = TypeValuesCamouflage.Locator});
        // invisible is scaled down by 1000 for display, e.g. 2500 becomes 2.5.
        if (cam.invisible > 0)
            list.Add(new ValuesCamouflageViewData {value = cam.invisible * 0.001f, type = TypeValuesCamouflage.Inviz});
        return list;
    }

    //изменить камуфляжи вьюх на игроке
    public void ChangeCamouflagesView(CustomPlayerDataArmor armorPlayer)
    {
        // Only the view whose id equals the armor's paint is marked set and shows its battles
        // left. Every other view is reset to 0, and with an empty or unknown paint none is set.
        foreach (CamouflageViewData camouflage in _camouflagesViewList)
        {
            camouflage.isSet = armorPlayer.paint == camouflage.idCamouflage;
            camouflage.countLeft = camouflage.isSet ? armorPlayer.paintLeft : 0;
        }
    }

    //сменить армор
    public void ChangeArmor(CustomPlayerDataArmor armorPlayer)
    {
        // A null entry means the player does not own the armor; the views then keep their previous
        // state.
        if (armorPlayer == null)
            return;
        //берем информацию по камуфляжу
        ArmoryCamouflagesBalanceData staticSelectCamouflage =
            _staticData.GetArmoryCamouflagesFromID(armorPlayer.paint);
        //обновляем информацию по выбранному камуфляжу
        _currentArmorCamouflage.idCamouflage = armorPlayer.paint;
        _currentArmorCamouflage.idTarget = armorPlayer.armorId;
        _currentArmorCamouflage.countLeft = armorPlayer.paintLeft;
        _currentArmorCamouflage.data = staticSelectCamouflage;
        
        //меняем вьюхи камуфляжа на новые данные
        ChangeCamouflagesView(armorPlayer);
    }

    /// <summary>
    /// Removes only an entry matching both ids and then clears the armor's camouflage in the lobby
    /// model with an empty id; no match changes nothing.
    /// </summary>
    private void RemoveCamouflage(string idCam, string idTarget)
    {
        var find = _camouflagesDataList.Find(f => f.idCamouflage == idCam && f.idTarget == idTarget);
        if (find != null)
        {
            _camouflagesDataList.Remove(find);
            _armorLobbyModel.CorrectValuesCamouflage(idTarget, string.Empty);
        }
    }
    
    /// <summary>
    /// Drops entries whose battles are used up, e.g. after SpendCamouflage took countLeft from 1 to
    /// 0. Unlike RemoveCamouflage, it does not call CorrectValuesCamouflage.
    /// </summary>
    public void RemoveAllOverCamouflage()
    {
        _camouflagesDataList.RemoveAll(f => f.countLeft <= 0);
    }

    /// <summary>
    /// Unknown ids are logged and change nothing. Otherwise the armor's old entry is replaced by
    /// one with the full battle count from static data, and the lobby model is told the new id.
    /// </summary>
    private void AddNewCamouflage(string idCam, string idTarget)
    {
        var staticCamouflage = _staticData.GetArmoryCamouflagesFromID(idCam);
        if (staticCamouflage == null)
        {
            Debug.LogErrorFormat("Camouflage [{0}] not found in data", idCam);
            return;
        }

        _camouflagesDataList.RemoveAll(f => f.idTarget == idTarget);
        _camouflagesDataList.Add(new ArmorCamouflageModelData
        {
            idCamouflage = idCam,
            idTarget = idTarget,
            countLeft = staticCamouflage.battles,
            data = staticCamouflage
        });
        _armorLobbyModel.CorrectValuesCamouflage(idTarget, idCam);
    }

    //Покупка камуфляжа
    public void BuyCamouflage(string upaint, bool isAskOtherCamouflage = false)
    {
        // A pending purchase of the same camouflage blocks this call even when it targets a
        // different armor.
        if (_listWaitBuyCam != null && _listWaitBuyCam.Find(w => w.idCamouflage == upaint) != null)
            return;
        //данные по армору игрока
        var playerArmor = _playerData.armory.Find(f => f.armorId == _playerData.armoryActive);
        //данные по камуфляжу
        var cloth = _staticData.GetArmoryCamouflagesFromID(upaint);
        // countShopping is read before the null checks, so it is 0 when the camouflage is missing;
        // otherwise it is the full battle count that the queued purchase carries.
        var countShopping = cloth != null ? cloth.battles : 0;
        //Проверка 
        if (playerArmor == null)
        {
            Debug.LogError("Player's armors is not exist active armor");
            return;
        }
        if (cloth == null)
        {
            Debug.LogError("Camouflage is not found in data");
            return;
        }

        // Buying the paint the active armor already wears is ignored, as is a camouflage above the
        // player's rank.
        if (upaint == playerArmor.paint)
            return;
        if (cloth.unlockLevel > _playerEntity.GetCurrentRankLevel())
            return;
        // Lock state is read from the view list, which CheckLock keeps in step with rank and
        // content changes.
        if (_camouflagesViewList.Find(f => f.idCamouflage == upaint).isLock)
            return;
        // With the ask flag set and a paint already on the armor, nothing is charged and the id
        // goes to ActionBuyCamouflageOther; calling again with false completes the buy.
        if (!string.IsNullOrEmpty(playerArmor.paint) && isAskOtherCamouflage)
        {
            ActionBuyCamouflageOther(upaint);
            return;
        }

        //блокирует отрицательные значения денег 
        var isTrue = true;
        // The debit calls receive isTrue by ref and can clear it, and in that case nothing is
        // queued or sent. If both prices are set, both debits run and the analytics label comes
        // from the real price.
        AnalyticsResoucesCurrency analyticsResoucesCurrency = AnalyticsResoucesCurrency.notdefined;

        if (cloth.moneyPrice > 0)
        {
            analyticsResoucesCurrency = _playerData.resource_money > 0
                ? AnalyticsResoucesCurrency.coin
                : AnalyticsResoucesCurrency.bought_coin;
            _playerLobbyModel.DebitMoney(cloth.moneyPrice, AnalyticsItemType.purchaseArmorCamouflage, upaint,
                ref isTrue);
        }

        if (cloth.realPrice > 0)
        {
            analyticsResoucesCurrency = _playerData.resource_real > 0
                ? AnalyticsResoucesCurrency.gold
                : AnalyticsResoucesCurrency.bought_gold;
            _playerLobbyModel.DebitReal(cloth.realPrice, AnalyticsItemType.purchaseArmorCamouflage, upaint,
                ref isTrue);
        }

        if (!isTrue)
            return;
        //обновление данных
        _listWaitBuyCam.Add(new ArmorCamouflageModelData
        {
            idCamouflage = upaint, idTarget = playerArmor.armorId, countLeft = countShopping
        });

        //отправка запроса на покупку
        _networkProvider.EventsAgregator.BuyArmoryPaintEvent.ResponseSuccess += SuccessBuyCamouflage;
        // The queue entry is added before the request so the success handler finds it. One handler
        // is subscribed per request, and the handler removes it again. The analytics value is the
        // money price when set, else the real price.
        _networkProvider.BuyArmoryPaint(upaint);
        CustomEventDelegate.OnEvent(new CEAnalytics
        {
            EventName = AnalyticsEventName.ArmorCamoBought_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object> {{ upaint, analyticsResoucesCurrency.ToString() } },
            EventValue = cloth.moneyPrice > 0 ? cloth.moneyPrice : cloth.realPrice
        });
    }

    /// <summary>
    /// Unsubscribes first, so each subscription handles one success. It then writes paint and
    /// battle count to player data, replaces the armor's entry and marks the bought view set. Views
    /// of the previous paint keep isSet until ChangeCamouflagesView runs.
    /// </summary>
    private void SuccessBuyCamouflage()
    {
        _networkProvider.EventsAgregator.BuyArmoryPaintEvent.ResponseSuccess -= SuccessBuyCamouflage;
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

        //делаем изменение в модели
        _playerData.SetArmorPaint(boughtCamouflage.idCamouflage, boughtCamouflage.idTarget);
        _playerData.SetCountBattleArmorPaint(boughtCamouflage.countLeft, boughtCamouflage.idTarget);

        //вводим в список
        AddNewCamouflage(boughtCamouflage.idCamouflage, boughtCamouflage.idTarget);
        //camouflagesView
        var cloth =
            _camouflagesViewList.Find(f => f.idCamouflage == boughtCamouflage.idCamouflage);
        cloth.countLeft = boughtCamouflage.countLeft;
        cloth.isSet = true;
        _playerEntity.AddUsedCamouflage(boughtCamouflage.idCamouflage);

        //Пост обработка покупки
        ActionBuyCamouflage(_camouflagesDataList.Find(f => f.idCamouflage == boughtCamouflage.idCamouflage).data);
        ActionUpdatePlayerDataArmorCamouflage();

        // The entry is dequeued last, so a new BuyCamouflage for the same id stays blocked until
        // this processing finishes.
        _listWaitBuyCam.Remove(boughtCamouflage);
    }

    /// <summary>
    /// Returns null when no view has the id.
    /// </summary>
    public CamouflageViewData GetCamouflageVies(string idCamouflage)
    {
        return _camouflagesViewList.Find(f => f.idCamouflage == idCamouflage);
    }

    /// <summary>
    /// Adds one entry per owned armor that has a paint, carrying its remaining battles from player
    /// data; unknown ids are logged and skipped.
    /// </summary>
    private void FillAllCamouflages()
    {
        foreach (var playerArmor in _playerData.armory)
        {
            if (string.IsNullOrEmpty(playerArmor.paint))
                continue;
            var data = _staticData.GetArmoryCamouflagesFromID(playerArmor.paint);
            if (data == null)
            {
                Debug.LogErrorFormat("Camouflage [{0}] not found in data", playerArmor.paint);
                continue;
            }

            _camouflagesDataList.Add(new ArmorCamouflageModelData
            {
                idCamouflage = playerArmor.paint,
                idTarget = playerArmor.armorId,
                countLeft = playerArmor.paintLeft,
                data = data
            });
        }
    }

    /// <summary>
    /// Returns null for an empty list or when the armor has no camouflage entry.
    /// </summary>
    public ArmorCamouflageModelData GetCamouflageArmor(string idTarget)
    {
        if (_camouflagesDataList == null || _camouflagesDataList.Count <= 0)
            return null;
        return _camouflagesDataList.Find(f => f.idTarget == idTarget);
    }

    /// <summary>
    /// Touches only the model entry for the active armor; player data and the views are not changed
    /// here.
    /// </summary>
    public void SpendCamouflage()
    {
        var find = _camouflagesDataList.Find(f => f.idTarget == _playerData.armoryActive);
        if (find != null)
            find.countLeft--;
    }

    /// <summary>
    /// First recomputes each view's lock against the current rank, and a view whose id is not in
    /// static data becomes unlocked. It then reorders the views with the same sort as
    /// FillCamouflagesView.
    /// </summary>
    public void CheckLock()
    {
        var rank = _playerEntity.GetCurrentRankLevel();
        foreach (var view in _camouflagesViewList)
        {
            var data = _staticData.GetArmoryCamouflagesFromID(view.idCamouflage);
            view.isLock = data != null &&
                          (data.unlockLevel > rank ||
                           data.needUnlock && _playerEntity.IsLockedContent(data.id));
        }

        var sortDate = _staticData.GetArmoryCamouflages().OrderBy(f => _playerEntity.IsLockedContent(f.id))
            .ThenBy(f => rank < f.unlockLevel)
            .ThenBy(f => f.rating).ToList();
        // The loop iterates over a copy because it writes into the original list. Each view goes
        // to the position of its balance entry in the sorted list, e.g. views A, B, C with sorted
        // C, B, A end as C, B, A. Entries IndexOf cannot find, or positions beyond the list, leave
        // that slot unchanged.
        var listCopy = _camouflagesViewList.ToList();

        foreach (CamouflageViewData view in listCopy)
        {
            var data = _staticData.GetArmoryCamouflagesFromID(view.idCamouflage);
            var index = sortDate.IndexOf(data);
            if (index < 0 || _camouflagesViewList.Count <= index)
                continue;
            _camouflagesViewList[index] = view;
        }
    }

    /// <summary>
    /// Selects the camouflage to show for the current armor and opens the camouflage window.
    /// </summary>
    public void OpenCamouflage(string camId = "")
    {
        var armor = _armorLobbyModel.GetCurrentArmor();
        if (armor == null)
        {
            Debug.LogError("Armor is null");
            return;
        }

        // Without an explicit id, an owned armor with a paint shows that paint. Otherwise it shows
        // the last unlocked view, which given the sort is the unlocked one latest in the order.
        if (string.IsNullOrEmpty(camId))
        {
            if (armor.isPlayerBuy && !string.IsNullOrEmpty(armor.idCamouflage))
            {
                _currentShowCamouflage = _camouflagesViewList.Find(f => f.idCamouflage == armor.idCamouflage);
            }
            else
            {
                var camouflageViewData =
                    _camouflagesViewList.FindLast(f =>
                        f.isLock == false); //вернет последний разблокированний камуфляж
                _currentShowCamouflage = camouflageViewData;
            }
        }
        else
        {
            _currentShowCamouflage = _camouflagesViewList.Find(f => f.idCamouflage == camId);
        }

        // Covers an id with no view and a list with nothing unlocked; this stays null only when
        // the list is empty.
        if (_currentShowCamouflage == null)
            _currentShowCamouflage = _camouflagesViewList.FirstOrDefault();
        ActionOpenCamouflageWindow(armor.idArmor);
    }

    public void SwipeCamouflage(FingerGestures.SwipeDirection direction)
    {
        // If the current view is missing, indexCurrent stays -1, so Left then lands on index 0 and
        // Right on the last index, overwriting the fallback.
        var indexCurrent = _camouflagesViewList.FindIndex(f => f.idCamouflage == _currentShowCamouflage.idCamouflage);
        var next = 0;
        if (indexCurrent < 0)
        {
            Debug.LogErrorFormat("Camouflage [{0}] not found", _currentShowCamouflage.idCamouflage);
            _currentShowCamouflage = _camouflagesViewList.FirstOrDefault();
        }

        if (direction == FingerGestures.SwipeDirection.Left)
        {
            // Left steps forward and wraps, Right steps back and wraps: with 5 views, Left from
            // index 4 goes to 0 and Right from 0 goes to 4. Any other direction only re-reports
            // the current view.
            next = _camouflagesViewList.Count - 1 > indexCurrent ? ++indexCurrent : 0;
            _currentShowCamouflage = _camouflagesViewList[next];
        }

        if (direction == FingerGestures.SwipeDirection.Right)
        {
            next = 0 <= indexCurrent - 1 ? --indexCurrent : _camouflagesViewList.Count - 1;
            _currentShowCamouflage = _camouflagesViewList[next];
        }

        ActionChangeCamouflage(_currentShowCamouflage, direction);
    }

    public CamouflageViewData GetCurrentShowCamouflage()
    {
        return _currentShowCamouflage;
    }

    public void ClickCamouflage(string idCamouflage)
    {
        var indexCurrent = _camouflagesViewList.FindIndex(f => f.idCamouflage == _currentShowCamouflage.idCamouflage);
        var indexClickForShow = _camouflagesViewList.FindIndex(f => f.idCamouflage == idCamouflage);
        if (indexCurrent < 0)
        {
            Debug.LogErrorFormat("Current camouflage [{0}] for swipe not found", _currentShowCamouflage.idCamouflage);
            return;
        }
        if(indexClickForShow < 0)
        {
            Debug.LogErrorFormat("Choose camouflage [{0}] for swipe not found", idCamouflage);
            return;
        }
        _currentShowCamouflage = _camouflagesViewList[indexClickForShow];
        // The direction mirrors SwipeCamouflage: a target before the current view is Right, while
        // a target after it or the same view is Left. Example: current 3, click 1 gives Right.
        ActionChangeCamouflage(_currentShowCamouflage, indexCurrent > indexClickForShow ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left);
    }
}
