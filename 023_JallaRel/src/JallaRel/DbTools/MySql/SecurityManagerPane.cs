/*
 * Pane that adds nothing to VsToolWindowPane but its Guid, equal to
 * MySqlConfigRes.SecurityManagerId, and bitmap resource 201.
 */
using System;
using System.Runtime.InteropServices;
using JallaRel.DbTools.Vs;

namespace JallaRel.DbTools.MySql
{
    [Guid("74861448-8EBF-4f36-964E-9D5C287B437F")]
    public class SecurityManagerPane : VsToolWindowPane
    {
		public SecurityManagerPane() : base()
			{
				this.BitmapIndex = 0;
				this.BitmapResourceID = 201;
			}
    }
}
