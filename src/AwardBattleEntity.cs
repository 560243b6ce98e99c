/*
 * Collects battle award results from the network layer and turns them into credited resources,
 * combined totals and a letter grade. Each successful award response is stored and applied at
 * once: each nonzero resource is credited to the player and reported as an analytics source event,
 * the skill rating is remembered, and player data is refreshed. GetAwardBattle sums all stored
 * awards. Battle rating data is merged across calls and converted into a grade from D- to A+.
 * ClearBattleAward resets both the award list and the rating before the next battle.
 */
using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;

public class AwardBattleEntity : IAwardBattle
{
    private List<AwardBattleData> awardsList = new List<AwardBattleData>();
    private IResourcesEntity _resources;
    private INetworkProvider _networkProvider;
    private IPlayerEntity _player;
    /// <summary>
    /// Set from outside through SetMyStatisticPlace; this class only stores it.
    /// </summary>
    private int _myStatisticPlace;
    /// <summary>
    /// Stays -1 until the first award is applied.
    /// </summary>
    private int _lastSkillRating = -1;
    /// <summary>
    /// Null until UpdateMyBattleRating first runs and after ClearBattleAward. GetMyBattleRatingMark
    /// reads it without a null check.
    /// </summary>
    private BattleRatingData _battleRatingData;

    public AwardBattleEntity(IResourcesEntity resources, INetworkProvider network, IPlayerEntity player)
    {
        _resources = resources;
        _networkProvider = network;
        _player = player;
        // Award responses arrive through this subscription; Dispose removes it.
        _networkProvider.EventsAgregator.AwardBattleEvent.ResponseSuccess += OnAddAwardBattle;
    }

    public void Dispose()
    {
        _networkProvider.EventsAgregator.AwardBattleEvent.ResponseSuccess -= OnAddAwardBattle;
    }
    
    public int GetLastSkillRating()
    {
        return _lastSkillRating;
    }

    /// <summary>
    /// Awards are stored before being applied, so GetAwardsCount and GetAwardBattle include an
    /// award even while it is still being credited.
    /// </summary>
    private void OnAddAwardBattle(AwardBattleData data)
    {
        awardsList.Add(data);
        ApplyBattleAward(data);
    }

    public void ClearBattleAward()
    {
        awardsList.Clear();
        _battleRatingData = null;
    }

    public int GetAwardsCount()
    {
        return awardsList.Count;
    }

    private void ApplyBattleAward(AwardBattleData awardData)
    {
        Debug.Log("AwardBattleEntity ApplyBattleAward isVip = " + awardData.isVip);
        // чтобы випка не кончалась сразу так как энергия не копится
        if (awardData.isVip
            && Application.isMobilePlatform)
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.LobbyModel.VipModel.ReactivateVip();
        }

        AwardBattleData award = awardData;

        // Each nonzero resource is credited and reported separately, so one award can produce up
        // to four analytics events.
        int resVal = 0;
        if (award.resource_energy != 0)
        {
            _resources.CreditEnergy(award.resource_energy);
            resVal = award.resource_energy;

            // Each analytics event is tagged with the last battle's level name and mode.
            CustomEventDelegate.OnEvent(new CEAnalyticsResources
            {
                flowType = GAResourceFlowType.Source,
                amount = resVal,
                resourceCurrency = AnalyticsResoucesCurrency.energy,
                itemId = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().levelName,
                itemType =  MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleModeAnalytics()
            });
        }
        if (award.resource_money != 0)
        {
            // Money and real currency go through the bonus credit methods with false as the second
            // argument.
            _resources.CreditMoneyBonus(award.resource_money, false);
            resVal = award.resource_money;

            CustomEventDelegate.OnEvent(new CEAnalyticsResources
            {
                flowType = GAResourceFlowType.Source,
                amount = resVal,
                resourceCurrency = AnalyticsResoucesCurrency.moneyBonus,
                itemId = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().levelName,
                itemType = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleModeAnalytics()
            });
        }
        if (award.resource_points != 0)
        {
            _resources.CreditExp(award.resource_points);
            resVal = award.resource_points;

            CustomEventDelegate.OnEvent(new CEAnalyticsResources
            {
                flowType = GAResourceFlowType.Source,
                amount = resVal,
                resourceCurrency =  AnalyticsResoucesCurrency.points,
                itemId = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().levelName,
                itemType = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleModeAnalytics()
            });
        }
        if (award.resource_real != 0)
        {
            _resources.CreditRealBonus(award.resource_real, false);
            resVal = award.resource_real;

            CustomEventDelegate.OnEvent(new CEAnalyticsResources
            {
                flowType = GAResourceFlowType.Source,
                amount = resVal,
                resourceCurrency = AnalyticsResoucesCurrency.goldBonus,
                itemId = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleData().levelName,
                itemType = MonoBehaviourSingleton<GameEnvironment>.Instance.Battle.GetLastBattleModeAnalytics()
            });
        }
        
        // Overwritten by each award, so after several awards only the latest skill rating remains.
        _lastSkillRating = awardData.skillRating;
        // Player data is refreshed once, after all resources are credited.
        _player.UpdateData();
        Debug.Log("ApplyBattleAward");
    }

    /// <summary>
    /// Adds up every counter across all stored awards. isVip takes the flag of the last award, and
    /// the number of won awards is stored through SetWinsCount. With no awards it returns a fresh
    /// object with default values.
    /// </summary>
    public AwardBattleData GetAwardBattle()
    {
        AwardBattleData test = new AwardBattleData();
        int wins = 0;

        foreach (AwardBattleData a in awardsList)
        {
            test.hits += a.hits;
            test.kills += a.kills;
            test.killsHead += a.killsHead;
            test.resource_energy += a.resource_energy;
            test.resource_money += a.resource_money;
            test.resource_points += a.resource_points;
            test.resource_real += a.resource_real;
            test.shots += a.shots;
            test.shotsGoal += a.shotsGoal;
            test.vipMoney += a.vipMoney;
            test.vipPoints += a.vipPoints;
            test.isVip = a.isVip;
            test.moneyBase += a.moneyBase;
            test.moneyWin += a.moneyWin;
            test.moneyFirstWin += a.moneyFirstWin;
            test.moneyCamouflage += a.moneyCamouflage;
            test.moneyLocation += a.moneyLocation;
            test.pointsBase += a.pointsBase;
            test.pointsWin += a.pointsWin;
            test.pointsFirstWin += a.pointsFirstWin;
            test.pointsCamouflage += a.pointsCamouflage;
            test.pointsLocation += a.pointsLocation;
            if (a.win) { wins++; }
        }
        test.SetWinsCount(wins);
        return test;
    }

    public void SetMyStatisticPlace(int place)
    {
        _myStatisticPlace = place;
    }

    public int GetMyStatisticPlace()
    {
        return _myStatisticPlace;
    }

    /// <summary>
    /// The first call stores the passed object itself, so later merges change the caller's
    /// instance. Later calls add the counters, but downTime, earnedRankPoints and battleSessionTime
    /// are replaced by the newest values. Accuracy is never merged.
    /// </summary>
    public void UpdateMyBattleRating(BattleRatingData battleRatingData)
    {
        if (_battleRatingData != null)
        {
            _battleRatingData.kills += battleRatingData.kills;
            _battleRatingData.shotsGoal += battleRatingData.shotsGoal;
            _battleRatingData.shots += battleRatingData.shots;
            _battleRatingData.deaths += battleRatingData.deaths;
            _battleRatingData.killsSeries += battleRatingData.killsSeries;
            _battleRatingData.headshots += battleRatingData.headshots;
            _battleRatingData.downTime = battleRatingData.downTime;
            _battleRatingData.earnedRankPoints = battleRatingData.earnedRankPoints;
            _battleRatingData.battleSessionTime = battleRatingData.battleSessionTime;
        }
        else
        {
            _battleRatingData = battleRatingData;
        }
    }

    public BattleRatingData GetBattleRating()
    {
        return _battleRatingData;
    }

    /// <summary>
    /// Computes a points-per-time score and maps it to a grade. Example: kills 5, deaths 2,
    /// headshots 1, killsSeries 0, accuracy 0.5, rank points 20 and session time 60 with no
    /// downtime give (300 + 100 + 0 + 10 + 20) / 60 ≈ 7.17, which is a D.
    /// </summary>
    public string GetMyBattleRatingMark()
    {
        float raiting = 0;

        float coefKills = 1;        // Убийства
        float coefHeads = 10;       // Выстрелы в голову
        float coefkillSeries = 1;   // Серии убийств
        float coefAccary = 2;       // Точность     
        float coefRankPuncts = 1;   // МайоРанги
        
        Debug.LogFormat("_battleRatingData.battleSessionTime = {0}; _battleRatingData.downTime = {1}", _battleRatingData.battleSessionTime, _battleRatingData.downTime);

        // The divisor is session time plus downtime, so idle time lowers the score.
        raiting = ((((_battleRatingData.kills - _battleRatingData.deaths) * 100) * coefKills) + ((_battleRatingData.headshots * 10) * coefHeads) +  ((_battleRatingData.killsSeries * 100) * coefkillSeries) +
                 ((_battleRatingData.accuracy * 10) * coefAccary) + ((_battleRatingData.earnedRankPoints) * coefRankPuncts))
                 / (_battleRatingData.battleSessionTime + _battleRatingData.downTime);

        string hardcoreMark = GetBattleRatingMark(raiting);

        Debug.Log("Get my battle raiting. Raiting: " + raiting + " - mark: " + hardcoreMark);

        // helper to debug on Relise
        Debug.LogFormat("Raiting data. kills: {0}. shots: {1}. shotsGoal: {2}. deaths: {3}. sessionTime: {4}. downTime: {5}. rankPoints: {6}. accuracy: {7}. headshots: {8}. killsSeries: {9}",
            _battleRatingData.kills, 
            _battleRatingData.shots, 
            _battleRatingData.shotsGoal, 
            _battleRatingData.deaths, 
            _battleRatingData.battleSessionTime,
            _battleRatingData.downTime, 
            _battleRatingData.earnedRankPoints, 
            _battleRatingData.accuracy,
            _battleRatingData.headshots, 
            _battleRatingData.killsSeries);
        
        return hardcoreMark;
    }


    /// <summary>
    /// Grades step every 5 points from 4.3 to 49.3. A covers only 49.3 up to 50, and A+ starts at
    /// 50. A NaN score matches no branch and returns an empty string.
    /// </summary>
    private string GetBattleRatingMark(float battleRaiting)
    {
        string scrorce = string.Empty;

            if (battleRaiting < 4.3f)
        {
            scrorce = "D-";
        }else if (battleRaiting < 9.3f && battleRaiting >= 4.3f)
        {
            scrorce = "D";
        }else if (battleRaiting < 14.3f && battleRaiting >= 9.3f)
        {
            scrorce = "D+";
        }else if (battleRaiting < 19.3f && battleRaiting >= 14.3f)
        {
            scrorce = "C-";
        }else if (battleRaiting < 24.3f && battleRaiting >= 19.3f)
        {
            scrorce = "C";
        }else if (battleRaiting < 29.3f && battleRaiting >= 24.3f)
        {
            scrorce = "C+";
        }else if (battleRaiting < 34.3f && battleRaiting >= 29.3f)
        {
            scrorce = "B-";
        }else if (battleRaiting < 39.3f && battleRaiting >= 34.3f)
        {
            scrorce = "B";
        }else if (battleRaiting < 44.3f && battleRaiting >= 39.3f)
        {
            scrorce = "B+";
        }else if (battleRaiting < 49.3f && battleRaiting >= 44.3f)
        {
            scrorce = "A-";
        }else if (battleRaiting < 50 && battleRaiting >= 49.3f)
        {
            scrorce = "A";
        }else if (battleRaiting >= 50f)
        {
            scrorce = "A+";
        }

        return scrorce;
    }

    public bool HasAwards()
    {
        if (awardsList == null || awardsList.Count == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads the win flag of the most recently received award, so at least one award must be
    /// stored; HasAwards reports whether one is.
    /// </summary>
    public bool IsWinnerInLastBattle()
    {
        return awardsList.LastOrDefault().win;
    }
}
