/*
 * Runs one automated game client against a SmartFox server for load testing. The constructor
 * connects, the connection handler logs in under a random name, and joining a game room builds
 * spawn data and starts a repeating timer. Each tick of that timer shoots at a chosen spawn point
 * and sends a random rotation. Server extension responses are dispatched by command name to public
 * Action fields. The client subscribes its own handlers to five of them, which track living
 * players, re-pick targets, stop on its own death and vote after game over. The spawnPoint list is
 * locked because timer ticks and event handlers both read and change it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Util;
using Sfs2X;
using Sfs2X.Exceptions;
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities;
using Newtonsoft.Json;
using System.Timers;
using System.Reflection;


public class StressTestClient
{
    /// <summary>
    /// One shot: the spawn id aimed at and the world point sent as the shot direction.
    /// </summary>
    public struct SShotData
    {
        public int spawn;
        public Vector3 direction;
    }
    /// <summary>
    /// Read from the room's user list on battle join. It is compared with the ids in playersData,
    /// hit and revive broadcasts.
    /// </summary>
    public int PlayerID;

    /// <summary>
    /// The room joined last, lobby or battle. Every extension request except syncClient is sent to
    /// it.
    /// </summary>
    public Sfs2X.Entities.Room RoomActive;

    public string UserName = String.Empty;

    private SmartFox sfs;

    public static string ProdServerIp = "203.0.113.10";
    public static int ServerPort = 9933;

    /// <summary>
    /// Built by CreateData on each battle join. AddedPlayerList and ReviveEnemy look up spawn
    /// points by id in it.
    /// </summary>
    private RoomBattleData roomBattleData;
    private List<PlayersData> PlayersDataList = new List<PlayersData>();
    private List<SShotData> shotDataList = new List<SShotData>();
    /// <summary>
    /// Spawn points of players currently alive, which are the shooting targets. Its lock also
    /// guards playersSAID, ItsMe and numberMyTarget.
    /// </summary>
    private List<spawnPoints> spawnPoint = new List<spawnPoints>();
    public struct SSpawnAndID
    {
        public int ID;
        public int spawn;
    }
    /// <summary>
    /// This client's own id and spawn. Shoot never fires at ItsMe.spawn.
    /// </summary>
    private SSpawnAndID ItsMe;
    private List<SSpawnAndID> playersSAID = new List<SSpawnAndID>();

    /// <summary>
    /// Created once in the constructor. Battle joins reuse it and StopWarMachine disposes it.
    /// </summary>
    private System.Timers.Timer playerTimer;
    /// <summary>
    /// Set at game over, so that the next playersData update restarts shooting.
    /// </summary>
    private bool isVote;
    /// <summary>
    /// Index into spawnPoint, not a spawn id. Every change to the list is followed by a re-pick
    /// where it matters.
    /// </summary>
    private int numberMyTarget;
    private int timeMyVote;
    /// <summary>
    /// The timer interval in milliseconds. It must be positive before a battle room is joined,
    /// because Timer.Interval rejects zero or negative values.
    /// </summary>
    public int timeAnswerStartAction { get; set; }
    private string joinigRoomName;
    /// <summary>
    /// For example, 3 gives "level_3", which ImInLobby later sends as the roomId.
    /// </summary>
    public void ChooseLevel(int number)
    {
        joinigRoomName = "level_" + number;
    }

    /// <summary>
    /// Handlers are subscribed before connecting. Events are only delivered through ProcessEvents,
    /// so the timer exists before any of them run.
    /// </summary>
    public StressTestClient()
    {
        SubscriptionEvents();
        StartConnection();
        playerTimer = new System.Timers.Timer();
    }
    /// <summary>
    /// Routes the client's own broadcasts into its state handlers. Calling this twice would run
    /// each handler twice per event.
    /// </summary>
    public void SubscriptionEvents()
    {
        ActionOnJoinBattleRoom += OnJoinBattleRoom;
        ActionPlayerDataUpdate += AddedPlayerList;
        ActionRespawn += ReviveEnemy;
        ActionGameOver += ImInGameOver;
        ActionHitEnemyBroadcast += DefineDeath;
    }
    public void timerCreateBattleRoom(System.Object source, ElapsedEventArgs e)
    {
        ImInLobby();
    }
    /// <summary>
    /// Runs on a thread-pool thread on every tick while the timer is started.
    /// </summary>
    public void timerStartShoot(System.Object source, ElapsedEventArgs e)
    {
        ImInBattle();
    }
    /// <summary>
    /// Find returns null when no user in the room is marked IsItMe, and reading Id then throws.
    /// </summary>
    int GetMainPlayerID(Sfs2X.Entities.Room room)
    {
        List<User> userIDes = room.PlayerList;
        User itsme = userIDes.Find((f) => f.IsItMe);
        return itsme.Id;
    }
    /// <summary>
    /// ThreadSafeMode queues server events until ProcessEvents is called, which MonoFixedUpdate
    /// does. The listeners are registered before Connect so the CONNECTION event is not missed.
    /// </summary>
    private void StartConnection()
    {
        Debug.Log("SmartFox StartConnection");
        sfs = new SmartFox(true);
        sfs.ThreadSafeMode = true;
        sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
        sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
        sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
        sfs.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnJoinRoomError);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        ConfigData cfg = new ConfigData();
        cfg.Host = ProdServerIp;
        cfg.Port = ServerPort;
        cfg.Zone = "BasicExamples";
        sfs.Connect(cfg);
    }
    void OnConnection(BaseEvent evt)
    {
        if ((bool)evt.Params["success"])
        {
            // Random.Range with ints excludes the upper bound, so the suffix is 0 to 999. The same
            // string is sent as both name and password.
            string user = "User_" + SystemInfo.deviceName + UnityEngine.Random.Range(0, 1000);
            sfs.Send(new Sfs2X.Requests.LoginRequest(user, user));
        }
        else
        {
            Debug.LogError("Connection SmartFox failed");
        }
    }
    /// <summary>
    /// Enables lag monitoring every 3 seconds, then asks the server for its time and hands it to
    /// the game's timers.
    /// </summary>
    void OnLogin(BaseEvent evt)
    {
        User login = (User)evt.Params["user"];
        Debug.Log("Login success " + login);
        UserName = login.Name;
        sfs.EnableLagMonitor(true, 3);
        SyncClient((long serverTime) =>
        {
            MonoBehaviourSingleton<GameEnvironment>.Instance.Timers.SetServerTime(serverTime);
        });
    }
    void OnLoginError(BaseEvent evt)
    {
        Debug.Log("OnLoginError " + evt.Params["errorCode"] + " " + evt.Params["errorMessage"]);
    }
    /// <summary>
    /// Joining a room that is not a game room does nothing further. A game room first runs the
    /// battle-join handlers and then clears the battle award.
    /// </summary>
    void OnJoinRoom(BaseEvent evt)
    {
        Debug.Log("Joined room: " + evt.Params["room"]);
        Sfs2X.Entities.Room room = (Sfs2X.Entities.Room)evt.Params["room"];
        int id = room.Id;
        string name = room.Name;
        Debug.Log("room is IsGame = " + room.IsGame);
        RoomActive = room;
        if (!room.IsGame)
        {
            if (name == "The Lobby")
            {
                return;
            }
        }
        else
        {
            ActionOnJoinBattleRoom.Invoke(room);
            MonoBehaviourSingleton<GameEnvironment>.Instance.AwardBattle.ClearBattleAward();
        }

    }
    void OnJoinRoomError(BaseEvent evt)
    {
        Debug.LogError("Joined room error " + evt.Params["errorCode"] +
        " : " + evt.Params["errorMessage"]);
    }
    /// <summary>
    /// Has to be called regularly from the Unity loop. Without it no queued SmartFox event, and so
    /// no handler here, ever runs.
    /// </summary>
    public void MonoFixedUpdate()
    {
        if (sfs != null && sfs.IsConnected)
        {
            sfs.ProcessEvents();
        }
    }
    /// <summary>
    /// StopWarMachine runs even when already disconnected, so the timer is stopped either way.
    /// </summary>
    public void Disconnect()
    {
        if (sfs != null && sfs.IsConnected)
        {
            sfs.Disconnect();
        }
        StopWarMachine();
    }


    /// <summary>
    /// CreateData must run first, because later playersData updates look up spawn points in
    /// roomBattleData.
    /// </summary>
    public void OnJoinBattleRoom(Sfs2X.Entities.Room room)
    {
        Debug.Log("__OnJoinBattleRoom__");
        CreateData(room);
        PlayerID = GetMainPlayerID(room);
        isVote = false;
        playerTimer.Interval = timeAnswerStartAction;
        // Any handler left from an earlier join is removed first, so each tick shoots and rotates
        // once.
        playerTimer.Elapsed -= new ElapsedEventHandler(timerStartShoot);
        playerTimer.Elapsed += new ElapsedEventHandler(timerStartShoot);
        // AutoReset keeps the timer ticking until Stop is called, on own death or game over.
        playerTimer.AutoReset = true;
        playerTimer.Start();

    }
    /// <summary>
    /// Asks the server extension for a battle room through the current room. Success shows up later
    /// as a ROOM_JOIN event, not in the response.
    /// </summary>
    public void CreateBattleRoom(string nameBandleMap)
    {
        Debug.Log("CreateBattleRoom");
        string roomId = nameBandleMap;
        SFSObject obj = SFSObject.NewInstance();
        obj.PutUtfString("roomId", roomId);
        sfs.Send(new ExtensionRequest("battleRoomRequest", obj, RoomActive));
    }

    /// <summary>
    /// Room variables are turned into typed objects by writing them as JSON and deserializing them
    /// with Newtonsoft.
    /// </summary>
    void CreateData(Sfs2X.Entities.Room room)
    {
        string nameRoom = room.GetVariable("finalRoomId").GetStringValue();
        ISFSObject roomSettingsObject = room.GetVariable("roomSettings").GetSFSObjectValue();
        roomSettings roomSettings = JsonConvert.DeserializeObject<roomSettings>(roomSettingsObject.ToJson());
        ISFSArray spawnPointsObject = room.GetVariable("spawnPoints").GetSFSArrayValue();
        List<spawnPoints> spawnPoints = JsonConvert.DeserializeObject<List<spawnPoints>>(spawnPointsObject.ToJson());
        roomBattleData = new RoomBattleData(nameRoom, roomSettings, spawnPoints);
    }

    /// <summary>
    /// Each command maps to one Action field. Most payloads are deserialized either from the whole
    /// params object or from its "data" array.
    /// </summary>
    void OnExtensionResponse(BaseEvent evt)
    {
        String cmd = (string)evt.Params["cmd"];
        ISFSObject dt = (SFSObject)evt.Params["params"];
        switch (cmd)
        {
            case "syncClient":
                // Calls the callback stored by the most recent SyncClient call.
                actionSyncClient.Invoke(dt.GetLong("time"));
                break;
            case "hitBonusBroadcastEvent":
                Debug.Log("hitBonusBroadcastEvent " + dt.ToJson());
                ActionHitBonusBroadcast.Invoke(JsonConvert.DeserializeObject<hitBonusBroadcastEvent>(dt.ToJson()));
                break;
            case "spawnBonusBroadcastEvent":
                Debug.Log("spawnBonusBroadcastEvent " + dt.ToJson());
                ActionSpawnBonusBroadcast.Invoke(JsonConvert.DeserializeObject<spawnBonusBroadcastEvent>(dt.ToJson()));
                break;
            case "hitEnemyBroadcastEvent":
                ISFSArray hitEnemyBroadcastEventData = dt.GetSFSArray("data");
                Debug.Log("hitEnemyBroadcastEventData json = " + hitEnemyBroadcastEventData.ToJson());
                ActionHitEnemyBroadcast.Invoke(JsonConvert.DeserializeObject<List<hitEnemyBroadcast>>(hitEnemyBroadcastEventData.ToJson()));
                break;
            case "shotBroadcastEvent":
                ISFSArray shotBroadcastEventData = dt.GetSFSArray("data");
                Debug.Log("shotBroadcastEventData json = " + shotBroadcastEventData.ToJson());
                // Deserialized into an intermediate type first, then each item goes through the
                // shotBroadcastEvent constructor.
                ActionShotBroadcast.Invoke(JsonConvert.DeserializeObject<List<shotBroadcastDeserialize>>(shotBroadcastEventData.ToJson()).ConvertAll(d => new shotBroadcastEvent(d)));
                break;
            case "responseStatsEvent":
                ISFSArray responseStatsEventData = dt.GetSFSArray("data"); 
                Debug.Log("responseStatsEvent json = " + responseStatsEventData.ToJson());
                ActionResponseStats.Invoke(JsonConvert.DeserializeObject <List < responseStatsEvent>>(responseStatsEventData.ToJson()));  
                break;
            case "voteBroadcastEvent":
                ISFSArray voteBroadcastEventData = dt.GetSFSArray("data");
                Debug.Log("voteBroadcastEventData json = " + voteBroadcastEventData.ToJson());
                ActionVote.Invoke(JsonConvert.DeserializeObject<List<voteBroadcastEvent>>(voteBroadcastEventData.ToJson()));
                break;
            case "targetData":
                Debug.Log("targetData json = " + dt.ToJson());
                ActionTargetData.Invoke(JsonConvert.DeserializeObject<targetData>(dt.ToJson()));
                break;
            case "gameOverBroadcastEvent":
                Debug.Log("gameOverBroadcastEvent");
                Debug.Log("time to select next battle = " + dt.GetInt("voteTimer"));
                ActionGameOver.Invoke(dt.GetInt("voteTimer"));
                break;
            case "reviveBroadcastEvent":
                ISFSArray reviveBroadcastEventData = dt.GetSFSArray("data");
                Debug.Log("reviveBroadcastEventData json = " + reviveBroadcastEventData.ToJson());
                ActionRespawn.Invoke(JsonConvert.DeserializeObject<List<reviveBroadcastEvent>>(reviveBroadcastEventData.ToJson()));
                break;
            case "rotateBroadcastEvent":
                ISFSArray rotateBroadcastEventData = dt.GetSFSArray("data");
                Debug.Log("rotateBroadcastEventData json = " + rotateBroadcastEventData.ToJson());
                ActionRotatePlayers.Invoke(JsonConvert.DeserializeObject<List<rotatePlayersBroadcastEvent>>(rotateBroadcastEventData.ToJson()));
                break;
            case "staticBalance":
                RoomLobbyBalanceData currentBalance = JsonConvert.DeserializeObject<RoomLobbyBalanceData>(dt.ToJson());
                ActionRoomsBalanceDataUpdate.Invoke(currentBalance);
                break;
            // Accepted without any action so that it does not reach the "cmd not found" log.
            case "battleRoomResponse":
                break;
            case "playersData":
                ISFSArray responseData = dt.GetSFSArray("data");
                Debug.Log("playersData json data = " + responseData.ToJson());
                ActionPlayerDataUpdate.Invoke(JsonConvert.DeserializeObject<List<PlayersData>>(responseData.ToJson()));
                break;
            case "battleRoomRequest":
                // Only a failure is acted on, by logging it.
                bool success = dt.GetBool("success");
                if (success == true)
                {

                }
                else
                {
                    Debug.LogError("error battleRoomRequest");
                }
                break;
            default:
                Debug.LogError("cmd not found: " + cmd);
                break;
        }
    }

    /// <summary>
    /// Every field starts as an empty delegate so Invoke works with no subscriber. StopWarMachine
    /// sets ten of them to null, so those must not be raised afterwards.
    /// </summary>
    public Action<Sfs2X.Entities.Room> ActionOnJoinBattleRoom = delegate { };
    public Action<RoomLobbyBalanceData> ActionRoomsBalanceDataUpdate = delegate { };
    public Action<List<PlayersData>> ActionPlayerDataUpdate = delegate { };
    public Action<List<reviveBroadcastEvent>> ActionRespawn = delegate { };
    public Action<int> ActionGameOver = delegate { };
    public Action<List<voteBroadcastEvent>> ActionVote = delegate { };
    public Action<List<shotBroadcastEvent>> ActionShotBroadcast = delegate { };
    public Action<List<responseStatsEvent>> ActionResponseStats = delegate { };
    public Action<targetData> ActionTargetData = delegate { };
    public Action<List<hitEnemyBroadcast>> ActionHitEnemyBroadcast = delegate { };
    public Action<spawnBonusBroadcastEvent> ActionSpawnBonusBroadcast = delegate { };
    public Action<hitBonusBroadcastEvent> ActionHitBonusBroadcast = delegate { };
    public Action<List<rotatePlayersBroadcastEvent>> ActionRotatePlayers = delegate { };

    /// <summary>
    /// Holds a single callback, and each SyncClient call replaces it.
    /// </summary>
    Action<long> actionSyncClient = delegate { };

    /// <summary>
    /// Does nothing while disconnected, and then the callback is not stored. Storing it after Send
    /// is fine because the reply waits in the ProcessEvents queue.
    /// </summary>
    public void SyncClient(Action <long> result)
    {
        if (sfs.IsConnected == true)
        {
            Debug.Log("send " + MethodBase.GetCurrentMethod().Name);
            SFSObject obj = SFSObject.NewInstance();
            sfs.Send(new ExtensionRequest("syncClient", obj));
            actionSyncClient = result;
        }
    }
    /// <summary>
    /// If the current target is this client's own spawn, the tick fires nothing and only picks a
    /// new random index.
    /// </summary>
    void Shoot()
    {
        lock (spawnPoint)
        {
            if (spawnPoint[numberMyTarget].id != ItsMe.spawn)
            {
                SShotData shot = new SShotData();
                // Aims one unit above the spawn point. For example, spawn (2, 0, 5) gives (2, 1,
                // 5).
                shot.direction = new Vector3(spawnPoint[numberMyTarget].x, spawnPoint[numberMyTarget].y + 1f, spawnPoint[numberMyTarget].z);
                shot.spawn = spawnPoint[numberMyTarget].id;
                // The list is filled, sent and cleared inside the lock, so each request carries
                // exactly one shot.
                shotDataList.Add(shot);
                SendShotEvents(shotDataList);
                shotDataList.Clear();
            }
            else
            {
                // The seed is DateTime.Now.Ticks cast to int.
                numberMyTarget = new System.Random((int)DateTime.Now.Ticks).Next(spawnPoint.Count);
            }
        }
    }
    /// <summary>
    /// All items write the same keys into one object, which goes into a one-element array under
    /// "data". The b field is always 0.
    /// </summary>
    void SendShotEvents(List<SShotData> data)
    {
        SFSArray SFSShotArray = new SFSArray();
        SFSObject SFSObj = SFSObject.NewInstance();
        foreach (SShotData item in data)
        {
            SFSObj.PutInt("spawn", item.spawn);
            SFSObj.PutInt("b", 0);
            SFSObj.PutFloat("x", item.direction.x);
            SFSObj.PutFloat("y", item.direction.y);
            SFSObj.PutFloat("z", item.direction.z);
        }
        SFSShotArray.AddSFSObject(SFSObj);
        SFSObject SFSObjectRequestShotEvent = SFSObject.NewInstance();
        SFSObjectRequestShotEvent.PutSFSArray("data", SFSShotArray);
        sfs.Send(new ExtensionRequest("shotEvent", SFSObjectRequestShotEvent, RoomActive));
    }
    void RotateEvent()
    {
        // Next excludes the upper bound, so x ranges from -10.0 to 99.9, y from -100.0 to 9.9, and
        // z from -10.0 to 9.9.
        float x = new System.Random().Next(-100, 1000) / 10f;
        float y = new System.Random().Next(-1000, 100) / 10f;
        float z = new System.Random().Next(-100, 100) / 10f;
        Vector3 tmp = new Vector3(x, y, z);

        SFSObject SFSObjectRequestPutPlayerRotation = SFSObject.NewInstance();
        SFSObjectRequestPutPlayerRotation.PutFloat("x", tmp.x);
        SFSObjectRequestPutPlayerRotation.PutFloat("y", tmp.y);
        SFSObjectRequestPutPlayerRotation.PutFloat("z", tmp.z);
        sfs.Send(new ExtensionRequest("rotateEvent", SFSObjectRequestPutPlayerRotation, RoomActive));
    }
    /// <summary>
    /// Sends an empty reviveEvent request to the active room.
    /// </summary>
    void ReviveEvent()
    {
        Debug.Log("send reviveEvent");
        SFSObject SFSObjectRequestPutPlayerRevive = SFSObject.NewInstance();
        sfs.Send(new ExtensionRequest("reviveEvent", SFSObjectRequestPutPlayerRevive, RoomActive));
    }

    /// <summary>
    /// Rebuilds both lists in the order the server sent the players, so spawnPoint and playersSAID
    /// line up. ItsMe depends on PlayerID, which OnJoinBattleRoom sets.
    /// </summary>
    public void AddedPlayerList(List<PlayersData> dataPlayers)
    {
        lock (spawnPoint)
        {
            spawnPoint.Clear();
            playersSAID.Clear();
            foreach (PlayersData pldt in dataPlayers)
            {
                spawnPoint.Add(roomBattleData.SpawnPoints.Find((i) => i.id == pldt.spawn));
                playersSAID.Add(new SSpawnAndID() { ID = pldt.id, spawn = pldt.spawn });
            }
            ItsMe = playersSAID.Find((f) => f.ID == PlayerID);
            // After a game-over vote, the first new player list picks a target and restarts
            // shooting.
            if (isVote)
            {
                isVote = false;
                numberMyTarget = new System.Random((int)DateTime.Now.Ticks).Next(spawnPoint.Count);
                playerTimer.Start();
            }
        }
        // The format groups thousands by the current culture. For example, 1500 prints as 1,500
        // with an English culture.
        Debug.LogFormat("Speed Shooting = {0:0,000} sec", timeAnswerStartAction);
    }
    /// <summary>
    /// Only entries with hp at or below zero count as deaths. Own death (tid) stops the timer, and
    /// a kill by this client (sid) re-picks the target.
    /// </summary>
    public void DefineDeath(List<hitEnemyBroadcast> dataHit)
    {
        List<hitEnemyBroadcast> deathDataList = dataHit.FindAll((f) => f.hp <= 0);
        lock (spawnPoint)
        {
            foreach (hitEnemyBroadcast deathData in deathDataList)
            {
                int dieID = deathData.tid;
                int tes = deathData.sid;
                if (dieID == PlayerID)
                {
                    playerTimer.Stop();
                }
                if (playersSAID.Exists((f) => f.ID == dieID))
                {
                    // Removes every spawn point whose id matches the dead player's spawn, so it
                    // can no longer be targeted.
                    spawnPoint.RemoveAll((f) => f.id == playersSAID.Find((p) => p.ID == dieID).spawn);
                }
                if (tes == PlayerID)
                {
                    // The target is re-picked after the victim's spawn is removed above, so the index
                    // stays within the shrunk list.
                    numberMyTarget = new System.Random((int)DateTime.Now.Ticks).Next(spawnPoint.Count);
                }
            }
        }
    }
    /// <summary>
    /// Each revived player's entry is replaced with its new spawn, and that spawn point is appended
    /// to the targets.
    /// </summary>
    public void ReviveEnemy(List<reviveBroadcastEvent> dataRevive)
    {
        lock (spawnPoint)
        {
            foreach (reviveBroadcastEvent dataperev in dataRevive)
            {
                int reviveID = dataperev.id;
                int reviveSpanwID = dataperev.spawn;
                playersSAID.RemoveAll((f) => f.ID == reviveID);
                playersSAID.Add(new SSpawnAndID() { ID = reviveID, spawn = reviveSpanwID });
                spawnPoint.Add(roomBattleData.SpawnPoints.Find((i) => i.id == reviveSpanwID));
                // When this client revives, it refreshes ItsMe, picks a new target and resumes
                // ticking.
                if (dataperev.id == PlayerID)
                {
                    ItsMe = playersSAID.Find((f) => f.ID == PlayerID);
                    numberMyTarget = new System.Random((int)DateTime.Now.Ticks).Next(spawnPoint.Count);
                    playerTimer.Start();
                }
            }
        }
    }
    /// <summary>
    /// Sends an empty vote request for a new round to the active room.
    /// </summary>
    public void WannaPlayEvent()
    {
        SFSObject SFSObjectRequestNewRoundVoteEvent = SFSObject.NewInstance();
        sfs.Send(new ExtensionRequest("newRoundVoteEvent", SFSObjectRequestNewRoundVoteEvent, RoomActive));
    }

    /// <summary>
    /// After Dispose the timer cannot be started again, so this client is finished once this runs.
    /// </summary>
    public void StopWarMachine()
    {
        ActionOnJoinBattleRoom = null;
        ActionRoomsBalanceDataUpdate = null;
        ActionPlayerDataUpdate = null;
        ActionRespawn = null;
        ActionGameOver = null;
        ActionVote = null;
        ActionShotBroadcast = null;
        ActionResponseStats = null;
        ActionTargetData = null;
        ActionHitEnemyBroadcast = null;
        playerTimer.Stop();
        playerTimer.Dispose();
    }

    /// <summary>
    /// Uses the name set by ChooseLevel, so that should be called first.
    /// </summary>
    public void ImInLobby()
    {
        CreateBattleRoom(joinigRoomName);
    }

    /// <summary>
    /// Each tick fires at most one shot and then sends one rotation.
    /// </summary>
    public void ImInBattle()
    {
        Shoot();
        RotateEvent();
    }
    /// <summary>
    /// Stops shooting, marks the vote so the next playersData restarts the timer, and sends the
    /// vote right away.
    /// </summary>
    public void ImInGameOver(int voteTime)
    {
        PlayersDataList.Clear();
        playerTimer.Stop();
        this.isVote = true;
        WannaPlayEvent();
    }
}
