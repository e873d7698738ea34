// Stand-in for the namespaces of DevExpress.XtraEditors that the callers import without naming a type of them.
namespace DevExpress.XtraEditors { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraEditors.Container { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraEditors.Controls { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraEditors.Drawing { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraEditors.Handler { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraEditors.Mask { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraEditors.Popup { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraEditors.Registrator { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraEditors.Repository { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraEditors.ViewInfo { internal sealed class NamespaceMarker { } }
