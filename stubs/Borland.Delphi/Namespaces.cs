// Stands in for the namespaces of the Delphi runtime that parts import with `using` without naming a type from them
// (Borland.Delphi.System, .System.TP, .Classes, .SysUtils, .Variants): each needs one public type to exist.
namespace Borland.Delphi.System { public static class NamespaceMarker { } }
namespace Borland.Delphi.System.TP { public static class NamespaceMarker { } }
namespace Borland.Delphi.Classes { public static class NamespaceMarker { } }
namespace Borland.Delphi.SysUtils { public static class NamespaceMarker { } }
namespace Borland.Delphi.Variants { public static class NamespaceMarker { } }
