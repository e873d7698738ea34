/*
 * Column editor for cluster columns: it hides nullable, key, default and comment inputs and keeps
 * only the name, type and size fields. After loading, it drops blob types from the type list, and
 * it becomes read-only once the column exists.
 */
namespace JallaRel.DbTools.DbObjects.Oracle
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using JallaRel.DbTools;

	internal class OracleColumnClusterEditorForm : OracleColumnBaseEditorForm
	{
		public OracleColumnClusterEditorForm()
		{
			chkNullable.Visible = chkPrimary.Visible = chkUnique.Visible = false;
			lbDefaultValue.Visible = edDefaultValue.Visible = false;
			lbComment.Visible = edComment.Visible = false;
			HelpKeyword = HelpKeywords.ColumnEditorCluster;

			InitializeComponent();
		}

		protected override void LoadToControls()
		{
			base.LoadToControls ();
			// Iterates backwards so `RemoveAt` does not shift items that are still unchecked.
			for (int i = cbColumnType.Items.Count - 1; i >= 0; i--)
				if (((OracleColumnType)(string)cbColumnType.Items[i]).IsBlob) 
					cbColumnType.Items.RemoveAt(i);
			ReadOnly = !localObject.IsNotCreated;
		}
			
		#region Windows Form Designer generated code
		private void InitializeComponent() 
		{
			SuspendLayout();
			((ISupportInitialize)(this.udPrecision.Properties)).BeginInit();
			((ISupportInitialize)(this.udScale.Properties)).BeginInit();
			((ISupportInitialize)(this.udLength.Properties)).BeginInit();
			// 
			// lbColumnName
			// 
			this.lbColumnName.Visible = true;
			this.lbColumnName.TabIndex = 0;
			// 
			// edColumnName
			// 
			this.edColumnName.Size = new System.Drawing.Size(345, 21);
			this.edColumnName.Visible = true;
			this.edColumnName.TabIndex = 1;
			// 
			// lbColumnType
			// 
			this.lbColumnType.Location = new System.Drawing.Point(8, 56);
			this.lbColumnType.TabIndex = 2;
			this.lbColumnType.Visible = true;
			// 
			// cbColumnType
			// 
			this.cbColumnType.DropDownWidth = 160;
			this.cbColumnType.ItemHeight = 13;
			this.cbColumnType.Location = new System.Drawing.Point(8, 72);
			this.cbColumnType.Size = new System.Drawing.Size(224, 21);
			this.cbColumnType.TabIndex = 3;
			this.cbColumnType.Visible = true;
			// 
			// lbLength
			// 
			this.lbLength.Location = new System.Drawing.Point(248, 56);
			this.lbLength.TabIndex = 4;
			this.lbLength.Visible = true;
			// 
			// lbPrecision
			// 
			this.lbPrecision.Location = new System.Drawing.Point(8, 104);
			this.lbPrecision.TabIndex = 6;
			this.lbPrecision.Visible = true;
			// 
			// lbScale
			// 
			this.lbScale.Location = new System.Drawing.Point(248, 104);
			this.lbScale.TabIndex = 8;
			this.lbScale.Visible = true;
			// 
			// udPrecision
			// 
			this.udPrecision.EditValue = new System.Decimal(new int[] {
																		  0,
																		  0,
																		  0,
																		  0});
			this.udPrecision.Location = new System.Drawing.Point(8, 120);
			this.udPrecision.Name = "udPrecision";
			this.udPrecision.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.udPrecision.Size = new System.Drawing.Size(224, 20);
			this.udPrecision.TabIndex = 7;
			// 
			// udScale
			// 
			this.udScale.EditValue = new System.Decimal(new int[] {
																	  0,
																	  0,
																	  0,
																	  0});
			this.udScale.Location = new System.Drawing.Point(248, 120);
			this.udScale.Name = "udScale";
			this.udScale.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.udScale.Size = new System.Drawing.Size(105, 20);
			this.udScale.TabIndex = 9;
			// 
			// udLength
			// 
			this.udLength.EditValue = ((object)(0));
			this.udLength.Location = new System.Drawing.Point(248, 72);
			this.udLength.Name = "udLength";
			this.udLength.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.udLength.Size = new System.Drawing.Size(105, 20);
			this.udLength.TabIndex = 5;
			// 
			// btHelp
			// 
			this.btHelp.Location = new System.Drawing.Point(278, 176);
			this.btHelp.Visible = true;
			// 
			// btCancel
			// 
			this.btCancel.Location = new System.Drawing.Point(198, 176);
			this.btCancel.Visible = true;
			// 
			// btOK
			// 
			this.btOK.Location = new System.Drawing.Point(118, 176);
			this.btOK.Visible = true;
			// 
			// OracleColumnClusterEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(361, 210);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btHelp,
																		  this.btCancel,
																		  this.btOK,
																		  this.udLength,
																		  this.udScale,
																		  this.udPrecision,
																		  this.cbColumnType,
																		  this.edColumnName,
																		  this.lbColumnName,
																		  this.lbColumnType,
																		  this.lbLength,
																		  this.lbPrecision,
																		  this.lbScale});
			this.Name = "OracleColumnClusterEditorForm";
			((ISupportInitialize)(this.udPrecision.Properties)).EndInit();
			((ISupportInitialize)(this.udScale.Properties)).EndInit();
			((ISupportInitialize)(this.udLength.Properties)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
