/*
 * Wizard page that chooses which rows of the export view are exported (all rows, the rows selected
 * in the source view, or a skip/count range) and takes a template file path. LoadState initialises
 * the radio buttons and spin limits once, guarded by first. SaveState turns the choice into a
 * selection on ExportView and passes the template path to wizard.SaveTemplate. The XML methods
 * read and write a RangeOptions element with a type attribute, plus skip and count for ranges. All
 * three radio buttons share one handler, which enables the spin editors only for the range option.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Globalization;
using DevExpress.Utils;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
	public class ExportRangePage : ScalableControl, IWizardPage
	{
		private Label lbStart;
		private RadioButton btAll;
		private RadioButton btSelected;
		private RadioButton btRange;
		private TextBox edTempFile;
		private Button btTempFile;
		private Label lbTemplate;
		private DevExpress.XtraEditors.SpinEdit edSkip;
		private DevExpress.XtraEditors.SpinEdit edCount;
		private Label lbCount;
		/// <summary>
		/// Keeps LoadState from resetting the user's choices on later visits.
		/// </summary>
		private bool first = true;
		
		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		public ExportRangePage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			Localize();
			WinUtils.SetDevExpressControlsStyle( this, ServiceManager.Windows.Style );
		}

		public string Caption
		{
			get { return ResourceStrings.ExportRangePage_Caption(); }
		}

		public string Description
		{
			get { return ResourceStrings.ExportRangePage_Desc(); }
		}

		public string HelpKeyword
		{
			get { return CommonHelpKeywords.ExportRangePage; }
		}

		public bool CanContinue
		{
			get { return true; }
		}

		public void LoadState(IWizard wizard)
		{
			DataExportWizard se = wizard as DataExportWizard;
			if(se == null)	return;
			
			if(first)
			{
				// Without a selection array the selected option is disabled and all rows are used.
				// Otherwise three selected rows pick the selected option, while one or zero picks
				// all.
				if(se.SrcView.GetSelectedRows() == null)
				{
					btAll.Checked = true;
					btSelected.Enabled = false;
				}
				else
					btAll.Checked = se.SrcView.GetSelectedRows().Length <= 1;
				btSelected.Checked = !btAll.Checked;
				btRange.Checked = false;
				
				// Skip is a zero-based start row, so its maximum is RowCount-1, or 0 for an empty
				// view; count may reach RowCount. With 50 rows, skip ranges 0..49 and count 0..50.
				edSkip.Properties.MaxValue = se.ExportView.RowCount > 0 ? se.ExportView.RowCount - 1 : 0;
				this.edSkip.Properties.MinValue = new Decimal( 0 );
				edCount.Properties.MaxValue = se.ExportView.RowCount;
				this.edCount.Properties.MinValue = new Decimal( 0 );
				// Called directly so the spin editors' enabled state matches the buttons even when
				// no Checked value changed above.
				this.btAll_CheckedChanged( null, EventArgs.Empty );

				first = false;
			}
		}

		public void SaveState(IWizard wizard)
		{
			DataExportWizard se = wizard as DataExportWizard;
			if(se == null)	return;

			// The export selection is rebuilt from scratch every time the page is saved.
			se.ExportView.ClearSelection();
			if(btAll.Checked)
			{
				se.ExportView.SelectAll();
			}
			else if(btSelected.Checked)
			{
				int[] rows = se.SrcView.GetSelectedRows();
				foreach(int row in rows)
				{
					se.ExportView.SelectRow(row);
				}
			}
			else if(btRange.Checked)
			{
				// Inclusive end row. A count of 0, or a range past the end, is clamped to the last
				// row. With 50 rows, skip 45 and count 10 give last 54, which becomes 49; skip 5
				// and count 0 give 49.
				int last = (int)edSkip.Value + (int)edCount.Value - 1;
				if( this.edCount.Value == new Decimal( 0 ) || last >= se.ExportView.RowCount )
				{
					last = se.ExportView.RowCount - 1;
				}
				se.ExportView.SelectRange((int)edSkip.Value, last);
			}

			// Runs for every range option, passing the path text as typed.
			wizard.SaveTemplate(edTempFile.Text);
		}


		public void LoadFromXml(XmlTextReader reader)
		{
			// The next node must be RangeOptions; anything else throws.
			if(!reader.Read() || reader.Name != "RangeOptions")
				throw new ArgumentException("Fourth subitem of Root element must be 'RangeOptions'");
			string rangeType = reader.GetAttribute("type");
			switch(rangeType)
			{
				case "all":
					btAll.Checked = true;
					break;
				case "selected":
					btSelected.Checked = true;
					break;
				case "range":
					btRange.Checked = true;
					break;
				default:
					throw new ArgumentException("'RangeOptions' element must have attribute 'type' with one of following values:\n\tall\n\tselected\n\trange");
			}
			// Skip and count are read only for the range type, and a missing attribute makes
			// decimal.Parse throw.
			if(btRange.Checked)
			{
				edSkip.Value = decimal.Parse(reader.GetAttribute("skip"), NumberStyles.Integer);
				edCount.Value = decimal.Parse(reader.GetAttribute("count"), NumberStyles.Integer);
			}
		}

		public void SaveToXml(XmlTextWriter writer)
		{
			string rangeType;
			if(btAll.Checked)
				rangeType = "all";
			else if(btSelected.Checked)
				rangeType = "selected";
			else
				rangeType = "range";
			writer.WriteStartElement("RangeOptions");
			writer.WriteAttributeString("type", rangeType);
			if(btRange.Checked)
			{
				// Format G writes the integer values that LoadFromXml parses back with
				// NumberStyles.Integer.
				writer.WriteAttributeString("skip", edSkip.Value.ToString("G"));
				writer.WriteAttributeString("count", edCount.Value.ToString("G"));
			}
			writer.WriteEndElement();
			writer.Flush();
		}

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

		#endregion

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbStart = new System.Windows.Forms.Label();
			this.btAll = new System.Windows.Forms.RadioButton();
			this.btSelected = new System.Windows.Forms.RadioButton();
			this.btRange = new System.Windows.Forms.RadioButton();
			this.lbCount = new System.Windows.Forms.Label();
			this.edTempFile = new System.Windows.Forms.TextBox();
			this.btTempFile = new System.Windows.Forms.Button();
			this.lbTemplate = new System.Windows.Forms.Label();
			this.edSkip = new DevExpress.XtraEditors.SpinEdit();
			this.edCount = new DevExpress.XtraEditors.SpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.edSkip.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edCount.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// lbStart
			// 
			this.lbStart.AutoSize = true;
			this.lbStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbStart.Location = new System.Drawing.Point(48, 140);
			this.lbStart.Name = "lbStart";
			this.lbStart.Size = new System.Drawing.Size(59, 14);
			this.lbStart.TabIndex = 3;
			// 
			// btAll
			// 
			this.btAll.Checked = true;
			this.btAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btAll.Location = new System.Drawing.Point(24, 24);
			this.btAll.Name = "btAll";
			this.btAll.Size = new System.Drawing.Size(360, 24);
			this.btAll.TabIndex = 0;
			this.btAll.TabStop = true;
			this.btAll.CheckedChanged += new System.EventHandler(this.btAll_CheckedChanged);
			// 
			// btSelected
			// 
			this.btSelected.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btSelected.Location = new System.Drawing.Point(24, 64);
			this.btSelected.Name = "btSelected";
			this.btSelected.Size = new System.Drawing.Size(360, 24);
			this.btSelected.TabIndex = 1;
			this.btSelected.CheckedChanged += new System.EventHandler(this.btAll_CheckedChanged);
			// 
			// btRange
			// 
			this.btRange.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btRange.Location = new System.Drawing.Point(24, 104);
			this.btRange.Name = "btRange";
			this.btRange.Size = new System.Drawing.Size(360, 24);
			this.btRange.TabIndex = 2;
			this.btRange.CheckedChanged += new System.EventHandler(this.btAll_CheckedChanged);
			// 
			// lbCount
			// 
			this.lbCount.AutoSize = true;
			this.lbCount.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCount.Location = new System.Drawing.Point(216, 140);
			this.lbCount.Name = "lbCount";
			this.lbCount.Size = new System.Drawing.Size(38, 14);
			this.lbCount.TabIndex = 5;
			// 
			// edTempFile
			// 
			this.edTempFile.Location = new System.Drawing.Point(24, 224);
			this.edTempFile.Name = "edTempFile";
			this.edTempFile.Size = new System.Drawing.Size(369, 21);
			this.edTempFile.TabIndex = 8;
			this.edTempFile.Text = "";
			// 
			// btTempFile
			// 
			this.btTempFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btTempFile.Location = new System.Drawing.Point(400, 224);
			this.btTempFile.Name = "btTempFile";
			this.btTempFile.Size = new System.Drawing.Size(73, 21);
			this.btTempFile.TabIndex = 9;
			this.btTempFile.Click += new System.EventHandler(this.btTempFile_Click);
			// 
			// lbTemplate
			// 
			this.lbTemplate.AutoSize = true;
			this.lbTemplate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbTemplate.Location = new System.Drawing.Point(24, 208);
			this.lbTemplate.Name = "lbTemplate";
			this.lbTemplate.Size = new System.Drawing.Size(186, 14);
			this.lbTemplate.TabIndex = 7;
			// 
			// edSkip
			// 
			this.edSkip.EditValue = new decimal(new int[] {
															  0,
															  0,
															  0,
															  0});
			this.edSkip.Location = new System.Drawing.Point(127, 136);
			this.edSkip.Name = "edSkip";
			this.edSkip.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edSkip.Properties.IsFloatValue = false;
			this.edSkip.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edSkip.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edSkip.Properties.MaxValue = new decimal(int.MaxValue);
			this.edSkip.Properties.Mask.EditMask = "N00";
			this.edSkip.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
			this.edSkip.Size = new System.Drawing.Size(73, 22);
			this.edSkip.TabIndex = 4;
            this.edSkip.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidatingSpinEditor);
			// 
			// edCount
			// 
			this.edCount.EditValue = new decimal(new int[] {
															   0,
															   0,
															   0,
															   0});
			this.edCount.Location = new System.Drawing.Point(300, 136);
			this.edCount.Name = "edCount";
			this.edCount.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edCount.Properties.MaxValue = new decimal(int.MaxValue);
			this.edCount.Properties.IsFloatValue = false;
			this.edCount.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edCount.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edCount.Properties.Mask.EditMask = "N00";
			this.edCount.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
			this.edCount.Size = new System.Drawing.Size(73, 22);
			this.edCount.TabIndex = 6;
            this.edCount.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidatingCountEditor);
			// 
			// ExportRangePage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.edCount,
																		  this.edSkip,
																		  this.edTempFile,
																		  this.btTempFile,
																		  this.lbTemplate,
																		  this.lbCount,
																		  this.btRange,
																		  this.btSelected,
																		  this.btAll,
																		  this.lbStart});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ExportRangePage";
			this.Size = new System.Drawing.Size(495, 268);
            ((System.ComponentModel.ISupportInitialize)(this.edSkip.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edCount.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void Localize()
		{
			lbStart.Text = ControlTexts.ExportRangePage_Start();
			btAll.Text = ControlTexts.ExportRangePage_All();
			btSelected.Text = ControlTexts.ExportRangePage_Selected();
			btRange.Text = ControlTexts.ExportRangePage_Range();
			lbCount.Text = ControlTexts.ExportRangePage_Count();
			btTempFile.Text = ControlTexts.ExportRangePage_Browse();
			lbTemplate.Text = ControlTexts.ExportRangePage_Template();
		}

		private void btAll_CheckedChanged(object sender, System.EventArgs e)
		{
			edSkip.Enabled = btRange.Checked;
			edCount.Enabled = btRange.Checked;
		}

		private void btTempFile_Click(object sender, System.EventArgs e)
		{
			var dlg = new SaveFileDialog();
			
			dlg.Filter = ResourceStrings.ExportRangePage_TempFilter();
			dlg.RestoreDirectory = true;
			dlg.CheckPathExists = true;
			try
			{
				// A directory, or text with no file name part, seeds InitialDirectory; otherwise
				// only the file name is offered. Path errors from bad text are traced, and the
				// dialog opens with defaults.
				if(Directory.Exists(edTempFile.Text) || Path.GetFileName(edTempFile.Text).Length == 0)
					dlg.InitialDirectory = edTempFile.Text;
				else
					dlg.FileName = Path.GetFileName(edTempFile.Text);
			}
			catch(Exception ex)
			{
				Tracer.WriteException(ex);
			}
			dlg.OverwritePrompt = false;
			// Only an OK result replaces the path in the text box.
			if( dlg.ShowDialog( this ) == DialogResult.OK)
			{
				edTempFile.Text = dlg.FileName;
			}
		}

		private void OnValidatingSpinEditor(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Rejects values above int range, so the (int) casts in SaveState cannot overflow.
			if(edSkip.Value > Int32.MaxValue)
				e.Cancel = true;
		}

		private void OnValidatingCountEditor(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(edCount.Value > Int32.MaxValue)
				e.Cancel = true;
		}
	}

}
