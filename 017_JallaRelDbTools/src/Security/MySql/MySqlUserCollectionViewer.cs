/*
 * Lists MySQL users in the shared object grid, with five extra columns: host, a grant-option flag
 * and three per-user limits. The constructor first builds the columns, then sets their captions
 * from resources, and then renames them from the static column-name fields. GetDbObjectRow turns
 * each user into one row array, whose last five values follow the order in which the columns were
 * added.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;

using JallaRel.DbTools;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Security.MySql
{
	internal class MySqlUserCollectionViewer : DbObjectCollectionViewer
	{
		private System.Data.DataColumn dcHost;
		private System.Data.DataColumn dcWithGrantOptions;
		private System.Data.DataColumn dcMaxConnections;
		private System.Data.DataColumn dcMaxQueries;
		private System.Data.DataColumn dcMaxUpdates;
    private System.ComponentModel.IContainer components = null;


    /// <summary>
    /// Protected static so subclasses share the same column names; they are applied to the columns
    /// only in the constructor.
    /// </summary>
    protected static string
			columnHost = "Host",
			columnWithGrantOptions = "WithGrantOptions",
			columnMaxConnections = "MaxConnections",
			columnMaxQueries = "MaxQueries",
			columnMaxUpdates = "MaxUpdates";

		public MySqlUserCollectionViewer()
		{
			InitializeComponent();
      FillResources();
			
			// Names can be set only after InitializeComponent, because the DataColumn objects are
			// created there.
			dcHost.ColumnName = columnHost;
			dcWithGrantOptions.ColumnName = columnWithGrantOptions;
			dcMaxConnections.ColumnName = columnMaxConnections;
			dcMaxQueries.ColumnName = columnMaxQueries;
			dcMaxUpdates.ColumnName = columnMaxUpdates;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

    /// <summary>
    /// Columns are added to the table before their types and defaults are set; the three limit
    /// columns are typed long with zero defaults.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.dcHost = new System.Data.DataColumn();
      this.dcWithGrantOptions = new System.Data.DataColumn();
      this.dcMaxConnections = new System.Data.DataColumn();
      this.dcMaxQueries = new System.Data.DataColumn();
      this.dcMaxUpdates = new System.Data.DataColumn();
      ((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).BeginInit();
      this.SuspendLayout();
      // 
      // dtDbObjects
      // 
      this.dtDbObjects.Columns.AddRange(new System.Data.DataColumn[] {
            this.dcHost,
            this.dcWithGrantOptions,
            this.dcMaxConnections,
            this.dcMaxQueries,
            this.dcMaxUpdates});
      // 
      // dcHost
      // 
      this.dcHost.DataType = typeof(string);
      this.dcHost.DefaultValue = "";
      // 
      // dcWithGrantOptions
      // 
      this.dcWithGrantOptions.DataType = typeof(bool);
      this.dcWithGrantOptions.DefaultValue = false;
      // 
      // dcMaxConnections
      // 
      this.dcMaxConnections.DataType = typeof(long);
      this.dcMaxConnections.DefaultValue = 0;
      // 
      // dcMaxQueries
      // 
      this.dcMaxQueries.DataType = typeof(long);
      this.dcMaxQueries.DefaultValue = 0;
      // 
      // dcMaxUpdates
      // 
      this.dcMaxUpdates.DataType = typeof(long);
      this.dcMaxUpdates.DefaultValue = 0;
      ((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).EndInit();
      this.ResumeLayout(false);

    }

    private void FillResources()
		{
			dcHost.Caption = MySqlObjectEditorsRes.MySqlUserCollectionViewer_colHostCaption;
			dcWithGrantOptions.Caption = MySqlObjectEditorsRes.MySqlUserCollectionViewer_colWithGrantOptionsCaption;
			dcMaxConnections.Caption = MySqlObjectEditorsRes.MySqlUserCollectionViewer_colMaxConnectionsCaption;
			dcMaxQueries.Caption = MySqlObjectEditorsRes.MySqlUserCollectionViewer_colMaxQueriesCaption;
			dcMaxUpdates.Caption = MySqlObjectEditorsRes.MySqlUserCollectionViewer_colMaxUpdatesCaption;
		}

		#region DbObjceListEditor members
		protected override object[] GetDbObjectRow(DbObject dbObject)
		{
			// Returns null for any object that is not a MySqlUser. For a user, the array starts
			// with the name and the user object itself, followed by Host, WithGrantOptions and the
			// three limits, matching the AddRange order.
			if (dbObject is MySqlUser)
			{
				MySqlUser user = (MySqlUser)dbObject;

				return new object[] {user.Name, user, user.Host, user.WithGrantOptions,
																user.MaxConnections, user.MaxQueries, user.MaxUpdates};
			}
			else
				return null;
		}
		#endregion
	}
}
