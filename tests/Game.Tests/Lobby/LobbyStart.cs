using System;
using Sfs2X.Entities.Data;
using StandInServer;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests.Lobby
{
    /// <summary>
    /// Starts the server stand-in in-process and the client from the "Start" scene (host's registration) up to the
    /// built Lobby. Dispose stops the server and resets the engine.
    /// </summary>
    internal sealed class LobbyStart : IDisposable
    {
        public GameServer Server { get; }

        /// <param name="prepare">changes the player's record before the client logs in</param>
        public LobbyStart(Action<SFSObject> prepare = null)
        {
            EngineLoop.Reset();
            if (System.Environment.GetEnvironmentVariable("ITEMS_LOG") is string log) System.Console.SetOut(new System.IO.StreamWriter(log) { AutoFlush = true }); // DEBUG
            Server = GameServer.Start(0, 0);
            // The client logs in under the device id when no social profile names it (SFSX2Manager).
            prepare?.Invoke(Server.GetOrCreatePlayer(SystemInfo.deviceUniqueIdentifier).Data);
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Server.WebPort);
            SceneSetup.RegisterAll();
            SceneManager.LoadScene(SceneSetup.StartScene);
            if (!RunUntil(() => SceneManager.GetActiveScene().name == SceneSetup.LobbyScene && UnityEngine.Object.FindObjectOfType<LobbySceneManager>() != null, 3000))
                throw new InvalidOperationException("the Lobby was not reached");
            EngineLoop.Step(10);
        }

        public static GameEnvironment Env => GameEnvironment.Instance;

        public static CustomPlayerDatas Me => Env.Player.GetData();

        /// <summary>The player's record on the server.</summary>
        public SFSObject Record => Server.GetOrCreatePlayer(SystemInfo.deviceUniqueIdentifier).Data;

        /// <summary>Runs frames (the replies arrive over loopback) until the condition holds.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                EngineLoop.Step();
                System.Threading.Thread.Sleep(1);
            }
            return condition();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Server.Dispose();
        }
    }
}
