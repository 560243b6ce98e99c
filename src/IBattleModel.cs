/*
 * Contract for the in-battle model that hands battle activity to subscribers as C# events: room
 * joins, new rounds, spawns and removals, shots, hits, first blood and kills, bonuses, awards,
 * game over with statistics, votes and timer ticks. It also exposes the local player's model, the
 * statistics model and custom statistics. Other code can look up player models by id, by spawn
 * point or by predicate, read team data, and ask about friends, enemy assistance and respawn
 * cooldown.
 */
using System;
using System.Collections.Generic;

public interface IBattleModel : IDisposable
{
    event Action<JoinRoomData> ActionJoinBattleRoom;
    event Action ActionStartNewRound;
    event Action<IPrimitivePlayerModel> ActionSpawnPlayer;
    event Action<List<IPrimitivePlayerModel>> ActionRemovePlayers;
    event Action<HitData> ActionFirstBlood;
    event Action<List<ShotData>> ActionShotBroadcast;
    event Action<List<HitData>> ActionHitEnemyBroadcast;
    event Action<HitData> ActionKill;
    event Action<spawnBonusBroadcastEvent> ActionSpawnBonusBroadcast;
    event Action<hitBonusBroadcastEvent> ActionHitBonusBroadcast;
    event Action<AwardBattleData> ActionAwardBattle;
    event Action<int> ActionGameOver;
    event Action<List<gameOverBroadcastEvent>> ActionGameOverStatistic;
    event Action<List<voteBroadcastEvent>> ActionVote;
    /// <summary>
    /// The three tick events each carry one int, one per timer: time left, respawn and vote.
    /// </summary>
    event Action<int> ActionTickTimeLeftTimer;
    event Action<int> ActionTickRespawnTimer;
    event Action<int> ActionTickVoteTimer;

    IPlayerBattleModel PlayerModel { get; }
    IBattleStatisticModel BattleStatisticModel { get; }
    CustomStatistics CustomStatistics { get; }

    void CheckBattleOnFocus(bool focusStatus);
    TeamData GetMyTeamData();
    TeamData GetFirstTeamData();
    TeamData GetSecondTeamData();
    float GetEnemyAssistanceTimeout();
    string GetBotName(string botNameKey, int botId);
    /// <summary>
    /// Takes the target player, the body part hit and the damage, and returns the defence ratio as
    /// a float for that hit.
    /// </summary>
    float GetMobDefenceRatio(IPrimitivePlayerModel targetPlayer, HitBodyType hitBodyType, int damage);
    List<IPrimitivePlayerModel> GetPlayersModelsList();
    /// <summary>
    /// Generic lookup by predicate; the ById and BySpawn variants below search by a fixed key
    /// instead.
    /// </summary>
    IPrimitivePlayerModel GetPlayerModel(Predicate<IPrimitivePlayerModel> predicate);
    IPrimitivePlayerModel GetPlayerModelById(int id);
    IPrimitivePlayerModel GetPlayerModelBySpawn(int spawnId);
    int GetMapEnergyPrice();
    BattleMode GetBattleMode();
    int GetReviveTimeSeconds();
    int GetNewRoundVoteTime();
    int GetMyPlace();
    int GetMyKills();
    int GetMyDeaths();
    bool IsNoBots();
    /// <summary>
    /// Friend and enemy-assistance checks take a player id, not a model.
    /// </summary>
    bool IsFriend(int playerId);
    bool IsEnemyAssistance(int playerId);
    bool IsRespawnCooldown();
}
