// The client library's load state, which TMySQLAPIClient reads (LoadMySQLLib, CheckMySQLLib, Dispose) but does not
// declare: the library counts as loaded while its handle is held.
using System;

namespace JallaRel.MyDac
{
    public partial class TMySQLAPIClient
    {
        public override bool LoadedMySQLLib() => hMySQLLib != IntPtr.Zero;

        public override void FreeMySQLLib()
        {
            if (hMySQLLib != IntPtr.Zero)
                Borland.Vcl.Units.Windows.FreeLibrary(hMySQLLib);
            hMySQLLib = IntPtr.Zero;
        }
    }
}
