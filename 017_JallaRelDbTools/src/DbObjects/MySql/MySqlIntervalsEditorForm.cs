/*
 * Edits a list of MySQL event intervals in a dialog. The constructor copies each interval into the
 * list box as a new MySqlInterval, so edits stay local until btOK_Click clears the passed
 * collection and refills it from the list box. edCustomInterval holds the interval text and format
 * being edited. Selecting a list item loads it into that editor, and Add, Replace and Delete act
 * on the selected item. UpdateUIControls recomputes the button states after each change, and
 * flagChange mutes the selection handler while Replace swaps an item.
 */
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.MySql;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;

#pragma warning disable 1591

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlIntervalsEditorForm : ListEditorForm
	{
		MySqlCustomIntervalControl edCustomInterval;
		MySqlIntervals intervals;
        Container components = null;
		/// <summary>
		/// True only during the item assignment in btReplace_Click.
		/// </summary>
		bool flagChange = false;

		public MySqlIntervalsEditorForm(MySqlIntervals intervals) : base()
		{
			InitializeComponent();
			LoadLanguageResources();

			edCustomInterval.SupportedFormats = MySqlDateTimeFormatsHelper.EventSupportedFormats;

			this.intervals = intervals;
			// Fill table
			foreach (MySqlInterval interval in intervals)
			{
				this.lbxValues.Items.Add(new MySqlInterval(interval.Interval, interval.Format));
			}

			btReplace.Enabled = intervals.Count > 0;
			btDelete.Enabled = btReplace.Enabled;
			if (intervals.Count > 0)
			{
				// This raises lbxValues_SelectedIndexChanged, which loads the first interval into
				// the editor.
				this.lbxValues.SelectedIndex = 0;
			}
			else
			{
				// With no intervals, the editor starts at 1 DAY and takes focus so a first entry
				// can be added directly.
				this.edCustomInterval.Format = MySqlDateTimeFormats.DAY;
				this.edCustomInterval.Interval = "1";
				this.ActiveControl = this.edCustomInterval;
			}
			UpdateUIControls();
			HelpKeyword = HelpKeywords.EventEditorInterval;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose();
			base.Dispose(disposing);
		}
    
		public MySqlIntervals Intervals
		{
			get { return this.intervals; }
		}

		private void UpdateUIControls()
		{
			MySqlInterval interval = null;
			if (this.lbxValues.SelectedItem != null)
			{
				interval = (MySqlInterval) this.lbxValues.SelectedItem;
			}
			btDelete.Enabled = interval != null;
			// Replace needs a selected item and a complete entry that differs from it; e.g.
			// selected 1 DAY with the editor at 1 DAY leaves it disabled, and changing the text to
			// 2 enables it.
			btReplace.Enabled = interval != null && this.edCustomInterval.Interval != string.Empty && 
				edCustomInterval.cbFormat.SelectedIndex != -1 && 
				(interval.Interval != edCustomInterval.Interval || interval.Format != edCustomInterval.Format);
			btAdd.Enabled = this.edCustomInterval.Interval != string.Empty && 
				edCustomInterval.cbFormat.SelectedIndex != -1;
		}


		private void InitializeComponent()
		{
			this.edCustomInterval = new MySqlCustomIntervalControl();
			this.SuspendLayout();
			// 
			// lbxValues
			// 
			this.lbxValues.Enter += new System.EventHandler(this.lbxValues_Enter);
			this.lbxValues.SelectedIndexChanged += new System.EventHandler(this.lbxValues_SelectedIndexChanged);
			// 
			// btAdd
			// 
			this.btAdd.Location = new System.Drawing.Point(148, 219);
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// edCustomInterval
			// 
			this.edCustomInterval.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.edCustomInterval.Location = new System.Drawing.Point(8, 168);
			this.edCustomInterval.Name = "edCustomInterval";
			this.edCustomInterval.Size = new System.Drawing.Size(296, 36);
			this.edCustomInterval.TabIndex = 1;
			this.edCustomInterval.PatternChanged += new System.EventHandler(this.edCustomInterval_PatternChanged);
			// 
			// btReplace
			// 
			this.btReplace.Location = new System.Drawing.Point(68, 219);
			this.btReplace.Click += new System.EventHandler(this.btReplace_Click);
			// 
			// btDelete
			// 
			this.btDelete.Location = new System.Drawing.Point(228, 219);
			this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
			// 
			// btOK
			// 
			this.btOK.Location = new System.Drawing.Point(68, 251);
			this.btOK.Click += new System.EventHandler(this.btOK_Click);

			this.btCancel.Location = new System.Drawing.Point(148, 251);
			this.btHelp.Location = new System.Drawing.Point(228, 251);

			// 
			// MySqlIntervalsEditorForm
			// 
			this.ClientSize = new System.Drawing.Size(312, 285);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.edCustomInterval});
			this.Name = "MySqlIntervalsEditorForm";
			this.ResumeLayout(false);
		}

		private void LoadLanguageResources()
		{
			Text = MySqlObjectEditorsRes.MySqlIntervalsEditorForm_Text;
		}

		private void btOK_Click(object sender, System.EventArgs e)
		{
			// The collection is replaced in list box order; only this handler writes the edits
			// back to it.
			this.intervals.Clear();
			foreach (MySqlInterval interval in this.lbxValues.Items)
			{
				this.intervals.Add(interval);
			}
		}


		private void lbxValues_Enter(object sender, System.EventArgs e)
		{
			// Makes OK the accept button once the list has focus, so Enter confirms the dialog.
			this.AcceptButton = btOK;
		}

		private void lbxValues_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.flagChange)
				return;
			if (this.lbxValues.SelectedItem != null)
			{
				MySqlInterval interval = (MySqlInterval) this.lbxValues.SelectedItem;
				this.edCustomInterval.Interval = interval.Interval;
				this.edCustomInterval.Format = interval.Format;
			}
			else
			{
				this.edCustomInterval.Interval = string.Empty;
				this.edCustomInterval.cbFormat.SelectedIndex = -1;
			}
		}

		private void btAdd_Click(object sender, System.EventArgs e)
		{
			MySqlInterval interval = new MySqlInterval(edCustomInterval.Interval, edCustomInterval.Format);
			// Items.Add returns the new index, and selecting it raises the selection handler
			// before the editor is set to the same values again.
			this.lbxValues.SelectedIndex = this.lbxValues.Items.Add(interval);
			this.edCustomInterval.Interval = interval.Interval;
			this.edCustomInterval.Format = interval.Format;
			UpdateUIControls();
		}

		private void btReplace_Click(object sender, System.EventArgs e)
		{
			if (this.lbxValues.SelectedIndex >= 0)
			{
				MySqlInterval interval = new MySqlInterval(edCustomInterval.Interval, edCustomInterval.Format);
				flagChange = true;
				try
				{
					// The flag makes lbxValues_SelectedIndexChanged return early during the
					// assignment, so no selection event raised here reloads the editor.
					this.lbxValues.Items[this.lbxValues.SelectedIndex] = interval;
				}
				finally
				{
					flagChange = false;
				}
				UpdateUIControls();
			}
		}

		private void btDelete_Click(object sender, System.EventArgs e)
		{
			if (this.lbxValues.SelectedIndex >= 0)
			{
				int index = lbxValues.SelectedIndex;
				this.lbxValues.Items.RemoveAt(index);
				// Keeps a nearby selection: with three items, deleting index 2 selects index 1;
				// deleting the sole item gives -1 and selects nothing.
				if (index >= this.lbxValues.Items.Count)
					index--;
				if (index >= 0)
				{
					this.lbxValues.SelectedIndex = index;
				}
				UpdateUIControls();
			}
		}

		private void edCustomInterval_PatternChanged(object sender, System.EventArgs e)
		{
			UpdateUIControls();
		}
	}
}
