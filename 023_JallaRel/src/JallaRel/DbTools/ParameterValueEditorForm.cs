/*
 * Modal dialog that edits one IDataParameter's value as text. Setting Parameter builds an editor
 * control, fits it inside the group box above the buttons, and loads the current value. OK saves
 * the text back and closes with DialogResult.OK. If saving throws, the error is shown and the
 * dialog stays open. Subclasses can replace the editor and the load and save logic through the
 * virtual methods.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbEditors.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	internal class ParameterValueEditorForm : SizeableDialog
	{
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.GroupBox gbValue;

		private System.ComponentModel.Container components = null;

		protected IDataParameter parameter;
		private RichTextBox edValue;
	
		public ParameterValueEditorForm()
		{
			InitializeComponent();
			Localize();
			Font = WinUtils.FontTahoma;
			AutoScaleMode = AutoScaleMode.None;
			LayoutInfo = LayoutInfo.BOTH;
		}
 
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
	
		#region Properties

		public IDataParameter Parameter
		{
			get { return parameter; }
			set
			{
				parameter = value;
				// A null parameter is only stored: no editor is built and no value is loaded.
				if (parameter != null)
				{
					Control edControl = CreateEditorControl();
					edControl.TabIndex = 0;
					edControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
					edControl.Location = new System.Drawing.Point(2, 8);
					if (edControl is TextBoxBase)
						((TextBoxBase)edControl).BorderStyle = BorderStyle.None;

					gbValue.Anchor = edControl.Anchor;
					gbValue.Location = new System.Drawing.Point(8, 8);
					gbValue.Width = this.Width - 24;
					// The group box fills the space down to just above the buttons. For example,
					// OK at top 169 and the editor at top 8 give a height of 169 - 8 - 8 = 153.
					gbValue.Height = btOK.Top - edControl.Top - 8;					
					edControl.Width = gbValue.Width - 4;
					edControl.Height = gbValue.Height - 10;
					gbValue.Controls.Add(edControl);
					ActiveControl = edControl;

					// Loading runs last, so the editor already exists when it is filled.
					LoadValue();
				}
			}
		}

		#endregion

		protected virtual Control CreateEditorControl()
		{
			edValue = new RichTextBox();
			edValue.Multiline = true;
			edValue.WordWrap = false;
			edValue.Text = "";
			return edValue;
		}
	
		/// <summary>
		/// Uses edValue, which only the base CreateEditorControl assigns, so an override that
		/// replaces the control must override this as well.
		/// </summary>
		protected virtual void LoadValue()
		{
			// Null, DBNull and array values show as empty text instead of the array's type name.
			if (parameter.Value == null || 
				parameter.Value == DBNull.Value || 
				parameter.Value.GetType().IsArray)
				edValue.Text = "";
			else
				edValue.Text = parameter.Value.ToString();
		}

		protected virtual void SaveValue()
		{
			// The value is always stored as a string, whatever the parameter's type.
			parameter.Value = edValue.Text;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.gbValue = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// btOK
			// 
			this.btOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOK.Location = new System.Drawing.Point(305, 169);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 25);
			this.btOK.TabIndex = 100;
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(385, 169);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 25);
			this.btCancel.TabIndex = 101;
			// 
			// gbValue
			// 
			this.gbValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbValue.Location = new System.Drawing.Point(8, 8);
			this.gbValue.Name = "gbValue";
			this.gbValue.Size = new System.Drawing.Size(457, 153);
			this.gbValue.TabIndex = 102;
			this.gbValue.TabStop = false;
			// 
			// ParameterValueEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(473, 201);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.gbValue,
			this.btOK,
			this.btCancel});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 150);
			this.Name = "ParameterValueEditorForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.ResumeLayout(false);
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Sets localizible properies at run time
		/// </summary>
		private void Localize()
		{
			btOK.Text = DocumentsRes.ParameterValueEditorForm_btOKText;
			btCancel.Text = DocumentsRes.ParameterValueEditorForm_btCancelText;
			Text = DocumentsRes.ParameterValueEditorForm_Text;
		}

		#endregion

		#region Event Handling

		private void btOK_Click(object sender, EventArgs e)
		{
			try
			{
				if (parameter != null)
					SaveValue();
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
			}
		}

		#endregion

		protected override void OnHandleCreated(EventArgs e)
		{
			if (DesignMode)
				return;

			base.OnHandleCreated (e);
		}
	}
}
