// Stand-in for the UnityEngine.Analytics and UnityEngine.Serialization namespaces: src/ keeps a `using` of each and uses nothing from them.
namespace UnityEngine.Analytics { internal static class NamespaceMarker { } }
namespace UnityEngine.Serialization { internal static class NamespaceMarker { } }
