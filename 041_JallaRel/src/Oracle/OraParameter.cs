/*
 * Contracts for user types that convert to and from NativeOracleArray or NativeOracleObject; the
 * To methods take the OracleConnection to use.
 */
namespace JallaRel.Oracle
{
    public interface ICustomOracleArray
    {
        void FromOracleArray(NativeOracleArray oraArray);
        NativeOracleArray ToOracleArray(OracleConnection con);
    }

    public interface ICustomOracleObject
    {
        void FromOracleObject(NativeOracleObject oraObject);
        NativeOracleObject ToOracleObject(OracleConnection con);
    }
}
