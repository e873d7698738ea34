/*
 * Wizard page where the user picks the export format (HTML, XML, text or Excel), the target file
 * and an optional template file, and where those choices move to and from the wizard's
 * ExportOptions. Choosing a format rewrites the target file's extension to match, and an empty
 * target name turns CanContinue off and raises CanContinueChanged. A flag records whether the
 * target was confirmed in the save dialog or restored from the options. It is cleared by any edit
 * or format change and stored as the options' CanRewrite. The chosen format also round-trips
 * through XML as an ExportFormat element.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
	public class FileFormatPage : ScalableControl, IWizardPage
	{
		#region Predefinitions

		private RadioButton m_btExcel;
		private RadioButton m_btText;
		private RadioButton m_btXml;
		private RadioButton m_btHtml;
		private Label m_lbPath;
		private Button m_btDestFile;
		private TextBox m_edDestFile;
		private Label m_lbTemplate;
		private TextBox m_edTempFile;
		private Button m_btTempFile;

		/// <summary>
		/// Set while a template is loading, so a nested SaveState does not start a second load.
		/// </summary>
		private bool m_processingTemplate = false;
		private bool m_needRewriteFile = false;
		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		#endregion

		#region Constructor

		public FileFormatPage()
		{
			InitializeComponent();
			LoadLanguage();
		}

		private void InitializeComponent()
		{
			this.m_btExcel = new System.Windows.Forms.RadioButton();
			this.m_btText = new System.Windows.Forms.RadioButton();
			this.m_btXml = new System.Windows.Forms.RadioButton();
			this.m_btHtml = new System.Windows.Forms.RadioButton();
			this.m_lbPath = new System.Windows.Forms.Label();
			this.m_btDestFile = new System.Windows.Forms.Button();
			this.m_edDestFile = new System.Windows.Forms.TextBox();
			this.m_lbTemplate = new System.Windows.Forms.Label();
			this.m_edTempFile = new System.Windows.Forms.TextBox();
			this.m_btTempFile = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btExcel
			// 
			this.m_btExcel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btExcel.Location = new System.Drawing.Point(59, 128);
			this.m_btExcel.Name = "btExcel";
			this.m_btExcel.Size = new System.Drawing.Size(80, 24);
			this.m_btExcel.TabIndex = 5;
			this.m_btExcel.CheckedChanged += new System.EventHandler(m_btFormat_CheckedChanged);
			// 
			// btText
			// 
			this.m_btText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btText.Location = new System.Drawing.Point(59, 160);
			this.m_btText.Name = "btText";
			this.m_btText.Size = new System.Drawing.Size(64, 24);
			this.m_btText.TabIndex = 6;
			this.m_btText.CheckedChanged += new System.EventHandler(m_btFormat_CheckedChanged);
			// 
			// btXml
			// 
			this.m_btXml.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btXml.Location = new System.Drawing.Point(59, 96);
			this.m_btXml.Name = "btXml";
			this.m_btXml.Size = new System.Drawing.Size(64, 24);
			this.m_btXml.TabIndex = 4;
			this.m_btXml.CheckedChanged += new System.EventHandler(m_btFormat_CheckedChanged);
			// 
			// btHtml
			// 
			this.m_btHtml.Checked = true;
			this.m_btHtml.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btHtml.Location = new System.Drawing.Point(59, 64);
			this.m_btHtml.Name = "btHtml";
			this.m_btHtml.Size = new System.Drawing.Size(64, 24);
			this.m_btHtml.TabIndex = 3;
			this.m_btHtml.TabStop = true;
			this.m_btHtml.CheckedChanged += new System.EventHandler(m_btFormat_CheckedChanged);
			// 
			// lbPath
			// 
			this.m_lbPath.AutoSize = true;
			this.m_lbPath.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_lbPath.Location = new System.Drawing.Point(59, 8);
			this.m_lbPath.Name = "lbPath";
			this.m_lbPath.Size = new System.Drawing.Size(83, 14);
			this.m_lbPath.TabIndex = 0;
			// 
			// btDestFile
			// 
			this.m_btDestFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btDestFile.Location = new System.Drawing.Point(363, 24);
			this.m_btDestFile.Name = "btDestFile";
			this.m_btDestFile.Size = new System.Drawing.Size(73, 21);
			this.m_btDestFile.TabIndex = 2;
			this.m_btDestFile.Click += new System.EventHandler(m_btDestFile_Click);
			// 
			// edDestFile
			// 
			this.m_edDestFile.Location = new System.Drawing.Point(59, 24);
			this.m_edDestFile.Name = "edDestFile";
			this.m_edDestFile.Size = new System.Drawing.Size(297, 21);
			this.m_edDestFile.TabIndex = 1;
			this.m_edDestFile.Text = "";
			this.m_edDestFile.TextChanged += new System.EventHandler(m_edDestFile_TextChanged);
			// 
			// lbTemplate
			// 
			this.m_lbTemplate.AutoSize = true;
			this.m_lbTemplate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_lbTemplate.Location = new System.Drawing.Point(59, 208);
			this.m_lbTemplate.Name = "lbTemplate";
			this.m_lbTemplate.Size = new System.Drawing.Size(200, 14);
			this.m_lbTemplate.TabIndex = 7;
			// 
			// edTempFile
			// 
			this.m_edTempFile.Location = new System.Drawing.Point(59, 224);
			this.m_edTempFile.Name = "edTempFile";
			this.m_edTempFile.Size = new System.Drawing.Size(297, 21);
			this.m_edTempFile.TabIndex = 8;
			this.m_edTempFile.Text = "";
			// 
			// btTempFile
			// 
			this.m_btTempFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btTempFile.Location = new System.Drawing.Point(363, 224);
			this.m_btTempFile.Name = "btTempFile";
			this.m_btTempFile.Size = new System.Drawing.Size(73, 21);
			this.m_btTempFile.TabIndex = 9;
			this.m_btTempFile.Click += new System.EventHandler(m_btTempFile_Click);
			// 
			// FileFormatPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.m_edTempFile,
																		  this.m_btTempFile,
																		  this.m_lbTemplate,
																		  this.m_edDestFile,
																		  this.m_btDestFile,
																		  this.m_lbPath,
																		  this.m_btXml,
																		  this.m_btHtml,
																		  this.m_btExcel,
																		  this.m_btText});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "FileFormatPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);
		}

		private void LoadLanguage()
		{
			m_btExcel.Text = ControlCaptions.ExFormatXls();
			m_btText.Text = ControlCaptions.ExFormatTxt();
			m_btXml.Text = ControlCaptions.ExFormatXml();
			m_btHtml.Text = ControlCaptions.ExFormatHtml();
			m_lbPath.Text = ControlCaptions.ExDestinationFile();
			m_btDestFile.Text = ControlCaptions.ExBrowse();
			m_lbTemplate.Text = ControlCaptions.ExTemplate();
			m_btTempFile.Text = ControlCaptions.ExBrowseTemplate();
		}

		#endregion

		#region Interface members

		public string Caption
		{
			get	{ return ButtonCaptions.ExportFormatCaption(); }
		}

		public string Description
		{
			get	{ return ButtonCaptions.ExportFormatDesc(); }
		}

		public string HelpKeyword
		{
			get	{ return CommonHelpKeywords.ExportFileFormatPage; }
		}

		public bool CanContinue
		{
			get	{ return m_canContinue; }
		}

		public void LoadState(IWizard wizard)
		{
			DataExportWizard currWiz = wizard as DataExportWizard;
			if (currWiz.Options.Format == ExportFormat.XML) m_btXml.Checked = true;
			else if (currWiz.Options.Format == ExportFormat.Text) m_btText.Checked = true;
			else if (currWiz.Options.Format == ExportFormat.Excel) m_btExcel.Checked = true;
			else m_btHtml.Checked = true;

			m_needRewriteFile = currWiz.Options.CanRewrite;
			m_edDestFile.Text = currWiz.Options.FileName;
			currWiz.ChangeSequence = true;
		}

		public void SaveState(IWizard wizard)
		{
			DataExportWizard currWiz = wizard as DataExportWizard;
			if (currWiz == null) return;
			currWiz.Options.FileName = m_edDestFile.Text;
			currWiz.Options.CanRewrite = m_needRewriteFile;
			currWiz.Options.Format = CurrentFormat;

			// The options above are already stored before the template loads, even if the load
			// then fails.
			if (!m_processingTemplate && m_edTempFile.Text != string.Empty)
			{
				try
				{
					m_processingTemplate = true;
					wizard.LoadTemplate(m_edTempFile.Text);
				}
				catch (Exception e)
				{
					// A DbToolsException passes through unchanged. Any other error is wrapped
					// twice, keeping the original in the inner exception chain, into a
					// DbToolsException whose message starts with the can't-load-template caption.
					if (e is DbToolsException) throw;
					else
					{
						Exception ee = new Exception(ButtonCaptions.CantLoadTemplate() +
							System.Environment.NewLine + e.Message, e);
						DbToolsException de = new DbToolsException(ee.Message, ee);
						throw de;
					}
				}
				finally
				{
					// Cleared in every case, so a later SaveState can load a template again.
					m_processingTemplate = false;
				}
			}
		}

		public void LoadFromXml(XmlTextReader reader)
		{
			// The next node must be the ExportFormat element; its name attribute uses the same
			// extension words that SaveToXml writes through GetExtension.
			if (!reader.Read() || reader.Name != "ExportFormat")
				throw new ArgumentException("First subitem of the Root must be 'ExportFormat'");
			
			string format = reader.GetAttribute("name");
			switch (format)
			{
				case "html": m_btHtml.Checked = true; break;
				case "xml": m_btXml.Checked = true; break;
				case "txt": m_btText.Checked = true; break;
				case "xls": m_btExcel.Checked = true; break;
				default:
					throw new ArgumentException("'ExportFormat' element must have attribute 'name' " +
						"with one of following values:\n\thtm\n\txml\n\ttxt\n\txls");
			}
		}

		public void SaveToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("ExportFormat");
			writer.WriteAttributeString("name", ExportOptions.GetExtension(CurrentFormat));
			writer.WriteEndElement();
			writer.Flush();
		}

		#endregion

		#region Protected members

		#region OnCanContinueChanged, OnImediateChanges

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if (CanContinueChanged != null)
				CanContinueChanged(this, e);
		}

		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if (ImmediateChanges != null)
				ImmediateChanges(this, e);
		}

		#endregion

		#endregion

		#region Private members

		#region Fields

		private bool m_canContinue = true;
		#endregion

		#region Methods

		/// <summary>
		/// Raises CanContinueChanged only when the value actually changes.
		/// </summary>
		private void SetCanContinue(bool value)
		{
			if (m_canContinue == value) return;
			m_canContinue = value;
			OnCanContinueChanged(EventArgs.Empty);
		}

		private ExportFormat CurrentFormat
		{
			get
			{
				if (m_btHtml.Checked) return ExportFormat.HTML;
				if (m_btXml.Checked) return ExportFormat.XML;
				if (m_btText.Checked) return ExportFormat.Text;
				// Excel is the fallback when none of the other three buttons is checked.
				return ExportFormat.Excel;
			}
		}
		#endregion

		#region Event handlers

		private void m_btDestFile_Click(object sender, EventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.RestoreDirectory = true;
			dlg.CheckPathExists = false;
			// InitialDirectory receives the whole current file path from the box.
			dlg.InitialDirectory = m_edDestFile.Text;
			if (m_btHtml.Checked) dlg.Filter = ButtonCaptions.HtmlFilesMask() + "|" + GlossaryRes.AnyFileFilter;
			else if (m_btXml.Checked) dlg.Filter = ButtonCaptions.XmlFilesMask() + "|" + GlossaryRes.AnyFileFilter;
			else if (m_btText.Checked) dlg.Filter = ButtonCaptions.TxtFilesMask() + "|" + GlossaryRes.AnyFileFilter;
			else if (m_btExcel.Checked) dlg.Filter = ButtonCaptions.XlsFilesMask() + "|" + GlossaryRes.AnyFileFilter;
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				m_edDestFile.Text = dlg.FileName;
				// This is set after the text on purpose: assigning the text raises TextChanged,
				// which clears the flag, so the reverse order would lose it.
				m_needRewriteFile = true;
			}
		}

		private void m_edDestFile_TextChanged(object sender, EventArgs e)
		{
			// Any change to the text, typed or set in code, clears the save-dialog flag, and only
			// a non-empty name lets the wizard go on.
			m_needRewriteFile = false;
			SetCanContinue(m_edDestFile.Text.Length > 0);
		}

		private void m_btTempFile_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = ButtonCaptions.TemplateFilesMask();
			dlg.CheckFileExists = true;
			dlg.RestoreDirectory = true;
			dlg.InitialDirectory = m_edTempFile.Text;
			if (dlg.ShowDialog(this) == DialogResult.OK)
				m_edTempFile.Text = dlg.FileName;
		}

		private void m_btFormat_CheckedChanged(object sender, EventArgs e)
		{
			// This runs both for the button being unchecked and for the one being checked. For
			// example, "C:\out\data.html" becomes "C:\out\data.txt" when Text is picked, and a
			// path that ChangeExtension rejects is left as it is.
			m_needRewriteFile = false;
			try	{ m_edDestFile.Text = Path.ChangeExtension(m_edDestFile.Text, 
						  ExportOptions.GetExtension(CurrentFormat)); }
			catch (ArgumentException) {}
		}

		#endregion

		#endregion
	}

}
