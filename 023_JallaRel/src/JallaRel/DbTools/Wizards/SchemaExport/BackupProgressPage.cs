/*
 * Shows live progress while a schema export runs by forwarding the wizard's Progress events to a
 * ProgressControl. LoadState subscribes and SaveState unsubscribes, so the two must be called in
 * pairs; otherwise repeated visits would add the handler again and each event would update the
 * control more than once. The handler casts every event to SchemaExportWizardProgressEventArgs, so
 * the wizard has to raise that type while this page is attached.
 */
#region Using directives

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
#endregion

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	public class BackupProgressPage : JallaRel.DbTools.Controls.ScalableControl, IWizardPage
	{
		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		private ProgressControl pbProgress;

		public BackupProgressPage()
		{
			this.InitializeComponent();
		}

		public string Caption
		{
			get
			{
				return SR.BackupProgressPage_Caption;
			}
		}

		public string Description
		{
			get
			{
				return SR.ProgressPage_Description;
			}
		}

		public string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.BackupProgressPage;
			}
		}
		/// <summary>
		/// Never changed in this class, so the page always allows continuing.
		/// </summary>
		private bool canContinue = true;
		public bool CanContinue
		{
			get
			{
				return canContinue;
			}
		}

		public void LoadState(IWizard wizard)
		{
			wizard.Progress += new WizardProgressEventHandler(this.OnWizardProgress);
		}

		public void SaveState(IWizard wizard)
		{
            // A new delegate removes the earlier one because delegates compare equal by target and
            // method.
            wizard.Progress -= new WizardProgressEventHandler(this.OnWizardProgress);
		}

		public void LoadFromXml(System.Xml.XmlTextReader reader)
		{
		}

		public void SaveToXml(System.Xml.XmlTextWriter writer)
		{
		}
		protected virtual void OnCanContinueChanged(System.EventArgs e)
		{
			if (CanContinueChanged != null) CanContinueChanged(this, e);
		}

		protected virtual void OnImmediateChanges(System.EventArgs e)
		{
			if (ImmediateChanges != null) ImmediateChanges(this, e);
		}

		private void InitializeComponent()
		{
			this.pbProgress = new ProgressControl();
			this.SuspendLayout();
			this.pbProgress.Location = new System.Drawing.Point(36, 75);
			this.pbProgress.Name = "pbProgress";
			this.pbProgress.Size = new System.Drawing.Size(416, 112);
			this.pbProgress.TabIndex = 0;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pbProgress});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "BackupProgressPage";
			this.Size = new System.Drawing.Size(488, 344);
			this.ResumeLayout(false);
		
		}
		private void OnWizardProgress(object sender, WizardProgressEventArgs e)
		{
			// Any other WizardProgressEventArgs type makes this cast throw InvalidCastException.
			this.pbProgress.BackupProgress((SchemaExportWizardProgressEventArgs)e);
		}

	}
}
