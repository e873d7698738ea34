/*
 * Declares a handler that takes an OracleSqlStatement and returns an IDataReader.
 */
using System.Data;
using JallaRel.Oracle;

namespace JallaRel.DbTools.Oracle
{
	internal delegate IDataReader SqlPlusStatementHandler(OracleSqlStatement stmt);
}
