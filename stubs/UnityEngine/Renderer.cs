// Stand-in for UnityEngine.Renderer, MeshRenderer, MeshFilter, Mesh, Material, Shader and RenderSettings: materials and meshes as plain data (no renderer).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Enabled and active counts as visible here, while Unity needs some camera to have
        /// rendered it.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Material material { get => (mats ??= new[] { new Material(Shader.Find("Standard")) })[0]; set => mats = new[] { value }; }
        public Material[] materials { get => mats ??= new[] { material }; set => mats = value; }
    }

    public class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        Mesh m;
        public Mesh mesh { get => m ??= new Mesh(); set => m = value; }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        internal Material() : this(Shader.Find("Standard")) { }
        public Shader shader { get; set; }
        public Color color { get => props.TryGetValue("_Color", out var c) ? (Color)c : Color.white; set => props["_Color"] = value; }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetFloat(string name, float value) => props[name] = value;
        public void SetColor(string name, Color value) => props[name] = value;
        public void SetTexture(string name, Texture value) => props[name] = value;
        public Texture GetTexture(string name) => props.TryGetValue(name, out var v) ? v as Texture : null;
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }
}
