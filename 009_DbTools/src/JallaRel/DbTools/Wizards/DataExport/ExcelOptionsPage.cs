/*
 * Wizard page for Excel export options whose styles object, style list and UpdateStyle come from
 * the ExportOptionsControl base. LoadState builds the styles from the wizard's export view once
 * and fills the style list. SaveState syncs border styles, and the XML methods read or write that
 * same styles object. Because of this, LoadState has to run before SaveState, LoadFromXml or
 * SaveToXml. CanContinue is always true.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
	public class ExcelOptionsPage : ExportOptionsControl, IWizardPage
	{
		/// <summary>
		/// Backing delegate for CanContinueChanged, invoked by OnCanContinueChanged.
		/// </summary>
		private EventHandler CanContinueEvent;
		private EventHandler ImmediateEvent;
		
		#region IWizardPage Members

		public event EventHandler CanContinueChanged 
		{ 
			add    { CanContinueEvent += value; }
			remove { CanContinueEvent -= value; }
		}

		public event EventHandler ImmediateChanges 
		{ 
			add    { ImmediateEvent += value; }
			remove { ImmediateEvent -= value; }
		}

		public string Caption
		{
			get { return ResourceStrings.ExcelOptionsPage_Caption(); }
		}

		public string Description
		{
			get { return ResourceStrings.ExcelOptionsPage_Desc(); }
		}

		public string HelpKeyword
		{
			get { return CommonHelpKeywords.ExportXlsOptionsPage; }
		}

		public bool CanContinue
		{
			get { return true; }
		}

		public void LoadState(IWizard wizard)
		{
			DataExportWizard se = wizard as DataExportWizard;
			if(se == null)	return;
			
			// Styles are built only on the first visit, so later visits keep edited styles and do
			// not add the names to the list a second time.
			if (styles == null)
			{
				styles = new ExportStyles(se.ExportView);
				edStyles.Items.AddRange(styles.GetNames());
				// Index 0 requires GetNames to return at least one name.
				edStyles.SelectedIndex = 0;
			}
		}

		public void SaveState(IWizard wizard )
		{
			styles.SyncBorderStyles();
		}

		public void LoadFromXml(XmlTextReader reader)
		{
			styles.LoadFromXml(reader);
			// Resets the selection to the first style, then calls UpdateStyle once the loaded data
			// is in place.
			edStyles.SelectedIndex = 0;
			UpdateStyle();
		}

		public void SaveToXml(XmlTextWriter writer)
		{
			styles.WriteXml(writer);
		}
		#endregion

		#region Methods
		protected virtual void OnCanContinueChanged( EventArgs e )
		{
			if( CanContinueEvent != null )
			{
				CanContinueEvent( this, e );
			}
		}

		protected virtual void OnImmediateChanges( EventArgs e )
		{
			if( ImmediateEvent != null )
			{
				ImmediateEvent( this, e );
			}
		}

		#endregion
	}
}
