/*
 * Pane that adds nothing to VsToolWindowPane but its Guid, equal to
 * MySqlConfigRes.SessionManagerId, and bitmap resource 202.
 */
using System;
using System.Runtime.InteropServices;
using JallaRel.DbTools.Vs;

namespace JallaRel.DbTools.MySql
{
    [Guid("8C83D246-9831-48ea-8E08-4DEC47EB33F5")]
    public class SessionManagerPane : VsToolWindowPane
    {
        public SessionManagerPane()
            : base()
        {
            this.BitmapIndex = 0;
            this.BitmapResourceID = 202;
        }
    }
}
