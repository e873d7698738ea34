/*
 * Lets the user type an interval amount and pick its unit. The unit list is rebuilt from the
 * SupportedFormats flags. Each unit choice swaps the amount editor's regex mask and default value.
 * User edits raise PatternChanged. The property setters and both change handlers share the
 * updatingControls flag, so values set in code neither reset the amount nor raise the event.
 * Because FormatChanged sets the selection without that flag, rebuilding the list counts as a user
 * change.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// Pairs a numeric amount with a unit chosen from SupportedFormats, e.g. "5" with DAY. Raises
	/// PatternChanged whenever either part changes through the UI.
	/// </summary>
	internal class MySqlCustomIntervalControl : ScalableControl
	{
		#region Fields
		private System.ComponentModel.Container components = null;
		private MySqlDateTimeFormats supportedFormats;
		private TextEdit edInterval;
		private Label lbInterval;
		private Label lbFormat;
		/// <summary>
		/// Shared with outside code. Selecting an item here directly, rather than through Format,
		/// runs the selection handler as if the user had chosen it.
		/// </summary>
		public ComboBoxEdit cbFormat;
		/// <summary>
		/// Starts true to match the designer layout, where the labels fill the top 16 pixels and
		/// the editors sit below them.
		/// </summary>
		private bool showHeaders = true;
		#endregion

		#region Events
		/// <summary>
		/// Raised through OnPatternChanged after a user edit of the amount or unit. Also raised
		/// when the unit list is rebuilt or ClearEditor runs.
		/// </summary>
		public event EventHandler PatternChanged;
		#endregion

		#region Private types
		/// <summary>
		/// While true, the text handler returns early and the selection handler only applies the
		/// unit's mask. Programmatic updates therefore neither reset the amount nor raise PatternChanged.
		/// </summary>
		private bool updatingControls = false;
		#endregion

		#region Construction
		public MySqlCustomIntervalControl()
		{
			InitializeComponent();
			InitializeCaptions();
			// Assigned to the field rather than the property, so the explicit FormatChanged call
			// below always fills the list, whatever the property's change check would decide.
			supportedFormats = MySqlDateTimeFormats.All;
			// Selects the first supported unit. If its mask differs from the designer mask, the
			// handler replaces the designer's "0" with that unit's default. If the mask is the
			// same, "0" stays.
			FormatChanged();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
				components.Dispose();
			base.Dispose( disposing );
		}

		#endregion

		#region Properties
		/// <summary>
		/// Flag set of units offered in the combo. A different value rebuilds the list, reselects
		/// the first item and raises PatternChanged.
		/// </summary>
		public MySqlDateTimeFormats SupportedFormats
		{
			get { return supportedFormats; }
			set
			{
				if(supportedFormats != value)
				{
					supportedFormats = value;
					FormatChanged();
				}
			}
		}

		/// <summary>
		/// Raw text of the amount editor, such as "1 1:0:0" for DAY_SECOND. Setting it does not
		/// raise PatternChanged.
		/// </summary>
		public string Interval
		{
			get { return (string)edInterval.EditValue; }
			set
			{
				if((string)edInterval.EditValue != value)
				{
					updatingControls = true;
					try
					{
						edInterval.EditValue = value;
					}
					finally
					{
						updatingControls = false;
					}
				}
			}
		}

		public MySqlDateTimeFormats Format
		{
			get { return (MySqlDateTimeFormats)cbFormat.SelectedItem; }
			set 
			{ 
				// The flag makes the selection handler apply only the unit's mask. The current
				// amount is kept as it is, and no PatternChanged is raised.
				updatingControls = true;
				try
				{
					cbFormat.SelectedItem = value;
				}
				finally
				{
					updatingControls = false;
				}
			}
		}

		/// <summary>
		/// Amount and unit name joined by a space, e.g. " 5 " with DAY gives "5 DAY". With no unit
		/// selected, only the trimmed amount is returned.
		/// </summary>
		public string DateTime
		{
			get
			{
				if(cbFormat.SelectedItem != null)
				{
					return ((string)edInterval.EditValue).Trim() + " " + 
						cbFormat.SelectedItem.ToString();
				}
				else
				{
					return ((string)edInterval.EditValue).Trim();
				}

			}
		}

		/// <summary>
		/// Sets the amount to "1" and selects DAY without the flag. The text change raises
		/// PatternChanged, and the selection raises it again. If DAY's mask differs from the
		/// current one, the amount is reset to DAY's default "1".
		/// </summary>
		public void ClearEditor()
		{
			edInterval.EditValue = "1";
			cbFormat.SelectedItem = MySqlDateTimeFormats.DAY;
		}
		#endregion

		#region Public members

		/// <summary>
		/// Hiding the labels moves both editors to the top. Showing them moves the editors back to
		/// 16 and grows the control to at least 36 pixels, so the editors stay visible. Hiding does
		/// not shrink the control.
		/// </summary>
		public bool ShowHeaders
		{
			get { return showHeaders; }
			set
			{
				if(showHeaders != value)
				{
					showHeaders = value;
					lbInterval.Visible = lbFormat.Visible = showHeaders;

					if(showHeaders)
					{
						edInterval.Top = cbFormat.Top = 16;
						if(Height < 36)
							Height = 36;
					}
					else
					{
						edInterval.Top = cbFormat.Top = 0;
					}
				}
			}
		}
		#endregion

		#region Protected members
		/// <summary>
		/// Splits the width into two halves with an 8 pixel gap. For example, a width of 208 gives
		/// halfWidth 104, editors 100 wide, and the combo and its label at x 108, which matches the
		/// designer layout.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			// Skips layout until InitializeComponent has created the editors.
			if(edInterval != null)
			{
				int halfWidth = Width /2;
				edInterval.Width = cbFormat.Width = halfWidth - 4;

				cbFormat.Left = lbFormat.Left = halfWidth + 4;
			}
		}

		protected void OnPatternChanged()
		{
			if(PatternChanged != null)
				PatternChanged(this, EventArgs.Empty);
		}
		#endregion

		#region Private members
		/// <summary>
		/// Adds units in a fixed order: single units first, then compound ones. A unit is listed
		/// only when every bit of its value is set in supportedFormats.
		/// </summary>
		private void FormatChanged()
		{
			// update dateTimeFormats combo
			cbFormat.Properties.Items.Clear();
			if((supportedFormats & MySqlDateTimeFormats.MICROSECOND) == MySqlDateTimeFormats.MICROSECOND)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.MICROSECOND);

			if((supportedFormats & MySqlDateTimeFormats.SECOND) == MySqlDateTimeFormats.SECOND)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.SECOND);

			if((supportedFormats & MySqlDateTimeFormats.MINUTE) == MySqlDateTimeFormats.MINUTE)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.MINUTE);

			if((supportedFormats & MySqlDateTimeFormats.HOUR) == MySqlDateTimeFormats.HOUR)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.HOUR);

			if((supportedFormats & MySqlDateTimeFormats.DAY) == MySqlDateTimeFormats.DAY)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.DAY);

			if((supportedFormats & MySqlDateTimeFormats.WEEK) == MySqlDateTimeFormats.WEEK)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.WEEK);

			if((supportedFormats & MySqlDateTimeFormats.MONTH) == MySqlDateTimeFormats.MONTH)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.MONTH);

			if((supportedFormats & MySqlDateTimeFormats.QUARTER) == MySqlDateTimeFormats.QUARTER)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.QUARTER);

			if((supportedFormats & MySqlDateTimeFormats.YEAR) == MySqlDateTimeFormats.YEAR)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.YEAR);

			if((supportedFormats & MySqlDateTimeFormats.SECOND_MICROSECOND) == MySqlDateTimeFormats.SECOND_MICROSECOND)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.SECOND_MICROSECOND);

			if((supportedFormats & MySqlDateTimeFormats.MINUTE_MICROSECOND) == MySqlDateTimeFormats.MINUTE_MICROSECOND)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.MINUTE_MICROSECOND);

			if((supportedFormats & MySqlDateTimeFormats.MINUTE_SECOND) == MySqlDateTimeFormats.MINUTE_SECOND)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.MINUTE_SECOND);

			if((supportedFormats & MySqlDateTimeFormats.HOUR_MICROSECOND) == MySqlDateTimeFormats.HOUR_MICROSECOND)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.HOUR_MICROSECOND);

			if((supportedFormats & MySqlDateTimeFormats.HOUR_SECOND) == MySqlDateTimeFormats.HOUR_SECOND)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.HOUR_SECOND);

			if((supportedFormats & MySqlDateTimeFormats.HOUR_MINUTE) == MySqlDateTimeFormats.HOUR_MINUTE)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.HOUR_MINUTE);

			if((supportedFormats & MySqlDateTimeFormats.DAY_MICROSECOND) == MySqlDateTimeFormats.DAY_MICROSECOND)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.DAY_MICROSECOND);

			if((supportedFormats & MySqlDateTimeFormats.DAY_SECOND) == MySqlDateTimeFormats.DAY_SECOND)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.DAY_SECOND);

			if((supportedFormats & MySqlDateTimeFormats.DAY_MINUTE) == MySqlDateTimeFormats.DAY_MINUTE)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.DAY_MINUTE);

			if((supportedFormats & MySqlDateTimeFormats.DAY_HOUR) == MySqlDateTimeFormats.DAY_HOUR)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.DAY_HOUR);

			if((supportedFormats & MySqlDateTimeFormats.YEAR_MONTH) == MySqlDateTimeFormats.YEAR_MONTH)
				cbFormat.Properties.Items.Add(MySqlDateTimeFormats.YEAR_MONTH);

			// With no units listed, the combo is disabled and no selection is made.
			if(cbFormat.Properties.Items.Count > 0)
			{
				cbFormat.Enabled = true;
				cbFormat.SelectedItem = cbFormat.Properties.Items[0];
			}
			else
			{
				cbFormat.Enabled = false;
			}
		}

		/// <summary>
		/// Designer setup. The amount starts as "0" under a 1 to 16 digit regex mask. The combo's
		/// text editing is disabled, so only listed units can be chosen.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbFormat = new DevExpress.XtraEditors.ComboBoxEdit();
			this.edInterval = new DevExpress.XtraEditors.TextEdit();
			this.lbInterval = new System.Windows.Forms.Label();
			this.lbFormat = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.cbFormat.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edInterval.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// cbFormat
			// 
			this.cbFormat.EditValue = "";
			this.cbFormat.Location = new System.Drawing.Point(108, 16);
			this.cbFormat.Name = "cbFormat";
			this.cbFormat.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.cbFormat.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											 new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbFormat.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.cbFormat.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.cbFormat.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbFormat.TabIndex = 3;
			this.cbFormat.SelectedIndexChanged += new System.EventHandler(this.OnCbFormatSelectedIndexChanged);
			// 
			// edInterval
			// 
			this.edInterval.EditValue = "0";
			this.edInterval.Location = new System.Drawing.Point(0, 16);
			this.edInterval.Name = "edInterval";
			this.edInterval.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.edInterval.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.edInterval.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.edInterval.Properties.Mask.EditMask = "\\d{1,16}";
			this.edInterval.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.edInterval.TabIndex = 1;
			this.edInterval.TextChanged += new System.EventHandler(this.OnEdIntervalTextChanged);
			// 
			// lbInterval
			// 
			this.lbInterval.AutoSize = true;
			this.lbInterval.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbInterval.Location = new System.Drawing.Point(0, 0);
			this.lbInterval.Name = "lbInterval";
			this.lbInterval.Size = new System.Drawing.Size(45, 16);
			this.lbInterval.TabIndex = 0;
			// 
			// lbFormat
			// 
			this.lbFormat.AutoSize = true;
			this.lbFormat.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbFormat.Location = new System.Drawing.Point(112, 0);
			this.lbFormat.Name = "lbFormat";
			this.lbFormat.Size = new System.Drawing.Size(43, 16);
			this.lbFormat.TabIndex = 2;
			// 
			// MySqlCustomIntervalControl
			// 
			this.Controls.Add(this.edInterval);
			this.Controls.Add(this.cbFormat);
			this.Controls.Add(this.lbFormat);
			this.Controls.Add(this.lbInterval);
			this.Name = "MySqlCustomIntervalControl";
			this.ScaleControls = false;
			this.Size = new System.Drawing.Size(208, 36);
			((System.ComponentModel.ISupportInitialize)(this.cbFormat.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edInterval.Properties)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Label captions come from the resource class, not from the designer.
		/// </summary>
		private void InitializeCaptions()
		{
			lbInterval.Text = MySqlObjectEditorsRes.MySqlCustomIntervalControl_lbIntervalText;
			lbFormat.Text = MySqlObjectEditorsRes.MySqlCustomIntervalControl_lbFormatText;
		}
		#endregion

		/// <summary>
		/// Maps the selected unit to an amount mask and a default amount. For example, DAY_SECOND
		/// gives digits, a space, then three colon-separated groups, with default "1 1:0:0". No
		/// selection, or a unit not listed here, disables the amount editor.
		/// </summary>
		private void OnCbFormatSelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Read before this handler sets the flag itself below. It records whether the change
			// came through the Format setter.
			bool keepAmount = updatingControls;

			bool enableControl = true;
			string editMask = @"\d{1,16}";
			string defValue = "1";

			if(cbFormat.SelectedItem != null)
			{
				switch((MySqlDateTimeFormats)cbFormat.SelectedItem)
				{
					case MySqlDateTimeFormats.MICROSECOND:
					case MySqlDateTimeFormats.SECOND:
					case MySqlDateTimeFormats.MINUTE:
					case MySqlDateTimeFormats.HOUR:
					case MySqlDateTimeFormats.DAY:
					case MySqlDateTimeFormats.WEEK:
					case MySqlDateTimeFormats.MONTH:
					case MySqlDateTimeFormats.QUARTER:
					case MySqlDateTimeFormats.YEAR:
					{
						editMask = @"\d{1,16}";
						defValue = "1";
						break;
					}
					case MySqlDateTimeFormats.SECOND_MICROSECOND:
					case MySqlDateTimeFormats.MINUTE_MICROSECOND:
					case MySqlDateTimeFormats.HOUR_MICROSECOND:
					case MySqlDateTimeFormats.DAY_MICROSECOND:
					{
						editMask = @"\d{1,16}\.\d{1,16}";
						defValue = "1.0";
						break;
					}
					case MySqlDateTimeFormats.MINUTE_SECOND:
					case MySqlDateTimeFormats.HOUR_MINUTE:
					{
						editMask = @"\d{1,16}\:\d{1,16}";
						defValue = "1:0";
						break;
					}
					case MySqlDateTimeFormats.HOUR_SECOND:
					{
						editMask = @"\d{1,16}\:\d{1,16}\:\d{1,16}";
						defValue = "1:0:0";
						break;
					}
					case MySqlDateTimeFormats.DAY_SECOND:
					{
						editMask = @"\d{1,16}\ \d{1,16}\:\d{1,16}\:\d{1,16}";
						defValue = "1 1:0:0";
						break;
					}
					case MySqlDateTimeFormats.DAY_MINUTE:
					{
						editMask = @"\d{1,16}\ \d{1,16}\:\d{1,16}";
						defValue = "1 1:0";
						break;
					}
					case MySqlDateTimeFormats.DAY_HOUR:
					{
						editMask = @"\d{1,16}\ \d{1,16}";
						defValue = "1 0";
						break;
					}
					case MySqlDateTimeFormats.YEAR_MONTH:
					{
						editMask = @"\d{1,16}\-\d{1,16}";
						defValue = "1-0";
						break;
					}
					default:
					{
						enableControl = false;
						defValue = string.Empty;
						break;
					}
				}
			}
			else
			{
				enableControl = false;
			}

			// The amount is replaced only when the mask actually changes. Switching from SECOND to
			// DAY, which share a mask, keeps the typed amount. The flag stops the text handler
			// from raising a second PatternChanged.
			if(edInterval.Properties.Mask.EditMask != editMask)
			{
				edInterval.Properties.Mask.EditMask = editMask;
				updatingControls = true;
				try
				{
					if(!keepAmount)
						edInterval.EditValue = defValue;
				}
				finally
				{
					updatingControls = false;
				}
			}

			// The enabled state is refreshed on every selection. PatternChanged is raised for
			// non-programmatic changes even when the mask stayed the same.
			edInterval.Enabled = enableControl;
			if(!keepAmount)
				OnPatternChanged();
		}

		/// <summary>
		/// Each user edit of the amount raises PatternChanged. Edits made while the flag is set are
		/// ignored.
		/// </summary>
		private void OnEdIntervalTextChanged(object sender, System.EventArgs e)
		{
			if(updatingControls)
				return;

			OnPatternChanged();
		}
	}
}
