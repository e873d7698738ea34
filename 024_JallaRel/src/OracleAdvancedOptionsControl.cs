/*
 * Options page with two radio buttons that choose the Oracle package default action, stored as
 * PackageDefaultAction in the OracleOptions group. LoadToControls copies the stored value into the
 * buttons, and ApplyChanges writes the selection back. The button texts come from resources once
 * the designer layout is built.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;

internal class OracleAdvancedOptionsControl: BaseOptionsControl
{
	private System.Windows.Forms.Label lbDefaultAction;
	private System.Windows.Forms.Label lbDefaultActionPan;
	private System.Windows.Forms.GroupBox gbProcedureFunction;
	private System.Windows.Forms.RadioButton rbProcedureFunctionExecute;
	private System.Windows.Forms.RadioButton rbProcedureFunctionOpenObjectEditor;
	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;

	public OracleAdvancedOptionsControl()
	{
		InitializeComponent();
		InitializeDynamicComponent();
		// Identifier of this options page, set after both initialization steps.
		this.id = "OracleDbExplorerAdvanced";
	}

	protected override void Dispose(bool disposing)
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}


	public override void LoadToControls()
	{
		OracleOptionGroup  oos = (OracleOptionGroup)ServiceManager.Options.GetOptionGroup("OracleOptions");
		// A stored value that matches neither string leaves both buttons unchecked.
		this.rbProcedureFunctionExecute.Checked = oos.PackageDefaultAction == "PackageDeclaration";
		this.rbProcedureFunctionOpenObjectEditor.Checked = oos.PackageDefaultAction == "PackageBody";
	}

	public override void ApplyChanges()
	{
		OracleOptionGroup  oos = (OracleOptionGroup)ServiceManager.Options.GetOptionGroup("OracleOptions");
		// Any state other than the first button checked saves PackageBody, including the case
		// where neither button is checked.
		oos.PackageDefaultAction = this.rbProcedureFunctionExecute.Checked ? "PackageDeclaration" : "PackageBody";
	}
	
	#region Component Designer generated code
	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.lbDefaultAction = new System.Windows.Forms.Label();
		this.lbDefaultActionPan = new System.Windows.Forms.Label();
		this.gbProcedureFunction = new System.Windows.Forms.GroupBox();
		this.rbProcedureFunctionExecute = new System.Windows.Forms.RadioButton();
		this.rbProcedureFunctionOpenObjectEditor = new System.Windows.Forms.RadioButton();
		this.gbProcedureFunction.SuspendLayout();
		this.SuspendLayout();
		// 
		// lbDefaultAction
		// 
		this.lbDefaultAction.AutoSize = true;
		this.lbDefaultAction.Location = new System.Drawing.Point(8, 0);
		this.lbDefaultAction.Name = "lbDefaultAction";
		this.lbDefaultAction.Size = new System.Drawing.Size(45, 13);
		this.lbDefaultAction.TabIndex = 0;
		// 
		// lbDefaultActionPan
		// 
		this.lbDefaultActionPan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right));
		this.lbDefaultActionPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.lbDefaultActionPan.Location = new System.Drawing.Point(52, 6);
		this.lbDefaultActionPan.Name = "lbDefaultActionPan";
		this.lbDefaultActionPan.Size = new System.Drawing.Size(352, 2);
		this.lbDefaultActionPan.TabIndex = 1;
		// 
		// gbProcedureFunction
		// 
		this.gbProcedureFunction.Controls.Add(this.rbProcedureFunctionExecute);
		this.gbProcedureFunction.Controls.Add(this.rbProcedureFunctionOpenObjectEditor);
		this.gbProcedureFunction.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.gbProcedureFunction.Location = new System.Drawing.Point(16, 24);
		this.gbProcedureFunction.Name = "gbProcedureFunction";
		this.gbProcedureFunction.Size = new System.Drawing.Size(200, 72);
		this.gbProcedureFunction.TabIndex = 2;
		this.gbProcedureFunction.TabStop = false;
		// 
		// rbProcedureFunctionExecute
		// 
		this.rbProcedureFunctionExecute.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.rbProcedureFunctionExecute.Location = new System.Drawing.Point(8, 16);
		this.rbProcedureFunctionExecute.Name = "rbProcedureFunctionExecute";
		this.rbProcedureFunctionExecute.Size = new System.Drawing.Size(184, 24);
		this.rbProcedureFunctionExecute.TabIndex = 3;
		// 
		// rbProcedureFunctionOpenObjectEditor
		// 
		this.rbProcedureFunctionOpenObjectEditor.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.rbProcedureFunctionOpenObjectEditor.Location = new System.Drawing.Point(8, 40);
		this.rbProcedureFunctionOpenObjectEditor.Name = "rbProcedureFunctionOpenObjectEditor";
		this.rbProcedureFunctionOpenObjectEditor.Size = new System.Drawing.Size(184, 24);
		this.rbProcedureFunctionOpenObjectEditor.TabIndex = 4;
		// 
		// OracleDbExplorerOptionsControl
		// 
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
																	  this.lbDefaultAction,
																	  this.lbDefaultActionPan,
																	  this.gbProcedureFunction});
		this.Name = "OracleDbExplorerOptionsControl";
		this.Size = new System.Drawing.Size(296, 56);
		this.gbProcedureFunction.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	#endregion

	private void InitializeDynamicComponent()
	{
		// Texts are assigned here from OracleRes rather than in the designer code.
		lbDefaultAction.Text = OracleRes.OracleDbExplorerOptions_lbDefaultActionText;
		this.gbProcedureFunction.Text = OracleRes.OracleDbExplorerOptions_gbPackageText;
		this.rbProcedureFunctionExecute.Text = OracleRes.OracleDbExplorerOptions_rbPackageDeclarationOpenText;
		this.rbProcedureFunctionOpenObjectEditor.Text = OracleRes.OracleDbExplorerOptions_rbPackageBodyOpenText;
	}
}
