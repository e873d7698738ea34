/*
 * Options page for the data editor's grid colors. A combo picks one of six row or cell states, and
 * two color editors set that state's back and fore colors, previewed on a sample label.
 * LoadToControls opens the "DataEditor" option group, copies its twelve colors into a working
 * array and fills the combo. Edits change only that array until ApplyChanges writes all of it back
 * and commits the group; DiscardChanges closes the group without saving. Selecting a state loads
 * its pair into the editors, and their change handlers store edits back into the same slots.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
    public class DataEditorColorsOptions : BaseOptionsControl
    {
        private Label label17;
        private LineControl label18;
        private DevExpress.XtraEditors.ComboBoxEdit edStyle;
        private Label lbStyle;
        private DevExpress.XtraEditors.ColorEdit edBackColor;
        private Label lbBackColor;
        private DevExpress.XtraEditors.ColorEdit edForeColor;
        private Label lbForeColor;
        private Label lbItemSample;
        private Label lbSampleText;
        private System.ComponentModel.IContainer components = null;

        private DataEditorOptionGroup FDataEditorOpts = null;
        /// <summary>
        /// Working copy of the colors as back/fore pairs: the state at combo index i keeps its back
        /// color at 2*i and its fore color at 2*i+1, in the order InitElemsList adds the states.
        /// For example, index 3 (inactive selected row) uses slots 6 and 7.
        /// </summary>
        private System.Drawing.Color[] FColors = new System.Drawing.Color[12];

        /// <summary>
        /// Starts true so that AdjustControls does nothing until the constructor clears it.
        /// AdjustControls sets it back to true after one pass, so the VS layout is applied at most
        /// once.
        /// </summary>
        private bool FFormLoaded = true;

        //---------------------------------------------------------------------
        public DataEditorColorsOptions()
        {
            InitializeComponent();
            LoadOptionsStrings();
            FFormLoaded = false;
        }

        //---------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit dispose; base.Dispose then
            // releases the child controls.
            if(disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        //---------------------------------------------------------------------
        public override string HelpKeyword { get { return CommonHelpKeywords.OptionsDataEditorColors; } }

        //---------------------------------------------------------------------
        public override void LoadToControls()
        {
            // FDataEditorOpts is assigned only here, so ApplyChanges relies on an earlier load.
            FDataEditorOpts = (DataEditorOptionGroup)ServiceManager.Options.StartEditGroup("DataEditor");

            FColors[0] = FDataEditorOpts.EvenRowBackColor;
            FColors[1] = FDataEditorOpts.EvenRowForeColor;
            FColors[2] = FDataEditorOpts.FocusedCellBackColor;
            FColors[3] = FDataEditorOpts.FocusedCellForeColor;
            FColors[4] = FDataEditorOpts.FocusedRowBackColor;
            FColors[5] = FDataEditorOpts.FocusedRowForeColor;
            FColors[6] = FDataEditorOpts.InactiveRowBackColor;
            FColors[7] = FDataEditorOpts.InactiveRowForeColor;
            FColors[8] = FDataEditorOpts.OddRowBackColor;
            FColors[9] = FDataEditorOpts.OddRowForeColor;
            FColors[10] = FDataEditorOpts.SelectedRowBackColor;
            FColors[11] = FDataEditorOpts.SelectedRowForeColor;

            // The array has to be filled first. InitElemsList selects index 0, and that selection
            // immediately reads slots 0 and 1 into the editors and the preview.
            InitElemsList();
        }
        
        //---------------------------------------------------------------------
        public override void ApplyChanges()
        {
            // All twelve values are written back whether or not they were edited. Unedited slots
            // still hold what LoadToControls read.
            FDataEditorOpts.EvenRowBackColor = FColors[0];
            FDataEditorOpts.EvenRowForeColor = FColors[1];
            FDataEditorOpts.FocusedCellBackColor = FColors[2];
            FDataEditorOpts.FocusedCellForeColor = FColors[3];
            FDataEditorOpts.FocusedRowBackColor = FColors[4];
            FDataEditorOpts.FocusedRowForeColor = FColors[5];
            FDataEditorOpts.InactiveRowBackColor = FColors[6];
            FDataEditorOpts.InactiveRowForeColor = FColors[7];
            FDataEditorOpts.OddRowBackColor = FColors[8];
            FDataEditorOpts.OddRowForeColor = FColors[9];
            FDataEditorOpts.SelectedRowBackColor = FColors[10];
            FDataEditorOpts.SelectedRowForeColor = FColors[11];
            ServiceManager.Options.FinishEditGroup("DataEditor", true);
        }
        
        //---------------------------------------------------------------------
        public override void DiscardChanges()
        {
            base.DiscardChanges();
            ServiceManager.Options.FinishEditGroup("DataEditor", false);
        }

        //---------------------------------------------------------------------
        protected override void AdjustControls()
        {
            // The layout below runs only when the host IDE type is "VS" and the constructor has
            // finished.
            if (ServiceManager.Shell.IdeType == "VS" && !FFormLoaded)//Adjust size only if in VS
            {
                // Worked example with a page width of 424: w is 392, and each editor is (392 - 16)
                // / 2 = 188 wide. The fore-color column then starts at 424 - 16 - 188 = 220, so
                // the two columns span 16 to 204 and 220 to 408 with a 16-pixel gap. The sample
                // label spans the same 392 pixels.
                int w = BaseOptionsControl.DefaultPageSize.Width - 32;
                lbStyle.Left = edStyle.Left = edBackColor.Left = lbBackColor.Left = 16;
                edStyle.Width = edForeColor.Width = edBackColor.Width = (w - 16)/2;
                lbForeColor.Left = edForeColor.Left = BaseOptionsControl.DefaultPageSize.Width - 16 - edForeColor.Width;
                lbSampleText.Left = lbItemSample.Left = 16; lbItemSample.Width = w ;

                FFormLoaded = true;
            }
        }

        //---------------------------------------------------------------------
        private void InitElemsList()
        {
            edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_EvenRows);
            edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_FocusedCell);
            edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_FocusedRow);
            edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_InactiveSelectedRow);
            edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_OddRows);
            edStyle.Properties.Items.Add(SR.DataEditorColorsOptions_SelectedRow);
            // Selecting index 0 fires edStyle_SelectedIndexChanged, which loads the first state's
            // pair into the editors.
            edStyle.SelectedIndex = 0;
        }

        //---------------------------------------------------------------------
        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new Devart.SytaTor.LineControl();
            this.edStyle = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lbStyle = new System.Windows.Forms.Label();
            this.edBackColor = new DevExpress.XtraEditors.ColorEdit();
            this.lbBackColor = new System.Windows.Forms.Label();
            this.edForeColor = new DevExpress.XtraEditors.ColorEdit();
            this.lbForeColor = new System.Windows.Forms.Label();
            this.lbItemSample = new System.Windows.Forms.Label();
            this.lbSampleText = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.edStyle.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edBackColor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edForeColor.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label17.Location = new System.Drawing.Point(8, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(45, 13);
            this.label17.TabIndex = 15;
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(52, 6);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(352, 2);
            // 
            // edStyle
            // 
            this.edStyle.Location = new System.Drawing.Point(16, 40);
            this.edStyle.Name = "edStyle";
            this.edStyle.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.edStyle.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																																							new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.edStyle.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.edStyle.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.edStyle.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.edStyle.Size = new System.Drawing.Size(180, 20);
            this.edStyle.TabIndex = 1;
            this.edStyle.SelectedIndexChanged += new System.EventHandler(this.edStyle_SelectedIndexChanged);
            // 
            // lbStyle
            // 
            this.lbStyle.AutoSize = true;
            this.lbStyle.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbStyle.Location = new System.Drawing.Point(16, 22);
            this.lbStyle.Name = "lbStyle";
            this.lbStyle.Size = new System.Drawing.Size(66, 13);
            this.lbStyle.TabIndex = 0;
            // 
            // edBackColor
            // 
            this.edBackColor.EditValue = System.Drawing.Color.Empty;
            this.edBackColor.Location = new System.Drawing.Point(16, 88);
            this.edBackColor.Name = "edBackColor";
            this.edBackColor.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.edBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																																							   new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.edBackColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.edBackColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.edBackColor.Size = new System.Drawing.Size(180, 20);
            this.edBackColor.TabIndex = 3;
            this.edBackColor.EditValueChanged += new System.EventHandler(this.edBackColor_EditValueChanged);
            // 
            // lbBackColor
            // 
            this.lbBackColor.AutoSize = true;
            this.lbBackColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbBackColor.Location = new System.Drawing.Point(16, 70);
            this.lbBackColor.Name = "lbBackColor";
            this.lbBackColor.Size = new System.Drawing.Size(90, 13);
            this.lbBackColor.TabIndex = 2;
            // 
            // edForeColor
            // 
            this.edForeColor.EditValue = System.Drawing.Color.Empty;
            this.edForeColor.Location = new System.Drawing.Point(212, 88);
            this.edForeColor.Name = "edForeColor";
            this.edForeColor.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.edForeColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																																							   new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.edForeColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.edForeColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.edForeColor.Size = new System.Drawing.Size(180, 20);
            this.edForeColor.TabIndex = 5;
            this.edForeColor.EditValueChanged += new System.EventHandler(this.edForeColor_EditValueChanged);
            // 
            // lbForeColor
            // 
            this.lbForeColor.AutoSize = true;
            this.lbForeColor.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbForeColor.Location = new System.Drawing.Point(212, 70);
            this.lbForeColor.Name = "lbForeColor";
            this.lbForeColor.Size = new System.Drawing.Size(84, 13);
            this.lbForeColor.TabIndex = 4;
            // 
            // lbItemSample
            // 
            this.lbItemSample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lbItemSample.Location = new System.Drawing.Point(16, 152);
            this.lbItemSample.Name = "lbItemSample";
            this.lbItemSample.Size = new System.Drawing.Size(376, 48);
            this.lbItemSample.TabIndex = 7;
            this.lbItemSample.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbSampleText
            // 
            this.lbSampleText.AutoSize = true;
            this.lbSampleText.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbSampleText.Location = new System.Drawing.Point(16, 134);
            this.lbSampleText.Name = "lbSampleText";
            this.lbSampleText.Size = new System.Drawing.Size(45, 13);
            this.lbSampleText.TabIndex = 6;
            // 
            // DataEditorColorsOptions
            // 
            this.Controls.Add(this.label17);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.edStyle);
            this.Controls.Add(this.lbStyle);
            this.Controls.Add(this.edBackColor);
            this.Controls.Add(this.lbBackColor);
            this.Controls.Add(this.edForeColor);
            this.Controls.Add(this.lbForeColor);
            this.Controls.Add(this.lbItemSample);
            this.Controls.Add(this.lbSampleText);
            this.Name = "DataEditorColorsOptions";
            ((System.ComponentModel.ISupportInitialize)(this.edStyle.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edBackColor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edForeColor.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Sets captions from localized resources; the constructor calls it after the controls
        /// exist.
        /// </summary>
        private void LoadOptionsStrings()
        {
            label17.Text = OptionsRes.DataEditorColorsOptions_label17Text;
            lbStyle.Text = OptionsRes.DataEditorColorsOptions_lbStyleText;
            lbBackColor.Text = OptionsRes.DataEditorColorsOptions_lbBackColorText;
            lbForeColor.Text = OptionsRes.DataEditorColorsOptions_lbForeColorText;
            lbItemSample.Text = OptionsRes.DataEditorColorsOptions_lbItemSampleText;
            lbSampleText.Text = OptionsRes.DataEditorColorsOptions_lbSampleTextText;
        }
        
        private void edBackColor_EditValueChanged(object sender, System.EventArgs e)
        {
            // Stores into the back slot of the selected state. This also runs when
            // edStyle_SelectedIndexChanged loads a pair, and in that case it writes back the same
            // value.
            FColors[edStyle.SelectedIndex*2] = edBackColor.Color;
            lbItemSample.BackColor = edBackColor.Color;
        }

        private void edStyle_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Assigning EditValue fires each editor's EditValueChanged handler, which repaints the
            // sample label in the newly selected state's colors.
            edBackColor.EditValue = FColors[edStyle.SelectedIndex*2];
            edForeColor.EditValue = FColors[edStyle.SelectedIndex*2+1];
        }

        private void edForeColor_EditValueChanged(object sender, System.EventArgs e)
        {
            // Fore slot of the selected state, one above its back slot. For index 5 (selected row)
            // this is slot 11.
            FColors[edStyle.SelectedIndex*2+1] = edForeColor.Color;
            lbItemSample.ForeColor = edForeColor.Color;
        }
    }
}
