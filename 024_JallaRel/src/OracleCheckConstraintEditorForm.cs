/*
 * Edits an Oracle check constraint by adding a constraint-options control to the shared editor
 * form and keeping it in step with the edited object. RefreshUI pushes object state into the
 * controls. Validation queries the server for a name clash only when the name was changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Controls;

/// <summary>
/// Winform for editing an Oracle check constraint.
/// </summary>
internal class OracleCheckConstraintEditorForm : DbEditorBase
{
	private System.ComponentModel.Container m_components = null;
	private ConstraintOptionsControl ocOptions;

	/// <summary>
	/// Throws when sys.all_constraints already has a row with this name. Single quotes are doubled
	/// so the name fits in the SQL literal, e.g. O'K becomes O''K. The reader is closed even when
	/// the query or the check throws.
	/// </summary>
	public static void EnsureConstraintNameAvailable(IDataConnectionSupport cs, string constraintName)
	{
		IDataReader reader = null;

		try
		{
			reader = DataReaderHelper.ExecuteReader(cs,
			                                        String.Format(
			                                        	"select 1 from sys.all_constraints where constraint_name = '{0}'",
			                                        	constraintName == null ? null : constraintName.Replace("'", "''")));

			if (reader.Read())
			{
				throw new ApplicationException(string.Format(ResourceStrings.ConstraintName_AlreadyExistsFormat, constraintName));
			}
		}
		finally
		{
			if (reader != null) reader.Close();
		}
	}

	public OracleCheckConstraintEditorForm()
		: base()
	{
		InitializeComponent();
		LayoutStyle = EditorKind.CheckConstraint;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (m_components != null)
			{
				m_components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	private OracleCheckConstraint OracleCheckConstraint
	{
		get { return (OracleCheckConstraint)DbObject; }
	}

	protected override void RefreshUI()
	{
		base.RefreshUI();

		ocOptions.SetConstraint(OracleCheckConstraint);
		ocOptions.SetVisibleComponents(OriginalDbObject.IsNew);

		// Generated constraints cannot be enabled or disabled here, and Prepare SQL is available
		// only for new constraints.
		ocOptions.EnableConstraint.Enabled = !OracleCheckConstraint.IsGenerated;
		btnPrepareSql.Enabled = OriginalDbObject.IsNew;
	}

	protected override void RefreshDbObjectFromUI()
	{
		base.RefreshDbObjectFromUI();

		// The name box becomes read-only when the constraint is generated and its source string
		// marks a generated name.
		if (OracleCheckConstraint.IsGenerated &&
		    ((IOracleConstraint) OracleCheckConstraint).SourceString == "GENERATED NAME")
		{
			txtName.ReadOnly = true;
		}
	}

	protected override bool ValidateChildUIComponents()
	{
		// Names are compared with the connection's identifier comparer, so an unchanged name skips
		// the server query. A clash surfaces as the exception from EnsureConstraintNameAvailable.
		if ( !((IdentifierQuoter)ComparerProvider.GetComparer()).AreEqual(OriginalDbObject.Name, DbObject.Name))
		{
			EnsureConstraintNameAvailable(DbObject.DataConnectionSupport, DbObject.Name);
		}

		return base.ValidateChildUIComponents();
	}

	private void InitializeComponent()
	{
		ocOptions = new ConstraintOptionsControl();
		SuspendLayout();
		//
		// ocOptions
		//
		ocOptions.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
		ocOptions.SetConstraint(null);
		ocOptions.Location = new System.Drawing.Point(0, 160);
		ocOptions.Name = "ocOptions";
		ocOptions.Size = new System.Drawing.Size(280, 72);
		ocOptions.TabIndex = 4;
		//
		// OracleCheckConstraintEditorForm
		//
		Controls.AddRange(new Control[] {
		                                ocOptions
		                                });
		Name = "OracleCheckConstraintEditorForm";
		ResumeLayout(false);

	}
}
