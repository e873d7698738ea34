// Stands in for the namespaces of the Delphi runtime that parts import with `using` without naming a type from them
// (Borland.Delphi.System, .System.TP, .Classes, .SysUtils, .Variants): each needs one public type to exist.
namespace Borland.Delphi.System { public static class NamespaceMarker { } }
namespace Borland.Delphi.System.TP { public static class NamespaceMarker { } }
namespace Borland.Delphi.Classes { public static class NamespaceMarker { } }
namespace Borland.Delphi.SysUtils { public static class NamespaceMarker { } }
namespace Borland.Delphi.Variants { public static class NamespaceMarker { } }
namespace Borland.Delphi.TypeInfo { public static class NamespaceMarker { } }
namespace Borland.Delphi.SysType { public static class NamespaceMarker { } }
namespace Borland.Delphi.StrUtils { public static class NamespaceMarker { } }
namespace Borland.Delphi.Math { public static class NamespaceMarker { } }
namespace Borland.Delphi.ArrayEx { public static class NamespaceMarker { } }
namespace Borland.Delphi.Data { public static class NamespaceMarker { } }
namespace Borland.Delphi.Types { public static class NamespaceMarker { } }
namespace Borland.Delphi.Foundation { public static class NamespaceMarker { } }
namespace Borland.Delphi.Windows { public static class NamespaceMarker { } }
namespace Borland.Delphi.SysInit { public static class NamespaceMarker { } }
namespace Borland.Delphi.Ole { public static class NamespaceMarker { } }
namespace Borland.Delphi.DesignIntf { public static class NamespaceMarker { } }
namespace Borland.Delphi.Consts { public static class NamespaceMarker { } }
namespace Borland.Delphi.Data.DB { public static class NamespaceMarker { } }
namespace Borland.Delphi.Data.Consts { public static class NamespaceMarker { } }
