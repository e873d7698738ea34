using System;
using System.Windows.Forms;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// Base of the dialogs that edit a list of values: the list on top, the value editor the derived
	/// dialog places under it, the Replace, Add and Delete buttons, then OK, Cancel and Help.
	/// The derived dialog wires the buttons to its list.
	/// </summary>
	public class ListEditorForm : SizeableDialog
	{
		protected ListBox lbxValues;
		protected Button btReplace;
		protected Button btAdd;
		protected Button btDelete;
		protected Button btOK;
		protected Button btCancel;
		protected Button btHelp;

		public ListEditorForm()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			btHelp.Enabled = HelpKeyword != string.Empty;
			base.OnLoad(e);
		}

		private void OnHelpClick(object sender, EventArgs e)
		{
			ShowHelp();
		}

		private void InitializeComponent()
		{
			this.lbxValues = new ListBox();
			this.btReplace = new Button();
			this.btAdd = new Button();
			this.btDelete = new Button();
			this.btOK = new Button();
			this.btCancel = new Button();
			this.btHelp = new Button();
			this.SuspendLayout();
			this.lbxValues.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lbxValues.IntegralHeight = false;
			this.lbxValues.Location = new System.Drawing.Point(8, 8);
			this.lbxValues.Name = "lbxValues";
			this.lbxValues.Size = new System.Drawing.Size(296, 152);
			this.lbxValues.TabIndex = 0;
			InitButton(btReplace, "btReplace", "&Replace", 2, AnchorStyles.Bottom | AnchorStyles.Right);
			InitButton(btAdd, "btAdd", "&Add", 3, AnchorStyles.Bottom | AnchorStyles.Right);
			InitButton(btDelete, "btDelete", "&Delete", 4, AnchorStyles.Bottom | AnchorStyles.Right);
			InitButton(btOK, "btOK", "OK", 5, AnchorStyles.Bottom | AnchorStyles.Right);
			InitButton(btCancel, "btCancel", "Cancel", 6, AnchorStyles.Bottom | AnchorStyles.Right);
			InitButton(btHelp, "btHelp", "&Help", 7, AnchorStyles.Bottom | AnchorStyles.Right);
			this.btOK.DialogResult = DialogResult.OK;
			this.btCancel.DialogResult = DialogResult.Cancel;
			this.btHelp.Click += new EventHandler(OnHelpClick);
			this.AcceptButton = this.btOK;
			this.CancelButton = this.btCancel;
			this.Controls.AddRange(new Control[] { lbxValues, btReplace, btAdd, btDelete, btOK, btCancel, btHelp });
			this.Name = "ListEditorForm";
			this.ResumeLayout(false);
		}

		private void InitButton(Button button, string name, string text, int tabIndex, AnchorStyles anchor)
		{
			button.Anchor = anchor;
			button.FlatStyle = FlatStyle.System;
			button.Name = name;
			button.Size = new System.Drawing.Size(75, 23);
			button.TabIndex = tabIndex;
			button.Text = text;
		}
	}
}
