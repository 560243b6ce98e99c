/*
 * Drives the lobby's main screen by copying player, resource, squad, VIP and notification data
 * from entities and lobby models into the shared MainContextLobby view model, and by turning
 * button presses into state changes or popup windows. ActivateMainContextController must run
 * first, because every handler reads the fields it sets. It drops earlier subscriptions, stores
 * the sources, subscribes, fills default values and resets the weapon presentation. After that,
 * changes arrive through model events and a one-second timer tick, and each handler rewrites the
 * matching view-model fields. OnEnable and OnDisable add and remove the same subscriptions, and
 * the isRegistered flag keeps each handler attached once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MainContextController : MonoBehaviour
    {
        /// <summary>
        /// Panel handed to the tech rating animation. When it is unassigned or destroyed,
        /// GetMyTechRating skips the animation, since a Unity object tests false in that case.
        /// </summary>
        public Transform PanelTechRating;

        public CanvasGroup PanelMask;

        /// <summary>
        /// Player data read by the rating, button-name and VIP timer code. UpdateMainContext
        /// replaces it with each ActionUpdateData payload.
        /// </summary>
        private CustomPlayerDatas _playerData;
        private MainContextLobby _mainContext;
        private LobbySceneManager _lobbySceneManager;
        private IStaticData _staticData;
        private IPlayerEntity _playerEntity;
        private IResourcesEntity _resourcesEntity;
        private ITickable _timerentity;
        private ISquad _squadEntity;
        private LobbyModel _lobbyModel;
        /// <summary>
        /// Notice buttons added by this controller, kept in step with the view model's
        /// ItemsNoticeButtonsProfile. Constant buttons are looked up here to avoid duplicates.
        /// </summary>
        private List<ItemNoticeButtonProfile> listItemNoticeButtonProfile = new List<ItemNoticeButtonProfile>();
        /// <summary>
        /// Server time in seconds after which the next tick refreshes the squad battle count.
        /// Because it starts at 0, the first tick always refreshes it.
        /// </summary>
        private long _timetoUpdateClanBattles;
        private int _updateJoinBattlesDelay = 1;
        /// <summary>
        /// True while handlers are attached. RegisterEvents checks it so that a second call
        /// subscribes nothing more.
        /// </summary>
        private bool isRegistered;

        /// <summary>
        /// Must be called before the controller is used. It stores the sources, reads the VIP flag,
        /// subscribes, then fills the view model. UpdateNotifications is called for each of the
        /// five counted lobby states, so the badges are filled before any ActionUpdateNotifications
        /// event arrives.
        /// </summary>
        public void ActivateMainContextController(CustomPlayerDatas playerData,
            IStaticData StaticData,
            IPlayerEntity Player,
            IResourcesEntity Resources,
            ITickable Timer,
            IShopEntity Shop,
            IAchievementManager AchievsManager,
            ISquad Squad)
        {
            // Drop subscriptions left by an earlier activation, from the sources they were made on,
            // so that RegisterEvents below subscribes each handler once.
            if (isRegistered) UnregisterEvents();

            _playerData = playerData;
            _staticData = StaticData;
            _playerEntity = Player;
            _resourcesEntity = Resources;
            _timerentity = Timer;
            _squadEntity = Squad;
            _lobbyModel = GameEnvironment.Instance.LobbyModel;

            _lobbySceneManager = LobbySceneManager.Instance;

            _mainContext = _lobbySceneManager.MainContext;

            // IsVip is set only here. Later VIP changes reach the view model through
            // UpdateVipState, which calls SetVip.
            _mainContext.IsVip = _lobbyModel.VipModel.IsVip();

            RegisterEvents();
            // Runs after RegisterEvents and calls UpdateMainContext with the given playerData, so
            // rating, VIP state and button names are filled from it.
            SetDefaultValues();

            UpdateNotifications(StateTypeLobby.MyProfileContextLobby);
            UpdateNotifications(StateTypeLobby.SquardContextLobby);
            UpdateNotifications(StateTypeLobby.WeaponContextLobby);
            UpdateNotifications(StateTypeLobby.EquipmentContextLobby);
            UpdateNotifications(StateTypeLobby.InBattleContextLobby);

            // Starts with presentation mode off and fades the weapon info panel out, which ends
            // with IsWeaponPresentation set to false.
            _mainContext.IsPresentation = false;
            SetActiveWeaponPresentationInfo(false);
        }

        #region Handle UI Events

        /// <summary>
        /// Opens the VIP purchase window when purchase is possible, otherwise the window describing
        /// the active VIP. Purchase is possible with no VIP or with time-limited VIP. The exception
        /// is time-limited VIP on the ok platform, which goes to the active window like a
        /// subscription does.
        /// </summary>
        public void ClickVipButton()
        {
            VipState vipState = _lobbyModel.VipModel.GetVipState();
            bool isCanPurchase = vipState == VipState.None || vipState == VipState.Time;
            bool isPremiumOdnoklassniki = vipState == VipState.Time &&
                                          MonoBehaviourSingleton<GameEnvironment>.Instance.SocialGateway
                                              .GetPlatform() == PlatformSocial.ok;
            Debug.LogFormat(
                "ClickVipButton. vipState: {0}. isCanPurchase: {1}. isPremiumOdnoklassniki: {2}",
                vipState, isCanPurchase, isPremiumOdnoklassniki);
            if (isCanPurchase && !isPremiumOdnoklassniki)
            {
                var vipPriceList = _lobbyModel.VipModel.GetCurrentVipsList();
                var itemContextVipList = _lobbySceneManager.CreateVipContextItems(vipPriceList);
                bool isIos = MonoBehaviourSingleton<GameEnvironment>.Instance.SocialGateway
                                 .GetPlatform() == PlatformSocial.ios;
                // The real-price note appears only on subscription platforms with at least two
                // price entries; it fills the first two prices into an iOS or a general template.
                // In every other case it is empty.
                var priceText = _lobbyModel.VipModel.IsSubscriptionPlatform() && vipPriceList != null &&
                                vipPriceList.Count >= 2
                    ? string.Format(isIos
                            ? Localization.CheckKey("TK_SUBSCRIPTION_IOS_REAL_PRICE_DESC")
                            : Localization.CheckKey("TK_SUBSCRIPTION_REAL_PRICE_DESC"),
                        _lobbyModel.VipModel.GetVipStorePrice(vipPriceList[0], format: 15, appendCurrency: true),
                        _lobbyModel.VipModel.GetVipStorePrice(vipPriceList[1], format: 15, appendCurrency: true))
                    : string.Empty;
                // The title key differs for VipState.None and VipState.Time, the only two states
                // that reach this branch.
                MsgVipPurchase.Open(
                    string.Format("{0}",
                        vipState == VipState.None
                            ? Localization.CheckKey("TK_VIP_PURCHASE_TITLE")
                            : Localization.CheckKey("TK_VIP_PURCHASED_TITLE"))
                        .ToUpper(),
                    string.Format("{0}", Utils.GetTextFirstUpper(Localization.CheckKey("TK_VIP_PURCHASE_DESC"))),
                    priceText,
                    itemContextVipList,
                    _lobbySceneManager.BattleResultContextController.CloseBattleResultWindow);
            }
            else
            {
                // Reward factors at or above 1 are read as multipliers and those below 1 as added
                // fractions. For example, 1.5 gives 50 percent and 0.2 gives 20, and the int cast
                // truncates, so 1.259 gives 25.
                Vip vip = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetSettings().vip;
                int dayCount = 1;
                // A subscription shows the unlimited label and any other state shows the time left
                // until vipEndTime. The day count passed in is fixed at 1.
                MsgVipSubscriptionActive.Open(string.Format("{0}",
                        vipState == VipState.Subscription
                            ? Localization.CheckKey("TK_VIP_SUBSCRIPTION_PURCHASE_DAILY_INCOME_TITLE")
                            : Localization.CheckKey("TK_VIP_PURCHASE_DAILY_INCOME_TITLE"))
                        .ToUpper(),
                    string.Format("{0}",
                        vipState == VipState.Subscription
                            ? Localization.CheckKey("TK_VIP_SUBSCRIPTION_PURCHASE_DAILY_INCOME_DESC")
                            : Localization.CheckKey("TK_VIP_PURCHASE_DAILY_INCOME_DESC")),
                    string.Format("{0}",
                        vipState == VipState.Subscription
                            ? Localization.CheckKey("TK_VIP_TIMETYPE_UNLIMITED_NAME")
                            : MonoBehaviourSingleton<GameEnvironment>.Instance.Timers.GetTimeLeft(
                                MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().vipEndTime)).ToUpper(),
                    (int) ((vip.moneyRewardFactorAdd >= 1f
                               ? vip.moneyRewardFactorAdd - 1f
                               : vip.moneyRewardFactorAdd) * 100f),
                    (int) ((vip.pointsRewardFactorAdd >= 1f
                               ? vip.pointsRewardFactorAdd - 1f
                               : vip.pointsRewardFactorAdd) * 100f),
                    vip.ticketsDaily,
                    dayCount,
                    () => { });
            }
        }

        /// <summary>
        /// Recomputes the tech rating as the sum of the balance ratings of every owned armor and
        /// weapon, their paint and each installed upgrade; an id with no balance data adds nothing.
        /// For example, armor 100, paint 10 and two upgrades of 5, plus a weapon of 50, give 170.
        /// The method stores nothing itself: it compares the sum with MyTechRating and, when they
        /// differ and PanelTechRating is set, hands both values to AnimationTechRating.
        /// </summary>
        private void GetMyTechRating()
        {
            int rating = 0;
            int ratingOld = _mainContext.MyTechRating;
            foreach (var armorData in _playerData.armory)
            {
                ArmoryBalanceData data = _staticData.GetArmorDataFromID(armorData.armorId);
                if (data != null)
                {
                    rating += data.rating;
                }

                ArmoryCamouflagesBalanceData dataPaint = _staticData.GetArmoryCamouflagesFromID(armorData.paint);
                if (dataPaint != null)
                {
                    rating += dataPaint.rating;
                }

                foreach (var upgrade in armorData.upgrades)
                {
                    ArmoryUpgradesBalanceData dataArmor = _staticData.GetUpgradeArmorDataFromID(upgrade);
                    if (dataArmor != null)
                    {
                        rating += dataArmor.rating;
                    }
                }
            }

            foreach (var weaponData in _playerData.weapon)
            {
                WeaponBalanceData data = _staticData.GetWeaponDataFromID(weaponData.weaponId);
                if (data != null)
                {
                    rating += data.rating;
                }

                WeaponCamouflagesBalanceData dataPaint = _staticData.GetWeaponCamouflagesFromID(weaponData.paint);
                if (dataPaint != null)
                {
                    rating += dataPaint.rating;
                }

                foreach (var upgrade in weaponData.upgrades)
                {
                    WeaponUpgradesBalanceData dataWeapon = _staticData.GetUpgradeWeaponDataFromID(upgrade);
                    if (dataWeapon != null)
                    {
                        rating += dataWeapon.rating;
                    }
                }
            }

            if (rating != ratingOld && PanelTechRating)
            {
                _mainContext.AnimationTechRating(PanelTechRating, ratingOld, rating);
            }
        }

        /// <summary>
        /// Changes MyTechRating directly by the given amount. The next GetMyTechRating call
        /// animates from this value to the recomputed sum if the two differ.
        /// </summary>
        public void AddTechRating(int rating)
        {
            _mainContext.MyTechRating += rating;
        }

        /// <summary>
        /// The avatar and the player fields are written before the view model's own
        /// SetDefaultValues runs. SetNameDownButton runs both inside UpdateMainContext and after
        /// that call, so the names written last come from the active weapon and armor.
        /// </summary>
        private void SetDefaultValues()
        {
            OnSetupAvatar(_playerEntity.GetActiveAvatarId());
            UpdateMainContext(_playerData);
            _mainContext.SetDefaultValues();
            SetNameDownButton();
        }

        /// <summary>
        /// Rebuilds the localized texts held on the view model after a language switch: the weapon
        /// and armor button names and the VIP display, which includes the time left.
        /// </summary>
        private void OnLanguageChanged(SmartLocalization.LanguageManager langManager)
        {
            SetNameDownButton();
            UpdateVipState(_lobbyModel.VipModel.GetVipState());
        }

        #endregion

        #region Functions

        /// <summary>
        /// Works as a toggle: it opens the player statistics state when it is hidden, otherwise it
        /// returns to the previous state. When the state to return to is another player's
        /// statistics, OpenLastStatisticAnotherPlayerWindow is called before GoToLastState.
        /// </summary>
        public void OnStatisticPlayerClick()
        {
            if (!_mainContext.StatisticPlayerContextLobby.IsShow)
                _mainContext.GoToState(StateTypeLobby.StatisticPlayerContextLobby);
            else
            {
                if (_mainContext.GetLastState() == StateTypeLobby.StatitsticAnotherPlayerContextLobby)
                {
                    _lobbySceneManager.StatitsticAnotherPlayerContextController
                        .OpenLastStatisticAnotherPlayerWindow();
                }

                _mainContext.GoToLastState();
            }
        }

        /// <summary>
        /// Установка имени на кнопку снаряжения и оружия в зависимости от позиции свайпа
        /// </summary>
        private void SetNameDownButton()
        {
            // Names are looked up from the active weapon and armor ids and lowercased. Each name
            // is hidden when its id has no balance data.
            WeaponBalanceData weaponData = _staticData.GetWeaponDataFromID(_playerData.weaponActive);
            _mainContext.WeaponButtonName =
                weaponData != null ? Localization.CheckKey(weaponData.name).ToLower() : string.Empty;
            _mainContext.IsShowWeaponButtonName = weaponData != null;

            ArmoryBalanceData armorData = _staticData.GetArmorDataFromID(_playerData.armoryActive);
            _mainContext.EquipButtonName =
                armorData != null ? Localization.CheckKey(armorData.name).ToLower() : string.Empty;
            _mainContext.IsShowEquipButtonName = armorData != null;
        }

        /// <summary>
        /// Builds the default notice buttons. A Constant NoTickets button is added when tickets are
        /// below 5000. A Hidden NoCamouflage button with an alert text is added when the active
        /// weapon has fewer than 20 paint uses left; for example, 7 gives the text 7/20.
        /// </summary>
        private void SetDefaultListItemNoticeButtonProfile()
        {
            if (_resourcesEntity.GetTickets() < 5000)
            {
                ItemNoticeButtonProfile item = new ItemNoticeButtonProfile();
                item.IdButton = TypeIDNoticeButtonProfile.NoTickets;
                item.TypeButton = TypeNoticeButtonProfile.Constant;
                item.TitleButton = Localization.CheckKey("No Tikets");
                item.InfoButton = null;
                AddListItemNoticeButtonProfile(item);
            }

            CustomPlayerDataWeapon weapon = MonoBehaviourSingleton<GameEnvironment>.Instance.Weapon
                .GetActiveWeapon();
            if (weapon.paintLeft < 20)
            {
                ItemNoticeButtonProfile item = new ItemNoticeButtonProfile();
                item.IdButton = TypeIDNoticeButtonProfile.NoCamouflage;
                item.TypeButton = TypeNoticeButtonProfile.Hidden;
                item.TitleButton = Localization.CheckKey("No Cam");
                // InfoButton carries the id of the weapon the notice refers to.
                item.InfoButton = weapon.weaponId;
                item.IsAlertButton = true;
                item.TextAlertButton = string.Format("{0}/{1}", weapon.paintLeft, 20);
                AddListItemNoticeButtonProfile(item);
            }
        }

        /// <summary>
        /// A Constant button is added once per IdButton, and a second one with the same id is
        /// ignored. Buttons of other types are appended even when an equal id is already listed.
        /// Every added item goes to both the local list and the view model list.
        /// </summary>
        public void AddListItemNoticeButtonProfile(ItemNoticeButtonProfile item)
        {
            if (item.TypeButton == TypeNoticeButtonProfile.Constant)
            {
                if (listItemNoticeButtonProfile.Exists(f => f.IdButton == item.IdButton))
                    return;
            }

            listItemNoticeButtonProfile.Add(item);
            _mainContext.ItemsNoticeButtonsProfile.Add(item);
        }

        /// <summary>
        /// Only Once buttons are removed, from both lists. Buttons of any other type stay listed
        /// after being pressed.
        /// </summary>
        public void RemoveListItemNoticeButtonProfile(ItemNoticeButtonProfile item)
        {
            if (item.TypeButton == TypeNoticeButtonProfile.Once)
            {
                listItemNoticeButtonProfile.Remove(item);
                _mainContext.ItemsNoticeButtonsProfile.Remove(item);
            }
        }

        /// <summary>
        /// Opens the lobby window that matches the button id, then removes the button if it is a
        /// Once button. An id with no case throws ArgumentOutOfRangeException before the removal
        /// step.
        /// </summary>
        public void PressItemNoticeButtonProfile(ItemNoticeButtonProfile item)
        {
            switch (item.IdButton)
            {
                case TypeIDNoticeButtonProfile.NoTickets:
                    _mainContext.OnShopClick();
                    break;
                case TypeIDNoticeButtonProfile.JoinBattle:
                    _mainContext.OnInBattleWindowClick();
                    break;
                case TypeIDNoticeButtonProfile.EndUpgardeArmor:
                    _mainContext.OnEquipmentWindowClick();
                    break;
                case TypeIDNoticeButtonProfile.EndUpgradeWeapon:
                    _mainContext.OnWeaponWindowClick();
                    break;
                case TypeIDNoticeButtonProfile.NoCamouflage:
                    _mainContext.OnWeaponWindowClick();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("state", item.IdButton, null);
            }

            RemoveListItemNoticeButtonProfile(item);
        }

        /// <summary>
        /// Runs on each ActionTickOneSecond. It refreshes the energy timer and fill every time, the
        /// squad battle count at most every other server second, and the VIP time left only while
        /// VIP is time-limited.
        /// </summary>
        private void ObTickSecondTimer()
        {
            long timeLeft = 0;
            // GetCulculateEnergy returns the current energy and writes the time left into
            // timeLeft, which is cast to int for formatting.
            int currEnegry = _resourcesEntity.GetCulculateEnergy(ref timeLeft);
            int[] timer = Utils.TimeToFormat((int) timeLeft);
            // Fill fraction of the energy bar: 3 energy with an energyMax of 10 gives 0.3.
            float volume = ((float) currEnegry) / ((float) _staticData.GetSettings().lobby.energyMax);
            _mainContext.ShowTimerEnergy(timer, volume, currEnegry);
            long serverTime = _timerentity.GetServerTimeSeconds();
            // With a delay of 1, a refresh at server second 100 stores 101, so the next refresh
            // comes at second 102 or later.
            if (serverTime > _timetoUpdateClanBattles)
            {
                _timetoUpdateClanBattles = serverTime + _updateJoinBattlesDelay;
                _mainContext.MyClanBattleCount = _squadEntity.GetActiveSquadBattlesList().Count;
            }

            // The VIP label is skipped when the lobby model or its VIP model is missing, and for
            // every state other than Time. Those other states get their label from UpdateVipState.
            if (_lobbyModel == null || _lobbyModel.VipModel == null)
            {
                return;
            }

            if (_lobbyModel.VipModel.GetVipState() != VipState.Time)
            {
                return;
            }

            _mainContext.SetTimeVipTop(
                MonoBehaviourSingleton<GameEnvironment>.Instance.Timers.GetTimeLeft(_playerData.vipEndTime));
        }


        /// <summary>
        /// Offers to refill energy up to energyMax for real currency. The price is the missing
        /// energy times energyRestoreRealPrice; for example, energyMax 10 with 4 left gives 6
        /// units, which cost 12 at a price of 2. Nothing opens when energy is already full.
        /// </summary>
        public void OnEnergyClick(int costBattle = -1)
        {
            long buyEnergyTime = 0;
            Lobby lobby = _staticData.GetSettings().lobby;
            var energyToBuy = lobby.energyMax - _resourcesEntity.GetCulculateEnergy(ref buyEnergyTime);
            var priceEnergy = energyToBuy * lobby.energyRestoreRealPrice;
            string title = Localization.CheckKey("TK_NOTENOUGHENERGY_TITLE");
            string description = Localization.CheckKey("TK_NOTENOUGHENERGY_DESC");
            // With no battle cost (the default is -1), the few-energy texts replace the not-enough
            // texts when more than 1 energy is left. A positive cost keeps the not-enough texts.
            if (costBattle <= 0)
            {
                if (_resourcesEntity.GetCulculateEnergy(ref buyEnergyTime) > 1)
                {
                    title = Localization.CheckKey("TK_FEWENOUGHENERGY_TITLE");
                    description = Localization.CheckKey("TK_FEWENOUGHENERGY_DESC");
                }
            }

            if (energyToBuy > 0)
            {
                MsgEnergyResp.Open(title.ToUpper(),
                    string.Format("{0}", description),
                    string.Format("{0}", priceEnergy),
                    string.Format("{0}", _resourcesEntity.GetCulculateEnergy(ref buyEnergyTime)),
                    (float) _resourcesEntity.GetCulculateEnergy(ref buyEnergyTime) /
                    _staticData.GetSettings().lobby.energyMax,
                    () =>
                    {
                        // The currency check uses the price computed when the window opened.
                        // Without enough real currency, the not-enough-resource window opens
                        // instead of the restore.
                        if (_resourcesEntity.GetCurrencyReal() < priceEnergy)
                        {
                            _lobbySceneManager.OpenWindowNotEnoughResourceReal();
                        }
                        else
                        {
                            _resourcesEntity.RestoreEnergy();
                        }
                    },
                    () => { });
            }
        }

        /// <summary>
        /// Настройка показа мушки прицела у оружия в презентации набора снаряжения
        /// </summary>
        public void Presentation()
        {
            // Toggles presentation mode and tells LobbySceneManager about the change. It fades the
            // weapon info in or out only when TargetGun is active in the hierarchy, and does
            // nothing while _mainContext is unset.
            if (_mainContext != null)
            {
                bool isPresentation = !_mainContext.IsPresentation;
                _mainContext.IsPresentation = isPresentation;

                _lobbySceneManager.Presentation(isPresentation);

                if (isPresentation)
                {
                    if (_lobbySceneManager.TargetGun.gameObject.activeInHierarchy)
                    {
                        SetActiveWeaponPresentationInfo(true);
                    }
                }
                else
                {
                    if (_lobbySceneManager.TargetGun.gameObject.activeInHierarchy)
                    {
                        SetActiveWeaponPresentationInfo(false);
                    }
                }
            }
        }

        public void PresentationCloseOnState()
        {
            // Only clears the flag: it neither calls LobbySceneManager.Presentation nor fades out
            // the weapon info panel.
            if (_mainContext != null && _mainContext.IsPresentation)
            {
                _mainContext.IsPresentation = false;
            }
        }

        /// <summary>
        /// Настройка информации о снаряжении в презентации набора снаряжения
        /// </summary>
        /// <param name="isActive">Активность окна с информацией</param>
        public void SetActiveWeaponPresentationInfo(bool isActive)
        {
            // The shown weapon comes from the InfoGunPrefab on the active child of TargetGun. If
            // several children are active, the last one in order wins.
            int childCount = _lobbySceneManager.TargetGun.childCount;

            Transform activeChild = null;
            InfoGunPrefab infoWeapon = null;

            for (int i = 0; i < childCount; i++)
            {
                if (_lobbySceneManager.TargetGun.GetChild(i).gameObject.activeSelf)
                {
                    activeChild = _lobbySceneManager.TargetGun.GetChild(i);
                }
            }

            if (activeChild != null)
            {
                infoWeapon = activeChild.GetComponent<InfoGunPrefab>();
            }

            // With no active child or no InfoGunPrefab, the id passed is empty. Activation stops
            // with an error log whenever the lookup gives null, while deactivation never uses the
            // weapon.
            var weapon = GameEnvironment.Instance.StaticData.GetWeaponDataFromID(infoWeapon != null
                ? infoWeapon.weaponId
                : string.Empty);

            if (isActive && weapon == null)
            {
                Debug.LogError("SetActivePreviewInfo. Can't activate with weapon == null!");
                return;
            }

            if (isActive)
            {
                // Alpha is reset to 0 before the texts and items are filled, then tweened by
                // DOTween to 1 over 0.3 seconds.
                _mainContext.PresentationAlpha = 0f;
                _mainContext.IsWeaponPresentation = true;
                _mainContext.PresentationTargetName = Localization.CheckKey(string.Format("{0}", weapon.name)).ToUpper();
                // The title and bottom line come from keys built from the upper-cased weapon id:
                // TK_<ID>_TITLE and TK_<ID>_INFO_BOTTOM.
                _mainContext.PresentationTitle = Localization.CheckKey(string.Format("TK_{0}_TITLE", weapon.id.ToUpper()));
                _mainContext.PresentationInfoBottom = Localization
                    .CheckKey(string.Format("TK_{0}_INFO_BOTTOM", weapon.id.ToUpper())).ToLower();

                // The top info text is split on colons and line breaks into alternating names and
                // values, and each odd index closes a pair. For example, Damage:40 and Range:100
                // on two lines give the items damage: 40 and range: 100. A trailing element
                // without a partner is dropped.
                string[] description = Localization
                    .CheckKey(string.Format("TK_{0}_INFO_TOP", weapon.id.ToUpper()))
                    .Split(':', '\n');
                var items = new List<ItemPreviewInfoData>();
                for (int i = 0; i < description.Length; i++)
                {
                    if (((i + 1) % 2) == 0)
                    {
                        items.Add(new ItemPreviewInfoData
                        {
                            InfoName = string.Format("{0}:", description[i - 1].ToLower()),
                            InfoValue = description[i],
                        });
                    }
                }

                _mainContext.AddItemsPreviewInfo(items);
                DG.Tweening.DOVirtual.Float(0, 1, .3f,
                    delegate(float val)
                    {
                        _mainContext.PresentationAlpha = val;
                    });
            }
            else
            {
                // The fade-out always starts from 1, whatever the current alpha is.
                // IsWeaponPresentation is cleared only when the 0.3 second tween completes.
                DG.Tweening.DOVirtual.Float(1, 0, .3f,
                        delegate(float val)
                        {
                            _mainContext.PresentationAlpha = val;
                        })
                    .OnComplete(delegate
                    {
                        _mainContext.IsWeaponPresentation = false;
                        _mainContext.PresentationAlpha = 0;
                    });
            }
        }

        #endregion

        #region Events registers&handlers

        /// <summary>
        /// Ignores the new name when the player has no squad.
        /// </summary>
        private void UpdateNameSquad(string nameSquad)
        {
            if (_lobbyModel.SquadLobbyModel.IsHaveSquad())
            {
                _mainContext.MyClanName = nameSquad;
            }
        }

        private void OnSetupAvatar(string avatarId)
        {
            _mainContext.MyAvatarIcon = Utils.GetPlayerAvatarById(avatarId);
        }

        /// <summary>
        /// Called by ActionSetEmblem and by UpdateMainContextSquad, which passes default when it
        /// has no squad data.
        /// </summary>
        private void OnSetupSquadEmblem(string emblemId = "default")
        {
            _mainContext.MySquadEmblemIcon = Utils.GetSquadEmblemById(emblemId);
        }

        /// <summary>
        /// Subscribes the handlers to the timer, the player entity, the language manager, the lobby
        /// models and the energy restore response. LeaveSquad serves both leaving and being kicked.
        /// The flag means repeated calls from ActivateMainContextController and OnEnable add
        /// nothing.
        /// </summary>
        private void RegisterEvents()
        {
            if (!isRegistered)
            {
                isRegistered = true;

                _timerentity.ActionTickOneSecond += ObTickSecondTimer;
                _playerEntity.ActionUpdateData += UpdateMainContext;
                SmartLocalization.LanguageManager.Instance.OnChangeLanguage += OnLanguageChanged;
                _playerEntity.ActionSetAvatar += OnSetupAvatar;
                _lobbyModel.PlayerLobbyModel.ActionUpdateResources += UpdateResources;
                _lobbyModel.SquadLobbyModel.ActionLeaveSquad += LeaveSquad;
                _lobbyModel.SquadLobbyModel.ActionKickSquad += LeaveSquad;
                _lobbyModel.SquadLobbyModel.ActionJoinSquad += JoinSquad;
                _lobbyModel.VipModel.ActionVipStateChange += UpdateVipState;
                _lobbyModel.SquadLobbyModel.ActionUpdatePlayerSquad += UpdateMainContextSquad;
                _lobbyModel.SquadLobbyModel.ActionUpdateNameSquad += UpdateNameSquad;
                _lobbyModel.SquadLobbyModel.ActionSetEmblem += OnSetupSquadEmblem;
                _lobbyModel.WeaponLobbyModel.ActionSetWeapon += UpdateWeaponSetInformation;
                _lobbyModel.ArmorLobbyModel.ActionSetArmor += UpdateArmorSetInformation;
                GameEnvironment.Instance.NetProvider.EventsAgregator.RestoreEnergyEvent.ResponseSuccess +=
                    OnRestoredEnergy;
                _lobbyModel.LobbyNotificationsModel.ActionUpdateNotifications += UpdateNotifications;
            }
        }

        /// <summary>
        /// Clears the flag first so that RegisterEvents can subscribe again later. Sources tied to
        /// GameEnvironment are skipped when no GameEnvironment instance exists, each lobby model is
        /// skipped when it is null, and the language manager is checked on its own.
        /// </summary>
        private void UnregisterEvents()
        {
            isRegistered = false;
            if (GameEnvironment.HasInstance)
            {
                _timerentity.ActionTickOneSecond -= ObTickSecondTimer;
                _playerEntity.ActionUpdateData -= UpdateMainContext;
                _playerEntity.ActionSetAvatar -= OnSetupAvatar;
                GameEnvironment.Instance.NetProvider.EventsAgregator.RestoreEnergyEvent.ResponseSuccess -=
                    OnRestoredEnergy;
                if (_lobbyModel != null)
                {
                    if (_lobbyModel.LobbyNotificationsModel != null)
                    {
                        _lobbyModel.LobbyNotificationsModel.ActionUpdateNotifications -= UpdateNotifications;
                    }

                    if (_lobbyModel.PlayerLobbyModel != null)
                    {
                        _lobbyModel.PlayerLobbyModel.ActionUpdateResources -= UpdateResources;
                        _lobbyModel.SquadLobbyModel.ActionLeaveSquad -= LeaveSquad;
                        _lobbyModel.SquadLobbyModel.ActionKickSquad -= LeaveSquad;
                        _lobbyModel.SquadLobbyModel.ActionJoinSquad -= JoinSquad;
                    }

                    if (_lobbyModel.VipModel != null)
                    {
                        _lobbyModel.VipModel.ActionVipStateChange -= UpdateVipState;
                    }

                    if (_lobbyModel.SquadLobbyModel != null)
                    {
                        _lobbyModel.SquadLobbyModel.ActionUpdatePlayerSquad -= UpdateMainContextSquad;
                        _lobbyModel.SquadLobbyModel.ActionUpdateNameSquad -= UpdateNameSquad;
                        _lobbyModel.SquadLobbyModel.ActionSetEmblem -= OnSetupSquadEmblem;
                    }

                    if (_lobbyModel.WeaponLobbyModel != null)
                    {
                        _lobbyModel.WeaponLobbyModel.ActionSetWeapon -= UpdateWeaponSetInformation;
                    }

                    if (_lobbyModel.ArmorLobbyModel != null)
                    {
                        _lobbyModel.ArmorLobbyModel.ActionSetArmor -= UpdateArmorSetInformation;
                    }
                }
            }

            if (SmartLocalization.LanguageManager.HasInstance)
            {
                SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= OnLanguageChanged;
            }
        }

        private void UpdateInfoSquad()
        {
            _mainContext.IsClan = _lobbyModel.SquadLobbyModel.IsHaveSquad();
        }

        /// <summary>
        /// Same lookup as the armor half of SetNameDownButton, run on ActionSetArmor so the
        /// equipment button names the newly set armor.
        /// </summary>
        private void UpdateArmorSetInformation()
        {
            ArmoryBalanceData data = _staticData.GetArmorDataFromID(_playerData.armoryActive);
            _mainContext.EquipButtonName = data != null ? Localization.CheckKey(data.name).ToLower() : string.Empty;
            _mainContext.IsShowEquipButtonName = data != null;
        }

        /// <summary>
        /// Same lookup as the weapon half of SetNameDownButton, run on ActionSetWeapon so the
        /// weapon button names the newly set weapon.
        /// </summary>
        private void UpdateWeaponSetInformation()
        {
            WeaponBalanceData data = _staticData.GetWeaponDataFromID(_playerData.weaponActive);
            _mainContext.WeaponButtonName = data != null ? Localization.CheckKey(data.name).ToLower() : string.Empty;
            _mainContext.IsShowWeaponButtonName = data != null;
        }

        /// <summary>
        /// Leaves the view model unchanged while the squad data is missing. The battle count is
        /// reset to 0 here and filled again by the next timer refresh.
        /// </summary>
        private void JoinSquad()
        {
            SquadLobbyData squadLobbyData = _lobbyModel.SquadLobbyModel.GetMySquadLobbyData();
            if (squadLobbyData.data == null)
                return;
            _mainContext.IsClan = _lobbyModel.SquadLobbyModel.IsHaveSquad();
            _mainContext.MyClanName = squadLobbyData.data.name;
            _mainContext.MyClanBattleCount = 0;
            _mainContext.MySquadEmblemIcon = Utils.GetSquadEmblemById(squadLobbyData.data.avatar);
        }

        /// <summary>
        /// Runs on both leave and kick. It clears the name and the battle count but leaves the
        /// emblem icon as it was.
        /// </summary>
        private void LeaveSquad()
        {
            _mainContext.IsClan = _lobbyModel.SquadLobbyModel.IsHaveSquad();
            _mainContext.MyClanName = string.Empty;
            _mainContext.MyClanBattleCount = 0;
        }

        /// <summary>
        /// Refreshes only money and real currency; tickets are refreshed by UpdateMainContext. The
        /// tech rating is recomputed here too and animates if it changed.
        /// </summary>
        private void UpdateResources()
        {
            _mainContext.MyCoinCount = Utils.SweetMoney(_resourcesEntity.GetCurrencyMoney());
            _mainContext.MyDonateCount = Utils.SweetMoney(_resourcesEntity.GetCurrencyReal());

            GetMyTechRating();
        }

        /// <summary>
        /// Handles ActionUpdateData and the first fill from SetDefaultValues. _playerData is
        /// replaced first, because SetNameDownButton, UpdateVipState and GetMyTechRating below all
        /// read it.
        /// </summary>
        private void UpdateMainContext(CustomPlayerDatas player)
        {
            _playerData = player;

            SetNameDownButton();

            _mainContext.IsClan = _lobbyModel.SquadLobbyModel.IsHaveSquad();
            _mainContext.MyName = _playerEntity.GetData().name;

            _mainContext.MyRankExperience =
                string.Format("{0}/{1}", Utils.SweetMoney(_playerEntity.GetCurrentExp()),
                    Utils.SweetMoney(_playerEntity.GetNextRankExp()));
            _mainContext.MyRang = Localization.CheckKey("TK_MYTITLE_NAME").ToLower();
            _mainContext.MyRangIcon =
                Utils.GetRankIconByLevel(_playerEntity.GetCurrentRankLevel());
            _mainContext.MyCoinCount = Utils.SweetMoney(_resourcesEntity.GetCurrencyMoney());
            _mainContext.MyDonateCount = Utils.SweetMoney(_resourcesEntity.GetCurrencyReal());
            _mainContext.MyTicketCount = Utils.SweetMoney(_resourcesEntity.GetTickets());
            // The ticket pack amount and price always come from the first ticket item in the
            // settings.
            Tickets ticketsData = _staticData.GetSettings().tickets.items[0];
            _mainContext.TicketsPackAmount = ticketsData.packAmount;
            _mainContext.TicketsPackPrice = ticketsData.realPrice;

            UpdateVipState(_lobbyModel.VipModel.GetVipState());

            _mainContext.ShowMyRang(_playerEntity.GetCurrentRankLevel(), _playerEntity.GetRankSliderGUIValue());

            GetMyTechRating();
        }

        /// <summary>
        /// The clan flag is always updated, but the name and emblem only when the player has a
        /// squad. In that case a null squad gives an empty name and the default emblem.
        /// </summary>
        private void UpdateMainContextSquad(SquadLobbyData mySquad)
        {
            bool isHaveSquad = _lobbyModel.SquadLobbyModel.IsHaveSquad();
            _mainContext.IsClan = isHaveSquad;

            if (!isHaveSquad)
                return;

            _mainContext.MyClanName = mySquad != null ? mySquad.data.name : string.Empty;
            OnSetupSquadEmblem(mySquad != null ? mySquad.data.avatar : "default");
        }

        /// <summary>
        /// None and Subscription clear the top time label, while Time shows the remaining time. The
        /// VIP flag is off only for None, and any other value only sets VipState.
        /// </summary>
        private void UpdateVipState(VipState vipState)
        {
            _mainContext.VipState = vipState;
            switch (vipState)
            {
                case VipState.None:
                    _mainContext.SetTimeVipTop(string.Empty);
                    _mainContext.SetVip(false);
                    break;
                case VipState.Subscription:
                    _mainContext.SetTimeVipTop(string.Empty);
                    _mainContext.SetVip(true);
                    break;
                case VipState.Time:
                    _mainContext.SetTimeVipTop(MonoBehaviourSingleton<GameEnvironment>.Instance.Timers.GetTimeLeft(
                        _playerData.vipEndTime));
                    _mainContext.SetVip(true);
                    break;
            }
        }

        /// <summary>
        /// Ignores the response value and replaces the energy timer text with the full-energy
        /// label.
        /// </summary>
        private void OnRestoredEnergy(int result)
        {
            _mainContext.MyEnergyTimer = Utils.GetTextFirstUpper(Localization.CheckKey("TK_FULLENERGY_NAME"));
        }

        /// <summary>
        /// Writes the count for one lobby state into its badge field. States other than the five
        /// handled here are ignored.
        /// </summary>
        private void UpdateNotifications(StateTypeLobby stateTypeLobby)
        {
            LobbyNotificationsModel lobbyNotificationsModel = _lobbyModel.LobbyNotificationsModel;
            int notificationsCount = lobbyNotificationsModel.GetNotificationsCount(stateTypeLobby);
            switch (stateTypeLobby)
            {
                case StateTypeLobby.MyProfileContextLobby:
                    _mainContext.MainNotificationsContextLobby.ProfileNotificationsCount = notificationsCount;
                    break;
                case StateTypeLobby.SquardContextLobby:
                    _mainContext.MainNotificationsContextLobby.SquadNotificationsCount = notificationsCount;
                    break;
                case StateTypeLobby.InBattleContextLobby:
                    _mainContext.MainNotificationsContextLobby.InBattleNotificationsCount = notificationsCount;
                    break;
                case StateTypeLobby.EquipmentContextLobby:
                    _mainContext.MainNotificationsContextLobby.EquipmentNotificationsCount = notificationsCount;
                    break;
                case StateTypeLobby.WeaponContextLobby:
                    _mainContext.MainNotificationsContextLobby.WeaponNotificationsCount = notificationsCount;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Subscribes again after the component is re-enabled, but only when LobbySceneManager and
        /// its main context exist.
        /// </summary>
        private void OnEnable()
        {
            if (!LobbySceneManager.HasInstance || !LobbySceneManager.HasInstanceMainContext)
                return;
            RegisterEvents();
        }

        /// <summary>
        /// Unsubscribing here stops ticks and model events from reaching a disabled controller.
        /// </summary>
        private void OnDisable()
        {
            UnregisterEvents();
        }
    }
