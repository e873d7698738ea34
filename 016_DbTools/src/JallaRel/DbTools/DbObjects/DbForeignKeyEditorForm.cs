/*
 * Edits a DbForeignKey, the base form's localObject cast through LocalConstraint, in a two-tab
 * dialog. LoadToControls shows the name, calls FillTables and selects the stored delete and update
 * rules. Picking a referenced table fills the constraint list. Picking a constraint fills the
 * column list and copies it into RefColumns. The three command texts are empty here, so nothing is
 * queried unless a subclass overrides them. The base form's loading flag keeps control events from
 * writing back to the object while LoadToControls runs.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.XGrid;
using JallaRel.XEditors;
using JallaRel.DbTools.Data;
using JallaRel.XData;
using JallaRel.DbTools.Utils;

using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;


namespace JallaRel.DbTools.DbObjects
{
#region DbForeignKeyEditorForm class
/// <exclude/>
public class DbForeignKeyEditorForm : DbObjectEditorForm	
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    public System.Windows.Forms.TextBox edName;
    public System.Windows.Forms.Label lbName;
    public System.Windows.Forms.ComboBox cbDeleteRule;
    public IndexColumnsControl icColumns;
  
    protected System.Windows.Forms.ComboBox cbUpdateRule;
    public System.Windows.Forms.Label lbDeleteRule;
    protected System.Windows.Forms.Label lbUpdateRule;
    protected Crownwood.DotNetMagic.Controls.TabControl tabControl;
    protected Crownwood.DotNetMagic.Controls.TabPage tpGeneral;
    protected Crownwood.DotNetMagic.Controls.TabPage tpAdvanced;
    public System.Windows.Forms.Label lbConstraint;
    protected System.Windows.Forms.ComboBox cbConstraint;
    /// <summary>
    /// Holds the referenced constraint's columns; after each reload its items are copied, in order,
    /// into LocalConstraint.RefColumns.
    /// </summary>
    protected System.Windows.Forms.ListBox lbxConstraintColumns;
    protected System.Windows.Forms.Label lbConstraintColumns;
    protected System.Windows.Forms.ImageList imageList;
    protected System.Windows.Forms.Label lbReferencedTable;
    protected System.Windows.Forms.ComboBox cbReferencedTable;

#region  Code

    public DbForeignKeyEditorForm()
    {
        //
        // Required for Windows Form Designer support
        //
        InitializeComponent();
        // Runs after InitializeComponent because it writes to controls created there.
        InitLocalizedProperties();
        if(!ServiceManager.DesignMode)
            tabControl.Style = (Crownwood.DotNetMagic.Common.VisualStyle)WinUtils.GetDotNetMagicStyle(ServiceManager.Windows.Style);
        // Image order matters: tpGeneral uses ImageIndex 0 and tpAdvanced uses ImageIndex 1.
        imageList.Images.Add(ServiceManager.ImageRepository.GetImage(6));
        imageList.Images.Add(ServiceManager.ImageRepository.GetImage(119));
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if (components != null) 
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }

    /// <summary>
    /// Casts the selected tab's Tag to string; a Tag of another type throws InvalidCastException.
    /// </summary>
    protected override string HelpKeyword
    {
        get
        { return (string)tabControl.SelectedTab.Tag;        }
    }
    
    /// <summary>
    /// Throws if localObject is not a DbForeignKey, and yields null when localObject is null, which
    /// the event handlers check for.
    /// </summary>
    protected DbForeignKey LocalConstraint
    {
        get{return (DbForeignKey)localObject;}
    }
	
    /// <summary>
    /// An empty string means no query: FillTables and the selection handlers skip their database
    /// work when the matching text is empty.
    /// </summary>
    protected virtual string ReferencedTableCommandText
    {
        get{return "";}
    }
    
    protected virtual string ReferenceConstraintCommandText
    {
        get{return "";}
    }
    protected virtual string ReferenceConstraintColumnsCommandText
    {
        get{return "";}
    }
	/// <summary>
	/// cbReferencedTable_SelectedIndexChanged reads the table name from this property, so an
	/// override can supply another combo box; FillTables still selects on cbReferencedTable itself.
	/// </summary>
	protected virtual ComboBox ComboBoxReferencedTable
	{
		get{return cbReferencedTable;}
	}

	/// <summary>
	/// Called once per row after FillTables has already advanced the reader; the base version adds
	/// nothing.
	/// </summary>
	protected virtual void AddReferencedTable(IDataReader reader)
	{
	}
	/// <summary>
	/// Unlike the other two hooks, this one gets a reader that has not been advanced and loops over
	/// it itself, adding column 0 of each row.
	/// </summary>
	protected virtual void AddReferenceConstraints(IDataReader reader)
	{
        while(reader.Read())
        {
            cbConstraint.Items.Add(reader.GetString(0));
        }
	}
	/// <summary>
	/// Called once per row; whatever an override puts into lbxConstraintColumns becomes RefColumns
	/// after the loop.
	/// </summary>
	protected virtual void AddConstraintColumn(IDataReader reader)
	{
	}
	
	protected void FillTables()
	{
        // Query errors are shown and swallowed, and the reader is closed in finally, so loading
        // goes on with whatever rows were read.
        if(ReferencedTableCommandText != "")
        {
            IDataReader reader = null;
            try
            {
                reader = QueryHelper.ExecuteReader(LocalConstraint.ConnectionSupport, ReferencedTableCommandText);
                while (reader.Read())
                {
                    AddReferencedTable(reader);
                }
            }
            catch(Exception e)
            {
                ServiceManager.Messages.ShowError((IWin32Window)null, e);
            }
            finally
            {
               if(reader != null)
        	     reader.Close();
            }
            // The table is selected before the constraint because selecting a table raises its
            // event, which fills cbConstraint. IndexOf returns -1 for an unknown name, which
            // leaves no selection.
            if(!MiscUtils.IsEmpty(LocalConstraint.ReferencedTable))
                cbReferencedTable.SelectedIndex = cbReferencedTable.Items.IndexOf(LocalConstraint.ReferencedTable);
            if(!MiscUtils.IsEmpty(LocalConstraint.ReferencedConstraint))
                cbConstraint.SelectedIndex = cbConstraint.Items.IndexOf(LocalConstraint.ReferencedConstraint);
        }
	}
    
    protected override void LoadToControls()
    {
        base.LoadToControls();
        // The stored name is validated before display.
        edName.Text = nameConverter.Validate(localObject.Name, ValidateOptions.NonBlank | ValidateOptions.ValidName | ValidateOptions.ValidIdent);
        FillTables();
        icColumns.Index    = LocalConstraint;
        if(LocalConstraint.DeleteRule != null)
            cbDeleteRule.SelectedIndex  = cbDeleteRule.Items.IndexOf(LocalConstraint.DeleteRule);
        if(LocalConstraint.UpdateRule != null)
            cbUpdateRule.SelectedIndex = cbUpdateRule.Items.IndexOf(LocalConstraint.UpdateRule);
        // Index 1 is "NO ACTION" in both rule lists. For example, a DeleteRule of null or
        // "RESTRICT" finds no match, so the combo falls back to NO ACTION. The value is written
        // back here because the rule handlers ignore changes while loading.
        if(cbDeleteRule.SelectedIndex == -1)
        {
            cbDeleteRule.SelectedIndex = 1;
            LocalConstraint.DeleteRule = cbDeleteRule.Text;
        }
        if(cbUpdateRule.SelectedIndex == -1)
        {
            cbUpdateRule.SelectedIndex = 1;
            LocalConstraint.UpdateRule = cbUpdateRule.Text;
        }
        UpdateControls();
    }

    /// <summary>
    /// Emptying RefColumns makes UpdateControls disable OK until a constraint is chosen again.
    /// </summary>
    protected void ClearLists()
    {
        cbConstraint.Items.Clear();
        lbxConstraintColumns.Items.Clear();
        LocalConstraint.RefColumns.Clear();
        UpdateControls();
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();
        // Only narrows the base decision. For example, two key columns and one referenced column
        // disable OK, as do zero columns.
        if(btOK.Enabled)
            btOK.Enabled = LocalConstraint.Columns.Count > 0 && LocalConstraint.Columns.Count == LocalConstraint.RefColumns.Count;
    }

    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
        base.SetBoundsCore (x, y, width, height, specified);
        // Skips calls made before InitializeComponent has created the list. Otherwise the list is
        // aligned under icColumns' selection list so referenced columns line up with the chosen
        // columns.
        if(lbxConstraintColumns != null)
        {
            lbxConstraintColumns.Left  = icColumns.Left + icColumns.lbxSelection.Left;
            lbxConstraintColumns.Width = icColumns.lbxSelection.Width;
        }
    }
    
    protected void cbReferencedTable_SelectedIndexChanged(object sender, EventArgs e)
    {
        LocalConstraint.ReferencedTable = ComboBoxReferencedTable.Text;
        // While loading, nothing is cleared, so the constraint stored on the object stays
        // selectable.
        if(!loading)
        	ClearLists();
        if(ReferenceConstraintCommandText != "")
        {
            IDataReader reader = null;
            try
            {
                reader = QueryHelper.ExecuteReader(LocalConstraint.ConnectionSupport, ReferenceConstraintCommandText);
                if(reader != null)
                {
                    AddReferenceConstraints(reader);
                }
            }
            catch(Exception ex)
            {
                ServiceManager.Messages.ShowError(this, ex);
            }
            finally
            {
               if(reader != null)
        	     reader.Close();
            }
            // Auto-selects only when exactly one constraint came back and the user made the
            // change.
            if(!loading)
                if(cbConstraint.Items.Count == 1)
                    cbConstraint.SelectedIndex = 0;
        }
    }

    private void cbConstraint_SelectedIndexChanged(object sender, EventArgs e)
    {
        if(ReferenceConstraintColumnsCommandText != "")
        {
            LocalConstraint.ReferencedConstraint = cbConstraint.Text;
            // Runs even while loading, so RefColumns is always rebuilt from the query rather than
            // kept from the stored object.
            LocalConstraint.RefColumns.Clear();
            lbxConstraintColumns.Items.Clear();

            IDataReader reader = null;
            try
            {
                reader = QueryHelper.ExecuteReader(LocalConstraint.ConnectionSupport, ReferenceConstraintColumnsCommandText);
                if(reader != null)
                {
                    while(reader.Read())
                    {
                        AddConstraintColumn(reader);
                    }
                    reader.Close();
                }
                // Selects the first column so the list shows a current item.
                if(lbxConstraintColumns.Items.Count > 0)
                    lbxConstraintColumns.SelectedIndex = 0;
                // Copies the list after the loop, so RefColumns holds exactly the rows the
                // override added, in order.
                LocalConstraint.RefColumns.AddRange(lbxConstraintColumns.Items);
            }
            catch(Exception ex)
            {
                ServiceManager.Messages.ShowError(this, ex);
            }
            finally
            {
               if(reader != null)
        	     reader.Close();
            }
            UpdateControls();
        }
    }

    private void cbUpdateRule_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        // Skipped while loading, since LoadToControls sets these rules itself.
        if(LocalConstraint != null && !loading)
            LocalConstraint.UpdateRule = cbUpdateRule.Text;
    }

    private void cbDeleteRule_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        if(LocalConstraint != null && !loading)
            LocalConstraint.DeleteRule = cbDeleteRule.Text;
    }

    private void edName_TextChanged(object sender, System.EventArgs e)
    {
        if(LocalConstraint != null && !loading)
        {
            // The typed text passes through ValidateName before it is stored, and OK is
            // re-evaluated.
            localObject.Name = ValidateName(edName.Text);
            UpdateControls();
        }
    }

    private void icColumns_ColumnsChanged(object sender, System.EventArgs e)
    {
        // A change to the key columns can make their count match or stop matching RefColumns, so
        // OK is re-checked.
        UpdateControls();
    }
    
#endregion

#region WINDOWS DESIGNER
    /// <summary>
    /// Both rule lists are filled with CASCADE, NO ACTION and SET NULL in that order;
    /// LoadToControls relies on index 1 as its default.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
        this.imageList = new System.Windows.Forms.ImageList(this.components);
        this.tpGeneral = new Crownwood.DotNetMagic.Controls.TabPage();
        this.cbConstraint = new System.Windows.Forms.ComboBox();
        this.lbxConstraintColumns = new System.Windows.Forms.ListBox();
        this.edName = new System.Windows.Forms.TextBox();
        this.icColumns = new IndexColumnsControl();
        this.lbName = new System.Windows.Forms.Label();
        this.lbConstraintColumns = new System.Windows.Forms.Label();
        this.lbConstraint = new System.Windows.Forms.Label();
        this.tpAdvanced = new Crownwood.DotNetMagic.Controls.TabPage();
        this.lbUpdateRule = new System.Windows.Forms.Label();
        this.lbDeleteRule = new System.Windows.Forms.Label();
        this.cbUpdateRule = new System.Windows.Forms.ComboBox();
        this.cbDeleteRule = new System.Windows.Forms.ComboBox();
        this.lbReferencedTable = new System.Windows.Forms.Label();
        this.cbReferencedTable = new System.Windows.Forms.ComboBox();
        this.tabControl.SuspendLayout();
        this.tpGeneral.SuspendLayout();
        this.tpAdvanced.SuspendLayout();
        this.SuspendLayout();
        // 
        // btHelp
        // 
        this.btHelp.Location = new System.Drawing.Point(269, 320);
        this.btHelp.Visible = true;
        // 
        // btCancel
        // 
        this.btCancel.Location = new System.Drawing.Point(189, 320);
        this.btCancel.Visible = true;
        // 
        // btOK
        // 
        this.btOK.Location = new System.Drawing.Point(109, 320);
        this.btOK.Visible = true;
        // 
        // tabControl
        // 
        this.tabControl.AllowDragReorder = false;
        this.tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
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
        this.tabControl.Style = Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
        this.tabControl.TabIndex = 0;
        this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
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
        this.tpGeneral.Controls.Add(this.cbConstraint);
        this.tpGeneral.Controls.Add(this.lbxConstraintColumns);
        this.tpGeneral.Controls.Add(this.edName);
        this.tpGeneral.Controls.Add(this.icColumns);
        this.tpGeneral.Controls.Add(this.lbName);
        this.tpGeneral.Controls.Add(this.lbConstraintColumns);
        this.tpGeneral.Controls.Add(this.lbConstraint);
        this.tpGeneral.Controls.Add(this.cbReferencedTable);
        this.tpGeneral.Controls.Add(this.lbReferencedTable);
        this.tpGeneral.ImageIndex = 0;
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
        this.tpGeneral.Visible = false;
        // 
        // cbConstraint
        // 
        this.cbConstraint.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbConstraint.Location = new System.Drawing.Point(8, 256);
        this.cbConstraint.Name = "cbConstraint";
        this.cbConstraint.Size = new System.Drawing.Size(152, 21);
        this.cbConstraint.TabIndex = 5;
        this.cbConstraint.SelectedIndexChanged += new System.EventHandler(this.cbConstraint_SelectedIndexChanged);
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
        // icColumns
        // 
        this.icColumns.Index = null;
        this.icColumns.Location = new System.Drawing.Point(8, 40);
        this.icColumns.Name = "icColumns";
        this.icColumns.ReadOnly = false;
        this.icColumns.Size = new System.Drawing.Size(336, 120);
        this.icColumns.TabIndex = 2;
        this.icColumns.ColumnsChanged += new System.EventHandler(this.icColumns_ColumnsChanged);
        // 
        // lbName
        // 
        this.lbName.AutoSize = true;
        this.lbName.Location = new System.Drawing.Point(8, 12);
        this.lbName.Name = "lbName";
        this.lbName.Size = new System.Drawing.Size(37, 14);
        this.lbName.TabIndex = 0;
        // 
        // lbConstraintColumns
        // 
        this.lbConstraintColumns.AutoSize = true;
        this.lbConstraintColumns.Location = new System.Drawing.Point(194, 160);
        this.lbConstraintColumns.Name = "lbConstraintColumns";
        this.lbConstraintColumns.Size = new System.Drawing.Size(101, 14);
        this.lbConstraintColumns.TabIndex = 6;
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
        this.tpAdvanced.Controls.Add(this.cbUpdateRule);
        this.tpAdvanced.Controls.Add(this.cbDeleteRule);
        this.tpAdvanced.Controls.Add(this.lbDeleteRule);
        this.tpAdvanced.Controls.Add(this.lbUpdateRule);
        this.tpAdvanced.ImageIndex = 1;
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
        this.tpAdvanced.Visible = false;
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
        this.cbUpdateRule.SelectedIndexChanged += new System.EventHandler(this.cbUpdateRule_SelectedIndexChanged);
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
        // cbReferencedTable
        // 
        this.cbReferencedTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbReferencedTable.Location = new System.Drawing.Point(8, 176);
        this.cbReferencedTable.Name = "cbReferencedTable";
        this.cbReferencedTable.Size = new System.Drawing.Size(152, 21);
        this.cbReferencedTable.TabIndex = 4;
        this.cbReferencedTable.Visible = true;
        this.cbReferencedTable.SelectedIndexChanged += new System.EventHandler(this.cbReferencedTable_SelectedIndexChanged);
        // 
        // DbForeignKeyEditorForm
        // 
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
        this.ClientSize = new System.Drawing.Size(354, 351);
        this.Controls.Add(this.btHelp);
        this.Controls.Add(this.btCancel);
        this.Controls.Add(this.btOK);
        this.Controls.Add(this.tabControl);
        this.Name = "DbForeignKeyEditorForm";
        this.tabControl.ResumeLayout(false);
        this.tpGeneral.ResumeLayout(false);
        this.tpAdvanced.ResumeLayout(false);
        this.ResumeLayout(false);

    }
#endregion WINDOWS DESIGNER

/// <summary>
/// Label and tab title texts come from ResourceStrings rather than the designer.
/// </summary>
private void InitLocalizedProperties()
{
	icColumns.AvailableLabel = ResourceStrings.ForeignKeyColumnsAvailableLabelText();
	icColumns.SelectionLabel = ResourceStrings.ForeignKeyColumnsSelectionLabelText();
	tpGeneral.Title = ResourceStrings.ForeignKeyGeneralTabTitle();
	lbName.Text = ResourceStrings.ForeignKeyNameLabelText();
	lbConstraintColumns.Text = ResourceStrings.ForeignKeyConstraintColumnsLabelText();
	lbConstraint.Text = ResourceStrings.ForeignKeyConstraintLabelText();
	tpAdvanced.Title = ResourceStrings.ForeignKeyAdvancedTabTitle();
	lbUpdateRule.Text = ResourceStrings.ForeignKeyUpdateRuleLabelText();
	lbDeleteRule.Text = ResourceStrings.ForeignKeyDeleteRuleLabelText();
	lbReferencedTable.Text = ResourceStrings.ForeignKeyReferencedTableLabelText();
}

}
#endregion DbForeignKeyEditorForm class

}
