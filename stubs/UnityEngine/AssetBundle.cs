// Stand-in for UnityEngine.AssetBundle, AssetBundleManifest, AssetBundleRequest, Hash128 and Caching: a bundle is the JSON the web stand-in serves, {"assets":[{"name","type",...}]}; its assets are instances of the named type filled from the other keys (a GameObject asset is the prefab registered under its name, else one built from its "components").
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, JObject> assets = new Dictionary<string, JObject>();
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static AssetBundle FromJson(string json, string source)
        {
            var bundle = new AssetBundle { name = source };
            var root = JObject.Parse(json);
            foreach (JObject a in (JArray)root["assets"] ?? new JArray()) bundle.assets[(string)a["name"]] = a;
            return bundle;
        }

        public Object LoadAsset(string name)
        {
            if (destroyed || !assets.TryGetValue(name, out var a)) return null;
            if (loaded.TryGetValue(name, out var done) && done) return done;
            return loaded[name] = Make(a);
        }
        /// <summary>
        /// The asset is made at once, during this call; only the request's completion waits for the
        /// next frame. Unity loads the asset in the background instead.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name) => new AssetBundleRequest(LoadAsset(name));
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in loaded.Values) if (o) EngineLoop.DestroyNow(o);
            destroyed = true;
        }

        Object Make(JObject a)
        {
            var name = (string)a["name"];
            var typeName = (string)a["type"] ?? "Object";
            switch (typeName)
            {
                case "GameObject":
                    if (EngineLoop.prefabs.TryGetValue(name, out var build)) return EngineLoop.BuildPrefab(build);
                    return EngineLoop.BuildPrefab(() => MakeGameObject(name, (JArray)a["components"]));
                case "AssetBundleManifest":
                    var m = new AssetBundleManifest { name = name };
                    foreach (var p in (JObject)a["bundles"] ?? new JObject()) m.hashes[p.Key] = Hash128.Parse((string)p.Value);
                    return m;
            }
            var type = AssetJson.FindType(typeName, typeof(Object));
            if (type == null || type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                Debug.LogWarning("Asset '" + name + "' has a type the stand-in cannot make: " + typeName);
                return null;
            }
            var o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
            o.name = name;
            var values = (JObject)a.DeepClone();
            values.Remove("name"); values.Remove("type");
            if (values.Count > 0) AssetJson.Populate(o, values, Resolve);
            return o;
        }

        // A GameObject asset: {"name", "type": "GameObject", "components": [{"type": "<Component>", "<field>": value, ...}]}.
        GameObject MakeGameObject(string name, JArray components)
        {
            var go = new GameObject(name);
            foreach (JObject c in components ?? new JArray())
            {
                var type = AssetJson.FindType((string)c["type"], typeof(Component));
                if (type == null || type.IsAbstract) { Debug.LogWarning("Asset '" + name + "' names an unknown component: " + c["type"]); continue; }
                var component = go.GetComponent(type) is Component existing && typeof(Transform).IsAssignableFrom(type) ? existing : go.AddComponent(type);
                var values = (JObject)c.DeepClone();
                values.Remove("type");
                if (values.Count > 0) AssetJson.Populate(component, values, Resolve);
            }
            return go;
        }

        Object Resolve(string assetName, Type type)
        {
            var o = LoadAsset(assetName);
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }
    }

    public sealed class AssetBundleManifest : Object
    {
        internal readonly Dictionary<string, Hash128> hashes = new Dictionary<string, Hash128>();
        public Hash128 GetAssetBundleHash(string assetBundleName) => hashes.TryGetValue(assetBundleName, out var h) ? h : default;
    }

    /// <summary>Done from the frame after it was made; reading asset before that finishes it at once, as in Unity.</summary>
    public sealed class AssetBundleRequest : AsyncOperation
    {
        readonly int frame = Time.frameCount;
        internal AssetBundleRequest(Object asset) { this.asset = asset; }
        public Object asset { get; }
        internal override void Poll() { if (Time.frameCount > frame) Complete(); }
    }

    public struct Hash128 : IEquatable<Hash128>
    {
        readonly string hex;
        Hash128(string hex) { this.hex = hex; }
        public static Hash128 Parse(string hashString)
        {
            var h = new string((hashString ?? "").ToLowerInvariant().Where(Uri.IsHexDigit).ToArray());
            return new Hash128(h.Length >= 32 ? h.Substring(0, 32) : h.PadLeft(32, '0'));
        }
        public override string ToString() => hex ?? new string('0', 32);
        public bool Equals(Hash128 other) => ToString() == other.ToString();
        public override bool Equals(object obj) => obj is Hash128 h && Equals(h);
        public override int GetHashCode() => ToString().GetHashCode();
        public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
        public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
    }

    public static class Caching
    {
        public static bool ready => true;
        /// <summary>
        /// This stub always returns true and deletes nothing. Unity's version clears the cached
        /// bundles and returns false when it cannot.
        /// </summary>
        public static bool ClearCache() => true;
    }
}
