/*
 * A panel that offers every window message to ControlMessageFilter.PreProcess first and skips
 * default handling when it returns true.
 */
using System.Windows.Forms;

using Devart.SytaTor.Utils;

internal sealed class MessageFilterPanel : Panel
{
    protected override void WndProc(ref Message m)
    {
        if (ControlMessageFilter.PreProcess(this, ref m))
            return;

        base.WndProc(ref m);
    }
}
