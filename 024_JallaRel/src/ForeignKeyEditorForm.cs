/*
 * Dialog for editing a foreign key, with a General tab for name, columns, referenced table and
 * constraint, and an Advanced tab for the delete and update rules. CreateWorkingCopy fills the
 * controls from the DbForeignKey, and the combo handlers then write choices back into it and chain
 * lookups: choosing a table loads candidate constraints, and choosing a constraint loads that
 * constraint's columns into ReferencedColumns. The SQL comes from virtual properties and rows are
 * read through virtual hooks, which are empty here, so each lookup runs only when a subclass
 * supplies a query. OK stays enabled only while the key and referenced column counts match.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.Common;

internal class ForeignKeyEditorForm : DbObjectEditorForm
{
	private System.ComponentModel.IContainer components;
	private Crownwood.DotNetMagic.Controls.TabControl tabControl;
	private System.Windows.Forms.ImageList imageList;
	private StorageTabPage tpGeneral;
	private System.Windows.Forms.ComboBox cbConstraint;
	private System.Windows.Forms.ListBox lbxConstraintColumns;
	private System.Windows.Forms.TextBox edName;
	private IndexColumnList cbIndexColumns;
	private System.Windows.Forms.Label lbName;
	private System.Windows.Forms.Label lbReferencedColumns;
	private System.Windows.Forms.Label lbConstraint;
	private StorageTabPage tpAdvanced;
	private System.Windows.Forms.ComboBox cbUpdateRule;
	private System.Windows.Forms.ComboBox cbDeleteRule;
	private System.Windows.Forms.Label lbReferencedTable;
	private System.Windows.Forms.Label lbUpdateRule;
	private System.Windows.Forms.Label lbDeleteRule;
	private System.Windows.Forms.ComboBox cbReferncedTable;

	public ForeignKeyEditorForm()
	{
		InitializeComponent();
		Localize();
		
		// The visual style is only applied when the service manager exists, so the form can still
		// be built without it.
		if (ServiceManager.Instance != null)
			tabControl.Style = MessageFormatter.FromCode(ServiceManager.Windows.Style);
		
		// Each bitmap is added with Fuchsia as its transparent colour.
		imageList.Images.Add(ImageResources.FromResource(6), Color.Fuchsia);
		imageList.Images.Add(ImageResources.FromResource(119), Color.Fuchsia);
	}

	protected override void Dispose(bool disposing)
	{
		if(disposing)
		{
			if(components != null)
			{
				components.Dispose();
			}
		}

		base.Dispose(disposing);
	}
	
	/// <summary>
	/// Help follows whichever tab is selected, because the keyword is read from that tab's Tag on
	/// each request.
	/// </summary>
	protected override string HelpKeyword 
	{
		get {return (string)tabControl.SelectedTab.Tag; }
	}

	/// <summary>
	/// The cast throws if dbObject is not a DbForeignKey.
	/// </summary>
	protected DbForeignKey EditedForeignKey
	{
		get { return (DbForeignKey)this.dbObject; }
	}

	/// <summary>
	/// Subclasses override the SQL properties; while one returns empty, the lookup that depends on
	/// it is skipped.
	/// </summary>
	virtual protected String ColumnsSql
	{
		get{ return ""; }
	}

	#region Overridden Methods

	// ----------------------------------------------------------------
	virtual protected String ConstraintColumnsSql
	{
		get{ return ""; }
	}

	virtual protected String ReferencedColumnsSql
	{
		get{ return ""; }
	}

	virtual protected ComboBox ReferencedTableCombo
	{
		get { return cbReferncedTable; }
	}

	virtual protected void ReadReferenceRow(IDataReader r)
	{
	}

	/// <summary>
	/// Adds the first field of every row to the constraint combo without clearing it, so callers
	/// clear it beforehand when a fresh list is needed.
	/// </summary>
	virtual protected void FillConstraintColumns(IDataReader r)
	{
		while (r.Read())
			cbConstraint.Items.Add(r.GetString(0));
	}

	virtual protected void ReadConstraintRow(IDataReader r)
	{
	}

	// ----------------------------------------------------------------
	protected override void CreateWorkingCopy()
	{
		base.CreateWorkingCopy();

		edName.Text = nameFormatter.FormatName(dbObject.Name, IdentifierQuoteStyle.Display);

		// Rows from ColumnsSql go one by one to ReadReferenceRow; a failure is reported and the
		// form keeps going with whatever was loaded.
		if (ColumnsSql != "")
		{
			IDataReader r = null;

			try
			{
				r = DataReaderHelper.ExecuteSmartDataReader(EditedForeignKey.Command, ColumnsSql);

				while (r.Read())
					ReadReferenceRow(r);
			}
			catch (Exception exc)
			{
				ServiceManager.Messages.ShowError(null, exc);
			}
			finally
			{
				if (r != null)
					r.Close();
			}

			// The table is selected before the constraint because selecting it fires
			// OnReferencedTableChanged, which fills cbConstraint. If a name is not in the list,
			// IndexOf gives -1 and the selection is cleared.
			if (!Utils.IsEmpty(EditedForeignKey.ReferencedTable))
				cbReferncedTable.SelectedIndex = cbReferncedTable.Items.IndexOf(EditedForeignKey.ReferencedTable);
			if (!Utils.IsEmpty(EditedForeignKey.ReferencedConstraint))
				cbConstraint.SelectedIndex = cbConstraint.Items.IndexOf(EditedForeignKey.ReferencedConstraint);
		}

		cbIndexColumns.DbIndex = EditedForeignKey;

		if (EditedForeignKey.DeleteRule != null)
			cbDeleteRule.SelectedIndex = cbDeleteRule.Items.IndexOf(EditedForeignKey.DeleteRule);

		if (EditedForeignKey.UpdateRule != null)
			cbUpdateRule.SelectedIndex = cbUpdateRule.Items.IndexOf(EditedForeignKey.UpdateRule);

		// Index 1 is "NO ACTION" in the item list, so a stored rule that is missing or not listed
		// falls back to it. Example: a rule of "RESTRICT" gets -1 from IndexOf and becomes NO
		// ACTION. The value is also written to the key here because the change handler ignores it
		// while loading.
		if (cbDeleteRule.SelectedIndex == -1)
		{
			cbDeleteRule.SelectedIndex = 1;
			EditedForeignKey.DeleteRule = cbDeleteRule.Text;
		}

		if (cbUpdateRule.SelectedIndex == -1)
		{
			cbUpdateRule.SelectedIndex = 1;
			EditedForeignKey.UpdateRule = cbUpdateRule.Text;
		}

		UpdateOkState();
	}

	// ----------------------------------------------------------------
	protected void ClearColumnLists()
	{
		cbConstraint.Items.Clear();
		lbxConstraintColumns.Items.Clear();
		EditedForeignKey.ReferencedColumns.Clear();
		UpdateOkState();
	}

	/// <summary>
	/// Only narrows the base result. Example: two key columns and one referenced column disables
	/// OK, and so does zero columns.
	/// </summary>
	protected override void UpdateOkState()
	{
		base.UpdateOkState();

		if (ButtonOk.Enabled) 
			ButtonOk.Enabled = EditedForeignKey.Columns.Count > 0 && 
				EditedForeignKey.Columns.Count == EditedForeignKey.ReferencedColumns.Count;
	}
	#endregion
	#region InitializeComponent
	/// <summary>
	/// Both rule combos list CASCADE, NO ACTION and SET NULL in that order, and CreateWorkingCopy
	/// relies on that order for its default index 1. The handlers wired here also run whenever code
	/// assigns SelectedIndex.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
		this.imageList = new System.Windows.Forms.ImageList(this.components);
		this.tpGeneral = new StorageTabPage();
		this.cbConstraint = new System.Windows.Forms.ComboBox();
		this.lbxConstraintColumns = new System.Windows.Forms.ListBox();
		this.edName = new System.Windows.Forms.TextBox();
		this.cbIndexColumns = new IndexColumnList();
		this.lbName = new System.Windows.Forms.Label();
		this.lbReferencedColumns = new System.Windows.Forms.Label();
		this.lbConstraint = new System.Windows.Forms.Label();
		this.tpAdvanced = new StorageTabPage();
		this.lbUpdateRule = new System.Windows.Forms.Label();
		this.lbDeleteRule = new System.Windows.Forms.Label();
		this.cbUpdateRule = new System.Windows.Forms.ComboBox();
		this.cbDeleteRule = new System.Windows.Forms.ComboBox();
		this.lbReferencedTable = new System.Windows.Forms.Label();
		this.cbReferncedTable = new System.Windows.Forms.ComboBox();
		this.tabControl.SuspendLayout();
		this.tpGeneral.SuspendLayout();
		this.tpAdvanced.SuspendLayout();
		this.SuspendLayout();
		// 
		// buttonCancel
		// 
		this.ButtonCancel.Location = new System.Drawing.Point(269, 320);

		this.ButtonCancel.Visible = true;
		// 
		// buttonHelp
		// 
		this.ButtonHelp.Location = new System.Drawing.Point(189, 320);

		this.ButtonHelp.Visible = true;
		// 
		// buttonOk
		// 
		this.ButtonOk.Location = new System.Drawing.Point(109, 320);

		this.ButtonOk.Visible = true;
		// 
		// tabControl
		// 
		this.tabControl.AllowDragReorder = false;
		this.tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiBox;
		this.tabControl.BoldSelectedPage = false;
		this.tabControl.ImageList = this.imageList;
		this.tabControl.Name = "tabControl";
		this.tabControl.OfficeDockSides = false;
		this.tabControl.IDE2005PixelBorder = false;
		this.tabControl.IDEPixelBorder = false;
		this.tabControl.OfficePixelBorder = false;
		this.tabControl.SelectedIndex = 0;
		this.tabControl.ShowArrows = false;
		this.tabControl.ShowClose = false;
		this.tabControl.Size = new System.Drawing.Size(352, 332);
		this.tabControl.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;
		this.tabControl.TabIndex = 0;
		this.tabControl.TabPages.AddRange(new StorageTabPage[] {
																   this.tpGeneral,
																   this.tpAdvanced});
		this.tabControl.TextTips = true;
		// 
		// imageList
		// 
		this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
		this.imageList.ImageSize = new System.Drawing.Size(16, 16);
		this.imageList.TransparentColor = System.Drawing.Color.Transparent;
		// 
		// tpGeneral
		// 
		this.tpGeneral.AutoScroll = true;
		this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																				this.cbConstraint,
																				this.lbxConstraintColumns,
																				this.edName,
																				this.cbIndexColumns,
																				this.lbName,
																				this.lbReferencedColumns,
																				this.lbConstraint,
																				this.cbReferncedTable,
																				this.lbReferencedTable});
		this.tpGeneral.Ident = 0;
		this.tpGeneral.InactiveBackColor = System.Drawing.Color.Empty;
		this.tpGeneral.InactiveTextBackColor = System.Drawing.Color.Empty;
		this.tpGeneral.InactiveTextColor = System.Drawing.Color.Empty;
		this.tpGeneral.Location = new System.Drawing.Point(0, 25);
		this.tpGeneral.Name = "tpGeneral";
		this.tpGeneral.SelectBackColor = System.Drawing.Color.Empty;
		this.tpGeneral.SelectTextBackColor = System.Drawing.Color.Empty;
		this.tpGeneral.SelectTextColor = System.Drawing.Color.Empty;
		this.tpGeneral.Size = new System.Drawing.Size(352, 287);
		this.tpGeneral.TabIndex = 0;
		this.tpGeneral.UseCustomColors = false;
		// 
		// cbConstraint
		// 
		this.cbConstraint.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbConstraint.Location = new System.Drawing.Point(8, 256);
		this.cbConstraint.Name = "cbConstraint";
		this.cbConstraint.Size = new System.Drawing.Size(152, 21);
		this.cbConstraint.TabIndex = 5;
		this.cbConstraint.SelectedIndexChanged += new System.EventHandler(this.cbRefConstraint_SelectedIndexChanged);
		// 
		// lbxConstraintColumns
		// 
		this.lbxConstraintColumns.IntegralHeight = false;
		this.lbxConstraintColumns.Location = new System.Drawing.Point(194, 176);
		this.lbxConstraintColumns.Name = "lbxConstraintColumns";
		this.lbxConstraintColumns.Size = new System.Drawing.Size(150, 104);
		this.lbxConstraintColumns.TabIndex = 7;
		// 
		// edName
		// 
		this.edName.Location = new System.Drawing.Point(56, 8);
		this.edName.Name = "edName";
		this.edName.Size = new System.Drawing.Size(288, 21);
		this.edName.TabIndex = 1;
		this.edName.Text = "";
		this.edName.TextChanged += new System.EventHandler(this.edName_TextChanged);
		// 
		// cbIndexColumns
		// 
		this.cbIndexColumns.DbIndex = null;
		this.cbIndexColumns.Location = new System.Drawing.Point(8, 40);
		this.cbIndexColumns.Name = "icColumns";
		this.cbIndexColumns.SearchColumnName = false;
		this.cbIndexColumns.Size = new System.Drawing.Size(336, 120);
		this.cbIndexColumns.TabIndex = 2;
		this.cbIndexColumns.ChangingColumns += new System.EventHandler(cbIndexColumns_ChangingColumns);
		// 
		// lbName
		// 
		this.lbName.AutoSize = true;
		this.lbName.Location = new System.Drawing.Point(8, 12);
		this.lbName.Name = "lbName";
		this.lbName.Size = new System.Drawing.Size(37, 14);
		this.lbName.TabIndex = 0;
		// 
		// lbReferencedColumns
		// 
		this.lbReferencedColumns.AutoSize = true;
		this.lbReferencedColumns.Location = new System.Drawing.Point(194, 160);
		this.lbReferencedColumns.Name = "lbConstraintColumns";
		this.lbReferencedColumns.Size = new System.Drawing.Size(101, 14);
		this.lbReferencedColumns.TabIndex = 6;
		// 
		// lbConstraint
		// 
		this.lbConstraint.AutoSize = true;
		this.lbConstraint.Location = new System.Drawing.Point(8, 240);
		this.lbConstraint.Name = "lbConstraint";
		this.lbConstraint.Size = new System.Drawing.Size(119, 14);
		this.lbConstraint.TabIndex = 4;
		// 
		// tpAdvanced
		// 
		this.tpAdvanced.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.cbUpdateRule,
																				 this.cbDeleteRule,
																				 this.lbDeleteRule,
																				 this.lbUpdateRule});
		this.tpAdvanced.Ident = 1;
		this.tpAdvanced.InactiveBackColor = System.Drawing.Color.Empty;
		this.tpAdvanced.InactiveTextBackColor = System.Drawing.Color.Empty;
		this.tpAdvanced.InactiveTextColor = System.Drawing.Color.Empty;
		this.tpAdvanced.Location = new System.Drawing.Point(0, 25);
		this.tpAdvanced.Name = "tpAdvanced";
		this.tpAdvanced.SelectBackColor = System.Drawing.Color.Empty;
		this.tpAdvanced.Selected = false;
		this.tpAdvanced.SelectTextBackColor = System.Drawing.Color.Empty;
		this.tpAdvanced.SelectTextColor = System.Drawing.Color.Empty;
		this.tpAdvanced.Size = new System.Drawing.Size(352, 287);
		this.tpAdvanced.TabIndex = 1;
		this.tpAdvanced.UseCustomColors = false;
		// 
		// cbUpdateRule
		// 
		this.cbUpdateRule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbUpdateRule.Items.AddRange(new object[] {
														  "CASCADE",
														  "NO ACTION",
														  "SET NULL"});
		this.cbUpdateRule.Location = new System.Drawing.Point(8, 80);
		this.cbUpdateRule.Name = "cbUpdateRule";
		this.cbUpdateRule.Size = new System.Drawing.Size(136, 21);
		this.cbUpdateRule.TabIndex = 108;
		this.cbUpdateRule.SelectedIndexChanged += new System.EventHandler(cbUpdateRule_SelectedIndexChanged);
		// 
		// cbDeleteRule
		// 
		this.cbDeleteRule.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbDeleteRule.Items.AddRange(new object[] {
														  "CASCADE",
														  "NO ACTION",
														  "SET NULL"});
		this.cbDeleteRule.Location = new System.Drawing.Point(8, 32);
		this.cbDeleteRule.Name = "cbDeleteRule";
		this.cbDeleteRule.Size = new System.Drawing.Size(136, 21);
		this.cbDeleteRule.TabIndex = 107;
		this.cbDeleteRule.SelectedIndexChanged += new System.EventHandler(this.cbDeleteRule_SelectedIndexChanged);
		// 
		// lbReferencedTable
		// 
		this.lbReferencedTable.AutoSize = true;
		this.lbReferencedTable.Location = new System.Drawing.Point(8, 160);
		this.lbReferencedTable.Name = "lbReferencedTable";
		this.lbReferencedTable.Size = new System.Drawing.Size(85, 14);
		this.lbReferencedTable.TabIndex = 3;
		// 
		// cbReferncedTable
		// 
		this.cbReferncedTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbReferncedTable.Location = new System.Drawing.Point(8, 176);
		this.cbReferncedTable.Name = "cbReferencedTable";
		this.cbReferncedTable.Size = new System.Drawing.Size(152, 21);
		this.cbReferncedTable.TabIndex = 4;
		this.cbReferncedTable.Visible = true;
		this.cbReferncedTable.SelectedIndexChanged += new System.EventHandler(this.OnReferencedTableChanged);
		// 
		// lbUpdateRule
		// 
		this.lbUpdateRule.AutoSize = true;
		this.lbUpdateRule.Location = new System.Drawing.Point(8, 64);
		this.lbUpdateRule.Name = "lbUpdateRule";
		this.lbUpdateRule.Size = new System.Drawing.Size(69, 14);
		this.lbUpdateRule.TabIndex = 112;
		// 
		// lbDeleteRule
		// 
		this.lbDeleteRule.AutoSize = true;
		this.lbDeleteRule.Location = new System.Drawing.Point(8, 16);
		this.lbDeleteRule.Name = "lbDeleteRule";
		this.lbDeleteRule.Size = new System.Drawing.Size(66, 14);
		this.lbDeleteRule.TabIndex = 111;
		// 
		// ForeignKeyEditorForm
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		this.ClientSize = new System.Drawing.Size(354, 351);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
																	  this.ButtonCancel,
																	  this.ButtonHelp,
																	  this.ButtonOk,
																	  this.tabControl});
		this.Name = "DbForeignKeyEditorForm";
		this.tabControl.ResumeLayout(false);
		this.tpGeneral.ResumeLayout(false);
		this.tpAdvanced.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	#endregion

	#region Localize
	/// <summary>
	/// Runs after InitializeComponent so its captions replace the designer's values.
	/// </summary>
	private void Localize()
	{
		tpGeneral.Title = ButtonCaptions.DbForeignKeyEditorFormGeneral;
		cbIndexColumns.ColumnsCaption = ButtonCaptions.DbForeignKeyEditorFormColumns;
		cbIndexColumns.ReferencedColumnsCaption = ButtonCaptions.DbForeignKeyEditorFormReferencedColumns;
		tpAdvanced.Title = ButtonCaptions.DbForeignKeyEditorFormAdvanced;
		tpGeneral.ToolTip = ButtonCaptions.DbForeignKeyEditorFormGeneralHint;
		lbName.Text = ButtonCaptions.DbForeignKeyEditorFormName;
		lbReferencedColumns.Text = ButtonCaptions.DbForeignKeyEditorFormConstraintColumns;
		lbConstraint.Text = ButtonCaptions.DbForeignKeyEditorFormConstraint;
		// ----------------------------------------------------
		tpAdvanced.ToolTip = ButtonCaptions.DbForeignKeyEditorFormAdvancedHint;
		lbUpdateRule.Text = ButtonCaptions.DbForeignKeyEditorFormUpdateRule;
		lbDeleteRule.Text = ButtonCaptions.DbForeignKeyEditorFormDeleteRule;
		lbReferencedTable.Text = ButtonCaptions.DbForeignKeyEditorFormReferencedTable;
	}
	#endregion

	#region Event Handler
	// ----------------------------------------------------------------
	protected void OnReferencedTableChanged(object sender, System.EventArgs e) 
	{
		// The combo is read through the overridable ReferencedTableCombo, so a subclass can
		// substitute its own control.
		EditedForeignKey.ReferencedTable = ReferencedTableCombo.Text;

		// While loading, the key's stored referenced columns are kept rather than cleared.
		if (!loading)
			ClearColumnLists();

		if (ReferencedColumnsSql != "")
		{
			IDataReader r = null;

			try
			{
				r = DataReaderHelper.ExecuteSmartDataReader(EditedForeignKey.Command, ReferencedColumnsSql);

				if (r != null)
				{
					FillConstraintColumns(r);
				}
			}
			catch (Exception exc)
			{
				ServiceManager.Messages.ShowError(this, exc);
			}
			finally
			{
				if (r != null)
					r.Close();
			}

			// A single candidate constraint is chosen automatically, which fires
			// cbRefConstraint_SelectedIndexChanged and loads its columns.
			if (!loading && cbConstraint.Items.Count == 1)
				cbConstraint.SelectedIndex = 0;
		}
	}

	
	private void cbRefConstraint_SelectedIndexChanged(object sender, System.EventArgs e) 
	{
		if (ConstraintColumnsSql != "")
		{
			EditedForeignKey.ReferencedConstraint = cbConstraint.Text;
			// Both lists are emptied first so that choosing a constraint again does not append
			// duplicate columns.
			EditedForeignKey.ReferencedColumns.Clear();

			lbxConstraintColumns.Items.Clear();

			IDataReader r = null;

			try
			{
				r = DataReaderHelper.ExecuteSmartDataReader(EditedForeignKey.Command, ConstraintColumnsSql);

				if (r != null)
				{
					while (r.Read())
					{
						// ReadConstraintRow must add each column to lbxConstraintColumns, because
						// those items are what get copied into ReferencedColumns below.
						ReadConstraintRow(r);
					}
					r.Close();
				}

				if (lbxConstraintColumns.Items.Count > 0)
					lbxConstraintColumns.SelectedIndex = 0;
					
				EditedForeignKey.ReferencedColumns.AddRange(lbxConstraintColumns.Items);
			}
			catch (Exception exc)
			{
				ServiceManager.Messages.ShowError(this, exc);
			}
			finally
			{
				if (r != null)
					r.Close();
			}

			UpdateOkState();
		}
	}

	private void cbDeleteRule_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		// Changes made while loading are skipped; CreateWorkingCopy stores those values itself.
		if (dbObject != null && !loading) 
			EditedForeignKey.DeleteRule = cbDeleteRule.Text;
	}

	private void cbUpdateRule_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		if (dbObject != null && !loading) 
			EditedForeignKey.UpdateRule = cbUpdateRule.Text;
	}
	
	private void edName_TextChanged(object sender, System.EventArgs e)
	{
		if (dbObject != null && !loading) 
		{
			// The box shows the display-formatted name, so the text goes through ConvertName
			// before it is stored.
			dbObject.Name = ConvertName(edName.Text);
			// Tightens UpdateOkState's result, so an empty name disables OK even when
			// the columns match.
			UpdateOkState();
			ButtonOk.Enabled = ButtonOk.Enabled && ((DbObject)dbObject).Name != ""; 			
		}
	}

	
	/// <summary>
	/// Adding or removing key columns changes the column count that the OK check compares.
	/// </summary>
	private void cbIndexColumns_ChangingColumns(object sender, EventArgs e)
	{
		UpdateOkState();
	}

	#endregion
}
