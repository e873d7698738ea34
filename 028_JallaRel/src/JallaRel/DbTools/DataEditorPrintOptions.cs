/*
 * Settings panel that shows print options as checkboxes and moves five of them between the
 * controls and the shared option service. The constructor builds the layout and then sets every
 * caption from FormattingLabels. LoadToControls copies the option values into the checkboxes, and
 * ApplyChanges writes the checkbox states back. Both call the base method last.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Print options control.
	/// </summary>
	internal class DataEditorPrintOptions : BaseOptionsControl
	{
		#region Fields
		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.Label label17;
		protected System.Windows.Forms.Label label18;
		private System.Windows.Forms.CheckBox chkPrintHeader;
		private System.Windows.Forms.CheckBox chkPrintFooter;
		private System.Windows.Forms.CheckBox chkPrintHorLines;
		private System.Windows.Forms.CheckBox chkPrintVertLines;
		private System.Windows.Forms.CheckBox chkAutoWidth;
		protected System.Windows.Forms.Label label1;
		protected System.Windows.Forms.Label label2;
		protected System.Windows.Forms.Label label3;
		protected System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox chkPrintSelectedCards;
		private System.Windows.Forms.CheckBox chkPrintEmptyFields;
		private System.Windows.Forms.CheckBox chkPrintCaptions;
		private Color[] colors = new Color[12];
		#endregion
		#region Constructors and Destructors
		public DataEditorPrintOptions()
		{
			// Localize must run after InitializeComponent, because the labels and checkboxes it
			// writes to are created there.
			InitializeComponent();
			Localize();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// Load option settings into controls.
		/// </summary>
		public override void LoadToControls() 
		{
			// The cast throws InvalidCastException if ServiceManager.Options is not an
			// OptionService.
			OptionService op = (OptionService)ServiceManager.Options;
			chkAutoWidth.Checked = op.AutoWidth;
			chkPrintHorLines.Checked = op.PrintHorizontalLines;
			chkPrintVertLines.Checked = op.PrintVerticalLines;
			chkPrintEmptyFields.Checked = op.PrintEmptyFields;
			chkPrintCaptions.Checked = op.PrintCardCaptions;
			base.LoadToControls();
		}

		
		/// <summary>
		/// Reverse of LoadToControls: the same five checkbox states are written back to the option
		/// service, and then the base class applies its own changes.
		/// </summary>
		public override void ApplyChanges() 
		{
			OptionService op = (OptionService)ServiceManager.Options;
			op.AutoWidth = chkAutoWidth.Checked;
			op.PrintHorizontalLines = chkPrintHorLines.Checked;
			op.PrintVerticalLines = chkPrintVertLines.Checked;
			op.PrintEmptyFields = chkPrintEmptyFields.Checked;
			op.PrintCardCaptions = chkPrintCaptions.Checked;
			base.ApplyChanges();
		}

		#endregion

		#region Implementation
		/// <summary>
		/// Lays out three sections at y 0, 46 and 112. Each section has an auto-sized caption label
		/// and a 352 by 2 pixel sunken label that serves as a divider line.
		/// </summary>
		private void InitializeComponent()
		{
			this.label17 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.chkPrintHeader = new System.Windows.Forms.CheckBox();
			this.chkPrintFooter = new System.Windows.Forms.CheckBox();
			this.chkPrintHorLines = new System.Windows.Forms.CheckBox();
			this.chkPrintVertLines = new System.Windows.Forms.CheckBox();
			this.chkAutoWidth = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.chkPrintSelectedCards = new System.Windows.Forms.CheckBox();
			this.chkPrintEmptyFields = new System.Windows.Forms.CheckBox();
			this.chkPrintCaptions = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(8, 46);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(0, 16);
			this.label17.TabIndex = 15;
			// 
			// label18
			// 
			this.label18.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label18.Location = new System.Drawing.Point(52, 52);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(352, 2);
			this.label18.TabIndex = 16;
			// 
			// chkPrintHeader
			// 
			this.chkPrintHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPrintHeader.Location = new System.Drawing.Point(16, 65);
			this.chkPrintHeader.Name = "chkPrintHeader";
			this.chkPrintHeader.TabIndex = 17;
			this.chkPrintHeader.Visible = false;
			// 
			// chkPrintFooter
			// 
			this.chkPrintFooter.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPrintFooter.Location = new System.Drawing.Point(16, 86);
			this.chkPrintFooter.Name = "chkPrintFooter";
			this.chkPrintFooter.TabIndex = 18;
			this.chkPrintFooter.Visible = false;
			// 
			// chkPrintHorLines
			// 
			this.chkPrintHorLines.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPrintHorLines.Location = new System.Drawing.Point(16, 65);
			this.chkPrintHorLines.Name = "chkPrintHorLines";
			this.chkPrintHorLines.Size = new System.Drawing.Size(192, 24);
			this.chkPrintHorLines.TabIndex = 19;
			// 
			// chkPrintVertLines
			// 
			this.chkPrintVertLines.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPrintVertLines.Location = new System.Drawing.Point(16, 86);
			this.chkPrintVertLines.Name = "chkPrintVertLines";
			this.chkPrintVertLines.Size = new System.Drawing.Size(192, 24);
			this.chkPrintVertLines.TabIndex = 20;
			// 
			// chkAutoWidth
			// 
			this.chkAutoWidth.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAutoWidth.Location = new System.Drawing.Point(16, 21);
			this.chkAutoWidth.Name = "chkAutoWidth";
			this.chkAutoWidth.Size = new System.Drawing.Size(192, 24);
			this.chkAutoWidth.TabIndex = 14;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(0, 16);
			this.label1.TabIndex = 22;
			// 
			// label2
			// 
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label2.Location = new System.Drawing.Point(52, 6);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(352, 2);
			this.label2.TabIndex = 23;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(8, 112);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(0, 16);
			this.label3.TabIndex = 24;
			// 
			// label4
			// 
			this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label4.Location = new System.Drawing.Point(52, 117);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(352, 2);
			this.label4.TabIndex = 25;
			// 
			// chkPrintSelectedCards
			// 
			this.chkPrintSelectedCards.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPrintSelectedCards.Location = new System.Drawing.Point(16, 174);
			this.chkPrintSelectedCards.Name = "chkPrintSelectedCards";
			this.chkPrintSelectedCards.Size = new System.Drawing.Size(192, 24);
			this.chkPrintSelectedCards.TabIndex = 28;
			this.chkPrintSelectedCards.Visible = false;
			// 
			// chkPrintEmptyFields
			// 
			this.chkPrintEmptyFields.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPrintEmptyFields.Location = new System.Drawing.Point(16, 153);
			this.chkPrintEmptyFields.Name = "chkPrintEmptyFileds";
			this.chkPrintEmptyFields.Size = new System.Drawing.Size(200, 24);
			this.chkPrintEmptyFields.TabIndex = 27;
			// 
			// chkPrintCaptions
			// 
			this.chkPrintCaptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPrintCaptions.Location = new System.Drawing.Point(16, 132);
			this.chkPrintCaptions.Name = "chkPrintCaptions";
			this.chkPrintCaptions.Size = new System.Drawing.Size(218, 24);
			this.chkPrintCaptions.TabIndex = 26;
			// 
			// DataEditorPrintOptions
			// 
			this.Controls.Add(this.chkPrintSelectedCards);
			this.Controls.Add(this.chkPrintEmptyFields);
			this.Controls.Add(this.chkPrintCaptions);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.chkAutoWidth);
			this.Controls.Add(this.chkPrintVertLines);
			this.Controls.Add(this.chkPrintHorLines);
			this.Controls.Add(this.chkPrintFooter);
			this.Controls.Add(this.chkPrintHeader);
			this.Controls.Add(this.label17);
			this.Controls.Add(this.label18);
			this.Name = "DataEditorPrintOptions";
			this.Size = new System.Drawing.Size(400, 271);
			this.ResumeLayout(false);

		}


		private void Localize()
		{
			// The captions of label17, label1 and label3 come from here, because
			// InitializeComponent leaves their text empty.
			label17.Text = FormattingLabels.PrintLinesSection();
			chkPrintHeader.Text = FormattingLabels.PrintHeader();
			chkPrintFooter.Text = FormattingLabels.PrintFooter();
			chkPrintHorLines.Text = FormattingLabels.PrintHorizontalLines();
			chkPrintVertLines.Text = FormattingLabels.PrintVerticalLines();
			chkAutoWidth.Text = FormattingLabels.PrintAutoWidth();
			label1.Text = FormattingLabels.PrintGridSection();
			label3.Text = FormattingLabels.PrintCardsSection();
			chkPrintSelectedCards.Text = FormattingLabels.PrintSelectedCards();
			chkPrintEmptyFields.Text = FormattingLabels.PrintEmptyFields();
			chkPrintCaptions.Text = FormattingLabels.PrintCardCaptions();
		}
		#endregion
	}
}
