using System;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.IbDac
{
	/// <summary>Setting a parameter from a variant: the inverse of GetAsVariant, by the parameter's data type.</summary>
	public partial class TIBCParamDesc
	{
		public void SetAsVariant([Variant] object Value)
		{
			if (Value == null || Value is DBNull)
			{
				SetNull(true);
				return;
			}
			switch (FDataType)
			{
				case 1: case 102: SetAsString(Convert.ToString(Value)); break;
				case 25: case 103: SetAsWideString(Convert.ToString(Value)); break;
				case 3: SetAsSmallInt(Convert.ToInt16(Value)); break;
				case 4: SetAsInteger(Convert.ToInt32(Value)); break;
				case 5: SetAsFloat(Convert.ToDouble(Value)); break;
				case 6: case 7: case 8: SetAsDateTime(Value is DateTime d ? d : DateTime.FromOADate(Convert.ToDouble(Value))); break;
				case 10: SetAsBoolean(Convert.ToBoolean(Value)); break;
				case 11: SetAsInt64(Convert.ToInt64(Value)); break;
				case 12: case 27: SetAsCurr(Convert.ToDecimal(Value)); break;
				default: base.SetValue(Value); break;
			}
		}
	}
}
