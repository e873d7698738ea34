// Stand-in for the namespaces of DevExpress.XtraEditors that the callers import without naming a type of them.
namespace DevExpress.XtraEditors.Handler { internal sealed class NamespaceMarker { } }
