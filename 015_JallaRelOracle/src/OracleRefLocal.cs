/*
 * Holds the OracleType given at construction; FromOracleRef ignores its input and ToOracleRef
 * returns null.
 */
using System.Data.SqlTypes;

namespace JallaRel.Oracle
{
	public class OracleRefLocal : ICustomOracleRef
	{
		protected OracleType m_OracleType;

		public OracleRefLocal (OracleType oracleType)
		{
			m_OracleType = oracleType;
		}

		void ICustomOracleRef.FromOracleRef (OracleRef oraRef)
		{
		}

		OracleRef ICustomOracleRef.ToOracleRef (OracleConnection con)
		{
			return null;
		}
	}
}
