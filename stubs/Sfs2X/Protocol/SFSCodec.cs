// Stand-in plumbing for the Sfs2X client (no public SDK type): turns SFSObject/SFSArray into plain JSON (ToJson),
// into the typed JSON that the client and the server stand-in exchange, and back.
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace Sfs2X.Protocol
{
    internal static class SFSCodec
    {
        // ---- plain JSON (what src/ feeds to Newtonsoft) ----

        public static string ToPlainJson(object value)
        {
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw)) WritePlain(w, value);
            return sw.ToString();
        }

        private static void WritePlain(JsonWriter w, object value)
        {
            switch (value)
            {
                case null: w.WriteNull(); break;
                case SFSObject o:
                    w.WriteStartObject();
                    foreach (var e in o.Entries) { w.WritePropertyName(e.Key); WritePlain(w, e.Value.Data); }
                    w.WriteEndObject();
                    break;
                case SFSArray a:
                    w.WriteStartArray();
                    foreach (var e in a.Items) WritePlain(w, e.Data);
                    w.WriteEndArray();
                    break;
                case ByteArray b: w.WriteValue(Convert.ToBase64String(b.Bytes)); break;
                default: w.WriteValue(value); break;
            }
        }

        /// <summary>Reads plain JSON (e.g. a data file) into SFS values: integers as INT (LONG when too big),
        /// other numbers as DOUBLE, objects as SFSObject, arrays as SFSArray.</summary>
        public static SFSDataWrapper FromPlain(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object:
                    var o = new SFSObject();
                    foreach (var p in (JObject)t) o.Put(p.Key, FromPlain(p.Value));
                    return new SFSDataWrapper(SFSDataType.SFS_OBJECT, o);
                case JTokenType.Array:
                    var a = new SFSArray();
                    foreach (var i in (JArray)t) a.Add(FromPlain(i));
                    return new SFSDataWrapper(SFSDataType.SFS_ARRAY, a);
                case JTokenType.Integer:
                    var v = t.Value<long>();
                    return v >= int.MinValue && v <= int.MaxValue
                        ? new SFSDataWrapper(SFSDataType.INT, (int)v)
                        : new SFSDataWrapper(SFSDataType.LONG, v);
                case JTokenType.Float: return new SFSDataWrapper(SFSDataType.DOUBLE, t.Value<double>());
                case JTokenType.Boolean: return new SFSDataWrapper(SFSDataType.BOOL, t.Value<bool>());
                case JTokenType.Null:
                case JTokenType.Undefined: return new SFSDataWrapper(SFSDataType.NULL, null);
                default: return new SFSDataWrapper(SFSDataType.UTF_STRING, t.ToString());
            }
        }

        public static SFSObject ObjectFromPlainJson(string json) =>
            (SFSObject)FromPlain(JObject.Parse(json)).Data;

        // ---- typed JSON (the wire): every value is [typeCode, payload] ----

        public static JToken ToTyped(SFSDataWrapper w)
        {
            JToken payload;
            switch ((SFSDataType)w.Type)
            {
                case SFSDataType.NULL: payload = JValue.CreateNull(); break;
                case SFSDataType.SFS_OBJECT: payload = ObjectToTyped((ISFSObject)w.Data); break;
                case SFSDataType.SFS_ARRAY:
                    var arr = new JArray();
                    foreach (var i in ((SFSArray)w.Data).Items) arr.Add(ToTyped(i));
                    payload = arr;
                    break;
                case SFSDataType.BYTE_ARRAY: payload = Convert.ToBase64String(((ByteArray)w.Data).Bytes); break;
                default: payload = new JValue(w.Data); break;
            }
            return new JArray(w.Type, payload);
        }

        public static JObject ObjectToTyped(ISFSObject obj)
        {
            var jo = new JObject();
            if (obj == null) return jo;
            foreach (var e in ((SFSObject)obj).Entries) jo[e.Key] = ToTyped(e.Value);
            return jo;
        }

        public static SFSDataWrapper FromTyped(JToken t)
        {
            var pair = (JArray)t;
            var type = (SFSDataType)pair[0].Value<int>();
            var p = pair[1];
            switch (type)
            {
                case SFSDataType.NULL: return new SFSDataWrapper(type, null);
                case SFSDataType.BOOL: return new SFSDataWrapper(type, p.Value<bool>());
                case SFSDataType.INT: return new SFSDataWrapper(type, p.Value<int>());
                case SFSDataType.LONG: return new SFSDataWrapper(type, p.Value<long>());
                case SFSDataType.FLOAT: return new SFSDataWrapper(type, p.Value<float>());
                case SFSDataType.DOUBLE: return new SFSDataWrapper(type, p.Value<double>());
                case SFSDataType.UTF_STRING: return new SFSDataWrapper(type, p.Value<string>());
                case SFSDataType.BYTE_ARRAY: return new SFSDataWrapper(type, new ByteArray(Convert.FromBase64String(p.Value<string>())));
                case SFSDataType.SFS_OBJECT: return new SFSDataWrapper(type, ObjectFromTyped(p));
                case SFSDataType.SFS_ARRAY:
                    var a = new SFSArray();
                    foreach (var i in (JArray)p) a.Add(FromTyped(i));
                    return new SFSDataWrapper(type, a);
                default: throw new InvalidDataException("unknown SFS data type " + (int)type);
            }
        }

        public static SFSObject ObjectFromTyped(JToken t)
        {
            var o = new SFSObject();
            if (t is JObject jo)
                foreach (var p in jo) o.Put(p.Key, FromTyped(p.Value));
            return o;
        }
    }
}
