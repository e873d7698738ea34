using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Projects
{
	//
	// DeployOrderForm
	//
	// Sets the order in which the project's scripts are deployed, and which of them are deployed
	// (the checked ones). Written from its caller (ProjectHierarchy.ChangeDeployOrder) and its texts'
	// keys in ProjectManagerRes.
	//
	internal class DeployOrderForm : SizeableDialog
	{
		/// <summary>
		/// Shows the project's deploy order. On OK the order and the files' Deployable flags are
		/// taken over; the result tells whether either changed. Cancel leaves both as they were.
		/// </summary>
		public static bool ChangeOrder(ProjectHierarchy project)
		{
			ArrayList order = project.DeployOrder;
			bool[] deployable = new bool[order.Count];
			for (int i = 0; i < order.Count; i++)
				deployable[i] = ((ProjectFile)order[i]).Deployable;

			using (DeployOrderForm f = new DeployOrderForm(project))
			{
				f.Fill(order);
				bool ok = f.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK;
				// GetDefaultOrder (the Default Order button) marks every file deployable: undo that first.
				for (int i = 0; i < order.Count; i++)
					((ProjectFile)order[i]).Deployable = deployable[i];
				if (!ok)
					return false;

				ArrayList newOrder = new ArrayList();
				foreach (ListViewItem item in f.lvFiles.Items)
				{
					ProjectFile file = (ProjectFile)item.Tag;
					// An entry and its duplicate share the file: it is deployed if either is checked.
					file.Deployable = (newOrder.Contains(file) && file.Deployable) || item.Checked;
					newOrder.Add(file);
				}

				bool changed = newOrder.Count != order.Count;
				for (int i = 0; !changed && i < order.Count; i++)
					changed = newOrder[i] != order[i] || ((ProjectFile)order[i]).Deployable != deployable[i];
				if (changed)
					project.DeployOrder = newOrder;
				return changed;
			}
		}

		private ProjectHierarchy project;

		private DeployOrderForm(ProjectHierarchy project)
		{
			this.project = project;
			InitializeComponent();
			WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
			LayoutInfo = JallaRel.DbTools.Utils.LayoutInfo.Options;
		}

		private void Fill(IList files)
		{
			lvFiles.Items.Clear();
			foreach (ProjectFile file in files)
			{
				ListViewItem item = new ListViewItem(new string[] {
					file.Name, ((IFileSystemObject)file).Parent.Name, file.Path });
				item.Tag = file;
				item.Checked = file.Deployable;
				lvFiles.Items.Add(item);
			}
			if (lvFiles.Items.Count > 0)
				lvFiles.Items[0].Selected = true;
		}

		private void InitializeComponent()
		{
			lvFiles = new ListView();
			lvFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			lvFiles.SetBounds(8, 8, 376, 256);
			lvFiles.View = View.Details;
			lvFiles.CheckBoxes = true;
			lvFiles.FullRowSelect = true;
			lvFiles.HideSelection = false;
			lvFiles.MultiSelect = false;
			lvFiles.Name = "lvFiles";
			lvFiles.Columns.Add(ProjectManagerRes.DeployOrderForm_colFileNameText, 120);
			lvFiles.Columns.Add(ProjectManagerRes.DeployOrderForm_colFolderText, 100);
			lvFiles.Columns.Add(ProjectManagerRes.DeployOrderForm_colPathText, 300);
			ContextMenu menu = new ContextMenu();
			menu.MenuItems.Add(ProjectManagerRes.DeployOrderForm_miDeleteCaption, new EventHandler(miDelete_Click));
			lvFiles.ContextMenu = menu;
			Controls.Add(lvFiles);

			btMoveUp = AddButton("btMoveUp", ProjectManagerRes.DeployOrderForm_btMoveUpText, 8, new EventHandler(btMoveUp_Click));
			btMoveDown = AddButton("btMoveDown", ProjectManagerRes.DeployOrderForm_btMoveDownText, 36, new EventHandler(btMoveDown_Click));
			btDuplicate = AddButton("btDuplicate", ProjectManagerRes.DeployOrderForm_btDuplicateText, 72, new EventHandler(btDuplicate_Click));
			btSelectAll = AddButton("btSelectAll", ProjectManagerRes.DeployOrderForm_btSelectAllText, 108, new EventHandler(btSelectAll_Click));
			btDeselectAll = AddButton("btDeselectAll", ProjectManagerRes.DeployOrderForm_btDeselectAllText, 136, new EventHandler(btSelectAll_Click));
			btDefaultOrder = AddButton("btDefaultOrder", ProjectManagerRes.DeployOrderForm_btDefaultOrderText, 172, new EventHandler(btDefaultOrder_Click));
			btOk = AddButton("btOk", ProjectManagerRes.DeployOrderForm_btOkText, 208, null);
			btOk.DialogResult = DialogResult.OK;
			btCancel = AddButton("btCancel", ProjectManagerRes.DeployOrderForm_btCancelText, 236, null);
			btCancel.DialogResult = DialogResult.Cancel;

			AcceptButton = btOk;
			CancelButton = btCancel;
			ClientSize = new System.Drawing.Size(496, 272);
			HelpButton = true;
			Name = "DeployOrderForm";
			Text = ProjectManagerRes.DeployOrderForm_Text;
		}

		private Button AddButton(string name, string text, int top, EventHandler click)
		{
			Button button = new Button();
			button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			button.FlatStyle = FlatStyle.System;
			button.SetBounds(392, top, 96, 24);
			button.Name = name;
			button.Text = text;
			if (click != null)
				button.Click += click;
			Controls.Add(button);
			return button;
		}

		private ListViewItem Selected
		{
			get { return lvFiles.SelectedItems.Count > 0 ? lvFiles.SelectedItems[0] : null; }
		}

		private void Move(int delta)
		{
			ListViewItem item = Selected;
			if (item == null)
				return;
			int index = item.Index + delta;
			if (index < 0 || index >= lvFiles.Items.Count)
				return;
			lvFiles.Items.Remove(item);
			lvFiles.Items.Insert(index, item);
			item.Selected = true;
			item.EnsureVisible();
		}

		private void btMoveUp_Click(object sender, EventArgs e)
		{
			Move(-1);
		}

		private void btMoveDown_Click(object sender, EventArgs e)
		{
			Move(1);
		}

		private void btDuplicate_Click(object sender, EventArgs e)
		{
			ListViewItem item = Selected;
			if (item != null)
				lvFiles.Items.Insert(item.Index + 1, (ListViewItem)item.Clone());
		}

		private void miDelete_Click(object sender, EventArgs e)
		{
			if (Selected != null)
				lvFiles.Items.Remove(Selected);
		}

		private void btSelectAll_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in lvFiles.Items)
				item.Checked = sender == btSelectAll;
		}

		private void btDefaultOrder_Click(object sender, EventArgs e)
		{
			Fill(project.GetDefaultOrder());
		}

		private ListView lvFiles;
		private Button btMoveUp;
		private Button btMoveDown;
		private Button btDuplicate;
		private Button btSelectAll;
		private Button btDeselectAll;
		private Button btDefaultOrder;
		private Button btOk;
		private Button btCancel;
	}
}
