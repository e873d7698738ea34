/*
 * Pane that adds nothing to VsToolWindowPane but its Guid, equal to
 * MySqlConfigRes.ServiceManagerId, and bitmap resource 204.
 */
using System;
using System.Runtime.InteropServices;
using JallaRel.DbTools.Vs;

namespace JallaRel.DbTools.MySql
{
    [Guid("60B6A4DA-B62B-4fc7-8D0D-3487C1DD2A55")]
    public class ServiceManagerPane : VsToolWindowPane
    {
        public ServiceManagerPane()
            : base()
        {
            this.BitmapIndex = 0;
            this.BitmapResourceID = 204;
        }
    }
}
