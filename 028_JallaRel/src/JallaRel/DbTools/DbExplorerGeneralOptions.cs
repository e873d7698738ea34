/*
 * Edits the Database Explorer settings held in the shared CodeFormattingOptions: the default
 * double-click action for tables and views, the default action for procedures and functions, and
 * whether column details are shown. The constructor builds the controls and then fills their texts
 * from FormattingLabels. LoadToControls copies the stored option strings and flag into the radio
 * buttons and the check box. ApplyChanges writes them back and, only when the column-details flag
 * changed, refreshes node texts in the explorer's hierarchy window while the wait indicator is
 * shown.
 */
using System.Windows.Forms;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
    /// <summary>
    /// Options control with general settings of Database Explorer.
    /// </summary>
    public class DbExplorerGeneralOptions : BaseOptionsControl
    {
        private Label lbSettings;
        /// <summary>
        /// lbSettingsPan and lbDefaultActionPan are 2-pixel-high Fixed3D labels placed beside the
        /// header labels, where they are drawn as separator lines.
        /// </summary>
        private Label lbSettingsPan;
        private GroupBox gbTableView;
        private GroupBox gbProcedureFunction;
        private Label lbDefaultAction;
        private Label lbDefaultActionPan;
        private RadioButton rbTableViewOpenObjectEditor;
        private RadioButton rbTableViewRetrieveData;
        private RadioButton rbProcedureFunctionOpenObjectEditor;
        private RadioButton rbProcedureFunctionExecute;
        private CheckBox chkShowColumnDetails;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Create general options control and initializes it.
        /// </summary>
        public DbExplorerGeneralOptions() : base()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it assigns Text to the controls created
            // there.
            InitializeUIText();
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region IOptionsControl Members
		
		/// <summary>
		/// Loads current preferences into controls.
		/// </summary>
		public override void LoadToControls()
        {
            // Direct cast: if ServiceManager.Options is not a CodeFormattingOptions, this throws
            // InvalidCastException.
            CodeFormattingOptions opts = (CodeFormattingOptions)ServiceManager.Options;

            // Each radio button is checked only on an exact, case-sensitive string match. A stored
            // value that matches neither string leaves both buttons of that group unchecked.
            this.rbTableViewOpenObjectEditor.Checked     = opts.TableViewDefaultAction == "OpenObjectEditor";
            this.rbTableViewRetrieveData.Checked         = opts.TableViewDefaultAction == "RetrieveData";
            this.rbProcedureFunctionOpenObjectEditor.Checked = opts.ProcedureFunctionDefaultAction == "OpenObjectEditor";
            this.rbProcedureFunctionExecute.Checked          = opts.ProcedureFunctionDefaultAction == "Execute";

            this.chkShowColumnDetails.Checked = opts.ShowColumnDetails;
        }
        
		/// <summary>
		/// Applies the settings from the controls to the options.
		/// </summary>
		public override void ApplyChanges()
        {
            CodeFormattingOptions opts = (CodeFormattingOptions)ServiceManager.Options;

            // Anything other than a checked OpenObjectEditor button is saved as the other action,
            // so a group with neither button checked stores RetrieveData or Execute.
            opts.TableViewDefaultAction         = this.rbTableViewOpenObjectEditor.Checked ? "OpenObjectEditor" : "RetrieveData";
            opts.ProcedureFunctionDefaultAction = this.rbProcedureFunctionOpenObjectEditor.Checked ? "OpenObjectEditor" : "Execute";
            
            // Update node texts.
            if (this.chkShowColumnDetails.Checked != opts.ShowColumnDetails)
            {
                // The flag is written and the tree refreshed only when the check box differs from
                // the stored value, so saving unchanged options skips the node update.
                opts.ShowColumnDetails = this.chkShowColumnDetails.Checked;

                // Stop sits in finally, so the wait indicator ends even if UpdateNodesText throws.
                ServiceManager.Wait.Start();
                try
                {
                    // If the hierarchy window is not a HierarchyControl, the as-cast gives null
                    // and only the option is saved, without a refresh.
                    HierarchyControl control = ServiceManager.Explorer.HierarchyWindow as HierarchyControl;
                    if (control != null)
                    {
                        control.UpdateNodesText();
                    }
                }
                finally
                {
                    ServiceManager.Wait.Stop();
                }
            }
        }

        #endregion
        
		#region Component Designer generated code

        /// <summary>
        /// Initializes components.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbSettings = new Label();
            this.lbSettingsPan = new Label();
            this.gbTableView = new GroupBox();
            this.rbTableViewRetrieveData = new RadioButton();
            this.rbTableViewOpenObjectEditor = new RadioButton();
            this.gbProcedureFunction = new GroupBox();
            this.rbProcedureFunctionExecute = new RadioButton();
            this.rbProcedureFunctionOpenObjectEditor = new RadioButton();
            this.lbDefaultAction = new Label();
            this.lbDefaultActionPan = new Label();
            this.gbTableView.SuspendLayout();
            this.gbProcedureFunction.SuspendLayout();
            this.chkShowColumnDetails = new CheckBox();
            this.SuspendLayout();
            // 
            // lbSettings
            // 
            this.lbSettings.AutoSize = true;
            this.lbSettings.Location = new System.Drawing.Point(8, 0);
            this.lbSettings.Name = "lbSettings";
            this.lbSettings.Size = new System.Drawing.Size(45, 13);
            this.lbSettings.TabIndex = 0;
            // 
            // lbSettingsPan
            // 
            this.lbSettingsPan.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lbSettingsPan.BorderStyle = BorderStyle.Fixed3D;
            this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
            this.lbSettingsPan.Name = "lbSettingsPan";
            this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
            this.lbSettingsPan.TabIndex = 1;
            // 
            // chkShowColumnDetails
            // 
            this.chkShowColumnDetails.FlatStyle = FlatStyle.System;
            this.chkShowColumnDetails.Location = new System.Drawing.Point(16, 24);
            this.chkShowColumnDetails.Name = "chkShowEventTime";
            this.chkShowColumnDetails.Size = new System.Drawing.Size(300, 18);
            this.chkShowColumnDetails.TabIndex = 2;
            // 
            // gbTableView
            // 
            this.gbTableView.Controls.Add(this.rbTableViewRetrieveData);
            this.gbTableView.Controls.Add(this.rbTableViewOpenObjectEditor);
            this.gbTableView.FlatStyle = FlatStyle.System;
            this.gbTableView.Location = new System.Drawing.Point(16, 81);
            this.gbTableView.Name = "gbTableView";
            this.gbTableView.Size = new System.Drawing.Size(200, 72);
            this.gbTableView.TabIndex = 3;
            this.gbTableView.TabStop = false;
            // 
            // rbTableViewRetrieveData
            // 
            this.rbTableViewRetrieveData.FlatStyle = FlatStyle.System;
            this.rbTableViewRetrieveData.Location = new System.Drawing.Point(8, 40);
            this.rbTableViewRetrieveData.Name = "rbTableViewRetrieveData";
            this.rbTableViewRetrieveData.Size = new System.Drawing.Size(184, 24);
            this.rbTableViewRetrieveData.TabIndex = 1;
            // 
            // rbTableViewOpenObjectEditor
            // 
            this.rbTableViewOpenObjectEditor.FlatStyle = FlatStyle.System;
            this.rbTableViewOpenObjectEditor.Location = new System.Drawing.Point(8, 16);
            this.rbTableViewOpenObjectEditor.Name = "rbTableViewOpenObjectEditor";
            this.rbTableViewOpenObjectEditor.Size = new System.Drawing.Size(184, 24);
            this.rbTableViewOpenObjectEditor.TabIndex = 0;
            // 
            // gbProcedureFunction
            // 
            this.gbProcedureFunction.Controls.Add(this.rbProcedureFunctionExecute);
            this.gbProcedureFunction.Controls.Add(this.rbProcedureFunctionOpenObjectEditor);
            this.gbProcedureFunction.FlatStyle = FlatStyle.System;
            this.gbProcedureFunction.Location = new System.Drawing.Point(16, 161);
            this.gbProcedureFunction.Name = "gbProcedureFunction";
            this.gbProcedureFunction.Size = new System.Drawing.Size(200, 72);
            this.gbProcedureFunction.TabIndex = 4;
            this.gbProcedureFunction.TabStop = false;
            // 
            // rbProcedureFunctionExecute
            // 
            this.rbProcedureFunctionExecute.FlatStyle = FlatStyle.System;
            this.rbProcedureFunctionExecute.Location = new System.Drawing.Point(8, 40);
            this.rbProcedureFunctionExecute.Name = "rbProcedureFunctionExecute";
            this.rbProcedureFunctionExecute.Size = new System.Drawing.Size(184, 24);
            this.rbProcedureFunctionExecute.TabIndex = 3;
            // 
            // rbProcedureFunctionOpenObjectEditor
            // 
            this.rbProcedureFunctionOpenObjectEditor.FlatStyle = FlatStyle.System;
            this.rbProcedureFunctionOpenObjectEditor.Location = new System.Drawing.Point(8, 16);
            this.rbProcedureFunctionOpenObjectEditor.Name = "rbProcedureFunctionOpenObjectEditor";
            this.rbProcedureFunctionOpenObjectEditor.Size = new System.Drawing.Size(184, 24);
            this.rbProcedureFunctionOpenObjectEditor.TabIndex = 2;
            // 
            // lbDefaultAction
            // 
            this.lbDefaultAction.Location = new System.Drawing.Point(8, 57);
            this.lbDefaultAction.Name = "lbDefaultAction";
            this.lbDefaultAction.TabIndex = 0;
            this.lbDefaultAction.AutoSize = true;
            // 
            // lbDefaultActionPan
            // 
            this.lbDefaultActionPan.BorderStyle = BorderStyle.Fixed3D;
            this.lbDefaultActionPan.Location = new System.Drawing.Point(80, 63);
            this.lbDefaultActionPan.Name = "lbDefaultActionPan";
            this.lbDefaultActionPan.Size = new System.Drawing.Size(352, 2);
            this.lbDefaultActionPan.TabIndex = 2;
            // 
            // DbExplorerGeneralOptions
            // 
            this.Controls.Add(this.lbSettings);
            this.Controls.Add(this.lbSettingsPan);
            this.Controls.Add(this.lbDefaultAction);
            this.Controls.Add(this.lbDefaultActionPan);
            this.Controls.Add(this.gbProcedureFunction);
            this.Controls.Add(this.gbTableView);
            this.Controls.Add(this.chkShowColumnDetails);
            this.Name = "DbExplorerGeneralOptions";
            this.Size = new System.Drawing.Size(400, 271);
            this.gbTableView.ResumeLayout(false);
            this.gbProcedureFunction.ResumeLayout(false);
            this.ResumeLayout(false);
        }

		#endregion

        /// <summary>
        /// Initializes UI text with resourses.
        /// </summary>
        private void InitializeUIText()
        {
            this.lbSettings.Text = FormattingLabels.SettingsGroupLabel;
            this.chkShowColumnDetails.Text = FormattingLabels.ShowColumnDetailsLabel;
            this.gbTableView.Text = FormattingLabels.TableViewDoubleClickLabel;
            this.rbTableViewRetrieveData.Text = FormattingLabels.RetrieveDataLabel;
            this.rbTableViewOpenObjectEditor.Text = FormattingLabels.TableOpenObjectEditorLabel;
            this.gbProcedureFunction.Text = FormattingLabels.ProcedureFunctionDoubleClickLabel;
            this.rbProcedureFunctionExecute.Text = FormattingLabels.ExecuteLabel;
            this.rbProcedureFunctionOpenObjectEditor.Text = FormattingLabels.ProcedureOpenObjectEditorLabel;
            this.lbDefaultAction.Text = FormattingLabels.DefaultActionGroupLabel;
        }
    }
}
