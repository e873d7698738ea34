/*
 * Wizard page that displays export progress in a ProgressControl. LoadState subscribes to the
 * wizard's Progress event and SaveState unsubscribes, so the page receives updates only between
 * those two calls. Each event is cast to SchemaExportWizardProgressEventArgs and passed to the
 * control. The page never blocks continuing.
 */
using System;
using System.Xml;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	public class BackupProgressPage : ScalableControl, IWizardPage
	{

		#region Fields

		private ProgressControl pbProgress;
		/// <summary>
		/// Initialised to true and not reassigned anywhere in this class.
		/// </summary>
		private bool canContinue = true;

		#endregion


		#region Events

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		#endregion


		#region Constructors

		public BackupProgressPage()
		{
			InitializeComponent();
		}

		#endregion
	
		
		#region Properties

		public string Caption
		{
			get
			{
				return ResourceStrings2.ProgressPageCaption();
			}
		}

		public string Description
		{
			get
			{
				return ResourceStrings2.ProgressPageDescription();
			}
		}

		public string HelpKeyword
		{
			get{return CommonHelpKeywords.BackupProgressPage;}
		}

		public bool CanContinue
		{
			get{return canContinue;}
		}

		#endregion


		#region Public Methods

		public void LoadState(IWizard wizard)
		{
			wizard.Progress += new WizardProgressEventHandler(wizard_Progress);
		}
		
		public void SaveState(IWizard wizard)
		{
			// Removing a new delegate instance works because delegates compare equal by target and
			// method.
			wizard.Progress -= new WizardProgressEventHandler(wizard_Progress);
		}

		public void LoadFromXml(XmlTextReader reader)
		{
		}

		public void SaveToXml(XmlTextWriter writer)
		{
		}

		#endregion
	
	
		#region Protected Methods

		protected virtual void OnCanContinueChanged(EventArgs e)
		{
			if(CanContinueChanged != null)
				CanContinueChanged(this, e);
		}
		
		protected virtual void OnImmediateChanges(EventArgs e)
		{
			if(ImmediateChanges != null)
				ImmediateChanges(this, e);
		}

		#endregion


		#region Private Methods
		
		private void InitializeComponent()
		{
			pbProgress = new ProgressControl();
			SuspendLayout();
			// 
			// pbProgress
			// 
			pbProgress.Location = new System.Drawing.Point(36, 75);
			pbProgress.Name = "pbProgress";
			pbProgress.Size = new System.Drawing.Size(416, 112);
			pbProgress.TabIndex = 0;
			// 
			// BackupProgressPage
			// 
			Controls.AddRange(new System.Windows.Forms.Control[] {pbProgress});
			Location = new System.Drawing.Point(0, 72);
			Name = "BackupProgressPage";
			Size = new System.Drawing.Size(488, 344);
			ResumeLayout(false);
		}

		#endregion
	
	
		#region Event handlers
		
		private void wizard_Progress(object sender, WizardProgressEventArgs e)
		{
			// The cast throws InvalidCastException if the wizard raises a plain
			// WizardProgressEventArgs.
			pbProgress.BackupProgress((SchemaExportWizardProgressEventArgs) e);
		}

		#endregion
	}
}
