/*
 * A property page for the "DbExplorer" option group. LoadToControls opens the group and maps its
 * two default-action strings onto radio button pairs and its column-details flag onto a check box.
 * ApplyChanges maps them back and finishes the edit with true, and DiscardChanges finishes it with
 * false. When the column-details flag changes, ApplyChanges also asks the hierarchy window to
 * update its node texts, showing the wait indicator meanwhile.
 */
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using JallaRel.DbTools;

namespace Devart.SytaTor
{
    public class DbExplorerGeneralOptions : BaseOptionsControl
    {
        private System.Windows.Forms.Label lbSettings;
        private Devart.SytaTor.LineControl lbSettingsPan;
        private System.Windows.Forms.GroupBox gbTableView;
        private System.Windows.Forms.GroupBox gbProcedureFunction;
        private System.Windows.Forms.Label lbDefaultAction;
        private Devart.SytaTor.LineControl lbDefaultActionPan;
        private System.Windows.Forms.RadioButton rbTableViewRetrieveData;
        private System.Windows.Forms.RadioButton rbTableViewOpenObjectEditor;
        private System.Windows.Forms.RadioButton rbProcedureFunctionExecute;
        private System.Windows.Forms.RadioButton rbProcedureFunctionOpenObjectEditor;
        private System.Windows.Forms.CheckBox chkShowColumnDetails;

        /// <summary>
        /// Set by LoadToControls, which has to run before ApplyChanges reads it.
        /// </summary>
        private DbExplorerOptionGroup dbExplorerGroup = null;

        private System.ComponentModel.IContainer components = null;

        public DbExplorerGeneralOptions()
        {
            InitializeComponent();
            SetCaptions();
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
            base.Dispose( disposing );
        }

        public override string HelpKeyword
        {
            get { return CommonHelpKeywords.OptionsDbExplorerGeneral; }
        }

        public override void LoadToControls()
        {
            dbExplorerGroup = (DbExplorerOptionGroup)ServiceManager.Options.StartEditGroup("DbExplorer");

            // Each radio is checked only on an exact, case-sensitive string match, so a stored
            // value matching neither leaves both radios of that pair unchecked.
            rbTableViewOpenObjectEditor.Checked = dbExplorerGroup.TableViewDefaultAction
                == "OpenObjectEditor";
            rbTableViewRetrieveData.Checked = dbExplorerGroup.TableViewDefaultAction
                == "RetrieveData";
            rbProcedureFunctionOpenObjectEditor.Checked = dbExplorerGroup.ProcedureFunctionDefaultAction
                == "OpenObjectEditor";
            rbProcedureFunctionExecute.Checked = dbExplorerGroup.ProcedureFunctionDefaultAction
                == "Execute";
            chkShowColumnDetails.Checked = dbExplorerGroup.ShowColumnDetails;
        }

        public override void ApplyChanges()
        {
            // Only the OpenObjectEditor radio is tested, so any other state saves the second
            // action: with TableViewDefaultAction "X" loaded, both radios are unchecked and
            // "RetrieveData" is written.
            dbExplorerGroup.TableViewDefaultAction = rbTableViewOpenObjectEditor.Checked
                ? "OpenObjectEditor"
                : "RetrieveData";
            dbExplorerGroup.ProcedureFunctionDefaultAction = rbProcedureFunctionOpenObjectEditor.Checked
                ? "OpenObjectEditor"
                : "Execute";
            // Compared before assigning, since after the assignment the two values would always be
            // equal and the refresh below would never run.
            bool isChanged = chkShowColumnDetails.Checked != dbExplorerGroup.ShowColumnDetails;
            if (isChanged)
                dbExplorerGroup.ShowColumnDetails = chkShowColumnDetails.Checked;
            // The group edit is finished before the node text refresh below runs.
            ServiceManager.Options.FinishEditGroup("DbExplorer", true);

            if (isChanged)
            { 
                // The finally block stops the wait indicator even if UpdateNodesText throws.
                ServiceManager.Wait.Start();
                try
                {
                    // The as-cast yields null when the hierarchy window is missing or of another
                    // type, and the refresh is then skipped.
                    JallaRel.DbTools.Controls.HierarchyControl hierarchyControl = ServiceManager.Explorer.HierarchyWindow as JallaRel.DbTools.Controls.HierarchyControl;
                    if (hierarchyControl != null)
                        hierarchyControl.UpdateNodesText();
                }
                finally
                {
                    ServiceManager.Wait.Stop();
                }
            }

        }

        public override void DiscardChanges()
        {
            base.DiscardChanges();

            ServiceManager.Options.FinishEditGroup("DbExplorer", false);
        }

        /// <summary>
        /// Each radio pair lives in its own GroupBox, and WinForms makes radio buttons exclusive
        /// per container, so the table/view choice and the procedure/function choice do not clear
        /// each other. The settings line is anchored left and right so it stretches with the page
        /// width.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbSettings = new System.Windows.Forms.Label();
            this.lbSettingsPan = new Devart.SytaTor.LineControl();
            this.gbTableView = new System.Windows.Forms.GroupBox();
            this.rbTableViewRetrieveData = new System.Windows.Forms.RadioButton();
            this.rbTableViewOpenObjectEditor = new System.Windows.Forms.RadioButton();
            this.gbProcedureFunction = new System.Windows.Forms.GroupBox();
            this.rbProcedureFunctionExecute = new System.Windows.Forms.RadioButton();
            this.rbProcedureFunctionOpenObjectEditor = new System.Windows.Forms.RadioButton();
            this.lbDefaultAction = new System.Windows.Forms.Label();
            this.lbDefaultActionPan = new Devart.SytaTor.LineControl();
            this.gbTableView.SuspendLayout();
            this.gbProcedureFunction.SuspendLayout();
            this.chkShowColumnDetails = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            this.lbSettings.AutoSize = true;
            this.lbSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbSettings.Location = new System.Drawing.Point(8, 0);
            this.lbSettings.Name = "lbSettings";
            this.lbSettings.Size = new System.Drawing.Size(45, 13);
            this.lbSettings.TabIndex = 0;
            this.lbSettingsPan.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
            this.lbSettingsPan.Name = "lbSettingsPan";
            this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
            this.chkShowColumnDetails.AutoSize = true;
            this.chkShowColumnDetails.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkShowColumnDetails.Location = new System.Drawing.Point(16, 24);
            this.chkShowColumnDetails.Name = "chkShowEventTime";
            this.chkShowColumnDetails.TabIndex = 2;
            this.gbTableView.Controls.Add(this.rbTableViewRetrieveData);
            this.gbTableView.Controls.Add(this.rbTableViewOpenObjectEditor);
            this.gbTableView.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbTableView.Location = new System.Drawing.Point(16, 81);
            this.gbTableView.Name = "gbTableView";
            this.gbTableView.Size = new System.Drawing.Size(200, 72);
            this.gbTableView.TabIndex = 3;
            this.gbTableView.TabStop = false;
            this.rbTableViewRetrieveData.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbTableViewRetrieveData.Location = new System.Drawing.Point(8, 40);
            this.rbTableViewRetrieveData.Name = "rbTableViewRetrieveData";
            this.rbTableViewRetrieveData.Size = new System.Drawing.Size(184, 24);
            this.rbTableViewRetrieveData.TabIndex = 1;
            this.rbTableViewOpenObjectEditor.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbTableViewOpenObjectEditor.Location = new System.Drawing.Point(8, 16);
            this.rbTableViewOpenObjectEditor.Name = "rbTableViewOpenObjectEditor";
            this.rbTableViewOpenObjectEditor.Size = new System.Drawing.Size(184, 24);
            this.rbTableViewOpenObjectEditor.TabIndex = 0;
            this.gbProcedureFunction.Controls.Add(this.rbProcedureFunctionExecute);
            this.gbProcedureFunction.Controls.Add(this.rbProcedureFunctionOpenObjectEditor);
            this.gbProcedureFunction.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbProcedureFunction.Location = new System.Drawing.Point(16, 161);
            this.gbProcedureFunction.Name = "gbProcedureFunction";
            this.gbProcedureFunction.Size = new System.Drawing.Size(200, 72);
            this.gbProcedureFunction.TabIndex = 4;
            this.gbProcedureFunction.TabStop = false;
            this.rbProcedureFunctionExecute.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbProcedureFunctionExecute.Location = new System.Drawing.Point(8, 40);
            this.rbProcedureFunctionExecute.Name = "rbProcedureFunctionExecute";
            this.rbProcedureFunctionExecute.Size = new System.Drawing.Size(184, 24);
            this.rbProcedureFunctionExecute.TabIndex = 3;
            this.rbProcedureFunctionOpenObjectEditor.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbProcedureFunctionOpenObjectEditor.Location = new System.Drawing.Point(8, 16);
            this.rbProcedureFunctionOpenObjectEditor.Name = "rbProcedureFunctionOpenObjectEditor";
            this.rbProcedureFunctionOpenObjectEditor.Size = new System.Drawing.Size(184, 24);
            this.rbProcedureFunctionOpenObjectEditor.TabIndex = 2;
            this.lbDefaultAction.Location = new System.Drawing.Point(8, 57);
            this.lbDefaultAction.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbDefaultAction.Name = "lbDefaultAction";
            this.lbDefaultAction.TabIndex = 0;
            this.lbDefaultAction.AutoSize = true;
            this.lbDefaultActionPan.Location = new System.Drawing.Point(80, 63);
            this.lbDefaultActionPan.Name = "lbDefaultActionPan";
            this.lbDefaultActionPan.Size = new System.Drawing.Size(352, 2);
            this.Controls.Add(this.lbSettings);
            this.Controls.Add(this.lbSettingsPan);
            this.Controls.Add(this.lbDefaultAction);
            this.Controls.Add(this.lbDefaultActionPan);
            this.Controls.Add(this.gbProcedureFunction);
            this.Controls.Add(this.gbTableView);
            this.Controls.Add(this.chkShowColumnDetails);
            this.Name = "DbExplorerGeneralOptions";
            this.gbTableView.ResumeLayout(false);
            this.gbProcedureFunction.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void SetCaptions()
        {
            this.lbSettings.Text = OptionsRes.DbExplorerGeneralOptions_lbSettingsText;
            this.chkShowColumnDetails.Text = OptionsRes.DbExplorerGeneralOptions_chkShowColumnDetailsText;
            this.gbTableView.Text = OptionsRes.DbExplorerGeneralOptions_gbTableViewText;
            this.rbTableViewRetrieveData.Text = OptionsRes.DbExplorerGeneralOptions_rbTableViewRetrieveDataText;
            this.rbTableViewOpenObjectEditor.Text = OptionsRes.DbExplorerGeneralOptions_rbTableViewOpenObjectEditorText;
            this.gbProcedureFunction.Text = OptionsRes.DbExplorerGeneralOptions_gbProcedureFunctionText;
            this.rbProcedureFunctionExecute.Text = OptionsRes.DbExplorerGeneralOptions_rbProcedureFunctionExecuteText;
            this.rbProcedureFunctionOpenObjectEditor.Text = OptionsRes.DbExplorerGeneralOptions_rbProcedureFunctionOpenObjectEditorText;
            this.lbDefaultAction.Text = OptionsRes.DbExplorerGeneralOptions_lbDefaultActionText;
        }
    }
}
