/*
 * Base editor for Oracle column dialogs, built on the generic column editor form. It fits the
 * length, precision and scale spinners to the chosen Oracle type, and enables each input only
 * where that type uses it. It refuses to apply a column whose type is empty. Most per-type
 * defaults are written only while the base `loading` flag is false, so values loaded from an
 * existing column survive. `UpdateControls` raises `OnColumnTypeChanged` once per type change for
 * subclasses.
 */
namespace JallaRel.DbTools.DbObjects.Oracle
{
	using JallaRel.DbTools;
	using JallaRel.DbTools.Utils;

	internal class OracleColumnBaseEditorForm : DbColumnEditorForm
	{
		public OracleColumnBaseEditorForm()
		{
		}

		protected new OracleColumn LocalColumn { get { return (OracleColumn)localObject; } }
		
		/// <summary>
		/// True for timestamp types and for INTERVAL DAY TO SECOND, whose scale spinner holds
		/// fractional-second digits. `CanScale` uses it to enable scale for these types.
		/// </summary>
		protected bool IsTimeType { get { return ((OracleColumnType)LocalColumn.DataType).IsTimeStamp || LocalColumn.DataType.Name == "INTERVAL DAY TO SECOND"; } }

		#region >> ConfirmApplyChanges
		protected override bool ConfirmApplyChanges()
		{
			// An empty type string blocks the apply. The warning is shown and focus goes back to
			// the type combo so the user can pick one.
			if ((string)LocalColumn.DataType == string.Empty) {
				ServiceManager.Messages.ShowWarning(this, ErrorsRes.DbColumnEditorForm_InvalidColumnType);
				cbColumnType.Focus();
				return false;
			}
			return base.ConfirmApplyChanges ();
		}
		#endregion
		
		/// <summary>
		/// All three ranges are first reset to 0..1000, so limits from a previously chosen type
		/// never carry over. For example, switching to NUMBER sets precision to 1..38 with value 38
		/// and scale to -84..127, and leaves the scale value as it is.
		/// </summary>
		protected override void SetMinMaxValue() 
		{
			udLength.Properties.MinValue = 0;
			udLength.Properties.MaxValue = 1000;
			udPrecision.Properties.MinValue = 0;
			udPrecision.Properties.MaxValue = 1000;
			udScale.Properties.MinValue = 0;
			udScale.Properties.MaxValue = 1000;

			switch ((string)LocalColumn.DataType) {
				case "CHAR":
				case "NCHAR":
					udLength.Properties.MaxValue = 2000; 
					udLength.Properties.MinValue = 1; 
					if (!loading) udLength.Value = 20;
					break;
				case "VARCHAR2":
				case "NVARCHAR2":
					udLength.Properties.MaxValue = 4000; 
					udLength.Properties.MinValue = 1; 
					if (!loading) udLength.Value = 20;
					break;
				case "FLOAT":
					udPrecision.Properties.MinValue = 0;
					udPrecision.Properties.MaxValue = 126; 
					if (!loading) udPrecision.Value = 0;
					break;
				case "NUMBER":
					udPrecision.Properties.MinValue = 1;
					udPrecision.Properties.MaxValue = 38; 
					if (!loading) udPrecision.Value = 38;
					udScale.Properties.MinValue = -84;
					udScale.Properties.MaxValue = 127; 
					break;
				case "UROWID":
					udLength.Properties.MaxValue = 4000; 
					udLength.Properties.MinValue = 1; 
					if (!loading) udLength.Value = 4000;
					break;
				case "RAW":
					udLength.Properties.MaxValue = 2000;
					udLength.Properties.MinValue = 0; 
					if (!loading) udLength.Value = 1;
					break;
				case "INTERVAL DAY TO SECOND":
					udPrecision.Properties.MaxValue = 9; 
					udPrecision.Properties.MinValue = 0; 
					if (!loading) udPrecision.Value = 2;
					udScale.Properties.MaxValue = 9; 
					udScale.Properties.MinValue = 0; 
					if (!loading) udScale.Value = 6;
					break;
				case "INTERVAL YEAR TO MONTH":
					udPrecision.Properties.MaxValue = 9;
					udPrecision.Properties.MinValue = 0; 
					if (!loading) udPrecision.Value = 2;
					break;
				case "TIMESTAMP":
				case "TIMESTAMP WITH LOCAL TIME ZONE":
				case "TIMESTAMP WITH TIME ZONE":
					udScale.Properties.MaxValue = 9; 
					udScale.Properties.MinValue = 0; 
					if (!loading) udScale.Value = 6;
					break;
			}
		}

		// Hooks of the table column form: a new column type (raised from UpdateControls once the controls
		// match it), the unique box; manualChange counts its own rebuilds of the schema and type lists.
		protected int manualChange;
		/// <summary>
		/// The last type passed to `OnColumnTypeChanged`, so the hook fires only when the type
		/// string differs from it.
		/// </summary>
		private string shownType;
		protected virtual void OnColumnTypeChanged(DbColumnType newColumnType) { }
		protected virtual void UpdateUnique() { }

		#region >> Update
		/// <summary>
		/// `&amp;&amp;` binds tighter than `||`, so time types add scale only when the form is
		/// editable. Whatever the base form allows stays allowed.
		/// </summary>
		protected override bool CanScale () { return base.CanScale() || !ReadOnly && IsTimeType; }
    
		/// <summary>
		/// Length applies only to string types, RAW and UROWID.
		/// </summary>
		protected virtual bool CanLength() { return !ReadOnly && (LocalColumn.DataType.IsString || (string)LocalColumn.DataType == "RAW" || (string)LocalColumn.DataType == "UROWID"); }
		protected override bool CanPrecision () { return base.CanPrecision() || !ReadOnly && ((OracleColumnType)LocalColumn.DataType).IsInterval; }

		protected override void UpdateControls() 
		{
			base.UpdateControls();
			lbLength.Enabled = CanLength();
			udLength.Enabled = lbLength.Enabled;
			// When the new type has no length, the spinner is zeroed outside loading, so a stale
			// length is not kept.
			if (!udLength.Enabled && !loading) udLength.Value = 0;
			lbPrecision.Enabled = CanPrecision();
			udPrecision.Enabled = lbPrecision.Enabled;
			chkNullable.Enabled = CanCheckNullable();
			// A default value is allowed only for non-blob types without a type owner.
			lbDefaultValue.Enabled = !ReadOnly && !LocalColumn.DataType.IsBlob && MiscUtils.IsEmpty(LocalColumn.DataTypeOwner);
			edDefaultValue.Enabled = lbDefaultValue.Enabled;
			if ((string)LocalColumn.DataType != shownType) { shownType = LocalColumn.DataType; OnColumnTypeChanged(LocalColumn.DataType); }
		}
		#endregion
	}
}
