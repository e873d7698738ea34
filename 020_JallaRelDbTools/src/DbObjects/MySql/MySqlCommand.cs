/*
 * Declares three enums, for UDF return types and the SQL SECURITY mode, and an interface that
 * gives a database object a security mode and a definer.
 */
using System;
using System.Data.Common;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.DbObjects.MySql
{
    public enum UdfReturnType { String, Real, Integer }

    public interface IMySqlSequrityContext : IDbObject
    {
        SqlSecurity Security
        {
            get;
            set;
        }

        string Definer
        {
            get;
            set;
        }
    }

    public enum SqlSecurity { Definer, Invoker }
}
