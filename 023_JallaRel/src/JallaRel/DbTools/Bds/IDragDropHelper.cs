/*
 * COM-visible interface, reached through IUnknown under a fixed GUID, that exposes a drop point
 * and the four edges of a client area as integers after a wait call.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.DbTools.Bds
{
    [ComVisible(true)]
    [GuidAttribute("538A9DED-E13F-4971-8C37-CB3EDA31270B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDragDropHelper
    {
        void WaitForInfo();
        int DropX { get; }
        int DropY { get; }
        int ClientLeft { get; }
        int ClientTop { get; }
        int ClientRight { get; }
        int ClientBottom { get; }
    }
}
