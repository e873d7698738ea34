/*
 * Shows a modal dialog where the user reorders columns by drag and drop and picks the visible ones
 * with check boxes. The constructor fills the list from the caller's order collection, checks
 * names found in the visible collection, and then shows itself before returning. A click with no
 * drag toggles an item's check, and a drop moves the item while keeping its check state. Only OK
 * writes back, by clearing and refilling both caller collections in place, so Cancel leaves them
 * as they were.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools
{
	internal class FormCustomizeColumns : SizeableDialog
	{
		/// <summary>
		/// List entry that shows the text the handler returns for a column key, while Name keeps
		/// the raw key that is written back on OK.
		/// </summary>
		internal class ColumnItemText
		{
			string name = string.Empty;
			ColumnNameHandler m_columnNameHandler;

			public ColumnItemText(string name, ColumnNameHandler columnNameHandler)
			{
				this.name = name;
				m_columnNameHandler = columnNameHandler;
			}

			public string Name
			{
				get { return name; }
			}

			public override string ToString()
			{
				return m_columnNameHandler(name);
			}
		}

		CheckedListBox chkColumns;
		Button btOk;
		Button btCancel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		StringCollection m_columnsOrder;
		StringCollection m_columnsVisible;
		int _sourceIndex = -1;
		bool _dragging = false;

		private FormCustomizeColumns()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			ApplyResources();
		}
		/// <summary>
		/// The dialog runs modally inside the constructor, so the caller reads the result from its
		/// own collections once construction returns.
		/// </summary>
		public FormCustomizeColumns(StringCollection columnsOrder, StringCollection columnsVisible, ColumnNameHandler columnNameHandler)
			: this()
		{
			m_columnsOrder = columnsOrder;
			m_columnsVisible = columnsVisible;
			foreach (string f in columnsOrder)
			{
				chkColumns.Items.Add(new ColumnItemText(f, columnNameHandler));
				// The item just added is the last one, so Count - 1 is its index.
				chkColumns.SetItemChecked(chkColumns.Items.Count - 1, SessionManager.ContainsColumn(columnsVisible, f));
			}
			base.ShowDialog();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.chkColumns = new System.Windows.Forms.CheckedListBox();
			this.btOk = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// chkColumns
			// 
			this.chkColumns.AllowDrop = true;
			this.chkColumns.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.chkColumns.CheckOnClick = false;
			this.chkColumns.Location = new System.Drawing.Point(8, 8);
			this.chkColumns.Name = "chkColumns";
			this.chkColumns.Size = new System.Drawing.Size(302, 214);
			this.chkColumns.TabIndex = 0;
			this.chkColumns.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chkColumns_MouseDown);
			this.chkColumns.DragOver += new System.Windows.Forms.DragEventHandler(this.chkColumns_DragOver);
			this.chkColumns.DragDrop += new System.Windows.Forms.DragEventHandler(this.chkColumns_DragDrop);
			// 
			// btOk
			// 
			this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOk.Location = new System.Drawing.Point(156, 232);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(75, 25);
			this.btOk.TabIndex = 1;
			this.btOk.Click += new System.EventHandler(this.btOk_Click);
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(236, 232);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 25);
			this.btCancel.TabIndex = 2;
			// 
			// FormCustomizeColumns
			// 
			this.AcceptButton = this.btOk;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(320, 266);
			this.ControlBox = false;
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOk);
			this.Controls.Add(this.chkColumns);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "FormCustomizeColumns";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);

		}

		private void ApplyResources()
		{
			this.btOk.Text = CommonRes.FormCustomizeColumns_btOkText;
			this.btCancel.Text = CommonRes.FormCustomizeColumns_btCancelText;
			this.Text = CommonRes.FormCustomizeColumns_Text;
		}


		private void chkColumns_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A double click is ignored here, so the second click neither starts a drag nor
			// toggles the check back.
			if (e.Clicks > 1)
				return;

			// IndexFromPoint gives -1 when the press lands below the last item, and then nothing
			// happens.
			_sourceIndex = chkColumns.IndexFromPoint(new Point(e.X, e.Y));

			if (_sourceIndex != -1)
			{
				try
				{
					_dragging = false;
					object item = chkColumns.SelectedItem;
					if (item != null)
					{
						// DoDragDrop blocks until the drag ends, and DragOver sets _dragging while
						// it runs. If no DragOver fired and nothing was dropped, the press counts
						// as a plain click, and the check is toggled by hand because CheckOnClick
						// is false.
						DragDropEffects effect = chkColumns.DoDragDrop(item, DragDropEffects.Move);
						if (!_dragging && effect == DragDropEffects.None)
							chkColumns.SetItemChecked(_sourceIndex, !chkColumns.GetItemChecked(_sourceIndex));
					}
				}
				finally
				{
					// Cleared so that a drop with no drag started from this list is ignored by
					// DragDrop.
					_sourceIndex = -1;
				}
			}
		}

		private void chkColumns_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			_dragging = true;
			Point point = chkColumns.PointToClient(new Point(e.X, e.Y));
			int targetindex = chkColumns.IndexFromPoint(point);
			// Over empty space or over the dragged item itself, the cursor shows no drop.
			e.Effect = (targetindex == -1 || targetindex == _sourceIndex) ? DragDropEffects.None : DragDropEffects.Move;
		}

		private void chkColumns_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = DragDropEffects.None;
			if (_sourceIndex == -1)
			{
				//	nepochopila som este zaciatok operacie, nemusim robit nic
				return;
			}

			Point point = chkColumns.PointToClient(new Point(e.X, e.Y));
			int targetindex = chkColumns.IndexFromPoint(point);
			if (_sourceIndex == targetindex || targetindex == -1 || targetindex == _sourceIndex)
				//	tahaju mimo ListBoxu
				return;

			chkColumns.BeginUpdate();
			try
			{
				object source = chkColumns.Items[_sourceIndex];
				object target = chkColumns.Items[targetindex];
				// The check state is read before removal because removing the item loses its
				// state.
				bool sourceChecked = chkColumns.CheckedItems.IndexOf(source) == -1 ? false : true;
				if (targetindex == chkColumns.Items.Count - 1)
				{
					this.chkColumns.Items.Remove(source);
					this.chkColumns.Items.Add(source);
				}
				else
				{
					// After removal, inserting at targetindex puts the item at that exact index in
					// either direction: A,B,C with source 0 and target 1 gives B,A,C, and source 2
					// with target 0 gives C,A,B.
					this.chkColumns.Items.Remove(source);
					this.chkColumns.Items.Insert(targetindex, source);
				}
				// The check state is restored at the new position, and the moved item becomes
				// selected.
				chkColumns.SetItemChecked(targetindex, sourceChecked);
				chkColumns.SetSelected(targetindex, true);
				e.Effect = DragDropEffects.Move;
			}
			finally
			{
				chkColumns.EndUpdate();
			}
		}

		private void btOk_Click(object sender, System.EventArgs e)
		{
			// The collections are refilled rather than replaced, so the caller's references see
			// the result: all items in list order, then the checked ones in list order.
			m_columnsOrder.Clear();
			m_columnsVisible.Clear();
			foreach (ColumnItemText ci in chkColumns.Items)
			{
				m_columnsOrder.Add(ci.Name);
			}

			foreach (ColumnItemText ci in chkColumns.CheckedItems)
			{
				m_columnsVisible.Add(ci.Name);
			}
		}
	}
}
