// Stand-in for Sfs2X.Entities.Data.SFSArray: an ordered list of typed values; enumerates the raw values.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Protocol;

namespace Sfs2X.Entities.Data
{
    public class SFSArray : ISFSArray
    {
        private readonly List<SFSDataWrapper> _data = new List<SFSDataWrapper>();

        public static SFSArray NewInstance() => new SFSArray();

        public int Size() => _data.Count;
        public int Count => _data.Count;
        public object GetElementAt(int index) => _data[index].Data;
        public ISFSObject GetSFSObject(int index) => _data[index].Data as ISFSObject;

        internal void Add(SFSDataWrapper value) => _data.Add(value ?? new SFSDataWrapper(SFSDataType.NULL, null));

        /// <summary>
        /// Only three Add methods; the Sfs2X SFSArray also has AddBool, AddLong, AddNull and more.
        /// </summary>
        public void AddSFSObject(ISFSObject val) => Add(SFSObject.Wrap(SFSDataType.SFS_OBJECT, val));
        public void AddUtfString(string val) => Add(SFSObject.Wrap(SFSDataType.UTF_STRING, val));
        public void AddInt(int val) => Add(new SFSDataWrapper(SFSDataType.INT, val));

        internal IReadOnlyList<SFSDataWrapper> Items => _data;

        public IEnumerator GetEnumerator() => _data.Select(w => w.Data).GetEnumerator();

        /// <summary>Plain JSON array.</summary>
        public string ToJson() => SFSCodec.ToPlainJson(this);

        public override string ToString() => ToJson();
    }
}
