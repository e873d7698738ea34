// Stand-in for the namespaces of DevExpress.XtraBars that the callers import without naming a type of them.
namespace DevExpress.XtraBars.Commands { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraBars.Drawing { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraBars.Ribbon { internal sealed class NamespaceMarker { } }
