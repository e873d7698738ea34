/*
 * Edits a list of OracleParameter objects by extending ParameterEditor with a length field, an
 * object type name combo box and an all-types check box inside the base details group.
 * ParameterDbTypeChanged is the central routine: it recomputes which controls are enabled for the
 * chosen Oracle type and direction, and writes NumericLength and ObjectTypeName back to the
 * selected parameter. The IsUpdating flag is set while controls are filled from a parameter. It
 * keeps event handlers from writing those programmatic values back or marking the editor modified.
 * The list of type names is read from sys.all_types on the first drop-down.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Xml;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.Oracle;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using DevExpress.XtraEditors;

internal class OracleParametersControl : ParameterEditor
{
	private System.Windows.Forms.Label lbLength;
	private DevExpress.XtraEditors.TextEdit edLength;
	private System.Windows.Forms.CheckBox cbAllTypes;
	private System.Windows.Forms.ComboBox cbObjectTypeName;
	private System.Windows.Forms.Label lbObjectTypeName;
	private System.ComponentModel.IContainer components;
	/// <summary>
	/// Set once any type-list query throws. After that, the drop-down never tries to load again for
	/// this control.
	/// </summary>
	private bool fSynonymLoadErrorOccurred = false;

	public OracleParametersControl() : base()
	{
		InitializeComponent();
		InitializeResCaptions();
		WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
		AllowAddRemove = true;
	}

	protected override void Dispose( bool disposing )
	{
		if(disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}

	#region Auto-generated code
	/// <summary>
	/// Places the Oracle-specific controls inside the base DetailsGroup and moves base controls to
	/// fit. The length edit accepts up to ten digits through a regex mask, so it may be empty but
	/// never holds a sign or letters. Leaving it runs HandleNumericControlLeave.
	/// </summary>
	private void InitializeComponent()
	{
		this.lbLength						= new System.Windows.Forms.Label();
		this.edLength						= new DevExpress.XtraEditors.TextEdit();
		this.lbObjectTypeName				= new System.Windows.Forms.Label();
		this.cbAllTypes						= new System.Windows.Forms.CheckBox();
		this.cbObjectTypeName				= new System.Windows.Forms.ComboBox();
		
		this.DetailsGroup.SuspendLayout();
		this.SuspendLayout();

		this.DetailsGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.cbObjectTypeName, this.cbAllTypes, this.edLength, this.lbLength, this.lbObjectTypeName});

		this.SizeLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
		this.SizeLabel.Location = new System.Drawing.Point(8, 130);
		
		this.SizeEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.SizeEdit.Location = new System.Drawing.Point(8, 146);
		this.SizeEdit.Size = new System.Drawing.Size(136, 21);
		
		this.NullCheckBox.Location = new System.Drawing.Point(8, 103);
		this.ValueLabel.Location = new System.Drawing.Point(8, 62);
		this.ValueTextBox.Location = new System.Drawing.Point(8, 78);
		this.ValueButton.Location = new System.Drawing.Point(240, 78);
	
		this.lbLength.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		this.lbLength.AutoSize = true;
		this.lbLength.Location = new System.Drawing.Point(152, 130);
		this.lbLength.Name = "lbLength";
		this.lbLength.Size = new System.Drawing.Size(69, 14);
		this.lbLength.TabIndex = 11;

		this.edLength.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		this.edLength.Location = new System.Drawing.Point(152, 146);
		this.edLength.Name = "edLength";
		this.edLength.Size = new System.Drawing.Size(110, 21);
		this.edLength.TabIndex = 12;
		this.edLength.Text = "";
		this.edLength.Properties.Mask.EditMask	  = @"\d{0,10}";
		this.edLength.Properties.Mask.MaskType	  = DevExpress.XtraEditors.Mask.MaskType.RegEx;
		this.edLength.Properties.Mask.ShowPlaceHolders = false;
		this.edLength.TextChanged += new EventHandler(this.edLength_TextChanged);
		this.edLength.Leave += new EventHandler(this.HandleNumericControlLeave);

		this.lbObjectTypeName.AutoSize = true;
		this.lbObjectTypeName.Location = new System.Drawing.Point(8, 174);
		this.lbObjectTypeName.Name = "lbObjectTypeName";
		this.lbObjectTypeName.Size = new System.Drawing.Size(97, 14);
		this.lbObjectTypeName.TabIndex = 17;
		
		this.cbAllTypes.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		this.cbAllTypes.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.cbAllTypes.Location = new System.Drawing.Point(152, 190);
		this.cbAllTypes.Name = "cbAllTypes";
		this.cbAllTypes.TabIndex = 18;
		this.cbAllTypes.CheckedChanged += new EventHandler(this.cbAllTypes_CheckedChanged);

		this.cbObjectTypeName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.cbObjectTypeName.Location = new System.Drawing.Point(8, 190);
		this.cbObjectTypeName.Name = "cbObjectTypeName";
		this.cbObjectTypeName.Size = new System.Drawing.Size(136, 21);
		this.cbObjectTypeName.TabIndex = 19;
		this.cbObjectTypeName.DropDown += new System.EventHandler(this.cbObjectTypeName_DropDown);
		this.cbObjectTypeName.SelectedIndexChanged += new System.EventHandler(this.cbObjectTypeName_SelectedIndexChanged);
		this.cbObjectTypeName.Leave += new EventHandler(cbObjectTypeName_Leave);

		this.Name = "OracleParametersControl";
		
		this.DetailsGroup.ResumeLayout(false);
		this.ResumeLayout(false);

	}


	private void InitializeResCaptions()
	{
		this.lbLength.Text = ResourceStrings.ParamLength;
		this.lbObjectTypeName.Text = ResourceStrings.ParamObjectType;
		this.cbAllTypes.Text = ResourceStrings.ParamAllTypes;
	}


	#endregion

	public new OracleParameter GetSelectedParameter()
	{
		return (OracleParameter)base.GetSelectedParameter();
	}


	/// <summary>
	/// Rejects the list at the first Object, Array or Table parameter whose ObjectTypeName is
	/// empty, after a warning that names that parameter. An empty list passes.
	/// </summary>
	public override bool CheckParametersValid()
	{
		OracleDbType dbType;
		OracleParameter param;
		for(int i = 0; i < GetParameters().Count; i++)
		{
			param = (OracleParameter)GetParameters()[i];
			dbType = param.OracleDbType;
			if
			(
				IsObjectDataType(dbType)
				&& param.ObjectTypeName == String.Empty
			)
			{
				ServiceManager.Messages.ShowWarning
				(
					this, 
					String.Format(WizardText.MsgObjTypeInvalid, param.ParameterName)
				);
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// With no parameters, the length box is cleared here. The type name text is cleared inside
	/// IsUpdating so the combo's handlers do not copy the empty text into a parameter.
	/// </summary>
	public override void FillControls()
	{
		if(GetParameters().Count == 0)
		{
			this.edLength.Text			= "";
		}
		
		IsUpdating = true;
		try
		{
			cbObjectTypeName.Text		= "";
		}
		finally
		{
			IsUpdating = false;
		}
		
		base.FillControls();	//should be at end to set the right Enable value for some controls
	}

	protected override IDataParameter CreateParameter()
	{
		return new OracleParameter();
	}

	/// <summary>
	/// The object-type controls are disabled here whatever enable is. SelectedParameterChanged and
	/// ParameterDbTypeChanged turn them back on only for object data types.
	/// </summary>
	protected override void EnableControls(bool enable)
	{
		lbLength.Enabled			  = enable;
		edLength.Enabled			  = enable;
		lbObjectTypeName.Enabled	  = false;
		cbObjectTypeName.Enabled	  = false;
		cbAllTypes.Enabled			  = false;
		base.EnableControls(enable);
	}

	/// <summary>
	/// The base runs first, so its value controls are filled before this override narrows them. A
	/// NumericLength of 0 shows as an empty box. For example, a NumericLength of 3 shows "3" and
	/// disables the value box, leaving the values to the value editor.
	/// </summary>
	protected override void SelectedParameterChanged(int index)
	{
		base.SelectedParameterChanged(index);
		
		IsUpdating = true;
		try
		{
			int numericLength = ((OracleParameter)GetParameter(index)).NumericLength;
			edLength.Text				= (numericLength == 0) ? "" : numericLength.ToString();

			// Many properties are disabled for this case.
			ValueTextBox.Enabled		= ValueTextBox.Enabled && ((OracleParameter)GetParameter(index)).NumericLength == 0;

			OracleDbType dbTypeVal		= ((OracleParameter)GetParameter(index)).OracleDbType;
			if(IsObjectDataType(dbTypeVal))
			{
				cbObjectTypeName.Text	= ((OracleParameter)GetParameter(index)).ObjectTypeName;
				cbObjectTypeName.Enabled = true;
				cbAllTypes.Enabled		 = true;
			}
			else
			{
				cbObjectTypeName.Text	 = "";
				cbObjectTypeName.Enabled = false;
				cbAllTypes.Enabled		 = false;
			}
		}
		finally
		{
			IsUpdating = false;
		}
	}

	protected override Array GetDbTypeValues()
	{
		return Enum.GetValues(typeof(OracleDbType));
	}

	protected override Enum GetDbType(int paramIndex)
	{
		return ((OracleParameter)GetParameters()[paramIndex]).OracleDbType;
	}

	protected override void SetDbType(int paramIndex, Enum dbType)
	{
		((OracleParameter)GetParameters()[paramIndex]).OracleDbType = (OracleDbType)dbType;
	}

	/// <summary>
	/// A Date parameter with a non-empty string is parsed with the application's date format. Null,
	/// empty and non-Date cases go to the base.
	/// </summary>
	protected override void SetValue(IDataParameter param, String newValue)
	{
		if(((OracleParameter)param).OracleDbType == OracleDbType.Date && newValue != null && newValue != string.Empty)
		{
			param.Value	= Convert.ToDateTime(newValue, ServiceManager.CultureInfo.DateTimeFormat);
		}
		else
		{
			base.SetValue(param, newValue);
		}
	}

	/// <summary>
	/// Order matters here: NumericLength is set or reset before DisplayValue and before
	/// ValueTextBox.Enabled, both of which read it. Length is disabled, and NumericLength forced to
	/// 0, for complex, binary and return-value parameters and for the listed long, interval, NClob,
	/// timestamp and XML types. While IsUpdating, an enabled length box is not read back, so
	/// filling controls does not overwrite the parameter.
	/// </summary>
	protected override void ParameterDbTypeChanged(Enum dbType)
	{
		OracleDbType dbTypeVal = (OracleDbType)dbType;

		bool isReturn = false;
		bool isOutput = false;
		if(DirectionComboBox.SelectedIndex > -1)
		{
			ParameterDirection direction = (ParameterDirection)DirectionComboBox.Items[DirectionComboBox.SelectedIndex];
			isReturn = (direction == ParameterDirection.ReturnValue);
			isOutput = (direction == ParameterDirection.Output);
		}

		bool isComplexType = dbTypeVal == OracleDbType.Array
							|| dbTypeVal == OracleDbType.Object
							|| dbTypeVal == OracleDbType.Ref
							|| dbTypeVal == OracleDbType.Table;
		bool isBinaryType = dbTypeVal == OracleDbType.BFile
							|| dbTypeVal == OracleDbType.Blob
							|| dbTypeVal == OracleDbType.LongRaw
							|| dbTypeVal == OracleDbType.Raw
							|| dbTypeVal == OracleDbType.Cursor;
		edLength.Enabled			= !isComplexType && !isBinaryType && !isReturn && dbTypeVal != OracleDbType.Long
										&& dbTypeVal != OracleDbType.IntervalDS && dbTypeVal != OracleDbType.IntervalYM
										&& dbTypeVal != OracleDbType.NClob && dbTypeVal != OracleDbType.TimeStamp
										&& dbTypeVal != OracleDbType.TimeStampLTZ && dbTypeVal != OracleDbType.TimeStampTZ
										&& dbTypeVal != OracleDbType.Xml;
		lbLength.Enabled			= edLength.Enabled;
		if(!edLength.Enabled)
		{
			this.GetSelectedParameter().NumericLength = 0;
		}
		else if(!IsUpdating)
		{
			this.GetSelectedParameter().NumericLength = ParseSizeText(edLength);
		}
		DisplayValue(this.GetSelectedParameter());

		ValueButton.Enabled = !isBinaryType && !isComplexType && (IsOutputMode() || (!isReturn && !isOutput));

		bool isObjectType = IsObjectDataType(dbTypeVal);
		// The chained assignment sets all three object-type controls to isObjectType and branches
		// on it. Non-object types have their ObjectTypeName cleared even during updates.
		if((lbObjectTypeName.Enabled = cbAllTypes.Enabled = cbObjectTypeName.Enabled = isObjectType))
		{
			if(!IsUpdating)
			{
				this.GetSelectedParameter().ObjectTypeName = cbObjectTypeName.Text;
			}
		}
		else
		{
			this.GetSelectedParameter().ObjectTypeName = "";
		}

		ValueTextBox.Enabled	= !isComplexType && !isBinaryType && !isReturn && !isOutput && GetSelectedParameter().NumericLength == 0;
		ValueLabel.Enabled		= ValueTextBox.Enabled;
		NullCheckBox.Enabled	= ValueTextBox.Enabled || ValueButton.Enabled;
		
		// A Cursor parameter is forced to Output direction, and the direction combo is locked.
		if(dbTypeVal == OracleDbType.Cursor)
		{
			DirectionComboBox.SelectedIndex = DirectionComboBox.Items.IndexOf(ParameterDirection.Output);
		}
		DirectionComboBox.Enabled	= !(dbTypeVal == OracleDbType.Cursor);
		DirectionLabel.Enabled	= DirectionComboBox.Enabled;

		// Size applies only to input Char, VarChar, NChar, NVarChar and Raw parameters.
		SizeLabel.Enabled		= !isReturn && !isOutput 
				&& (dbTypeVal == OracleDbType.Char || dbTypeVal == OracleDbType.VarChar
				|| dbTypeVal == OracleDbType.NChar || dbTypeVal == OracleDbType.NVarChar
				|| dbTypeVal == OracleDbType.Raw);
		SizeEdit.Enabled		= SizeLabel.Enabled;
	}

	/// <summary>
	/// Parameters with NumericLength above 0, and Array or Table types, use the Oracle value
	/// editor; all others use the base editor.
	/// </summary>
	protected override System.Windows.Forms.Form CreateParamValueEditor()
	{
		OracleDbType dbTypeVal = GetSelectedParameter().OracleDbType;
		if(GetSelectedParameter().NumericLength > 0 || dbTypeVal == OracleDbType.Array || dbTypeVal == OracleDbType.Table)
		{
			return new OracleParameterValueEditor();
		}
		else 
		{
			return base.CreateParamValueEditor();
		}
	}

	/// <summary>
	/// When there is a value and NumericLength is above 0, the box lists each indexed element
	/// followed by "; ", with nulls shown as (null). For example, NumericLength 2 holding 5 and a
	/// null shows "5; (null); ". Object, Table, Array and Cursor types show a placeholder message.
	/// Date values use the application's date format, and everything else falls to the base.
	/// </summary>
	protected override void DisplayValue(IDbDataParameter parameter)
	{
		OracleParameter oracleParameter = (OracleParameter)parameter;
		if(oracleParameter.Value != null && oracleParameter.NumericLength > 0)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
			for(int i = 0; i < oracleParameter.NumericLength; i++)
			{
				Object val = oracleParameter[i];
				if(Utils.IsNull(val))
				{
					sb.Append("(null)");
				}
				else
				{
					sb.Append(val.ToString());
				}
				sb.Append("; ");
			}
			
			ValueTextBox.Text	= sb.ToString();
		}
		else if(oracleParameter.OracleDbType == OracleDbType.Object || oracleParameter.OracleDbType == OracleDbType.Table
			|| oracleParameter.OracleDbType == OracleDbType.Array || oracleParameter.OracleDbType == OracleDbType.Cursor)
		{
			ValueTextBox.Text	= ResourceStrings2.MsgEditValue;
		}
		else if(oracleParameter.OracleDbType == OracleDbType.Date)
		{
			if(oracleParameter.Value is DateTime)
			{
				ValueTextBox.Text	= ((DateTime)oracleParameter.Value).ToString(ServiceManager.CultureInfo.DateTimeFormat);
			}
			else 
			{
				ValueTextBox.Text	= String.Empty;
			}
		}
		else
		{
			base.DisplayValue(parameter);
		}
	}

	private bool IsObjectDataType(OracleDbType dbType)
	{
		return dbType == OracleDbType.Object || dbType == OracleDbType.Array || dbType == OracleDbType.Table;
	}

	private void cbObjectTypeName_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		if(IsUpdating)
		{
			return;
		}
		if(cbObjectTypeName.Enabled)
		{
			GetSelectedParameter().ObjectTypeName = cbObjectTypeName.Text;
		}
		Modified = true;
	}

	/// <summary>
	/// Skipped during updates or while cancel is active. The parsed length is written to the
	/// parameter, and ParameterDbTypeChanged reruns so the enabled states follow it. If parsing
	/// throws OutOfMemoryException, an error is shown, a parent form's DialogResult is reset to
	/// None so the form stays open, and focus returns to the edit.
	/// </summary>
	private void HandleNumericControlLeave(object sender, EventArgs e)
	{
		if(!IsUpdating && !IsCancelActive())
		{
			try
			{
				this.GetSelectedParameter().NumericLength = ParseSizeText(sender as Control);
				ParameterDbTypeChanged(this.GetSelectedParameter().OracleDbType);
			}
			catch(OutOfMemoryException)
			{
				ServiceManager.Messages.ShowError(this, string.Format(ResourceStrings2.LengthInvalid, ((Control)sender).Text));
				if(Parent is Form)
				{
					((Form)Parent).DialogResult = DialogResult.None;
				}
				((Control)sender).Select();
			}
			// Runs after either success or a caught failure. It checks the null box only when that
			// box is enabled and the value is null.
			NullCheckBox.Checked = NullCheckBox.Enabled && Utils.IsNull(this.GetSelectedParameter().Value);
		}
	}

	private void edLength_TextChanged(object sender, System.EventArgs e)
	{
		if(IsUpdating)
		{
			return;
		}
		Modified = true;
	}

	/// <summary>
	/// Loads the list only when it is empty and no earlier load failed, so the query runs once per
	/// list. With all types checked, or when the connection has no user id, every type is listed as
	/// owner.type. Otherwise only types owned by the upper-cased user id are listed, bound as :usr.
	/// Any exception is swallowed and only sets the failure flag.
	/// </summary>
	private void cbObjectTypeName_DropDown(object sender, System.EventArgs e)
	{
		if(this.fSynonymLoadErrorOccurred || cbObjectTypeName.Items.Count > 0)
		{
			return;
		}
		
		try
		{
			if(Connection != null)
			{
				Connection.Open();
				OracleConnection connection = (OracleConnection)Connection;
				string sql;
				bool allTypes = cbAllTypes.Checked || connection.UserId == null;
				if(allTypes)
				{
					sql = "SELECT owner||'.'|| type_name FROM sys.all_types ORDER BY 1";
				}
				else
				{
					sql = "SELECT type_name FROM sys.all_types WHERE owner = :usr ORDER BY 1";
				}
				OracleCommand command = new OracleCommand(sql, connection);
				if(!allTypes)
				{
					command.Parameters.AddWithValue("usr", connection.UserId.ToUpper());
				}
				try
				{
					QueryHelper.OutputTextToSqlLog(SqlType.Select, command.CommandText);
					OracleDataReader reader = command.ExecuteReader();
					try
					{
						while(reader.Read())
						{
							cbObjectTypeName.Items.Add(reader[0]);
						}
					}
					finally
					{
						reader.Close();
					}
				}
				finally
				{
					command.Dispose();
				}
			}
		}
		catch
		{
			this.fSynonymLoadErrorOccurred = true;
		}
	}

	/// <summary>
	/// Emptying the list makes the next drop-down rerun the query with the other filter.
	/// </summary>
	private void cbAllTypes_CheckedChanged(object sender, System.EventArgs e)
	{
		cbObjectTypeName.Items.Clear();
	}

	/// <summary>
	/// Commits typed text when focus leaves, since typing alone does not raise
	/// SelectedIndexChanged.
	/// </summary>
	private void cbObjectTypeName_Leave(object sender, EventArgs e)
	{
		if (IsUpdating)
		{
			return;
		}
		if (cbObjectTypeName.Enabled)
		{
			GetSelectedParameter().ObjectTypeName = cbObjectTypeName.Text;
		}
	}


}
