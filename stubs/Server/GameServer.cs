// Stand-in for the game's servers: the SmartFox part (zone "Staya", rooms, login, the game's extension commands) on
// 127.0.0.1, and the web host started beside it. Tests start it in-process; Program.Main runs it as a program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;

namespace StandInServer
{
    public sealed class GameServer : IDisposable
    {
        public const string LobbyRoom = "The Lobby";
        public const string PublicChatRoom = "Public Chat";
        public const string AdminRoom = "Admin";

        private readonly TcpListener _listener;
        private readonly List<Session> _sessions = new List<Session>();
        private readonly Dictionary<string, ServerRoom> _rooms = new Dictionary<string, ServerRoom>();
        private readonly Dictionary<string, PlayerRecord> _players = new Dictionary<string, PlayerRecord>();
        private WebHost _web;
        private int _nextSessionId, _nextRoomId;
        private volatile bool _stopped;

        /// <summary>One lock for all server state: each client message is handled under it.</summary>
        public object Sync { get; } = new object();

        public int SfsPort { get; }
        public int WebPort { get; private set; }
        public string DataDir { get; }

        /// <summary>Zones a login is accepted to.</summary>
        public ISet<string> Zones { get; } = new HashSet<string> { GameZone };

        /// <summary>The game's zone: a login to it gets the game's data (another zone's, the old stress client's, only the lobby).</summary>
        public const string GameZone = "Staya";

        /// <summary>Admin logins and their passwords: such a login must give its password and is joined to room "Admin".</summary>
        public IDictionary<string, string> Admins { get; } = new Dictionary<string, string>();

        /// <summary>The data file (in DataDir) a user's record starts from on the first login.</summary>
        public string PlayerFile { get; set; } = "player.json";

        public Commands Commands { get; }

        /// <summary>The connected clients (read under Sync).</summary>
        public IReadOnlyList<Session> Sessions => _sessions;

        /// <summary>The staticBalance push, from DataDir/staticBalance.json.</summary>
        public SFSObject StaticBalance { get; }

        private GameServer(int sfsPort, string dataDir)
        {
            DataDir = dataDir ?? Path.Combine(AppContext.BaseDirectory, "data");
            StaticBalance = LoadObject("staticBalance.json");
            Commands = new Commands(this);
            foreach (var name in new[] { LobbyRoom, PublicChatRoom, AdminRoom }) GetOrCreateRoom(name, "default", false);
            _listener = new TcpListener(IPAddress.Loopback, sfsPort);
            _listener.Start();
            SfsPort = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "SFS accept" }.Start();
        }

        /// <summary>Starts the SmartFox part on 127.0.0.1:sfsPort and the web part on 127.0.0.1:webPort (0 = a free port).</summary>
        public static GameServer Start(int sfsPort = 9933, int webPort = 8080, string dataDir = null)
        {
            var server = new GameServer(sfsPort, dataDir);
            server.StartWeb(webPort);
            return server;
        }

        // The web host (router.json naming this SmartFox port, bundles, localisation) on 127.0.0.1:webPort.
        private void StartWeb(int webPort)
        {
            _web = WebHost.Start(webPort, DataDir, SfsPort);
            WebPort = _web.Port;
        }

        public void Dispose()
        {
            _stopped = true;
            try { _listener.Stop(); } catch (Exception) { }
            lock (Sync) foreach (var s in _sessions.ToList()) s.Close();
            _web?.Dispose();
        }

        internal SFSObject LoadObject(string file) =>
            SFSCodec.ObjectFromPlainJson(File.ReadAllText(Path.Combine(DataDir, file)));

        // ---- connections ----

        private void AcceptLoop()
        {
            while (!_stopped)
            {
                TcpClient tcp;
                try { tcp = _listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                tcp.NoDelay = true;
                Session s;
                lock (Sync)
                {
                    s = new Session(this, ++_nextSessionId, tcp);
                    _sessions.Add(s);
                }
                new Thread(() => ReadLoop(s)) { IsBackground = true, Name = "SFS session " + s.Id }.Start();
            }
        }

        private void ReadLoop(Session s)
        {
            try
            {
                JObject msg;
                while ((msg = Frame.Read(s.Stream)) != null)
                    lock (Sync) Handle(s, msg);
            }
            catch (Exception e) when (!_stopped)
            {
                Console.WriteLine("[server] " + s + ": " + e.Message);
            }
            catch (Exception)
            {
            }
            lock (Sync)
            {
                LeaveRoom(s);
                _sessions.Remove(s);
            }
            s.Close();
        }

        private void Handle(Session s, JObject msg)
        {
            switch ((string)msg["op"])
            {
                case "ping":
                    s.Write(new JObject { ["op"] = "pong" });
                    break;
                case "login":
                    Login(s, (string)msg["user"], (string)msg["pass"], (string)msg["zone"], SFSCodec.ObjectFromTyped(msg["params"]));
                    break;
                case "ext":
                    if (!s.LoggedIn) return;
                    int roomId = (int?)msg["room"] ?? -1;
                    Commands.Handle(s, (string)msg["cmd"], SFSCodec.ObjectFromTyped(msg["params"]),
                        _rooms.Values.FirstOrDefault(r => r.Id == roomId));
                    break;
            }
        }

        // ---- login ----

        private void Login(Session s, string user, string pass, string zone, SFSObject prms)
        {
            if (!Zones.Contains(zone ?? string.Empty))
            {
                LoginError(s, 1, "Zone name is wrong: " + zone);
                return;
            }
            if (string.IsNullOrEmpty(user)) user = "Guest#" + s.Id;
            bool admin = Admins.TryGetValue(user, out string adminPass);
            if (admin && adminPass != pass)
            {
                LoginError(s, 2, "Wrong password for " + user);
                return;
            }
            foreach (var old in _sessions.Where(o => o != s && o.LoggedIn && o.UserName == user).ToList()) old.Close();

            s.UserName = user;
            s.Zone = zone;
            s.LoginParams = prms;
            s.LoggedIn = true;
            s.Player = admin ? null : GetOrCreatePlayer(user);
            Console.WriteLine("[server] login " + user + " to " + zone);
            s.Write(new JObject
            {
                ["op"] = "login", ["zone"] = zone, ["user"] = new JObject { ["id"] = s.Id, ["name"] = user },
                ["params"] = SFSCodec.ObjectToTyped(null),
            });
            if (admin)
            {
                Join(s, GetOrCreateRoom(AdminRoom, "default", false));
                return;
            }
            Join(s, GetOrCreateRoom(LobbyRoom, "default", false));
            if (zone != GameZone) return;
            s.Send("staticBalance", StaticBalance);
            SFSObject player = s.Player.Data;
            player.PutLong("server_time", NowMs);
            player.PutLong("login_last", NowMs);
            player.PutUtfString("login_platform", prms.GetUtfString("platform") ?? string.Empty);
            player.PutUtfString("login_client", prms.GetUtfString("version") ?? string.Empty);
            s.Send("customPlayer", player);
        }

        private static void LoginError(Session s, int code, string message)
        {
            Console.WriteLine("[server] login refused: " + message);
            s.Write(new JObject { ["op"] = "loginError", ["errorCode"] = code, ["errorMessage"] = message });
        }

        public PlayerRecord GetOrCreatePlayer(string login)
        {
            if (_players.TryGetValue(login, out var p)) return p;
            SFSObject data = LoadObject(PlayerFile);
            if (string.IsNullOrEmpty(data.GetUtfString("id"))) data.PutUtfString("id", login);
            if (string.IsNullOrEmpty(data.GetUtfString("name"))) data.PutUtfString("name", login);
            if (string.IsNullOrEmpty(data.GetUtfString("sid"))) data.PutUtfString("sid", (_players.Count + 1).ToString());
            if (data.GetLong("createdAt") == 0) data.PutLong("createdAt", NowMs);
            return _players[login] = new PlayerRecord(login, data);
        }

        /// <summary>Every player record the server holds, and whether one is logged in now.</summary>
        public IEnumerable<PlayerRecord> Players => _players.Values;
        public bool IsOnline(PlayerRecord p) => _sessions.Any(s => s.LoggedIn && s.Player == p);

        public static long NowMs => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        // ---- rooms ----

        public ServerRoom GetOrCreateRoom(string name, string groupId, bool isGame)
        {
            if (!_rooms.TryGetValue(name, out var room))
                _rooms[name] = room = new ServerRoom(++_nextRoomId, name, groupId, isGame);
            return room;
        }

        public ServerRoom FindRoom(string name) => _rooms.TryGetValue(name, out var r) ? r : null;

        /// <summary>Moves the user into the room (out of the one it was in) and tells the room's users.</summary>
        public void Join(Session s, ServerRoom room)
        {
            LeaveRoom(s);
            room.Users.Add(s);
            s.Room = room;
            s.Write(new JObject { ["op"] = "join", ["room"] = room.ToJson() });
            SendUsers(room, s);
        }

        private void LeaveRoom(Session s)
        {
            ServerRoom room = s.Room;
            if (room == null) return;
            room.Users.Remove(s);
            s.Room = null;
            s.Write(new JObject { ["op"] = "leave", ["room"] = room.Id });
            SendUsers(room, null);
            if (room.IsGame && room.Users.Count == 0) _rooms.Remove(room.Name);
        }

        private static void SendUsers(ServerRoom room, Session except)
        {
            var msg = new JObject { ["op"] = "users", ["room"] = room.Id, ["users"] = room.UsersJson() };
            foreach (var u in room.Users.Where(u => u != except)) u.Write(msg);
        }

        /// <summary>Sends an extension push to every user of the room (but one, if given).</summary>
        public void Broadcast(ServerRoom room, string cmd, ISFSObject parameters, Session except = null)
        {
            foreach (var u in room.Users.Where(u => u != except).ToList()) u.Send(cmd, parameters, room);
        }
    }
}
