/*
 * Wizard pages for a data export: one picks the output format, the destination file and an
 * optional template, one edits the plain-text layout, and one reports the result. All three read
 * and write the shared ExportOptions held by a DataExportWizard. TextOptionsPage pushes each
 * control edit into Options as it happens, while FileFormatPage copies its values only in
 * SaveState. Each page saves and restores its own XML element in LoadFromXml and SaveToXml, and
 * these calls must follow the same element order. ExportOptions turns the collected settings into
 * a DevExpress export provider. BoolFormatInfo renders booleans through "yes;no" style format
 * strings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using WizRes = JallaRel.DbTools.Wizards.WizardRes;
using JallaRel.DbTools.Utils;
using System.Security;
using System.Xml;
using Microsoft.Win32;

namespace JallaRel.DbTools.Wizards.DataExport
{
	#region TextOptionsPage
	/// <summary>
	/// Summary description for TextOptionsPage.
	/// </summary>
	public class TextOptionsPage : ScalableControl, IWizardPage
	{
		/// <summary>
		/// InitializeComponent must run first because InitializeResources sets Text on the controls
		/// it creates.
		/// </summary>
		public TextOptionsPage()
		{
			InitializeComponent();
			
			InitializeResources();
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.edHeader = new System.Windows.Forms.TextBox();
			this.edFooter = new System.Windows.Forms.TextBox();
			this.gbSeparators = new System.Windows.Forms.GroupBox();
			this.edSeparator = new System.Windows.Forms.TextBox();
			this.btOther = new System.Windows.Forms.RadioButton();
			this.btWhitespace = new System.Windows.Forms.RadioButton();
			this.btTab = new System.Windows.Forms.RadioButton();
			this.chkAlignColumns = new System.Windows.Forms.CheckBox();
			this.chkQuote = new System.Windows.Forms.CheckBox();
			this.lbStart = new System.Windows.Forms.Label();
			this.lbEnd = new System.Windows.Forms.Label();
			this.gbSeparators.SuspendLayout();
			this.SuspendLayout();
			// 
			// edHeader
			// 
			this.edHeader.Location = new System.Drawing.Point(24, 42);
			this.edHeader.Name = "edHeader";
			this.edHeader.Size = new System.Drawing.Size(209, 21);
			this.edHeader.TabIndex = 1;
			this.edHeader.Text = "";
			this.edHeader.TextChanged += new System.EventHandler(this.edChanged);
			// 
			// edFooter
			// 
			this.edFooter.Location = new System.Drawing.Point(24, 96);
			this.edFooter.Name = "edFooter";
			this.edFooter.Size = new System.Drawing.Size(209, 21);
			this.edFooter.TabIndex = 3;
			this.edFooter.Text = "";
			this.edFooter.TextChanged += new System.EventHandler(this.edChanged);
			// 
			// gbSeparators
			// 
			this.gbSeparators.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.edSeparator,
																						this.btOther,
																						this.btWhitespace,
																						this.btTab});
			this.gbSeparators.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbSeparators.Location = new System.Drawing.Point(264, 25);
			this.gbSeparators.Name = "gbSeparators";
			this.gbSeparators.Size = new System.Drawing.Size(213, 94);
			this.gbSeparators.TabIndex = 4;
			this.gbSeparators.TabStop = false;
			// 
			// edSeparator
			// 
			this.edSeparator.Location = new System.Drawing.Point(80, 57);
			this.edSeparator.Name = "edSeparator";
			this.edSeparator.Size = new System.Drawing.Size(81, 21);
			this.edSeparator.TabIndex = 8;
			this.edSeparator.Text = "";
			this.edSeparator.TextChanged += new System.EventHandler(this.edOtherChanged);
			// 
			// btOther
			// 
			this.btOther.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOther.Location = new System.Drawing.Point(16, 56);
			this.btOther.Name = "btOther";
			this.btOther.Size = new System.Drawing.Size(63, 24);
			this.btOther.TabIndex = 7;
			this.btOther.TabStop = true;
			this.btOther.CheckedChanged += new System.EventHandler(this.SeparatorChanged);
			// 
			// btWhitespace
			// 
			this.btWhitespace.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btWhitespace.Location = new System.Drawing.Point(112, 24);
			this.btWhitespace.Name = "btWhitespace";
			this.btWhitespace.Size = new System.Drawing.Size(95, 24);
			this.btWhitespace.TabIndex = 6;
			this.btWhitespace.TabStop = true;
			this.btWhitespace.CheckedChanged += new System.EventHandler(this.SeparatorChanged);
			// 
			// btTab
			// 
			this.btTab.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btTab.Location = new System.Drawing.Point(16, 24);
			this.btTab.Name = "btTab";
			this.btTab.Size = new System.Drawing.Size(88, 24);
			this.btTab.TabIndex = 5;
			this.btTab.TabStop = true;
			this.btTab.CheckedChanged += new System.EventHandler(this.SeparatorChanged);
			// 
			// chkAlignColumns
			// 
			this.chkAlignColumns.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAlignColumns.Location = new System.Drawing.Point(24, 152);
			this.chkAlignColumns.Name = "chkAlignColumns";
			this.chkAlignColumns.Size = new System.Drawing.Size(145, 24);
			this.chkAlignColumns.TabIndex = 9;
			this.chkAlignColumns.CheckedChanged += new System.EventHandler(this.chkChanged);
			// 
			// chkQuote
			// 
			this.chkQuote.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkQuote.Location = new System.Drawing.Point(24, 184);
			this.chkQuote.Name = "chkQuote";
			this.chkQuote.TabIndex = 10;
			this.chkQuote.CheckedChanged += new System.EventHandler(this.chkChanged);
			// 
			// lbStart
			// 
			this.lbStart.AutoSize = true;
			this.lbStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbStart.Location = new System.Drawing.Point(24, 25);
			this.lbStart.Name = "lbStart";
			this.lbStart.Size = new System.Drawing.Size(79, 14);
			this.lbStart.TabIndex = 0;
			// 
			// lbEnd
			// 
			this.lbEnd.AutoSize = true;
			this.lbEnd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbEnd.Location = new System.Drawing.Point(24, 79);
			this.lbEnd.Name = "lbEnd";
			this.lbEnd.Size = new System.Drawing.Size(74, 14);
			this.lbEnd.TabIndex = 2;
			// 
			// TextOptionsPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.chkQuote,
																		  this.chkAlignColumns,
																		  this.gbSeparators,
																		  this.edHeader,
																		  this.lbStart,
																		  this.edFooter,
																		  this.lbEnd});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "TextOptionsPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.gbSeparators.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Set only in LoadState, but every change handler writes through it, so LoadState must run
		/// before any control edit or LoadFromXml raises those handlers.
		/// </summary>
		private DataExportWizard _wizard;
		private System.Windows.Forms.TextBox edHeader;
		private System.Windows.Forms.TextBox edFooter;
		private System.Windows.Forms.GroupBox gbSeparators;
		private System.Windows.Forms.RadioButton btTab;
		private System.Windows.Forms.RadioButton btWhitespace;
		private System.Windows.Forms.RadioButton btOther;
		private System.Windows.Forms.TextBox edSeparator;
		private System.Windows.Forms.CheckBox chkAlignColumns;
		private System.Windows.Forms.CheckBox chkQuote;
		private System.Windows.Forms.Label lbStart;
		private System.Windows.Forms.Label lbEnd;

		public event EventHandler CanContinueChanged;

		public event EventHandler ImmediateChanges;

		#region IWizardPage Members

		public string Caption
		{
			get
			{
				return WizardRes.ExportTxtOptionsCaption;
			}
		}

		public string Description
		{
			get
			{
				return WizardRes.ExportTxtOptionsDescription;
			}
		}

		private void InitializeResources()
		{
			gbSeparators.Text = WizardRes.SeparatorsQuoting;
			btOther.Text = WizardRes.Other;
			btWhitespace.Text = WizardRes.Whitespace;
			btTab.Text = WizardRes.Tab;
			chkAlignColumns.Text = WizardRes.AlignColumns;
			chkQuote.Text = WizardRes.Quote;
			lbStart.Text = WizardRes.StringBeforeData;
			lbEnd.Text = WizardRes.StringAfterData;
		}

		public string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.ExportTxtOptionsPage;
			}
		}

		/// <summary>
		/// This page sets no condition on moving on, and nothing in it raises CanContinueChanged.
		/// </summary>
		public bool CanContinue
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Copies Options into the controls; each assignment raises the matching handler, which
		/// writes the same value back. The wizard must be a DataExportWizard, or the first Options
		/// access fails.
		/// </summary>
		public void LoadState(IWizard wizard)
		{
			_wizard = wizard as DataExportWizard;
			edHeader.Text = _wizard.Options.BeginString;
			edFooter.Text = _wizard.Options.EndString;
			string sep = _wizard.Options.Separator;
			// Only an exact tab or a single space maps to a fixed radio button; any other string,
			// the empty one included, goes to Other.
			if (sep == "\t")
				btTab.Checked = true;
			else if (sep == " ")
				btWhitespace.Checked = true;
			else
			{
				// Checking Other raises SeparatorChanged, which copies the still-old edSeparator
				// text into Options. The text assignment on the next line then restores the real
				// separator, kept in sep, through edOtherChanged.
				btOther.Checked = true;
				edSeparator.Text = sep;
			}
			chkAlignColumns.Checked = _wizard.Options.AlignColumnWidth;
			chkQuote.Checked = _wizard.Options.QuoteData;
		}

		/// <summary>
		/// Nothing to copy here, because the handlers have already pushed every edit into Options.
		/// </summary>
		public void SaveState(IWizard wizard)
		{
		}

		#endregion

		#region Event handling
		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (ImmediateChanges != null)
				ImmediateChanges(this, e);
		}

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (CanContinueChanged != null)
				CanContinueChanged(this, e);
		}
		#endregion

		/// <summary>
		/// Fires for both the button being cleared and the one being checked. Each call recomputes
		/// from the current checked state, so the last call leaves the separator of whichever
		/// button ends up checked. The edit box is enabled only for Other.
		/// </summary>
		private void SeparatorChanged(object sender, EventArgs e)
		{
			edSeparator.Enabled = btOther.Checked;
			if (btTab.Checked)
				_wizard.Options.Separator = "\t";
			else if (btWhitespace.Checked)
				_wizard.Options.Separator = " ";
			else
				_wizard.Options.Separator = edSeparator.Text;
		}

		/// <summary>
		/// Keeps Options in step with each keystroke of a custom separator.
		/// </summary>
		private void edOtherChanged(object sender, EventArgs e)
		{
			_wizard.Options.Separator = edSeparator.Text;
		}

		/// <summary>
		/// Shared by both edit boxes; any sender other than edHeader is taken to be the footer.
		/// </summary>
		private void edChanged(object sender, EventArgs e)
		{
			if (sender == edHeader)
				_wizard.Options.BeginString = edHeader.Text;
			else
				_wizard.Options.EndString = edFooter.Text;
		}

		/// <summary>
		/// Shared by both check boxes; any sender other than chkAlignColumns is taken to be the
		/// quote box.
		/// </summary>
		private void chkChanged(object sender, EventArgs e)
		{
			if (sender == chkAlignColumns)
				_wizard.Options.AlignColumnWidth = chkAlignColumns.Checked;
			else
				_wizard.Options.QuoteData = chkQuote.Checked;
		}


		/// <summary>
		/// Reads the next node, which must be a TextOptions element. It fills the controls, and
		/// their change handlers carry the values into Options.
		/// </summary>
		public void LoadFromXml(XmlTextReader reader)
		{
			if (!reader.Read() || reader.Name != "TextOptions")
				throw new ArgumentException("Third subitem of the Root must be 'TextOptions'");

			edHeader.Text = reader.GetAttribute("start");
			edFooter.Text = reader.GetAttribute("end");
			string sep = reader.GetAttribute("separator");
			if (sep == " ")
				btWhitespace.Checked = true;
			else if (sep == "\t")
				btTab.Checked = true;
			else
			{
				btOther.Checked = true;
				edSeparator.Text = sep;
			}
			// bool.Parse accepts "True" and "False" in any case, which matches what SaveToXml
			// writes through bool.ToString. A missing or other value throws.
			chkAlignColumns.Checked = bool.Parse(reader.GetAttribute("align"));
			chkQuote.Checked = bool.Parse(reader.GetAttribute("quote"));
		}

		/// <summary>
		/// Writes from Options rather than from the controls, using the same attribute names
		/// LoadFromXml reads.
		/// </summary>
		public void SaveToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("TextOptions");
			writer.WriteAttributeString("start", _wizard.Options.BeginString);
			writer.WriteAttributeString("end", _wizard.Options.EndString);
			writer.WriteAttributeString("separator", _wizard.Options.Separator);
			writer.WriteAttributeString("align", _wizard.Options.AlignColumnWidth.ToString());
			writer.WriteAttributeString("quote", _wizard.Options.QuoteData.ToString());
			writer.WriteEndElement();
		}
	}
	#endregion

	#region ExportOptions
	/// <summary>
	/// Settings shared by the export pages. The public fields are read and written directly by
	/// those pages, and GetExporter turns them into a provider.
	/// </summary>
	public class ExportOptions
	{
		public ExportFormat Format;
		public string BeginString = string.Empty;
		public string EndString = string.Empty;
		/// <summary>
		/// The tab default makes TextOptionsPage open with Tab selected.
		/// </summary>
		public string Separator = "\t";
		public bool AlignColumnWidth = true;
		/// <summary>
		/// FileFormatPage sets this to true only when the destination came straight from its save
		/// dialog.
		/// </summary>
		public bool CanRewrite = false;
		public bool QuoteData = false;

		private string _fileName;
		/// <summary>
		/// Used only when FileName is read before any name has been assigned.
		/// </summary>
		private string _defFileName = "expdata.html";
        /// <summary>
        /// Static, so the folder found on the first lookup serves every instance for the rest of
        /// the process.
        /// </summary>
        private static string _path;

        public ExportOptions()
        {
        }

		/// <summary>
		/// Only has an effect if set before the first FileName read, because that read caches the
		/// combined path.
		/// </summary>
		public string DefaultFileName
		{
			set
			{
				_defFileName = value;
			}
		}

		/// <summary>
		/// Builds the path lazily. With a default folder of "D:\Export", the result is
		/// "D:\Export\expdata.html". Assigning null makes the next read rebuild it.
		/// </summary>
		public string FileName
		{
			get
			{
				if (_fileName == null)
					_fileName = Path.Combine(GetDefaultPath(), _defFileName);
				return _fileName;
			}
			set
			{
				_fileName = value;
			}
		}

		/// <summary>
		/// Returns the extension without a dot, which Path.ChangeExtension accepts. Any unlisted
		/// format falls through to "html".
		/// </summary>
		public static string GetExtension(ExportFormat format)
		{
			switch (format)
			{
				case ExportFormat.XML:
					return "xml";
				case ExportFormat.Text:
					return "txt";
				case ExportFormat.Excel:
					return "xls";
				case ExportFormat.HTML:
				default:
					return "html";
			}
		}

        /// <summary>
        /// Creates the provider for Format, writing to FileName; that read can trigger the registry
        /// lookup in GetDefaultPath. A format outside the four cases yields null.
        /// </summary>
        public DevExpress.XtraExport.IExportProvider GetExporter()
        {
            DevExpress.XtraExport.IExportProvider provider = null;

            switch (Format)
            {
                case ExportFormat.HTML:
                    provider = (DevExpress.XtraExport.IExportProvider)new DevExpress.XtraExport.ExportHtmlProvider(this.FileName);
                    break;

                case ExportFormat.XML:
                    provider = (DevExpress.XtraExport.IExportProvider)new DevExpress.XtraExport.ExportXmlProvider(this.FileName);
                    break;

                case ExportFormat.Text:
                    provider = (DevExpress.XtraExport.IExportProvider)new DevExpress.XtraExport.ExportTxtProvider(this.FileName);
                    break;

                case ExportFormat.Excel:
                    provider = (DevExpress.XtraExport.IExportProvider)new DevExpress.XtraExport.ExportXlsProvider(this.FileName);
                    break;
            }

            // Only the text provider takes the separator, quoting, alignment and the begin and end
            // strings.
            if (Format == ExportFormat.Text)
            {
                DevExpress.XtraExport.ExportTxtProvider txtProv = provider as DevExpress.XtraExport.ExportTxtProvider;
                txtProv.AlignColumnWidth = AlignColumnWidth;
                txtProv.BeginString = BeginString;
                txtProv.EndString = EndString;
                txtProv.QuoteData = QuoteData;
                txtProv.Separator = Separator;
            }

            return provider;
        }

        /// <summary>
        /// The first call starts from the user's documents folder. It then reads "ExportFolder"
        /// under the product's "Folders\" key in the current user hive, and CreateSubKey creates
        /// that key if it is absent. Later registry changes are not seen, because the result is
        /// cached.
        /// </summary>
        public static string GetDefaultPath()
		{
			if (_path != null)
				return _path;
			
			string s = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ServiceManager.Globals[ConfigRes.ProductKey] + @"Folders\");
			if (key != null)
			{
				// GetValue returns the documents path passed in when the value is absent.
				s = key.GetValue("ExportFolder", s).ToString();
				key.Close();
			}
	
			_path = s;
			return _path;
		}
	}
	#endregion

	#region ExportFinishPage
	public class ExportFinishPage : ScalableControl, IWizardPage
	{
		public ExportFinishPage()
		{
			InitializeComponent();
			
			InitializeResources();
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.lbResult = new System.Windows.Forms.Label();
			this.chkOpen = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// lbResult
			// 
			this.lbResult.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbResult.Location = new System.Drawing.Point(40, 16);
			this.lbResult.Name = "lbResult";
			this.lbResult.Size = new System.Drawing.Size(377, 75);
			this.lbResult.TabIndex = 1;
			// 
			// chkOpen
			// 
			this.chkOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkOpen.Location = new System.Drawing.Point(60, 100);
			this.chkOpen.Name = "chkOpen";
			this.chkOpen.Size = new System.Drawing.Size(370, 24);
			this.chkOpen.TabIndex = 0;
			// 
			// ExportFinishPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.chkOpen,
																		  this.lbResult});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ExportFinishPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.Label lbResult;
		private System.Windows.Forms.CheckBox chkOpen;

		private void InitializeResources()
		{
			chkOpen.Text = BaseRes.OpenContainingFolder;
		}

		public event EventHandler CanContinueChanged;

		public event EventHandler ImmediateChanges;

		#region IWizardPage Members

		public string Caption
		{
			get
			{
				return WizardRes.ExportFinishPageCaption;
			}
		}

		/// <summary>
		/// Inserts Application.ProductName into the resource format string.
		/// </summary>
		public string Description
		{
			get
			{
				return string.Format(WizardRes.ExportFinishPageDescription, Application.ProductName);
			}
		}

		public string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.ExportFinishPage;
			}
		}

		public bool CanContinue
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// A null ExportErrorMessage means success, and the open check box then takes the stored
		/// choice. On failure, a message equal to the generic BaseRes.ErrorOccured is shown
		/// unchanged, and any other message gets the WasGeneratedError prefix. The check box is
		/// then cleared and disabled.
		/// </summary>
		public void LoadState(IWizard wizard)
		{
			DataExportWizard state = wizard as DataExportWizard;
			if (state == null)
				return;

			if (state.ExportErrorMessage == null)
			{
				lbResult.Text = WizardRes.ExportFinished;
				chkOpen.Enabled = true;
				chkOpen.Checked = state.OpenResult;
			}
			else
			{
				lbResult.Text = state.ExportErrorMessage;
				if (lbResult.Text != BaseRes.ErrorOccured)
					lbResult.Text = WizardRes.WasGeneratedError + lbResult.Text;
				chkOpen.Checked = false;
				chkOpen.Enabled = false;
			}
		}

		/// <summary>
		/// After a failure the check box is cleared, so OpenResult becomes false.
		/// </summary>
		public void SaveState(IWizard wizard)
		{
			DataExportWizard state = wizard as DataExportWizard;
			if (state == null)
				return;

			state.OpenResult = chkOpen.Checked;
		}

		/// <summary>
		/// This page keeps no settings in the XML.
		/// </summary>
		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{
		}

		#endregion

		#region Event handling
		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (ImmediateChanges != null)
				ImmediateChanges(this, e);
		}

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (CanContinueChanged != null)
				CanContinueChanged(this, e);
		}
		#endregion
	}

	#endregion
	
	#region FileFormatPage
	public class FileFormatPage : ScalableControl, IWizardPage
	{
		public FileFormatPage()
		{
			InitializeComponent();
			
			InitializeResources();
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.btExcel = new System.Windows.Forms.RadioButton();
			this.btText = new System.Windows.Forms.RadioButton();
			this.btXml = new System.Windows.Forms.RadioButton();
			this.btHtml = new System.Windows.Forms.RadioButton();
			this.lbPath = new System.Windows.Forms.Label();
			this.btDestFile = new System.Windows.Forms.Button();
			this.edDestFile = new System.Windows.Forms.TextBox();
			this.lbTemplate = new System.Windows.Forms.Label();
			this.edTempFile = new System.Windows.Forms.TextBox();
			this.btTempFile = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btExcel
			// 
			this.btExcel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btExcel.Location = new System.Drawing.Point(59, 128);
			this.btExcel.Name = "btExcel";
			this.btExcel.Size = new System.Drawing.Size(80, 24);
			this.btExcel.TabIndex = 5;
			this.btExcel.CheckedChanged += new System.EventHandler(this.FormatSelected);
			// 
			// btText
			// 
			this.btText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btText.Location = new System.Drawing.Point(59, 160);
			this.btText.Name = "btText";
			this.btText.Size = new System.Drawing.Size(64, 24);
			this.btText.TabIndex = 6;
			this.btText.CheckedChanged += new System.EventHandler(this.FormatSelected);
			// 
			// btXml
			// 
			this.btXml.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btXml.Location = new System.Drawing.Point(59, 96);
			this.btXml.Name = "btXml";
			this.btXml.Size = new System.Drawing.Size(64, 24);
			this.btXml.TabIndex = 4;
			this.btXml.CheckedChanged += new System.EventHandler(this.FormatSelected);
			// 
			// btHtml
			// 
			this.btHtml.Checked = true;
			this.btHtml.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btHtml.Location = new System.Drawing.Point(59, 64);
			this.btHtml.Name = "btHtml";
			this.btHtml.Size = new System.Drawing.Size(64, 24);
			this.btHtml.TabIndex = 3;
			this.btHtml.TabStop = true;
			this.btHtml.CheckedChanged += new System.EventHandler(this.FormatSelected);
			// 
			// lbPath
			// 
			this.lbPath.AutoSize = true;
			this.lbPath.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbPath.Location = new System.Drawing.Point(59, 8);
			this.lbPath.Name = "lbPath";
			this.lbPath.Size = new System.Drawing.Size(83, 14);
			this.lbPath.TabIndex = 0;
			// 
			// btDestFile
			// 
			this.btDestFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btDestFile.Location = new System.Drawing.Point(363, 24);
			this.btDestFile.Name = "btDestFile";
			this.btDestFile.Size = new System.Drawing.Size(73, 21);
			this.btDestFile.TabIndex = 2;
			this.btDestFile.Click += new System.EventHandler(this.btDestFile_Click);
			// 
			// edDestFile
			// 
			this.edDestFile.Location = new System.Drawing.Point(59, 24);
			this.edDestFile.Name = "edDestFile";
			this.edDestFile.Size = new System.Drawing.Size(297, 21);
			this.edDestFile.TabIndex = 1;
			this.edDestFile.Text = "";
			this.edDestFile.TextChanged += new System.EventHandler(this.edDestFile_TextChanged);
			// 
			// lbTemplate
			// 
			this.lbTemplate.AutoSize = true;
			this.lbTemplate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbTemplate.Location = new System.Drawing.Point(59, 208);
			this.lbTemplate.Name = "lbTemplate";
			this.lbTemplate.Size = new System.Drawing.Size(200, 14);
			this.lbTemplate.TabIndex = 7;
			// 
			// edTempFile
			// 
			this.edTempFile.Location = new System.Drawing.Point(59, 224);
			this.edTempFile.Name = "edTempFile";
			this.edTempFile.Size = new System.Drawing.Size(297, 21);
			this.edTempFile.TabIndex = 8;
			this.edTempFile.Text = "";
			// 
			// btTempFile
			// 
			this.btTempFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btTempFile.Location = new System.Drawing.Point(363, 224);
			this.btTempFile.Name = "btTempFile";
			this.btTempFile.Size = new System.Drawing.Size(73, 21);
			this.btTempFile.TabIndex = 9;
			this.btTempFile.Click += new System.EventHandler(this.btTempFile_Click);
			// 
			// FileFormatPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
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
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "FileFormatPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.RadioButton btHtml;
		private System.Windows.Forms.RadioButton btXml;
		private System.Windows.Forms.RadioButton btText;
		private System.Windows.Forms.RadioButton btExcel;
		private System.Windows.Forms.Label lbPath;
		private System.Windows.Forms.Label lbTemplate;
		private System.Windows.Forms.Button btDestFile;
		private System.Windows.Forms.TextBox edDestFile;
		private System.Windows.Forms.TextBox edTempFile;
		private System.Windows.Forms.Button btTempFile;

		private void InitializeResources()
		{
			btExcel.Text = WizardRes.Excel;
			btText.Text = WizardRes.Text;
			btXml.Text = WizardRes.Xml;
			btHtml.Text = WizardRes.Html;
			lbPath.Text = WizardRes.PathToExportedData;
			btDestFile.Text = WizardRes.Browse;
			lbTemplate.Text = WizardRes.UseAlternativeTemplate;
			btTempFile.Text = WizardRes.Browse;
		}

		/// <summary>
		/// False while the destination box is empty; changed only through SetCanContinue.
		/// </summary>
		private bool _canContinue = true;
		/// <summary>
		/// True only right after the user picks a file in the save dialog. Any text change or
		/// format switch clears it.
		/// </summary>
		private bool _canRewrite = false;
		/// <summary>
		/// Blocks reentry into the template load while LoadTemplate is running.
		/// </summary>
		private bool _inChanging = false;

		public event EventHandler CanContinueChanged;

		public event EventHandler ImmediateChanges;

		#region IWizardPage Members

		public string Caption
		{
			get
			{
				return WizardRes.ExportFilePageCaption;
			}
		}

		public string Description
		{
			get
			{
				return WizardRes.ExportFilePageDescription;
			}
		}

		public string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.ExportFileFormatPage;
			}
		}

		public bool CanContinue
		{
			get
			{
				return _canContinue;
			}
		}

		/// <summary>
		/// The format button is set before the file name. The extension rewrite from FormatSelected
		/// is therefore replaced by the stored FileName.
		/// </summary>
		public void LoadState(IWizard wizard)
		{
			DataExportWizard state = wizard as DataExportWizard;
			if (state.Options.Format == ExportFormat.XML)
				btXml.Checked = true;
			else if (state.Options.Format == ExportFormat.Text)
				btText.Checked = true;
			else if (state.Options.Format == ExportFormat.Excel)
				btExcel.Checked = true;
			else
				btHtml.Checked = true;
			_canRewrite = state.Options.CanRewrite;
			edDestFile.Text = state.Options.FileName;
			state.ChangeSequence = true;
		}

		/// <summary>
		/// Copies the destination, the rewrite flag and the format into Options. If a template path
		/// is given, it then loads that template through the wizard.
		/// </summary>
		public void SaveState(IWizard wizard)
		{
			DataExportWizard state = wizard as DataExportWizard;
			if (state == null)
				return;

			state.Options.FileName = edDestFile.Text;
			state.Options.CanRewrite = _canRewrite;
			state.Options.Format = CurrentFormat;

			if (!_inChanging && edTempFile.Text != string.Empty)
			{
				try
				{
					_inChanging = true;
					wizard.LoadTemplate(edTempFile.Text);
				}
				catch (Exception e)
				{
					// A DbToolsException passes through unchanged; any other error is wrapped.
					if (e is DbToolsException)
						throw;

					// The message becomes CannotOpenTemplateFrom, a newline, then the original
					// text. The chain keeps the original error as the inner exception of ex, and
					// ex as the inner exception of ex2.
					Exception ex = new Exception(WizardRes.CannotOpenTemplateFrom + Environment.NewLine + e.Message, e);
					string message = ex.Message;
					DbToolsException ex2 = new DbToolsException(message, ex);
					throw ex2;
				}
				finally
				{
					_inChanging = false;
				}
			}
		}

        /// <summary>
        /// The next node must be an ExportFormat element. The accepted names are exactly what
        /// GetExtension returns, so SaveToXml output reads back. Checking a button also rewrites
        /// the destination extension through FormatSelected, and a missing or unknown name throws.
        /// </summary>
        public void LoadFromXml(XmlTextReader reader)
        {
            if (!reader.Read() || reader.Name != "ExportFormat")
                throw new ArgumentException("First subitem of the Root must be 'ExportFormat'");

            string val = reader.GetAttribute("name");

            switch (val)
            {
                case "html":
                    btHtml.Checked = true;
                    return;
                case "xml":
                    btXml.Checked = true;
                    return;
                case "txt":
                    btText.Checked = true;
                    return;
                case "xls":
                    btExcel.Checked = true;
                    return;
            }
            throw new ArgumentException("'ExportFormat' element must have attribute 'name' with one of following values:" +
                                        "\n\thtm" +
                                        "\n\txml" +
                                        "\n\ttxt" +
                                        "\n\txls");
        }

		/// <summary>
		/// Writes the GetExtension form of the selected format, which LoadFromXml reads back.
		/// </summary>
		public void SaveToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("ExportFormat");
			writer.WriteAttributeString("name", ExportOptions.GetExtension(CurrentFormat));
			writer.WriteEndElement();
			writer.Flush();
		}
		#endregion

		#region Event handling
		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (ImmediateChanges != null)
				ImmediateChanges(this, e);
		}

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (CanContinueChanged != null)
				CanContinueChanged(this, e);
		}
		#endregion

		/// <summary>
		/// Raises CanContinueChanged only when the value actually flips.
		/// </summary>
		private void SetCanContinue(bool value)
		{
			if (_canContinue == value)
				return;

			_canContinue = value;
			OnCanContinueChanged(System.EventArgs.Empty);
		}

		/// <summary>
		/// Excel is the fallback whenever none of the other three buttons is checked.
		/// </summary>
		private ExportFormat CurrentFormat
		{
			get
			{
				if (btHtml.Checked)
					return ExportFormat.HTML;
				if (btXml.Checked)
					return ExportFormat.XML;
				if (btText.Checked)
					return ExportFormat.Text;
				return ExportFormat.Excel;
			}
		}

		#region Event Handlers

		/// <summary>
		/// CheckPathExists is off, so the dialog accepts a folder that does not exist yet. Setting
		/// the text clears _canRewrite through TextChanged. The flag must therefore be set true
		/// after that assignment.
		/// </summary>
		private void btDestFile_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.RestoreDirectory = true;
			dlg.CheckPathExists = false;
			dlg.InitialDirectory = edDestFile.Text;
			if (btHtml.Checked) dlg.Filter = WizardRes.HtmlDataFile + "|" + GlossaryRes.AnyFileFilter;
			else if (btXml.Checked) dlg.Filter = WizardRes.XmlDataFile + "|" + GlossaryRes.AnyFileFilter;
			else if (btText.Checked) dlg.Filter = WizardRes.TxtDataFile + "|" + GlossaryRes.AnyFileFilter;
			else if (btExcel.Checked) dlg.Filter = WizardRes.ExcellFile + "|" + GlossaryRes.AnyFileFilter;

			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				edDestFile.Text = dlg.FileName;
				_canRewrite = true;
			}
		}

		/// <summary>
		/// Programmatic changes clear the flag too. An empty name blocks moving on.
		/// </summary>
		private void edDestFile_TextChanged(object sender, System.EventArgs e)
		{
			_canRewrite = false;
			SetCanContinue(edDestFile.Text.Length > 0);
		}

		/// <summary>
		/// Only checks that the file exists; the template is read later, in SaveState.
		/// </summary>
		private void btTempFile_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = WizardRes.ExportTemplateFilter;
			dlg.CheckFileExists = true;
			dlg.RestoreDirectory = true;
			dlg.InitialDirectory = edTempFile.Text;
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				edTempFile.Text = dlg.FileName;
			}
		}

		/// <summary>
		/// Runs for both buttons in a switch. For example, "D:\out\data.html" becomes
		/// "D:\out\data.txt" when Text is chosen. A path with invalid characters throws
		/// ArgumentException, which is swallowed, so the text stays as it was.
		/// </summary>
		private void FormatSelected(object sender, System.EventArgs e)
		{
			_canRewrite = false;
			try
			{
				edDestFile.Text = Path.ChangeExtension(edDestFile.Text, ExportOptions.GetExtension(CurrentFormat));
			}
			catch (ArgumentException)
			{
				// ignore invalid characters in path
			}
		}
		#endregion

	}
	#endregion
	
	/// <summary>
	/// Formats a value with a "whenTrue;whenFalse" string: with "Yes;No", true gives "Yes" and
	/// false gives "No". GetFormat returns this object for every type, so String.Format sends every
	/// argument here.
	/// </summary>
	public class BoolFormatInfo : IFormatProvider, ICustomFormatter
	{
		#region IFormatProvider Members

		public object GetFormat(Type formatType)
		{
			return this;
		}

		#endregion

		#region ICustomFormatter Members

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			// Splits only at the first ';', so "a;b;c" gives "a" for true and "b;c" for false.
			// Without a ';', the argument's own ToString is used.
			int index = format.IndexOf(';');
			if (index == -1)
				return arg.ToString();

			bool val;

			// Strings count as true only when they equal "true" in any case, and any other
			// non-null object counts as true.
			if (arg is bool)
				val = (bool) arg;
			else if (arg is string)
				val = string.Compare((string)arg, "true", true) == 0;
			else
				val = arg != null;

			if (!val)
				return format.Substring(index + 1);
			return format.Substring(0, index);
		}

		#endregion
	}
}
