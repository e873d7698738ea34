// Stands in for the VCL.NET message record of WM_ACTIVATE (Messages unit), which the data-access design
// package's editor forms handle.
using System;

namespace Borland.Vcl
{
    public struct TWMActivate
    {
        public uint Msg;
        public ushort Active, Minimized;
        public IntPtr ActiveWindow, Result;
    }
}

namespace Borland.Vcl
{
    /// <summary>Application.OnMessage: sees each window message before it is dispatched.</summary>
    public delegate void TMessageEvent(ref tagMSG Msg, ref bool Handled);
}
