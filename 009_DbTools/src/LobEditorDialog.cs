/*
 * Sizable dialog that places a LobEditorPanel above Accept, Cancel and Help buttons. ShowLobEditor
 * hands the data to the panel and shows the dialog modally. The panel gets one call on the first
 * activation and another on close, only when the result is OK.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;


internal class LobEditorDialog : SizeableDialog
{
  private Button btAccept;
  private Button btCancel;
  private Button btHelp;
  private LobEditorPanel lobPanel;
  private bool firstActivation = true;

  public LobEditorDialog()
  {
    useBarManager = true;
    this.InitializeComponent();
    this.LocalizeComponent();
    this.Font = WinUtils.FontTahoma;
    // Runs after InitializeComponent because the panel's height comes from the Accept button's
    // position.
    this.CreateLobPanel();
    this.HelpKeyword = CommonHelpKeywords.LobViewForm;
    this.LayoutInfo = LayoutInfo.Anchorable;
  }

  public System.Windows.Forms.DialogResult ShowLobEditor(ILobData lobData)
  {
    try
    {
      this.lobPanel.a(lobData);
      this.lobPanel.Select();
      return base.ShowDialog();
    }
    catch
    {
      // Any exception from the panel calls or from showing the dialog is reported as Cancel.
      return System.Windows.Forms.DialogResult.Cancel;
    }
  }

  protected override void OnActivated(EventArgs e)
  {
    base.OnActivated(e);
    if (this.firstActivation)
    {
      this.lobPanel.o();
      this.firstActivation = false;
    }
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      this.lobPanel.Dispose();
    }
    base.Dispose(disposing);
  }

  protected override void OnClosed(EventArgs e)
  {
    // OK comes from the Accept button, or from Enter, since that button is the AcceptButton.
    if (base.DialogResult == DialogResult.OK)
    {
      this.lobPanel.t();
    }
    base.OnClosed(e);
  }

  private void InitializeComponent()
  {
    this.btAccept = new Button();
    this.btCancel = new Button();
    this.btHelp = new Button();
    base.SuspendLayout();

    this.btAccept.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    this.btAccept.DialogResult = DialogResult.OK; 
    this.btAccept.FlatStyle = FlatStyle.System;
    this.btAccept.Location = new Point(0x147, 0x18e);
    this.btAccept.Name = "btAccept";
    this.btAccept.Size = new Size(0x58, 25);
    this.btAccept.TabIndex = 0;

    this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    this.btCancel.DialogResult = DialogResult.Cancel;
    this.btCancel.FlatStyle = FlatStyle.System;
    this.btCancel.Location = new Point(0x1a7, 0x18e);
    this.btCancel.Name = "btCancel";
    this.btCancel.Size = new Size(0x58, 25);
    this.btCancel.TabIndex = 1;

    this.btHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    this.btHelp.FlatStyle = FlatStyle.System;
    this.btHelp.Location = new Point(0x207, 0x18e);
    this.btHelp.Name = "btHelp";
    this.btHelp.Size = new Size(0x58, 25);
    this.btHelp.TabIndex = 2;
    this.btHelp.Click += new EventHandler(this.OnHelpClick);

    base.AcceptButton = this.btAccept;
    this.AutoScaleBaseSize = new Size(5, 14);
    base.CancelButton = this.btCancel;
    base.ClientSize = new Size(0x268, 0x1b0);
    base.Controls.AddRange(new Control[] {
      this.btAccept,
      this.btCancel,
      this.btHelp
    });
    base.DockPadding.All = 8;
    this.MinimumSize = new Size(300, 200);
    base.Name = "LobEditorForm";
    base.StartPosition = FormStartPosition.Manual;
    
    base.ResumeLayout(false);
  }

  private void LocalizeComponent()
  {
    this.btAccept.Text = DialogTexts.af();
    this.btCancel.Text = DialogTexts.ae();
    this.btHelp.Text = DialogTexts.ad();
    this.Text = DialogTexts.ac();
  }

  private void CreateLobPanel()
  {
    this.lobPanel = new LobEditorPanel(false);

    this.lobPanel.Location = base.ClientRectangle.Location;
    // With the 616-pixel-wide client area and the Accept button at y 398, the panel is 616 by 388,
    // which leaves the button row below it.
    this.lobPanel.Size = new Size(base.ClientSize.Width, btAccept.Location.Y - 10);
    this.lobPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    this.lobPanel.a(false);
    this.SuspendLayout();

    base.Controls.Add(this.lobPanel);

    // make sure lobControl is on the top of z-order
    this.lobPanel.BringToFront();
    base.ResumeLayout();
  }

  private void OnHelpClick(object sender, EventArgs e)
  {
    base.ShowHelp();
  }
}
