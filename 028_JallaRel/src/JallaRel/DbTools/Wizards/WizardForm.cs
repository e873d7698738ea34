/*
 * Modal dialog that walks an IWizard through its pages and runs it. Execute turns off file-change
 * events, then either shows the form or calls the wizard's Execute directly. ExecutePages works
 * out flags from the page being left, asks the wizard for the next page, shows it, and may call
 * wizard.Execute and recurse. Button states come from the UISequenceStep flags of each page. The
 * navigation methods share currentPage, restartable and skipNextPageShow, and the window position
 * is saved in the registry under the wizard's Name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Vs;

namespace JallaRel.DbTools.Wizards
{
	public class WizardForm : Form
	{
		public static void Execute(IWizard wizard)
		{
			// The previous setting is put back in finally only if it was on, so a watcher that was
			// already off stays off.
			bool enableRaisingEvents = ServiceManager.FileChange.EnableRaisingEvents;
			ServiceManager.FileChange.EnableRaisingEvents = false;
			
			try
			{
				if (wizard.NeedShowWizard)
				{
					WizardForm wizardForm = new WizardForm();
					wizardForm.ExecuteWizard(wizard);
					wizardForm.Dispose();
					wizard.Dispose();
				}
				else
					wizard.Execute();
			}
			finally
			{
				if (enableRaisingEvents)
					ServiceManager.FileChange.EnableRaisingEvents = true;
			}
		}
		
		/// <summary>
		/// The two handlers are created once and kept, so Page_SetValidateHandler removes and
		/// re-adds the same delegates.
		/// </summary>
		private WizardForm()
		{
			
			InitializeComponent();

			// initalize resource strings
			InitializeResources();

			// Local fonts
			this.Font		= WinUtils.FontTahoma;
			lbStep.Font		= WinUtils.FontTahomaBold;

			this.SuspendLayout();
			
			AutoScaleMode = AutoScaleMode.Font;
			this.AutoScaleDimensions	= new System.Drawing.SizeF(6F, 13F);

			this.ResumeLayout(false);

			validateHandler	= new EventHandler(this.Page_ValidateChanged);
			pageImmediateHandler = new EventHandler(this.Page_Immediate);
		}
		
		private void InitializeResources()
		{
			lbStep.Text			= ControlCaptions.MeasureStdWizard();
			lbDescription.Text	= ControlCaptions.DescrStdWizard();
			btBack.Text			= ControlCaptions.BackStdWizard();
			btNext.Text			= ControlCaptions.NextStdWizard();
			btCancel.Text		= ControlCaptions.CancelStdWizard();
			btHelp.Text			= ControlCaptions.HelpStdWizard();
			this.Text			= ControlCaptions.CaptionStdWizard();
		}
		
		/// <summary>
		/// Taking the page out of Controls first stops base.Dispose from disposing it along with
		/// the form's child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.Controls.Remove(currentPage as UserControl); // if user doesn't dispose it, then ActiveControl = null; will fail, but not here.
			}
			base.Dispose(disposing);
		}
		
		protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message msg)
		{
			if (msg.Msg == WM_KEYUP)
			{
				if ((int)msg.WParam == (int)WinApi.VK_ESCAPE)
				{
					// Escape closes the form on key-up only when the current page is in the Finish
					// step. Otherwise the key goes on to base handling.
					if (((wizard.GetUISequenceState(currentPage)).Step & UISequenceStep.Finish) != 0)
						this.Close();
				}
			}
			return base.ProcessKeyPreview(ref msg);
		}
		
		void ExecuteWizard(IWizard wizard)
		{
			this.wizard = wizard;
			// A null wizard returns before any dialog is shown.
			if (wizard == null)
				return;

			this.Text = wizard.Caption;

			// Clearing currentPage makes GetNextPage(null) return the first page.
			currentPage = null;
			ExecutePages();

			ShowDialog(ServiceManager.Windows.DialogOwner);
		}
		
		/// <summary>
		/// Removing before adding leaves each page with one subscription per handler, however often
		/// Back and Next revisit it.
		/// </summary>
		void Page_SetValidateHandler(IWizardPage page)
		{
			page.CanContinueChanged -= validateHandler;
			page.ImmediateChanges -= pageImmediateHandler;

			page.CanContinueChanged += validateHandler;
			page.ImmediateChanges += pageImmediateHandler;
		}
		
		void ExecutePages()
		{
			// The flags describe the page being left, since they are read before navigation
			// changes currentPage.
			SequenceFlags pageFlags = GetUISequenceStep();
			bool possibleFinish = (pageFlags & SequenceFlags.MayFinish) == SequenceFlags.MayFinish;
			IWizardPage nextPage;
			nextPage = wizard.GetNextPage(currentPage);
			if (nextPage != null)
			{
				// A newly shown page clears restartable, so GetUISequenceStep reads that page's
				// own state next time.
				restartable = false;
				ShowWizardPage(nextPage);
				Page_SetValidateHandler(nextPage);

				// A page flagged Skip is never attached. Recursing at once asks the wizard for the
				// page after it.
				if (skipNextPageShow)
				{
					skipNextPageShow = false;
					ExecutePages();
					return;
				}
			}
			else
			{
				// With no next page and a page that cannot continue, nothing is closed or
				// executed.
				if (currentPage != null && currentPage.CanContinue == false)
					return;

				if (possibleFinish)
				{
					Close();
				}
			}

			UISequenceState uiStep = new UISequenceState();
			uiStep.Step = UISequenceStep.None;
			bool callWizardFinish = (pageFlags & SequenceFlags.NeedProceedNow) == SequenceFlags.NeedProceedNow;
			bool bError = false;
			if (callWizardFinish)
			{
				try
				{
					// Pending messages are processed before Execute, which may run for a long
					// time.
					Application.DoEvents();
					wizard.Execute();

					uiStep = wizard.GetUISequenceState(currentPage);
					restartable = !((uiStep.Step & UISequenceStep.Restartable) == 0);
				}
				catch (Exception ex)
				{
					// The error is reported, and the form is then closed by the check below.
					ServiceManager.HandleException(this, ex);
					bError = true;
				}
			}
			// Here && binds tighter than ||, so this means bError || (MayForceFinish &&
			// !restartable).
			if (bError || (pageFlags & SequenceFlags.MayForceFinish) != 0 && !restartable)
			{
				Close();
			}

			if (callWizardFinish && (int) uiStep.Step > 0)
			{
				// When restartable is true, the recursive call gets Invalid from
				// GetUISequenceStep, so it only navigates and does not execute again.
				if ((uiStep.Step & UISequenceStep.Progress) == UISequenceStep.Progress || restartable)
				{
					ExecutePages(); // recurse
				}
			}
		}
		
		private void PrevPage()
		{
			if (currentPage == null)
				return;

			IWizardPage prevPage = wizard.GetPrevPage(currentPage);
			if (prevPage != null)
			{
				ShowWizardPage(prevPage);
				Page_SetValidateHandler(prevPage);
			}
		}
		
		private void ShowWizardPage(IWizardPage page)
		{
			lbStep.Text			= page.Caption;
			lbDescription.Text	= page.Description;
			
			UISequenceState uiStep = wizard.GetUISequenceState(page);
			
			btNext.Text = uiStep.NextButtonText;
			// Example: a page in the First step gets Back disabled. A CanAbort step keeps Cancel
			// enabled but with DialogResult None, so a click calls wizard.Abort without closing
			// the dialog.
			btBack.Enabled   = ((uiStep.Step & UISequenceStep.First) 		== 0) &&
							   ((uiStep.Step & UISequenceStep.Progress) 	== 0) &&
							   ((uiStep.Step & UISequenceStep.Finish) 		== 0);
			btNext.Enabled   = ((uiStep.Step & UISequenceStep.Progress) 	== 0) &&
							   ((uiStep.Step & UISequenceStep.RequiredInput)== 0) &&
							   (page.CanContinue == true);
			btCancel.Enabled = (((uiStep.Step & UISequenceStep.Finish) == 0) &&
							    ((uiStep.Step & UISequenceStep.Progress) == 0)) ||
							    ((uiStep.Step & UISequenceStep.CanAbort) == UISequenceStep.CanAbort);
			btCancel.DialogResult = ((uiStep.Step & UISequenceStep.CanAbort) == UISequenceStep.CanAbort) ? DialogResult.None : DialogResult.Cancel;
			
			skipNextPageShow = ((uiStep.Step & UISequenceStep.Skip) == UISequenceStep.Skip);

			// The page is used as a ScalableControl from here on.
			if ((page != currentPage) && (!skipNextPageShow))
			{
				this.SuspendLayout();

				if (currentPage is ScalableControl)
				{
					Controls.Remove(currentPage as ScalableControl);
				}
				
				ScalableControl scalableCtl = page as ScalableControl;

				// The page's focused child is read before the page is attached, so focus can be
				// restored to it after scaling.
				Control activeSubControl = scalableCtl.ActiveControl;

				this.Controls.Add(scalableCtl);

				scalableCtl.TabIndex = 0;
				scalableCtl.TabStop = true;

				// Layout resumes before font scaling and width fitting, so both work on the
				// recalculated size.
				ResumeLayout(); // triggers recalc

				scalableCtl.PerformFontScaling();
				scalableCtl.Width = this.ClientSize.Width;

				this.ActiveControl = scalableCtl;
				scalableCtl.Focus();
				if (activeSubControl != null)
				{
					scalableCtl.ActiveControl = activeSubControl;
					activeSubControl.Focus();
				}
			}
			
			// currentPage is updated even for a skipped page, so the next ExecutePages moves past
			// it.
			currentPage = page;
		}
		/// <summary>
		/// Runs when a page signals immediate changes. Unlike ShowWizardPage it also honours Hold
		/// and ignores CanContinue, and it keeps Cancel enabled when input is required.
		/// </summary>
		private void ValidatePage(IWizardPage page)
		{
			UISequenceState uiStep = wizard.GetUISequenceState(page);
			
			btNext.Text = uiStep.NextButtonText;
			btBack.Enabled   = ((uiStep.Step & UISequenceStep.First) 		== 0) &&
							   ((uiStep.Step & UISequenceStep.Progress) 	== 0) &&
							   ((uiStep.Step & UISequenceStep.Finish) 		== 0) &&
							   ((uiStep.Step & UISequenceStep.Hold) 		== 0);
			btNext.Enabled   = ((uiStep.Step & UISequenceStep.Progress) 	== 0) &&
							   ((uiStep.Step & UISequenceStep.RequiredInput)== 0) &&
							   ((uiStep.Step & UISequenceStep.Hold) 		== 0);
			btCancel.Enabled = (btNext.Enabled && ((uiStep.Step & UISequenceStep.Finish) == 0)) ||
							   ((uiStep.Step & UISequenceStep.CanAbort) == UISequenceStep.CanAbort) ||
							   ((uiStep.Step & UISequenceStep.RequiredInput) == UISequenceStep.RequiredInput);
			btCancel.DialogResult = ((uiStep.Step & UISequenceStep.CanAbort) == UISequenceStep.CanAbort) ? DialogResult.None : DialogResult.Cancel;
		}

		private SequenceFlags GetUISequenceStep()
		{
			// With no page, or after a restartable run, Invalid is returned without asking the
			// wizard.
			if ((currentPage == null) || restartable)
				return SequenceFlags.Invalid;

			SequenceFlags pageFlags = SequenceFlags.Invalid;

			UISequenceState uiStep = wizard.GetUISequenceState(currentPage);
			// Example: a page in the Final step alone yields NeedProceedNow plus MayFinish. If
			// Restartable is also set, it yields NeedProceedNow plus MayForceFinish.
			if ((uiStep.Step & UISequenceStep.BeforeExecute) != 0 || (uiStep.Step & UISequenceStep.Final) != 0)
			{
				pageFlags |= SequenceFlags.NeedProceedNow;
			}
			if ((uiStep.Step & UISequenceStep.Restartable) != 0)
			{
				pageFlags |= SequenceFlags.MayForceFinish;
			}
			else if ((uiStep.Step & UISequenceStep.Finish) != 0 || (uiStep.Step & UISequenceStep.Final) != 0)
			{
				pageFlags |= SequenceFlags.MayFinish;
			}

			return pageFlags;
		}

		protected override void OnHelpRequested(HelpEventArgs e)
		{
			// F1 opens help for the current page's keyword, and the event is marked handled.
			ServiceManager.Help.ShowHelpFromF1Keyword(currentPage.HelpKeyword);
			e.Handled = true;
			base.OnHelpRequested(e);
		}

		#region Registry handling

		protected override void CreateHandle()
		{
			base.CreateHandle();

			// Only the position is restored. StartPosition is Manual so the loaded location takes
			// effect.
			RegUtils.LoadRegistryWindowInfo(
				ServiceManager.Globals[ConfigRes.ProductKey] + @"Dialogs\Wizards" + wizard.Name,
				this,
				LayoutInfo.PositionOnly);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);
			// Paired with LeaveModalMode in OnClosed.
			ServiceManager.Windows.EnterModalMode(Handle);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed (e);
			// Saves the position under the same key that CreateHandle read.
			RegUtils.SaveRegistryWindowInfo(
				ServiceManager.Globals[ConfigRes.ProductKey] + @"Dialogs\Wizards" + wizard.Name,
				this,
				LayoutInfo.PositionOnly);
			ServiceManager.Windows.LeaveModalMode();
		}
		#endregion

		#region Designer

		private void InitializeComponent()
		{
			this.upLine = new System.Windows.Forms.Label();
			this.lbStep = new System.Windows.Forms.Label();
			this.lbDescription = new System.Windows.Forms.Label();
			this.bottomLine = new System.Windows.Forms.Label();
			this.btBack = new System.Windows.Forms.Button();
			this.btNext = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btHelp = new System.Windows.Forms.Button();
			this.pnBanner = new System.Windows.Forms.Panel();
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
			this.btBack.Click += new System.EventHandler(this.btBack_click);
			//
			// btNext
			//
			this.btNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btNext.Location = new System.Drawing.Point(328, 355);
			this.btNext.Name = "btNext";
			this.btNext.Size = new System.Drawing.Size(75, 25);
			this.btNext.TabIndex = 1;
			this.btNext.Click += new System.EventHandler(this.btNext_click);
			//
			// btCancel
			//
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(413, 355);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 25);
			this.btCancel.TabIndex = 2;
			this.btCancel.Click += new System.EventHandler(this.btCancel_click);
			//
			// btHelp
			//
			this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btHelp.Location = new System.Drawing.Point(10, 355);
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new System.Drawing.Size(75, 25);
			this.btHelp.TabIndex = 4;
			this.btHelp.Click += new System.EventHandler(this.btHelp_click);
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

		private System.Windows.Forms.Panel	pnBanner;
		private System.Windows.Forms.Label	upLine;
		private System.Windows.Forms.Label	lbStep;
		private System.Windows.Forms.Label	lbDescription;
		private System.Windows.Forms.Label	bottomLine;
		private System.Windows.Forms.Button	btBack;
		private System.Windows.Forms.Button	btNext;
		private System.Windows.Forms.Button	btCancel;
		private System.Windows.Forms.Button	btHelp;
		
		#endregion

		#region Event handlers

		private void btNext_click(object sender, EventArgs e)
		{
			// DoEvents inside ExecutePages can deliver a second click, and this flag makes that
			// click be ignored.
			if (!processingBtnNext)
			{
				try
				{
					processingBtnNext = true;
					ExecutePages();
				}
				finally
				{
					processingBtnNext = false;
				}
			}
		}

		private void btBack_click(object sender, EventArgs e)
		{
			PrevPage();
		}

		private void btCancel_click(object sender, EventArgs e)
		{
			// The dialog closes as well only when the button's DialogResult is Cancel.
			wizard.Abort();
		}

		private void btHelp_click(object sender, EventArgs e)
		{
			ServiceManager.Help.ShowHelpFromF1Keyword(currentPage.HelpKeyword);
		}

		private void Page_ValidateChanged(object sender, EventArgs e)
		{
			this.btNext.Enabled = currentPage.CanContinue;
		}

		private void Page_Immediate(object sender, EventArgs e)
		{
			ValidatePage(currentPage);
		}

		#endregion

		/// <summary>
		/// Win32 key-up message.
		/// </summary>
		private const int WM_KEYUP = 0x0101;

		/// <summary>
		/// Set by ShowWizardPage from the Skip flag and cleared by ExecutePages when it acts on it.
		/// </summary>
		private bool skipNextPageShow;
		private IWizard wizard;
		private IWizardPage currentPage;
		private EventHandler validateHandler;
		private EventHandler pageImmediateHandler;
		/// <summary>
		/// True after an execution whose state reported Restartable. It makes GetUISequenceStep
		/// return Invalid until a new page is shown.
		/// </summary>
		private bool restartable;
		private bool processingBtnNext;
	}
}
