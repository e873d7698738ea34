// Stands in for the VCL for .NET unit classes that the parts name only to run their initialization
// (RuntimeHelpers.RunClassConstructor(typeof(Unit).TypeHandle)) or for a few constants: nothing to initialize here;
// FileCtrl's SelectDirectory shows the Windows Forms folder dialog.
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
    public static class FileCtrl
    {
        /// <summary>Lets the user pick a folder, starting at Directory; true (Directory then holds it) on OK.</summary>
        public static bool SelectDirectory(ref string Directory, TSelectDirOpts Options, int HelpCtx)
        {
            using (var Dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = Directory, ShowNewFolderButton = (Options & TSelectDirOpts.sdAllowCreate) != 0 })
            {
                if (Dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return false;
                Directory = Dialog.SelectedPath;
                return true;
            }
        }
    }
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
