/*
 * Declares an options page derived from VsDialogPage, linked by attribute to the
 * DataEditorPrintOptions control type.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using System.Windows.Forms;
using JallaRel.XControls;

namespace JallaRel.DbTools
{
    /// <summary>
    /// This fixed GUID is the class's identity and is separate from the GUID of every other page.
    /// </summary>
    [Guid("B62A9709-92CB-4a20-9C1D-3E26F29618EE")]
    [OptionsPageControl(typeof(DataEditorPrintOptions))]
    public class DataEditorPrintOptionsPage : VsDialogPage
    {
        public DataEditorPrintOptionsPage()
        {

        }
    }
}
