// Stands in for the Windows library loader (LoadLibrary/FreeLibrary of the VCL's Windows unit) off Windows: dlopen, with
// the library names mapped as Mono maps a DllImport's (the dllmap entries of the loaded assemblies' .config files).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace Borland.Vcl.Units
{
    static class UnixLibrary
    {
        [DllImport("libdl.so.2")] static extern IntPtr dlopen(string file, int mode);
        [DllImport("libdl.so.2")] static extern int dlclose(IntPtr handle);
        const int RTLD_NOW = 2;

        public static IntPtr Load(string name)
        {
            IntPtr handle = dlopen(name, RTLD_NOW);
            return handle != IntPtr.Zero ? handle : dlopen(MappedName(name), RTLD_NOW);
        }

        public static bool Free(IntPtr handle) => handle != IntPtr.Zero && dlclose(handle) == 0;

        /// <summary>The target of the first dllmap entry for the name in a loaded assembly's configuration, else the name.</summary>
        static string MappedName(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                string config = assembly.IsDynamic || assembly.Location == "" ? "" : assembly.Location + ".config";
                if (!File.Exists(config))
                    continue;
                var doc = new XmlDocument();
                doc.Load(config);
                foreach (XmlElement map in doc.SelectNodes("/configuration/dllmap"))
                    if (string.Equals(map.GetAttribute("dll"), name, StringComparison.OrdinalIgnoreCase) && map.HasAttribute("target"))
                        return map.GetAttribute("target");
            }
            return name;
        }
    }
}
