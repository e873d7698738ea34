// Stand-in for the namespaces of DevExpress.Utils that the callers import without naming a type of them.
namespace DevExpress.Accessibility { internal sealed class NamespaceMarker { } }
namespace DevExpress.Data.Filtering { internal sealed class NamespaceMarker { } }
namespace DevExpress.Utils.Controls { internal sealed class NamespaceMarker { } }
namespace DevExpress.Utils.Design { internal sealed class NamespaceMarker { } }
namespace DevExpress.Utils.Frames { internal sealed class NamespaceMarker { } }
namespace DevExpress.Utils.Serializing { internal sealed class NamespaceMarker { } }
