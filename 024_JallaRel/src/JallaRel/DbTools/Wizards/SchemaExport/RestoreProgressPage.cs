/*
 * Wizard page that shows restore progress. While the page is active, it listens to the wizard's
 * Progress event and passes each event's arguments to a progress control. LoadState subscribes and
 * SaveState unsubscribes, so they must be called in pairs. Otherwise the handler either stays
 * attached after the page is left or is attached twice and reports each event twice.
 */
using System;
using System.Xml;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
    public class RestoreProgressPage : ScalableControl, IWizardPage
    {
        #region Designer Generated Fields
        private ProgressControl pbProgress;
        #endregion

        public event EventHandler CanContinueChanged;
        public event EventHandler ImmediateChanges;

        /// <summary>
        /// Starts true, so the wizard can move past this page unless SetCanContinue lowers it.
        /// </summary>
        private bool canContinue = true;

        public RestoreProgressPage()
        {
            InitializeComponent();
            #region Appearance Customization

            pbProgress.CustomizeAppearance(false);

            #endregion
        }

        #region IWizardPage Interface Implementation

        public string Caption
        {
            get
            {
                return ResourceStrings2.h0();
            }
        }

        public string Description
        {
            get
            {
                return ResourceStrings2.j5();
            }
        }

        public string HelpKeyword
        {
            get
            {
                return CommonHelpKeywords.RestoreProgressPage;
            }
        }

        public bool CanContinue
        {
            get
            {
                return canContinue;
            }
        }

        public void LoadState(IWizard wizard)
        {
            wizard.Progress += new WizardProgressEventHandler(wizardProgress);
        }

        public void SaveState(IWizard wizard)
        {
            // A new delegate instance still removes the one added in LoadState, because delegates
            // compare equal when target and method match.
            wizard.Progress -= new WizardProgressEventHandler(wizardProgress);
        }

        public void LoadFromXml(XmlTextReader reader)
        {

        }

        public void SaveToXml(XmlTextWriter writer)
        {

        }

        #endregion

        protected virtual void OnCanContinueChanged(EventArgs e)
        {
            // The null check is needed because raising an event with no subscribers would throw
            // NullReferenceException.
            if (CanContinueChanged != null)
                CanContinueChanged(this, e);
        }

        protected virtual void OnImmediateChanges(EventArgs e)
        {
            if (ImmediateChanges != null)
                ImmediateChanges(this, e);
        }

        private void SetCanContinue(bool value)
        {
            // Returning early on an unchanged value keeps CanContinueChanged from firing when
            // nothing actually changed.
            if (canContinue == value)
                return;

            canContinue = value;

            OnCanContinueChanged(EventArgs.Empty);
        }

        #region Designer Generated Functions

        private void InitializeComponent()
        {
            this.pbProgress = new ProgressControl();
            this.SuspendLayout();
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(33, 75);
            pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(423, 112);
            this.pbProgress.TabIndex = 0;
            // 
            // RestoreProgressPage
            // 
            this.Controls.AddRange(new Control[] {
				this.pbProgress});
            this.Location = new System.Drawing.Point(0, 72);
            this.Name = "RestoreProgressPage";
            this.Size = new System.Drawing.Size(488, 344);
            this.ResumeLayout(false);

        }

        private void wizardProgress(object sender, WizardProgressEventArgs e)
        {
            // Runs once per Progress event, but only between the LoadState and SaveState calls.
            pbProgress.RestoreProgress(e);
        }

        #endregion
    }
}
