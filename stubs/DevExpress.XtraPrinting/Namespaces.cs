// Stand-in for the namespaces of DevExpress.XtraPrinting that the callers import without naming a type of them.
namespace DevExpress.XtraPrinting.Commands { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraPrinting.Control { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraPrinting.Localization { internal sealed class NamespaceMarker { } }
namespace DevExpress.XtraPrintingLinks { internal sealed class NamespaceMarker { } }
