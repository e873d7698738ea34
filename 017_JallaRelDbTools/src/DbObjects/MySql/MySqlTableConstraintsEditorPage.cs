/*
 * Shows a MySQL table's constraints and blocks applying changes when a foreign key is defined on a
 * table whose engine does not support them. Each grid row holds the constraint's name, a category
 * label and the constraint object itself. The engine check runs before the base class's own apply
 * steps.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// Summary description for TableConstraintsEditorPage.
	/// </summary>
	internal class MySqlTableConstraintsEditorPage : DbTableConstraintsEditorPage
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public MySqlTableConstraintsEditorPage(DbObjectEditor editor) : base(editor)
		{
			InitializeComponent();

			InitializeComponentColumns();
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private MySqlTable LocalTable
		{
			get{return (MySqlTable)this.LocalObject;}
		}

		/// <summary>
		/// Runs the engine check before base.BeforeApplyChanges, so nothing from the base is done
		/// when a foreign key must be rejected.
		/// </summary>
		public override void BeforeApplyChanges()
		{
			MySqlTable table = LocalTable;

			if (!table.SupportsForeignKeys)
			{
				foreach (IDbObject dbObj in table.Constraints)
				{
					if (dbObj is MySqlForeignKey)
						throw new DbToolsException(string.Format(MySqlSR.EngineNotSupportsFK, dbObj.FullName, LocalTable.TableType));
				}
			}

			base.BeforeApplyChanges();
		}

		protected override object[] GetConstraintRow(DbObject constraint)
		{
			string category = "";

			// Unique keys get the "Primary" label; constraints of any type not tested here get an
			// empty category.
			if(constraint is MySqlUniqueKey)
			{
				category = "Primary";
			}
			else if(constraint is MySqlForeignKey)
			{
				category = "ForeignKey";
			}

			// The constraint object is kept as the last cell so a row can be mapped back to its
			// constraint.
			return new object[] {
									constraint.Name,
									category,
									constraint};
		}

		#region Designer

		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this.dgConstraints)).BeginInit();
			this.SuspendLayout();
			// 
			// dgConstraints
			// 
			this.dgConstraints.AccessibleName = "DataGrid";
			this.dgConstraints.AccessibleRole = System.Windows.Forms.AccessibleRole.Table;
			this.dgConstraints.Size = new System.Drawing.Size(640, 386);
			// 
			// TableConstraintsEditorPage
			// 
			this.Name = "tpConstraints";
			this.Size = new System.Drawing.Size(400, 270);
			((System.ComponentModel.ISupportInitialize)(this.dgConstraints)).EndInit();
			this.ResumeLayout(false);
		}
		/// <summary>
		/// Has no columns to add; the constructor still calls it after InitializeComponent.
		/// </summary>
		private void InitializeComponentColumns()
		{
		}
		#endregion


	}
}
