/*
 * Shows and edits the code-formatting settings held by the OptionService behind
 * ServiceManager.Options. The constructor builds the controls, sets their captions, then fills the
 * two case drop-downs. LoadToControls copies the stored settings into the controls, and
 * ApplyChanges writes them back. The settings are stored as list positions, so the order of items
 * added in the constructor decides what each stored number means.
 */
using JallaRel.XBars;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Schema;

namespace JallaRel.DbTools
{
    public class CodeFormattingGeneralOptions : BaseOptionsControl
    {
        private System.Windows.Forms.Label lbSettings;
        private System.Windows.Forms.Label lbSettingsPan;
        private System.Windows.Forms.ComboBox cbKeywordCase;
        private System.Windows.Forms.Label lbKeywordCase;
        private System.Windows.Forms.ComboBox cbIdentifierCase;
        private System.Windows.Forms.Label lbIdentifierCase;
        private System.Windows.Forms.CheckBox chkSmartKeywords;
        private System.Windows.Forms.CheckBox chkSmartIdentifiers;
        private System.Windows.Forms.Label lbSmartFormatting;
        private System.Windows.Forms.Label lbSmartFormattingPan;
        private System.ComponentModel.IContainer components;

        public CodeFormattingGeneralOptions()
        {
            this.InitializeComponent();
            this.SetupUI();
            // This runs after InitializeComponent so the combo exists. Each item's position is the
            // value kept in FormatKeywordCase; for example, index 2 means Caps. Keyword case
            // offers three choices.
            cbKeywordCase.Items.AddRange(
                new object[]{
                              GlossaryRes.Upper,
                              GlossaryRes.Lower, 
                              GlossaryRes.Caps});
            // Identifier case adds a fourth entry, Original, at index 3. Reordering these items
            // would change the meaning of values already saved.
            cbIdentifierCase.Items.AddRange(
                new object[]{
                              GlossaryRes.Upper,
                              GlossaryRes.Lower, 
                              GlossaryRes.Caps,
                              GlossaryRes.Original});
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Assumes ServiceManager.Options is an OptionService; with any other type the cast
        /// gives null and the next line throws.
        /// </summary>
        public override void LoadToControls()
        {
            OptionService p = ServiceManager.Options as OptionService;

            // A stored index must fall within -1 to item count minus one, or the ComboBox throws
            // ArgumentOutOfRangeException.
            cbKeywordCase.SelectedIndex = p.FormatKeywordCase;
            cbIdentifierCase.SelectedIndex = p.FormatIdentifierCase;

            chkSmartIdentifiers.Checked = p.SmartIdentifierCase;
            chkSmartKeywords.Checked = p.SmartKeywordCase;
        }

        public override void ApplyChanges()
        {
            // Like LoadToControls, this relies on the cast succeeding.
            OptionService p = ServiceManager.Options as OptionService;

            // If nothing is selected, SelectedIndex is -1 and that value is stored unchanged.
            p.FormatKeywordCase = cbKeywordCase.SelectedIndex;
            p.FormatIdentifierCase = cbIdentifierCase.SelectedIndex;

            p.SmartIdentifierCase = chkSmartIdentifiers.Checked;
            p.SmartKeywordCase = chkSmartKeywords.Checked;
        }

        private void InitializeComponent()
        {
            this.lbSettingsPan = new System.Windows.Forms.Label();
            this.lbSettings = new System.Windows.Forms.Label();
            this.cbKeywordCase = new System.Windows.Forms.ComboBox();
            this.lbKeywordCase = new System.Windows.Forms.Label();
            this.cbIdentifierCase = new System.Windows.Forms.ComboBox();
            this.lbIdentifierCase = new System.Windows.Forms.Label();
            this.chkSmartKeywords = new System.Windows.Forms.CheckBox();
            this.chkSmartIdentifiers = new System.Windows.Forms.CheckBox();
            this.lbSmartFormatting = new System.Windows.Forms.Label();
            this.lbSmartFormattingPan = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbSettingsPan
            // 
            this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
            this.lbSettingsPan.Name = "lbSettingsPan";
            this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
            this.lbSettingsPan.TabIndex = 0;
            // 
            // lbSettings
            // 
            this.lbSettings.AutoSize = true;
            this.lbSettings.Location = new System.Drawing.Point(8, 0);
            this.lbSettings.Name = "lbSettings";
            this.lbSettings.Size = new System.Drawing.Size(45, 16);
            this.lbSettings.TabIndex = 0;
            // 
            // cbKeywordCase
            // 
            this.cbKeywordCase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbKeywordCase.Location = new System.Drawing.Point(16, 38);
            this.cbKeywordCase.Name = "cbKeywordCase";
            this.cbKeywordCase.Size = new System.Drawing.Size(121, 21);
            this.cbKeywordCase.TabIndex = 2;
            // 
            // lbKeywordCase
            // 
            this.lbKeywordCase.AutoSize = true;
            this.lbKeywordCase.Location = new System.Drawing.Point(16, 23);
            this.lbKeywordCase.Name = "lbKeywordCase";
            this.lbKeywordCase.Size = new System.Drawing.Size(78, 16);
            this.lbKeywordCase.TabIndex = 3;
            // 
            // cbIdentifierCase
            // 
            this.cbIdentifierCase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbIdentifierCase.Location = new System.Drawing.Point(16, 82);
            this.cbIdentifierCase.Name = "cbIdentifierCase";
            this.cbIdentifierCase.Size = new System.Drawing.Size(121, 21);
            this.cbIdentifierCase.TabIndex = 2;
            // 
            // lbIdentifierCase
            // 
            this.lbIdentifierCase.AutoSize = true;
            this.lbIdentifierCase.Location = new System.Drawing.Point(16, 67);
            this.lbIdentifierCase.Name = "lbIdentifierCase";
            this.lbIdentifierCase.Size = new System.Drawing.Size(78, 16);
            this.lbIdentifierCase.TabIndex = 3;
            // 
            // chkSmartKeywords
            // 
            this.chkSmartKeywords.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSmartKeywords.Location = new System.Drawing.Point(16, 136);
            this.chkSmartKeywords.Name = "chkSmartKeywords";
            this.chkSmartKeywords.TabIndex = 0;
            this.chkSmartKeywords.Size = new System.Drawing.Size(120, 18);
            // 
            // chkSmartIdentifiers
            // 
            this.chkSmartIdentifiers.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSmartIdentifiers.Location = new System.Drawing.Point(16, 157);
            this.chkSmartIdentifiers.Name = "chkSmartIdentifiers";
            this.chkSmartIdentifiers.TabIndex = 0;
            this.chkSmartIdentifiers.Size = new System.Drawing.Size(120, 18);
            // 
            // lbSmartFormatting
            // 
            this.lbSmartFormatting.AutoSize = true;
            this.lbSmartFormatting.Location = new System.Drawing.Point(8, 118);
            this.lbSmartFormatting.Name = "lbSmartFormatting";
            this.lbSmartFormatting.Size = new System.Drawing.Size(158, 16);
            this.lbSmartFormatting.TabIndex = 0;
            // 
            // lbSmartFormattingPan
            // 
            this.lbSmartFormattingPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbSmartFormattingPan.Location = new System.Drawing.Point(56, 124);
            this.lbSmartFormattingPan.Name = "lbSmartFormattingPan";
            this.lbSmartFormattingPan.Size = new System.Drawing.Size(352, 2);
            this.lbSmartFormattingPan.TabIndex = 0;
            // 
            // CodeFormattingGeneralOptions
            // 
            this.Controls.Add(this.cbKeywordCase);
            this.Controls.Add(this.lbSettings);
            this.Controls.Add(this.lbSettingsPan);
            this.Controls.Add(this.cbIdentifierCase);
            this.Controls.Add(this.chkSmartIdentifiers);
            this.Controls.Add(this.chkSmartKeywords);
            this.Controls.Add(this.lbSmartFormatting);
            this.Controls.Add(this.lbSmartFormattingPan);
            this.Controls.Add(this.lbKeywordCase);
            this.Controls.Add(this.lbIdentifierCase);
            this.Name = "CodeFormattingGeneralOptions";
            this.Size = new System.Drawing.Size(528, 432);
            this.ResumeLayout(false);
        }

        private void SetupUI()
        {
            // Captions come from FormattingLabels instead of InitializeComponent, so this must run
            // after the controls are created.
            this.chkSmartKeywords.Text = FormattingLabels.SmartKeywordsText();
            this.chkSmartIdentifiers.Text = FormattingLabels.SmartIdentifiersText();
            this.lbSettings.Text = FormattingLabels.SettingsText();
            this.lbKeywordCase.Text = FormattingLabels.KeywordCaseText();
            this.lbIdentifierCase.Text = FormattingLabels.IdentifierCaseText();
            this.lbSmartFormatting.Text = FormattingLabels.SmartFormattingText();
        }
    }
}
