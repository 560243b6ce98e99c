/*
 * Runs one SmartFox client as an automated bot. It connects, logs in as UnicIdBot, sends game
 * requests and relays the server's extension replies to callbacks and events. Update pumps the
 * client's queued events once per frame, so every listener registered in AddEvent runs on Unity's
 * main thread. Each request method sends an ExtensionRequest to RoomActive and stores the caller's
 * callback in a per-command field, which OnExtensionResponse invokes when a reply with the
 * matching cmd string arrives. Joining "The Lobby" starts a wait that ends once both the
 * "customPlayer" and "staticBalance" replies have set their flags, and then
 * ActionLoadingDataComplete fires. StartConnectToServer must run before any request method, since
 * sfs is created only there.
 */
using Newtonsoft.Json;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Besides networking, Update also raises ActionWakeUpBot on a fixed period, giving a driving
/// script a regular tick for its next bot action.
/// </summary>
public class StressTestSFSX : MonoBehaviour
{
    /// <summary>
    /// Seconds accumulated by Update since the last wake-up. When it reaches timeWakeUp it is reset
    /// to 0; with timeWakeUp left at 0 the action fires every frame.
    /// </summary>
    public float currentTimeWakeUp;
    public float timeWakeUp;

    /// <summary>
    /// Seconds ConnectAndCheckForTimeOut waits before checking IsConnected. It only decides whether
    /// an "unavailable" message is logged and never aborts the attempt.
    /// </summary>
    public float ConnectionTimeOut = 3f;
    public string ServerHost = "sfs-host.example";
    public int ServerPort = 9933;

    /// <summary>
    /// Filled from the server's User.Name in OnLogin, so it holds whatever name the server assigned
    /// rather than the value sent at login.
    /// </summary>
    [HideInInspector] public string UserName = string.Empty;

    /// <summary>
    /// The room that was active before the latest join. OnJoinRoom uses it to tell a first lobby
    /// entry from a return out of "Public Chat".
    /// </summary>
    private Room _lastRoom;

    public bool IsFirstConnect = true;

    /// <summary>
    /// Invoked once from Start; OnApplicationQuit sets it to null.
    /// </summary>
    public Action ActionImReady = () => { };

    public Action ActionImReadyClan = () => { };

    /// <summary>
    /// Raised by WaitingDataLobby once both static and player data have arrived after a lobby join.
    /// </summary>
    public Action ActionLoadingDataComplete = () => { };
    /// <summary>
    /// Raised by the timer in Update every timeWakeUp seconds.
    /// </summary>
    public Action ActionWakeUpBot = () => { };
    /// <summary>
    /// Every public event starts with an anonymous no-op handler that subscribers cannot remove, so
    /// raising it with no listeners does not throw.
    /// </summary>
    public event Action<int, string, string, string> ActionExecutePayment = (a,b,c,d) => { };

    public event Action<Room> ActionOnJoinBattleRoom = a => { };

    public event Action<RoomLobbyBalanceData> ActionRoomsBalanceDataUpdate = a => { };

    public event Action<CustomPlayerDatas> ActionCustomPlayerDataUpdate = a => { };
    public event Action<List<PlayersData>> ActionPlayerDataUpdate = a => { };
    public event Action<List<reviveBroadcastEvent>> ActionRespawn = a => { };
    public event Action<List<hitEnemyBroadcast>> ActionHitEnemyBroadcast = a => { };
    public event Action<List<gameOverBroadcastEvent>> ActionGameOverStatistic = a => { };
    public event Action<int> ActionGameOver = a => { };
    public event Action<List<voteBroadcastEvent>> ActionVote = a => { };
    public event Action<List<shotBroadcastEvent>> ActionShotBroadcast = a => { };
    public event Action<List<responseStatsEvent>> ActionResponseStats = a => { };
    public event Action<AwardBattleData> ActionAwardBattle = a => { };
    /// <summary>
    /// Target room of every ExtensionRequest sent here. It is replaced on each ROOM_JOIN, and the
    /// previous value moves to _lastRoom.
    /// </summary>
    [HideInInspector] public Room RoomActive;
    private SmartFox sfs;
    /// <summary>
    /// Built fresh in StartConnection; the timeout coroutine reads it again for its log message.
    /// </summary>
    private ConfigData cfg;
    /// <summary>
    /// Both flags are cleared by StartConnection and set by the "staticBalance" and "customPlayer"
    /// replies; WaitingDataLobby polls them.
    /// </summary>
    private bool _staticDataComplete, _playerDataComplete;
    /// <summary>
    /// Sent as the login user name and printed in error logs to tell bots apart.
    /// </summary>
    public string UnicIdBot;

    /// <summary>
    /// Returns null until StartConnectToServer has created the client.
    /// </summary>
    public SmartFox getSfs()
    {
        return sfs;
    }

    // Use this for initialization
    void Start()
    {
        ActionImReady();
    }

    void OnApplicationQuit()
    {
        Debug.Log("OnApplicationQuit");
        ActionImReady = null;
        if (sfs != null && sfs.IsConnected)
        {
            // Quitting is cancelled only while connected, so the coroutine can disconnect first
            // and then call Application.Quit itself; with no live connection the quit goes ahead
            // at once.
            Application.CancelQuit();
            StartCoroutine(coroutineDisconect());
        }
    }

    IEnumerator coroutineDisconect()
    {
        sfs.Disconnect();
        // Polls once per frame until the client reports it is disconnected. There is no upper
        // bound on the wait.
        while (sfs.IsConnected)
        {
            yield return new WaitForEndOfFrame();
        }

        Application.Quit();
    }

    private void Update()
    {
        if (sfs != null)
        {
            // With ThreadSafeMode on, SmartFox queues its events, and this call dispatches them.
            // If it were skipped, no listener, including connection and login, would ever run.
            sfs.ProcessEvents();
        }

        currentTimeWakeUp += Time.deltaTime;
        // Example: timeWakeUp = 5 at about 50 frames per second fires roughly every 250 frames,
        // and the counter restarts from 0 rather than carrying the overshoot.
        if (currentTimeWakeUp >= timeWakeUp)
        {
            ActionWakeUpBot();
            currentTimeWakeUp = 0;
        }
    }

    void AddEvent()
    {
        // Registered on the SmartFox instance just created by StartConnection; each new connection
        // attempt creates a new instance and registers these listeners again.
        sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
        sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
        sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
        sfs.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnJoinRoomError);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
    }

    public void StartConnectToServer()
    {
        StartConnection();
    }

    /// <summary>
    /// Resets the data flags, creates a new client, builds the config, then starts the
    /// connect-with-timeout coroutine. The result arrives later through the CONNECTION event.
    /// </summary>
    private void StartConnection()
    {
        Debug.Log("SmartFox StartConnection");

        _staticDataComplete = false;
        _playerDataComplete = false;
        sfs = new SmartFox();
        sfs.ThreadSafeMode = true;
        AddEvent();
        cfg = new ConfigData();
        cfg.Host = ServerHost;
        cfg.Port = ServerPort;
        cfg.Zone = "Staya";

        Debug.LogFormat("smartFox ip:{0}:{1}", cfg.Host, cfg.Port);

        // Stops a still-running timeout coroutine from an earlier attempt, so only the newest
        // attempt can log "not available".
        if (timeOutCoroutine != null)
        {
            StopCoroutine(timeOutCoroutine);
        }
        timeOutCoroutine = ConnectAndCheckForTimeOut(ConnectionTimeOut);
        StartCoroutine(timeOutCoroutine);
    }

    private IEnumerator timeOutCoroutine;

    /// <summary>
    /// Connect does not block; success or failure comes back later as a CONNECTION event. This
    /// coroutine only waits the timeout and then logs if the client is still not connected.
    /// </summary>
    IEnumerator ConnectAndCheckForTimeOut(float _onnectionTimeOut)
    {
        sfs.Connect(cfg);
        yield return new WaitForSeconds(_onnectionTimeOut);
        if (!sfs.IsConnected)
        {
            Debug.LogFormat("Server {0} not is not available", cfg.Host + ":" + cfg.Port);
        }
    }

    private void OnConnection(BaseEvent evt)
    {
        // Stopping the timeout on either outcome means the "not available" message appears only
        // when no CONNECTION event was dispatched within ConnectionTimeOut seconds.
        StopCoroutine(timeOutCoroutine);
        if ((bool) evt.Params["success"])

        {
            Debug.Log("Connection SmartFox established successfully");
            string zone = "Staya";
            string user = UnicIdBot;
            string pass = string.Empty;
            string platform = PlatformSocial.android.ToString();
            string auth = string.Empty;

            // Login parameters sent with the request: the platform name, a fixed client version
            // string and an empty auth value.
            ISFSObject data = new SFSObject();
            data.PutUtfString("platform", platform);
            data.PutUtfString("version", "0.0.1");
            data.PutUtfString("auth", auth);

            // The zone name here must match cfg.Zone. The server answers with a LOGIN or
            // LOGIN_ERROR event.
            sfs.Send(new LoginRequest(user, pass, zone, data));
        }
        else

        {
            Debug.Log("Connection SmartFox failed");
        }
    }

    private void OnConnectionLost(BaseEvent evt)
    {
        // ToUpper runs on the format string before formatting, so only the template text is
        // upper-cased; the bot name and reason are inserted unchanged.
        Debug.LogErrorFormat("NAME = {0}; Connection was lost; reason is: {1}".ToUpper(), UnicIdBot, (string) evt.Params["reason"]);
    }

    void OnLogin(BaseEvent evt)
    {
        User user = (User) evt.Params["user"];
        Debug.Log("Login success " + user);
        UserName = user.Name;
        // Turns on the SmartFox lag monitor with a 3-second interval between pings.
        sfs.EnableLagMonitor(true, 3);
    }

    void OnLoginError(BaseEvent evt)
    {
        Debug.Log("OnLoginError " + evt.Params["errorCode"] + " " + evt.Params["errorMessage"]);
    }

    void OnJoinRoom(BaseEvent evt)
    {
        Debug.Log("Joined room: " + evt.Params["room"]);
        Room room = (Room) evt.Params["room"];

        int id = room.Id;
        string name = room.Name;
        Debug.Log("room is IsGame = " + room.IsGame);
        // The previous room is remembered only when one existed; on the first join _lastRoom stays
        // null.
        if (RoomActive!=null)
        {
            _lastRoom = RoomActive;
        }
        RoomActive = room;

        if (!room.IsGame)
        {
            // Example: the first join to "The Lobby" after login has _lastRoom null, so the data
            // wait starts. Coming back to the lobby from "Public Chat" skips it, because that data
            // was already loaded.
            if (name == "The Lobby")
            {
                if (_lastRoom == null || _lastRoom.Name != "Public Chat")
                {
                    StartCoroutine(WaitingDataLobby());
                }
            }
        }
        else
        {
            // Game rooms go straight to subscribers without any data wait.
            ActionOnJoinBattleRoom(room);
        }
    }

    IEnumerator WaitingDataLobby()
    {
        Debug.Log("WaitingDataLobby");
        yield return new WaitForEndOfFrame();
        // The non-short-circuit | still loops while either flag is false, checking once per frame.
        // There is no timeout, so if one reply never arrives ActionLoadingDataComplete is never
        // raised.
        while (!_playerDataComplete | !_staticDataComplete)
        {
            yield return null;
        }

        Debug.LogFormat("All data loading static = {0}; player = {1}", _staticDataComplete, _playerDataComplete);

        ActionLoadingDataComplete();
    }


    void OnJoinRoomError(BaseEvent evt)
    {
        Debug.Log("Joined room error " + evt.Params["errorCode"] + " : " + evt.Params["errorMessage"]);
    }

    /// <summary>
    /// Like every callback-taking request below, it replaces the stored callback with a no-op and
    /// then adds result. Only the latest caller is notified, and an earlier request's callback is
    /// discarded even if its reply has not yet arrived.
    /// </summary>
    public void UpdateUsername(string uname, Action<int> result)
    {
        Debug.Log("send " + MethodBase.GetCurrentMethod().Name);
        var sfsObject = SFSObject.NewInstance();
        sfsObject.PutUtfString("uname", uname);
        Debug.Log("roomSend UpdateUsername " + uname);
        // Replies to this and the other requests arrive in OnExtensionResponse under the same cmd
        // string that is sent here.
        sfs.Send(new ExtensionRequest("updateUsername", sfsObject, RoomActive));
        actionUpdateUsername = (a => { });
        actionUpdateUsername += result;
    }

    public void BuyWeapon(string uweapon, Action<int> result)
    {
        Debug.Log("send " + MethodBase.GetCurrentMethod().Name);
        var sfsObject = SFSObject.NewInstance();
        sfsObject.PutUtfString("uweapon", uweapon);
        sfs.Send(new ExtensionRequest("buyWeapon", sfsObject, RoomActive));
        actionBuyWeapon = (a => { });
        actionBuyWeapon += result;
    }

    public void SetWeapon(string uweapon, Action<int> result)
    {
        Debug.Log("send " + MethodBase.GetCurrentMethod().Name);
        var sfsObject = SFSObject.NewInstance();
        sfsObject.PutUtfString("uweapon", uweapon);
        sfs.Send(new ExtensionRequest("setWeapon", sfsObject, RoomActive));
        actionSetWeapon = (a => { });
        actionSetWeapon += result;
    }

    public void StartBattleComplete(string mapName, BattleType mode, Action<int, string> result)
    {
        // Random.Range with int arguments returns a whole number from 1 to 9, because the upper
        // bound is exclusive.
        float timeDelay = Random.Range(1, 10);
        StartCoroutine(SetDelay(timeDelay));
        Debug.Log("send " + MethodBase.GetCurrentMethod().Name);
        SFSObject sfsObject = SFSObject.NewInstance();
        sfsObject.PutUtfString("level", mapName);
        sfsObject.PutUtfString("mode", mode.ToString());
        sfs.Send(new ExtensionRequest("startBattle", sfsObject, RoomActive));
        actionStartBattle = (a, b) => { };
        actionStartBattle += result;
    }
    /// <summary>
    /// Sends an empty payload; the "readyToJoin" reply is passed to result.
    /// </summary>
    public void ReadyToJoin(Action<int> result)
    {
        Debug.Log("send readyToJoin");
        SFSObject sfsObject = SFSObject.NewInstance();
        sfs.Send(new ExtensionRequest("readyToJoin", sfsObject, RoomActive));
        actionReadyToJoin = (a) => { };
        actionReadyToJoin += result;
    }

    /// <summary>
    /// Waits the given seconds and then ends without doing anything else.
    /// </summary>
    IEnumerator SetDelay(float waitSeconds)
    {
        yield return new WaitForSeconds(waitSeconds);
    }

    /// <summary>
    /// Packs every ShootData into an object keyed spawn, b, x, y and z, and sends the whole list as
    /// one "data" array in a single request. An empty list still sends a request with an empty
    /// array.
    /// </summary>
    public void ShotEvents(List<ShootData> data)
    {
        Debug.Log("send ShotEventS to server data count = " + data.Count);

        SFSArray shotsArray = new SFSArray();

        foreach (ShootData bullet in data)
        {
            Debug.LogFormat("Shoot targetspawn = {0} ; vector = {1}; type = {2}", bullet.spawn, bullet.direction, bullet.type);
            var sfsObject = SFSObject.NewInstance();
            sfsObject.PutInt("spawn", bullet.spawn);
            sfsObject.PutInt("b", bullet.type);
            sfsObject.PutFloat("x", bullet.direction.x);
            sfsObject.PutFloat("y", bullet.direction.y);
            sfsObject.PutFloat("z", bullet.direction.z);
            shotsArray.AddSFSObject(sfsObject);
        }

        SFSObject response = SFSObject.NewInstance();
        response.PutSFSArray("data", shotsArray);

        sfs.Send(new ExtensionRequest("shotEvent", response, RoomActive));
    }


    /// <summary>
    /// Sends an empty payload and registers no callback.
    /// </summary>
    public void WannaPlayEvent()
    {
        Debug.Log("send newRoundVoteEvent");
        SFSObject sfsObject = SFSObject.NewInstance();
        sfs.Send(new ExtensionRequest("newRoundVoteEvent", sfsObject, RoomActive));
    }

    /// <summary>
    /// The "findSquad" reply hands result a deserialized SquadData, or null when the squad object
    /// is not processed.
    /// </summary>
    public void FindSquad(string name, Action<int, SquadData> result)
    {
        Debug.Log("send " + MethodBase.GetCurrentMethod().Name);
        var sfsObject = SFSObject.NewInstance();
        sfsObject.PutUtfString("name", name);
        sfs.Send(new ExtensionRequest("findSquad", sfsObject, RoomActive));
        actionFindSquad = (a, b) => { };
        actionFindSquad += result;
    }

    /// <summary>
    /// The "createSquad" reply passes the result code and the returned "usid" string to result.
    /// </summary>
    public void СreateSquad(string name, string type, Action<int, string> result)
    {
        Debug.Log("send " + MethodBase.GetCurrentMethod().Name);
        var sfsObject = SFSObject.NewInstance();
        sfsObject.PutUtfString("name", name);
        sfsObject.PutUtfString("type", type);
        sfs.Send(new ExtensionRequest("createSquad", sfsObject, RoomActive));
        actionCreateSquad = (a, b) => { };
        actionCreateSquad += result;
    }

    /// <summary>
    /// The usid argument is sent as-is under the "usid" key; the reply passes only a result code to
    /// result.
    /// </summary>
    public void JoinSquad(string usid, Action<int> result)
    {
        Debug.Log("send " + MethodBase.GetCurrentMethod().Name);
        var sfsObject = SFSObject.NewInstance();
        sfsObject.PutUtfString("usid", usid);
        sfs.Send(new ExtensionRequest("joinSquad", sfsObject, RoomActive));
        actionJoinSquad = (a) => { };
        actionJoinSquad += result;
    }

    /// <summary>
    /// Central dispatcher for every extension reply, whether it answers a request or is a server
    /// broadcast. The cmd string chooses the branch, and most branches convert SFS data to JSON and
    /// deserialize it with Json.NET before raising an event or callback.
    /// </summary>
    void OnExtensionResponse(BaseEvent evt)
    {
        string cmd = (string) evt.Params["cmd"];
        ISFSObject responseParams = (SFSObject) evt.Params["params"];
        Debug.Log("OnExtensionResponse cmd = " + cmd);
        int result = responseParams.GetInt("result");
        // Any reply whose "result" is not 0 is logged and dropped here. The switch, and so every
        // stored callback, only ever sees replies with result 0, and a pending callback is not
        // called for an error reply.
        if (result != 0)
        {
            Debug.LogErrorFormat("NAME = {0}; ServerError {1}  code: {2}".ToUpper(), UnicIdBot, cmd, result);
            return;
        }

        switch (cmd)
        {
            case "executePayment":
                int resExecutePayment = responseParams.GetInt("result");
                string packId = responseParams.GetUtfString("packId");
                string transactionID = responseParams.GetUtfString("transactionID");
                string payload = responseParams.GetUtfString("payload");
                Debug.Log("paymentEvent result code = " + resExecutePayment);
                // The result passed here has already been checked to be 0 above.
                ActionExecutePayment(resExecutePayment, packId, transactionID, payload);

                break;
            case "reviveEvent":
                    int reviveResult = responseParams.GetInt("result");
                Debug.Log("reviveEvent result code = " + reviveResult);
                actionReviveEvent(reviveResult);
                break;

            case "startBattle":
                int resultInt = responseParams.GetInt("result");
                Debug.Log("json startBattle = " + responseParams.ToJson());
                // The second argument is the fixed string "level_2", not a value read from the
                // reply.
                actionStartBattle(resultInt, "level_2");
                break;

            case "setWeapon":
                int setWeaponResult = responseParams.GetInt("result");
                actionSetWeapon(setWeaponResult);
                break;

            case "buyWeapon":
                int buyWeaponResult = responseParams.GetInt("result");
                actionBuyWeapon(buyWeaponResult);
                break;

            case "updateUsername":
                int updateUsernameResult = responseParams.GetInt("result");
                actionUpdateUsername(updateUsernameResult);
                Debug.Log("updateUsername SFSX = " + responseParams.ToJson());
                break;
            // actionSyncClient, actionRestoreEnergy, actionGetPlayer and actionReviveEvent only
            // hold empty handlers in this class. A "syncClient", "restoreEnergy", "getPlayer" or
            // "reviveEvent" reply invokes them and is otherwise ignored.
            case "syncClient":
                actionSyncClient(responseParams.GetLong("time"));
                break;
            case "restoreEnergy":
                int resGetAwardEvent = responseParams.GetInt("result");
                actionRestoreEnergy(resGetAwardEvent);
                Debug.Log("restoreEnergy SFSX = " + responseParams.ToJson());
                break;

            case "getPlayer":
                Debug.Log("getPlayer = " + responseParams.ToJson());
                int getPlayerRes = responseParams.GetInt("result");
                if (getPlayerRes == 0)
                {
                    ISFSObject playerOb = responseParams.GetSFSObject("player");
                    // The "player" sub-object is round-tripped through JSON so Json.NET can map
                    // its fields onto AnotherPlayerData.
                    AnotherPlayerData res = JsonConvert.DeserializeObject<AnotherPlayerData>(playerOb.ToJson());
                    actionGetPlayer(getPlayerRes, res);
                }
                else
                {
                    actionGetPlayer(getPlayerRes, new AnotherPlayerData());
                }
                break;

            case "customPlayer":
                // The flag is set before deserializing, so WaitingDataLobby can be released by
                // this reply even if the handler throws on the lines below.
                _playerDataComplete = true;
                Debug.Log("customPlayer data = " + responseParams.ToJson());
                CustomPlayerDatas customPlayerDatas = JsonConvert.DeserializeObject<CustomPlayerDatas>(responseParams.ToJson());
                ActionCustomPlayerDataUpdate(customPlayerDatas);
                break;
            case "hitEnemyBroadcastEvent":
                ISFSArray hitEnemyBroadcastEventData = responseParams.GetSFSArray("data");
                Debug.Log("hitEnemyBroadcastEventData json = " + hitEnemyBroadcastEventData.ToJson());
                // The "data" array is converted to JSON and deserialized into one
                // hitEnemyBroadcast per element.
                List<hitEnemyBroadcast> hitEnemyBroadcastData = JsonConvert.DeserializeObject<List<hitEnemyBroadcast>>(hitEnemyBroadcastEventData.ToJson());
                ActionHitEnemyBroadcast(hitEnemyBroadcastData);
                break;

            case "shotBroadcastEvent":
                ISFSArray shotBroadcastEventData = responseParams.GetSFSArray("data");
                Debug.Log("shotBroadcastEventData json = " + shotBroadcastEventData.ToJson());
                var listDeserialize =
                    JsonConvert.DeserializeObject<List<shotBroadcastDeserialize>>(shotBroadcastEventData.ToJson());
                // Each raw element is converted through the shotBroadcastEvent constructor, so
                // subscribers get the converted type rather than the raw deserialized shape.
                var findPlayers =
                    listDeserialize.Select(d => new shotBroadcastEvent(d)
                    ).ToList();
                ActionShotBroadcast(findPlayers);
                break;

            case "responseStatsEvent":
                ISFSArray responseStatsData = responseParams.GetSFSArray("data");
                List<responseStatsEvent> responseStatsBroadcastData =
                    JsonConvert.DeserializeObject<List<responseStatsEvent>>(responseStatsData.ToJson());
                ActionResponseStats(responseStatsBroadcastData);
                break;

            case "voteBroadcastEvent":
                Debug.Log("voteBroadcastEvent");
                ISFSArray votesData = responseParams.GetSFSArray("data");
                List<voteBroadcastEvent> votesBroadcastData =
                    JsonConvert.DeserializeObject<List<voteBroadcastEvent>>(votesData.ToJson());
                ActionVote(votesBroadcastData);
                break;

            case "gameOverBroadcastEvent":
                Debug.Log("gameOverBroadcastEvent");
                int voteTimer = responseParams.GetInt("voteTimer");
                ISFSArray gameOverBroadcastEventData = responseParams.GetSFSArray("data");

                Debug.Log("responseParams = " + responseParams.ToJson());
                // With no "data" array neither ActionGameOverStatistic nor ActionGameOver is
                // raised, and the vote timer read above is discarded.
                if (gameOverBroadcastEventData == null)
                {
                    Debug.LogError("gameOverBroadcastEventData NULL");
                    return;
                }

                Debug.Log("gameOverBroadcastEventData json = " + gameOverBroadcastEventData.ToJson());
                List<gameOverBroadcastEvent> gameOverBroadcastData =
                    JsonConvert.DeserializeObject<List<gameOverBroadcastEvent>>(gameOverBroadcastEventData.ToJson());
                ActionGameOverStatistic(gameOverBroadcastData);
                // Statistics are raised before the game-over timer, so listeners to ActionGameOver
                // can rely on the statistics having been delivered first.
                ActionGameOver(voteTimer);
                break;

            case "reviveBroadcastEvent":
                Debug.Log("reviveBroadcastEvent");
                ISFSArray reviveBroadcastEventData = responseParams.GetSFSArray("data");
                Debug.Log("reviveBroadcastEventData json = " + reviveBroadcastEventData.ToJson());
                List<reviveBroadcastEvent> reviveBroadcastEventDeserialize =
                    JsonConvert.DeserializeObject<List<reviveBroadcastEvent>>(reviveBroadcastEventData.ToJson());
                ActionRespawn(reviveBroadcastEventDeserialize);
                break;

            case "readyToJoin":
                int resultReadyToJoin = responseParams.GetInt("result");
                Debug.Log("json readyToJoin = " + responseParams.ToJson());
                actionReadyToJoin(resultReadyToJoin);
                break;

            case "rotateBroadcastEvent":
                break;

            // Each catalogue section is pulled out as a separate JSON string and passed, together
            // with a Json.NET deserialization of the whole reply, into the RoomLobbyBalanceData
            // constructor.
            case "staticBalance":
                Debug.Log("Static Balance comes from server");
                string rooms = responseParams.GetSFSArray("rooms").ToJson();
                Debug.Log("rooms Json = " + responseParams.GetSFSArray("rooms").ToJson());
                string armory = responseParams.GetSFSArray("armory").ToJson();
                Debug.Log("armory Json = " + responseParams.GetSFSArray("armory").ToJson());
                string armoryUpgrades = responseParams.GetSFSArray("armoryUpgrades").ToJson();
                Debug.Log("armoryUpgrades Json = " + responseParams.GetSFSArray("armoryUpgrades").ToJson());
                string weapon = responseParams.GetSFSArray("weapon").ToJson();
                Debug.Log("weapon Json = " + responseParams.GetSFSArray("weapon").ToJson());
                string weaponUpgrades = responseParams.GetSFSArray("weaponUpgrades").ToJson();
                Debug.Log("weaponUpgrades Json = " + responseParams.GetSFSArray("weaponUpgrades").ToJson());
                string ranks = responseParams.GetSFSArray("ranks").ToJson();
                Debug.Log("ranks Json = " + responseParams.GetSFSArray("ranks").ToJson());
                string inapps = responseParams.GetSFSArray("inapps").ToJson();
                Debug.Log("inapps Json = " + responseParams.GetSFSArray("inapps").ToJson());
                string vips = responseParams.GetSFSArray("vips").ToJson();
                Debug.Log("vips Json = " + responseParams.GetSFSArray("vips").ToJson());
                ISFSObject settings = responseParams.GetSFSObject("settings");
                Debug.Log("settings Json = " + responseParams.GetSFSObject("settings").ToJson());
                string camouflages = responseParams.GetSFSArray("armoryCamouflages").ToJson();
                Debug.Log("armoryCamouflages Json = " + responseParams.GetSFSArray("armoryCamouflages").ToJson());
                string camouflagesWeapon = responseParams.GetSFSArray("weaponCamouflages").ToJson();
                Debug.Log("weaponCamouflages Json = " + responseParams.GetSFSArray("weaponCamouflages").ToJson());
                string awards = responseParams.GetSFSArray("awards").ToJson();
                Debug.Log("awards Json = " + responseParams.GetSFSArray("awards").ToJson());
                // Offers text comes from a local Resources asset, not from the server. If the
                // asset is missing, Resources.Load returns null and reading .text below throws
                // before _staticDataComplete is set.
                TextAsset offersAsset = (TextAsset)Resources.Load("OffersTempData", typeof(TextAsset));
                string ratings = responseParams.GetSFSArray("ratings").ToJson();
                Debug.Log("ratings json = " + ratings);
                string avatarsDataJson = responseParams.GetSFSArray("avatars").ToJson();

                Debug.Log("avatars json = " + avatarsDataJson);

                string emblemsDataJson = responseParams.GetSFSArray("emblems").ToJson();
                Debug.Log("emblems json = " + emblemsDataJson);
                string tournaments = responseParams.GetSFSArray("tournaments").ToJson();
                Debug.LogErrorFormat("tournaments json: {0}", tournaments);
                string leagues = responseParams.GetSFSArray("leagues").ToJson();
                Debug.LogFormat("leagues json: {0}", leagues);
                string dailyVisitAwards = responseParams.GetSFSArray("dailyVisitAwards").ToJson();
                Debug.LogFormat("dailyVisitAwards json: {0}", dailyVisitAwards);
                string outfits = responseParams.GetSFSArray("outfits").ToJson();
                Debug.LogFormat("outfits json: {0}", outfits);
                string achievementsMetaJson= responseParams.GetSFSArray("achievements").ToJson();
                Debug.Log("achievements Json = " + achievementsMetaJson);
                string questsJson = responseParams.GetSFSArray("dailyQuests").ToJson();
                Debug.Log("dailyQuests Json = " + questsJson);

                RoomLobbyBalanceDataDeserialize roomLobbyBalanceDataDeserialize = JsonConvert.DeserializeObject<RoomLobbyBalanceDataDeserialize>(responseParams.ToJson());
                RoomLobbyBalanceData roomsBalanceDataUpdate = new RoomLobbyBalanceData(roomLobbyBalanceDataDeserialize, rooms, armory, armoryUpgrades, weapon,
                    weaponUpgrades, ranks, inapps, vips, settings, camouflages, camouflagesWeapon, awards, offersAsset.text, ratings, avatarsDataJson, emblemsDataJson, tournaments, leagues, leagues, 
                    dailyVisitAwards, outfits, achievementsMetaJson, questsJson);
                ActionRoomsBalanceDataUpdate(roomsBalanceDataUpdate);
                // Set only after subscribers have handled the balance data, so WaitingDataLobby
                // cannot finish before ActionRoomsBalanceDataUpdate has run.
                _staticDataComplete = true;
                break;
            
            case "battleRoomResponse":
                Debug.Log("battleRoomResponse = " + responseParams.GetInt("result"));
                break;
            case "playersData":
                ISFSArray playersDataJson = responseParams.GetSFSArray("data");
                Debug.Log("playersData json data = " + playersDataJson.ToJson());
                List<PlayersData> playersData = JsonConvert.DeserializeObject<List<PlayersData>>(playersDataJson.ToJson());
                if (ActionPlayerDataUpdate!=null)
                {
                ActionPlayerDataUpdate.Invoke(playersData);
                }
                break;
            case "battleRoomRequest":
                Debug.Log("json battleRoomRequest = " + responseParams.ToJson());
                // Only logged: a successful reply reads the room name but sends no join request.
                bool success = responseParams.GetBool("success");
                if (success)
                {
                    string battleRoomName = responseParams.GetUtfString("battleRoomName");
                    Debug.Log("battleRoomName = " + battleRoomName);
                }
                else
                {
                    Debug.LogError("error battleRoomRequest");
                }
                break;
            
            case "createSquad":
                int resultCreateSquad = responseParams.GetInt("result");
                string usid = responseParams.GetUtfString("usid");
                actionCreateSquad(resultCreateSquad,usid);
                break;
            
            case "findSquad":
                int resultFindSquad = responseParams.GetInt("result");
                // Only when the code is 0 is the "squad" sub-object deserialized into SquadData;
                // otherwise result receives null in its place.
                if (resultFindSquad == 0)
                {
                    ISFSObject playerOb = responseParams.GetSFSObject("squad");
                    SquadData res = JsonConvert.DeserializeObject<SquadData>(playerOb.ToJson());
                    actionFindSquad(resultFindSquad, res);
                }
                else
                {
                    actionFindSquad(resultFindSquad, null);
                }

                break;
            
            case "joinSquad":
                int resultJoinSquad = responseParams.GetInt("result");
                actionJoinSquad(resultJoinSquad);
                break;

            case "squadMessageBroadcast":
                break;

            case "awardBattle":
                // The whole reply object is deserialized, so AwardBattleData maps directly onto
                // the top-level reply keys.
                AwardBattleData awardBattleData = JsonConvert.DeserializeObject<AwardBattleData>(responseParams.ToJson());
                ActionAwardBattle(awardBattleData);
                Debug.Log("json awardBattle = " + responseParams.ToJson());
                break;
            default:
                // Unrecognised commands are only logged; no callback or event fires.
                Debug.LogError("cmd not found " + cmd);
                break;
        }
    }

    /// <summary>
    /// These callbacks start as null and are set only by their request methods. A matching reply
    /// that arrives before the request has ever been sent invokes null and throws
    /// NullReferenceException.
    /// </summary>
    private Action<int, string> actionCreateSquad;
    private Action<int, SquadData> actionFindSquad;
    private Action<int> actionJoinSquad;
    private Action<int> actionRestoreEnergy = a => { };
    private Action<int> actionUpdateUsername;
    private Action<int, AnotherPlayerData> actionGetPlayer = (a, b) => { };
    private Action<int> actionBuyWeapon;
    private Action<int> actionSetWeapon;
    private Action<long> actionSyncClient = a => { };
    private Action<int, string> actionStartBattle;
    private Action<int> actionReviveEvent = a => { };
    private Action<int> actionReadyToJoin;
}
