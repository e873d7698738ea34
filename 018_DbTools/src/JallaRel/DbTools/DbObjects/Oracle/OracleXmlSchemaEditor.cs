/*
 * Edits an Oracle XML schema object whose schema text comes from a file, a URL or typed text, plus
 * generation options. LoadToControls copies the object's state into the controls and selects a
 * source radio button. The event handlers write user changes back to LocalXmlSchema and raise
 * OnDbObjectChanged. On apply, BeforeApplyChanges checks the chosen source and fills SchemaText.
 * ExecuteApplyChanges then hands a URL-based schema to the base class, or sends the text as a CLOB
 * parameter. The clobChanged flag and MovingDifference keep the text editor's resize between the
 * "created" and "not created" layouts paired, so the shift is never applied twice.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;

using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.Oracle;
using System.ComponentModel;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.DbObjects.Oracle
{
  /// <summary>
  /// Search, clipboard and status bar requests are served by forwarding them to the embedded text
  /// editor edText, mostly only while the General tab is shown.
  /// </summary>
  internal class OracleXmlSchemaEditor : DbObjectEditor, 
    ITextSearchProvider, IClipboardUser, IStatusBarUser
  {
    #region Fields
    private Label lbLoadFrom;
    private TextBox edFile;
    private Button btFile;
    private TextBox edURL;
    private Panel pnLoadText;
    private Control edText;
    private RadioButton rbFile;
    private RadioButton rbURL;
    private RadioButton rbText;
    private Panel pnMinimalWidth;
    private Panel pnMinimalHeight;
    private IContainer components;
    private Crownwood.DotNetMagic.Controls.TabPage tpOptions;
    private CheckBox chkForceRegister;
    private CheckBox chkGenerateJavaBeans;
    private CheckBox chkGenerateTables;
    private CheckBox chkGenerateObjectTypes;
    private GroupBox gbOptions;
    private CheckBox chkPublic;
    /// <summary>
    /// Cached vertical offset in pixels used to grow edText upward; 0 means it has not been
    /// computed yet.
    /// </summary>
    private int movingDifference = 0;
    /// <summary>
    /// True while edText sits in the enlarged read-only layout of CreatedUI, so the shift is undone
    /// only once by NotCreatedUI.
    /// </summary>
    bool clobChanged = false;
    #endregion

    #region Initialization
    public OracleXmlSchemaEditor()
    {
      InitializeComponent();
      InitializeMyComponent();

      tpGeneral.Tag = HelpKeywords.XmlSchemaEditorGeneral;

      if (WinUtils.SystemHasLargeFonts)
        Scale(1.25F);
      tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(26);
      tpOptions.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(119);
      tpOptions.Tag = HelpKeywords.XmlSchemaEditorAdvanced;

      // When the window service is loaded, the designer's RichTextBox is swapped for an in-place
      // XML editor; edText is passed by ref so the field ends up referring to the new control.
      if (ServiceManager.IsServiceLoaded(typeof(IWindowService)))
      {
        ITextEditor editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceXmlEditor");
        MiscUtils.SubstituteControl(editor, ref edText, true);
        editor.HelpKeyword = HelpKeyword;
      }

      objectCreated = OracleSR.XmlSchemaCreated;
      objectAltered = OracleSR.XmlSchemaAltered;
      tabControl.SelectedIndexChanged += 
        new JallaRel.DbTools.Controls.SelectionChangedEventHandler(tabControl_SelectedIndexChanged);
    }

    /// <summary>
    /// Distance from the label's bottom, plus an 8 px gap, to edText's top. With the designer
    /// values (label Top 0, Height 16, edText Top 112) it is 112 - (0 + 16 + 8) = 88. Computed once
    /// and then reused, so both layout switches move by the same amount.
    /// </summary>
    private int MovingDifference
    {
      get
      {
        if (movingDifference == 0)
          movingDifference = edText.Top - (lbLoadFrom.Top + lbLoadFrom.Height + 8);
        return movingDifference;
      }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Order matters: the layout and option checkboxes are set first, then the text, then the
    /// source radio button. Non-empty schema text selects Text; otherwise URL is selected. If that
    /// button is already checked, setting Checked raises no event, so the handler is called
    /// directly to refresh ReadOnly, enabled states and URI.
    /// </summary>
    protected override void LoadToControls(DbObject dbObject)
    {
      base.LoadToControls(dbObject);
      edURL.Text = "";


      // The object stores "local", while the checkbox shows the opposite, "public".
      chkPublic.Checked = !LocalXmlSchema.Local;

      if (dbObject.IsNotCreated)
        NotCreatedUI();
      else
        CreatedUI();

      ControlsStatesUI();


      edText.Text = LocalXmlSchema.SchemaText;
      rbFile.Checked = false;
      if (edText.Text != null && edText.Text != string.Empty)
      {
        if (rbText.Checked)
          rbURL_CheckedChanged(rbText, EventArgs.Empty);
        else
          rbText.Checked = true;
      }
      else
      {
        if (rbURL.Checked)
          rbURL_CheckedChanged(rbURL, EventArgs.Empty);
        else
          rbURL.Checked = true;
      }
    }

    private void ControlsStatesUI()
    {
      chkGenerateJavaBeans.Checked = LocalXmlSchema.GenBeans;
      chkGenerateTables.Checked = LocalXmlSchema.GenTables;
      chkGenerateObjectTypes.Checked = LocalXmlSchema.GenTypes;
      chkForceRegister.Checked = LocalXmlSchema.Force;
    }

    /// <summary>
    /// An existing schema cannot be edited. Name, options and public are disabled, and every child
    /// of pnLoadText is hidden. Then the label and text are shown again as read-only, which is why
    /// the loop must run first.
    /// </summary>
    private void CreatedUI()
    {
      edName.Enabled = false;
      tpOptions.Enabled = false;
      chkPublic.Enabled = false;
      foreach (Control control in pnLoadText.Controls)
        control.Enabled = control.Visible = false;
      edText.Enabled = lbLoadFrom.Enabled = lbLoadFrom.Visible = edText.Visible = ((ITextEditor)edText).ReadOnly = true;
      lbLoadFrom.Text = OracleSR.XmlSchemaEditor_LoadFrom;
      if (!clobChanged)
      {
        // edText grows upward into the space left by the hidden file and URL rows. clobChanged
        // stops a second call from moving it again.
        edText.Height += MovingDifference;
        edText.Top -= MovingDifference;
        clobChanged = true;
      }
    }

    /// <summary>
    /// Restores the editable layout for a new schema and moves edText back down by the same
    /// MovingDifference only if CreatedUI had moved it.
    /// </summary>
    private void NotCreatedUI()
    {
      edName.Enabled = true;
      tpOptions.Enabled = true;
      chkPublic.Enabled = true;
      foreach (Control control in pnLoadText.Controls)
        control.Enabled = control.Visible = true;
      lbLoadFrom.Enabled = lbLoadFrom.Visible = true;
      lbLoadFrom.Text = OracleObjectEditorsRes.OracleXmlSchemaEditor_lbLoadFromText;

      if (clobChanged)
      {
        edText.Height -= MovingDifference;
        edText.Top += MovingDifference;
        clobChanged = false;
      }
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // Guards against a resize that arrives before the designer has created the fields.
      if (edFile != null)
      {
        edFile.Width = edURL.Width = edName.Width;
        btFile.Left = edFile.Width + edFile.Left + 8;
        chkPublic.Left = edName.Left + edName.Width + 8;
        gbOptions.Width = edName.Width + edName.Left - gbOptions.Left;
        // The options group keeps a minimum width of 400 px even on a narrow editor.
        if (gbOptions.Width < 400)
          gbOptions.Width = 400;
      }
    }

    protected override void BeforeApplyChanges()
    {
      base.BeforeApplyChanges();
      // The selected source must be non-empty; otherwise apply stops with an exception before
      // anything is sent.
      if ((rbURL.Checked && edURL.Text == string.Empty) ||
        (rbText.Checked && edText.Text == string.Empty) ||
        (rbFile.Checked && edFile.Text == string.Empty))
        throw new DbToolsException(OracleSR.XmlSchemaEditor_FieldNotSelected);
      if (rbFile.Checked)
      {
        TextReader reader = null;
        try
        {
          // The whole file is read into SchemaText at apply time, so changes made to the file
          // after it was chosen are picked up.
          reader = new StreamReader(edFile.Text);
          LocalXmlSchema.SchemaText = reader.ReadToEnd();
        }
        finally
        {
          if (reader != null)
            reader.Close();
        }
      }
      else if (rbText.Checked)
        LocalXmlSchema.SchemaText = edText.Text;
      else
        LocalXmlSchema.SchemaText = string.Empty;
    }
    protected override void ExecuteApplyChanges(string text)
    {
      // A non-empty URI means the URL source is selected, so the base class runs the command text
      // without a CLOB.
      if (LocalXmlSchema.URI.Length > 0)
      {
        base.ExecuteApplyChanges(text);
        return;
      }

      // to insert CLOB into new table
      LocalXmlSchema.ConnectionSupport.Open();
      // The connection is locked for the whole CLOB write and execute, and unlocked in finally.
      // criticalError reports whether the failure was fatal for that connection.
      OracleConnection conn = (OracleConnection)LocalXmlSchema.ConnectionSupport.LockIDbConnection();
      bool criticalError = false;
      OracleLob lob = null;
      try
      {
        lob = new OracleLob(conn, OracleDbType.Clob);
        char[] val = LocalXmlSchema.SchemaText.ToCharArray();
        // The text is encoded as UTF-8 in one pass with flush set; for example, "é" becomes 2
        // bytes, so the buffer size comes from GetByteCount, not from the character count.
        Encoder enc = Encoding.UTF8.GetEncoder();
        byte[] buff = new byte[enc.GetByteCount(val, 0, val.Length, true)];
        enc.GetBytes(val, 0, val.Length, buff, 0, true);
        lob.Write(buff, 0, buff.Length);
        lob.Flush();
        IDbCommand cmd = LocalXmlSchema.ConnectionSupport.CreateCommand(
          text);
        cmd.Connection = conn;
        ((OracleParameter)cmd.Parameters["XMLSchemaTextCLobPtr"]).Value = lob;
        // The executed SQL is appended to the editor's output and logged as DDL before it runs.
        outputBuffer += cmd.CommandText + Environment.NewLine;
        QueryHelper.OutputTextToSqlLog(SqlType.Ddl, cmd.CommandText);
        cmd.ExecuteNonQuery();
      }
      catch (Exception E)
      {
        criticalError = LocalXmlSchema.ConnectionSupport.IsFatalError(E);
        // Rethrows with the original stack after recording whether the error is fatal.
        throw;
      }
      finally
      {
        if (lob != null)
          lob.Close();
        LocalXmlSchema.ConnectionSupport.UnlockIDbConnection(conn, criticalError);
      }
    }
    protected override void AfterApplyChanges()
    {
      // After a successful apply the object exists, so the editor switches to the read-only layout
      // and reloads the option checkboxes from the object.
      base.AfterApplyChanges();
      CreatedUI();
      ControlsStatesUI();
    }

    #region Properties

    private OracleXmlSchema LocalXmlSchema
    {
      get
      {
        // localObject is expected to always hold an OracleXmlSchema in this editor.
        return (OracleXmlSchema)localObject;
      }
    }

    #endregion


    #endregion

    #region Designer generated

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.lbLoadFrom = new System.Windows.Forms.Label();
      this.edFile = new System.Windows.Forms.TextBox();
      this.btFile = new System.Windows.Forms.Button();
      this.edURL = new System.Windows.Forms.TextBox();
      this.pnLoadText = new System.Windows.Forms.Panel();
      this.rbText = new System.Windows.Forms.RadioButton();
      this.rbURL = new System.Windows.Forms.RadioButton();
      this.rbFile = new System.Windows.Forms.RadioButton();
      this.edText = new System.Windows.Forms.RichTextBox();
      this.pnMinimalWidth = new System.Windows.Forms.Panel();
      this.pnMinimalHeight = new System.Windows.Forms.Panel();
      this.tpOptions = new Crownwood.DotNetMagic.Controls.TabPage();
      this.gbOptions = new System.Windows.Forms.GroupBox();
      this.chkForceRegister = new System.Windows.Forms.CheckBox();
      this.chkGenerateJavaBeans = new System.Windows.Forms.CheckBox();
      this.chkGenerateTables = new System.Windows.Forms.CheckBox();
      this.chkGenerateObjectTypes = new System.Windows.Forms.CheckBox();
      this.chkPublic = new System.Windows.Forms.CheckBox();
      this.tabControl.BeginInit();
      this.tpGeneral.SuspendLayout();
      this.pnLoadText.SuspendLayout();
      this.tpOptions.SuspendLayout();
      this.gbOptions.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl
      // 
      this.tabControl.HideTabsMode = Crownwood.DotNetMagic.Controls.HideTabsModes.HideAlways;
      this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
            this.tpOptions});
      // 
      // tpGeneral
      // 
      this.tpGeneral.Controls.Add(this.chkPublic);
      this.tpGeneral.Controls.Add(this.pnLoadText);
      this.tpGeneral.Location = new System.Drawing.Point(1, 30);
      this.tpGeneral.Name = "tpGeneral";
      this.tpGeneral.Size = new System.Drawing.Size(398, 269);
      this.tpGeneral.Controls.SetChildIndex(this.pnLoadText, 0);
      this.tpGeneral.Controls.SetChildIndex(this.chkPublic, 0);
      this.tpGeneral.Controls.SetChildIndex(this.lbName, 0);
      this.tpGeneral.Controls.SetChildIndex(this.edName, 0);
      this.tpGeneral.Controls.SetChildIndex(this.lbOwner, 0);
      this.tpGeneral.Controls.SetChildIndex(this.cbOwner, 0);
      // 
      // lbName
      // 
      this.lbName.Name = "lbName";
      // 
      // edName
      // 
      this.edName.Name = "edName";
      // 
      // lbOwner
      // 
      this.lbOwner.Name = "lbOwner";
      // 
      // cbOwner
      // 
      this.cbOwner.Name = "cbOwner";
      this.cbOwner.TabIndex = 2;
      // 
      // lbLoadFrom
      // 
      this.lbLoadFrom.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbLoadFrom.Location = new System.Drawing.Point(18, 0);
      this.lbLoadFrom.Name = "lbLoadFrom";
      this.lbLoadFrom.Size = new System.Drawing.Size(104, 16);
      this.lbLoadFrom.TabIndex = 0;
      // 
      // edFile
      // 
      this.edFile.Location = new System.Drawing.Point(96, 24);
      this.edFile.Name = "edFile";
      this.edFile.Size = new System.Drawing.Size(168, 21);
      this.edFile.TabIndex = 2;
      this.edFile.Text = "";
      this.edFile.TextChanged += new System.EventHandler(this.edFile_TextChanged);
      // 
      // btFile
      // 
      this.btFile.Anchor = System.Windows.Forms.AnchorStyles.Top;
      this.btFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btFile.Location = new System.Drawing.Point(256, 24);
      this.btFile.Name = "btFile";
      this.btFile.Size = new System.Drawing.Size(72, 22);
      this.btFile.TabIndex = 3;
      this.btFile.Click += new System.EventHandler(this.btFile_Click);
      // 
      // edURL
      // 
      this.edURL.Enabled = false;
      this.edURL.Location = new System.Drawing.Point(96, 56);
      this.edURL.Name = "edURL";
      this.edURL.Size = new System.Drawing.Size(168, 21);
      this.edURL.TabIndex = 5;
      this.edURL.Text = "";
      this.edURL.TextChanged += new System.EventHandler(this.edURL_TextChanged);
      // 
      // pnLoadText
      // 
      this.pnLoadText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnLoadText.Controls.Add(this.rbText);
      this.pnLoadText.Controls.Add(this.rbURL);
      this.pnLoadText.Controls.Add(this.rbFile);
      this.pnLoadText.Controls.Add(this.edText);
      this.pnLoadText.Controls.Add(this.edFile);
      this.pnLoadText.Controls.Add(this.lbLoadFrom);
      this.pnLoadText.Controls.Add(this.edURL);
      this.pnLoadText.Controls.Add(this.btFile);
      this.pnLoadText.Location = new System.Drawing.Point(0, 68);
      this.pnLoadText.Name = "pnLoadText";
      this.pnLoadText.Size = new System.Drawing.Size(398, 201);
      this.pnLoadText.TabIndex = 4;
      // 
      // rbText
      // 
      this.rbText.Location = new System.Drawing.Point(18, 88);
      this.rbText.Name = "rbText";
      this.rbText.Size = new System.Drawing.Size(96, 16);
      this.rbText.TabIndex = 6;
      this.rbText.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbText.CheckedChanged += new System.EventHandler(this.rbURL_CheckedChanged);
      // 
      // rbURL
      // 
      this.rbURL.Location = new System.Drawing.Point(18, 56);
      this.rbURL.Name = "rbURL";
      this.rbURL.Size = new System.Drawing.Size(54, 16);
      this.rbURL.TabIndex = 4;
      this.rbURL.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbURL.CheckedChanged += new System.EventHandler(this.rbURL_CheckedChanged);
      // 
      // rbFile
      // 
      this.rbFile.Checked = true;
      this.rbFile.Location = new System.Drawing.Point(18, 24);
      this.rbFile.Name = "rbFile";
      this.rbFile.Size = new System.Drawing.Size(56, 16);
      this.rbFile.TabIndex = 1;
      this.rbFile.TabStop = true;
      this.rbFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbFile.CheckedChanged += new System.EventHandler(this.rbURL_CheckedChanged);
      // 
      // edText
      // 
      this.edText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.edText.BackColor = System.Drawing.SystemColors.Window;
      this.edText.Cursor = System.Windows.Forms.Cursors.IBeam;
      this.edText.Enabled = true;
      this.edText.Location = new System.Drawing.Point(8, 112);
      this.edText.Name = "edText";
      this.edText.Size = new System.Drawing.Size(382, 81);
      this.edText.TabIndex = 7;
      this.edText.Text = "";
      // 
      // pnMinimalWidth
      // 
      this.pnMinimalWidth.Location = new System.Drawing.Point(8, 48);
      this.pnMinimalWidth.Name = "pnMinimalWidth";
      this.pnMinimalWidth.Size = new System.Drawing.Size(392, 8);
      this.pnMinimalWidth.TabIndex = 5;
      // 
      // pnMinimalHeight
      // 
      this.pnMinimalHeight.Location = new System.Drawing.Point(368, 8);
      this.pnMinimalHeight.Name = "pnMinimuHeight";
      this.pnMinimalHeight.Size = new System.Drawing.Size(8, 282);
      this.pnMinimalHeight.TabIndex = 6;
      // 
      // tpOptions
      // 
      this.tpOptions.AutoScroll = true;
      this.tpOptions.Controls.Add(this.gbOptions);
      this.tpOptions.ImageIndex = 0;
      this.tpOptions.InactiveBackColor = System.Drawing.Color.Empty;
      this.tpOptions.InactiveTextBackColor = System.Drawing.Color.Empty;
      this.tpOptions.InactiveTextColor = System.Drawing.Color.Empty;
      this.tpOptions.Location = new System.Drawing.Point(1, 30);
      this.tpOptions.Name = "tpOptions";
      this.tpOptions.SelectBackColor = System.Drawing.Color.Empty;
      this.tpOptions.Selected = false;
      this.tpOptions.SelectTextBackColor = System.Drawing.Color.Empty;
      this.tpOptions.SelectTextColor = System.Drawing.Color.Empty;
      this.tpOptions.Size = new System.Drawing.Size(398, 269);
      this.tpOptions.TabIndex = 1;
      // 
      // gbOptions
      // 
      this.gbOptions.Controls.Add(this.chkForceRegister);
      this.gbOptions.Controls.Add(this.chkGenerateJavaBeans);
      this.gbOptions.Controls.Add(this.chkGenerateTables);
      this.gbOptions.Controls.Add(this.chkGenerateObjectTypes);
      this.gbOptions.Location = new System.Drawing.Point(8, 0);
      this.gbOptions.Name = "gbOptions";
      this.gbOptions.Size = new System.Drawing.Size(328, 160);
      this.gbOptions.TabIndex = 4;
      this.gbOptions.TabStop = false;
      this.gbOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
      // 
      // chkForceRegister
      // 
      this.chkForceRegister.Location = new System.Drawing.Point(24, 120);
      this.chkForceRegister.Name = "chkForceRegister";
      this.chkForceRegister.Size = new System.Drawing.Size(300, 17);
      this.chkForceRegister.TabIndex = 3;
      this.chkForceRegister.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkForceRegister.CheckedChanged += new System.EventHandler(this.CheckedChanged);
      // 
      // chkGenerateJavaBeans
      // 
      this.chkGenerateJavaBeans.Location = new System.Drawing.Point(24, 88);
      this.chkGenerateJavaBeans.Name = "chkGenerateJavaBeans";
      this.chkGenerateJavaBeans.Size = new System.Drawing.Size(300, 17);
      this.chkGenerateJavaBeans.TabIndex = 2;
      this.chkGenerateJavaBeans.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkGenerateJavaBeans.CheckedChanged += new System.EventHandler(this.CheckedChanged);
      // 
      // chkGenerateTables
      // 
      this.chkGenerateTables.Location = new System.Drawing.Point(24, 56);
      this.chkGenerateTables.Name = "chkGenerateTables";
      this.chkGenerateTables.Size = new System.Drawing.Size(300, 17);
      this.chkGenerateTables.TabIndex = 1;
      this.chkGenerateTables.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkGenerateTables.CheckedChanged += new System.EventHandler(this.CheckedChanged);
      // 
      // chkGenerateObjectTypes
      // 
      this.chkGenerateObjectTypes.Location = new System.Drawing.Point(24, 24);
      this.chkGenerateObjectTypes.Name = "chkGenerateObjectTypes";
      this.chkGenerateObjectTypes.Size = new System.Drawing.Size(300, 17);
      this.chkGenerateObjectTypes.TabIndex = 0;
      this.chkGenerateObjectTypes.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkGenerateObjectTypes.CheckedChanged += new System.EventHandler(this.CheckedChanged);
      // 
      // chkPublic
      // 
      this.chkPublic.Anchor = System.Windows.Forms.AnchorStyles.Top;
      this.chkPublic.Location = new System.Drawing.Point(256, 8);
      this.chkPublic.Name = "chkPublic";
      this.chkPublic.Size = new System.Drawing.Size(85, 24);
      this.chkPublic.TabIndex = 5;
      this.chkPublic.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkPublic.CheckedChanged += new System.EventHandler(this.chkPublic_CheckedChanged);
      // 
      // OracleXmlSchemaEditor
      // 
      this.Controls.Add(this.pnMinimalWidth);
      this.Controls.Add(this.pnMinimalHeight);
      this.Loading = false;
      this.Name = "OracleXmlSchemaEditor";
      this.Controls.SetChildIndex(this.pnMinimalHeight, 0);
      this.Controls.SetChildIndex(this.pnMinimalWidth, 0);
      this.Controls.SetChildIndex(this.tabControl, 0);
      this.tpGeneral.ResumeLayout(false);
      this.pnLoadText.ResumeLayout(false);
      this.tpOptions.ResumeLayout(false);
      this.gbOptions.ResumeLayout(false);
      this.tabControl.EndInit();
      this.ResumeLayout(false);
    }
    #endregion

    #endregion

    #region Events

    #region InitializeMyComponent
    private void InitializeMyComponent()
    {
      #region Init Controls
      tpOptions.ToolTip = OracleObjectEditorsRes.OracleXmlSchemaEditor_tpOptionsToolTip;
      
      lbLoadFrom.Text = OracleObjectEditorsRes.OracleXmlSchemaEditor_lbLoadFromText;
      btFile.Text = OracleObjectEditorsRes.OracleXmlSchemaEditor_btFileText;
      rbText.Text = OracleObjectEditorsRes.OracleXmlSchemaEditor_rbTextText;
      rbURL.Text = OracleObjectEditorsRes.OracleXmlSchemaEditor_rbURLText;
      rbFile.Text = OracleObjectEditorsRes.OracleXmlSchemaEditor_rbFileText;
      tpOptions.Title = OracleObjectEditorsRes.OracleXmlSchemaEditor_tpOptionsTitle;
      gbOptions.Text = OracleObjectEditorsRes.OracleXmlSchemaEditor_gbOptionsText;
      chkForceRegister.Text = OracleObjectEditorsRes.OracleXmlSchemaEditor_chkForceRegisterText;
      chkGenerateJavaBeans.Text = OracleObjectEditorsRes.OracleXmlSchemaEditor_chkGenerateJavaBeansText;
      chkGenerateTables.Text = OracleObjectEditorsRes.OracleXmlSchemaEditor_chkGenerateTablesText;
      chkGenerateObjectTypes.Text = OracleObjectEditorsRes.OracleXmlSchemaEditor_chkGenerateObjectTypesText;
      chkPublic.Text = OracleObjectEditorsRes.OracleXmlSchemaEditor_chkPublicText;
      #endregion
    }
    #endregion

    #region OnClick Event handlers

    void btFile_Click(object sender, EventArgs e)
    {
      string path = edFile.Text;
      // The current path seeds the dialog: an existing file is preselected, an existing directory
      // becomes the start folder, and anything else opens the dialog's default location.
      ValidatePathResult validateRes = FileUtils.ValidatePath(
        ref path, string.Empty, ValidatePathOptions.AllowNonExisted  );
      OpenFileDialog openFileDialog = new OpenFileDialog();
      if (validateRes == ValidatePathResult.ExistFile)
        openFileDialog.FileName = path;
      else if (validateRes == ValidatePathResult.ExistDirectory)
        openFileDialog.InitialDirectory = path;
      openFileDialog.CheckFileExists = true;
      openFileDialog.Multiselect = false;
      openFileDialog.RestoreDirectory = true;
      openFileDialog.Filter = string.Format("{0}|{1}",
        OracleSR.XsdFilter, GlossaryRes.AnyFileFilter);
      if (openFileDialog.ShowDialog(this) == DialogResult.OK)
      {
        edFile.Text = openFileDialog.FileName;
        // Marks the box as edited, since the text was set by code.
        edFile.Modified = true;
      }
    }


    /// <summary>
    /// Shared by all three source radio buttons. Unchecking a button also raises the event, so only
    /// the newly checked one is acted on. The text is editable only for the Text source on a
    /// not-yet-created object. The URI is cleared unless URL is chosen, which is what selects the
    /// path in ExecuteApplyChanges.
    /// </summary>
    private void rbURL_CheckedChanged(object sender, System.EventArgs e)
    {
      RadioButton rb = sender as RadioButton;
      if (rb != null && rb.Checked)
      {
        ((ITextEditor)edText).ReadOnly = !(rb == rbText && GetDbObject().IsNotCreated);
        edURL.Enabled = (rb == rbURL);
        if (!edURL.Enabled)
          LocalXmlSchema.URI = string.Empty;
        else
          LocalXmlSchema.URI = edURL.Text;
        edFile.Enabled = btFile.Enabled = (rb == rbFile);
        if (!loading)
          OnDbObjectChanged();
      }
    }

    private void edFile_TextChanged(object sender, EventArgs e)
    {
      OnDbObjectChanged();
    }

    private void edURL_TextChanged(object sender, EventArgs e)
    {
      if (!loading)
      {
        OnDbObjectChanged();
        // Keeps the URI in step with typing so apply uses the latest URL.
        LocalXmlSchema.URI = edURL.Text;
      }
    }

    /// <summary>
    /// Shared by the four option checkboxes; it copies all four states each time, so the object
    /// always matches the whole group.
    /// </summary>
    private void CheckedChanged(object sender, EventArgs e)
    {
      if (!loading)
      {
        LocalXmlSchema.GenBeans = chkGenerateJavaBeans.Checked;
        LocalXmlSchema.GenTables = chkGenerateTables.Checked;
        LocalXmlSchema.GenTypes = chkGenerateObjectTypes.Checked;
        LocalXmlSchema.Force = chkForceRegister.Checked;
        OnDbObjectChanged();
      }
    }

    #endregion

    #region ExecuteRequest
    private void chkPublic_CheckedChanged(object sender, EventArgs e)
    {
      if (!loading)
      {
        OnDbObjectChanged();
        LocalXmlSchema.Local = !chkPublic.Checked;
      }
    }
    #endregion

    #endregion

    #region ISearchable Members
    /// <summary>
    /// Search is offered only on the General tab, and delegates to the text editor.
    /// </summary>
    public JallaRel.DbTools.ITextSearchProvider GetSearchTarget()
    {
      if (tabControl.SelectedTab != tpGeneral)
        return null;
      return (edText as ITextSearchProvider).GetSearchTarget();
    }

    public JallaRel.DbTools.ITextSearchProvider GetNextTarget()
    {
      // There is no further search target after the text editor.
      return null;
    }
    #endregion

    #region IClipboardUser Members

    public bool CanCopy
    {
      get
      {
        // Copy, cut and paste are reported available only while edText has focus; the action
        // methods below forward without checking focus.
        return ActiveControl == edText && ((IClipboardUser)(ITextEditor)edText).CanCopy;
      }
    }

    public bool CanCut
    {
      get
      {
        return ActiveControl == edText && ((IClipboardUser)(ITextEditor)edText).CanCut;
      }
    }

    public bool CanPaste
    {
      get
      {
        return ActiveControl == edText && ((IClipboardUser)(ITextEditor)edText).CanPaste;
      }
    }

    public void Copy()
    {
      ((IClipboardUser)(ITextEditor)edText).Copy();
    }

    public void Cut()
    {
      ((IClipboardUser)(ITextEditor)edText).Cut();
    }

    public void Paste()
    {
      ((IClipboardUser)(ITextEditor)edText).Paste();
    }

    #endregion

    #region IStatusBarUser Members
    public bool UseStatusBar
    {
      get
      {
        // The setter is ignored; visibility depends only on which tab is selected.
        return tabControl.SelectedTab == tpGeneral;
      }
      set
      {
        // Nothing to do, hide on user demand
      }
    }

    public void SetInfo()
    {
      // On the General tab the editor writes its own status; on any other tab the bar is reset to
      // the ready text.
      if (tabControl.SelectedTab == tpGeneral && edText is IStatusBarUser)
        ((IStatusBarUser)edText).SetInfo();
      else
      {
        ServiceManager.StatusBar.Clear();
        ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
      }
    }
    #endregion

    #region tabControl_SelectedIndexChanged
    private void tabControl_SelectedIndexChanged(Crownwood.DotNetMagic.Controls.TabControl tabControl, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
    {
      // Tab switches during loading do not refresh the status bar.
      if (loading)
        return;
      SetInfo();
    }
    #endregion
  }
}
