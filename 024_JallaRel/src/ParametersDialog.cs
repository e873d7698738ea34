/*
 * A dialog lets the user edit copies of a command's parameters in a supplied editor control and
 * writes them back only when OK passes validation. The constructor clones each parameter and gives
 * the clones to the editor. In output mode it hides OK and makes the cancel button the accept
 * button. On OK, a failed check keeps the dialog open. A passed check clears the caller's
 * collection and refills it with the clones.
 */
using System;
using System.Drawing;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;

/// <summary>
/// Диалог задания парметров команды
/// </summary>
internal class ParametersDialog : SizeableDialog
{
	private const string FormName = "ParametersForm";
	private Button btOK;
	private Button btCancel;
	private Button btHelp;
	private Label lbLine;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components;

	IDataParameterCollection parameters;
	ParameterEditor editor;
	/// <summary>
	/// The editor changes these clones, not the caller's parameters, so Cancel leaves the original
	/// collection untouched.
	/// </summary>
	ArrayList clonedParameters;

	public ParametersDialog(IDataParameterCollection parameterCollection, ParameterEditor parameterEditor)
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
		InitializeResources();
        AutoScaleMode = AutoScaleMode.None;
		parameters = parameterCollection;
		clonedParameters = new ArrayList(parameterCollection.Count);

		// Every parameter must implement ICloneable, or this cast throws.
		foreach (IDataParameter param in parameterCollection)
			clonedParameters.Add(((ICloneable)param).Clone());

		editor = parameterEditor;
		editor.SetEditable(parameterEditor.IsEditable());			
		editor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom |
			AnchorStyles.Left | AnchorStyles.Right;
		editor.SetParameters(clonedParameters);
		editor.Size = new Size(481, 228);
		editor.Font = WinUtils.FontTahoma;
		editor.TabIndex = 0;
		Controls.Add(editor);
		if (editor.IsOutputMode())
		{
			Text = ResourceStrings2.ar();
			btOK.Visible = false;
			btCancel.Text = ResourceStrings2.afc();
			AcceptButton = btCancel;
		}
		this.LayoutInfo = LayoutInfo.BoundsSize | LayoutInfo.WindowState;
		HelpKeyword = editor.GetStatusText();
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
				components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
	private void InitializeComponent()
	{
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ParametersDialog));
		this.btOK = new System.Windows.Forms.Button();
		this.btCancel = new System.Windows.Forms.Button();
		this.btHelp = new System.Windows.Forms.Button();
		this.lbLine = new System.Windows.Forms.Label();
		this.SuspendLayout();
		// 
		// btOK
		// 
		this.btOK.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btOK.Location = new System.Drawing.Point(238, 244);
		this.btOK.Name = "btOK";
		this.btOK.Size = new System.Drawing.Size(75, 25);
		this.btOK.TabIndex = 1;
		this.btOK.Click += new System.EventHandler(this.btOK_Click);
		// 
		// btCancel
		// 
		this.btCancel.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btCancel.Location = new System.Drawing.Point(318, 244);
		this.btCancel.Name = "btCancel";
		this.btCancel.Size = new System.Drawing.Size(75, 25);
		this.btCancel.TabIndex = 2;			
		// 
		// btHelp
		// 
		this.btHelp.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btHelp.Location = new System.Drawing.Point(398, 244);
		this.btHelp.Name = "btHelp";
		this.btHelp.Size = new System.Drawing.Size(75, 25);
		this.btHelp.TabIndex = 3;
		this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
		// 
		// lbLine
		// 
		this.lbLine.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.lbLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.lbLine.Location = new System.Drawing.Point(8, 232);
		this.lbLine.Name = "lbLine";
		this.lbLine.Size = new System.Drawing.Size(463, 2);
		this.lbLine.TabIndex = 4;
		this.lbLine.TabStop = false;
		// 
		// ParametersForm
		// 
		this.AcceptButton = this.btOK;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		this.CancelButton = this.btCancel;
		this.ClientSize = new System.Drawing.Size(481, 277);
		this.Controls.Add(this.lbLine);
		this.Controls.Add(this.btHelp);
		this.Controls.Add(this.btCancel);
		this.Controls.Add(this.btOK);
		this.MinimumSize = new System.Drawing.Size(489, 310);
		this.Name = "ParametersForm";
		this.ResumeLayout(false);
	}
	#endregion

    private void InitializeResources()
    {
        btOK.Text = ag.ab();
        btCancel.Text = ag.ad();
        btHelp.Text = ag.ac();
        Text = ag.aa();
    }

	private void btOK_Click(object sender, EventArgs e)
	{
		// Clearing ActiveControl moves focus off the editor, so a pending value in the focused
		// control can be committed before the check.
		ActiveControl = null;
		if (!editor.CheckParametersValid())
		{
			// Setting None overrides the button's OK result, so the form stays open.
			this.DialogResult = DialogResult.None;
			return;
		}

		// The same clone objects go into the collection, in the list's order.
		parameters.Clear();
		for (int i = 0; i < clonedParameters.Count; i++)
			parameters.Add(clonedParameters[i]);
	}
	
	protected override void OnLoad(EventArgs e)
	{
		editor.Dock = DockStyle.None;
		editor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		base.OnLoad (e);
	}

	protected override void OnHandleCreated(System.EventArgs e)
	{
		base.OnHandleCreated (e);
		// The editor's controls are filled only once the window handle exists.
		editor.FillControls();
		// An empty status text from the editor leaves Help disabled.
		btHelp.Enabled = (HelpKeyword != String.Empty);
	}

	private void btHelp_Click(object sender, EventArgs e)
	{
		ShowHelp();
	}

	protected override bool ProcessDialogKey(Keys keyData)
	{
		if (editor.IsLabelEditing())
		{
			// Returning false leaves Escape and Return to label editing, so they do not close the
			// dialog.
			if (keyData == Keys.Escape || keyData == Keys.Return)
				return false;
		}

		return base.ProcessDialogKey (keyData);
	}
}
