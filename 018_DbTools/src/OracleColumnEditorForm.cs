/*
 * Specializes the generic column editor dialog for Oracle columns by fitting the length, precision
 * and scale spinners to the chosen Oracle data type. SetMinMaxValue first resets every range and
 * then narrows it for the current type. When the user changes the type rather than the form
 * loading a stored column, it also seeds default values. The Can predicates decide which inputs
 * are usable, and UpdateControls applies them to the labels and spinners. ConfirmApplyChanges
 * refuses to apply a column with no type selected. The inherited loading flag separates filling
 * the form from a saved column from live user edits.
 */
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;

internal class OracleColumnEditorForm : DbColumnEditorForm
{
		public OracleColumnEditorForm()
		{
		}

    /// <summary>
    /// Casts the base editor's localObject; throws InvalidCastException if the editor holds a
    /// non-Oracle column.
    /// </summary>
    protected OracleColumn GetOracleColumn() { return (OracleColumn) localObject; }

    /// <summary>
    /// Timestamps and INTERVAL DAY TO SECOND are grouped because both use the scale spinner for
    /// fractional-second digits, 0 to 9 in SetMinMaxValue.
    /// </summary>
    protected bool IsTimeStampOrDaySecond() { return ((OracleColumnType)GetOracleColumn().DataType).IsTimeStamp ||
        GetOracleColumn().DataType.Name == "INTERVAL DAY TO SECOND";}

    protected override bool ConfirmApplyChanges()
    {
      // An empty type name means none was picked; the warning and focus on the type combo come
      // before the base checks, and returning false stops the apply.
      if ((string)GetOracleColumn().DataType == "")
      {
        ServiceManager.Messages.ShowWarning(this, ErrorsRes.DbColumnEditorForm_InvalidColumnType);
        cbColumnType.Focus();
        return false;
      }
      return base.ConfirmApplyChanges();
    }

    protected override void SetMinMaxValue()
    {
      // Resetting to 0..1000 first keeps limits from a previously chosen type from carrying over;
      // types missing from the switch keep these ranges.
      udLength.Properties.MinValue = 0;
      udLength.Properties.MaxValue = 1000;
      udPrecision.Properties.MinValue = 0;
      udPrecision.Properties.MaxValue = 1000;
      udScale.Properties.MinValue = 0;
      udScale.Properties.MaxValue = 1000;

      switch ((string)GetOracleColumn().DataType)
      {
        case "CHAR":
        case "NCHAR":
          udLength.Properties.MaxValue = 2000;
          udLength.Properties.MinValue = 1;
          // Defaults are written only on user changes, so loading an existing column never
          // overwrites its stored length.
          if (!loading)
            udLength.Value = 20;
          break;
        case "VARCHAR2":
        case "NVARCHAR2":
          udLength.Properties.MaxValue = 4000;
          udLength.Properties.MinValue = 1;
          if (!loading)
            udLength.Value = 20;
          break;
        case "FLOAT":
          udPrecision.Properties.MinValue = 0;
          udPrecision.Properties.MaxValue = 126;
          if (!loading)
            udPrecision.Value = 0;
          break;
        case "NUMBER":
          udPrecision.Properties.MinValue = 0;
          udPrecision.Properties.MaxValue = 38;
          if (!loading)
            udPrecision.Value = 38;
          // NUMBER scale may be negative; for example scale -2 rounds values to hundreds.
          udScale.Properties.MinValue = -84;
          udScale.Properties.MaxValue = 127;
          break;
        case "UROWID":
          udLength.Properties.MaxValue = 4000;
          udLength.Properties.MinValue = 1;
          if (!loading)
            udLength.Value = 4000;
          break;
        case "RAW":
          udLength.Properties.MaxValue = 2000;
          udLength.Properties.MinValue = 0;
          if (!loading)
            udLength.Value = 1;
          break;
        // Precision holds the day field digits (default 2) and scale holds the fractional seconds
        // (default 6).
        case "INTERVAL DAY TO SECOND":
          udPrecision.Properties.MaxValue = 9;
          udPrecision.Properties.MinValue = 0;
          if (!loading)
            udPrecision.Value = 2;
          udScale.Properties.MaxValue = 9;
          udScale.Properties.MinValue = 0;
          if (!loading)
            udScale.Value = 6;
          break;
        case "INTERVAL YEAR TO MONTH":
          udPrecision.Properties.MaxValue = 9;
          udPrecision.Properties.MinValue = 0;
          if (!loading)
            udPrecision.Value = 2;
          break;
        case "TIMESTAMP":
        case "TIMESTAMP WITH LOCAL TIME ZONE":
        case "TIMESTAMP WITH TIME ZONE":
          udScale.Properties.MaxValue = 9;
          udScale.Properties.MinValue = 0;
          if (!loading)
            udScale.Value = 6;
          break;
      }
    }

    protected override bool CanScale()
    {
      // A NUMBER with precision 0 gets no scale, but timestamp and day-second types always get one
      // unless the form is read-only, because their scale is fractional seconds.
      return (base.CanScale() && (GetOracleColumn().Precision > 0)) || ((!ReadOnly) && IsTimeStampOrDaySecond());
    }
    
    protected virtual bool CanLength()
    {
      // Length applies only to string types, RAW and UROWID, and never when read-only.
      return (!ReadOnly) && 
        (GetOracleColumn().DataType.IsString || (string)GetOracleColumn().DataType == "RAW" ||
        (string)GetOracleColumn().DataType == "UROWID");
    }

    protected override bool CanPrecision()
    {
      // Adds interval types, whose precision is the leading field size, to whatever the base
      // allows.
      return base.CanPrecision() || ((!ReadOnly) && ((OracleColumnType)GetOracleColumn().DataType).IsInterval);
    }

    protected virtual void OnPrecisionValueChanged()
    {
      base.OnPrecisionValueChanged ();
      // Float columns re-run UpdateControls because CanScale depends on the column's precision
      // being above zero.
      if (!loading)
        if (GetOracleColumn().DataType.IsFloat)
        {
          UpdateControls();
      }
    }

    protected override void UpdateControls()
    {
      base.UpdateControls();
      lbLength.Enabled = CanLength();
      udLength.Enabled = lbLength.Enabled;
      // Zeroes a disabled length only on user edits; switching VARCHAR2 to NUMBER, for example,
      // resets length to 0.
      if (!udLength.Enabled && !loading) udLength.Value = 0;
      lbPrecision.Enabled = CanPrecision();
      udPrecision.Enabled = lbPrecision.Enabled;
      chkNullable.Enabled = CanCheckNullable();
      // A default value is allowed only for non-BLOB types whose DataTypeOwner is empty.
      lbDefaultValue.Enabled = !ReadOnly && !GetOracleColumn().DataType.IsBlob &&
        MiscUtils.IsEmpty(GetOracleColumn().DataTypeOwner);
      edDefaultValue.Enabled = lbDefaultValue.Enabled ;
    }
}
