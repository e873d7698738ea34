/*
 * Declares an options page based on VsDialogPage that the OptionsPageControl attribute links to
 * the EnvOutputOptions control.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using System.Windows.Forms;
using JallaRel.XControls;

namespace JallaRel.DbTools
{
    [Guid("8D5E7A26-185C-4e44-B151-02A9ED68DBE4")]
    [OptionsPageControl(typeof(EnvOutputOptions))]
    public class EnvOutputOptionsPage : VsDialogPage
    {
        /// <summary>
        /// The constructor is empty, and the class defines no other members.
        /// </summary>
        public EnvOutputOptionsPage()
        {

        }
    }
}
