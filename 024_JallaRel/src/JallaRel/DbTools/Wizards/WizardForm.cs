/*
 * A modal dialog that drives an IWizard page by page. The static Execute either runs the wizard
 * directly or builds the form, which asks the wizard for pages and for a UISequenceState per page.
 * The state's step flags decide which buttons are enabled, whether a page is skipped, and whether
 * Next runs wizard.Execute. SetupDialog is the central step: it advances to the next page, may
 * execute the wizard, and may recurse to advance again, while BackPage steps back. Pages report
 * changes through CanContinueChanged and ImmediateChanges, which refresh the buttons.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards
{
	public class WizardForm : Form
	{
		private Panel pnBanner;
		private Label lbStep;
		private Label lbDescription;
		private Label upLine;
		private Label bottomLine;
		private Button btBack;
		private Button btNext;
		private Button btCancel;
		private Button btHelp;

		private IWizard wizard;

		private IWizardPage activePage = null;

		private EventHandler checkNextButtonHandler;

		private EventHandler immediateChangesHandler;

		private bool skipToNextPage;

		private bool processBeginedMode;

		private bool processNextButtonClicked = false;

		public static void Execute(IWizard wizard)
		{
			// File-change events are switched off for the whole run and switched back on
			// afterwards only if they were on before, even when the wizard throws.
			bool fileChange = ServiceManager.FileChange.EnableRaisingEvents;
			ServiceManager.FileChange.EnableRaisingEvents = false;
			try
			{
				// A wizard that needs no UI runs directly and is not disposed here; a shown wizard
				// is disposed after its dialog closes.
				if (!wizard.NeedShowWizard)
					wizard.Execute();
				else
				{
					WizardForm form = new WizardForm();
					form.Execute(wizard);
					form.Dispose();
					wizard.Dispose();
				}
			}
			finally
			{
				if (fileChange)
					ServiceManager.FileChange.EnableRaisingEvents = true;
			}
		}

		private WizardForm()
		{
			InitializeComponent();
			InitializeText();
			this.Font = WinUtils.FontTahoma;
			lbStep.Font = WinUtils.FontTahomaBold;
			this.SuspendLayout();
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ResumeLayout(false);
			// The handlers are created once and kept, so the same delegate instances can be
			// unsubscribed in SetupActivePageHandlers.
			this.checkNextButtonHandler = new EventHandler(this.OnCanContinueChanged);
			this.immediateChangesHandler = new EventHandler(this.OnImmediateChanges);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaching the current page before base disposal keeps it out of the controls the
				// form disposes along with itself.
				this.Controls.Remove(this.activePage as UserControl);
			}
			base.Dispose(disposing);
		}

		protected override bool ProcessKeyPreview(ref Message msg)
		{
			// Escape closes the form only on a page whose state has the Finish flag; every key
			// still goes on to the base handling.
			if (msg.Msg == Win32Msg.WM_KEYUP &&
				((int)msg.WParam) == Win32VK.VK_ESCAPE &&
				((wizard.GetUISequenceState(activePage).Step & UISequenceStep.Finish) == UISequenceStep.Finish))
			{
				Close();
			}
			return base.ProcessKeyPreview(ref msg);
		}

		private void Execute(IWizard wizard)
		{
			this.wizard = wizard;
			if (wizard == null)
				return;
			this.Text = wizard.Caption;
			// Starting from a null page makes the first SetupDialog ask the wizard for the page
			// that follows none.
			this.activePage = null;
			SetupDialog();
			ShowDialog(ServiceManager.Windows.DialogOwner);
		}

		private void SetupActivePageHandlers(IWizardPage page)
		{
			// Removing before adding keeps a page that is activated again, for example after Back,
			// from getting the form's handlers twice.
			page.CanContinueChanged -= this.checkNextButtonHandler;
			page.ImmediateChanges -= this.immediateChangesHandler;
			page.CanContinueChanged += this.checkNextButtonHandler;
			page.ImmediateChanges += this.immediateChangesHandler;
		}

		private void SetupDialog()
		{
			// The mode is read from the page being left, before advancing, so its flags decide
			// what happens after the new page is shown. Example: leaving a page flagged
			// BeforeExecute gives StepInto, so the next page is activated and wizard.Execute runs;
			// if that page's state then has Progress or Restartable, SetupDialog recurses to move
			// on again.
			StepFlags processMode = GetProcessMode();
			bool multiNext = (processMode & StepFlags.RunToCursor) ==
				StepFlags.RunToCursor;

			IWizardPage nextPage = this.wizard.GetNextPage(this.activePage);
			if (nextPage != null)
			{
				processBeginedMode = false;
				ActivatePage(nextPage);
				SetupActivePageHandlers(nextPage);
				// A page flagged Skip is never shown; the recursive call advances past it under
				// the same rules.
				if (skipToNextPage)
				{
					skipToNextPage = false;
					SetupDialog();
					return;
				}
			}
			else
			{
				// With no further page, Next does nothing while the current page cannot continue;
				// a page that yielded RunToCursor otherwise closes the dialog.
				if (activePage != null && !activePage.CanContinue)
					return;
				if (multiNext)
					Close();
			}
			UISequenceState sequenceState = new UISequenceState();
			sequenceState.Step = UISequenceStep.None;
			bool beforeExecute =
				(processMode & StepFlags.StepInto) ==
					StepFlags.StepInto;

			bool error = false;
			
			if (beforeExecute)
			{
				try
				{
					// Pumping messages first lets the newly activated page paint before the
					// possibly long Execute call.
					Application.DoEvents();
					wizard.Execute();

					sequenceState = wizard.GetUISequenceState(activePage);					
					// A Restartable state after Execute marks a restart in progress, which makes
					// GetProcessMode return None on the next pass.
					processBeginedMode = (sequenceState.Step &
						UISequenceStep.Restartable) !=
						UISequenceStep.None;
				}
				catch (Exception ex)
				{
					ServiceManager.HandleException(this, ex);
					error = true;
				}
			}

			// The dialog closes after an exception, or when the page left was Restartable and
			// processBeginedMode is not set again after advancing, for example because no Execute
			// ran or its state lacked Restartable.
			if (error ||
				((processMode & StepFlags.Resume) != 0 &&
				!processBeginedMode))
			{
				Close();
			}

			if (beforeExecute && sequenceState.Step > UISequenceStep.None)
			{
				if ((sequenceState.Step & UISequenceStep.Progress) == UISequenceStep.Progress || processBeginedMode)
				{
					SetupDialog();
				}				
			}				
		}

		private void BackPage()
		{
			if (this.activePage == null)
				return;
			IWizardPage page = this.wizard.GetPrevPage(this.activePage);
			if (page != null)
			{
				ActivatePage(page);
				SetupActivePageHandlers(page);
			}
		}

		private void ActivatePage(IWizardPage page)
		{
			// Установка текста для страницы
			lbStep.Text = page.Caption;
			lbDescription.Text = page.Description;

			// Установка состояния кнопок
			UISequenceState sequenceState = wizard.GetUISequenceState(page);

			btNext.Text = sequenceState.NextButtonText;
			// Back is disabled on the first page, during progress and on the finish page.
			this.btBack.Enabled = (sequenceState.Step & UISequenceStep.First)
				!= UISequenceStep.First &&
				(sequenceState.Step & UISequenceStep.Progress)
					!= UISequenceStep.Progress &&
				(sequenceState.Step & UISequenceStep.Finish)
					!= UISequenceStep.Finish;
			this.btNext.Enabled = (sequenceState.Step & UISequenceStep.Progress)
				!= UISequenceStep.Progress &&
				(sequenceState.Step & UISequenceStep.RequiredInput)
					!= UISequenceStep.RequiredInput &&
				page.CanContinue;
			// Because && binds tighter than ||, Cancel is enabled when the step is neither Finish
			// nor Progress, or whenever CanAbort is set.
			this.btCancel.Enabled = (sequenceState.Step &
				UISequenceStep.Finish) !=
				UISequenceStep.Finish &&
				(sequenceState.Step & UISequenceStep.Progress) !=
					UISequenceStep.Progress ||
				(sequenceState.Step &
					UISequenceStep.CanAbort) ==
					UISequenceStep.CanAbort;
			// With CanAbort, Cancel keeps the dialog open and only calls wizard.Abort through its
			// click handler; otherwise it also closes the dialog with DialogResult.Cancel.
			this.btCancel.DialogResult = (sequenceState.Step &
				UISequenceStep.CanAbort) ==
				UISequenceStep.CanAbort ?
					DialogResult.None : DialogResult.Cancel;
			// The Skip flag suppresses the page swap below and is consumed by SetupDialog.
			this.skipToNextPage = (sequenceState.Step &
				UISequenceStep.Skip) == UISequenceStep.Skip;

			if (!object.ReferenceEquals(page, activePage) && !skipToNextPage)
			{
				this.SuspendLayout();
				ScalableControl ctrl = this.activePage as ScalableControl;
				if (ctrl != null)
					this.Controls.Remove(ctrl);
				ctrl = page as ScalableControl;
				// The page's own focused control is captured before the page is added and focused
				// again afterwards, so focus returns to where the page left it.
				Control activeControl = ctrl.ActiveControl;
				this.Controls.Add(ctrl);
				ctrl.TabIndex = 0;
				ctrl.TabStop = true;
				this.ResumeLayout();
				// Scaling runs after layout resumes, and then the page is stretched to the form's
				// client width.
				ctrl.PerformFontScaling();
				ctrl.Width = this.ClientSize.Width;
				this.ActiveControl = ctrl;
				ctrl.Focus();
				if (activeControl != null)
				{
					ctrl.ActiveControl = activeControl;
					activeControl.Focus();
				}
			}
			this.activePage = page;
		}

		/// <summary>
		/// Refreshes the buttons as ActivatePage does, without swapping pages; Hold additionally
		/// disables Back and Next, and page.CanContinue is not consulted.
		/// </summary>
		private void ContinueClicked(IWizardPage page)
		{
			UISequenceState sequenceState = wizard.GetUISequenceState(page);
			this.btNext.Text = sequenceState.NextButtonText;
			this.btBack.Enabled = (sequenceState.Step & UISequenceStep.First)
				!= UISequenceStep.First &&
				(sequenceState.Step & UISequenceStep.Progress)
					!= UISequenceStep.Progress &&
				(sequenceState.Step & UISequenceStep.Finish)
					!= UISequenceStep.Finish &&
				(sequenceState.Step & UISequenceStep.Hold)
					!= UISequenceStep.Hold;
			this.btNext.Enabled = (sequenceState.Step & UISequenceStep.Progress)
				!= UISequenceStep.Progress &&
				(sequenceState.Step & UISequenceStep.RequiredInput)
					!= UISequenceStep.RequiredInput &&
				(sequenceState.Step & UISequenceStep.Hold)
					!= UISequenceStep.Hold;
			// Reads as (Next enabled and not Finish) or CanAbort or RequiredInput, so a page
			// waiting for input can still be cancelled.
			this.btCancel.Enabled = this.btNext.Enabled &&
				(sequenceState.Step & UISequenceStep.Finish)
					!= UISequenceStep.Finish ||
				((sequenceState.Step & UISequenceStep.CanAbort)
					== UISequenceStep.CanAbort ||
				(sequenceState.Step & UISequenceStep.RequiredInput)
					== UISequenceStep.RequiredInput);
			this.btCancel.DialogResult = (sequenceState.Step &
				UISequenceStep.CanAbort) ==
				UISequenceStep.CanAbort ?
					DialogResult.None : DialogResult.Cancel;
		}

		/// <summary>
		/// Maps the current page's step flags to process flags. Example: Final alone gives StepInto
		/// and RunToCursor; Restartable with BeforeExecute gives StepInto and Resume, because
		/// Restartable takes precedence over RunToCursor.
		/// </summary>
		private StepFlags GetProcessMode()
		{
			// Before any page is shown, and while a restart is in progress, no special processing
			// is requested.
			if (activePage == null || processBeginedMode)
				return StepFlags.None;
			StepFlags result = StepFlags.None;
			UISequenceState sequenceState = wizard.GetUISequenceState(activePage);
			if ((sequenceState.Step &
				(UISequenceStep.BeforeExecute |
				UISequenceStep.Final)) != UISequenceStep.None)
			{
				result |= StepFlags.StepInto;
			}
			if ((sequenceState.Step & UISequenceStep.Restartable) != UISequenceStep.None)
			{
				result |= StepFlags.Resume;
			}
			else if ((sequenceState.Step &
				(UISequenceStep.Finish |
				UISequenceStep.Final)) != UISequenceStep.None)
			{
				result |= StepFlags.RunToCursor;
			}
			return result;
		}

		protected override void OnHelpRequested(HelpEventArgs e)
		{
			ServiceManager.Help.ShowHelpFromF1Keyword(this.activePage.HelpKeyword);
			e.Handled = true;
			base.OnHelpRequested (e);
		}

		protected override void CreateHandle()
		{
			base.CreateHandle();
			// The window position is restored per wizard from a registry key built from the
			// product key and the wizard's Name; OnClosed saves it under the same key.
			RegUtils.LoadRegistryWindowInfo(ServiceManager.Globals[ConfigRes.ProductKey] + @"Dialogs\Wizards" + this.wizard.Name, 
				this, LayoutInfo.Position);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// EnterModalMode here is paired with LeaveModalMode in OnClosed.
			ServiceManager.Windows.EnterModalMode(this.Handle);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed (e);
			RegUtils.SaveRegistryWindowInfo(ServiceManager.Globals[ConfigRes.ProductKey] 
				+ @"Dialogs\Wizards" + this.wizard.Name, this,
				LayoutInfo.Position);
			ServiceManager.Windows.LeaveModalMode();
		}

		private void InitializeComponent()
		{
            this.pnBanner = new System.Windows.Forms.Panel();
            this.lbDescription = new System.Windows.Forms.Label();
            this.lbStep = new System.Windows.Forms.Label();
            this.upLine = new System.Windows.Forms.Label();
            this.bottomLine = new System.Windows.Forms.Label();
            this.btBack = new System.Windows.Forms.Button();
            this.btNext = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.pnBanner.SuspendLayout();
            this.SuspendLayout();
            // 
            // upLine
            // 
            this.upLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.upLine.Location = new System.Drawing.Point(0, 70);
            this.upLine.Name = "upLine";
            this.upLine.Size = new System.Drawing.Size(498, 2);
            this.upLine.TabIndex = 0;
            this.upLine.TabStop = false;
            // 
            // pnBanner
            // 
            this.pnBanner.BackColor = System.Drawing.Color.White;
            this.pnBanner.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.lbDescription,
            this.lbStep});
            this.pnBanner.Name = "pnBanner";
            this.pnBanner.Size = new System.Drawing.Size(498, 70);
            this.pnBanner.TabIndex = 0;
            this.pnBanner.TabStop = false;
            // 
            // lbStep
            // 
            this.lbStep.AutoSize = true;
            this.lbStep.BackColor = System.Drawing.Color.Transparent;
            this.lbStep.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbStep.Location = new System.Drawing.Point(16, 8);
            this.lbStep.Name = "lbStep";
            this.lbStep.Size = new System.Drawing.Size(65, 14);
            this.lbStep.TabIndex = 0;
            this.lbStep.TabStop = false;
            // 
            // lbDescription
            // 
            this.lbDescription.BackColor = System.Drawing.Color.Transparent;
            this.lbDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbDescription.Location = new System.Drawing.Point(48, 24);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Size = new System.Drawing.Size(370, 35);
            this.lbDescription.TabIndex = 0;
            this.lbDescription.TabStop = false;
            // 
            // bottomLine
            // 
            this.bottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.bottomLine.Location = new System.Drawing.Point(0, 342);
            this.bottomLine.Name = "bottomLine";
            this.bottomLine.Size = new System.Drawing.Size(498, 2);
            this.bottomLine.TabIndex = 0;
            this.bottomLine.TabStop = false;
            // 
            // btBack
            // 
            this.btBack.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btBack.Location = new System.Drawing.Point(248, 355);
            this.btBack.Name = "btBack";
            this.btBack.Size = new System.Drawing.Size(75, 25);
            this.btBack.TabIndex = 3;
            this.btBack.Click += new System.EventHandler(this.btBack_Click);
            // 
            // btNext
            // 
            this.btNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btNext.Location = new System.Drawing.Point(328, 355);
            this.btNext.Name = "btNext";
            this.btNext.Size = new System.Drawing.Size(75, 25);
            this.btNext.TabIndex = 1;
            this.btNext.Click += new System.EventHandler(this.btNext_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCancel.Location = new System.Drawing.Point(413, 355);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 25);
            this.btCancel.TabIndex = 2;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btHelp
            // 
            this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btHelp.Location = new System.Drawing.Point(10, 355);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(75, 25);
            this.btHelp.TabIndex = 4;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // WizardForm
            // 
            this.AcceptButton = this.btNext;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(497, 389);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.pnBanner,
            this.btHelp,
            this.btCancel,
            this.btNext,
            this.btBack,
            this.bottomLine,
            this.upLine});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WizardForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.pnBanner.ResumeLayout(false);
            this.ResumeLayout(false);
		}

		private void InitializeText()
		{
			lbStep.Text = ControlTexts.StrWelcome();
			lbDescription.Text = ControlTexts.StrWelcomeInfo();
			btBack.Text = ControlTexts.StrBack();
			btNext.Text = ControlTexts.StrNext();
			btCancel.Text = ControlTexts.StrCancel();
			btHelp.Text = ControlTexts.StrHelp();
			this.Text = ControlTexts.StrRestoreDatabaseWizard();
		}

		private void btNext_Click(object sender, EventArgs e)
		{
			// The flag ignores a second Next while SetupDialog is still running, for example when
			// DoEvents inside it dispatches another click; the finally block clears it even if
			// SetupDialog throws.
			if (!processNextButtonClicked)
			{
				try
				{
					processNextButtonClicked = true;
					SetupDialog();
				}
				finally
				{
					processNextButtonClicked = false;
				}
			}
		}

		private void btBack_Click(object sender, EventArgs e)
		{
			BackPage();
		}

		private void btCancel_Click(object sender, EventArgs e)
		{
			// Abort runs on every Cancel click; whether the dialog also closes depends on the
			// DialogResult set from CanAbort.
			this.wizard.Abort();
		}

		private void btHelp_Click(object sender, EventArgs e)
		{
			ServiceManager.Help.ShowHelpFromF1Keyword(this.activePage.HelpKeyword);
		}

		private void OnCanContinueChanged(object sender, EventArgs e)
		{
			// Only Next follows CanContinue here; the other buttons keep their last state.
			this.btNext.Enabled = this.activePage.CanContinue;
		}

		private void OnImmediateChanges(object sender, EventArgs e)
		{
			this.ContinueClicked(this.activePage);
		}
	}
}
