using System;
using System.IO;
using System.Linq;
using Game.Tests.Start;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Tools
{
    // Attribution and download time from the web page's GameLauncher calls, a debug command from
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
                // The launcher is looked up inside the predicate so the test waits until the start
                // scene has created it, and the captured instance is then reused.
                Assert.True(run.RunUntil(() => (launcher = UnityEngine.Object.FindObjectOfType<GameLauncher>()) != null, 10));
                // The hash is set before the lobby is reached; the assertions below expect the
                // space in "ad 42" to be dropped and the sm_st prefixes to become st1 and st3.
                launcher.SetHash("ad_id=ad 42&sm_st1=spring&sm_st2=banner&sm_st3=top");
                Assert.True(run.ToLobby());
                // Sent after the lobby is reached; "1234.6" must arrive as 1235, so the time is
                // rounded rather than cut, and the part after the comma becomes downloadIp.
                launcher.SetLoadingTime("1234.6,127.0.0.1");

                Assert.True(run.RunUntil(() => run.Record.GetInt("downloadTime") == 1235, 300));
                Assert.Equal("127.0.0.1", run.Record.GetUtfString("downloadIp"));
                ISFSObject attribution = run.Record.GetSFSObject("attribution");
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
                // The first field names the record key and the second holds the value; the
                // button's click sends the command.
                view.InputField1.text = "resource_tickets";
                view.InputField2.text = "17";
                view.GetComponent<Button>().onClick.Invoke();

                Assert.True(run.RunUntil(() => run.Record.GetInt("resource_tickets") == 17, 300));
            }
        }

        [Fact]
        public void DebugCommandsRefuseKeysThePlayerLacksAndValuesOfAnotherTypeAndAddOnlyToNumbers()
        {
            using (var run = new ClientRun())
            {
                Assert.True(run.ToLobby());
                // Both values are read before any command, so the checks below compare against the
                // untouched record.
                int money = run.Record.GetInt("resource_money");
                string name = run.Record.GetUtfString("name");
                var env = GameEnvironment.Instance;
                // The first argument chooses adding over setting: an unknown key, text for an int
                // key, and an add to a text field should each be refused.
                env.ButtonDebugCommand(false, "no_such_key", "1", string.Empty);
                env.ButtonDebugCommand(false, "resource_money", "lots", string.Empty);
                env.ButtonDebugCommand(true, "name", "1", string.Empty);
                // Handled in order: once the last one has added, the ones before it have been answered.
                env.ButtonDebugCommand(true, "resource_money", "-100", string.Empty);

                Assert.True(run.RunUntil(() => run.Record.GetInt("resource_money") == money - 100, 300));
                // A refused set must not create the key on the server.
                Assert.False(run.Record.ContainsKey("no_such_key"));
                Assert.Equal(name, run.Record.GetUtfString("name"));
            }
        }

        [Fact]
        public void WipingFromTheProfileStartsTheAccountAgainAsANewPlayer()
        {
            using (var run = new ClientRun())
            {
                run.InLobby(true); // the day's award window comes first
                var profile = LobbySceneManager.Instance.StatisticPlayerContextController; // the profile window, shown
                profile.gameObject.SetActive(true);
                // Wiping only opens a confirmation, a MsgWarning, and nothing is sent until
                // Button_Agree is pressed.
                profile.WipePlayer();
                MsgWarning question = null;
                Assert.True(run.RunUntil(() => (question = UnityEngine.Object.FindObjectOfType<MsgWarning>()) != null, 100));
                question.Button_Agree();

                // A wiped record has an empty weapon array and tutorialStep 0 but keeps the device
                // identifier as its id.
                Assert.True(run.RunUntil(() => run.Record.GetSFSArray("weapon").Size() == 0, 300));
                Assert.Equal(0, run.Record.GetInt("tutorialStep"));
                Assert.Equal(SystemInfo.deviceUniqueIdentifier, run.Record.GetUtfString("id"));
                // The client connects again and starts as the new player: to the shooting range.
                Assert.True(run.RunUntil(() => SceneManager.GetActiveScene().name == SceneSetup.TutorialScene), "the wiped player was not started again");
            }
        }

        // The admin panel's entry scene against a server with one player and the admin login "root"/"secret".
        static ClientRun Admin()
        {
            var run = new ClientRun(scene: ToolScenesSetup.AdminScene, setup: r =>
            {
                r.Server.Admins["root"] = "secret";
                r.Server.GetOrCreatePlayer("player-one");
            });
            // Five engine steps let the admin scene start, so AdminSceneManager.Instance is in
            // place when the test reads it.
            EngineLoop.Step(5);
            return run;
        }

        /// <summary>
        /// Read again on each use, so it always follows the current scene's manager.
        /// </summary>
        static AdminUIContext Context => AdminSceneManager.Instance.AdminUIContext;

        static void Login(ClientRun admin, string password)
        {
            Context.LoginText = "root";
            Context.PasswordText = password;
            Context.IPAddressText = "127.0.0.1";
            Context.PortText = admin.Server.SfsPort.ToString();
            AdminSceneManager.Instance.AdminUIController.ButtonLoggin();
        }

        /// <summary>
        /// Reads the server's own copy of the record, so the checks see what was stored rather than
        /// what the panel shows.
        /// </summary>
        static ISFSObject PlayerOne(ClientRun admin) => admin.Server.GetOrCreatePlayer("player-one").Data;

        [Fact]
        public void TheAdminLogsInLoadsAPlayerAndCreditsItsMoney()
        {
            using (var admin = Admin())
            {
                Login(admin, "secret");
                Assert.True(admin.RunUntil(() => Context.IsShowAccountPanel), "the admin did not reach the account panel");
                // The currency analytics are offered only for the one address the code names.
                Assert.False(Context.IsCanShowCurrencyAnalytics);

                Context.PlayerIDText = "player-one";
                Context.IsSearchPlayerById = true;
                AdminSceneManager.Instance.AdminUIController.ButtonLoadPlayerID();
                Assert.True(admin.RunUntil(() => Context.LoadedPlayerUIDText == "player-one"));

                // The money is read before the credit; with 1000 before, the player must hold 1250
                // after.
                int before = PlayerOne(admin).GetInt("resource_money"), outputs = Context.ItemOutputMessage.Count;
                AdminSceneManager.Instance.CreditResource(ManagedCurrencyType.DOLLARS, 250);
                Assert.True(admin.RunUntil(() => Context.ItemOutputMessage.Count > outputs));
                Assert.Equal(before + 250, PlayerOne(admin).GetInt("resource_money"));

                // Currency analytics: the average money of the players registered in the period (here the one player).
                outputs = Context.ItemOutputMessage.Count;
                // The period from 0 to long.MaxValue takes in every registration, so the one
                // player is the whole average.
                AdminSceneManager.Instance.OnRequestAnalytics(AnalyticsCurrencyType.money, 0, long.MaxValue, 0);
                // Waits for at least two new output lines, and the answer is then expected in the
                // last one.
                Assert.True(admin.RunUntil(() => Context.ItemOutputMessage.Count > outputs + 1));
                // With 1250 after the credit the last line must contain "[1250]".
                Assert.Contains("[" + (before + 250) + "]", Context.ItemOutputMessage.Last().TextPlayerInfo);
            }
        }

        [Fact]
        public void AWrongAdminPasswordIsRefusedAndThePanelStaysAtTheLogin()
        {
            using (var admin = Admin())
            {
                Login(admin, "guess");
                // A refused login shows a MsgError, and the account panel must stay hidden.
                Assert.True(admin.RunUntil(() => UnityEngine.Object.FindObjectOfType<MsgError>() != null));
                Assert.False(Context.IsShowAccountPanel);
            }
        }

        [Fact]
        public void AnAdminDebitBelowZeroIsRefused()
        {
            using (var admin = Admin())
            {
                Login(admin, "secret");
                Assert.True(admin.RunUntil(() => Context.IsShowAccountPanel));
                int? result = null;
                // Debits one more than the balance: with 500 the change is -501, so the total
                // would fall to -1.
                AdminSFSX2Manager.Instance.AdminChangeResource("player-one", "money", -(PlayerOne(admin).GetInt("resource_money") + 1), r => result = r);
                Assert.True(admin.RunUntil(() => result != null));
                // The callback's nonzero result is the refusal.
                Assert.NotEqual(0, result);
            }
        }

        // The stress-test scene against the server stand-in, in a working folder of its own (the bots write their log there).
        static void StressTest(Action<ClientRun, string> test, Action<ClientRun> setup = null)
        {
            // A fresh folder named with a Guid, so runs never share or find an old log.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "stress-" + Guid.NewGuid().ToString("N"))).FullName;
            string oldDir = Directory.GetCurrentDirectory();
            // The working directory is process-wide, one more reason the tests run one at a time.
            Directory.SetCurrentDirectory(dir);
            try
            {
                using (var run = new ClientRun(setup: setup, scene: ToolScenesSetup.StressTestScene))
                {
                    EngineLoop.Step(3);
                    test(run, dir);
                }
            }
            finally
            {
                // The old directory is restored before the delete, since the folder cannot be
                // removed while it is still current; the delete takes its contents too.
                Directory.SetCurrentDirectory(oldDir);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void TwoStressBotsLogInAndStartABattleAndTheLogIsWritten()
        {
            // Filled by the wrapped handler as bots send startBattle, so reads take the server's
            // Sync lock.
            var started = new System.Collections.Generic.List<string>();
            StressTest((run, dir) =>
            {
                var manager = UnityEngine.Object.FindObjectOfType<StressTestManager>();
                manager.InputCountBots.text = "2";
                manager.StartStressTest();
                string device = SystemInfo.deviceUniqueIdentifier;
                // Distinct, because a bot may start more than one battle, and the test needs two
                // different users.
                Assert.True(run.RunUntil(() => { lock (run.Server.Sync) return started.Distinct().Count() == 2; }, 1500), "the bots did not start a battle");
                // Bot user names are the device identifier with "ATSBot" and the bot's index, here
                // 0 and 1.
                lock (run.Server.Sync) Assert.Equal(new[] { device + "ATSBot0", device + "ATSBot1" }, started.Distinct().OrderBy(n => n));

                EngineLoop.Step(60); // the bots run on for two seconds; then the scene closes and so does its log
                // Reset closes the scene, which must happen before the log is read.
                EngineLoop.Reset();
                // Single needs exactly one file in the folder whose name begins with this text.
                string log = Directory.GetFiles(dir).Single(f => Path.GetFileName(f).StartsWith("..\\Logs Stress-Client\\Logs "));
                Assert.Contains("ALL BOTS ADDED", File.ReadAllText(log));
            }, r =>
            {
                // The original handler is kept and called after the user name is recorded, so the
                // server still answers the bots.
                var startBattle = r.Server.Commands.Handlers["startBattle"];
                r.Server.Commands.Handlers["startBattle"] = (x, p) => { started.Add(x.UserName); return startBattle(x, p); };
            });
        }

        [Fact]
        public void AStressBotWithAWeaponButNoNameTakesItsNameAndStartsABattle()
        {
            string bot = SystemInfo.deviceUniqueIdentifier + "ATSBot0";
            var started = new System.Collections.Generic.List<string>();
            StressTest((run, dir) =>
            {
                var manager = UnityEngine.Object.FindObjectOfType<StressTestManager>();
                manager.InputCountBots.text = "1";
                manager.StartStressTest();
                Assert.True(run.RunUntil(() => { lock (run.Server.Sync) return started.Contains(bot); }, 1500), "the bot did not start a battle");
                // The bot must take the name "ATSBot0", its user name without the device prefix.
                lock (run.Server.Sync) Assert.Equal("ATSBot0", run.Server.GetOrCreatePlayer(bot).Data.GetUtfString("name"));
            }, r =>
            {
                // Set before the scene starts, so the bot logs in to a record with a weapon and an
                // empty name.
                r.Server.GetOrCreatePlayer(bot).Data.PutUtfString("name", string.Empty); // the player's weapon, no name yet
                var startBattle = r.Server.Commands.Handlers["startBattle"];
                r.Server.Commands.Handlers["startBattle"] = (x, p) => { started.Add(x.UserName); return startBattle(x, p); };
            });
        }

        [Fact]
        public void AWipedAccountStartsAgainAsANewPlayerAndAnUnknownSquadIsNotLoaded()
        {
            using (var admin = Admin())
            {
                Login(admin, "secret");
                Assert.True(admin.RunUntil(() => Context.IsShowAccountPanel));
                Context.PlayerIDText = "player-one";
                AdminSceneManager.Instance.AdminUIController.ButtonLoadPlayerID();
                Assert.True(admin.RunUntil(() => Context.LoadedPlayerUIDText == "player-one"));
                int outputs = Context.ItemOutputMessage.Count;

                AdminSceneManager.Instance.WipePlayer();
                Assert.True(admin.RunUntil(() => Context.ItemOutputMessage.Count > outputs));
                // Wipe keeps the id but empties the weapons.
                Assert.Equal(0, PlayerOne(admin).GetSFSArray("weapon").Size());
                Assert.Equal("player-one", PlayerOne(admin).GetUtfString("id"));
                // Reset starts the account again from the server's player file.
                outputs = Context.ItemOutputMessage.Count;
                AdminSceneManager.Instance.ResetPlayer();
                Assert.True(admin.RunUntil(() => Context.ItemOutputMessage.Count > outputs), "the reset sent nothing");
                // After the reset the weapons are back, so a nonzero size shows the file was
                // applied.
                Assert.NotEqual(0, PlayerOne(admin).GetSFSArray("weapon").Size());

                // Searches squads by id with an id the server has no squad for.
                Context.IsIDSearchSquad = true;
                Context.SquadUUIDInput = "squad_404";
                outputs = Context.ItemOutputMessage.Count;
                AdminSceneManager.Instance.GetSquad();
                Assert.True(admin.RunUntil(() => Context.ItemOutputMessage.Count > outputs));
                // An unknown squad leaves the squad panel disabled.
                Assert.False(AdminSceneManager.Instance.PanelSquad.interactable);
            }
        }

        [Fact]
        public void TheOldStressClientsJoinTheBattleTheyAskForAndShoot()
        {
            var console = Console.Out;
            var seen = new StringWriter();
            // Console output is swapped for a synchronized writer, since the report may come from
            // any thread.
            Console.SetOut(TextWriter.Synchronized(seen));   // the engine's own report of a log handler that threw
            try
            {
                StressTest((run, dir) =>
                {
                    var manager = UnityEngine.Object.FindObjectOfType<StressManager>();
                    manager.countBots.text = "2";
                    // The old manager takes its bot count and start delays as text from its input
                    // fields.
                    manager.minDelayStart.text = "100";
                    manager.maxDelayStart.text = "200";
                    var shooters = new System.Collections.Generic.HashSet<string>();
                    var shot = run.Server.Commands.Handlers["shotEvent"];
                    // Wrapped before StartTest, so no shot can come before the recording handler
                    // is in place.
                    run.Server.Commands.Handlers["shotEvent"] = (x, p) => { shooters.Add(x.UserName); return shot(x, p); };
                    manager.StartTest();
                    // Both join the battle of the map they ask for (level_1), its room holding the variables they read, and shoot.
                    Assert.True(run.RunUntil(() => { lock (run.Server.Sync) return shooters.Count == 2; }, 1500), "the old bots did not shoot");
                    // Every shooter's session must be in a room whose name starts with "level_1".
                    lock (run.Server.Sync) Assert.All(run.Server.Sessions.Where(x => shooters.Contains(x.UserName)), x => Assert.StartsWith("level_1", x.Room.Name));
                });
            }
            finally { Console.SetOut(console); }
            // Checked after Console.Out is restored, so a failure here leaves the console as it
            // was.
            Assert.DoesNotContain("[Exception] in logMessageReceived", seen.ToString());
        }
    }
}
