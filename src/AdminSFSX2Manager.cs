/*
 * Connects an admin client to a SmartFox server, logs in, and once a room join arrives for a room
 * named "Admin", lets callers send admin extension commands for accounts, squads, resources and
 * analytics. StartAdminConnect builds a new client, registers listeners and starts a coroutine
 * that connects and offers a retry dialog if no connection exists after ConnectionTimeOut seconds.
 * A successful connection triggers the login, and the joined room is stored in RoomActive, which
 * every later request targets. Each request method sends a command and stores its callback in a
 * per-command field that OnExtensionResponse invokes when the matching reply arrives.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;

public class AdminSFSX2Manager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake to the first instance that survives; stays null until some instance has
    /// awakened.
    /// </summary>
    public static AdminSFSX2Manager Instance;

    /// <summary>
    /// Both events start with an empty handler so they can be raised without a null check even when
    /// nobody has subscribed.
    /// </summary>
    public event System.Action ActionOnJoinAdminRoom = () => { };
    public event System.Action ActionResetAdminConnection = () => { };

    /// <summary>
    /// Assigned on every room join before the room name is checked, so it can briefly hold a
    /// non-admin room; all extension requests are sent to this room.
    /// </summary>
    [HideInInspector]
    public Room RoomActive;

    //  action
    System.Action<int, ISFSArray> actionAdminGetAccount = (a, b) => { };
    System.Action<int> actionAdminChangeResource = (a) => { };
    System.Action<int> actionAdminResetAccount = (a) => { };
    System.Action<int> actionAdminWipeAccount = (a) => { };
    System.Action<int, SquadData, List<SquadUserData>> actionadminGetSquad = (a, b, c) => { };
    System.Action<int> actionadminKickSquadPlayer = (a) => { };
    System.Action<int> actionadminChangeSquadCommander = (a) => { };
    System.Action<int> actionadminChangeSquadName = (a) => { };
    System.Action<int> actionadminChangeSquadDesc = (a) => { };
    System.Action<int> actionadminChangeSquadResource = (a) => { };
    System.Action<int, float> actionRequestAnalytics = (a, b) => { };

    //  timer for time out if connect is fail
    public float ConnectionTimeOut = 3f;
    /// <summary>
    /// Kept so OnAdminConnection can stop the pending timeout check once the connection event
    /// arrives, which prevents the retry dialog from also appearing.
    /// </summary>
    private IEnumerator timeOutCoroutine;

    //  login and password for admin
    string _adminLogin = string.Empty;
    string _adminPassword = string.Empty;

    //  smart fox
    private SmartFox sfs;
    private ConfigData cfg;

    void Awake()
    {
        // Counts every loaded instance, so an instance that awakens while another already exists
        // destroys its own GameObject and leaves Instance unchanged.
        if (FindObjectsOfType(typeof(AdminSFSX2Manager)).Length > 1)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
        }
    }

    void Update()
    {
        // With ThreadSafeMode on, the client queues its events and dispatches them only here, so
        // every handler and callback in this class runs on Unity's main thread once per frame.
        if (sfs != null)
            sfs.ProcessEvents();
    }

    public void StartAdminConnect(string login, string password, string ip, string port)
    {
        AdminConnection(login, password, ip, port);
    }

    /// <summary>
    /// Each call replaces the client and its listeners; credentials are stored for
    /// OnAdminConnection, which sends the login only after the socket connects.
    /// </summary>
    void AdminConnection(string login, string password, string ip, string port)
    {
        sfs = new SmartFox();
        sfs.ThreadSafeMode = true;
        _adminLogin = login;
        _adminPassword = password;

        AddAdminEvent();
        cfg = new ConfigData();
        cfg.Host = ip;
        // int.Parse throws on a non-numeric or out-of-range port, after listeners are already
        // attached but before any connection attempt starts.
        cfg.Port = int.Parse(port);
        cfg.Zone = "BasicExamples";

        Debug.LogFormat("smartFox ip:{0}:{1}", cfg.Host, cfg.Port);

        timeOutCoroutine = ConnectAndCheckForTimeOut(ConnectionTimeOut);
        StopCoroutine(timeOutCoroutine);
        StartCoroutine(timeOutCoroutine);

    }

    /// <summary>
    /// Must run before Connect so the connection result cannot be missed. The three log levels all
    /// end up in Debug.Log.
    /// </summary>
    void AddAdminEvent()
    {
        sfs.AddEventListener(SFSEvent.CONNECTION, OnAdminConnection);
        sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnAdminConnectionLost);
        sfs.AddEventListener(SFSEvent.LOGIN, OnAdminLogin);
        sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnAdminLoginError);
        sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnAdminJoinRoom);
        sfs.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnAdminJoinRoomError);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        sfs.AddEventListener(SFSEvent.PING_PONG, PingPong);

        sfs.AddLogListener(LogLevel.INFO, OnInfoMessage);
        sfs.AddLogListener(LogLevel.WARN, OnWarnMessage);
        sfs.AddLogListener(LogLevel.ERROR, OnErrorMessage);
    }

    void OnAdminConnection(BaseEvent evt)
    {
        // Runs on both success and failure, so the timeout coroutine never shows a second dialog
        // for the same attempt.
        StopCoroutine(timeOutCoroutine);
        if ((bool)evt.Params["success"])
        {
            Debug.Log("Connection SmartFox established successfully");
            string zone = "Staya";
            string userName = _adminLogin;
            string password = _adminPassword;
            // The login extra data carries a platform string from the PlatformSocial enum, a fixed
            // client version and an empty auth token.
            string platform = PlatformSocial.android.ToString();
            string auth = string.Empty;

            ISFSObject aParam = new SFSObject();
            aParam.PutUtfString("platform", platform);
            aParam.PutUtfString("version", "0.0.1");
            aParam.PutUtfString("auth", auth);
            // The zone passed here is explicit, so the login goes to this zone rather than to
            // cfg.Zone.
            sfs.Send(new LoginRequest(userName, password, zone, aParam));
        }
        else
        {
            Debug.Log("Connection SmartFox failed");
            // The dialog's button discards the client and raises ActionResetAdminConnection
            // instead of retrying directly.
            MsgError.Open("Ошибка сервера", Localization.CheckKey("Неудалось подключиться к серверу. Подключиться снова?"), () => { ResetAdminConnection(); });
        }
    }

    void OnAdminConnectionLost(BaseEvent evt)
    {
        Debug.Log("Connection was lost; reason is: " + (string)evt.Params["reason"]);
        MsgError.Open("Ошибка сервера", Localization.CheckKey("Связь с сервером пропала. Подключиться снова?"), () => { ResetAdminConnection(); });
    }

    void OnAdminLogin(BaseEvent evt)
    {
        User user = (User)evt.Params["user"];
        Debug.Log("Login success " + user);

        // Turns on periodic lag measurement every 3 seconds; results arrive as PING_PONG events
        // handled by PingPong.
        sfs.EnableLagMonitor(true, 3);
    }

    void OnAdminLoginError(BaseEvent evt)
    {
        Debug.Log("OnLoginError " + evt.Params["errorCode"] + " " + evt.Params["errorMessage"]);
        MsgError.Open("Ошибка входа", string.Format("{0} №{1}", "Возникла ошибка при входе ", evt.Params["errorCode"]), () => { ResetAdminConnection(); });
    }

    //  ответ после запроса подключения к комнате
    void OnAdminJoinRoom(BaseEvent evt)
    {
        Debug.Log("Joined room: " + evt.Params["room"]);
        Room room = (Room)evt.Params["room"];
        Debug.Log("room is IsGame = " + room.IsGame);
        RoomActive = room;

        // A login that ends in any room other than "Admin" is treated as bad credentials and
        // offers a reset; only the "Admin" room raises ActionOnJoinAdminRoom.
        if (room.Name != "Admin")
        {
            Debug.LogError("Admin joined not admin room");
            MsgError.Open("Ошибка входа", string.Format("{0}", "Проверьте введенный Логин и Пароль."), () => { ResetAdminConnection(); });
        }
        else
        {
            ActionOnJoinAdminRoom();
            Debug.Log("--- ADMIN JOINED ROOM!");
        }         
    }

    //  ошибка при подключении к комнате
    void OnAdminJoinRoomError(BaseEvent evt)
    {
        Debug.Log("Joined room error " + evt.Params["errorCode"] + " : " + evt.Params["errorMessage"]);
        // Unlike the other errors, this dialog's button only logs, so the client stays connected
        // and nothing is reset.
        MsgError.Open("Ошибка входа в комнату", string.Format("{0} №{1}", "Ошибка при входе в комнату админа ", evt.Params["errorCode"]), () => { Debug.Log("button clik in MsgError window"); });
    }

    void OnExtensionResponse(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];
        // Every branch below logs the reply and reads an int "result"; a cmd not listed is
        // ignored.
        ISFSObject dataObj = (SFSObject)evt.Params["params"];

        Debug.Log("OnExtensionResponse cmd = " + cmd);

        switch (cmd)
        {
            case "adminGetAccount":
                {
                    Debug.Log("json adminGetAccount = " + dataObj.ToJson());
                    ISFSArray accArray = dataObj.GetSFSArray("accounts");
                    actionAdminGetAccount(dataObj.GetInt("result"), accArray);
                    break;
                }
            case "adminChangeResource":
                {
                    Debug.Log("json adminChangeResource = " + dataObj.ToJson());
                    actionAdminChangeResource(dataObj.GetInt("result"));
                    break;
                }
            case "adminResetAccount":
                {
                    Debug.Log("json adminResetAccount = " + dataObj.ToJson());
                    actionAdminResetAccount(dataObj.GetInt("result"));
                    break;
                }
            case "adminWipeAccount":
                {
                    Debug.Log("json adminWipeAccount = " + dataObj.ToJson());
                    actionAdminWipeAccount(dataObj.GetInt("result"));
                    break;
                }
            case "adminGetSquad":
                {
                    Debug.Log("json adminGetSquad = " + dataObj.ToJson());
                    int result = dataObj.GetInt("result");
                    // Only a result of 0 is treated as success here: the squad object and users
                    // array are turned into JSON and deserialized into the local types. Any other
                    // result reaches the callback with both data arguments null.
                    if(result == 0)
                    {
                        SquadData squad = JsonConvert.DeserializeObject<SquadData>(dataObj.GetSFSObject("squad").ToJson());
                        List<SquadUserData> supqadUsers = JsonConvert.DeserializeObject<List<SquadUserData>>(dataObj.GetSFSArray("users").ToJson());
                        actionadminGetSquad(result, squad, supqadUsers);
                    }
                    else
                    {
                        actionadminGetSquad(result, null, null);
                    }
                    
                    break;
                }
            case "adminKickSquadPlayer":
                {
                    Debug.Log("json adminKickSquadPlayer = " + dataObj.ToJson());
                    actionadminKickSquadPlayer(dataObj.GetInt("result"));
                    break;
                }
            case "adminChangeSquadCommander":
                {
                    Debug.Log("json adminChangeSquadCommander = " + dataObj.ToJson());
                    actionadminChangeSquadCommander(dataObj.GetInt("result"));
                    break;
                }
            case "adminChangeSquadName":
                {
                    Debug.Log("json adminChangeSquadName = " + dataObj.ToJson());
                    actionadminChangeSquadName(dataObj.GetInt("result"));
                    break;
                }
            case "adminChangeSquadDesc":
                {
                    Debug.Log("json adminChangeSquadDesc = " + dataObj.ToJson());
                    actionadminChangeSquadDesc(dataObj.GetInt("result"));
                    break;
                }
            case "adminChangeSquadResource":
                {
                    Debug.Log("json adminChangeSquadResource = " + dataObj.ToJson());
                    int result = dataObj.GetInt("result");
                    actionadminChangeSquadResource(result);
                    break;
                }
            case "adminAnalytics":
                {
                    Debug.Log("json adminAnalytics = " + dataObj.ToJson());
                    int result = dataObj.GetInt("result");
                    // The server sends the sum as a double; the cast to float can lose precision
                    // for large sums.
                    float value = (float) dataObj.GetDouble("sum");
                    actionRequestAnalytics(result, value);
                    break;
                }
        }
    }

    /// <summary>
    /// Like every request method below, the callback is stored after Send; this still works because
    /// replies are dispatched only later from Update, never during Send.
    /// </summary>
    public void AdminGetAccount(string uid, System.Action<int, ISFSArray> result)
    {
        Debug.LogFormat("send {0}. uid: {1}", System.Reflection.MethodBase.GetCurrentMethod().Name, uid);
        SFSObject aParam = SFSObject.NewInstance();
        aParam.PutUtfString("accId", uid);
        // Requires a prior admin join: RoomActive selects the room-level extension that handles
        // the command.
        sfs.Send(new ExtensionRequest("adminGetAccount", aParam, RoomActive));
        actionAdminGetAccount = result;
    }

    public void AdminChangeResource(string uid, string resName, int count, System.Action<int> result)
    {
        Debug.LogFormat("send {0}. acc: {1} resName: {2}.  val: {3}", System.Reflection.MethodBase.GetCurrentMethod().Name, uid, resName, count);
        SFSObject aParam = SFSObject.NewInstance();
        aParam.PutUtfString("accUid", uid);
        aParam.PutUtfString("resName", resName);
        aParam.PutInt("value", count);
        sfs.Send(new ExtensionRequest("adminChangeResource", aParam, RoomActive));
        actionAdminChangeResource = result;
    }

    public void AdminResetAccount(string uid, System.Action<int> result)
    {
        SFSObject aParam = SFSObject.NewInstance();
        aParam.PutUtfString("accUid", uid);
        sfs.Send(new ExtensionRequest("adminResetAccount", aParam, RoomActive));
        actionAdminResetAccount = result;
    }

    public void AdminWipeAccount(string uid, System.Action<int> result)
    {
        SFSObject aParam = SFSObject.NewInstance();
        aParam.PutUtfString("accUid", uid);
        sfs.Send(new ExtensionRequest("adminWipeAccount", aParam, RoomActive));
        actionAdminWipeAccount = result;
    }

    public void AdminKickSquadPlayer(string accUid, System.Action<int> result)
    {
        SFSObject aParam = SFSObject.NewInstance();
        aParam.PutUtfString("accUid", accUid);
        sfs.Send(new ExtensionRequest("adminKickSquadPlayer", aParam, RoomActive));
        actionadminKickSquadPlayer = result;
    }

    public void AdminGetSquad(string squadId, string squadName, System.Action<int, SquadData, List<SquadUserData>> result)
    {
        SFSObject aParam = SFSObject.NewInstance();
        aParam.PutUtfString("squadId", squadId);
        aParam.PutUtfString("squadName", squadName);
        sfs.Send(new ExtensionRequest("adminGetSquad", aParam, RoomActive));
        actionadminGetSquad = result;
    }

    public void AdminChangeSquadCommander(string accUid, System.Action<int> result)
    {
        SFSObject aParam = SFSObject.NewInstance();
        aParam.PutUtfString("accUid", accUid);
        sfs.Send(new ExtensionRequest("adminChangeSquadCommander", aParam, RoomActive));
        actionadminChangeSquadCommander = result;
    }

    public void AdminChangeSquadName(string squadId, string squadName, System.Action<int> result)
    {
        SFSObject aParam = SFSObject.NewInstance();
        aParam.PutUtfString("squadId", squadId);
        aParam.PutUtfString("squadName", squadName);
        Debug.LogFormat("adminChangeSquadName squadId = {0}; squadName = {1}", squadId, squadName);
        sfs.Send(new ExtensionRequest("adminChangeSquadName", aParam, RoomActive));
        actionadminChangeSquadName = result;
    }

    public void AdminChangeSquadDesc(string squadId, string squadDesc, System.Action<int> result)
    {
        SFSObject aParam = SFSObject.NewInstance();
        aParam.PutUtfString("squadId", squadId);
        aParam.PutUtfString("squadDesc", squadDesc);
        Debug.LogFormat("adminChangeSquadDesc squadId = {0}; squadDesc = {1}", squadId, squadDesc);
        sfs.Send(new ExtensionRequest("adminChangeSquadDesc", aParam, RoomActive));
        actionadminChangeSquadDesc = result;
    }

    public void AdminChangeSquadResource(string squadId, string resName, int value, System.Action<int> result)
    {
        SFSObject aParam = SFSObject.NewInstance();
        aParam.PutUtfString("squadId", squadId);
        aParam.PutUtfString("resName", resName);
        aParam.PutInt("value", value);
        Debug.LogFormat("adminChangeSquadResource squadId = {0}; resName = {1}; value = {2}", squadId, resName, value);
        sfs.Send(new ExtensionRequest("adminChangeSquadResource", aParam, RoomActive));
        actionadminChangeSquadResource = result;
    }

    /// <summary>
    /// The three longs are sent unchanged as "registerAfter", "registerBefore" and "lastLogin"; the
    /// stored callback is the one OnExtensionResponse calls for "adminAnalytics".
    /// </summary>
    public void RequestAnalytics(long startDate, long finishDate, long filterData, string currency, System.Action<int, float> result)
    {
        SFSObject aParam = SFSObject.NewInstance();
        aParam.PutLong("registerAfter", startDate);
        aParam.PutLong("registerBefore", finishDate);
        aParam.PutLong("lastLogin", filterData);
        aParam.PutUtfString("currency", currency);
        Debug.LogFormat("RequestAnalytics startDate = {0}; finishDate = {1}; filterDate = {2}. currency: {3}", startDate, finishDate, filterData, currency);
        sfs.Send(new ExtensionRequest("requestAnalytics", aParam, RoomActive));
        actionRequestAnalytics = result;
    }

    /// <summary>
    /// Listeners are removed only when the client is still connected; in every case the client
    /// reference is dropped, so Update stops processing events, and then subscribers of
    /// ActionResetAdminConnection are notified.
    /// </summary>
    void ResetAdminConnection()
    {
        if(sfs != null)
        {
            if (sfs.IsConnected)
            {
                sfs.Disconnect();
                RemoveEvent();
            }
        }
        
        if(sfs != null)
        {
            sfs = null;
        }
        
        ActionResetAdminConnection();
    }

    void RemoveEvent()
    {
        sfs.RemoveAllEventListeners();
    }

    /// <summary>
    /// Waits the full timeout even when the connection completes sooner, unless OnAdminConnection
    /// stops it first. The retry button reuses the same client and cfg and stores the new coroutine
    /// so the next connection event can stop it.
    /// </summary>
    IEnumerator ConnectAndCheckForTimeOut(float _onnectionTimeOut)
    {
        sfs.Connect(cfg);
        yield return new WaitForSeconds(_onnectionTimeOut);
        if (!sfs.IsConnected)
        {
            Debug.LogFormat("Server {0} not is not available", cfg.Host + ":" + cfg.Port);
            MsgError.Open("Ошибка сервера", "Ошибка доступа к серверу. Повторить попытку?", () =>
            {
                timeOutCoroutine = ConnectAndCheckForTimeOut(ConnectionTimeOut);
                StartCoroutine(timeOutCoroutine);
            });
        }
    }

    private void PingPong(BaseEvent evt)
    {

        // Lag values from the monitor enabled at login are read here but not stored or shown.
        int lagValue = (int)evt.Params["lagValue"];
    }

    public void OnInfoMessage(BaseEvent evt)
    {
        string message = (string)evt.Params["message"];
        Debug.Log(message);
    }

    public void OnWarnMessage(BaseEvent evt)
    {
        string message = (string)evt.Params["message"];

        Debug.Log(message);
    }

    public void OnErrorMessage(BaseEvent evt)
    {
        string message = (string)evt.Params["message"];

        Debug.Log(message);
    }

    void OnApplicationQuit()
    {
        Debug.Log("OnApplicationQuit");
        // When the client is connected, quitting is cancelled once and deferred to
        // coroutineDisconect; by the time that coroutine quits, IsConnected is false, so this
        // check lets the second quit through.
        if (sfs != null)
        {
            if (sfs.IsConnected)
            {
                Application.CancelQuit();
                StartCoroutine(coroutineDisconect());
            }
        }
    }

    IEnumerator coroutineDisconect()
    {
        sfs.Disconnect();
        RemoveEvent();
        // Waits one frame at a time until the client reports it is disconnected, then quits the
        // application.
        while (sfs.IsConnected)
        {
            yield return new WaitForEndOfFrame();
        }

        Application.Quit();
    }
}
