/*
 * Edits an Oracle index, adding a storage tab and bitmap, unsorted and reverse-key checkboxes to
 * the shared DDL editor form. RefreshUI copies the index state into the controls and locks options
 * that cannot change on an existing index or an older server. Each checkbox handler writes
 * straight back to the index and clears the options it excludes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;

/// <summary>
/// Winform for editing an index index storage properties.
/// </summary>
internal class OracleIndexEditorForm : DbEditorForm
{
	private System.ComponentModel.Container m_components = null;
	private StorageTabPage tpStorage;
	private StoragePanel soStorage;
	private CheckBox chkBitmap;
	private CheckBox chkUnsorted;
	private CheckBox chkReverse;
	private GroupBox gbOptions;

	public OracleIndexEditorForm()
		: base()
	{
		InitializeComponent();
		InitializeForm();

		// The storage panel's options are wired after InitializeComponent, which leaves them null.
		soStorage.Options = this;
		LayoutStyle = EditorKind.DdlPropertiesButtons;
		// Fuchsia marks the transparent pixels of the added image.
		imageList.Images.Add(ImageResources.GetImage(1), Color.Fuchsia);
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

	private OracleIndex Index
	{
		get { return (OracleIndex)DbObject; }
	}

	protected override void RefreshUI()
	{
		base.RefreshUI();

		soStorage.Storage = Index.Storage;
		scDdl.SetReadOnly(!OriginalDbObject.IsNew);

		chkBitmap.Checked = Index.Bitmap;
		chkReverse.Checked = Index.Reverse;
		chkUnsorted.Checked = Index.Unsorted;

		if (!OriginalDbObject.IsNew)
		{
			btnPrepareSql.Enabled = false;
			chkBitmap.Enabled = false;
			// Clearing the box runs its handler, which also resets Unsorted on the index.
			chkUnsorted.Checked = false;
			chkUnsorted.Enabled = false;
		}

		// Bitmaps introduced in Oracle 8
		if (((OracleDataConnectionSupport)Index.DataConnectionSupport).ServerVersionNumber < 80000)
		{
			chkBitmap.Enabled = false;
			chkReverse.Enabled = false;
		}

		if (!OriginalDbObject.IsNew && Index.IndexColumnCollection.Count == 0)
		{
			btnApply.Enabled = true;
			scSql.ReadOnly = true;
		}
	}

	private void InitializeComponent()
	{
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OracleIndexEditorForm));
		tpStorage = new StorageTabPage();
		soStorage = new StoragePanel();
		chkBitmap = new CheckBox();
		chkUnsorted = new CheckBox();
		chkReverse = new CheckBox();
		gbOptions = new GroupBox();
		tc.BeginUpdate();
		tpSql.SuspendLayout();
		tpStorage.SuspendLayout();
		gbOptions.SuspendLayout();
		SuspendLayout();
		//
		// tc
		//
		tc.Appearance = TabAppearance.Standard;
		tc.BoldSelectedPage = false;
		tc.HideTabsMode = HideTabsModes.ShowAlways;
		tc.ShowArrows = false;
		tc.ShowClose = false;
		tc.ShrinkPagesToFit = false;
		tc.Size = new System.Drawing.Size(430, 313);
		tc.TabPages.AddRange(new StorageTabPage[] {
                                                   tpStorage});
		tc.Visible = true;
		tc.SelectionChanged += new TabSelectionChangedHandler(tc_SelectionChanged);
		//
		// tpSql
		//
		tpSql.Controls.AddRange(new Control[] {
                                                      gbOptions});
		tpSql.Location = new System.Drawing.Point(0, 25);
		tpSql.Size = new System.Drawing.Size(430, 288);
		tpSql.TabVisible = true;
		//
		// btnPrepareSql
		//
		btnPrepareSql.Location = new System.Drawing.Point(16, 255);
		btnPrepareSql.TabIndex = 8;
		btnPrepareSql.Visible = true;
		btnPrepareSql.CheckedChanged += new EventHandler(btnPrepareSql_CheckedChanged);
		//
		// cbSchema
		//
		cbSchema.Visible = true;
		//
		// scSql
		//
		scSql.Size = new System.Drawing.Size(324, 21);
		scSql.Visible = true;
		//
		// scDdl
		//
		scDdl.Location = new System.Drawing.Point(8, 40);
		scDdl.Size = new System.Drawing.Size(412, 189);
		scDdl.Visible = true;
		//
		// btnOk
		//
		btnOk.Location = new System.Drawing.Point(346, 319);
		btnOk.Visible = true;
		//
		// btnCancel
		//
		btnCancel.Location = new System.Drawing.Point(266, 319);
		btnCancel.Visible = true;
		//
		// btnApply
		//
		btnApply.Location = new System.Drawing.Point(186, 319);
		btnApply.Visible = true;
		//
		// tpStorage
		//
		tpStorage.Controls.AddRange(new Control[] {
		                                          soStorage});
		tpStorage.ImageIndex = 1;
		tpStorage.SelectBackColor = System.Drawing.Color.Empty;
		tpStorage.SelectTextColor = System.Drawing.Color.Empty;
		tpStorage.InactiveBackColor = System.Drawing.Color.Empty;
		tpStorage.Location = new System.Drawing.Point(0, 25);
		tpStorage.Name = "tpStorage";
		tpStorage.InactiveTextColor = System.Drawing.Color.Empty;
		tpStorage.Selected = false;
		tpStorage.HotBackColor = System.Drawing.Color.Empty;
		tpStorage.HotTextColor = System.Drawing.Color.Empty;
		tpStorage.Size = new System.Drawing.Size(430, 298);
		tpStorage.TabIndex = 1;
		//
		// soStorage
		//
		soStorage.Location = new System.Drawing.Point(0, 5);
		soStorage.Name = "soStorage";
		soStorage.Options = null;
		soStorage.Size = new System.Drawing.Size(430, 272);
		soStorage.Table = null;
		soStorage.TabIndex = 0;
		//
		// chkBitmap
		//
		chkBitmap.FlatStyle = FlatStyle.System;
		chkBitmap.Location = new System.Drawing.Point(116, 23);
		chkBitmap.Name = "chkBitmap";
		chkBitmap.Size = new System.Drawing.Size(98, 17);
		chkBitmap.TabIndex = 9;
		chkBitmap.CheckedChanged += new EventHandler(chkBitmap_CheckedChanged);
		//
		// chkUnsorted
		//
		chkUnsorted.FlatStyle = FlatStyle.System;
		chkUnsorted.Location = new System.Drawing.Point(216, 24);
		chkUnsorted.Name = "chkUnsorted";
		chkUnsorted.Size = new System.Drawing.Size(100, 16);
		chkUnsorted.TabIndex = 10;
		chkUnsorted.CheckedChanged += new EventHandler(chkUnsorted_CheckedChanged);
		//
		// chkReverse
		//
		chkReverse.FlatStyle = FlatStyle.System;
		chkReverse.Location = new System.Drawing.Point(328, 23);
		chkReverse.Name = "chkReverse";
		chkReverse.Size = new System.Drawing.Size(80, 16);
		chkReverse.TabIndex = 11;
		chkReverse.CheckedChanged += new EventHandler(chkReverse_CheckedChanged);
		//
		// gbOptions
		//
		gbOptions.Controls.AddRange(new Control[] {
		                                          chkReverse,
		                                          chkUnsorted,
		                                          chkBitmap});
		gbOptions.FlatStyle = FlatStyle.System;
		gbOptions.Location = new System.Drawing.Point(8, 232);
		gbOptions.Name = "gbOptions";
		gbOptions.Size = new System.Drawing.Size(412, 48);
		gbOptions.TabIndex = 12;
		gbOptions.TabStop = false;
		//
		// OracleIndexEditorForm
		//
		AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		ClientSize = new System.Drawing.Size(430, 351);
		Controls.AddRange(new Control[] {
		                                btnOk,
		                                btnCancel,
		                                btnApply,
		                                tc});
		Name = "OracleIndexEditorForm";
		tc.EndUpdate(false);
		tpSql.ResumeLayout(false);
		tpStorage.ResumeLayout(false);
		gbOptions.ResumeLayout(false);
		ResumeLayout(false);

	}

	/// <summary>
	/// Captions are set here, so this must run after InitializeComponent has created the controls.
	/// </summary>
	private void InitializeForm()
	{
		tpStorage.Title = CaptionResources.Storage;
		tpStorage.ToolTip = CaptionResources.StorageToolTip;
		chkBitmap.Text = CaptionResources.OracleIndex_BitmapIndex;
		chkUnsorted.Text = CaptionResources.OracleIndex_Unsorted;
		chkReverse.Text = CaptionResources.OracleIndex_ReverseKeyIndex;
		gbOptions.Text = CaptionResources.Options;
	}

	private void tc_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, StorageTabPage oldPage, StorageTabPage newPage)
	{
		if (tc.SelectedTab == tpSql)
		{
			LayoutStyle = EditorKind.DdlPropertiesButtons;
		}
		else
		{
			LayoutStyle = EditorKind.PropertiesButtons;
		}
	}

	private void btnPrepareSql_CheckedChanged(object sender, EventArgs e)
	{
		if (btnPrepareSql.Checked)
		{
			chkBitmap.Checked = false;
		}
	}

	private void chkBitmap_CheckedChanged(object sender, EventArgs e)
	{
		Index.Bitmap = chkBitmap.Checked;

		if (Index.Bitmap)
		{
			// Setting Checked fires each box's CheckedChanged handler, so clearing reverse here
			// also clears Index.Reverse. The chain stops because a handler clears other boxes only
			// when its own box is checked.
			btnPrepareSql.Checked = false;
			chkUnsorted.Checked = false;
			chkReverse.Checked = false;
		}

		// Unsorted stays locked for existing indexes whatever the bitmap state.
		chkUnsorted.Enabled = OriginalDbObject.IsNew && !Index.Bitmap;

		// Reverse is touched only on version 80000 or later, so it stays disabled where RefreshUI
		// turned it off.
		if (((OracleDataConnectionSupport)Index.DataConnectionSupport).ServerVersionNumber >= 80000)
		{
			chkReverse.Enabled = !Index.Bitmap;
		}
	}

	private void chkUnsorted_CheckedChanged(object sender, EventArgs e)
	{
		Index.Unsorted = chkUnsorted.Checked;

		// Unsorted and reverse exclude each other; checking one clears the other through that
		// box's handler.
		if (Index.Unsorted)
		{
			chkReverse.Checked = false;
		}
	}

	private void chkReverse_CheckedChanged(object sender, EventArgs e)
	{
		Index.Reverse = chkReverse.Checked;

		if (Index.Reverse)
		{
			chkUnsorted.Checked = false;
		}
	}
}
