// Stand-in for the game server's battle rooms: start/join/ready, the room's players (the client and bots), shots,
// damage from the balance, the bonuses, abilities, revive, round end by time or frags, the new-round vote, leave and the award.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Sfs2X.Entities.Data;

namespace StandInServer
{
    public sealed partial class Commands
    {
        /// <summary>Bots added to a battle room beside the first player (disableBots removes them).</summary>
        public static int BattleBots = 2;

        private readonly Dictionary<ServerRoom, BattleState> _battles = new Dictionary<ServerRoom, BattleState>();
        private readonly Dictionary<Session, ServerRoom> _pendingBattle = new Dictionary<Session, ServerRoom>();
        private Timer _battleTimer;
        private int _nextBattleRoom;

        private sealed class Fighter
        {
            public int Id, Spawn, Hp, MaxHp, Kills, Deaths, Points, Frags, Shots, Hits, HeadShots, KillsHead;
            public string Name, WeaponId;
            public Session Session;
            public bool Dead, Voted;
            public long DiedAt, UsedTickets;
            public readonly Dictionary<string, long> AbilityUsedAt = new Dictionary<string, long>();
        }

        private sealed class BattleState
        {
            public ServerRoom Room;
            public string Level, Mode, Squad;
            public ISFSObject RoomData;
            public readonly List<Fighter> Fighters = new List<Fighter>();
            public List<ISFSObject> Bonuses = new List<ISFSObject>();   // the bonus points whose bonus is up
            public long EndsAt, VoteEndsAt;
            public bool Over, Joined;
        }

        partial void RegisterBattle()
        {
            Handlers["startBattle"] = StartBattle;
            Handlers["readyToJoin"] = ReadyToJoin;
            Handlers["getSquadBattles"] = (s, p) =>
            {
                var rooms = new SFSArray();
                string squad = SquadStateOf(s.Player)?.Id;
                foreach (var b in _battles.Values.Where(b => b.Mode == "SQUAD_MATCH" && !b.Over && squad != null && b.Squad == squad))
                {
                    var r = new SFSObject();
                    r.PutUtfString("name", b.Room.Name);
                    r.PutUtfString("level", b.Level);
                    r.PutInt("places", b.Fighters.Count(f => f.Session != null));
                    r.PutLong("battleTime", Math.Max(0, (b.EndsAt - GameServer.NowMs) / 1000));
                    r.PutLong("battleEndTimestamp", b.EndsAt / 1000);
                    r.PutLong("liveEndTime", b.EndsAt / 1000);
                    rooms.AddSFSObject(r);
                }
                var reply = Ok();
                reply.PutSFSArray("rooms", rooms);
                return reply;
            };
            Handlers["joinSquadBattle"] = (s, p) =>
            {
                var room = _server.FindRoom(p.GetUtfString("rname") ?? string.Empty);
                if (room == null || !_battles.TryGetValue(room, out var b) || b.Over) return Error(1);
                if (!Debit(s.Player, "resource_energy", EnergyPrice(b.Mode, b.RoomData))) return Error(316);
                _pendingBattle[s] = room;
                return Ok();
            };
            Handlers["disableBots"] = (s, p) => OnBattle(s, b =>
            {
                b.Fighters.RemoveAll(f => f.Session == null);
                SendPlayersData(b);
            });
            Handlers["requestStatsEvent"] = (s, p) => OnBattle(s, b =>
            {
                var data = new SFSArray();
                foreach (var f in b.Fighters) data.AddSFSObject(Stats(f));
                var r = new SFSObject();
                r.PutSFSArray("data", data);
                s.Send("responseStatsEvent", r, b.Room);
            });
            Handlers["rotateEvent"] = (s, p) => null;
            Handlers["targetingEvent"] = (s, p) => null;
            Handlers["shotEvent"] = (s, p) => OnBattle(s, b => Shots(s, b, p.GetSFSArray("data")));
            Handlers["throwGrenade"] = (s, p) => NoReply(Ability(s, p, "grenade", (b, f) =>
            {
                var r = new SFSObject();
                r.PutInt("id", f.Id);
                _server.Broadcast(b.Room, "throwGrenadeBroadcastEvent", r);
            }));
            Handlers["changePosition"] = (s, p) => NoReply(Ability(s, p, "position", (b, f) =>
            {
                int old = f.Spawn;
                f.Spawn = FreeSpawn(b, old);
                f.Hp = Math.Min(f.MaxHp, f.Hp + f.MaxHp * Battle().GetInt("positionHpRegenPercent") / 100);
                var r = new SFSObject();
                r.PutInt("id", f.Id);
                r.PutInt("oldSpawn", old);
                r.PutInt("newSpawn", f.Spawn);
                _server.Broadcast(b.Room, "changePositionBroadcastEvent", r);
            }));
            Handlers["startNightVision"] = (s, p) => Ability(s, p, "nightVision", (b, f) => { }) ?? Ok();
            Handlers["reviveEvent"] = Revive;
            Handlers["newRoundVoteEvent"] = (s, p) => OnBattle(s, b =>
            {
                var me = Me(b, s);
                if (!b.Over || me == null) return;
                me.Voted = true;
                var data = new SFSArray();
                foreach (var f in b.Fighters.Where(f => f.Voted))
                {
                    var v = new SFSObject();
                    v.PutInt("id", f.Id);
                    data.AddSFSObject(v);
                }
                var r = new SFSObject();
                r.PutSFSArray("data", data);
                _server.Broadcast(b.Room, "voteBroadcastEvent", r);
                if (b.Fighters.Where(f => f.Session != null).All(f => f.Voted)) NewRound(b);
            });
            var lobbyLeave = Handlers["leaveEvent"];
            Handlers["leaveEvent"] = (s, p) =>
            {
                OnBattle(s, b =>
                {
                    b.Fighters.RemoveAll(f => f.Session == s);
                    if (b.Fighters.Any(f => f.Session != null)) SendPlayersData(b, s);
                });
                return lobbyLeave(s, p);
            };
        }

        // Requests the client expects no reply to: a refused one is only logged.
        private static ISFSObject NoReply(ISFSObject refused)
        {
            if (refused != null) Console.WriteLine("[server] refused, result " + refused.GetInt("result"));
            return null;
        }

        // ---- balance ----

        private ISFSObject Battle() => _server.StaticBalance.GetSFSObject("settings").GetSFSObject("battle");

        private ISFSObject BalanceRow(string array, string key, string id)
        {
            var rows = _server.StaticBalance.GetSFSArray(array);
            for (int i = 0; i < rows.Size(); i++)
                if (rows.GetSFSObject(i).GetUtfString(key) == id) return rows.GetSFSObject(i);
            return null;
        }

        /// <summary>The damage of one hit: the weapon's balance damage with its upgrades' times the balance's scale for the body part hit.</summary>
        private int HitDamage(Fighter source, string bodyPart)
        {
            var weapon = BalanceRow("weapon", "id", source.WeaponId);
            float damage = weapon != null ? weapon.GetFloat("damage") : 0f;
            foreach (string id in Strings(Upgrades(source, WeaponKind, source.WeaponId)))
                damage += BalanceRow("weaponUpgrades", "id", id)?.GetFloat("damage") ?? 0f;
            var battle = Battle();
            float scale = bodyPart == "head" ? battle.GetFloat("headDamageScale")
                : bodyPart.StartsWith("body") ? battle.GetFloat("bodyDamageScale")
                : battle.GetFloat("limbDamageScale");
            return (int)Math.Round(damage * scale);
        }

        /// <summary>The body part a shot hits, from its aim (the shot's y component): high is the head, low the legs.</summary>
        public static string BodyPart(float aimY) => aimY > 0.05f ? "head" : aimY < -0.05f ? "leg_left_up" : "body_up";

        // ---- start, join ----

        private ISFSObject StartBattle(Session s, ISFSObject p)
        {
            string level = p.GetUtfString("level") ?? string.Empty;
            var roomData = BalanceRow("rooms", "roomId", level);
            if (roomData == null) return Error(1);
            string mode = p.GetUtfString("mode") == "squadmatch" ? "SQUAD_MATCH"
                : p.GetUtfString("mode") == "ratingmatch" ? "RATING_DEATH_MATCH" : "DEATH_MATCH";
            if (!Debit(s.Player, "resource_energy", EnergyPrice(mode, roomData))) return Error(2);

            // A squad's start goes to its own squad's room of the map, the other modes to any open room of it.
            string squad = mode == "SQUAD_MATCH" ? SquadStateOf(s.Player)?.Id : null;
            var battle = _battles.Values.FirstOrDefault(b => b.Level == level && b.Mode == mode && !b.Over && b.Squad == squad
                && b.Fighters.Count(f => f.Session != null) < roomData.GetInt("maxPlayers"));
            if (battle == null)
            {
                var room = _server.GetOrCreateRoom(level + "_" + (++_nextBattleRoom), mode, true);
                battle = new BattleState { Room = room, Level = level, Mode = mode, RoomData = roomData, Squad = squad };
                battle.EndsAt = GameServer.NowMs + Battle().GetInt("battleDuration") * 1000L;
                _battles[room] = battle;
                if (_battleTimer == null) _battleTimer = new Timer(_ => { lock (_server.Sync) Tick(); }, null, 100, 100);
                for (int i = 1; i <= BattleBots; i++)
                    battle.Fighters.Add(NewFighter(battle, -i, "TK_BOT_" + i, null, "weapon_ak"));
                // The squad hears of its battle (a service notice), so that its members can join it.
                if (squad != null) Notice(SquadStateOf(s.Player), "TK_SQUAD_BATTLE_START", s.Player);
            }
            _pendingBattle[s] = battle.Room;
            var reply = Ok();
            reply.PutUtfString("finalMapId", level);
            return reply;
        }

        private int EnergyPrice(string mode, ISFSObject roomData) => mode == "RATING_DEATH_MATCH"
            ? _server.StaticBalance.GetSFSObject("settings").GetSFSObject("rankedMatch").GetInt("energyPrice")
            : roomData.GetInt("energyPrice");

        private ISFSObject ReadyToJoin(Session s, ISFSObject p)
        {
            if (!_pendingBattle.TryGetValue(s, out var room) || !_battles.ContainsKey(room)) return Error(1);
            s.Send("readyToJoin", Ok());
            JoinPending(s);
            return null;
        }

        // Joins the player to the battle its start chose, as a fighter, and sends the room's players.
        private void JoinPending(Session s)
        {
            var b = _battles[_pendingBattle[s]];
            _pendingBattle.Remove(s);
            _server.Join(s, b.Room);
            if (!b.Joined)
            {
                b.EndsAt = GameServer.NowMs + Battle().GetInt("battleDuration") * 1000L;
                b.Bonuses = Points(b, "bonus").ToList();
            }
            b.Joined = true;
            var data = s.Player.Data;
            b.Fighters.RemoveAll(f => f.Session == s);
            b.Fighters.Add(NewFighter(b, s.Id, data.GetUtfString("name"), s, data.GetUtfString("weaponActive")));
            SendPlayersData(b);
            SpawnBonuses(b, s);
        }

        private Fighter NewFighter(BattleState b, int id, string name, Session s, string weapon)
        {
            int maxHp = Battle().GetInt("maxHp");
            return new Fighter { Id = id, Name = name, Session = s, WeaponId = weapon, MaxHp = maxHp, Hp = maxHp, Spawn = FreeSpawn(b, 0) };
        }

        private IEnumerable<ISFSObject> Points(BattleState b, string type)
        {
            var points = b.RoomData.GetSFSArray("spawnPoints");
            for (int i = 0; i < points.Size(); i++)
                if (points.GetSFSObject(i).GetUtfString("type") == type) yield return points.GetSFSObject(i);
        }

        private int FreeSpawn(BattleState b, int except)
        {
            var used = b.Fighters.Where(f => !f.Dead).Select(f => f.Spawn).ToList();
            var free = Points(b, "player").Select(p => p.GetInt("id")).Where(id => id != except && !used.Contains(id)).ToList();
            return free.Count > 0 ? free[0] : except;
        }

        // ---- room data ----

        private static Fighter Me(BattleState b, Session s) => b.Fighters.FirstOrDefault(f => f.Session == s);

        private ISFSObject OnBattle(Session s, Action<BattleState> action)
        {
            if (s.Room != null && _battles.TryGetValue(s.Room, out var b)) action(b);
            return null;
        }

        private void SendPlayersData(BattleState b, Session except = null)
        {
            var data = new SFSArray();
            foreach (var f in b.Fighters)
            {
                var o = new SFSObject();
                o.PutInt("id", f.Id);
                o.PutUtfString("name", f.Name);
                o.PutInt("hp", f.Hp);
                o.PutInt("maxHp", f.MaxHp);
                o.PutInt("spawn", f.Spawn);
                o.PutUtfString("weaponId", f.WeaponId);
                var player = f.Session?.Player.Data;
                o.PutSFSArray("weaponUpgrades", Upgrades(f, WeaponKind, f.WeaponId));
                o.PutSFSArray("armoryUpgrades", Upgrades(f, ArmorKind, player?.GetUtfString("armoryActive")));
                o.PutUtfString("armoryId", player?.GetUtfString("armoryActive") ?? string.Empty);
                o.PutUtfString("avatar", player?.GetUtfString("avatar") ?? string.Empty);
                o.PutUtfString("squad", player?.GetUtfString("squad") ?? string.Empty);
                o.PutInt("level", player?.GetInt("level") ?? 1);
                data.AddSFSObject(o);
            }
            var r = new SFSObject();
            r.PutSFSArray("data", data);
            r.PutInt("time", (int)Math.Max(0, (b.EndsAt - GameServer.NowMs) / 1000));
            if (b.Mode == "SQUAD_MATCH")
            {
                r.PutSFSObject("firstTeam", Team("first", b.Fighters.Where(f => f.Session != null)));
                r.PutSFSObject("secondTeam", Team("second", b.Fighters.Where(f => f.Session == null)));
            }
            _server.Broadcast(b.Room, "playersData", r, except);
        }

        // The upgrades the player's record holds on its item of that kind (none for a bot).
        private static ISFSArray Upgrades(Fighter f, Kind kind, string id) =>
            (f.Session == null ? null : Owned(f.Session.Player.Data, kind, id))?.GetSFSArray("upgrades") ?? new SFSArray();

        private static SFSObject Team(string id, IEnumerable<Fighter> members)
        {
            var t = new SFSObject();
            t.PutUtfString("id", id);
            t.PutUtfString("name", id);
            var ids = new SFSArray();
            foreach (var f in members) ids.AddInt(f.Id);
            t.PutSFSArray("members", ids);
            return t;
        }

        private static SFSObject Stats(Fighter f)
        {
            var o = new SFSObject();
            o.PutInt("id", f.Id);
            o.PutInt("kills", f.Kills);
            o.PutInt("deaths", f.Deaths);
            o.PutInt("points", f.Points);
            return o;
        }

        // ---- shots and hits ----

        private void Shots(Session s, BattleState b, ISFSArray shots)
        {
            var me = Me(b, s);
            if (me == null || me.Dead || b.Over || shots == null) return;
            var echoed = new SFSArray();
            var hits = new SFSArray();
            for (int i = 0; i < shots.Size(); i++)
            {
                var shot = shots.GetSFSObject(i);
                me.Shots++;
                if (shot.GetInt("b") == 1) TakeBonus(b, me, shot.GetInt("spawn"));
                var target = b.Fighters.FirstOrDefault(f => !f.Dead && f != me && f.Spawn == shot.GetInt("spawn"));
                var echo = new SFSObject();
                echo.PutInt("pid", me.Spawn);
                echo.PutInt("tid", target?.Spawn ?? 0);
                echoed.AddSFSObject(echo);
                if (target == null) continue;

                hits.AddSFSObject(Hit(me, target, BodyPart(shot.GetFloat("y"))));
                // A bot hit and still standing fires back at the shooter once (a body shot).
                if (target.Session == null && !target.Dead && !me.Dead) hits.AddSFSObject(Hit(target, me, "body_up"));
            }
            var r = new SFSObject();
            r.PutSFSArray("data", echoed);
            _server.Broadcast(b.Room, "shotBroadcastEvent", r, s);
            if (hits.Size() > 0)
            {
                var h = new SFSObject();
                h.PutSFSArray("data", hits);
                _server.Broadcast(b.Room, "hitEnemyBroadcastEvent", h);
            }
            if (me.Kills >= Battle().GetInt("maxFrags")) GameOver(b);
        }

        // The room's bonuses that are up, to the joining player or (at a round's start) to the room.
        private void SpawnBonuses(BattleState b, Session joined = null)
        {
            foreach (var point in b.Bonuses)
            {
                var r = new SFSObject();
                r.PutInt("pid", point.GetInt("id"));
                r.PutInt("bid", point.GetInt("id"));
                if (joined != null) joined.Send("spawnBonusBroadcastEvent", r, b.Room);
                else _server.Broadcast(b.Room, "spawnBonusBroadcastEvent", r);
            }
        }

        // A bonus shot at a bonus that is up takes it: the shooter gets the point's value in points, the room hears who.
        private void TakeBonus(BattleState b, Fighter me, int point)
        {
            var bonus = b.Bonuses.FirstOrDefault(p => p.GetInt("id") == point);
            if (bonus == null) return;
            b.Bonuses.Remove(bonus);
            me.Points += bonus.GetInt("value");
            var r = new SFSObject();
            r.PutInt("uid", me.Id);
            r.PutInt("bid", point);
            _server.Broadcast(b.Room, "hitBonusBroadcastEvent", r);
        }

        private SFSObject Hit(Fighter source, Fighter target, string body)
        {
            int damage = HitDamage(source, body);
            target.Hp = Math.Max(0, target.Hp - damage);
            source.Hits++;
            int points = 1;
            SFSObject shooter = source.Session?.Player.Data;
            if (body == "head") source.HeadShots++;
            if (body == "head") CountAchievement(shooter, 1, "SHARPSHOOTER", "HEADSHOT", target.Hp == 0 ? "HEADKILL" : null);
            if (target.Hp == 0)
            {
                CountAchievement(shooter, 1, "KILLER");
                target.Dead = true;
                target.DiedAt = GameServer.NowMs;
                target.Deaths++;
                source.Kills++;
                source.Frags++;
                if (body == "head") source.KillsHead++;
                points += 10;
            }
            source.Points += points;
            var hit = new SFSObject();
            hit.PutInt("sid", source.Id);
            hit.PutInt("tid", target.Id);
            hit.PutInt("points", points);
            hit.PutUtfString("pbody", body);
            hit.PutInt("php", damage);
            hit.PutInt("hp", target.Hp);
            return hit;
        }

        // ---- abilities and revive ----

        /// <summary>Uses an ability (balance keys "<name>Cooldown", "<name>FragsPrice", "<name>TicketsPrice"): null when done, an error while cooling down or unpaid.</summary>
        private ISFSObject Ability(Session s, ISFSObject p, string name, Action<BattleState, Fighter> use)
        {
            if (s.Room == null || !_battles.TryGetValue(s.Room, out var b)) return Error(1);
            var me = Me(b, s);
            if (me == null || me.Dead || b.Over) return Error(1);
            var battle = Battle();
            long now = GameServer.NowMs;
            if (me.AbilityUsedAt.TryGetValue(name, out long used) && now - used < battle.GetInt(name + "Cooldown") * 1000L) return Error(3);
            if (p.GetUtfString("resource") == "frags")
            {
                if (me.Frags < battle.GetInt(name + "FragsPrice")) return Error(4);
                me.Frags -= battle.GetInt(name + "FragsPrice");
            }
            else if (!DebitTickets(s, battle.GetInt(name + "TicketsPrice"))) return Error(4);
            me.AbilityUsedAt[name] = now;
            use(b, me);
            return null;
        }

        private static bool DebitTickets(Session s, int price)
        {
            var player = s.Player.Data;
            if (player.GetInt("resource_tickets") < price) return false;
            player.PutInt("resource_tickets", player.GetInt("resource_tickets") - price);
            return true;
        }

        private ISFSObject Revive(Session s, ISFSObject p)
        {
            if (s.Room == null || !_battles.TryGetValue(s.Room, out var b)) return Error(1);
            var me = Me(b, s);
            if (me == null || !me.Dead || b.Over) return Error(1);
            if (!DebitTickets(s, Battle().GetInt("reviveTicketsPrice"))) return Error(4);
            me.UsedTickets += Battle().GetInt("reviveTicketsPrice");
            s.Send("reviveEvent", Ok(), b.Room);
            Respawn(b, new[] { me });
            return null;
        }

        private void Respawn(BattleState b, IEnumerable<Fighter> fighters)
        {
            var data = new SFSArray();
            foreach (var f in fighters.ToList())
            {
                f.Dead = false;
                f.Hp = f.MaxHp;
                f.Spawn = FreeSpawn(b, 0);
                var o = new SFSObject();
                o.PutInt("id", f.Id);
                o.PutInt("spawn", f.Spawn);
                data.AddSFSObject(o);
            }
            if (data.Size() == 0) return;
            var r = new SFSObject();
            r.PutSFSArray("data", data);
            _server.Broadcast(b.Room, "reviveBroadcastEvent", r);
        }

        // ---- round end, vote, award ----

        private void Tick()
        {
            long now = GameServer.NowMs;
            foreach (var b in _battles.Values.ToList())
            {
                b.Fighters.RemoveAll(f => f.Session != null && !b.Room.Users.Contains(f.Session));
                if (!b.Joined) continue;
                if (!b.Room.Users.Any())
                {
                    _battles.Remove(b.Room);
                    if (_battles.Count == 0)
                    {
                        _battleTimer.Dispose();
                        _battleTimer = null;
                    }
                    continue;
                }
                if (b.Over)
                {
                    if (now >= b.VoteEndsAt) NewRound(b);
                    continue;
                }
                if (now >= b.EndsAt)
                {
                    GameOver(b);
                    continue;
                }
                Respawn(b, b.Fighters.Where(f => f.Dead && now - f.DiedAt >= Battle().GetInt("reviveTime") * 1000L));
            }
        }

        private void GameOver(BattleState b)
        {
            if (b.Over) return;
            b.Over = true;
            int voteTime = Battle().GetInt("newRoundVoteTime");
            b.VoteEndsAt = GameServer.NowMs + voteTime * 1000L;
            var data = new SFSArray();
            foreach (var f in b.Fighters) data.AddSFSObject(Stats(f));
            var r = new SFSObject();
            r.PutInt("voteTimer", voteTime);
            r.PutSFSArray("data", data);
            _server.Broadcast(b.Room, "gameOverBroadcastEvent", r);
            int best = b.Fighters.Count == 0 ? 0 : b.Fighters.Max(f => f.Points);
            foreach (var f in b.Fighters.Where(f => f.Session != null)) AwardBattle(b, f, f.Points == best);
        }

        /// <summary>The award: the room's money and 10 points a kill, doubled for the winner, credited to the player's record.</summary>
        private void AwardBattle(BattleState b, Fighter f, bool win)
        {
            var player = f.Session.Player.Data;
            int money = b.RoomData.GetInt("awardMoney") * (win ? 2 : 1);
            int points = f.Points * (win ? 2 : 1);
            player.PutInt("resource_money", player.GetInt("resource_money") + money);
            player.PutInt("resource_points", player.GetInt("resource_points") + points);
            CountAchievement(player, 1, "BATTLES", win ? "WINS" : null);
            CountAchievement(player, money, "WEALTHY");
            var a = Ok();
            a.PutBool("win", win);
            a.PutInt("kills", f.Kills);
            a.PutInt("shots", f.Shots);
            a.PutInt("hits", f.Hits);
            a.PutInt("shotsGoal", f.Hits);
            a.PutInt("headShots", f.HeadShots);
            a.PutInt("killsHead", f.KillsHead);
            a.PutInt("misses", f.Shots - f.Hits);
            a.PutInt("ticketsUsed", (int)f.UsedTickets);
            a.PutInt("resource_money", money);
            a.PutInt("moneyBase", b.RoomData.GetInt("awardMoney"));
            a.PutInt("moneyWin", win ? b.RoomData.GetInt("awardMoney") : 0);
            a.PutInt("resource_points", points);
            a.PutInt("pointsBase", f.Points);
            a.PutInt("pointsWin", win ? f.Points : 0);
            a.PutInt("skillRating", player.GetInt("skillRating"));
            f.Session.Send("awardBattle", a, b.Room);
        }

        private void NewRound(BattleState b)
        {
            b.Over = false;
            b.EndsAt = GameServer.NowMs + Battle().GetInt("battleDuration") * 1000L;
            // The new round costs the map's energy again: a player who cannot pay sits it out.
            b.Fighters.RemoveAll(f => f.Session != null && !Debit(f.Session.Player, "resource_energy", EnergyPrice(b.Mode, b.RoomData)));
            foreach (var f in b.Fighters)
            {
                f.Kills = f.Deaths = f.Points = f.Frags = f.Shots = f.Hits = f.HeadShots = f.KillsHead = 0;
                f.UsedTickets = 0;
                f.Voted = f.Dead = false;
                f.Hp = f.MaxHp;
            }
            b.Bonuses = Points(b, "bonus").ToList();
            SendPlayersData(b);
            SpawnBonuses(b);
        }
    }
}
