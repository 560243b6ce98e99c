// Stand-in for a room of the SmartFox game server: its name, group, users and room variables.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Protocol;

namespace StandInServer
{
    public sealed class ServerRoom
    {
        internal ServerRoom(int id, string name, string groupId, bool isGame)
        {
            Id = id;
            Name = name;
            GroupId = groupId;
            IsGame = isGame;
        }

        public int Id { get; }
        public string Name { get; }
        public string GroupId { get; }
        public bool IsGame { get; }
        public List<Session> Users { get; } = new List<Session>();

        /// <summary>Room variables (e.g. "finalRoomId", "roomSettings", "spawnPoints"), sent with the join.</summary>
        public SFSObject Variables { get; } = new SFSObject();

        internal JArray UsersJson() => new JArray(Users.Select(u => new JObject { ["id"] = u.Id, ["name"] = u.UserName }));

        internal JObject ToJson()
        {
            var vars = new JObject();
            foreach (var key in Variables.GetKeys()) vars[key] = SFSCodec.ToTyped(Variables.GetData(key));
            return new JObject
            {
                ["id"] = Id, ["name"] = Name, ["groupId"] = GroupId, ["isGame"] = IsGame, ["users"] = UsersJson(), ["vars"] = vars,
            };
        }
    }
}
