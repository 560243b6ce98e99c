// Stand-in for the namespace Sfs2X.Controllers: src/ only imports it (no type is used), so it holds no public type.
namespace Sfs2X.Controllers { internal static class NamespaceAnchor { } }
