using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;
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
        private void ReachLobby(Action<JObject> editPlayer = null, Action<GameServer> setup = null, bool mobile = false, bool keepDailyVisit = false)
        {
            EngineLoop.Reset();
            Application.platform = mobile ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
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
            setup?.Invoke(_server);
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + _server.WebPort);
            EngineLoop.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "lobby10-prefs-" + Guid.NewGuid().ToString("N") + ".json");
            SceneSetup.RegisterAll();
            EngineLoop.FrameSleepMs = 2;
            SceneManager.LoadScene(SceneSetup.StartScene);
            Assert.True(Until(() => _server.Players.Any() && LobbySceneManager.HasInstance && Env.LobbyModel?.VipModel != null && Env.MainContext != null), "lobby not reached");
            EngineLoop.Step(30);
            // The day's visit award window comes first; closed unless the test is about it.
            if (!keepDailyVisit && Until(() => Window<MsgDailyVisitAward>() != null, 300)) Window<MsgDailyVisitAward>().Button_Close();
            EngineLoop.Step(10);
        }

        private static bool Until(Func<bool> condition, int frames = 4000) => EngineLoop.RunUntil(condition, frames);

        private PlayerRecord Record => _server.Players.Single();

        public void Dispose()
        {
            // The quest and achievement managers listen on the static CustomEventDelegate: unhook this run's.
            if (MonoBehaviourSingleton<GameEnvironment>.HasInstance) { (Env.QuestsManager as IDisposable)?.Dispose(); (Env.AchievementManager as IDisposable)?.Dispose(); }
            EngineLoop.Reset();
            // Teardown code (OnDestroy) asks for GameEnvironment again, which makes a new one outside the cleared scene: drop it too.
            if (MonoBehaviourSingleton<GameEnvironment>.HasInstance) UnityEngine.Object.DestroyImmediate(Env.gameObject);
            if (MonoBehaviourSingleton<SFSX2Manager>.HasInstance) UnityEngine.Object.DestroyImmediate(MonoBehaviourSingleton<SFSX2Manager>.Instance.gameObject);
            EngineLoop.FrameSleepMs = 0;
            Application.platform = RuntimePlatform.LinuxPlayer;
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
            Assert.True(Until(() => Record.Data.GetSFSArray("dailyQuests").GetSFSObject(0).GetBool("isAwarded")));
        }

        private static T Window<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(w => w.gameObject.activeInHierarchy);

        [Fact]
        public void AchievementRewardTakenIsCreditedAndTheServerRaisesTheLevel()
        {
            ReachLobby(p => p["achievements"][0]["level"] = 0);
            Assert.True(Env.AchievementManager.GetAchievement("BATTLES").IsTakeReward());
            long money = Me.resource_moneyBonus;

            new AchievementItemContextData { AchievementEventId = "BATTLES" }.TakeReward();

            Assert.True(Until(() => Record.Data.GetSFSArray("achievements").GetSFSObject(0).GetInt("level") == 1));
            Assert.Equal(money + 200, Me.resource_moneyBonus);
            Assert.False(Env.AchievementManager.GetAchievement("BATTLES").IsTakeReward());
        }

        [Fact]
        public void DailyVisitAwardPushOpensTheWindowAndClosingItCreditsDayOne()
        {
            ReachLobby(keepDailyVisit: true);
            Assert.True(Until(() => Window<MsgDailyVisitAward>() != null));
            long money = Me.resource_moneyBonus;
            Window<MsgDailyVisitAward>().Button_Close();
            Assert.Equal(money + 100, Me.resource_moneyBonus);
            Assert.Equal(-1, Prefs.GetDailyVisitAwardsDay());
        }

        private void BuyFirstVip()
        {
            var vip = Env.LobbyModel.VipModel.GetCurrentVipsList().First();
            new VipItemContextData { ID = vip.id }.BuyVip();
        }

        [Fact]
        public void UnpaidVipPurchaseEndsInThePurchaseFailedWindowWithoutVip()
        {
            ReachLobby(mobile: true);
            Assert.True(Until(() => Env.StoreController != null));
            BuyFirstVip();
            Assert.True(Until(() => Window<MsgInfo>() != null));
            EngineLoop.Step(30);
            Assert.Equal(VipState.None, Env.LobbyModel.VipModel.GetVipState());
            Assert.Equal(0, Record.Data.GetLong("vipEndTime"));
        }

        [Fact]
        public void PaidVipPurchaseIsValidatedByExecutePaymentAndStartsTheVipTime()
        {
            ReachLobby(mobile: true);
            Assert.True(Until(() => Env.StoreController != null));
            UnityEngine.Purchasing.StandInStore.CompleteNextPurchaseForTest("{\"Store\":\"StandInStore\",\"TransactionID\":\"" + Guid.NewGuid() + "\"}");
            BuyFirstVip();
            Assert.True(Until(() => Env.LobbyModel.VipModel.GetVipState() == VipState.Time));
            Assert.True(Record.Data.GetLong("vipEndTime") > DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }

        [Fact]
        public void PaidGoldPackFromTheShopIsCreditedAfterExecutePayment()
        {
            ReachLobby(mobile: true);
            Assert.True(Until(() => Env.StoreController != null));
            long real = Me.resource_real;
            UnityEngine.Purchasing.StandInStore.CompleteNextPurchaseForTest("{\"Store\":\"StandInStore\",\"TransactionID\":\"" + Guid.NewGuid() + "\"}");
            new ShopItemData { ID = "android_pack_1" }.BuyValute();
            Assert.True(Until(() => Me.resource_real == real + 50));
            Assert.Equal(real + 50, Record.Data.GetLong("resource_real"));
        }

        [Fact]
        public void RewardedVideoWithNoAdAsksTheServerForNothing()
        {
            ReachLobby();
            long gold = Me.resource_realBonus;
            LobbySceneManager.Instance.AdvertisementManager.StartShowRewardVideo();
            EngineLoop.Step(30);
            Assert.Empty(Commands.StateOf(Record).AdHashes);
            Assert.Equal(gold, Me.resource_realBonus);
        }

        [Fact]
        public void EnergyRefillFromTheEnergyButtonFillsEnergyForGold()
        {
            ReachLobby(p => { p["resource_energy"] = 4; p["resource_energyTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(); });
            long gold = Me.resource_real + Me.resource_realBonus;
            LobbySceneManager.Instance.MainContextController.OnEnergyClick();
            Assert.True(Until(() => Window<MsgEnergyResp>() != null));
            Window<MsgEnergyResp>().Button_Agree();
            Assert.True(Until(() => Record.Data.GetLong("resource_energy") == 10));
            long time = 0;
            Assert.Equal(10, Env.Resources.GetCulculateEnergy(ref time));
            Assert.Equal(gold - 30, Me.resource_real + Me.resource_realBonus);
        }

        [Fact]
        public void QuickTicketPackBoughtInTheLobbyAddsTicketsForGold()
        {
            ReachLobby();
            long tickets = Me.resource_tickets, gold = Me.resource_real + Me.resource_realBonus;
            UnityEngine.Object.FindObjectOfType<InBattleContextController>().ButtonBuyTicketPackQuick();
            Assert.True(Until(() => Record.Data.GetLong("resource_tickets") == tickets + 5));
            Assert.Equal(tickets + 5, Me.resource_tickets);
            Assert.Equal(gold - 10, Me.resource_real + Me.resource_realBonus);
        }

        [Fact]
        public void TopPlayersListComesFromThePlayerGroup()
        {
            ReachLobby();
            TournamentData got = null;
            Env.TournamentsModel.ReceiveTournamentData(TournamentId.PLAYER_WEEK_TOURNAMENT, true, d => got = d);
            Assert.True(Until(() => got != null));
            Assert.Equal(Me.id, got.topPlayersList.Single().accountId);
            Assert.Equal("league_bronze_player", got.groupData.leagueId);
        }

        [Fact]
        public void NewsShownOnceAndItsIdKeptInPrefs()
        {
            ReachLobby(p => { p["level"] = 3; p["createdAt"] = 1; }, s =>
            {
                var news = new SFSObject();
                news.PutUtfString("id", "news_1");
                news.PutUtfString("version", "1");
                news.PutUtfString("text", "TK_NEWS_1");
                news.PutLong("date", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                news.PutUtfString("parameters", "");
                s.Commands.News.Add(news);
            });
            Assert.True(Until(() => Prefs.GetNewsArray().Contains("news_1")));
            Assert.NotNull(Window<MsgNews>());
        }

        [Fact]
        public void CupAwardFromTheServerOpensTheCupWindowAndCreditsIt()
        {
            ReachLobby(null, s =>
            {
                var award = new SFSObject();
                award.PutUtfString("name", "award_cup_1");
                award.PutUtfString("leagueId", "league_wood_player");
                var gold = new SFSObject();
                gold.PutUtfString("type", "gold");
                gold.PutInt("count", 20);
                var values = SFSArray.NewInstance();
                values.AddSFSObject(gold);
                award.PutSFSArray("values", values);
                award.PutSFSArray("unlocks", SFSArray.NewInstance());
                s.Commands.CupAwards.Add(award);
            });
            Assert.True(Until(() => Window<MsgAwardCup>() != null));
            long gold = Me.resource_real;
            Window<MsgAwardCup>().Button_Close();
            Assert.Equal(gold + 20, Me.resource_real);
        }

        [Fact]
        public void OwnStatisticsShowTheLocalPlayer()
        {
            ReachLobby();
            LobbySceneManager.Instance.MainContextController.OnStatisticPlayerClick();
            EngineLoop.Step(5);
            Assert.Equal(Me.name, Env.MainContext.StatisticPlayerContextLobby.NamePlayer);
        }

        [Fact]
        public void AnotherPlayersProfileComesFromGetPlayer()
        {
            ReachLobby();
            var other = _server.GetOrCreatePlayer("other");
            other.Data.PutUtfString("name", "Fox");
            LobbySceneManager.Instance.OpenStatitsticAnotherPlayer("other");
            Assert.True(Until(() => Env.MainContext.StatitsticAnotherPlayerContextLobby.NamePlayer == "Fox"));
        }

        [Fact]
        public void SettingsAreKeptInPlayerPrefsAndReadBack()
        {
            ReachLobby();
            var language = new SettingsLanguageItemData { LanguageCode = "ru" };
            language.ClickLanguage();
            Assert.True(Until(() => Prefs.GetCurrentLanguageCode() == "ru"));
            Env.MainContext.SettingsContextLobby.IsSFX = false;
            var settings = UnityEngine.Object.FindObjectOfType<SettingsContextController>();
            float sense = Prefs.GetSenseValue();
            settings.OnClickSenseButton(true);
            EngineLoop.Step(10);
            settings.OnClickSenseButton(true);
            settings.ToggleInputInvertAxisY(true);
            settings.ToggleAlwaysMaxZoom(true);
            PlayerPrefs.Save();
            EngineLoop.PlayerPrefsPath = EngineLoop.PlayerPrefsPath; // reload from the file
            Assert.False(Prefs.GetSFXFlag());
            Assert.True(Prefs.GetSenseValue() < sense);
            Assert.True(Prefs.GetInvertAxisY());
            Assert.True(Prefs.IsAlwaysMaxZoom());
            Assert.Equal("ru", Prefs.GetCurrentLanguageCode());
            Assert.Equal("Android", Env.CurrentQuality);
        }
    }
}
