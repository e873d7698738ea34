/*
 * A converter bound to OracleDbType.Clob through the inherited convertibleDbType field.
 */
namespace JallaRel.Oracle
{
    internal class ClobParameter : OracleDbTypeConverter
    {
        public ClobParameter()
        {
            convertibleDbType = OracleDbType.Clob;
        }
    }
}
