/*
 * Converter that sets only the target type, TimeStampTZ. Everything else comes from
 * OracleDbTypeConverter.
 */
namespace JallaRel.Oracle
{
	internal class TimeStampTzType : OracleDbTypeConverter
	{
		public TimeStampTzType()
		{
			convertibleDbType = OracleDbType.TimeStampTZ;
		}
	}
}
