/*
 * Runs one simulated game client for load testing through a StressTestSFSX instance. Connect hooks
 * the lobby events. Each profile update prepares the bot: it gets a weapon, a name and, in squad
 * mode, a squad. Once it has a weapon and a name it picks a battle room and asks to join. Joining
 * a room loads its spawn points and hooks the battle events, which track enemies, health and the
 * current target. On every wake-up event the bot fires a batch of shots at its target's spawn
 * point.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Sfs2X.Entities;
using UnityEngine;

public class StressTestBot
{
   
    /// <summary>
    /// Built in SetDevidBot and handed to sfsxManager as its UnicIdBot in Connect.
    /// </summary>
    private string DEVID;
    private string NETID;
    public string UnicName;
    public int indexBot;
    
    /// <summary>
    /// Balance data from the latest rooms update; StartBattle and OnJoinBattleRoom both read its
    /// room list.
    /// </summary>
    private RoomLobbyBalanceData botsRoom;
    
    private StressTestSFSX sfsxManager;

    public CustomInfoBotData ObjectModelBot = new CustomInfoBotData();
    public PlayersData PlayerModelBot = new PlayersData();
    public BattleInfoBotData BattleModelBot = new BattleInfoBotData();
    /// <summary>
    /// Players in the current battle other than this bot, which are the candidates for a target; it
    /// is rebuilt on each player update and trimmed as enemies die.
    /// </summary>
    private List<PlayersData> listCurrentEnemy = new List<PlayersData>();
    
    /// <summary>
    /// Every player in the room, this bot included; Respawn looks up respawned enemies here because
    /// they were removed from listCurrentEnemy when they died.
    /// </summary>
    private List<PlayersData> listBattleRoomPlayersData = new List<PlayersData>();
    private List<spawnPoints> spawnPoint = new List<spawnPoints>();
    /// <summary>
    /// Reusable buffer that ShootBot fills, sends and clears on each wake-up.
    /// </summary>
    private List<ShootData> shootBot = new List<ShootData>();
    
    /// <summary>
    /// Starts as an empty lambda so invoking it before RegisterEvents adds StartBattle does
    /// nothing.
    /// </summary>
    private Action<string> ActionStartBattle = a => { };
    /// <summary>
    /// Room id from the last battle request; OnJoinBattleRoom uses it to find that room's spawn
    /// points in botsRoom.
    /// </summary>
    private string _lastRoomBattleId = string.Empty;
    private bool isNewRound;
    private bool IsReadyForBattle;
    private bool IsAlive;
    
    private void CheckReadyForBattle()
    {
        // The bot is ready only once it has both a weapon and a name; that flag then blocks
        // InitObjectModelBot from running setup again.
        if (IsHaveWeapon() && IsHaveName())
        {
            IsReadyForBattle = true;
            ActionStartBattle?.Invoke("level_2");
        }
        else
        {
            IsReadyForBattle = false;
        }
    }
    
// 1. Общее    
    public void InitSfsxManager(GameObject objMono)
    {
        sfsxManager = objMono.GetComponent<StressTestSFSX>();
    }

    /// <summary>
    /// Runs on every profile update from the server and copies the profile into the bot model.
    /// </summary>
    public void InitObjectModelBot(CustomPlayerDatas playerData)
    {
        //Info bot player object
        ObjectModelBot.weaponActive = playerData.weaponActive;
        ObjectModelBot.resource_energy = playerData.resource_energy;
        ObjectModelBot.name = playerData.name;
        ObjectModelBot.id = playerData.id;
        ObjectModelBot.login_device = playerData.login_device;
        ObjectModelBot.isRepeatBattle = false;
        ObjectModelBot.squadId = playerData.squad;
        ObjectModelBot.location = "military";
        // Mastering experience for the fixed "military" location, or 0 when the profile has no
        // entry for it; StartBattle uses this value to choose a room.
        var mastering = playerData.mastering.Find(f => f.mapid == ObjectModelBot.location);
        ObjectModelBot.pointMastering = mastering != null ? mastering.exp : 0;

        Debug.LogFormat("ObjectModelBot = {0}; RepeatBattle = {1}", ObjectModelBot.name, ObjectModelBot.isRepeatBattle);
        
        // After the bot is ready, later profile updates only refresh the model and do not start
        // setup again.
        if (IsReadyForBattle)
            return;
        
        if (ObjectModelBot.modeBattle == BattleType.squadmatch)
        {
            // The flag is set before the async squad check so that the check below is skipped and
            // repeat updates return early; the squad callback then runs the weapon and name chain.
            IsReadyForBattle = true;
            CheckOrCreateSquad(() => CheckWeaponAndName());
        }
        else
        {
            CheckWeaponAndName();
        }
        
        if (!IsReadyForBattle)
            CheckReadyForBattle();
    }

    /// <summary>
    /// Fills in whatever is missing, weapon first and then name, and each branch ends in
    /// CheckReadyForBattle.
    /// </summary>
    private void CheckWeaponAndName()
    {
        if (!IsHaveWeapon())
        {
            // The weapon id is fixed; the name comes from UnicName, which StressTestManager
            // assigns.
            BuyAndSetWeapon("weapon_m16", () =>
            {
                //ISetWeapon
                if (!IsHaveName())
                {
                    SetName(UnicName, () =>
                    {
                        //IsSetName
                        CheckReadyForBattle();
                    });
                }
                else
                {
                    CheckReadyForBattle();
                }
            });
        }
        else if (!IsHaveName())
        {
            SetName(UnicName, CheckReadyForBattle);
        }
        else
        {
            CheckReadyForBattle();
        }
    }

    public void InitBattleModelBot(PlayersData playersData)
    {
        BattleModelBot.id = playersData.id;
        BattleModelBot.hp = playersData.hp;
        BattleModelBot.maxHp = playersData.maxHp;
        BattleModelBot.spawn = playersData.spawn;
        BattleModelBot.weaponId = playersData.weaponId;
    }

    public void CheckOrCreateSquad(Action resultYes)
    {
        // Picks a random squad name from the first eleven names of NamesSquadTestBots, so bots
        // tend to meet in the same few squads.
        var nameSquad = Enum.GetNames(typeof(NamesSquadTestBots))[UnityEngine.Random.Range(0, 11)];
        sfsxManager.FindSquad(nameSquad, (resFind, squadDataFind) =>
        {
            // A result of 0 means the squad was found. A bot already in a squad goes straight on;
            // otherwise it tries to join, and if joining fails it creates a squad named by its
            // index parity.
            if (resFind == 0)
            {
                if (!IsHaveSquad())
                {
                    sfsxManager.JoinSquad(squadDataFind.id, resJoin =>
                    {
                        if (resJoin == 0)
                        {
                            ObjectModelBot.squadId = squadDataFind.id;
                            resultYes();
                        }
                        else
                        {
                            CreateSquad(resultYes);
                        }
                    });
                }
                else
                {
                    resultYes();
                }
            }
            else
            {
                // If no squad has that name, the bot creates one with that name, so later bots can
                // find and join it.
                CreateSquad(resultYes, nameSquad);
            }
        });
    }

    /// <summary>
    /// Splits bots into two squad names by index parity: for example, indexBot 4 gives "STClanGray"
    /// and 3 gives "STClanCian".
    /// </summary>
    public void CreateSquad(Action resultYes)
    {
        var squadTypes = indexBot % 2 == 0 ? "STClanGray" : "STClanCian";
        if (!IsHaveSquad())
        {
            sfsxManager.СreateSquad(squadTypes, "open", (res, name) =>
            {
                if (res == 0)
                {
                    ObjectModelBot.squadId = name;
                }

                // resultYes runs whether or not the creation succeeded, so the setup chain keeps
                // going; squadId changes only on success.
                resultYes();
            });
        }
        else
        {
            resultYes();
        }
    }
    
    public void CreateSquad(Action resultYes, string namesquad)
    {
        if (!IsHaveSquad())
        {
            sfsxManager.СreateSquad(namesquad, "open", (res, name) =>
            {
                if (res == 0)
                {
                    ObjectModelBot.squadId = name;
                }

                resultYes();
            });
        }
        else
        {
            resultYes();
        }
    }

    public void SetCountShoots(int countShoots)
    {
        ObjectModelBot.countShoots = countShoots;
    }
    
    public void SetTimeWakeUp(float time)
    {
        ObjectModelBot.timeWakeUp = time;
    }
    
    public void InitPlayerModelBot(PlayersData playersData)
    {
        PlayerModelBot = playersData;
    }
// 2.  Device
    public void SetDevidBot(string deviceUniqueIdentifier, string unicIdBot)
    {
        // For example, a device id followed by "G1TSBot4" gives a unique id per bot on a single
        // machine.
        DEVID = deviceUniqueIdentifier + unicIdBot;
    }

    public string GetDevidBot()
    {
        return DEVID;
    }

// 3. Object Model
    public bool IsHaveName()
    {
        return !string.IsNullOrEmpty(ObjectModelBot.name);
    }

    public bool IsHaveWeapon()
    {
        return !string.IsNullOrEmpty(ObjectModelBot.weaponActive);
    }
    
    public bool IsHaveSquad()
    {
        return !string.IsNullOrEmpty(ObjectModelBot.squadId);
    }

    public bool IsHaveEnergy(int countNeedEnergy)
    {
        return ObjectModelBot.resource_energy >= countNeedEnergy;
    }
    
//     3_1 Player Model
    public int LevelBot()
    {
        var temLevel = 0;
        return temLevel;
    }
    
// 4. Battle Model
    public void ChangeSpawn(int spawnId)
    {
        BattleModelBot.spawn = spawnId;
    }

    public void SetHP(int currentHP)
    {
        BattleModelBot.hp = currentHP;
    }

    public void RestoreHP()
    {
        BattleModelBot.hp = BattleModelBot.maxHp;
    }

    public void SetTargetBattle(int trgId, int trgSpawn)
    {
        BattleModelBot.targetId = trgId;
        BattleModelBot.targetSpawn = trgSpawn;
    }
    
// 5. WebRequests

    public void SetName(string name, Action action)
    {
        // The local name changes only on a 0 result, but action always runs, so
        // CheckReadyForBattle can run with no name and leave the bot not ready.
        sfsxManager.UpdateUsername(name, res =>
        {
            if (res == 0)
            {
                ObjectModelBot.name = name;
            }
            action();
        });
    }
    
    public void BuyAndSetWeapon(string weaponId, Action actionComplete)
    {
        // actionComplete is reached only through a successful purchase. After that it runs
        // whatever SetWeapon returns, and weaponActive changes only when SetWeapon returns 0.
        sfsxManager.BuyWeapon(weaponId, res =>
        {
            if (res == 0)
            {
                sfsxManager.SetWeapon(weaponId, result =>
                {
                    if (result == 0)
                    {
                        ObjectModelBot.weaponActive = weaponId;
                    }
                    actionComplete();
                });
            }
        });
    }
    

// 6. Start

    public void Connect()
    {
        // The wake-up time and id are handed over before connecting so that the manager has them
        // when the connection starts.
        sfsxManager.timeWakeUp = ObjectModelBot.timeWakeUp;
        sfsxManager.UnicIdBot = DEVID;
        // Handlers are attached before StartConnectToServer so that events raised during
        // connection and loading reach the bot.
        RegisterEvents();
        sfsxManager.StartConnectToServer();
    }

    private void DisconnectReason(string reason)
    {
        Debug.LogError("DisconnectReason = " + reason);
    }
// 7. Step all event

    private void RegisterEvents()
    {
        ActionStartBattle += StartBattle;
        sfsxManager.ActionOnJoinBattleRoom += OnJoinBattleRoom;
        sfsxManager.ActionLoadingDataComplete += InitData;
        sfsxManager.ActionRoomsBalanceDataUpdate += InitStaticData;
        sfsxManager.ActionCustomPlayerDataUpdate += InitObjectModelBot;
        sfsxManager.ActionWakeUpBot += ShootBot;
        sfsxManager.ActionAwardBattle += AwardBattle;
    }

    private void AwardBattle(AwardBattleData obj)
    {
        ObjectModelBot.pointMastering += obj.resource_points;
    }

    /// <summary>
    /// Removes only the lobby handlers added in RegisterEvents; battle handlers are removed
    /// separately by UnregisterEventBattle.
    /// </summary>
    public void UnregisterEvent()
    {
        ActionStartBattle -= StartBattle;
        sfsxManager.ActionOnJoinBattleRoom -= OnJoinBattleRoom;
        sfsxManager.ActionLoadingDataComplete -= InitData;
        sfsxManager.ActionRoomsBalanceDataUpdate -= InitStaticData;
        sfsxManager.ActionCustomPlayerDataUpdate -= InitObjectModelBot;
        sfsxManager.ActionWakeUpBot -= ShootBot;
        sfsxManager.ActionAwardBattle -= AwardBattle;
        Debug.Log("UnregisterEvent");
    }

    /// <summary>
    /// The first load after connecting only clears the flag, because profile updates drive the
    /// first battle. Each later load (returning from a battle) drops the battle handlers and checks
    /// readiness again to queue the next battle.
    /// </summary>
    private void InitData()
    {
        if (sfsxManager.IsFirstConnect)
        {
            sfsxManager.IsFirstConnect = false;
        }
        else
        {
            UnregisterEventBattle();
            CheckReadyForBattle();
        }
    }

    private void InitStaticData(RoomLobbyBalanceData room)
    {
        botsRoom = room;
    }

    public void SetModeBattle(BattleType mode)
    {
        ObjectModelBot.modeBattle = mode;
    }

    private void StartBattle(string idMap)
    {
        // 1 Select room
        RoomsBalanceData result = null;
        var temp = 0;
        // The bot takes the room at its location with the highest unlockExp strictly below its
        // mastering. With rooms at 0, 100 and 500 and mastering 300, it picks 100. If none
        // qualifies, the second pass takes the room with the highest unlockExp at that location.
        if (ObjectModelBot.pointMastering > 0)
        {
            foreach (var room in botsRoom.rooms)
            {
                if (room.location == ObjectModelBot.location && 
                    room.unlockExp >= temp && room.unlockExp < ObjectModelBot.pointMastering)
                {
                    result = room;
                    temp = room.unlockExp;
                }
            }
            
            if (result == null)
            {
                foreach (var room in botsRoom.rooms)
                {
                    if (room.location == ObjectModelBot.location && 
                        room.unlockExp >= temp)
                    {
                        result = room;
                        temp = room.unlockExp;
                    }
                }
            }
        }
        else
        {
            // A bot with no mastering takes the room at its location that needs no experience.
            result = botsRoom.rooms.Find(f => f.location == ObjectModelBot.location && f.unlockExp == 0);
        }

        // Energy is deducted only in the local model, based on the chosen room's price.
        ObjectModelBot.resource_energy -= result.energyPrice;

        // 2 Switch Mode Battle & Battle StartBattle 
        if (ObjectModelBot.modeBattle == BattleType.deathmatch)
        {
            _lastRoomBattleId = result.roomId;
            sfsxManager.StartBattleComplete(result.roomId, BattleType.deathmatch, ReadyToJoin);
        }

        // Without a squad, squad mode does not request a battle; it finds or creates a squad and
        // then runs the readiness check, which starts the battle again.
        if (ObjectModelBot.modeBattle == BattleType.squadmatch)
        {
            if (IsHaveSquad())
            {
                _lastRoomBattleId = result.roomId;
                // Squad and rating battles are requested only for rooms with locationLevel 3;
                // other rooms fall back to deathmatch.
                sfsxManager.StartBattleComplete(result.roomId,
                    result.locationLevel == 3 ? BattleType.squadmatch : BattleType.deathmatch,
                    ReadyToJoin);
            }
            else
            {
                CheckOrCreateSquad(CheckReadyForBattle);
            }
        }

        if (ObjectModelBot.modeBattle == BattleType.ratingmatch)
        {
            _lastRoomBattleId = result.roomId;
            sfsxManager.StartBattleComplete(result.roomId,
                result.locationLevel == 3 ? BattleType.ratingmatch : BattleType.deathmatch,
                ReadyToJoin);
        }
    }

    /// <summary>
    /// On failure the bot runs StartBattle again through ActionStartBattle, so a failing request
    /// keeps retrying.
    /// </summary>
    private void ReadyToJoin(int res, string idMap)
    {
        if (res != 0)
        {
            Debug.LogError("StartBattle error");
            ActionStartBattle?.Invoke(idMap);
        }
        else
        {
            sfsxManager.ReadyToJoin(null);
        }
    }

    public void UnregisterEventBattle()
    {
        sfsxManager.ActionPlayerDataUpdate -= PlayerDataUpdate;
        sfsxManager.ActionRespawn -= Respawn;
        sfsxManager.ActionHitEnemyBroadcast -= HitEnemyBroadcast;
        sfsxManager.ActionGameOverStatistic -= GameOverStatistic;
        sfsxManager.ActionGameOver -= GameOver;
        sfsxManager.ActionVote -= Vote;
        sfsxManager.ActionShotBroadcast -= ShotBroadcast;
        sfsxManager.ActionResponseStats -= ResponseStats;
    }

    private void RegisterEventBattle()
    {
        sfsxManager.ActionPlayerDataUpdate += PlayerDataUpdate;
        sfsxManager.ActionRespawn += Respawn;
        sfsxManager.ActionHitEnemyBroadcast += HitEnemyBroadcast;
        sfsxManager.ActionGameOverStatistic += GameOverStatistic;
        sfsxManager.ActionGameOver += GameOver;
        sfsxManager.ActionVote += Vote;
        sfsxManager.ActionShotBroadcast += ShotBroadcast;
        sfsxManager.ActionResponseStats += ResponseStats;
    }

    private void ChooseTargetBattle()
    {
        // Random.Range on ints excludes its upper bound, so the index is always valid when the
        // list is not empty.
        int countPlayer = listCurrentEnemy.Count;
        var indexChangeTarget = UnityEngine.Random.Range(0, countPlayer);
        if (listCurrentEnemy.Count != 0)
        {
            var secondCurPlayerData = listCurrentEnemy[indexChangeTarget];
            SetTargetBattle(secondCurPlayerData.id, secondCurPlayerData.spawn);
        }
        else
        {
            // A target spawn of -1 means no target; ShootBot skips firing and Respawn picks again
            // when an enemy comes back.
            SetTargetBattle(0, -1);
        }
        
    }
    
    private void PlayerDataUpdate(List<PlayersData> dataPlayers)
    {
        // The first player update after GameOver marks a new round and brings the bot back to
        // life.
        if (!isNewRound)
        {
            isNewRound = true;
            IsAlive = true;
        }

        BattleModelBot.countPlayers = dataPlayers.Count;
        listCurrentEnemy.Clear();
        listBattleRoomPlayersData.Clear();
        foreach (var curPlayerData in dataPlayers)
        {
            // BattleModelBot.id is set in OnJoinBattleRoom, so this split only works after the
            // room join.
            if (curPlayerData.id == BattleModelBot.id)
            {
                InitBattleModelBot(curPlayerData);
            }
            else
            {
                listCurrentEnemy.Add(curPlayerData);
            }
            listBattleRoomPlayersData.Add(curPlayerData);
        }
        ChooseTargetBattle();
    }

    private void Respawn(List<reviveBroadcastEvent> revivePlayers)
    {
        foreach (var bot in revivePlayers)
        {
            if (bot.id == BattleModelBot.id)
            {
                IsAlive = true;
                ChangeSpawn(bot.spawn);
                RestoreHP();
                ChooseTargetBattle();
            }
            else
            {
                // The shared PlayersData object gets its new spawn, so the change shows up in both
                // lists.
                var additionBot = listBattleRoomPlayersData.Find(f => f.id == bot.id);
                additionBot.spawn = bot.spawn;
                listCurrentEnemy.Add(additionBot);
                if (BattleModelBot.targetSpawn == -1)
                {
                    ChooseTargetBattle();
                }
            }
        }
    }

    /// <summary>
    /// A hit on this bot updates its health and kills it at 0 or less. An enemy's death removes it
    /// from the targets, and if it was the current target a new one is picked.
    /// </summary>
    private void HitEnemyBroadcast(List<hitEnemyBroadcast> hitPlayers)
    {
        foreach (var hit in hitPlayers)
        {
            if (hit.tid == BattleModelBot.id)
            {
                SetHP(hit.hp);
                if (hit.hp <= 0)
                {
                    DeathBot();
                }
            }
            else
            {
                if (hit.hp <= 0)
                {
                    listCurrentEnemy.RemoveAll(f => f.id == hit.tid);
                    if (hit.tid == BattleModelBot.targetId)
                    {
                        ChooseTargetBattle();
                    }
                }
            }
        }
    }

    private void DeathBot()
    {
        Debug.Log("DeathBot = " + ObjectModelBot.name);
        IsAlive = false;
    }

    /// <summary>
    /// Runs on each wake-up event from sfsxManager; a dead bot or one with no target does nothing.
    /// </summary>
    private void ShootBot()
    {
        if (IsAlive)
        {
            if (BattleModelBot.targetSpawn < 0)
            {
                return;
            }
            // Targets are located through the room's spawn points loaded in OnJoinBattleRoom; a
            // spawn id that is not among them makes the bot choose another target and skip this
            // shot.
            var curSpawn = spawnPoint.Find(f => f.id == BattleModelBot.targetSpawn);
            if (curSpawn == null)
            {
                ChooseTargetBattle();
                Debug.LogWarningFormat("targetSpawn = {0}; spawn = {1}, spawnPoint = {2}",
                    BattleModelBot.targetSpawn, curSpawn, spawnPoint.Count);
                return;
            }

            // The shot aims 0.3 above the spawn point; type is 0 for player spawns and 1 for any
            // other spawn type.
            var shot = new ShootData
            {
                spawn = curSpawn.id,
                direction = new Vector3(curSpawn.x, curSpawn.y + 0.3f, curSpawn.z),
                type = (int)curSpawn.type == (int)SpawnPointType.player ? 0 : 1
            };
            
            Debug.LogFormat("ShootBot {0} {1} = {2}", ObjectModelBot.name, ObjectModelBot.isRepeatBattle, shot.spawn);
            // The same shot is queued countShoots times and sent as one batch: a value of 3 sends
            // three identical entries, and 0 sends an empty list.
            for (int i = 0; i < ObjectModelBot.countShoots; i++)
            {
                shootBot.Add(shot);
            }
            sfsxManager.ShotEvents(shootBot);
            shootBot.Clear();
        }
    }

    private void GameOverStatistic(List<gameOverBroadcastEvent> gameOverPlayers)
    {
    }

    /// <summary>
    /// Clears the round state so the next PlayerDataUpdate starts a fresh round; only bots with
    /// isRepeatBattle ask to play again.
    /// </summary>
    private void GameOver(int voteTime)
    {
        isNewRound = false;
        IsAlive = false;
        if (ObjectModelBot.isRepeatBattle)
        {
            sfsxManager.WannaPlayEvent();
        }
    }

    private void Vote(List<voteBroadcastEvent> votePlayers)
    {
    }

    private void ShotBroadcast(List<shotBroadcastEvent> shotPlayers)
    {
    }

    private void ResponseStats(List<responseStatsEvent> responsePlayers)
    {
    }
     private void OnJoinBattleRoom(Room room)
     {
         // Uses the room id saved in StartBattle to find spawn data. The bot's own id comes from
         // the player flagged IsItMe.
         var spawnPointsInBalanceData = botsRoom.rooms.Find(f => f.roomId == _lastRoomBattleId).spawnPoints;
         BattleModelBot.id = room.PlayerList.Find(f => f.IsItMe).Id;
         spawnPoint.Clear();
         foreach (var point in spawnPointsInBalanceData)
         {
             spawnPoint.Add(new spawnPoints
             {
                 id = point.id,
                 pos = Utils.ParseEnum<SpawnPointPosType>(point.pos, SpawnPointPosType.none),
                 type = Utils.ParseEnum<SpawnPointType>(point.type, SpawnPointType.player),
                 value = point.value,
                 x = point.x,
                 y = point.y,
                 z = point.z,
             });
         }
         // Battle handlers are attached last, after the bot's id and spawn points are in place,
         // because the handlers depend on both.
         RegisterEventBattle();
     }
}
