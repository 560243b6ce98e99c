using System;
using System.Collections;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;

/// <summary>
/// The main game's SmartFox connection: connects, logs in to the zone, follows the room the server
/// puts the player in and hands every extension response to NetEntity through the events below.
/// Events are queued by the client (ThreadSafeMode) and run from Update, on the main thread.
/// </summary>
public class SFSX2Manager : MonoBehaviourSingleton<SFSX2Manager>
{
    private const string ROOM_LOBBY_NAME = "The Lobby";
    private const string ROOM_PUBLIC_CHAT_NAME = "Public Chat";

    /// <summary>
    /// Every event starts with an empty handler, so it can be raised without a null check.
    /// </summary>
    public event Action ActionConnectionSuccsess = () => { };
    public event Action<BaseEvent> ActionExtensionResponse = a => { };
    public event Action<Room> ActionOnJoinLobbyRoom = a => { };
    public event Action<Room> ActionOnJoinBattleRoom = a => { };
    public event Action<BaseEvent> ActionOnLoginError = a => { };
    public event Action<BaseEvent> ActionOnJoinRoomError = a => { };
    public event Action<BaseEvent> ActionOnConnectionLost = a => { };
    public event Action<int> ActionPing = a => { };

    [HideInInspector] public Room RoomActive;

    //  used by StartConnectToServer() until an address is given
    public string ServerIp = "127.0.0.1";
    public int ServerPort = 9933;
    public float ConnectionTimeOut = 3f;

    private SmartFox sfs;
    private ConfigData cfg;
    private string _zoneName = "Staya";
    private bool _isClientDisconnect;
    private int _lagValue;
    private Room _lastRoom;
    private bool _staticDataComplete, _playerDataComplete;
    private IEnumerator timeOutCoroutine;

    void Update()
    {
        if (sfs != null)
            sfs.ProcessEvents();
    }

    void OnDestroy()
    {
        // Listeners go first, so closing the socket here raises no lost-connection dialog.
        if (sfs != null && sfs.IsConnected)
        {
            sfs.RemoveAllEventListeners();
            sfs.Disconnect();
        }
    }

    public SmartFox GetSfs()
    {
        return sfs;
    }

    public void SetZoneName(string zoneName)
    {
        _zoneName = zoneName;
    }

    public void StartConnectToServer(string serverIp, int serverPort)
    {
        ServerIp = serverIp;
        ServerPort = serverPort;
        StartConnection();
    }

    public void StartConnectToServer()
    {
        StartConnection();
    }

    /// <summary>
    /// Drops the current connection without a lost-connection event and connects again. With
    /// isClientDisconnect the next connection loss is treated as one the client asked for.
    /// </summary>
    public void Reconnect(bool isClientDisconnect)
    {
        _isClientDisconnect = isClientDisconnect;
        GameEnvironment.Instance.ClearCasheDatasReconnect();
        StartConnection();
    }

    public void SetClientDisconnect(bool value)
    {
        _isClientDisconnect = value;
    }

    public bool IsClientDisconnect()
    {
        return _isClientDisconnect;
    }

    public bool IsLobbyRoomActive()
    {
        return RoomActive != null && RoomActive.Name == ROOM_LOBBY_NAME;
    }

    public bool IsInBattleRoom()
    {
        return RoomActive != null && RoomActive.IsGame;
    }

    public int GetLagValue()
    {
        return _lagValue;
    }

    public void CreateBattleRoom(string nameBandleMap)
    {
        Debug.Log("CreateBattleRoom " + nameBandleMap);
        SFSObject obj = SFSObject.NewInstance();
        obj.PutUtfString("roomId", nameBandleMap);
        sfs.Send(new ExtensionRequest("battleRoomRequest", obj, RoomActive));
    }

    private void StartConnection()
    {
        Debug.Log("SmartFox StartConnection");

        // Both data flags start over, so the lobby waits for fresh "staticBalance" and
        // "customPlayer" pushes after every (re)connect.
        _staticDataComplete = false;
        _playerDataComplete = false;
        RoomActive = null;
        _lastRoom = null;
        if (sfs != null)
        {
            sfs.RemoveAllEventListeners();
            sfs.Disconnect();
        }

        sfs = new SmartFox();
        sfs.ThreadSafeMode = true;
        AddEvent();
        cfg = new ConfigData();
        cfg.Host = ServerIp;
        cfg.Port = ServerPort;
        cfg.Zone = _zoneName;

        Debug.LogFormat("smartFox ip:{0}:{1}", cfg.Host, cfg.Port);

        if (timeOutCoroutine != null)
        {
            StopCoroutine(timeOutCoroutine);
        }
        timeOutCoroutine = ConnectAndCheckForTimeOut(ConnectionTimeOut);
        StartCoroutine(timeOutCoroutine);
    }

    void AddEvent()
    {
        sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
        sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
        sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
        sfs.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnJoinRoomError);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        sfs.AddEventListener(SFSEvent.PING_PONG, PingPong);

        sfs.AddLogListener(LogLevel.INFO, OnLogMessage);
        sfs.AddLogListener(LogLevel.WARN, OnLogMessage);
        sfs.AddLogListener(LogLevel.ERROR, OnLogMessage);
    }

    /// <summary>
    /// Only logs on timeout; the CONNECTION event reports the outcome.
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
        StopCoroutine(timeOutCoroutine);
        if ((bool)evt.Params["success"])
        {
            Debug.Log("Connection SmartFox established successfully");
            // The owner's social profile names the user; without one (editor, no social login)
            // the device id does, as AndroidProfile uses it.
            ISocialGateway social = GameEnvironment.Instance.SocialGateway;
            ISocialProfileData profile = social != null ? social.GetOwnerProfile() : null;
            string user = profile != null ? profile.userId : SystemInfo.deviceUniqueIdentifier;
            string auth = profile != null ? profile.AuthKey : string.Empty;
            string platform = (social != null ? social.GetPlatform() : PlatformSocial.editor).ToString();

            ISFSObject data = new SFSObject();
            data.PutUtfString("platform", platform);
            data.PutUtfString("version", "0.0.1");
            data.PutUtfString("auth", auth);
            sfs.Send(new LoginRequest(user, string.Empty, _zoneName, data));
        }
        else
        {
            // A failed attempt is reported like a lost connection, whose dialog offers to reconnect.
            Debug.LogError("Connection SmartFox failed " + evt.Params["errorMessage"]);
            evt.Params["reason"] = evt.Params["errorMessage"] ?? "unknown";
            ActionOnConnectionLost(evt);
        }
    }

    private void OnConnectionLost(BaseEvent evt)
    {
        Debug.Log("Connection was lost; reason is: " + (string)evt.Params["reason"]);
        RoomActive = null;
        ActionOnConnectionLost(evt);
    }

    void OnLogin(BaseEvent evt)
    {
        User user = (User)evt.Params["user"];
        Debug.Log("Login success " + user);
        sfs.EnableLagMonitor(true, 3);
        ActionConnectionSuccsess();
    }

    void OnLoginError(BaseEvent evt)
    {
        Debug.Log("OnLoginError " + evt.Params["errorCode"] + " " + evt.Params["errorMessage"]);
        ActionOnLoginError(evt);
    }

    void OnJoinRoom(BaseEvent evt)
    {
        Room room = (Room)evt.Params["room"];
        Debug.Log("Joined room: " + room + "; IsGame = " + room.IsGame);
        if (RoomActive != null)
        {
            _lastRoom = RoomActive;
        }
        RoomActive = room;

        if (room.IsGame)
        {
            ActionOnJoinBattleRoom(room);
        }
        else if (room.Name == ROOM_LOBBY_NAME)
        {
            ActionOnJoinLobbyRoom(room);
            // Coming back from the public chat is not a new lobby entry; from login or a battle
            // the game waits for its data and then loads the lobby.
            if (_lastRoom == null || _lastRoom.Name != ROOM_PUBLIC_CHAT_NAME)
            {
                StartCoroutine(WaitingDataLobby());
            }
        }
    }

    IEnumerator WaitingDataLobby()
    {
        Debug.Log("WaitingDataLobby");
        yield return new WaitForEndOfFrame();
        while (!_playerDataComplete | !_staticDataComplete)
        {
            yield return null;
        }

        Debug.LogFormat("All data loading static = {0}; player = {1}", _staticDataComplete, _playerDataComplete);
        GameEnvironment.Instance.LoadingDataComplete();
    }

    void OnJoinRoomError(BaseEvent evt)
    {
        Debug.Log("Joined room error " + evt.Params["errorCode"] + " : " + evt.Params["errorMessage"]);
        ActionOnJoinRoomError(evt);
    }

    void OnExtensionResponse(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];
        ActionExtensionResponse(evt);

        // Marked after the handlers ran, so the lobby wait ends only on data that was applied.
        if (cmd == "staticBalance")
            _staticDataComplete = true;
        else if (cmd == "customPlayer")
            _playerDataComplete = true;
    }

    private void PingPong(BaseEvent evt)
    {
        _lagValue = (int)evt.Params["lagValue"];
        ActionPing(_lagValue);
    }

    void OnLogMessage(BaseEvent evt)
    {
        Debug.Log((string)evt.Params["message"]);
    }
}
