/*
 * Adapts the shared DbToolsService to MySQL. It supplies the provider id from
 * MySqlProviderModule's type GUID and builds MySqlParameter objects from integer type codes. It
 * compiles stored procedures and functions through MySqlProcedureNode and reads the MySQL type
 * code back from parameters. A single shared instance is created the first time Instance is read.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;

using JallaRel.MySql;

using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;


namespace JallaRel.DbTools.MySql
{
    [ComVisible(true)]
    [Guid("DD06A3A9-B493-4a68-AB0E-038B90BFD090")]
	public class MySqlDbToolsService : DbToolsService
	{
        public MySqlDbToolsService() :
            base()
        {
            dbObjectDebuggerId = new Guid("AA5E492F-FF34-4f23-80DC-672C0180A5E6");
        }

        protected override Guid ProviderId
        {
            get { return typeof(MySqlProviderModule).GUID; }
        }

        protected override void AddCommandParamter(IDataParameterCollection parameters,
            string name, int type, ParameterDirection dir, object val)
        {
            MySqlParameter parameter = new MySqlParameter();

            parameter.ParameterName = name;
            // The integer code is cast straight to the MySqlType enum; GetParameterType casts it
            // back, so a code passed in here comes out unchanged.
            parameter.MySqlType = (MySqlType)type;
            parameter.Direction = dir;

            parameter.Value = val;

            parameters.Add(parameter);
        }

        protected override void Compile(IDbObject dbObject, bool debug)
        {
            // Only the object types "Procedure" and "Function" are compiled; any other type raises
            // ApplicationException with the ObjectNotExists message formatted with the object's
            // full name.
            if (dbObject.ObjectType == "Procedure" || dbObject.ObjectType == "Function")
            {
                MySqlProcedureNode.Compile((DbObject)dbObject, debug, true);
            }
            else
                throw new ApplicationException(string.Format(ErrorsRes.ObjectNotExists, dbObject.FullName));
        }

        protected override int GetParameterType(IDbDataParameter parameter)
        {
            if (parameter is MySqlParameter)
                return (int)((MySqlParameter)parameter).MySqlType;

            // Parameters that are not MySqlParameter are left to the base class to classify.
            return base.GetParameterType(parameter);
        }


        // Members
        private static MySqlDbToolsService instance = null;

        // Properties
        public static MySqlDbToolsService Instance
        {
            get
            {
                // Built on the first read of Instance and returned unchanged on every later read.
                if (instance == null)
                {
                    instance = new MySqlDbToolsService();
                }

                return instance;
            }
        }
    }
}
