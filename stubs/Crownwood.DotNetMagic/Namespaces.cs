// Stand-in for the namespaces of Crownwood.DotNetMagic that the callers import without naming a type of them.
namespace Crownwood.DotNetMagic.Common { internal sealed class NamespaceMarker { } }
namespace Crownwood.DotNetMagic.Controls { internal sealed class NamespaceMarker { } }
namespace Crownwood.DotNetMagic.Docking { internal sealed class NamespaceMarker { } }
