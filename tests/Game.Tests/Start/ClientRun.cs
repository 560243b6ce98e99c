using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;
using StandInServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Start
{
    /// <summary>
    /// One run of the client as the host starts it: the server stand-in in-process on free loopback ports, http_proxy
    /// pointed at its web part, PlayerPrefs in a temp file, the scenes of SceneSetup, "Start" (or a tool scene) loaded.
    /// Dispose resets the engine, stops the server and restores the environment. Tests of the jobs start from <see cref="InLobby"/>.
    /// </summary>
    public sealed class ClientRun : IDisposable
    {
        public const int FrameLimit = 3000;

        private static readonly string[] ProxyVars = { "http_proxy", "no_proxy", "NO_PROXY" };
        private readonly string[] _oldProxy = Array.ConvertAll(ProxyVars, Environment.GetEnvironmentVariable);
        private readonly string _prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        private readonly RuntimePlatform _oldPlatform = Application.platform;
        private string _editedPlayerFile;
        private bool _lobbyStarted;

        public GameServer Server { get; }

        public static GameEnvironment Env => GameEnvironment.Instance;
        public static CustomPlayerDatas Me => Env.Player.GetData();

        /// <summary>The player's record on the server (the client logs in under the device id: no social profile).</summary>
        public SFSObject Record => Server.GetOrCreatePlayer(SystemInfo.deviceUniqueIdentifier).Data;

        /// <summary>Starts the server stand-in (its data from <paramref name="dataDir"/>, default the build's data/) and loads "Start"
        /// on <paramref name="platform"/>; <paramref name="editPlayer"/> changes the player file new records start from,
        /// <paramref name="setup"/> the server (or the player's <see cref="Record"/>) before <paramref name="scene"/> loads.</summary>
        public ClientRun(string dataDir = null, string playerFile = null, Action<JObject> editPlayer = null,
            RuntimePlatform platform = RuntimePlatform.LinuxPlayer, Action<ClientRun> setup = null, string scene = SceneSetup.StartScene)
        {
            EngineLoop.Reset();
            Application.platform = platform;
            EngineLoop.FrameSleepMs = 5;
            EngineLoop.PlayerPrefsPath = _prefsFile;
            Server = GameServer.Start(0, 0, dataDir);
            if (playerFile != null) Server.PlayerFile = playerFile;
            if (editPlayer != null)
            {
                var player = JObject.Parse(File.ReadAllText(Path.Combine(Server.DataDir, Server.PlayerFile)));
                editPlayer(player);
                _editedPlayerFile = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N") + ".json");
                File.WriteAllText(_editedPlayerFile, player.ToString());
                Server.PlayerFile = _editedPlayerFile; // a full path: Path.Combine(DataDir, it) is the path itself
            }
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Server.WebPort);
            Environment.SetEnvironmentVariable("no_proxy", null); // as start.sh: every request goes through the web stand-in
            Environment.SetEnvironmentVariable("NO_PROXY", null);
            ToolScenesSetup.ServerPort = Server.SfsPort;
            setup?.Invoke(this);
            SceneSetup.RegisterAll();
            SceneManager.LoadScene(scene);
        }

        /// <summary>Runs frames until the lobby has started; false if it did not within <paramref name="maxFrames"/>.</summary>
        public bool ToLobby(int maxFrames = FrameLimit)
        {
            _lobbyStarted = false;
            if (!EngineLoop.RunUntil(() => GameEnvironment.HasInstance, maxFrames)) return false;
            GameEnvironment.Instance.ActionStartLobby += () => _lobbyStarted = true;
            return EngineLoop.RunUntil(() => _lobbyStarted, maxFrames);
        }

        /// <summary>The lobby reached (<see cref="ToLobby"/>); with <paramref name="closeDailyVisit"/> the day's visit award
        /// window, shown as the lobby starts, closed.</summary>
        public ClientRun InLobby(bool closeDailyVisit = false)
        {
            Assert.True(ToLobby(), "the lobby did not start");
            if (!closeDailyVisit) return this;
            MsgDailyVisitAward award = null;
            Assert.True(RunUntil(() => (award = UnityEngine.Object.FindObjectOfType<MsgDailyVisitAward>()) != null), "no daily visit award");
            award.Button_Close();
            return this;
        }

        public bool RunUntil(Func<bool> condition, int maxFrames = FrameLimit) => EngineLoop.RunUntil(condition, maxFrames);

        public void Dispose()
        {
            EngineLoop.Reset();
            Server.Dispose();
            for (int i = 0; i < ProxyVars.Length; i++) Environment.SetEnvironmentVariable(ProxyVars[i], _oldProxy[i]);
            EngineLoop.PlayerPrefsPath = null;
            Application.platform = _oldPlatform;
            File.Delete(_prefsFile);
            if (_editedPlayerFile != null) File.Delete(_editedPlayerFile);
        }
    }
}
