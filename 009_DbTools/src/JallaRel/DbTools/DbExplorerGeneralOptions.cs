/*
 * Options page for the database explorer that moves three settings between the shared
 * OptionService and its controls. LoadToControls copies the stored values into two pairs of radio
 * buttons and a checkbox. ApplyChanges writes them back. When the column-details flag has changed,
 * ApplyChanges also asks the hierarchy window to rebuild its node captions while a wait indicator
 * runs. The constructor must create the controls before InitResources assigns their captions.
 */
using System.Windows.Forms;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
    internal class DbExplorerGeneralOptions : BaseOptionsControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox gbTableView;
        private System.Windows.Forms.GroupBox gbProcedureFunction;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Each pair of radio buttons sits in its own group box, so checking one clears the other;
        /// each pair stands for one string option.
        /// </summary>
        private System.Windows.Forms.RadioButton rbTableViewOpenObjectEditor;
        private System.Windows.Forms.RadioButton rbTableViewRetrieveData;
        private System.Windows.Forms.RadioButton rbProcedureFunctionOpenObjectEditor;
        private System.Windows.Forms.RadioButton rbProcedureFunctionExecute;
        private System.Windows.Forms.CheckBox chkShowColumnDetails;

        public DbExplorerGeneralOptions()
        {
            // InitializeComponent must run first, because InitResources sets Text on the controls
            // it creates and would otherwise hit null fields.
            InitializeComponent();
            InitResources();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public override void LoadToControls()
        {
            OptionService options = (OptionService)ServiceManager.Options;

            // A stored value that matches neither string leaves both buttons of the pair
            // unchecked.
            rbTableViewOpenObjectEditor.Checked = (options.TableViewDefaultAction == "OpenObjectEditor");
            rbTableViewRetrieveData.Checked = (options.TableViewDefaultAction == "RetrieveData");

            rbProcedureFunctionOpenObjectEditor.Checked = (options.ProcedureFunctionDefaultAction == "OpenObjectEditor");
            rbProcedureFunctionExecute.Checked = (options.ProcedureFunctionDefaultAction == "Execute");

            chkShowColumnDetails.Checked = options.ShowColumnDetails;
        }

        public override void ApplyChanges()
        {
            OptionService options = (OptionService)ServiceManager.Options;

            // Any state other than the open-editor button being checked is saved as the other
            // value, so a pair with neither button checked is stored as RetrieveData or Execute.
            options.TableViewDefaultAction = (rbTableViewOpenObjectEditor.Checked ? "OpenObjectEditor" : "RetrieveData");
            options.ProcedureFunctionDefaultAction = (rbProcedureFunctionOpenObjectEditor.Checked ? "OpenObjectEditor" : "Execute");

            // The refresh runs only when the value actually changed, and the new value is stored
            // before the node captions are rebuilt.
            if (chkShowColumnDetails.Checked != options.ShowColumnDetails)
            {
                options.ShowColumnDetails = chkShowColumnDetails.Checked;
                ServiceManager.Wait.Start();
                try
                {
                    // If the hierarchy window is missing or is not a HierarchyControl, the cast
                    // yields null and the refresh is skipped.
                    HierarchyControl hierControl = ServiceManager.Explorer.HierarchyWindow as HierarchyControl;
                    if (hierControl != null)
                        hierControl.UpdateNodesText();
                }
                finally
                {
                    // Stopping in finally ends the wait indicator even when rebuilding the
                    // captions throws.
                    ServiceManager.Wait.Stop();
                }
            }
        }

        /// <summary>
        /// Captions stay empty here and are set by InitResources. The Fixed3D labels that are two
        /// pixels high draw horizontal separator lines beside the section headings.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.gbTableView = new System.Windows.Forms.GroupBox();
            this.rbTableViewRetrieveData = new System.Windows.Forms.RadioButton();
            this.rbTableViewOpenObjectEditor = new System.Windows.Forms.RadioButton();
            this.gbProcedureFunction = new System.Windows.Forms.GroupBox();
            this.rbProcedureFunctionExecute = new System.Windows.Forms.RadioButton();
            this.rbProcedureFunctionOpenObjectEditor = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.gbTableView.SuspendLayout();
            this.gbProcedureFunction.SuspendLayout();
            this.chkShowColumnDetails = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 0);
            this.label1.Name = "lbSettings";
            this.label1.Size = new System.Drawing.Size(45, 13);
            this.label1.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(52, 6);
            this.label2.Name = "lbSettingsPan";
            this.label2.Size = new System.Drawing.Size(352, 2);
            this.label2.TabIndex = 1;
            // 
            // chkShowColumnDetails
            // 
            this.chkShowColumnDetails.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkShowColumnDetails.Location = new System.Drawing.Point(16, 24);
            this.chkShowColumnDetails.Name = "chkShowEventTime";
            this.chkShowColumnDetails.Size = new System.Drawing.Size(300, 18);
            this.chkShowColumnDetails.TabIndex = 2;
            // 
            // gbTableView
            // 
            this.gbTableView.Controls.Add(this.rbTableViewRetrieveData);
            this.gbTableView.Controls.Add(this.rbTableViewOpenObjectEditor);
            this.gbTableView.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbTableView.Location = new System.Drawing.Point(16, 81);
            this.gbTableView.Name = "gbTableView";
            this.gbTableView.Size = new System.Drawing.Size(200, 72);
            this.gbTableView.TabIndex = 3;
            this.gbTableView.TabStop = false;
            // 
            // rbTableViewRetrieveData
            // 
            this.rbTableViewRetrieveData.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbTableViewRetrieveData.Location = new System.Drawing.Point(8, 40);
            this.rbTableViewRetrieveData.Name = "rbTableViewRetrieveData";
            this.rbTableViewRetrieveData.Size = new System.Drawing.Size(184, 24);
            this.rbTableViewRetrieveData.TabIndex = 1;
            // 
            // rbTableViewOpenObjectEditor
            // 
            this.rbTableViewOpenObjectEditor.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbTableViewOpenObjectEditor.Location = new System.Drawing.Point(8, 16);
            this.rbTableViewOpenObjectEditor.Name = "rbTableViewOpenObjectEditor";
            this.rbTableViewOpenObjectEditor.Size = new System.Drawing.Size(184, 24);
            this.rbTableViewOpenObjectEditor.TabIndex = 0;
            // 
            // gbProcedureFunction
            // 
            this.gbProcedureFunction.Controls.Add(this.rbProcedureFunctionExecute);
            this.gbProcedureFunction.Controls.Add(this.rbProcedureFunctionOpenObjectEditor);
            this.gbProcedureFunction.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbProcedureFunction.Location = new System.Drawing.Point(16, 161);
            this.gbProcedureFunction.Name = "gbProcedureFunction";
            this.gbProcedureFunction.Size = new System.Drawing.Size(200, 72);
            this.gbProcedureFunction.TabIndex = 4;
            this.gbProcedureFunction.TabStop = false;
            // 
            // rbProcedureFunctionExecute
            // 
            this.rbProcedureFunctionExecute.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbProcedureFunctionExecute.Location = new System.Drawing.Point(8, 40);
            this.rbProcedureFunctionExecute.Name = "rbProcedureFunctionExecute";
            this.rbProcedureFunctionExecute.Size = new System.Drawing.Size(184, 24);
            this.rbProcedureFunctionExecute.TabIndex = 3;
            // 
            // rbProcedureFunctionOpenObjectEditor
            // 
            this.rbProcedureFunctionOpenObjectEditor.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbProcedureFunctionOpenObjectEditor.Location = new System.Drawing.Point(8, 16);
            this.rbProcedureFunctionOpenObjectEditor.Name = "rbProcedureFunctionOpenObjectEditor";
            this.rbProcedureFunctionOpenObjectEditor.Size = new System.Drawing.Size(184, 24);
            this.rbProcedureFunctionOpenObjectEditor.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 57);
            this.label3.Name = "lbDefaultAction";
            this.label3.TabIndex = 0;
            this.label3.AutoSize = true;
            // 
            // label4
            // 
            this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label4.Location = new System.Drawing.Point(80, 63);
            this.label4.Name = "lbDefaultActionPan";
            this.label4.Size = new System.Drawing.Size(352, 2);
            this.label4.TabIndex = 2;
            // 
            // DbExplorerGeneralOptions
            // 
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.gbProcedureFunction);
            this.Controls.Add(this.gbTableView);
            this.Controls.Add(this.chkShowColumnDetails);
            this.Name = "DbExplorerGeneralOptions";
            this.Size = new System.Drawing.Size(400, 271);
            this.gbTableView.ResumeLayout(false);
            this.gbProcedureFunction.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void InitResources()
        {
            label1.Text = OptionLabelTexts.ExplorerSettings();
            chkShowColumnDetails.Text = OptionLabelTexts.ShowColumnDetails();

            gbTableView.Text = OptionLabelTexts.TableView();
            rbTableViewRetrieveData.Text = OptionLabelTexts.TableViewRetrieveData();
            rbTableViewOpenObjectEditor.Text = OptionLabelTexts.TableViewOpenObjectEditor();

            gbProcedureFunction.Text = OptionLabelTexts.ProcedureFunction();
            rbProcedureFunctionExecute.Text = OptionLabelTexts.ProcedureFunctionExecute();
            rbProcedureFunctionOpenObjectEditor.Text = OptionLabelTexts.ProcedureFunctionOpenObjectEditor();
            label3.Text = OptionLabelTexts.DefaultAction();
        }
    }
}
