/*
 * Declares an options page based on VsDialogPage that is tied to DateFormatOptionsControl through
 * its attribute.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using System.Windows.Forms;
using JallaRel.XControls;

namespace JallaRel.DbTools
{
    [Guid("595672CE-DDE3-42be-AD42-56C583AA9760")]
    [OptionsPageControl(typeof(global::DateFormatOptionsControl))]
    public class DataEditorFormatOptionsPage : VsDialogPage
    {
        public DataEditorFormatOptionsPage()
        {
        }
    }
}
