/*
 * Declares the COM-visible IUnknown interface the IDE side uses to connect to this add-in: a start
 * and end initialization pair taking IBdsServices, teardown, document deactivation and drag-drop
 * helper lookup.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace JallaRel.DbTools.Bds
{
  [
  Guid("7E5999AF-8E58-44A7-97A8-115ACD1F1C0A"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
  ComVisible(true)
  ]
  public interface IBdsConnect
  {
    bool IsDotNetIdeServicesInitialized();
    void StartInitialize(IBdsServices bdsServices);
    void EndInitialize();
    void FinalizeConnection();

    void DocumentDeactivated();
    [return: MarshalAs(UnmanagedType.IUnknown)]
    object GetDragDropHelper(string name);
  }
}
