/*
 * Tracks the rotating in-app offers and one persisted "main offer" that stays live for a while,
 * shows a shrinking stock count, then goes into a cooldown before it can return. LoadDataComplete
 * restores the saved state from Prefs and starts the one-second tick. Each tick, purchase or count
 * drop goes back through CheckoutAvailableOffers, which picks the single offer to show. Changes
 * are announced through ActionSetupOffer, and during a battle they are held back and replayed when
 * the lobby starts. Stock drops are shown as notices that name a random bot or tournament player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OfferModel : IDisposable
{
    /// <summary>
    /// Starts with an empty handler, so raising it with no subscribers does not throw.
    /// </summary>
    public event Action<OffersBalanceData> ActionSetupOffer = (a) => { };

    private IPlayerEntity _playerEntity;
    private IStaticData _staticData;
    private ITickable _timerEntity;

    private MainOfferData _mainOffer;
    private List<string> _buyersNamesList = new List<string>();

    private bool _isInited;
    /// <summary>
    /// Set once the main offer's live window has passed and a fallback offer has been announced.
    /// While it is set, the main offer is held back until its finish time. It is mirrored in Prefs.
    /// </summary>
    private bool _isMainOfferTimeoutDelayFlag;

    /// <summary>
    /// The most recent offer announced during a battle. A newer one overwrites it, and OnStartLobby
    /// replays it.
    /// </summary>
    private OffersBalanceData _cachedOfferData;

    public OfferModel(IPlayerEntity playerEntity, IStaticData staticData, ITickable timerEntity)
    {
        _playerEntity = playerEntity;
        _staticData = staticData;
        _timerEntity = timerEntity;

        MonoBehaviourSingleton<GameEnvironment>.Instance.ActionApplicationQuit += OnApplicationQuit;
        MonoBehaviourSingleton<GameEnvironment>.Instance.ActionStartLobby += OnStartLobby;
    }

    #region IDisposable

    public void Dispose()
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.ActionApplicationQuit -= OnApplicationQuit;
        MonoBehaviourSingleton<GameEnvironment>.Instance.ActionStartLobby -= OnStartLobby;
        // Checks for null because Dispose can run before LoadDataComplete has subscribed to the
        // purchaser.
        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Purchaser != null)
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.Purchaser.ActionPurchaseComplete -= OnPurchaseComplete;
        }

        _timerEntity.ActionTickOneSecond -= OnTickSecondTimer;
        MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.ActionUpdateTournamentsData -= OnUpdateTournamentsData;
    }

    #endregion

    public void LoadDataComplete()
    {
        // Runs only once. Later calls do not duplicate the event subscriptions.
        if (_isInited) { return; }
        _isInited = true;

        // The offer state is restored before the tick subscription, and the name list is filled
        // before any notice can ask for a random name.
        InitOffer();
        InitBuyerBotNamesList();

        MonoBehaviourSingleton<GameEnvironment>.Instance.Purchaser.ActionPurchaseComplete += OnPurchaseComplete;
        _timerEntity.ActionTickOneSecond += OnTickSecondTimer;
        MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.ActionUpdateTournamentsData += OnUpdateTournamentsData;
    }

    /// <summary>
    /// Returns at most one offer, the one to display now. As side effects it can start a new main
    /// offer, or switch to a fallback once the live window ends. For example, a main offer with the
    /// same id that is still live is returned unchanged, with no new setup and no notification.
    /// </summary>
    public List<OffersBalanceData> CheckoutAvailableOffers()
    {
        var currentTimestamp = _timerEntity.GetServerTimeSeconds();
        var isFinished = _mainOffer.IsFinished(currentTimestamp);
        // The main offer is excluded only while the timeout flag is set and the cooldown has not
        // yet finished.
        var isMainOfferAvailable = !_isMainOfferTimeoutDelayFlag || isFinished;
        var offerList = GetActualOffersList(isMainOfferAvailable);
        if (offerList.Count > 0)
        {
            var offerData = offerList[0];
            if (offerData.mainOffer)
            {
                // These values are drawn on every call but only used when a new main offer is set
                // up.
                var liveEndTimestamp = currentTimestamp + offerData.durationSeconds;
                var finishTimestamp = liveEndTimestamp + UnityEngine.Random.Range(offerData.cooldownMin, offerData.cooldownMax);
                var count = UnityEngine.Random.Range(offerData.countMin, offerData.countMax);
                var decreaseCountTimestamp = currentTimestamp + UnityEngine.Random.Range(offerData.intervalMin, offerData.intervalMax);
                if (_mainOffer.IsEmpty() || isFinished || !offerData.id.Equals(_mainOffer.Id))
                {
                    SetupNewMainOffer(offerData, liveEndTimestamp, finishTimestamp, count, decreaseCountTimestamp);
                }
                else
                {
                    if (!_mainOffer.IsLive(currentTimestamp))
                    {
                        // The live window is over but the cooldown is not, so the main offer is
                        // replaced by the best non-main offer. The flag keeps this announcement to
                        // a single time per cooldown.
                        offerList = GetActualOffersList(false);
                        if (!_isMainOfferTimeoutDelayFlag)
                        {
                            SetMainOfferTimeoutDelay(true);
                            if (offerList.Count > 0)
                            {
                                NotifySetupOffer(offerList[0]);
                            }
                        }
                    }
                }
            }
        }

        return offerList;
    }

    #region private

    /// <summary>
    /// Restores the saved main offer, then catches up on the stock drops that would have happened
    /// while the app was closed.
    /// </summary>
    private void InitOffer()
    {
        _isMainOfferTimeoutDelayFlag = Prefs.IsMainOfferTimeoutDelayFlag();
        _mainOffer = Prefs.GetMainOffer();

        var currentTimestamp = _timerEntity.GetServerTimeSeconds();
        CheckoutAvailableOffers();

        if (_mainOffer.IsLive(currentTimestamp) && _mainOffer.IsTimeToDecreaseCount(currentTimestamp))
        {
            var lastTimestamp = Prefs.GetApplicationQuitTimestamp();
            var duration = currentTimestamp - lastTimestamp;

            var offerData = _staticData.GetOffers().Find(f => f.id.Equals(_mainOffer.Id));
            var count = 0;

            var decreaseCountTimestamp = 0;
            // Counts how many random intervals fit into the offline time. For example, 100 seconds
            // with draws of 30, 40 and 35 gives 100→70→30→-5, so the count is 3. A duration of
            // zero or less leaves the count at 0.
            while (duration > 0)
            {
                decreaseCountTimestamp = UnityEngine.Random.Range(offerData.intervalMin, offerData.intervalMax);
                duration -= decreaseCountTimestamp;

                count++;
            }

            if (count > 0)
            {
                var intervalMin = UnityEngine.Random.Range(offerData.intervalMin, offerData.intervalMax);
                // Schedules the next drop one fresh random interval from now, rather than
                // continuing the offline sequence.
                long decreaseCountTimestampLeft = currentTimestamp + intervalMin;
                DecreaseMainOfferCount(decreaseCountTimestampLeft, count);
                CheckoutAvailableOffers();
            }
        }
    }

    private void OnStartLobby()
    {
        if (_cachedOfferData != null)
        {
            NotifySetupOffer(_cachedOfferData);
            _cachedOfferData = null;
        }
    }

    private void OnApplicationQuit()
    {
        // Saved so that InitOffer can measure the offline time at the next launch.
        Prefs.SetApplicationQuitTimestamp(_timerEntity.GetServerTimeSeconds());
    }

    private void OnPurchaseComplete(string packid)
    {
        // Matches the purchase to an offer by its in-app pack id. Only buying the current main
        // offer clears it and triggers a new selection.
        OffersBalanceData data = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetOffers().Find(f => f.inapp == packid);
        if (data == null || _mainOffer.IsEmpty()) { return; }

        if (data.id.Equals(_mainOffer.Id))
        {
            ClearMainOffer();
            CheckoutAvailableOffers();
        }
    }

    private void InitBuyerBotNamesList()
    {
        // Fills the bot name keys from index 0 to 399.
        var botsCount = 400;
        for (int i = 0; i < botsCount; i++)
        {
            _buyersNamesList.Add(Localization.CheckKey(string.Format("TK_BOT_{0}_NAME", i)));
        }
    }

    private void OnUpdateTournamentsData(TournamentData tournamentData)
    {
        // Only the player's own tournament group adds names. The handler removes itself, so names
        // are added once per session.
        if (!tournamentData.isPlayerGroup) { return; }

        List<string> names = tournamentData.topPlayersList.Select(p => p.name).ToList();
        var playerName = _playerEntity.GetData().name;
        // Remove drops only the first match, so a duplicate of the player's name would stay in the
        // list.
        if (names.Contains(playerName)) { names.Remove(playerName); }
        _buyersNamesList.AddRange(names);

        MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.ActionUpdateTournamentsData -= OnUpdateTournamentsData;
    }

    private void SetupNewMainOffer(OffersBalanceData offerData, long liveEndTimestamp, long finishTimestamp, int count, long nextCountDecreaseTimestamp)
    {
        var offerId = offerData.id;

        Debug.LogFormat("UpdateMainOffer. id: {0}", offerId);

        // Prefs stores the new offer and returns the object that is kept in memory. Clearing the
        // timeout flag lets the new offer be shown again.
        _mainOffer = Prefs.SetNewMainOffer(offerId, liveEndTimestamp, finishTimestamp, count, nextCountDecreaseTimestamp);
        SetMainOfferTimeoutDelay(false);
        NotifySetupOffer(offerData);
    }

    private void SetMainOfferTimeoutDelay(bool isTimeout)
    {
        _isMainOfferTimeoutDelayFlag = isTimeout;
        // Keeps the field and Prefs in step, so the flag survives a restart.
        Prefs.SetMainOfferTimeoutDelayFlag(isTimeout);
    }

    private void OnTickSecondTimer()
    {
        if (_mainOffer.IsEmpty()) { return; }

        var currentTimestamp = _timerEntity.GetServerTimeSeconds();
        var isFinished = _mainOffer.IsFinished(currentTimestamp);
        // During the cooldown the tick does nothing until the finish time.
        if (_isMainOfferTimeoutDelayFlag && !isFinished) { return; }

        var isLive = _mainOffer.IsLive(currentTimestamp);

        if (isFinished)
        {
            CheckoutAvailableOffers();
            return;
        }

        // isFinished is already false here, so this branch handles the gap between the live end
        // and the finish.
        if (!isLive && !isFinished)
        {
            CheckoutAvailableOffers();
            return;
        }

        if (isLive && _mainOffer.IsTimeToDecreaseCount(currentTimestamp))
        {
            var offerData = _staticData.GetOffers().Find(f => f.id.Equals(_mainOffer.Id));
            if (offerData == null)
            {
                Debug.LogErrorFormat("OfferModel->OnTickSecondTimer. Error: trying to use not-existent offer with id: {0}", _mainOffer.Id);
                return;
            }

            Debug.LogFormat("Decrease main offer. offerId: {0}. offerCount: {1}", _mainOffer.Id, _mainOffer.Count);

            var decreaseCountTimestamp = currentTimestamp + UnityEngine.Random.Range(offerData.intervalMin, offerData.intervalMax);
            DecreaseMainOfferCount(decreaseCountTimestamp);

            MonoBehaviourSingleton<GameEnvironment>.Instance.AddNotice(TypeNotice.DecreaseOfferCount, string.Format("{0} {1}", Localization.CheckKey("TK_DECREASE_OFFER_NOTICE_DESC"), Localization.CheckKey(offerData.name)), string.Format("{0} {1}", Localization.CheckKey("TK_DECREASE_OFFER_NOTICE_TITLE"), GetRandomName()));
        }
    }

    /// <summary>
    /// Applies the same drop to the in-memory offer and to Prefs. When the stock reaches zero or
    /// below, the live window ends now and the cooldown runs from now. The following
    /// CheckoutAvailableOffers call then sees the offer as not live and switches to a fallback.
    /// </summary>
    private void DecreaseMainOfferCount(long decreaseCountTimestamp, int count = 1)
    {
        var currentOfferCount = _mainOffer.DecreaseCount(count);
        var currentTimestamp = _timerEntity.GetServerTimeSeconds();
        _mainOffer.SetDecreaseCountTimestamp(decreaseCountTimestamp);
        Prefs.DecreaseMainOfferCount(count);
        Prefs.SetDecreaseCountTimestamp(decreaseCountTimestamp);

        if (currentOfferCount <= 0)
        {
            var offerData = _staticData.GetOffers().Find(f => f.id.Equals(_mainOffer.Id));
            var cooldownMin = currentTimestamp + UnityEngine.Random.Range(offerData.cooldownMin, offerData.cooldownMax);

            Prefs.SetMainOfferTime(currentTimestamp, cooldownMin);
            _mainOffer.SetTime(currentTimestamp, cooldownMin);
            CheckoutAvailableOffers();
        }
    }

    private void ClearMainOffer()
    {
        _mainOffer.Clear();
        Prefs.ClearMainOffer();
    }

    private string GetRandomName()
    {
        // With integer bounds the upper limit is exclusive, so the index stays within the list.
        return _buyersNamesList[UnityEngine.Random.Range(0, _buyersNamesList.Count)];
    }

    private void NotifySetupOffer(OffersBalanceData offerBalanceData)
    {
        var isInBattle = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.IsInBattle();
        Debug.LogFormat("NotifyUpdateOffer. isInBattle: {0}. is cachedOfferData: {1}", isInBattle, _cachedOfferData != null);
        // In battle the offer is only cached. Outside battle any stale cached offer is dropped
        // before the event fires.
        if (isInBattle)
        {
            _cachedOfferData = offerBalanceData;
            return;
        }
        else if (_cachedOfferData != null)
        {
            _cachedOfferData = null;
        }

        ActionSetupOffer(offerBalanceData);
    }

    private List<OffersBalanceData> GetActualOffersList(bool isIncludeMainOffer)
    {
        var platform = MonoBehaviourSingleton<GameEnvironment>.Instance.SocialGateway.GetPlatform();
        // An unknown platform falls back to the vk offer set.
        if (platform == PlatformSocial.unknown) { platform = PlatformSocial.vk; }

        var rank = _playerEntity.GetCurrentRankLevel();

        var filteredOffers = _staticData.GetOffers().FindAll(f => f.platform == platform.ToString() && f.rankLevel == rank);
        // Sorting by the bool in descending order puts main offers first. The sort is stable, so
        // the static-data order holds within each group.
        var offerList = filteredOffers.OrderByDescending(o => o.mainOffer).ToList();
        var resultList = new List<OffersBalanceData>();

        var currentTimestamp = _timerEntity.GetServerTimeSeconds();

        foreach (var offerData in offerList)
        {
            if (!isIncludeMainOffer && offerData.mainOffer)
            {
                continue;
            }

            // Offers whose in-app pack already appears in the wallet are skipped. The loop stops
            // at the first offer that is not owned, so the list holds zero or one item.
            if (!_playerEntity.GetData().wallet.Exists(f => f.packId == offerData.inapp))
            {
                resultList.Add(offerData);
                break;
            }
        }

        return resultList;
    }

    #endregion
}
