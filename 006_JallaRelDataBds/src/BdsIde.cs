/*
 * Bridges the designer-side IIde contract to the IDE. It opens help topics in an external viewer
 * found under the Program Files folder. It resolves design services by matching a GUID string
 * against the exported types of loaded assemblies, then asks the IDE's service registry for the
 * matching type.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Runtime.InteropServices;
using System.Globalization;

using Borland.Studio.ToolsAPI;
using JallaRel.Common.Design;


namespace JallaRel.Data.Bds
{
    public class BdsIde : IIde
    {
        [DllImport("shell32.dll", EntryPoint="SHGetSpecialFolderPath")]
        private static extern int SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate);

        private const int CSIDL_PROGRAM_FILES = 38;
        
        public void DisplayHelpTopic(string url)
        {
            // 260 characters matches the Windows MAX_PATH buffer that the shell call fills.
            StringBuilder path = new StringBuilder(260);
            SHGetSpecialFolderPath(IntPtr.Zero, path, CSIDL_PROGRAM_FILES, false);
            Process.Start(path + "\\Common Files\\Microsoft Shared\\Help\\dexplore.exe", "/helpcol " + url);
        }

        public object GetService(string designServiceId)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Only assemblies whose lowercased full name contains jallarel are scanned, and
                // the first type whose GUID matches wins.
                if (assembly.FullName.ToLower(CultureInfo.InvariantCulture).IndexOf("jallarel") >= 0)
                {
                    Type[] types = assembly.GetExportedTypes();
                    foreach (Type type in types)
                    {
                        // Guid.ToString() gives hyphenated digits without braces, so an id written
                        // with braces never matches; the case-insensitive compare accepts either
                        // hex case.
                        if (String.Compare(type.GUID.ToString(), designServiceId, true,
                            CultureInfo.InvariantCulture) == 0)
                        {
                            return BorlandIDE.Services.GetService(type);
                        }
                    }
                }
            }

            return null;
        }
    }
}
