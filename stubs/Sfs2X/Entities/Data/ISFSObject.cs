// Stand-in for Sfs2X.Entities.Data.ISFSObject: a string-keyed map of typed values (the members src/ calls).
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
    public interface ISFSObject
    {
        /// <summary>
        /// Only part of the Sfs2X interface, which also has IsNull, GetShort, RemoveElement and
        /// more.
        /// </summary>
        bool ContainsKey(string key);
        string[] GetKeys();
        SFSDataWrapper GetData(string key);
        int Size();

        bool GetBool(string key);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        ByteArray GetByteArray(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);

        void PutBool(string key, bool val);
        void PutInt(string key, int val);
        void PutLong(string key, long val);
        void PutFloat(string key, float val);
        void PutDouble(string key, double val);
        void PutUtfString(string key, string val);
        void PutByteArray(string key, ByteArray val);
        void PutSFSObject(string key, ISFSObject val);
        void PutSFSArray(string key, ISFSArray val);

        string ToJson();
    }
}
