/*
 * Shows the customization dialog with its own 3D look and feel instead of the default one, and
 * replaces the delete-toolbar handler with one that asks for confirmation first. Closing the form
 * clears CustomBarLocalizer.BarCustomization, which restores the earlier bar localizer.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Customization;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars.Localization;

namespace Devart.SytaTor.App
{
    public class BarCustomizationForm : CustomizationForm
    {
        public BarCustomizationForm() :
            base(CustomBarLocalizer.BarCustomization, UserLookAndFeel.Default)
        {
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.Style = LookAndFeelStyle.Style3D;

            this.SuspendLayout();
            this.UpdateLookAndFeel(this.LookAndFeel, this.localizationManager.pnlNBDlg);
            this.UpdateLookAndFeel(this.LookAndFeel, this);
            this.ResumeLayout(false);
        }

        protected override void OnClosed(EventArgs e)
        {
            CustomBarLocalizer.BarCustomization = null;
            base.OnClosed(e);
        }

        protected override void HandleEvents()
        {
            base.HandleEvents();
            // The base handler is detached first, so a click runs only the confirming handler.
            this.LManager.btDeleteBar.Click -= new EventHandler(this.btDeleteBar_Click);
            this.LManager.btDeleteBar.Click += new EventHandler(this.btDeleteBar_ClickHandler);
        }

        protected void btDeleteBar_ClickHandler(object sender, EventArgs e)
        {
            Bar bar = this.GetSelectedToolBar();

            // Returns without deleting when no toolbar is selected or the user picks Cancel.
            if (bar == null || DevExpress.XtraEditors.XtraMessageBox.Show(
                string.Format(SR.DeleteToolBar, bar.BarName), GlossaryRes.Delete, MessageBoxButtons.OKCancel)==DialogResult.Cancel)
                return;

            bar.Dispose();
            // Refills the toolbar list, selecting the first remaining bar, or none when no bar is
            // left.
            this.InitToolbarsBox(this.Manager.Bars.Count > 0 ? this.Manager.Bars[0] : null);
        }
    }
}
