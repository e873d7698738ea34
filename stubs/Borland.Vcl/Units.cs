// Stands in for the VCL for .NET unit classes that the parts name only to run their initialization
// (RuntimeHelpers.RunClassConstructor(typeof(Unit).TypeHandle)) or for a few constants: nothing to initialize here.
namespace Borland.Vcl.Units
{
    public static class StdCtrls { }
    public static class ExtCtrls { }
    public static class Buttons { }
    public static class ComCtrls { }
    public static class DBCtrls { }
    public static class DBGrids { }
    public static class Mask { }
    public static class Menus { }
    public static class FileCtrl { }
    public static class DBCommonTypes { }
    public static class Registry { }
    public static class SyncObjs { }
    public static class Contnrs { }
    public static class DBConsts { }
    public static class Grids { }
    public static class ImgList { }
    public static class Consts { }
    public static class SvcMgr { }
    public static class ActnList { }
}
