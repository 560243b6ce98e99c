// Stand-in for Unity's asset deserialisation (not a Unity type): fills an asset's public or [SerializeField] fields from JSON; a string where an Object is expected names another asset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class AssetJson
    {
        /// <summary>A type by name: UnityEngine.&lt;name&gt; first, then the name in any loaded assembly.</summary>
        internal static Type FindType(string name, Type baseType) =>
            new[] { typeof(Object).Assembly.GetType("UnityEngine." + name, false) }
                .Concat(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false)))
                .FirstOrDefault(t => t != null && baseType.IsAssignableFrom(t));

        internal static void Populate(object target, JObject values, Func<string, Type, Object> resolve)
        {
            var settings = new JsonSerializerSettings { ContractResolver = new SerializedFields(), Converters = { new AssetReference(resolve) } };
            JsonConvert.PopulateObject(values.ToString(), target, settings);
        }

        sealed class SerializedFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Cloner.IsSerialized));
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                // Readonly fields pass IsSerialized and are made writable here, so JSON fills
                // them. Unity's serializer skips readonly fields.
                p.Readable = p.Writable = true;
                return p;
            }
        }

        sealed class AssetReference : JsonConverter
        {
            readonly Func<string, Type, Object> resolve;
            public AssetReference(Func<string, Type, Object> resolve) { this.resolve = resolve; }
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override bool CanWrite => false;
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) =>
                reader.TokenType == JsonToken.String ? resolve((string)reader.Value, objectType) : null;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        }
    }
}
