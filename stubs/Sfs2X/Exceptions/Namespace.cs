// Stand-in for the namespace Sfs2X.Exceptions: src/ only imports it (no type is used), so it holds no public type.
namespace Sfs2X.Exceptions { internal static class NamespaceAnchor { } }
