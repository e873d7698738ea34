/*
 * Shows and stores the CSV settings of the wizard's current export: Unicode output, a header row
 * of column names, the column separator and the quote character. LoadStateInternal copies the
 * CsvExport options into the controls, and SaveState writes them back through the options'
 * setters. Both methods cast Wizard to DataExportWizard and its ExportInstance to CsvExport.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Devart.Data.Export.Csv;

namespace Devart.SytaTor.Wizards
{
    public class CsvOptionsPage : WizardPage
    {
        private TextBox edQuoteString;
        private TextBox edColumnSeparator;
        private Label lbQuoteString;
        private Label lbColumnSeparator;
        private CheckBox chShowTableHeader;
        private CheckBox chUseUnicode;
        private Label lbComment;
        public CsvOptionsPage(IWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
            InitializeLocalization();
        }

        protected override void LoadStateInternal(bool reload)
        {
            CsvExport export = (CsvExport)((DataExportWizard)Wizard).ExportInstance;
            // Only Encoding.Unicode itself checks the box. Any other encoding loads as unchecked
            // and is saved back as Encoding.Default.
            chUseUnicode.Checked = export.Options.Encoding == Encoding.Unicode;
            chShowTableHeader.Checked = export.Options.AutoColumnNaming;
            edColumnSeparator.Text = export.Options.ColumnDelimiter.ToString();
            edQuoteString.Text = export.Options.ColumnDelimiterRegulation.ToString();
        }

        public override void SaveState()
        {
            CsvExport export = (CsvExport)((DataExportWizard)Wizard).ExportInstance;
            export.Options.SetEncoding(chUseUnicode.Checked ? Encoding.Unicode : Encoding.Default);
            export.Options.SetAutoColumnNaming(chShowTableHeader.Checked);
            // The edit box limits typed input to one character, and an empty box stores '\0' as
            // the separator.
            export.Options.SetColumnDelimiter(edColumnSeparator.Text.Length > 0 ? ((char)edColumnSeparator.Text[0]) : '\0');
            export.Options.SetColumnDelimiterRegulation(edQuoteString.Text);
        }

        #region Initialize UI

        private void InitializeComponent()
        {
            this.edQuoteString = new System.Windows.Forms.TextBox();
            this.edColumnSeparator = new System.Windows.Forms.TextBox();
            this.lbQuoteString = new System.Windows.Forms.Label();
            this.lbColumnSeparator = new System.Windows.Forms.Label();
            this.chShowTableHeader = new System.Windows.Forms.CheckBox();
            this.chUseUnicode = new System.Windows.Forms.CheckBox();
            this.lbComment = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // edQuoteString
            // 
            this.edQuoteString.Location = new System.Drawing.Point(161, 118);
            this.edQuoteString.MaxLength = 1;
            this.edQuoteString.Name = "edQuoteString";
            this.edQuoteString.Size = new System.Drawing.Size(38, 20);
            this.edQuoteString.TabIndex = 6;
            // 
            // edColumnSeparator
            // 
            this.edColumnSeparator.Location = new System.Drawing.Point(161, 92);
            this.edColumnSeparator.MaxLength = 1;
            this.edColumnSeparator.Name = "edColumnSeparator";
            this.edColumnSeparator.Size = new System.Drawing.Size(38, 20);
            this.edColumnSeparator.TabIndex = 4;
            // 
            // lbQuoteString
            // 
            this.lbQuoteString.AutoSize = true;
            this.lbQuoteString.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbQuoteString.Location = new System.Drawing.Point(33, 122);
            this.lbQuoteString.Name = "lbQuoteString";
            this.lbQuoteString.Size = new System.Drawing.Size(67, 13);
            this.lbQuoteString.TabIndex = 5;
            // 
            // lbColumnSeparator
            // 
            this.lbColumnSeparator.AutoSize = true;
            this.lbColumnSeparator.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbColumnSeparator.Location = new System.Drawing.Point(33, 96);
            this.lbColumnSeparator.Name = "lbColumnSeparator";
            this.lbColumnSeparator.Size = new System.Drawing.Size(92, 13);
            this.lbColumnSeparator.TabIndex = 3;
            // 
            // chShowTableHeader
            // 
            this.chShowTableHeader.AutoSize = true;
            this.chShowTableHeader.Checked = true;
            this.chShowTableHeader.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chShowTableHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chShowTableHeader.Location = new System.Drawing.Point(33, 66);
            this.chShowTableHeader.Name = "chShowTableHeader";
            this.chShowTableHeader.Size = new System.Drawing.Size(121, 18);
            this.chShowTableHeader.TabIndex = 2;
            this.chShowTableHeader.UseVisualStyleBackColor = true;
            // 
            // chUseUnicode
            // 
            this.chUseUnicode.AutoSize = true;
            this.chUseUnicode.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chUseUnicode.Location = new System.Drawing.Point(33, 43);
            this.chUseUnicode.Name = "chUseUnicode";
            this.chUseUnicode.Size = new System.Drawing.Size(94, 18);
            this.chUseUnicode.TabIndex = 1;
            this.chUseUnicode.UseVisualStyleBackColor = true;
            // 
            // lbComment
            // 
            this.lbComment.AutoSize = true;
            this.lbComment.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbComment.Location = new System.Drawing.Point(20, 15);
            this.lbComment.Name = "lbComment";
            this.lbComment.Size = new System.Drawing.Size(314, 13);
            this.lbComment.TabIndex = 0;
            // 
            // CsvOptionsPage
            // 
            this.Controls.Add(this.lbComment);
            this.Controls.Add(this.edQuoteString);
            this.Controls.Add(this.edColumnSeparator);
            this.Controls.Add(this.lbQuoteString);
            this.Controls.Add(this.lbColumnSeparator);
            this.Controls.Add(this.chShowTableHeader);
            this.Controls.Add(this.chUseUnicode);
            this.Location = new System.Drawing.Point(0, 72);
            this.Name = "CsvOptionsPage";
            this.Size = new System.Drawing.Size(495, 268);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void InitializeLocalization()
        {
            lbQuoteString.Text = WizardsRes.CsvOptionsPage_lbQuoteStringText;
            lbColumnSeparator.Text = WizardsRes.CsvOptionsPage_lbColumnSeparatorText;
            chShowTableHeader.Text = WizardsRes.CsvOptionsPage_chShowTableHeaderText;
            chUseUnicode.Text = WizardsRes.CsvOptionsPage_chUseUnicodeText;
            lbComment.Text = WizardsRes.CsvOptionsPage_lbCommentText;
        }

        #endregion
    }
}
