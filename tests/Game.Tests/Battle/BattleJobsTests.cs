using System;
using StandInServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Battle
{
    // Jobs 35-39: battles from the lobby against the server stand-in in-process.
    [Collection("Engine")]
    public class BattleJobsTests : IDisposable
    {
        private GameServer _server;

        private void ToLobby()
        {
            EngineLoop.Reset();
            if (Environment.GetEnvironmentVariable("BATTLE_LOG") is string log) Console.SetOut(new System.IO.StreamWriter(log) { AutoFlush = true });
            _server = GameServer.Start(0, 0);
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + _server.WebPort);
            SceneSetup.RegisterAll();
            EngineLoop.RegisterScene(SceneSetup.StartScene, () =>
            {
                SceneSetup.BuildStart();
                new GameObject("NetController").AddComponent<NetController>();
            });
            SceneManager.LoadScene(SceneSetup.StartScene);
            Assert.True(Run(() => SceneManager.GetActiveScene().name == SceneSetup.LobbyScene && LobbySceneManager.Instance != null), "lobby");
            EngineLoop.Step(30);
        }

        // Steps frames (a millisecond apart, for the network) until the condition holds or the seconds pass.
        private static bool Run(Func<bool> condition, double seconds = 20)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < end)
            {
                EngineLoop.Step();
                if (condition()) return true;
                System.Threading.Thread.Sleep(1);
            }
            return false;
        }

        // The lobby's "in battle" window: shown (its object activated, as the scene's binding of IsShow does) on the first tap.
        private static InBattleContextController ShowBattleWindow()
        {
            var controller = LobbySceneManager.Instance.InBattleContextController;
            controller.gameObject.SetActive(false);
            LobbySceneManager.Instance.MainContext.OnInBattleWindowClick();
            controller.gameObject.SetActive(true);
            EngineLoop.Step(5);
            return controller;
        }

        // The battle button: the first press may open the pre-start window, the next one starts.
        private static void PressStart()
        {
            var main = LobbySceneManager.Instance.MainContext;
            main.OnInBattleWindowClick();
            if (main.InBattleContextLobby.CurrentInBattleTab == InBattleTabState.PreStart) main.OnInBattleWindowClick();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            _server?.Dispose();
        }

        [Fact]
        public void StartDeathmatchFromTheLobbyJoinsTheBattleRoom()
        {
            ToLobby();
            ShowBattleWindow();
            PressStart();
            Assert.True(Run(() => BattleSceneManager.Instance != null && BattleSceneManager.Instance.Ready), "battle");
        }
    }
}
