using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using DevExpress.XtraEditors;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Base of the column dialogs: name, type with its length, precision and scale, default
	/// value, nullable, primary and unique flags, and comment of one column. The controls write
	/// to the working copy; OK applies it through the form (DbObjectEditorForm).
	/// </summary>
	public class DbColumnEditorForm : DbObjectEditorForm
	{
		protected Label lbColumnName;
		protected TextBox edColumnName;
		protected Label lbColumnType;
		protected ComboBox cbColumnType;
		protected Label lbLength;
		protected SpinEdit udLength;
		protected Label lbPrecision;
		protected SpinEdit udPrecision;
		protected Label lbScale;
		protected SpinEdit udScale;
		protected Label lbDefaultValue;
		protected TextBox edDefaultValue;
		protected CheckBox chkNullable;
		protected CheckBox chkPrimary;
		protected CheckBox chkUnique;
		protected Label lbComment;
		protected TextBox edComment;

		public DbColumnEditorForm()
		{
			InitializeComponent();
			Text = ResourceStrings.ColumnEditorTitle();
			lbColumnName.Text = ResourceStrings.ColumnNameLabelText();
			lbColumnType.Text = ResourceStrings.ColumnTypeLabelText();
			lbLength.Text = ResourceStrings.ColumnLengthLabelText();
			lbPrecision.Text = ResourceStrings.ColumnPrecisionLabelText();
			lbScale.Text = ResourceStrings.ColumnScaleLabelText();
			lbDefaultValue.Text = ResourceStrings.ColumnDefaultValueLabelText();
			chkNullable.Text = ResourceStrings.ColumnNullableCheckBoxText();
			chkPrimary.Text = ResourceStrings.ColumnPrimaryCheckBoxText();
			chkUnique.Text = ResourceStrings.ColumnUniqueCheckBoxText();
			lbComment.Text = ResourceStrings.ColumnCommentLabelText();
		}

		protected DbColumn LocalColumn
		{
			get { return (DbColumn)localObject; }
		}

		protected override void LoadToControls()
		{
			base.LoadToControls();
			bool wasLoading = loading;
			loading = true;
			edColumnName.Text = LocalColumn.Name;
			cbColumnType.Items.Clear();
			cbColumnType.Items.AddRange(LocalColumn.DataType.GetNames());
			cbColumnType.Text = LocalColumn.DataType;
			SetMinMaxValue();
			udLength.Value = LocalColumn.Length;
			udPrecision.Value = LocalColumn.Precision;
			udScale.Value = LocalColumn.Scale;
			edDefaultValue.Text = LocalColumn.DefaultValue;
			chkNullable.Checked = LocalColumn.Nullable;
			chkPrimary.Checked = LocalColumn.IsPrimary;
			chkUnique.Checked = LocalColumn.IsUnique;
			edComment.Text = LocalColumn.Comment;
			loading = wasLoading;
			UpdateControls();
		}

		/// <summary>Sets the bounds of the length, precision and scale boxes for the column's type.</summary>
		protected virtual void SetMinMaxValue()
		{
			udLength.Properties.MinValue = 0;
			udLength.Properties.MaxValue = int.MaxValue;
			udPrecision.Properties.MinValue = 0;
			udPrecision.Properties.MaxValue = 38;
			udScale.Properties.MinValue = 0;
			udScale.Properties.MaxValue = 38;
		}

		/// <summary>Throws ArgumentException when the default value is no number of a numeric type.</summary>
		protected virtual void ParseNumeric(DbColumnType columnType, string defaultValue)
		{
			if (columnType.IsNumeric && defaultValue.Length > 0)
			{
				double value;
				if (!double.TryParse(defaultValue, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out value))
					throw new ArgumentException();
			}
		}

		protected virtual bool CanCheckNullable()
		{
			return !ReadOnly && !chkPrimary.Checked;
		}

		protected virtual bool CanScale()
		{
			return !ReadOnly && LocalColumn.DataType.IsFloat;
		}

		protected virtual bool CanPrecision()
		{
			return !ReadOnly && LocalColumn.DataType.IsNumeric;
		}

		protected override bool ConfirmApplyChanges()
		{
			if (!base.ConfirmApplyChanges())
				return false;
			try
			{
				ParseNumeric(LocalColumn.DataType, LocalColumn.DefaultValue);
			}
			catch (ArgumentException)
			{
				ServiceManager.Messages.ShowWarning(this, ErrorsRes.ErrorGeneral);
				edDefaultValue.Focus();
				return false;
			}
			return true;
		}

		protected override void UpdateControls()
		{
			base.UpdateControls();
			edColumnName.ReadOnly = ReadOnly;
			cbColumnType.Enabled = !ReadOnly;
			lbLength.Enabled = udLength.Enabled = !ReadOnly && LocalColumn.DataType.IsString;
			lbPrecision.Enabled = udPrecision.Enabled = CanPrecision();
			lbScale.Enabled = udScale.Enabled = CanScale();
			chkNullable.Enabled = CanCheckNullable();
			chkPrimary.Enabled = chkUnique.Enabled = !ReadOnly;
			edDefaultValue.ReadOnly = edComment.ReadOnly = ReadOnly;
		}

		private void OnControlChanged(object sender, EventArgs e)
		{
			if (loading || localObject == null)
				return;
			LocalColumn.Name = edColumnName.Text;
			if (sender == cbColumnType && cbColumnType.Text.Length > 0)
			{
				LocalColumn.DataType.Name = cbColumnType.Text;
				SetMinMaxValue();
			}
			LocalColumn.Length = (int)udLength.Value;
			LocalColumn.Precision = (int)udPrecision.Value;
			LocalColumn.Scale = (int)udScale.Value;
			LocalColumn.DefaultValue = edDefaultValue.Text;
			LocalColumn.IsPrimary = chkPrimary.Checked;
			if (chkPrimary.Checked)
				chkNullable.Checked = false;
			LocalColumn.Nullable = chkNullable.Checked;
			LocalColumn.IsUnique = chkUnique.Checked;
			LocalColumn.Comment = edComment.Text;
			UpdateControls();
		}

		private void InitializeComponent()
		{
			this.lbColumnName = new Label();
			this.edColumnName = new TextBox();
			this.lbColumnType = new Label();
			this.cbColumnType = new ComboBox();
			this.lbLength = new Label();
			this.udLength = new SpinEdit();
			this.lbPrecision = new Label();
			this.udPrecision = new SpinEdit();
			this.lbScale = new Label();
			this.udScale = new SpinEdit();
			this.lbDefaultValue = new Label();
			this.edDefaultValue = new TextBox();
			this.chkNullable = new CheckBox();
			this.chkPrimary = new CheckBox();
			this.chkUnique = new CheckBox();
			this.lbComment = new Label();
			this.edComment = new TextBox();
			Control[] labels = { lbColumnName, lbColumnType, lbLength, lbPrecision, lbScale, lbDefaultValue, lbComment };
			Control[] boxes = { edColumnName, cbColumnType, udLength, udPrecision, udScale, edDefaultValue, edComment };
			for (int i = 0; i < labels.Length; i++)
			{
				labels[i].Location = new Point(8, 12 + i * 28);
				labels[i].AutoSize = true;
				boxes[i].Location = new Point(110, 8 + i * 28);
				boxes[i].Size = new Size(160, 21);
				boxes[i].TabIndex = i;
				boxes[i].TextChanged += new EventHandler(OnControlChanged);
			}
			this.cbColumnType.SelectedIndexChanged += new EventHandler(OnControlChanged);
			CheckBox[] checks = { chkNullable, chkPrimary, chkUnique };
			for (int i = 0; i < checks.Length; i++)
			{
				checks[i].Location = new Point(110 + i * 80, 8 + labels.Length * 28);
				checks[i].AutoSize = true;
				checks[i].FlatStyle = FlatStyle.System;
				checks[i].CheckedChanged += new EventHandler(OnControlChanged);
			}
			this.cbColumnType.DropDownStyle = ComboBoxStyle.DropDown;
			this.Controls.AddRange(labels);
			this.Controls.AddRange(boxes);
			this.Controls.AddRange(checks);
			this.Name = "DbColumnEditorForm";
		}
	}
}
