/*
 * Edits an Oracle synonym whose target is either a local object or an object reached through a
 * database link. In local mode cbType lists object types, and the chosen type filters the owner
 * and name lists in objectNameControl. In remote mode cbType lists database links, and the owner
 * and name combos accept free text. LoadToControls picks the mode from Synonym.DbLink and drives
 * the radio handlers, which rebuild cbType and reconfigure the name control. User edits are
 * written to the synonym and reported through OnDbObjectChanged. When an existing synonym is
 * applied to a server whose version number is below 90000, it is dropped first.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.Oracle;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

internal class OracleSynonymEditor : DbObjectEditor
{
	private GroupBox gbObject;
	private RadioButton rbLocal;
	private RadioButton rbRemote;
	private Label lbType;
	private ComboBox cbType;
	private CheckBox chkPublic;
	private OracleObjectNameControl objectNameControl;
	private IContainer components;
	/// <summary>
	/// Holds the synonym's owner captured at load; unchecking Public reselects it in cbOwner.
	/// </summary>
	private string originalOwner;
	/// <summary>
	/// Set while rbLocal_CheckedChanged reprograms the owner and name combos, so that
	/// ObjectOwner_Changed and ObjectName_Changed ignore those programmatic changes.
	/// </summary>
	private bool updatingNameControls;
	/// <summary>
	/// The handlers are kept in fields so that the radio handlers can attach them to TextChanged
	/// and detach them again.
	/// </summary>
	private EventHandler objectNameChangedHandler;
	private EventHandler objectOwnerChangedHandler;
	/// <summary>
	/// Remembers the local object type selected in cbType, and dbLinkName remembers the selected
	/// link, so that each choice survives while cbType shows the other mode's list.
	/// </summary>
	private string localObjectType = "";
	private string dbLinkName = "";
	/// <summary>
	/// Caches the link names; LoadDbLinks fills the cache only when it is empty.
	/// </summary>
	private ArrayList dbLinks = new ArrayList();

	/// <summary>
	/// ObjectTypes is used when ServerVersionNumber is at least 80000, and LegacyObjectTypes
	/// otherwise.
	/// </summary>
	private static string[] ObjectTypes = new string[] { "TABLE", "VIEW", "PACKAGE", "PROCEDURE", "FUNCTION", "SEQUENCE", "SYNONYM", "TYPE", "MATERIALIZED VIEW" };
	private static string[] LegacyObjectTypes = new string[] { "TABLE", "VIEW", "PACKAGE", "PROCEDURE", "FUNCTION", "SEQUENCE", "SYNONYM", "SNAPSHOT" };

	private OracleSynonym Synonym
	{
		get
		{
			return (OracleSynonym)this.localObject;
		}
	}

	/// <summary>
	/// Name edits are picked up on selection and on validation, while owner edits are picked up on
	/// validation only. The TextChanged subscriptions are added in remote mode alone.
	/// </summary>
	public OracleSynonymEditor()
	{
		this.InitializeComponent();
		this.LocalizeComponent();
		this.objectNameChangedHandler = new EventHandler(this.ObjectName_Changed);
		this.objectNameControl.NameComboBox.SelectedValueChanged += this.objectNameChangedHandler;
		this.objectNameControl.NameComboBox.Validated += this.objectNameChangedHandler;
		this.objectOwnerChangedHandler = new EventHandler(this.ObjectOwner_Changed);
		this.objectNameControl.OwnerComboBox.Validated += this.objectOwnerChangedHandler;
		base.tpGeneral.Tag = OracleHelpKeywords.SynonymEditorKeyword;
		this.objectCreated = EditorMessages.SynonymIsCreated();
		this.objectAltered = EditorMessages.SynonymIsAltered();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// The drop statement is appended to outputBuffer before it runs. A failure is logged to the
	/// buffer as well; an OracleException with Code 1434 is swallowed and any other code is
	/// rethrown.
	/// </summary>
	protected override void BeforeApplyChanges()
	{
		if (this.Synonym.ConnectionSupport.ServerVersionNumber < 90000 && !this.document.IsNew)
		{
			string str = this.Synonym.GetDropText(null) + ";";
			this.outputBuffer = this.outputBuffer + str + Environment.NewLine;
			try
			{
				this.Synonym.ConnectionSupport.ExecuteNonQuery(str);
			}
			catch (OracleException oracleException1)
			{
				OracleException oracleException = oracleException1;
				this.outputBuffer = this.outputBuffer + string.Format(ErrorsRes.ErrorGeneral + Environment.NewLine, oracleException.Message);
				if (oracleException.Code != 1434)
				{
					throw;
				}
			}
		}
		base.BeforeApplyChanges();
	}

	public override bool ApplyChanges()
	{
		bool flag;
		try
		{
			flag = base.ApplyChanges();
		}
		finally
		{
			this.chkPublic.Enabled = this.document.IsNew;
		}
		return flag;
	}

	/// <summary>
	/// A new synonym with no target owner defaults to the connection's Database as that owner.
	/// </summary>
	protected override void LoadToControls(DbObject dbObject)
	{
		base.LoadToControls(dbObject);
		ServiceManager.Wait.Start();
		try
		{
			try
			{
				if (this.Synonym.ObjectOwner == "" && this.Synonym.IsNotCreated)
				{
					this.Synonym.ObjectOwner = this.Synonym.ConnectionSupport.Database;
				}
				this.originalOwner = this.localObject.Owner;
				this.objectNameControl.UpdateConnection(dbObject.ConnectionSupport);
				this.objectNameControl.SetObjectType(string.Empty);
				this.dbLinkName = this.Synonym.DbLink;
				// Setting Checked to its current value raises no CheckedChanged, so the handler is
				// called directly when the radio is already selected.
				if (this.dbLinkName == "")
				{
					this.DetectObjectType();
					if (!this.rbLocal.Checked)
					{
						this.rbLocal.Checked = true;
					}
					else
					{
						this.rbLocal_CheckedChanged(this.rbLocal, null);
					}
				}
				else if (!this.rbRemote.Checked)
				{
					this.rbRemote.Checked = true;
				}
				else
				{
					this.rbRemote_CheckedChanged(this.rbRemote, null);
				}
				// The public checkbox follows the same pattern: the handler is called directly
				// when the checkbox already matches.
				if (this.chkPublic.Checked == this.Synonym.Public)
				{
					this.chkPublic_CheckedChanged(this.chkPublic, null);
				}
				else
				{
					this.chkPublic.Checked = this.Synonym.Public;
				}
				this.chkPublic.Enabled = dbObject.IsNotCreated;
			}
			catch (Exception exception1)
			{
				ServiceManager.Messages.ShowError(this, exception1);
			}
		}
		finally
		{
			ServiceManager.Wait.Stop();
		}
	}

	/// <summary>
	/// Example: with edName Left 88, Width 152 and rbRemote Width 132, chkPublic moves to 256,
	/// gbObject becomes 388 wide and both radios move to 248.
	/// </summary>
	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		if (this.gbObject != null)
		{
			int width = this.edName.Width;
			this.chkPublic.Left = this.edName.Left + width + 16;
			this.gbObject.Width = this.chkPublic.Left + this.rbRemote.Width;
			this.rbLocal.Left = this.chkPublic.Left - 8;
			this.rbRemote.Left = this.rbLocal.Left;
			this.cbType.Width = width;
			this.objectNameControl.NameComboBox.Width = width;
			this.objectNameControl.OwnerComboBox.Width = width;
		}
	}

	/// <summary>
	/// Reads the object types for the target owner and name. A TABLE row is kept but scanning
	/// continues, so a later row of another listed type replaces it. Any other listed type ends the
	/// scan at once. Rows with unlisted types are ignored, and when no row matches localObjectType
	/// stays "".
	/// </summary>
	private void DetectObjectType()
	{
		Hashtable hashtable = new Hashtable();
		hashtable["owner"] = this.Synonym.ObjectOwner;
		hashtable["name"] = this.Synonym.ObjectName;
		IDataReader dataReader = QueryHelper.ExecuteReader(SqlType.Oracle, this.Synonym.ConnectionSupport, "SELECT object_type FROM sys.all_objects WHERE owner = :owner AND object_name = :name", hashtable);
		this.localObjectType = "";
		try
		{
			while (dataReader.Read())
			{
				string str1 = dataReader.GetString(0);
				switch (str1)
				{
					case "TABLE":
					{
						this.localObjectType = str1;
						continue;
					}
					case "VIEW":
					case "PACKAGE":
					case "PROCEDURE":
					case "FUNCTION":
					case "SEQUENCE":
					case "SYNONYM":
					case "TYPE":
					case "MATERIALIZED VIEW":
					{
						this.localObjectType = str1;
						return;
					}
				}
			}
		}
		finally
		{
			if (dataReader != null && !dataReader.IsClosed)
			{
				dataReader.Close();
			}
		}
	}

	/// <summary>
	/// Appends the first column of each row to dbLinks. Errors are shown rather than thrown, so the
	/// list can stay empty, and the next switch to remote mode then queries again.
	/// </summary>
	private void LoadDbLinks()
	{
		ServiceManager.Wait.Start();
		try
		{
			try
			{
				IDataReader dataReader = null;
				try
				{
					dataReader = QueryHelper.ExecuteReader(this.Synonym.ConnectionSupport, OracleMetaDataSql.DbLinksAll);
					while (dataReader.Read())
					{
						this.dbLinks.Add(dataReader.GetString(0));
					}
				}
				finally
				{
					if (dataReader != null && !dataReader.IsClosed)
					{
						dataReader.Close();
					}
				}
			}
			catch (Exception exception1)
			{
				ServiceManager.Messages.ShowError(this, exception1);
			}
		}
		finally
		{
			ServiceManager.Wait.Stop();
		}
	}

	/// <summary>
	/// The inherited owner label and combo get new tab indexes to fit among the controls added
	/// here.
	/// </summary>
	private void InitializeComponent()
	{
		this.gbObject = new GroupBox();
		this.objectNameControl = new OracleObjectNameControl();
		this.cbType = new ComboBox();
		this.rbRemote = new RadioButton();
		this.rbLocal = new RadioButton();
		this.lbType = new Label();
		this.chkPublic = new CheckBox();
		this.tabControl.SuspendLayout();
		base.tpGeneral.SuspendLayout();
		this.gbObject.SuspendLayout();
		base.SuspendLayout();
		this.tpGeneral.Controls.AddRange(new Control[] { this.gbObject, this.chkPublic });
		this.lbOwner.TabIndex = 3;
		this.cbOwner.TabIndex = 4;
		this.gbObject.Controls.AddRange(new Control[] { this.objectNameControl, this.cbType, this.rbRemote, this.rbLocal, this.lbType });
		this.gbObject.FlatStyle = FlatStyle.System;
		this.gbObject.Location = new Point(8, 68);
		this.gbObject.Name = "groupBox";
		this.gbObject.Size = new Size(384, 136);
		this.gbObject.TabIndex = 5;
		this.gbObject.TabStop = false;
		this.objectNameControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.objectNameControl.Location = new System.Drawing.Point(8, 75);
		this.objectNameControl.Name = "objectNameControl";
		this.objectNameControl.SetObjectType("");
		this.objectNameControl.SetBusy(false);
		this.objectNameControl.SetShowTypes(false);
		this.objectNameControl.Size = new Size(368, 56);
		this.objectNameControl.TabIndex = 4;
		this.cbType.DropDownStyle = ComboBoxStyle.DropDownList;
		this.cbType.Location = new Point(88, 20);
		this.cbType.Name = "cbType";
		this.cbType.Size = new Size(152, 21);
		this.cbType.TabIndex = 1;
		this.cbType.SelectedValueChanged += new EventHandler(this.cbType_SelectedValueChanged);
		this.rbRemote.FlatStyle = FlatStyle.System;
		this.rbRemote.Location = new Point(254, 47);
		this.rbRemote.Name = "rbRemote";
		this.rbRemote.Size = new Size(132, 16);
		this.rbRemote.TabIndex = 3;
		this.rbRemote.CheckedChanged += new EventHandler(this.rbRemote_CheckedChanged);
		this.rbLocal.FlatStyle = FlatStyle.System;
		this.rbLocal.Location = new Point(254, 23);
		this.rbLocal.Name = "rbLocal";
		this.rbLocal.Size = new Size(132, 16);
		this.rbLocal.TabIndex = 2;
		this.rbLocal.CheckedChanged += new EventHandler(this.rbLocal_CheckedChanged);
		this.lbType.AutoSize = true;
		this.lbType.Location = new Point(8, 24);
		this.lbType.Name = "lbType";
		this.lbType.Size = new Size(33, 14);
		this.lbType.TabIndex = 0;
		this.chkPublic.FlatStyle = FlatStyle.System;
		this.chkPublic.Location = new Point(262, 11);
		this.chkPublic.Name = "chkPublic";
		this.chkPublic.Size = new Size(100, 16);
		this.chkPublic.TabIndex = 2;
		this.chkPublic.CheckedChanged += new EventHandler(this.chkPublic_CheckedChanged);
		base.Controls.AddRange(new Control[] { this.tabControl });
		base.Name = "OracleSynonymEditor";
		this.tabControl.ResumeLayout(false);
		base.tpGeneral.ResumeLayout(false);
		this.gbObject.ResumeLayout(false);
		base.ResumeLayout(false);
	}

	private void LocalizeComponent()
	{
		this.gbObject.Text = ResourceStrings.SynonymEditorGroupBox();
		this.rbRemote.Text = ResourceStrings.SynonymEditorRemoteRadio();
		this.rbLocal.Text = ResourceStrings.SynonymEditorLocalRadio();
		this.lbType.Text = ResourceStrings.SynonymEditorTypeLabel();
		this.chkPublic.Text = ResourceStrings.SynonymEditorPublicCheck();
	}

	/// <summary>
	/// Before cbType is refilled with object types, it still shows links, so the selected link is
	/// saved to dbLinkName. Owner and name switch to pick-lists with their TextChanged handlers
	/// detached. IndexOf returns -1 for an absent owner, which clears the selection.
	/// </summary>
	private void rbLocal_CheckedChanged(object A_0, EventArgs A_1)
	{
		if (this.rbLocal.Checked)
		{
			if (this.cbType.SelectedIndex >= 0 && !this.loading)
			{
				this.dbLinkName = (string)this.cbType.SelectedItem;
			}
			this.lbType.Text = EditorMessages.ObjectTypeLabel();
			this.cbType.Items.Clear();
			if (this.Synonym.ConnectionSupport.ServerVersionNumber >= 80000)
			{
				this.cbType.Items.AddRange(ObjectTypes);
			}
			else
			{
				this.cbType.Items.AddRange(LegacyObjectTypes);
			}
			if (this.localObjectType != "")
			{
				this.cbType.SelectedItem = this.localObjectType;
			}
			this.updatingNameControls = true;
			this.objectNameControl.OwnerComboBox.TextChanged -= this.objectOwnerChangedHandler;
			this.objectNameControl.OwnerComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.objectNameControl.OwnerComboBox.SelectedIndex = this.objectNameControl.OwnerComboBox.Items.IndexOf(this.Synonym.ObjectOwner);
			this.objectNameControl.NameComboBox.TextChanged -= this.objectNameChangedHandler;
			this.objectNameControl.NameComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			if (!this.loading)
			{
				this.objectNameControl.NameComboBox.SelectedIndex = this.objectNameControl.NameComboBox.Items.IndexOf(this.Synonym.ObjectName);
			}
			else
			{
				this.objectNameControl.SelectObjectName(this.Synonym.ObjectName);
			}
			this.updatingNameControls = false;
		}
	}

	/// <summary>
	/// Before the list is replaced, the current type is saved to localObjectType. The owner and
	/// name become free-text boxes whose TextChanged handlers update the synonym.
	/// </summary>
	private void rbRemote_CheckedChanged(object A_0, EventArgs A_1)
	{
		if (this.rbRemote.Checked)
		{
			if (this.cbType.SelectedIndex >= 0 && !this.loading)
			{
				this.localObjectType = this.cbType.Text;
			}
			this.lbType.Text = EditorMessages.RemoteObjectTypeLabel();
			this.objectNameControl.OwnerComboBox.DropDownStyle = ComboBoxStyle.Simple;
			this.objectNameControl.OwnerComboBox.TextChanged += this.objectOwnerChangedHandler;
			this.objectNameControl.OwnerComboBox.Text = this.Synonym.ObjectOwner;
			this.objectNameControl.NameComboBox.DropDownStyle = ComboBoxStyle.Simple;
			this.objectNameControl.NameComboBox.TextChanged += this.objectNameChangedHandler;
			this.objectNameControl.NameComboBox.Text = this.Synonym.ObjectName;
			this.cbType.Items.Clear();
			if (this.dbLinks.Count == 0)
			{
				this.LoadDbLinks();
			}
			foreach (string n in this.dbLinks)
			{
				this.cbType.Items.Add(n);
			}
			// A remembered link that is not in the list gives index -1, which clears the
			// selection.
			if (this.dbLinkName != "")
			{
				this.cbType.SelectedIndex = this.cbType.Items.IndexOf(this.dbLinkName);
			}
			else if (!this.loading)
			{
				this.OnDbObjectChanged();
			}
		}
	}

	/// <summary>
	/// In local mode the chosen type filters objectNameControl. Outside loading, the remote mode
	/// stores the selected link, and the local mode clears Synonym.DbLink.
	/// </summary>
	private void cbType_SelectedValueChanged(object A_0, EventArgs A_1)
	{
		if (this.rbLocal.Checked && this.cbType.SelectedIndex >= 0)
		{
			this.objectNameControl.SetObjectType(this.cbType.Text);
		}
		if (!this.loading)
		{
			if (this.rbRemote.Checked)
			{
				this.dbLinkName = (string)this.cbType.SelectedItem;
				this.Synonym.DbLink = this.dbLinkName;
			}
			else
			{
				this.Synonym.DbLink = "";
			}
			this.OnDbObjectChanged();
		}
	}

	private void ObjectOwner_Changed(object A_0, EventArgs A_1)
	{
		if (!this.loading && !this.updatingNameControls && this.Synonym.ObjectOwner != this.objectNameControl.OwnerComboBox.Text)
		{
			this.Synonym.ObjectOwner = this.objectNameControl.OwnerComboBox.Text;
			this.OnDbObjectChanged();
		}
	}

	/// <summary>
	/// Empty text is ignored, so clearing the name combo never blanks Synonym.ObjectName.
	/// </summary>
	private void ObjectName_Changed(object A_0, EventArgs A_1)
	{
		if (!this.loading && !this.updatingNameControls && this.Synonym.ObjectName != this.objectNameControl.NameComboBox.Text && this.objectNameControl.NameComboBox.Text != "")
		{
			this.Synonym.ObjectName = this.objectNameControl.NameComboBox.Text;
			this.OnDbObjectChanged();
		}
	}

	/// <summary>
	/// Checking the box selects a locked "PUBLIC" owner. Unchecking removes it and restores
	/// originalOwner if listed; the owner stays editable only for new documents.
	/// </summary>
	private void chkPublic_CheckedChanged(object A_0, EventArgs A_1)
	{
		int num;
		if (this.chkPublic.Checked)
		{
			num = this.cbOwner.Items.IndexOf("PUBLIC");
			if (num == -1)
			{
				num = this.cbOwner.Items.Add("PUBLIC");
			}
			this.cbOwner.SelectedIndex = num;
			this.cbOwner.Enabled = false;
		}
		else
		{
			num = this.cbOwner.Items.IndexOf("PUBLIC");
			if (num > -1)
			{
				this.cbOwner.Items.RemoveAt(num);
			}
			int num1 = this.cbOwner.Items.IndexOf(this.originalOwner);
			if (num1 > -1)
			{
				this.cbOwner.SelectedIndex = num1;
			}
			this.cbOwner.Enabled = this.document.IsNew;
		}
		if (!this.loading)
		{
			this.Synonym.Public = this.chkPublic.Checked;
			this.OnDbObjectChanged();
		}
	}
}
