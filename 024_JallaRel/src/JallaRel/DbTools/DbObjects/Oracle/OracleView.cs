/*
 * Models an Oracle view: loading its header, text and Oracle-specific attributes from the catalog,
 * reading its columns and triggers, and producing CREATE or RENAME scripts. `Describe` is the main
 * refresh path. It sets a flag so `LoadFromReader` also reads the view text, then
 * `ReadRestrictionInfo` strips any trailing WITH CHECK/WITH READ clause from that text into flags,
 * and `GetDdl` later re-appends the clause from those flags. Catalog queries pick user_, all_ or
 * owner-filtered views according to the connection's schema type, with names escaped by
 * `EscapeLiteral`. Triggers load lazily through a collection whose loader is `LoadTriggers`.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle {
  internal class OracleView : DbView {
    private string constraint = null;
    /// <summary>
    /// Starts as "VALID" until a catalog row says otherwise.
    /// </summary>
    private string status = "VALID";
    private DateTime created = DateTime.MinValue;
    private DateTime modified = DateTime.MinValue;
    private string typeText = null;
    private string oidText = null;
    private string viewTypeOwner = null;
    private string viewType = null;
    private bool force = false;
    private bool restriction = false;
    /// <summary>
    /// True only while `Describe` runs, so `LoadFromReader` reads the large view text only on a
    /// full describe.
    /// </summary>
    private bool describing = false;
    private DbObjectCollection triggers;

    public OracleView(string name, string owner, IDataConnectionSupport connectionSupport)
        : base(name, owner, connectionSupport) {
      // The trigger list is not queried here; the collection calls `LoadTriggers` when it needs
      // its contents.
      triggers = new DbObjectCollection(ResourceStrings.Triggers(), new ListLoader(LoadTriggers));
      triggers.SetMenuItems(new ContextMenuItem[]
      {
        new ContextMenuItem(UiStrings.AddTriggerMenu(), new EventHandler(ShowObjectActions))
      });
    }

    public OracleView(IDataReader reader, IDataConnectionSupport connectionSupport)
        : this("", "", connectionSupport) {
      LoadFromReader(reader);
    }

    #region Properties

    [ReadOnly(true)]
    public string Constraint {
      get { return constraint; }
      set { constraint = value; }
    }

    [ReadOnly(true)]
    public DateTime Created {
      get { return created; }
      set { created = value; }
    }

    [ReadOnly(true)]
    public bool Force {
      get { return force; }
      set { force = value; }
    }

    [ReadOnly(true)]
    public DateTime Modified {
      get {
        // Hides a modification time equal to the creation time, e.g. if both are the same instant
        // the getter returns `DateTime.MinValue`; otherwise it returns the stored value.
        return DateTime.Compare(modified, created) == 0 ? DateTime.MinValue : modified;
      }
      set { modified = value; }
    }

    [ReadOnly(true)]
    public string OidText {
      get { return oidText; }
      set { oidText = value; }
    }

    [Browsable(true)]
    [ReadOnly(true)]
    public bool ReadOnly {
      get { return base.ReadOnly; }
      set { base.ReadOnly = value; }
    }

    [Browsable(false)]
    [ReadOnly(true)]
    public bool Restriction {
      get { return restriction; }
      set { restriction = value; }
    }

    [Browsable(false)]
    public DbObjectCollection Triggers {
      get { return triggers; }
    }

    [ReadOnly(true)]
    public string TypeText {
      get { return typeText; }
      set { typeText = value; }
    }

    [Browsable(false)]
    public SchemaType SchemaType {
      get {
        return ((OracleDataConnectionSupport)ConnectionSupport).SchemaType;
      }
    }

    [ReadOnly(true)]
    public string Status {
      get { return status; }
      set { status = value; }
    }

    [ReadOnly(true)]
    public string ViewTypeOwner {
      get { return viewTypeOwner; }
      set { viewTypeOwner = value; }
    }

    [ReadOnly(true)]
    public string ViewType {
      get { return viewType; }
      set { viewType = value; }
    }

    public override string Sql {
      get { return base.Sql; }
      // Only this setter trims the script; code that writes `base.Sql` directly bypasses the
      // trimming.
      set { base.Sql = DbScriptHelper.TrimScript(value); }
    }

    #endregion // Properties

    #region Methods

    public override object Clone() {
      OracleView dbObject = new OracleView(
          Name, Owner, ConnectionSupport);
      CopyTo2(dbObject);
      return dbObject;
    }

    /// <summary>
    /// Copies the backing fields directly; the trigger collection and the `describing` flag are not
    /// copied.
    /// </summary>
    public override void CopyTo(DbObject dbObject) {
      base.CopyTo(dbObject);

      OracleView viewObject = (OracleView)dbObject;
      viewObject.constraint = constraint;
      viewObject.status = status;
      viewObject.created = created;
      viewObject.modified = modified;
      viewObject.typeText = typeText;
      viewObject.oidText = oidText;
      viewObject.viewTypeOwner = viewTypeOwner;
      viewObject.viewType = viewType;
      viewObject.force = force;
      viewObject.restriction = restriction;
    }

    /// <summary>
    /// Compares base equality plus constraint, status, view type, type owner and the force flag;
    /// times, `TypeText`, `OidText` and the restriction flags are not compared here. `GetScript`
    /// relies on this to decide whether to emit DDL.
    /// </summary>
    public override bool Equals(object dbObject) {
      bool result = false;
        if (dbObject is OracleView) {
            OracleView o = (OracleView)dbObject;
            result =
              base.Equals(dbObject) &&
              o.Constraint == Constraint &&
              o.Status == Status &&
              o.ViewType == ViewType &&
              o.ViewTypeOwner == ViewTypeOwner &&
              o.Force == Force;
        }
      return result;
    }

    public override int GetHashCode2() {
      return base.GetHashCode2();
    }

    protected override SqlDocument CreateQueryBuilder() {
      return new OracleDataConnection(
          ConnectionSupport.Factory, ObjectTypes.View);
    }

    public override ChildFactory CreateScriptPage() {
      return new DependencyInfo();
    }

    /// <summary>
    /// Clears `Columns` and refills it in `column_id` order. The outer join to `user_clu_columns`
    /// adds cluster name and a row number where they exist. Each row becomes an `OracleColumn`, and
    /// a matching column reference is added to `ColumnReferences`.
    /// </summary>
    protected override void ReadColumns(IList columns) {
      IDataReader reader = null;
      Columns.Clear();
      try {
        switch (SchemaType) {
          case SchemaType.CustomUser:
            reader = ConnectionSupport.ExecuteReader(
                string.Format(
                    @"SELECT "
                    + "c.Cluster_name, c.row_num, t.* "
                    + "FROM "
                    + "sys.all_tab_columns t, "
                   + "(select clu.*, rownum row_num "
                   + "from user_clu_columns clu "
                   + "where table_name = '{1}') c "
                   + "WHERE "
                   + "t.owner = '{0}' and t.table_name = '{1}' and t.column_name = "
                   + "c.tab_column_name (+) order by column_id",
                    EscapeLiteral(Owner), EscapeLiteral(this.Name)));
            break;
          case SchemaType.CurrentUser:
            reader = ConnectionSupport.ExecuteReader(
                string.Format(
                    @"SELECT "
                    + "c.Cluster_name, c.row_num, t.* "
                    + "FROM "
                    + "sys.user_tab_columns t, "
                   + "(select clu.*, rownum row_num "
                   + "from user_clu_columns clu "
                   + "where table_name = '{0}') c "
                   + "WHERE "
                   + "t.table_name = '{0}' and t.column_name = "
                   + "c.tab_column_name (+) order by column_id",
                    EscapeLiteral(this.Name)));
            break;
          case SchemaType.AllObjects:
            reader = ConnectionSupport.ExecuteReader(
                string.Format(
                    @"SELECT "
                    + "c.Cluster_name, c.row_num, t.* "
                    + "FROM "
                    + "sys.all_tab_columns t, "
                      + "(select clu.*, rownum row_num "
                      + "from user_clu_columns clu "
                      + "where table_name = '{1}') c "
                   + "WHERE "
                   + "t.owner = '{0}' and t.table_name = '{1}' and t.column_name = "
                   + "c.tab_column_name (+) order by column_id",
                    EscapeLiteral(Owner), EscapeLiteral(this.Name)));
            break;
        }
        if (reader != null) {
          while (reader.Read()) {
            OracleColumn column = new OracleColumn(reader, this);
            Columns.AddObject(column);
            ColumnReferences.AddObject(new DbColumnReference(column));
          }
          reader.Close();
        }
      }
      finally {
        if (reader != null) {
          reader.Close();
        }
      }
    }

    /// <summary>
    /// Joins the object and trigger catalogs on trigger name to get each trigger with its status
    /// and times, and builds an `OracleTrigger` from every row. Errors are shown rather than
    /// thrown, so the list keeps whatever rows were read before the failure.
    /// </summary>
    private void LoadTriggers(IList triggers) {
      IDataReader reader = null;
      try {
        switch (SchemaType) {
          case SchemaType.CustomUser:
            reader = ConnectionSupport.ExecuteReader(
                string.Format(
                    "SELECT "
                    + "t.*, o.status as valid, o.created, o.last_ddl_time "
                    + "FROM "
                    + "sys.all_objects o, "
                    + "sys.all_triggers t "
                    + "WHERE "
                    + "o.object_type = 'TRIGGER' AND "
                    + "o.owner = '{0}' AND t.owner = '{0}' AND "
                    + "('{1}' IS NULL OR t.table_name = '{1}') AND "
                    + "o.object_name = t.trigger_name",
                    EscapeLiteral(Owner), EscapeLiteral(Name)));
            break;
          case SchemaType.CurrentUser:
            reader = ConnectionSupport.ExecuteReader(
                string.Format(
                    "SELECT "
                    + "user, t.*, o.status as valid, o.created, o.last_ddl_time "
                    + "FROM "
                    + "sys.user_objects o, "
                    + "sys.user_triggers t "
                    + "WHERE "
                    + "o.object_type = 'TRIGGER' AND "
                    + "('{1}' IS NULL OR t.table_name = '{1}') AND "
                    + "o.object_name = t.trigger_name",
                      EscapeLiteral(Owner),  EscapeLiteral(Name)));
            break;
          case SchemaType.AllObjects:
            reader = ConnectionSupport.ExecuteReader(
                string.Format(
                    "SELECT "
                    + "t.*, o.status as valid, o.created, o.last_ddl_time "
                    + "FROM "
                    + "sys.all_objects o, "
                    + "sys.all_triggers t "
                    + "WHERE "
                    + "o.object_type = 'TRIGGER' AND "
                    + "o.owner = t.owner AND "
                    + "('{0}' IS NULL OR o.owner ='{0}')AND "
                    + "('{1}' IS NULL OR t.table_name = '{1}') AND "
                    + "o.object_name = t.trigger_name",
                      EscapeLiteral(Owner),  EscapeLiteral(Name)));
            break;
        }
        if (reader != null) {
          while (reader.Read()) {
            OracleTrigger trigger = new OracleTrigger(reader, ConnectionSupport);
            triggers.Add(trigger);            
          }
          reader.Close();
        }
      }
      catch (Exception e) {
        ServiceManager.Messages.ShowError((IWin32Window)null, e);
      }
    }

    /// <summary>
    /// Doubles single quotes for use inside SQL literals, e.g. A'B becomes A''B; null stays null.
    /// </summary>
    private static string EscapeLiteral(string value) {
      return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// The order matters: the header row and text are loaded first, then `ReadRestrictionInfo`
    /// parses that text, then the column references are reloaded and listeners are told that the
    /// object and its children changed. The finally block always clears `describing` and stops the
    /// wait indicator, even on error.
    /// </summary>
    public override void Describe() {
      ServiceManager.Wait.Start();
      describing = true;
      try {
        string sql = "";
        CommandAccessor cmd = (CommandAccessor)ConnectionSupport.CreateCommand("");
        switch (((OracleDataConnectionSupport)ConnectionSupport).SchemaType) {
          case SchemaType.CustomUser:
            sql = string.Format(
                @"SELECT "
                + "o.object_name, o.owner, o.status, o.created, "
                    + "o.last_ddl_time, v.* "
                + "FROM sys.all_objects o, sys.all_views v "
                + "WHERE o.object_type = 'VIEW' AND o.owner = '{0}' AND "
                    + "v.owner = '{0}' AND "
                + "o.object_name = v.view_name AND v.view_name = :name",
                EscapeLiteral(Owner));
            break;
          case SchemaType.AllObjects:
            sql = string.Format(
               "SELECT "
                + "o.object_name, o.owner, o.status, o.created, o.last_ddl_time, v.* "
                + "FROM sys.all_objects o, sys.all_views v "
                + "WHERE o.object_type = 'VIEW' AND "
                + "o.object_name = v.view_name AND o.owner = "
                + "v.owner AND o.owner = '{0}' AND v.view_name = :name",
                EscapeLiteral(Owner));
            break;
          case SchemaType.CurrentUser:
            sql = string.Format(
               "SELECT "
                + "o.object_name, user, o.status, o.created, o.last_ddl_time, v.* "
                + "FROM sys.user_objects o, sys.user_views v "
                + "WHERE o.object_type = 'VIEW' AND o.object_name = v.view_name AND "
                + "v.view_name = :name");
            break;
        }
        cmd.CommandText = sql;
        ((OracleParameter)cmd.Parameters.FindByName("name")).Value = Name;
        IDataReader reader = null;
        try {
          reader = cmd.ExecuteReader();
          // Only the first row is used; if no row matches, the current properties stay unchanged.
          if (reader.Read()) {
            LoadFromReader(reader);
          }
        }
        finally {
          if (reader != null && !reader.IsClosed) {
            reader.Close();
          }
        }

        ReadRestrictionInfo();
        ColumnReferences.Clear();
        ColumnReferences.LoadObjects();
        ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
        ServiceManager.DbObjectEvents.OnChildrenInvalidated(this);
      }
      finally {
        describing = false;
        ServiceManager.Wait.Stop();
      }
    }

    /// <summary>
    /// Returns true when at least one view of this owner matches the name; lowering both sides
    /// makes the match case-insensitive, e.g. Name "Emp_V" matches EMP_V.
    /// </summary>
    public override bool CanCreate() {
      IDataReader reader = null;
      bool result = false;
      try {
        reader = ConnectionSupport.ExecuteReader(
            string.Format(
                "SELECT object_name "
                + "FROM sys.all_objects o "
                + "WHERE o.owner = '{0}' "
                + "AND o.object_type = '{1}' "
                + "AND LOWER(o.object_name) = '{2}'",
                EscapeLiteral(Owner), "VIEW", EscapeLiteral(Name.ToLower())));
        while (reader.Read()) {
          result = true;
        }
      }
      finally {
        if (reader != null) {
          reader.Close();
        }
      }
      return result;
    }

    /// <summary>
    /// Resets all restriction state first, so a view with no such clause ends with every flag false
    /// and no constraint name.
    /// </summary>
    private void ReadRestrictionInfo() {
    CheckOption = false;
    ReadOnly = false;
    restriction = false;
    constraint = null;

      string sql = Sql.ToUpper();

    // Searches an uppercased copy, so any letter case matches; a WITH CHECK match takes priority
    // over WITH READ. With neither present the method returns without changing `Sql`.
    int lastIndex = sql.IndexOf("WITH CHECK", 0);
    if (lastIndex == -1)
    {
        lastIndex = sql.IndexOf("WITH READ", 0);
        if (lastIndex == -1 || lastIndex > base.Sql.Length)
            return;
    }

      // Tokenizes only the tail of the original text, starting at the found clause.
      sql = base.Sql.Substring(lastIndex, base.Sql.Length - lastIndex);
      SqlTokenizer lex = new SqlTokenizer(sql, SqlSyntax.KeywordTable, SqlSyntax.SymbolTable, 
          SqlTokenizerOptions.NewLine | SqlTokenizerOptions.Control | SqlTokenizerOptions.BlockComment | SqlTokenizerOptions.LineComment);
      SqlToken tok = lex.GetNextToken();
      while (tok.TokenType != SqlTokenType.EndOfFile) {
        // Only a token with this symbol code triggers a look at the following token for CHECK or
        // READ.
        if (tok.SymbolCode == 3010) {
          tok = lex.GetNextToken();
          if (tok.GetUpperText() == "CHECK") {
            // Found 'WITH CHECK OPTION'
            CheckOption = true;
            // The two advances move past the token after CHECK and land on the one after it, where
            // an optional CONSTRAINT keyword and name may follow.
            tok = lex.GetNextToken();
            tok = lex.GetNextToken();
            if (tok.GetUpperText() == "CONSTRAINT") {
              // Found Constraint name
              tok = lex.GetNextToken();
              Constraint = tok.GetUpperText();
            }
          }
          else if (tok.GetUpperText() == "READ") {
            tok = lex.GetNextToken();
            if (tok.GetUpperText() == "ONLY") {
              ReadOnly = true;
            }
          }
          // Once either flag is set, the view text is cut back to the part before the clause, so
          // the clause exists only as flags until `GetDdl` rebuilds it. The cut writes `base.Sql`,
          // so the trimming setter is not applied.
          Restriction = ReadOnly || CheckOption;
          if (Restriction) {
            base.Sql = Sql.Substring(0, lastIndex);
            break;
          }
        }
        tok = lex.GetNextToken();
      }
    }

    /// <summary>
    /// The first five ordinals assume the select order used by `Describe`: name, owner or user,
    /// status, created and last DDL time. Both times are cast directly to `DateTime`.
    /// </summary>
    protected override void LoadFromReader(IDataReader reader) {
      Name = reader.GetString(0);
      Owner = reader.GetString(1);
      Status = reader.GetString(2);
      // An INVALID status sets an overlay index, and any other status clears it to -1.
      if (Status == "INVALID")
        OverlayIndex = 130;
      else
        OverlayIndex = -1;

      object o = reader.GetValue(3);
      created = (DateTime)o;

      o = reader.GetValue(4);
      modified = (DateTime)o;

      if (describing)
        Sql = (string)reader.GetString(reader.GetOrdinal("text"));

      // Above this server version number the four type and OID columns are read with `as string`,
      // so DB nulls become null.
      if (((OracleDataConnectionSupport)
          ConnectionSupport).ServerVersionNumber >= 80000) {
        typeText = reader.GetValue(reader.GetOrdinal("type_text")) as string;
        oidText = reader.GetValue(reader.GetOrdinal("oid_text")) as string;
        viewTypeOwner = reader.GetValue(reader.GetOrdinal("view_type_owner")) as string;
        viewType = reader.GetValue(reader.GetOrdinal("view_type")) as string;
      }
    }

    /// <summary>
    /// Emits a RENAME when the names differ, then compares a clone carrying the old name against
    /// the other view, so the rename alone does not trigger DDL. E.g. a view renamed from V1 to V2
    /// with changed `Force` produces a RENAME, a blank-line separator, then the full CREATE
    /// statement.
    /// </summary>
    public override string GetScript(DbObject dbObject) {
      OracleView view = (OracleView)dbObject;
      System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);

      int schemaCount = 0;
      if (!IdentifierQuoter.GetInstance().NamesEqual(Name, view.Name)) {
        sb.Append(string.Format(
            "RENAME {0} TO {1}",
            view.Name, IdentifierQuoter.GetInstance().FormatAndQuoteName(Name)));
        schemaCount++;
      }

      OracleView clone = (OracleView)Clone();
      clone.Name = view.Name;
      if (!clone.Equals(view)) {
        if (schemaCount > 0)
          sb.Append(";\r\n\r\n");
        sb.Append(GetDdl());
      }

      return sb.ToString();
    }

    /// <summary>
    /// Produces CREATE [OR REPLACE] [FORCE] VIEW name, an optional quoted column list with one name
    /// per line, AS, the trimmed query text and any restriction clause. OR REPLACE is added
    /// whenever the view is not marked as not yet created.
    /// </summary>
    public override string GetDdl() {
        System.Text.StringBuilder view = new System.Text.StringBuilder(256);
        view.Append("CREATE ");
      if (!IsNotCreated)
        view.Append("OR REPLACE ");
      if (Force)
        view.Append("FORCE ");

      view.AppendFormat("VIEW {0}", FullName);

      if (ColumnReferences.Count > 0) {
        view.AppendFormat(" ({0}  ", Environment.NewLine);
        for (int i = 0; i < ColumnReferences.Count; i++) {
          if (i > 0)
            view.AppendFormat(",{0}  ", Environment.NewLine);
          view.Append(IdentifierQuoter.GetInstance().FormatAndQuoteName(ColumnReferences.GetItem(i).Name));
        }
        view.AppendFormat("{0})", Environment.NewLine);
      }

      view.AppendFormat("{0}AS{0}", Environment.NewLine);
      // `TrimEnd` with an empty array removes trailing white space.
      view.AppendFormat("  {0}{1}", Sql.TrimEnd(new char[] { }), Environment.NewLine);
      // Rebuilds the clause stripped by `ReadRestrictionInfo`: READ ONLY wins over CHECK OPTION,
      // and a constraint name is added only when one is set.
      if (restriction) {
        view.Append("WITH ");
        if (ReadOnly) {
          view.Append("READ ONLY");
        }
        else {
          view.Append("CHECK OPTION");
          if (!string.IsNullOrEmpty(Constraint))
            view.AppendFormat(" CONSTRAINT {0}", Constraint);
        }
      }

      return view.ToString();
    }

    public void ShowObjectActions(object sender, EventArgs e) {
      ObjectActionRunner.Run(ConnectionSupport, ResourceStrings.Trigger(), Owner);
    }

    /// <summary>
    /// Does nothing if the name is unchanged by an ordinal comparison; otherwise `Name` is updated
    /// only after the RENAME succeeds.
    /// </summary>
    public override void Rename(string newName) {
      if (Name != newName) {
        ConnectionSupport.ExecuteNonQuery(
            string.Format(
            "RENAME {0} TO {1}",
            Name, IdentifierQuoter.GetInstance().FormatAndQuoteName(newName)));
        Name = newName;
      }
    }

    public override string QualifiedName() {
        // Prefixes the owner only under the AllObjects schema type, e.g. SCOTT.EMP_V; the other
        // types give the bare name.
        if (SchemaType == SchemaType.AllObjects)
          return Owner + "." + base.Name;
        else
          return base.Name;
    }

    public override bool IsLocal() {
        // Local means the schema type is not AllObjects and the owner equals the connection's
        // database name.
        return SchemaType != SchemaType.AllObjects && 
          ((OracleDataConnectionSupport)ConnectionSupport).Database == Owner;
    }

    public override INode[] GetChildNodes() {
        // A view not yet created has no child nodes; otherwise it has its column references and
        // triggers.
        if (IsNotCreated)
          return new INode[] { };

        return new INode[]
        {
          ColumnReferences,
          triggers
        };
    }

    public override void OnDelete() {
      ServiceManager.Wait.Start();
      try {
        // If the DROP fails, the base delete, change event and output message are all skipped, but
        // the wait indicator still stops.
        ConnectionSupport.ExecuteNonQuery("DROP VIEW " + FullName + " CASCADE CONSTRAINTS");
        base.OnDelete();
        ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
        ServiceManager.Output.OutputString(string.Format(
            ResourceStrings.ViewDropped(), FullName));
      }
      finally {
        ServiceManager.Wait.Stop();
      }

    }

    #endregion // Methods
  }
}
