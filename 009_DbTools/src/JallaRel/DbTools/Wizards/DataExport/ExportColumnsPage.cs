/*
 * Wizard page that lists the export view's columns as check boxes and writes the choice back as
 * column visibility and order. LoadState rebuilds the list from ExportView.Columns, pre-checking
 * columns whose VisibleIndex is above -1. SaveState walks the same indexes and gives checked
 * columns consecutive visible indexes. The select/unselect buttons and the list's selection
 * handler keep canContinue true only while an item is checked, raising CanContinueChanged when it
 * flips. Loading and saving XML do nothing for this page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraGrid.Columns;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
	public class ExportColumnsPage : ScalableControl, IWizardPage
	{
		private CheckedListBox chkColumns;
		private Button btSelect;
		private Button btUnselect;
		private Label lbColumns;

		/// <summary>
		/// Starts true; SetCanContinue changes it and raises the event only when the value actually
		/// flips.
		/// </summary>
		private bool canContinue = true;
		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		#region Ctor

		public ExportColumnsPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			Localize();
		}

		#endregion

		#region IWizardPage members

		public string Caption
		{
			get { return ResourceStrings.ExportColumnsPage_Caption(); }
		}

		public string Description
		{
			get { return ResourceStrings.ExportColumnsPage_Desc(); }
		}

		public string HelpKeyword
		{
			get { return CommonHelpKeywords.ExportColumnsPage; }
		}

		public bool CanContinue {
			get { return canContinue; }
		}

		public void LoadState(IWizard wizard )
		{
			DataExportWizard se = wizard as DataExportWizard;
			if(se == null)	return;
			
			// Clearing prevents duplicates on revisits; list item i must match Columns[i], which
			// SaveState relies on.
			chkColumns.Items.Clear();
			foreach(GridColumn col in se.ExportView.Columns)
			{
				chkColumns.Items.Add(col.Caption, col.VisibleIndex > -1);
			}
		}

		public void SaveState(IWizard wizard)
		{
			DataExportWizard se = wizard as DataExportWizard;
			if(se == null)	return;
			
			// Checked columns get 0, 1, 2… in list order. For example, with items 0 and 2 checked
			// out of three, the columns get VisibleIndex 0, -1 and 1.
			int visIndex = -1;
			for(int i = 0; i < chkColumns.Items.Count; i++)
			{
				if (chkColumns.GetItemChecked(i))
				{
					se.ExportView.Columns[i].VisibleIndex = ++visIndex;
				}
				else 
				{
					se.ExportView.Columns[i].VisibleIndex = -1;
				}
			}			
		}

		public void LoadFromXml(XmlTextReader reader)
		{

		}

		public void SaveToXml(XmlTextWriter writer)
		{

		}
		#endregion

		#region Methods
		protected virtual void OnCanContinueChanged( EventArgs e )
		{
			if( CanContinueChanged != null )
			{
				CanContinueChanged( this, e );
			}
		}

		protected virtual void OnImmediateChanges( EventArgs e )
		{
			if( ImmediateChanges != null )
			{
				ImmediateChanges( this, e );
			}
		}

		private void SetCanContinue( bool value )
		{
			if( canContinue != value )
			{
				canContinue = value;
				OnCanContinueChanged( EventArgs.Empty );
			}
		}
	
		#endregion

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.chkColumns = new System.Windows.Forms.CheckedListBox();
			this.btSelect = new System.Windows.Forms.Button();
			this.btUnselect = new System.Windows.Forms.Button();
			this.lbColumns = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// chkColumns
			// 
			this.chkColumns.CheckOnClick = true;
			this.chkColumns.Location = new System.Drawing.Point(16, 32);
			this.chkColumns.Name = "chkColumns";
			this.chkColumns.Size = new System.Drawing.Size(345, 212);
			this.chkColumns.TabIndex = 1;
			this.chkColumns.SelectedValueChanged += new System.EventHandler(this.chkColumns_SelectedValueChanged);
			// 
			// btSelect
			// 
			this.btSelect.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btSelect.Location = new System.Drawing.Point(384, 32);
			this.btSelect.Name = "btSelect";
			this.btSelect.Size = new System.Drawing.Size(89, 23);
			this.btSelect.TabIndex = 2;
			this.btSelect.Click += new System.EventHandler(this.btSelect_Click);
			// 
			// btUnselect
			// 
			this.btUnselect.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btUnselect.Location = new System.Drawing.Point(384, 64);
			this.btUnselect.Name = "btUnselect";
			this.btUnselect.Size = new System.Drawing.Size(89, 23);
			this.btUnselect.TabIndex = 3;
			this.btUnselect.Click += new System.EventHandler(this.btSelect_Click);
			// 
			// lbColumns
			// 
			this.lbColumns.AutoSize = true;
			this.lbColumns.Location = new System.Drawing.Point(16, 12);
			this.lbColumns.Name = "lbColumns";
			this.lbColumns.Size = new System.Drawing.Size(51, 14);
			this.lbColumns.TabIndex = 0;
			// 
			// ExportColumnsPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btUnselect,
																		  this.btSelect,
																		  this.chkColumns,
																		  this.lbColumns});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ExportColumnsPage";
			this.Size = new System.Drawing.Size(495, 268);
			this.ResumeLayout(false);

		}
		#endregion

		private void Localize()
		{
			btSelect.Text = ControlTexts.ExportColumnsPage_Select();
			btUnselect.Text = ControlTexts.ExportColumnsPage_Unselect();
			lbColumns.Text = ControlTexts.ExportColumnsPage_Columns();
		}

		/// <summary>
		/// Shared by both buttons: the sender decides whether every item is checked or cleared, and
		/// CanContinue follows that choice.
		/// </summary>
		private void btSelect_Click(object sender, System.EventArgs e)
		{
			for( int i = 0; i < chkColumns.Items.Count; i++)
			{
				chkColumns.SetItemChecked( i, sender == btSelect );
			}
			SetCanContinue( sender == btSelect );
		}

		private void chkColumns_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// Continuing is allowed as soon as one checked item is found; an empty or fully
			// unchecked list disables it.
			for( int i = 0; i < chkColumns.Items.Count; i++ )
			{
				if(chkColumns.GetItemChecked(i))
				{
					SetCanContinue( true );
					return;
				}
			}
			SetCanContinue( false );
		}
	}
}
