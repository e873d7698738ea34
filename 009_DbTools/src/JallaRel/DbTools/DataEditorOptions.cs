using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace JallaRel.DbTools
{
	// Written from their callers (028's DataEditorGeneralOptionsPage and DataEditorColorsOptionsPage, the Data Editor
	// pages of Tools > Options): each edits the data view's settings that the option service keeps.

	/// <summary>The data view's defaults: the modes a new data view starts in and its page length.</summary>
	internal class DataEditorGeneralOptions : BaseOptionsControl
	{
		private static readonly string[] flags = { "ShowDataView", "ActivateDataWindow", "DefaultPaginalMode",
			"DefaultAutoSearchMode", "DefaultCachedUpdates", "DefaultCardViewMode", "BestFitColumns" };
		private readonly NumericUpDown edPageLength = new NumericUpDown();

		public DataEditorGeneralOptions()
		{
			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Fill;
			panel.FlowDirection = FlowDirection.TopDown;
			foreach (string flag in flags)
			{
				CheckBox check = new CheckBox();
				check.Name = "chk" + flag;
				check.Text = OptionTexts.Get(flag);
				check.AutoSize = true;
				panel.Controls.Add(check);
			}
			Label label = new Label();
			label.Text = OptionTexts.Get("DefaultPageLength");
			label.AutoSize = true;
			edPageLength.Name = "edDefaultPageLength";
			edPageLength.Minimum = 1;
			edPageLength.Maximum = int.MaxValue;
			panel.Controls.Add(label);
			panel.Controls.Add(edPageLength);
			Controls.Add(panel);
			id = "DataEditorGeneral";
		}

		public override void LoadToControls()
		{
			foreach (string flag in flags)
				((CheckBox)Controls[0].Controls["chk" + flag]).Checked = (bool)ServiceManager.Options.GetValue(flag);
			edPageLength.Value = Math.Max(1, (int)ServiceManager.Options.GetValue("DefaultPageLength"));
		}

		public override void ApplyChanges()
		{
			foreach (string flag in flags)
				ServiceManager.Options.SetValue(flag, ((CheckBox)Controls[0].Controls["chk" + flag]).Checked);
			ServiceManager.Options.SetValue("DefaultPageLength", (int)edPageLength.Value);
		}
	}

	/// <summary>
	/// The data grid's row colours: a back and a fore colour for each kind of row, edited in a copy until
	/// ApplyChanges stores them.
	/// </summary>
	internal class DataEditorColorsOptions : BaseOptionsControl
	{
		private static readonly string[] rows = { "EvenRow", "OddRow", "FocusedRow", "FocusedCell", "SelectedRow", "InactiveRow" };
		private readonly Color[] colors = new Color[rows.Length * 2];
		private readonly ComboBox edStyle = new ComboBox();
		private readonly ColorEdit edBackColor = new ColorEdit(), edForeColor = new ColorEdit();
		private readonly Label lbSample = new Label();
		private bool updating;

		public DataEditorColorsOptions()
		{
			edStyle.Name = "edStyle";
			edStyle.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (string row in rows)
				edStyle.Items.Add(OptionTexts.Get(row));
			edBackColor.Name = "edBackColor";
			edForeColor.Name = "edForeColor";
			lbSample.Text = OptionTexts.Get("SampleText");
			lbSample.AutoSize = true;
			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Fill;
			panel.FlowDirection = FlowDirection.TopDown;
			panel.Controls.AddRange(new Control[] { edStyle, edBackColor, edForeColor, lbSample });
			Controls.Add(panel);
			edStyle.SelectedIndexChanged += delegate { ShowColors(); };
			edBackColor.ColorChanged += delegate { StoreColor(0, edBackColor.Color); };
			edForeColor.ColorChanged += delegate { StoreColor(1, edForeColor.Color); };
			id = "DataEditorColors";
		}

		public override void LoadToControls()
		{
			for (int i = 0; i < rows.Length; i++)
			{
				colors[2 * i] = (Color)ServiceManager.Options.GetValue(rows[i] + "BackColor");
				colors[2 * i + 1] = (Color)ServiceManager.Options.GetValue(rows[i] + "ForeColor");
			}
			edStyle.SelectedIndex = 0;
			ShowColors();
		}

		public override void ApplyChanges()
		{
			for (int i = 0; i < rows.Length; i++)
			{
				ServiceManager.Options.SetValue(rows[i] + "BackColor", colors[2 * i]);
				ServiceManager.Options.SetValue(rows[i] + "ForeColor", colors[2 * i + 1]);
			}
		}

		private void ShowColors()
		{
			int row = Math.Max(edStyle.SelectedIndex, 0);
			updating = true;
			edBackColor.Color = colors[2 * row];
			edForeColor.Color = colors[2 * row + 1];
			updating = false;
			lbSample.BackColor = colors[2 * row];
			lbSample.ForeColor = colors[2 * row + 1];
		}

		private void StoreColor(int part, Color color)
		{
			if (updating || edStyle.SelectedIndex < 0)
				return;
			colors[2 * edStyle.SelectedIndex + part] = color;
			ShowColors();
		}
	}
}
