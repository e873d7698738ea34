/*
 * Edits an Oracle object table, whose columns follow an object type chosen by owner and name
 * instead of being edited by hand. Committing a type name stores it, has the table create its
 * columns from the type and refreshes the grid; changing the owner only stores the owner. A check
 * box sets whether the identifier is the primary key. It is enabled only before the table exists,
 * and the name control is made busy for an existing table.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;

internal class OracleObjectTableEditor : OracleTableEditor
{
	private OracleObjectTable OracleTable						{ get { return (OracleObjectTable) localObject; } }

    protected GroupBox ObjectNameGroup;
    protected OracleObjectNameControl ObjectNameBox;
    protected CheckBox PrimaryKeyCheck;
	
	public OracleObjectTableEditor()
	{ 
		InitializeComponent();
		InitializeResources();

		if(WinUtils.SystemHasLargeFonts)
			PrimaryKeyCheck.Width += 10;

		StoragePage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1);
		tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(24);
		tpGeneral.Tag = OracleHelpKeywords.TableGeneralOtKeyword;
		this.ObjectNameBox.NameComboBox.SelectionChangeCommitted += new System.EventHandler(this.cbxName_SelectionChangeCommitted);
		this.ObjectNameBox.OwnerComboBox.SelectedIndexChanged += new System.EventHandler(this.cbxOwner_SelectedIndexChanged);
		checkColumnsQuantity = false;
		ClusteredRadio.Enabled = false;
	}

	protected override bool CanInsertColumn()	{ return false; }
	protected override bool CanMoveColumn(bool down) { return false; }
	protected override bool CanDropColumn() { return false; }
	protected override bool CanAddColumn() { return false; }
	
	private bool IsNewConnection(DbObject dbObject)
	{
		// True when either object lacks connection support or the two logins are not equivalent,
		// so the name control reloads its connection only when needed.
		return localObject == null || localObject.ConnectionSupport == null
			|| dbObject.ConnectionSupport == null ||
			    !localObject.ConnectionSupport.LoginEquivalentTo(dbObject.ConnectionSupport.ConnectionString);
	}

	protected override void LoadToControls(DbObject dbObject)
	{
		bool newConnection = IsNewConnection(dbObject);
		// Clears the name selection when switching to another object, so a name from the previous
		// table does not carry over.
		if (LocalObject != null && LocalObject != dbObject)
			ObjectNameBox.NameComboBox.SelectedIndex = -1;
		base.LoadToControls(dbObject);

		OracleObjectTable typedEditor = dbObject as OracleObjectTable;
		if (newConnection)
			ObjectNameBox.UpdateConnection(dbObject.ConnectionSupport);
		// Shows the type owner if one is set, otherwise the table's owner; IndexOf returns -1 for
		// an owner missing from the list, which leaves no owner selected.
		if (!Utils.IsEmpty(typedEditor.ObjectOwner))
			ObjectNameBox.OwnerComboBox.SelectedIndex = ObjectNameBox.OwnerComboBox.Items.IndexOf(typedEditor.ObjectOwner);
		else
			ObjectNameBox.OwnerComboBox.SelectedIndex = ObjectNameBox.OwnerComboBox.Items.IndexOf(typedEditor.Owner);
		if (!Utils.IsEmpty(typedEditor.ObjectName))
			ObjectNameBox.SelectObjectName(typedEditor.ObjectName);
		ObjectNameBox.SetBusy(!dbObject.IsNotCreated);
		PrimaryKeyCheck.Enabled = dbObject.IsNotCreated;
		PrimaryKeyCheck.Checked = OracleTable.IdIsPrimaryKey;
	}

	public override bool ApplyChanges()
	{
		bool result = base.ApplyChanges();
		// After applying a document that is no longer new, the name control is made busy, just as
		// it is when an existing table is loaded.
		if (!document.IsNew && !ObjectNameBox.GetBusy())
			ObjectNameBox.SetBusy(true);
		return result;
	}

	protected override void BeforeApplyChanges()
	{
		base.BeforeApplyChanges();
	    // && binds tighter than ||, so this reads (not XML and name empty) or owner empty. An XML
	    // table with no name passes here and is checked by its own editor, while an empty owner
	    // stops every table.
	    if ((!(OracleTable is OracleXmlTable) && ObjectNameBox.NameComboBox.Text == String.Empty ||
	         ObjectNameBox.OwnerComboBox.Text == String.Empty))
	    {
	        tabControl.SelectedTab = tpGeneral;
	        throw new DbToolsException(EditorMessages.TableNameMustBeSpec());
	    }
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);
		// Moves the label and grid below the name group, by 88 pixels with its designer height of
		// 80, and shrinks the grid by as much so its bottom edge stays put.
		lbColumns.Top += ObjectNameGroup.Height + 8;
		dgColumns.Top += ObjectNameGroup.Height + 8;
		dgColumns.Height -= ObjectNameGroup.Height + 8;
	}

	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		if (ObjectNameGroup != null)
		{
			int ctlWidth = edName.Width;
			ObjectNameGroup.Width = ctlWidth + 8 + edName.Left;
			ObjectNameBox.NameComboBox.Width = ctlWidth;
			ObjectNameBox.OwnerComboBox.Width = ctlWidth;
			// The check box sits 8 pixels right of the group and level with the owner combo; that
			// level is the group, name control and combo offsets added together.
			PrimaryKeyCheck.Left =  ObjectNameGroup.Bounds.Right + 8;
			PrimaryKeyCheck.Top = ObjectNameGroup.Top + ObjectNameBox.OwnerComboBox.Top + ObjectNameBox.Top;
		}
	}

	/// <summary>
	/// Virtual so the XML table editor can load schema elements here instead of creating columns.
	/// </summary>
	protected virtual void OnNameChanged()
	{ 
		if (!loading) 
		{
			OracleTable.ObjectName = ObjectNameBox.NameComboBox.Text;
			OracleTable.CreateObjectColumns();
			RefreshColumns();
			OnDbObjectChanged();
		}
	}

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.ObjectNameGroup = new System.Windows.Forms.GroupBox();
        this.ObjectNameBox = new OracleObjectNameControl();
        this.PrimaryKeyCheck = new System.Windows.Forms.CheckBox();
        this.ObjectNameGroup.SuspendLayout();
        this.SuspendLayout();
        // 
        // lbType
        // 
        this.TypeLabel.TabIndex = 4;
        // 
        // gbType
        // 
        this.TypeGroup.TabIndex = 5;
        // 
        // lbColumns
        // 
        this.lbColumns.TabIndex = 8;
        // 
        // dgColumns
        // 
        this.dgColumns.TabIndex = 9;
        // 
        // gbObjectName
        // 
        this.tpGeneral.Controls.Add(this.ObjectNameGroup);
        this.ObjectNameGroup.Controls.Add(this.ObjectNameBox);
        this.ObjectNameGroup.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.ObjectNameGroup.Location = new System.Drawing.Point(8, 96);
        this.ObjectNameGroup.Name = "gbObjectName";
        this.ObjectNameGroup.Size = new System.Drawing.Size(384, 80);
        this.ObjectNameGroup.TabIndex = 7;
        this.ObjectNameGroup.TabStop = false;
        // 
        // chkPrimary
        // 
        this.PrimaryKeyCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.PrimaryKeyCheck.Visible = true;
        this.PrimaryKeyCheck.Name = "chkPrimary";
        this.PrimaryKeyCheck.Location = new System.Drawing.Point(400, 96);
        this.PrimaryKeyCheck.Size = new System.Drawing.Size(200, 24);
        this.PrimaryKeyCheck.CheckedChanged += new System.EventHandler(this.chkPrimary_CheckedChanged);
        // 
        // objectNameControl
        // 
        this.ObjectNameBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right
            | System.Windows.Forms.AnchorStyles.Top;
        this.ObjectNameBox.Location = new System.Drawing.Point(8, 16);
        this.ObjectNameBox.Name = "objectNameControl";
        this.ObjectNameBox.SetObjectType("TYPE");
        this.ObjectNameBox.SetShowTypes(false);
        this.ObjectNameBox.Size = new System.Drawing.Size(368, 56);
        this.ObjectNameBox.TabIndex = 6;
        // 
        // OracleObjectTableEditor
        // 
        this.Name = "OracleObjectTableEditor";
        this.tpGeneral.Controls.Add(this.PrimaryKeyCheck);
        this.ObjectNameGroup.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    #endregion

	private void InitializeResources()
	{
		PrimaryKeyCheck.Text = ResourceStrings.ObjectTableEditorPrimaryCheck();
		ObjectNameGroup.Text = ResourceStrings.ObjectTableEditorObjectNameGroup();
	}

	private void cbxOwner_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		if(!loading)
		{
			OracleTable.ObjectOwner = ObjectNameBox.OwnerComboBox.Text;
			OnDbObjectChanged();
		}
	}

	private void cbxName_SelectionChangeCommitted(object sender, System.EventArgs e)
	{
		try
		{
			OnNameChanged();			
		}
		finally
		{
			// Opening and closing the drop-down is in finally, so it runs even when OnNameChanged
			// throws.
			ObjectNameBox.NameComboBox.DroppedDown = true;
			ObjectNameBox.NameComboBox.DroppedDown = false;
		}
	}		

	private void chkPrimary_CheckedChanged(object sender, System.EventArgs e)
	{
		if(!loading)
			OracleTable.IdIsPrimaryKey = PrimaryKeyCheck.Checked;
	}
}
