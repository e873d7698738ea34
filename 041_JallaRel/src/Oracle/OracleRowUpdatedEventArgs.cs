/*
 * Builds the data for the RowUpdated event and first copies row values into the command's
 * parameters in two passes. The first pass handles columns named "prefix.attribute": it finds the
 * Object-typed parameter whose SourceColumn equals the prefix and sets that attribute on the
 * parameter's OracleObject. If the parameter holds no value, it creates that object from
 * ObjectTypeName. The second pass handles parameters whose SourceColumn is "relation.column" and
 * fills them from the parent row reached through that relation. The Command property returns the
 * base command cast to OracleCommand.
 */
using System.Data;
using System.Data.Common;
using JallaRel.Common;
using r = JallaRel.Common.Res;

namespace JallaRel.Oracle
{
    /// <summary>
    /// Provides data for the RowUpdated event.
    /// </summary>
    public class OracleRowUpdatedEventArgs : RowUpdatedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OracleRowUpdatedEventArgs"/> class.
        /// </summary>
        /// <param name="row">The <see cref="DataRow"/> sent through an <see cref="DbDataAdapter.Update()"/>.</param>
        /// <param name="command">The <see cref="IDbCommand"/> executed when <see cref="DbDataAdapter.Update()"/> is called.</param>
        /// <param name="statementType">Whether the command is an UPDATE, INSERT, DELETE, or SELECT statement.</param>
        /// <param name="tableMapping">The <see cref="DataTableMapping"/> sent through an <see cref="DbDataAdapter.Update()"/>.</param>
        public OracleRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            :base(row, command, statementType, tableMapping)
        {
            // With a null command, both passes are skipped and only the base constructor's state
            // is kept.
            if (command != null)
            {
                foreach (DataColumn column in row.Table.Columns)
                {
                    string sourceColumn = column.ColumnName;
                    // Only dotted column names take part; for example "ADDR.CITY" splits at its
                    // first dot into prefix "ADDR" and attribute "CITY".
                    int dotIndex = sourceColumn.IndexOf(".");
                    if (dotIndex >= 0)
                    {
                        string parameterName = sourceColumn.Substring(0, dotIndex);
                        string attributeName = sourceColumn.Substring(dotIndex + 1);
                        int parameterIndex = -1;
                        int position = 0;
                        // A linear scan where the first parameter whose SourceColumn matches wins,
                        // so any later duplicates are ignored.
                        foreach (OracleParameter oraP in command.Parameters)
                        {
                            if (oraP.SourceColumn == parameterName)
                            {
                                parameterIndex = position;
                                break;
                            }
                            position++;
                        }

                        if (parameterIndex >= 0)
                        {
                            OracleParameter dbP = (OracleParameter)command.Parameters[parameterIndex];
                            // A matching parameter of any other type is left untouched.
                            if (dbP.OracleDbType == OracleDbType.Object)
                            {
                                OracleObject dbO;
                                if (dbP.Value == null || dbP.Value == System.DBNull.Value)
                                {
                                    // An object cannot be created without its type name, so a null
                                    // or empty name throws.
                                    if ((dbP.ObjectTypeName == null) || (dbP.ObjectTypeName == ""))
                                        throw new System.ArgumentException(r.GetString("ObjectTypeNameMustBeSpecified"));

                                    dbO = new OracleObject(dbP.ObjectTypeName, (OracleConnection)command.Connection);
                                    // Storing the new object back in the parameter lets later
                                    // columns with the same prefix fill this same instance.
                                    dbP.Value = dbO;
                                }
                                else
                                    dbO = (OracleObject)dbP.Value;

                                // Only one level is set: "ADDR.GEO.LAT" leaves the attribute
                                // "GEO.LAT", which still contains a dot and is skipped.
                                if (attributeName.IndexOf('.') < 0)
                                    dbO[attributeName] = row[column];
                            }
                        }
                    }
                }

                foreach (OracleParameter dbP in command.Parameters)
                {
                    string sourceColumn = dbP.SourceColumn;
                    // For example "FK_CUST.NAME" gives relation "FK_CUST" and column "NAME".
                    int dotIndex = sourceColumn.IndexOf(".");
                    if (dotIndex >= 0)
                    {
                        string parentName = sourceColumn.Substring(0, dotIndex);
                        sourceColumn = sourceColumn.Substring(dotIndex + 1);

                        DataRow parentRow = row.GetParentRow(parentName, dbP.SourceVersion);

                        // With no parent row, the parameter keeps whatever value it already had.
                        if (parentRow != null)
                        {
                            DataColumnCollection columns = parentRow.Table.Columns;
                            int columnIndex = columns.IndexOf(sourceColumn);

                            // IndexOf gives -1 for an unknown column, which also leaves the
                            // parameter unchanged.
                            if (columnIndex >= 0)
                            {
                                DataColumn column = columns[columnIndex];
                                // The parameter's SourceVersion picks which version of the parent
                                // value is read.
                                dbP.Value = parentRow[column, dbP.SourceVersion];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="OracleCommand"/> executed when <see cref="DbDataAdapter.Update()"/> is called.
        /// </summary>
        public new OracleCommand Command
        {
            get
            {
                return (OracleCommand)base.Command;
            }
        }
    }
}
