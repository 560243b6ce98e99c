/*
 * Keeps the player's profile in memory and turns server responses, battle results and game events
 * into changes to that profile, achievement events and notifications for the UI. The constructor
 * attaches handlers to network response events, the global custom-event bus, the one-second timer
 * and the lobby start, and Dispose detaches the same set, so the two lists must change together.
 * The profile arrives through OnSetupPlayerData, and most methods read it without a null check, so
 * they rely on that having happened first. Rank level and in-level experience are derived each
 * time from the stored level plus pointsOnLevel, measured against the static rank table; a
 * level-up found on an experience change queues rank awards that CheckAwardRanks raises later. A
 * battle award updates weapon statistics, location mastering (compared against the snapshot taken
 * by CachePlayerProgress) and the battle-day streak, and a mastering level reached in battle is
 * announced at the next lobby start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections.ObjectModel;

/// <summary>
/// Holds live subscriptions to the network provider, the timer, the static CustomEventDelegate bus
/// and the GameEnvironment singleton, so an instance that is dropped without Dispose keeps
/// receiving those callbacks.
/// </summary>
public class PlayerEntity : IPlayerEntity, IDisposable
{
    public struct ranksData
    {
        public int bonusMoney;
        public int bonusTickets;
        public int bonusReal;
    }
    /// <summary>
    /// Every event starts with an empty handler, so the class can invoke any of them directly
    /// without a null check even when nothing has subscribed.
    /// </summary>
    public event Action ActionHideButtonRepeat = () => { };
    /// <summary>
    /// Raised by UpdateData with the whole profile; most methods that change money, unlocks or
    /// equipment end by calling UpdateData, so this is the general "profile changed" signal.
    /// </summary>
    public event Action<CustomPlayerDatas> ActionUpdateData = (a) => { };
    /// <summary>
    /// Raised once per queued rank by CheckAwardRanks, in the order the ranks were gained.
    /// </summary>
    public event Action<RanksBalanceData> ActionAwardRank = (a) => { };
    public event Action ActionWalletUpdate = () => { };
    public event Action<string> ActionSetAvatar = (a) => { };
    /// <summary>
    /// Arguments are the old league, the new league, the new sub-league and whether the skill
    /// rating went up.
    /// </summary>
    public event Action<LeagueId, LeagueId, SubLeagueId, bool> ActionChangeLeague = (a, b, c, d) => { };
    /// <summary>
    /// Raised instead of ActionChangeLeague only when the league stays the same and just the
    /// sub-league differs.
    /// </summary>
    public event Action<SubLeagueId, SubLeagueId, bool> ActionChangeSubLeague = (a, b, c) => { };
    public event Action ActionUnlockContent = () => { };
    /// <summary>
    /// Carries the room whose unlock level equals the level just reached; see CheckOpenNewLocation.
    /// </summary>
    public event Action<RoomsBalanceData> ActionUnlockLocation = (a) => { };
    public event Action ActionUpdateUsername = () => { };
    public event Action<string> ActionApplyWeaponOutfit = (a) => { };
    public event Action<string> ActionApplyArmorOutfit = (a) => { };
    public event Action<CustomPlayerDatas> ActionSetupCustomPlayerData = (a) => { };
    /// <summary>
    /// Raised from CheckAwardMastering at lobby start with the mastering level recorded by the last
    /// battle.
    /// </summary>
    public event Action<RoomsBalanceData> ActionNewMastering = (a) => { };

    private INetworkProvider _netProvider;
    private IStaticData _staticData;
    /// <summary>
    /// Supplies the one-second tick, the current server time in seconds and the next server reset
    /// time used for daily logic.
    /// </summary>
    private ITickable _timerEntity;

    /// <summary>
    /// Null until the first CustomPlayerEvent response reaches OnSetupPlayerData; replaced
    /// wholesale on each later response.
    /// </summary>
    private CustomPlayerDatas _customPlayerDatas;
    /// <summary>
    /// Snapshot taken before a battle by CachePlayerProgress; UpdateMastering reads its mastering
    /// list when the battle award arrives, so the snapshot must exist by then.
    /// ClearCachedPlayerProgress sets it back to null.
    /// </summary>
    private CachedPlayerProgress _cachedPlayerProgress;
    /// <summary>
    /// Created once in the constructor and mutated in place by the battle-choice methods, so
    /// GetBattleChoose hands out the same object every time.
    /// </summary>
    private PlayerBattleChoose _playerBattleChoose;

    private bool _isTutorialLevelComplete;
    /// <summary>
    /// Filled by CustomEvent when an experience change raises the derived level, drained by
    /// CheckAwardRanks; a non-empty list is what IsNewRank reports.
    /// </summary>
    private List<RanksBalanceData> _awardRanksList = new List<RanksBalanceData>();
    /// <summary>
    /// Set by UpdateMastering when a battle crosses a mastering threshold, consumed and reset to
    /// null by CheckAwardMastering at lobby start.
    /// </summary>
    private RoomsBalanceData _newMasteringData;
    private int _pointMasteringSum;
    /// <summary>
    /// Starts false; IsCheckedAwardsCup flips it to true on its first call.
    /// </summary>
    private bool _isCheckedAwardsCup;
    private bool _isAwardCupFlag;
    /// <summary>
    /// Starts true and is recomputed from the weapons' death counts every time the profile is set
    /// up.
    /// </summary>
    private bool _isFirstDeath = true;
    private DailyWinBonusState _dailyWinBonusState;

    /// <summary>
    /// Cup awards from the latest SetupAwards call; GetListIdMyAwards returns this same list
    /// object.
    /// </summary>
    private List<AwardTopData> _myAwardsList = new List<AwardTopData>();
    /// <summary>
    /// True while a username request is in flight, so a second UpdateUsername call does not
    /// subscribe the response handler twice or send a second request.
    /// </summary>
    private bool _isUpdateUsernameProcess;

    /// <summary>
    /// Requires GameEnvironment's singleton to exist already, because the lobby-start event is
    /// reached through it here.
    /// </summary>
    public PlayerEntity(INetworkProvider nProvider, IStaticData staticData, ITickable timerEntity)
    {
        _netProvider = nProvider;
        _staticData = staticData;
        _timerEntity = timerEntity;

        _netProvider.EventsAgregator.BuyAvatarEvent.ResponseSuccess += OnBoughtAvatar;
        // AddBoughtEmblem serves both as the emblem purchase response and as the per-id hook
        // inside SetUnlocked.
        _netProvider.EventsAgregator.BuyEmblemEvent.ResponseSuccess += AddBoughtEmblem;
        _netProvider.EventsAgregator.CustomPlayerEvent.ResponseSuccess += OnSetupPlayerData;
        // Every custom event in the game passes through CustomEvent, which acts only on experience
        // changes.
        CustomEventDelegate.ActionCustomEvent += CustomEvent;
        _netProvider.EventsAgregator.AwardBattleEvent.ResponseSuccess += AwardBattle;
        _timerEntity.ActionTickOneSecond += OnTickSecond;
        _netProvider.EventsAgregator.GetSquadEvent.ResponseSuccess += OnGetSquad;
        // Runs at each lobby start, which is when a mastering level recorded during the last
        // battle gets announced.
        MonoBehaviourSingleton<GameEnvironment>.Instance.ActionStartLobby += CheckAwardMastering;

        _playerBattleChoose = new PlayerBattleChoose();
    }

    /// <summary>
    /// Removes exactly the handlers added in the constructor; per-request handlers (username,
    /// tutorial) remove themselves when their response arrives and are not touched here.
    /// </summary>
    public void Dispose()
    {
        _netProvider.EventsAgregator.BuyAvatarEvent.ResponseSuccess -= OnBoughtAvatar;
        _netProvider.EventsAgregator.BuyEmblemEvent.ResponseSuccess -= AddBoughtEmblem;
        _netProvider.EventsAgregator.CustomPlayerEvent.ResponseSuccess -= OnSetupPlayerData;
        CustomEventDelegate.ActionCustomEvent -= CustomEvent;
        _netProvider.EventsAgregator.AwardBattleEvent.ResponseSuccess -= AwardBattle;
        _timerEntity.ActionTickOneSecond -= OnTickSecond;
        _netProvider.EventsAgregator.GetSquadEvent.ResponseSuccess -= OnGetSquad;
        MonoBehaviourSingleton<GameEnvironment>.Instance.ActionStartLobby -= CheckAwardMastering;
    }

    /// <summary>
    /// Records the camouflage in the profile, then re-checks PAINTEXPERT, which needs every static
    /// weapon and armor camouflage in the used list.
    /// </summary>
    public void AddUsedCamouflage(string camId)
    {
        _customPlayerDatas.AddUsedCamouflage(camId);
        CheckAllUsedCamouflagesAchievement();
    }

    /// <summary>
    /// Returns true on the first call after a profile with no recorded deaths is loaded and false
    /// afterwards. Example: fresh profile, first call true, second call false; loading a profile
    /// whose weapons show deaths makes every call false.
    /// </summary>
    public bool CheckFirstDeath()
    {
        bool result = _isFirstDeath;
        if (_isFirstDeath)
            _isFirstDeath = false;

        return result;
    }

    /// <summary>
    /// Snapshots rank progress, bonus rates, active camouflages and mastering before a battle so
    /// the result screen and UpdateMastering can compare against pre-battle values. Bonus rates
    /// start at zero and accumulate through the ref parameters: weapon camouflage money factor 0.1,
    /// armor 0.05 and a shown location bonus of 0.2 give moneyBonus 0.35.
    /// </summary>
    public void CachePlayerProgress(ButtonBattleItemContextLobby buttonBattleData)
    {
        float moneyBonus = 0;
        float rankPointsBonus = 0;

        CustomPlayerDataArmor activeArmor = GetActivePlayerArmor();
        CustomPlayerDataWeapon activeWeapon = GetActivePlayerWeapon();

        AddCamouflageBonus(ref moneyBonus, ref rankPointsBonus);
        AddLocationBonus(buttonBattleData, ref moneyBonus, ref rankPointsBonus);

        // A camouflage is recorded only while its paint still has battles left (paintLeft above
        // zero); otherwise the snapshot holds an empty string.
        _cachedPlayerProgress = new CachedPlayerProgress()
        {
            rankSliderValue = GetRankSliderGUIValue(),
            rankLevel = GetCurrentRankLevel(),
            nextRankLevel = GetNextRankLevel(),
            currentLevelExp = GetCurrentExp(),
            nextLevelExp = GetNextRankExp(),
            allPoints = GetAllRankPoints(),
            moneyBonus = moneyBonus,
            rankPointsBonus = rankPointsBonus,
            camouflageArmor = activeArmor != null && activeArmor.paintLeft > 0 ? activeArmor.paint : string.Empty,
            camouflageWeapon = activeWeapon != null && activeWeapon.paintLeft > 0 ? activeWeapon.paint : string.Empty
        };

        // Each live mastering entry is wrapped in a new MasteringDeserializeData; UpdateMastering
        // takes the exp stored here as the pre-battle baseline for threshold checks.
        _customPlayerDatas.mastering.ForEach(m =>
        {
            _cachedPlayerProgress.mastering.Add(new MasteringDeserializeData(m));
        });
    }

    /// <summary>
    /// Returns null when there is no profile, the armory list is null or empty, or no owned armor
    /// has the given id.
    /// </summary>
    public CustomPlayerDataArmor GetBoughtPlayerArmor(string idArmor)
    {
        if (GetData() == null)
            return null;

        if (GetData().armory == null || GetData().armory.Count <= 0)
            return null;

        return GetData().armory.Find(f => f.armorId == idArmor);
    }

    /// <summary>
    /// The active armor is the owned entry whose id equals armoryActive; an empty or null
    /// armoryActive gives null without searching.
    /// </summary>
    public CustomPlayerDataArmor GetActivePlayerArmor()
    {
        if (GetData() == null)
            return null;

        if (GetData().armory == null || GetData().armory.Count <= 0)
            return null;

        if (string.IsNullOrEmpty(GetData().armoryActive))
            return null;

        return GetData().armory.Find(f => f.armorId == GetData().armoryActive);
    }

    /// <summary>
    /// Same lookup as GetBoughtPlayerArmor but over owned weapons.
    /// </summary>
    public CustomPlayerDataWeapon GetBoughtPlayerWeapon(string idWeapon)
    {
        if (GetData() == null)
            return null;

        if (GetData().weapon == null || GetData().weapon.Count <= 0)
            return null;

        return GetData().weapon.Find(f => f.weaponId == idWeapon);
    }

    /// <summary>
    /// The active weapon is the owned entry whose id equals weaponActive; an empty active id yields
    /// null.
    /// </summary>
    public CustomPlayerDataWeapon GetActivePlayerWeapon()
    {
        if (GetData() == null)
            return null;

        if (GetData().weapon == null || GetData().weapon.Count <= 0)
            return null;

        if (string.IsNullOrEmpty(GetData().weaponActive))
            return null;

        return GetData().weapon.Find(f => f.weaponId == GetData().weaponActive);
    }

    /// <summary>
    /// Compares the league implied by the stored skill rating with the one implied by the last
    /// battle's rating. A league change takes precedence and raises only ActionChangeLeague; a
    /// sub-league event fires only when the league is unchanged. The new rating is stored in every
    /// case, but UpdateData runs only when a league or sub-league event was raised.
    /// </summary>
    public void CheckUpdateLeague()
    {
        int currentSkillRating = _customPlayerDatas.skillRating;
        int nextSkillRating = MonoBehaviourSingleton<GameEnvironment>.Instance.AwardBattle.GetLastSkillRating();
        LeagueId currenLeagueId = MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.GetLeagueId();
        LeagueId nextLeagueId = MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.GetLeagueId(nextSkillRating);
        SubLeagueId currentSubLeagueId = MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.GetSubLeagueId();
        SubLeagueId nextSubLeagueId = MonoBehaviourSingleton<GameEnvironment>.Instance.TournamentsModel.GetSubLeagueId(nextSkillRating);
        bool needSave = false;
        // An equal rating counts as not up, which only matters if an event fires anyway.
        bool isRatingUp = nextSkillRating > currentSkillRating;

        Debug.LogFormat("CheckUpdateLeague. current skill rating: {0}. last skill rating: {1}", currentSkillRating, nextSkillRating);
        Debug.LogFormat("CheckUpdateLeague. current league: {0}. next league: {1}", currenLeagueId, nextLeagueId);

        if (currenLeagueId != nextLeagueId)
        {
            ActionChangeLeague.Invoke(currenLeagueId, nextLeagueId, nextSubLeagueId, isRatingUp);
            needSave = true;
        }
        else if (currentSubLeagueId != nextSubLeagueId)
        {
            ActionChangeSubLeague.Invoke(currentSubLeagueId, nextSubLeagueId, isRatingUp);
            needSave = true;
        }

        // Stored after the comparisons so the events above still see the old rating as "current".
        _customPlayerDatas.SetSkillRating(nextSkillRating);

        if (needSave)
            UpdateData();
    }
    /// <summary>
    /// Uses one battle of the active weapon's paint; at zero nothing changes, so the count never
    /// goes negative. Example: paintLeft 3 becomes 2.
    /// </summary>
    public void DebitWeaponPaint()
    {
        CustomPlayerDataWeapon currWeaponData = GetActivePlayerWeapon();
        if (currWeaponData != null)
        {
            int countPaint = currWeaponData.paintLeft;

            if (countPaint > 0)
            {
                countPaint--;
                _customPlayerDatas.SetCountBattleWeaponPaint(countPaint, currWeaponData.weaponId);
            }
        }
    }

    /// <summary>
    /// Same as DebitWeaponPaint, but the active armor comes from GameEnvironment's Armory entity
    /// rather than from GetActivePlayerArmor.
    /// </summary>
    public void DebitArmoryPaint()
    {
        CustomPlayerDataArmor currArmoryData = MonoBehaviourSingleton<GameEnvironment>.Instance.Armory.GetActiveArmory();
        if (currArmoryData != null)
        {
            int countPaint = currArmoryData.paintLeft;

            if (countPaint > 0)
            {
                countPaint--;
                _customPlayerDatas.SetCountBattleArmorPaint(countPaint, currArmoryData.armorId);
            }
        }
    }

    /// <summary>
    /// Logs an error when the profile has not been loaded but still returns null, so callers must
    /// check the result themselves.
    /// </summary>
    public CustomPlayerDatas GetData()
    {
        if (_customPlayerDatas == null)
            Debug.LogError("GetData. Error: _customPlayerData == null!");
        return _customPlayerDatas;
    }

    /// <summary>
    /// The stored value "default" is replaced by the id of the first static avatar whose icon name
    /// contains "default"; any other value is returned as stored.
    /// </summary>
    public string GetActiveAvatarId()
    {
        string ava = _customPlayerDatas.avatar;

        if (ava.Equals("default"))
        {
            ava = new List<AvatarsBalanceData>(_staticData.GetAvatarsData()).Find(avatar => avatar.icon.Contains("default")).id;
        }

        return ava;
    }

    /// <summary>
    /// An available avatar is applied locally, announced and sent to the server; an unavailable one
    /// triggers a purchase request instead. A successful purchase arrives in OnBoughtAvatar, which
    /// adds the avatar and calls SetAvatar again.
    /// </summary>
    public void SetAvatar(string uavatar)
    {
        if (_customPlayerDatas.IsAvailableAvatar(uavatar))
        {
            // Listeners are told before the profile is changed, so during ActionSetAvatar the
            // profile still holds the previous avatar.
            ActionSetAvatar(uavatar);
            _customPlayerDatas.SetupAvatar(uavatar);
            CustomEventDelegate.OnEvent(new CEAchievements()
            {
                AchievementEventType = AchievementEventType.NEWFACE
            });
            _netProvider.SetAvatar(uavatar);
        }
        else
        {
            _netProvider.BuyAvatar(uavatar);
        }
    }

    public void UpdateBanner(string ubanner)
    {
        _netProvider.UpdateBanner(ubanner);
    }

    /// <summary>
    /// Raising ActionUpdateData is the only effect; nothing is sent to the server from here.
    /// </summary>
    public void UpdateData()
    {
        ActionUpdateData(_customPlayerDatas);
    }

    /// <summary>
    /// Clears the pending battle award, stamps the daily-visit day, resets the tutorial flag and
    /// deletes all PlayerPrefs locally before asking the server to wipe the player.
    /// </summary>
    public void WipePlayer()
    {
        MonoBehaviourSingleton<GameEnvironment>.Instance.AwardBattle.ClearBattleAward();
        Prefs.SetDailyVisitAwardsDay();
        SetTutorialLevelNotComplete();
        PlayerPrefs.DeleteAll();
        _netProvider.WipePlayer();
    }

    public void ClearArmorPaint()
    {
        _customPlayerDatas.ClearArmorPaint();
    }

    public void ClearWeaponPaint()
    {
        _customPlayerDatas.ClearWeaponPaint();
    }

    /// <summary>
    /// Total rank points: the exp threshold of the derived level plus progress within it. Example:
    /// level 3 starts at 300 and current in-level exp is 50, giving 350.
    /// </summary>
    public int GetAllRankPoints()
    {
        return _staticData.GetRanksDataFromLvl(GetCurrentRankLevel()).exp + GetCurrentExp();
    }

    /// <summary>
    /// Adds pointsOnLevel to the threshold of the stored level, then walks the ranks in level order
    /// and keeps the last level whose threshold the total reaches. Example: thresholds 0, 100, 250,
    /// 450 for levels 1 to 4; stored level 2 with pointsOnLevel 180 gives 280, so level 3. If no
    /// threshold is reached the stored level is returned.
    /// </summary>
    public int GetCurrentRankLevel()
    {
        int currentLvl = _customPlayerDatas.level;
        RanksBalanceData lvlData = _staticData.GetRanksDataFromLvl(currentLvl);
        int points = lvlData.exp + _customPlayerDatas.pointsOnLevel;
        int maxRank = _staticData.MaxRank();

        List<RanksBalanceData> allRanks = _staticData.GetRanksData().OrderBy(r => r.lvl).ToList();

        for (int i = 0; i < allRanks.Count; i++)
        {
            if (points >= allRanks[i].exp)
            {
                currentLvl = allRanks[i].lvl;
            }
        }

        return currentLvl;
    }

    /// <summary>
    /// Computes the same total as GetCurrentRankLevel, finds the first rank whose threshold exceeds
    /// it and subtracts the threshold just below. Example: with thresholds 0, 100, 250, 450 and a
    /// total of 280, the first higher threshold is 450 and the result is 280 minus 250, i.e. 30.
    /// </summary>
    public int GetCurrentExp()
    {
        int currentLvl = _customPlayerDatas.level;
        RanksBalanceData lvlData = _staticData.GetRanksDataFromLvl(currentLvl);
        int points = lvlData.exp + _customPlayerDatas.pointsOnLevel;
        int maxRank = _staticData.MaxRank();

        List<RanksBalanceData> allRanks = _staticData.GetRanksData().OrderBy(r => r.lvl).ToList();
        int currExp = 0;

        // The max-rank test uses the stored level, not the derived one; at or above max rank the
        // result stays 0.
        if (currentLvl < maxRank)
        {
            for (int i = 0; i < allRanks.Count; i++)
            {
                if (allRanks[i].exp > points)
                {
                    currExp = points - allRanks[i - 1].exp;
                    break;
                }
            }
        }

        return currExp;
    }

    public void SetUpdateUsernameProcess(bool value)
    {
        _isUpdateUsernameProcess = value;
    }

    public void GenerateActionWalletUpdate()
    {
        ActionWalletUpdate();
    }

    /// <summary>
    /// Returns early when the name is unchanged. A charge applies only when the player already has
    /// a non-empty name, and it is zero while freeNameChangeAllowed is set. The debit and analytics
    /// run before the server request and do not depend on whether a request is already in flight.
    /// </summary>
    public void UpdateUsername(string uname)
    {
        if (uname == GetData().name)
        {
            Debug.Log("The new name is the same as the old one");
            return;
        }

        if (_customPlayerDatas.name.Length > 0)
        {
            int price = _staticData.GetSettings().player.updateNamePrice;
            if (GetData().freeNameChangeAllowed)
                price = 0;

            MonoBehaviourSingleton<GameEnvironment>.Instance.Resources.DebitReal(price);
            // Read after the debit: the charge is labelled gold when some real currency remains,
            // otherwise money.
            AnalyticsResoucesCurrency analyticsResoucesCurrency = GetData().resource_real > 0 ? AnalyticsResoucesCurrency.gold : AnalyticsResoucesCurrency.money;
            CustomEventDelegate.OnEvent(new CEAnalyticsResources()
            {
                flowType = GameAnalyticsSDK.GAResourceFlowType.Sink,
                amount = price,
                resourceCurrency = analyticsResoucesCurrency,
                itemId = "nameChange",
                itemType = AnalyticsItemType.purchasePlayer
            });
            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.PlayerSettings_v1,
                IsHasEventValue = true,
                Parameters = new Dictionary<string, object>() { { "ChangeName", analyticsResoucesCurrency } },
                EventValue = 1
            });
        }

        // The response handler is attached per request and detached in OnUpdateUserName, so each
        // server confirmation is handled once; while a request is pending, further requests are
        // not sent.
        if (!_isUpdateUsernameProcess)
        {
            _netProvider.EventsAgregator.UpdateUserNameEvent.ResponseSuccess += OnUpdateUserName;
            SetUpdateUsernameProcess(true);
            _netProvider.UpdateUsername(uname);
        }
    }

    /// <summary>
    /// Runs on the server's confirmation: detaches itself first, clears the pending flag, consumes
    /// the free change if one was allowed, raises NEWNAME, then stores the name and notifies
    /// listeners. The free-change flag is reached through GameEnvironment's Player rather than this
    /// instance.
    /// </summary>
    private void OnUpdateUserName(string uname)
    {
        _netProvider.EventsAgregator.UpdateUserNameEvent.ResponseSuccess -= OnUpdateUserName;
        SetUpdateUsernameProcess(false);

        if (MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().freeNameChangeAllowed)
            MonoBehaviourSingleton<GameEnvironment>.Instance.Player.GetData().SetFreeNameChangeAllowed(false);

        CustomEventDelegate.OnEvent(new CEAchievements()
        {
            AchievementEventType = AchievementEventType.NEWNAME
        });
        _customPlayerDatas.SetPlayerName(uname);
        UpdateData();
        ActionUpdateUsername();
    }

    public CachedPlayerProgress GetCachedPlayerProgress()
    {
        return _cachedPlayerProgress;
    }

    /// <summary>
    /// After this, GetCachedPlayerProgress returns null and UpdateMastering would find no snapshot
    /// until CachePlayerProgress runs again.
    /// </summary>
    public void ClearCachedPlayerProgress()
    {
        _cachedPlayerProgress = null;
    }

    /// <summary>
    /// Credits the rank's money, real-currency and ticket bonuses, refills energy to the configured
    /// maximum and checks whether the reached level opens a location. Analytics are sent only for
    /// bonuses above zero, and UpdateData runs once at the end.
    /// </summary>
    public void ApplyAwardRank(RanksBalanceData awardRankData)
    {
        int money = awardRankData.bonusMoney;
        int realMoney = awardRankData.bonusReal;
        int tickets = awardRankData.bonusTickets;

        _customPlayerDatas.CreditMoneyBonus(money);
        _customPlayerDatas.CreditRealBonus(realMoney);
        _customPlayerDatas.CreditTickets(tickets);

        _customPlayerDatas.SetEnergy(_staticData.GetSettings().lobby.energyMax);

        CheckOpenNewLocation();

        if (realMoney > 0)
            CustomEventDelegate.OnEvent(new CEAnalyticsResources()
            {
                flowType = GameAnalyticsSDK.GAResourceFlowType.Source,
                amount = realMoney,
                resourceCurrency = AnalyticsResoucesCurrency.goldBonus,
                itemId = "newLevel",
                itemType = AnalyticsItemType.bonus
            });

        if (money > 0)
            CustomEventDelegate.OnEvent(new CEAnalyticsResources()
            {
                flowType = GameAnalyticsSDK.GAResourceFlowType.Source,
                amount = money,
                resourceCurrency = AnalyticsResoucesCurrency.moneyBonus,
                itemId = "newLevel",
                itemType = AnalyticsItemType.bonus
            });

        if (tickets > 0)
            CustomEventDelegate.OnEvent(new CEAnalyticsResources()
            {
                flowType = GameAnalyticsSDK.GAResourceFlowType.Source,
                amount = tickets,
                resourceCurrency = AnalyticsResoucesCurrency.tickets,
                itemId = "newLevel",
                itemType = AnalyticsItemType.bonus
            });

        UpdateData();
    }

    /// <summary>
    /// Raises ActionAwardRank for each queued rank in the order gained, then empties the queue; a
    /// handler that adds to or removes from the queue during the loop would make the List
    /// enumerator throw.
    /// </summary>
    public void CheckAwardRanks()
    {
        if (_awardRanksList.Count == 0)
            return;

        Debug.LogFormat("CheckAwardRanks. _awardRanksList count: {0}", _awardRanksList.Count);

        foreach (RanksBalanceData rank in _awardRanksList)
        {
            ActionAwardRank(rank);
        }

        _awardRanksList.Clear();
    }

    /// <summary>
    /// Threshold of the level after the derived one; at max rank this asks the static data for a
    /// level past the table.
    /// </summary>
    public int GetNextRankExp()
    {
        int expRank = _staticData.GetRankExp(GetCurrentRankLevel() + 1);
        return expRank;
    }

    /// <summary>
    /// Returns the derived level plus one when the rank table has that level, otherwise the derived
    /// level itself, so at max rank the next level equals the current one.
    /// </summary>
    public int GetNextRankLevel()
    {
        int currentLvl = GetCurrentRankLevel();
        RanksBalanceData lvlData = _staticData.GetRanksDataFromLvl(currentLvl + 1);

        if (lvlData != null)
            currentLvl = lvlData.lvl;

        return currentLvl;
    }

    /// <summary>
    /// True while the battle counts on all owned weapons add up to zero.
    /// </summary>
    public bool IsFirstSession()
    {
        return GetBattlesCount() == 0;
    }

    public bool IsNewRank()
    {
        return _awardRanksList.Count > 0;
    }

    /// <summary>
    /// LowRank while the derived level is under the configured minimum; otherwise Show while
    /// today's counted wins are under the daily cap, and Full once the cap is reached. Example:
    /// minimum level 5 and cap 3: level 4 gives LowRank, level 6 with 2 wins gives Show, with 3
    /// wins Full. The result is also kept in _dailyWinBonusState.
    /// </summary>
    public DailyWinBonusState GetDailyWinBonusState()
    {
        Rewards rewards = _staticData.GetSettings().rewards;
        int dailyBonusWinsCount = rewards.dailyBonusWinsCount;
        int dailyBonusWinMinLevel = rewards.dailyBonusWinMinLevel;
        int currentDailyWinCount = GetData().dailyWinCount;
        bool showDailyBonus = GetCurrentRankLevel() >= dailyBonusWinMinLevel && currentDailyWinCount < dailyBonusWinsCount;

        if (GetCurrentRankLevel() < dailyBonusWinMinLevel)
        {
            _dailyWinBonusState = DailyWinBonusState.LowRank;
        }
        else if (currentDailyWinCount < dailyBonusWinsCount)
        {
            _dailyWinBonusState = DailyWinBonusState.Show;
        }
        else
        {
            _dailyWinBonusState = DailyWinBonusState.Full;
        }

        return _dailyWinBonusState;
    }

    /// <summary>
    /// Slider fraction through the current level: pointsOnLevel divided by the point gap between
    /// the derived level and the next one, or 1 at max rank. Example: thresholds 250 and 450 with
    /// pointsOnLevel 50 give 50 / 200 = 0.25.
    /// </summary>
    public float GetRankSliderGUIValue()
    {
        float value = 0.0f;
        RanksBalanceData rankLvlData = _staticData.GetRanksDataFromLvl(GetCurrentRankLevel());
        if (rankLvlData.lvl == _staticData.MaxRank())
        {
            value = 1.0f;
        }
        else
        {
            RanksBalanceData nextRankLvlData = _staticData.GetRanksDataFromLvl(GetCurrentRankLevel() + 1);
            int curLvlPoints = _customPlayerDatas.pointsOnLevel;
            int rangePoints = nextRankLvlData.exp - rankLvlData.exp;
            value = curLvlPoints / (float)rangePoints;
        }
        return value;
    }

    /// <summary>
    /// Same fraction for a caller-supplied level and in-level points, used when showing values
    /// other than the live profile.
    /// </summary>
    public float GetRankSliderGUIValue(int lvl, int currentLevelPoints)
    {
        float value = 0.0f;
        if (lvl == _staticData.MaxRank())
        {
            value = 1.0f;
        }
        else
        {
            RanksBalanceData rankLvlData = _staticData.GetRanksDataFromLvl(lvl);
            RanksBalanceData nextRankLvlData = _staticData.GetRanksDataFromLvl(lvl + 1);
            int rangePoints = nextRankLvlData.exp - rankLvlData.exp;
            value = currentLevelPoints / (float)rangePoints;
        }
        return value;
    }

    /// <summary>
    /// Replaces the award list, sends one analytics event per award and maps each award found in
    /// static data to the day, week or month achievement for players or squads. Unlocks are applied
    /// in a second pass after every award has been recorded, and the cup flag ends up true exactly
    /// when the list is non-empty.
    /// </summary>
    public void SetupAwards(List<AwardTopData> listIdAwards)
    {
        _myAwardsList.Clear();
        foreach (AwardTopData award in listIdAwards)
        {
            _myAwardsList.Add(award);

            CustomEventDelegate.OnEvent(new CEAnalytics()
            {
                EventName = AnalyticsEventName.AwardTracking_v1,
                IsHasEventValue = true,
                Parameters = new Dictionary<string, object>() { { "AwardsTop", award.name } },
                EventValue = 1
            });

            AwardsBalanceData staticAwardData = _staticData.GetAwardFromID(award.name);
            if (staticAwardData != null)
            {
                // award_month_players_top1 is passed as ParseEnum's fallback value, so an id that
                // does not parse goes down the WINNEROFMONTH branch.
                AwardId id = Utils.ParseEnum(staticAwardData.id, AwardId.award_month_players_top1);
                switch (id)
                {
                    case AwardId.award_day_players_top1:
                    case AwardId.award_day_players_top2:
                    case AwardId.award_day_players_top3:
                        CustomEventDelegate.OnEvent(new CEAchievements()
                        {
                            AchievementEventType = AchievementEventType.WINNEROFDAY
                        });
                        break;
                    case AwardId.award_week_players_top1:
                    case AwardId.award_week_players_top2:
                    case AwardId.award_week_players_top3:
                        CustomEventDelegate.OnEvent(new CEAchievements()
                        {
                            AchievementEventType = AchievementEventType.WINNEROFWEEK
                        });
                        break;
                    case AwardId.award_month_players_top1:
                    case AwardId.award_month_players_top2:
                    case AwardId.award_month_players_top3:
                        CustomEventDelegate.OnEvent(new CEAchievements()
                        {
                            AchievementEventType = AchievementEventType.WINNEROFMONTH
                        });
                        break;
                    case AwardId.award_day_squads_top1:
                    case AwardId.award_day_squads_top2:
                    case AwardId.award_day_squads_top3:
                        CustomEventDelegate.OnEvent(new CEAchievements()
                        {
                            AchievementEventType = AchievementEventType.SQUADOFDAY
                        });
                        break;
                    case AwardId.award_week_squads_top1:
                    case AwardId.award_week_squads_top2:
                    case AwardId.award_week_squads_top3:
                        CustomEventDelegate.OnEvent(new CEAchievements()
                        {
                            AchievementEventType = AchievementEventType.SQUADOFWEEK
                        });
                        break;
                    case AwardId.award_month_squads_top1:
                    case AwardId.award_month_squads_top2:
                    case AwardId.award_month_squads_top3:
                        CustomEventDelegate.OnEvent(new CEAchievements()
                        {
                            AchievementEventType = AchievementEventType.SQUADOFMONTH
                        });
                        break;
                    default:
                        Debug.LogErrorFormat("SetListIdMyAwards. There is no such award for " + id);
                        break;
                }
            }
        }

        foreach (AwardTopData award in listIdAwards)
        {
            SetUnlocked(award.unlocks);
        }

        SetAwardCupFlag(_myAwardsList.Count > 0);
    }

    /// <summary>
    /// With clearing set, the awards list is emptied and the cup flag dropped before returning. The
    /// returned object is the class's own list, so changes a caller makes to it change this state
    /// too.
    /// </summary>
    public List<AwardTopData> GetListIdMyAwards(bool clearing = false)
    {
        if (clearing)
        {
            _myAwardsList.Clear();
            SetAwardCupFlag(_myAwardsList.Count > 0);
        }

        return _myAwardsList;
    }

    /// <summary>
    /// Each currency is credited only when its value object is present and its count is positive;
    /// every credit gets its own analytics event, labelled with the name derived from the award id.
    /// UpdateData runs once at the end even when nothing was credited.
    /// </summary>
    public void ApplyCupAwards(string awardId, AwardTopDataValues money, AwardTopDataValues gold, AwardTopDataValues tickets)
    {
        string cupAnalyticsName = Utils.GetCupAwardAnalyticsName(awardId);

        if (money != null && money.count > 0)
        {
            _customPlayerDatas.CreditMoney(money.count);
            CustomEventDelegate.OnEvent(new CEAnalyticsResources()
            {
                flowType = GameAnalyticsSDK.GAResourceFlowType.Source,
                amount = money.count,
                resourceCurrency = AnalyticsResoucesCurrency.moneyBonus,
                itemId = cupAnalyticsName,
                itemType = AnalyticsItemType.peroidTops
            });
        }

        if (gold != null && gold.count > 0)
        {
            _customPlayerDatas.CreditReal(gold.count);
            CustomEventDelegate.OnEvent(new CEAnalyticsResources()
            {
                flowType = GameAnalyticsSDK.GAResourceFlowType.Source,
                amount = gold.count,
                resourceCurrency = AnalyticsResoucesCurrency.goldBonus,
                itemId = cupAnalyticsName,
                itemType = AnalyticsItemType.peroidTops
            });
        }

        if (tickets != null && tickets.count > 0)
        {
            _customPlayerDatas.CreditTickets(tickets.count);
            CustomEventDelegate.OnEvent(new CEAnalyticsResources()
            {
                flowType = GameAnalyticsSDK.GAResourceFlowType.Source,
                amount = tickets.count,
                resourceCurrency = AnalyticsResoucesCurrency.tickets,
                itemId = cupAnalyticsName,
                itemType = AnalyticsItemType.peroidTops
            });
        }

        UpdateData();
    }

    /// <summary>
    /// Static award data for each id, in input order; ids with no static entry are skipped.
    /// </summary>
    public List<AwardsBalanceData> GetMyAwards(List<string> idMyAwards)
    {
        List<AwardsBalanceData> myAwardsList = new List<AwardsBalanceData>();
        foreach (string id in idMyAwards)
        {
            AwardsBalanceData awardData = _staticData.GetAwardFromID(id);
            if (awardData != null)
            {
                myAwardsList.Add(awardData);
            }
        }

        return myAwardsList;
    }

    /// <summary>
    /// Each purchase adds a wallet entry stamped with server time in seconds, so the same pack can
    /// appear several times; ApplyOutfits counts these entries.
    /// </summary>
    public void AddWalletPack(string packId)
    {
        GetData().wallet.Add(new WalletDeserializeData() { packId = packId, timestamp = _timerEntity.GetServerTimeSeconds() });
        ActionWalletUpdate();
    }

    /// <summary>
    /// Adds ownership, then re-evaluates the equipment-collection achievements, which depend on how
    /// many weapons are owned.
    /// </summary>
    public void AddWeapon(string weaponId)
    {
        _customPlayerDatas.AddOwnedWeapon(weaponId);
        CheckBoughtAllEquipAchievement();
    }

    public void AddArmor(string armorId)
    {
        _customPlayerDatas.AddOwnedArmor(armorId);
        CheckBoughtAllEquipAchievement();
    }

    /// <summary>
    /// Stops when the profile rejects the upgrade. Achievements fire only when every upgrade type
    /// of the weapon reaches its top level: PERFECTSNIPER for sniper weapons, PERFECTRIFFLE for any
    /// other type, then the all-equipment checks.
    /// </summary>
    public void AddWeaponUpgrade(string targetId, string upgradeId)
    {
        bool addResult = _customPlayerDatas.AddWeaponUpgrade(targetId, upgradeId);

        if (!addResult)
            return;

        WeaponBalanceData waeponData = _staticData.GetWeaponDataFromID(targetId);
        bool isMax = IsWeaponUpgradesMax(targetId);

        if (waeponData == null)
        {
            Debug.LogErrorFormat("AddWeaponUpgrade. Error: waeponData == null for weaponId: {0}", targetId);
            return;
        }

        if (isMax)
        {
            CustomEventDelegate.OnEvent(new CEAchievements()
            {
                AchievementEventType = waeponData.type == "sniper"
                ? AchievementEventType.PERFECTSNIPER
                : AchievementEventType.PERFECTRIFFLE
            });
            CheckUpgradesMaxAchievements();
        }
    }

    /// <summary>
    /// Same flow as AddWeaponUpgrade for armor, raising PERFECTARMOR when every upgrade type of
    /// that armor is at its top level.
    /// </summary>
    public void AddArmorUpgrade(string targetId, string upgradeId)
    {
        bool addResult = _customPlayerDatas.AddArmorUpgrade(targetId, upgradeId);

        if (!addResult)
            return;

        if (IsArmorUpgradesMax(targetId))
        {
            CustomEventDelegate.OnEvent(new CEAchievements() { AchievementEventType = AchievementEventType.PERFECTARMOR });
            CheckUpgradesMaxAchievements();
        }
    }

    /// <summary>
    /// Creating a squad raises both CREATESQUAD and JOINSQUAD; joining raises only JOINSQUAD. The
    /// squad id is stored after the events.
    /// </summary>
    public void SetSquad(string squadId, bool isJustCreateSquad)
    {
        if (isJustCreateSquad)
        {
            CustomEventDelegate.OnEvent(new CEAchievements()
            {
                AchievementEventType = AchievementEventType.CREATESQUAD
            });
        }

        CustomEventDelegate.OnEvent(new CEAchievements()
        {
            AchievementEventType = AchievementEventType.JOINSQUAD
        });
        _customPlayerDatas.SetSquad(squadId);
    }

    /// <summary>
    /// True once the battle counts on all owned weapons add up to at least 5. Example: 4 battles
    /// gives false, 5 gives true.
    /// </summary>
    public bool IsShowPreStartBattleWindow()
    {
        bool result = false;

        int minLevelGun = _staticData.GetSettings().lobby.minLevelShowPreStart;
        result = GetBattlesCount() >= 5;

        return result;
    }

    /// <summary>
    /// True when the ticket balance is at least the configured minimum, equality included.
    /// </summary>
    public bool IsEnoughTicketsPreStartBattle()
    {
        int currentTickets = _customPlayerDatas.resource_tickets;
        int mirTickets = _staticData.GetSettings().lobby.minTicketsShowPreStart;

        return currentTickets >= mirTickets;
    }

    /// <summary>
    /// The mode is always stored and persisted. The given map is kept only for death-match and
    /// squad modes; ranked mode always uses "RatingMap" whatever map is passed. The PlayerPrefs
    /// keys written here are the ones GetSavedBattleChoose reads back.
    /// </summary>
    public void SetPLayerBattleChoose(string locationMap, TypeWindowInBattle modeBattle)
    {
        _playerBattleChoose.modeBattle = modeBattle;
        if (modeBattle == TypeWindowInBattle.DEATH_MATCH)
        {
            _playerBattleChoose.locationMapDeath = locationMap;
            PlayerPrefs.SetString("BattleChoose_MapDeath", locationMap);
        }

        if (modeBattle == TypeWindowInBattle.SQUAD_MATCH)
        {
            _playerBattleChoose.locationMapSquad = locationMap;
            PlayerPrefs.SetString("BattleChoose_MapSquad", locationMap);
        }

        if (modeBattle == TypeWindowInBattle.RANKED_MATCH)
        {
            _playerBattleChoose.locationMapRanked = "RatingMap";
            PlayerPrefs.SetString("BattleChoose_MapRanked", "RatingMap");
        }

        PlayerPrefs.SetString("BattleChoose_Mode", _playerBattleChoose.modeBattle.ToString());
    }

    /// <summary>
    /// Chooses the death-match map whose room has the highest unlock level not above the derived
    /// level; with &gt;= on ties, the later room in static order wins. Example: rooms unlocking at
    /// 1, 3 and 6 with the player at level 4 select the level-3 room. With no eligible room the map
    /// becomes "error".
    /// </summary>
    public void SetDefaultBattleChoose()
    {
        int currLvl = GetCurrentRankLevel();
        ReadOnlyCollection<RoomsBalanceData> roomsData = _staticData.GetRoomData();

        int maxUnlockLVl = 0;
        _playerBattleChoose.locationMapDeath = string.Empty;
        foreach (RoomsBalanceData room in roomsData)
        {
            if (room.unlockLvl >= maxUnlockLVl && room.unlockLvl <= currLvl)
            {
                _playerBattleChoose.locationMapDeath = room.location;
                maxUnlockLVl = room.unlockLvl;
            }
        }

        if (string.IsNullOrEmpty(_playerBattleChoose.locationMapDeath))
        {
            _playerBattleChoose.locationMapDeath = "error";
        }

        _playerBattleChoose.modeBattle = TypeWindowInBattle.DEATH_MATCH;

        PlayerPrefs.SetString("BattleChoose_Mode", _playerBattleChoose.modeBattle.ToString());
        PlayerPrefs.SetString("BattleChoose_MapDeath", _playerBattleChoose.locationMapDeath);
    }

    /// <summary>
    /// Forces ranked mode with the fixed "RatingMap" and persists both values.
    /// </summary>
    public void SetRankedBattleChoose()
    {
        _playerBattleChoose.locationMapRanked = "RatingMap";
        _playerBattleChoose.modeBattle = TypeWindowInBattle.RANKED_MATCH;

        PlayerPrefs.SetString("BattleChoose_Mode", TypeWindowInBattle.RANKED_MATCH.ToString());
        PlayerPrefs.SetString("BattleChoose_MapRanked", "RatingMap");
    }

    public PlayerBattleChoose GetBattleChoose()
    {
        return _playerBattleChoose;
    }

    /// <summary>
    /// Restores the mode, falling back to DEATH_MATCH when the stored text does not parse, and the
    /// death-match and squad maps; a key that was never written comes back from PlayerPrefs as an
    /// empty string.
    /// </summary>
    public void GetSavedBattleChoose()
    {
        _playerBattleChoose.modeBattle = Utils.ParseEnum(PlayerPrefs.GetString("BattleChoose_Mode"), TypeWindowInBattle.DEATH_MATCH);
        _playerBattleChoose.locationMapDeath = PlayerPrefs.GetString("BattleChoose_MapDeath");
        _playerBattleChoose.locationMapSquad = PlayerPrefs.GetString("BattleChoose_MapSquad");
    }

    /// <summary>
    /// Counts a battle on the active weapon and, through the Armory entity, the active armor. A
    /// daily win is counted only for a won death match while the derived level meets the minimum
    /// and the daily cap is not reached; the first counted win of a cycle calls
    /// ResetNextDailyWinBonus before incrementing.
    /// </summary>
    public void IncrementBattlesCount(bool isWin, BattleMode battleMode)
    {
        CustomPlayerDataWeapon currWeaponData = GetActivePlayerWeapon();

        if (currWeaponData != null)
        {
            currWeaponData.IncremetBattle();
        }
        else
        {
            Debug.LogError("activWeapon not found in PlayerEntity");
        }

        CustomPlayerDataArmor currArmoryData = MonoBehaviourSingleton<GameEnvironment>.Instance.Armory.GetActiveArmory();

        if (currArmoryData != null)
        {
            currArmoryData.IncremetBattle();
        }

        if (isWin && battleMode == BattleMode.DeathMatch)
        {
            Rewards rewards = _staticData.GetSettings().rewards;
            if (GetCurrentRankLevel() >= rewards.dailyBonusWinMinLevel && _customPlayerDatas.dailyWinCount < rewards.dailyBonusWinsCount)
            {
                if (_customPlayerDatas.dailyWinCount == 0)
                {
                    _customPlayerDatas.ResetNextDailyWinBonus();
                }
                _customPlayerDatas.IncrementDailyWin();
            }
        }
    }

    /// <summary>
    /// Armor hits are counted on the armor the Armory entity reports as active; with no active
    /// armor nothing happens.
    /// </summary>
    public void IncrementHitsActiveArmor()
    {
        CustomPlayerDataArmor currArmoryData = MonoBehaviourSingleton<GameEnvironment>.Instance.Armory.GetActiveArmory();

        if (currArmoryData != null)
        {
            currArmoryData.IncrementHits();
        }
    }

    /// <summary>
    /// The handler is attached per call and detaches itself on success, so the local tutorial step
    /// changes only after the server confirms the stage.
    /// </summary>
    public void SaveTutorial(int currentStage)
    {
        _netProvider.EventsAgregator.TrackTutorialEvent.ResponseSuccess += SaveTutorialSuccess;
        _netProvider.TrackTutorial(currentStage);
    }

    /// <summary>
    /// Returns the previous value and then marks the cup as checked, so the first call returns
    /// false and every later call returns true.
    /// </summary>
    public bool IsCheckedAwardsCup()
    {
        bool value = _isCheckedAwardsCup;
        _isCheckedAwardsCup = true;
        return value;
    }

    public void SetAwardCupFlag(bool value)
    {
        _isAwardCupFlag = value;
    }

    public bool IsAwardCup()
    {
        return _isAwardCupFlag;
    }

    /// <summary>
    /// Re-raises the achievements that can be worked out from a loaded profile: equipment
    /// collection, upgrades, camouflages, avatars and mastering, plus JOINSQUAD when a squad id is
    /// stored, NEWNAME once the free name change has been used and NEWFACE when more than one
    /// avatar is owned.
    /// </summary>
    public void LoadDataComplete()
    {
        CheckBoughtAllEquipAchievement();
        CheckAnyUpgradeMaxAchievement();
        CheckUpgradesMaxAchievements();
        CheckAllUsedCamouflagesAchievement();
        CheckAllAvatarsAchievement();
        CheckMasteringAchievements();

        if (!string.IsNullOrEmpty(_customPlayerDatas.squad))
            CustomEventDelegate.OnEvent(new CEAchievements()
            {
                AchievementEventType = AchievementEventType.JOINSQUAD
            });

        if (!_customPlayerDatas.freeNameChangeAllowed)
            CustomEventDelegate.OnEvent(new CEAchievements()
            {
                AchievementEventType = AchievementEventType.NEWNAME
            });

        if (_customPlayerDatas.avatars.Count > 1)
            CustomEventDelegate.OnEvent(new CEAchievements()
            {
                AchievementEventType = AchievementEventType.NEWFACE
            });
    }

    /// <summary>
    /// Battles summed over all owned weapons; an empty weapon list gives 0.
    /// </summary>
    public int GetBattlesCount()
    {
        return _customPlayerDatas.weapon.Sum(weapon => weapon.battles);
    }

    /// <summary>
    /// True as soon as any location with player mastering has a mastering index at or past its last
    /// level. Example: a location with four room entries and index 3 returns true.
    /// </summary>
    public bool IsMaxAnyMastering()
    {
        bool isMax = false;
        List<RoomsBalanceData> roomData = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetRoomData().ToList();

        foreach (RoomsBalanceData room in roomData)
        {
            string roomLocation = room.location;
            MasteringDeserializeData playerMasteringData = _customPlayerDatas.mastering.Find(f => f.mapid == roomLocation);

            if (playerMasteringData == null)
                continue;

            List<RoomsBalanceData> masteryLocation = roomData.FindAll(f => f.location == roomLocation);
            int currentMasteringLvl = Utils.GetMasteringIndex(masteryLocation, playerMasteringData);

            if (currentMasteringLvl >= masteryLocation.Count - 1)
            {
                isMax = true;
                break;
            }
        }

        return isMax;
    }

    /// <summary>
    /// Null or empty outfit lists give false without reading static data.
    /// </summary>
    public bool IsShowOutfitReplaceWarning(List<string> outfitsList)
    {
        if (outfitsList == null || outfitsList.Count == 0)
            return false;

        bool isReplaceWarning = false;

        foreach (string outfitId in outfitsList)
        {
            OutfitsBalanceData outfitData = _staticData.GetOutfitDataById(outfitId);

            if (outfitData.type == "armor")
                isReplaceWarning = _customPlayerDatas.armory.Exists(a => a.armorId == outfitData.item);

            if (outfitData.type == "weapon")
                isReplaceWarning = _customPlayerDatas.weapon.Exists(w => w.weaponId == outfitData.item);
        }

        return isReplaceWarning;
    }

    /// <summary>
    /// Runs at lobby start. HEROALL is checked every time; when a battle recorded a new mastering
    /// level, the location's hero achievement fires if that level is the location's highest,
    /// ActionNewMastering is raised, and the pending value is cleared so the announcement happens
    /// once.
    /// </summary>
    public void CheckAwardMastering()
    {
        bool isNewMastering = _newMasteringData != null;
        Debug.LogFormat("CheckAwardMastering. isNewMastering: {0}", isNewMastering);

        CheckHeroAllAchievement();

        if (!isNewMastering)
            return;

        // Highest locationLevel among all rooms sharing the pending mastering's location.
        int maxLevelMastering = _staticData.GetRoomData().ToList().FindAll(r => r.location.Equals(_newMasteringData.location)).Max(r => r.locationLevel);

        if (_newMasteringData.locationLevel == maxLevelMastering)
        {
            AchievementEventType masteringType = GetMasteringAchievementByLocation(_newMasteringData.location);
            if (masteringType != AchievementEventType.NONE)
                CustomEventDelegate.OnEvent(new CEAchievements()
                {
                    AchievementEventType = masteringType
                });
        }

        ActionNewMastering(_newMasteringData);

        _newMasteringData = null;
    }

    /// <summary>
    /// Content counts as locked when there is no profile or its id is not in the unlocks list.
    /// </summary>
    public bool IsLockedContent(string contentId)
    {
        bool isLocked = true;

        if (GetData() != null)
            isLocked = !GetData().unlocks.Contains(contentId);

        return isLocked;
    }

    /// <summary>
    /// Money, gold and tickets go through GameEnvironment's Resources entity rather than straight
    /// into the profile; unlocks and the update notification follow.
    /// </summary>
    public void ApplyDailyVisitAward(DailyVisitAwardsBalanceData dailyAwardBalanceData)
    {
        IResourcesEntity res = MonoBehaviourSingleton<GameEnvironment>.Instance.Resources;
        res.CreditMoneyBonus(dailyAwardBalanceData.money);
        res.CreditRealBonus(dailyAwardBalanceData.gold);
        res.CreditTickets(dailyAwardBalanceData.tickets);
        SetUnlocked(dailyAwardBalanceData.unlocks);
        UpdateData();
    }

    /// <summary>
    /// Credits the room's mastering rewards straight into the profile, then notifies once.
    /// </summary>
    public void ApplyMasteringAward(RoomsBalanceData newMastering)
    {
        _customPlayerDatas.CreditMoney(newMastering.awardMoney);
        _customPlayerDatas.CreditReal(newMastering.awardReal);
        _customPlayerDatas.CreditTickets(newMastering.awardTickets);

        UpdateData();
    }

    /// <summary>
    /// Amounts come from the global VIP settings, not from vipData; only the unlock list is taken
    /// from the given VIP entry.
    /// </summary>
    public void ApplyDailyVipAward(VipsBalanceData vipData)
    {
        IResourcesEntity res = MonoBehaviourSingleton<GameEnvironment>.Instance.Resources;
        Vip settingsVip = _staticData.GetSettings().vip;
        res.CreditMoneyBonus(settingsVip.moneyDaily);
        res.CreditRealBonus(settingsVip.realDaily);
        res.CreditTickets(settingsVip.ticketsDaily);
        SetUnlocked(vipData.unlocks);
        UpdateData();
    }

    /// <summary>
    /// Grants each outfit's item, its upgrades and its camouflage, then notifies once at the end.
    /// Each outfit item is looked up first as armor and then as weapon, and the first match handles
    /// it. Outfits without static data are logged and skipped.
    /// </summary>
    public void ApplyOutfits(string packId, List<string> outfitsList)
    {
        if (outfitsList == null || outfitsList.Count == 0)
        {
            Debug.LogErrorFormat("ApplyOutfits. Error: outfitsList == null or Count == 0! ");
            return;
        }

        // Counts wallet entries for this pack. Example: right after the first purchase
        // AddWalletPack leaves one entry and outfits are applied; a second purchase makes two and
        // nothing is applied.
        int packCount = _customPlayerDatas.wallet.FindAll(w => w.packId == packId).Count;

        if (packCount > 1)
            return;

        foreach (string outfitId in outfitsList)
        {
            OutfitsBalanceData outfitData = _staticData.GetOutfitDataById(outfitId);
            if (outfitData == null)
            {
                Debug.LogErrorFormat("ApplyOutfirs. Error: outfitData == null for id {0}", outfitId);
                continue;
            }

            ArmoryBalanceData armoryData = _staticData.GetArmorDataFromID(outfitData.item);
            if (armoryData != null)
            {
                AddArmor(armoryData.id);

                // The owned entry is looked up after AddArmor, and its upgrade list is what the
                // loop below compares against.
                List<string> armoryUpgrade = _customPlayerDatas.armory.Find(a => a.armorId == armoryData.id).upgrades;
                foreach (string upgradeId in outfitData.upgrades)
                {
                    ArmoryUpgradesBalanceData upgradeArmory = _staticData.GetUpgradeArmorDataFromID(upgradeId);

                    // A pending armor upgrade on this same armor with the same type as the
                    // outfit's upgrade is cleared, both target and upgrade id.
                    if (_customPlayerDatas.armoryUpgradeTargetId == armoryData.id && !string.IsNullOrEmpty(_customPlayerDatas.armoryUpgrade))
                    {
                        ArmoryUpgradesBalanceData prevUpgradeData = _staticData.GetUpgradeArmorDataFromID(_customPlayerDatas.armoryUpgrade);

                        if (prevUpgradeData.type == upgradeArmory.type)
                        {
                            _customPlayerDatas.SetArmoryUpgradeTargetId(string.Empty);
                            _customPlayerDatas.SetArmorUpgrade(string.Empty);
                        }
                    }

                    bool isAlreadyUpgrade = false;
                    foreach (string armoryUpgradeId in armoryUpgrade)
                    {
                        ArmoryUpgradesBalanceData olddata = _staticData.GetUpgradeArmorDataFromID(armoryUpgradeId);

                        // An owned upgrade of the same type but lower level is removed and
                        // replaced by the outfit's. Example: owned type level 1 and outfit level 3
                        // remove the level-1 upgrade and add the level-3 one; the loop stops after
                        // the first replacement.
                        if (olddata.type == upgradeArmory.type && upgradeArmory.lvl > olddata.lvl)
                        {
                            _customPlayerDatas.RemoveArmorUpgrade(armoryData.id, armoryUpgradeId);
                            AddArmorUpgrade(armoryData.id, upgradeId);
                            isAlreadyUpgrade = true;
                            break;
                        }
                    }

                    // With no lower-level upgrade of the same type owned, the outfit upgrade goes
                    // straight to AddArmorUpgrade, whose profile call decides whether it is kept.
                    if (!isAlreadyUpgrade)
                        AddArmorUpgrade(armoryData.id, upgradeId);
                }

                if (!string.IsNullOrEmpty(outfitData.camouflage))
                {
                    _customPlayerDatas.SetArmorPaint(outfitData.camouflage, armoryData.id);
                    // The paint's battle count is set from the static camouflage entry, and the
                    // camouflage is recorded as used for PAINTEXPERT.
                    _customPlayerDatas.SetCountBattleArmorPaint(_staticData.GetArmoryCamouflagesFromID(outfitData.camouflage).battles, armoryData.id);
                    AddUsedCamouflage(outfitData.camouflage);
                }

                ActionApplyArmorOutfit(armoryData.id);
                // Skips the weapon lookup for an item already handled as armor.
                continue;
            }

            WeaponBalanceData weaponData = _staticData.GetWeaponDataFromID(outfitData.item);
            if (weaponData != null)
            {
                AddWeapon(weaponData.id);

                // Owned weapon entry looked up after AddWeapon; its upgrade list drives the same
                // replace-or-add logic as the armor branch.
                List<string> weaponUpgrade = _customPlayerDatas.weapon.Find(w => w.weaponId == weaponData.id).upgrades;
                foreach (string upgradeId in outfitData.upgrades)
                {
                    WeaponUpgradesBalanceData upgradeWeapon = _staticData.GetUpgradeWeaponDataFromID(upgradeId);

                    // A pending weapon upgrade on this weapon with the same type as the outfit's
                    // upgrade is cleared.
                    if (_customPlayerDatas.weaponUpgradeTargetId == weaponData.id && !string.IsNullOrEmpty(_customPlayerDatas.weaponUpgrade))
                    {
                        WeaponUpgradesBalanceData prevUpgradeData = _staticData.GetUpgradeWeaponDataFromID(_customPlayerDatas.weaponUpgrade);

                        if (prevUpgradeData.type == upgradeWeapon.type)
                        {
                            _customPlayerDatas.SetWeaponUpgradeTargetId(string.Empty);
                            _customPlayerDatas.SetWeaponUpgrade(string.Empty);
                        }
                    }

                    bool isAlreadyUpgrade = false;
                    foreach (string weaponUpgradeId in weaponUpgrade)
                    {
                        WeaponUpgradesBalanceData olddata = _staticData.GetUpgradeWeaponDataFromID(weaponUpgradeId);

                        // A lower-level owned upgrade of the same type is swapped for the
                        // outfit's; the first match ends the scan.
                        if (olddata.type == upgradeWeapon.type && upgradeWeapon.lvl > olddata.lvl)
                        {
                            _customPlayerDatas.RemoveWeaponUpgrade(weaponData.id, weaponUpgradeId);
                            AddWeaponUpgrade(weaponData.id, upgradeId);
                            isAlreadyUpgrade = true;
                            break;
                        }
                    }

                    if (!isAlreadyUpgrade)
                        AddWeaponUpgrade(weaponData.id, upgradeId);
                }

                if (!string.IsNullOrEmpty(outfitData.camouflage))
                {
                    _customPlayerDatas.SetWeaponPaint(outfitData.camouflage, weaponData.id);
                    // Paint battles come from the static weapon camouflage entry, then the
                    // camouflage is marked as used.
                    _customPlayerDatas.SetCountBattleWeaponPaint(_staticData.GetWeaponCamouflagesFromID(outfitData.camouflage).battles, weaponData.id);
                    AddUsedCamouflage(outfitData.camouflage);
                }

                ActionApplyWeaponOutfit(weaponData.id);
                continue;
            }
        }

        // The per-item calls above do not notify, so this single UpdateData covers every change
        // made by the loop.
        UpdateData();
    }

    /// <summary>
    /// Replaces the whole quest list with the one given and stores the timeout; no notification is
    /// raised.
    /// </summary>
    public void SetupQuests(List<QuestDeserializeData> questsList, long questTimeoutTimestamp)
    {
        _customPlayerDatas.dailyQuests = questsList;
        _customPlayerDatas.SetDailyQuestTimeout(questTimeoutTimestamp);
    }

    /// <summary>
    /// isCounter picks between the profile's counter update and its quality update for the quest.
    /// </summary>
    public void IncreaseQuestEventCount(string questId, int count, bool isCounter)
    {
        if (isCounter)
        {
            _customPlayerDatas.IncrementQuestValue(questId, count);
        }
        else
        {
            _customPlayerDatas.IncreaseQuestQuality(questId, count);
        }
    }

    public void SetQuestAwarded(string questId)
    {
        _customPlayerDatas.AwardQuest(questId);
    }

    public void SetQuestActive(string questId, int eventCount = 0)
    {
        _customPlayerDatas.SetQuestActive(questId, eventCount);
    }

    /// <summary>
    /// The achievement's enum name is the key under which the profile stores its progress;
    /// isCounter picks counter or quality update.
    /// </summary>
    public void IncreaseAchievementEventCount(AchievementEventType eventId, int count, bool isCounter)
    {
        string eventType = eventId.ToString();
        if (isCounter)
            _customPlayerDatas.IncrementAchievementValue(eventType, count);
        else
            _customPlayerDatas.IncreaseAchievementQuality(eventType, count);
    }

    /// <summary>
    /// Raises the stored achievement record to the static level and grants its unlocks; there is no
    /// UpdateData here unless SetUnlocked finds new content.
    /// </summary>
    public void AwardAchievement(AchievementsBalanceData achievementStaticData)
    {
        AchievementsDeserializeData achievementData = GetData().GetAchievementData(achievementStaticData.eventId);
        achievementData.level = achievementStaticData.level;

        SetUnlocked(achievementStaticData.unlocks);
    }

    /// <summary>
    /// Sorting rooms by location puts equal locations next to each other, so the lastLocation check
    /// visits each location once. For each location the room with the highest locationLevel is
    /// found, and the player needs mastering exp at least its unlockExp; one miss stops the check.
    /// An empty room list leaves the flag true and raises HEROALL.
    /// </summary>
    private void CheckHeroAllAchievement()
    {
        List<RoomsBalanceData> roomsData = _staticData.GetRoomData().OrderBy(r => r.location).ToList();
        string lastLocation = string.Empty;
        bool isHeroAll = true;

        for (int i = 0; i < roomsData.Count; i++)
        {
            RoomsBalanceData room = roomsData[i];
            if (lastLocation.Equals(room.location))
                continue;

            lastLocation = room.location;
            int maxLocationLvl = roomsData.FindAll(r => r.location.Equals(lastLocation)).Max(r => r.locationLevel);
            RoomsBalanceData maxMasteringRoom = roomsData.Find(r => r.location.Equals(lastLocation) && r.locationLevel == maxLocationLvl);

            if (_customPlayerDatas.mastering.Find(m => m.mapid.Equals(lastLocation) && m.exp >= maxMasteringRoom.unlockExp) == null)
            {
                isHeroAll = false;
                break;
            }
        }

        if (isHeroAll)
        {
            CustomEventDelegate.OnEvent(new CEAchievements()
            {
                AchievementEventType = AchievementEventType.HEROALL
            });
        }
    }

    /// <summary>
    /// Squad data from the server raises CREATESQUAD when the player's own member entry has the
    /// rank "master".
    /// </summary>
    private void OnGetSquad(SquadData squad, List<SquadUserData> users)
    {
        SquadUserData player = users.Find(u => u.uid.Equals(_customPlayerDatas.id));
        if (player != null && player.rank.Equals("master"))
        {
            CustomEventDelegate.OnEvent(new CEAchievements()
            {
                AchievementEventType = AchievementEventType.CREATESQUAD
            });
        }
    }

    /// <summary>
    /// Confirmation of SaveTutorial: detaches itself, then stores the stage locally.
    /// </summary>
    private void SaveTutorialSuccess(int currentStage)
    {
        _netProvider.EventsAgregator.TrackTutorialEvent.ResponseSuccess -= SaveTutorialSuccess;
        _customPlayerDatas.SetTutorialStep(currentStage);
    }

    /// <summary>
    /// Order matters: weapon statistics first, then mastering (which reads the last battle's
    /// location and the pre-battle snapshot), then the daily battle streak.
    /// </summary>
    private void AwardBattle(AwardBattleData awardData)
    {
        UpdateWeaponStatistic(awardData);
        UpdateMastering(awardData);
        CheckSequentBattleDaysAchievement();
    }

    /// <summary>
    /// Adds the battle's kills, headshot kills, shots and hits to the active weapon, plus one win
    /// for a won battle; with no active weapon nothing is recorded.
    /// </summary>
    private void UpdateWeaponStatistic(AwardBattleData awardData)
    {
        CustomPlayerDataWeapon currWeaponData = GetActivePlayerWeapon();

        if (currWeaponData != null)
        {
            currWeaponData.kills += awardData.kills;
            currWeaponData.killsHead += awardData.killsHead;
            currWeaponData.wins += awardData.win ? 1 : 0;
            currWeaponData.shots += awardData.shots;
            currWeaponData.shotsGoal += awardData.shotsGoal;
        }
    }

    /// <summary>
    /// For each distinct static location where the player has mastering data, compares the player's
    /// exp with the unlockExp of that location's highest level and raises the location's hero
    /// achievement when it is reached.
    /// </summary>
    private void CheckMasteringAchievements()
    {
        List<RoomsBalanceData> staticRoomData = _staticData.GetRoomData().ToList();
        List<string> maps = staticRoomData.Select(r => r.location).Distinct().ToList();

        foreach (string location in maps)
        {
            MasteringDeserializeData roomData = _customPlayerDatas.mastering.Find(l => l.mapid == location);
            if (roomData == null)
                continue;

            int maxLoactionLevel = staticRoomData.FindAll(r=>r.location.Equals(location)).Max(r=>r.locationLevel);
            RoomsBalanceData maxRoom = staticRoomData.Find(r => r.location.Equals(location) && r.locationLevel == maxLoactionLevel);

            int points = roomData.exp;
            if (points >= maxRoom.unlockExp)
            {
                AchievementEventType masteringType = GetMasteringAchievementByLocation(location);
                if (masteringType != AchievementEventType.NONE)
                    CustomEventDelegate.OnEvent(new CEAchievements()
                    {
                        AchievementEventType = masteringType
                    });
            }
        }
    }

    /// <summary>
    /// Fixed mapping from location name to hero achievement; an unknown name is logged and returns
    /// NONE, which callers skip.
    /// </summary>
    private AchievementEventType GetMasteringAchievementByLocation(string location)
    {
        switch (location)
        {
            case "military":
                return AchievementEventType.HEROMILITARY;
            case "east":
                return AchievementEventType.HEROEAST;
            case "port":
                return AchievementEventType.HEROPORT;
            case "factory":
                return AchievementEventType.HEROFACTORY;
            case "torgo":
                return AchievementEventType.HEROTORGO;
            default:
                Debug.LogError("GetMasteringAchievementByLocation. Error: non-existent mastering.location : " + location);
                return AchievementEventType.NONE;
        }
    }

    /// <summary>
    /// Raises at most one weapon achievement and one armor achievement: the first owned weapon in
    /// static order with all upgrades maxed decides between PERFECTSNIPER and PERFECTRIFFLE, and
    /// the first fully upgraded owned armor raises PERFECTARMOR.
    /// </summary>
    private void CheckAnyUpgradeMaxAchievement()
    {
        List<WeaponBalanceData> weaponList = _staticData.GetWeaponData().ToList();
        List<ArmoryBalanceData> armoryList = _staticData.GetArmorData().ToList();

        foreach (WeaponBalanceData weapon in weaponList)
        {
            if (!_customPlayerDatas.weapon.Exists(w => w.weaponId == weapon.id))
                continue;

            if (IsWeaponUpgradesMax(weapon.id))
            {
                CustomEventDelegate.OnEvent(new CEAchievements() { AchievementEventType = weapon.type.Equals("sniper") ? AchievementEventType.PERFECTSNIPER : AchievementEventType.PERFECTRIFFLE });
                break;
            }
        }

        foreach (ArmoryBalanceData armory in armoryList)
        {
            if (!_customPlayerDatas.armory.Exists(w => w.armorId == armory.id))
                continue;

            if (IsArmorUpgradesMax(armory.id))
            {
                CustomEventDelegate.OnEvent(new CEAchievements() { AchievementEventType = AchievementEventType.PERFECTARMOR });
                break;
            }
        }
    }

    /// <summary>
    /// PERFECTAA needs every static armor owned and maxed, PERFECTAW the same for weapons, and
    /// PERFECTALL both.
    /// </summary>
    private void CheckUpgradesMaxAchievements()
    {
        bool isArmorUpgradesMax = IsAllArmorUpgradesMax();
        bool isWeaponUpgradesMax = IsAllWeaponUpgradesMax();

        if (isArmorUpgradesMax)
            CustomEventDelegate.OnEvent(new CEAchievements() { AchievementEventType = AchievementEventType.PERFECTAA });

        if (isWeaponUpgradesMax)
            CustomEventDelegate.OnEvent(new CEAchievements() { AchievementEventType = AchievementEventType.PERFECTAW });

        if (isWeaponUpgradesMax && isArmorUpgradesMax)
            CustomEventDelegate.OnEvent(new CEAchievements() { AchievementEventType = AchievementEventType.PERFECTALL });
    }

    /// <summary>
    /// ALLSNIPERS and ALLRIFLES carry the number of owned weapons of that type and fire whenever at
    /// least one is owned; ALLARMORS fires only when every static armor is owned, and ALLEQUIPMENT
    /// only when both weapon types and armor are complete. Example: owning 2 of 4 rifles raises
    /// ALLRIFLES with Count 2.
    /// </summary>
    private void CheckBoughtAllEquipAchievement()
    {
        bool isBoughtAllSniper = IsBoughtAllWeapons("sniper");
        bool isBoughtAllRifle = IsBoughtAllWeapons("rifle");
        bool isBoughtAllArmory = IsBoughtAllArmory();

        List<WeaponBalanceData> allRifleStaticWeapons = _staticData.GetWeaponData().ToList().FindAll(w => w.type == "rifle");
        int allBoughtRifleCount = _customPlayerDatas.weapon.FindAll(w => allRifleStaticWeapons.Exists(wStatic => wStatic.id.Equals(w.weaponId))).Count;

        List<WeaponBalanceData> allSniperStaticWeapons = _staticData.GetWeaponData().ToList().FindAll(w => w.type == "sniper");
        int allBoughtSniperCount = _customPlayerDatas.weapon.FindAll(w => allSniperStaticWeapons.Exists(wStatic => wStatic.id.Equals(w.weaponId))).Count;

        if (allBoughtSniperCount > 0)
        {
            CustomEventDelegate.OnEvent(new CEAchievements() { AchievementEventType = AchievementEventType.ALLSNIPERS, Count = allBoughtSniperCount });
        }

        if (allBoughtRifleCount > 0)
        {
            CustomEventDelegate.OnEvent(new CEAchievements() { AchievementEventType = AchievementEventType.ALLRIFLES, Count = allBoughtRifleCount });
        }

        if (isBoughtAllArmory)
        {
            CustomEventDelegate.OnEvent(new CEAchievements() { AchievementEventType = AchievementEventType.ALLARMORS });
        }

        if (isBoughtAllRifle && isBoughtAllSniper && isBoughtAllArmory)
        {
            CustomEventDelegate.OnEvent(new CEAchievements() { AchievementEventType = AchievementEventType.ALLEQUIPMENT });
        }
    }

    /// <summary>
    /// PAINTEXPERT needs every static weapon camouflage id and then every armor camouflage id in
    /// the used list; the weapon check runs first and returns early on a miss. Empty static lists
    /// count as complete.
    /// </summary>
    private void CheckAllUsedCamouflagesAchievement()
    {
        List<string> allPlayerCamouflages = _customPlayerDatas.camouflagesUsed;
        List<string> allWeaponCamouflages = _staticData.GetWeaponCamouflages().ToList().Select(c => c.id).ToList();
        List<string> allArmoryCamouflages = _staticData.GetArmoryCamouflages().ToList().Select(c => c.id).ToList();
        bool isCameleon = true;

        for (int i = 0; i < allWeaponCamouflages.Count; i++)
        {
            if (!allPlayerCamouflages.Contains(allWeaponCamouflages[i]))
            {
                isCameleon = false;
                break;
            }
        }

        if (!isCameleon)
            return;

        for (int i = 0; i < allArmoryCamouflages.Count; i++)
        {
            if (!allPlayerCamouflages.Contains(allArmoryCamouflages[i]))
            {
                isCameleon = false;
                break;
            }
        }

        if (isCameleon)
        {
            CustomEventDelegate.OnEvent(new CEAchievements() { AchievementEventType = AchievementEventType.PAINTEXPERT });
        }
    }

    /// <summary>
    /// Starts from every static avatar id and removes those the player owns and those in the
    /// unlocks list; MANYFACED fires when nothing remains. Example: static a, b, c with a owned and
    /// c unlocked leaves b, so no event.
    /// </summary>
    private void CheckAllAvatarsAchievement()
    {
        List<string> staticAllAvatars = _staticData.GetAvatarsData().ToList().Select(a => a.id).ToList();
        List<string> playerAllAvatars = _customPlayerDatas.avatars.Select(a => a.id).ToList();
        List<string> playerUnlocks = _customPlayerDatas.unlocks;

        for (int i = 0; i < playerAllAvatars.Count; i++)
        {
            string avatarId = playerAllAvatars[i];
            if (staticAllAvatars.Contains(avatarId))
                staticAllAvatars.Remove(avatarId);
        }

        for (int i = 0; i < playerUnlocks.Count; i++)
        {
            string itemId = playerUnlocks[i];
            if (staticAllAvatars.Contains(itemId))
                staticAllAvatars.Remove(itemId);
        }

        if (staticAllAvatars.Count == 0)
        {
            CustomEventDelegate.OnEvent(new CEAchievements()
            {
                AchievementEventType = AchievementEventType.MANYFACED
            });
        }
    }

    /// <summary>
    /// True when every static weapon of the type is owned; a type with no static weapons gives
    /// true.
    /// </summary>
    private bool IsBoughtAllWeapons(string weaponType)
    {
        List<WeaponBalanceData> staticWeaponList = _staticData.GetWeaponData().ToList().FindAll(w => w.type == weaponType);
        List<CustomPlayerDataWeapon> playerWeaponList = _customPlayerDatas.weapon;

        bool isBought = true;
        foreach (WeaponBalanceData staticWeaponData in staticWeaponList)
        {
            if (!playerWeaponList.Exists(w => w.weaponId == staticWeaponData.id))
            {
                isBought = false;
                break;
            }
        }

        return isBought;
    }

    /// <summary>
    /// True when every static armor is owned; an empty static armor list gives true.
    /// </summary>
    private bool IsBoughtAllArmory()
    {
        List<ArmoryBalanceData> staticArmorList = _staticData.GetArmorData().ToList();
        List<CustomPlayerDataArmor> playerArmorList = _customPlayerDatas.armory;

        bool isBought = true;
        foreach (ArmoryBalanceData staticArmorData in staticArmorList)
        {
            if (!playerArmorList.Exists(w => w.armorId == staticArmorData.id))
            {
                isBought = false;
                break;
            }
        }

        return isBought;
    }

    /// <summary>
    /// Day boundaries are measured back from the next server reset: one day back is the start of
    /// the current server day, two days back the start of the previous one. A last battle before
    /// the previous day resets the streak; one within the previous day extends it and raises
    /// PERSISTENT; one already today changes nothing. Example: next reset at T and last battle at T
    /// minus 100000 seconds falls in the previous day, so the streak grows.
    /// </summary>
    private void CheckSequentBattleDaysAchievement()
    {
        long nextSeverResetTime = _timerEntity.GetNextServerResetTime();
        // 24 hours expressed as 86400 seconds.
        long dayDurationSeconds = (long)new TimeSpan(24, 0, 0).TotalSeconds;

        long prevTomorrowZeroTimestamp = nextSeverResetTime - dayDurationSeconds;
        long prevPrevTomorrowZeroTimestamp = nextSeverResetTime - dayDurationSeconds * 2;

        if (_customPlayerDatas.lastBattleStartTime < prevPrevTomorrowZeroTimestamp)
        {
            _customPlayerDatas.ResetSequentBattleDays();
            _customPlayerDatas.SetLastStartBattleTimestamp(MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().startBattleTimestamp);
        }
        else if (_customPlayerDatas.lastBattleStartTime < prevTomorrowZeroTimestamp)
        {
            _customPlayerDatas.IncreaseSequentBattleDays();
            // The timestamp is updated when the streak resets or grows, so later battles on the
            // same day skip both branches.
            _customPlayerDatas.SetLastStartBattleTimestamp(MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().startBattleTimestamp);

            CustomEventDelegate.OnEvent(new CEAchievements()
            {
                AchievementEventType = AchievementEventType.PERSISTENT
            });
        }
    }

    /// <summary>
    /// Ignores a missing profile or an empty list and adds only ids not yet unlocked. Each new id
    /// is passed to AddBoughtEmblem, which acts only when the id is a static emblem. The unlock
    /// notification fires once per call, and only when at least one id was new.
    /// </summary>
    private void SetUnlocked(List<string> itemsIdsList)
    {
        if (_customPlayerDatas == null || itemsIdsList == null || itemsIdsList.Count == 0)
            return;

        bool isNew = false;
        foreach (string contentId in itemsIdsList)
        {
            if (!_customPlayerDatas.unlocks.Contains(contentId))
            {
                _customPlayerDatas.unlocks.Add(contentId);

                AddBoughtEmblem(contentId);
                isNew = true;
            }
        }

        if (isNew)
            NotifyUnlockContent();
    }

    /// <summary>
    /// Re-checks MANYFACED first, since unlocked ids count toward the avatar collection, then tells
    /// listeners.
    /// </summary>
    private void NotifyUnlockContent()
    {
        CheckAllAvatarsAchievement();
        ActionUnlockContent();
    }

    private void SetTutorialLevelNotComplete()
    {
        _isTutorialLevelComplete = false;
    }

    /// <summary>
    /// Adds the money and rank-point factors of the active weapon and armor camouflages to the
    /// running totals; a missing camouflage adds nothing.
    /// </summary>
    private void AddCamouflageBonus(ref float moneyBonusRate, ref float rankPointsBonusRate)
    {
        WeaponCamouflagesBalanceData activeWeaponCamu = MonoBehaviourSingleton<GameEnvironment>.Instance.Weapon.GetActiveWeaponCamouflage();
        ArmoryCamouflagesBalanceData activeArmorCamu = MonoBehaviourSingleton<GameEnvironment>.Instance.Armory.GetActiveArmoryCamouflage();

        if (activeWeaponCamu != null)
        {
            moneyBonusRate += activeWeaponCamu.moneyFactorAdd;
            rankPointsBonusRate += activeWeaponCamu.pointsFactorAdd;
        }

        if (activeArmorCamu != null)
        {
            moneyBonusRate += activeArmorCamu.moneyFactorAdd;
            rankPointsBonusRate += activeArmorCamu.pointsFactorAdd;
        }
    }

    /// <summary>
    /// Location rates are added only when the battle button shows a location bonus.
    /// </summary>
    private void AddLocationBonus(ButtonBattleItemContextLobby buttonBattleData, ref float moneyBonusRate, ref float rankPointsBonusRate)
    {
        if (buttonBattleData.IsShowLocationBonus)
        {
            moneyBonusRate += buttonBattleData.LocationMoneyBonusRate;
            rankPointsBonusRate += buttonBattleData.LocationRankPointsBonusRate;
        }
    }

    /// <summary>
    /// Replaces the profile with the server's copy and sets the first-death flag from whether any
    /// weapon records a death. Timers are converted from milliseconds to seconds before any
    /// listener sees the data, then the setup event and the general update are raised in that
    /// order.
    /// </summary>
    private void OnSetupPlayerData(CustomPlayerDatas data)
    {
        _customPlayerDatas = data;
        _isFirstDeath = _customPlayerDatas.weapon.Find(w => w.deaths > 0) == null;

        _customPlayerDatas.SetTimersFromMillisToSeconds();

        ActionSetupCustomPlayerData(_customPlayerDatas);

        UpdateData();
    }

    /// <summary>
    /// Looks for the first static room whose unlock level equals the derived level, rooms unlocking
    /// at level 1 or below excluded. When one exists the default battle choice is recomputed, so
    /// the new location becomes the selected death-match map, and ActionUnlockLocation is raised.
    /// </summary>
    private void CheckOpenNewLocation()
    {
        RoomsBalanceData newUnlockRoom = null;

        ReadOnlyCollection<RoomsBalanceData> roomsDataStatic = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetRoomData();
        int currLvl = GetCurrentRankLevel();
        foreach (RoomsBalanceData room in roomsDataStatic)
        {
            if (room.unlockLvl > 1 && room.unlockLvl == currLvl)
            {
                newUnlockRoom = room;
                break;
            }
        }

        if (newUnlockRoom != null)
        {
            SetDefaultBattleChoose();
            ActionUnlockLocation(newUnlockRoom);
        }
    }

    /// <summary>
    /// Acts only on experience changes. When the derived level is above the stored one, the new
    /// level, in-level exp and server time are stored and every rank between them is queued for
    /// awarding. Example: stored level 2 and derived level 4 queue ranks 3 and 4. Because the
    /// stored level is updated, a repeated event at the same exp queues nothing.
    /// </summary>
    private void CustomEvent(CustomEvent cEvent)
    {
        if (cEvent is CEExpChange)
        {
            int localCurrLvl = GetCurrentRankLevel();
            int oldLvl = _customPlayerDatas.level;
            if (oldLvl < localCurrLvl)
            {
                RanksBalanceData ranksData = _staticData.GetRanksDataFromLvl(localCurrLvl);
                // Read before SetLevel, so it is computed from the pre-update level and points
                // like localCurrLvl.
                int localCurrExp = GetCurrentExp();
                int difLvl = localCurrLvl - oldLvl;
                _customPlayerDatas.SetLevel(localCurrLvl, localCurrExp, _timerEntity.GetServerTimeSeconds());

                for (int i = 1; i <= difLvl; i++)
                {
                    RanksBalanceData rank = _staticData.GetRanksDataFromLvl(oldLvl + i);
                    if (rank != null)
                        _awardRanksList.Add(rank);
                }
            }

            if (_awardRanksList.Count > 0)
            {
                Debug.LogFormat("PlayerEntity. New ranks count: {0}", _awardRanksList.Count);
            }
        }
    }

    /// <summary>
    /// Adds the battle's points to the location's mastering while counting at most one new
    /// mastering level per battle. pointSum is stored exp plus battle points; a level is new when
    /// its threshold is nonzero, at most pointSum and above the snapshot exp. Example: thresholds
    /// 0, 100, 300, 600, snapshot 80 and 250 battle points give pointSum 330, so 100 and 300 are
    /// new; the 100 level becomes pending and exp is set to 299, which leaves 300 to be crossed in
    /// a later battle.
    /// </summary>
    private void UpdateMastering(AwardBattleData awardData)
    {
        List<RoomsBalanceData> roomData = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetRoomData().ToList();
        string location = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().location;
        MasteringDeserializeData playerMasteringData = _customPlayerDatas.mastering.Find(f => f.mapid == location);
        int pointSum = (playerMasteringData != null ? playerMasteringData.exp : 0) + awardData.resource_points;
        List<RoomsBalanceData> masteryLocation = roomData.FindAll(f => f.location == location);
        // Sorting by unlockExp makes First() the lowest newly crossed level and index 1 the next
        // one.
        masteryLocation.Sort((mapX, mapY) => mapX.unlockExp.CompareTo(mapY.unlockExp));
        // The pre-battle snapshot is the baseline, so thresholds already passed before the battle
        // are not announced again.
        MasteringDeserializeData cacheMasteringData = _cachedPlayerProgress.mastering.Find(f => f.mapid == location);
        int cachePoints = 0;
        if (cacheMasteringData != null)
        {
            cachePoints = cacheMasteringData.exp;
        }

        List<RoomsBalanceData> newMastery = masteryLocation.FindAll(f => f.unlockExp <= pointSum && f.unlockExp > cachePoints && f.unlockExp != 0);
        if (newMastery.Count > 0)
        {
            ActionHideButtonRepeat();
            _newMasteringData = newMastery.First();
            if (newMastery.Count > 1)
            {
                _customPlayerDatas.SetMastering(newMastery[1].unlockExp - 1, location);
            }
            else
            {
                _customPlayerDatas.AddMastering(awardData.resource_points, location);
            }
        }
        else
        {
            _newMasteringData = null;
            _customPlayerDatas.AddMastering(awardData.resource_points, location);
        }
    }

    /// <summary>
    /// Every second, once the profile is loaded and at least one daily win is counted, resets the
    /// daily win cycle when its reset time has arrived and notifies listeners.
    /// </summary>
    private void OnTickSecond()
    {
        if (_customPlayerDatas != null && _customPlayerDatas.dailyWinCount > 0 && IsTimeResetDailyWinBonus())
        {
            _customPlayerDatas.ResetNextDailyWinBonus();
            UpdateData();
        }
    }

    /// <summary>
    /// Inclusive comparison: a reset time equal to the current server second already counts as due.
    /// </summary>
    private bool IsTimeResetDailyWinBonus()
    {
        return _customPlayerDatas.dailyWinCountResetTime <= _timerEntity.GetServerTimeSeconds();
    }
    /// <summary>
    /// Purchase confirmation: an id with no static avatar data is logged and ignored; otherwise the
    /// avatar is added to the profile, SetAvatar is called with it and listeners are notified.
    /// </summary>
    private void OnBoughtAvatar(string avatarId)
    {
        AvatarsBalanceData avatarBalanceData = MonoBehaviourSingleton<GameEnvironment>.Instance.StaticData.GetAvatarDataById(avatarId);

        if (avatarBalanceData == null)
        {
            Debug.LogErrorFormat("OnBoughtAvatar. Error: avatarBalanceData == null for avatarId: {0}", avatarId);
            return;
        }

        _customPlayerDatas.AddAvatar(avatarId);
        SetAvatar(avatarId);
        UpdateData();
    }

    /// <summary>
    /// Ids that are not static emblems are ignored, which is what lets SetUnlocked pass every
    /// unlocked id through here. Each emblem added raises ENSIGN with Count 1.
    /// </summary>
    private void AddBoughtEmblem(string emblemId)
    {
        EmblemsBalanceData emblemBalanceData = _staticData.GetEmblemDataById(emblemId);

        if (emblemBalanceData == null)
            return;

        _customPlayerDatas.AddBoughtEmblem(emblemId);

        CustomEventDelegate.OnEvent(new CEAchievements()
        {
            AchievementEventType = AchievementEventType.ENSIGN,
            Count = 1
        });
    }

    /// <summary>
    /// True only when every static weapon is owned and fully upgraded; one missing or partial
    /// weapon ends the scan. An empty static list gives true.
    /// </summary>
    private bool IsAllWeaponUpgradesMax()
    {
        List<WeaponBalanceData> allWeapons = _staticData.GetWeaponData().ToList();
        bool isMax = true;

        foreach (WeaponBalanceData weapon in allWeapons)
        {
            string weaponId = weapon.id;
            if (!_customPlayerDatas.weapon.Exists(a => a.weaponId == weaponId) || !IsWeaponUpgradesMax(weaponId))
            {
                isMax = false;
                break;
            }
        }

        return isMax;
    }

    /// <summary>
    /// Sorting the weapon's upgrades by type makes equal types adjacent, so each type is handled
    /// once: its highest-level upgrade must be among the weapon's owned upgrades. Example: damage
    /// levels 1 to 3 and scope levels 1 and 2 require the damage level-3 and scope level-2 ids. A
    /// weapon with no upgrades defined, or not owned, gives false with an error log.
    /// </summary>
    private bool IsWeaponUpgradesMax(string targetId)
    {
        bool isMax = true;
        string lastUpgradType = string.Empty;
        int maxUpgradeLvl = 0;
        List<WeaponUpgradesBalanceData> weaponUpgradesList = _staticData.GetUpgradeWeaponData().ToList().FindAll(u => u.weaponName == targetId).OrderBy(u => u.type).ToList();
        CustomPlayerDataWeapon playerWeaponData = _customPlayerDatas.weapon.Find(w => w.weaponId.Equals(targetId));

        if (weaponUpgradesList == null || weaponUpgradesList.Count == 0)
        {
            Debug.LogErrorFormat("IsAllWeaponUpgradesMax. Error: weaponUpgradesList == null or empty for targetId: {0}", targetId);
            return false;
        }

        if (playerWeaponData == null)
        {
            Debug.LogErrorFormat("IsAllWeaponUpgradesMax. Error: playerWeaponData == null for targetId: {0}", targetId);
            return false;
        }

        for (int i = 0; i < weaponUpgradesList.Count; i++)
        {
            WeaponUpgradesBalanceData upgrade = weaponUpgradesList[i];
            if (lastUpgradType.Equals(upgrade.type))
                continue;

            lastUpgradType = upgrade.type;
            maxUpgradeLvl = weaponUpgradesList.FindAll(w => w.type.Equals(lastUpgradType)).Max(w => w.lvl);

            WeaponUpgradesBalanceData maxUpgrade = weaponUpgradesList.Find(u => u.type.Equals(lastUpgradType) && u.lvl == maxUpgradeLvl);
            if (!playerWeaponData.upgrades.Contains(maxUpgrade.id))
            {
                isMax = false;
                break;
            }
        }

        return isMax;
    }

    /// <summary>
    /// True only when every static armor is owned and fully upgraded; an empty static armor list
    /// gives true.
    /// </summary>
    private bool IsAllArmorUpgradesMax()
    {
        List<ArmoryBalanceData> allArmories = _staticData.GetArmorData().ToList();
        bool isMax = true;

        foreach (ArmoryBalanceData armory in allArmories)
        {
            string armorId = armory.id;
            if (!_customPlayerDatas.armory.Exists(a => a.armorId == armorId) || !IsArmorUpgradesMax(armorId))
            {
                isMax = false;
                break;
            }
        }

        return isMax;
    }

    /// <summary>
    /// Same per-type check as IsWeaponUpgradesMax over the armor's upgrades: for each type the
    /// highest-level id must be owned; undefined upgrades or an unowned armor give false.
    /// </summary>
    private bool IsArmorUpgradesMax(string targetId)
    {
        bool isMax = true;
        string lastUpgradType = string.Empty;
        int maxUpgradeLvl = 0;
        List<ArmoryUpgradesBalanceData> armoryUpgradesList = _staticData.GetUpgradeArmorData().ToList().FindAll(u => u.armoryName == targetId).OrderBy(u => u.type).ToList();
        CustomPlayerDataArmor playerArmorData = _customPlayerDatas.armory.Find(a => a.armorId.Equals(targetId));

        if (armoryUpgradesList == null || armoryUpgradesList.Count == 0)
        {
            Debug.LogErrorFormat("IsAllArmorUpgradesMax. Error: armoryUpgradesList == null or empty for targetId: {0}", targetId);
            return false;
        }

        if (playerArmorData == null)
        {
            Debug.LogErrorFormat("IsAllArmorUpgradesMax. Error: playerArmorData == null for targetId: {0}", targetId);
            return false;
        }

        for (int i = 0; i < armoryUpgradesList.Count; i++)
        {
            ArmoryUpgradesBalanceData upgrade = armoryUpgradesList[i];
            if (lastUpgradType.Equals(upgrade.type))
                continue;

            lastUpgradType = upgrade.type;
            maxUpgradeLvl = armoryUpgradesList.FindAll(w => w.type.Equals(lastUpgradType)).Max(w => w.lvl);

            ArmoryUpgradesBalanceData maxUpgrade = armoryUpgradesList.Find(u => u.type.Equals(lastUpgradType) && u.lvl == maxUpgradeLvl);
            if (!playerArmorData.upgrades.Contains(maxUpgrade.id))
            {
                isMax = false;
                break;
            }
        }

        return isMax;
    }
}
