// Stands in for the Win32 temporary-file calls of the Borland VCL.NET Windows unit (GetTempPath, GetTempFileName).
using System.IO;
using System.Text;

namespace Borland.Vcl.Units
{
    public static partial class Windows
    {
        /// <summary>Puts the temporary folder (with a trailing separator) into Buffer; returns its length.</summary>
        public static uint GetTempPath(uint BufferLength, StringBuilder Buffer)
        {
            Buffer.Clear().Append(Path.GetTempPath());
            return (uint)Buffer.Length;
        }

        /// <summary>Creates an empty file of a new name (Prefix + hex number + ".tmp") in PathName; returns its number (0 on failure).</summary>
        public static uint GetTempFileName(string PathName, string Prefix, uint Unique, StringBuilder TempFileName)
        {
            string prefix = Prefix.TrimEnd('\0');
            for (uint n = Unique != 0 ? Unique : 1; n < 0x10000; n++)
            {
                string name = Path.Combine(PathName, prefix + n.ToString("X") + ".tmp");
                if (Unique != 0) { TempFileName.Clear().Append(name); return n; }
                try { using (new FileStream(name, FileMode.CreateNew)) { } }
                catch (IOException) { continue; }
                TempFileName.Clear().Append(name);
                return n;
            }
            return 0;
        }
    }
}
