/*
 * A converter bound to OracleDbType.VarChar through the inherited convertibleDbType field.
 */
using JallaRel.Common;

namespace JallaRel.Oracle
{
    internal class VarCharParameter : OracleDbTypeConverter
    {
        public VarCharParameter()
        {
            convertibleDbType = OracleDbType.VarChar;
        }
    }
}
