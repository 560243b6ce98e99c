// Stand-in for Sfs2X.Entities.Room: a room the client joined, with its players and room variables.
using System.Collections.Generic;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
    public class Room
    {
        internal readonly Dictionary<string, Variable> Variables = new Dictionary<string, Variable>();

        public Room(int id, string name, string groupId = "default")
        {
            Id = id;
            Name = name;
            GroupId = groupId;
        }

        public int Id { get; }
        public string Name { get; }
        public string GroupId { get; }
        public bool IsGame { get; internal set; }
        public List<User> PlayerList { get; internal set; } = new List<User>();

        /// <summary>The room variable of that name, or null.</summary>
        public Variable GetVariable(string name) => Variables.TryGetValue(name, out var v) ? v : null;

        public override string ToString() => string.Format("[Room: {0}, Id: {1}, GroupId: {2}]", Name, Id, GroupId);
    }
}
