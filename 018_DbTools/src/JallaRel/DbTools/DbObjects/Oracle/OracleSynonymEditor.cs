/*
 * Provides the editor page for an Oracle synonym, with a local mode and a remote mode. In local
 * mode the type combo lists object types, and owner and name are picked from drop-down lists. In
 * remote mode the same combo lists database links, and owner and name are typed freely.
 * LoadToControls copies the synonym into the controls and drives the radio-button and
 * public-checkbox handlers, which write edits back to the OracleSynonym and call
 * OnDbObjectChanged. The loading and nameListFilling flags stop those write-backs while the
 * controls are being filled.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using JallaRel.Oracle;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	#region OracleSynonymEditor

	internal class OracleSynonymEditor : DbObjectEditor
	{
    /// <summary>
    /// Type list shown in local mode when the server version number is 80000 or higher.
    /// </summary>
    private static string[] REMOTE_TYPES = new string[] { "TABLE",
					"VIEW",
					"PACKAGE",
					"PROCEDURE",
					"FUNCTION",
					"SEQUENCE",
					"SYNONYM",
					"TYPE",
					"MATERIALIZED VIEW" };

    /// <summary>
    /// Type list shown in local mode when the server version number is below 80000.
    /// </summary>
    private static string[] LOCAL_TYPES = new string[] { "TABLE",
					"VIEW",
					"PACKAGE",
					"PROCEDURE",
					"FUNCTION",
					"SEQUENCE",
					"SYNONYM",
					"SNAPSHOT" };

		private System.Windows.Forms.GroupBox groupBox;
		private System.Windows.Forms.RadioButton rbRemote;
		private System.Windows.Forms.RadioButton rbLocal;
		private System.Windows.Forms.Label lbType;
		private System.Windows.Forms.ComboBox cbType;
		private System.Windows.Forms.CheckBox chkPublic;
		private OracleObjectNameControl objectNameControl;

		/// <summary>
		/// Owner of the synonym as loaded; it is reselected in cbOwner when the Public box is
		/// cleared.
		/// </summary>
		private string objectOwner;
		/// <summary>
		/// Target type found in sys.all_objects, or the last type chosen in local mode; it is
		/// reselected when local mode is shown again.
		/// </summary>
		private string localObjectType = "";
    private string remoteLink = "";
    /// <summary>
    /// Cache of database link names, queried only while it is empty, so the first switch to remote
    /// mode fills it.
    /// </summary>
    private ArrayList dblinks = new ArrayList();
    /// <summary>
    /// True while local mode resets the owner and name combos, so their handlers do not copy the
    /// intermediate selections into the synonym.
    /// </summary>
    private bool nameListFilling = false;

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Kept as fields so that the same delegate instances can be detached from TextChanged with -=
    /// when switching back to local mode.
    /// </summary>
    private System.EventHandler nameHandler;
    private System.EventHandler ownerHandler;

		public OracleSynonymEditor()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			InitResources();

      // SelectedValueChanged and Validated stay wired in both modes; TextChanged is attached only
      // in remote mode.
      nameHandler += new System.EventHandler(OnNameTextValidated);
      objectNameControl.cbName.SelectedValueChanged += nameHandler;
      objectNameControl.cbName.Validated += nameHandler;

      ownerHandler += new System.EventHandler(OnOwnerTextValidated);
      objectNameControl.cbOwner.Validated += ownerHandler;

      tpGeneral.Tag = HelpKeywords.SynonymEditor;
      objectCreated = OracleSR.OracleSynonymEditor_SynonymCreated;
      objectAltered = OracleSR.OracleSynonymEditor_SynonymAltered;
		}      

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

		#region Properties

    private OracleSynonym LocalSynonym
		{
			get { return localObject as OracleSynonym; }
		}

		#endregion

    protected override void BeforeApplyChanges()
    {
      // Before version number 90000, an existing synonym is dropped before the base apply runs.
      // The drop text is echoed to outputBuffer first, and any Oracle error message is appended
      // after it. Any error code other than 1434 is rethrown, so base.BeforeApplyChanges is
      // skipped.
      if (LocalSynonym.ConnectionSupport.ServerVersionNumber < 90000 && !document.IsNew)
      {
        string dropText = LocalSynonym.GetDropText(null) + ";";
        outputBuffer = outputBuffer + dropText + Environment.NewLine;
        try
        {
          LocalSynonym.ConnectionSupport.ExecuteNonQuery(dropText);
        }
        catch (OracleException e)
        {
          outputBuffer += String.Format(ErrorsRes.ErrorGeneral + Environment.NewLine, e.Message);
          if (e.ErrorCode != 1434) //public synonym does not exist
            throw;
        }
      }
      base.BeforeApplyChanges();
    }

    public override bool ApplyChanges()
    {
      try
      {
        return base.ApplyChanges();
      }
      finally
      {
        // Runs whether the apply succeeds or throws, so the Public box stays editable only while
        // the document is new.
        chkPublic.Enabled = document.IsNew;
      }
    }

    protected override void LoadToControls(DbObject dbObject)
		{
      base.LoadToControls(dbObject);

      ServiceManager.Wait.Start();
      try
      {
        // A synonym that is not created yet and has no target owner defaults its target owner to
        // the connection's Database value.
        if (LocalSynonym.ObjectOwner == "" && LocalSynonym.IsNotCreated)
          LocalSynonym.ObjectOwner = LocalSynonym.ConnectionSupport.Database;

        objectOwner = localObject.Owner;
        objectNameControl.ConnectionSupport = dbObject.ConnectionSupport;
        // Cleared so that the name list is not filtered by a type until a type is selected.
        objectNameControl.ObjectType = string.Empty;

        remoteLink = LocalSynonym.DbLink;
        if (remoteLink == "")
        {
          FindLocalObjectType();
          // Setting Checked to a value it already has raises no CheckedChanged event, so the
          // handler is called directly to refresh the controls.
          if (!rbLocal.Checked)
            rbLocal.Checked = true;
          else
            OnLocalSynonymCheckChanged(rbLocal, null);
        }
        else
        {
          if (!rbRemote.Checked)
            rbRemote.Checked = true;
          else
            OnRemoteSynonymCheckChanged(rbRemote, null);
        }

        // Same reasoning as for the radio buttons: when the box already matches, the handler is
        // invoked by hand.
        if (chkPublic.Checked == LocalSynonym.Public)
          OnPublicSynonymCheckChanged(chkPublic, null);
        else
          chkPublic.Checked = LocalSynonym.Public;

        chkPublic.Enabled = dbObject.IsNotCreated;
      }
      catch (Exception e)
      {
        ServiceManager.Messages.ShowError(this, e);
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
		}

    protected override void  OnResize(EventArgs e)
    {
      base.OnResize(e);

      if (groupBox != null)
      {
        // The other controls are placed from the name edit box. For example, with edName at Left
        // 88 and Width 152, chkPublic goes to 256 and both radio buttons to 248.
        int controlWidth = edName.Width;

        chkPublic.Left = edName.Left + controlWidth + 16;
        groupBox.Width = chkPublic.Left + rbRemote.Width;

        rbLocal.Left = chkPublic.Left - 8;
        rbRemote.Left = rbLocal.Left;

        cbType.Width = controlWidth;
        objectNameControl.cbName.Width = controlWidth;
        objectNameControl.cbOwner.Width = controlWidth;
      }
    }

    private void FindLocalObjectType()
    {
      Hashtable bindVariables = new Hashtable();
      bindVariables["owner"] = LocalSynonym.ObjectOwner;
      bindVariables["name"] = LocalSynonym.ObjectName;

      IDataReader reader = QueryHelper.ExecuteReader(LocalSynonym.ConnectionSupport, "SELECT object_type FROM sys.all_objects WHERE owner = :owner AND object_name = :name", bindVariables);
      localObjectType = "";
      try
      {
      // A TABLE row is recorded but the scan continues, so a later row of any other listed type
      // overwrites it and ends the loop. Unlisted types are ignored, and with no matching row the
      // type stays "".
      while (reader.Read())
      {
        string s = reader.GetString(0);
        switch (s)
        {
          case "TABLE":
            localObjectType = s;
            break;
          case "VIEW":
          case "PACKAGE":
          case "PROCEDURE":
          case "FUNCTION":
          case "SEQUENCE":
          case "SYNONYM":
          case "TYPE":
          case "MATERIALIZED VIEW":
            localObjectType = s;
            return;
        }
      }
      }
      finally
      {
        if (reader != null && !reader.IsClosed) reader.Close();
      }
    }

    private void FillRemoteLinks()
    {
      ServiceManager.Wait.Start();
      try
      {
        IDataReader reader = null;
        try
        {
          // Errors are shown rather than thrown and can leave dblinks empty or partly filled; an
          // empty list is queried again on the next switch to remote mode.
          reader = QueryHelper.ExecuteReader(LocalSynonym.ConnectionSupport, OracleMetaDataSql.DbLinksAll);
          while (reader.Read())
            dblinks.Add(reader.GetString(0));
        }
        finally
        {
          if (reader != null && !reader.IsClosed) reader.Close();
        }
      }
      catch (Exception e)
      {
        ServiceManager.Messages.ShowError(this, e);
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }

		#region InitializeComponent

    private void InitializeComponent()
		{
      this.groupBox = new System.Windows.Forms.GroupBox();
      this.objectNameControl = new JallaRel.DbTools.DbObjects.Oracle.OracleObjectNameControl();
      this.cbType = new System.Windows.Forms.ComboBox();
      this.rbRemote = new System.Windows.Forms.RadioButton();
      this.rbLocal = new System.Windows.Forms.RadioButton();
      this.lbType = new System.Windows.Forms.Label();
      this.chkPublic = new System.Windows.Forms.CheckBox();
      this.tabControl.SuspendLayout();
      this.tpGeneral.SuspendLayout();
      this.groupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // tpGeneral
      // 
      this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.groupBox,
            this.chkPublic});
      // 
      // lbOwner
      // 
      this.lbOwner.TabIndex = 3;
      // 
      // cbOwner
      // 
      this.cbOwner.TabIndex = 4;
      // 
      // groupBox
      // 
      this.groupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.objectNameControl,
            this.cbType,
            this.rbRemote,
            this.rbLocal,
            this.lbType});
      this.groupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.groupBox.Location = new System.Drawing.Point(8, 68);
      this.groupBox.Name = "groupBox";
      this.groupBox.Size = new System.Drawing.Size(384, 136);
      this.groupBox.TabIndex = 5;
      this.groupBox.TabStop = false;
      // 
      // objectNameControl
      // 
      this.objectNameControl.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
      this.objectNameControl.Location = new System.Drawing.Point(8, 75);
      this.objectNameControl.Name = "objectNameControl";
      this.objectNameControl.ObjectType = "";
      this.objectNameControl.ReadOnly = false;
      this.objectNameControl.ShowDataTypes = false;
      this.objectNameControl.Size = new System.Drawing.Size(368, 56);
      this.objectNameControl.TabIndex = 4;
      // 
      // cbType
      // 
      this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbType.Location = new System.Drawing.Point(88, 20);
      this.cbType.Name = "cbType";
      this.cbType.Size = new System.Drawing.Size(152, 21);
      this.cbType.TabIndex = 1;
      this.cbType.SelectedValueChanged += new System.EventHandler(this.OnSynonymTypeSelectedValueChanged);
      // 
      // rbRemote
      // 
      this.rbRemote.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbRemote.Location = new System.Drawing.Point(254, 47);
      this.rbRemote.Name = "rbRemote";
      this.rbRemote.Size = new System.Drawing.Size(132, 16);
      this.rbRemote.TabIndex = 3;
      this.rbRemote.CheckedChanged += new System.EventHandler(this.OnRemoteSynonymCheckChanged);
      // 
      // rbLocal
      // 
      this.rbLocal.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbLocal.Location = new System.Drawing.Point(254, 23);
      this.rbLocal.Name = "rbLocal";
      this.rbLocal.Size = new System.Drawing.Size(132, 16);
      this.rbLocal.TabIndex = 2;
      this.rbLocal.CheckedChanged += new System.EventHandler(this.OnLocalSynonymCheckChanged);
      // 
      // lbType
      // 
      this.lbType.AutoSize = true;
      this.lbType.Location = new System.Drawing.Point(8, 24);
      this.lbType.Name = "lbType";
      this.lbType.Size = new System.Drawing.Size(33, 14);
      this.lbType.TabIndex = 0;
      // 
      // chkPublic
      // 
      this.chkPublic.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkPublic.Location = new System.Drawing.Point(262, 11);
      this.chkPublic.Name = "chkPublic";
      this.chkPublic.Size = new System.Drawing.Size(100, 16);
      this.chkPublic.TabIndex = 2;
      this.chkPublic.CheckedChanged += new System.EventHandler(this.OnPublicSynonymCheckChanged);
      // 
      // OracleSynonymEditor
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.tabControl});
      this.Name = "OracleSynonymEditor";
      this.tabControl.ResumeLayout(false);
      this.tpGeneral.ResumeLayout(false);
      this.groupBox.ResumeLayout(false);
      this.ResumeLayout(false);

    }

		#endregion

		#region InitResources

		private void InitResources()
		{
      groupBox.Text = OracleObjectEditorsRes.OracleSynonymEditor_groupBoxText;
      rbRemote.Text = OracleObjectEditorsRes.OracleSynonymEditor_rbRemoteText;
      rbLocal.Text = OracleObjectEditorsRes.OracleSynonymEditor_rbLocalText;
      lbType.Text = OracleObjectEditorsRes.OracleSynonymEditor_lbTypeText;
      chkPublic.Text = OracleObjectEditorsRes.OracleSynonymEditor_chkPublicText;
		}

		#endregion

    #region events

    private void OnLocalSynonymCheckChanged(object sender, EventArgs e)
    {
      if (rbLocal.Checked)
      {
        // This runs on the switch from remote mode, so the selected item here is a link name.
        if (cbType.SelectedIndex > -1 && !loading)
          remoteLink = (string)cbType.SelectedItem;

        lbType.Text = OracleSR.OracleSynonymEditor_Type;

        cbType.Items.Clear();
        if (LocalSynonym.ConnectionSupport.ServerVersionNumber < 80000)
          cbType.Items.AddRange(LOCAL_TYPES);
        else
          cbType.Items.AddRange(REMOTE_TYPES);
        // Setting SelectedItem raises OnSynonymTypeSelectedValueChanged, which passes the type on
        // to objectNameControl.
        if (localObjectType != "")
          cbType.SelectedItem = localObjectType;

        nameListFilling = true;

        // TextChanged handlers added in remote mode are detached, and DropDownList restricts owner
        // and name to existing entries. IndexOf returns -1 for an owner that is not in the list,
        // which leaves nothing selected.
        objectNameControl.cbOwner.TextChanged -= ownerHandler;		
        objectNameControl.cbOwner.DropDownStyle = ComboBoxStyle.DropDownList;
        objectNameControl.cbOwner.SelectedIndex = objectNameControl.cbOwner.Items.IndexOf(LocalSynonym.ObjectOwner);

        objectNameControl.cbName.TextChanged -= nameHandler;
        objectNameControl.cbName.DropDownStyle = ComboBoxStyle.DropDownList;
        // While loading, the name goes through SetDefaultObjectName rather than a selection by
        // index.
        if (!loading)
          objectNameControl.cbName.SelectedIndex = objectNameControl.cbName.Items.IndexOf(LocalSynonym.ObjectName);
        else
          objectNameControl.SetDefaultObjectName(LocalSynonym.ObjectName);

        nameListFilling = false;
      }
    }

    private void OnRemoteSynonymCheckChanged(object sender, EventArgs e)
    {
      if (rbRemote.Checked)
      {
        // The local type is saved before cbType is refilled with link names.
        if (cbType.SelectedIndex > -1 && !loading)
          localObjectType = cbType.Text;

        lbType.Text = OracleSR.OracleSynonymEditor_DbLink;

        // Simple style allows free typing, and TextChanged makes each edit reach the synonym
        // through the validated handlers.
        objectNameControl.cbOwner.DropDownStyle = ComboBoxStyle.Simple;		
        objectNameControl.cbOwner.TextChanged += ownerHandler;
        objectNameControl.cbOwner.Text = LocalSynonym.ObjectOwner;       

        objectNameControl.cbName.DropDownStyle = ComboBoxStyle.Simple;		
        objectNameControl.cbName.TextChanged += nameHandler;
        objectNameControl.cbName.Text = LocalSynonym.ObjectName;

        cbType.Items.Clear();

        // The query runs only when the cache is empty.
        if (dblinks.Count == 0)
          FillRemoteLinks();

        foreach (string dblink in dblinks)
          cbType.Items.Add(dblink);

        // A saved link that is missing from the list gives index -1, so nothing is selected. With
        // no saved link, the change is reported at once unless loading.
        if (remoteLink != "")
          cbType.SelectedIndex = cbType.Items.IndexOf(remoteLink);
        else if (!loading)
          OnDbObjectChanged();
      }
    }

    private void OnSynonymTypeSelectedValueChanged(object sender, System.EventArgs e)
    {
      // In local mode the chosen type filters the object name control.
      if (rbLocal.Checked && cbType.SelectedIndex > -1)
        objectNameControl.ObjectType = cbType.Text;
      if (!loading)
      {
        if (rbRemote.Checked)
        {
          // In remote mode the selected item is a link name and becomes the synonym's DbLink;
          // local mode clears DbLink.
          remoteLink = (string)(cbType.SelectedItem);
          LocalSynonym.DbLink = remoteLink;
        }
        else
          LocalSynonym.DbLink = "";
        OnDbObjectChanged();
      }
    }

    private void OnOwnerTextValidated(object sender, System.EventArgs e)
    {
      // The owner text is copied only when it differs, so repeated events cause no further change
      // notifications.
      if (!loading && !nameListFilling)
        if (LocalSynonym.ObjectOwner != (objectNameControl.cbOwner).Text)
        {
          LocalSynonym.ObjectOwner = (objectNameControl.cbOwner).Text;

          OnDbObjectChanged();
        }
    }

    private void OnNameTextValidated(object sender, System.EventArgs e)
    {
      // An empty name box is ignored, so clearing the text does not erase the stored target name.
      if (!loading && !nameListFilling)
        if (LocalSynonym.ObjectName != (objectNameControl.cbName).Text &&
            (objectNameControl.cbName).Text != "")
        {
          LocalSynonym.ObjectName = (objectNameControl.cbName).Text;

          OnDbObjectChanged();
        }
    }

    private void OnPublicSynonymCheckChanged(object sender, System.EventArgs e)
    {
      // PUBLIC is added to cbOwner only while the box is checked and removed when it is cleared.
      // The owner combo is locked while the synonym is public.
      int publicIndex = cbOwner.Items.IndexOf("PUBLIC");
      if (chkPublic.Checked)
      {
        if (publicIndex == -1)
          publicIndex = cbOwner.Items.Add("PUBLIC");
        cbOwner.SelectedIndex = publicIndex;
        cbOwner.Enabled = false;
      }
      else
      {
        if (publicIndex > -1)
          cbOwner.Items.RemoveAt(publicIndex);

        // When unchecked, the loaded owner is reselected if it is in the list, and the owner stays
        // editable only for a new document.
        int index = cbOwner.Items.IndexOf(objectOwner);
        if (index > -1)
          cbOwner.SelectedIndex = index;

        cbOwner.Enabled = (document.IsNew);
      }

      // Control updates during loading leave the synonym untouched; otherwise the Public flag is
      // stored and the change reported.
      if (!loading)
      {
        LocalSynonym.Public = chkPublic.Checked;
        OnDbObjectChanged();
      }
    }

    #endregion
	}

	#endregion
}
