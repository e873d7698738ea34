/*
 * Declares an options page derived from VsDialogPage, tied to the GenerateDdlGeneralOptions
 * control type by its attribute.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using System.Windows.Forms;
using JallaRel.XControls;

namespace JallaRel.DbTools
{
    [Guid("FE0ABBCE-CC64-42eb-AF9D-2E526839E838")]
    [OptionsPageControl(typeof(global::GenerateDdlGeneralOptions))]
    public class GenerateDdlGeneralOptionsPage : VsDialogPage
    {
        public GenerateDdlGeneralOptionsPage()
        {

        }
    }
}
