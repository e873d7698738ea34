/*
 * Edits an Oracle materialized view whose columns come from its defining query rather than being
 * typed in. The query is entered in an in-place SQL editor that replaces the placeholder text box
 * and covers the hidden column grid on the General tab. Typing stores the SQL and sets
 * refreshColumns. The next switch to any tab except the settings or storage page calls
 * RefreshColumns, which rebuilds the columns from the query while the view is uncreated. During
 * that rebuild, insertingColumns silences change notifications.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.DbObjects.Oracle;

internal class OracleMaterializedViewEditor : OracleTableEditor, ITextSearchProvider, IStatusBarUser
{
	private Crownwood.DotNetMagic.Controls.TabPage tpMView;
	private OracleMaterializedView OracleMView						{ get { return localObject as OracleMaterializedView; } }
	
	/// <summary>
	/// True only while RefreshColumns rebuilds the columns, so OnDbObjectChanged skips the base
	/// notification for each column that AddColumn adds.
	/// </summary>
	private bool insertingColumns = false;
	private bool refreshColumns = false;
	/// <summary>
	/// Set by LoadToControls when a different object is loaded, so the next RefreshColumns rebuilds
	/// the columns even if the SQL was not edited.
	/// </summary>
	private bool equelParams = false;

	/// <summary>
	/// Receives the column descriptions that GetViewColumns reads for the query; each load clears
	/// it.
	/// </summary>
	private System.Collections.ArrayList columnsData = new ArrayList();
	
	private System.Windows.Forms.Label lbQueryText;
	private System.Windows.Forms.Control textEditor;

	public OracleMaterializedViewEditor()
	{
		InitializeComponent();
		InitializeResources();
		checkColumnsQuantity = false;
		tableMenuName = EditorMessages.DatabaseCreateMView();
		if (ServiceManager.IsServiceLoaded(typeof(IWindowService)))
		{
			// Without the window service the designer's plain text box stays in place. Otherwise
			// it is swapped for the in-place SQL editor, whose text changes feed
			// edQueryText_TextChanged.
			ITextEditor _editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");
			MiscUtils.SubstituteControl(_editor, ref textEditor, true);
			_editor.TextChanged += new System.EventHandler(this.edQueryText_TextChanged);
			_editor.HelpKeyword = HelpKeyword;
		}
		tabControl.TabPages.Insert(1, tpMView);
		editorPages.Add(tpMView, typeof(MaterializedViewEditorPage));
		dgColumns.Visible = lbColumns.Visible = false;
		lbQueryText.Text = LabelTexts.DefineQuery();
		
		objectCreated = EditorMessages.MViewCreated();
		objectAltered = EditorMessages.MViewAltered();
		tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(28);
		tpGeneral.Tag = OracleHelpKeywords.SnapshotGeneralKeyword;
		tpMView.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(119);
		tpMView.Tag = OracleHelpKeywords.SnapshotSettingsKeyword;
	}
	
	internal void SetQueryMode(bool value)
	{
		if(value)
		{
			// Query mode forces the normal table type, removes the partition and IOT property tabs
			// and locks the type group; leaving it re-adds only the partition tab.
			NormalRadio.Checked = true;
			RemoveTab(PartitionPage);
			RemoveTab(IotPropertiesPage);
		}
		else
			AddTab(PartitionPage);
		TypeGroup.Enabled = !value;
	}
	
	#region IDbObjectEditor

	public override void RefreshColumns()
	{ 
		if (loading)
			return;
		// Rebuilds only for an uncreated view, and only when the query changed or a different
		// object was loaded; otherwise both flags are simply cleared.
		insertingColumns = LocalObject.IsNotCreated && (equelParams || refreshColumns);
		if (insertingColumns)
		{
			ArrayList selectedColumns = null;
			DbViewColumnsEditorPage.GetViewColumns(OracleMView, false, !saving, columnsData, ref selectedColumns);
			// The old columns are dropped and each described column is added again, in the order
			// GetViewColumns returned them.
			OracleMView.Columns.Clear();
			for (int i = 0; i < columnsData.Count; i++)
				AddColumn((ColumnInfo)columnsData[i]);
			equelParams = false;
		}
		refreshColumns = false;
		insertingColumns = false;
	}

	public override void OnDbObjectChanged()
	{
		if (!insertingColumns)
			base.OnDbObjectChanged();
	}

	#endregion
	
	#region Methods

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);
		// The query editor takes the grid's bounds here and on every resize, so it fills the area
		// the grid would occupy.
		textEditor.Location = dgColumns.Location;
		textEditor.Size = dgColumns.Size;
	}

	protected override void LoadToControls(DbObject dbObject)
	{
		// Compares the object held so far with the incoming one; a first load, with no previous
		// object, leaves the flag false.
		equelParams = (localObject != null) && (localObject != dbObject);
		base.LoadToControls(dbObject);
		
		ITextEditor _editor = textEditor as ITextEditor;

		// The parser is created once, from the first loaded object's connection, and kept for
		// later loads.
		if (_editor.Parser == null)
		{
			_editor.Parser = (ICodeSyntaxParser)dbObject.ConnectionSupport.Factory.CreateObject("SyntaxParser");
			_editor.Parser.CompletionRepository.CodeCompletionProvider =
				dbObject.ConnectionSupport.CompletionProvider;
			_editor.Parser.DocumentMoniker = "InplaceSqlEditor";
		}
		_editor.Text = OracleMView.Sql;

		// The name and the query can be changed only before the view is created.
		edName.Enabled = GetDbObject().IsNotCreated;
		_editor.ReadOnly = !edName.Enabled;
		columnsData.Clear();
	}
	#endregion

	#region not-clusters
	/// <summary>
	/// Manual column editing is off because the column list is rebuilt from the query.
	/// </summary>
	protected override bool CanAddColumn()	{ return false; }
	protected override bool CanDropColumn()	{ return false; }
	protected override bool CanInsertColumn()	{ return false; }
	protected override bool CanMoveColumn(bool down)	{ return false; }
	protected override void UpdateSelectedObjectByPage()
	{
		UpdateSelectedObject(localObject);
	}
	#endregion

	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		if (textEditor != null)
		{
			textEditor.Location = dgColumns.Location;
			textEditor.Size = dgColumns.Size;
		}
	}

	private void AddColumn(ColumnInfo column)
	{
		OracleColumn _column = new OracleColumn(column.Name, OracleMView);
		_column.DataType.Name = OracleColumnType.GetTypeName(column.TypeName, column.ProviderType);
		_column.DataTypeOwner = column.TypeSchemaName;
		_column.Length = column.Size;
		_column.Scale = column.Scale;
		_column.Precision = column.Precision;
		_column.IsPrimary = column.IsKey;
		_column.IsUnique = column.IsUnique;
		_column.Nullable = column.Nullable;
		OracleMView.Columns.Add(_column);
		OnDbObjectChanged();
	}

	# region Cluster
	public override void UpdateClusterColumnField(TableMode mode)
	{}
	#endregion

	#region Clipboard
	/// <summary>
	/// Clipboard actions are offered only while the query editor has focus; the action methods
	/// forward to it without checking.
	/// </summary>
	public override bool CanCopy	{	get { return ActiveControl == textEditor && ((IClipboardUser)textEditor).CanCopy; } }
	public override bool CanCut	{	get { return ActiveControl == textEditor && ((IClipboardUser)textEditor).CanCut; } }
	public override bool CanPaste { get	{ return ActiveControl == textEditor && ((IClipboardUser)textEditor).CanPaste; } }
	public override void Copy()		{ ((IClipboardUser)textEditor).Copy(); }
	public override void Paste()	{ ((IClipboardUser)textEditor).Paste(); }
	public override void Cut()		{ ((IClipboardUser)textEditor).Cut(); }
	#endregion
	#region ISearchProvider Members

	public ITextSearchProvider GetSearchTarget()
	{
		// Text search works only on the General tab, where the query editor sits, and there is
		// never a next target.
		if (tabControl.SelectedTab != tpGeneral)
			return null;
		return (textEditor as ITextSearchProvider).GetSearchTarget();
	}

	public ITextSearchProvider GetNextTarget()
	{
		return null;
	}

	#endregion
	#region IStatusBarUser
	public bool UseStatusBar
	{
		get
		{ 
			// Reports false, and ignores the setter, when the editor does not support the status
			// bar.
			return textEditor is IStatusBarUser && ((IStatusBarUser)textEditor).UseStatusBar;
		}
		set
		{ 
			if (textEditor is IStatusBarUser)
				((IStatusBarUser)textEditor).UseStatusBar = value;
		}
	}

	public void SetInfo()
	{
		if (tabControl.SelectedTab == tpGeneral && textEditor is IStatusBarUser)
			((IStatusBarUser)textEditor).SetInfo();
		else
		{
			ServiceManager.StatusBar.Clear();
			ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
		}
	}
	#endregion

	#region Component Designer generated code
	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.lbQueryText = new System.Windows.Forms.Label();
		this.textEditor = new System.Windows.Forms.TextBox();
		this.tpMView = new Crownwood.DotNetMagic.Controls.TabPage();
		this.tabControl.SuspendLayout();
		this.SuspendLayout();
		// 
		// tabControl
		// 
		this.tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.tabControl_SelectionChanged);
		//
		// tpGeneral
		//
		this.tpGeneral.Controls.Add(this.textEditor);
		this.tpGeneral.Controls.Add(this.lbQueryText);
		this.tpGeneral.Location = new Point(0, 30);
		// 
		// lbQueryText
		//
		this.lbQueryText.AutoSize = true;
		this.lbQueryText.Location = new System.Drawing.Point(16, 96);
		this.lbQueryText.Name = "lbQueryText";
		this.lbQueryText.Size = new System.Drawing.Size(64, 14);
		this.lbQueryText.TabIndex = 14;
		// 
		// textEditor
		// 
		this.textEditor.Location = new System.Drawing.Point(8, 116);
		this.textEditor.Name = "edQueryText";
		this.textEditor.TabIndex = 5;
		// 
		// tpMView
		//
		this.tpMView.ImageIndex = 1;
		this.tpMView.InactiveBackColor = System.Drawing.Color.Empty;
		this.tpMView.InactiveTextBackColor = System.Drawing.Color.Empty;
		this.tpMView.InactiveTextColor = System.Drawing.Color.Empty;
		this.tpMView.Location = new System.Drawing.Point(0, 30);
		this.tpMView.Name = "tpMViewProperties";
		this.tpMView.SelectBackColor = System.Drawing.Color.Empty;
		this.tpMView.Selected = false;
		this.tpMView.SelectTextBackColor = System.Drawing.Color.Empty;
		this.tpMView.SelectTextColor = System.Drawing.Color.Empty;
		this.tpMView.Size = new System.Drawing.Size(400, 270);
		this.tpMView.TabIndex = 5;
		this.tpMView.Visible = false;
		// 
		// OracleMaterializedViewEditor
		//
		this.Name = "OracleMaterializedViewEditor";
		this.tabControl.ResumeLayout(false);
		this.tpGeneral.ResumeLayout(false);
		this.ResumeLayout(false);
	}

	#endregion

	private void InitializeResources()
	{
		tpMView.Title = ResourceStrings.MaterializedViewEditorPropertiesTabTitle();
	}

	private void tabControl_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
	{
		if (!loading)
		{
			// Switching to any tab except the settings and storage pages refreshes the columns;
			// this is where a pending query edit becomes a new column list.
			if (newPage != tpMView && newPage != StoragePage)
				RefreshColumns();
			if (newPage == tpGeneral)
			{
				SetInfo();
			}
			else
			{
				ServiceManager.StatusBar.Clear();
				ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
			}	
		}
	}

	private void edQueryText_TextChanged(object sender, System.EventArgs e)
	{
		string newText = textEditor.Text;
		// The comparison is case-sensitive, so a change only in letter case updates the SQL and
		// triggers a column rebuild.
		if (!loading && string.Compare(OracleMView.Sql, newText, false) != 0)
		{
			OracleMView.Sql = newText;
			// Defers the column rebuild to the next RefreshColumns instead of rebuilding on every
			// keystroke.
			refreshColumns = true;
			OnDbObjectChanged();
		}
	}
}
