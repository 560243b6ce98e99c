// Stand-in for the game server's extension: a handler per command the client sends. A handler gets the session
// (user, room, player record) and the request's parameters and returns the reply's parameters, or null for none.
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace StandInServer
{
    public sealed partial class Commands
    {
        // Requests the client sends without expecting a reply.
        private static readonly string[] Unanswered =
        {
            "shotEvent", "rotateEvent", "targetingEvent", "newRoundVoteEvent", "requestStatsEvent", "disableBots",
            "wipePlayer", "throwGrenade", "changePosition", "reportDownloadTime",
        };

        private readonly GameServer _server;

        public Commands(GameServer server)
        {
            _server = server;
            foreach (var cmd in Unanswered) Handlers[cmd] = (s, p) => null;

            Handlers["syncClient"] = (s, p) =>
            {
                var r = Ok();
                r.PutLong("time", GameServer.NowMs / 1000); // seconds: TickableEntity.SetServerTime
                return r;
            };
            // Public chat is a room of its own; stopping goes back to the lobby.
            Handlers["startPublicMessaging"] = (s, p) => ReplyThenJoin(s, "startPublicMessaging", GameServer.PublicChatRoom);
            Handlers["stopPublicMessaging"] = (s, p) => ReplyThenJoin(s, "stopPublicMessaging", GameServer.LobbyRoom);
            // Leaving a battle puts the player back in the lobby.
            Handlers["leaveEvent"] = (s, p) =>
            {
                _server.Join(s, _server.GetOrCreateRoom(GameServer.LobbyRoom, "default", false));
                return null;
            };
            // The old test client's battle-room request: the battle of that map startBattle opens (or finds), its room
            // holding the variables the client reads (the balance's room: its id, settings and spawn points), then joined.
            Handlers["battleRoomRequest"] = (s, p) =>
            {
                string name = p.GetUtfString("roomId") ?? string.Empty;
                if (!name.StartsWith("level")) name = "level_" + name;
                var start = new SFSObject();
                start.PutUtfString("level", name);
                bool success = StartBattle(s, start).GetInt("result") == 0;
                var r = Ok();
                r.PutBool("success", success);
                r.PutUtfString("battleRoomName", name);
                s.Send("battleRoomRequest", r);
                if (!success) return null;
                var b = _battles[_pendingBattle[s]];
                b.Room.Variables.PutUtfString("finalRoomId", b.Level);
                b.Room.Variables.PutSFSObject("roomSettings", b.RoomData);
                b.Room.Variables.PutSFSArray("spawnPoints", b.RoomData.GetSFSArray("spawnPoints"));
                JoinPending(s);
                return null;
            };
            // The jobs' own answers, one file of this partial class each (stubs/Server/Jobs/).
            RegisterLobbyItems();
            RegisterSquadsAndChat();
            RegisterLobbyServices();
            RegisterBattle();
            RegisterTutorialAdminStress();
        }

        partial void RegisterLobbyItems();
        partial void RegisterSquadsAndChat();
        partial void RegisterLobbyServices();
        partial void RegisterBattle();
        partial void RegisterTutorialAdminStress();

        /// <summary>Command name → handler; add or replace entries to give a command its answer.</summary>
        public Dictionary<string, Func<Session, ISFSObject, ISFSObject>> Handlers { get; } =
            new Dictionary<string, Func<Session, ISFSObject, ISFSObject>>();

        /// <summary>A reply with result 0 (success).</summary>
        public static SFSObject Ok()
        {
            var r = new SFSObject();
            r.PutInt("result", 0);
            return r;
        }

        /// <summary>A reply with an error result.</summary>
        public static SFSObject Error(int result)
        {
            var r = new SFSObject();
            r.PutInt("result", result);
            return r;
        }

        private ISFSObject ReplyThenJoin(Session s, string cmd, string room)
        {
            s.Send(cmd, Ok());
            _server.Join(s, _server.GetOrCreateRoom(room, "default", false));
            return null;
        }

        internal void Handle(Session s, string cmd, ISFSObject parameters, ServerRoom room)
        {
            if (cmd == null || !Handlers.TryGetValue(cmd, out var handler))
            {
                Console.WriteLine("[server] no handler for command " + cmd);
                return;
            }
            ISFSObject reply;
            try
            {
                reply = handler(s, parameters);
            }
            catch (Exception e)
            {
                Console.WriteLine("[server] command " + cmd + " failed: " + e);
                reply = Error(1);
            }
            if (reply != null) s.Send(cmd, reply, room ?? s.Room);
        }
    }
}
