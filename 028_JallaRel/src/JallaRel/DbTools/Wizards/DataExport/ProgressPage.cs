/*
 * Acts as one wizard page that shows a status label and a progress bar while the wizard's work
 * runs. LoadState subscribes the page to the wizard's Progress event and SaveState removes it
 * again. Between those calls, each report updates the status text and, throttled by accumulated
 * timing, the bar position.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
  public class ProgressPage : ScalableControl, IWizardPage
  {
    private Label lbStatus;
    private Label lbStatusText;
    private DevExpress.XtraEditors.ProgressBarControl progressBar;

    private string caption;
    private string description;

    private event EventHandler canContinueChanged;
    private event EventHandler immediateChanges;

    private long dwLastTick = 0;
    private const double PascalStep = 0.1;
    private const double IntStep = 10;
    private double PrevPascalPos = 0;

    public ProgressPage(string caption, string description)
    {
      // InitializeComponent must run first, because InitUI and the style setup below use labels
      // and a bar that stay null until it creates them.
      InitializeComponent();
      InitUI();
      progressBar.Properties.Style = new ViewStyle(
                    "ControlStyle", null, WinUtils.FontTahoma, "",
                    StyleOptions.StyleEnabled,
                    true, false, false,
                    DevExpress.Utils.HorzAlignment.Center,
                    DevExpress.Utils.VertAlignment.Center,
                    null, SystemColors.Control, SystemColors.WindowText);
      this.caption = caption;
      this.description = description;
      this.Cursor = Cursors.WaitCursor;
      WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
    }

    public event EventHandler CanContinueChanged
    {
      add { canContinueChanged = (EventHandler)Delegate.Combine(canContinueChanged, value); }
      remove { canContinueChanged = (EventHandler)Delegate.Remove(canContinueChanged, value); }
    }

    public event EventHandler ImmediateChanges
    {
      add { immediateChanges = (EventHandler)Delegate.Combine(immediateChanges, value); }
      remove { immediateChanges = (EventHandler)Delegate.Remove(immediateChanges, value); }
    }

    protected virtual void OnCanContinueChanged(EventArgs e)
    {
      if (this.canContinueChanged != null)
        canContinueChanged(this, e);
    }

    protected virtual void OnImmediateChanges(EventArgs e)
    {
      if (this.immediateChanges != null)
        immediateChanges(this, e);
    }

    #region IWizardPage Members

    public string Caption
    {
      get { return caption; }
    }

    public string Description
    {
      get { return description; }
    }

    public string HelpKeyword
    {
      get { return CommonHelpKeywords.ExportProgressPage; }
    }

    public bool CanContinue
    {
      get { return true; }
    }

    public void LoadState(IWizard wizard)
    {
      // This pairs with SaveState. The removal there works with a new delegate because two
      // delegates for the same method on the same instance compare equal. Calling LoadState twice
      // subscribes the handler twice.
      wizard.Progress += new WizardProgressEventHandler(OnWizardProgress);
    }

    public void SaveState(IWizard wizard)
    {
      wizard.Progress -= new WizardProgressEventHandler(OnWizardProgress);
    }

    /// <summary>
    /// Left empty because this page keeps nothing to read from or write to a template.
    /// </summary>
    public void LoadFromXml(XmlTextReader reader)
    {
    }

    public void SaveToXml(XmlTextWriter writer)
    {
    }

    #endregion
    
    #region Component Designer generated code
    
    private void InitializeComponent()
    {
      this.lbStatus = new System.Windows.Forms.Label();
      this.lbStatusText = new System.Windows.Forms.Label();
      this.progressBar = new DevExpress.XtraEditors.ProgressBarControl();
      ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).BeginInit();
      this.SuspendLayout();
      //
      // lbStatus
      //
      this.lbStatus.AutoSize = true;
      this.lbStatus.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbStatus.Location = new System.Drawing.Point(8, 77);
      this.lbStatus.Name = "lbStatus";
      this.lbStatus.Size = new System.Drawing.Size(39, 14);
      this.lbStatus.TabIndex = 0;
      //
      // lbStatusText
      //
      this.lbStatusText.AutoSize = true;
      this.lbStatusText.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbStatusText.Location = new System.Drawing.Point(64, 77);
      this.lbStatusText.Name = "lbStatusText";
      this.lbStatusText.Size = new System.Drawing.Size(67, 14);
      this.lbStatusText.TabIndex = 1;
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
            this.lbStatusText,
            this.lbStatus});
      this.Location = new System.Drawing.Point(0, 72);
      this.Name = "ProgressPage";
      this.Size = new System.Drawing.Size(495, 268);
      ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion

    #region Own Methods

    private void InitUI()
    {
      lbStatus.Text = ControlCaptions.ProgressLabelCaption();
      lbStatusText.Text = ControlCaptions.CommonProcessingData();
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// The first report only starts timing, so its message and position are not shown. Each later
    /// report adds the timing result since the previous report to PrevPascalPos. The bar moves only
    /// when that total, multiplied by IntStep and rounded, changes: going from 0.23 to 0.27 turns 2
    /// into 3 and moves the bar, while 0.21 to 0.24 stays at 2.
    /// </summary>
    private void OnWizardProgress(object sender, WizardProgressEventArgs e)
    {
      if (dwLastTick != 0)
      {
        double CurrentPascalPos = PrevPascalPos;
        PrevPascalPos += MiscUtils.FinishTiming(dwLastTick);

        if ((Math.Round(CurrentPascalPos * IntStep)) != (Math.Round(PrevPascalPos * IntStep)))
          progressBar.Position = e.Position;

        lbStatusText.Text = e.Message;
        // DoEvents lets the new text and bar position repaint while the caller is still busy. It
        // also runs other queued input before this handler returns.
        System.Windows.Forms.Application.DoEvents();
      }
      // Timing restarts after every report, so the next report measures only the time since this
      // one.
      dwLastTick = MiscUtils.StartTiming();
    }
    #endregion
  }
}
