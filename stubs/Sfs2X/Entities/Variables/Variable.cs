// Stand-in for Sfs2X.Entities.Variables.Variable (a room variable): a named typed value set by the server.
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities.Variables
{
    public class Variable
    {
        public Variable(string name, SFSDataWrapper value)
        {
            Name = name;
            Type = value.Type;
            Value = value.Data;
        }

        public string Name { get; }
        public int Type { get; }
        public object Value { get; }

        public string GetStringValue() => Value as string;
        public ISFSObject GetSFSObjectValue() => Value as ISFSObject;
        public ISFSArray GetSFSArrayValue() => Value as ISFSArray;
    }
}
