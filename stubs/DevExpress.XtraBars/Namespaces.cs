// Stand-in for the namespaces of DevExpress.XtraBars that the callers import without naming a type of them.
namespace DevExpress.XtraBars { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraBars.Commands { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraBars.Controls { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraBars.Customization { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraBars.Docking { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraBars.Docking.Paint { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraBars.Drawing { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraBars.Localization { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraBars.Painters { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraBars.Ribbon { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraBars.Styles { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraBars.ViewInfo { internal sealed class NamespaceMarker { } }
