// Stand-in for UnityEngine.ScriptableObject: a data asset; Resources loads one from JSON {"script": "<ClassName>", "<field>": value, ...} (a string for an Object field names a Resources asset).
using System;
using Newtonsoft.Json.Linq;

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
            var type = AssetJson.FindType(script, typeof(ScriptableObject));
            if (type == null) { Debug.LogError("ScriptableObject asset names an unknown script: " + script); return null; }
            obj.Remove("script");
            var so = CreateInstance(type);
            AssetJson.Populate(so, obj, Resources.Load);
            return so;
        }
    }
}
