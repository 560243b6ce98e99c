// Stand-in for what a scene or prefab file would have set: blank placeholders for serialized UnityEngine.Object references left null after a scene build.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const int MaxDepth = 2;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>
        {
            { typeof(UI.Graphic), typeof(UI.Image) }, { typeof(UI.MaskableGraphic), typeof(UI.Image) }, { typeof(UI.Selectable), typeof(UI.Button) },
            { typeof(Collider), typeof(BoxCollider) }, { typeof(Renderer), typeof(MeshRenderer) }, { typeof(Texture), typeof(Texture2D) },
        };

        /// <summary>Fills the null serialized references of the project components in <paramref name="components"/>; <paramref name="domain"/> is searched for existing components to reuse.</summary>
        internal static void Fill(List<Component> components, List<GameObject> domain)
        {
            var queue = new Queue<(Component c, int depth)>(components.Select(c => (c, 0)));
            var done = new HashSet<Component>();
            while (queue.Count > 0)
            {
                var (c, depth) = queue.Dequeue();
                if (c == null || c.destroyed || !done.Add(c)) continue;
                if (c is UI.InputField input) FillInputField(input);
                if (c.GetType().Assembly == Cloner.EngineAssembly) continue;
                for (var t = c.GetType(); t != null && t.Assembly != Cloner.EngineAssembly; t = t.BaseType)
                    foreach (var f in t.GetFields(Fields))
                    {
                        if (f.IsInitOnly || f.IsLiteral || !Cloner.IsSerialized(f)) continue;
                        var ft = f.FieldType;
                        var value = f.GetValue(c);
                        if (value != null) continue;
                        // Unity leaves an unassigned object reference null after loading, whereas
                        // here it gets a made-up or reused object; the empty-list, empty-array and
                        // serializable-class defaults below do match Unity's deserialization.
                        if (typeof(Object).IsAssignableFrom(ft))
                        {
                            var made = Make(ft, f.Name, c.gameObject, domain, out var newComponent);
                            if (made == null) continue;
                            f.SetValue(c, made);
                            if (newComponent != null && depth + 1 < MaxDepth) queue.Enqueue((newComponent, depth + 1));
                        }
                        else if (EmptyCollection(ft) is object empty) f.SetValue(c, empty);
                        else if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null
                                 && !typeof(Delegate).IsAssignableFrom(ft) && ft != typeof(string))
                            f.SetValue(c, Activator.CreateInstance(ft));
                    }
            }
        }

        static Object Make(Type type, string fieldName, GameObject owner, List<GameObject> domain, out Component newComponent)
        {
            newComponent = null;
            if (Concrete.TryGetValue(type, out var concrete)) type = concrete;
            if (type.IsAbstract || type.ContainsGenericParameters) return null;
            if (type == typeof(GameObject)) return Child(fieldName, owner);
            if (typeof(Transform).IsAssignableFrom(type)) return Child(fieldName, owner).transform;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
                if (type.Assembly != Cloner.EngineAssembly)
                {
                    var existing = domain.Where(g => !g.destroyed).SelectMany(g => g.components).FirstOrDefault(x => !x.destroyed && type.IsInstanceOfType(x));
                    if (existing != null) return existing;
                }
                var go = Child(fieldName, owner);
                newComponent = go.AddComponent(type);
                return newComponent;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type);
                so.name = fieldName;
                for (var t = type; t != null && t.Assembly != Cloner.EngineAssembly; t = t.BaseType)
                    foreach (var f in t.GetFields(Fields))
                        if (!f.IsInitOnly && Cloner.IsSerialized(f) && f.GetValue(so) == null && EmptyCollection(f.FieldType) is object empty) f.SetValue(so, empty);
                return so;
            }
            try
            {
                var o = (Object)Activator.CreateInstance(type, true);
                o.name = fieldName;
                return o;
            }
            catch (MissingMethodException) { return null; }
        }

        static object EmptyCollection(Type t) =>
            t.IsArray && t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0)
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(t) : null;

        // An input field in a scene file always has its Text and placeholder children.
        static void FillInputField(UI.InputField input)
        {
            if (input.textComponent == null) input.textComponent = Child("Text", input.gameObject).AddComponent<UI.Text>();
            if (input.placeholder == null) input.placeholder = Child("Placeholder", input.gameObject).AddComponent<UI.Text>();
        }

        static GameObject Child(string name, GameObject owner)
        {
            var go = new GameObject(name);
            go.transform.SetParentSilently(owner.transform);
            return go;
        }
    }
}
