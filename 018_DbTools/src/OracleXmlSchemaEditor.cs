/*
 * Edits an Oracle XML schema object: the user gives the schema as a file, a URL or typed text, and
 * sets registration options that are written into the OracleXmlSchema held in localObject.
 * LoadToControls copies the object into the controls. It switches to an editable layout for an
 * object not yet created and a read-only layout otherwise. The source radio buttons all route
 * through OnControlChanged, which sets Plugin.URI and enables the matching inputs. On apply,
 * BeforeApplyChanges validates the input and fills Plugin.SchemaText. ExecuteApplyChanges then
 * defers to the base when a URI is set, or else binds the text as a temporary CLOB parameter.
 * Clipboard, search and status bar requests go to the embedded text editor only while it has focus
 * or the General tab is shown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using JallaRel.Oracle;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;

internal class OracleXmlSchemaEditor : DbObjectEditor, ITextSearchProvider, IClipboardUser, IStatusBarUser
{
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.TextBox txtFileName;
	private System.Windows.Forms.Button btBrowse;
	private System.Windows.Forms.TextBox txtURI;
	private System.Windows.Forms.Panel pnLoadText;
	private System.Windows.Forms.Control txtText;
	private System.Windows.Forms.RadioButton rbFile;
	private System.Windows.Forms.RadioButton rbURL;
	private System.Windows.Forms.RadioButton rbText;
	private System.Windows.Forms.Panel pnMinimalWidth;
	private System.Windows.Forms.Panel pnMinimumHeight;
	private System.ComponentModel.IContainer components;
	/// <summary>
	/// The Options TabPage
	/// </summary>
	private Crownwood.DotNetMagic.Controls.TabPage tpOptions;
	/// <summary>
	/// 'Generate Java Beans' check box
	/// </summary>
	private System.Windows.Forms.CheckBox chkGenerateJavaBeans;
	/// <summary>
	/// 'Generate Tables' check box
	/// </summary>
	private System.Windows.Forms.CheckBox chkGenerateTables;
	/// <summary>
	/// 'Generate Object Types' check box
	/// </summary>
	private System.Windows.Forms.CheckBox chkGenerateObjectTypes;
	/// <summary>
	/// 'Public' check box
	/// </summary>
	private System.Windows.Forms.CheckBox chkPublic;
	/// <summary>
	///  The groupbox for the options
	/// </summary>
	private System.Windows.Forms.GroupBox gbOptions;
	// 'Force Register' check box
	private System.Windows.Forms.CheckBox chkForceRegister;
	/// <summary>
	///	Control y coordinate offset
	/// </summary>
	private int y;
	/// <summary>
	///	True if the panel is not visible
	/// </summary>
	private bool smaller;
	public OracleXmlSchemaEditor()
	{		
		// InitializeComponent must run first, because InitializeStrings and the lines below assign
		// to the controls it creates.
		InitializeComponent();			
		InitializeStrings();
		tpGeneral.Tag = OracleHelpKeywords.XmlSchemaGeneralKeyword;
		if (WinUtils.SystemHasLargeFonts)
			this.Scale(new SizeF(1.25f, 1.25f));
		tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(26);
		tpOptions.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(119);
		tpOptions.Tag = OracleHelpKeywords.XmlSchemaAdvancedKeyword;
		// When the window service is loaded, the designer's RichTextBox is swapped for an in-place
		// XML editor through ref txtText, so every later use of txtText reaches that editor.
		if (ServiceManager.IsServiceLoaded(typeof(IWindowService)))
		{
			ITextEditor text = (ITextEditor)ServiceManager.TextEditors.CreateEditor(
				"InplaceXmlEditor");
			MiscUtils.SubstituteControl(text, ref txtText, true);
			text.HelpKeyword = HelpKeyword;
		}
		objectCreated = EditorMessages.ObjectCreated();
		objectAltered = EditorMessages.ObjectAltered();
		tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(OnTabChanged);
	}
	private OracleXmlSchema Plugin
	{
		get { return (OracleXmlSchema)localObject; }
	}
	/// <summary>
	/// Returns the vertical gap between label1's bottom plus an 8 pixel margin and txtText's top.
	/// With the designer values, 112 - (0 + 16 + 8) = 88.
	/// </summary>
	private int ControlYOffset()
	{
		// The gap is computed once and cached in y. DisableEdition moves txtText, so a later
		// recomputation would give a different gap and EnableEdition could not restore the
		// original position.
		if (y == 0)
			y = txtText.Top - (label1.Top + label1.Height + 8);
		return y;
	}
	protected override void LoadToControls(DbObject dbObject)
	{
		base.LoadToControls(dbObject);
		txtURI.Text = "";
		// The Public box shows the inverse of Plugin.Local.
		chkPublic.Checked = !Plugin.Local;
		// The layout and enabled state are set before the text is loaded, so the read-only state
		// chosen later by OnControlChanged is not overwritten.
		if(dbObject.IsNotCreated)
			EnableEdition();
		else 
			DisableEdition();
		LoadOptions();
		txtText.Text = Plugin.SchemaText;
		// If the radio button to select is already checked, CheckedChanged would not fire.
		// OnControlChanged is then called directly so its side effects still happen.
		rbFile.Checked = false;
		// Existing schema text selects the Text source; otherwise the URL source is selected.
		if (txtText.Text != null && txtText.Text != string.Empty)
		{
			if (rbText.Checked)
				OnControlChanged(rbText, EventArgs.Empty);
			else
				rbText.Checked = true;
		}
		else if (rbURL.Checked)
			OnControlChanged(rbURL, EventArgs.Empty);
		else 
			rbURL.Checked = true;					
	}

	/// <summary>
	/// Loads the various options
	/// </summary>
	private void LoadOptions()
	{
		chkGenerateJavaBeans.Checked = Plugin.GenBeans;
		chkGenerateTables.Checked = Plugin.GenTables;
		chkGenerateObjectTypes.Checked = Plugin.GenTypes;
		chkForceRegister.Checked = Plugin.Force;
	}

	/// <summary>
	/// Disables the edition of the schema text control
	/// </summary>
	private void DisableEdition()
	{
		edName.Enabled = false;
		tpOptions.Enabled = false;
		chkPublic.Enabled = false;
		// txtText and label1 live inside pnLoadText, so they are hidden here and shown again on
		// the next line.
		foreach (Control ctrl in pnLoadText.Controls)
			ctrl.Enabled = ctrl.Visible = false;
		// The chained assignment sets all five targets to true, showing label1 and txtText again
		// with the editor read-only.
		txtText.Enabled = label1.Enabled = label1.Visible = txtText.Visible = 
			((ITextEditor)txtText).ReadOnly = true;
		label1.Text = EditorMessages.LoadedText();
		// The smaller flag keeps the move from being applied twice. txtText moves up and grows by
		// the offset into the space left by the hidden inputs, e.g. top 112 to 24 and height 81 to
		// 169.
		if (!smaller)
		{
			txtText.Height += ControlYOffset();
			txtText.Top -= ControlYOffset();
			smaller = true;
		}
	}

	/// <summary>
	/// Enables the edition of the schema text control
	/// </summary>
	private void EnableEdition()
	{			
		edName.Enabled = true;
		tpOptions.Enabled = true;
		chkPublic.Enabled = true;
		foreach (Control ctrl in pnLoadText.Controls)
			ctrl.Enabled = ctrl.Visible = true;
		label1.Enabled = label1.Visible = true;
		label1.Text = ResourceStrings.XmlSchemaEditorLoadFromLabel();
		// Reverses the DisableEdition move, and only if that move was made.
		if (smaller)
		{
			txtText.Height -= ControlYOffset();
			txtText.Top += ControlYOffset();
			smaller = false;
		}
	}

	protected override void OnResize(EventArgs e)
	{
		base.OnResize (e);
		// Guards against resize events raised before InitializeComponent has created the controls.
		if (txtFileName != null)
		{
			txtFileName.Width = txtURI.Width = edName.Width;
			btBrowse.Left = txtFileName.Width + txtFileName.Left + 8;
			chkPublic.Left = edName.Left + edName.Width + 8;
			gbOptions.Width = edName.Width + edName.Left - gbOptions.Left;
			// The options group box is kept at least 400 pixels wide.
			if (gbOptions.Width < 400)
				gbOptions.Width = 400;
		}
	}

	protected override void BeforeApplyChanges()
	{
		base.BeforeApplyChanges ();
		// && binds tighter than ||, so each source's input is checked only when that source is
		// selected. An empty input for the selected source aborts the apply.
		if (rbURL.Checked && txtURI.Text == string.Empty ||
			rbText.Checked && txtText.Text == string.Empty ||
			rbFile.Checked && txtFileName.Text == string.Empty)
			throw new DbToolsException(EditorMessages.MustContainText());
		// The whole file is read into SchemaText. For the URL source SchemaText is cleared, so
		// only Plugin.URI carries the schema.
		if (rbFile.Checked)
		{
			TextReader tr = null;
			try
			{
				tr = new StreamReader(txtFileName.Text);
				Plugin.SchemaText = tr.ReadToEnd();
			}
			finally
			{
				// The reader is closed even if opening or reading the file throws.
				if (tr != null)
					tr.Close();
			}
		}
		else if (rbText.Checked)
			Plugin.SchemaText = txtText.Text;
		else
			Plugin.SchemaText = string.Empty;
	}

	protected override void ExecuteApplyChanges(string text)
	{
		// With a URI set, the base class runs the command text as it is. Otherwise the schema text
		// travels as a CLOB parameter.
		if (Plugin.URI.Length > 0)
		{
			base.ExecuteApplyChanges (text);
			return;
		}
		Plugin.ConnectionSupport.Open();
		OracleConnection conn = (OracleConnection)(
			Plugin.ConnectionSupport.LockIDbConnection());
		bool fatal = false;
		OracleLob tempLob = null;
		try
		{
			tempLob = new OracleLob(conn, OracleDbType.CLob);
			// The text is UTF-8 encoded in two passes: one counts the bytes, the other fills a
			// buffer of exactly that size. flush=true leaves no pending encoder state.
			char[] chars = Plugin.SchemaText.ToCharArray();
			Encoder conv = Encoding.UTF8.GetEncoder();
			byte[] buffer = new byte[conv.GetByteCount(chars, 0, chars.Length, true)];
			conv.GetBytes(chars, 0, chars.Length, buffer, 0, true);
			tempLob.Write(buffer, 0, buffer.Length);
			tempLob.Flush();
			IDbCommandWrapper cmd = Plugin.ConnectionSupport.CreateCommand(text);
			cmd.Connection = conn;
			((OracleParameter)cmd.Parameters["XMLSchemaTextCLobPtr"]).Value = tempLob;
			// The command text is recorded in the output buffer and the SQL log before it is
			// executed.
			outputBuffer += cmd.CommandText + Environment.NewLine;
			QueryHelper.OutputTextToSqlLog(JallaRel.DbTools.Utils.SqlType.DataDefinitionQuery,cmd.CommandText);
			cmd.ExecuteNonQuery();
		}
		catch ( Exception e)
		{
			// The fatal flag tells UnlockIDbConnection whether the connection is unusable. The
			// exception is rethrown unchanged.
			fatal = Plugin.ConnectionSupport.IsFatalError(e);
			throw;
		}
		finally
		{
			// The temporary LOB is closed and the connection unlocked whether or not the command
			// succeeded.
			if (tempLob != null)
				tempLob.Close();
			Plugin.ConnectionSupport.UnlockIDbConnection(conn, fatal);
		}
	}

	protected override void AfterApplyChanges()
	{
		base.AfterApplyChanges ();
		// After a successful apply the object exists, so the editor switches to the read-only
		// layout and reloads the options from the object.
		DisableEdition();
		LoadOptions();
	}

	public ITextSearchProvider GetSearchTarget()
	{
		// Search is offered only on the General tab, where the text editor is shown.
		if (this.tabControl.SelectedTab != this.tpGeneral)
			return null;
		return (this.txtText as ITextSearchProvider).GetSearchTarget();
	}

	public ITextSearchProvider GetNextTarget()
	{
		return null;
	}

	public bool CanCopy
	{
		get
		{
			// Clipboard actions are reported as available only while the text editor has focus.
			// The text editor then decides for itself.
			return this.ActiveControl == txtText &&
				((IClipboardUser)(ITextEditor)txtText).CanCopy;
		}
	}

	public bool CanCut
	{
		get
		{
			return this.ActiveControl == txtText &&
				((IClipboardUser)(ITextEditor)txtText).CanCut;
		}
	}

	public bool CanPaste
	{
		get
		{
			return this.ActiveControl == txtText &&
				((IClipboardUser)(ITextEditor)txtText).CanPaste;
		}
	}

	public void Copy()
	{
		((IClipboardUser)(ITextEditor)txtText).Copy();
	}

	public void Cut()
	{
		((IClipboardUser)(ITextEditor)txtText).Cut();
	}

	public void Paste()
	{
		((IClipboardUser)(ITextEditor)txtText).Paste();			
	}

	public bool UseStatusBar
	{
		get { return tabControl.SelectedTab == tpGeneral; }
		// The setter ignores the value, since availability depends only on the selected tab.
		set {}
	}

	public void SetInfo()
	{
		// On any other tab, or when the editor cannot report status, the bar is reset to the ready
		// text.
		if (tabControl.SelectedTab == tpGeneral && txtText is IStatusBarUser)
			((IStatusBarUser)txtText).SetInfo();
		else
		{
			ServiceManager.StatusBar.Clear();
			ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
		}
	}

	#region Designer generated Code
	/// <summary>
	/// The designer starts with rbFile checked and txtURI disabled, which matches the File source's
	/// initial state.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.label1 = new System.Windows.Forms.Label();
		this.txtFileName = new System.Windows.Forms.TextBox();
		this.btBrowse = new System.Windows.Forms.Button();
		this.txtURI = new System.Windows.Forms.TextBox();
		this.pnLoadText = new System.Windows.Forms.Panel();
		this.rbURL = new System.Windows.Forms.RadioButton();
		this.rbText = new System.Windows.Forms.RadioButton();
		this.rbFile = new System.Windows.Forms.RadioButton();
		this.txtText = new System.Windows.Forms.RichTextBox();
		this.pnMinimalWidth = new System.Windows.Forms.Panel();
		this.pnMinimumHeight = new System.Windows.Forms.Panel();
		this.tpOptions = new Crownwood.DotNetMagic.Controls.TabPage();
		this.gbOptions = new System.Windows.Forms.GroupBox();
		this.chkForceRegister = new System.Windows.Forms.CheckBox();
		this.chkGenerateJavaBeans = new System.Windows.Forms.CheckBox();
		this.chkGenerateTables = new System.Windows.Forms.CheckBox();
		this.chkGenerateObjectTypes = new System.Windows.Forms.CheckBox();
		this.chkPublic = new System.Windows.Forms.CheckBox();
		this.tabControl.SuspendLayout();
		this.tpGeneral.SuspendLayout();
		this.pnLoadText.SuspendLayout();
		this.tpOptions.SuspendLayout();
		this.gbOptions.SuspendLayout();
		this.SuspendLayout();
		// 
		// tabControl
		// 
		this.tabControl.HideTabsMode = Crownwood.DotNetMagic.Controls.HideTabsModes.HideUsingLogic;
		this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
																						   this.tpOptions});
		// 
		// tpGeneral
		// 
		this.tpGeneral.Controls.Add(this.chkPublic);
		this.tpGeneral.Controls.Add(this.pnLoadText);
		this.tpGeneral.Controls.SetChildIndex(this.pnLoadText, 0);
		this.tpGeneral.Controls.SetChildIndex(this.chkPublic, 0);
		this.tpGeneral.Controls.SetChildIndex(this.lbName, 0);
		this.tpGeneral.Controls.SetChildIndex(this.edName, 0);
		this.tpGeneral.Controls.SetChildIndex(this.lbOwner, 0);
		this.tpGeneral.Controls.SetChildIndex(this.cbOwner, 0);
		this.tpGeneral.Location = new System.Drawing.Point(1, 30);
		this.tpGeneral.Name = "tpGeneral";
		this.tpGeneral.Size = new System.Drawing.Size(398, 269);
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
		// label1
		// 
		this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.label1.Location = new System.Drawing.Point(18, 0);
		this.label1.Name = "lbLoadFrom";
		this.label1.Size = new System.Drawing.Size(104, 16);
		this.label1.TabIndex = 0;
		// 
		// txtFileName
		// 
		this.txtFileName.Location = new System.Drawing.Point(96, 24);
		this.txtFileName.Name = "edFile";
		this.txtFileName.Size = new System.Drawing.Size(168, 21);
		this.txtFileName.TabIndex = 2;
		this.txtFileName.Text = "";
		this.txtFileName.TextChanged += new System.EventHandler(this.OnFileNameChanged);
		// 
		// btBrowse
		// 
		this.btBrowse.Anchor = System.Windows.Forms.AnchorStyles.Top;
		this.btBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btBrowse.Location = new System.Drawing.Point(256, 24);
		this.btBrowse.Name = "btFile";
		this.btBrowse.Size = new System.Drawing.Size(72, 22);
		this.btBrowse.TabIndex = 3;
		this.btBrowse.Click += new System.EventHandler(this.OnBrowseClick);
		// 
		// txtURI
		// 
		this.txtURI.Enabled = false;
		this.txtURI.Location = new System.Drawing.Point(96, 56);
		this.txtURI.Name = "edURL";
		this.txtURI.Size = new System.Drawing.Size(168, 21);
		this.txtURI.TabIndex = 5;
		this.txtURI.Text = "";
		this.txtURI.TextChanged += new System.EventHandler(this.OnURIChanged);
		// 
		// pnLoadText
		// 
		this.pnLoadText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right));
		this.pnLoadText.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.rbText,
																				 this.rbURL,
																				 this.rbFile,
																				 this.txtText,
																				 this.txtFileName,
																				 this.label1,
																				 this.txtURI,
																				 this.btBrowse});
		this.pnLoadText.Location = new System.Drawing.Point(0, 68);
		this.pnLoadText.Name = "pnLoadText";
		this.pnLoadText.Size = new System.Drawing.Size(398, 201);
		this.pnLoadText.TabIndex = 4;
		// 
		// rbURL
		// 
		this.rbURL.Location = new System.Drawing.Point(18, 56);
		this.rbURL.Name = "rbURL";
		this.rbURL.Size = new System.Drawing.Size(54, 16);
		this.rbURL.TabIndex = 4;
		this.rbURL.CheckedChanged += new System.EventHandler(this.OnControlChanged);
		this.rbURL.FlatStyle = System.Windows.Forms.FlatStyle.System;
		// 
		// rbText
		// 
		this.rbText.Location = new System.Drawing.Point(18, 88);
		this.rbText.Name = "rbText";
		this.rbText.Size = new System.Drawing.Size(96, 16);
		this.rbText.TabIndex = 6;
		this.rbText.CheckedChanged += new System.EventHandler(this.OnControlChanged);
		this.rbText.FlatStyle = System.Windows.Forms.FlatStyle.System;
		// 
		// rbFile
		// 
		this.rbFile.Checked = true;
		this.rbFile.Location = new System.Drawing.Point(18, 24);
		this.rbFile.Name = "rbFile";
		this.rbFile.Size = new System.Drawing.Size(56, 16);
		this.rbFile.TabIndex = 1;
		this.rbFile.TabStop = true;
		this.rbFile.CheckedChanged += new System.EventHandler(this.OnControlChanged);
		this.rbFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
		// 
		// txtText
		// 
		this.txtText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.txtText.BackColor = System.Drawing.SystemColors.Window;
		this.txtText.Cursor = System.Windows.Forms.Cursors.IBeam;
		this.txtText.Enabled = true;
		this.txtText.Location = new System.Drawing.Point(8, 112);
		this.txtText.Name = "edText";
		this.txtText.Size = new System.Drawing.Size(382, 81);
		this.txtText.TabIndex = 7;
		this.txtText.Text = "";
		// 
		// pnMinimalWidth
		// 
		this.pnMinimalWidth.Location = new System.Drawing.Point(8, 48);
		this.pnMinimalWidth.Name = "pnMinimalWidth";
		this.pnMinimalWidth.Size = new System.Drawing.Size(392, 8);
		this.pnMinimalWidth.TabIndex = 5;
		// 
		// pnMinimumHeight
		// 
		this.pnMinimumHeight.Location = new System.Drawing.Point(368, 8);
		this.pnMinimumHeight.Name = "pnMinimuHeight";
		this.pnMinimumHeight.Size = new System.Drawing.Size(8, 282);
		this.pnMinimumHeight.TabIndex = 6;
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
		this.gbOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
																				this.chkForceRegister,
																				this.chkGenerateJavaBeans,
																				this.chkGenerateTables,
																				this.chkGenerateObjectTypes});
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
		this.chkForceRegister.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
		this.chkForceRegister.FlatStyle = System.Windows.Forms.FlatStyle.System;
		// 
		// chkGenerateJavaBeans
		// 
		this.chkGenerateJavaBeans.Location = new System.Drawing.Point(24, 88);
		this.chkGenerateJavaBeans.Name = "chkGenerateJavaBeans";
		this.chkGenerateJavaBeans.Size = new System.Drawing.Size(300, 17);
		this.chkGenerateJavaBeans.TabIndex = 2;
		this.chkGenerateJavaBeans.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
		this.chkGenerateJavaBeans.FlatStyle = System.Windows.Forms.FlatStyle.System;
		// 
		// chkGenerateTables
		// 
		this.chkGenerateTables.Location = new System.Drawing.Point(24, 56);
		this.chkGenerateTables.Name = "chkGenerateTables";
		this.chkGenerateTables.Size = new System.Drawing.Size(300, 17);
		this.chkGenerateTables.TabIndex = 1;
		this.chkGenerateTables.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
		this.chkGenerateTables.FlatStyle = System.Windows.Forms.FlatStyle.System;
		// 
		// chkGenerateObjectTypes
		// 
		this.chkGenerateObjectTypes.Location = new System.Drawing.Point(24, 24);
		this.chkGenerateObjectTypes.Name = "chkGenerateObjectTypes";
		this.chkGenerateObjectTypes.Size = new System.Drawing.Size(300, 17);
		this.chkGenerateObjectTypes.TabIndex = 0;
		this.chkGenerateObjectTypes.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
		this.chkGenerateObjectTypes.FlatStyle = System.Windows.Forms.FlatStyle.System;
		// 
		// chkPublic
		// 
		this.chkPublic.Anchor = System.Windows.Forms.AnchorStyles.Top;
		this.chkPublic.Location = new System.Drawing.Point(256, 8);
		this.chkPublic.Name = "chkPublic";
		this.chkPublic.Size = new System.Drawing.Size(85, 24);
		this.chkPublic.TabIndex = 5;
		this.chkPublic.CheckedChanged += new System.EventHandler(this.OnDbObjectChanged);
		this.chkPublic.FlatStyle = System.Windows.Forms.FlatStyle.System;
		// 
		// OracleXmlSchemaEditor
		// 
		this.Controls.Add(this.pnMinimalWidth);
		this.Controls.Add(this.pnMinimumHeight);
		this.Name = "OracleXmlSchemaEditor";
		this.Loading = false;
		this.Controls.SetChildIndex(this.pnMinimumHeight, 0);
		this.Controls.SetChildIndex(this.pnMinimalWidth, 0);
		this.Controls.SetChildIndex(this.tabControl, 0);
		this.tpGeneral.ResumeLayout(false);
		this.pnLoadText.ResumeLayout(false);
		this.tpOptions.ResumeLayout(false);
		this.gbOptions.ResumeLayout(false);
		this.tabControl.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	#endregion Designer generated Code
	/// <summary>
	/// Initializes all the strings
	/// </summary>
	private void InitializeStrings()
	{
		tpOptions.ToolTip = ResourceStrings.XmlSchemaEditorOptionsTabToolTip();
		label1.Text = ResourceStrings.XmlSchemaEditorLoadFromLabel();
		btBrowse.Text = ResourceStrings.XmlSchemaEditorFileButton();
		rbURL.Text = ResourceStrings.XmlSchemaEditorUrlRadio();
		rbText.Text = ResourceStrings.XmlSchemaEditorTextRadio();
		rbFile.Text = ResourceStrings.XmlSchemaEditorFileRadio();
		tpOptions.Title = ResourceStrings.XmlSchemaEditorOptionsTabTitle();
		gbOptions.Text = ResourceStrings.XmlSchemaEditorOptionsGroup();
		chkForceRegister.Text = ResourceStrings.XmlSchemaEditorForceRegisterCheck();
		chkGenerateJavaBeans.Text = ResourceStrings.XmlSchemaEditorGenerateJavaBeansCheck();
		chkGenerateTables.Text = ResourceStrings.XmlSchemaEditorGenerateTablesCheck();
		chkGenerateObjectTypes.Text = ResourceStrings.XmlSchemaEditorGenerateObjectTypesCheck();
		chkPublic.Text = ResourceStrings.XmlSchemaEditorPublicCheck();
	}

	/// <summary>
	/// Opens a file browser
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnBrowseClick(Object sender, EventArgs e)
	{
		string dir = txtFileName.Text;
		// The validation result decides whether the dialog opens with the typed file preselected
		// or starts in the typed folder.
		ValidatePathResult path = FileUtils.ValidatePath(ref dir, string.Empty, 
			ValidatePathOptions.Direction);
		OpenFileDialog dlg = new OpenFileDialog();
		if (path == ValidatePathResult.Ok)
			dlg.FileName = dir;
		else if (path == ValidatePathResult.DirectoryNotExists)
			dlg.InitialDirectory = dir;
		dlg.CheckFileExists = true;
		dlg.Multiselect = false;
		dlg.RestoreDirectory = true;
		dlg.Filter = string.Format("{0}|{1}", EditorMessages.XmlSchemaFileFilter(), 
			JallaRel.DbTools.GlossaryRes.AnyFileFilter);
		if (dlg.ShowDialog(this) == DialogResult.OK)
		{
			txtFileName.Text = dlg.FileName;
			// Assigning Text from code clears Modified, so it is set again to mark the file name
			// as a user change.
			txtFileName.Modified = true;
		}
	}

	/// <summary>
	/// Called when a source radiobutton changes, enables or disables controls
	/// </summary>
	/// <param name="sender">A radiobutton</param>
	/// <param name="e">Empty</param>
	private void OnControlChanged(Object sender, EventArgs e)
	{
		RadioButton btn = sender as RadioButton;
		// Each switch raises CheckedChanged on both buttons. The unchecking one is ignored, so the
		// switch is handled once.
		if (btn == null || !btn.Checked)
			return;
		((ITextEditor)txtText).ReadOnly = (btn != rbText || !GetDbObject().IsNotCreated);
		txtURI.Enabled = (btn == rbURL);
		// Clearing URI for the other sources makes ExecuteApplyChanges take the CLOB path.
		if (!txtURI.Enabled)
			Plugin.URI = string.Empty;
		else
			Plugin.URI = txtURI.Text;
		txtFileName.Enabled = btBrowse.Enabled = (btn == rbFile);
		// While loading, control updates do not count as user changes.
		if (!loading)
			OnDbObjectChanged();
	}

	/// <summary>
	/// Called when the file name has changed
	/// </summary>
	/// <param name="sender">txtFileName</param>
	/// <param name="e">Empty</param>
	private void OnFileNameChanged(Object sender, EventArgs e)
	{
		OnDbObjectChanged();
	}

	/// <summary>
	/// Called when a URL has changed
	/// </summary>
	/// <param name="sender">txtURI</param>
	/// <param name="e">Empty</param>
	private void OnURIChanged(Object sender, EventArgs e)
	{
		if (!loading)
		{
			OnDbObjectChanged();
			// Plugin.URI follows the typed URL on each edit made after loading.
			Plugin.URI = txtURI.Text;
		}
	}

	/// <summary>
	/// Whenever one the options are changed
	/// </summary>
	/// <param name="sender">A check box</param>
	/// <param name="e">Empty</param>
	private void OnOptionChanged(Object sender, EventArgs e)
	{
		if (loading)
			return;
		// All four options are copied together, whichever box raised the event.
		Plugin.GenBeans = chkGenerateJavaBeans.Checked;
		Plugin.GenTables = chkGenerateTables.Checked;
		Plugin.GenTypes = chkGenerateObjectTypes.Checked;
		Plugin.Force = chkForceRegister.Checked;
		OnDbObjectChanged();
	}

	/// <summary>
	/// Called when 'Public' changed
	/// </summary>
	/// <param name="sender">A check box</param>
	/// <param name="e">Empty</param>
	private void OnDbObjectChanged(Object sender, EventArgs e)
	{
		if (!loading)
		{
			OnDbObjectChanged();
			// Public checked means the schema is not local.
			Plugin.Local = !chkPublic.Checked;
		}
	}

	private void OnTabChanged(Crownwood.DotNetMagic.Controls.TabControl sender, 
		Crownwood.DotNetMagic.Controls.TabPage oldPage, 
		Crownwood.DotNetMagic.Controls.TabPage newPage)
	{
		// Switching tabs changes which part of the editor owns the status bar, so the status bar
		// is refreshed.
		if (!loading)
			SetInfo();						
	}
}
