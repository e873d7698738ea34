/*
 * Adapts the DevExpress bar customization control for this application. It keeps the inherited
 * controls and layout, but recolors, resizes and moves a number of them, assigns their captions
 * from AppRes, and applies the window service's style. CustomBarLocalizer creates one instance and
 * hands it to DevExpress through CreateCustomizationControl. Clone gives DevExpress a fresh
 * instance of the same runtime type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Customization;
using DevExpress.XtraBars.Localization;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace Devart.SytaTor.App
{
    public class BarCustomizationControl : CustomizationControl
    {
        public BarCustomizationControl()
        {
            InitializeComponents2();
            InitializeCaptions();

            // The dividers are labels 2 pixels high; sending them to the back puts any control
            // that overlaps them in front.
            this.lbDivider1.SendToBack();
            this.lbDivider2.SendToBack();
            this.lbDivider3.SendToBack();

            // The style comes from the window service. The panel is styled in its own call, and
            // BarCustomizationForm also updates that same panel's look and feel separately.
            ControlsHelper.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
            ControlsHelper.SetDevExpressControlsStyle(this.pnlNBDlg, ServiceManager.Windows.Style);
        }

        public override CustomizationControl Clone()
        {
            // Creates an instance by runtime type, so a subclass clones as itself; it needs a
            // public parameterless constructor and copies no state from this instance.
            return Activator.CreateInstance(this.GetType()) as CustomizationControl;
        }

        #region Control Initialization
        /// <summary>
        /// Only adjusts properties of controls the base class already created; it adds no controls.
        /// </summary>
        private void InitializeComponents2()
        {
            // Each SuspendLayout here has a matching ResumeLayout(false) at the end, which
            // re-enables layout without forcing an immediate layout pass.
            this.tpToolbars.SuspendLayout();
            this.tpOptions.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tpCommands.SuspendLayout();
            this.pnlNBDlg.SuspendLayout();
            this.SuspendLayout();
            //
            // tpToolbars
            //
            this.tpToolbars.BackColor = SystemColors.Control;
            //
            // tpOptions
            //
            this.tpOptions.BackColor = SystemColors.Control;            
            //
            // tpCommands
            //
            this.tpCommands.BackColor = SystemColors.Control;
            //
            // btClose
            //
            this.btClose.Size = new System.Drawing.Size(112, 24);
            // Right edge at 242 + 112 = 354 pixels.
            this.btClose.Location = new System.Drawing.Point(242, 288);
            //
            // lbDescCaption
            //
            lbDescCaption.AutoSize = true;
            lbDescCaption.BackColor = SystemColors.Control;
            // FlatStyle.System hands drawing of the label to the operating system; the same
            // setting is repeated for each label below.
            lbDescCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
            //
            // lbOptions_Other
            //
            lbOptions_Other.AutoSize = true;
            lbOptions_Other.BackColor = SystemColors.Control;
            lbOptions_Other.FlatStyle = System.Windows.Forms.FlatStyle.System;
            //
            // lbOptions_PCaption
            //
            lbOptions_PCaption.AutoSize = true;
            lbOptions_PCaption.BackColor = SystemColors.Control;
            lbOptions_PCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // Only this options label gets an explicit position; the other labels keep the
            // positions the base class set.
            lbOptions_PCaption.Location = new System.Drawing.Point(16, 8);
            //
            // lbDivider1
            //
            lbDivider1.BackColor = SystemColors.Control;
            lbDivider1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            lbDivider1.Location = new System.Drawing.Point(16, 128);
            // Spans x 16 to 16 + 328 = 344 pixels, at y 128.
            lbDivider1.Size = new System.Drawing.Size(328, 2);
            //
            // lbDivider2
            //
            lbDivider2.BackColor = SystemColors.Control;
            lbDivider2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            lbDivider2.Location = new System.Drawing.Point(16, 16);
            // Same 16-to-344 span as lbDivider1, but at y 16.
            lbDivider2.Size = new System.Drawing.Size(328, 2);
            //
            // lbDivider3
            //
            lbDivider3.BackColor = SystemColors.Control;
            lbDivider3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            lbDivider3.Location = new System.Drawing.Point(8, 173);
            // Spans x 8 to 8 + 333 = 341 pixels, at y 173.
            lbDivider3.Size = new System.Drawing.Size(333, 2);
            //
            // lbCategoriesCaption
            //
            lbCategoriesCaption.BackColor = SystemColors.Control;
            lbCategoriesCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
            //
            // lbCommandsCaption
            //
            lbCommandsCaption.BackColor = SystemColors.Control;
            lbCommandsCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
            //
            // lbToolbarCaption
            //
            lbToolbarCaption.BackColor = SystemColors.Control;
            lbToolbarCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
            //
            // lbDescription
            //
            lbDescription.BackColor = SystemColors.Control;
            lbDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
            //
            // lbOptions_MenuAnimation
            //
            lbOptions_MenuAnimation.BackColor = SystemColors.Control;
            lbOptions_MenuAnimation.FlatStyle = System.Windows.Forms.FlatStyle.System;
            //
            // lCommands
            //
            lCommands.BackColor = SystemColors.Control;
            lCommands.FlatStyle = System.Windows.Forms.FlatStyle.System;
            //
            // lCategories
            //
            lCategories.BackColor = SystemColors.Control;
            lCategories.FlatStyle = System.Windows.Forms.FlatStyle.System;
            //
            // lbNBDlgCaption
            //
            lbNBDlgCaption.BackColor = SystemColors.Control;
            lbNBDlgCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
            //
            // cbOptions_showFullMenusAfterDelay
            //
            this.cbOptions_showFullMenusAfterDelay.Size = new System.Drawing.Size(300, 20);

            //
            // BarCustomizationControl
            //            
            this.tpToolbars.ResumeLayout(false);
            // Resumes in the same set as suspended above, with the control itself last.
            this.tpOptions.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tpCommands.ResumeLayout(false);
            this.pnlNBDlg.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion Control Initialization
        #region Captions
        /// <summary>
        /// Replaces the base class texts with strings from AppRes; DevExpress check edits take
        /// their text through Properties.Caption rather than Text.
        /// </summary>
        private void InitializeCaptions()
        {
            this.btNewBar.Text = AppRes.BarCustomizationForm_btNewBarText;
            this.lbCategoriesCaption.Text = AppRes.BarCustomizationForm_lbCategoriesCaptionText;
            this.lbCommandsCaption.Text = AppRes.BarCustomizationForm_lbCommandsCaptionText;
            this.btClose.Text = AppRes.BarCustomizationForm_btCloseText;
            this.lbToolbarCaption.Text = AppRes.BarCustomizationForm_lbToolbarCaptionText;
            this.lbDescCaption.Text = AppRes.BarCustomizationForm_lbDescCaptionText;
            // Tab page texts are shown as the tab headers.
            this.tpToolbars.Text = AppRes.BarCustomizationForm_tpToolbarsText;
            this.btRenameBar.Text = AppRes.BarCustomizationForm_btRenameBarText;
            this.btResetBar.Text = AppRes.BarCustomizationForm_btResetBarText;
            this.btDeleteBar.Text = AppRes.BarCustomizationForm_btDeleteBarText;
            this.tpOptions.Text = AppRes.BarCustomizationForm_tpOptionsText;
            this.lbOptions_MenuAnimation.Text =
                AppRes.BarCustomizationForm_lbOptions_MenuAnimationText;
            this.cbOptions_largeIcons.Properties.Caption = AppRes.BarCustomizationForm_cbOptions_largeIconsPropertiesCaption;
            this.cbOptions_ShowShortcutInTips.Properties.Caption = AppRes.BarCustomizationForm_cbOptions_ShowShortcutInTipsPropertiesCaption;
            this.cbOptions_showTips.Properties.Caption = AppRes.BarCustomizationForm_cbOptions_showTipsPropertiesCaption;
            this.lbOptions_Other.Text = AppRes.BarCustomizationForm_lbOptions_OtherText;
            this.btOptions_Reset.Text = AppRes.BarCustomizationForm_btOptions_ResetText;
            this.cbOptions_showFullMenusAfterDelay.Properties.Caption =
                AppRes.BarCustomizationForm_cbOptions_showFullMenusAfterDelayPropertiesCaption;
            this.cbOptionsShowFullMenus.Properties.Caption =
                AppRes.BarCustomizationForm_cbOptionsShowFullMenusPropertiesCaption;
            this.lbOptions_PCaption.Text = AppRes.BarCustomizationForm_lbOptions_PCaptionText;
            this.tpCommands.Text = AppRes.BarCustomizationForm_tpCommandsText;
            // Captions for the pnlNBDlg panel and its OK and Cancel buttons, the same panel that
            // the constructor styles separately.
            this.lbNBDlgCaption.Text = AppRes.BarCustomizationForm_lbNBDlgCaptionText;
            this.btNBDlgCancel.Text = AppRes.BarCustomizationForm_btNBDlgCancelText;
            this.btNBDlgOk.Text = AppRes.BarCustomizationForm_btNBDlgOkText;
        }
        #endregion Captions
    }
}
