/*
 * Specializes OracleArray for table collections by creating NativeOracleTable backing arrays and
 * same-typed empty copies for oraType.
 */
using System;

namespace JallaRel.Oracle
{
	public class OracleTable : OracleArray
	{
		protected override NativeOracleArray CreateNativeArray(OracleConnection connection)
		{
			return new NativeOracleTable(oraType, connection);
		}

		protected override void ValidateNativeArray(NativeOracleArray nativeType)
		{
			// An exact type match is required, so derived native types are rejected, while null
			// passes.
			if (nativeType != null && nativeType.GetType() != typeof(NativeOracleTable))
			{
				throw new ArgumentException(string.Format("Cannot convert {0} to {1}",
					nativeType.GetType().FullName, typeof(NativeOracleTable).FullName));
			}
		}

		protected override OracleArray CreateEmptyArray()
		{
			return new OracleTable(oraType);
		}

		public OracleTable(OracleType oraType)
			: base(oraType)
		{
		}
	}
}
