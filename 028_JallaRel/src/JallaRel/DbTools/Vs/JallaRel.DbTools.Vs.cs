/*
 * Declares two internal editor factory classes that add nothing to VsBaseEditorFactory except an
 * empty public constructor, so every behaviour they have comes from that base class. They differ
 * only in their Guid attribute, which gives each type its own fixed COM class identifier. A caller
 * picks between the SQL and query factory by that identifier, not by any difference in code.
 */
namespace JallaRel.DbTools.Vs
{
  using System;
  using System.Windows.Forms;
  using System.Runtime.InteropServices;
  using System.Runtime.CompilerServices;
  
  using Microsoft.Win32;
  using EnvDTE;
  using VSLangProj;

  using Microsoft.VisualStudio;
  using Microsoft.VisualStudio.Shell;
  using Microsoft.VisualStudio.Shell.Interop;
  using Microsoft.VisualStudio.TextManager.Interop;
  using Microsoft.VisualStudio.Debugger.Interop;
  using IServiceProvider = System.IServiceProvider;
  using Microsoft.VisualStudio.Package;
  using OleInterop = Microsoft.VisualStudio.OLE.Interop;

  using JallaRel.XBars;
  using JallaRel.XData;
  using JallaRel.XGrid;
  using JallaRel.XEditors;
  using JallaRel.XPrinting;
  using JallaRel.XUtils;

  using JallaRel.DbTools.Data;
  using JallaRel.DbTools.Utils;
  using JallaRel.DbTools.Controls;
  using JallaRel.DbTools.CommonRes;
  using JallaRel.DbTools.Vs;
  using JallaRel.DbTools.Vs.Common;
  

  /// <summary>
  /// The Guid attribute fixes this type's COM class identifier. It must stay different from the one
  /// on VsQueryEditorFactory, or the two factories could not be told apart by it.
  /// </summary>
  [Guid("0DE17B81-2A39-45a5-8D91-101C7D2C3419")]
  internal class VsSQLEditorFactory : VsBaseEditorFactory
  {
    /// <summary>
    /// Initialise a new instance of the <see>EditorFactory</see> class.
    /// </summary>
    public VsSQLEditorFactory() {}

  }
}

namespace JallaRel.DbTools.Vs
{
  using System;
  using System.ComponentModel.Design;
  using System.Diagnostics;
  using System.Windows.Forms;
  using System.Runtime.InteropServices;
  using System.Runtime.CompilerServices;
  
  using Microsoft.Win32;
  using EnvDTE;
  using VSLangProj;

  using Microsoft.VisualStudio;
  using Microsoft.VisualStudio.TextManager.Interop;
  using Microsoft.VisualStudio.Shell;
  using Microsoft.VisualStudio.Shell.Interop;
  using Microsoft.VisualStudio.OLE.Interop;
  using IServiceProvider = System.IServiceProvider;

  using JallaRel.XBars;
  using JallaRel.XGrid;
  using JallaRel.XUtils;
  using JallaRel.XEditors;
  using JallaRel.XData;

  using JallaRel.DbTools.Data;
  using JallaRel.DbTools.Controls;
  using JallaRel.DbTools.Utils;
  using JallaRel.DbTools.CommonRes;
  using JallaRel.DbTools.Vs;
  using JallaRel.DbTools.Vs.Common;
  using Process = System.Diagnostics.Process;

  /// <summary>
  /// This Guid is the only thing separating this factory from VsSQLEditorFactory. Changing it
  /// changes the identifier this type is known by.
  /// </summary>
  [Guid("0EE8C8B6-2F29-468e-8B62-CEF1AD1F428F")]
  internal class VsQueryEditorFactory : VsBaseEditorFactory
  {
    /// <summary>
    /// Initialise a new instance of the <see>EditorFactory</see> class.
    /// </summary>
    public VsQueryEditorFactory() {}
  }
}
