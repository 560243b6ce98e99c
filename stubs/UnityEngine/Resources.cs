// Stand-in for UnityEngine.Resources: registered prefabs first, then files under <output>/Resources: <path>.asset.json → ScriptableObject ("script") or another asset type ("type"), .txt/.bytes/.json → TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] TextExtensions = { ".txt", ".bytes", ".json" };
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Forget(string path) { if (path == null) cache.Clear(); else cache.Remove(path); }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var asset = LoadAny(path);
            if (asset == null) return null;
            if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var prefix = path.Trim('/');
            var names = EngineLoop.prefabs.Keys.Where(k => prefix.Length == 0 || k.StartsWith(prefix + "/")).ToList();
            var dir = Path.Combine(Root, prefix);
            bool filesMayMatch = !typeof(GameObject).IsAssignableFrom(typeof(T)) && !typeof(Component).IsAssignableFrom(typeof(T));
            if (filesMayMatch && Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    var rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
                    var name = rel.EndsWith(".asset.json") ? rel.Substring(0, rel.Length - ".asset.json".Length) : rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    if (!names.Contains(name)) names.Add(name);
                }
            return names.Select(n => Load(n, typeof(T))).OfType<T>().ToArray();
        }

        /// <summary>
        /// Completes at once and frees nothing here, unlike Unity, which unloads unreferenced
        /// assets over the returned operation.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }

        static Object LoadAny(string path)
        {
            if (cache.TryGetValue(path, out var cached) && cached) return cached;
            Object asset = null;
            if (EngineLoop.prefabs.TryGetValue(path, out var build)) asset = EngineLoop.BuildPrefab(build);
            else
            {
                var file = Path.Combine(Root, path);
                if (File.Exists(file + ".asset.json")) asset = AssetFromJson(File.ReadAllText(file + ".asset.json"));
                else
                    foreach (var ext in TextExtensions)
                        if (File.Exists(file + ext)) { asset = new TextAsset(File.ReadAllBytes(file + ext)); break; }
            }
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            return cache[path] = asset;
        }

        // {"script": "<ScriptableObject class>", ...} or {"type": "<Object type>", ...} (an animator controller, a render
        // texture, ...): the asset, its serialized fields filled from the other keys.
        static Object AssetFromJson(string json)
        {
            var values = JObject.Parse(json);
            if (values["script"] != null) return ScriptableObject.FromJson(json);
            var type = AssetJson.FindType((string)values["type"] ?? "", typeof(Object));
            if (type == null || type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                Debug.LogError("Resources asset names a type the stand-in cannot make: " + values["type"]);
                return null;
            }
            values.Remove("type");
            var asset = (Object)Activator.CreateInstance(type, true);
            AssetJson.Populate(asset, values, Load);
            return asset;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text ?? "")) { }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }
}
