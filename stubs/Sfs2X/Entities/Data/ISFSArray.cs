// Stand-in for Sfs2X.Entities.Data.ISFSArray: an ordered list of typed values (the members src/ calls).
using System.Collections;

namespace Sfs2X.Entities.Data
{
    public interface ISFSArray : IEnumerable
    {
        int Size();
        int Count { get; }
        object GetElementAt(int index);
        ISFSObject GetSFSObject(int index);
        void AddSFSObject(ISFSObject val);

        string ToJson();
    }
}
