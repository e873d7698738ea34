/*
 * Runs an IWizard inside a modal dialog that shows one wizard page at a time under a banner, with
 * Back, Next, Cancel and Help buttons. Execute is the entry point: it turns off raising of
 * ServiceManager.FileChange events, then either runs the wizard directly or shows the form, and
 * disposes both afterwards. NextPage and PrevPage ask the wizard for the neighbouring page.
 * PreparePage swaps the page control and sets button states from the wizard's UISequenceState
 * flags, and HookPage subscribes to the page's events so the buttons follow later changes.
 * NextPage also decides from the current page's flags whether to execute the wizard, restart or
 * close, and it recurses to skip or advance pages.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Wizards
{
	public class WizardForm : Form
	{
        /// <summary>
        /// Windows key-up message number, checked in ProcessKeyPreview so Escape is acted on when
        /// the key is released.
        /// </summary>
        private const int WM_KEYUP = 0x0101;

		private System.Windows.Forms.Panel pnBanner;
		private System.Windows.Forms.Label lbStep;
		private System.Windows.Forms.Label lbDescription;
		private System.Windows.Forms.Label upLine;
		private System.Windows.Forms.Label bottomLine;
		private System.Windows.Forms.Button btBack;
		private System.Windows.Forms.Button btNext;
		private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btHelp;
        private IWizard m_wizard;
        private IWizardPage m_currentPage;
        /// <summary>
        /// Kept as fields so HookPage removes and adds the same handler instances on every page.
        /// </summary>
        private EventHandler m_canContinueChanged;
        private EventHandler m_immediateChanges;
        /// <summary>
        /// Set by PreparePage when the page state has Skip; NextPage reads it to move straight past
        /// that page.
        /// </summary>
        private bool m_skipPage;
        /// <summary>
        /// True after an execute that left the state Restartable; while it is set, DetermineAction
        /// returns None, so the next NextPage does not execute again.
        /// </summary>
        private bool m_restart;
        /// <summary>
        /// Guards btNext_Click against re-entry, which NextPage's Application.DoEvents call makes
        /// possible.
        /// </summary>
        private bool m_nextPress;

        public static void Execute(IWizard wizard)
        {
            // The old value is kept so the finally block turns raising back on only if it was on
            // before.
            bool fileChangeState = ServiceManager.FileChange.EnableRaisingEvents;
            ServiceManager.FileChange.EnableRaisingEvents = false;
            try
            {
                if (!wizard.NeedShowWizard)
                    wizard.Execute();
                else
                {
                    WizardForm wForm = new WizardForm();
                    wForm.ShowWizard(wizard);
                    // ShowWizard returns only after the modal dialog closes, so both objects are
                    // disposed after the whole run.
                    wForm.Dispose();
                    wizard.Dispose();
                }
            }
            finally
            {
                if (fileChangeState)
                    ServiceManager.FileChange.EnableRaisingEvents = true;
            }
        }

		private WizardForm()
		{
			InitializeComponent();
            OnInitializeComponent();
			Font = WinUtils.FontTahoma;

            lbStep.Font = WinUtils.FontTahomaBold;
			SuspendLayout();
			AutoScaleMode      = AutoScaleMode.Font;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			ResumeLayout(false);
            m_canContinueChanged = new EventHandler(m_currentPage_CanContinueChanged);
            m_immediateChanges = new EventHandler(m_currentPage_ImmediateChanges);
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Taking the page out of Controls first keeps it from being disposed along with
                // the form's child controls.
                Controls.Remove(m_currentPage as UserControl);
            }
            base.Dispose(disposing);
        }

        protected override bool ProcessKeyPreview(ref Message msg)
        {
            if (msg.Msg == WM_KEYUP && (int) msg.WParam == (int) Keys.Escape)
            {
                // Escape closes the form only on a page whose state has Finish; otherwise the key
                // goes on to base processing, where CancelButton handles it.
                if ((m_wizard.GetUISequenceState(m_currentPage).Step & UISequenceStep.Finish) != 0)
                   Close();
            }

            return base.ProcessKeyPreview(ref msg);
        }

        private void ShowWizard(IWizard wizard)
        {
            m_wizard = wizard;

            if (wizard == null)
                return;

            Text = wizard.Caption;

            // DetermineAction returns None for a null page, so the first NextPage call only shows
            // the page the wizard returns for null.
            m_currentPage = null;
            NextPage();

            ShowDialog(ServiceManager.Windows.DialogOwner);
        }

        private void HookPage(IWizardPage wPage)
        {
            wPage.CanContinueChanged -= m_canContinueChanged;
            wPage.ImmediateChanges -= m_immediateChanges;
            wPage.CanContinueChanged += m_canContinueChanged;
            wPage.ImmediateChanges += m_immediateChanges;
        }

        private void NextPage()
        {
            // Actions come from the page being left, before PreparePage replaces m_currentPage.
            Actions actions = DetermineAction();
            bool close = (actions & Actions.Close) == Actions.Close;

            IWizardPage nextPage = m_wizard.GetNextPage(m_currentPage);

            if (nextPage != null)
            {
                m_restart = false;
                PreparePage(nextPage);
                HookPage(nextPage);

                // The skipped page becomes current but is never added to Controls; the actions
                // computed above are dropped, and the recursive call evaluates the skipped page's
                // state instead.
                if (m_skipPage)
                {
                    m_skipPage = false;
                    NextPage();
                    return;
                }
            }
            else
            {
                // At the end of the sequence, a page that cannot continue blocks both closing and
                // executing.
                if (m_currentPage != null && !m_currentPage.CanContinue)
                    return;

                // Close does not leave this method, so the execute step below still runs for the
                // same actions.
                if (close)
                    Close();
            }

            UISequenceState uiSequence = new UISequenceState();
            // Zero means no flags, so the advance check at the end fails unless a successful
            // Execute reports a state.
            uiSequence.Step = (UISequenceStep) 0;

            bool useExecute = (actions & Actions.Execute) == Actions.Execute;
            bool error = false;

            if (useExecute)
            {
                try
                {
                    // Lets pending messages run before a possibly long Execute.
                    Application.DoEvents();
                    m_wizard.Execute();
                    uiSequence = m_wizard.GetUISequenceState(m_currentPage);
                    m_restart = (uiSequence.Step & UISequenceStep.Restartable) != 0;
                }
                catch (Exception ex)
                {
                    ServiceManager.HandleException(this, ex);
                    error = true;
                }
            }

            // Closes on failure, or when Restart was expected but the state after Execute is not
            // Restartable.
            if (error || ((actions & Actions.Restart) != 0 && !m_restart))
            {
                Close();
            }

            // Example: a page with only BeforeExecute yields Execute; if the state after Execute
            // has Progress, NextPage recurses and shows the following page.
            if (useExecute && (int) uiSequence.Step > 0)
            {
                if ((uiSequence.Step & UISequenceStep.Progress) == UISequenceStep.Progress || m_restart)
                    NextPage();
            }
        }

        private void PrevPage()
        {
            if (m_currentPage == null)
                return;

            IWizardPage prevPage = m_wizard.GetPrevPage(m_currentPage);
            
            if (prevPage != null)
            {
                PreparePage(prevPage);
                HookPage(prevPage);
            }
        }

		private void PreparePage(IWizardPage wPage)
		{   
            lbStep.Text = wPage.Caption;
            lbDescription.Text = wPage.Description;

            UISequenceState uiSequence = m_wizard.GetUISequenceState(wPage);

            btNext.Text = uiSequence.NextButtonText;
            // Back is disabled on first, progress and finish pages.
            btBack.Enabled = (uiSequence.Step & UISequenceStep.First) == 0 &&
                             (uiSequence.Step & UISequenceStep.Progress) == 0 &&
                             (uiSequence.Step & UISequenceStep.Finish) == 0;

            btNext.Enabled = (uiSequence.Step & UISequenceStep.Progress) == 0 && 
                             (uiSequence.Step & UISequenceStep.RequiredInput) == 0 &&
                             wPage.CanContinue;

            // && binds tighter than ||, so Cancel is enabled on pages with neither Finish nor
            // Progress, or whenever CanAbort is set; for example Progress|CanAbort leaves it
            // enabled.
            btCancel.Enabled = (uiSequence.Step & UISequenceStep.Finish) == 0 && 
                               (uiSequence.Step & UISequenceStep.Progress) == 0 ||
                               (int) (uiSequence.Step & UISequenceStep.CanAbort) == (int) UISequenceStep.CanAbort;

            // With CanAbort, clicking Cancel only calls m_wizard.Abort and does not close the
            // dialog through DialogResult.
            btCancel.DialogResult = (int) (uiSequence.Step & UISequenceStep.CanAbort) == (int) UISequenceStep.CanAbort ?
                                    DialogResult.None : DialogResult.Cancel;

            m_skipPage = (uiSequence.Step & UISequenceStep.Skip) == UISequenceStep.Skip;

            // Preparing the page that is already current only refreshes labels and buttons.
            if (!ReferenceEquals(wPage, m_currentPage) && !m_skipPage)
            {
                SuspendLayout();
                ScalableControl userCtrl;
                // The old page is removed, not disposed, so PrevPage or NextPage can show it
                // again.
                userCtrl = m_currentPage as ScalableControl;
                if (userCtrl != null)
                    Controls.Remove(userCtrl);

                userCtrl = wPage as ScalableControl;

                // Taken before the page is added and focused, then restored so focus returns to
                // the control last used on that page.
                Control activeCtrl = userCtrl.ActiveControl;
                Controls.Add(userCtrl);
                userCtrl.TabIndex = 0;
                userCtrl.TabStop = true;

                ResumeLayout();
                userCtrl.PerformFontScaling();
                // Set after font scaling so the page spans the form's client width whatever the
                // scaling did.
                userCtrl.Width = this.ClientSize.Width;
                
                ActiveControl = userCtrl;
                userCtrl.Focus();

                if (activeCtrl != null)
                {
                    userCtrl.ActiveControl = activeCtrl;
                    activeCtrl.Focus();
                }
            }
            m_currentPage = wPage;
		}

        /// <summary>
        /// Refreshes only the buttons, on ImmediateChanges; unlike PreparePage it also honours Hold
        /// and does not consult wPage.CanContinue.
        /// </summary>
        private void InitPage(IWizardPage wPage)
        {
            UISequenceState uiSequence = m_wizard.GetUISequenceState(wPage);

            btNext.Text = uiSequence.NextButtonText;
            btBack.Enabled = (uiSequence.Step & UISequenceStep.First) == 0 &&
                             (uiSequence.Step & UISequenceStep.Progress) == 0 &&
                             (uiSequence.Step & UISequenceStep.Finish) == 0 &&
                             (uiSequence.Step & UISequenceStep.Hold) == 0;

            btNext.Enabled = (uiSequence.Step & UISequenceStep.Progress) == 0 &&
                             (uiSequence.Step & UISequenceStep.RequiredInput) == 0 &&
                             (uiSequence.Step & UISequenceStep.Hold) == 0;

            // Cancel is enabled when Next is enabled and the page has no Finish, or when CanAbort
            // or RequiredInput is set.
            btCancel.Enabled = btNext.Enabled && (uiSequence.Step & UISequenceStep.Finish) == 0 ||
                              ((uiSequence.Step & UISequenceStep.CanAbort) == UISequenceStep.CanAbort) ||
                              ((uiSequence.Step & UISequenceStep.RequiredInput) == UISequenceStep.RequiredInput);

            btCancel.DialogResult = (((uiSequence.Step & UISequenceStep.CanAbort) == UISequenceStep.CanAbort) ? DialogResult.None : DialogResult.Cancel);

        }

        /// <summary>
        /// Example: Final gives Execute|Close; BeforeExecute|Restartable gives Execute|Restart,
        /// with no Close because of the else-if.
        /// </summary>
        private Actions DetermineAction()
        {
            if (m_currentPage == null || m_restart)
                return Actions.None;

            Actions actions = Actions.None;
            UISequenceState uiSequence = m_wizard.GetUISequenceState(m_currentPage);
            if ((uiSequence.Step & (UISequenceStep.BeforeExecute | UISequenceStep.Final)) != 0)
                actions |= Actions.Execute;
            if ((uiSequence.Step & UISequenceStep.Restartable) != 0)
                actions |= Actions.Restart;
            else if ((uiSequence.Step & (UISequenceStep.Finish | UISequenceStep.Final)) != 0)
                actions |= Actions.Close;

            return actions;
        }

        protected override void OnHelpRequested(HelpEventArgs e)
		{
			ServiceManager.Help.ShowHelpFromF1Keyword(m_currentPage.HelpKeyword);
			e.Handled = true;
			base.OnHelpRequested (e);
		}

        protected override void CreateHandle()
        {
            base.CreateHandle();
            // Restores the saved position under a key built from the product key and the wizard
            // name; OnClosed saves under the same key.
            RegUtils.LoadRegistryWindowInfo(ServiceManager.Globals[ConfigRes.ProductKey] + "Dialogs\\Wizards" + m_wizard.Name, 
                                            this, LayoutInfo.Position);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Paired with LeaveModalMode in OnClosed.
            ServiceManager.Windows.EnterModalMode(Handle);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            RegUtils.SaveRegistryWindowInfo(ServiceManager.Globals[ConfigRes.ProductKey] + "Dialogs\\Wizards" + m_wizard.Name,
                                            this, LayoutInfo.Position);
            ServiceManager.Windows.LeaveModalMode();
        }

		private void InitializeComponent()
		{ 
			this.lbStep = new System.Windows.Forms.Label();
			this.lbDescription = new System.Windows.Forms.Label();
            this.upLine = new System.Windows.Forms.Label();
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
			this.bottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.bottomLine.Location = new System.Drawing.Point(0, 342);
            this.bottomLine.Name = "bottomLine";
            this.bottomLine.Size = new System.Drawing.Size(498, 2);
            this.bottomLine.TabIndex = 0;
			this.bottomLine.TabStop = false;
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
            // pnBanner
            // 
            this.pnBanner.BackColor = System.Drawing.Color.White;
            this.pnBanner.Controls.AddRange(new System.Windows.Forms.Control[]
                                            {
                                                this.lbDescription,
                                                this.lbStep
                                            });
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
       
        /// <summary>
        /// Called after InitializeComponent so these resource strings replace the designer
        /// defaults.
        /// </summary>
        private void OnInitializeComponent()
        {
            lbStep.Text = WizardsRes.WizardForm_lbStepText;
            lbDescription.Text = WizardsRes.WizardForm_lbDescriptionText;
            btBack.Text = WizardsRes.WizardForm_btBackText; 
            btNext.Text = WizardsRes.WizardForm_btNextText; 
            btCancel.Text = WizardsRes.WizardForm_btCancelText; 
            btHelp.Text = WizardsRes.WizardForm_btHelpText; 
            Text = WizardsRes.WizardForm_Text;
        }

        #region Events
        
        private void btNext_Click(object sender, System.EventArgs e)
		{
            if (!m_nextPress)
            {
                m_nextPress = true;
                NextPage();
                m_nextPress = false;
            }
        }

        private void btBack_Click(object sender, System.EventArgs e)
        {
            PrevPage();
        }

        private void btCancel_Click(object sender, System.EventArgs e)
        {
            // Runs on every Cancel click; when DialogResult is Cancel the dialog then also closes.
            m_wizard.Abort();
        }

        private void btHelp_Click(object sender, System.EventArgs e)
        {
            ServiceManager.Help.ShowHelpFromF1Keyword(m_currentPage.HelpKeyword);
        }

		private void m_currentPage_CanContinueChanged(object sender, EventArgs e)
		{
			// Checks only CanContinue, not the Progress and RequiredInput flags that PreparePage
			// also checks.
			btNext.Enabled = m_currentPage.CanContinue;
		}

		private void m_currentPage_ImmediateChanges(object sender, EventArgs e)
		{
			InitPage(m_currentPage);
		}
		#endregion        
	}
}
