/*
 * Declares an options page derived from VsDialogPage that adds no code of its own and names
 * CodeFormattingGeneralOptions as its control.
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
    /// This fixed GUID is the class's type identity, so changing it changes that identity.
    /// </summary>
    [Guid("6EEDC188-0A78-4519-86FF-D6188745A819")]
    [OptionsPageControl(typeof(CodeFormattingGeneralOptions))]
    public class CodeFormattingGeneralOptionsPage : VsDialogPage
    {
        public CodeFormattingGeneralOptionsPage()
        {
        }
    }
}
