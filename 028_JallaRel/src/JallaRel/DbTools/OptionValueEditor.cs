/*
 * Small dialog for entering one integer option. The constructor accepts only a boxed int and shows
 * it in an editable combo box that offers preset values. OK parses the text, stores a value of 1
 * or more in Result and closes with DialogResult.OK, while Cancel closes through its DialogResult.
 */
using System; 
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Inplace editor for options.
	/// </summary>
	public class OptionValueEditor : JallaRel.DbTools.Controls.SizeableDialog
	{
		#region Controls
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Label lbCaption;
		private System.Windows.Forms.ComboBox cbOptionValue;
		#endregion
		private object result;
		private System.ComponentModel.Container components = null;
		#region Constructors and Destructors
		public OptionValueEditor(object data, string caption)
		{
			InitializeComponent();
			Localize();
			// Data that is not an int throws ArgumentException, after the controls have already
			// been built.
			if (data is int)
			{
				cbOptionValue.Text = data.ToString();
				lbCaption.Text = caption;
			}
			else
			{
				throw new ArgumentException();
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null) 
					components.Dispose();
			base.Dispose(disposing );
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Stays null until OK accepts a value.
		/// </summary>
		public object Result
		{
			get
			{
				return result;
			}
		}
		#endregion
		#region Implementation
		private void InitializeComponent()
		{
			this.btCancel = new System.Windows.Forms.Button();
			this.btOk = new System.Windows.Forms.Button();
			this.lbCaption = new System.Windows.Forms.Label();
			this.cbOptionValue = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(152, 56);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(80, 24);
			this.btCancel.TabIndex = 3;
			// 
			// btOk
			// 
			this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOk.Location = new System.Drawing.Point(56, 56);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(80, 24);
			this.btOk.TabIndex = 2;
			this.btOk.Click+=new EventHandler(btOk_Click);
			// 
			// lbCaption
			// 
			this.lbCaption.AutoSize = true;
			this.lbCaption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCaption.Location = new System.Drawing.Point(8, 8);
			this.lbCaption.Name = "lbCaption";
			this.lbCaption.Size = new System.Drawing.Size(133, 16);
			this.lbCaption.TabIndex = 0;
			// 
			// cbOptionValue
			// 
			this.cbOptionValue.Items.AddRange(new object[] {
															   "10",
															   "100",
															   "1000",
															   "10000"});
			this.cbOptionValue.Location = new System.Drawing.Point(8, 24);
			this.cbOptionValue.Name = "cbOptionValue";
			this.cbOptionValue.Size = new System.Drawing.Size(224, 21);
			this.cbOptionValue.TabIndex = 1;
			// 
			// OptionValueEditor
			// 
			this.AcceptButton = this.btOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(240, 86);
			this.Controls.Add(this.cbOptionValue);
			this.Controls.Add(this.lbCaption);
			this.Controls.Add(this.btOk);
			this.Controls.Add(this.btCancel);
			this.ActiveControl=cbOptionValue;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "OptionValueEditor";
			this.ResumeLayout(false);

		}

		private void Localize()
		{
			btCancel.Text = FormattingLabels.ButtonCancel();
			btOk.Text = FormattingLabels.ButtonOk();
			Text = FormattingLabels.SetNewValueCaption();
		}

		private void btOk_Click(object sender, EventArgs e)
		{
			try
			{
				// Non-numeric text throws FormatException, and values beyond Int32 throw
				// OverflowException. "0" parses but fails the check below. In every case the catch
				// reports the error, DialogResult is not set and the dialog stays open.
				int val = Convert.ToInt32(cbOptionValue.Text);
				if (val < 1)
					throw new DbToolsException(ErrorsRes.InvalidValue);
				result = val;
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(this,new DbToolsException(ErrorsRes.InvalidValue,ex));
			}
		}
		#endregion
	}
}
