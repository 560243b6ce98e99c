/*
 * Builds the display data for a lobby shop window and keeps it in step with the game state. The
 * shop offers currency packs, player avatars and squad emblems, and the window moves between them
 * with tabs. ActivateShopWindowController takes the shared shop context, runs Init to fill its
 * item lists and tab list, and then subscribes to player, squad, payment, language and scene
 * events. Some handlers rebuild whole lists. Others find one item with PickAvatarItemById or
 * PickEmblemItemById and change its flags and label in place. Tab changes move the submenu at
 * once, but the current tab is recorded only after the swipe callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using SmartLocalization;
using System.Linq;

/// <summary>
/// Component that fills the lists held on ShopContextLobby and switches the tabs that show them; it
/// does not draw items itself.
/// </summary>
public class ShopWindowController : MonoBehaviour
{
    /// <summary>
    /// Submenu panel that SetTabSabmenu centers from the chosen tab index and the total tab count.
    /// </summary>
    public SetCenterPositionSubMenu PanelSubMenu;
    /// <summary>
    /// Store price icons for each social platform, chosen in GetStorePriceIcon; an icon field left
    /// unassigned, or a platform with no case of its own, gives a null icon.
    /// </summary>
    public Sprite IconVK;
    public Sprite IconOK;
    public Sprite IconRambler;
    public Sprite IconRamblerBlack;
    public Sprite IconTorvelin;
    public Sprite IconMM;
    /// <summary>
    /// Tabs in display order, where each tab's idTab equals its position. Init replaces this list
    /// with a new one on every rebuild.
    /// </summary>
    List<TabsSubMenu> _listTabsSubMenu;

    /// <summary>
    /// Shared context that owns every item list filled here. It is assigned only in
    /// ActivateShopWindowController, so Init and the handlers need that call to have run first.
    /// </summary>
    ShopContextLobby _shopContext;

    /// <summary>
    /// Stays null until the first swipe callback in ChooseTabByIndex completes. It decides the
    /// swipe direction and is the starting point for arrow navigation.
    /// </summary>
    TabsSubMenu _currentTab;

    /// <summary>
    /// Item labels are stored as localized strings when the items are built, so a language change
    /// must rebuild every list to pick up the new text.
    /// </summary>
    private void ChangeLanguage(LanguageManager languageManager)
    {
        Init();
    }

    private void OnEnable()
    {
        // Restores the last tab when the window is re-enabled, or falls back to index 0 when no
        // tab was chosen yet. It reads _listTabsSubMenu, so ActivateShopWindowController must have
        // run before the object is enabled.
        ChooseTabByType((_currentTab == null) ? SubTabType.none : _currentTab.TabType);
    }
    private void OnDisable()
    {
    }
    /// <summary>
    /// Entry point that must come before every other method. It binds the context, builds all lists
    /// once, and then registers the handlers that DeactivateShopWindowController later removes.
    /// </summary>
    public void ActivateShopWindowController()
    {
        // Taken before Init because Init clears and fills lists on this context.
        _shopContext = LobbySceneManager.Instance.MainContext.ShopContextLobby;
        Init();
        LanguageManager.Instance.OnChangeLanguage += ChangeLanguage;
        MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.EventsAgregator.ExecutePaymentEvent.ResponseSuccess += PurchaseComplete;
        MonoBehaviourSingleton<GameEnvironment>.Instance.Errors.ActionErrorSetEmblemTooOften += OnEmblemSetup;
        MonoBehaviourSingleton<GameEnvironment>.Instance.Player.ActionSetAvatar += OnAvatarSetup;
        MonoBehaviourSingleton<GameEnvironment>.Instance.Player.ActionUnlockContent += OnUnlockContent;
        MonoBehaviourSingleton<GameEnvironment>.Instance.Squad.ActionGetPlayerSquad += RefreshEmblems;
        // Lets the controller release its subscriptions on its own when the lobby scene goes away.
        UnityEngine.SceneManagement.SceneManager.sceneUnloaded += OnSceneUnloaded;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionBuyEmblem += OnBoughtEmblem;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionSetEmblem += OnEmblemSetup;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionSetOffEmblem += SetOffEmblemSetup;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionUpdatePlayerSquad += OnUpdateSquad;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionKickSquad += OnUpdateSquad;
        MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionLeaveSquad += OnUpdateSquad;
        // On Android and iOS the purchaser is expected to be a MobilePurchaser. Its
        // loading-finished event triggers a full rebuild, because pack prices come from
        // Utils.GetPackStorePrice during Init.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            var purchaser = MonoBehaviourSingleton<GameEnvironment>.Instance.Purchaser as MobilePurchaser;
            if (purchaser == null)
            {
                Debug.LogError("MobilePurchaser is NULL");
            }
            else
            {
                purchaser.PurchaserLoadingFinished += OnPurchaserLoadingFinished;
            }
        }
    }

    /// <summary>
    /// Rebuilds all items, which also makes a new tab list, once the mobile purchaser reports that
    /// loading has finished.
    /// </summary>
    private void OnPurchaserLoadingFinished()
    {
        Init();
    }

    /// <summary>
    /// Fires for every unloaded scene but acts only on the one named "Lobby". It removes itself
    /// first, so it runs at most once per activation.
    /// </summary>
    private void OnSceneUnloaded(UnityEngine.SceneManagement.Scene test)
    {

        if (test.name != "Lobby")
            return;

        UnityEngine.SceneManagement.SceneManager.sceneUnloaded -= OnSceneUnloaded;

        DeactivateShopWindowController();
    }


    /// <summary>
    /// Undoes the subscriptions made in ActivateShopWindowController. Each group is guarded by
    /// HasInstance or a null check, so this can run during teardown after some singletons have
    /// already been destroyed.
    /// </summary>
    public void DeactivateShopWindowController()
    {
        // The language manager may already be gone when the scene unloads.
        if (LanguageManager.HasInstance)
        {
            LanguageManager.Instance.OnChangeLanguage -= ChangeLanguage;
        }

        // Everything below needs the environment singleton. When it is gone, its remaining events
        // are not touched.
        if (MonoBehaviourSingleton<GameEnvironment>.HasInstance)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                var purchaser = MonoBehaviourSingleton<GameEnvironment>.Instance.Purchaser as MobilePurchaser;
                if (purchaser == null)
                {
                    Debug.LogError("MobilePurchaser is NULL");
                    return;
                }
                else
                {
                    purchaser.PurchaserLoadingFinished -= OnPurchaserLoadingFinished;
                }
            }
            
            // The payment and error events are removed only while NetController.Instance exists.
            if (NetController.Instance != null)
            {
                MonoBehaviourSingleton<GameEnvironment>.Instance.NetProvider.EventsAgregator.ExecutePaymentEvent.ResponseSuccess -= PurchaseComplete;
                MonoBehaviourSingleton<GameEnvironment>.Instance.Errors.ActionErrorSetEmblemTooOften -= OnEmblemSetup;
            }

            // The squad events live on LobbyModel, so they are removed only when that model is
            // still present.
            if (MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel != null)
            {
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionBuyEmblem -= OnBoughtEmblem;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionSetEmblem -= OnEmblemSetup;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionSetOffEmblem -= SetOffEmblemSetup;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionUpdatePlayerSquad -= OnUpdateSquad;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionKickSquad -= OnUpdateSquad;
                MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.ActionLeaveSquad -= OnUpdateSquad;
            }

            MonoBehaviourSingleton<GameEnvironment>.Instance.Player.ActionSetAvatar -= OnAvatarSetup;
            MonoBehaviourSingleton<GameEnvironment>.Instance.Player.ActionUnlockContent -= OnUnlockContent;
            MonoBehaviourSingleton<GameEnvironment>.Instance.Squad.ActionGetPlayerSquad -= RefreshEmblems;
        }
    }

    private void PurchaseComplete(int result, string packid, string transactionID, string payload)
    {
    }

    /// <summary>
    /// Full rebuild: empties every item list on the context except the avatar and emblem lists'
    /// owners, then makes the tabs, the currency packs, the avatars and the emblems, in that order.
    /// The order matters because AddItemsSubMenu hands the new tab list to the context before any
    /// items are added.
    /// </summary>
    void Init()
    {
        _shopContext.ItemsDonate.Clear();
        _shopContext.ItemsCoin.Clear();
        _shopContext.ItemsTikets.Clear();
        _shopContext.ItemsOffers.Clear();

        _shopContext.ItemsFreeAvatars.Clear();
        _shopContext.ItemsMoneyAvatars.Clear();
        _shopContext.ItemsRealAvatars.Clear();

        _shopContext.ItemsFreeEmblems.Clear();
        _shopContext.ItemsRealEmblems.Clear();
        _shopContext.ItemsMoneyEmblems.Clear();

        // A fresh list object, so a reference taken earlier from ListTabsSubMenu keeps the old
        // tabs.
        _listTabsSubMenu = new List<TabsSubMenu>();

        AddItemsSubMenu();

        Debug.Log("run platform = " + MonoBehaviourSingleton<GameEnvironment>.Instance.SocialGateway.GetPlatform());
        List<InappsBalanceData> listInapps = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetInappsData();
        Debug.Log("inapps count = " + listInapps.Count);
        // Packs are ordered by ascending storePrice, and each currency list keeps that order
        // because items are appended while walking the sorted packs.
        listInapps.Sort((x, y) => x.storePrice.CompareTo(y.storePrice));
        foreach (var item in listInapps)
        {
            // Offer packs are left out of the currency lists here.
            if (item.offer) continue;

            // One pack can add up to three items, one each for real, money and tickets. For
            // example, a pack with real 1200 and money 0 adds only a real item. CountValute shows
            // the bonus real minus realOld, so with realOld 1000 it shows "+" and the SweetMoney
            // form of 200. OldPrice uses realOld only when salePercent is above zero.
            if (item.real > 0)
            {
                ShopItemData shopItemInapp = new ShopItemData()
                {
                    Lname = Localization.CheckKey(item.name),
                    StorePriceIcon = GetStorePriceIcon(),
                    StorePrice = string.Format("{0}", Utils.GetPackStorePrice(item, false, 20, true)),
                    SaleInt = item.salePercent,
                    SalePercent = "+" + item.salePercent.ToString() + "%",
                    OldPrice = Utils.SweetMoney(item.salePercent > 0 ? item.realOld : item.real),
                    PopularIndicator = item.popular == 1 ? true : false,
                    TypeValute = SubTabType.real,
                    CountIntValute = item.real,
                    CountValute = string.Format("+{0}", Utils.SweetMoney(item.real - item.realOld)),
                    ID = item.id,
                };
                shopItemInapp.ShowRealIcon();
                _shopContext.ItemsDonate.Add(shopItemInapp);
            }
            // Same as the real-currency item above, but built from the money and moneyOld fields
            // and added to ItemsCoin.
            if (item.money > 0)
            {
                ShopItemData shopItemInapp = new ShopItemData()
                {
                    Lname = Localization.CheckKey(item.name),
                    StorePriceIcon = GetStorePriceIcon(),
                    StorePrice = string.Format("{0}", Utils.GetPackStorePrice(item, false, 20, true)),
                    SaleInt = item.salePercent,
                    SalePercent = "+" + item.salePercent.ToString() + "%",
                    OldPrice = Utils.SweetMoney(item.salePercent > 0 ? item.moneyOld : item.money),
                    PopularIndicator = item.popular == 1 ? true : false,
                    TypeValute = SubTabType.money,
                    CountIntValute = item.money,
                    CountValute = string.Format("+{0}", Utils.SweetMoney(item.money - item.moneyOld)),
                    ID = item.id,
                };
                shopItemInapp.ShowMoneyIcon();
                _shopContext.ItemsCoin.Add(shopItemInapp);
            }
            // Ticket items appear only when Utils.IsUnlockTickets() is true. The same check
            // decides whether AddItemsSubMenu adds the tickets tab.
            if (Utils.IsUnlockTickets() && item.ticket > 0)
            {
                ShopItemData shopItemInapp = new ShopItemData()
                {
                    Lname = Localization.CheckKey(item.name),
                    StorePriceIcon = GetStorePriceIcon(),
                    StorePrice = string.Format("{0}", Utils.GetPackStorePrice(item, false, 20, true)),
                    SaleInt = item.salePercent,
                    SalePercent = "+" + item.salePercent.ToString() + "%",
                    OldPrice = Utils.SweetMoney(item.salePercent > 0 ? item.ticketOld : item.ticket),
                    PopularIndicator = item.popular == 1 ? true : false,
                    TypeValute = SubTabType.tickets,
                    CountIntValute = item.ticket,
                    CountValute = string.Format("+{0}", Utils.SweetMoney(item.ticket - item.ticketOld)),
                    ID = item.id,
                };
                shopItemInapp.ShowTicketsIcon();
                _shopContext.ItemsTikets.Add(shopItemInapp);
            }
        }

        InitAvatars();
        // Emblems are built differently depending on squad membership, as handled in InitEmblems.
        InitEmblems(MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.IsHaveSquad());

        // Forces the canvas layout to be recalculated right after the lists change.
        Canvas.ForceUpdateCanvases();
        Canvas.ForceUpdateCanvases();
    }

    /// <summary>
    /// Fills an offer item from its pack and offer data. It writes into shopItemData when one is
    /// given, otherwise into a new instance, and returns the filled item either way. Any field not
    /// set here keeps whatever value the passed item already had.
    /// </summary>
    public ShopItemData GetShopItemOffer(InappsBalanceData inap, OffersBalanceData offer, ShopItemData shopItemData = null)
    {
        var shopItem = shopItemData == null ? new ShopItemData() : shopItemData;
        var mainOffer = offer.mainOffer;

        shopItem.Lname = Localization.CheckKey(offer.name);
        shopItem.StorePriceIcon = GetStorePriceIcon(true);
        shopItem.StorePrice =
            string.Format("{0}", Utils.GetPackStorePrice(inap, true, 25, true));
        // The old price is worked back from the sale price. For example, storePrice 90 with
        // salePercent 10 gives 90 * 100 / 90 = 100, which is then passed through
        // Utils.RoundOffTenth. Mobile platforms also prefix the store currency inside a size tag.
        shopItem.OldPrice =
            Application.isMobilePlatform
                ? string.Format("<size=20>{0}</size> {1}", inap.mobileStoreCurrency, Utils.RoundOffTenth(inap.mobileStorePrice * 100f / (100 - inap.salePercent)))
                : string.Format("{0}", Utils.RoundOffTenth(inap.storePrice * 100f / (100 - inap.salePercent)));
        shopItem.SalePercent = string.Format("{0}%", inap.salePercent);
        shopItem.ID = inap.id;
        shopItem.ImageItem = LobbySceneManager.Instance.spritesLobbyContainer.GetIconOffers(offer.icon);
        // Each currency icon flag is on only when the pack gives a positive amount of that
        // currency.
        shopItem.IconMoney = inap.money > 0;
        shopItem.IconReal = inap.real > 0;
        shopItem.IconTickets = inap.ticket > 0;
        shopItem.OfferMoney = string.Format("{0}", inap.money);
        shopItem.OfferReal = string.Format("{0}", inap.real);
        shopItem.OfferTickets = string.Format("{0}", inap.ticket);
        shopItem.IsMainOffer = mainOffer;

        // Only main offers get the extra text built from Prefs.GetMainOffer(): the stored count
        // with its label, and the time left until LiveEndTimestamp.
        if (mainOffer)
        {
            var mainOfferData = Prefs.GetMainOffer();
            shopItem.OfferTimeText = string.Format("{0} {1}", mainOfferData.Count, Localization.CheckKey("TK_OFFERS_CNT_NAME"));
            shopItem.OfferCountText = string.Format("{0} {1}", Localization.CheckKey("TK_OFFERS_TIME_LEFT_TITLE"), MonoBehaviourSingleton<GameEnvironment>.Instance.Timers.GetTimeLeftColon(mainOfferData.LiveEndTimestamp));
        }
        return shopItem;
    }

    /// <summary>
    /// Matches the parameter list of the squad model events. The squad data itself is ignored
    /// because every emblem is rebuilt anyway.
    /// </summary>
    void OnUpdateSquad(SquadLobbyData squadLobbyData)
    {
        OnUpdateSquad();
    }

    void OnUpdateSquad()
    {
        RefreshEmblems();
    }

    /// <summary>
    /// Optional parameters let this method be subscribed to ActionGetPlayerSquad and also be called
    /// with no arguments. The arguments are ignored, and membership is read again from
    /// SquadLobbyModel.
    /// </summary>
    void RefreshEmblems(SquadData squadData = null, List<SquadUserData> usersList = null)
    {
        _shopContext.ItemsFreeEmblems.Clear();
        _shopContext.ItemsRealEmblems.Clear();
        _shopContext.ItemsMoneyEmblems.Clear();
        InitEmblems(MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.IsHaveSquad());
    }
    /// <summary>
    /// Pairs each available offer with the pack whose id equals the offer's inapp field. Offers
    /// without a matching pack are logged and skipped. The pairs are then added in ascending pack
    /// storePrice.
    /// </summary>
    void InitOffers()
    {
        List<OffersBalanceData> availableOffers = MonoBehaviourSingleton<GameEnvironment>.Instance.OfferModel.CheckoutAvailableOffers();
        if (availableOffers.Count > 0)
        {
            List<InappsBalanceData> inapps = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetInappsData();

            // A list of pairs rather than a dictionary, so two offers can point to the same pack.
            var offerInappPairs = new List<KeyValuePair<OffersBalanceData, InappsBalanceData>>();
            foreach (OffersBalanceData offerData in availableOffers)
            {
                InappsBalanceData matchedInapp = inapps.Find(inappData => inappData.id == offerData.inapp);
                if (matchedInapp == null)
                {
                    Debug.LogError("inapp id = " + offerData.inapp + " not found for a offer id = " + offerData.id);
                    continue;
                }
                offerInappPairs.Add(new KeyValuePair<OffersBalanceData, InappsBalanceData>(offerData, matchedInapp));
            }

            offerInappPairs.Sort((left, right) => left.Value.storePrice.CompareTo(right.Value.storePrice));

            foreach (var offerInappPair in offerInappPairs)
            {
                _shopContext.ItemsOffers.Add(GetShopItemOffer(offerInappPair.Value, offerInappPair.Key));
            }
        }
    }

    /// <summary>
    /// Clears and refills the three avatar lists without touching the currency lists or the tabs.
    /// </summary>
    void RefreshAvatars()
    {
        _shopContext.ItemsMoneyAvatars.Clear();
        _shopContext.ItemsRealAvatars.Clear();
        _shopContext.ItemsFreeAvatars.Clear();
        InitAvatars();
    }

    void InitAvatars()
    {
        // Copied into a new list before sorting, so the static data list keeps its own order.
        // Sorting by unlockLevel puts lower-rank avatars first in every bucket.
        List<AvatarsBalanceData> avatars = new List<AvatarsBalanceData>(MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetAvatarsData());
        avatars.Sort((a1, a2) => a1.unlockLevel.CompareTo(a2.unlockLevel));
        if (avatars.Count > 0)
        {
            foreach (AvatarsBalanceData avatar in avatars)
            {
                ShopAvatarItemData shopItemAvatar = CreateShopItemAvatar(avatar);
                // Locked avatars get a 60%-opaque light gray tint; all others are drawn untinted.
                shopItemAvatar.ColorAvatar = shopItemAvatar.IsLockedAvatar ? new Color(0.8f, 0.8f, 0.8f, 0.6f) : Color.white;
                // Each avatar lands in exactly one bucket, and moneyPrice is checked first.
                // moneyPrice 0 with realPrice 50 goes to the real list, and both at 0 goes to the
                // free list.
                if (avatar.moneyPrice > 0)
                {
                    _shopContext.ItemsMoneyAvatars.Add(shopItemAvatar);
                }
                else if (avatar.realPrice > 0)
                {
                    _shopContext.ItemsRealAvatars.Add(shopItemAvatar);
                }
                else
                {
                    _shopContext.ItemsFreeAvatars.Add(shopItemAvatar);
                }
            }
        }
    }

    /// <summary>
    /// Same bucketing and tint as InitAvatars, applied to emblems. Members of a squad get items
    /// that reflect the squad's ownership. Players outside a squad get preview items with the
    /// button off.
    /// </summary>
    void InitEmblems(bool isInSquad)
    {
        List<EmblemsBalanceData> emblems = new List<EmblemsBalanceData>(MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetEmblemsData());
        emblems.Sort((a1, a2) => a1.unlockLevel.CompareTo(a2.unlockLevel));
        if (emblems.Count > 0)
        {
            foreach (EmblemsBalanceData emblem in emblems)
            {
                ShopEmblemItemData shopItemEmblem = isInSquad ? CreateShopItemEmblem(emblem) : CreateShopItemDraftEmblem(emblem);
                shopItemEmblem.ColorEmblem = shopItemEmblem.IsLockedEmblem ? new Color(0.8f, 0.8f, 0.8f, 0.6f) : Color.white;
                if (emblem.moneyPrice > 0)
                {
                    _shopContext.ItemsMoneyEmblems.Add(shopItemEmblem);
                }
                else if (emblem.realPrice > 0)
                {
                    _shopContext.ItemsRealEmblems.Add(shopItemEmblem);
                }
                else
                {
                    _shopContext.ItemsFreeEmblems.Add(shopItemEmblem);
                }
            }
        }
    }

    /// <summary>
    /// Preview item for a player outside a squad. The button is always off and nothing is marked
    /// active. The price or bought label is chosen as for a squad member, and a rank requirement
    /// above the player's rank replaces that label.
    /// </summary>
    ShopEmblemItemData CreateShopItemDraftEmblem(EmblemsBalanceData emblemData)
    {
        ShopEmblemItemData shopItemEmblem = new ShopEmblemItemData();

        shopItemEmblem.IsActiveEmblem = false;
        shopItemEmblem.IsAvailableEmblem = false;
        shopItemEmblem.IsLockedEmblem = false;
        shopItemEmblem.IsEmblemButtonActive = false;

        if (emblemData.moneyPrice > 0)
        {
            shopItemEmblem.ColorPriceBackground = Utils.ColorForObject(TypeColors.MONEY_GREEN);
            shopItemEmblem.ImagePriceIcon = LobbySceneManager.Instance.spritesLobbyContainer.IconResourses(AwardType.moneyBonus, ResourceIconResolution.Middle);
            shopItemEmblem.TextPrice = string.Format("{0}", emblemData.moneyPrice);
        }
        else if (emblemData.realPrice > 0)
        {
            shopItemEmblem.ColorPriceBackground = Utils.ColorForObject(TypeColors.GOLD_YELLOW);
            shopItemEmblem.ImagePriceIcon = LobbySceneManager.Instance.spritesLobbyContainer.IconResourses(AwardType.realBonus, ResourceIconResolution.Middle);
            shopItemEmblem.TextPrice = string.Format("{0}", emblemData.realPrice);
        }
        else
        {
            shopItemEmblem.IsAvailableEmblem = true;
            shopItemEmblem.TextPrice = string.Format("{0}", Localization.CheckKey("TK_SHOP_BOUGHT_EMBLEM_NAME").ToUpper());
            shopItemEmblem.ColorAvailableBackground = Utils.ColorForObject(TypeColors.NORMAL_GRAY);
        }

        // Rank check comes last, so its "rank: N" label overrides the price. For example,
        // unlockLevel 12 at player rank 10 marks the item locked.
        if (emblemData.unlockLevel > MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel())
        {
            shopItemEmblem.IsLockedEmblem = true;
            shopItemEmblem.IsAvailableEmblem = false;
            shopItemEmblem.IsActiveEmblem = false;
            shopItemEmblem.IsEmblemButtonActive = false;
            shopItemEmblem.TextPrice = string.Format("{0}: {1}", Localization.CheckKey("TK_RANK_NAME").ToUpper(), emblemData.unlockLevel);
        }

        shopItemEmblem.ImageEmblem = Utils.GetSquadEmblemById(emblemData.id);
        shopItemEmblem.ID = emblemData.id;
        return shopItemEmblem;
    }
    /// <summary>
    /// Item for a squad member, decided in this priority: the squad's current emblem, then an
    /// emblem the squad already owns, then the price. Only items in the price branch can go on to
    /// be locked by rank or by content unlock.
    /// </summary>
    ShopEmblemItemData CreateShopItemEmblem(EmblemsBalanceData emblemData)
    {
        ShopEmblemItemData shopItemEmblem = new ShopEmblemItemData();
        SquadLobbyData squad = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.GetMySquadLobbyData();
        shopItemEmblem.IsActiveEmblem = false;
        shopItemEmblem.IsAvailableEmblem = false;
        shopItemEmblem.IsLockedEmblem = false;
        shopItemEmblem.IsEmblemButtonActive = true;
        shopItemEmblem.IsShowUnlockConditionIcon = false;
        // With no squad data the item keeps only its default flags, and ImageEmblem and ID are not
        // assigned.
        if (squad == null)
        {
            return shopItemEmblem;
        }

        SquadData squadData = squad.data;
        bool isCommanderSquad = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.IsCommanderSquad();
        string ID = emblemData.id;
        // The squad's current emblem id is stored in its avatar field. Only the commander gets an
        // active button on it.
        if (string.Equals(squad.data.avatar, ID))
        {
            shopItemEmblem.IsActiveEmblem = true;
            shopItemEmblem.TextPrice = string.Format("{0}", Localization.CheckKey("TK_SHOP_ACTIVE_AVATAR_NAME").ToUpper());
            shopItemEmblem.IsEmblemButtonActive = isCommanderSquad;
        }
        else if (squadData.IsAvailableEmblem(ID))
        {
            shopItemEmblem.IsAvailableEmblem = true;
            InitEmblemSquadCreator(shopItemEmblem);
        }
        else
        {
            if (emblemData.moneyPrice > 0)
            {
                shopItemEmblem.ColorPriceBackground = Utils.ColorForObject(TypeColors.MONEY_GREEN);
                shopItemEmblem.ImagePriceIcon = LobbySceneManager.Instance.spritesLobbyContainer.IconResourses(AwardType.moneyBonus, ResourceIconResolution.Middle);
                shopItemEmblem.TextPrice = string.Format("{0}", emblemData.moneyPrice);
            }
            else if (emblemData.realPrice > 0)
            {
                shopItemEmblem.ColorPriceBackground = Utils.ColorForObject(TypeColors.GOLD_YELLOW);
                shopItemEmblem.ImagePriceIcon = LobbySceneManager.Instance.spritesLobbyContainer.IconResourses(AwardType.realBonus, ResourceIconResolution.Middle);
                shopItemEmblem.TextPrice = string.Format("{0}", emblemData.realPrice);
            }
            else
            {
                shopItemEmblem.IsAvailableEmblem = true;
                InitEmblemSquadCreator(shopItemEmblem);
            }

            // Rank lock overrides the price label set just above.
            if (emblemData.unlockLevel > MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel())
            {
                shopItemEmblem.IsLockedEmblem = true;
                shopItemEmblem.IsAvailableEmblem = false;
                shopItemEmblem.IsEmblemButtonActive = false;
                shopItemEmblem.TextPrice = string.Format("{0}: {1}", Localization.CheckKey("TK_RANK_NAME").ToUpper(), emblemData.unlockLevel);
            }

            // Content unlock is applied after the rank check, so its label wins when both apply.
            // The unlock source is checked in the order tournament award, daily login, VIP. For a
            // daily login the day number is shown, and for VIP the duration in days.
            if (emblemData.needUnlock && MonoBehaviourSingleton<GameEnvironment>.Instance.Player.IsLockedContent(ID))
            {
                AwardsBalanceData emblemAward = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetAwardByUnlock(ID);
                DailyVisitAwardsBalanceData emblemDailyLogin = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetDailyVisitAwardDataByUnlock(ID);
                VipsBalanceData emblemVip = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetVipDataByUnlock(ID);
                shopItemEmblem.IsLockedEmblem = true;
                shopItemEmblem.IsAvailableEmblem = false;
                shopItemEmblem.IsEmblemButtonActive = false;
                shopItemEmblem.IsShowUnlockConditionIcon = true;
                if (emblemAward != null)
                {
                    TournamentId tournamentId = Utils.GetTournamentIdByAward(emblemAward.id);
                    LeagueId leagueId = MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.GetLeagueId();
                    shopItemEmblem.TextPrice = string.Format("{0}", Localization.CheckKey("TK_CUP_NAME").ToUpper());
                    shopItemEmblem.ImageUnlockConditionIcon = LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupByAward(emblemAward.id, leagueId);
                    shopItemEmblem.UnlockConditionText = string.Format("");
                }
                else if (emblemDailyLogin != null)
                {
                    shopItemEmblem.TextPrice = string.Format("{0}", Localization.CheckKey("TK_CONTENT_LOGIN_LOCK_TITLE").ToUpper());
                    shopItemEmblem.ImageUnlockConditionIcon = LobbySceneManager.Instance.spritesLobbyContainer.DailyBundleIcon;
                    shopItemEmblem.UnlockConditionText = string.Format("{0}", emblemDailyLogin.dayNumber);
                }
                else if (emblemVip != null)
                {
                    shopItemEmblem.TextPrice = string.Format(" ");
                    shopItemEmblem.ImageUnlockConditionIcon = LobbySceneManager.Instance.spritesLobbyContainer.VipSmallIcon;
                    shopItemEmblem.UnlockConditionText = string.Format("{0}", emblemVip.durationDays);
                }
                else
                {
                    // No unlock source was found. The item stays locked with whatever label the
                    // earlier checks left.
                    Debug.LogErrorFormat("CreateShopItemEmblem. Error: can't find any award for for emblem: {0}", ID);
                }
            }
        }

        shopItemEmblem.ImageEmblem = Utils.GetSquadEmblemById(ID);
        shopItemEmblem.ID = ID;
        return shopItemEmblem;
    }
    /// <summary>
    /// Builds an avatar item with the same priority as squad emblems: the player's active avatar
    /// first, then an owned avatar, then the price, followed by the rank lock and the
    /// content-unlock lock.
    /// </summary>
    ShopAvatarItemData CreateShopItemAvatar(AvatarsBalanceData avatarData)
    {
        ShopAvatarItemData shopItemAvatar = new ShopAvatarItemData();
        CustomPlayerDatas inventory = MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData();
        shopItemAvatar.IsActiveAvatar = false;
        shopItemAvatar.IsAvailableAvatar = false;
        shopItemAvatar.IsLockedAvatar = false;
        shopItemAvatar.IsShowUnlockConditionIcon = false;
        shopItemAvatar.IsAvatarButtonActive = true;

        // Active means the id equals Player.GetActiveAvatarId(). Ownership is read from the
        // player's inventory data.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetActiveAvatarId().Equals(avatarData.id))
        {
            shopItemAvatar.IsActiveAvatar = true;
            shopItemAvatar.TextPrice = string.Format("{0}", Localization.CheckKey("TK_SHOP_ACTIVE_AVATAR_NAME").ToUpper());
        }
        else if (inventory.IsAvailableAvatar(avatarData.id))
        {
            shopItemAvatar.IsAvailableAvatar = true;
            shopItemAvatar.TextPrice = string.Format("{0}", Localization.CheckKey("TK_FINISHUPGRADE_NAME").ToUpper());
        }
        else
        {
            if (avatarData.moneyPrice > 0)
            {
                shopItemAvatar.ColorPriceBackground = Utils.ColorForObject(TypeColors.MONEY_GREEN);
                shopItemAvatar.ImagePriceIcon = LobbySceneManager.Instance.spritesLobbyContainer.IconResourses(AwardType.moneyBonus, ResourceIconResolution.Middle);
                shopItemAvatar.TextPrice = string.Format("{0}", avatarData.moneyPrice);
            }
            else if (avatarData.realPrice > 0)
            {
                shopItemAvatar.ColorPriceBackground = Utils.ColorForObject(TypeColors.GOLD_YELLOW);
                shopItemAvatar.ImagePriceIcon = LobbySceneManager.Instance.spritesLobbyContainer.IconResourses(AwardType.realBonus, ResourceIconResolution.Middle);
                shopItemAvatar.TextPrice = string.Format("{0}", avatarData.realPrice);
            }
            else
            {
                shopItemAvatar.IsAvailableAvatar = true;
                shopItemAvatar.TextPrice = string.Format("{0}", Localization.CheckKey("TK_FINISHUPGRADE_NAME").ToUpper());
            }

            if (avatarData.unlockLevel > MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetCurrentRankLevel())
            {
                shopItemAvatar.IsLockedAvatar = true;
                shopItemAvatar.IsAvailableAvatar = false;
                shopItemAvatar.IsAvatarButtonActive = false;
                shopItemAvatar.TextPrice = string.Format("{0}: {1}", Localization.CheckKey("TK_RANK_NAME").ToUpper(), avatarData.unlockLevel);
            }

            // Applied after the rank lock, so the unlock-source label and icon replace the rank
            // text when both apply.
            if (avatarData.needUnlock && MonoBehaviourSingleton<GameEnvironment>.Instance.Player.IsLockedContent(avatarData.id))
            {
                AwardsBalanceData avatarAward = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetAwardByUnlock(avatarData.id);
                DailyVisitAwardsBalanceData avatarDailyLogin = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetDailyVisitAwardDataByUnlock(avatarData.id);
                VipsBalanceData avatarVip = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetVipDataByUnlock(avatarData.id);
                shopItemAvatar.IsAvailableAvatar = false;
                shopItemAvatar.IsAvatarButtonActive = false;
                shopItemAvatar.IsLockedAvatar = true;
                shopItemAvatar.IsShowUnlockConditionIcon = true;
                if (avatarAward != null)
                {
                    TournamentId tournamentId = Utils.GetTournamentIdByAward(avatarAward.id);
                    LeagueId leagueId = MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.GetLeagueId();
                    shopItemAvatar.TextPrice = string.Format("{0}", Localization.CheckKey("TK_CUP_NAME").ToUpper());
                    shopItemAvatar.ImageUnlockConditionIcon = LobbySceneManager.Instance.spritesLobbyContainer.GetTournamentCupByAward(avatarAward.id, leagueId);
                    shopItemAvatar.UnlockConditionText = string.Format("");
                }
                else if (avatarDailyLogin != null)
                {
                    shopItemAvatar.TextPrice = string.Format("{0}", Localization.CheckKey("TK_CONTENT_LOGIN_LOCK_TITLE").ToUpper());
                    shopItemAvatar.ImageUnlockConditionIcon = LobbySceneManager.Instance.spritesLobbyContainer.DailyBundleIcon;
                    shopItemAvatar.UnlockConditionText = string.Format("{0}", avatarDailyLogin.dayNumber);
                }
                else if (avatarVip != null)
                {
                    shopItemAvatar.TextPrice = string.Format(" ");
                    shopItemAvatar.ImageUnlockConditionIcon = LobbySceneManager.Instance.spritesLobbyContainer.VipSmallIcon;
                    shopItemAvatar.UnlockConditionText = string.Format("{0}", avatarVip.durationDays);
                }
                else
                {
                    Debug.LogErrorFormat("CreateShopItemAvatar. Error: can't find any award for for avatar: {0}", avatarData.id);
                }
            }
        }
        shopItemAvatar.ImageAvatar = Utils.GetPlayerAvatarById(avatarData.id);
        shopItemAvatar.ID = avatarData.id;
        return shopItemAvatar;
    }

    /// <summary>
    /// Unlocked content can be an avatar or an emblem, so both are rebuilt.
    /// </summary>
    void OnUnlockContent()
    {
        RefreshEmblems();
        RefreshAvatars();
    }

    /// <summary>
    /// Patches two existing items in place instead of rebuilding. The item for the id the player
    /// currently reports as active is reset to available, and the item for avatarId is marked
    /// active. If both ids are the same, the same object is reset and then marked active, so it
    /// ends up active.
    /// </summary>
    void OnAvatarSetup(string avatarId)
    {
        ShopAvatarItemData avatarActiveSwitching = null;
        ShopAvatarItemData avatarActiveSwitched = null;
        avatarActiveSwitched = PickAvatarItemById(avatarId);
        avatarActiveSwitching = PickAvatarItemById(MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetActiveAvatarId());
        avatarActiveSwitching.IsActiveAvatar = false;
        avatarActiveSwitching.IsAvailableAvatar = true;
        avatarActiveSwitching.TextPrice = string.Format("{0}", Localization.CheckKey("TK_FINISHUPGRADE_NAME").ToUpper());
        avatarActiveSwitched.IsActiveAvatar = true;
        avatarActiveSwitched.IsAvailableAvatar = false;
        avatarActiveSwitched.TextPrice = string.Format("{0}", Localization.CheckKey("TK_SHOP_ACTIVE_AVATAR_NAME").ToUpper());
    }
    /// <summary>
    /// Shows a purchase notice, marks the found item available with the commander-dependent label,
    /// and then rebuilds all three emblem lists from the current squad data.
    /// </summary>
    void OnBoughtEmblem(string emblemId)
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.AddNotice(TypeNotice.Buy, string.Format("{0} {1}", Localization.CheckKey("TK_BUY_EVENT_DESC"), Localization.CheckKey("TK_SHOP_BUY_EMBLEM_DESC")));
        ShopEmblemItemData emblemAvailable = PickEmblemItemById(emblemId);
        InitEmblemSquadCreator(emblemAvailable);
        emblemAvailable.IsAvailableEmblem = true;
        RefreshEmblems();
    }
    /// <summary>
    /// An emblem that is no longer the squad's current one goes back to owned and available, with
    /// the label and button that depend on commander status.
    /// </summary>
    void SetOffEmblemSetup(string emblemId)
    {
        ShopEmblemItemData emblemActiveSwitching = null;
        emblemActiveSwitching = PickEmblemItemById(emblemId);
        emblemActiveSwitching.IsActiveEmblem = false;
        emblemActiveSwitching.IsAvailableEmblem = true;
        InitEmblemSquadCreator(emblemActiveSwitching);
    }
    /// <summary>
    /// Marks the squad's current emblem, read from its avatar field, as active. Only the commander
    /// gets the button.
    /// </summary>
    void OnEmblemSetup()
    {
        string emblemId = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.GetMySquadLobbyData().data.avatar;
        ShopEmblemItemData emblemActiveSwitched = null;
        emblemActiveSwitched = PickEmblemItemById(emblemId);
        emblemActiveSwitched.IsActiveEmblem = true;
        emblemActiveSwitched.IsAvailableEmblem = false;
        emblemActiveSwitched.IsEmblemButtonActive = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.IsCommanderSquad();
        emblemActiveSwitched.TextPrice = string.Format("{0}", Localization.CheckKey("TK_SHOP_ACTIVE_AVATAR_NAME").ToUpper());
    }
    /// <summary>
    /// Same as the overload without parameters, but for a given id. A null or empty id falls back
    /// to the squad's current emblem.
    /// </summary>
    void OnEmblemSetup(string emblemId)
    {
        if (string.IsNullOrEmpty(emblemId))
        {
            emblemId = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.GetMySquadLobbyData().data.avatar;
        }
        ShopEmblemItemData emblemActiveSwitched = null;
        emblemActiveSwitched = PickEmblemItemById(emblemId);
        emblemActiveSwitched.IsActiveEmblem = true;
        emblemActiveSwitched.IsAvailableEmblem = false;
        emblemActiveSwitched.IsEmblemButtonActive = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.IsCommanderSquad();
        emblemActiveSwitched.TextPrice = string.Format("{0}", Localization.CheckKey("TK_SHOP_ACTIVE_AVATAR_NAME").ToUpper());
    }

    /// <summary>
    /// Label, button state and background for an owned emblem. A commander gets an active button on
    /// a blue background. Other members get the bought label, a disabled button and gray.
    /// </summary>
    void InitEmblemSquadCreator(ShopEmblemItemData emblemData)
    {
        bool isCommander = MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.SquadLobbyModel.IsCommanderSquad();
        emblemData.TextPrice = isCommander ? string.Format("{0}", Localization.CheckKey("TK_FINISHUPGRADE_NAME").ToUpper()) : string.Format("{0}", Localization.CheckKey("TK_SHOP_BOUGHT_EMBLEM_NAME").ToUpper());
        emblemData.IsEmblemButtonActive = isCommander;
        emblemData.ColorAvailableBackground = isCommander ? Utils.ColorForObject(TypeColors.NORMAL_BLUE) : Utils.ColorForObject(TypeColors.NORMAL_GRAY);
    }

    /// <summary>
    /// Searches the free, money and real avatar lists in that order and returns the first item with
    /// the given id, or null if none has it.
    /// </summary>
    ShopAvatarItemData PickAvatarItemById(string avatarId)
    {
        ShopAvatarItemData avatarItem = null;

        // An id containing "default" is replaced by the id of the first avatar in static data
        // whose icon contains "default".
        if (avatarId.Contains("default"))
        {
            avatarId = (new List<AvatarsBalanceData>(MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetAvatarsData())).Find(ava => ava.icon.Contains("default")).id;
        }

        avatarItem = _shopContext.ItemsFreeAvatars.Find(ava => ava.ID == avatarId);
        if (avatarItem == null)
            avatarItem = _shopContext.ItemsMoneyAvatars.Find(ava => ava.ID == avatarId);
        if (avatarItem == null)
            avatarItem = _shopContext.ItemsRealAvatars.Find(ava => ava.ID == avatarId);
        return avatarItem;
    }
    /// <summary>
    /// Emblem version of PickAvatarItemById, with the same "default" replacement and the same order
    /// of lists.
    /// </summary>
    ShopEmblemItemData PickEmblemItemById(string emblemId)
    {
        ShopEmblemItemData avatarItem = null;

        if (emblemId.Contains("default"))
        {
            emblemId = (new List<EmblemsBalanceData>(MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetEmblemsData())).Find(emb => emb.icon.Contains("default")).id;
        }

        avatarItem = _shopContext.ItemsFreeEmblems.Find(emb => emb.ID == emblemId);
        if (avatarItem == null)
            avatarItem = _shopContext.ItemsMoneyEmblems.Find(emb => emb.ID == emblemId);
        if (avatarItem == null)
            avatarItem = _shopContext.ItemsRealEmblems.Find(emb => emb.ID == emblemId);
        return avatarItem;
    }

    /// <summary>
    /// Returns the live list built by the latest Init.
    /// </summary>
    public List<TabsSubMenu> ListTabsSubMenu()
    {
        return _listTabsSubMenu;
    }

    /// <summary>
    /// Builds the tabs in fixed order and hands them to the context. Each tab's idTab is the list
    /// size at the moment it is added, so indexes stay gapless whether or not the tickets tab is
    /// there.
    /// </summary>
    void AddItemsSubMenu()
    {
        Debug.Log("AddItemsSubMenu");

        // With tickets unlocked: money 0, real 1, tickets 2, avatars 3, emblems 4. Without
        // tickets, avatars becomes 2 and emblems 3.
        _listTabsSubMenu.Add(new TabsSubMenu { idContainer = SubTabType.money.ToString(), idTab = _listTabsSubMenu.Count, nameTab = "TK_MONEYSHOP_NAME", TabType = SubTabType.money });
        _listTabsSubMenu.Add(new TabsSubMenu { idContainer = SubTabType.real.ToString(), idTab = _listTabsSubMenu.Count, nameTab = "TK_REALSHOP_NAME", TabType = SubTabType.real });
        if (Utils.IsUnlockTickets())
        {
            _listTabsSubMenu.Add(new TabsSubMenu { idContainer = SubTabType.tickets.ToString(), idTab = _listTabsSubMenu.Count, nameTab = "TK_TICKETSHOP_NAME", TabType = SubTabType.tickets });
        }
        _listTabsSubMenu.Add(new TabsSubMenu { idContainer = SubTabType.avatars.ToString(), idTab = _listTabsSubMenu.Count, nameTab = "TK_AVATARSSHOP_NAME", TabType = SubTabType.avatars });

        _listTabsSubMenu.Add(new TabsSubMenu { idContainer = SubTabType.emblems.ToString(), idTab = _listTabsSubMenu.Count, nameTab = "TK_SHOP_EMBLEM_NAME", TabType = SubTabType.emblems });
        _shopContext.AddItemSubMenu(_listTabsSubMenu);
    }

    /// <summary>
    /// Converts a tab type into its index. An unknown type, including none, falls back to index 0.
    /// </summary>
    public void ChooseTabByType(SubTabType tabType)
    {
        TabsSubMenu foundTab = _listTabsSubMenu.Find(tab => tab.TabType == tabType);
        ChooseTabByIndex(foundTab != null ? foundTab.idTab : 0);
    }

    /// <summary>
    /// Does nothing when the requested index is already the current tab. Otherwise it moves the
    /// submenu at once and records the new tab only when the swipe callback runs.
    /// </summary>
    public void ChooseTabByIndex(int IDItem)
    {
        if (_currentTab == null || _currentTab.idTab != IDItem)
        {
            // Direction comes from comparing indexes. Going from 1 to 3 swipes Left, from 3 to 1
            // swipes Right, and with no current tab it is None.
            FingerGestures.SwipeDirection direction =
                _currentTab != null
                ? _currentTab.idTab < IDItem ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right
                : FingerGestures.SwipeDirection.None;

            SetTabSabmenu(IDItem);
            LobbySceneManager.Instance.DirectionSwipeSubmenu(direction, () =>
            {
                // _currentTab and the context's chosen tab are updated only here. Until the
                // callback runs, _currentTab still holds the previous tab.
                _currentTab = _listTabsSubMenu.Find(f => f.idTab == IDItem);
                _shopContext.ChooseTab(_currentTab);
            });
        }

    }

    /// <summary>
    /// Centers the submenu panel, stores the index on the context, and colors the submenu for that
    /// index.
    /// </summary>
    void SetTabSabmenu(int idTab)
    {
        PanelSubMenu.InitCenterPosition(idTab, _listTabsSubMenu.Count);
        _shopContext.CurrentTab = idTab;
        _shopContext.SetColorSubmenu(idTab);
    }

    /// <summary>
    /// Moves to the next or previous tab with wrap-around, starting from _currentTab. With five
    /// tabs, next from 4 gives 0 and previous from 0 gives 4.
    /// </summary>
    public void ChooseTabByArrow(bool isNext)
    {
        int tab = 0;

        if (isNext)
        {
            tab = (_currentTab.idTab + 1) < _listTabsSubMenu.Count ? (_currentTab.idTab + 1) : 0;
            ChooseTabByIndex(tab);
        }
        else
        {
            tab = (_currentTab.idTab - 1) >= 0 ? (_currentTab.idTab - 1) : (_listTabsSubMenu.Count - 1);
            ChooseTabByIndex(tab);
        }
    }

    /// <summary>
    /// Chooses the store price icon for the platform reported by SocialGateway. Only one platform
    /// has two icon fields, and isBlackRambler picks its black variant; GetShopItemOffer passes
    /// true. Every other platform ignores the flag.
    /// </summary>
    public Sprite GetStorePriceIcon(bool isBlackRambler = false)
    {
        var platform = MonoBehaviourSingleton<GameEnvironment>.Instance.SocialGateway.GetPlatform();
        Sprite icon = null;
        switch (platform)
        {
            case PlatformSocial.vk:
                icon = IconVK;
                break;
            case PlatformSocial.ok:
                icon = IconOK;
                break;
            case PlatformSocial.rambler:
                if (isBlackRambler)
                {
                    icon = IconRamblerBlack;
                }
                else
                {
                    icon = IconRambler;
                }
                break;
            case PlatformSocial.torvelin:
                icon = IconTorvelin;
                break;
            case PlatformSocial.mm:
                icon = IconMM;
                break;
            // These platforms, and any value without a case, return a null icon.
            case PlatformSocial.editor:
            case PlatformSocial.android:
            case PlatformSocial.ios:
            case PlatformSocial.fb:
                break;
            default:
                break;
        }

        return icon;
    }
}
