// Stand-in for the namespaces of DevExpress.XtraGrid that the callers import without naming a type of them.
namespace DevExpress.XtraGrid.Columns.Serializing { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Drawing { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Frames { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Menu { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraGrid.Views.Layout { internal sealed class NamespaceMarker { } }
