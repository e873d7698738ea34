/*
 * Holds one Oracle value with its OracleDbType and converts between that value and its display
 * text through OracleUtils, so the parameter editor can show and edit each element as a string.
 */
namespace JallaRel.DbTools.Oracle
{
    using JallaRel.Oracle;

    internal class ValueRef
    {
        private JallaRel.Oracle.OracleDbType type;
        private object val;

        public ValueRef(JallaRel.Oracle.OracleDbType valueType, object value)
        {
            this.type = valueType;
            this.val = value;
        }

        internal object NativeValue
        {
            get => 
                this.val;
            set
            {
                this.val = value;
            }
        }

        public string StringValue
        {
            get => 
                OracleUtils.ObjectValueToString(this.val);
            set
            {
                // Null clears the value, Clob and Blob keep the text unchanged, and any other type
                // is parsed by StringValueToObject for the stored type.
                if (value == null)
                {
                    this.val = null;
                }
                else if ((this.type == JallaRel.Oracle.OracleDbType.Clob) || (this.type == JallaRel.Oracle.OracleDbType.Blob))
                {
                    this.val = value;
                }
                else
                {
                    this.val = OracleUtils.StringValueToObject(value, this.type);
                }
            }
        }
    }
}
