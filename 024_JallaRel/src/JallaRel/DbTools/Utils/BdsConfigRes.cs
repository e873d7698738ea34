/*
 * Holds three static read-only string values, set once when the class is first used.
 */
namespace JallaRel.DbTools.Utils
{
    public class BdsConfigRes
    {
        public static readonly string DelphiClipboardFormat = "DelphiClipboardFormat";

        public static readonly string BdsServices = @"BdsServices";
        public static readonly string BdsToolsMenuBar = @"ToolsMenu";
    }
}
