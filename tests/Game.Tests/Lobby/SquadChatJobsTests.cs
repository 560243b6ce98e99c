using System;
using System.Linq;
using Game.Tests.Start;
using Newtonsoft.Json.Linq;
using Xunit;
using static Game.Tests.Start.ClientRun;

namespace Game.Tests.Lobby
{
    /// <summary>
    /// Squads and chat, each from its lobby entry point through the server stand-in and back
    /// into the client's models. Other squad members are plain SmartFox clients (<see cref="Peer"/>).
    /// </summary>
    [Collection("Engine")]
    public class SquadChatJobsTests
    {
        private static SquadLobbyModel Squads => Env.LobbyModel.SquadLobbyModel;
        private static SquadContextController SquadWindow => LobbySceneManager.Instance.SquadContextController;
        private static Squad Settings => Env.StaticData.GetSettings().squad;

        [Fact]
        public void CreateRenameSloganCapacityAndTypeFromTheSquadWindow()
        {
            using (var run = Start(p => { p["resource_real"] = 60; p["resource_realBonus"] = 200; })) // bought gold first, then bonus
            {
                int real = Me.resource_real + Me.resource_realBonus;
                SquadWindow.InputNameCreateSquad.text = "Wolves";
                SquadWindow.CreateSquad();
                Assert.True(run.RunUntil(() => Squads.GetMySquadName() == "Wolves"));
                Assert.True(Squads.IsCommanderSquad());

                SquadWindow.InputSquadName.text = "Wolfpack";
                SquadWindow.UpdateSquadName();
                Assert.True(run.RunUntil(() => Squads.GetMySquadName() == "Wolfpack"));

                SquadWindow.InputSquadSlogan.text = "Hunt together";
                SquadWindow.UpdateSquadSlogan();
                Assert.True(run.RunUntil(() => Squads.GetMySquadLobbyData().data.description == "Hunt together"));

                int capacity = Squads.GetCapacity();
                SquadWindow.IncreaseSquadCapacity();
                Assert.True(run.RunUntil(() => Squads.GetCapacity() == capacity + Settings.increaseSizeAmount));

                SquadWindow.BuyCloseSquadType();
                Assert.True(run.RunUntil(() => Squads.GetMySquadLobbyData().data.type == "closed"));
                Assert.Equal(real - Settings.createPrice - Settings.renamePrice - Settings.increaseSizePrice - Settings.closedTypePrice,
                    Me.resource_real + Me.resource_realBonus);
                Assert.Equal((Me.resource_real, Me.resource_realBonus), (run.Record.GetInt("resource_real"), run.Record.GetInt("resource_realBonus")));
            }
        }

        [Fact]
        public void FindSuggestAndViewAnotherPlayersSquad()
        {
            Peer bob = null;
            string bears = null;
            using (var run = Start(beforeLobby: r =>
                   {
                       bob = new Peer(r, "Bob");
                       bears = bob.Ask("createSquad", ("name", "Bears"), ("type", "open")).GetUtfString("usid");
                   }))
            using (bob)
            {
                // Suggested when the lobby starts (the player has no squad).
                Assert.True(run.RunUntil(() => Squads.GetRecommendedSquads().Any(s => s.id == bears && s.members == 1)));

                SquadData found = null;
                Squads.ActionSuccseccFindSquad += s => found = s;
                SquadWindow.InputFindSquad.text = "bears";
                SquadWindow.FindSquad();
                Assert.True(run.RunUntil(() => found != null));
                Assert.Equal(("Bears", bears), (found.name, found.id));

                LobbySceneManager.Instance.ViewFoundSquad(bears);
                Assert.True(run.RunUntil(() => Env.MainContext.CurrentState.State == StateTypeLobby.ViewSquadContextLobby));
                Assert.Equal(1, Squads.GetCountPlayers(isOnlyShow: true));
                Assert.Equal(Settings.maxSize / 2, Squads.GetCapacity(isOnlyShow: true));

                // A name nobody has: the "not found" answer.
                bool notFound = false;
                Squads.ActionSquadNotFound += () => notFound = true;
                SquadWindow.InputFindSquad.text = "Nobody";
                SquadWindow.FindSquad();
                Assert.True(run.RunUntil(() => notFound));
            }
        }

        [Fact]
        public void JoinLeaveAndKickBothWays()
        {
            using (var run = Start())
            using (var bob = new Peer(run, "Bob"))
            {
                string bears = bob.Ask("createSquad", ("name", "Bears"), ("type", "open")).GetUtfString("usid");

                // Join from the squad's view, then leave from the squad window (confirmed in the question window).
                JoinFromView(run, bears);
                Assert.Equal(2, Squads.GetCountPlayers());
                SquadWindow.LeaveClan();
                Press<MsgInfo>(run);
                Assert.True(run.RunUntil(() => !Squads.IsHaveSquad() && string.IsNullOrEmpty(Me.squad)));

                // Bob, the commander, kicks the player: the push clears the player's squad and says so.
                JoinFromView(run, bears);
                bob.Ask("kickSquad", ("duuid", Me.id));
                Assert.True(run.RunUntil(() => !Squads.IsHaveSquad()));
                Press<MsgYouKickedFromSquad>(run, "Button_Close");

                // The player's own squad: Bob joins, the player excludes him from the member list.
                bob.Ask("leaveSquad");
                SquadWindow.InputNameCreateSquad.text = "Wolves";
                SquadWindow.CreateSquad();
                Assert.True(run.RunUntil(() => Squads.GetMySquadName() == "Wolves") && Squads.IsCommanderSquad());
                bob.Ask("joinSquad", ("usid", Me.squad));
                Assert.True(run.RunUntil(() => Squads.GetCountPlayers() == 2));
                OpenSquadWindow();
                PanelSquadMemberInfoData row = null;
                Assert.True(run.RunUntil(() => (row = Env.MainContext.SquardContextLobby.ItemMebers.FirstOrDefault(m => m.UID == bob.Id)) != null));
                row.ExcludeSquadMember();
                Press<MsgInfo>(run);
                Assert.True(run.RunUntil(() => Squads.GetCountPlayers() == 1));
            }
        }

        [Fact]
        public void ApplyToAClosedSquadAndGetAccepted()
        {
            using (var run = Start())
            using (var bob = new Peer(run, "Bob"))
            {
                string bears = bob.Ask("createSquad", ("name", "Bears"), ("type", "closed")).GetUtfString("usid");

                LobbySceneManager.Instance.ViewFoundSquad(bears);
                Assert.True(run.RunUntil(() => Env.MainContext.CurrentState.State == StateTypeLobby.ViewSquadContextLobby));
                LobbySceneManager.Instance.ViewSquadContextController.SendRequestJoinSquad();
                Assert.True(run.RunUntil(() => Me.squadJoinRequest[0].id == bears));
                // The check the client makes at login while a request is pending: still waiting.
                SquadJoinRequestState? state = null;
                Env.NetProvider.EventsAgregator.CheckSquadJoinRequestEvent.ResponseSuccess += st => state = st;
                Env.NetProvider.CheckSquadJoinRequest();
                Assert.True(run.RunUntil(() => state == SquadJoinRequestState.WAIT) && Me.squadJoinRequest[0].id == bears);

                // Bob accepts: the push puts the player in Bears.
                bob.Ask("acceptSquadJoin", ("accountId", Me.id));
                Assert.True(run.RunUntil(() => Squads.GetMySquadLobbyData().data?.id == bears && Squads.GetCountPlayers() == 2));
                Assert.Equal(string.Empty, Me.squadJoinRequest[0].id);
            }
        }

        [Fact]
        public void JoinRequestsAsCommanderAcceptDeclineAndDeclineAll()
        {
            using (var run = Start())
            using (Peer bob = new Peer(run, "Bob"), ann = new Peer(run, "Ann"), cid = new Peer(run, "Cid"))
            {
                SquadWindow.InputNameCreateSquad.text = "Wolves";
                SquadWindow.CreateSquad();
                Assert.True(run.RunUntil(() => Squads.GetMySquadName() == "Wolves"));
                SquadWindow.BuyCloseSquadType();
                Assert.True(run.RunUntil(() => Squads.GetMySquadLobbyData().data.type == "closed"));

                int notices = 0;
                Squads.ActionNotifyJoinSquadRequest += () => notices++;
                foreach (var peer in new[] { bob, ann, cid })
                    peer.Ask("applyToJoinSquad", ("squadId", Me.squad));
                Assert.True(run.RunUntil(() => notices == 3));

                OpenSquadWindow();
                SquadWindow.SelectTabSubMenu(RequestsTab, FingerGestures.SwipeDirection.None);
                var rows = Env.MainContext.SquardContextLobby.JoinRequestItems;
                Assert.True(run.RunUntil(() => rows.Count == 3));
                rows.First(r => r.UID == bob.Id).AcceptRequest();
                rows.First(r => r.UID == ann.Id).RejectRequest();
                SquadWindow.RejectAllJoinRequests();

                Assert.True(run.RunUntil(() => Squads.GetCountPlayers() == 2 && rows.Count == 0));
            }
        }

        [Fact]
        public void SquadChatHistorySendAndReceive()
        {
            using (var run = Start())
            using (var bob = new Peer(run, "Bob"))
            {
                SquadWindow.InputNameCreateSquad.text = "Wolves";
                SquadWindow.CreateSquad();
                Assert.True(run.RunUntil(() => Squads.GetMySquadName() == "Wolves"));
                bob.Ask("joinSquad", ("usid", Me.squad));
                bob.Ask("sendSquadMessage", ("msg", "hello wolves"));

                // The chat tab loads the history once.
                OpenSquadWindow();
                SquadWindow.SelectTabSubMenu(ChatTab, FingerGestures.SwipeDirection.None);
                Assert.True(run.RunUntil(() => Env.Squad.GetSavedMessageHistory()?.Any(m => m.text == "hello wolves" && m.uid == bob.Id) == true));
                Assert.Contains(Env.MainContext.SquardContextLobby.ItemChatMessage, m => m.Message == "hello wolves");

                SquadWindow.InputMessageChat.text = "  hi bob ";
                SquadWindow.SendChatMessage();
                Assert.True(run.RunUntil(() => bob.Last("squadMessageBroadcast")?.GetUtfString("text") == "hi bob"));
                Assert.Equal(string.Empty, SquadWindow.InputMessageChat.text);

                msgs heard = null;
                Env.Chat.ActionSquadMessageBroadcast += m => heard = m;
                bob.Ask("sendSquadMessage", ("msg", "welcome"));
                Assert.True(run.RunUntil(() => heard?.text == "welcome"));
                Assert.Contains(Env.Squad.GetSavedMessageHistory(), m => m.text == "welcome");

                // Blank and too long messages are not sent.
                int sent = bob.Got.Count(g => g.cmd == "squadMessageBroadcast");
                SquadWindow.InputMessageChat.text = "   ";
                SquadWindow.SendChatMessage();
                SquadWindow.InputMessageChat.text = new string('a', Env.StaticData.GetSettings().lobby.chatMessageLength + 1);
                SquadWindow.SendChatMessage();
                run.RunUntil(() => false, 30);
                Assert.Equal(sent, bob.Got.Count(g => g.cmd == "squadMessageBroadcast"));
            }
        }

        [Fact]
        public void PublicChatFreeMessagesThenPaidOnes()
        {
            using (var run = Start(p => { p["freeChatMessages"] = 1; p["nextFreeChatMessagesTime"] = 0; p["resource_money"] = 0; p["resource_moneyBonus"] = 100; }))
            using (var bob = new Peer(run, "Bob"))
            {
                bob.Ask("startPublicMessaging");
                bob.Ask("sendPublicMessage", ("msg", "hi all"));

                // The profile window's chat tab opens the "Public Chat" room with its history.
                var profile = LobbySceneManager.Instance.MyProfileContextController;
                Env.MainContext.OnMyProfileWindowClick();
                profile.gameObject.SetActive(true);
                profile.SelectTabSubMenu(SubTabType.public_chat);
                var view = Env.MainContext.MyProfileContextLobby;
                Assert.True(run.RunUntil(() => Env.Chat.IsPublicChatActive() && view.ItemChatMessage.Any(m => m.Message == "hi all")));

                // One free message left, then each costs chatMessagePrice money (here the day's bonus money) until the refill
                // time the last free one sets: with the client's clock after 20:00 UTC, the next day's 20:00.
                Env.Timers.SetServerTime(new DateTimeOffset(DateTime.UtcNow.Date.AddHours(21)).ToUnixTimeSeconds());
                int money = Me.resource_moneyBonus, price = Env.StaticData.GetSettings().lobby.chatMessagePrice;
                Say(run, view, profile, bob, "free one");
                Assert.True(run.RunUntil(() => Me.freeChatMessages == 0) && Me.resource_moneyBonus == money);
                Assert.False(run.RunUntil(() => Me.freeChatMessages > 0, 90)); // no refill on the lobby's next ticks
                Say(run, view, profile, bob, "paid one");
                Assert.True(run.RunUntil(() => Me.resource_moneyBonus == money - price));
                Assert.Equal(money - price, run.Record.GetInt("resource_moneyBonus"));

                msgs heard = null;
                Env.Chat.ActionPublicMessageBroadcast += m => heard = m;
                bob.Ask("sendPublicMessage", ("msg", "bye"));
                Assert.True(run.RunUntil(() => heard?.text == "bye" && view.ItemChatMessage.Any(m => m.Message == "bye")));

                // Blank and too long texts are not sent.
                int count = bob.Got.Count;
                foreach (var text in new[] { "  ", new string('a', Env.StaticData.GetSettings().lobby.chatMessageLength + 1) })
                {
                    view.ChatMessage = text;
                    profile.SendPublicChatMessage();
                }
                run.RunUntil(() => false, 30);
                Assert.Equal(count, bob.Got.Count);

                // Leaving the tab stops the public chat: back in the lobby room.
                profile.SelectTabSubMenu(SubTabType.my_profile);
                Assert.True(run.RunUntil(() => !Env.Chat.IsPublicChatActive() && Env.NetProvider.IsLobbyRoomActive()));
            }
        }

        [Fact]
        public void SquadNameAndSloganRulesAndRefusedNames()
        {
            using (var run = Start())
            using (var bob = new Peer(run, "Bob"))
            {
                int wrongNames = 0, wrongSlogans = 0, real = Me.resource_real;
                Env.ActionWrongSquadName += () => wrongNames++;
                Env.ActionWrongSquadSlogan += () => wrongSlogans++;

                // Too short: refused before anything is paid or sent (the field itself holds no more than the maximum).
                SquadWindow.InputNameCreateSquad.text = "ab";
                SquadWindow.CreateSquad();
                Assert.Equal(1, wrongNames);
                Assert.Equal(real, Me.resource_real);
                Press<MsgInfo>(run); // the window that says so

                // A name another squad has: result 262, the "name exists" window, no squad.
                bob.Ask("createSquad", ("name", "Bears"), ("type", "open"));
                SquadWindow.InputNameCreateSquad.text = "Bears";
                SquadWindow.CreateSquad();
                Press<MsgInfoFrontLoadingScreen>(run);
                Assert.False(Squads.IsHaveSquad());

                // Renaming to that name: result 277, shown with its number; the name stays.
                SquadWindow.InputNameCreateSquad.text = "Wolves";
                SquadWindow.CreateSquad();
                Assert.True(run.RunUntil(() => Squads.GetMySquadName() == "Wolves"));
                SquadWindow.InputSquadName.text = "Bears";
                SquadWindow.UpdateSquadName();
                MsgError error = null;
                Assert.True(run.RunUntil(() => (error = UnityEngine.Object.FindObjectOfType<MsgError>()) != null));
                Assert.Contains("277", error.ErrorText.text);
                Assert.Equal("Wolves", Squads.GetMySquadName());
                error.Button_Close();

                // The rename field takes one character over the maximum, which the rule refuses.
                SquadWindow.InputSquadName.text = new string('w', Settings.maxSquadNameLength + 1);
                SquadWindow.UpdateSquadName();
                Assert.Equal(2, wrongNames);
                Press<MsgInfo>(run);

                SquadWindow.InputSquadSlogan.text = new string('s', 51);
                SquadWindow.UpdateSquadSlogan();
                Assert.Equal(1, wrongSlogans);
                Assert.Equal(string.Empty, Squads.GetMySquadLobbyData().data.description);
            }
        }

        [Fact]
        public void PaidPublicMessageRefusedByTheServerThenForWantOfMoney()
        {
            using (var run = Start(p => { p["freeChatMessages"] = 0; p["nextFreeChatMessagesTime"] = Tomorrow; }))
            {
                var profile = LobbySceneManager.Instance.MyProfileContextController;
                profile.gameObject.SetActive(true);
                profile.SelectTabSubMenu(SubTabType.public_chat);
                Assert.True(run.RunUntil(() => Env.Chat.IsPublicChatActive()));

                // The server's record has no money left: result 257, shown with its number.
                run.Record.PutInt("resource_money", 0);
                run.Record.PutInt("resource_moneyBonus", 0);
                var view = Env.MainContext.MyProfileContextLobby;
                view.ChatMessage = "hello";
                profile.SendPublicChatMessage();
                MsgError error = null;
                Assert.True(run.RunUntil(() => (error = UnityEngine.Object.FindObjectOfType<MsgError>()) != null));
                Assert.Contains("257", error.ErrorText.text);

                // Once the player's money is spent: nothing is sent, the text stays for later.
                Env.Resources.DebitMoney(Env.Resources.GetCurrencyMoney(), true);
                view.ChatMessage = "hello again";
                profile.SendPublicChatMessage();
                Assert.Equal("hello again", view.ChatMessage);
            }
        }

        // ---- setup ----

        /// <summary>A refill time of free chat messages a day ahead (ms), so that none come back during a test.</summary>
        private static long Tomorrow => DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeMilliseconds();

        private static void Say(ClientRun run, MyProfileContextLobby view, MyProfileContextController profile, Peer listener, string text)
        {
            view.ChatMessage = " " + text + " ";
            profile.SendPublicChatMessage();
            Assert.True(run.RunUntil(() => listener.Last("publicMessageBroadcast")?.GetUtfString("text") == text));
        }

        /// <summary>The squad window's tabs for a member: fighters 0, chat 1, settings 2, join requests 3.</summary>
        private const int ChatTab = 1, RequestsTab = 3;

        /// <summary>The squad button: the squad state, and its window's object shown (as the scene's binding does).</summary>
        private static void OpenSquadWindow()
        {
            Env.MainContext.OnSquardWindowClick();
            SquadWindow.gameObject.SetActive(true);
        }

        private static void JoinFromView(ClientRun run, string squadId)
        {
            LobbySceneManager.Instance.ViewFoundSquad(squadId);
            Assert.True(run.RunUntil(() => Env.MainContext.CurrentState.State == StateTypeLobby.ViewSquadContextLobby));
            LobbySceneManager.Instance.ViewSquadContextController.JoinClan();
            Assert.True(run.RunUntil(() => Squads.GetMySquadLobbyData().data?.id == squadId));
        }

        /// <summary>Waits for the modal window of that type and presses its button.</summary>
        private static void Press<T>(ClientRun run, string button = "Button_Agree") where T : UnityEngine.Component
        {
            T window = null;
            Assert.True(run.RunUntil(() => (window = UnityEngine.Object.FindObjectOfType<T>()) != null), typeof(T).Name + " did not open; open: "
                + string.Join(",", UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>().Select(m => m.GetType().Name).Where(n => n.StartsWith("Msg"))));
            window.SendMessage(button);
        }

        /// <summary>The client in the lobby as a player of rank 4 (squads open at 3) with 1000 gold, the day's visit award
        /// window closed.</summary>
        private static ClientRun Start(Action<JObject> edit = null, Action<ClientRun> beforeLobby = null) =>
            new ClientRun(editPlayer: p => { p["level"] = 4; p["resource_real"] = 1000; edit?.Invoke(p); }, setup: beforeLobby).InLobby(true);
    }
}
