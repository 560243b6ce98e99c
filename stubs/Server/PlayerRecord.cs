// Stand-in for a player's account on the game server: the in-memory record (the customPlayer object: resources,
// weapons, armour, squad...) and the player's messages, started from a data file on first login.
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace StandInServer
{
    public sealed class PlayerRecord
    {
        internal PlayerRecord(string login, SFSObject data)
        {
            Login = login;
            Data = data;
        }

        public string Login { get; }

        /// <summary>The player as the client reads it (CustomPlayerDatas keys: id, name, resource_money, weapon...).</summary>
        public SFSObject Data { get; }

        public List<SFSObject> Messages { get; } = new List<SFSObject>();
    }
}
