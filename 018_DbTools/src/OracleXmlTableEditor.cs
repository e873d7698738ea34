/*
 * Edits an Oracle XML table, reusing the object table editor but choosing an XML schema instead of
 * an object type. Committing a schema name queries the server for its root elements and fills the
 * element list. The chosen element and the CLOB or defined storage choice are written straight
 * into the table. There is no column grid, index or partition tab, and schema, owner and element
 * must all be filled before changes are applied.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

using JallaRel.Oracle;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;

internal class OracleXmlTableEditor : OracleObjectTableEditor
{
	private OracleXmlTable XmlTable							{ get { return (OracleXmlTable) localObject; } }

    protected ComboBox ElementComboBox;
    protected Label ElementLabel;
	private GroupBox gbStore;
	private RadioButton rbDefined;
	private RadioButton rbClob;
	
	public OracleXmlTableEditor()
	{ 
		InitializeComponent();
		InitializeResources();

		dgColumns.Visible =
			lbColumns.Visible = false;

		RemoveTab(tpIndexes);
		RemoveTab(PartitionPage);
		tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(25);
		tpGeneral.Tag = OracleHelpKeywords.TableGeneralXmlKeyword;
		TypeGroup.Visible = 
			TypeLabel.Visible = false;
		ObjectNameBox.SetObjectType(OracleObjectNameControl.XmlSchemaType);
		ObjectNameBox.NameLabel.Text = GlossaryRes.XmlSchema + ":";
		PrimaryKeyCheck.Visible = false;
	}

	protected override void LoadToControls(DbObject dbObject)
	{ 
		base.LoadToControls(dbObject);
		
		RemoveTab(PartitionPage);
		
		// Lines the element list up with the schema name list inside the name group.
		ElementComboBox.Left = ObjectNameBox.Left + ObjectNameBox.NameComboBox.Left;

		ElementLabel.Enabled = 
			ElementComboBox.Enabled =
			gbStore.Enabled = dbObject.IsNotCreated;

		// Only the exact value "CLOB" selects CLOB storage; any other value, including null or
		// empty, shows defined storage.
		if(XmlTable.StorageType == "CLOB")
			rbClob.Checked = true;
		else
			rbDefined.Checked = true;

		// Only the stored element is listed on load; the full list is fetched when a schema name
		// is committed.
		ElementComboBox.Items.Clear();
		if(XmlTable.ElementName != null && XmlTable.ElementName != String.Empty)
		{
			ElementComboBox.Items.Add(XmlTable.ElementName);
			ElementComboBox.SelectedIndex = 0;
		}
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);
		ObjectNameGroup.Top -= 28;
	}

	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		if (ElementComboBox != null)
		{
			ElementComboBox.Width = ObjectNameBox.NameComboBox.Width;
			gbStore.Width = ObjectNameGroup.Width;
			if (WinUtils.SystemHasLargeFonts)
			{
				gbStore.Location = new Point(8, 185);
				gbStore.Size = new Size(300, 80);
				rbDefined.Location = new Point(8, 20);
				rbClob.Location = new Point(8, 44);
				ObjectNameGroup.Height = 104;
			}
		}
	}

	protected override void OnNameChanged()
	{ 
		if (loading) 
			return;
		
		// Does not call the base version, so no columns are created; the owner is stored here
		// along with the name.
		XmlTable.ObjectName = ObjectNameBox.NameComboBox.Text;
		XmlTable.ObjectOwner = ObjectNameBox.OwnerComboBox.Text;

		// Any connect mode other than the default selects the DBA form of the root element query.
		bool dba = (OracleConnectMode) localObject.ConnectionSupport.GetProperty("ConnectMode") != OracleConnectMode.Default;

		IDataReader reader = null;
		ServiceManager.Wait.Start();
		ElementComboBox.Items.Clear();
		try 
		{
			// Single quotes in the schema name are doubled for the SQL literal, so A'B becomes
			// A''B; the second column of each row is read as an element name.
			string sql = String.Format(OracleMetaDataSql.GetXmlSchemaRootElements(XmlTable.ConnectionSupport.ServerVersionNumber, dba), ObjectNameBox.NameComboBox.Text.Replace("'", "''"));
			reader = QueryHelper.ExecuteReader(XmlTable.ConnectionSupport, sql);
			while (reader.Read())
				ElementComboBox.Items.Add(reader.GetString(1));
		}
		catch(Exception exc)
		{ ServiceManager.HandleException(this, exc); }
		finally
		{ 
			// The wait indicator stops and the reader closes whether or not the query failed;
			// after a failure the element list stays empty.
			ServiceManager.Wait.Stop();
		    if (reader != null)
		        reader.Close();
		}
		OnDbObjectChanged();
	}

	protected override void BeforeApplyChanges()
	{
		base.BeforeApplyChanges();
		// Runs after the base owner check; a schema and owner with no element chosen still fails
		// here.
		if(ObjectNameBox.NameComboBox.Text == String.Empty || 
		   ObjectNameBox.OwnerComboBox.Text == String.Empty ||
		   ElementComboBox.Text == String.Empty)
		{
			tabControl.SelectedTab = tpGeneral;
			throw new DbToolsException(EditorMessages.MustBeSpecified());
		}
	}

	public override void RefreshColumns()
	{} 
	
	#region Component Designer generated code
	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.ElementComboBox = new System.Windows.Forms.ComboBox();
		this.ElementLabel = new System.Windows.Forms.Label();
		this.gbStore = new System.Windows.Forms.GroupBox();
		this.rbDefined = new System.Windows.Forms.RadioButton();
		this.rbClob = new System.Windows.Forms.RadioButton();
		this.SuspendLayout();
		// 
		// tpGeneral
		// 
		this.tpGeneral.Controls.Add(this.gbStore);
		// 
		// lbElement
		// 
		this.ElementLabel.Location = new System.Drawing.Point(8, 76);
		this.ElementLabel.Size = new System.Drawing.Size(70, 14);
		this.ElementLabel.Name = "lbElement";
		this.ElementLabel.AutoSize = false;
		this.ElementLabel.TabIndex = 5;
		//
		// cbxElement
		// 
		this.ElementComboBox.Location = new System.Drawing.Point(58, 72);
		this.ElementComboBox.Size = new System.Drawing.Size(200, 21);
		this.ElementComboBox.Name = "cbxElement";
		this.ElementComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		this.ElementComboBox.TabIndex = 6;
		this.ElementComboBox.SelectionChangeCommitted += new System.EventHandler(cbxElement_SelectionChangeCommitted);
		//
		// gbStore
		//
		this.gbStore.FlatStyle = FlatStyle.System;
		this.gbStore.Location = new System.Drawing.Point(8, 181);
		this.gbStore.Size = new System.Drawing.Size(300, 75);
		this.gbStore.Name = "gbStore";
		this.gbStore.TabIndex = 9;
		this.gbStore.Controls.Add(this.rbDefined);
		this.gbStore.Controls.Add(this.rbClob);
		// 
		// rbDefined
		//
		this.rbDefined.Location = new System.Drawing.Point(8, 16);
		this.rbDefined.Size = new System.Drawing.Size(200, 21);
		this.rbDefined.Name = "rbDefined";
		this.rbDefined.Checked = true;
		this.rbDefined.TabIndex = 0;
		//
		// rbClob
		//
		this.rbClob.Location = new System.Drawing.Point(8, 40);
		this.rbClob.Size = new System.Drawing.Size(200, 21);
		this.rbClob.Name = "rbClob";
		this.rbClob.Checked = false;
		this.rbClob.TabIndex = 1;
		this.rbClob.CheckedChanged += new System.EventHandler(rbClob_CheckedChanged);
		//
		// dgColumns
		//
		this.lbColumns.TabIndex = 7;
		this.dgColumns.TabIndex = 8;
		//
		// gbObjectName
		//
		this.ObjectNameGroup.Height = 100;
		this.ObjectNameGroup.Controls.Add(this.ElementLabel);
		this.ObjectNameGroup.Controls.Add(this.ElementComboBox);
		// 
		// OracleXmlTableEditor
		//
		this.Name = "OracleXmlTableEditor";
		this.ResumeLayout(false);
	}

	#endregion

	private void InitializeResources()
	{
		ElementLabel.Text = ResourceStrings.XmlTableEditorElementLabel();
		gbStore.Text = ResourceStrings.XmlTableEditorStoreGroup();
		rbDefined.Text = ResourceStrings.XmlTableEditorDefinedRadio();
		rbClob.Text = ResourceStrings.XmlTableEditorClobRadio();
		ObjectNameGroup.Text = ResourceStrings.XmlTableEditorObjectNameGroup();
	}

	private void rbClob_CheckedChanged(object sender, System.EventArgs e)
	{
		if(!loading)
		{
			// Only rbClob has a handler, but checking rbDefined unchecks rbClob and raises this
			// event too. Both choices therefore end up here, as "CLOB" or an empty string.
			XmlTable.StorageType = rbClob.Checked ? "CLOB" : String.Empty;
			OnDbObjectChanged();
		}
	}

	private void cbxElement_SelectionChangeCommitted(object sender, System.EventArgs e)
	{
		if(!loading)
		{
			// The list is a drop-down list, so the text is always one of the root elements loaded
			// for the schema.
			XmlTable.ElementName = ElementComboBox.Text;
			OnDbObjectChanged();
		}
	}
}
