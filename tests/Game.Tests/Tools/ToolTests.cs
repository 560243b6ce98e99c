using System;
using System.IO;
using System.Linq;
using Game.Tests.Start;
using Sfs2X.Entities.Data;
using StandInServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Tutorial.TutorialTests;

namespace Game.Tests.Tools
{
    // Jobs 41 to 44: attribution and download time from the web page's GameLauncher calls, a debug command from
    // DebugCommandView, the admin panel's own entry scene and the stress-test bots, against the server stand-in.
    [Collection("Engine")]
    public class ToolTests
    {
        [Fact]
        public void AttributionAndDownloadTimeFromThePageReachThePlayersRecord()
        {
            using (var run = new ClientRun())
            {
                GameLauncher launcher = null;
                Assert.True(run.RunUntil(() => (launcher = UnityEngine.Object.FindObjectOfType<GameLauncher>()) != null, 10));
                launcher.SetHash("ad_id=ad 42&sm_st1=spring&sm_st2=banner&sm_st3=top");
                Assert.True(run.ToLobby());
                launcher.SetLoadingTime("1234.6,127.0.0.1");

                Assert.True(run.RunUntil(() => Record(run, d => d.GetInt("downloadTime")) == 1235, 300));
                Assert.Equal("127.0.0.1", Record(run, d => d.GetUtfString("downloadIp")));
                ISFSObject attribution = Record(run, d => d.GetSFSObject("attribution"));
                Assert.Equal("ad42", attribution.GetUtfString("ad_id"));
                Assert.Equal("spring", attribution.GetUtfString("st1"));
                Assert.Equal("top", attribution.GetUtfString("st3"));
            }
        }

        [Fact]
        public void ADebugCommandSetsAValueOfThePlayersRecord()
        {
            using (var run = new ClientRun())
            {
                Assert.True(run.ToLobby());
                // The settings' debugCommand view (not the debugCommand2 one beside it).
                var view = UnityEngine.Object.FindObjectsOfType<DebugCommandView>().Single(v => !v.IsDebugCommand2);
                view.InputField1.text = "resource_tickets";
                view.InputField2.text = "17";
                view.GetComponent<Button>().onClick.Invoke();

                Assert.True(run.RunUntil(() => Record(run, d => d.GetInt("resource_tickets")) == 17, 300));
            }
        }

        [Fact]
        public void DebugCommandsRefuseKeysThePlayerLacksAndValuesOfAnotherTypeAndAddOnlyToNumbers()
        {
            using (var run = new ClientRun())
            {
                Assert.True(run.ToLobby());
                int money = Record(run, d => d.GetInt("resource_money"));
                string name = Record(run, d => d.GetUtfString("name"));
                var env = GameEnvironment.Instance;
                env.ButtonDebugCommand(false, "no_such_key", "1", string.Empty);
                env.ButtonDebugCommand(false, "resource_money", "lots", string.Empty);
                env.ButtonDebugCommand(true, "name", "1", string.Empty);
                // Handled in order: once the last one has added, the ones before it have been answered.
                env.ButtonDebugCommand(true, "resource_money", "-100", string.Empty);

                Assert.True(run.RunUntil(() => Record(run, d => d.GetInt("resource_money")) == money - 100, 300));
                Assert.False(Record(run, d => d.ContainsKey("no_such_key")));
                Assert.Equal(name, Record(run, d => d.GetUtfString("name")));
            }
        }

        [Fact]
        public void WipingFromTheProfileStartsTheAccountAgainAsANewPlayer()
        {
            using (var run = new ClientRun())
            {
                Assert.True(run.ToLobby());
                UnityEngine.Object.FindObjectOfType<MsgDailyVisitAward>()?.Button_Close(); // the day's award window comes first
                var profile = LobbySceneManager.Instance.StatisticPlayerContextController; // the profile window, shown
                profile.gameObject.SetActive(true);
                profile.WipePlayer();
                MsgWarning question = null;
                Assert.True(run.RunUntil(() => (question = UnityEngine.Object.FindObjectOfType<MsgWarning>()) != null, 100));
                question.Button_Agree();

                Assert.True(run.RunUntil(() => Record(run, d => d.GetSFSArray("weapon").Size()) == 0, 300));
                Assert.Equal(0, Record(run, d => d.GetInt("tutorialStep")));
                Assert.Equal(SystemInfo.deviceUniqueIdentifier, Record(run, d => d.GetUtfString("id")));
                // The client connects again and starts as the new player: to the shooting range.
                Assert.True(run.RunUntil(() => SceneManager.GetActiveScene().name == SceneSetup.TutorialScene), "the wiped player was not started again");
            }
        }

        // The admin panel's entry scene against a server with one player and the admin login "root"/"secret".
        sealed class AdminRun : IDisposable
        {
            public readonly GameServer Server = GameServer.Start(0, 0);
            public readonly PlayerRecord Player;
            public AdminUIContext Context => AdminSceneManager.Instance.AdminUIContext;

            public AdminRun()
            {
                EngineLoop.Reset();
                Server.Admins["root"] = "secret";
                lock (Server.Sync) Player = Server.GetOrCreatePlayer("player-one");
                ToolScenesSetup.ServerPort = Server.SfsPort;
                SceneSetup.RegisterAll();
                SceneManager.LoadScene(ToolScenesSetup.AdminScene);
                EngineLoop.Step(5);
            }

            public void Login(string password)
            {
                Context.LoginText = "root";
                Context.PasswordText = password;
                Context.IPAddressText = "127.0.0.1";
                Context.PortText = Server.SfsPort.ToString();
                AdminSceneManager.Instance.AdminUIController.ButtonLoggin();
            }

            public int Money { get { lock (Server.Sync) return Player.Data.GetInt("resource_money"); } }

            public void Dispose()
            {
                EngineLoop.Reset();
                Server.Dispose();
            }
        }

        static bool RunUntil(Func<bool> condition, int frames = 600)
        {
            EngineLoop.FrameSleepMs = 5;
            return EngineLoop.RunUntil(condition, frames);
        }

        [Fact]
        public void TheAdminLogsInLoadsAPlayerAndCreditsItsMoney()
        {
            using (var admin = new AdminRun())
            {
                admin.Login("secret");
                Assert.True(RunUntil(() => admin.Context.IsShowAccountPanel), "the admin did not reach the account panel");
                // The currency analytics are offered only for the one address the code names.
                Assert.False(admin.Context.IsCanShowCurrencyAnalytics);

                admin.Context.PlayerIDText = "player-one";
                admin.Context.IsSearchPlayerById = true;
                AdminSceneManager.Instance.AdminUIController.ButtonLoadPlayerID();
                Assert.True(RunUntil(() => admin.Context.LoadedPlayerUIDText == "player-one"));

                int before = admin.Money, outputs = admin.Context.ItemOutputMessage.Count;
                AdminSceneManager.Instance.CreditResource(ManagedCurrencyType.DOLLARS, 250);
                Assert.True(RunUntil(() => admin.Context.ItemOutputMessage.Count > outputs));
                Assert.Equal(before + 250, admin.Money);

                // Currency analytics: the average money of the players registered in the period (here the one player).
                outputs = admin.Context.ItemOutputMessage.Count;
                AdminSceneManager.Instance.OnRequestAnalytics(AnalyticsCurrencyType.money, 0, long.MaxValue, 0);
                Assert.True(RunUntil(() => admin.Context.ItemOutputMessage.Count > outputs + 1));
                Assert.Contains("[" + (before + 250) + "]", admin.Context.ItemOutputMessage.Last().TextPlayerInfo);
            }
        }

        [Fact]
        public void AWrongAdminPasswordIsRefusedAndThePanelStaysAtTheLogin()
        {
            using (var admin = new AdminRun())
            {
                admin.Login("guess");
                Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<MsgError>() != null));
                Assert.False(admin.Context.IsShowAccountPanel);
                lock (admin.Server.Sync) Assert.DoesNotContain(admin.Server.Sessions, x => x.UserName == "root");
            }
        }

        [Fact]
        public void AdminCommandsAreRefusedOutsideTheAdminRoomAndDebitsBelowZero()
        {
            using (var admin = new AdminRun())
            {
                admin.Login("secret");
                Assert.True(RunUntil(() => admin.Context.IsShowAccountPanel));
                int? result = null;
                AdminSFSX2Manager.Instance.AdminChangeResource("player-one", "money", -(admin.Money + 1), r => result = r);
                Assert.True(RunUntil(() => result != null));
                Assert.NotEqual(0, result);

                // A player (room "The Lobby") sending an admin command gets a refusal.
                using (var run = new ClientRun())
                {
                    Assert.True(run.ToLobby());
                    var p = new SFSObject();
                    p.PutUtfString("accUid", "player-one");
                    p.PutUtfString("resName", "money");
                    p.PutInt("value", 1);
                    Session me;
                    lock (run.Server.Sync) me = run.Server.Sessions.First(x => x.LoggedIn);
                    lock (run.Server.Sync) Assert.NotEqual(0, run.Server.Commands.Handlers["adminChangeResource"](me, p).GetInt("result"));
                }
            }
        }

        [Fact]
        public void TwoStressBotsLogInAndStartABattleAndTheLogIsWritten()
        {
            string dir = Path.Combine(Path.GetTempPath(), "stress-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string oldDir = Directory.GetCurrentDirectory();
            var server = GameServer.Start(0, 0);
            try
            {
                var started = new System.Collections.Generic.List<string>();
                var startBattle = server.Commands.Handlers["startBattle"];
                server.Commands.Handlers["startBattle"] = (x, p) => { started.Add(x.UserName); return startBattle(x, p); };
                Directory.SetCurrentDirectory(dir);
                EngineLoop.Reset();
                ToolScenesSetup.ServerPort = server.SfsPort;
                SceneSetup.RegisterAll();
                SceneManager.LoadScene(ToolScenesSetup.StressTestScene);
                EngineLoop.Step(3);

                var manager = UnityEngine.Object.FindObjectOfType<StressTestManager>();
                manager.InputCountBots.text = "2";
                manager.StartStressTest();
                string device = SystemInfo.deviceUniqueIdentifier;
                Assert.True(RunUntil(() => { lock (server.Sync) return started.Distinct().Count() == 2; }, 1500), "the bots did not start a battle");
                lock (server.Sync) Assert.Equal(new[] { device + "ATSBot0", device + "ATSBot1" }, started.Distinct().OrderBy(n => n));

                EngineLoop.Step(60); // the bots run on for two seconds; then the scene closes and so does its log
                EngineLoop.Reset();
                string log = Directory.GetFiles(dir).Single(f => Path.GetFileName(f).StartsWith("..\\Logs Stress-Client\\Logs "));
                Assert.Contains("ALL BOTS ADDED", File.ReadAllText(log));
            }
            finally
            {
                EngineLoop.Reset();
                Directory.SetCurrentDirectory(oldDir);
                server.Dispose();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void AWipedAccountStartsAgainAsANewPlayerAndAnUnknownSquadIsNotLoaded()
        {
            using (var admin = new AdminRun())
            {
                admin.Login("secret");
                Assert.True(RunUntil(() => admin.Context.IsShowAccountPanel));
                admin.Context.PlayerIDText = "player-one";
                AdminSceneManager.Instance.AdminUIController.ButtonLoadPlayerID();
                Assert.True(RunUntil(() => admin.Context.LoadedPlayerUIDText == "player-one"));
                int outputs = admin.Context.ItemOutputMessage.Count;

                AdminSceneManager.Instance.WipePlayer();
                Assert.True(RunUntil(() => admin.Context.ItemOutputMessage.Count > outputs));
                lock (admin.Server.Sync)
                {
                    Assert.Equal(0, admin.Player.Data.GetSFSArray("weapon").Size());
                    Assert.Equal("player-one", admin.Player.Data.GetUtfString("id"));
                }
                // Reset starts the account again from the server's player file.
                outputs = admin.Context.ItemOutputMessage.Count;
                AdminSceneManager.Instance.ResetPlayer();
                Assert.True(RunUntil(() => admin.Context.ItemOutputMessage.Count > outputs), "the reset sent nothing");
                lock (admin.Server.Sync) Assert.NotEqual(0, admin.Player.Data.GetSFSArray("weapon").Size());

                admin.Context.IsIDSearchSquad = true;
                admin.Context.SquadUUIDInput = "squad_404";
                outputs = admin.Context.ItemOutputMessage.Count;
                AdminSceneManager.Instance.GetSquad();
                Assert.True(RunUntil(() => admin.Context.ItemOutputMessage.Count > outputs));
                Assert.False(AdminSceneManager.Instance.PanelSquad.interactable);
            }
        }

        [Fact]
        public void TheOldStressClientsJoinTheBattleTheyAskForAndShoot()
        {
            string dir = Path.Combine(Path.GetTempPath(), "stress-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string oldDir = Directory.GetCurrentDirectory();
            var server = GameServer.Start(0, 0);
            try
            {
                Directory.SetCurrentDirectory(dir);
                EngineLoop.Reset();
                ToolScenesSetup.ServerPort = server.SfsPort;
                SceneSetup.RegisterAll();
                SceneManager.LoadScene(ToolScenesSetup.StressTestScene);
                EngineLoop.Step(3);

                var manager = UnityEngine.Object.FindObjectOfType<StressManager>();
                manager.countBots.text = "2";
                manager.minDelayStart.text = "100";
                manager.maxDelayStart.text = "200";
                var shooters = new System.Collections.Generic.HashSet<string>();
                var shot = server.Commands.Handlers["shotEvent"];
                server.Commands.Handlers["shotEvent"] = (x, p) => { shooters.Add(x.UserName); return shot(x, p); };
                manager.StartTest();
                // Both join the battle of the map they ask for (level_1), its room holding the variables they read, and shoot.
                Assert.True(RunUntil(() => { lock (server.Sync) return shooters.Count == 2; }, 1500), "the old bots did not shoot");
                lock (server.Sync) Assert.All(server.Sessions.Where(x => shooters.Contains(x.UserName)), x => Assert.StartsWith("level_1", x.Room.Name));
            }
            finally
            {
                EngineLoop.Reset();
                Directory.SetCurrentDirectory(oldDir);
                server.Dispose();
                Directory.Delete(dir, true);
            }
        }
    }
}
