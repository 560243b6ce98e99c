// Stand-in for the game server's lobby services: daily quests, achievements, daily visit award, VIP and payments,
// ads, energy, tickets, tournaments, news, cup awards and other players' profiles. Answers with the keys the
// client's handlers read and keeps the player's record. A payment is credited only for a store receipt.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace StandInServer
{
    public sealed partial class Commands
    {
        private const int AwardAchievementNotFound = 284, AwardAchievementNotFinished = 285, AwardAchievementDone = 286;
        private const int AwardQuestNotFound = 287, AwardQuestDone = 289;
        private const int RestoreEnergyFull = 250, RestoreEnergyNotEnoughReal = 251;
        private const int PaymentUnknownPack = 303, PaymentValidationFailed = 307, TicketsNotEnoughReal = 322;
        private const long DayMs = 24L * 3600 * 1000;

        /// <summary>What the server keeps beside the customPlayer object: issued ad hashes, pending cup awards, news, the
        /// daily visit and VIP income days.</summary>
        public sealed class ServiceState
        {
            public readonly HashSet<string> AdHashes = new HashSet<string>();
            public readonly List<SFSObject> PendingAwards = new List<SFSObject>();
            public long LastVisitDay = -1, LastVipIncomeDay = -1;
            public bool CupAwardsGiven;
            public int VisitDayNumber;
        }

        private static readonly ConditionalWeakTable<PlayerRecord, ServiceState> States = new ConditionalWeakTable<PlayerRecord, ServiceState>();

        /// <summary>The record's service state (pending cup awards...).</summary>
        public static ServiceState StateOf(PlayerRecord p) => States.GetOrCreateValue(p);

        /// <summary>Cup awards (name = awards row id, leagueId, values [{type, count}], unlocks) each player is given once.</summary>
        public List<SFSObject> CupAwards { get; } = new List<SFSObject>();

        /// <summary>The news every player gets from getNews (id, version, text key, date in ms, parameters).</summary>
        public List<SFSObject> News { get; } = new List<SFSObject>();

        partial void RegisterLobbyServices()
        {
            var sync = Handlers["syncClient"];
            Handlers["syncClient"] = (s, p) =>
            {
                var reply = sync(s, p);
                s.Send("syncClient", reply);
                if (s.Player != null && s.Zone == GameServer.GameZone) PushDailies(s);
                return null;
            };
            Handlers["getDailyQuests"] = (s, p) => DailyQuests(s.Player.Data);
            Handlers["awardDailyQuest"] = (s, p) => AwardQuest(s.Player.Data, p.GetUtfString("qid"));
            Handlers["awardAchievement"] = (s, p) => AwardAchievement(s.Player.Data, p.GetUtfString("aid"));
            Handlers["enableDailyVisitAwards"] = (s, p) =>
            {
                s.Player.Data.PutBool("isDailyVisitAwardActive", true);
                s.Send("enableDailyVisitAwards", Ok());
                PushDailies(s);
                return null;
            };
            Handlers["executePayment"] = (s, p) => ExecutePayment(s.Player, p.GetUtfString("packId"), p.GetByteArray("receipt"));
            Handlers["subscriptionValidate"] = (s, p) =>
            {
                var r = Ok();
                r.PutBool("vip", s.Player.Data.GetBool("vipSubscription"));
                return r;
            };
            Handlers["adv"] = (s, p) => Adv(s, p.GetUtfString("done"), false);
            Handlers["advEnergy"] = (s, p) => Adv(s, p.GetUtfString("done"), true);
            Handlers["restoreEnergy"] = (s, p) => RestoreEnergy(s.Player.Data);
            Handlers["buyTicketsPackLobby"] = (s, p) => BuyTickets(s.Player.Data, p.GetInt("amount"));
            Handlers["buyTicketsPackBattle"] = (s, p) => BuyTickets(s.Player.Data, p.GetInt("amount"));
            Handlers["getPlayerGroup"] = (s, p) => Group(s, p.GetUtfString("tournamentId"), p.GetBool("actual"), false);
            Handlers["getSquadGroup"] = (s, p) => Group(s, p.GetUtfString("tournamentId"), p.GetBool("actual"), true);
            Handlers["getNews"] = (s, p) =>
            {
                var r = Ok();
                r.PutSFSArray("news", ArrayOf(News));
                return r;
            };
            Handlers["getAwards"] = (s, p) => GetAwards(s.Player);
            Handlers["getPlayer"] = (s, p) => GetPlayer(p.GetUtfString("uid"));
        }

        // ---- record helpers ----

        private static long Num(ISFSObject o, string key) => o.GetLong(key);
        private static void Add(SFSObject o, string key, long delta) => o.PutLong(key, o.GetLong(key) + delta);
        private static long NowSec => GameServer.NowMs / 1000;
        private static IEnumerable<ISFSObject> Items(ISFSArray a) => a == null ? Enumerable.Empty<ISFSObject>() : a.Cast<object>().OfType<ISFSObject>();
        private IEnumerable<ISFSObject> Balance(string table) => Items(_server.StaticBalance.GetSFSArray(table));
        private ISFSObject Setting(string section) => _server.StaticBalance.GetSFSObject("settings").GetSFSObject(section);

        private static SFSArray ArrayOf(IEnumerable<ISFSObject> items)
        {
            var a = SFSArray.NewInstance();
            foreach (var i in items) a.AddSFSObject(i);
            return a;
        }

        private static SFSObject WithId(string key, string id, SFSObject reply)
        {
            reply.PutUtfString(key, id ?? string.Empty);
            return reply;
        }

        // ---- daily quests and achievements ----

        // A new day's list: the first level of every quest chain active at 0; a list still within its deadline is kept.
        private ISFSObject DailyQuests(SFSObject player)
        {
            long deadline = Num(player, "dailyQuestsTimeout");
            if (deadline <= NowSec || Items(player.GetSFSArray("dailyQuests")).Count() == 0)
            {
                var quests = new List<ISFSObject>();
                foreach (var row in Balance("dailyQuests").Where(q => q.GetBool("active")))
                {
                    var q = new SFSObject();
                    q.PutUtfString("id", row.GetUtfString("id"));
                    q.PutInt("value", 0);
                    q.PutBool("isAwarded", false);
                    q.PutBool("isActive", row.GetInt("level") == 1);
                    quests.Add(q);
                }
                player.PutSFSArray("dailyQuests", ArrayOf(quests));
                deadline = (GameServer.NowMs / DayMs + 1) * DayMs / 1000;
                player.PutLong("dailyQuestsTimeout", deadline);
            }
            var r = Ok();
            r.PutSFSArray("dailyQuests", player.GetSFSArray("dailyQuests"));
            r.PutLong("dailyQuestsDeadline", deadline);
            return r;
        }

        private ISFSObject AwardQuest(SFSObject player, string qid)
        {
            var row = Balance("dailyQuests").FirstOrDefault(q => q.GetUtfString("id") == qid);
            var mine = Items(player.GetSFSArray("dailyQuests")).FirstOrDefault(q => q.GetUtfString("id") == qid);
            if (row == null || mine == null || !mine.GetBool("isActive")) return WithId("qid", qid, Error(AwardQuestNotFound));
            if (mine.GetBool("isAwarded")) return WithId("qid", qid, Error(AwardQuestDone));
            mine.PutBool("isAwarded", true);
            mine.PutBool("isActive", false);
            var next = Balance("dailyQuests").FirstOrDefault(q => q.GetUtfString("eventName") == row.GetUtfString("eventName") && q.GetInt("level") == row.GetInt("level") + 1);
            var nextMine = next == null ? null : Items(player.GetSFSArray("dailyQuests")).FirstOrDefault(q => q.GetUtfString("id") == next.GetUtfString("id"));
            nextMine?.PutBool("isActive", true);
            float scale = Balance("ranks").First(r => r.GetInt("lvl") == RankLevel(player)).GetFloat("battleMoneyMultiplier");
            Credit(player, QuestReward(row.GetInt("moneyReward"), scale), QuestReward(row.GetInt("realReward"), scale, true),
                QuestReward(row.GetInt("ticketsReward"), scale), QuestReward(row.GetInt("expReward"), scale));
            return WithId("qid", qid, Ok());
        }

        // The client's quest reward (QuestManager.GetRewardCount): scaled by the rank's battleMoneyMultiplier, then rounded to a
        // step of 10 or more (gold to the unit).
        private static int QuestReward(int value, float scale, bool gold = false)
        {
            float scaled = (float)Math.Round(value * scale, 2, MidpointRounding.AwayFromZero);
            int step = gold ? 1 : Math.Max((int)Math.Pow(10, scaled.ToString().Length - 4), 10);
            return (int)(Math.Round(scaled / step) * step);
        }

        // The achievement row must be the next level of its event and the record's count must reach the row's eventCount.
        private ISFSObject AwardAchievement(SFSObject player, string aid)
        {
            var row = Balance("achievements").FirstOrDefault(a => a.GetUtfString("id") == aid);
            if (row == null) return WithId("aid", aid, Error(AwardAchievementNotFound));
            var mine = Items(player.GetSFSArray("achievements")).FirstOrDefault(a => a.GetUtfString("eventId") == row.GetUtfString("eventId"));
            int level = mine == null ? 0 : mine.GetInt("level");
            if (row.GetInt("level") <= level) return WithId("aid", aid, Error(AwardAchievementDone));
            if (mine == null || row.GetInt("level") != level + 1 || mine.GetLong("value") < row.GetLong("eventCount"))
                return WithId("aid", aid, Error(AwardAchievementNotFinished));
            mine.PutInt("level", level + 1);
            Credit(player, row.GetInt("moneyReward"), row.GetInt("realReward"), row.GetInt("ticketsReward"), row.GetInt("expReward"));
            return WithId("aid", aid, Ok());
        }

        // The record's progress of an achievement's event where the server handles the action, as the client counts it
        // (AchievementManager.CustomEvent): a counter row adds the count, another keeps the best count.
        private void CountAchievement(SFSObject player, long count, params string[] eventIds)
        {
            if (player == null || count <= 0) return;
            foreach (string eventId in eventIds)
            {
                var row = Balance("achievements").FirstOrDefault(a => a.GetUtfString("eventId") == eventId);
                if (row == null) continue;
                var mine = Items(player.GetSFSArray("achievements")).FirstOrDefault(a => a.GetUtfString("eventId") == eventId);
                if (mine == null)
                {
                    mine = new SFSObject();
                    mine.PutUtfString("eventId", eventId);
                    mine.PutInt("level", 0);
                    player.GetSFSArray("achievements").AddSFSObject(mine);
                }
                long value = mine.GetLong("value");
                mine.PutLong("value", row.GetBool("isCounter") ? value + count : Math.Max(value, count));
            }
        }

        private static void Credit(SFSObject player, long money, long real, long tickets, long exp)
        {
            Add(player, "resource_moneyBonus", money);
            Add(player, "resource_realBonus", real);
            Add(player, "resource_tickets", tickets);
            Add(player, "resource_points", exp);
        }

        // ---- pushes at the start of a session: daily visit award, VIP income, subscription state ----

        private void PushDailies(Session s)
        {
            SFSObject player = s.Player.Data;
            ServiceState st = StateOf(s.Player);
            long today = GameServer.NowMs / DayMs;
            if (player.GetBool("isDailyVisitAwardActive") && st.LastVisitDay != today)
            {
                int days = Balance("dailyVisitAwards").Count();
                st.VisitDayNumber = st.LastVisitDay == today - 1 && days > 0 ? st.VisitDayNumber % days + 1 : 1;
                st.LastVisitDay = today;
                var award = Balance("dailyVisitAwards").FirstOrDefault(a => a.GetInt("dayNumber") == st.VisitDayNumber);
                if (award != null) Credit(player, award.GetInt("money"), award.GetInt("gold"), award.GetInt("tickets"), 0);
                var push = new SFSObject();
                push.PutInt("dayNumber", st.VisitDayNumber);
                s.Send("dailyVisitAward", push);
            }
            if (player.GetBool("vipSubscription"))
            {
                long end = Num(player, "vipEndTime") / 1000;
                if (end <= NowSec)
                {
                    player.PutBool("vipSubscription", false);
                    s.Send("subscriptionCanceled", new SFSObject());
                }
                else if (end - NowSec < DayMs / 1000) s.Send("subscriptionEnding", new SFSObject());
            }
            if (VipActive(player) && st.LastVipIncomeDay != today)
            {
                st.LastVipIncomeDay = today;
                ISFSObject vip = Setting("vip");
                var push = new SFSObject();
                push.PutInt("money", vip.GetInt("moneyDaily"));
                push.PutInt("real", vip.GetInt("realDaily"));
                push.PutInt("tickets", vip.GetInt("ticketsDaily"));
                CreditBought(player, push.GetInt("money"), push.GetInt("real"), push.GetInt("tickets"));
                s.Send("vipDailyIncome", push);
            }
        }

        // The record keeps vipStartTime/vipEndTime in ms, as customPlayer carries them (CustomPlayerDatas.SetTimersFromMillisToSeconds).
        private static bool VipActive(ISFSObject player) => player.GetBool("vipSubscription") || player.GetLong("vipEndTime") > GameServer.NowMs;

        // ---- payments: only a store receipt (the stand-in store gives one only when a test makes it pay) ----

        private ISFSObject ExecutePayment(PlayerRecord record, string packId, ByteArray receipt)
        {
            SFSObject player = record.Data;
            string text = receipt == null ? string.Empty : Encoding.UTF8.GetString(receipt.Bytes);
            var pack = Balance("inapps").FirstOrDefault(i => i.GetUtfString("id") == packId);
            var vip = Balance("vips").FirstOrDefault(v => v.GetUtfString("id") == packId);
            if (pack == null && vip == null) return Error(PaymentUnknownPack);
            string transaction = StoreTransaction(text);
            if (transaction == null || !_paidTransactions.Add(transaction)) return Error(PaymentValidationFailed);
            if (pack != null)
            {
                CreditBought(player, pack.GetInt("money"), pack.GetInt("real"), pack.GetInt("ticket"));
                CountAchievement(player, pack.GetInt("money"), "MONEYBUYER");
                CountAchievement(player, pack.GetInt("real"), "GOLDBUYER");
                CountAchievement(player, pack.GetInt("ticket"), "TICKETBUYER");
            }
            else
            {
                long from = Math.Max(GameServer.NowMs, Num(player, "vipEndTime"));
                player.PutLong("vipStartTime", GameServer.NowMs);
                player.PutLong("vipEndTime", from + vip.GetLong("durationDays") * DayMs);
                player.PutBool("vipSubscription", vip.GetBool("isSubscription"));
                player.PutUtfString("lastVipBought", packId);
                // The first day's income and the unlocks, as the client gives them at purchase (PlayerEntity.ApplyDailyVipAward).
                ISFSObject daily = Setting("vip");
                Credit(player, daily.GetInt("moneyDaily"), daily.GetInt("realDaily"), daily.GetInt("ticketsDaily"), 0);
                StateOf(record).LastVipIncomeDay = GameServer.NowMs / DayMs;
                foreach (string unlock in Strings(vip.GetSFSArray("unlocks"))) AddString(player, "unlocks", unlock);
                CountAchievement(player, 1, vip.GetInt("durationDays") == 30 ? "VIP30" : "VIP7");
            }
            var r = Ok();
            r.PutUtfString("packId", packId);
            r.PutUtfString("transactionID", transaction);
            r.PutUtfString("payload", text);
            return r;
        }

        // Money, gold and tickets the player bought (or the VIP's daily income): the main fields, as the client credits them.
        private static void CreditBought(SFSObject player, long money, long real, long tickets)
        {
            Add(player, "resource_money", money);
            Add(player, "resource_real", real);
            Add(player, "resource_tickets", tickets);
        }

        private readonly HashSet<string> _paidTransactions = new HashSet<string>();

        // The transaction of a receipt in the store's unified form {"Store": "StandInStore", "TransactionID": ...}; null for
        // anything else ("receipt dummy", an empty receipt...). Each transaction is paid once.
        private static string StoreTransaction(string receipt)
        {
            try
            {
                var json = Newtonsoft.Json.Linq.JObject.Parse(receipt);
                string id = (string)json["TransactionID"];
                return (string)json["Store"] == "StandInStore" && !string.IsNullOrEmpty(id) ? id : null;
            }
            catch (Exception) { return null; }
        }

        // ---- ads: the first request gets a one-time hash; sending it back after the ad grants the reward ----

        private ISFSObject Adv(Session s, string done, bool energy)
        {
            ServiceState st = StateOf(s.Player);
            var r = Ok();
            if (string.IsNullOrEmpty(done))
            {
                string hash = Guid.NewGuid().ToString("N");
                st.AdHashes.Add(hash);
                r.PutUtfString("go", hash);
                return r;
            }
            if (!st.AdHashes.Remove(done)) return Error(201);
            ISFSObject ads = Setting("advertisement");
            CountAchievement(s.Player.Data, 1, "CINEMADDICT");
            if (energy) Add(s.Player.Data, "resource_energy", ads.GetInt(VipActive(s.Player.Data) ? "energyRewardPremium" : "energyReward"));
            else Add(s.Player.Data, "resource_realBonus", ads.GetInt("goldCountRewardVideoAndroid"));
            r.PutUtfString("go", string.Empty);
            return r;
        }

        // ---- energy and tickets ----

        /// <summary>The record's energy now: one unit back every energyTimeout seconds since resource_energyTime, up to energyMax.</summary>
        public long EnergyNow(ISFSObject player)
        {
            ISFSObject lobby = Setting("lobby");
            long max = lobby.GetLong("energyMax"), energy = Num(player, "resource_energy"), since = Num(player, "resource_energyTime");
            if (energy >= max || since <= 0) return energy;
            return Math.Min(max, energy + (NowSec - since) / Math.Max(1, lobby.GetLong("energyTimeout")));
        }

        private ISFSObject RestoreEnergy(SFSObject player)
        {
            ISFSObject lobby = Setting("lobby");
            long missing = lobby.GetLong("energyMax") - EnergyNow(player);
            if (missing <= 0) return Error(RestoreEnergyFull);
            long price = missing * lobby.GetLong("energyRestoreRealPrice");
            if (!Spend(player, "resource_real", "resource_realBonus", price)) return Error(RestoreEnergyNotEnoughReal);
            player.PutLong("resource_energy", lobby.GetLong("energyMax"));
            player.PutLong("resource_energyTime", NowSec);
            CountAchievement(player, missing, "ENERGYBUYER");
            return Ok();
        }

        private ISFSObject BuyTickets(SFSObject player, int amount)
        {
            var pack = Items(Setting("tickets").GetSFSArray("items")).FirstOrDefault(i => i.GetInt("packAmount") == amount);
            if (pack == null) return Error(201);
            if (!Spend(player, "resource_real", "resource_realBonus", pack.GetLong("realPrice"))) return Error(TicketsNotEnoughReal);
            Add(player, "resource_tickets", amount);
            CountAchievement(player, amount, "TICKETBUYER");
            return Ok();
        }

        // ---- tournaments, cup awards, other players ----

        // The group of the tournament: the player's (or squad's) league and the players (or squads) of this server ranked by
        // skill rating. The running period (day, week from Monday, month; UTC) ends at endTime; the finished one (actual
        // false) holds the records made before the running one began, and has no group for a player made since.
        private ISFSObject Group(Session s, string tournamentId, bool actual, bool squads)
        {
            var balance = Balance("tournaments").FirstOrDefault(t => t.GetUtfString("id") == tournamentId);
            var r = Ok();
            if (balance == null || s.Player.Data.GetInt("level") < balance.GetInt("unlockLevel")) return r;
            DateTime start = DateTime.UtcNow.Date, end = start.AddDays(1);
            if (tournamentId.Contains("WEEK")) end = (start = start.AddDays(-(((int)start.DayOfWeek + 6) % 7))).AddDays(7);
            if (tournamentId.Contains("MONTH")) end = (start = start.AddDays(1 - start.Day)).AddMonths(1);
            long startSec = new DateTimeOffset(start).ToUnixTimeSeconds();
            List<PlayerRecord> players = _server.Players.Where(p => actual || p.Data.GetLong("createdAt") < startSec * 1000).ToList();
            if (!players.Contains(s.Player)) return r;
            SquadState mine = SquadStateOf(s.Player);
            long rating = !squads ? s.Player.Data.GetLong("skillRating") : mine == null ? 0 : SquadObject(mine).GetInt("skillRating");
            var league = Balance("leagues").Where(l => l.GetUtfString("scoring") == (squads ? "squad" : "player"))
                .OrderBy(l => l.GetLong("minRating")).LastOrDefault(l => l.GetLong("minRating") <= rating);
            var group = new SFSObject();
            group.PutUtfString("tournamentId", tournamentId);
            group.PutUtfString("leagueId", league?.GetUtfString("id") ?? string.Empty);
            group.PutInt("endTime", (int)(actual ? new DateTimeOffset(end).ToUnixTimeSeconds() : startSec));
            group.PutUtfString("state", actual ? "active" : "finished");
            r.PutSFSObject("group", group);
            if (squads)
            {
                var rows = players.Where(p => SquadStateOf(p) != null).GroupBy(SquadStateOf)
                    .Select(g => { var o = new SFSObject(); o.PutUtfString("squadId", g.Key.Id); o.PutUtfString("squadName", g.Key.Name); o.PutUtfString("squadAvatar", g.Key.Avatar); o.PutInt("score", g.Sum(p => p.Data.GetInt("skillRating"))); return (ISFSObject)o; });
                r.PutSFSArray("squads", ArrayOf(rows.OrderByDescending(o => o.GetInt("score"))));
            }
            else
            {
                int place = 0;
                var rows = players.OrderByDescending(p => p.Data.GetInt("skillRating")).Select(p =>
                {
                    var o = new SFSObject();
                    o.PutUtfString("accountId", p.Data.GetUtfString("id"));
                    o.PutUtfString("name", p.Data.GetUtfString("name"));
                    o.PutUtfString("avatar", p.Data.GetUtfString("avatar"));
                    o.PutUtfString("squadName", SquadStateOf(p)?.Name ?? string.Empty);
                    o.PutUtfString("squadAvatar", SquadStateOf(p)?.Avatar ?? string.Empty);
                    o.PutInt("level", p.Data.GetInt("level"));
                    o.PutInt("skillRating", p.Data.GetInt("skillRating"));
                    o.PutInt("score", p.Data.GetInt("skillRating"));
                    o.PutInt("placeIndex", place++);
                    return (ISFSObject)o;
                });
                r.PutSFSArray("players", ArrayOf(rows));
            }
            return r;
        }

        // Pending cup awards are handed out once and credited to the record.
        private ISFSObject GetAwards(PlayerRecord player)
        {
            ServiceState st = StateOf(player);
            if (!st.CupAwardsGiven) st.PendingAwards.AddRange(CupAwards);
            st.CupAwardsGiven = true;
            var list = st.PendingAwards.ToList();
            st.PendingAwards.Clear();
            foreach (var a in list)
                foreach (var v in Items(a.GetSFSArray("values")))
                    Add(player.Data, v.GetUtfString("type") == "gold" ? "resource_realBonus" : v.GetUtfString("type") == "tickets" ? "resource_tickets" : "resource_moneyBonus", v.GetInt("count"));
            foreach (var a in list)
                foreach (string u in Strings(a.GetSFSArray("unlocks"))) AddString(player.Data, "unlocks", u);
            var r = Ok();
            r.PutSFSArray("awards", ArrayOf(list));
            return r;
        }

        private ISFSObject GetPlayer(string uid)
        {
            PlayerRecord found;
            found = _server.Players.FirstOrDefault(p => p.Data.GetUtfString("id") == uid);
            if (found == null) return Error(201);
            var o = new SFSObject();
            foreach (var key in new[] { "sid", "version", "name", "banner", "avatar", "weaponActive", "armoryActive", "squad" })
                o.PutUtfString(key, found.Data.GetUtfString(key) ?? string.Empty);
            foreach (var key in new[] { "resource_points", "skillRating", "level", "pointsOnLevel" }) o.PutInt(key, found.Data.GetInt(key));
            o.PutLong("lastLevelUpTime", found.Data.GetLong("lastLevelUpTime"));
            o.PutInt("online", _server.IsOnline(found) ? 1 : 0);
            o.PutSFSArray("weapon", found.Data.GetSFSArray("weapon"));
            o.PutSFSArray("armory", found.Data.GetSFSArray("armory"));
            var r = Ok();
            r.PutSFSObject("player", o);
            return r;
        }
    }
}
