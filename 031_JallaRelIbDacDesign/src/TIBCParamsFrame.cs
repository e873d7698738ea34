/*
 * Fills the shared parameter editor frame with the data types and parameter directions that IBC
 * parameters may take. Each AddDataType call gives a display name, a field type, three flags and a
 * default-value string, and the calls register the types in the order written.
 */
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.IbDac.Design
{
	[TUnitName("JallaRel.IbDac.Design.IBCParamsFrame")]
	public partial class TIBCParamsFrame : JallaRel.Dac.Design.TDAParamsFrame
	{
		public TIBCParamsFrame(Component AOwner) : base(AOwner)
		{
			// Numeric kinds get "0" as their default text and Boolean gets "False"; the string,
			// date, time, memo, blob and array kinds get an empty default.
			AddDataType("Unknown", TFieldType.ftUnknown, true, false, false, "");
			AddDataType("String", TFieldType.ftString, false, true, true, "");
			AddDataType("WideString", TFieldType.ftWideString, false, true, true, "");
			AddDataType("Smallint", TFieldType.ftSmallint, true, true, false, "0");
			AddDataType("Integer", TFieldType.ftInteger, true, true, false, "0");
			AddDataType("LargeInt", TFieldType.ftLargeint, true, true, false, "0");
			AddDataType("Float", TFieldType.ftFloat, true, true, false, "0");
			AddDataType("BCD", TFieldType.ftBCD, true, true, false, "0");
			AddDataType("FMTBcd", TFieldType.ftFMTBcd, true, true, false, "0");
			AddDataType("Date", TFieldType.ftDate, true, true, false, "");
			AddDataType("Time", TFieldType.ftTime, true, true, false, "");
			AddDataType("DateTime", TFieldType.ftDateTime, true, true, false, "");
			AddDataType("FixedChar", TFieldType.ftFixedChar, false, true, true, "");
			AddDataType("Memo", TFieldType.ftMemo, false, true, false, "");
			AddDataType("Blob", TFieldType.ftBlob, false, false, false, "");
			AddDataType("Array", TFieldType.ftArray, false, false, true, "");
			AddDataType("Boolean", TFieldType.ftBoolean, false, true, true, "False");
			// This frame registers only the unknown, input and output directions.
			AddParamType("Unknown", TParamType.ptUnknown);
			AddParamType("IN", TParamType.ptInput);
			AddParamType("OUT", TParamType.ptOutput);
		}
			static TIBCParamsFrame()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.Units.IBCParamsFrame).TypeHandle);
		}
	} 
} 
