// Stands in for the namespaces of the Borland Developer Studio IDE assemblies that the callers import without naming a type of them.
namespace Borland.Studio.TypeMappings { internal sealed class NamespaceMarker { } }
namespace Borland.StudioVcl.Design.ToolsAPI { internal sealed class NamespaceMarker { } }
namespace Borland.Studio.ToolsAPI.Design { internal sealed class NamespaceMarker { } }
