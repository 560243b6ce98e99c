// Stand-in for the game server's squad and chat commands: squads (members, commander, join requests, chat) kept in
// memory across players, the public chat of the "Public Chat" room, and the pushes that go with them. Prices,
// lengths and intervals come from staticBalance settings (squad, lobby); error results are the client's
// ServerErrorsType/SystemServerErrors codes.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace StandInServer
{
    public sealed partial class Commands
    {
        private const int SquadNotFound = 10000, SquadPlayerNotFound = 10006, PlayerNotInSquad = 10005;
        private const int PublicHistory = 50, SquadHistory = 100;

        private sealed class SquadState
        {
            public string Id, Name, Type = "open", Description = string.Empty;
            public int Capacity;
            public long CreatedAt, TypeSetAt;
            public bool ClosedTypeBought;
            private PlayerRecord _commander;

            /// <summary>What the emblem jobs read and change (LobbyItemCommands): "avatar", "avatars" [{id}], "commander".</summary>
            public readonly SFSObject Emblems = new SFSObject();

            public string Avatar => Emblems.GetUtfString("avatar") ?? string.Empty;

            public PlayerRecord Commander
            {
                get => _commander;
                set
                {
                    _commander = value;
                    Emblems.PutUtfString("commander", IdOf(value));
                }
            }

            public readonly List<PlayerRecord> Members = new List<PlayerRecord>();
            public readonly List<PlayerRecord> Requests = new List<PlayerRecord>();
            public readonly List<SFSObject> Messages = new List<SFSObject>();
        }

        private readonly Dictionary<string, SquadState> _squads = new Dictionary<string, SquadState>();
        private readonly Dictionary<PlayerRecord, long> _appliedAt = new Dictionary<PlayerRecord, long>();
        private readonly List<SFSObject> _publicMessages = new List<SFSObject>();
        private int _nextSquadId;

        partial void RegisterSquadsAndChat()
        {
            On("createSquad", CreateSquad);
            On("updateSquadName", (s, p) => Rename(s.Player, p.GetUtfString("uname")));
            On("updateSquadInfo", (s, p) => UpdateInfo(s.Player, p.GetUtfString("sdesk")));
            On("increaseSquad", (s, p) => Increase(s.Player));
            On("updateSquadType", (s, p) => UpdateType(s.Player, p.GetUtfString("utype")));
            On("findSquad", (s, p) => FindSquadByName(p.GetUtfString("name")));
            On("suggestSquads", (s, p) => SuggestSquads(s.Player));
            On("getSquad", (s, p) => GetSquad(p.GetUtfString("usid")));
            On("joinSquad", (s, p) => JoinSquad(s.Player, p.GetUtfString("usid")));
            On("leaveSquad", (s, p) => LeaveSquad(s.Player));
            On("kickSquad", (s, p) => KickSquad(s.Player, p.GetUtfString("duuid")));
            On("applyToJoinSquad", (s, p) => ApplyToJoin(s.Player, p.GetUtfString("squadId")));
            On("getSquadJoinRequests", (s, p) => JoinRequests(s.Player));
            On("acceptSquadJoin", (s, p) => Respond(s.Player, p.GetUtfString("accountId"), true));
            On("declineSquadJoin", (s, p) => Respond(s.Player, p.GetUtfString("accountId"), false));
            On("declineAllSquadJoin", (s, p) => DeclineAll(s.Player));
            On("checkSquadJoinRequest", (s, p) => CheckJoinRequest(s.Player));
            On("sendSquadMessage", (s, p) => SendSquadMessage(s.Player, p.GetUtfString("msg")));
            On("getSquadMessages", (s, p) => SquadMessages(s.Player));
            On("startPublicMessaging", StartPublicMessaging);
            On("sendPublicMessage", (s, p) => SendPublicMessage(s, p.GetUtfString("msg")));
            On("stopPublicMessaging", StopPublicMessaging);
        }

        private void On(string cmd, Func<Session, ISFSObject, ISFSObject> handler) => Handlers[cmd] = handler;

        // ---- squads ----

        private ISFSObject CreateSquad(Session s, ISFSObject p)
        {
            PlayerRecord me = s.Player;
            string name = p.GetUtfString("name");
            string id = "squad_" + (_nextSquadId + 1);
            int code = SquadStateOf(me) != null ? 290
                : !NameValid(name) ? 264
                : NameTaken(name) ? 262
                : !Spend(me.Data, "resource_real", "resource_realBonus", SquadSetting("createPrice")) ? 261 : 0;
            SFSObject reply = Error(code);
            reply.PutUtfString("usid", code == 0 ? id : string.Empty);
            if (code != 0) return reply;

            _nextSquadId++;
            var q = new SquadState
            {
                Id = id, Name = name, Type = p.GetUtfString("type") == "closed" ? "closed" : "open", Commander = me,
                Capacity = SquadSetting("maxSize") / 2, CreatedAt = GameServer.NowMs,
            };
            string emblem = FirstEmblem();
            var owned = new SFSArray();
            var first = new SFSObject();
            first.PutUtfString("id", emblem);
            owned.AddSFSObject(first);
            q.Emblems.PutUtfString("avatar", emblem);
            q.Emblems.PutSFSArray("avatars", owned);
            q.Members.Add(me);
            _squads[id] = q;
            WithdrawRequest(me);
            me.Data.PutUtfString("squad", id);
            CountAchievement(me.Data, 1, "CREATESQUAD", "JOINSQUAD");
            return reply;
        }

        private ISFSObject Rename(PlayerRecord me, string name)
        {
            SquadState q = SquadStateOf(me);
            if (q == null) return Error(PlayerNotInSquad);
            if (q.Commander != me) return Error(278);
            if (!NameValid(name)) return Error(276);
            if (name == q.Name) return Error(328);
            if (NameTaken(name)) return Error(277);
            if (!Spend(me.Data, "resource_real", "resource_realBonus", SquadSetting("renamePrice"))) return Error(279);
            q.Name = name;
            Notice(q, "TK_SQUAD_RENAMED", me);
            return Ok();
        }

        private ISFSObject UpdateInfo(PlayerRecord me, string text)
        {
            SquadState q = SquadStateOf(me);
            if (q == null) return Error(PlayerNotInSquad);
            if (q.Commander != me) return Error(293);
            if (text == null || text.Length < 3 || text.Length > 50) return Error(294);
            q.Description = text;
            return Ok();
        }

        // The client adds the capacity step when the squad's TK_SQUAD_INCREASED notice arrives.
        private ISFSObject Increase(PlayerRecord me)
        {
            SquadState q = SquadStateOf(me);
            if (q == null) return Error(PlayerNotInSquad);
            if (q.Commander != me) return Error(274);
            if (q.Capacity >= SquadSetting("maxSize")) return Error(273);
            if (!Spend(me.Data, "resource_real", "resource_realBonus", SquadSetting("increaseSizePrice"))) return Error(275);
            q.Capacity = Math.Min(q.Capacity + SquadSetting("increaseSizeAmount"), SquadSetting("maxSize"));
            Notice(q, "TK_SQUAD_INCREASED");
            CountAchievement(me.Data, 1, "EXTENDSQUAD");
            return Ok();
        }

        // "closed" is bought once (closedTypePrice); the type changes at most once per typeSetInterval seconds.
        private ISFSObject UpdateType(PlayerRecord me, string type)
        {
            SquadState q = SquadStateOf(me);
            if (q == null) return Error(PlayerNotInSquad);
            if (q.Commander != me) return Error(293);
            if (type != "open" && type != "closed") return Error(10010);
            if (q.TypeSetAt > 0 && GameServer.NowMs < q.TypeSetAt + SquadSetting("typeSetInterval") * 1000L) return Error(429);
            if (type == "closed" && !q.ClosedTypeBought)
            {
                // The client has no code of its own for this; the squad's other not-enough-gold one.
                if (!Spend(me.Data, "resource_real", "resource_realBonus", SquadSetting("closedTypePrice"))) return Error(275);
                q.ClosedTypeBought = true;
            }
            q.Type = type;
            q.TypeSetAt = GameServer.NowMs;
            Notice(q, "TK_SQUAD_TYPE_CHANGED");
            return Ok();
        }

        private ISFSObject FindSquadByName(string name)
        {
            SquadState q = _squads.Values.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            if (q == null) return Error(SquadNotFound);
            SFSObject reply = Ok();
            reply.PutSFSObject("squad", SquadObject(q));
            return reply;
        }

        // Squads with a free place, the player's own left out, open ones first.
        private ISFSObject SuggestSquads(PlayerRecord me)
        {
            var list = new SFSArray();
            foreach (SquadState q in _squads.Values.Where(x => x.Members.Count < x.Capacity && !x.Members.Contains(me))
                         .OrderBy(x => x.Type == "open" ? 0 : 1).ThenByDescending(x => x.Members.Count).Take(10))
            {
                var o = new SFSObject();
                o.PutUtfString("id", q.Id);
                o.PutUtfString("name", q.Name);
                o.PutUtfString("avatar", q.Avatar);
                o.PutLong("createdAt", q.CreatedAt);
                o.PutInt("members", q.Members.Count);
                o.PutInt("capacity", q.Capacity);
                list.AddSFSObject(o);
            }
            SFSObject reply = Ok();
            reply.PutSFSArray("squads", list);
            return reply;
        }

        private ISFSObject GetSquad(string id)
        {
            if (id == null || !_squads.TryGetValue(id, out SquadState q)) return Error(SquadNotFound);
            var users = new SFSArray();
            foreach (PlayerRecord m in q.Members) users.AddSFSObject(MemberObject(q, m));
            SFSObject reply = Ok();
            reply.PutSFSObject("squad", SquadObject(q));
            reply.PutSFSArray("users", users);
            return reply;
        }

        private ISFSObject JoinSquad(PlayerRecord me, string id)
        {
            if (id == null || !_squads.TryGetValue(id, out SquadState q)) return Error(SquadNotFound);
            if (SquadStateOf(me) != null) return Error(290);
            if (q.Type != "open") return Error(393);
            if (q.Members.Count >= q.Capacity) return Error(291);
            AddMember(q, me);
            return Ok();
        }

        // A commander who leaves hands the squad to the longest-standing member; the last one out closes it.
        private ISFSObject LeaveSquad(PlayerRecord me)
        {
            SquadState q = SquadStateOf(me);
            if (q == null) return Error(292);
            RemoveMember(q, me);
            return Ok();
        }

        private ISFSObject KickSquad(PlayerRecord me, string targetId)
        {
            SquadState q = SquadStateOf(me);
            if (q == null) return Error(PlayerNotInSquad);
            if (q.Commander != me) return Error(310);
            if (targetId == IdOf(me)) return Error(312);
            PlayerRecord target = q.Members.FirstOrDefault(m => IdOf(m) == targetId);
            if (target == null) return Error(SquadPlayerNotFound);
            RemoveMember(q, target);
            Push(target, "kickYouFromSquads", new SFSObject());
            return Ok();
        }

        // ---- join requests ----

        // One pending request a player: a new one replaces the old; at most one per joinRequestSetInterval seconds.
        private ISFSObject ApplyToJoin(PlayerRecord me, string id)
        {
            if (id == null || !_squads.TryGetValue(id, out SquadState q)) return Error(SquadNotFound);
            if (SquadStateOf(me) != null) return Error(290);
            if (q.Members.Count >= q.Capacity) return Error(291);
            if (_appliedAt.TryGetValue(me, out long at) && GameServer.NowMs < at + SquadSetting("joinRequestSetInterval") * 1000L)
                return Error(395);
            WithdrawRequest(me);
            q.Requests.Add(me);
            _appliedAt[me] = GameServer.NowMs;
            SetRequest(me, q.Id, q.Name);
            Push(q.Commander, "notifyJoinSquadRequest", new SFSObject());
            return Ok();
        }

        // Every member sees the requests (the client shows the accept/decline buttons to the commander only).
        private ISFSObject JoinRequests(PlayerRecord me)
        {
            SquadState q = SquadStateOf(me);
            var list = new SFSArray();
            int code = q == null ? PlayerNotInSquad : 0;
            if (code == 0)
                foreach (PlayerRecord r in q.Requests)
                {
                    var o = new SFSObject();
                    o.PutUtfString("accountId", IdOf(r));
                    o.PutUtfString("name", r.Data.GetUtfString("name") ?? string.Empty);
                    o.PutUtfString("avatar", r.Data.GetUtfString("avatar") ?? string.Empty);
                    o.PutInt("level", r.Data.GetInt("level"));
                    o.PutInt("elo", r.Data.GetInt("skillRating"));
                    list.AddSFSObject(o);
                }
            SFSObject reply = Error(code);
            reply.PutSFSArray("list", list);
            return reply;
        }

        // The applicant keeps the request's id in its record until checkSquadJoinRequest reads the outcome.
        private ISFSObject Respond(PlayerRecord me, string accountId, bool accept)
        {
            SquadState q = SquadStateOf(me);
            if (q == null) return Error(PlayerNotInSquad);
            if (q.Commander != me) return Error(310);
            PlayerRecord applicant = q.Requests.FirstOrDefault(r => IdOf(r) == accountId);
            if (applicant == null) return Error(393);
            q.Requests.Remove(applicant);
            if (accept && SquadStateOf(applicant) != null) return Error(290);
            if (accept && q.Members.Count >= q.Capacity) return Error(291);
            if (accept) AddMember(q, applicant, false);
            var push = new SFSObject();
            push.PutBool("status", accept);
            Push(applicant, "respondToSquadJoinRequest", push);
            return Ok();
        }

        private ISFSObject DeclineAll(PlayerRecord me)
        {
            SquadState q = SquadStateOf(me);
            if (q == null) return Error(PlayerNotInSquad);
            if (q.Commander != me) return Error(310);
            foreach (PlayerRecord r in q.Requests.ToList()) Respond(me, IdOf(r), false);
            return Ok();
        }

        private ISFSObject CheckJoinRequest(PlayerRecord me)
        {
            ISFSArray requests = me.Data.GetSFSArray("squadJoinRequest");
            string id = requests != null && requests.Size() > 0 ? requests.GetSFSObject(0).GetUtfString("id") : null;
            string status = "FAIL";
            if (!string.IsNullOrEmpty(id) && me.Data.GetUtfString("squad") == id) status = "SUCCESS";
            else if (id != null && _squads.TryGetValue(id, out SquadState q) && q.Requests.Contains(me)) status = "WAIT";
            if (status != "WAIT") SetRequest(me, string.Empty, string.Empty);
            SFSObject reply = Ok();
            reply.PutUtfString("status", status);
            return reply;
        }

        // ---- squad chat ----

        private ISFSObject SendSquadMessage(PlayerRecord me, string text)
        {
            SquadState q = SquadStateOf(me);
            if (q == null) return Error(259);
            if (string.IsNullOrEmpty(text) || text.Length > LobbySetting("chatMessageLength")) return Error(260);
            SquadBroadcast(q, Message(me, text));
            return Ok();
        }

        private ISFSObject SquadMessages(PlayerRecord me)
        {
            SquadState q = SquadStateOf(me);
            if (q == null) return Error(258);
            var msgs = new SFSArray();
            foreach (SFSObject m in q.Messages) msgs.AddSFSObject(m);
            SFSObject reply = Ok();
            reply.PutSFSArray("msgs", msgs);
            return reply;
        }

        // ---- public chat ----

        // The reply carries the room's history and how many are in it; then the user moves into the room.
        private ISFSObject StartPublicMessaging(Session s, ISFSObject p)
        {
            if (s.Room?.Name == GameServer.PublicChatRoom) return Error(254);
            ServerRoom room = _server.GetOrCreateRoom(GameServer.PublicChatRoom, "default", false);
            SFSObject reply = Ok();
            reply.PutInt("online", room.Users.Count + 1);
            var msgs = new SFSArray();
            foreach (SFSObject m in _publicMessages) msgs.AddSFSObject(m);
            reply.PutSFSArray("msgs", msgs);
            s.Send("startPublicMessaging", reply);
            _server.Join(s, room);
            return null;
        }

        private ISFSObject StopPublicMessaging(Session s, ISFSObject p) =>
            s.Room?.Name != GameServer.PublicChatRoom ? Error(255) : ReplyThenJoin(s, "stopPublicMessaging", GameServer.LobbyRoom);

        // A free message while any are left (chatMessageFreeCount comes back at the refill time), else chatMessagePrice money.
        private ISFSObject SendPublicMessage(Session s, string text)
        {
            PlayerRecord me = s.Player;
            if (s.Room?.Name != GameServer.PublicChatRoom) return Error(10007);
            if (string.IsNullOrEmpty(text) || text.Length > LobbySetting("chatMessageLength")) return Error(256);
            SFSObject d = me.Data;
            long refill = d.GetLong("nextFreeChatMessagesTime");
            if (refill != 0 && refill <= GameServer.NowMs)
            {
                d.PutInt("freeChatMessages", LobbySetting("chatMessageFreeCount"));
                d.PutLong("nextFreeChatMessagesTime", 0L);
            }
            if (d.GetInt("freeChatMessages") > 0) d.PutInt("freeChatMessages", d.GetInt("freeChatMessages") - 1);
            else if (!Spend(me.Data, "resource_money", "resource_moneyBonus", LobbySetting("chatMessagePrice"))) return Error(257);
            // The refill time as the client sets it (TickableEntity.GetNextServerResetTime): the next 20:00 UTC.
            DateTime reset = DateTime.UtcNow.Date.AddHours(20);
            if (d.GetInt("freeChatMessages") == 0 && d.GetLong("nextFreeChatMessagesTime") == 0)
                d.PutLong("nextFreeChatMessagesTime", new DateTimeOffset(reset <= DateTime.UtcNow ? reset.AddDays(1) : reset).ToUnixTimeMilliseconds());
            SFSObject msg = Message(me, text);
            _publicMessages.Add(msg);
            if (_publicMessages.Count > PublicHistory) _publicMessages.RemoveAt(0);
            _server.Broadcast(s.Room, "publicMessageBroadcast", msg);
            return Ok();
        }

        // ---- helpers ----

        // The squad store as the emblem jobs see it (LobbyItemCommands).
        partial void FindSquad(string squadId, ref SFSObject squad)
        {
            if (squadId != null && _squads.TryGetValue(squadId, out SquadState q)) squad = q.Emblems;
        }

        private static string IdOf(PlayerRecord r) => r.Data.GetUtfString("id");

        private SquadState SquadStateOf(PlayerRecord r)
        {
            string id = r.Data.GetUtfString("squad");
            return !string.IsNullOrEmpty(id) && _squads.TryGetValue(id, out SquadState q) && q.Members.Contains(r) ? q : null;
        }

        private int SquadSetting(string key) => _server.StaticBalance.GetSFSObject("settings").GetSFSObject("squad").GetInt(key);

        private int LobbySetting(string key) => _server.StaticBalance.GetSFSObject("settings").GetSFSObject("lobby").GetInt(key);

        private string FirstEmblem()
        {
            ISFSArray emblems = _server.StaticBalance.GetSFSArray("emblems");
            return emblems != null && emblems.Size() > 0 ? emblems.GetSFSObject(0).GetUtfString("id") : string.Empty;
        }

        private bool NameValid(string name) =>
            name != null && name.Trim().Length >= 3 && name.Length <= SquadSetting("maxSquadNameLength") && !name.StartsWith(" ");

        private bool NameTaken(string name) => _squads.Values.Any(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));

        private void AddMember(SquadState q, PlayerRecord r, bool clearRequest = true)
        {
            WithdrawRequest(r);
            if (clearRequest) SetRequest(r, string.Empty, string.Empty);
            q.Members.Add(r);
            r.Data.PutUtfString("squad", q.Id);
            CountAchievement(r.Data, 1, "JOINSQUAD");
            Notice(q, "TK_SQUAD_PLAYER_JOINED", r);
        }

        private void RemoveMember(SquadState q, PlayerRecord r)
        {
            q.Members.Remove(r);
            r.Data.PutUtfString("squad", string.Empty);
            if (q.Members.Count == 0)
            {
                foreach (PlayerRecord a in q.Requests) SetRequest(a, string.Empty, string.Empty);
                _squads.Remove(q.Id);
                return;
            }
            if (q.Commander == r) q.Commander = q.Members[0];
            Notice(q, "TK_SQUAD_PLAYER_LEFT");
        }

        private void WithdrawRequest(PlayerRecord r)
        {
            foreach (SquadState q in _squads.Values) q.Requests.Remove(r);
        }

        // The record's squadJoinRequest[0] (the client reads only that entry).
        private static void SetRequest(PlayerRecord r, string id, string name)
        {
            var o = new SFSObject();
            o.PutUtfString("id", id);
            o.PutUtfString("name", name);
            var list = new SFSArray();
            list.AddSFSObject(o);
            r.Data.PutSFSArray("squadJoinRequest", list);
        }

        private IEnumerable<Session> Online(PlayerRecord r) => _server.Sessions.Where(x => x.LoggedIn && x.Player == r).ToList();

        private void Push(PlayerRecord r, string cmd, ISFSObject parameters)
        {
            foreach (Session x in Online(r)) x.Send(cmd, parameters);
        }

        private void SquadBroadcast(SquadState q, SFSObject msg, PlayerRecord except = null)
        {
            q.Messages.Add(msg);
            if (q.Messages.Count > SquadHistory) q.Messages.RemoveAt(0);
            foreach (PlayerRecord m in q.Members.Where(m => m != except)) Push(m, "squadMessageBroadcast", msg);
        }

        // A service notice: a squad message without a sender whose text is a localisation key.
        private void Notice(SquadState q, string key, PlayerRecord except = null)
        {
            var msg = new SFSObject();
            msg.PutUtfString("name", string.Empty);
            msg.PutUtfString("text", key);
            msg.PutLong("time", GameServer.NowMs);
            SquadBroadcast(q, msg, except);
        }

        private SFSObject Message(PlayerRecord r, string text)
        {
            SFSObject d = r.Data;
            SquadState q = SquadStateOf(r);
            var msg = new SFSObject();
            msg.PutUtfString("uid", IdOf(r));
            msg.PutUtfString("version", d.GetUtfString("version") ?? string.Empty);
            msg.PutLong("time", GameServer.NowMs);
            msg.PutUtfString("name", d.GetUtfString("name") ?? string.Empty);
            msg.PutUtfString("banner", d.GetUtfString("banner") ?? string.Empty);
            msg.PutUtfString("avatar", d.GetUtfString("avatar") ?? string.Empty);
            msg.PutUtfString("squadAvatar", q?.Avatar ?? string.Empty);
            msg.PutUtfString("squadName", q?.Name ?? string.Empty);
            msg.PutInt("points", d.GetInt("resource_points"));
            msg.PutInt("level", d.GetInt("level"));
            msg.PutUtfString("rank", q == null ? string.Empty : q.Commander == r ? "master" : "member");
            msg.PutUtfString("text", text);
            return msg;
        }

        private SFSObject SquadObject(SquadState q)
        {
            var o = new SFSObject();
            o.PutUtfString("id", q.Id);
            o.PutUtfString("name", q.Name);
            o.PutUtfString("avatar", q.Avatar);
            o.PutInt("capacity", q.Capacity);
            o.PutInt("members", q.Members.Count);
            o.PutUtfString("type", q.Type);
            o.PutUtfString("description", q.Description);
            o.PutInt("weekPoints", 0);
            o.PutInt("totalPoints", q.Members.Sum(m => m.Data.GetInt("resource_points")));
            o.PutInt("skillRating", q.Members.Count == 0 ? 0 : (int)q.Members.Average(m => m.Data.GetInt("skillRating")));
            o.PutSFSArray("avatars", q.Emblems.GetSFSArray("avatars") ?? new SFSArray());
            o.PutBool("closedTypeBought", q.ClosedTypeBought);
            return o;
        }

        private SFSObject MemberObject(SquadState q, PlayerRecord m)
        {
            SFSObject d = m.Data;
            var o = new SFSObject();
            o.PutUtfString("id", IdOf(m));
            o.PutUtfString("uid", IdOf(m));
            o.PutUtfString("version", d.GetUtfString("version") ?? string.Empty);
            o.PutUtfString("name", d.GetUtfString("name") ?? string.Empty);
            o.PutUtfString("banner", d.GetUtfString("banner") ?? string.Empty);
            o.PutUtfString("avatar", d.GetUtfString("avatar") ?? string.Empty);
            o.PutInt("points", d.GetInt("resource_points"));
            o.PutUtfString("rank", q.Commander == m ? "master" : "member");
            o.PutInt("weekPoints", 0);
            o.PutInt("totalPoints", d.GetInt("resource_points"));
            o.PutInt("online", Online(m).Any() ? 1 : 0);
            o.PutInt("skillRating", d.GetInt("skillRating"));
            o.PutInt("level", d.GetInt("level"));
            o.PutLong("lastLoginTime", d.GetLong("login_last"));
            return o;
        }
    }
}
