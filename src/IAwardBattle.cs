/*
 * Contract for a disposable holder of post-battle results: the last battle's award data and win
 * state, the player's statistic place, and battle rating values.
 */
using System;

public interface IAwardBattle : IDisposable
{
    void ClearBattleAward();
    AwardBattleData GetAwardBattle();
    bool HasAwards();
    bool IsWinnerInLastBattle();
    int GetAwardsCount();
    void SetMyStatisticPlace(int place);
    int GetMyStatisticPlace();
    void UpdateMyBattleRating(BattleRatingData battleRatingData);
    string GetMyBattleRatingMark();
    BattleRatingData GetBattleRating();
    int GetLastSkillRating();
}
