/*
 * Wizard page for the text export settings: header and footer text, the column separator, column
 * alignment and quoting. Every control's change handler writes straight into the wizard's
 * ExportOptions through m_wizard, which LoadState sets. As a result, SaveState has nothing to do,
 * and SaveToXml reads the options rather than the controls. LoadFromXml only sets the controls and
 * relies on those handlers to carry the values into the options.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
	public class TextOptionsPage : ScalableControl, IWizardPage
	{
		private TextBox m_edHeader;
		private TextBox m_edFooter;
		private GroupBox m_gbSeparators;
		private RadioButton m_btTab;
		private RadioButton m_btWhitespace;
		private RadioButton m_btOther;
		private TextBox m_edSeparator;
		private CheckBox m_chkAlignColumns;
		private CheckBox m_chkQuote;
		private Label m_lbStart;
		private Label m_lbEnd;

		/// <summary>
		/// Set in LoadState; every change handler writes through it.
		/// </summary>
		private DataExportWizard m_wizard;
		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		#region Constructor

		public TextOptionsPage()
		{
			InitializeComponent();
			LoadLanguage();
		}

		private void InitializeComponent()
		{
			this.m_edHeader = new System.Windows.Forms.TextBox();
			this.m_edFooter = new System.Windows.Forms.TextBox();
			this.m_gbSeparators = new System.Windows.Forms.GroupBox();
			this.m_edSeparator = new System.Windows.Forms.TextBox();
			this.m_btOther = new System.Windows.Forms.RadioButton();
			this.m_btWhitespace = new System.Windows.Forms.RadioButton();
			this.m_btTab = new System.Windows.Forms.RadioButton();
			this.m_chkAlignColumns = new System.Windows.Forms.CheckBox();
			this.m_chkQuote = new System.Windows.Forms.CheckBox();
			this.m_lbStart = new System.Windows.Forms.Label();
			this.m_lbEnd = new System.Windows.Forms.Label();
			this.m_gbSeparators.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_edHeader
			// 
			this.m_edHeader.Location = new System.Drawing.Point(24, 42);
			this.m_edHeader.Name = "edHeader";
			this.m_edHeader.Size = new System.Drawing.Size(209, 21);
			this.m_edHeader.TabIndex = 1;
			this.m_edHeader.Text = "";
			this.m_edHeader.TextChanged += new System.EventHandler(m_ed_TextChanged);
			// 
			// m_edFooter
			// 
			this.m_edFooter.Location = new System.Drawing.Point(24, 96);
			this.m_edFooter.Name = "edFooter";
			this.m_edFooter.Size = new System.Drawing.Size(209, 21);
			this.m_edFooter.TabIndex = 3;
			this.m_edFooter.Text = "";
			this.m_edFooter.TextChanged += new System.EventHandler(m_ed_TextChanged);
			// 
			// m_gbSeparators
			// 
			this.m_gbSeparators.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.m_edSeparator,
																						 this.m_btOther,
																						 this.m_btWhitespace,
																						 this.m_btTab});
			this.m_gbSeparators.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_gbSeparators.Location = new System.Drawing.Point(264, 25);
			this.m_gbSeparators.Name = "gbSeparators";
			this.m_gbSeparators.Size = new System.Drawing.Size(213, 94);
			this.m_gbSeparators.TabIndex = 4;
			this.m_gbSeparators.TabStop = false;
			// 
			// m_edSeparator
			// 
			this.m_edSeparator.Location = new System.Drawing.Point(80, 57);
			this.m_edSeparator.Name = "edSeparator";
			this.m_edSeparator.Size = new System.Drawing.Size(81, 21);
			this.m_edSeparator.TabIndex = 8;
			this.m_edSeparator.Text = "";
			this.m_edSeparator.TextChanged += new System.EventHandler(m_edSeparator_TextChanged);
			// 
			// m_btOther
			// 
			this.m_btOther.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btOther.Location = new System.Drawing.Point(16, 56);
			this.m_btOther.Name = "btOther";
			this.m_btOther.Size = new System.Drawing.Size(63, 24);
			this.m_btOther.TabIndex = 7;
			this.m_btOther.TabStop = true;
			this.m_btOther.CheckedChanged += new System.EventHandler(m_btSeparator_CheckedChanged);
			// 
			// m_btWhitespace
			// 
			this.m_btWhitespace.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btWhitespace.Location = new System.Drawing.Point(112, 24);
			this.m_btWhitespace.Name = "btWhitespace";
			this.m_btWhitespace.Size = new System.Drawing.Size(95, 24);
			this.m_btWhitespace.TabIndex = 6;
			this.m_btWhitespace.TabStop = true;
			this.m_btWhitespace.CheckedChanged += new System.EventHandler(m_btSeparator_CheckedChanged);
			// 
			// m_btTab
			// 
			this.m_btTab.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_btTab.Location = new System.Drawing.Point(16, 24);
			this.m_btTab.Name = "btTab";
			this.m_btTab.Size = new System.Drawing.Size(88, 24);
			this.m_btTab.TabIndex = 5;
			this.m_btTab.TabStop = true;
			this.m_btTab.CheckedChanged += new System.EventHandler(m_btSeparator_CheckedChanged);
			// 
			// m_chkAlignColumns
			// 
			this.m_chkAlignColumns.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkAlignColumns.Location = new System.Drawing.Point(24, 152);
			this.m_chkAlignColumns.Name = "chkAlignColumns";
			this.m_chkAlignColumns.Size = new System.Drawing.Size(145, 24);
			this.m_chkAlignColumns.TabIndex = 9;
			this.m_chkAlignColumns.CheckedChanged += new System.EventHandler(m_chk_CheckedChanged);
			// 
			// m_chkQuote
			// 
			this.m_chkQuote.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_chkQuote.Location = new System.Drawing.Point(24, 184);
			this.m_chkQuote.Name = "chkQuote";
			this.m_chkQuote.TabIndex = 10;
			this.m_chkQuote.CheckedChanged += new System.EventHandler(m_chk_CheckedChanged);
			// 
			// m_lbStart
			// 
			this.m_lbStart.AutoSize = true;
			this.m_lbStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_lbStart.Location = new System.Drawing.Point(24, 25);
			this.m_lbStart.Name = "lbStart";
			this.m_lbStart.Size = new System.Drawing.Size(79, 14);
			this.m_lbStart.TabIndex = 0;
			// 
			// m_lbEnd
			// 
			this.m_lbEnd.AutoSize = true;
			this.m_lbEnd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_lbEnd.Location = new System.Drawing.Point(24, 79);
			this.m_lbEnd.Name = "lbEnd";
			this.m_lbEnd.Size = new System.Drawing.Size(74, 14);
			this.m_lbEnd.TabIndex = 2;
			// 
			// TextOptionsPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.m_chkQuote,
																		  this.m_chkAlignColumns,
																		  this.m_gbSeparators,
																		  this.m_edHeader,
																		  this.m_lbStart,
																		  this.m_edFooter,
																		  this.m_lbEnd});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "TextOptionsPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.m_gbSeparators.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void LoadLanguage()
		{
			m_gbSeparators.Text = ControlCaptions.SeparatorsGroup();
			m_btOther.Text = ControlCaptions.OtherChar();
			m_btWhitespace.Text = ControlCaptions.WhiteSpace();
			m_btTab.Text = ControlCaptions.TabChar();
			m_chkAlignColumns.Text = ControlCaptions.AlignMultiLine();
			m_chkQuote.Text = ControlCaptions.QuoteData();
			m_lbStart.Text = ControlCaptions.FileHeader();
			m_lbEnd.Text = ControlCaptions.FileFooter();
		}

		#endregion

		#region Interface members

		public string Caption
		{
			get	{ return ButtonCaptions.TextOptionsCaption(); }
		}

		public string Description
		{
			get	{ return ButtonCaptions.TextOptionsDesc(); }
		}

		public string HelpKeyword
		{
			get	{ return CommonHelpKeywords.ExportTxtOptionsPage; }
		}

		public bool CanContinue
		{
			get	{ return true; }
		}

		public void LoadState(IWizard wizard)
		{
			m_wizard = wizard as DataExportWizard;
			m_edHeader.Text = m_wizard.Options.BeginString;
			m_edFooter.Text = m_wizard.Options.EndString;

			string separator = m_wizard.Options.Separator;
			// Tab and space map to their own buttons; any other string, for example ";", selects
			// "other" and goes into the edit box.
			if (separator == "\t") m_btTab.Checked = true;
			else if (separator == " ") m_btWhitespace.Checked = true;
			else
			{
				// Checking "other" fires the handler, which copies the still-old edit box text
				// into Separator; the next line's TextChanged then stores the real value, kept in
				// separator.
				m_btOther.Checked = true;
				m_edSeparator.Text = separator;
			}

			m_chkAlignColumns.Checked = m_wizard.Options.AlignColumnWidth;
			m_chkQuote.Checked = m_wizard.Options.QuoteData;
		}

		public void SaveState(IWizard wizard)
		{}

		public void LoadFromXml(XmlTextReader reader)
		{
			// The next node must be the TextOptions element written by SaveToXml.
			if (!reader.Read() || reader.Name != "TextOptions")
				throw new ArgumentException("Third subitem of the Root must be 'TextOptions'");

			m_edHeader.Text = reader.GetAttribute("start");
			m_edFooter.Text = reader.GetAttribute("end");

			string separator = reader.GetAttribute("separator");
			if (separator == " ") 
				m_btWhitespace.Checked = true;
			else if (separator == "\t")
				m_btTab.Checked = true;
			else
			{
				m_btOther.Checked = true;
				m_edSeparator.Text = separator;
			}

			// bool.Parse accepts, ignoring case, the "True" or "False" text that SaveToXml writes
			// with bool.ToString.
			m_chkAlignColumns.Checked = bool.Parse(reader.GetAttribute("align"));
			m_chkQuote.Checked = bool.Parse(reader.GetAttribute("quote"));
		}

		public void SaveToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("TextOptions");
			// Values come from the options, which the handlers keep equal to the controls.
			writer.WriteAttributeString("start", m_wizard.Options.BeginString);
			writer.WriteAttributeString("end", m_wizard.Options.EndString);
			writer.WriteAttributeString("separator", m_wizard.Options.Separator);
			writer.WriteAttributeString("align", m_wizard.Options.AlignColumnWidth.ToString());
			writer.WriteAttributeString("quote", m_wizard.Options.QuoteData.ToString());
			writer.WriteEndElement();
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

		#region Event handlers

		private void m_btSeparator_CheckedChanged(object sender, EventArgs e)
		{
			// Raised for the button losing its check as well as for the one gaining it, so the
			// final call sees the new state. The edit box is usable only while "other" is checked,
			// and that choice uses the box text, which may be empty, as the separator.
			m_edSeparator.Enabled = m_btOther.Checked;
			if (m_btTab.Checked) m_wizard.Options.Separator = "\t";
			else if (m_btWhitespace.Checked) m_wizard.Options.Separator = " ";
			else m_wizard.Options.Separator = m_edSeparator.Text;
		}

		private void m_edSeparator_TextChanged(object sender, EventArgs e)
		{
			// Runs on any text change, including the one LoadState and LoadFromXml make right
			// after checking "other".
			m_wizard.Options.Separator = m_edSeparator.Text;
		}

		private void m_ed_TextChanged(object sender, EventArgs e)
		{
			// Header and footer share one handler; any sender other than the header box is taken
			// as the footer.
			if (sender == m_edHeader) m_wizard.Options.BeginString = m_edHeader.Text;
			else m_wizard.Options.EndString = m_edFooter.Text;
		}

		private void m_chk_CheckedChanged(object sender, EventArgs e)
		{
			// Same pattern for the two check boxes: any sender other than the align box updates
			// QuoteData.
			if (sender == m_chkAlignColumns)
				m_wizard.Options.AlignColumnWidth = m_chkAlignColumns.Checked;
			else
				m_wizard.Options.QuoteData = m_chkQuote.Checked; 
		}
		#endregion

		#endregion
	}
}
