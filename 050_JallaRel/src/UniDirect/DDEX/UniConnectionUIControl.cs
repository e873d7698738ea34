/*
 * Provides a Windows Forms panel for editing a connection string: the user picks a provider name
 * from ProviderManager, fills in the fields, and the values are kept in the
 * ConnectionStringBuilder of a UniConnectionProperties object. LoadProperties clears the fields,
 * fills the provider list and copies any stored builder values into the controls through
 * UpdateControls. Choosing a provider sets InternalProvider and then pushes the current field
 * values into the builder through UpdateValues and the SetBuilderValue overloads. The data source
 * and database drop-downs fill their lists only when opened, and each keeps its list until its
 * lookup key changes.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using JallaRel.Common.DDEX;
using JallaRel.Common.SchemaProvider;

namespace JallaRel.UniDirect.DDEX
{
  /// <summary>
  /// Adds a provider combo box and a data source combo box to the base panel; the combo box sits at
  /// the same spot as tbHost, which is hidden.
  /// </summary>
  public class UniConnectionUIControl : ConnectionUIControl
  {
    private System.ComponentModel.IContainer components;
    private ComboBox cbProvider;
    private Label lbProvider;
    private ComboBox cbDataSource;
    /// <summary>
    /// Used only to list databases; its ConnectionString also records which connection string the
    /// current database list was built from.
    /// </summary>
    private UniConnection databaseConnection;
    private string connectionString = string.Empty;

    public UniConnectionUIControl()
      : base()
    {
      InitializeComponent();
      // Created once so that later drop-downs can compare against the connection string used last
      // time.
      databaseConnection = new UniConnection();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.cbProvider = new ComboBox();
      this.lbProvider = new Label();
      this.cbDataSource = new ComboBox();
      ((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
      this.groupBoxConnectionParameters.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbHost
      // 
      this.lbHost.Size = new System.Drawing.Size(67, 13);
      this.lbHost.Text = "Data &Source";
      // 
      // tbConnectionString
      // 
      this.tbConnectionString.Location = new System.Drawing.Point(6, 289);
      this.tbConnectionString.TabStop = false;
      // 
      // tbHost
      // 
      this.tbHost.Location = new System.Drawing.Point(87, 28);
      this.tbHost.Size = new System.Drawing.Size(199, 20);
      this.tbHost.Visible = false;
      // 
      // tbPassword
      // 
      this.tbPassword.Location = new System.Drawing.Point(87, 127);
      this.tbPassword.PasswordChar = '*';
      this.tbPassword.Size = new System.Drawing.Size(198, 20);
      this.tbPassword.TabIndex = 5;
      // 
      // tbUserId
      // 
      this.tbUserId.Location = new System.Drawing.Point(87, 94);
      this.tbUserId.Size = new System.Drawing.Size(198, 20);
      this.tbUserId.TabIndex = 4;
      // 
      // nudPort
      // 
      this.nudPort.Location = new System.Drawing.Point(87, 61);
      this.nudPort.Size = new System.Drawing.Size(198, 20);
      this.nudPort.TabIndex = 3;
      // 
      // groupBoxConnectionParameters
      // 
      this.groupBoxConnectionParameters.Controls.Add(this.cbDataSource);
      this.groupBoxConnectionParameters.Location = new System.Drawing.Point(3, 35);
      this.groupBoxConnectionParameters.Size = new System.Drawing.Size(294, 219);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.tbHost, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.nudPort, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.cbDataSource, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.tbUserId, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.lbUser, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.lbPort, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.tbPassword, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.lbPassword, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.lbHost, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.cbPersistSecurityInfo, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.lbDatabase, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.cbDatabase, 0);
      // 
      // lbConnectionString
      // 
      this.lbConnectionString.Location = new System.Drawing.Point(6, 273);
      // 
      // cbDatabase
      // 
      this.cbDatabase.Location = new System.Drawing.Point(87, 179);
      this.cbDatabase.Size = new System.Drawing.Size(198, 21);
      this.cbDatabase.TabIndex = 7;
      this.cbDatabase.DropDown += new EventHandler(cbDatabase_DropDown);
      // 
      // lbDatabase
      // 
      this.lbDatabase.Size = new System.Drawing.Size(53, 13);
      this.lbDatabase.Text = "&Database";
      // 
      // cbPersistSecurityInfo
      // 
      this.cbPersistSecurityInfo.Location = new System.Drawing.Point(87, 153);
      this.cbPersistSecurityInfo.TabIndex = 6;
      this.cbPersistSecurityInfo.CheckedChanged += new EventHandler(cbPersistSecurityInfo_CheckedChanged);
      // 
      // cbProvider
      // 
      this.cbProvider.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbProvider.FormattingEnabled = true;
      this.cbProvider.Location = new System.Drawing.Point(90, 8);
      this.cbProvider.Name = "cbProvider";
      this.cbProvider.Size = new System.Drawing.Size(198, 21);
      this.cbProvider.TabIndex = 1;
      this.cbProvider.SelectedIndexChanged += new EventHandler(cbProvider_SelectedIndexChanged);
      // 
      // lbProvider
      // 
      this.lbProvider.AutoSize = true;
      this.lbProvider.Location = new System.Drawing.Point(6, 11);
      this.lbProvider.Name = "lbProvider";
      this.lbProvider.Size = new System.Drawing.Size(46, 13);
      this.lbProvider.TabIndex = 4;
      this.lbProvider.Text = "Provider";
      // 
      // cbDataSource
      // 
      this.cbDataSource.FormattingEnabled = true;
      this.cbDataSource.Location = new System.Drawing.Point(87, 28);
      this.cbDataSource.Name = "cbDataSource";
      this.cbDataSource.Size = new System.Drawing.Size(198, 21);
      this.cbDataSource.TabIndex = 11;
      this.cbDataSource.TextChanged += new EventHandler(PropertyChanged);
      this.cbDataSource.DropDown += new EventHandler(cbHost_DropDown);
      this.cbDataSource.Tag = "Data Source";
      // 
      // UniConnectionUIControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.lbProvider);
      this.Controls.Add(this.cbProvider);
      this.Name = "UniConnectionUIControl";
      this.Size = new System.Drawing.Size(300, 331);
      this.Controls.SetChildIndex(this.cbProvider, 0);
      this.Controls.SetChildIndex(this.lbConnectionString, 0);
      this.Controls.SetChildIndex(this.lbProvider, 0);
      this.Controls.SetChildIndex(this.tbConnectionString, 0);
      this.Controls.SetChildIndex(this.groupBoxConnectionParameters, 0);
      ((System.ComponentModel.ISupportInitialize)(this.nudPort)).EndInit();
      this.groupBoxConnectionParameters.ResumeLayout(false);
      this.groupBoxConnectionParameters.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    public override void LoadProperties()
    {
      // The flag is raised while the fields are reset, and the finally block clears it before
      // base.LoadProperties runs, even if filling the provider list throws.
      loading = true;
      try
      {
        // Every field is cleared first because UpdateControls only writes the keys the builder
        // holds, so values from an earlier load would otherwise remain.
        tbUserId.Text = string.Empty;
        tbPassword.Text = string.Empty;
        cbDataSource.Text = string.Empty;
        cbDatabase.Text = string.Empty;
        cbPersistSecurityInfo.Checked = false;
        nudPort.Value = 0;
        tbConnectionString.Text = ConnectionProperties.ToString();

        // Provider names are added only on the first load; later loads keep the existing items.
        if (cbProvider.Items.Count == 0)
          foreach (string name in ProviderManager.GetProviderNames())
            cbProvider.Items.Add(name);

        // When the builder has no provider, UpdateControls returns at once and the fields stay
        // blank.
        UpdateControls();

        // The parameter fields can only be edited once a provider is selected.
        if (cbProvider.Text == string.Empty)
          groupBoxConnectionParameters.Enabled = false;
        else
          groupBoxConnectionParameters.Enabled = true;
      }
      finally
      {
        loading = false;
        base.LoadProperties();
      }
    }

    /// <summary>
    /// Setter for the Connection Property   
    /// </summary>
    /// <param name="name">The name of the Property</param>
    /// <param name="value">The value of the property</param>
    protected override void SetProperty(string name, string value)
    {
      try
      {
        // If the base setter rejects the value, the key is removed so the rejected value is not
        // kept, and the error is shown instead of being rethrown.
        base.SetProperty(name, value);
      }
      catch (Exception exception)
      {
        ConnectionProperties.Remove(name);
        MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    private void cbDatabase_DropDown(object sender, EventArgs e)
    {
      // If this matches the string the last list was built from, the previous items are kept and
      // no connection is opened.
      string currentPropertyString = this.ConnectionProperties.ToFullString();
      if (!JallaRel.Common.Utils.Compare(databaseConnection.ConnectionString, currentPropertyString))
      {
        cbDatabase.Items.Clear();

        try
        {
          UniConnectionStringBuilder cs = new UniConnectionStringBuilder(this.ConnectionProperties.ToFullString());
          // The database key is removed so the listing connection opens without whatever database
          // the user has typed.
          cs.Remove("database");
          databaseConnection.ConnectionString = cs.ConnectionString;
          databaseConnection.Open();
          // let's get all databases that are supported by this provider            
          DataTable dbtbl = databaseConnection.GetSchema("Databases");
          // The first column of each row of the "Databases" schema is taken as the database name.
          foreach (DataRow row in dbtbl.Rows)
            cbDatabase.Items.Add(row[0]);
        }
        catch
        {
          // do nothing the lists will be empty.
        }
        finally
        {
          // Closing in finally means the connection does not stay open when Open or GetSchema
          // fails.
          databaseConnection.Close();
        }
      }
    }

    private void cbProvider_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Text that is not a known provider name is ignored.
      if (ProviderManager.GetProviderNames().IndexOf(cbProvider.Text) != -1)
      {
        IUniProvider prov;
        IDbConnection testConn;
        try
        {
          prov = ProviderManager.GetProvider(cbProvider.Text);
          // A provider that cannot create a connection is rejected: the error is shown, the fields
          // are disabled and the selection is cleared to index -1.
          testConn = prov.CreateConnection();
          JallaRel.Common.Utils.CheckArgumentNull(testConn, "testConn");
        }
        catch (Exception exception)
        {
          MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
          groupBoxConnectionParameters.Enabled = false;
          cbProvider.SelectedIndex = -1;
          return;
        }

        groupBoxConnectionParameters.Enabled = true;

        // Always change the provider and let the builder caller handle the
        // result.
        ((UniConnectionProperties)this.ConnectionProperties).InternalProvider = ProviderManager.GetProvider(cbProvider.Text);

        object portObj = null;
        // If the builder already holds a port, it is copied into nudPort while PropertyChanged is
        // detached, so setting Value does not write it back at once; a value that cannot be parsed
        // is ignored.
        if (((UniConnectionProperties)this.ConnectionProperties).ConnectionStringBuilder.TryGetValue("port", out portObj))
        {
          try
          {
            if (portObj != null)
              nudPort.ValueChanged -= new EventHandler(PropertyChanged);

            nudPort.Value = int.Parse(portObj.ToString());

            nudPort.ValueChanged += new EventHandler(PropertyChanged);
          }
          catch
          { }
        }

        // The field values are then written back so the builder checks them against the new
        // provider; any value it rejects has its field cleared.
        UpdateValues();
      }
    }

    /// <summary>
    /// Treats null or "" as unset, so the key ends up absent. The assignment before Remove makes a
    /// keyword the builder rejects return false even for empty input. For example, ("user id", "")
    /// stores "", removes the key and returns true.
    /// </summary>
    private bool SetBuilderValue(string keyword, string value)
    {
      UniConnectionStringBuilder builder = ((UniConnectionProperties)this.ConnectionProperties).ConnectionStringBuilder;
      try
      {
        if (value == null || value == string.Empty)
        {
          try
          {
            builder[keyword] = "";
          }
          finally
          {
            builder.Remove(keyword);
          }
        }
        else
        {
          builder[keyword] = value;
        }
        return true;
      }
      catch (Exception)
      {
        builder.Remove(keyword);
        return false;
      }
    }

    /// <summary>
    /// Zero means unset, so a port of 0 removes the key instead of storing 0.
    /// </summary>
    private bool SetBuilderValue(string keyword, int value)
    {
      UniConnectionStringBuilder builder = ((UniConnectionProperties)this.ConnectionProperties).ConnectionStringBuilder;
      try
      {
        if (value == 0)
        {
          try
          {
            builder[keyword] = 0;
          }
          finally
          {
            builder.Remove(keyword);
          }
        }
        else
        {
          builder[keyword] = value;
        }
        return true;
      }
      catch (Exception)
      {
        builder.Remove(keyword);
        return false;
      }
    }

    /// <summary>
    /// Only true is stored; false removes the key, so a missing key and false have the same meaning
    /// here.
    /// </summary>
    private bool SetBuilderValue(string keyword, bool value)
    {
      UniConnectionStringBuilder builder;
      builder = ((UniConnectionProperties)this.ConnectionProperties).ConnectionStringBuilder;
      try
      {
        if (!value)
        {
          try
          {
            builder[keyword] = false;
          }
          finally
          {
            builder.Remove(keyword);
          }
        }
        else
        {
          builder[keyword] = value;
        }
        return true;
      }
      catch (Exception)
      {
        builder.Remove(keyword);
        return false;
      }
    }

    /// <summary>
    /// Copies the fields into the builder, blanking any field whose value the builder rejects.
    /// Database and port are written only when the provider supports them; when they are disabled,
    /// the builder keeps whatever value those keys already had.
    /// </summary>
    private void UpdateValues()
    {
      if (!SetBuilderValue("user id", tbUserId.Text))
        tbUserId.Text = "";
      if (!SetBuilderValue("password", tbPassword.Text))
        tbPassword.Text = "";
      if (!SetBuilderValue("data source", cbDataSource.Text))
        cbDataSource.Text = "";

      UniConnectionStringBuilder builder = ((UniConnectionProperties)this.ConnectionProperties).ConnectionStringBuilder;
      IUniProvider uniProvider = ProviderManager.GetProvider(builder.Provider);
      // For a provider name that ProviderManager does not know, the enabled state of both controls
      // is left as it was.
      if (uniProvider != null)
      {
        cbDatabase.Enabled = uniProvider.DatabaseSupported;
        nudPort.Enabled = uniProvider.PortSupported;
      }

      if (cbDatabase.Enabled)
      {
        if (!SetBuilderValue("database", cbDatabase.Text))
          cbDatabase.Text = "";
      }

      if (!SetBuilderValue("Persist security info", cbPersistSecurityInfo.Checked))
        cbPersistSecurityInfo.Checked = false;

      if (nudPort.Enabled)
      {
        if (!SetBuilderValue("port", (int)nudPort.Value))
          nudPort.Value = 0;
      }

      tbConnectionString.Text = this.ConnectionProperties.ToString();
    }

    /// <summary>
    /// Copies values from the builder into the controls, the reverse of UpdateValues, touching only
    /// the keys that are present.
    /// </summary>
    private void UpdateControls()
    {
      UniConnectionStringBuilder builder = ((UniConnectionProperties)this.ConnectionProperties).ConnectionStringBuilder;

      if (builder.Provider == string.Empty)
        return;

      if (builder.ContainsKey("user id"))
        tbUserId.Text = (string)builder["user id"];
      if (builder.ContainsKey("Persist security info"))
        cbPersistSecurityInfo.Checked = bool.Parse(builder["Persist security info"].ToString());
      if (builder.ContainsKey("password"))
        tbPassword.Text = (string)builder["password"];
      if (builder.ContainsKey("data source"))
        cbDataSource.Text = (string)builder["data source"];
      if (builder.ContainsKey("database"))
        cbDatabase.Text = (string)builder["database"];
      if (builder.ContainsKey("port"))
        nudPort.Value = int.Parse(builder["port"].ToString());
      // The stored provider name is matched without regard to case; a name not in the list gives
      // -1 and clears the selection.
      if (builder.ContainsKey("provider"))
        cbProvider.SelectedIndex = GetIndexNoCase(cbProvider.Items, builder["provider"]);

      tbConnectionString.Text = this.ConnectionProperties.ToString();
    }

    /// <summary>
    /// Returns the first item equal to the value under a case-insensitive current-culture
    /// comparison, or -1 when none matches.
    /// </summary>
    private int GetIndexNoCase(ComboBox.ObjectCollection items, object value)
    {
      for (int i = 0; i < items.Count; i++)
      {
        if (string.Compare(items[i].ToString(), value.ToString(), true) == 0)
          return i;
      }
      return -1;
    }

    private void cbPersistSecurityInfo_CheckedChanged(object sender, EventArgs e)
    {
      UniConnectionStringBuilder builder = ((UniConnectionProperties)this.ConnectionProperties).ConnectionStringBuilder;
      // Stored as the string "True" or "False"; UpdateControls then refreshes the fields and the
      // shown connection string.
      builder["Persist security info"] = cbPersistSecurityInfo.Checked.ToString();

      UpdateControls();
    }

    private void cbHost_DropDown(object sender, EventArgs e)
    {
      // The data source list is rebuilt only when the provider differs from the one used for the
      // last list.
      if (oldDataSourceProviderName != cbProvider.Text)
      {
        cbDataSource.Items.Clear();
        // The name is recorded before the lookup, so a failed lookup is not retried on each
        // drop-down until the provider changes.
        oldDataSourceProviderName = cbProvider.Text;
        if (UniDataSourceEnumerator.CanCreateDataSourceEnumerator(cbProvider.Text))
        {
          try
          {
            DataTable tbl = UniDataSourceEnumerator.GetDataSources(cbProvider.Text);
            foreach (DataRow row in tbl.Rows)
              cbDataSource.Items.Add(row[0]);
          }
          catch
          {
            // do nothing - list will be empty
          }
        }
      }
    }

    /// <summary>
    /// Starts empty, so the first drop-down after a provider is chosen builds the list, while a
    /// drop-down with no provider does nothing.
    /// </summary>
    private string oldDataSourceProviderName = "";
  }
}
