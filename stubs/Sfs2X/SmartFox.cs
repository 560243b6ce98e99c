// Stand-in for Sfs2X.SmartFox: the SmartFox 2X client. Connects over TCP to the host/port of ConfigData (loopback
// only in this stand-in), speaks the framing of Protocol/Frame.cs with the server stand-in, and raises SFSEvents;
// with ThreadSafeMode (the default) events wait in a queue until ProcessEvents.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Logging;
using Sfs2X.Protocol;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
    public class SmartFox
    {
        private readonly Dictionary<string, List<EventListenerDelegate>> _listeners = new Dictionary<string, List<EventListenerDelegate>>();
        private readonly Dictionary<LogLevel, List<EventListenerDelegate>> _logListeners = new Dictionary<LogLevel, List<EventListenerDelegate>>();
        private readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();
        private readonly Dictionary<int, Room> _rooms = new Dictionary<int, Room>();
        private readonly object _writeLock = new object();
        private readonly Queue<int> _lags = new Queue<int>();

        private TcpClient _tcp;
        private NetworkStream _stream;
        private volatile bool _connected;
        private int _generation;
        private volatile int _myId = -1;
        private Timer _lagTimer;
        private int _lagQueueSize = 10;
        private long _pingStarted;

        public SmartFox()
        {
        }

        public SmartFox(bool debug)
        {
            Debug = debug;
        }

        public bool Debug { get; set; }

        /// <summary>When true, events wait in a queue until ProcessEvents runs them on the caller's thread.</summary>
        public bool ThreadSafeMode { get; set; } = true;

        public bool IsConnected => _connected;
        public ConfigData Config { get; private set; }
        public User MySelf { get; private set; }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (_listeners)
            {
                if (!_listeners.TryGetValue(eventType, out var list)) _listeners[eventType] = list = new List<EventListenerDelegate>();
                list.Add(listener);
            }
        }

        public void RemoveAllEventListeners()
        {
            lock (_listeners) _listeners.Clear();
        }

        public void AddLogListener(LogLevel level, EventListenerDelegate listener)
        {
            lock (_logListeners)
            {
                if (!_logListeners.TryGetValue(level, out var list)) _logListeners[level] = list = new List<EventListenerDelegate>();
                list.Add(listener);
            }
        }

        public void Connect(ConfigData cfg)
        {
            if (_connected)
            {
                Log(LogLevel.WARN, "Connect: already connected");
                return;
            }
            Config = cfg;
            int gen = Interlocked.Increment(ref _generation);
            IPAddress ip = Resolve(cfg.Host);
            if (ip == null)
            {
                string msg = "The SmartFox stand-in connects to loopback addresses only, not to " + cfg.Host;
                Log(LogLevel.ERROR, msg);
                Post(() => Dispatch(SFSEvent.CONNECTION, new Hashtable { ["success"] = false, ["errorMessage"] = msg }));
                return;
            }
            Task.Run(() =>
            {
                var tcp = new TcpClient { NoDelay = true };
                try
                {
                    tcp.Connect(ip, cfg.Port);
                }
                catch (Exception e)
                {
                    tcp.Dispose();
                    Log(LogLevel.ERROR, "Connection failed to " + cfg.Host + ":" + cfg.Port + ": " + e.Message);
                    Post(() => Dispatch(SFSEvent.CONNECTION, new Hashtable { ["success"] = false, ["errorMessage"] = e.Message }));
                    return;
                }
                if (gen != Volatile.Read(ref _generation))
                {
                    tcp.Dispose();
                    return;
                }
                _tcp = tcp;
                _stream = tcp.GetStream();
                _myId = -1;
                _connected = true;
                Log(LogLevel.INFO, "Connected to " + cfg.Host + ":" + cfg.Port);
                Post(() => Dispatch(SFSEvent.CONNECTION, new Hashtable { ["success"] = true }));
                var reader = new Thread(() => ReadLoop(gen, _stream)) { IsBackground = true, Name = "SmartFox reader" };
                reader.Start();
            });
        }

        /// <summary>
        /// Unlike the real client, which resolves and connects to any host name or address, this
        /// stub gives null for every host except "localhost" (in any letter case) and loopback IP
        /// addresses. Connect then fails at once with a CONNECTION event whose success is false.
        /// </summary>
        private static IPAddress Resolve(string host)
        {
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)) return IPAddress.Loopback;
            return IPAddress.TryParse(host, out var ip) && IPAddress.IsLoopback(ip) ? ip : null;
        }

        public void Disconnect()
        {
            // A connection still being made is dropped when it completes.
            Interlocked.Increment(ref _generation);
            if (!_connected) return;
            _connected = false;
            StopLagMonitor();
            try { _tcp?.Close(); } catch (Exception) { }
            Post(() => Dispatch(SFSEvent.CONNECTION_LOST, new Hashtable { ["reason"] = "manual" }));
        }

        public void Send(BaseRequest request)
        {
            if (!_connected)
            {
                Log(LogLevel.WARN, "Send: not connected, request dropped");
                return;
            }
            Write(request.ToMessage(this));
        }

        private void Write(JObject message)
        {
            try
            {
                lock (_writeLock) Frame.Write(_stream, message);
            }
            catch (Exception e)
            {
                Log(LogLevel.ERROR, "Send failed: " + e.Message);
            }
        }

        /// <summary>Runs the queued events on the calling thread.</summary>
        public void ProcessEvents()
        {
            while (_queue.TryDequeue(out var action)) action();
        }

        public void EnableLagMonitor(bool enabled, int interval = 4, int queueSize = 10)
        {
            StopLagMonitor();
            if (!enabled || !_connected) return;
            _lagQueueSize = Math.Max(1, queueSize);
            int ms = Math.Max(1, interval) * 1000;
            _lagTimer = new Timer(_ =>
            {
                if (!_connected) return;
                Interlocked.Exchange(ref _pingStarted, Stopwatch.GetTimestamp());
                Write(new JObject { ["op"] = "ping" });
            }, null, 0, ms);
        }

        private void StopLagMonitor()
        {
            _lagTimer?.Dispose();
            _lagTimer = null;
        }

        private void ReadLoop(int gen, NetworkStream stream)
        {
            try
            {
                JObject msg;
                while ((msg = Frame.Read(stream)) != null && gen == Volatile.Read(ref _generation)) Handle(msg);
            }
            catch (Exception e) when (gen == Volatile.Read(ref _generation))
            {
                Log(LogLevel.ERROR, "Connection error: " + e.Message);
            }
            catch (Exception)
            {
            }
            if (gen != Volatile.Read(ref _generation) || !_connected) return;
            _connected = false;
            StopLagMonitor();
            Post(() => Dispatch(SFSEvent.CONNECTION_LOST, new Hashtable { ["reason"] = "unknown" }));
        }

        private void Handle(JObject msg)
        {
            switch ((string)msg["op"])
            {
                case "login":
                    var user = new User((int)msg["user"]["id"], (string)msg["user"]["name"], true);
                    _myId = user.Id;
                    var data = SFSCodec.ObjectFromTyped(msg["params"]);
                    Post(() =>
                    {
                        MySelf = user;
                        Dispatch(SFSEvent.LOGIN, new Hashtable { ["user"] = user, ["zone"] = (string)msg["zone"], ["data"] = data });
                    });
                    break;
                case "loginError":
                    Post(() => Dispatch(SFSEvent.LOGIN_ERROR, Error(msg)));
                    break;
                case "join":
                    var room = ParseRoom((JObject)msg["room"]);
                    Post(() =>
                    {
                        _rooms[room.Id] = room;
                        Dispatch(SFSEvent.ROOM_JOIN, new Hashtable { ["room"] = room });
                    });
                    break;
                case "joinError":
                    Post(() => Dispatch(SFSEvent.ROOM_JOIN_ERROR, Error(msg)));
                    break;
                case "leave":
                    Post(() => _rooms.Remove((int)msg["room"]));
                    break;
                case "users":
                    var users = ParseUsers(msg["users"]);
                    Post(() =>
                    {
                        if (_rooms.TryGetValue((int)msg["room"], out var r)) r.PlayerList = users;
                    });
                    break;
                case "ext":
                    var prms = SFSCodec.ObjectFromTyped(msg["params"]);
                    int roomId = (int?)msg["room"] ?? -1;
                    Post(() =>
                    {
                        _rooms.TryGetValue(roomId, out var r);
                        Dispatch(SFSEvent.EXTENSION_RESPONSE, new Hashtable
                        {
                            ["cmd"] = (string)msg["cmd"], ["params"] = prms, ["sourceRoom"] = roomId, ["room"] = r,
                        });
                    });
                    break;
                case "pong":
                    int lag = (int)((Stopwatch.GetTimestamp() - Interlocked.Read(ref _pingStarted)) * 1000 / Stopwatch.Frequency);
                    int avg;
                    lock (_lags)
                    {
                        _lags.Enqueue(lag);
                        while (_lags.Count > _lagQueueSize) _lags.Dequeue();
                        avg = (int)_lags.Average();
                    }
                    Post(() => Dispatch(SFSEvent.PING_PONG, new Hashtable { ["lagValue"] = avg }));
                    break;
                default:
                    Log(LogLevel.WARN, "Unknown message from the server: " + (string)msg["op"]);
                    break;
            }
        }

        private static Hashtable Error(JObject msg) => new Hashtable
        {
            ["errorCode"] = (short)((int?)msg["errorCode"] ?? 0), ["errorMessage"] = (string)msg["errorMessage"],
        };

        private Room ParseRoom(JObject j)
        {
            var room = new Room((int)j["id"], (string)j["name"], (string)j["groupId"] ?? "default")
            {
                IsGame = (bool?)j["isGame"] ?? false,
                PlayerList = ParseUsers(j["users"]),
            };
            if (j["vars"] is JObject vars)
                foreach (var p in vars) room.Variables[p.Key] = new Variable(p.Key, SFSCodec.FromTyped(p.Value));
            return room;
        }

        private List<User> ParseUsers(JToken users) =>
            (users as JArray ?? new JArray()).Select(u => new User((int)u["id"], (string)u["name"], (int)u["id"] == _myId)).ToList();

        private void Post(Action action)
        {
            if (ThreadSafeMode) _queue.Enqueue(action);
            else action();
        }

        private void Dispatch(string type, Hashtable args)
        {
            EventListenerDelegate[] targets;
            lock (_listeners) targets = _listeners.TryGetValue(type, out var l) ? l.ToArray() : new EventListenerDelegate[0];
            var evt = new SFSEvent(type, args);
            foreach (var t in targets) t(evt);
        }

        private void Log(LogLevel level, string message)
        {
            if (Debug) Console.WriteLine("[SFS2X " + level + "] " + message);
            Post(() =>
            {
                EventListenerDelegate[] targets;
                lock (_logListeners) targets = _logListeners.TryGetValue(level, out var l) ? l.ToArray() : new EventListenerDelegate[0];
                var evt = new BaseEvent("log" + level, new Hashtable { ["message"] = message });
                foreach (var t in targets) t(evt);
            });
        }
    }
}
