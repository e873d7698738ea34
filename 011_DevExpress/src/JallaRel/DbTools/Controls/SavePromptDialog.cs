/*
 * A save prompt that lists items with Yes, No, Cancel and Help buttons. Callers add entries with
 * AddItem before showing it. On load every entry is selected and Yes takes focus, and the chosen
 * button sets DialogResult. Entries are wrapped in SaveItem, which adds a two-space indent to the
 * display text when asked.
 */
namespace JallaRel.DbTools.Controls 
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using JallaRel.DbTools.Utils;

	public class SaveItem
	{
		public SaveItem(object item, bool indent)
		{
			this.item = item;
			this.indent = indent;
		}

		public object Item
		{
			get { return item; }
		}

		/// <summary>
		/// The list box shows this text; for example, an indented "Form1" appears as "  Form1".
		/// </summary>
		public override string ToString()
		{
			string text = item.ToString();
			if (indent)
				text = "  " + text;

			return text;
		}

		object item;
		bool indent;
	}

	public class SavePromptForm : SizeableDialog 
	{
		/// <summary>
		/// Public so callers can read the selected SaveItem entries after the dialog closes.
		/// </summary>
		public System.Windows.Forms.ListBox lbxDocuments;
		public System.Windows.Forms.Button btCancel;
		public System.Windows.Forms.Button btHelp;

		private System.Windows.Forms.Label lbPrompt;
		private System.Windows.Forms.Button btYes;
		private System.Windows.Forms.Button btNo;
		private System.ComponentModel.Container components;

		public SavePromptForm()
		{
			InitializeComponent();
			InitResources();
			// Set after InitializeComponent, so the designer's scaling base size does not rescale
			// the form.
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			Text = Application.SafeTopLevelCaptionFormat;
			HelpKeyword = CommonHelpKeywords.SavePrompt;
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		public void AddItem(object item, bool indent)
		{
			SaveItem saveItem = new SaveItem(item, indent);
			lbxDocuments.Items.Add(saveItem);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Multi-simple selection lets every entry start selected; the user toggles entries off
			// individually.
			for(int i = 0; i < lbxDocuments.Items.Count; i++)
				lbxDocuments.SetSelected(i, true);

			btYes.Focus();
		}

		private void InitializeComponent()
		{
			this.lbPrompt = new System.Windows.Forms.Label();
			this.lbxDocuments = new System.Windows.Forms.ListBox();
			this.btYes = new System.Windows.Forms.Button();
			this.btNo = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbPrompt
			// 
			this.lbPrompt.AutoSize = true;
			this.lbPrompt.Location = new System.Drawing.Point(11, 8);
			this.lbPrompt.Name = "lbPrompt";
			this.lbPrompt.Size = new System.Drawing.Size(190, 14);
			this.lbPrompt.TabIndex = 4;
			// 
			// lbxDocuments
			// 
			this.lbxDocuments.HorizontalScrollbar = true;
			this.lbxDocuments.ImeMode = System.Windows.Forms.ImeMode.On;
			this.lbxDocuments.Location = new System.Drawing.Point(11, 26);
			this.lbxDocuments.Name = "lbxDocuments";
			this.lbxDocuments.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.lbxDocuments.Size = new System.Drawing.Size(356, 173);
			this.lbxDocuments.TabIndex = 5;
			// 
			// btYes
			// 
			this.btYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.btYes.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btYes.Location = new System.Drawing.Point(52, 229);
			this.btYes.Name = "btYes";
			this.btYes.TabIndex = 0;
			// 
			// btNo
			// 
			this.btNo.DialogResult = System.Windows.Forms.DialogResult.No;
			this.btNo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btNo.Location = new System.Drawing.Point(132, 229);
			this.btNo.Name = "btNo";
			this.btNo.TabIndex = 1;
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(212, 229);
			this.btCancel.Name = "btCancel";
			this.btCancel.TabIndex = 2;
			// 
			// btHelp
			// 
			this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btHelp.Location = new System.Drawing.Point(292, 229);
			this.btHelp.Name = "btHelp";
			this.btHelp.TabIndex = 3;
			this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
			// 
			// SavePromptForm
			// 
			this.AcceptButton = this.btYes;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(378, 263);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btHelp,
																		  this.btCancel,
																		  this.btNo,
																		  this.btYes,
																		  this.lbxDocuments,
																		  this.lbPrompt});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SavePromptForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Prompt and button captions come from the string resources.
		/// </summary>
		void InitResources()
		{
			lbPrompt.Text = StringsRes.SavePrompt;

			btYes.Text = StringsRes.ButtonYes;
			btNo.Text = StringsRes.ButtonNo;
			btCancel.Text = StringsRes.ButtonCancel;
			btHelp.Text = StringsRes.ButtonHelp;
		}

		private void btHelp_Click(object sender, System.EventArgs e)
		{
			ShowHelp();
		}
	}
}
