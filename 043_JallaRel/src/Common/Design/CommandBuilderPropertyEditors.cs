/*
 * Fills the drop-down lists for a command builder's key fields and updating table from the schema
 * of the adapter's select command. GetSchemaTable runs that command in schema-only mode with key
 * info and returns the schema table, or null. The key-field list keeps the key columns of the
 * chosen updating table, or of every table when UpdatingTable is empty. The table list collects
 * each distinct base table name.
 */
using System.Data;
using System.Windows.Forms;

namespace JallaRel.Common.Design
{
  public class CommandBuilderKeyFieldsEditor : ListEditor
  {
    /// <summary>
    /// Returns null when the adapter, select command or connection is missing, or when opening or
    /// reading throws. The finally block restores the cursor and closes the reader. It closes the
    /// connection only if this method opened it, so a connection that was already open stays open.
    /// </summary>
    public static DataTable GetSchemaTable(IDbDataAdapter dataAdapter)
    {
      if (dataAdapter != null && dataAdapter.SelectCommand != null && dataAdapter.SelectCommand.Connection != null)
      {
        IDataReader reader = null;
        bool opened = false;
        Cursor.Current = SQLCursors.WaitCursor;
     
        try 
        {        
          if (dataAdapter.SelectCommand.Connection.State == ConnectionState.Closed)
          {
            dataAdapter.SelectCommand.Connection.Open();
            opened = true;
          }
          reader = dataAdapter.SelectCommand.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo);
          return reader.GetSchemaTable();
        }
        catch
        {
        }
        finally
        {
          Cursor.Current = Cursors.Default;
          
          if (reader != null)
            reader.Close();

          if (opened)
            dataAdapter.SelectCommand.Connection.Close();
        }
      }
      
      return null;
    }

    protected override void GetValues(object instance, ListBox.ObjectCollection values)
    {
      // The schema can change between edits, so the list is rebuilt each time the drop-down opens.
      DynamicValueList = true;
      IDbCommandBuilder builder = (IDbCommandBuilder) instance;
      DataTable schemaTable = GetSchemaTable(builder.DataAdapter);

      if (schemaTable != null)
      {
        string fieldName;

        for (int i = 0; i < schemaTable.Rows.Count; i++)
          if (Utils.IsEmpty(builder.UpdatingTable) || builder.UpdatingTable == schemaTable.Rows[i]["BaseTableName"] as string)
            if ((bool) schemaTable.Rows[i]["IsKey"])
            {
              fieldName = (string) schemaTable.Rows[i]["BaseColumnName"];
          
              // A column can appear in several schema rows, so each name is added only once.
              if (values.IndexOf(fieldName) < 0)
                values.Add(fieldName);
            }     
      }
    }
  }

  public class CommandBuilderUpdatingTableEditor : ListEditor
  {
    protected override void GetValues(object instance, ListBox.ObjectCollection values)
    {
      DynamicValueList = true;
      IDbCommandBuilder builder = (IDbCommandBuilder) instance;
      DataTable schemaTable = CommandBuilderKeyFieldsEditor.GetSchemaTable(builder.DataAdapter);

      if (schemaTable != null)
      {
        string tableName;

        for (int i = 0; i < schemaTable.Rows.Count; i++)
        {
          tableName = schemaTable.Rows[i]["BaseTableName"] as string;
          
          if (tableName != null && values.IndexOf(tableName) < 0)
            values.Add(tableName);
        }     
      }
    }
  }
}
