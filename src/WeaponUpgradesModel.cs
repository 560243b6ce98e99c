/*
 * Keeps the lobby's list of weapon upgrades and runs the timed upgrade cycle (start, paid force,
 * finish) against the server. Entries in _upgradesList come from the player's owned upgrade ids
 * and static balance data. Each entry pairs an owned level with the next one, gets display values
 * from the Formula methods and a button state from CheckStateUpgrades. Player data holds a single
 * running upgrade id, target weapon and end time, and a one-second timer tick compares that end
 * time with server time to count down and switch to the finish state. Start, force and finish each
 * change player data, subscribe a one-shot reply handler and send a request; the success handlers
 * rebuild the finished entry with LevelUpUpgrades and may start a queued upgrade, and the UI
 * learns of each change through the events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WeaponUpgradesModel {
   //--------Constants------------

   public const float MAX_VALUE_NOIZEACCURACY = 100;
   public const float MAX_VALUE_RECOIL = 100;
   /// <summary>
   /// Multipliers used by FormulaUpgradeReload: 100 for sniper weapons and 70 for any other weapon
   /// type.
   /// </summary>
   public const float MAX_VALUE_RELOAD_SNIPER = 100;
   public const float MAX_VALUE_RELOAD_RIFLE = 70;

   //--------Variables------------

   //--- Model ---
   PlayerLobbyModel _playerLobbyModel;

   //--- Service ---
   INetworkProvider _networkProvider;
   IPlayerEntity _playerEntity;
   IStaticData _staticData;
   ITickable _timers;
   IShopEntity _shop;

   //--- Other ---

   WeaponLobbyModel _weaponLobbyModel;

   /// <summary>
   /// Player data read once in the constructor; the running upgrade id, its target weapon and its
   /// end time live here and are changed through its Set methods.
   /// </summary>
   CustomPlayerDatas _playerData;
   /// <summary>
   /// Server time minus the running upgrade's end time, in seconds. It is negative while the
   /// upgrade runs, so -600 means ten minutes are left, and zero or more once it is done.
   /// UpgradeWeaponIsOn and UpgradeWeaponIsFinish read only its sign.
   /// </summary>
   long _timeUpgradesWeapon;
   /// <summary>
   /// Force price worked out in ForceWeaponUpgrade and kept for the analytics value in the force
   /// reply handler, which sets it back to 0.
   /// </summary>
   int _costForce;
   /// <summary>
   /// Upgrade id queued by StartWeaponUpgradeLater while another upgrade holds the slot; the finish
   /// and force reply handlers start it and then clear it.
   /// </summary>
   String _idUpgradeStartLater = String.Empty;
   /// <summary>
   /// Entry whose next level is the running upgrade; set by the constructor and the start reply,
   /// read by the tick, and cleared after a finish or force reply.
   /// </summary>
   WeaponUpgradeModelData _currentWeaponUpgrade;
   /// <summary>
   /// Entries pair one weapon's owned level of an upgrade type (currentData, or null at level 0)
   /// with the following level (nextData, or null at the top level).
   /// </summary>
   public List<WeaponUpgradeModelData> _upgradesList = new List<WeaponUpgradeModelData>();
   /// <summary>
   /// Gate against overlapping start requests: StartWeaponUpgrade sets it to false until a reply or
   /// an early return reopens it, and while it is false both start methods return at once.
   /// </summary>
   bool _isGetAnswerStartUpgrade = true;
   /// <summary>
   /// Whether the tick counts down. It is true when an upgrade id is stored at construction or
   /// after a successful start, and false after a finish or force reply.
   /// </summary>
   bool _isTickableUpgrade;
   /// <summary>
   /// Id sent in the pending start request, used by the reply handler to find the entry; it is
   /// empty when no start is pending or the start was refused.
   /// </summary>
   string startedUpgrade = string.Empty;

   //--------Events------------

   public event Action<WeaponUpgradeModelData> ActionUpdateTimeWeaponUpgrade = (a) => {};         //Обновление состояния кнопки улучшений(таймер)
   /// <summary>
   /// Every event starts with an empty handler so the class can raise it without a null check until
   /// Reset sets it to null.
   /// </summary>
   public event Action<string> ActionSetupWeaponUpgrade = (a) => { };                   //Обновление состояния кнопки улучшений
   public event Action<string> ActionEndWeaponUpgrade = (a) => {};                      //Сообщение о завершении улучшения
   public event Action<string> ActionFinishWeaponUpgrade = (a) => {};                   //Сообщение о завершении улучшения
   public event Action<WeaponUpgradesBalanceData> ActionStartWeaponUpgrade = (a) => { };        //Установка значения стоимости улучшения
   public event Action<int> ActionErrorResult = (a) => {  };                                    //Сообщение об ошибке ответа от сервера
   public event Action<int> ActionUpgradeStartOther = (a) => { };                               //Попытка запустить улучшение, когда уже идет другое
   public event Action ActionUpdatePlayerDataWeaponUpgrade = () => { };                         // сообщение показать данные из WeaponUpgradeManager
   public event Action<List<WeaponUpgradeModelData>, PoolPoint> ActionLoadUpgrade = (a, b) => { };           //сообщение загрузить список оружия в lobby
   public event Action ActionTutorialStartUpgrade = () => { };                         //сообщение для стрелки обучения на синюю кнопку на кнопке улучшения
   public event Action ActionTutorialForceUpgrade = () => { };                         //сообщение для стрелки обучения после покупки обучения

   //--------Functions------------
   public WeaponUpgradesModel(INetworkProvider networkProvider, IPlayerEntity playerEntity, IStaticData staticData,
                              ITickable timers, IShopEntity shop, PlayerLobbyModel playerLobbyModel, WeaponLobbyModel weaponLobbyModel) {
      _networkProvider = networkProvider;
      _playerEntity = playerEntity;
      _staticData = staticData;
      _timers = timers;
      _shop = shop;
      _playerLobbyModel = playerLobbyModel;
      _playerData = _playerEntity.GetData();
      _weaponLobbyModel = weaponLobbyModel;
      // The running upgrade id is read before the list is built so the matching entry can become
      // _currentWeaponUpgrade below.
      String idUpgrade = _playerData.weaponUpgrade;
      // The list is built first and values are computed second, because FillAllUprgades only
      // creates entries and leaves their values at defaults.
      FillAllUprgades();
      FillValuesUpgrade();
      if (_upgradesList != null) {
         foreach (var upgrade in _upgradesList) {
            // The running id names the level being upgraded to, so it is matched against nextData
            // and not currentData.
            if (upgrade.nextData != null && upgrade.nextData.id == idUpgrade) {
               _currentWeaponUpgrade = upgrade;
            }
         }
      }
      // Subscribed for the model's lifetime; Reset removes it.
      _timers.ActionTickOneSecond += UpdateTimeUpgrades;
      // Recomputes states, as FillAllUprgades already did, and also tells listeners the data is
      // ready.
      UpdatePlayerDataWeaponUpgrade();
      _isTickableUpgrade = string.IsNullOrEmpty(_playerData.weaponUpgrade) ? false : true;
      if (!string.IsNullOrEmpty(_playerData.weaponUpgrade)) {
         // Gives the first tick a starting point: if the server time is 1000 and the stored end is
         // 1250, the value is -250 and the upgrade counts as running with 250 seconds left.
         _timeUpgradesWeapon = _timers.GetServerTimeSeconds() - _playerData.weaponUpgradeTime;
      }
   }

   /// <summary>
   /// The tick is unsubscribed first so UpdateTimeUpgrades no longer runs after the listeners and
   /// the list are dropped.
   /// </summary>
   public void Reset() {
      _timers.ActionTickOneSecond -= UpdateTimeUpgrades;
      ActionUpdateTimeWeaponUpgrade = null;
      ActionSetupWeaponUpgrade = null;
      ActionEndWeaponUpgrade = null;
      ActionStartWeaponUpgrade = null;
      ActionErrorResult = null;
      ActionUpgradeStartOther = null;
      ActionUpdatePlayerDataWeaponUpgrade = null;
      ActionLoadUpgrade = null;
      ActionTutorialStartUpgrade = null;
      ActionTutorialForceUpgrade = null;
      _currentWeaponUpgrade = null;
      _upgradesList.Clear();
   }

   /// <summary>
   /// Reopens the start gate; every exit from StartWeaponUpgrade that sends nothing calls it, and
   /// so does the start reply handler.
   /// </summary>
   public void ResetIsGetAnswerStartUpgrade() {
      _isGetAnswerStartUpgrade = true;
   }

   /// <summary>
   /// FindAll returns a new list with only the entries whose target equals the weapon id, so
   /// callers can change it without touching _upgradesList.
   /// </summary>
   public List<WeaponUpgradeModelData> GetUpgradesWeapon(String idWeapon) {
      return _upgradesList.FindAll(f => f.target == idWeapon);
   }

   public void ChangeWeapon(PoolPoint poolPoints) {
      // Nothing happens when the lobby's current gun is not owned or when the pool points are
      // missing.
      if (poolPoints == null || poolPoints.ListPointData == null) {
         return;
      }
      if (_playerData.weapon.Exists(f => f.weaponId == _weaponLobbyModel.GetCurrentGun().idWeapon)) {                 //если оружия есть у игрока
         foreach (var upgradeData in _upgradesList) {                                         //для всех полей
            WeaponBalanceData weapon = _staticData.GetWeaponDataFromID(upgradeData.target);
            // Example: a weapon whose type is "rifle", or one missing from static data, gets an
            // empty typeTarget; any other type string gets the sniper name. Every entry is tagged,
            // not only those of the current gun.
            upgradeData.values.typeTarget = weapon == null || weapon.type == "rifle" ? String.Empty : TypeWeapon.sniper.ToString();
         }
         // Listeners receive only the current gun's entries, together with the pool points passed
         // in.
         ActionLoadUpgrade(_upgradesList.FindAll(f => f.target == _weaponLobbyModel.GetCurrentGun().idWeapon), poolPoints);
      }
   }

   public void RefillUpgradesForWeapon(string weaponId)
   {
      // The static rows are copied into a list once so the Find calls below can search them by id,
      // type, weapon and level.
      var upgradesStatic = _staticData.GetUpgradeWeaponData().ToList();
      var playerWeapon = _playerData.weapon.Find(w => w.weaponId == weaponId);
      if (playerWeapon == null)
      {
         Debug.LogErrorFormat("RefillUpgradesForWeapon. Error: not found weapon: {0} in custom player's data", weaponId);
         return;
      }

      // This weapon's old entries are dropped before rebuilding, so each owned upgrade id is
      // listed once after the loop.
      _upgradesList.RemoveAll(u => u.target == weaponId);

      foreach (var playerUpgrade in playerWeapon.upgrades)
      {
         // An owned id with no static row is logged and skipped, so that weapon gets no entry for
         // it.
         var upgradeStatic = upgradesStatic.Find(f => f.id == playerUpgrade);
         if (upgradeStatic == null)
         {
            Debug.LogErrorFormat("Upgrade weapon [{0}] not found in data", playerUpgrade);
         }
         else
         {
            // Type text that does not parse as an upgrade type falls back to damage.
            var upgradeType = Utils.ParseEnum(upgradeStatic.type, UpgradeTypes.damage);
            var upgradeModelData = new WeaponUpgradeModelData()
            {
               idUpgrade = upgradeStatic.id,
               target = upgradeStatic.weaponName,
               currentData = _staticData.GetUpgradeWeaponDataFromID(upgradeStatic.id),
               nextData = upgradesStatic.Find(f => f.type == upgradeStatic.type &&
                  f.weaponName == upgradeStatic.weaponName &&
                  f.lvl == upgradeStatic.lvl + 1),
               values = new UpgradeValueData(),
               type = upgradeType,
               levelUpgrade = upgradeStatic.lvl
            };
            _upgradesList.Add(upgradeModelData);
         }
      }

      // Adds level-0 entries for upgrade types the weapon owns no level of. It scans all bought
      // weapons but skips any type and weapon pair already listed.
      FillFirstLevelUpgrades();
      // Values are recomputed for every entry, not only this weapon's, before states are
      // recomputed and listeners notified.
      FillValuesUpgrade();
      UpdatePlayerDataWeaponUpgrade();
   }

 //--Upgrades-------------

   public void FillAllUprgades() {
      // For each owned id, currentData is that level's row and nextData is the same type and
      // weapon one level higher. At the top level nextData is null.
      var upgradesStatic = _staticData.GetUpgradeWeaponData().ToList();
      foreach (CustomPlayerDataWeapon weapon in _playerData.weapon) {
         foreach (string playerUpgrade in weapon.upgrades) {
            var upgradeStatic = upgradesStatic.Find(f => f.id == playerUpgrade);
            if (upgradeStatic == null) {
               Debug.LogErrorFormat("Upgrade weapon [{0}] not found in data", playerUpgrade);
            } else {
               UpgradeTypes upgradeType = Utils.ParseEnum(upgradeStatic.type, UpgradeTypes.damage);
               _upgradesList.Add(new WeaponUpgradeModelData() {
                  idUpgrade = upgradeStatic.id,
                  target = upgradeStatic.weaponName,
                  currentData = _staticData.GetUpgradeWeaponDataFromID(upgradeStatic.id),
                  nextData = upgradesStatic.Find(f => f.type == upgradeStatic.type &&
                     f.weaponName == upgradeStatic.weaponName &&
                     f.lvl == upgradeStatic.lvl + 1),
                  type = upgradeType,
                  levelUpgrade = upgradeStatic.lvl,
                  values = new UpgradeValueData()
               });
            }
         }
      }
      // Level-0 entries must be added before states are set, so types the player has never
      // upgraded also get a state.
      FillFirstLevelUpgrades();
      CheckStateUpgrades();
   }

   void FillFirstLevelUpgrades() {                                                           //создается система улучшения по умолчанию
      var upgradesStatic = _staticData.GetUpgradeWeaponData().ToList();
      // Level 1 rows seed entries at level 0: currentData stays null, so the Formula methods take
      // the base value from the lobby model, and nextData is the level 1 row.
      var fistUpgrades = upgradesStatic.FindAll(f => f.lvl == 1);
      foreach (var upgrade in fistUpgrades) {
         CustomPlayerDataWeapon weaponPlayer = _playerEntity.GetBoughtPlayerWeapon(upgrade.weaponName);
         // Only weapons the player has bought get entries. The Exists check keeps one entry per
         // weapon and type, comparing the enum name with the row's type text.
         if (weaponPlayer != null && !_upgradesList.Exists(f => f.type.ToString() == upgrade.type && f.target == upgrade.weaponName)) {
            UpgradeTypes upgradeType = Utils.ParseEnum(upgrade.type, UpgradeTypes.damage);
            _upgradesList.Add(new WeaponUpgradeModelData() {
               idUpgrade = upgrade.id,
               target = upgrade.weaponName,
               currentData = null,
               nextData = upgrade,
               type = upgradeType,
               levelUpgrade = 0,
               values = new UpgradeValueData()
            });
         }
      }
   }

   public void AddUpgradesForNewWeapon(string idWeapon) {         //Добавляем улкчшения при покупки нового оружия
      WeaponBalanceData dataWeapon = _staticData.GetWeaponDataFromID(idWeapon);
      var upgradesStatic = _staticData.GetUpgradeWeaponData().ToList();
      // No check is made against existing entries, so each call adds one entry for every level 1
      // row of this weapon.
      var fistUpgrades = upgradesStatic.FindAll(f => f.lvl == 1 && f.weaponName == dataWeapon.id);
      foreach (var upgrade in fistUpgrades) {
         UpgradeTypes upgradeType = Utils.ParseEnum<UpgradeTypes>(upgrade.type, UpgradeTypes.damage);
         _upgradesList.Add(new WeaponUpgradeModelData() {
            idUpgrade = upgrade.id,
            target = upgrade.weaponName,
            currentData = null,
            nextData = upgrade,
            type = upgradeType,
            levelUpgrade = 0,
            values = new UpgradeValueData()
         });
         // Values are computed here for each new entry, because the bulk FillValuesUpgrade pass
         // does not run again on this path.
         FormulaUpgrades(_upgradesList.Last());
      }
      UpdatePlayerDataWeaponUpgrade();
      // Refreshes the lobby list for the current gun, which may or may not be the weapon just
      // added.
      ChangeWeapon(_weaponLobbyModel.GetCurrentGun().poolPoint);
   }

   void CheckStateUpgrades()
   {
      // States depend on whether an upgrade is running, which weapon it targets and whether this
      // entry is the running one, checked in that order.
      foreach (var upgrade in _upgradesList) {
         if (string.IsNullOrEmpty(_playerData.weaponUpgrade)) {
            // With no upgrade running, every entry that has a next level shows its button and
            // top-level entries hide everything.
            upgrade.state = upgrade.nextData != null ? TypeStateUpgrades.Show : TypeStateUpgrades.HideAll;
         } else if (upgrade.nextData == null) {
            // A top-level entry shows nothing on the weapon being upgraded and hides everything on
            // other weapons.
            upgrade.state = _playerData.weaponUpgradeTargetId == upgrade.target ? TypeStateUpgrades.None : TypeStateUpgrades.HideAll;
         } else if (_playerData.weaponUpgrade != upgrade.nextData.id) {
            // An entry that is not the running one is blocked (None) on the weapon being upgraded
            // but stays Show on other weapons, so pressing it there goes through the queue in
            // ClickUpgrade.
            upgrade.state = _playerData.weaponUpgradeTargetId == upgrade.target ? TypeStateUpgrades.None : TypeStateUpgrades.Show;
         } else {
            // The running entry offers a paid force while its end time is still ahead of server
            // time, and finish once that time is reached or passed.
            upgrade.state = _playerData.weaponUpgradeTime > _timers.GetServerTimeSeconds() ? TypeStateUpgrades.Force : TypeStateUpgrades.Finish;
         }
      }
   }

   //--Values-------------

   void FillValuesUpgrade() {
      foreach (var item in _upgradesList) {
         FormulaUpgrades(item);
      }
   }

   //--Upgrade--
   void FormulaUpgrades(WeaponUpgradeModelData upgrade) {
      // If the weapon is missing from static data, the entry keeps whatever values it had.
      WeaponBalanceData weaponPlayer = _staticData.GetWeaponDataFromID(upgrade.target);
      if (weaponPlayer == null) {
         Debug.LogError("Not found weapon for upgrade: " + upgrade.target);
         return;
      }
      // Each type has its own formula; a type not listed here leaves the values unchanged.
      switch (upgrade.type) {
      case UpgradeTypes.noizeaccuracy:
         FormulaNoizeaccuracy(upgrade, weaponPlayer);
         break;
      case UpgradeTypes.damage:
         FormulaDamage(upgrade, weaponPlayer);
         break;
      case UpgradeTypes.recoil:
         FormulaRecoil(upgrade, weaponPlayer);
         break;
      case UpgradeTypes.reload:
         FormulaReload(upgrade, weaponPlayer);
         break;
      case UpgradeTypes.zoom:
         FormulaZoom(upgrade, weaponPlayer);
         break;
      }
   }
   void FormulaZoom(WeaponUpgradeModelData upgrade, WeaponBalanceData weaponPlayer) {
      UpgradeValueData values = upgrade.values;
      // The owned level gives weapon zoom plus upgrade zoom; at level 0 the lobby model's value is
      // used. Both pass through Utils.ConvertZoomValues and are truncated to int.
      values.currentValue = (int) Utils.ConvertZoomValues((upgrade.currentData != null ? FormulaUpgradeZoom(upgrade.currentData, weaponPlayer) : _weaponLobbyModel.ValueZoom(upgrade.target)));
      if (upgrade.nextData != null) {
         values.nextValue = (int) Utils.ConvertZoomValues(FormulaUpgradeZoom(upgrade.nextData, weaponPlayer));
         values.costStart = upgrade.nextData.moneyPrice;
         values.time = upgrade.nextData.timeout;
      } else {
         // At the top level only maxValue is set; nextValue, costStart and time keep whatever they
         // held before.
         values.maxValue = values.currentValue;
      }
   }

   float FormulaUpgradeZoom(WeaponUpgradesBalanceData upgrade, WeaponBalanceData weaponPlayer) {
      // Example: an upgrade row zoom of 0.5 on a weapon zoom of 2 gives 2.5 before conversion.
      return upgrade.zoom + weaponPlayer.zoom;
   }

   void FormulaReload(WeaponUpgradeModelData upgrade, WeaponBalanceData weaponPlayer) {
      UpgradeValueData values = upgrade.values;
      // Same pattern as zoom: the formula for an owned level, the lobby model's reload value
      // truncated to int at level 0.
      values.currentValue = (upgrade.currentData != null ? FormulaUpgradeReload(upgrade.currentData, weaponPlayer) : (int) _weaponLobbyModel.ValueReload(upgrade.target));
      if (upgrade.nextData != null) {
         values.nextValue = FormulaUpgradeReload(upgrade.nextData, weaponPlayer);
         values.costStart = upgrade.nextData.moneyPrice;
         values.time = upgrade.nextData.timeout;
      } else {
         values.maxValue = values.currentValue;
      }
   }

   int FormulaUpgradeReload(WeaponUpgradesBalanceData upgrade, WeaponBalanceData weaponPlayer) {
      float reload = 0;
      // Each term is the weapon's base value plus the upgrade row's delta, so a row holds changes
      // rather than totals.
      float reloadTimeout = weaponPlayer.reloadTimeout + upgrade.reloadTimeout;
      float cage = weaponPlayer.cage + upgrade.cage;
      float shootTimeout = weaponPlayer.shootTimeout + upgrade.shootTimeout;
      if (weaponPlayer.type == TypeWeapon.sniper.ToString()) {       //базовый - это само значение во всех участниках формулы - с апгрейдом
         // Example: reloadTimeout 3, cage 5 and shootTimeout 1.2 give 3 + 6 = 9, and 9 / 24 =
         // 0.375, so 100 * 0.625 + 20 = 82.5.
         reload = MAX_VALUE_RELOAD_SNIPER * (1 - ((reloadTimeout + cage * shootTimeout) / 24)) + 20;
      } else {
         // Example: reloadTimeout 2 gives 70 * (1 - 0.4) = 42. Only reloadTimeout counts here;
         // cage and shootTimeout do not.
         reload = MAX_VALUE_RELOAD_RIFLE * (1 - (reloadTimeout / 5));
      }
      // The cast truncates toward zero, so 82.5 becomes 82; the result goes negative when the time
      // terms exceed the divisor.
      return (int) reload;
   }

   void FormulaRecoil(WeaponUpgradeModelData upgrade, WeaponBalanceData weaponPlayer) {
      UpgradeValueData values = upgrade.values;
      // Same base-or-level pattern as the other formulas, with the lobby model's recoil value at
      // level 0.
      values.currentValue = (upgrade.currentData != null ? FormulaUpgradeRecoil(upgrade.currentData, weaponPlayer) : (int) _weaponLobbyModel.ValueRecoil(upgrade.target));
      if (upgrade.nextData != null) {
         values.nextValue = FormulaUpgradeRecoil(upgrade.nextData, weaponPlayer);
         values.costStart = upgrade.nextData.moneyPrice;
         values.time = upgrade.nextData.timeout;
      } else {
         values.maxValue = values.currentValue;
      }
   }

   int FormulaUpgradeRecoil(WeaponUpgradesBalanceData upgrade, WeaponBalanceData weaponPlayer) {
      float recoil = 0;
      float recoilLeft = weaponPlayer.recoilLeft + upgrade.recoilLeft;
      float recoilRight = weaponPlayer.recoilRight + upgrade.recoilRight;
      float recoilTop = weaponPlayer.recoilTop + upgrade.recoilTop;
      float recoilLeftMax = weaponPlayer.recoilLeftMax + upgrade.recoilLeftMax;
      float recoilRightMax = weaponPlayer.recoilRightMax + upgrade.recoilRightMax;
      float recoilTopMax = weaponPlayer.recoilTopMax + upgrade.recoilTopMax;
      float recoilStartTimeout = weaponPlayer.recoilStartTimeout + upgrade.recoilStartTimeout;
      if (weaponPlayer.type == TypeWeapon.sniper.ToString()) {
         // Sniper recoil uses the per-shot components. Example: left -1, right 1, top 2 and start
         // timeout 10 give 100 - 4 * 10 = 60.
         recoil = 100 - (Mathf.Abs(recoilLeft) + Mathf.Abs(recoilRight) + Mathf.Abs(recoilTop)) * recoilStartTimeout;
      } else {
         // Other weapons use the Max components, scaled by 10. Example: maxima 0.5, 0.5 and 1 with
         // start timeout 0.2 give 100 - 2 * 0.2 * 10 = 96.
         recoil = 100 - (Mathf.Abs(recoilLeftMax) + Mathf.Abs(recoilRightMax) + Mathf.Abs(recoilTopMax)) * recoilStartTimeout * 10;
      }
      return (int) recoil;
   }

   void FormulaNoizeaccuracy(WeaponUpgradeModelData upgrade, WeaponBalanceData weaponPlayer) {
      UpgradeValueData values = upgrade.values;
      // Same base-or-level pattern, with the lobby model's accuracy value at level 0.
      values.currentValue = (upgrade.currentData != null ? FormulaUpgradeNoizeaccuracy(upgrade.currentData, weaponPlayer) : (int) _weaponLobbyModel.ValueNoizeaccuracy(upgrade.target));
      if (upgrade.nextData != null) {
         values.nextValue = FormulaUpgradeNoizeaccuracy(upgrade.nextData, weaponPlayer);
         values.costStart = upgrade.nextData.moneyPrice;
         values.time = upgrade.nextData.timeout;
      } else {
         values.maxValue = values.currentValue;
      }
   }

   int FormulaUpgradeNoizeaccuracy(WeaponUpgradesBalanceData upgrade, WeaponBalanceData weaponPlayer) {
      float noizeaccuracy = 0;
      float noiseScaleX = weaponPlayer.noiseScaleX + upgrade.noiseScaleX;
      float noiseScaleY = weaponPlayer.noiseScaleY + upgrade.noiseScaleY;
      float noiseScaleZ = weaponPlayer.noiseScaleZ + upgrade.noiseScaleZ;
      if (weaponPlayer.type == TypeWeapon.sniper.ToString()) {
         // Example: noise scales X 1, Y 1 and Z 2 give 100 - (2 * 2 * 7) = 72.
         noizeaccuracy = 100 - ((noiseScaleX + noiseScaleY) * noiseScaleZ * 7);
      } else {
         // spreadInc is read again from static data by the weapon's id. The spread term uses only
         // base weapon values, so for these weapons only the noise scales change with the upgrade
         // level.
         float spreadInc = _staticData.GetWeaponDataFromID(weaponPlayer.id).spreadInc;
         noizeaccuracy = 100 - ((noiseScaleX + noiseScaleY) * noiseScaleZ * 10) - (weaponPlayer.spreadBullet * spreadInc * weaponPlayer.spreadReturn * 4000);
      }
      return (int) noizeaccuracy;
   }

   void FormulaDamage(WeaponUpgradeModelData upgrade, WeaponBalanceData weaponPlayer) {
      UpgradeValueData values = upgrade.values;
      // Same base-or-level pattern, with the lobby model's damage value at level 0.
      values.currentValue = (upgrade.currentData != null ? FormulaUpgradeDamage(upgrade.currentData, weaponPlayer) : (int) _weaponLobbyModel.ValueDamage(upgrade.target));
      if (upgrade.nextData != null) {
         values.nextValue = FormulaUpgradeDamage(upgrade.nextData, weaponPlayer);
         values.costStart = upgrade.nextData.moneyPrice;
         values.time = upgrade.nextData.timeout;
      } else {
         values.maxValue = values.currentValue;
      }
   }

   int FormulaUpgradeDamage(WeaponUpgradesBalanceData upgrade, WeaponBalanceData weaponPlayer) {
      // Example: a row damage of 12 on a weapon damage of 40 gives 52.
      float damage = upgrade.damage + weaponPlayer.damage;
      return (int) damage;
   }

   //--Start--------------
   public void StartWeaponUpgrade(String upgrade) {
      // A start whose reply has not arrived blocks any further start, including one coming from a
      // queued id.
      if (!_isGetAnswerStartUpgrade) {
         return;
      }
      _isGetAnswerStartUpgrade = false;
      // The tutorial event fires before any check, so it is raised even when the start is then
      // refused.
      ActionTutorialStartUpgrade();
      WeaponUpgradesBalanceData upgradeDataStatic = _staticData.GetUpgradeWeaponDataFromID(upgrade);
      if (upgradeDataStatic == null) {
         Debug.LogError("Upgrade weapon is not found: " + upgrade);
         startedUpgrade = string.Empty;
         ResetIsGetAnswerStartUpgrade();
         return;
      }
      if (_playerData == null) {
         Debug.LogError("PlayerData is null");
         startedUpgrade = string.Empty;
         ResetIsGetAnswerStartUpgrade();
         return;
      }
      // Only an upgrade of the active weapon can start directly; upgrades of other weapons come in
      // through the queue after a finish or force.
      if (upgradeDataStatic.weaponName != _playerData.weaponActive) {
         Debug.LogErrorFormat("Upgrade weapon {0} does not match weaponActive {1}", upgradeDataStatic.weaponName, _playerData.weaponActive);
         startedUpgrade = string.Empty;
         ResetIsGetAnswerStartUpgrade();
         return;
      }
      bool canDebitMoney = true;
      // The price is charged before anything is sent; when the ref flag comes back false, the
      // method exits having recorded and sent nothing.
      _playerLobbyModel.DebitMoney(upgradeDataStatic.moneyPrice, AnalyticsItemType.purchaseWeaponUpgrade, _playerData.weaponActive, ref canDebitMoney);
      if (!canDebitMoney) {
         startedUpgrade = string.Empty;
         ResetIsGetAnswerStartUpgrade();
         return;
      }
      // The started id and the target weapon are recorded before sending, because the reply
      // handler finds the entry by both.
      startedUpgrade = upgradeDataStatic.id;
      _playerData.SetWeaponUpgradeTargetId(_playerData.weaponActive);
      // Subscribed per request and removed in the handlers, so each call gets exactly one response.
      _networkProvider.EventsAgregator.StartUpgradeWeaponEvent.ResponseSuccess += SucсessStartWeaponUpgrade;
      _networkProvider.EventsAgregator.StartUpgradeWeaponEvent.ResponseError += ErrorStartWeaponUpgrade;
      _networkProvider.StartUpgradeWeapon(upgrade);
      
      // Sound and analytics run as soon as the request is sent, without waiting for the reply.
      MonoBehaviourSingleton<SoundManager>.Instance.PlayUpgradeStart();

      CustomEventDelegate.OnEvent(new CEAnalytics {
         EventName = AnalyticsEventName.WeaponUpgrades_v1,
         IsHasEventValue = true,
         Parameters = new Dictionary<string, object>() { { upgrade, "startUpgrade" } },
         EventValue = upgradeDataStatic.moneyPrice,
      });
   }

   void SucсessStartWeaponUpgrade(int result, long timeEndUpgrade) {
      // The gate reopens and both handlers are removed before the result is checked, so an error
      // result also ends this request.
      ResetIsGetAnswerStartUpgrade();
      _networkProvider.EventsAgregator.StartUpgradeWeaponEvent.ResponseSuccess -= SucсessStartWeaponUpgrade;
      _networkProvider.EventsAgregator.StartUpgradeWeaponEvent.ResponseError -= ErrorStartWeaponUpgrade;
      if (result == 0) {
         if (!string.IsNullOrEmpty(startedUpgrade))
         {
            foreach (var upgrade in _upgradesList)
            {
               // Only entries of the recorded target weapon are touched: the entry matching the
               // started id becomes current and the others of that weapon become None.
               if (upgrade.target == _playerData.weaponUpgradeTargetId)
               {
                  if ((upgrade.nextData != null && upgrade.nextData.id == startedUpgrade) ||
                     (upgrade.currentData != null && upgrade.currentData.id == startedUpgrade))
                  {
                     _currentWeaponUpgrade = upgrade;
                     long currentTime = _timers.GetServerTimeSeconds();
                     // The end time is server now plus the level's timeout. Example: now 1000 and
                     // timeout 600 give an end of 1600, a difference of -600, 600 seconds left,
                     // and a force price worked out from 600 seconds.
                     long endUpgrateTime = currentTime + _currentWeaponUpgrade.nextData.timeout;
                     _playerData.SetWeaponUpgradeTime(endUpgrateTime);
                     _timeUpgradesWeapon = currentTime - endUpgrateTime;
                     _currentWeaponUpgrade.values.costForce = CalculateForceUpgradeCost(endUpgrateTime - currentTime);
                     _currentWeaponUpgrade.values.timeleft = endUpgrateTime - currentTime;
                     upgrade.state = TypeStateUpgrades.Force;
                     ActionUpdateTimeWeaponUpgrade(_currentWeaponUpgrade);
                     // Storing the next level id as the running upgrade is what lets the tick,
                     // CheckStateUpgrades and UpgradeWeaponIsOn see it.
                     _playerData.SetWeaponUpgrade(upgrade.nextData.id);
                     _isTickableUpgrade = true;
                  }
                  else
                  {
                     upgrade.state = TypeStateUpgrades.None;
                  }
               }
            }
            // When no entry matched, the method returns before clearing startedUpgrade and raises
            // no start events.
            if (_currentWeaponUpgrade == null)
            {
               Debug.LogError("Upgrade weapon is not found: " + startedUpgrade);
               return;
            }
            startedUpgrade = string.Empty;
            ActionStartWeaponUpgrade(_currentWeaponUpgrade.nextData);
            // States are recomputed from the updated player data. With the end time in the future
            // this gives the same Force and None set in the loop above.
            UpdatePlayerDataWeaponUpgrade();
         }
         else
         {
            Debug.LogError("WeaponUpgrade is empty, but the server sent a positive response");
         }
      } else {
         ActionErrorResult(result);
      }
   }

   /// <summary>
   /// An error reply clears the success handler without calling it, so the start is undone here:
   /// the gate opens again and the target recorded before the request is cleared.
   /// </summary>
   void ErrorStartWeaponUpgrade(int result, IResponse response) {
      _networkProvider.EventsAgregator.StartUpgradeWeaponEvent.ResponseError -= ErrorStartWeaponUpgrade;
      ResetIsGetAnswerStartUpgrade();
      startedUpgrade = string.Empty;
      _playerData.SetWeaponUpgradeTargetId(string.Empty);
   }

   public void StartWeaponUpgradeLater(String upgrade) {
      if (!_isGetAnswerStartUpgrade) {
         return;
      }
      // The id is stored even when neither branch below runs, such as when no upgrade is stored; a
      // later finish or force reply then starts it.
      _idUpgradeStartLater = upgrade;
      if (UpgradeWeaponIsOn()) {
         // While an upgrade runs, the queued start waits, and listeners get the current force
         // price so they can offer to pay it.
         ActionUpgradeStartOther(CalculateForceUpgradeCost(_playerData.weaponUpgradeTime - _timers.GetServerTimeSeconds()));
      } else if (UpgradeWeaponIsFinish()) {
         // If the running upgrade is already done, it is finished at once; the queued id is
         // started by the finish reply.
         ApplyStartWeaponUpgradeLater();
      }
   }

   public void ApplyStartWeaponUpgradeLater() {
      // Clears the slot by forcing a running upgrade or finishing a done one. The queued id itself
      // is sent by the matching reply handler.
      if (UpgradeWeaponIsOn()) {
         ForceWeaponUpgrade();
      } else if (UpgradeWeaponIsFinish()) {
         FinishWeaponUpgrade();
      }
   }

   //--Force--------------

   public void ForceWeaponUpgrade() {
      String upgrade = _playerData.weaponUpgrade;
      String target = _playerData.weaponUpgradeTargetId;
      if (_playerData == null) {
         Debug.LogError("PlayerData is null");
         return;
      }
      // Both a running upgrade id and a target weapon must be stored, which StartWeaponUpgrade and
      // its reply set.
      if (string.IsNullOrEmpty(upgrade) || string.IsNullOrEmpty(target)) {
         Debug.LogError("PlayerData does not contain upgrade information");
         return;
      }
      WeaponUpgradesBalanceData upgradeDataStatic = _staticData.GetUpgradeWeaponDataFromID(upgrade);
      if (upgradeDataStatic == null) {
         Debug.LogError("Upgrade weapon is not found: " + upgrade);
         return;
      }
      // A mismatch with the active weapon is accepted only when a start is queued, so a force
      // started through the queue works for a weapon other than the active one.
      if (upgradeDataStatic.weaponName != _playerData.weaponActive && string.IsNullOrEmpty(_idUpgradeStartLater)) {
         Debug.LogErrorFormat("Upgrade weapon {0} does not match weaponActive {1}", upgradeDataStatic.weaponName, _playerData.weaponActive);
         return;
      }
      long timeEndUpgrade = _playerData.weaponUpgradeTime;
      long currentTime = _timers.GetServerTimeSeconds();
      // Once the end time has passed there is nothing to pay for; FinishWeaponUpgrade handles that
      // case.
      if (currentTime >= timeEndUpgrade) {
         Debug.LogError("Upgrade weapon is already done: " + upgrade);
         return;
      }

      // Example: with 300 seconds left, the price comes from CalculateForceUpgradeCost(300) and is
      // kept for the analytics in the reply.
      _costForce = CalculateForceUpgradeCost(timeEndUpgrade - currentTime);

      bool canDebitMoney = true;
      // The force is paid in real currency; a false flag ends the method before player data
      // changes.
      _playerLobbyModel.DebitReal(_costForce, AnalyticsItemType.purchaseWeaponForceUpgrade, target, ref canDebitMoney);

      if (!canDebitMoney) {
         return;
      }

      // Player data is updated before the request: the owned level of the same type is replaced by
      // the new one, the target is cleared and the end time becomes now. This order matters
      // because the removal reads the target.
      FindAndRemovPreviousWeaponUpgrade(upgradeDataStatic);
      _playerEntity.AddWeaponUpgrade(target, _playerData.weaponUpgrade);

      _playerData.SetWeaponUpgradeTargetId(string.Empty);
      _playerData.SetWeaponUpgradeTime(_timers.GetServerTimeSeconds());
      MonoBehaviourSingleton<SoundManager>.Instance.PlayUpgradeStart();
      // One-shot subscription; the handler removes itself first.
      _networkProvider.EventsAgregator.ForceUpgradeWeaponEvent.ResponseSuccess += SuccsessForceWeaponUpgrade;
      _networkProvider.ForceUpgradeWeapon();
   }

   private void SuccsessForceWeaponUpgrade(int result) {
      _networkProvider.EventsAgregator.ForceUpgradeWeaponEvent.ResponseSuccess -= SuccsessForceWeaponUpgrade;
      if (result == 0) {
         // Uses the entry set by the start reply; the force has no entry lookup of its own.
         var targetWeaponId = _currentWeaponUpgrade.target;
         // The currency label is chosen from the real balance remaining after the charge.
         var value = _playerData.resource_real > 0 ? AnalyticsResoucesCurrency.Real : AnalyticsResoucesCurrency.Soft;
         CustomEventDelegate.OnEvent(new CEAnalytics {
            EventName = AnalyticsEventName.WeaponUpgradesForce_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>() { { _currentWeaponUpgrade.nextData.id, value.ToString() } },
            EventValue = _costForce
         });

         // Ticking stops and the weapon's entries are set to Show. LevelUpUpgrades then swaps in
         // the finished level, and UpdatePlayerDataWeaponUpgrade recomputes every state.
         _isTickableUpgrade = false;
         foreach (var upgrade in _upgradesList) {
            if (upgrade.target != targetWeaponId) {
               continue;
            }
            upgrade.state = TypeStateUpgrades.Show;
         }
         LevelUpUpgrades(_currentWeaponUpgrade.nextData.id);
         _timeUpgradesWeapon = 0;
         ActionSetupWeaponUpgrade(targetWeaponId);
         UpdatePlayerDataWeaponUpgrade();

         if (!string.IsNullOrEmpty(_idUpgradeStartLater)) {
            // The queued id is sent only now, after the slot is cleared; it still passes through
            // StartWeaponUpgrade's gate and checks.
            StartWeaponUpgrade(_idUpgradeStartLater);
            _idUpgradeStartLater = string.Empty;
         }
         _currentWeaponUpgrade = null;
      } else {
         ActionErrorResult(result);
      }
      // The stored price is reset and the tutorial event raised whatever the result was.
      _costForce = 0;
      ActionTutorialForceUpgrade();
   }

   int CalculateForceUpgradeCost(long timeLeftSeconds) {
      float cost = 0;
      // The settings provide boost steps (period in seconds, interval) and a base interval. The
      // list must be non-empty and every interval non-zero.
      List<TimeBoostValue> timeBoosts = _staticData.GetSettings().lobby.timeBoostValues;
      int baseInterval = _staticData.GetSettings().lobby.timeBoostBaseInterval;

      // The step with the smallest period anchors the calculation; below that period the cost is
      // simply time left divided by its interval.
      TimeBoostValue minTimeBoost = timeBoosts.Find(f => f.period == timeBoosts.Min(y => y.period));
      TimeBoostValue lastTiimmeBoost = minTimeBoost;

      if (timeLeftSeconds >= minTimeBoost.period) {
         // Each step up to the time left adds its span divided by its own interval. The previous
         // step advances in list order, so steps sorted by period keep each span positive.
         foreach (var timeBoost in timeBoosts) {
            if (timeLeftSeconds >= timeBoost.period) {
               if (timeBoost.period == minTimeBoost.period) {
                  // Example: with steps 60 s per 10 and 600 s per 30, the first step adds 60 / 10
                  // = 6.
                  cost += (float) timeBoost.period / timeBoost.interval;
               } else {
                  cost += (float) (timeBoost.period - lastTiimmeBoost.period) / timeBoost.interval;
                  lastTiimmeBoost = timeBoost;
               }
            }
         }
         // The partial span past the last full step is charged at the interval of the next larger
         // step. Example: 300 seconds left gives 6 + (300 - 60) / 30 = 14.
         var moreList = timeBoosts.FindAll(f => f.period > timeLeftSeconds);
         if (moreList.Count > 0) {
            var tempTimeBoost = moreList.Find(f => f.period == moreList.Min(y => y.period));
            if (tempTimeBoost != null) {
               cost += (float) (timeLeftSeconds - lastTiimmeBoost.period) / tempTimeBoost.interval;
            }
         } else {
            // Beyond the largest period the base interval applies. Example: with a base interval
            // of 60 and 1200 seconds left, 6 + (600 - 60) / 30 + (1200 - 600) / 60 = 34.
            cost += (float) (timeLeftSeconds - lastTiimmeBoost.period) / baseInterval;
         }
      } else {
         // Example: 30 seconds left with the 60 s per 10 step costs 30 / 10 = 3.
         cost += (float) timeLeftSeconds / minTimeBoost.interval;
      }
      // Any fraction rounds up, so 13.2 costs 14 and a cost of exactly 0 stays 0.
      return Mathf.CeilToInt(cost);
   }

   //--Finish-------------

   public void FinishWeaponUpgrade() {
      String upgrade = _playerData.weaponUpgrade;
      String target = _playerData.weaponUpgradeTargetId;
      if (_playerData == null) {
         Debug.LogError("PlayerData is null");
         return;
      }
      // Both a running upgrade id and a target weapon must be stored; otherwise there is nothing
      // to finish.
      if (string.IsNullOrEmpty(upgrade) || string.IsNullOrEmpty(target)) {
         Debug.LogError("PlayerData does not contain upgrade information");
         return;
      }
      WeaponUpgradesBalanceData upgradeDataStatic = _staticData.GetUpgradeWeaponDataFromID(upgrade);
      if (upgradeDataStatic == null) {
         Debug.LogError("Upgrade weapon is not found: " + upgrade);
         return;
      }
      // As in ForceWeaponUpgrade, a weapon other than the active one is accepted only when a start
      // is queued.
      if (upgradeDataStatic.weaponName != _playerData.weaponActive && string.IsNullOrEmpty(_idUpgradeStartLater)) {
         Debug.LogErrorFormat("Upgrade weapon {0} does not match weaponActive {1}", upgradeDataStatic.weaponName, _playerData.weaponActive);
         return;
      }
      // Finishing is refused until server time reaches the stored end time; before that only a
      // paid force ends the upgrade.
      if (_timers.GetServerTimeSeconds() < _playerData.weaponUpgradeTime) {
         Debug.LogError("Upgrade weapon is not finished: " + upgrade);
         return;
      }

      // Same local update as a force, without payment and leaving the end time as it is: the
      // same-type level is replaced before the target is cleared, because the removal reads the
      // target.
      FindAndRemovPreviousWeaponUpgrade(upgradeDataStatic);
      _playerEntity.AddWeaponUpgrade(target, upgrade);

      _playerData.SetWeaponUpgradeTargetId(string.Empty);

      _networkProvider.EventsAgregator.FinishUpgradeWeaponEvent.ResponseSuccess += SuccsessFinishWeaponUpgrade;
      _networkProvider.FinishUpgradeWeapon();
   }

   private void SuccsessFinishWeaponUpgrade(int result) {
      _networkProvider.EventsAgregator.FinishUpgradeWeaponEvent.ResponseSuccess -= SuccsessFinishWeaponUpgrade;
      if (result == 0) {
         // Relies on the entry set by the start reply, as the force reply does.
         var targetWeaponId = _currentWeaponUpgrade.target;

         CustomEventDelegate.OnEvent(new CEAnalytics {
            EventName = AnalyticsEventName.WeaponUpgrades_v1,
            IsHasEventValue = true,
            Parameters = new Dictionary<string, object>() { { _currentWeaponUpgrade.nextData.id, "finishUpgrade" } },
            EventValue = 0f
         });

         // Ticking stops and the weapon's entries return to Show before LevelUpUpgrades rebuilds
         // the finished entry.
         _isTickableUpgrade = false;
         foreach (var upgrade in _upgradesList) {
            if (upgrade.target != targetWeaponId) {
               continue;
            }
            upgrade.state = TypeStateUpgrades.Show;
         }
         LevelUpUpgrades(_currentWeaponUpgrade.nextData.id);
         _timeUpgradesWeapon = 0;
         // Listeners get the finish message before the button refresh for the same weapon.
         ActionFinishWeaponUpgrade(targetWeaponId);
         ActionSetupWeaponUpgrade(targetWeaponId);
         UpdatePlayerDataWeaponUpgrade();

         if (!string.IsNullOrEmpty(_idUpgradeStartLater)) {
            StartWeaponUpgrade(_idUpgradeStartLater);
            _idUpgradeStartLater = string.Empty;
         }
         _currentWeaponUpgrade = null;
      } else {
         ActionErrorResult(result);
      }
   }

   void LevelUpUpgrades(String idNextUpgrade) {
      WeaponUpgradeModelData upgradeForRemove = null;
      foreach (var upgrade in _upgradesList) {
         // Finds the entry whose next level is the one just completed; if several match, the last
         // one is removed.
         if (upgrade.nextData != null && upgrade.nextData.id == idNextUpgrade) {
            upgradeForRemove = upgrade;
         }
      }
      if (upgradeForRemove != null) {
         _upgradesList.Remove(upgradeForRemove);
      }
      var upgradesStatic = _staticData.GetUpgradeWeaponData().ToList();
      var newUpgrade = upgradesStatic.Find(f => f.id == idNextUpgrade);
      if (newUpgrade != null) {
         UpgradeTypes upgradeType = Utils.ParseEnum(newUpgrade.type, UpgradeTypes.damage);
         // The new entry's next level is the row one level higher of the same type and weapon; at
         // the top level it is null and the entry starts as HideAll.
         WeaponUpgradesBalanceData nextUpgrade = upgradesStatic.Find(f => f.type == newUpgrade.type && f.weaponName == newUpgrade.weaponName && f.lvl == newUpgrade.lvl + 1);
         _upgradesList.Add(new WeaponUpgradeModelData() {
            idUpgrade = newUpgrade.id,
            target = newUpgrade.weaponName,
            currentData = _staticData.GetUpgradeWeaponDataFromID(newUpgrade.id),
            nextData = nextUpgrade,
            type = upgradeType,
            levelUpgrade = newUpgrade.lvl,
            values = new UpgradeValueData(),
            state = nextUpgrade != null ? TypeStateUpgrades.Show : TypeStateUpgrades.HideAll
         });
         WeaponUpgradeModelData lastUpgrade = _upgradesList.Last();
         WeaponLobbyData gunData = _weaponLobbyModel.GetCurrentGun();
         // typeTarget comes from the lobby's current gun, not from the upgraded weapon; a missing
         // gun or a "rifle" type gives an empty string.
         lastUpgrade.values.typeTarget = gunData == null || gunData.valuesStatic.type == "rifle" ? string.Empty : TypeWeapon.sniper.ToString();
         FormulaUpgrades(lastUpgrade);
         // After the entry's values are computed, the lobby model recalculates that weapon's
         // displayed stats.
         _weaponLobbyModel.CorrectValues(newUpgrade.weaponName);
      } else {
         Debug.LogError("newUpgrade is null");
      }
   }

   void FindAndRemovPreviousWeaponUpgrade(WeaponUpgradesBalanceData upgradeItem)
   {
      // The weapon comes from the stored target, so callers must run this before clearing the
      // target, as force and finish do.
      String weaponId = _playerData.weaponUpgradeTargetId;
      CustomPlayerDataWeapon weaponPlayer = _playerEntity.GetBoughtPlayerWeapon(weaponId);
      List<String> upgradeList = weaponPlayer.upgrades;
      foreach (String upgradeId in upgradeList) {
         string upgradeType = _staticData.GetUpgradeWeaponDataFromID(upgradeId).type;
         // Compares the type of each owned id with the new level's type; an entry at level 0 owns
         // no id of that type, so nothing is removed.
         if (upgradeItem.type == upgradeType)
         {
            _playerData.RemoveWeaponUpgrade(weaponId, upgradeId);
            // Only the first owned id of that type is removed, and the loop ends right after the
            // removal.
            break;
         }
      }
   }

 //--PlyaerData---------
   void UpdatePlayerDataWeaponUpgrade() {
      // States are recomputed before the event so listeners read fresh states.
      CheckStateUpgrades();
      ActionUpdatePlayerDataWeaponUpgrade();
   }

//--Time---------------
   void UpdateTimeUpgrades() {
      if (_playerData == null) {
         Debug.LogError("Player informantion not found");
         return;
      }
      // Nothing is counted when no upgrade is running or after a finish or force reply.
      if (!_isTickableUpgrade) {
         return;
      }
      if (!string.IsNullOrEmpty(_playerData.weaponUpgrade)) {
         // Refreshed before the weapon check, so UpgradeWeaponIsOn and UpgradeWeaponIsFinish stay
         // current while the lobby shows another gun.
         _timeUpgradesWeapon = _timers.GetServerTimeSeconds() - _playerData.weaponUpgradeTime;
         // The countdown and the end message are only for the gun currently shown in the lobby.
         if (_playerData.weaponUpgradeTargetId != _weaponLobbyModel.GetCurrentGun().idWeapon) {
            return;
         }
         // An upgrade already marked Finish, or one with no entry, needs no more work on later
         // ticks.
         if (_timeUpgradesWeapon > 0 && (_currentWeaponUpgrade == null || _currentWeaponUpgrade.state == TypeStateUpgrades.Finish)) {   //улучшение закончилось
            return;
         } else if (_timeUpgradesWeapon < 0) {      //улучшение идет
            // Example: end 1600 and now 1590 give a difference of -10, so 10 seconds are left and
            // the force price is recalculated for 10 seconds.
            long value = _timeUpgradesWeapon * -1;
            _currentWeaponUpgrade.values.costForce = CalculateForceUpgradeCost(value);
            _currentWeaponUpgrade.values.timeleft = value;
            ActionUpdateTimeWeaponUpgrade(_currentWeaponUpgrade);
            return;
         }//переход в прокачку
         // Reached on the first tick where the difference is zero or more.
         _currentWeaponUpgrade.values.timeleft = 0;
         // Marking the entry Finish makes the first branch return on later ticks, so the end
         // message is raised once per upgrade.
         _currentWeaponUpgrade.state = TypeStateUpgrades.Finish;
         ActionEndWeaponUpgrade(_currentWeaponUpgrade.target);
      }
   }

//--Other--------------
   public bool UpgradeWeaponIsOn() {
      // Reads the difference last stored by the constructor, the tick or a reply handler, not the
      // clock, so it holds the last stored value while ticking is off.
      return !string.IsNullOrEmpty(_playerData.weaponUpgrade) && _timeUpgradesWeapon < 0;
   }

   public bool UpgradeWeaponIsFinish() {
      // True when an upgrade id is stored and its stored difference is zero or more, which
      // includes the 0 written by the finish and force replies.
      return !string.IsNullOrEmpty(_playerData.weaponUpgrade) && _timeUpgradesWeapon >= 0;
   }

   public bool UpgradeWeaponIsForTarget(String idTargetWeapon, String idUpgradeWeapon) {
      // Both the upgrade id and its target weapon must match the stored running upgrade.
      return idUpgradeWeapon == _playerData.weaponUpgrade && idTargetWeapon == _playerData.weaponUpgradeTargetId;
   }

   public WeaponUpgradesBalanceData GetCurrentWeaponUpgrade() {
      // Returns the level being upgraded to, or null when no entry is current.
      return _currentWeaponUpgrade == null ? null : _currentWeaponUpgrade.nextData;
   }

   public void ClickUpgrade(String IdUpgrade, String idNextUpgrade) {
      if (String.IsNullOrEmpty(idNextUpgrade)) {
         Debug.LogError("IsNullOrEmpty");
         return;
      }
      WeaponUpgradeModelData upgradeCurent = null;
      WeaponUpgradeModelData upgradeNext = null;
      foreach (var upgradePlayers in _upgradesList) {
         // An entry can match the clicked owned level through currentData and the button's next
         // level through nextData; each match is kept separately.
         if (upgradePlayers.currentData != null && upgradePlayers.currentData.id == IdUpgrade) {
            upgradeCurent = upgradePlayers;
         }
         if (upgradePlayers.nextData != null && upgradePlayers.nextData.id == idNextUpgrade) {
            upgradeNext = upgradePlayers;
         }
      }
      if (upgradeNext == null) {
         Debug.LogErrorFormat("Next upgrade not found, but idNextUpgrade is not empty [{0}]", idNextUpgrade);
         return;
      }
      // The state of the entry matching the owned level wins. When the owned id matches nothing,
      // as at level 0, the next-level match decides.
      WeaponUpgradeModelData upgradePlayer = upgradeCurent != null ? upgradeCurent : upgradeNext;
      Debug.Log("Click upgrade id = " + upgradePlayer.idUpgrade);
      Debug.Log("Click upgrade state = " + upgradePlayer.state);
      if (upgradePlayer.state == TypeStateUpgrades.Show) {
         // With no target stored the slot is free and the upgrade starts now; otherwise another
         // upgrade holds the slot and this one is queued.
         if (string.IsNullOrEmpty(_playerData.weaponUpgradeTargetId)) {
            StartWeaponUpgrade(upgradeNext.nextData.id);
         } else {
            StartWeaponUpgradeLater(upgradeNext.nextData.id);
         }
      } else if (upgradePlayer.state == TypeStateUpgrades.Force) {
         ForceWeaponUpgrade();
      } else if (upgradePlayer.state == TypeStateUpgrades.Finish) {
         FinishWeaponUpgrade();
      }
   }

}
