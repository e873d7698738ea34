// Stands in for the VCL unit namespaces that parts import with `using` without naming a type from them
// (Borland.Vcl.SysUtils, .Types, .Classes ...): each needs one public type to exist.
namespace Borland.VclRtl { public static class NamespaceMarker { } }
namespace Borland.Vcl.SysUtils { public static class NamespaceMarker { } }
namespace Borland.Vcl.Types { public static class NamespaceMarker { } }
namespace Borland.Vcl.SysConst { public static class NamespaceMarker { } }
namespace Borland.Vcl.Samples.Spin { public static class NamespaceMarker { } }
namespace Borland.Vcl.PlatformDefaultStyleActnCtrls { public static class NamespaceMarker { } }
namespace Borland.Vcl.Messages { public static class NamespaceMarker { } }
namespace Borland.Vcl.Menus { public static class NamespaceMarker { } }
namespace Borland.Vcl.Graphics { public static class NamespaceMarker { } }
namespace Borland.Vcl.Forms { public static class NamespaceMarker { } }
namespace Borland.Vcl.Controls { public static class NamespaceMarker { } }
namespace Borland.Vcl.Consts { public static class NamespaceMarker { } }
namespace Borland.Vcl.Classes { public static class NamespaceMarker { } }
namespace Borland.Vcl.Buttons { public static class NamespaceMarker { } }
namespace Borland.Vcl.Windows { public static class NamespaceMarker { } }
namespace Borland.Vcl.WinUtils { public static class NamespaceMarker { } }
namespace Borland.Vcl.SyncObjs { public static class NamespaceMarker { } }
namespace Borland.Vcl.StrUtils { public static class NamespaceMarker { } }
namespace Borland.Vcl.Db { public static class NamespaceMarker { } }
namespace Borland.Vcl.DB { public static class NamespaceMarker { } }
namespace Borland.Vcl.Registry { public static class NamespaceMarker { } }
namespace Borland.Vcl.ComCtrls { public static class NamespaceMarker { } }
namespace Borland.Vcl.DBCtrls { public static class NamespaceMarker { } }
