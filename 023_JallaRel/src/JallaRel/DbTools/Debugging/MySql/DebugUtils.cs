/*
 * Helpers for MySQL debugging code. PrepareCommand readies a command to run new SQL text, the
 * ProcessNull overloads map a null or DBNull value to 0 or an empty string according to its type,
 * and the two string helpers convert line endings.
 */
namespace JallaRel.DbTools.Debugging.MySql
{
    using System;
    using System.Data;
    using System.Data.Common;
    using JallaRel.MySql;

    public class DebugUtils
    {
        public static void PrepareCommand(JallaRel.MySql.MySqlCommand command, string sql)
        {
            // A stored-procedure command is switched to Text, since CommandText is set to the sql
            // argument below.
            if(command.CommandType == CommandType.StoredProcedure)
                command.CommandType = CommandType.Text;
            
            MySqlParameterCollection mySqlParameters = command.Parameters;
            
            // New SQL text drops all parameters. With the same text the parameters are kept:
            // VarChar values are reset to an empty string, Int32 values to 0, and other types are
            // left as they are.
            if(!command.CommandText.Equals(sql))
            {
                mySqlParameters.Clear();
            }
            else
            {
                foreach(JallaRel.MySql.MySqlParameter param in mySqlParameters)
                {
                    if(param.Type == MySqlType.VarChar)
                        param.Value = string.Empty;
                    else if(param.Type == MySqlType.Int32)
                        param.Value = 0;
                }
            }
            
            command.CommandText = sql;
        }
        
        public static object ProcessNull(DbParameter value)
        {			
                // Int16, Int32 and Int64 nulls all return a boxed int 0 and String nulls an empty
                // string; any other DbType throws, and non-null values are returned unchanged.
                if (value.Value == null || Convert.IsDBNull(value.Value))
                {
                    switch (value.DbType)
                    {
                        case DbType.Int16:
                        case DbType.Int32:
                        case DbType.Int64:
                            return 0;
                        case DbType.String:
                            return string.Empty;
                        default:
                            throw new Exception("Type " + value.DbType.ToString() + " isn't handled yet");
                    }
                }
                else
                {
                    return value.Value;
                }
        }

        public static object ProcessNull(MySqlDataReader value, MySqlType type, string columnName)
        {
            // The column is read by name; a null Int32 gives 0, a null VarChar an empty string,
            // and other types throw NotImplementedException.
            if(value[columnName] == null || Convert.IsDBNull(value[columnName]))
            {
                switch(type)
                {
                    case MySqlType.Int32:
                        return 0;
                    case MySqlType.VarChar:				
                        return string.Empty;
                    default:
                        throw new NotImplementedException();
                }
            }
            return value[columnName];
        }
        
        public static string ExtractWindowsString(string str)
        {
            // Every "\n" is replaced, so input that already has "\r\n" gains an extra "\r":
            // "a\r\nb" becomes "a\r\r\nb".
            return str.Replace("\n", "\r\n");
        }
        
        public static string ExtractUnixString(string str)
        {
            // Only "\r\n" pairs become "\n"; a lone "\r" is left as it is.
            return str.Replace("\r\n", "\n");
        }
    }
}
