// Stand-in for the host (RhinoCommon): namespaces the plug-in names in `using` lines and takes nothing from.
namespace Rhino.Commands { internal static class NamespaceAnchor { } }
namespace Rhino.Input { internal static class NamespaceAnchor { } }
namespace Rhino.Render { internal static class NamespaceAnchor { } }
namespace Rhino.UI { internal static class NamespaceAnchor { } }
