/*
 * Represents an Oracle primary-key or unique constraint, holding Oracle-specific state such as
 * deferrability, validation, reliance and backing index alongside the base key. The state is
 * filled either from a catalog row by `LoadFromReader` or from the constructor defaults.
 * `LoadColumns` later attaches column references by querying the constraint-column catalog view
 * that matches the connection's schema type. The same state is copied by `CopyTo`, compared by
 * `IsEquivalent`, turned into a constraint clause by `GetDdl`, and drives the enable/disable
 * context-menu action, which runs an ALTER TABLE statement and flips `Enabled` only after it
 * succeeds.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle {
  internal class OracleUniqueKey : DbUniqueKey, IOracleConstraint {
    private string deferrable = null;
    private string deferred = null;
    private bool validated = false;
    private string generated = null;
    private bool bad = false;
    private bool rely = false;
    private bool enabled = false;
    private string indexName = null;
    private string indexOwner = null;
    private DateTime modified = DateTime.MinValue;

    /// <summary>
    /// Defaults are NOT DEFERRABLE, IMMEDIATE, enabled and validated, which are exactly the states
    /// for which `GetDdl` emits no extra clause.
    /// </summary>
    public OracleUniqueKey(string name, bool isPrimary, OracleTable table)
        : base(name, isPrimary, table) {
      Deferrable = "NOT DEFERRABLE";
      Deferred = "IMMEDIATE";
      Enabled = true;
      Validated = true;
    }

    /// <summary>
    /// Starts from an empty name and the constructor defaults, then overwrites them from the
    /// current reader row; fields the server version does not supply keep those defaults.
    /// </summary>
    public OracleUniqueKey(IDataReader reader, bool isPrimary, OracleTable table)
        : this("", isPrimary, table) {
      LoadFromReader(reader);
    }

    #region Properties

    [ReadOnly(true)]
    public bool Bad {
      get { return bad; }
      set { bad = value; }
    }

    /// <summary>
    /// The explicit `IOracleConstraint` members expose the same properties as methods, and the Set
    /// methods write through those properties, so both views always share one backing field.
    /// </summary>
    bool IOracleConstraint.Bad() {
      return Bad;
    }

    [ReadOnly(true)]
    public string Deferrable {
      get { return deferrable; }
      set { deferrable = value; }
    }

    [ReadOnly(true)]
    public string Deferred {
      get { return deferred; }
      set { deferred = value; }
    }

    string IOracleConstraint.Deferred() {
      return Deferred;
    }

    #region Implementation of IOracleConstraint
    void IOracleConstraint.SetDeferred(string value) {
      Deferred = value;
    }

    #endregion
    [ReadOnly(true)]
    public string Generated {
      get { return generated; }
      set { generated = value; }
    }

    string IOracleConstraint.Generated() {
      return Generated;
    }

    [ReadOnly(true)]
    public string IndexOwner {
      get { return indexOwner; }
      set { indexOwner = value; }
    }

    [ReadOnly(true)]
    public string IndexName {
      get { return indexName; }
      set { indexName = value; }
    }

    [ReadOnly(true)]
    public DateTime Modified {
      get { return modified; }
      set { modified = value; }
    }

    DateTime IOracleConstraint.Modified() {
      return Modified;
    }

    [ReadOnly(true)]
    public bool Rely {
      get { return rely; }
      set { rely = value; }
    }

    bool IOracleConstraint.Rely() {
      return Rely;
    }

    void IOracleConstraint.SetRely(bool value) {
      Rely = value;
    }

    [ReadOnly(true)]
    public bool Enabled {
      get { return enabled; }
      set { enabled = value; }
    }

    bool IOracleConstraint.Enabled() {
      return Enabled;
    }

    void IOracleConstraint.SetEnabled(bool value) {
      Enabled = value;
    }

    [Browsable(false)]
    public string Type {
      get {
          // Yields "Primary" for a primary key and "UniqueKey" for any other key.
          return IsPrimary ? "Primary" : "UniqueKey";
      }
    }

    string IOracleConstraint.Type() {
      return Type;
    }

    [ReadOnly(true)]
    public bool Validated {
      get { return validated; }
      set { validated = value; }
    }

    bool IOracleConstraint.Validated() {
      return Validated;
    }

    void IOracleConstraint.SetValidated(bool value) {
      Validated = value;
    }

    #endregion // Properties

    #region Methods

    public override bool CanIndexColumn(DbColumn column) {
      return OracleIndex.IsIndexableColumn(column);
    }

    public override object Clone() {
      // Builds a key with the same name, kind and table, then hands it to `CopyTo2` to carry over
      // the remaining state.
      OracleUniqueKey dbObject = new OracleUniqueKey(
          Name, IsPrimary, (OracleTable)Table);
      CopyTo2(dbObject);
      return dbObject;
    }

    public override void CopyTo(DbObject dbObject, DbTable table) {
      base.CopyTo(dbObject, table);

      // The cast throws `InvalidCastException` if the target is not an `OracleUniqueKey`; all ten
      // Oracle fields are copied after the base state.
      OracleUniqueKey uniqueKey = (OracleUniqueKey)dbObject;
      uniqueKey.Bad = Bad;
      uniqueKey.Deferrable = Deferrable;
      uniqueKey.Deferred = Deferred;
      uniqueKey.Generated = Generated;
      uniqueKey.Modified = Modified;
      uniqueKey.Rely = Rely;
      uniqueKey.Enabled = Enabled;
      uniqueKey.Validated = Validated;
      uniqueKey.IndexName = IndexName;
      uniqueKey.IndexOwner = IndexOwner;
    }

    /// <summary>
    /// Any object that is not an `OracleUniqueKey` is never equivalent; `Modified` is left out, so
    /// two keys that differ only in last-change time still count as equivalent.
    /// </summary>
    public override bool IsEquivalent(object dbObject) {
      bool result = false;
        if (dbObject is OracleUniqueKey) {
            OracleUniqueKey ok = (OracleUniqueKey)dbObject;
            result = 
              base.IsEquivalent(dbObject) &&
              ok.Bad == Bad &&
              ok.Deferrable == Deferrable &&
              ok.Deferred == Deferred &&
              ok.Generated == Generated &&
              ok.Rely == Rely &&
              ok.Enabled == Enabled &&
              ok.Validated == Validated &&
              ok.IndexName == IndexName &&
              ok.IndexOwner == IndexOwner;
        }
      return result;
    }

    public override int ComputeHash() {
      return base.ComputeHash();
    }

    protected override void LoadFromReader(IDataReader reader) {
      Name = reader.GetString(reader.GetOrdinal("constraint_name"));
      // Only the exact text "ENABLED" gives true; any other status value gives false.
      Enabled = reader.GetString(reader.GetOrdinal("status")) == "ENABLED";
      // Below this server version number only the name and status are read, and every other field
      // keeps its constructor default.
      if (((OracleDataConnectionSupport)
          ConnectionSupport).ServerVersionNumber >= 80000) {
        Deferrable = 
            reader.GetString(reader.GetOrdinal("deferrable"));
        Deferred = 
            reader.GetString(reader.GetOrdinal("deferred"));
        Validated =
            reader.GetString(reader.GetOrdinal("validated")) == "VALIDATED";
        Generated = reader.GetString(reader.GetOrdinal("generated"));
        // A null "bad" column is read as false; the null check runs first because `GetString`
        // cannot read a DB null.
        Bad = !reader.IsDBNull(reader.GetOrdinal("bad")) && reader.GetString(reader.GetOrdinal("bad")) == "BAD";
        Rely = reader.GetString(reader.GetOrdinal("rely")) == "RELY";
        Modified = (DateTime)reader.GetValue(reader.GetOrdinal("last_change"));
        // Index owner and name are read only at this higher version threshold and otherwise stay
        // null.
        if (((OracleDataConnectionSupport)
            ConnectionSupport).ServerVersionNumber >= 90000) {
          IndexOwner = reader.GetString(reader.GetOrdinal("index_owner"));
          IndexName = reader.GetString(reader.GetOrdinal("index_name"));
        }
      }
    }

    /// <summary>
    /// Chooses the catalog view by schema type: CustomUser and AllObjects run the same
    /// owner-filtered query on `all_cons_columns`, while CurrentUser queries `user_cons_columns`
    /// without an owner. Each returned name is looked up with `FindColumnByName`, and names with no
    /// matching column are skipped.
    /// </summary>
    protected override void LoadColumns(IList columnReferences) {
      IDataReader reader = null;
      OracleTable table = (OracleTable)this.Table;
      try {
        switch (((OracleDataConnectionSupport)ConnectionSupport).SchemaType) {
          case SchemaType.CustomUser:
            reader = ConnectionSupport.ExecuteReader(
                string.Format(
                    "SELECT "
                    + "col.column_name "
                    + "FROM "
                    + "sys.all_cons_columns col "
                    + "WHERE "
                    + "col.owner = '{0}' and col.table_name = '{1}' and "
                    + "col.constraint_name = '{2}'",
                    EscapeLiteral(table.Owner), EscapeLiteral(this.Table.Name),
                    EscapeLiteral(Name)));
            break;
          case SchemaType.CurrentUser:
            reader = ConnectionSupport.ExecuteReader(
                string.Format(
                    "SELECT "
                    + "col.column_name "
                    + "FROM "
                    + "sys.user_cons_columns col "
                    + "WHERE "
                    + "col.table_name = '{0}' and "
                    + "col.constraint_name = '{1}'",
                    EscapeLiteral(this.Table.Name),
                    EscapeLiteral(Name)));
            break;
          case SchemaType.AllObjects:
            reader = ConnectionSupport.ExecuteReader(
                string.Format(
                    "SELECT "
                    + "col.column_name "
                    + "FROM "
                    + "sys.all_cons_columns col "
                    + "WHERE "
                    + "col.owner = '{0}' and col.table_name = '{1}' and "
                    + "col.constraint_name = '{2}'",
                    EscapeLiteral(table.Owner), EscapeLiteral(this.Table.Name),
                    EscapeLiteral(Name)));
            break;
        }
        if (reader != null) {
          while (reader.Read()) {
            DbColumn col = FindColumnByName(reader.GetString(0));
            if (col != null) {
              DbColumnReference reference = new DbColumnReference(col);
              columnReferences.Add(reference);
            }
          }
        }

        reader.Close();
      }
      finally {
        if (reader != null) {
          reader.Close();
        }
      }
    }

    /// <summary>
    /// Doubles single quotes so a name can sit inside a SQL string literal, e.g. O'NEIL becomes
    /// O''NEIL; null stays null.
    /// </summary>
    private static string EscapeLiteral(string value) {
      return value == null ? null : value.Replace("'", "''");
    }

    public override string GetScript(DbObject dbObject) {
      // The argument must implement `IOracleConstraint`, or the cast throws.
      return ((OracleTable)Table).GenerateConstraintChange(
          this, (IOracleConstraint)dbObject, 0);
    }

    /// <summary>
    /// Builds an inline clause such as CONSTRAINT &lt;quoted PK_T&gt; PRIMARY KEY (&lt;quoted
    /// A&gt;, &lt;quoted B&gt;), quoting the names through `IdentifierQuoter`. Each non-default
    /// state is then appended on its own line.
    /// </summary>
    public override string GetDdl() {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
      IdentifierQuoter dialect = IdentifierQuoter.GetInstance();
      sb.AppendFormat("CONSTRAINT {0}", dialect.FormatAndQuoteName(Name));

      if (IsPrimary) {
        sb.Append(" PRIMARY KEY (");
      }
      else {
        sb.Append(" UNIQUE (");
      }

      for (int i = 0; i < Columns.Count; i++) {
        if (i > 0) {
          sb.Append(", ");
        }
        sb.Append(dialect.FormatAndQuoteName(Columns.GetItem(i).Name));
      }

      sb.Append(')');

      // Only the exact strings "DEFERRABLE" and "DEFERRED" add a clause; "NOT DEFERRABLE",
      // "IMMEDIATE" or null add nothing.
      if (Deferrable == "DEFERRABLE") {
        sb.AppendFormat("{0} {1}",
            Environment.NewLine, Deferrable);
      }

      if (Deferred == "DEFERRED") {
        sb.AppendFormat("{0} INITIALLY {1}",
            Environment.NewLine, Deferred);
      }

      if (!Enabled) {
        sb.AppendFormat("{0} {1}",
            Environment.NewLine, "DISABLE");
      }

      if (!Validated) {
        sb.AppendFormat("{0} {1}",
            Environment.NewLine, "NOVALIDATE");
      }

      if (Rely) {
        sb.AppendFormat("{0} {1}",
            Environment.NewLine, "RELY");
      }
      return sb.ToString();
    }

    public override ConstraintInserter GetDependencyChecker() {
      return new ScriptBuilder();
    }

    /// <summary>
    /// Issues DISABLE when the key is currently enabled and ENABLE otherwise. `Enabled` is flipped,
    /// and listeners are notified, only after the statement succeeds; on failure the error is shown
    /// and the state stays as it was. The wait indicator is always stopped in the finally block.
    /// </summary>
    private void EnableOrDisableClicked(object sender, EventArgs e) {
      string sql;
      if (Enabled) {
        sql = string.Format(
            "ALTER TABLE {0} {1} CONSTRAINT {2}",
            Table.FullName, "DISABLE", Name);
      }
      else {
        sql = string.Format(
            "ALTER TABLE {0} {1} CONSTRAINT {2}",
            Table.FullName, "ENABLE", Name);
      }
      ServiceManager.Wait.Start();
      try {
        ConnectionSupport.ExecuteNonQuery(sql);
        Enabled = !Enabled;
        ServiceManager.DbObjectEvents.OnDbObjectChanged(this);

        ServiceManager.Output.OutputString(string.Format(
            UiStrings.ConstraintStatusChanged(), FullName));
      }
      catch (Exception exc) {
        ServiceManager.Messages.ShowError(DbObject.DbExplorerWindow, exc);
      }
      finally {
        ServiceManager.Wait.Stop();
      }
    }

    /// <summary>
    /// Unique keys that are not duplicates are dropped by their column list, e.g. ALTER TABLE S.T DROP
    /// UNIQUE (A, B); columns are loaded first if the list is still empty. A primary key is dropped
    /// with DROP PRIMARY KEY.
    /// </summary>
    protected override string GetDropIndexSql() {
      if (IsDuplicate)
        return base.GetDropIndexSql();

      if (IsPrimary)
        return "ALTER TABLE " + Table.FullName + " DROP PRIMARY KEY";

      // Column names are appended as stored, without the quoting `GetDdl` applies.
      string columns = "UNIQUE (";
      if (Columns.Count == 0)
        Columns.LoadObjects();
      for (int i = 0; i < Columns.Count; i++) {
        if (i > 0)
          columns += ", ";
        columns += Columns.GetItem(i).Name;
      }
      columns += ")";

      return "ALTER TABLE " + Table.FullName + " DROP " + columns;
    }

    /// <summary>
    /// Appends exactly one item after the base items. Its label follows the `Enabled` state at the
    /// time the menu is built, while the handler reads `Enabled` again when it is clicked.
    /// </summary>
    public override ContextMenuItem[] GetContextMenuItems() {
      ContextMenuItem[] baseItems = base.GetContextMenuItems();
      ContextMenuItem[] items = new ContextMenuItem[baseItems.Length + 1];
      baseItems.CopyTo(items, 0);

      if (Enabled) {
        items[baseItems.Length] = new ContextMenuItem(
            UiStrings.DisableConstraintMenu(), new EventHandler(EnableOrDisableClicked));
      }
      else {
        items[baseItems.Length] = new ContextMenuItem(
            UiStrings.EnableConstraintMenu(), new EventHandler(EnableOrDisableClicked));
      }
      return items;
    }

    #endregion // Methods
  }
}
