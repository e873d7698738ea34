/*
 * Shows a modal editor for an ILobData value. The constructor builds the buttons and a
 * LobViewControl that fills the space above them. ShowEditor starts editing and runs the dialog,
 * and closing with OK writes the edits back through ApplyChanges. Focus is handed to the view on
 * the first activation only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;
using static JallaRel.DbTools.ServiceManager;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools;

internal class LobEditorDialog : SizeableDialog
{
	protected override void OnActivated(EventArgs e)
	{
		base.OnActivated(e);
		
		// The flag keeps later activations, such as returning from another window, from moving
		// focus into the view again.
		if (initialize)
		{
			lobView.UpdateFocus();
			initialize = false;
		}
	}

	private System.Windows.Forms.Button btAccept;
	private System.Windows.Forms.Button btCancel;
	private System.Windows.Forms.Button btHelp;
	private LobViewControl lobView;
	private bool initialize = true;
	
	public LobEditorDialog()
	{
		useBarManager = true;
		
		InitializeComponent();
		InitializeCaptions();
		
		Font = WinUtils.FontTahoma;
		
		InitLobView();
		
		HelpKeyword = CommonHelpKeywords.LobViewForm;
		LayoutInfo = LayoutInfo.FixedLeft | LayoutInfo.FixedBottom;
	}
	
	public DialogResult ShowEditor(ILobData lobData)
	{
		// Any exception from starting the edit or showing the dialog is returned as Cancel, so
		// callers see it as a dismissed dialog.
		try
		{
			lobView.BeginEdit(lobData);
			lobView.Select();
			
			return ShowDialog();
		}
		catch
		{
			return DialogResult.Cancel;
		}
	}
	
	protected override void Dispose(bool disposing)
	{
		if (disposing)
			lobView.Dispose();
		
		base.Dispose(disposing);
	}

	protected override void OnClosed(EventArgs e)
	{
		// Only OK, from the Accept button or Enter through AcceptButton, reaches ApplyChanges;
		// Cancel or Escape skips it.
		if (DialogResult == DialogResult.OK)
			lobView.ApplyChanges();

		base.OnClosed(e);
	}
	
	private void InitializeComponent()
	{
		this.btAccept = new System.Windows.Forms.Button();
		this.btCancel = new System.Windows.Forms.Button();
		this.btHelp = new System.Windows.Forms.Button();
		
		this.SuspendLayout();
		
		// 
		// btAccept
		// 
		this.btAccept.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
		this.btAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btAccept.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btAccept.Location = new System.Drawing.Point(327, 398);
		this.btAccept.Name = "btAccept";
		this.btAccept.Size = new System.Drawing.Size(88, 25);
		this.btAccept.TabIndex = 0;
		
		// 
		// btCancel
		// 
		this.btCancel.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
		this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btCancel.Location = new System.Drawing.Point(423, 398);
		this.btCancel.Name = "btCancel";
		this.btCancel.Size = new System.Drawing.Size(88, 25);
		this.btCancel.TabIndex = 1;
		
		// 
		// btHelp
		// 
		this.btHelp.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
		this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btHelp.Location = new System.Drawing.Point(519, 398);
		this.btHelp.Name = "btHelp";
		this.btHelp.Size = new System.Drawing.Size(88, 25);
		this.btHelp.TabIndex = 2;
		this.btHelp.Click += new EventHandler(btHelp_Click);
		
		// 
		// LobEditorForm
		// 
		this.AcceptButton = this.btAccept;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		this.CancelButton = this.btCancel;
		this.ClientSize = new System.Drawing.Size(616, 432);
		this.Controls.AddRange(new Control[] {this.btAccept,
			this.btCancel,
			this.btHelp});
		this.DockPadding.All = 8;
		this.MinimumSize = new System.Drawing.Size(300, 200);
		this.Name = "LobEditorForm";
		this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		this.ResumeLayout(false);
	}
	
	private void InitializeCaptions()
	{
		btAccept.Text = ToolDescriptions.LobEditorAccept();
		btCancel.Text = ToolDescriptions.LobEditorCancel();
		btHelp.Text = ToolDescriptions.LobEditorHelp();
		this.Text = ToolDescriptions.LobEditorTitle();
	}

	private void InitLobView()
	{
		lobView = new LobViewControl(false);
		lobView.Location = this.ClientRectangle.Location;
		// Height stops 10 pixels above the Accept button, so with the designer position of 398 it
		// is 398 - 10 = 388.
		lobView.Size = new Size(this.ClientSize.Width, btAccept.Location.Y - 10);
		lobView.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
		
		this.SuspendLayout();
		this.Controls.Add(lobView);
		lobView.BringToFront();
		this.ResumeLayout();
	}

	private void btHelp_Click(object sender, EventArgs e)
	{
		this.ShowHelp();
	}
}
