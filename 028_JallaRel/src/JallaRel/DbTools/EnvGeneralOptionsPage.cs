/*
 * Declares an options page based on VsDialogPage that the OptionsPageControl attribute links to
 * the EnvGeneralOptions control type.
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
    /// Changing this GUID changes the class's type identity.
    /// </summary>
    [Guid("E6177DEB-E356-4f51-A6EF-26B7BBE141E9")]
    [OptionsPageControl(typeof(EnvGeneralOptions))]
    public class EnvGeneralOptionsPage : VsDialogPage
    {
        public EnvGeneralOptionsPage()
        {

        }
    }
}
