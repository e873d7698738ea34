// Stands in for the VCL.NET Forms unit's window-hook type that the Oracle components (038 OdacVcl) name.
namespace Borland.Vcl
{
    /// <summary>A hook on the application's main window: returns true when it has handled the message.</summary>
    public delegate bool TWindowHook(ref TMessage Message);
}
