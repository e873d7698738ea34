/*
 * Pane that adds nothing to VsToolWindowPane but its Guid, which equals MySqlConfigRes.HealthId,
 * and bitmap resource 203.
 */
using System;
using System.Runtime.InteropServices;
using JallaRel.DbTools.Vs;

namespace JallaRel.DbTools.MySql
{
    [Guid("C80845AF-380C-490c-B53A-ADEDE5A6CEBD")]
    public class ServerVariablesPane : VsToolWindowPane
    {
        public ServerVariablesPane()
            : base()
        {
            this.BitmapIndex = 0;
            this.BitmapResourceID = 203;
        }
    }
}
