/*
 * Holds the names used as globals keys for the host services and the clipboard format, plus a
 * toolbar name.
 */
using System.Windows.Forms;

namespace JallaRel.DbTools.Utils
{
	public class BdsConfigRes
	{
		public BdsConfigRes()
		{
		}

        public static readonly string DelphiClipboardFormat = "DelphiClipboardFormat";
        public static readonly string BdsServices = "BdsServices";

        // toolbar names
        public static readonly string BdsToolsMenuBar = "ToolsMenu";
    }
}
