// Stand-in for Sfs2X.Entities.Data.SFSObject: stores typed values by key; ToJson gives plain JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Protocol;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    public class SFSObject : ISFSObject
    {
        // Insertion order is kept (no removals), so ToJson lists keys in the order they were put.
        private readonly Dictionary<string, SFSDataWrapper> _data = new Dictionary<string, SFSDataWrapper>();

        public static SFSObject NewInstance() => new SFSObject();

        public bool ContainsKey(string key) => _data.ContainsKey(key);
        public string[] GetKeys() => _data.Keys.ToArray();
        public int Size() => _data.Count;

        /// <summary>The typed value under key, or null when the key is absent.</summary>
        public SFSDataWrapper GetData(string key) => key != null && _data.TryGetValue(key, out var w) ? w : null;

        internal void Put(string key, SFSDataWrapper value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            _data[key] = value ?? new SFSDataWrapper(SFSDataType.NULL, null);
        }

        private object Value(string key) => GetData(key)?.Data;

        // Numbers are read whatever numeric type they were put with; an absent key reads as 0/false/null.
        public bool GetBool(string key) => Value(key) is object v && Convert.ToBoolean(v);
        public int GetInt(string key) => Value(key) == null ? 0 : Convert.ToInt32(Value(key));
        public long GetLong(string key) => Value(key) == null ? 0L : Convert.ToInt64(Value(key));
        public float GetFloat(string key) => Value(key) == null ? 0f : Convert.ToSingle(Value(key));
        public double GetDouble(string key) => Value(key) == null ? 0d : Convert.ToDouble(Value(key));
        public string GetUtfString(string key) => Value(key) as string;
        public ByteArray GetByteArray(string key) => Value(key) as ByteArray;
        public ISFSObject GetSFSObject(string key) => Value(key) as ISFSObject;
        public ISFSArray GetSFSArray(string key) => Value(key) as ISFSArray;

        public void PutBool(string key, bool val) => Put(key, new SFSDataWrapper(SFSDataType.BOOL, val));
        public void PutInt(string key, int val) => Put(key, new SFSDataWrapper(SFSDataType.INT, val));
        public void PutLong(string key, long val) => Put(key, new SFSDataWrapper(SFSDataType.LONG, val));
        public void PutFloat(string key, float val) => Put(key, new SFSDataWrapper(SFSDataType.FLOAT, val));
        public void PutDouble(string key, double val) => Put(key, new SFSDataWrapper(SFSDataType.DOUBLE, val));
        public void PutUtfString(string key, string val) => Put(key, Wrap(SFSDataType.UTF_STRING, val));
        public void PutByteArray(string key, ByteArray val) => Put(key, Wrap(SFSDataType.BYTE_ARRAY, val));
        public void PutSFSObject(string key, ISFSObject val) => Put(key, Wrap(SFSDataType.SFS_OBJECT, val));
        public void PutSFSArray(string key, ISFSArray val) => Put(key, Wrap(SFSDataType.SFS_ARRAY, val));

        internal static SFSDataWrapper Wrap(SFSDataType type, object val) =>
            new SFSDataWrapper(val == null ? SFSDataType.NULL : type, val);

        internal IEnumerable<KeyValuePair<string, SFSDataWrapper>> Entries => _data;

        /// <summary>Plain JSON: nested objects and arrays as JSON objects and arrays, numbers as numbers.</summary>
        public string ToJson() => SFSCodec.ToPlainJson(this);

        public override string ToString() => ToJson();
    }
}
