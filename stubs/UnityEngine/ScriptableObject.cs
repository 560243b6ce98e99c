// Stand-in for UnityEngine.ScriptableObject: a data asset; Resources loads one from JSON {"script": "<ClassName>", "<field>": value, ...}.
using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }

        internal static ScriptableObject FromJson(string json)
        {
            var obj = JObject.Parse(json);
            var script = (string)obj["script"];
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(script, false))
                .FirstOrDefault(t => t != null && typeof(ScriptableObject).IsAssignableFrom(t));
            if (type == null) { Debug.LogError("ScriptableObject asset names an unknown script: " + script); return null; }
            obj.Remove("script");
            var so = CreateInstance(type);
            JsonConvert.PopulateObject(obj.ToString(), so, new JsonSerializerSettings { ContractResolver = new SerializedFields() });
            return so;
        }

        /// <summary>Reads and writes the fields Unity would serialize: public or [SerializeField] instance fields.</summary>
        internal sealed class SerializedFields : DefaultContractResolver
        {
            protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new System.Collections.Generic.List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Cloner.IsSerialized));
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }
}
