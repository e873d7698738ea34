using System;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace JallaRel.DbTools.Controls
{
	/// <summary>
	/// Edits a list of strings (the values of an ENUM or SET column) on a copy; the list given is
	/// rewritten only when OK is clicked. With unique set, a value already listed is not taken again.
	/// </summary>
	public class StringsEditorForm : ListEditorForm
	{
		private TextBox edValue;
		private StringCollection values;
		private bool unique;

		public StringsEditorForm(StringCollection values, bool unique)
		{
			this.values = values;
			this.unique = unique;
			edValue = new TextBox();
			edValue.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			edValue.Location = new System.Drawing.Point(8, 176);
			edValue.Name = "edValue";
			edValue.Size = new System.Drawing.Size(296, 20);
			edValue.TabIndex = 1;
			Controls.Add(edValue);
			btReplace.Location = new System.Drawing.Point(68, 219);
			btAdd.Location = new System.Drawing.Point(148, 219);
			btDelete.Location = new System.Drawing.Point(228, 219);
			btOK.Location = new System.Drawing.Point(68, 251);
			btCancel.Location = new System.Drawing.Point(148, 251);
			btHelp.Location = new System.Drawing.Point(228, 251);
			ClientSize = new System.Drawing.Size(312, 285);
			foreach (string value in values)
				lbxValues.Items.Add(value);
			lbxValues.SelectedIndexChanged += delegate { if (lbxValues.SelectedItem != null) edValue.Text = (string)lbxValues.SelectedItem; UpdateButtons(); };
			edValue.TextChanged += delegate { UpdateButtons(); };
			btAdd.Click += delegate { if (CanTake(-1)) lbxValues.SelectedIndex = lbxValues.Items.Add(edValue.Text); };
			btReplace.Click += delegate { if (CanTake(lbxValues.SelectedIndex)) lbxValues.Items[lbxValues.SelectedIndex] = edValue.Text; };
			btDelete.Click += delegate
			{
				int index = lbxValues.SelectedIndex;
				lbxValues.Items.RemoveAt(index);
				if (index >= lbxValues.Items.Count)
					index--;
				lbxValues.SelectedIndex = index;
				UpdateButtons();
			};
			btOK.Click += delegate
			{
				values.Clear();
				foreach (string value in lbxValues.Items)
					values.Add(value);
			};
			UpdateButtons();
		}

		/// <summary>Whether the typed value may go into the list at the index (-1: added at the end).</summary>
		private bool CanTake(int index)
		{
			int found = lbxValues.Items.IndexOf(edValue.Text);
			return !unique || found < 0 || found == index;
		}

		private void UpdateButtons()
		{
			btReplace.Enabled = lbxValues.SelectedIndex >= 0;
			btDelete.Enabled = lbxValues.SelectedIndex >= 0;
			btAdd.Enabled = CanTake(-1);
		}
	}
}
