/*
 * Edits an Oracle check constraint on top of the shared check-constraint editor form, adding an
 * options control bound to the local copy of the constraint. LoadToControls fills that control and
 * locks the search condition once the constraint exists. UpdateControls makes the name read-only
 * for NOT NULL constraints whose name was generated. Before changes are applied, a changed name is
 * looked up in the data dictionary, and an existing constraint with that name stops the apply with
 * an error.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle 
{
    internal class OracleCheckConstraintEditorForm : DbCheckConstraintEditorForm
	{
		private OracleConstraintOptionsControl ocOptions;

		/// <summary>
		/// Throws DbToolsException when a constraint with this name is found and returns normally
		/// when the query yields no row. When owner equals the connection's Database,
		/// user_constraints is searched by name alone; otherwise all_constraints is filtered by
		/// owner as well.
		/// </summary>
		public static void CheckConstraintExists(IDataConnectionSupport connectionSupport, string owner, string name)
		{
			IDataReader reader = null;
			try
			{
				if (owner == connectionSupport.Database)
					reader = QueryHelper.ExecuteReader(connectionSupport, string.Format("SELECT 1 FROM sys.user_constraints WHERE constraint_name = '{0}'", QuoteLiteral(name)));
				else
					reader = QueryHelper.ExecuteReader(connectionSupport, string.Format("SELECT 1 FROM sys.all_constraints WHERE owner = '{0}' AND constraint_name = '{1}'", QuoteLiteral(owner), QuoteLiteral(name)));
				if (reader.Read())
					throw new DbToolsException(string.Format(ErrorsRes.ConstraintAlreadyExists, name));
			}
			finally
			{
				// reader is still null if ExecuteReader threw, so there is nothing to close.
				if (reader != null)
					reader.Close();
			}
		}

		private static string QuoteLiteral(string value)
		{
			// Doubles each single quote so the value stays inside the quoted SQL literal, e.g. a'b
			// becomes a''b; null passes through unchanged.
			return value == null ? null : value.Replace("'", "''");
		}

		private System.ComponentModel.Container components = null;

		public OracleCheckConstraintEditorForm()
		{
			InitializeComponent();
			HelpKeyword = HelpKeywords.CheckConstraintEditor;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private OracleCheckConstraint LocalConstraint
		{
			get { return (OracleCheckConstraint)localObject; }
		}

		protected override void LoadToControls()
		{
			base.LoadToControls();
			ocOptions.Constraint = LocalConstraint;
			ocOptions.IsNotCreated = DbObject.IsNotCreated;
			// RELY can only be toggled when the constraint is not a NOT NULL constraint.
			ocOptions.cbRely.Enabled = !LocalConstraint.IsConstraintNotNull();
			edSearchCondition.Enabled = DbObject.IsNotCreated;
		}

		protected override void UpdateControls()
		{
			base.UpdateControls();
			if (LocalConstraint.IsConstraintNotNull() && ((IOracleConstraint)LocalConstraint).Generated == "GENERATED NAME")
				edName.ReadOnly = true;
		}

		protected override bool ConfirmApplyChanges()
		{
			// Only a changed name needs the duplicate lookup, and names OracleNameConverter treats
			// as equal skip it. A duplicate throws, so base.ConfirmApplyChanges is never reached.
			if (!OracleNameConverter.Instance.IsEqual(this.DbObject.Name, localObject.Name))
				CheckConstraintExists(localObject.ConnectionSupport, localObject.Owner, localObject.Name);
			return base.ConfirmApplyChanges ();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ocOptions = new OracleConstraintOptionsControl();
			this.SuspendLayout();
			// 
			// ocOptions
			// 
			this.ocOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.ocOptions.Constraint = null;
			this.ocOptions.Location = new System.Drawing.Point(0, 160);
			this.ocOptions.Name = "ocOptions";
			this.ocOptions.Size = new System.Drawing.Size(300, 72);
			this.ocOptions.TabIndex = 4;
			// 
			// OracleCheckConstraintEditor
			// 
			this.Controls.Add(this.ocOptions);
			this.Name = "OracleCheckConstraintEditorForm";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
