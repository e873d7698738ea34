/*
 * Binds the maintenance wizard's chosen operation and binary-log flag to the page's four radio
 * buttons and its checkbox. LoadState caches the wizard and copies its values into the controls.
 * From then on the change handlers write each user change straight back to that cached wizard, so
 * LoadState must run before any control changes. SaveState only persists the chosen operation to
 * the MySqlOptions option group, and the XML methods do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Controls;
using Pair = System.Web.UI.Pair;

namespace JallaRel.DbTools.Wizards.TableMaintenance
{
    public partial class TableMaintenanceModePage : ScalableControl, IWizardPage
    {
        public string Caption
        {
            get
            {
                return MySql.MySqlSR.MaintenanceWizard_ModePage_Caption;
            }
        }

        public string Description
        {
            get
            {
                return MySql.MySqlSR.MaintenanceWizard_ModePage_Description;
            }
        }

        public bool CanContinue
        {
            get
            {
                return true;
            }
        }

        public string HelpKeyword
        {
            get
            {
                return HelpKeywords.MaintenanceModePage;
            }
        }

        public void LoadState(IWizard wizard)
        {
            // m_Wizard is set first because setting chkNoBinary and checking a radio button below
            // fire handlers that write to it.
            m_Wizard = (TableMaintenanceWizard)wizard;
            chkNoBinary.Checked = !m_Wizard.WriteBinaryLog;
            // Each radio button's Tag holds a Pair of operation and description set in the
            // constructor; the is-check comes before the cast so the label and checkbox are never
            // cast. If no operation matches, nothing is checked and the description keeps its old
            // text.
            foreach (Control ctrl in Controls)
            {
                if (ctrl is RadioButton &&
                    (MaintenanceOperation)((Pair)ctrl.Tag).First == m_Wizard.Operation)
                {
                    ((RadioButton)ctrl).Checked = true;
                    lbDescription.Text = (string)((Pair)ctrl.Tag).Second;
                    break;
                }
            }
        }

        /// <summary>
        /// Controls are not read here because the handlers have already pushed every change into
        /// the wizard.
        /// </summary>
        public void SaveState(IWizard wizard)
        {
            ((MySqlOptionGroup)ServiceManager.Options.GetOptionGroup("MySqlOptions")).MaintenanceOperation = ((TableMaintenanceWizard)wizard).Operation;
        }

        public void LoadFromXml(XmlTextReader reader)
        {
        }

        public void SaveToXml(XmlTextWriter writer)
        {
        }

		#pragma warning disable 1591

	    public new event EventHandler CanContinueChanged;

	    public new event EventHandler ImmediateChanges;


	    protected virtual void OnCanContinueChanged(EventArgs e)
        {
            if (CanContinueChanged != null)
            {
                CanContinueChanged(this, e);
            }
        }

        protected virtual void OnImmediateChanges(EventArgs e)
        {
            if (ImmediateChanges != null)
            {
                ImmediateChanges(this, e);
            }
        }

		#pragma warning restore 1591

		private void rbButton_CheckedChanged(Object sender, EventArgs e)
        {
            // CheckedChanged fires for both the button losing the check and the one gaining it;
            // only the newly checked one is handled.
            if (((RadioButton)sender).Checked)
            {
                // The binary-log option is disabled while Check is the chosen operation.
                chkNoBinary.Enabled = sender != rbCheck;
				foreach (Control ctrl in Controls)
				{
					if (ctrl is RadioButton &&
						((RadioButton)ctrl).Checked)
					{
						m_Wizard.Operation = (MaintenanceOperation)((Pair)ctrl.Tag).First;
						lbDescription.Text = (string)((Pair)ctrl.Tag).Second;
						break;
					}
				}
				OnImmediateChanges(e);
            }
        }

        private void chkNoBinary_CheckedChanged(Object sender, EventArgs e)
        {
            // A checked box means no binary log, so the wizard flag is its inverse.
            m_Wizard.WriteBinaryLog = !chkNoBinary.Checked;
        }
    }
}
