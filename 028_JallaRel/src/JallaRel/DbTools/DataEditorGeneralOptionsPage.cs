/*
 * Declares an options page derived from VsDialogPage, linked by attribute to the
 * DataEditorGeneralOptions control type.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using System.Windows.Forms;
using JallaRel.XControls;

namespace JallaRel.DbTools
{
    [Guid("3F0CE8DB-2368-4a81-AE26-2F19B7EA11AD")]
    [OptionsPageControl(typeof(DataEditorGeneralOptions))]
    public class DataEditorGeneralOptionsPage : VsDialogPage
    {
        /// <summary>
        /// The constructor is empty, so all page behaviour is inherited from VsDialogPage.
        /// </summary>
        public DataEditorGeneralOptionsPage()
        {

        }
    }
}
