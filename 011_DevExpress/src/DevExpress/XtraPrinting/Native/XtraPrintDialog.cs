/*
 * Shows the Win32 print dialog for a PrintDocument. RunDialog fills a PRINTDLG from the document's
 * PrinterSettings and shows it through ShowPrintDlg, which picks the 32- or 64-bit structure
 * layout. On OK it writes the chosen printer, page settings, range, copies and print-to-file flag
 * back to the document. It frees the global handles whether or not the user confirms. Reset does
 * nothing because all state lives in the document.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Security.Permissions;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace DevExpress.XtraPrinting.Native {
  #region XtraPrintDialog
  [ToolboxItem(false)]
  public class XtraPrintDialog : CommonDialog {
    #region class PRINTDLG
    /// <summary>
    /// Pack=1 and the field order follow the layout of the native PRINTDLG structure in a 32-bit
    /// process; a 64-bit process passes the same fields in PRINTDLG64. Changing either one would
    /// break the PrintDlg call.
    /// </summary>
    [ StructLayout(LayoutKind.Sequential, Pack=1, CharSet=CharSet.Auto)]
    private class PRINTDLG {
      public int     lStructSize;
      public IntPtr  hwndOwner;
      public IntPtr  hDevMode;
      public IntPtr  hDevNames;
      public IntPtr  hDC;
      public int     Flags;
      public short   nFromPage;
      public short   nToPage;
      public short   nMinPage;
      public short   nMaxPage;
      public short   nCopies;
      public IntPtr  hInstance;
      public IntPtr  lCustData;
      public WndProc lpfnPrintHook;
      public WndProc lpfnSetupHook;
      public string  lpPrintTemplateName;
      public string  lpSetupTemplateName;
      public IntPtr  hPrintTemplate;
      public IntPtr  hSetupTemplate;

      public PRINTDLG(IntPtr ownerWindow, int flags, short copies, WndProc hookProc) {
        // The size of this packed layout; ShowPrintDlg replaces it with the larger 64-bit size
        // when it copies the fields.
        lStructSize = Marshal.SizeOf(this);
        hwndOwner = ownerWindow;
        hDevMode = IntPtr.Zero;
        hDevNames = IntPtr.Zero;
        Flags = flags;
        hDC = IntPtr.Zero;
        nFromPage = 1;
        nToPage = 1;
        nMinPage = 0;
        // Defaults only; RunDialog overwrites all four page fields from the document's settings
        // before showing the dialog.
        nMaxPage = 9999;
        nCopies = copies;
        hInstance = IntPtr.Zero;
        lCustData = IntPtr.Zero;
        lpfnPrintHook = hookProc;
        lpfnSetupHook = null;
        lpPrintTemplateName = null;
        lpSetupTemplateName = null;
        hPrintTemplate = IntPtr.Zero;
        hSetupTemplate = IntPtr.Zero;
      }
    }

    /// <summary>
    /// The same fields at natural alignment: the layout of the native PRINTDLG structure in a
    /// 64-bit process.
    /// </summary>
    [ StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
    private class PRINTDLG64 {
      public int     lStructSize;
      public IntPtr  hwndOwner;
      public IntPtr  hDevMode;
      public IntPtr  hDevNames;
      public IntPtr  hDC;
      public int     Flags;
      public short   nFromPage;
      public short   nToPage;
      public short   nMinPage;
      public short   nMaxPage;
      public short   nCopies;
      public IntPtr  hInstance;
      public IntPtr  lCustData;
      public WndProc lpfnPrintHook;
      public WndProc lpfnSetupHook;
      public string  lpPrintTemplateName;
      public string  lpSetupTemplateName;
      public IntPtr  hPrintTemplate;
      public IntPtr  hSetupTemplate;
    }
    #endregion
  

    [DllImport("comdlg32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    static extern bool PrintDlg([In, Out] PRINTDLG lppd);
    [DllImport("comdlg32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    static extern bool PrintDlg([In, Out] PRINTDLG64 lppd);
    /// <summary>
    /// A 64-bit process copies the fields into PRINTDLG64 for the call and back after it.
    /// </summary>
    static bool ShowPrintDlg(PRINTDLG lppd) {
      // A 4-byte IntPtr means a 32-bit process, where the packed PRINTDLG matches the native
      // layout as is.
      if(IntPtr.Size == 4)
        return PrintDlg(lppd);
      PRINTDLG64 lppd64 = new PRINTDLG64();
      CopyFields(lppd, lppd64);
      // Set after the copy, because CopyFields would otherwise bring over the 32-bit size.
      lppd64.lStructSize = Marshal.SizeOf(lppd64);
      bool result = PrintDlg(lppd64);
      // Copying back lets the caller read the handles, flags, pages and copies the user chose.
      CopyFields(lppd64, lppd);
      return result;
    }
    /// <summary>
    /// Matches public fields by name through reflection, so each field of the source must exist in
    /// the target, as it does for the two PRINTDLG classes. Strings and delegates are copied as
    /// references.
    /// </summary>
    static void CopyFields(object source, object target) {
      foreach(FieldInfo field in source.GetType().GetFields())
        target.GetType().GetField(field.Name).SetValue(target, field.GetValue(source));
    }
    const int PD_NOSELECTION = 0x00000004;
    const int PD_NOPAGENUMS = 0x00000008;
    const int PD_PRINTTOFILE = 0x00000020;
    const int PD_USEDEVMODECOPIESANDCOLLATE = 0x00040000;
    const int PD_NOCURRENTPAGE = 0x00800000;

    PrintDocument document;

    public XtraPrintDialog(PrintDocument document) {
      this.document = document;
    }

    public override void Reset() {
    }

    protected override bool RunDialog(IntPtr hwndOwner) {
      // Greys out the Selection and Current Page choices while still allowing a page range.
      int flags = PD_NOSELECTION
        | PD_NOCURRENTPAGE;

      PRINTDLG dialog = new PRINTDLG(hwndOwner, flags, document.PrinterSettings.Copies, new WndProc(HookProc));
      try {
        // With no valid printer both handles stay zero, and the dialog then starts from the
        // default printer.
        dialog.hDevMode = document.PrinterSettings.GetHdevmode(document.DefaultPageSettings);
        dialog.hDevNames = document.PrinterSettings.GetHdevnames();
      } catch (InvalidPrinterException) {
        dialog.hDevMode = IntPtr.Zero;
        dialog.hDevNames = IntPtr.Zero;
      }

      dialog.nFromPage = (short) document.PrinterSettings.FromPage;
      dialog.nToPage = (short) document.PrinterSettings.ToPage;
      dialog.nMinPage = (short) document.PrinterSettings.MinimumPage;
      dialog.nMaxPage = (short) document.PrinterSettings.MaximumPage;

      // SetHdevnames and SetHdevmode copy the data out of the handles, so freeing them in finally,
      // on OK, Cancel or an exception, still leaves the settings intact.
      try {
        if(!ShowPrintDlg(dialog))
          return false;

        document.PrinterSettings.SetHdevnames(dialog.hDevNames);
        document.PrinterSettings.SetHdevmode(dialog.hDevMode);
        document.DefaultPageSettings.SetHdevmode(dialog.hDevMode);
      }
      finally {
        Win32.GlobalFree(new HandleRef(null, dialog.hDevMode));
        Win32.GlobalFree(new HandleRef(null, dialog.hDevNames));
      }

      // The low two bits of Flags give the range: 0 all pages, 1 selection, 2 page numbers, which
      // are the same values as PrintRange. For example, Flags ending in binary 10 gives SomePages.
      document.PrinterSettings.PrintRange = (PrintRange)(dialog.Flags & 3);
      document.PrinterSettings.PrintToFile = (dialog.Flags & PD_PRINTTOFILE) == PD_PRINTTOFILE;
      // Read from the structure after the call, so the range the user typed replaces the one
      // passed in.
      document.PrinterSettings.FromPage = dialog.nFromPage;
      document.PrinterSettings.ToPage = dialog.nToPage;
      document.PrinterSettings.Copies = dialog.nCopies;
      return true;
    }
  }
  #endregion
}
