/*
 * Carries the data for a row-updating event and narrows the base command to OracleCommand, so
 * handlers need no casts.
 */
using System.Data;
using System.Data.Common;
namespace JallaRel.Oracle
{
  public class OracleRowUpdatingEventArgs : RowUpdatingEventArgs
  {
    public OracleRowUpdatingEventArgs(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) : base(dataRow, command, statementType, tableMapping) { }
    public new OracleCommand Command
    {
      // A command that is not an OracleCommand throws InvalidCastException here; null passes
      // through.
      get => (OracleCommand)base.Command;
      set => base.Command = value;
    }
  }
}
