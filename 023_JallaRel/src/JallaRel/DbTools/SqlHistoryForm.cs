using System;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	//
	// SqlHistoryForm
	//
	// Lists the statements of a SQL document's history (SqlHistory): the chosen one replaces the
	// document's text (Edit) or is appended to it (Append); entries may be deleted. Written from its
	// caller (SqlDocument's History command). Its texts' keys (SqlHistoryForm_*) stand in 009's
	// UiStrings without values, so the texts below are made from the key names.
	//
	internal class SqlHistoryForm : SizeableDialog
	{
		/// <summary>
		/// The form works on a copy of the history: on Edit or Append the copy, with the chosen entry
		/// as the current one and without the deleted entries, replaces the caller's history; on
		/// Cancel the history stays as it was.
		/// </summary>
		public static EditHistoryResult EditHistory(ref SqlHistory history)
		{
			SqlHistory copy = (SqlHistory)history.Clone();
			using (SqlHistoryForm f = new SqlHistoryForm(copy))
			{
				f.ShowDialog(ServiceManager.MainWindow);
				if (f.result != EditHistoryResult.Cancel)
					history = copy;
				return f.result;
			}
		}

		private SqlHistory history;
		private EditHistoryResult result = EditHistoryResult.Cancel;

		private SqlHistoryForm(SqlHistory history)
		{
			this.history = history;
			InitializeComponent();
			WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
			LayoutInfo = JallaRel.DbTools.Utils.LayoutInfo.Options;
			Fill();
		}

		private void Fill()
		{
			lvHistory.Items.Clear();
			for (int i = 0; i < history.Count; i++)
			{
				SqlHistoryItem entry = history[i];
				lvHistory.Items.Add(new ListViewItem(new string[] { entry.IsWrong ? "Failed" : "Succeeded",
					entry.SqlStatement.Replace("\r", " ").Replace("\n", " "), entry.ExecutionTimes.ToString(), entry.TimeStamp }));
			}
			if (lvHistory.Items.Count > 0)
				lvHistory.Items[0].Selected = true;
			btEdit.Enabled = btAppend.Enabled = lvHistory.Items.Count > 0;
		}

		private void InitializeComponent()
		{
			lvHistory = new ListView();
			lvHistory.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			lvHistory.SetBounds(8, 8, 480, 256);
			lvHistory.View = View.Details;
			lvHistory.FullRowSelect = true;
			lvHistory.HideSelection = false;
			lvHistory.MultiSelect = false;
			lvHistory.Name = "lvHistory";
			lvHistory.Columns.Add("Status", 70);
			lvHistory.Columns.Add("Text", 260);
			lvHistory.Columns.Add("Executed", 60);
			lvHistory.Columns.Add("Timestamp", 120);
			lvHistory.DoubleClick += new EventHandler(btEdit_Click);
			ContextMenu menu = new ContextMenu();
			menu.MenuItems.Add("Edit", new EventHandler(btEdit_Click));
			menu.MenuItems.Add("Copy", new EventHandler(miCopy_Click));
			menu.MenuItems.Add("Delete", new EventHandler(miDelete_Click));
			menu.MenuItems.Add("Clear", new EventHandler(miClear_Click));
			lvHistory.ContextMenu = menu;

			btEdit = AddButton("btEdit", "Edit", 232, new EventHandler(btEdit_Click));
			btAppend = AddButton("btAppend", "Append", 320, new EventHandler(btAppend_Click));
			btCancel = AddButton("btCancel", "Cancel", 408, null);
			btCancel.DialogResult = DialogResult.Cancel;

			Controls.Add(lvHistory);
			CancelButton = btCancel;
			ClientSize = new System.Drawing.Size(496, 304);
			HelpButton = true;
			Name = "SqlHistoryForm";
			Text = "SQL History";
		}

		private Button AddButton(string name, string text, int left, EventHandler click)
		{
			Button button = new Button();
			button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			button.FlatStyle = FlatStyle.System;
			button.SetBounds(left, 272, 80, 24);
			button.Name = name;
			button.Text = text;
			if (click != null)
				button.Click += click;
			Controls.Add(button);
			return button;
		}

		private void Choose(EditHistoryResult choice)
		{
			if (lvHistory.SelectedIndices.Count == 0)
				return;
			history.EditItem(lvHistory.SelectedIndices[0]);
			result = choice;
			DialogResult = DialogResult.OK;
		}

		private void btEdit_Click(object sender, EventArgs e)
		{
			Choose(EditHistoryResult.Replace);
		}

		private void btAppend_Click(object sender, EventArgs e)
		{
			Choose(EditHistoryResult.Append);
		}

		private void miCopy_Click(object sender, EventArgs e)
		{
			if (lvHistory.SelectedIndices.Count > 0)
				Clipboard.SetText(history[lvHistory.SelectedIndices[0]].SqlStatement);
		}

		private void miDelete_Click(object sender, EventArgs e)
		{
			if (lvHistory.SelectedIndices.Count > 0)
			{
				history.RemoveAt(lvHistory.SelectedIndices[0]);
				Fill();
			}
		}

		private void miClear_Click(object sender, EventArgs e)
		{
			while (history.Count > 0)
				history.RemoveAt(0);
			Fill();
		}

		private ListView lvHistory;
		private Button btEdit;
		private Button btAppend;
		private Button btCancel;
	}
}
