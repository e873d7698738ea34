/*
 * Wizard page that shows export progress. It subscribes to the wizard's Progress event in
 * LoadState and unsubscribes in SaveState, so it reacts only between those two calls. Each event
 * adds the time measured since the previous event to overallTicks and moves the bar only when that
 * total crosses a tenth boundary. It also updates the status text and pumps window messages.
 * Caption and description come from the constructor; CanContinue is always true and nothing is
 * written to XML.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

using DevExpress.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
	public class ProgressPage : ScalableControl, IWizardPage
	{
		private Label status;
		private Label statusText;
		private DevExpress.XtraEditors.ProgressBarControl progressBar;
		private string caption;
		private string description;

		private const double progressTreshold		= 0.1;
		private const double waitTimeTreshold		= 10;

		/// <summary>
		/// Running total of the values returned by MiscUtils.FinishTiming across progress events.
		/// </summary>
		private double overallTicks		= 0;
		/// <summary>
		/// Zero until the first event; it holds StartTiming's result for the next event's
		/// FinishTiming call.
		/// </summary>
		private long tickfreq			= 0;

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;
		
		#region Ctor

		public ProgressPage(string caption, string description)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			Localize();

			progressBar.Properties.Style = 
				new ViewStyle("ControlStyle", null, WinUtils.FontTahoma, "", 
				StyleOptions.StyleEnabled,
				true, false, false,
				HorzAlignment.Center, VertAlignment.Center,
				null, SystemColors.Control, SystemColors.WindowText);
			
			this.caption = caption;
			this.description = description;

			// The page shows a wait cursor for its whole lifetime.
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

			WinUtils.SetDevExpressControlsStyle( this, ServiceManager.Windows.Style );
		}

		#endregion
		
		#region IWizardPage Members

		public string Caption
		{
			get { return this.caption; }
		}

		public string Description
		{
			get { return this.description; }
		}

		public string HelpKeyword
		{
			get	{ return CommonHelpKeywords.ExportProgressPage; }
		}

		public bool CanContinue
		{
			get { return true; }
		}

		public void LoadState(IWizard wizard)
		{
			// SaveState removes an equal delegate, so each LoadState/SaveState pair leaves no
			// subscription behind.
			wizard.Progress += new WizardProgressEventHandler(OnWizardProgress);
		}

		public void SaveState(IWizard wizard)
		{
			wizard.Progress -= new WizardProgressEventHandler(OnWizardProgress);
		}

		public void LoadFromXml(System.Xml.XmlTextReader reader)
		{
		}

		public void SaveToXml(System.Xml.XmlTextWriter writer)
		{
		}

		#endregion
	
	
		#region Methods
		protected virtual void OnCanContinueChanged( EventArgs e )
		{
			if( CanContinueChanged != null )
			{
				CanContinueChanged( this, e );
			}
		}

		protected virtual void OnImmediateChanges( EventArgs e )
		{
			if( ImmediateChanges != null )
			{
				ImmediateChanges( this, e );
			}
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.status = new System.Windows.Forms.Label();
			this.statusText = new System.Windows.Forms.Label();
			this.progressBar = new DevExpress.XtraEditors.ProgressBarControl();
			((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// status
			// 
			this.status.AutoSize = true;
			this.status.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.status.Location = new System.Drawing.Point(8, 77);
			this.status.Name = "lbStatus";
			this.status.Size = new System.Drawing.Size(39, 14);
			this.status.TabIndex = 0;
			// 
			// statusText
			// 
			this.statusText.AutoSize = true;
			this.statusText.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.statusText.Location = new System.Drawing.Point(64, 77);
			this.statusText.Name = "lbStatusText";
			this.statusText.Size = new System.Drawing.Size(67, 14);
			this.statusText.TabIndex = 1;
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(8, 104);
			this.progressBar.Name = "progressBar";
			this.progressBar.Properties.AllowFocused = false;
			this.progressBar.Properties.PercentView = false;
			this.progressBar.Properties.ReadOnly = true;
			this.progressBar.Properties.Step = 1;
			this.progressBar.Size = new System.Drawing.Size(479, 19);
			this.progressBar.TabIndex = 2;
			this.progressBar.TabStop = false;
			// 
			// ProgressPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.progressBar,
																		  this.statusText,
																		  this.status});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ProgressPage";
			this.Size = new System.Drawing.Size(495, 268);
			((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void Localize()
		{
			status.Text = ControlTexts.ExportProgressPage_Status();
			statusText.Text = ControlTexts.ExportProgressPage_StatusText();
		}
	
		#region Progress Bar handling

		private void OnWizardProgress(object sender, WizardProgressEventArgs e)
		{
			// The first event only starts timing; the bar and text update from the second event
			// on.
			if(tickfreq != 0)
			{
				// For example, a total going from 0.34 to 0.36 rounds from 3 to 4 and moves the
				// bar, while 0.36 to 0.39 stays at 4 and does not.
				double oldTicks = this.overallTicks;
				this.overallTicks += MiscUtils.FinishTiming(this.tickfreq);
				
				// updating progress indicator only after time difference 
				// of 0.1 sec, to avoid unnecessary flickering
				if(Math.Round(oldTicks * 10) != Math.Round(this.overallTicks * 10))
					this.progressBar.Position = e.Position;
				
				this.statusText.Text = e.Message;
				// Processes pending window messages so the new text and bar are painted before
				// control returns to the caller.
				Application.DoEvents();
			}
			// Timing restarts after DoEvents, so time spent updating the UI is left out of the
			// next measurement.
			this.tickfreq = MiscUtils.StartTiming();
		}
		#endregion
	}
}
