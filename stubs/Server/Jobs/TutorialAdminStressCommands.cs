// Stand-in for the game server's tutorial, reporting, debug and admin commands: tutorial stages and steps, attribution
// and download time kept in the player's record; debug commands (outside Prod) that set or add a record value or wipe
// the player (disableBots is the battle jobs'); and the admin panel's commands (room "Admin", logins from
// data/admins.json) answered from the players' and squads' records. The old stress client's zone is served too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace StandInServer
{
    public sealed partial class Commands
    {
        /// <summary>The data file a wiped account starts again from: a new player, who goes through the tutorial.</summary>
        public const string NewPlayerFile = "newPlayer.json";

        private const int AccountNotFound = 1, BadValue = 2, NotAdmin = 3;

        // Admin changes to a squad's rating, added to the rating its members give it.
        private readonly Dictionary<string, int> _squadRatingBonus = new Dictionary<string, int>();

        // The admin panel's resource names → the record's keys.
        private static readonly Dictionary<string, string> AdminResources = new Dictionary<string, string>
        {
            { "money", "resource_money" }, { "real", "resource_real" }, { "token", "resource_tickets" },
            { "point", "resource_points" }, { "rating", "skillRating" },
        };

        partial void RegisterTutorialAdminStress()
        {
            _server.Zones.Add("BasicExamples"); // the old stress client (StressTestClient) logs in to its connect zone
            string admins = Path.Combine(_server.DataDir, "admins.json");
            if (File.Exists(admins))
                foreach (var a in JObject.Parse(File.ReadAllText(admins))) _server.Admins[a.Key] = (string)a.Value;

            // ---- tutorial and reports ----
            Handlers["trackTutorial"] = (s, p) =>
            {
                s.Player.Data.PutInt("tutorialStep", p.GetInt("step"));
                return Ok();
            };
            Handlers["trackTutorialStep"] = (s, p) =>
            {
                var step = new SFSObject();
                step.PutUtfString("step", p.GetUtfString("tutorialStep") ?? string.Empty);
                step.PutLong("time", GameServer.NowMs);
                List(s.Player.Data, "tutorialSteps").AddSFSObject(step);
                return Ok();
            };
            Handlers["trackAttribution"] = (s, p) =>
            {
                var a = new SFSObject();
                foreach (string key in new[] { "ad_id", "st1", "st2", "st3" }) a.PutUtfString(key, p.GetUtfString(key) ?? string.Empty);
                s.Player.Data.PutSFSObject("attribution", a);
                return Ok();
            };
            Handlers["reportDownloadTime"] = (s, p) =>
            {
                s.Player.Data.PutInt("downloadTime", p.GetInt("time"));
                s.Player.Data.PutUtfString("downloadIp", p.GetUtfString("ip") ?? string.Empty);
                return null;
            };

            // ---- debug commands: debugCommand sets a record value (arg1 key, arg2 value), debugCommand2 adds to a number ----
            Handlers["debugCommand"] = (s, p) => SetValue(s.Player.Data, p.GetUtfString("arg1"), p.GetUtfString("arg2"), false);
            Handlers["debugCommand2"] = (s, p) => SetValue(s.Player.Data, p.GetUtfString("arg1"), p.GetUtfString("arg2"), true);
            Handlers["wipePlayer"] = (s, p) =>
            {
                Restart(s.Player, NewPlayerFile, false);
                return null;
            };

            // ---- admin panel ----
            Admin("adminGetAccount", (s, p) => GetAccounts(p.GetUtfString("accId")));
            Admin("adminChangeResource", (s, p) => ChangeResource(Account(p.GetUtfString("accUid")), p.GetUtfString("resName"), p.GetInt("value")));
            Admin("adminWipeAccount", (s, p) => Restart(Account(p.GetUtfString("accUid")), NewPlayerFile, false));
            Admin("adminResetAccount", (s, p) => Restart(Account(p.GetUtfString("accUid")), _server.PlayerFile, true));
            Admin("adminGetSquad", (s, p) => AdminGetSquad(p.GetUtfString("squadId"), p.GetUtfString("squadName")));
            Admin("adminKickSquadPlayer", (s, p) => AdminKick(Account(p.GetUtfString("accUid"))));
            Admin("adminChangeSquadCommander", (s, p) => AdminCommander(Account(p.GetUtfString("accUid"))));
            Admin("adminChangeSquadName", (s, p) => AdminSquad(p.GetUtfString("squadId"), q =>
            {
                string name = p.GetUtfString("squadName");
                if (!NameValid(name)) return 264;
                if (NameTaken(name) && !string.Equals(q.Name, name, StringComparison.OrdinalIgnoreCase)) return 262;
                q.Name = name;
                return 0;
            }));
            Admin("adminChangeSquadDesc", (s, p) => AdminSquad(p.GetUtfString("squadId"), q =>
            {
                q.Description = p.GetUtfString("squadDesc") ?? string.Empty;
                return 0;
            }));
            Admin("adminChangeSquadResource", (s, p) => AdminSquad(p.GetUtfString("squadId"), q =>
            {
                if (p.GetUtfString("resName") != "rating") return BadValue;
                _squadRatingBonus[q.Id] = (_squadRatingBonus.TryGetValue(q.Id, out int b) ? b : 0) + p.GetInt("value");
                return 0;
            }));
            // The reply to requestAnalytics arrives as adminAnalytics.
            Admin("requestAnalytics", (s, p) =>
            {
                s.Send("adminAnalytics", Analytics(p.GetLong("registerAfter"), p.GetLong("registerBefore"), p.GetLong("lastLogin"), p.GetUtfString("currency")));
                return null;
            });
        }

        // Admin commands are answered only in room "Admin" (an admin login); anything else gets NotAdmin.
        private void Admin(string cmd, Func<Session, ISFSObject, ISFSObject> handler) =>
            Handlers[cmd] = (s, p) => s.Room?.Name == GameServer.AdminRoom && s.Player == null ? handler(s, p) : Error(NotAdmin);

        private static ISFSArray List(SFSObject data, string key)
        {
            ISFSArray list = data.GetSFSArray(key);
            if (list == null) data.PutSFSArray(key, list = new SFSArray());
            return list;
        }

        // Sets (or adds to) an existing record value, parsed as the type it holds; unknown keys and bad values are refused.
        private static ISFSObject SetValue(SFSObject data, string key, string value, bool add)
        {
            SFSDataWrapper old = key == null ? null : data.GetData(key);
            if (old == null || value == null) return Error(BadValue);
            switch ((SFSDataType)old.Type)
            {
                case SFSDataType.INT:
                case SFSDataType.LONG:
                    if (!long.TryParse(value, out long n)) return Error(BadValue);
                    long v = add ? Convert.ToInt64(old.Data) + n : n;
                    if ((SFSDataType)old.Type == SFSDataType.INT) data.PutInt(key, (int)v);
                    else data.PutLong(key, v);
                    return Ok();
                case SFSDataType.BOOL when !add:
                    if (!bool.TryParse(value, out bool b)) return Error(BadValue);
                    data.PutBool(key, b);
                    return Ok();
                case SFSDataType.UTF_STRING when !add:
                    data.PutUtfString(key, value);
                    return Ok();
                default:
                    return Error(BadValue);
            }
        }

        // Starts the record again from a data file, keeping its id (and, if asked, its name); the player's clients are
        // disconnected so that they log in to the new record.
        private ISFSObject Restart(PlayerRecord r, string file, bool keepName)
        {
            if (r == null) return Error(AccountNotFound);
            SFSObject fresh = _server.LoadObject(file);
            string id = IdOf(r), name = r.Data.GetUtfString("name");
            foreach (string key in fresh.GetKeys()) Copy(fresh.GetData(key), r.Data, key);
            if (r.Data.ContainsKey("tutorialSteps")) r.Data.PutSFSArray("tutorialSteps", new SFSArray());
            r.Data.PutUtfString("id", id);
            string newName = keepName ? name : fresh.GetUtfString("name");
            r.Data.PutUtfString("name", string.IsNullOrEmpty(newName) ? r.Login : newName);
            r.Data.PutLong("createdAt", GameServer.NowMs);
            SquadState q = SquadStateOf(r);
            if (q != null) RemoveMember(q, r);
            foreach (Session x in Online(r)) x.Close();
            return Ok();
        }

        private static void Copy(SFSDataWrapper w, SFSObject to, string key)
        {
            switch ((SFSDataType)w.Type)
            {
                case SFSDataType.BOOL: to.PutBool(key, (bool)w.Data); break;
                case SFSDataType.INT: to.PutInt(key, Convert.ToInt32(w.Data)); break;
                case SFSDataType.LONG: to.PutLong(key, Convert.ToInt64(w.Data)); break;
                case SFSDataType.FLOAT: to.PutFloat(key, Convert.ToSingle(w.Data)); break;
                case SFSDataType.DOUBLE: to.PutDouble(key, Convert.ToDouble(w.Data)); break;
                case SFSDataType.UTF_STRING: to.PutUtfString(key, (string)w.Data); break;
                case SFSDataType.SFS_OBJECT: to.PutSFSObject(key, (ISFSObject)w.Data); break;
                case SFSDataType.SFS_ARRAY: to.PutSFSArray(key, (ISFSArray)w.Data); break;
                default: to.PutUtfString(key, null); break;
            }
        }

        // ---- admin: accounts ----

        // The device id the panel shows and loads by: "dev:<PLATFORM>:<login>".
        private static string DevId(PlayerRecord r) =>
            "dev:" + (r.Data.GetUtfString("login_platform") ?? string.Empty).ToUpperInvariant() + ":" + r.Login;

        // An account named by its id, or by ":<PLATFORM>:<device id>".
        private static bool Names(PlayerRecord r, string uid) => IdOf(r) == uid || uid.StartsWith(":") && DevId(r).EndsWith(uid);

        private PlayerRecord Account(string uid) => string.IsNullOrEmpty(uid) ? null : _server.Players.FirstOrDefault(r => Names(r, uid));

        // A full id or device id loads that account; a shorter text finds every account whose id starts with it.
        private ISFSObject GetAccounts(string text)
        {
            if (string.IsNullOrEmpty(text)) return Error(AccountNotFound);
            var found = _server.Players.Where(r => Names(r, text)).ToList();
            if (found.Count == 0) found = _server.Players.Where(r => IdOf(r).StartsWith(text)).ToList();
            if (found.Count == 0) return Error(AccountNotFound);
            var accounts = new SFSArray();
            foreach (PlayerRecord r in found)
            {
                var a = new SFSObject();
                foreach (string key in r.Data.GetKeys().Where(k => Listed(r.Data, k))) Copy(r.Data.GetData(key), a, key);
                a.PutUtfString("devId", DevId(r));
                a.PutBool("isOnline", Online(r).Any());
                accounts.AddSFSObject(a);
            }
            SFSObject reply = Ok();
            reply.PutSFSArray("accounts", accounts);
            return reply;
        }

        // The account view lists the record's values but nulls, and its lists of objects (and "unlocks", of names).
        private static bool Listed(SFSObject data, string key)
        {
            SFSDataWrapper w = data.GetData(key);
            if (w.Data == null) return false;
            if ((SFSDataType)w.Type != SFSDataType.SFS_ARRAY || key == "unlocks") return true;
            var list = (ISFSArray)w.Data;
            return Enumerable.Range(0, list.Size()).All(i => list.GetElementAt(i) is ISFSObject);
        }

        private static ISFSObject ChangeResource(PlayerRecord r, string resName, int value)
        {
            if (r == null) return Error(AccountNotFound);
            if (resName == null || !AdminResources.TryGetValue(resName, out string key)) return Error(BadValue);
            long now = r.Data.GetLong(key) + value;
            if (now < 0) return Error(BadValue);
            r.Data.PutInt(key, (int)now);
            return Ok();
        }

        // ---- admin: squads (the squads' records of SquadCommands) ----

        private ISFSObject AdminGetSquad(string id, string name)
        {
            SquadState q = !string.IsNullOrEmpty(id) ? (_squads.TryGetValue(id, out var byId) ? byId : null)
                : _squads.Values.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (q == null) return Error(SquadNotFound);
            ISFSObject reply = GetSquad(q.Id);
            ISFSObject squad = reply.GetSFSObject("squad");
            if (_squadRatingBonus.TryGetValue(q.Id, out int bonus)) squad.PutInt("skillRating", squad.GetInt("skillRating") + bonus);
            return reply;
        }

        private ISFSObject AdminKick(PlayerRecord r)
        {
            if (r == null) return Error(SquadPlayerNotFound);
            SquadState q = SquadStateOf(r);
            if (q == null) return Error(PlayerNotInSquad);
            RemoveMember(q, r);
            Push(r, "kickYouFromSquads", new SFSObject());
            return Ok();
        }

        private ISFSObject AdminCommander(PlayerRecord r)
        {
            if (r == null) return Error(SquadPlayerNotFound);
            SquadState q = SquadStateOf(r);
            if (q == null) return Error(PlayerNotInSquad);
            q.Commander = r;
            return Ok();
        }

        private ISFSObject AdminSquad(string id, Func<SquadState, int> change) =>
            id == null || !_squads.TryGetValue(id, out SquadState q) ? Error(SquadNotFound) : Error(change(q));

        // ---- admin: currency analytics ----

        // The average of the currency over the players registered between the two dates (ms) who logged in since the
        // third; currencies are AnalyticsCurrencyType's names (money, real, moneyBonus, realBonus).
        private SFSObject Analytics(long after, long before, long lastLogin, string currency)
        {
            string key = "resource_" + currency;
            if (currency == null || !new[] { "money", "real", "moneyBonus", "realBonus" }.Contains(currency))
                return Error(BadValue);
            var values = _server.Players
                .Where(r => r.Data.GetLong("createdAt") >= after && r.Data.GetLong("createdAt") <= before && r.Data.GetLong("login_last") >= lastLogin)
                .Select(r => (double)r.Data.GetLong(key)).ToList();
            SFSObject reply = Ok();
            reply.PutDouble("sum", values.Count == 0 ? 0 : values.Average());
            return reply;
        }
    }
}
