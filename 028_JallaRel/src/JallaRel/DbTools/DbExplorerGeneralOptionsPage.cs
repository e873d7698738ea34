/*
 * Declares an options page derived from VsDialogPage that names DbExplorerGeneralOptions as its
 * control through an attribute.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using System.Windows.Forms;
using JallaRel.XControls;

namespace JallaRel.DbTools
{
    [Guid("AD477870-BEBB-43c8-B86C-A7AB6F40D43B")]
    [OptionsPageControl(typeof(DbExplorerGeneralOptions))]
    public class DbExplorerGeneralOptionsPage : VsDialogPage
    {
        /// <summary>
        /// Nothing happens in this constructor beyond the base VsDialogPage construction.
        /// </summary>
        public DbExplorerGeneralOptionsPage()
        {

        }
    }
}
