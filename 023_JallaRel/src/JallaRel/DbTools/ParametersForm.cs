/*
 * Modal dialog for editing a command's parameter collection through a supplied ParametersControl.
 * The constructor clones every parameter into a private list and hands only the copies to the
 * editor. OK validates the copies and, if they are valid, replaces the collection's contents with
 * them, while Cancel leaves the original collection untouched. When the editor is in after-execute
 * mode, the dialog becomes a viewer with a Close button.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
  internal class ParametersForm : SizeableDialog
  {   
    #region Private constants

    private const string ClassName = "ParametersForm";  

    #endregion constants

    #region Private variables

    private Button  btOK;
    private Button  btCancel;
    private Button  btHelp;
    private Label   lbLine;
    private Container components = null;
    private IDataParameterCollection parameters;
    private ParametersControl parametersEditor;
    private ArrayList copyOfParameters;

    #endregion Private variables

    #region Constructors

    public ParametersForm(IDataParameterCollection parameters, ParametersControl parametersEditor)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      InitializeText();      
      
      AutoScaleMode = AutoScaleMode.None;

      this.parameters = parameters;
      copyOfParameters = new ArrayList(parameters.Count);
      // Each parameter must implement ICloneable; the clones keep edits away from the originals
      // until OK is pressed.
      foreach (IDataParameter p in parameters)
        copyOfParameters.Add(((ICloneable)p).Clone());
      this.parametersEditor = parametersEditor;
      this.parametersEditor.EditableCollection = parametersEditor.EditableCollection;

      parametersEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      parametersEditor.Parameters = copyOfParameters;
      parametersEditor.Size = new Size(481, 228);
      parametersEditor.Font = WinUtils.FontTahoma;
      parametersEditor.TabIndex = 0;
      Controls.Add(parametersEditor);

      // After execution there is nothing to apply, so OK is hidden and the cancel button,
      // relabelled Close, also becomes the Enter key target.
      if (parametersEditor.AfterExecute)
      {
        Text = SR.ViewOutputParameters;
        btOK.Visible = false;
        btCancel.Text = SR.CloseButton;
        AcceptButton = btCancel;
      }

      LayoutInfo = LayoutInfo.AutoSize;

      this.HelpKeyword = parametersEditor.HelpKeyword;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }    
    #endregion Constructors

    #region Overrides
    protected override void OnLoad(EventArgs e)
    {    
      parametersEditor.Dock = DockStyle.None;

      parametersEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

      base.OnLoad(e);     
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated (e);
      // Runs once the form handle exists. Help is enabled only when the editor supplied a
      // non-empty help keyword.
      parametersEditor.FillControls();
      btHelp.Enabled = HelpKeyword != string.Empty;
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      // While a label is being edited, Escape and Enter are not handled as dialog keys. They reach
      // the editor to cancel or finish the edit instead of closing the dialog through Cancel or
      // OK.
      if (parametersEditor.EditingLabel)
      {
        if ((keyData == Keys.Escape) ||
            (keyData == Keys.Return))
        {
          return false;
        }
      }

      return base.ProcessDialogKey(keyData);
    }
    #endregion Overrides
    
    #region Private methods

    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ParametersForm));
      this.btOK = new System.Windows.Forms.Button();
      this.btCancel = new System.Windows.Forms.Button();
      this.btHelp = new System.Windows.Forms.Button();
      this.lbLine = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // btOK
      // 
      this.btOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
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
      this.btCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btCancel.Location = new System.Drawing.Point(318, 244);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 25);
      this.btCancel.TabIndex = 2;
      // 
      // btHelp
      // 
      this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btHelp.Location = new System.Drawing.Point(398, 244);
      this.btHelp.Name = "btHelp";
      this.btHelp.Size = new System.Drawing.Size(75, 25);
      this.btHelp.TabIndex = 3;
      this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
      // 
      // lbLine
      // 
      this.lbLine.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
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

    private void InitializeText()
    {
      btOK.Text = DocumentsRes.ParametersForm_btOKText;
      btCancel.Text = DocumentsRes.ParametersForm_btCancelText;
      btHelp.Text = DocumentsRes.ParametersForm_btHelpText;
      Text = DocumentsRes.ParametersForm_Text;
    }
    #endregion Private methods

    #region Event Handlers

    private void btOK_Click(object sender, EventArgs e)
    {   
      // Clearing the active control makes a focused editor commit its pending value before the
      // copies are checked and copied back.
      ActiveControl = null;

      if (!parametersEditor.CheckParametersValid())
      {
        // Resetting DialogResult keeps the dialog open so the invalid values can be corrected.
        this.DialogResult = DialogResult.None;
        return;
      }

      // Afterwards the collection holds the cloned objects, not the original parameter instances.
      parameters.Clear();
      for (int i = 0; i < copyOfParameters.Count; ++i)
        parameters.Add(copyOfParameters[i]);
    }

    private void btHelp_Click(object sender, EventArgs e)
    {
      ShowHelp();
    }
    #endregion Event Handlers
  }
}
