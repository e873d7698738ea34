/*
 * Points the inherited command CodeDom serialization at PgSqlCommand by returning it as the
 * serialized type.
 */
using System;
using System.ComponentModel.Design.Serialization;

using JallaRel.Common.Design;
using JallaRel.PostgreSql;

namespace JallaRel.PostgreSql.Design
{
  public class PgSqlCommandCodeDomSerializer : CommandCodeDomSerializer
  {
    protected override Type GetSerializedType()
    {
      return typeof(PgSqlCommand);
    }
  }
}
