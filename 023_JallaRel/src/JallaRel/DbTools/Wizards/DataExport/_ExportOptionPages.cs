using System;
namespace JallaRel.DbTools.Wizards.DataExport
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.IO;
	using System.Windows.Forms;
	using System.Xml;

	using JallaRel.DbTools.Controls;
	using JallaRel.DbTools.Utils;

	/// <summary>
	/// 	<para>
	/// Represents a page in a DataExportWizard component that specifies parameters 
	/// for exporting data using the Text format.</para>
	/// </summary>
	public class TextOptionsPage : ScalableControl, IWizardPage
	{
		#region Controls

		private TextBox edHeader;
		private TextBox edFooter;
		private GroupBox gbSeparators;
		private RadioButton btTab;
		private RadioButton btWhitespace;
		private RadioButton btOther;
		private TextBox edSeparator;
		private CheckBox chkAlignColumns;
		private CheckBox chkQuote;
		private Label lbStart;
		private Label lbEnd;

		#endregion

		private DataExportWizard _wizard;

		#region Events

		/// <summary>
		/// <para>Raised when the value of the CanContinue property is changed.</para>
		/// </summary>
		public event System.EventHandler CanContinueChanged;

		/// <summary>
		/// <para>Raised when a value needs to be saved immediately, rather then when Save() is called.</para>
		/// </summary>
		public event System.EventHandler ImmediateChanges;

		#endregion

		#region Public Constructors

		/// <summary>
		/// <para>Initializes a new instance of the TextOptionsPage class.</para>
		/// </summary>
		public TextOptionsPage()
		{
			InitializeComponent();

			this.InitializeUI();
		}
		
		#endregion

		#region Public Properties
		
		/// <summary>
		/// <para>Gets the name of the page.</para>
		/// </summary>
		/// <value>
		/// <para>A String object whose value specifies the name of the page.</para>
		/// </value>
		public string Caption 
		{
			get { return SR.TextOptionsPage_Caption; }
		}
				
		/// <summary>
		/// <para>Gets the page text.</para>
		/// </summary>
		/// <value>
		/// <para>A String object whose value specifies the text to be displayed on the page.</para>
		/// </value>
		public string Description 
		{
			get { return SR.TextOptionsPage_Description; }
		}

		/// <summary>
		/// <para>Gets the name of the help keyword associated with the wizard control.</para>
		/// </summary>
		/// <value>
		/// <para>A String object that contains the name of the help keyword associated 
		/// with the wizard control.</para>
		/// </value>
		public string HelpKeyword 
		{
			get { return CommonHelpKeywords.ExportTxtOptionsPage ; }
		}
		
		/// <summary>
		/// <para>Gets a value indicating whether the wizard can continue to the next page.</para>
		/// </summary>
		/// <value>
		/// <para>A Boolean object whose value specifies whether the wizard can continue to the next page.</para>
		/// </value>
		public bool CanContinue 
		{
			get { return true; }
		}
		
		#endregion

		#region Public Methods

		/// <summary>
		/// 	<para>
		/// Loads the wizard state.</para>
		/// </summary>
		/// <param name="wizard">
		/// 	<para>
		/// A reference to the JallaRel.DbTools.Wizards.IWizard implementation.</para>
		/// </param>
		public void LoadState(IWizard wizard)
		{
			// Assumes the wizard is a DataExportWizard; the event handlers below use _wizard, so
			// they fail if a control changes before this runs.
			_wizard = wizard as DataExportWizard;
			
			edHeader.Text   = _wizard.Options.BeginString;
			edFooter.Text   = _wizard.Options.EndString;
			// A tab or a single space selects its own button; any other separator, including an
			// empty one, selects Other and goes into the text box. Checking Other copies the old
			// text box text into the options, so the separator is kept in locSeparator first.
			string locSeparator = _wizard.Options.Separator;
			if (locSeparator == "\t")
				this.btTab.Checked = true;
			else if (locSeparator == " ")
				this.btWhitespace.Checked = true;
			else
			{
				this.btOther.Checked = true;
				this.edSeparator.Text = locSeparator;
			}
			this.chkAlignColumns.Checked = _wizard.Options.AlignColumnWidth;
			this.chkQuote.Checked = _wizard.Options.QuoteData;
		}
		
		/// <summary>
		/// 	<para>
		/// Saves the wizard state.</para>
		/// </summary>
		/// <param name="wizard">
		/// 	<para>
		/// A reference to the JallaRel.DbTools.Wizards.IWizard implementation.</para>
		/// </param>
		public void SaveState(IWizard wizard)
		{
		}

		/// <summary>
		/// 	<para>
		/// Loads the wizard settings previously saved to an Extensible Markup Language (XML) file.</para>
		/// </summary>
		/// <param name="reader">
		/// 	<para>
		/// An instance of the XmlTextReader class, which represents a reader that provides 
		/// fast, noncached forward-only access to Extensible Markup Language (XML) data.</para>
		/// </param>
		public void LoadFromXml(XmlTextReader reader)
		{
			// Reads the next node of the shared reader, so this element must come third in the
			// saved order.
			if (!reader.Read() || reader.Name != "TextOptions")
				throw new ArgumentException ("Third subitem of the Root must be 'TextOptions'");
			// Missing attributes give null; "align" and "quote" must hold text bool.Parse accepts,
			// otherwise loading throws.
			edHeader.Text = reader.GetAttribute("start");
			edFooter.Text = reader.GetAttribute("end");
			string locSeparator = reader.GetAttribute("separator");
			if (locSeparator == " ")
				btWhitespace.Checked = true;
			else if (locSeparator == "\t")
				btTab.Checked = true;
			else	// other
			{
				btOther.Checked = true;
				edSeparator.Text = locSeparator;
			}
			chkAlignColumns.Checked = bool.Parse(reader.GetAttribute("align"));
			chkQuote.Checked = bool.Parse(reader.GetAttribute("quote"));
		}
		
		/// <summary>
		/// 	<para>
		/// Saves the wizard settings to an Extensible Markup Language (XML) file.</para>
		/// </summary>
		/// <param name="writer">
		/// 	<para>
		/// An instance of the XmlTextWriter class, that provides fast, non-cached, forward-only 
		/// way of generating streams or files containing XML data that conforms to the W3C's 
		/// Extensible Markup Language (XML) 1.0 specification and the Namespaces in XML recommendation.</para>
		/// </param>
		public void SaveToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement  ("TextOptions");
			writer.WriteAttributeString("start",_wizard.Options.BeginString);
			writer.WriteAttributeString("end",_wizard.Options.EndString);
			writer.WriteAttributeString("separator",_wizard.Options.Separator);
			writer.WriteAttributeString("align",_wizard.Options.AlignColumnWidth.ToString());
			writer.WriteAttributeString("quote",_wizard.Options.QuoteData.ToString());
			writer.WriteEndElement();
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// <para>Raises the CanContinueChanged event.</para>
		/// </summary>
		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (CanContinueChanged != null)
				CanContinueChanged(this, e);
		}
		
		/// <summary>
		/// <para>Raises the ImmediateChanges event.</para>
		/// </summary>
		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (ImmediateChanges != null)
			ImmediateChanges(this, e);
		}
		#endregion

		#region Private Methods

		private void InitializeComponent()
		{
			this.edHeader = new TextBox();
			this.edFooter = new TextBox();
			this.gbSeparators = new GroupBox();
			this.edSeparator = new TextBox();
			this.btOther = new RadioButton();
			this.btWhitespace = new RadioButton();
			this.btTab = new RadioButton();
			this.chkAlignColumns = new CheckBox();
			this.chkQuote = new CheckBox();
			this.lbStart = new Label();
			this.lbEnd = new Label();
			this.gbSeparators.SuspendLayout();
			this.SuspendLayout();
			// 
			// edHeader
			// 
			this.edHeader.Location = new Point(24, 42);
			this.edHeader.Name = "edHeader";
			this.edHeader.Size = new Size(209, 21);
			this.edHeader.TabIndex = 1;
			this.edHeader.Text = "";
			this.edHeader.TextChanged += new EventHandler(this.edTextOption_TextChanged);
			// 
			// edFooter
			// 
			this.edFooter.Location = new Point(24, 96);
			this.edFooter.Name = "edFooter";
			this.edFooter.Size = new Size(209, 21);
			this.edFooter.TabIndex = 3;
			this.edFooter.Text = "";
			this.edFooter.TextChanged += new EventHandler(this.edTextOption_TextChanged);
			// 
			// gbSeparators
			// 
			this.gbSeparators.Controls.AddRange(new Control[] {
				this.edSeparator,
				this.btOther,
				this.btWhitespace,
				this.btTab});
			this.gbSeparators.FlatStyle = FlatStyle.System;
			this.gbSeparators.Location = new Point(264, 25);
			this.gbSeparators.Name = "gbSeparators";
			this.gbSeparators.Size = new Size(213, 94);
			this.gbSeparators.TabIndex = 4;
			this.gbSeparators.TabStop = false;
			// 
			// edSeparator
			// 
			this.edSeparator.Location = new Point(80, 57);
			this.edSeparator.Name = "edSeparator";
			this.edSeparator.Size = new Size(81, 21);
			this.edSeparator.TabIndex = 8;
			this.edSeparator.Text = "";
			this.edSeparator.TextChanged += new EventHandler(this.edSeparator_TextChanged);
			// 
			// btOther
			// 
			this.btOther.FlatStyle = FlatStyle.System;
			this.btOther.Location = new Point(16, 56);
			this.btOther.Name = "btOther";
			this.btOther.Size = new Size(63, 24);
			this.btOther.TabIndex = 7;
			this.btOther.TabStop = true;
			this.btOther.CheckedChanged += new EventHandler(this.btOther_CheckedChanged);
			// 
			// btWhitespace
			// 
			this.btWhitespace.FlatStyle = FlatStyle.System;
			this.btWhitespace.Location = new Point(112, 24);
			this.btWhitespace.Name = "btWhitespace";
			this.btWhitespace.Size = new Size(95, 24);
			this.btWhitespace.TabIndex = 6;
			this.btWhitespace.TabStop = true;
			this.btWhitespace.CheckedChanged += new EventHandler(this.btOther_CheckedChanged);
			// 
			// btTab
			// 
			this.btTab.FlatStyle = FlatStyle.System;
			this.btTab.Location = new Point(16, 24);
			this.btTab.Name = "btTab";
			this.btTab.Size = new Size(88, 24);
			this.btTab.TabIndex = 5;
			this.btTab.TabStop = true;
			this.btTab.CheckedChanged += new EventHandler(this.btOther_CheckedChanged);
			// 
			// chkAlignColumns
			// 
			this.chkAlignColumns.FlatStyle = FlatStyle.System;
			this.chkAlignColumns.Location = new Point(24, 152);
			this.chkAlignColumns.Name = "chkAlignColumns";
			this.chkAlignColumns.Size = new Size(145, 24);
			this.chkAlignColumns.TabIndex = 9;
			this.chkAlignColumns.CheckedChanged += new EventHandler(this.OnCheckBoxClick);
			// 
			// chkQuote
			// 
			this.chkQuote.FlatStyle = FlatStyle.System;
			this.chkQuote.Location = new Point(24, 184);
			this.chkQuote.Name = "chkQuote";
			this.chkQuote.TabIndex = 10;
			this.chkQuote.CheckedChanged += new EventHandler(this.OnCheckBoxClick);
			// 
			// lbStart
			// 
			this.lbStart.AutoSize = true;
			this.lbStart.FlatStyle = FlatStyle.System;
			this.lbStart.Location = new Point(24, 25);
			this.lbStart.Name = "lbStart";
			this.lbStart.Size = new Size(79, 14);
			this.lbStart.TabIndex = 0;
			// 
			// lbEnd
			// 
			this.lbEnd.AutoSize = true;
			this.lbEnd.FlatStyle = FlatStyle.System;
			this.lbEnd.Location = new Point(24, 79);
			this.lbEnd.Name = "lbEnd";
			this.lbEnd.Size = new Size(74, 14);
			this.lbEnd.TabIndex = 2;
			// 
			// TextOptionsPage
			// 
			this.Controls.AddRange(new Control[] {
				this.chkQuote,
				this.chkAlignColumns,
				this.gbSeparators,
				this.edHeader,
				this.lbStart,
				this.edFooter,
				this.lbEnd});
			this.Location = new Point(0, 72);
			this.Name = "TextOptionsPage";
			this.Size = new Size(495, 268);
			this.gbSeparators.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Shared by all three separator buttons; Other enables its text box and takes its current
		/// text as the separator.
		/// </summary>
		private void btOther_CheckedChanged(object sender, EventArgs e)
		{
			edSeparator.Enabled = btOther.Checked;
			if (btTab.Checked)
				_wizard.Options.Separator ="\t";
			else if (btWhitespace.Checked)
				_wizard.Options.Separator = " ";
			else
				_wizard.Options.Separator = edSeparator.Text;
		}

		/// <summary>
		/// Typing updates the separator even when Tab or Space is checked; selecting such a button
		/// again resets it.
		/// </summary>
		private void edSeparator_TextChanged(object sender, EventArgs e)
		{
			_wizard.Options.Separator = edSeparator.Text;
		}

		/// <summary>
		/// Shared by header and footer boxes; any sender other than edHeader is taken as the
		/// footer.
		/// </summary>
		private void edTextOption_TextChanged(object sender, EventArgs e)
		{
			if (sender == edHeader)
				_wizard.Options.BeginString = edHeader.Text;
			else
				_wizard.Options.EndString = edFooter.Text;
		}

		/// <summary>
		/// Shared by both check boxes; any sender other than chkAlignColumns is taken as the quote
		/// box.
		/// </summary>
		private void OnCheckBoxClick(object sender, EventArgs e)
		{
			if (sender == chkAlignColumns)
				_wizard.Options.AlignColumnWidth = chkAlignColumns.Checked;
			else
				_wizard.Options.QuoteData = chkQuote.Checked;
		}

		private void InitializeUI()
		{
			this.gbSeparators.Text = WizardsRes.TextOptionsPage_gbSeparatorsText;
			this.btOther.Text = WizardsRes.TextOptionsPage_btOtherText;
			this.btWhitespace.Text = WizardsRes.TextOptionsPage_btWhitespaceText;
			this.btTab.Text = WizardsRes.TextOptionsPage_btTabText;
			this.chkAlignColumns.Text = WizardsRes.TextOptionsPage_chkAlignColumnsText;
			this.chkQuote.Text = WizardsRes.TextOptionsPage_chkQuoteText;
			this.lbStart.Text = WizardsRes.TextOptionsPage_lbStartText;
			this.lbEnd.Text = WizardsRes.TextOptionsPage_lbEndText;
		}
		#endregion
	}
}
namespace JallaRel.DbTools.Wizards.DataExport
{
	using Microsoft.Win32;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Xml;

	using JallaRel.DbTools.Controls;
	using JallaRel.DbTools.Utils;

	/// <summary>
	/// 	<para>
	/// Represents a page in a DataExportWizard component that specifies parameters 
	/// for exporting data using the Excel format.</para>
	/// </summary>
	public class ExcelOptionsPage : ExportOptionsControl, IWizardPage
	{
		#region Events

		/// <summary>
		/// <para>Raised when the value of the CanContinue property is changed.</para>
		/// </summary>
		public event System.EventHandler CanContinueChanged;

		/// <summary>
		/// <para>Raised when a value needs to be saved immediately, rather then when Save() is called.</para>
		/// </summary>
		public event System.EventHandler ImmediateChanges;

		#endregion

		#region Public Properties
		
		/// <summary>
		/// <para>Gets the name of the page.</para>
		/// </summary>
		/// <value>
		/// <para>A String object whose value specifies the name of the page.</para>
		/// </value>
		public string Caption 
		{
 			get { return SR.ExcelOptionsPage_Caption; }
		}
		
		/// <summary>
		/// <para>Gets the page text.</para>
		/// </summary>
		/// <value>
		/// <para>A String object whose value specifies the text to be displayed on the page.</para>
		/// </value>
		public string Description 
		{
			get { return SR.ExcelOptionsPage_Description; }
		}

		/// <summary>
		/// <para>Gets the name of the help keyword associated with the wizard control.</para>
		/// </summary>
		/// <value>
		/// <para>A String object that contains the name of the help keyword associated 
		/// with the wizard control.</para>
		/// </value>
		public string HelpKeyword
		{
			get { return CommonHelpKeywords.ExportXlsOptionsPage; }
		}

		/// <summary>
		/// <para>Gets a value indicating whether the wizard can continue to the next page.</para>
		/// </summary>
		/// <value>
		/// <para>A Boolean object whose value specifies whether the wizard can continue to the next page.</para>
		/// </value>
		public bool CanContinue 
		{
			get { return true; }
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// 	<para>
		/// Loads the wizard state.</para>
		/// </summary>
		/// <param name="wizard">
		/// 	<para>
		/// A reference to the JallaRel.DbTools.Wizards.IWizard implementation.</para>
		/// </param>
		public void LoadState(IWizard wizard)
		{
			DataExportWizard dataWizard = wizard as DataExportWizard;
			if(dataWizard == null)
				return;

			// Styles are built only on first entry; later visits keep the list and the user's
			// current selection.
			if (this.styles == null)
			{
				this.styles = new ExportStyles(dataWizard.ExportView);
				this.edStyles.Items.AddRange(this.styles.GetNames());
				// Assumes GetNames returns at least one name; an empty list makes index 0 throw.
				this.edStyles.SelectedIndex = 0;
			}
		}
		
		/// <summary>
		/// 	<para>
		/// Saves the wizard state.</para>
		/// </summary>
		/// <param name="wizard">
		/// 	<para>
		/// A reference to the JallaRel.DbTools.Wizards.IWizard implementation.</para>
		/// </param>
		public void SaveState(IWizard wizard)
		{
			// Throws if the page is saved before LoadState created the styles.
			this.styles.SyncBorderStyles();
		}

		/// <summary>
		/// 	<para>
		/// Loads the wizard settings previously saved to an Extensible Markup Language (XML) file.</para>
		/// </summary>
		/// <param name="reader">
		/// 	<para>
		/// An instance of the XmlTextReader class, which represents a reader that provides 
		/// fast, noncached forward-only access to Extensible Markup Language (XML) data.</para>
		/// </param>
		public void LoadFromXml(XmlTextReader reader)
		{
			// Requires LoadState to have run first, since styles stays null until then.
			styles.LoadFromXml(reader);
			// Reloading returns the selection to the first style and refreshes the editor for it.
			edStyles.SelectedIndex = 0;
			UpdateStyle();
		}
		
		/// <summary>
		/// 	<para>
		/// Saves the wizard settings to an Extensible Markup Language (XML) file.</para>
		/// </summary>
		/// <param name="writer">
		/// 	<para>
		/// An instance of the XmlTextWriter class, that provides fast, non-cached, forward-only 
		/// way of generating streams or files containing XML data that conforms to the W3C's 
		/// Extensible Markup Language (XML) 1.0 specification and the Namespaces in XML recommendation.</para>
		/// </param>
		public void SaveToXml(XmlTextWriter writer)
		{
			this.styles.WriteXml(writer);
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// <para>Raises the CanContinueChanged event.</para>
		/// </summary>
		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (CanContinueChanged != null)
				CanContinueChanged(this, e);
		}
		
		/// <summary>
		/// <para>Raises the ImmediateChanges event.</para>
		/// </summary>
		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (ImmediateChanges != null)
				ImmediateChanges(this, e);
		}
		#endregion
	}
}
namespace JallaRel.DbTools.Wizards.DataExport
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;

	using JallaRel.DbTools.Controls;
	using JallaRel.DbTools.Utils;
	using System.Xml;

	/// <summary>
	///	<para>
	/// Represents a page in a DataExportWizard component that specifies the name and the type of a file 
	/// to save the exported data and, if Excel format is specified, the Microsoft Excel formatting 
	/// template to be used.</para>
	/// </summary>
	public class FileFormatPage : ScalableControl, IWizardPage
	{
		#region Controls

		private RadioButton btHtml;
		private RadioButton btXml;
		private RadioButton btText;
		private RadioButton btExcel;
		private Label lbPath;
		private Label lbTemplate;
		private Button btDestFile;
		private TextBox edDestFile;
		private TextBox edTempFile;
		private Button btTempFile;

		#endregion

		#region Events

		/// <summary>
		/// <para>Raised when the value of the CanContinue property is changed.</para>
		/// </summary>
		public event System.EventHandler CanContinueChanged;

		/// <summary>
		/// <para>Raised when a value needs to be saved immediately, rather then when Save() is called.</para>
		/// </summary>
		public event System.EventHandler ImmediateChanges;

		#endregion

		#region Fields

		private bool tempIsLoading = false;
		private bool isUpdaingName = false;

		#endregion

		#region Constructors

		/// <summary>
		/// <para>Initializes a new instance of the FileFormatPage class.</para>
		/// </summary>
		public FileFormatPage()
		{
			InitializeComponent();
			
			this.InitializeUI();
		}
		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// <para>Gets the name of the page.</para>
		/// </summary>
		/// <value>
		/// <para>A String object whose value specifies the name of the page.</para>
		/// </value>
		public string Caption 
		{
			get { return SR.FileFormatPage_Caption; }
		}
				
		/// <summary>
		/// <para>Gets the page text.</para>
		/// </summary>
		/// <value>
		/// <para>A String object whose value specifies the text to be displayed on the page.</para>
		/// </value>
		public string Description 
		{
			get { return SR.FileFormatPage_Description; }
		}

		/// <summary>
		/// <para>Gets the name of the help keyword associated with the wizard control.</para>
		/// </summary>
		/// <value>
		/// <para>A String object that contains the name of the help keyword associated 
		/// with the wizard control.</para>
		/// </value>
		public string HelpKeyword 
		{
			get { return CommonHelpKeywords.ExportFileFormatPage; }
		}

		/// <summary>
		/// <para>Gets a value indicating whether the wizard can continue to the next page.</para>
		/// </summary>
		/// <value>
		/// <para>A Boolean object whose value specifies whether the wizard can continue to the next page.</para>
		/// </value>
		public bool CanContinue 
		{
			get {return canContinue; }
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// <para>Raises the CanContinueChanged event.</para>
		/// </summary>
		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (CanContinueChanged != null)
				CanContinueChanged(this, e);
		}
		
		/// <summary>
		/// <para>Raises the ImmediateChanges event.</para>
		/// </summary>
		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (ImmediateChanges != null)
				ImmediateChanges(this, e);
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// 	<para>
		/// Loads the wizard state.</para>
		/// </summary>
		/// <param name="wizard">
		/// 	<para>
		/// A reference to the JallaRel.DbTools.Wizards.IWizard implementation.</para>
		/// </param>
		public void LoadState(IWizard wizard)
		{
			// Assumes the wizard is a DataExportWizard; any other wizard makes exportWizard null
			// and the next line throws.
			DataExportWizard exportWizard = wizard as DataExportWizard;
		
			// Any format other than XML, Text or Excel, HTML included, selects the HTML button.
			if (exportWizard.Options.Format == ExportFormat.XML)
				this.btXml.Checked = true;
			else if (exportWizard.Options.Format == ExportFormat.Text)
				this.btText.Checked = true;
			else if (exportWizard.Options.Format == ExportFormat.Excel)
				this.btExcel.Checked = true;
			else	
				this.btHtml.Checked = true;
			
			// Restore the overwrite flag after setting the format but before setting the file
			// name, because the text change handler clears the flag and the format change handler
			// rewrites the name.
			this.isUpdaingName		= exportWizard.Options.CanRewrite;
			
			// Setting the text raises edDestFile_TextChanged, which resets isUpdaingName to false
			// and updates CanContinue, so the value restored just above does not survive here.
			this.edDestFile.Text    = exportWizard.Options.FileName;

			exportWizard.ChangeSequence = true;
		}
		
		/// <summary>
		/// 	<para>
		/// Saves the wizard state.</para>
		/// </summary>
		/// <param name="wizard">
		/// 	<para>
		/// A reference to the JallaRel.DbTools.Wizards.IWizard implementation.</para>
		/// </param>
		public void SaveState(IWizard wizard)
		{
			DataExportWizard exportWizard = wizard as DataExportWizard;
			if (exportWizard == null) return;
	
			exportWizard.Options.FileName	= edDestFile.Text;
			exportWizard.Options.CanRewrite	= this.isUpdaingName;
			exportWizard.Options.Format		= this.CurrentFormat;
											
			// tempIsLoading guards against loading the template again while LoadTemplate is still
			// running, in case it triggers SaveState in turn.
			if (!this.tempIsLoading && this.edTempFile.Text != string.Empty)
			{
				try
				{
					this.tempIsLoading = true;
					wizard.LoadTemplate(this.edTempFile.Text);
				}
				catch (Exception e)
				{
					// Errors already raised as DbToolsException pass through unchanged; any other
					// error is wrapped with the "template not loaded" text prepended.
					if (e is DbToolsException)
						throw;
					Exception ex = new Exception(SR.ExportWizard_TemplateNotLoaded + Environment.NewLine + e.Message, e);
					DbToolsException exc = new DbToolsException(ex.Message, ex);
					throw exc;
				}
				finally
				{
					// Cleared in finally so a failed load does not block later template loads.
					tempIsLoading = false;
				}
			}
		}

		/// <summary>
		/// 	<para>
		/// Loads the wizard settings previously saved to an Extensible Markup Language (XML) file.</para>
		/// </summary>
		/// <param name="reader">
		/// 	<para>
		/// An instance of the XmlTextReader class, which represents a reader that provides 
		/// fast, noncached forward-only access to Extensible Markup Language (XML) data.</para>
		/// </param>
		public void LoadFromXml(XmlTextReader reader)
		{
			// Consumes the next node from the shared reader, so pages must load in the same order
			// they were saved; this element comes first.
			if (!reader.Read() || reader.Name != "ExportFormat")
				throw new ArgumentException ("First subitem of the Root must be 'ExportFormat'");
			string locName = reader.GetAttribute("name");
			switch (locName)
			{
				case "html":
					this.btHtml.Checked = true;
					break;
				case "xml":
					this.btXml.Checked = true;
					break;
				case "txt":
					this.btText.Checked = true;
					break;
				case "xls":
					this.btExcel.Checked = true;
					break;
				default :
					// Only "html", "xml", "txt" and "xls" are accepted; any other or missing name
					// stops the load.
					throw new ArgumentException("'ExportFormat' element must have attribute 'name' with one of following values:\n\thtm\n\txml\n\ttxt\n\txls");
			}
		}

		/// <summary>
		/// 	<para>
		/// Saves the wizard settings to an Extensible Markup Language (XML) file.</para>
		/// </summary>
		/// <param name="writer">
		/// 	<para>
		/// An instance of the XmlTextWriter class, that provides fast, non-cached, forward-only 
		/// way of generating streams or files containing XML data that conforms to the W3C's 
		/// Extensible Markup Language (XML) 1.0 specification and the Namespaces in XML recommendation.</para>
		/// </param>
		public void SaveToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("ExportFormat");
			// The attribute holds the extension of the format, which LoadFromXml matches against
			// its four accepted names.
			writer.WriteAttributeString("name", ExportOptions.GetExtension(CurrentFormat));
			writer.WriteEndElement();
			// Flushes so the element reaches the stream before the next page writes.
			writer.Flush();
		}
		#endregion

		#region Private Methods

		private void InitializeComponent()
		{
			this.btExcel = new RadioButton();
			this.btText = new RadioButton();
			this.btXml = new RadioButton();
			this.btHtml = new RadioButton();
			this.lbPath = new Label();
			this.btDestFile = new Button();
			this.edDestFile = new TextBox();
			this.lbTemplate = new Label();
			this.edTempFile = new TextBox();
			this.btTempFile = new Button();
			this.SuspendLayout();
			// 
			// btExcel
			// 
			this.btExcel.FlatStyle = FlatStyle.System;
			this.btExcel.Location = new Point(59, 128);
			this.btExcel.Name = "btExcel";
			this.btExcel.Size = new Size(80, 24);
			this.btExcel.TabIndex = 5;
			this.btExcel.CheckedChanged += new EventHandler(this.OnChangeExportFormat);
			// 
			// btText
			// 
			this.btText.FlatStyle = FlatStyle.System;
			this.btText.Location = new Point(59, 160);
			this.btText.Name = "btText";
			this.btText.Size = new Size(64, 24);
			this.btText.TabIndex = 6;
			this.btText.CheckedChanged += new EventHandler(this.OnChangeExportFormat);
			// 
			// btXml
			// 
			this.btXml.FlatStyle = FlatStyle.System;
			this.btXml.Location = new Point(59, 96);
			this.btXml.Name = "btXml";
			this.btXml.Size = new Size(64, 24);
			this.btXml.TabIndex = 4;
			this.btXml.CheckedChanged += new EventHandler(this.OnChangeExportFormat);
			// 
			// btHtml
			// 
			this.btHtml.Checked = true;
			this.btHtml.FlatStyle = FlatStyle.System;
			this.btHtml.Location = new Point(59, 64);
			this.btHtml.Name = "btHtml";
			this.btHtml.Size = new Size(64, 24);
			this.btHtml.TabIndex = 3;
			this.btHtml.TabStop = true;
			this.btHtml.CheckedChanged += new EventHandler(this.OnChangeExportFormat);
			// 
			// lbPath
			// 
			this.lbPath.AutoSize = true;
			this.lbPath.FlatStyle = FlatStyle.System;
			this.lbPath.Location = new Point(59, 8);
			this.lbPath.Name = "lbPath";
			this.lbPath.Size = new Size(83, 14);
			this.lbPath.TabIndex = 0;
			// 
			// btDestFile
			// 
			this.btDestFile.FlatStyle = FlatStyle.System;
			this.btDestFile.Location = new Point(363, 24);
			this.btDestFile.Name = "btDestFile";
			this.btDestFile.Size = new Size(73, 21);
			this.btDestFile.TabIndex = 2;
			this.btDestFile.Click += new EventHandler(this.btDestFile_Click);
			// 
			// edDestFile
			// 
			this.edDestFile.Location = new Point(59, 24);
			this.edDestFile.Name = "edDestFile";
			this.edDestFile.Size = new Size(297, 21);
			this.edDestFile.TabIndex = 1;
			this.edDestFile.Text = "";
			this.edDestFile.TextChanged += new EventHandler(this.edDestFile_TextChanged);
			// 
			// lbTemplate
			// 
			this.lbTemplate.AutoSize = true;
			this.lbTemplate.FlatStyle = FlatStyle.System;
			this.lbTemplate.Location = new Point(59, 208);
			this.lbTemplate.Name = "lbTemplate";
			this.lbTemplate.Size = new Size(200, 14);
			this.lbTemplate.TabIndex = 7;
			// 
			// edTempFile
			// 
			this.edTempFile.Location = new Point(59, 224);
			this.edTempFile.Name = "edTempFile";
			this.edTempFile.Size = new Size(297, 21);
			this.edTempFile.TabIndex = 8;
			this.edTempFile.Text = "";
			// 
			// btTempFile
			// 
			this.btTempFile.FlatStyle = FlatStyle.System;
			this.btTempFile.Location = new Point(363, 224);
			this.btTempFile.Name = "btTempFile";
			this.btTempFile.Size = new Size(73, 21);
			this.btTempFile.TabIndex = 9;
			this.btTempFile.Click += new EventHandler(this.edTempFile_Browse);
			// 
			// FileFormatPage
			// 
			this.Controls.AddRange(new Control[] {
				this.edTempFile,
				this.btTempFile,
				this.lbTemplate,
				this.edDestFile,
				this.btDestFile,
				this.lbPath,
				this.btXml,
				this.btHtml,
				this.btExcel,
				this.btText});
			this.Location = new Point(0, 72);
			this.Name = "FileFormatPage";
			this.Size = new Size(495, 268);
			this.ResumeLayout(false);
		}

		private void InitializeUI()
		{
			this.btExcel.Text = WizardsRes.FileFormatPage_btExcelText;
			this.btText.Text = WizardsRes.FileFormatPage_btTextText;
			this.btXml.Text = WizardsRes.FileFormatPage_btXmlText;
			this.btHtml.Text = WizardsRes.FileFormatPage_btHtmlText;
			this.lbPath.Text = WizardsRes.FileFormatPage_lbPathText;
			this.btDestFile.Text = WizardsRes.FileFormatPage_btDestFileText;
			this.lbTemplate.Text = WizardsRes.FileFormatPage_lbTemplateText;
			this.btTempFile.Text = WizardsRes.FileFormatPage_btTempFileText;
		}

		/// <summary>
		/// When no button is checked, Excel is returned as the fallback.
		/// </summary>
		private ExportFormat CurrentFormat
		{
			get
			{
				if (btHtml.Checked) 
					return ExportFormat.HTML; 
				else if (btXml.Checked) 
					return ExportFormat.XML; 
				else if (btText.Checked) 
					return ExportFormat.Text; 
				else 
					return ExportFormat.Excel;
			}
		}


		private bool canContinue = true;

		private void SetCanContinue(bool value)
		{
			// Raises CanContinueChanged only when the value actually changes.
			if (canContinue == value) return;
			
			canContinue = value;
			OnCanContinueChanged(EventArgs.Empty);
		}

		private void btDestFile_Click(object sender, EventArgs e)
		{
			SaveFileDialog locSaveFileDlg=new SaveFileDialog();
			locSaveFileDlg.RestoreDirectory=true;
			locSaveFileDlg.CheckPathExists=false;
			// Whatever path is typed is used as the starting folder, even when it names a file.
			locSaveFileDlg.InitialDirectory=edDestFile.Text;
			if (btHtml.Checked) 
				locSaveFileDlg.Filter = SR.HtmlFileFilter + "|" + GlossaryRes.AnyFileFilter; 
			else if (btXml.Checked)
				locSaveFileDlg.Filter = SR.XmlFileFilter + "|" + GlossaryRes.AnyFileFilter; 
			else if (btText.Checked)
				locSaveFileDlg.Filter = SR.TextFileFilter + "|" + GlossaryRes.AnyFileFilter; 
			else if (btExcel.Checked)
				locSaveFileDlg.Filter = SR.MsExcelFileFilter + "|" + GlossaryRes.AnyFileFilter; 
			if (locSaveFileDlg.ShowDialog (this) == DialogResult.OK )
			{
				this.edDestFile.Text = locSaveFileDlg.FileName;
				isUpdaingName = true;
			}
		}

		private void edDestFile_TextChanged(object sender, System.EventArgs e)
		{
			// Any edit to the path, including one made by code, clears the overwrite flag;
			// btDestFile_Click sets it again after assigning the text.
			isUpdaingName = false;
			// An empty path disables moving to the next page.
			if (edDestFile.Text.Length>0) 
				SetCanContinue(true);
			else
				SetCanContinue(false);
		}

		private void edTempFile_Browse(object sender, EventArgs e)
		{
			OpenFileDialog openFileDlg=new OpenFileDialog();
			openFileDlg.Filter = SR.DateExportFileFilter;
			openFileDlg.CheckFileExists = true;
			openFileDlg.RestoreDirectory = true;
			openFileDlg.InitialDirectory = edTempFile.Text;
			if ( openFileDlg.ShowDialog (this) == DialogResult.OK )
				edTempFile.Text=openFileDlg.FileName;
		}

		private void OnChangeExportFormat(object sender, EventArgs e)
		{
			// Every checked change of a format button lands here, once for the button turned off
			// and once for the one turned on.
			isUpdaingName = false;
			try
			{
				// Replaces only the extension, so the path follows the chosen format; for example
				// "out.htm" becomes "out.txt" when Text is picked.
				edDestFile.Text = Path.ChangeExtension(edDestFile.Text, ExportOptions.GetExtension(CurrentFormat));
			}
			catch(ArgumentException){}
		}
		#endregion

	}

}
