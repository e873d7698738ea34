/*
 * Declares an options page based on VsDialogPage whose attribute ties it to the
 * DataEditorColorsOptions control type.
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
    /// This GUID is this class's own identity and must differ from the other pages' values.
    /// </summary>
    [Guid("1C0F3C6F-262B-4ba9-8462-98CEF1BDDE44")]
    [OptionsPageControl(typeof(DataEditorColorsOptions))]
    public class DataEditorColorsOptionsPage : VsDialogPage
    {
        public DataEditorColorsOptionsPage()
        {

        }
    }
}
