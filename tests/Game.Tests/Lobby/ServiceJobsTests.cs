/*
 * Runs each lobby service job end to end: a test builds a ClientRun, optionally editing the player
 * file, the server's balance or news, or the platform, and brings it into the lobby. It then fires
 * the job through the entry point a button or window would use, and steps frames with RunUntil
 * until the client and the server's player record show the result. The helpers compare the
 * client's currencies and achievement counters with the record, find the active window of a type,
 * and close modal windows queued in front of an awaited one. The later tests push syncClient
 * replies to move the client's server time, so energy restore and VIP expiry are checked without
 * waiting. All tests sit in the "Engine" collection, so xUnit runs them one after another over the
 * shared engine state.
 */
using System;
using System.Linq;
using Sfs2X.Entities.Data;
using Game.Tests.Start;
using static Game.Tests.Start.ClientRun;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Lobby
{
    // Each service job runs from its lobby entry point, through the server stand-in, checked on the client's state.
    [Collection("Engine")]
    public class ServiceJobsTests : IDisposable
    {
        /// <summary>
        /// The current test's client and server run, assigned by each test before it does anything
        /// else.
        /// </summary>
        private ClientRun _run;

        // The record's count of an achievement's event beside the client's own.
        private void SameAchievementCount(string eventId) => Assert.Equal(Env.AchievementManager.GetAchievement(eventId).GetCurrentProgress(),
            _run.Record.GetSFSArray("achievements").Cast<ISFSObject>().Single(a => a.GetUtfString("eventId") == eventId).GetLong("value"));

        // The client's resources and the record's agree.
        private void SameResources()
        {
            // Each pair is a record key and the client's matching field, compared as longs; energy
            // is left out and is checked by the energy tests on their own.
            foreach (var (key, value) in new[] { ("resource_money", Me.resource_money), ("resource_moneyBonus", Me.resource_moneyBonus),
                ("resource_real", Me.resource_real), ("resource_realBonus", Me.resource_realBonus), ("resource_tickets", Me.resource_tickets) })
                Assert.Equal(value, _run.Record.GetLong(key));
        }

        /// <summary>
        /// xUnit calls this after each test; the null check covers a test that fails before it
        /// assigns _run.
        /// </summary>
        public void Dispose() => _run?.Dispose();

        // A player file with 4 energy, its restore time counted from now.
        private static void FourEnergyNow(Newtonsoft.Json.Linq.JObject p) { p["resource_energy"] = 4; p["resource_energyTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

        /// <summary>
        /// Returns the first T whose object is active in the hierarchy, so a window that is hidden,
        /// or whose parent is hidden, does not count; null when there is none.
        /// </summary>
        private static T Window<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(w => w.gameObject.activeInHierarchy);

        // Runs frames until a window of type T shows, closing with its own button each modal window shown before it.
        private T Shown<T>() where T : Component
        {
            // The window found, handed back once RunUntil succeeds.
            T shown = null;
            // The last window sent Button_Close, so a window still in its close animation is not
            // closed again on every frame.
            GameObject closed = null;
            Assert.True(_run.RunUntil(() =>
            {
                // Checked first, so the awaited window is never closed even when it is itself the
                // front modal window.
                if ((shown = Window<T>()) != null) return true;
                // The null-conditional keeps an empty modal stack from throwing.
                GameObject front = ModaleWindowsController.Instance.LastModaleWindow?.objectWindow;
                // SendMessage calls a method named Button_Close on the window object's components,
                // the way the window's own close button would.
                if (front != null && front != closed && front.activeInHierarchy) (closed = front).SendMessage("Button_Close");
                return false;
            }), typeof(T).Name + " was not shown");
            return shown;
        }

        [Fact]
        public void DailyQuestRewardTakenFromTheQuestListIsAwardedAndTheNextLevelActivated()
        {
            _run = new ClientRun().InLobby(true);
            // The quest list comes from the server after login, so the lookup below waits for it
            // to fill.
            Assert.True(_run.RunUntil(() => Env.QuestsManager.GetQuests().Count > 0));
            IQuest quest = Env.QuestsManager.GetQuests().First(q => q.GetEventId() == "BATTLES");
            // Three BATTLES events meet the first level's count of 3, which makes the quest
            // claimable.
            for (int i = 0; i < 3; i++) CustomEventDelegate.OnEvent(new CEQuests { QuestEventType = QuestEventType.BATTLES });
            Assert.True(Env.QuestsManager.IsTakeReward(quest.GetId()));
            long money = Me.resource_moneyBonus;

            // Claims through the quest list item's data, as its button does.
            new QuestItemContextData { QuestId = quest.GetId(), QuestEventId = "BATTLES" }.TakeReward();

            // The client marks the quest awarded only after the server answers the claim.
            Assert.True(_run.RunUntil(() => Me.dailyQuests.Find(q => q.id == quest.GetId()).isAwarded));
            Assert.True(Me.resource_moneyBonus > money);
            // The record must also show the award, read here from its first daily quest row.
            Assert.True(_run.RunUntil(() => _run.Record.GetSFSArray("dailyQuests").GetSFSObject(0).GetBool("isAwarded")));
            SameResources(); // the reward scaled and rounded by the rank on both sides
        }

        [Fact]
        public void AchievementRewardTakenIsCreditedAndTheServerRaisesTheLevel()
        {
            // Setting the first achievement's level to 0 before login leaves its BATTLES reward
            // unclaimed.
            _run = new ClientRun(editPlayer: p => p["achievements"][0]["level"] = 0).InLobby(true);
            Assert.True(Env.AchievementManager.GetAchievement("BATTLES").IsTakeReward());
            long money = Me.resource_moneyBonus;

            new AchievementItemContextData { AchievementEventId = "BATTLES" }.TakeReward();

            // The server moves the record's level from 0 to 1 when the reward is taken.
            Assert.True(_run.RunUntil(() => _run.Record.GetSFSArray("achievements").GetSFSObject(0).GetInt("level") == 1));
            // The reward is 200, credited to bonus money.
            Assert.Equal(money + 200, Me.resource_moneyBonus);
            // At the raised level, BATTLES has no reward left to take.
            Assert.False(Env.AchievementManager.GetAchievement("BATTLES").IsTakeReward());
        }

        [Fact]
        public void DailyVisitAwardPushOpensTheWindowAndClosingItCreditsDayOne()
        {
            // Without the argument to InLobby, the day's visit award window stays up for the test
            // to close.
            _run = new ClientRun().InLobby();
            Assert.True(_run.RunUntil(() => Window<MsgDailyVisitAward>() != null));
            long money = Me.resource_moneyBonus;
            Window<MsgDailyVisitAward>().Button_Close();
            // Closing the window credits day one's 100 bonus money.
            Assert.Equal(money + 100, Me.resource_moneyBonus);
            // Once day one is credited, the stored award day reads -1.
            Assert.Equal(-1, Prefs.GetDailyVisitAwardsDay());
        }

        private void BuyFirstVip()
        {
            // The first VIP in the current list; both VIP purchase tests buy this one.
            var vip = Env.LobbyModel.VipModel.GetCurrentVipsList().First();
            new VipItemContextData { ID = vip.id }.BuyVip();
        }

        [Fact]
        public void UnpaidVipPurchaseEndsInThePurchaseFailedWindowWithoutVip()
        {
            _run = new ClientRun(platform: RuntimePlatform.Android).InLobby(true);
            // The store controller is set up some frames after the lobby loads, and a purchase
            // needs it.
            Assert.True(_run.RunUntil(() => Env.StoreController != null));
            BuyFirstVip();
            // With no purchase completion queued, the store fails the purchase and the failure
            // window (MsgInfo) shows.
            Assert.True(_run.RunUntil(() => Window<MsgInfo>() != null));
            // The extra frames give a late VIP grant time to appear before the checks below.
            EngineLoop.Step(30);
            Assert.Equal(VipState.None, Env.LobbyModel.VipModel.GetVipState());
            Assert.Equal(0, _run.Record.GetLong("vipEndTime"));
        }

        [Fact]
        public void PaidVipPurchaseIsValidatedByExecutePaymentAndStartsTheVipTime()
        {
            _run = new ClientRun(platform: RuntimePlatform.Android).InLobby(true);
            Assert.True(_run.RunUntil(() => Env.StoreController != null));
            // Queues the receipt for the next purchase; a new GUID makes each run's transaction ID
            // unique.
            UnityEngine.Purchasing.StandInStore.CompleteNextPurchaseForTest("{\"Store\":\"StandInStore\",\"TransactionID\":\"" + Guid.NewGuid() + "\"}");
            BuyFirstVip();
            Assert.True(_run.RunUntil(() => Env.LobbyModel.VipModel.GetVipState() == VipState.Time));
            // vipEndTime is kept in milliseconds, so it is compared with the current time in
            // milliseconds.
            Assert.True(_run.Record.GetLong("vipEndTime") > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            // Shown closes any modal windows in front of the daily income window first.
            Assert.True(Shown<MsgPurchaseVipDailyIncome>().UnlockSlotsList[0].gameObject.activeSelf);
            Env.gameObject.SendMessage("OnApplicationFocus", true); // the next sync: today's income was given with the purchase
            EngineLoop.Step(30);
            // After the sync, the client and the record still agree on every currency.
            SameResources();
        }

        [Fact]
        public void PaidGoldPackFromTheShopIsCreditedAfterExecutePayment()
        {
            _run = new ClientRun(platform: RuntimePlatform.Android).InLobby(true);
            Assert.True(_run.RunUntil(() => Env.StoreController != null));
            long real = Me.resource_real;
            InappsBalanceData pack = Env.StaticData.GetInappsData().Single(i => i.id == "android_pack_1");
            // The tuple compares price and currency in one assertion.
            Assert.Equal((0.99f, "USD"), (pack.mobileStorePrice, pack.mobileStoreCurrency)); // from the store's catalogue
            UnityEngine.Purchasing.StandInStore.CompleteNextPurchaseForTest("{\"Store\":\"StandInStore\",\"TransactionID\":\"" + Guid.NewGuid() + "\"}");
            new ShopItemData { ID = "android_pack_1" }.BuyValute();
            // This pack gives 50 bought gold; the client's count updates once the server has taken
            // the payment.
            Assert.True(_run.RunUntil(() => Me.resource_real == real + 50));
            Assert.Equal(real + 50, _run.Record.GetLong("resource_real"));
            // The GOLDBUYER counter on the client matches the record's.
            SameAchievementCount("GOLDBUYER");
        }

        [Fact]
        public void RewardedVideoWithNoAdAsksTheServerForNothing()
        {
            _run = new ClientRun().InLobby(true);
            long gold = Me.resource_realBonus;
            LobbySceneManager.Instance.AdvertisementManager.StartShowRewardVideo();
            EngineLoop.Step(30);
            // StateOf reads the server's per-player state; Single holds because this run has one
            // player, and no ad hash means no reward request was made.
            Assert.Empty(Commands.StateOf(_run.Server.Players.Single()).AdHashes);
            Assert.Equal(gold, Me.resource_realBonus);
        }

        [Fact]
        public void EnergyRefillFromTheEnergyButtonFillsEnergyForGold()
        {
            _run = new ClientRun(editPlayer: FourEnergyNow).InLobby(true);
            // Gold here is the sum of bought and bonus gold, since the refill may spend from
            // either.
            long gold = Me.resource_real + Me.resource_realBonus;
            LobbySceneManager.Instance.MainContextController.OnEnergyClick();
            Assert.True(_run.RunUntil(() => Window<MsgEnergyResp>() != null));
            Window<MsgEnergyResp>().Button_Agree();
            // The refill fills energy to 10 in the record.
            Assert.True(_run.RunUntil(() => _run.Record.GetLong("resource_energy") == 10));
            long time = 0;
            // GetCulculateEnergy works out the current energy; the restore time it passes back
            // through the ref argument is not used here.
            Assert.Equal(10, Env.Resources.GetCulculateEnergy(ref time));
            // The refill costs 30 gold in all.
            Assert.Equal(gold - 30, Me.resource_real + Me.resource_realBonus);
            SameAchievementCount("ENERGYBUYER");
        }

        [Fact]
        public void AWindowShownAfterAnotherClosedHasItsBackdropAgain()
        {
            _run = new ClientRun(editPlayer: FourEnergyNow).InLobby(true);
            // ImageBack is the dimming backdrop shown behind modal windows.
            GameObject back = ModaleWindowsController.Instance.ImageBack;
            Assert.True(_run.RunUntil(() => !back.activeSelf)); // faded out after the day's award window
            LobbySceneManager.Instance.MainContextController.OnEnergyClick();
            Assert.True(_run.RunUntil(() => Window<MsgEnergyResp>() != null));
            // Showing the next window turns the backdrop on again.
            Assert.True(back.activeSelf);
            Assert.NotEqual(0f, back.GetComponent<UnityEngine.UI.Image>().color.a); // dimmed, not see-through
        }

        [Fact]
        public void AWindowClosedTwiceInItsCloseAnimationLeavesTheNextQueuedWindowShown()
        {
            _run = new ClientRun(editPlayer: FourEnergyNow).InLobby();
            Assert.True(_run.RunUntil(() => Window<MsgDailyVisitAward>() != null));
            LobbySceneManager.Instance.MainContextController.OnEnergyClick();   // queued behind the day's award window
            // The first Close starts the award window's close animation; the second comes before
            // that animation ends.
            ModaleWindowsController.Instance.Close();
            ModaleWindowsController.Instance.Close();                           // a double tap
            // The second Close must not also drop the energy window queued behind it.
            Assert.True(_run.RunUntil(() => Window<MsgEnergyResp>() != null));
            // Fifteen more frames show that the energy window stays open once shown.
            EngineLoop.Step(15);
            Assert.NotNull(Window<MsgEnergyResp>());
        }

        [Fact]
        public void QuickTicketPackBoughtInTheLobbyAddsTicketsForGold()
        {
            // Five bonus gold against a pack price of 10 makes the payment use both gold balances.
            _run = new ClientRun(editPlayer: p => p["resource_realBonus"] = 5).InLobby(true);
            long tickets = Me.resource_tickets, gold = Me.resource_real + Me.resource_realBonus;
            UnityEngine.Object.FindObjectOfType<InBattleContextController>().ButtonBuyTicketPackQuick();
            // The quick pack gives 5 tickets; the record is awaited, since the client applies the
            // server's answer.
            Assert.True(_run.RunUntil(() => _run.Record.GetLong("resource_tickets") == tickets + 5));
            Assert.Equal(tickets + 5, Me.resource_tickets);
            Assert.Equal(gold - 10, Me.resource_real + Me.resource_realBonus);
            Assert.Equal(Me.resource_realBonus, _run.Record.GetInt("resource_realBonus")); // bought gold first
        }

        [Fact]
        public void TopPlayersListComesFromThePlayerGroup()
        {
            _run = new ClientRun().InLobby(true);
            TournamentData got = null;
            // The true argument asks for the running week; the callback receives the reply.
            Env.TournamentsModel.ReceiveTournamentData(TournamentId.PLAYER_WEEK_TOURNAMENT, true, d => got = d);
            Assert.True(_run.RunUntil(() => got != null));
            // A newly made player is alone in its group, so the top list has one entry.
            Assert.Equal(Me.id, got.topPlayersList.Single().accountId);
            Assert.Equal("league_bronze_player", got.groupData.leagueId);
            DateTime today = DateTime.UtcNow.Date; // the week ends at Monday 00:00 UTC
            // (DayOfWeek + 6) % 7 is the count of days since Monday: on a Wednesday, (3 + 6) % 7 =
            // 2 and 7 - 2 = 5, the next Monday; on a Monday it is 0, so the week ends seven days
            // later, not today.
            Assert.Equal(new DateTimeOffset(today.AddDays(7 - ((int)today.DayOfWeek + 6) % 7)).ToUnixTimeSeconds(), got.groupData.endTime);
            bool answered = false; // the finished week: none for a player made since
            // With false the finished week is requested, and a null reply sets answered.
            Env.TournamentsModel.ReceiveTournamentData(TournamentId.PLAYER_WEEK_TOURNAMENT, false, d => answered = d == null);
            Assert.True(_run.RunUntil(() => answered));
        }

        [Fact]
        public void NewsShownOnceAndItsIdKeptInPrefs()
        {
            // The player edits and the news entry are in place before login, so the news comes
            // with the lobby.
            _run = new ClientRun(editPlayer: p => { p["level"] = 3; p["createdAt"] = 1; }, setup: r =>
            {
                var news = new SFSObject();
                news.PutUtfString("id", "news_1");
                news.PutUtfString("version", "1");
                news.PutUtfString("text", "TK_NEWS_1");
                news.PutLong("date", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                news.PutUtfString("parameters", "");
                r.Server.Commands.News.Add(news);
            }).InLobby(true);
            Assert.True(_run.RunUntil(() => Window<MsgNews>() != null));
            // The shown news id is saved in prefs, which keeps it from showing again.
            Assert.Contains("news_1", Prefs.GetNewsArray());
        }

        [Fact]
        public void CupAwardFromTheServerOpensTheCupWindowAndCreditsIt()
        {
            // The cup award, with 20 gold and one weapon unlock, is put on the server's list
            // before login.
            _run = new ClientRun(setup: r =>
            {
                var award = new SFSObject();
                award.PutUtfString("name", "award_week_players_top2");
                award.PutUtfString("leagueId", "league_wood_player");
                var gold = new SFSObject();
                gold.PutUtfString("type", "gold");
                gold.PutInt("count", 20);
                var values = SFSArray.NewInstance();
                values.AddSFSObject(gold);
                award.PutSFSArray("values", values);
                var unlocks = SFSArray.NewInstance();
                unlocks.AddUtfString("weapon_L115");
                award.PutSFSArray("unlocks", unlocks);
                r.Server.Commands.CupAwards.Add(award);
            }).InLobby(true);
            Assert.True(_run.RunUntil(() => Window<MsgAwardCup>() != null));
            long gold = Me.resource_real;
            Window<MsgAwardCup>().Button_Close();
            // Closing the cup window credits the 20 gold to bought gold.
            Assert.Equal(gold + 20, Me.resource_real);
            // The unlock is written to the record's unlocks array.
            Assert.Contains("weapon_L115", _run.Record.GetSFSArray("unlocks").Cast<object>());
        }

        [Fact]
        public void OwnStatisticsShowTheLocalPlayer()
        {
            _run = new ClientRun().InLobby(true);
            LobbySceneManager.Instance.MainContextController.OnStatisticPlayerClick();
            EngineLoop.Step(5);
            Assert.Equal(Me.name, Env.MainContext.StatisticPlayerContextLobby.NamePlayer);
            Assert.NotEmpty(Me.sid);
            // The id line is a label followed by ": " and the player's sid; the NotEmpty check
            // keeps the suffix meaningful.
            Assert.EndsWith(": " + Me.sid, Env.MainContext.StatisticPlayerContextLobby.ShotIdPlayer);
        }

        [Fact]
        public void AnotherPlayersProfileComesFromGetPlayer()
        {
            _run = new ClientRun().InLobby(true);
            // A second player on the server, named here, whose data the profile request returns.
            var other = _run.Server.GetOrCreatePlayer("other");
            other.Data.PutUtfString("name", "Fox");
            LobbySceneManager.Instance.OpenStatitsticAnotherPlayer("other");
            Assert.True(_run.RunUntil(() => Env.MainContext.StatitsticAnotherPlayerContextLobby.NamePlayer == "Fox"));
        }

        [Fact]
        public void SettingsAreKeptInPlayerPrefsAndReadBack()
        {
            _run = new ClientRun().InLobby(true);
            var language = new SettingsLanguageItemData { LanguageCode = "ru" };
            language.ClickLanguage();
            Assert.True(_run.RunUntil(() => Prefs.GetCurrentLanguageCode() == "ru"));
            Env.MainContext.SettingsContextLobby.IsSFX = false;
            var settings = UnityEngine.Object.FindObjectOfType<SettingsContextController>();
            float sense = Prefs.GetSenseValue();
            // Two presses, ten frames apart, must leave the sensitivity lower than before.
            settings.OnClickSenseButton(true);
            EngineLoop.Step(10);
            settings.OnClickSenseButton(true);
            settings.ToggleInputInvertAxisY(true);
            settings.ToggleAlwaysMaxZoom(true);
            PlayerPrefs.Save();
            // Setting the path to its own value reloads prefs from the saved file, so the checks
            // below read what was saved, not what is in memory.
            EngineLoop.PlayerPrefsPath = EngineLoop.PlayerPrefsPath; // reload from the file
            Assert.False(Prefs.GetSFXFlag());
            Assert.True(Prefs.GetSenseValue() < sense);
            Assert.True(Prefs.GetInvertAxisY());
            Assert.True(Prefs.IsAlwaysMaxZoom());
            Assert.Equal("ru", Prefs.GetCurrentLanguageCode());
            Assert.Equal("Android", Env.CurrentQuality);
        }
    
        // ---- the rules the jobs rest on ----

        private static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        // The server's clock reply (syncClient, as after a focus regained), which the client takes as server time.
        private void ServerTimeIs(long seconds)
        {
            var sync = new SFSObject();
            sync.PutLong("time", seconds);
            // Sent under the server's Sync lock; Single requires exactly one logged-in session.
            lock (_run.Server.Sync) _run.Server.Sessions.Single(s => s.LoggedIn).Send("syncClient", sync);
        }

        /// <summary>
        /// Fires a quest event of a type with a count, 1 by default.
        /// </summary>
        private static void Quest(QuestEventType type, int count = 1) => CustomEventDelegate.OnEvent(new CEQuests { QuestEventType = type, Count = count });

        [Fact]
        public void QuestProgressCountsUpToTheRowThenTheNextLevelKeepsTheBestAndAFinishedChainCountsNoMore()
        {
            // BATTLES as a chain: level 1 counts events (3), level 2 keeps the best single count (5).
            _run = new ClientRun(setup: r =>
            {
                // The second daily quest row becomes level 2 of BATTLES; with isCounter false it
                // keeps the best single count.
                var level2 = r.Server.StaticBalance.GetSFSArray("dailyQuests").GetSFSObject(1);
                level2.PutUtfString("eventName", "BATTLES");
                level2.PutInt("level", 2);
                level2.PutInt("eventCount", 5);
                level2.PutBool("isCounter", false);
            }).InLobby(true);
            Assert.True(_run.RunUntil(() => Env.QuestsManager.GetQuests().Count > 0));
            var completed = new System.Collections.Generic.List<string>();
            Env.QuestsManager.ActionCompleteQuest += q => completed.Add(q.GetId());
            // Reads a quest's progress from the client's player data by quest id.
            int Value(string id) => Me.dailyQuests.Find(q => q.id == id).value;

            Quest(QuestEventType.BATTLES);
            Quest(QuestEventType.BATTLES);
            Assert.Equal(2, Value("quest_1"));
            // Another event type moves only its own quest (quest_40) and leaves quest_1 at 2.
            Quest(QuestEventType.SQUAD_BATTLE_ENERGY_SPEND_DAY);
            Assert.Equal(1, Value("quest_40"));
            Assert.False(Env.QuestsManager.IsTakeReward("quest_1"));
            Quest(QuestEventType.BATTLES);
            // The third event reaches the count of 3 and the fourth finds it already claimable, so
            // only the third announces it.
            Quest(QuestEventType.BATTLES);
            Assert.True(Env.QuestsManager.IsTakeReward("quest_1"));
            Assert.Equal(new[] { "quest_1" }, completed); // announced once, when it became claimable

            new QuestItemContextData { QuestId = "quest_1", QuestEventId = "BATTLES" }.TakeReward();
            Assert.True(_run.RunUntil(() => Me.dailyQuests.Find(q => q.id == "quest_2").isActive));
            Assert.Equal(1, Value("quest_19")); // an awarded quest counts as one META event
            // Level 2 keeps the best single count, not a sum: 4, then 2, leaves 4.
            Quest(QuestEventType.BATTLES, 4);
            Quest(QuestEventType.BATTLES, 2);
            Assert.Equal(4, Value("quest_2"));
            // A single count of 5 meets level 2's goal.
            Quest(QuestEventType.BATTLES, 5);
            Assert.True(Env.QuestsManager.IsTakeReward("quest_2"));

            new QuestItemContextData { QuestId = "quest_2", QuestEventId = "BATTLES" }.TakeReward();
            // With both levels claimed, the BATTLES chain is done.
            Assert.True(_run.RunUntil(() => Env.QuestsManager.IsDone("BATTLES")));
            // A finished chain ignores new events: 9 leaves quest_2 at 5 and announces nothing.
            Quest(QuestEventType.BATTLES, 9);
            Assert.Equal(5, Value("quest_2"));
            Assert.Equal(new[] { "quest_1", "quest_2" }, completed);
        }

        [Fact]
        public void ADayWithNoActiveQuestsGivesAnEmptyQuestList()
        {
            _run = new ClientRun(setup: r =>
            {
                // Every daily quest row is switched off before login.
                foreach (ISFSObject row in r.Server.StaticBalance.GetSFSArray("dailyQuests").Cast<ISFSObject>()) row.PutBool("active", false);
            }).InLobby(true);
            Assert.True(_run.RunUntil(() => Me.dailyQuestsTimeout > 0)); // the day's (empty) list received
            Assert.Empty(Env.QuestsManager.GetQuests());
        }

        [Fact]
        public void TimedVipWarnsInItsLastHoursAndEndsWithTheFinishedWindowOnceServerTimePassesIt()
        {
            // The VIP ends an hour after now.
            long end = Now + 3600;
            _run = new ClientRun(editPlayer: p => p["vipEndTime"] = end * 1000, platform: RuntimePlatform.Android).InLobby(); // customPlayer times in ms
            Assert.Equal(VipState.Time, Env.LobbyModel.VipModel.GetVipState());
            Assert.True(_run.RunUntil(() => Env.MainContext.IsVip));
            MsgVipEnds ends = Shown<MsgVipEnds>(); // under settings.lobby.showVipWarningHours left
            Assert.Equal(2, ends.VipsItemsList.Count(slot => slot.Context is VipItemContextData)); // a slot for each VIP of the store
            ends.Button_Close();

            // One second past the end in server time; the sync takes seconds, while vipEndTime is
            // in milliseconds.
            ServerTimeIs(end + 1);
            Assert.True(_run.RunUntil(() => !Env.MainContext.IsVip));
            Assert.Equal(VipState.None, Env.LobbyModel.VipModel.GetVipState());
            // Expiry clears the client's end time to 0.
            Assert.Equal(0, Me.vipEndTime);
            Shown<MsgVipFinished>();
        }

        [Fact]
        public void VipWhoseEndTimeHasPassedIsNotActiveAtLogin()
        {
            // The VIP ended a minute before login.
            _run = new ClientRun(editPlayer: p => p["vipEndTime"] = (Now - 60) * 1000).InLobby(true);
            // Forty frames let the login checks run before asserting that no VIP is active.
            EngineLoop.Step(40);
            Assert.Equal(VipState.None, Env.LobbyModel.VipModel.GetVipState());
            Assert.False(Env.MainContext.IsVip);
        }

        [Fact]
        public void EnergyComesBackOneUnitPerTimeoutUpToTheMaximum()
        {
            // Balance: energyMax 10, energyTimeout 600 s. 4 units, counted from 1300 s ago: 2 restored, 500 s to the next.
            long since = Now - 1300;
            _run = new ClientRun(editPlayer: p => { p["resource_energy"] = 4; p["resource_energyTime"] = since; }).InLobby(true);
            MainContextLobby lobby = Env.MainContext;
            Assert.True(_run.RunUntil(() => lobby.MyEnergyCount == 6));
            // 500 s to the next unit shows as 08:20.
            Assert.StartsWith("08:", lobby.MyEnergyTimer);

            // 1810 s after the start is 3 whole timeouts: 4 + 3 = 7.
            ServerTimeIs(since + 3 * 600 + 10);
            Assert.True(_run.RunUntil(() => lobby.MyEnergyCount == 7));
            // Sixty timeouts would add 60 units, but energy stops at the maximum of 10.
            ServerTimeIs(since + 60 * 600);
            Assert.True(_run.RunUntil(() => lobby.MyEnergyCount == 10));
            // MyEnergy is the filled fraction, 10 of 10 here.
            Assert.Equal(1f, lobby.MyEnergy);
        }
}
}
