/*
 * Builds the lobby's weapon list from static balance data merged with the player's owned weapons,
 * and computes the characteristic bars shown for each weapon. It tracks which gun is shown, moves
 * between guns by swipe or click, and buys weapons through the network. It builds
 * WeaponUpgradesModel and WeaponCamouflageModel only after the list and current gun exist, and
 * calls FillValues after both so it can read upgrades and camouflage bonuses. Handlers attached to
 * the player entity and the network in the constructor are detached in Reset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class WeaponLobbyModel
{
    /// <summary>
    /// Base values in the display formulas below: accuracy and recoil count down from 100, and
    /// reload scales 100 for snipers and 70 for other types.
    /// </summary>
    public const float MAX_VALUE_NOIZEACCURACY = 100f;
    public const float MAX_VALUE_RECOIL = 100f;
    public const float MAX_VALUE_RELOAD_SNIPER = 100f;
    public const float MAX_VALUE_RELOAD_RIFLE = 70f;

    /// <summary>
    /// Sub-models built by this class and cleared by Reset; the camouflage model calls back into
    /// CorrectValuesCamouflage and GetCurrentGun.
    /// </summary>
    public WeaponUpgradesModel WeaponUpgradesModel;
    public WeaponCamouflageModel WeaponCamouflageModel;

    private INetworkProvider _networkProvider;
    private IPlayerEntity _playerEntity;
    private IStaticData _staticData;
    private PlayerLobbyModel _playerLobbyModel;

    private CustomPlayerDatas _playerData;
    private WeaponLobbyData _currentGun;
    /// <summary>
    /// Weapons sent for purchase and not yet confirmed; OnSuccessBuyWeapon consumes them oldest
    /// first.
    /// </summary>
    private List<WeaponBalanceData> _listWaitBuyWeapon = new List<WeaponBalanceData>();
    /// <summary>
    /// One entry per static weapon, kept sorted by rating; swipe and click navigation work on
    /// indexes into this list.
    /// </summary>
    private List<WeaponLobbyData> _listWeapon = new List<WeaponLobbyData>();

    /// <summary>
    /// Events start with empty handlers so they can be raised without any subscriber.
    /// </summary>
    public event Action<float, float, UpgradeTypes> ActionHoverUpgrade = (float a, float b, UpgradeTypes c) => { };
    public event Action<string> ActionBoughtWeapon = (string a) => { };
    public event Action<WeaponBalanceData> ActionChangeWeapon = (WeaponBalanceData a) => { };
    public event Action<FingerGestures.SwipeDirection, string> ActionStartFirstSwipeWeapon = (FingerGestures.SwipeDirection a, string b) => { };
    public event Action ActionRefillTabs = () => { };
    public event Action ActionSetWeapon = () => { };

    public WeaponLobbyModel(INetworkProvider networkProvider, IPlayerEntity playerEntity, IStaticData staticData, ITickable timers,
                            IShopEntity shop, PlayerLobbyModel playerLobbyModel)
    {
        Debug.Log("WeaponLobbyModel load");

        _networkProvider = networkProvider;
        _playerEntity = playerEntity;
        _staticData = staticData;
        _playerLobbyModel = playerLobbyModel;
        _playerData = playerEntity.GetData();

        // The current gun must exist before the camouflage model is built, since its constructor
        // reads GetCurrentGun.
        FillListWeapon();
        SetDefaultCurrentWeapon();

        WeaponUpgradesModel = new WeaponUpgradesModel(networkProvider, playerEntity, staticData, timers, shop, playerLobbyModel, this);
        WeaponCamouflageModel = new WeaponCamouflageModel(networkProvider, playerEntity, staticData, shop, playerLobbyModel, this);

        // Runs after both sub-models exist because it reads their upgrade and camouflage data.
        FillValues();

        _playerEntity.ActionUpdateData += UpdatePlayerData;
        _playerEntity.ActionApplyWeaponOutfit += OnApplyWeaponOutfit;
        _networkProvider.EventsAgregator.BuyWeaponEvent.ResponseSuccess += OnSuccessBuyWeapon;
        _playerEntity.ActionUnlockContent += OnUnlockContent;
    }

    /// <summary>
    /// Detaches exactly the handlers attached in the constructor, then resets the sub-models before
    /// dropping them.
    /// </summary>
    public void Reset()
    {
        Debug.Log("Reset WeaponLobbyModel");

        _playerEntity.ActionUpdateData -= UpdatePlayerData;
        _playerEntity.ActionApplyWeaponOutfit -= OnApplyWeaponOutfit;
        _networkProvider.EventsAgregator.BuyWeaponEvent.ResponseSuccess -= OnSuccessBuyWeapon;
        _playerEntity.ActionUnlockContent -= OnUnlockContent;

        if(WeaponUpgradesModel != null)
        {
            WeaponUpgradesModel.Reset();
        }
        if (WeaponCamouflageModel != null)
        {
            WeaponCamouflageModel.Reset();
        }

        _listWaitBuyWeapon?.Clear();
        _listWeapon?.Clear();
        WeaponUpgradesModel = null;
        WeaponCamouflageModel = null;
    }

    /// <summary>
    /// Order matters. Expired camouflages are pruned first, so any weapon whose camouflage lost its
    /// record has its id cleared and damage modifier reset to 1. Weapons with no camouflage also
    /// pass through that reset, which only sets the modifier back to 1.
    /// </summary>
    public void CheckAllValuesWeapon()
    {
        WeaponCamouflageModel.RemoveAllOverCamouflage();
        WeaponCamouflageModel.CheckLock();
        foreach (var weapon in _listWeapon)
        {
            if(!WeaponCamouflageModel.GetCamouflagesDataList().Any(f => f.idTarget == weapon.idWeapon && f.idCamouflage == weapon.idCamouflage))
            {
                CorrectValuesCamouflage(weapon.idWeapon, string.Empty);
            }

            // Rank and content locks apply only to weapons the player has not bought; owned
            // weapons are never shown as locked.
            weapon.isRankLock = weapon.valuesStatic.unlockLevel > _playerEntity.GetCurrentRankLevel()
                                && _playerEntity.GetBoughtPlayerWeapon(weapon.idWeapon) == null;

            weapon.isLock = weapon.valuesStatic.needUnlock
                            && _playerEntity.IsLockedContent(weapon.valuesStatic.id)
                            && _playerEntity.GetBoughtPlayerWeapon(weapon.idWeapon) == null;
        }
    }

    /// <summary>
    /// Visibility is set by SelectWeapon and SelectBuyWeapon.
    /// </summary>
    public List<WeaponLobbyData> ListWeaponIsShow()
    {
        return _listWeapon.FindAll(f => f.isShow);
    }

    #region Values

    /// <summary>
    /// Rebuilds the whole list, so each entry starts with empty values; FillValues must follow,
    /// because it appends rather than replaces.
    /// </summary>
    private void FillListWeapon()
    {
        if (_listWeapon.Count > 0)
        {
            _listWeapon.Clear();
        }

        foreach (WeaponBalanceData data in _staticData.GetWeaponData())
        {
            CustomPlayerDataWeapon weaponPlayer = _playerEntity.GetBoughtPlayerWeapon(data.id);

            _listWeapon.Add(new WeaponLobbyData()
            {
                idWeapon = data.id,
                name = data.name,
                valuesStatic = data,
                isRankLock = data.unlockLevel > _playerEntity.GetCurrentRankLevel() && weaponPlayer == null,
                isLock = data.needUnlock && _playerEntity.IsLockedContent(data.id) && weaponPlayer == null,
                object3D = null,
                poolPoint = null,
                idCamouflage = weaponPlayer != null ? weaponPlayer.paint : string.Empty,
                upgrades = new List<string>(),
                values = new List<CharactersViewData>(),
                isShow = true,
                isPlayerBuy = weaponPlayer != null,
                type = data.type,
            });
        }

        // Copies owned upgrades onto the entries; owned weapons missing from static data have no
        // entry and are skipped.
        foreach (CustomPlayerDataWeapon weaponPlayer in _playerData.weapon)
        {
            WeaponLobbyData weapon = _listWeapon.Find(f => f.idWeapon == weaponPlayer.weaponId);

            if (weapon == null)
            {
                continue;
            }
            foreach (string upgrade in weaponPlayer.upgrades)
            {
                weapon.upgrades.Add(upgrade);
            }
        }

        // Sorted by rating ascending. List.Sort is not stable, so weapons with equal ratings may
        // swap places.
        _listWeapon.Sort((weaponX, weaponY) => weaponX.valuesStatic.rating.CompareTo(weaponY.valuesStatic.rating));
    }

    /// <summary>
    /// New unlocked content can change lock flags, so the list, the current gun and all values are
    /// rebuilt in that order.
    /// </summary>
    private void OnUnlockContent()
    {
        FillListWeapon();
        SetDefaultCurrentWeapon();
        FillValues();
    }

    /// <summary>
    /// Maps a stat to its localisation key. Reload, recoil and accuracy have separate sniper keys,
    /// and any type without a case, such as any type other than these six, returns an empty string.
    /// </summary>
    private string SetNameCharacter(UpgradeTypes type, string typeWeapon)
    {
        string nameCharacter = string.Empty;

        bool isSniper = typeWeapon == "sniper";

        switch (type)
        {
            case UpgradeTypes.damage:
                nameCharacter = "TK_DAMAGE_NAME";
                break;
            case UpgradeTypes.reload:
                nameCharacter = isSniper ? "TK_SPEED_SNIPER_NAME"
                                         : "TK_SPEED_RIFLE_NAME";
                break;
            case UpgradeTypes.zoom:
                nameCharacter = "TK_ZOOM_NAME";
                break;
            case UpgradeTypes.recoil:
                nameCharacter = isSniper ? "TK_RECOIL_SNIPER_NAME"
                                         : "TK_RECOIL_RIFLE_NAME";
                break;
            case UpgradeTypes.noizeaccuracy:
                nameCharacter = isSniper ? "TK_ACCURACY_SNIPER_NAME"
                                         : "TK_ACCURACY_RIFLE_NAME";
                break;
            case UpgradeTypes.magazine:
                nameCharacter = "TK_CHARGER_NAME";
                break;
        }

        return nameCharacter;
    }
    
    /// <summary>
    /// Returns the extreme of one stat across the sniper and rifle limits. Maximum damage with
    /// sniper 120 and rifle 40 gives 120, and the minimum picks the smaller. Magazine and other
    /// unlisted types give 0.
    /// </summary>
    private float ExtremeValues(UpgradeTypes type, bool isMax = false)
    {
        float value = 0;

        IWeapon weapon = GameEnvironment.Instance.Weapon;

        WeaponValues sniper = isMax ? weapon.GetMaxValuesWeaponSniper()
                                    : weapon.GetMinValuesWeaponSniper();
        WeaponValues rifle = isMax ? weapon.GetMaxValuesWeaponRifle()
                                   : weapon.GetMinValuesWeaponRifle();

        switch (type)
        {
            case UpgradeTypes.damage:
                value = isMax ? sniper.Damage > rifle.Damage ? sniper.Damage : rifle.Damage
                              : sniper.Damage < rifle.Damage ? sniper.Damage : rifle.Damage;
                break;
            case UpgradeTypes.recoil:
                value = isMax ? sniper.Recoil > rifle.Recoil ? sniper.Recoil : rifle.Recoil
                              : sniper.Recoil < rifle.Recoil ? sniper.Recoil : rifle.Recoil;
                break;
            case UpgradeTypes.reload:
                value = isMax ? sniper.Speed > rifle.Speed ? sniper.Speed : rifle.Speed
                              : sniper.Speed < rifle.Speed ? sniper.Speed : rifle.Speed;
                break;
            case UpgradeTypes.zoom:
                value = isMax ? sniper.Zoom > rifle.Zoom ? sniper.Zoom : rifle.Zoom
                              : sniper.Zoom < rifle.Zoom ? sniper.Zoom : rifle.Zoom;
                break;
            case UpgradeTypes.noizeaccuracy:
                value = isMax ? sniper.Accuracy > rifle.Accuracy ? sniper.Accuracy : rifle.Accuracy
                              : sniper.Accuracy < rifle.Accuracy ? sniper.Accuracy : rifle.Accuracy;
                break;
        }

        return value;
    }

    /// <summary>
    /// Upper bound for the damage bar: base damage plus the largest damage among this weapon's
    /// damage upgrades. Base 50 with upgrades of 5, 10 and 20 gives 70; a missing weapon or an
    /// empty upgrade list gives 0.
    /// </summary>
    private float MaxValueDamageWeapon(string idWeapon)
    {
        WeaponBalanceData weaponData = _staticData.GetWeaponDataFromID(idWeapon);

        if (weaponData == null)
        {
            Debug.LogErrorFormat("Weapon [{0}] not found in data", idWeapon);
            return 0;
        }

        List<WeaponUpgradesBalanceData> data = _staticData.GetUpgradeWeaponDataAllFromTypeAndArmory(UpgradeTypes.damage.ToString(),
                                                                                                    idWeapon);

        if (data == null
            || data.Count <= 0)
        {
            return 0;
        }

        return weaponData.damage + (data.Max(f => f.damage));
    }

    /// <summary>
    /// Appends the display stats to each entry: owned weapons show one bar per upgrade with its
    /// current value, and other weapons show five values computed from balance data. Every weapon
    /// also gets a magazine bar and, when painted, the camouflage damage bonus.
    /// </summary>
    private void FillValues()
    {
        foreach (WeaponLobbyData weapon in _listWeapon)
        {
            //fill my player value weapon
            List<WeaponUpgradeModelData> listUpgradesWeapon = WeaponUpgradesModel.GetUpgradesWeapon(weapon.idWeapon);

            // Only the damage bar of an owned weapon gets maxValue; the other bars keep 0.
            if (weapon.isPlayerBuy)
            {
                foreach (WeaponUpgradeModelData upgrade in listUpgradesWeapon)
                {
                    weapon.values.Add(new CharactersViewData()
                    {
                        type = upgrade.type,
                        currentValue = upgrade.values.currentValue,
                        name = SetNameCharacter(upgrade.type, weapon.valuesStatic.type),
                        minValueUpgrade = ExtremeValues(upgrade.type, false),
                        maxValueUpgrade = ExtremeValues(upgrade.type, true),
                        currentModifier = 1,
                        maxValue = upgrade.type == UpgradeTypes.damage ? MaxValueDamageWeapon(weapon.idWeapon) : 0
                    });
                }
            }
            else
            {
                // Unowned weapons show their stock stats from the formulas in the External data
                // region.
                weapon.values.Add(new CharactersViewData()
                {
                    type = UpgradeTypes.damage,
                    currentValue = ValueDamage(weapon.idWeapon),
                    name = SetNameCharacter(UpgradeTypes.damage, weapon.valuesStatic.type),
                    minValueUpgrade = ExtremeValues(UpgradeTypes.damage, false),
                    maxValueUpgrade = ExtremeValues(UpgradeTypes.damage, true),
                    currentModifier = 1,
                    maxValue = MaxValueDamageWeapon(weapon.idWeapon)
                });

                weapon.values.Add(new CharactersViewData()
                {
                    type = UpgradeTypes.recoil,
                    currentValue = ValueRecoil(weapon.idWeapon),
                    name = SetNameCharacter(UpgradeTypes.recoil, weapon.valuesStatic.type),
                    minValueUpgrade = ExtremeValues(UpgradeTypes.recoil, false),
                    maxValueUpgrade = ExtremeValues(UpgradeTypes.recoil, true),
                    currentModifier = 1
                }); ;

                weapon.values.Add(new CharactersViewData()
                {
                    type = UpgradeTypes.reload,
                    currentValue = ValueReload(weapon.idWeapon),
                    name = SetNameCharacter(UpgradeTypes.reload, weapon.valuesStatic.type),
                    minValueUpgrade = ExtremeValues(UpgradeTypes.reload, false),
                    maxValueUpgrade = ExtremeValues(UpgradeTypes.reload, true),
                    currentModifier = 1
                });

                weapon.values.Add(new CharactersViewData()
                {
                    type = UpgradeTypes.noizeaccuracy,
                    currentValue = ValueNoizeaccuracy(weapon.idWeapon),
                    name = SetNameCharacter(UpgradeTypes.noizeaccuracy, weapon.valuesStatic.type),
                    minValueUpgrade = ExtremeValues(UpgradeTypes.noizeaccuracy, false),
                    maxValueUpgrade = ExtremeValues(UpgradeTypes.noizeaccuracy, true),
                    currentModifier = 1
                });
                // Zoom is converted by Utils.ConvertZoomValues and then truncated to an integer.
                weapon.values.Add(new CharactersViewData()
                {
                    type = UpgradeTypes.zoom,
                    currentValue = (int)Utils.ConvertZoomValues(ValueZoom(weapon.idWeapon)),
                    name = SetNameCharacter(UpgradeTypes.zoom, weapon.valuesStatic.type),
                    minValueUpgrade = ExtremeValues(UpgradeTypes.zoom, false),
                    maxValueUpgrade = ExtremeValues(UpgradeTypes.zoom, true),
                    currentModifier = 1
                });
            }

            weapon.values.Add(new CharactersViewData()
            {
                type = UpgradeTypes.magazine,
                currentValue = weapon.valuesStatic.cage,
                name = SetNameCharacter(UpgradeTypes.magazine, weapon.valuesStatic.type),
                currentModifier = 1
            });

            // A camouflage damage bonus becomes a multiplier: a bonus of 0.1 gives currentModifier
            // 1.1 on the damage bar.
            if (!string.IsNullOrEmpty(weapon.idCamouflage))
            {
                CamouflageViewData camouflage = WeaponCamouflageModel.GetCamouflageVies(weapon.idCamouflage);
                ValuesCamouflageViewData valuesCamouflage = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Damage);

                if (valuesCamouflage != null)
                {
                    weapon.values.Find(f => f.type == UpgradeTypes.damage).currentModifier = 1 + valuesCamouflage.value;
                }
            }
            // Bars are ordered by the declared order of UpgradeTypes, so both owned and unowned
            // weapons show them in the same sequence.
            weapon.values.Sort((x, y) => x.type.CompareTo(y.type));
        }
    }

    /// <summary>
    /// Refreshes bars after an upgrade change. It copies each upgrade's current value and sets
    /// every modifier matched by an upgrade back to 1, including damage.
    /// </summary>
    public void CorrectValues(string idWeapon)
    {
        WeaponLobbyData weapon = _listWeapon.Find(f => f.idWeapon == idWeapon);

        if (weapon == null)
        {
            Debug.LogErrorFormat("Weapon [{0}] for correct not found", idWeapon);
            return;
        }

        List<WeaponUpgradeModelData> listUpgradesWeapon = WeaponUpgradesModel.GetUpgradesWeapon(weapon.idWeapon);

        foreach (WeaponUpgradeModelData upgrade in listUpgradesWeapon)
        {
            CharactersViewData value = weapon.values.Find(f => f.type == upgrade.type);

            value.currentValue = upgrade.values.currentValue;
            value.currentModifier = 1;
        }
    }

    /// <summary>
    /// Sets or clears a weapon's camouflage and recomputes its damage multiplier from scratch; an
    /// empty id leaves the multiplier at 1.
    /// </summary>
    public void CorrectValuesCamouflage(string idWeapon, string idCamouflage)
    {
        WeaponLobbyData weapon = _listWeapon.Find(f => f.idWeapon == idWeapon);

        if (weapon == null)
        {
            Debug.LogErrorFormat("Weapon [{0}] for correct not found", idWeapon);
            return;
        }

        CharactersViewData valueDamage = weapon.values.Find(f => f.type == UpgradeTypes.damage);

        if (valueDamage == null)
        {
            return;
        }
        // Reset before applying, so switching camouflages never stacks two bonuses.
        valueDamage.currentModifier = 1;
        weapon.idCamouflage = idCamouflage;

        if (!string.IsNullOrEmpty(weapon.idCamouflage))
        {
            CamouflageViewData camouflage = WeaponCamouflageModel.GetCamouflageVies(weapon.idCamouflage);
            ValuesCamouflageViewData valuesCamouflage = camouflage.values.Find(f => f.type == TypeValuesCamouflage.Damage);

            if (valuesCamouflage != null)
            {
                valueDamage.currentModifier = 1 + valuesCamouflage.value;
            }
        }
    }

    #endregion

    #region Logic

    /// <summary>
    /// The direction is chosen from list order: a target before the current gun gives Left,
    /// otherwise Right. Clicking the current gun does nothing; isOnlyView suppresses the
    /// swipe-start event.
    /// </summary>
    public void ClickWeapon(string idWeapon, bool isOnlyView = false)
    {
        int currentGun = _listWeapon.FindIndex(f => f.idWeapon == _currentGun.idWeapon);
        int choose = _listWeapon.FindIndex(f => f.idWeapon == idWeapon);

        if (currentGun < 0)
        {
            Debug.LogErrorFormat("Current weapon [{0}] for swipe not found", _currentGun.idWeapon);
            return;
        }
        if (choose < 0)
        {
            Debug.LogErrorFormat("Choose weapon [{0}] for swipe not found", idWeapon);
            return;
        }

        if (idWeapon != _currentGun.idWeapon)
        {
            ChangeWeapon(idWeapon, currentGun > choose ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right, isOnlyView);
        }
    }

    /// <summary>
    /// Moves to the next shown weapon, wrapping around and skipping hidden ones. If no other weapon
    /// is shown, nothing changes.
    /// </summary>
    public void SwipeWeapon(FingerGestures.SwipeDirection direction)
    {
        int currentGun = _listWeapon.FindIndex(f => f.idWeapon == _currentGun.idWeapon);

        if (currentGun < 0)
        {
            Debug.LogErrorFormat("Current weapon [{0}] for swipe not found", _currentGun.idWeapon);
            return;
        }

        // For example, with five weapons, the current at index 3 and only 0, 1 and 3 shown, index
        // 4 is skipped and the search wraps to index 0.
        if (direction == FingerGestures.SwipeDirection.Left)
        {
            bool isExitLeft = false;
            for (int i = currentGun + 1; i < _listWeapon.Count; i++)
            {
                if (_listWeapon[i].isShow)
                {
                    isExitLeft = true;
                    ChangeWeapon(_listWeapon[i].idWeapon, direction);
                    break;
                }
            }
            if (!isExitLeft)
            {
                for (int i = 0; i < currentGun; i++)
                {
                    if (_listWeapon[i].isShow)
                    {
                        ChangeWeapon(_listWeapon[i].idWeapon, direction);
                        break;
                    }
                }
            }
        }

        // The mirror of Left: searches downward from the current gun, then from the end of the
        // list back toward it.
        if (direction == FingerGestures.SwipeDirection.Right)
        {
            bool isExitRight = false;
            for (int i = currentGun - 1; i >= 0; i--)
            {
                if (_listWeapon[i].isShow)
                {
                    isExitRight = true;
                    ChangeWeapon(_listWeapon[i].idWeapon, direction);
                    break;
                }
            }
            if (!isExitRight)
            {
                for (int i = _listWeapon.Count - 1; i > currentGun; i--)
                {
                    if (_listWeapon[i].isShow)
                    {
                        ChangeWeapon(_listWeapon[i].idWeapon, direction);
                        break;
                    }
                }
            }
        }

        // None snaps back to the player's active weapon, or stays on the current gun when no
        // weapon is active.
        if (direction == FingerGestures.SwipeDirection.None)
        {
            ChangeWeapon(string.IsNullOrEmpty(_playerData.weaponActive) ? _currentGun.idWeapon : _playerData.weaponActive, direction);
        }
    }

    /// <summary>
    /// Shows only owned weapons and moves to the given one without raising the swipe-start event.
    /// </summary>
    public void SelectBuyWeapon(string idWeapon)
    {
        foreach (WeaponLobbyData weapon in _listWeapon)
        {
            weapon.isShow = weapon.isPlayerBuy;
        }

        ClickWeapon(idWeapon, true);
    }

    /// <summary>
    /// The All filter, or any type other than sniper or rifle, leaves type empty and shows every
    /// weapon.
    /// </summary>
    public void SelectWeapon(TypeShowWeapon typeShow, bool isOpenWindow = false)
    {
        string type = string.Empty;

        if (typeShow == TypeShowWeapon.Sniper)
        {
            type = "sniper";
        }
        if (typeShow == TypeShowWeapon.Rifle)
        {
            type = "rifle";
        }

        foreach (WeaponLobbyData weapon in _listWeapon)
        {
            weapon.isShow = string.IsNullOrEmpty(type) ? true : weapon.valuesStatic.type == type;
        }

        // Opening the window only applies the filter; the selection is left for the caller.
        if (isOpenWindow)
        {
            return;
        }

        ActionRefillTabs();

        // The list is sorted by rating, so this picks the highest-rated owned weapon of the type,
        // or else the first shown weapon.
        WeaponLobbyData firstWeapon = _listWeapon.FindLast(f => f.isPlayerBuy && f.isShow);

        if (firstWeapon == null)
        {
            firstWeapon = _listWeapon.Find(f => f.isShow);
        }

        if (firstWeapon == null)
        {
            Debug.LogErrorFormat("Weapon type [{0}] not found", typeShow);
            return;
        }

        ClickWeapon(firstWeapon.idWeapon, false);
    }

    /// <summary>
    /// Links the spawned 3D object and its pool point to the weapon's entry; unknown ids are logged
    /// and ignored.
    /// </summary>
    public void SetWeaponObjectValues(string idWeapon, GameObject gunObject, PoolPoint poolPoint)
    {
        WeaponLobbyData weapon = _listWeapon.Find(f => f.idWeapon == idWeapon);

        if (weapon == null)
        {
            Debug.LogErrorFormat("Weapon [{0}] not found", idWeapon);
            return;
        }

        weapon.object3D = gunObject;
        weapon.poolPoint = poolPoint;
    }

    /// <summary>
    /// With no active weapon the player is treated as in the tutorial, and the first static weapon
    /// needing level 1 or less is shown; otherwise the active weapon is shown.
    /// </summary>
    private void SetDefaultCurrentWeapon()
    {
        WeaponBalanceData weapon = null;
        CustomPlayerDataWeapon weaponPlayer = null;

        bool isTutorial = string.IsNullOrEmpty(_playerData.weaponActive);

        if (isTutorial)
        {
            Debug.LogWarning("Player dont have active weapon. Please check that you are in tutorial.");
            weapon = _staticData.GetWeaponData().First(f => f.unlockLevel <= 1);
        }
        else
        {
            weapon = _staticData.GetWeaponDataFromID(_playerData.weaponActive);
            weaponPlayer = _playerEntity.GetActivePlayerWeapon();
        }

        if (weapon == null)
        {
            Debug.LogError("Static data not exist active weapon player");
            return;
        }

        // Stays null when the chosen id has no lobby entry, and later calls to
        // SetCurrentGun(string) then only log an error.
        SetCurrentGun(_listWeapon.Find(f => f.idWeapon == (weaponPlayer != null ? weaponPlayer.weaponId : weapon.id)));
    }

    /// <summary>
    /// Stores the spawned object on the current gun, then looks the gun up again by id.
    /// </summary>
    public void SetObjectsDataCurrentGun(GameObject gameObjectWeapon, PoolPoint poolPoint)
    {
        if (gameObjectWeapon == null)
        {
            Debug.LogError("GameObject weapon is null");
            return;
        }
        if (poolPoint == null)
        {
            Debug.LogError("Points not exist in object");
            return;
        }

        SetWeaponObjectValues(_currentGun.idWeapon, gameObjectWeapon, poolPoint);

        SetCurrentGun(_listWeapon.Find(f => f.idWeapon == _currentGun.idWeapon));
    }

    /// <summary>
    /// Owned weapons are also made active on the server through SetCurrentGun(string). The
    /// camouflage model is synced last, once the new current gun is set.
    /// </summary>
    public void ChangeWeapon(string idWeapon, FingerGestures.SwipeDirection direction, bool isOnlyView = false)
    {
        SetCurrentGun(idWeapon);

        if (!isOnlyView)
        {
            ActionStartFirstSwipeWeapon(direction, idWeapon);
        }

        WeaponLobbyData current = _listWeapon.Find(f => f.idWeapon == idWeapon);

        if (current != null)
        {
            ActionChangeWeapon(current.valuesStatic);
        }

        // For an unowned weapon the camouflage model's ChangeWeapon receives whatever
        // GetBoughtPlayerWeapon returns, and returns early on null.
        WeaponCamouflageModel.ChangeWeapon(_playerEntity.GetBoughtPlayerWeapon(idWeapon));
    }

    private void SetCurrentGun(WeaponLobbyData gun)
    {
        _currentGun = gun;
    }
    public WeaponLobbyData GetCurrentGun()
    {
        return _currentGun;
    }

    public WeaponLobbyData GetActiveGun()
    {
        return _listWeapon.Find(f => f.idWeapon == _playerData.weaponActive);
    }

    /// <summary>
    /// Choosing an owned weapon sends SetWeapon and updates local player data at once, without
    /// waiting for the reply.
    /// </summary>
    public void SetCurrentGun(string idWeapon)
    {
        if (_currentGun == null)
        {
            Debug.LogError("Current weapon is null");
            return;
        }

        SetCurrentGun(_listWeapon.Find(f => f.idWeapon == idWeapon));

        // Each call adds one subscription, and SetWeaponSuccess removes one per reply.
        if (_playerData.weapon.Exists(f => f.weaponId == idWeapon))
        {
            _networkProvider.EventsAgregator.SetWeaponEvent.ResponseSuccess += SetWeaponSuccess;
            _networkProvider.SetWeapon(idWeapon);
            _playerData.SetOwnedWeapon(idWeapon);
        }
    }

    /// <summary>
    /// Fires ActionSetWeapon once the server accepts the active-weapon change.
    /// </summary>
    private void SetWeaponSuccess(int res)
    {
        _networkProvider.EventsAgregator.SetWeaponEvent.ResponseSuccess -= SetWeaponSuccess;

        ActionSetWeapon();
    }

    /// <summary>
    /// True only while the shown gun is the player's active weapon and carries this camouflage.
    /// </summary>
    public bool IsOwnedCamouflage(string idCamouflage)
    {
        if (_currentGun.idWeapon != _playerData.weaponActive)
        {
            return false;
        }
        return _currentGun.idCamouflage == idCamouflage;
    }

    #endregion

    #region Network

    /// <summary>
    /// Keeps the latest player data reference from the entity, so later reads see the refreshed
    /// data.
    /// </summary>
    private void UpdatePlayerData(CustomPlayerDatas data)
    {
        _playerData = data;
    }

    /// <summary>
    /// Applies a weapon outfit: marks the weapon owned and unlocked, copies its paint and upgrades,
    /// then refreshes upgrades, bars and the camouflage view in that order.
    /// </summary>
    private void OnApplyWeaponOutfit(string weaponId)
    {
        WeaponLobbyData weapon = _listWeapon.Find(w => w.idWeapon == weaponId);
        CustomPlayerDataWeapon customPlayerWeapon = _playerEntity.GetBoughtPlayerWeapon(weaponId);

        weapon.idCamouflage = customPlayerWeapon.paint;
        weapon.isLock = false;
        weapon.isRankLock = false;
        weapon.isPlayerBuy = true;
        weapon.upgrades.Clear();

        foreach (string upgrade in customPlayerWeapon.upgrades)
        {
            weapon.upgrades.Add(upgrade);
        }

        WeaponUpgradesModel.RefillUpgradesForWeapon(weaponId);
        CorrectValues(weaponId);

        WeaponCamouflageModel.ChangeCamouflagesView(customPlayerWeapon);

        // Re-sorted by rating after the entry changes, keeping navigation indexes in step with the
        // list order.
        _listWeapon.Sort((weaponX, weaponY) => weaponX.valuesStatic.rating.CompareTo(weaponY.valuesStatic.rating));
    }

    #endregion

    #region External data
    /// <summary>
    /// Display accuracy counts down from 100 by noise, and for types other than sniper also by
    /// bullet spread.
    /// </summary>
    public float ValueNoizeaccuracy(string weaponId)
    {
        WeaponBalanceData data = _staticData.GetWeaponDataFromID(weaponId);

        if (data == null)
        {
            Debug.LogErrorFormat("Weapon [{0}] not found in data", weaponId);
            return 0;
        }

        float value = 0; ;

        if (data.type == TypeWeapon.sniper.ToString())
        {
            // For example, noise X 0.5, Y 0.5 and Z 2 give 100 - 1 * 2 * 7 = 86.
            value = MAX_VALUE_NOIZEACCURACY - (data.noiseScaleX + data.noiseScaleY) * data.noiseScaleZ * 7;
        }
        else
        {
            // For example, X + Y = 1 and Z = 1 with spread 0.1, increase 0.5 and return 0.2 give
            // 100 - 10 - 0.01 * 4000 = 50.
            value = MAX_VALUE_NOIZEACCURACY - (data.noiseScaleX + data.noiseScaleY) * data.noiseScaleZ * 10 - data.spreadBullet * data.spreadInc * data.spreadReturn * 4000;
        }

        return value;
    }

    public float ValueDamage(string weaponId)
    {
        WeaponBalanceData data = _staticData.GetWeaponDataFromID(weaponId);

        if (data == null)
        {
            Debug.LogErrorFormat("Weapon [{0}] not found in data", weaponId);
            return 0;
        }

        return data.damage;
    }

    /// <summary>
    /// Display recoil counts down from 100 by the summed absolute recoil, scaled by the start
    /// timeout. Snipers use the base recoil fields; other types use the maximum fields times 10.
    /// </summary>
    public float ValueRecoil(string weaponId)
    {
        WeaponBalanceData data = _staticData.GetWeaponDataFromID(weaponId);

        if (data == null)
        {
            Debug.LogErrorFormat("Weapon [{0}] not found in data", weaponId);
            return 0;
        }

        float value = 0;

        if (data.type == TypeWeapon.sniper.ToString())
        {
            // For example, recoil left 2, right -2 and top 6 with a timeout of 3 give 100 - 10 * 3
            // = 70.
            value = MAX_VALUE_RECOIL - (Mathf.Abs(data.recoilLeft) + Mathf.Abs(data.recoilRight) + Mathf.Abs(data.recoilTop)) * data.recoilStartTimeout;
        }
        else
        {
            value = MAX_VALUE_RECOIL - (Mathf.Abs(data.recoilLeftMax) + Mathf.Abs(data.recoilRightMax) + Mathf.Abs(data.recoilTopMax)) * data.recoilStartTimeout * 10;
        }

        return value;
    }

    /// <summary>
    /// Display reload speed falls as the reload cycle time grows.
    /// </summary>
    public float ValueReload(string weaponId)
    {
        WeaponBalanceData data = _staticData.GetWeaponDataFromID(weaponId);

        if (data == null)
        {
            Debug.LogErrorFormat("Weapon [{0}] not found in data", weaponId);
            return 0;
        }

        float value = 0;

        if (data.type == TypeWeapon.sniper.ToString())
        {
            // Counts a full magazine cycle: reloadTimeout 3, cage 5 and shootTimeout 1.2 give 100
            // * (1 - 9 / 24) + 20 = 82.5.
            value = MAX_VALUE_RELOAD_SNIPER * (1 - (data.reloadTimeout + data.cage * data.shootTimeout) / 24) + 20;
        }
        else
        {
            // For example, reloadTimeout 2.5 gives 70 * (1 - 0.5) = 35.
            value = MAX_VALUE_RELOAD_RIFLE * (1 - (data.reloadTimeout) / 5);
        }

        return value;
    }

    /// <summary>
    /// Returns raw zoom; FillValues converts it for display.
    /// </summary>
    public float ValueZoom(string weaponId)
    {
        WeaponBalanceData data = _staticData.GetWeaponDataFromID(weaponId);

        if (data == null)
        {
            Debug.LogErrorFormat("Weapon [{0}] not found in data", weaponId);
            return 0;
        }

        return data.zoom;
    }

    #endregion

    /// <summary>
    /// Sends the gain of the next level (nextValue minus currentValue) together with the current
    /// value, for the current gun's upgrade of this type.
    /// </summary>
    public void ShowHoverUpgrade(UpgradeTypes type)
    {
        WeaponUpgradeModelData value = WeaponUpgradesModel._upgradesList.Find(f => f.type == type 
                                                                            && f.target == _currentGun.idWeapon);

        if (value == null)
        {
            Debug.LogErrorFormat("Hover upgrade not found: type [{0}]; weapon [{1}]", type, _currentGun.idWeapon);
            return;
        }

        if (value.values != null)
        {
            ActionHoverUpgrade(value.values.nextValue - value.values.currentValue, value.values.currentValue,type);
        }
    }

    /// <summary>
    /// Returns false when no current gun is set, after logging an error.
    /// </summary>
    public bool isOwnedWeapon()
    {
        if (_currentGun == null)
        {
            Debug.LogError("Current weapon is null");
            return false;
        }
        return _currentGun.isPlayerBuy;
    }

    /// <summary>
    /// Also true when the list is empty.
    /// </summary>
    public bool IsBoughtAllWeapon()
    {
        return !_listWeapon.Exists(a => !a.isPlayerBuy);
    }

    /// <summary>
    /// Validates before charging. The purchase is skipped if already pending, missing from static
    /// data or the lobby list, locked by content or rank, or already owned. Only after these checks
    /// is money debited and the request sent.
    /// </summary>
    public void BuyWeapon(string uweapon)
    {
        if(_listWaitBuyWeapon != null
           && _listWaitBuyWeapon.Find(w => w.id == uweapon) != null)
        {
            return;
        }

        WeaponBalanceData weaponData = _staticData.GetWeaponDataFromID(uweapon);

        if (weaponData == null)
        {
            Debug.LogErrorFormat("Weapon [{0}] not found in data", uweapon);
            return;
        }

        WeaponLobbyData weapon = _listWeapon.Find(f => f.idWeapon == uweapon);

        if (weapon == null)
        {
            return;
        }

        if (weapon.isLock || weapon.isRankLock)
        {
            return;
        }

        if (_playerData.weapon.Exists(f => f.weaponId == uweapon))
        {
            return;
        }

        // isEnough is passed by ref to each debit call, which can clear it; a weapon priced in
        // both currencies is debited for both.
        bool isEnough = true;
        if (weaponData.realPrice > 0)
        {
            _playerLobbyModel.DebitReal(weaponData.realPrice, AnalyticsItemType.purchaseWeapon, weaponData.id, ref isEnough);
        }
        if (weaponData.moneyPrice > 0)
        {
            _playerLobbyModel.DebitMoney(weaponData.moneyPrice, AnalyticsItemType.purchaseWeapon, weaponData.id, ref isEnough);
        }

        if (!isEnough)
        {
            Debug.Log("player money = " + (_playerEntity.GetData().resource_money + _playerEntity.GetData().resource_moneyBonus));
            Debug.Log("player money = " + (_playerEntity.GetData().resource_real + _playerEntity.GetData().resource_realBonus));
            Debug.LogFormat("BuyWeapon weaponData.realPrice = {0}, weaponData.moneyPrice = {1}",
                            weaponData.realPrice,
                            weaponData.moneyPrice);
            return;
        }

        // The success handler was attached once in the constructor, so it is not subscribed again
        // here.
        _listWaitBuyWeapon.Add(weaponData);
        _networkProvider.BuyWeapon(weaponData.id);
    }

    /// <summary>
    /// Completes the oldest pending purchase. It adds the weapon to the player, makes it the
    /// current gun and marks it owned, creates its upgrades, then notifies the UI and analytics.
    /// </summary>
    private void OnSuccessBuyWeapon(int result)
    {
        if (_listWaitBuyWeapon == null
            || _listWaitBuyWeapon.Count <= 0)
        {
            Debug.LogError("Weapon shopping list is empty");
            return;
        }

        WeaponBalanceData boughtWeapon = _listWaitBuyWeapon[0];

        if (boughtWeapon == null)
        {
            Debug.LogError("Bought weapon is null");
            return;
        }

        _playerEntity.AddWeapon(boughtWeapon.id);
        // The weapon is now owned, so this also sends SetWeapon and makes it the active weapon.
        SetCurrentGun(boughtWeapon.id);

        WeaponLobbyData weapon = _listWeapon.Find(f => f.idWeapon == boughtWeapon.id);

        if (weapon == null)
        {
            Debug.LogError("Bought weapon not found");
            return;
        }

        weapon.isPlayerBuy = true;
        WeaponUpgradesModel.AddUpgradesForNewWeapon(boughtWeapon.id);

        GameEnvironment.Instance.AddNotice(TypeNotice.Buy, $"{Localization.CheckKey("TK_BUY_EVENT_DESC")} {Localization.CheckKey(boughtWeapon.name)}", string.Empty);

        ActionBoughtWeapon(boughtWeapon.id);

        SoundManager.Instance.PlayWeaponBuy();

        // Money is checked after real currency, so for a weapon priced in both, the analytics
        // source and value report the money price.
        AnalyticsResoucesCurrency resourses = AnalyticsResoucesCurrency.notdefined;
        int value = 0;

        if (boughtWeapon.realPrice > 0)
        {
            resourses = _playerData.resource_real > 0 ? AnalyticsResoucesCurrency.ingame_resource_real
                                                      : AnalyticsResoucesCurrency.ingame_bonus_real;
            value = boughtWeapon.realPrice;
        }
        if (boughtWeapon.moneyPrice > 0)
        {
            resourses = _playerData.resource_money > 0 ? AnalyticsResoucesCurrency.ingame_resource_money
                                                       : AnalyticsResoucesCurrency.ingame_bonus_money;
            value = boughtWeapon.moneyPrice;
        }

        CustomEventDelegate.OnEvent(new CEAnalytics()
        {
            EventName = AnalyticsEventName.WeaponBought_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>() { { boughtWeapon.id, resourses.ToString() } },
            EventValue = value
        });

        // Removed last, so BuyWeapon keeps rejecting repeat requests for this weapon until the
        // whole update is done.
        _listWaitBuyWeapon.Remove(boughtWeapon);
    }
}
