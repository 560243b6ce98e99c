using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;
using Game.Tests.Start;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
    // Battles from the lobby against the server stand-in in-process.
    [Collection("Engine")]
    public class BattleJobsTests : IDisposable
    {
        private ClientRun _run;

        private void ToLobby(Action<ClientRun> setup = null)
        {
            _run = new ClientRun();
            setup?.Invoke(_run);
            _run.InLobby();
            EngineLoop.FrameSleepMs = 0;   // Run below waits by the clock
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

        public void Dispose() => _run?.Dispose();

        private static IBattleModel Model => GameEnvironment.Instance.BattleModel;
        private static PlayerBattleModel Me => (PlayerBattleModel)Model.PlayerModel;
        private static List<IPrimitivePlayerModel> Bots => Model.GetPlayersModelsList().Where(p => p.GetId() < 0).ToList();

        // A deathmatch started from the lobby: the map loaded, the room joined, the players' data in.
        private void ToBattle(Action<ISFSObject> battleBalance = null)
        {
            ToLobby(r => battleBalance?.Invoke(r.Server.StaticBalance.GetSFSObject("settings").GetSFSObject("battle")));
            ShowBattleWindow();
            PressStart();
            Assert.True(Run(() => BattleSceneManager.Instance != null && BattleSceneManager.Instance.Ready && Bots.Count == 2), "battle");
        }

        // One shot through the fire button at a player's hit box, aimed up (the head on the server), level (the body) or
        // down (the legs) by aimY. Waits for the hit to come back.
        private static void Shoot(IPrimitivePlayerModel target, float aimY = 0f)
        {
            var scene = BattleSceneManager.Instance;
            var box = scene.GetHitBox(target.GetSpawnId()).transform.position;
            int hp = target.GetHp();
            Assert.True(Run(() => Me.IsShootAvailable()), "ready to shoot");   // the weapon's shot time or reload (and its recoil)
            scene.PlayerPrefabController.FPSCamera.transform.LookAt(box + new Vector3(0, aimY * 1.8f, 0));
            scene.ShotBegin();
            EngineLoop.Step();
            scene.ShotEnd();
            Assert.True(Run(() => target.GetHp() != hp), "hit");
        }

        // A shot at a bonus: the server gives it to this player and the map hides it.
        private static void ShootBonus(GameObject bonus)
        {
            int taker = 0;
            Model.ActionHitBonusBroadcast += h => taker = h.uid;
            Assert.True(Run(() => Me.IsShootAvailable()), "ready to shoot");
            BattleSceneManager.Instance.PlayerPrefabController.FPSCamera.transform.LookAt(bonus.transform.position);
            BattleSceneManager.Instance.ShotBegin();
            EngineLoop.Step();
            BattleSceneManager.Instance.ShotEnd();
            Assert.True(Run(() => taker == Me.GetId()), "bonus");
            Assert.False(bonus.activeSelf);
        }

        [Fact]
        public void StartDeathmatchFromTheLobbyJoinsTheRoomWithBotsAndSpendsTheMapsEnergy()
        {
            int loaded = 0;
            Application.LogCallback count = (message, stack, type) => { if (message == "Loading scene complete") loaded++; };
            Application.logMessageReceived += count;
            try { ToBattle(); }
            finally { Application.logMessageReceived -= count; }
            Assert.Equal(1, loaded);                                 // the map loader's success action, once
            Assert.Equal(BattleMode.DEATH_MATCH, Model.GetBattleMode());
            Assert.Equal("level_3", GameEnvironment.Instance.Battle.GetStartedMapName());
            Assert.Equal(1, Model.GetMapEnergyPrice());
            Assert.Equal(9, _run.Record.GetInt("resource_energy"));
            Assert.NotEqual(0, Me.GetSpawnId());
            Assert.Equal(3, Model.GetPlayersModelsList().Select(p => p.GetSpawnId()).Distinct().Count());
        }

        [Fact]
        public void ASquadBattleStartedByASquadMateIsJoinedFromTheJoinTab()
        {
            ToLobby(r => { r.Record.PutInt("level", 4); r.Record.PutInt("resource_real", 1000); });
            LobbySceneManager.Instance.SquadContextController.InputNameCreateSquad.text = "Wolves";
            LobbySceneManager.Instance.SquadContextController.CreateSquad();
            Assert.True(Run(() => !string.IsNullOrEmpty(GameEnvironment.Instance.Player.GetData().squad)), "squad");

            // The squad mate, a plain SmartFox client, joins the squad and starts a squad battle on level_3.
            using var mate = new Peer(_run, "Bob");
            mate.Ask("joinSquad", ("usid", GameEnvironment.Instance.Player.GetData().squad));
            mate.Ask("startBattle", ("level", "level_3"), ("mode", "squadmatch"));
            // The squad's notice of the battle brings it into the client's list of battles to join.
            Assert.True(Run(() => GameEnvironment.Instance.Squad.GetLiveSquadBattlesList().Count == 1), "squad battles");

            ShowBattleWindow().SelectTabSubMenu(InBattleTabState.Join, FingerGestures.SwipeDirection.None);
            // The join button shows once getSquadBattles' reply lists the battle.
            Assert.True(Run(() => LobbySceneManager.Instance.MainContext.InBattleContextLobby.IsShowBattonBattle), "join button");
            PressStart();
            Assert.True(Run(() => BattleSceneManager.Instance != null && BattleSceneManager.Instance.Ready && Bots.Count == 2), "joined");
            Assert.Equal(BattleMode.SQUAD_MATCH, Model.GetBattleMode());
            Assert.Equal("level_3", GameEnvironment.Instance.Battle.GetStartedMapName());
            Assert.Equal(9, _run.Record.GetInt("resource_energy"));   // the map's energy, paid on joining too
        }

        [Fact]
        public void ShotsAtABotHitItByBodyPartUntilItDies()
        {
            ToBattle();
            var bot = Bots[0];
            var damages = new List<int>();
            Model.ActionHitEnemyBroadcast += hits => damages.AddRange(hits.Where(h => h.targetModel == bot).Select(h => h.damage));
            GameEnvironment.Instance.NetProvider.RotateEvent(new Vector3(0, 10, 0));
            GameEnvironment.Instance.NetProvider.RotateTargetingEvent(bot.GetSpawnId(), Vector3.zero);
            Shoot(bot, 0.5f);                           // head: m16 25 + the record's damage upgrade 5, x headDamageScale 2
            Assert.Equal(40, bot.GetHp());
            Shoot(bot);                                 // body: 30
            Assert.Equal(10, bot.GetHp());
            Shoot(bot, -0.5f);                          // leg: 30 x 0.5
            Assert.True(bot.IsDead());
            Assert.Equal(1, Model.GetMyKills());
            Assert.Equal(new[] { 60, 30, 15 }, damages);   // the numbers the HUD shows

            // The map's bonus, up since the start, is taken by a shot at it.
            var bonus = BattleSceneManager.Instance.GetHitBoxDataList().Single(h => h.Type == SpawnPointType.bonus);
            var shown = bonus.transform.Find("Bonus").gameObject;
            Assert.True(shown.activeSelf);
            ShootBonus(shown);
        }

        [Fact]
        public void TakingOneBonusLeavesTheMapsOtherBonusUp()
        {
            ToLobby(r =>
            {
                // A second bonus point on level_3, off to the side of the first.
                var rooms = r.Server.StaticBalance.GetSFSArray("rooms");
                var level3 = Enumerable.Range(0, rooms.Size()).Select(rooms.GetSFSObject).Single(o => o.GetUtfString("roomId") == "level_3");
                var point = new SFSObject();
                point.PutInt("id", 6);
                point.PutUtfString("type", "bonus");
                point.PutUtfString("pos", "none");
                point.PutDouble("x", -30.0);
                point.PutDouble("y", 0.0);
                point.PutDouble("z", -6.0);
                point.PutInt("value", 50);
                level3.GetSFSArray("spawnPoints").AddSFSObject(point);
            });
            ShowBattleWindow();
            PressStart();
            Assert.True(Run(() => BattleSceneManager.Instance != null && BattleSceneManager.Instance.Ready && Bots.Count == 2), "battle");

            var bonuses = BattleSceneManager.Instance.GetHitBoxDataList().Where(h => h.Type == SpawnPointType.bonus).ToList();
            var taken = bonuses.Single(h => h.Id == 5).transform.Find("Bonus").gameObject;
            var other = bonuses.Single(h => h.Id == 6).transform.Find("Bonus").gameObject;
            Assert.True(Run(() => taken.activeSelf && other.activeSelf), "bonuses up");
            ShootBonus(taken);
            Assert.True(other.activeSelf);
        }

        [Fact]
        public void AbilitiesArePaidWithTicketsThenCoolDownForTheBalancesTime()
        {
            ToBattle(b =>
            {
                b.PutInt("grenadeUnlockLevel", 1);
                b.PutInt("positionUnlockLevel", 1);
                b.PutInt("nightVisionUnlockLevel", 1);
            });
            var cooldowns = new Dictionary<AbilityType, float>();
            Me.ActionStartAbilityCooldown += (type, time) => cooldowns[type] = time;

            int spawn = Me.GetSpawnId();
            foreach (var ability in new[] { AbilityType.ThrowGrenade, AbilityType.ChangePosition, AbilityType.NightVision })
            {
                // One at a time: the model takes a new one once idle again and the last one is answered.
                Assert.True(Run(() =>
                {
                    Me.SendUseAbility(ability);
                    return cooldowns.ContainsKey(ability);
                }), ability.ToString());
            }
            Assert.Equal(30f, cooldowns[AbilityType.ThrowGrenade]);
            Assert.Equal(45f, cooldowns[AbilityType.ChangePosition]);
            Assert.Equal(60f, cooldowns[AbilityType.NightVision]);
            Assert.NotEqual(spawn, Me.GetSpawnId());
            Assert.Equal(12 - 1 - 2 - 2, _run.Record.GetInt("resource_tickets"));
        }

        [Fact]
        public void ReviveSpendsTheBalancesTicketsAndRespawnsThePlayer()
        {
            ToBattle(b => b.PutInt("reviveTime", 600));
            while (!Me.IsDead()) Shoot(Bots.First(b => !b.IsDead()));  // each bot hit fires back
            int tickets = GameEnvironment.Instance.Resources.GetTickets();

            BattleSceneManager.Instance.playerController.ClickButtonRespawn();
            Assert.True(Run(() => !Me.IsDead()), "revive");
            Assert.Equal(tickets - 1, GameEnvironment.Instance.Resources.GetTickets());
            Assert.Equal(12 - 1, _run.Record.GetInt("resource_tickets"));
            Assert.Equal(100, Me.GetHp());
        }

        [Fact]
        public void RoundEndsOnTimeThenVoteAwardAndLeaveShowTheResultsInTheLobby()
        {
            ToBattle(b => b.PutInt("battleDuration", 3));
            int votedId = 0;
            bool over = false;
            Model.ActionGameOver += t => over = true;
            Model.ActionVote += votes => votedId = votes.Single().id;
            Shoot(Bots[0], 0.5f);
            Shoot(Bots[0], 0.5f);                                    // a head shot kill
            Assert.True(Run(() => over && GameEnvironment.Instance.AwardBattle.HasAwards()), "game over");
            var award = GameEnvironment.Instance.AwardBattle.GetAwardBattle();
            Assert.Equal(1, GameEnvironment.Instance.AwardBattle.GetAwardsCount());
            Assert.Equal(2, award.hits);
            Assert.Equal(1, award.killsHead);

            BattleSceneManager.Instance.MainPlayerContext.Button_TimerRepeat();   // the vote button
            Assert.True(Run(() => votedId == Me.GetId()), "vote");
            Assert.Equal(8, _run.Record.GetInt("resource_energy"));        // the new round's energy

            bool lobby = false;
            GameEnvironment.Instance.ActionStartLobby += () => lobby = true;
            BattleSceneManager.Instance.playerController.ClickButtonContinue();
            // Back in the lobby, the result window shows the battle's award.
            Assert.True(Run(() => lobby), "lobby again");
            var main = LobbySceneManager.Instance.MainContext;
            Assert.True(main.IsShowBattleResult);
            Assert.True(main.BattleResultContext.IsWin);
        }

        [Fact]
        public void ARoundWhosePointsReachTheNextRankHidesTheRepeatButton()
        {
            // Rank 2 (100) and 195 more: 5 short of rank 3 (300).
            ToLobby(r =>
            {
                r.Record.PutInt("pointsOnLevel", 195);
                r.Server.StaticBalance.GetSFSObject("settings").GetSFSObject("battle").PutInt("battleDuration", 3);
            });
            ShowBattleWindow();
            PressStart();
            Assert.True(Run(() => BattleSceneManager.Instance != null && BattleSceneManager.Instance.Ready && Bots.Count == 2), "battle");
            bool awarded = false;
            Model.ActionAwardBattle += a => awarded = true;
            Shoot(Bots[0], 0.5f);
            Shoot(Bots[0], 0.5f);                                    // a kill: the round's points pass 300
            Assert.True(Run(() => awarded), "award");
            Assert.False(BattleSceneManager.Instance.MainPlayerContext.IsShowButtonRepeat);
        }
    }
}
