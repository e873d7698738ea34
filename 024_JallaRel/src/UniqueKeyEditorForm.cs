/*
 * Edits a unique or primary key, adding a name box and a column list to the base editor dialog.
 * AttachObject's call to CreateWorkingCopy loads both controls from the cloned key, name edits go
 * straight into that clone, and each change re-evaluates the OK state, which also needs at least
 * one column. On apply, the clone's columns are flagged before the base copies the clone onto the
 * edited object.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;

internal class UniqueKeyEditorForm : DbObjectEditorForm
{
	/// <summary>
	/// The base constructor has already built the shared buttons, so this InitializeComponents can
	/// move them; this LoadResources then replaces the base title with the unique-key title.
	/// </summary>
	public UniqueKeyEditorForm()
	{
		// Required Controls
		InitializeComponents();
		LoadResources();
	}

	//Declarations
	protected override void Dispose(bool A_0)
	{
		if (A_0)
		{
			if (m_internalMenu != null)
			{
				m_internalMenu.Dispose();
			}
		}

		base.Dispose(A_0);
	}

	// private properties
	private DbUniqueKey UIUniqueKey
	{
		get
		{
			return m_WorkingCopy as DbUniqueKey;
		}
	}

	// overrides
	protected override void CreateWorkingCopy()
	{
		base.CreateWorkingCopy();
		// Runs after the constructor, so the primary-key title overrides the one LoadResources
		// set.
		if (UIUniqueKey.IsPrimary)
		{
			this.Text = ResourceStrings.TitlePrimaryKeyProperties;
		}

		// Assigning the text fires NameChanged, which writes the same name back into the clone.
		edName.Text = UIUniqueKey.Name;

		col_icColumns.LoadDesinger(UIUniqueKey as DbIndex);

		// Still needed when the text box already held this name, because TextChanged then does not
		// fire.
		UpdateOkState();
	}

	/// <summary>
	/// Every column of the clone is marked unique, and also primary for a primary key, before the
	/// base copies the clone onto the edited object.
	/// </summary>
	protected override void ApplyChanges()
	{
		foreach (DbColumn AColumn in (UIUniqueKey as DbIndex).Columns)
		{
			if (UIUniqueKey.IsPrimary)
			{
				AColumn.IsPrimary = true;
			}
			AColumn.IsUnique = true;

		}

		base.ApplyChanges();
	}

	/// <summary>
	/// For example, a name of UK1 with no columns passes the base check, then the zero column count
	/// disables OK again.
	/// </summary>
	protected override void UpdateOkState()
	{
		base.UpdateOkState();
		if (_OKButton.Enabled)
		{
			_OKButton.Enabled = (UIUniqueKey as DbIndex).Columns.Count > 0;
		}
	}

	// private implementation
	// ========================================================================
	private void InitializeComponents()
	{
		this.edName = new System.Windows.Forms.TextBox();
		this.lbName = new System.Windows.Forms.Label();
		this.col_icColumns = new IndexColumnList();
		//
		this.SuspendLayout();

		// btHelp
		this._HelpButton.Location = new System.Drawing.Point(264, 248);
		this._HelpButton.Visible = true;
		// btCancel
		this._CancelButton.Location = new System.Drawing.Point(184, 248);
		this._CancelButton.Visible = true;
		// btOK
		this._OKButton.Location = new System.Drawing.Point(104, 248);
		this._OKButton.Visible = true;

		// edName
		this.edName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right));
		this.edName.Location = new System.Drawing.Point(56, 8);
		this.edName.Name = "edName";
		this.edName.Size = new System.Drawing.Size(280, 21);
		this.edName.TabIndex = 1;
		// Set before TextChanged is hooked below, so NameChanged never runs while no working copy
		// exists yet.
		this.edName.Text = "";
		//
		this.edName.TextChanged += new System.EventHandler(this.NameChanged);

		// lbName
		this.lbName.AutoSize = true;
		this.lbName.Location = new System.Drawing.Point(8, 12);
		this.lbName.Name = "lbName";
		this.lbName.Size = new System.Drawing.Size(37, 14);
		this.lbName.TabIndex = 0;

		// col_icColumns
		this.col_icColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right));
		// Starts with no index; CreateWorkingCopy loads the real one.
		this.col_icColumns.LoadDesinger(null);
		this.col_icColumns.Location = new System.Drawing.Point(8, 40);
		this.col_icColumns.Name = "icColumns";
		this.col_icColumns.SetComboBoxValuesColumnVisible(false);
		this.col_icColumns.Size = new System.Drawing.Size(328, 144);
		this.col_icColumns.TabIndex = 2;
		//
		this.col_icColumns.Change += new System.EventHandler(this.PrimaryChange);

		// UniqueKeyEditorForm
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		this.ClientSize = new System.Drawing.Size(346, 279);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                   this._HelpButton,
                                                                   this._CancelButton,
                                                                   this._OKButton,
                                                                   this.lbName,
                                                                   this.edName,
                                                                   this.col_icColumns
                                                                  }
		);
		//
		this.Name = "DbUniqueKeyEditorForm";
		//
		this.ResumeLayout(false);
	}

	private void LoadResources()
	{
		col_icColumns.SetNameColumnCaption(ButtonCaptions.ColumnName);
		col_icColumns.SetSecondColumnCaption(ButtonCaptions.ColumnIsPrimary);
		lbName.Text = ButtonCaptions.lbName;
		Text = ButtonCaptions.TitleUniqueKeyProperties;
	}

	// Event Handlers
	// ========================================================================
	private void NameChanged(object A_0, System.EventArgs A_1)
	{
		// Stores the typed text as the clone's name without ConvertName, then rechecks OK.
		UIUniqueKey.SetName(edName.Text);
		UpdateOkState();
	}

	private void PrimaryChange(object A_0, System.EventArgs A_1)
	{
		UpdateOkState();
	}

	// Member Variables
	// ========================================================================
	private System.ComponentModel.IContainer m_internalMenu = null;
	private TextBox edName;
	private Label lbName;
	private IndexColumnList col_icColumns;
}
