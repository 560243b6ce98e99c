using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using StandInServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Lobby
{
    // Jobs 19-34 (program-flow.md §3): each from its lobby entry point, through the server stand-in, checked on the client's state.
    [Collection("Engine")]
    public class ServiceJobsTests : IDisposable
    {
        private GameServer _server;
        private static GameEnvironment Env => MonoBehaviourSingleton<GameEnvironment>.Instance;
        private static CustomPlayerDatas Me => Env.Player.GetData();

        // Starts the server on free ports (its player data edited if asked), runs the Start scene until the lobby has started.
        private void ReachLobby(Action<JObject> editPlayer = null)
        {
            EngineLoop.Reset();
            string data = Path.Combine(AppContext.BaseDirectory, "data");
            if (editPlayer != null)
            {
                string copy = Path.Combine(Path.GetTempPath(), "lobby10-data-" + Guid.NewGuid().ToString("N"));
                foreach (var f in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
                {
                    string to = Path.Combine(copy, Path.GetRelativePath(data, f));
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.Copy(f, to);
                }
                var player = JObject.Parse(File.ReadAllText(Path.Combine(copy, "player.json")));
                editPlayer(player);
                File.WriteAllText(Path.Combine(copy, "player.json"), player.ToString());
                data = copy;
            }
            _server = GameServer.Start(0, 0, data);
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + _server.WebPort);
            EngineLoop.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "lobby10-prefs-" + Guid.NewGuid().ToString("N") + ".json");
            SceneSetup.RegisterAll();
            EngineLoop.FrameSleepMs = 2;
            SceneManager.LoadScene(SceneSetup.StartScene);
            Assert.True(Until(() => LobbySceneManager.HasInstance && Env.LobbyModel?.VipModel != null && Env.MainContext != null), "lobby not reached");
            EngineLoop.Step(30);
        }

        private static bool Until(Func<bool> condition, int frames = 4000) => EngineLoop.RunUntil(condition, frames);

        private PlayerRecord Record => _server.Players.Single();

        public void Dispose()
        {
            EngineLoop.Reset();
            EngineLoop.FrameSleepMs = 0;
            _server?.Dispose();
            Environment.SetEnvironmentVariable("http_proxy", null);
        }

        [Fact]
        public void DailyQuestRewardTakenFromTheQuestListIsAwardedAndTheNextLevelActivated()
        {
            ReachLobby();
            Assert.True(Until(() => Env.QuestsManager.GetQuests().Count > 0));
            IQuest quest = Env.QuestsManager.GetQuests().First(q => q.GetEventId() == "BATTLES");
            for (int i = 0; i < 3; i++) CustomEventDelegate.OnEvent(new CEQuests { QuestEventType = QuestEventType.BATTLES });
            Assert.True(Env.QuestsManager.IsTakeReward(quest.GetId()));
            long money = Me.resource_moneyBonus;

            new QuestItemContextData { QuestId = quest.GetId(), QuestEventId = "BATTLES" }.TakeReward();

            Assert.True(Until(() => Me.dailyQuests.Find(q => q.id == quest.GetId()).isAwarded));
            Assert.True(Me.resource_moneyBonus > money);
            Assert.NotEqual(quest.GetId(), Env.QuestsManager.GetQuests().First(q => q.GetEventId() == "BATTLES").GetId());
        }
    }
}
