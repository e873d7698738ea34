using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
  public class OracleMaterializedView : OracleTable, IDbView
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="OracleMaterializedView"/> class.
    /// </summary>
    /// <param name="viewName">The matview name.</param>
    /// <param name="schema">The owner.</param>
    /// <param name="connectionSupport">The connection support.</param>
    public OracleMaterializedView(string viewName, string schema, IDataConnectionSupport connectionSupport)
      : base(viewName, schema, connectionSupport)
    {
      ObjectType = "Materialized View";
      TypeForExistsCommand = "MATERIALIZED VIEW";
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OracleMaterializedView"/> class.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="connectionSupport">The connection support.</param>
    public OracleMaterializedView(IDataReader reader, IDataConnectionSupport connectionSupport, bool readText)
      : this("", "", connectionSupport)
    {
      // The empty name and owner set by the chained constructor are expected to be replaced from
      // the reader row.
      InitializeFromReader(reader, readText);
    }

    /// <summary>
    /// Gets a value indicating whether this object supports rename operations.
    /// </summary>
    /// <value><c>true</c> if this instance can rename; otherwise, <c>false</c>.</value>
    public override bool CanRename
    {
      get { return false; }
    }

    /// <summary>
    /// Gets the updatable.
    /// </summary>
    /// <value>The updatable.</value>
    [ReadOnly(true)]
    public bool Updatable
    {
      get { return updatable; }
      set { updatable = value; }
    }

    /// <summary>
    /// Gets the rewite enabled.
    /// </summary>
    /// <value>The rewite enabled.</value>
    [ReadOnly(true)]
    public bool RewiteEnabled
    {
      get { return rewriteEnabled; }
      set { rewriteEnabled = value; }
    }

    /// <summary>
    /// Gets the rewrite capability.
    /// </summary>
    /// <value>The rewrite capability.</value>
    [ReadOnly(true)]
    public string RewriteCapability
    {
      get { return rewriteCapability; }
      set { rewriteCapability = value; }
    }

    /// <summary>
    /// Gets the refresh mode.
    /// </summary>
    /// <value>The refresh mode.</value>
    [ReadOnly(true)]
    public string RefreshMode
    {
      get { return refreshMode; }
      set { refreshMode = value; }
    }

    /// <summary>
    /// Gets the update log.
    /// </summary>
    /// <value>The update log.</value>
    [ReadOnly(true)]
    public string UpdateLog
    {
      get { return updateLog; }
      set { updateLog = value; }
    }

    /// <summary>
    /// Gets the refresh method.
    /// </summary>
    /// <value>The refresh method.</value>
    [ReadOnly(true)]
    public string RefreshMethod
    {
      get { return refreshMethod; }
      set { refreshMethod = value; }
    }

    /// <summary>
    /// Gets the build mode.
    /// </summary>
    /// <value>The build mode.</value>
    [ReadOnly(true)]
    public string BuildMode
    {
      get { return buildMode; }
      set { buildMode = value; }
    }

    /// <summary>
    /// Gets the fast refreshable.
    /// </summary>
    /// <value>The fast refreshable.</value>
    [ReadOnly(true)]
    public string FastRefreshable
    {
      get { return fastRefreshable; }
      set { fastRefreshable = value; }
    }

    /// <summary>
    /// Gets the last refresh type.
    /// </summary>
    /// <value>The last refresh type.</value>
    [ReadOnly(true)]
    public string LastRefreshType
    {
      get { return lastRefreshType; }
    }

    /// <summary>
    /// Gets the last refresh date.
    /// </summary>
    /// <value>The last refresh date.</value>
    [ReadOnly(true)]
    public string LastRefreshDate
    {
      get { return lastRefreshDate; }
    }

    /// <summary>
    /// Gets the staleness.
    /// </summary>
    /// <value>The staleness.</value>
    [ReadOnly(true)]
    public string Staleness
    {
      get { return staleness; }
    }

    /// <summary>
    /// Gets the compile state.
    /// </summary>
    /// <value>The compile state.</value>
    [ReadOnly(true)]
    public string CompileState
    {
      get { return compileState; }
    }

    /// <summary>
    /// Gets a value indicating whether to use index.
    /// </summary>
    /// <value><c>true</c> if to use index; otherwise, <c>false</c>.</value>
    [ReadOnly(true)]
    public bool UseIndex
    {
      get { return useIndex; }
      set { useIndex = value; }
    }

    /// <summary>
    /// Gets the stale since.
    /// </summary>
    /// <value>The stale since.</value>
    [ReadOnly(true)]
    public DateTime StaleSince
    {
      get { return staleSince; }
    }

    /// <summary>
    /// Type of the refresh (PK / ROWID)
    /// </summary>
    [ReadOnly(true)]
    public string RefreshType
    {
      get { return refType; }
      set { refType = value; }
    }

    /// <summary>
    /// Date to refresh for first.
    /// </summary>
    /// <value>The start.</value>
    [ReadOnly(true)]
    public DateTime StartWith
    {
      get { return startW; }
      set { startW = value; }
    }

    /// <summary>
    /// Gets or sets the begin.
    /// </summary>
    /// <value>The begin.</value>
    [ReadOnly(true)]
    public string Next
    {
      get { return next; }
      set { next = value; }
    }

    /// <summary>
    /// Master rollback segment name
    /// </summary>
    [ReadOnly(true)]
    public string MasterRollbackSegment
    {
      get { return masterRollbackSeg; }
      set { masterRollbackSeg = value; }
    }

    /// <summary>
    /// Local rollback segment name
    /// </summary>
    [ReadOnly(true)]
    public string LocalRollbackSegment
    {
      get { return rollbackSeg; }
      set { rollbackSeg = value; }
    }

    /// <summary>
    /// Error que deu o Materialized View se foi quebrado o refresh
    /// </summary>
    /// <value>The error.</value>
    [ReadOnly(true)]
    public int Error
    {
      get { return error; }
    }

    [ReadOnly(true)]
    public bool Prebuilt
    {
      get { return prebuilt; }
      set { prebuilt = value; }
    }

    /// <summary>
    /// Gets or sets the SQL.
    /// </summary>
    /// <value>The SQL query.</value>
    [Browsable(false)]
    public string Sql
    {
      get { return query; }
      set { query = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to use reduced precision.
    /// </summary>
    /// <value>
    /// <c>true</c> if to use reduced precision; otherwise, <c>false</c>.
    /// </value>
    [Browsable(false)]
    public bool ReducedPrecision
    {
      get { return reducedPrecision; }
      set { reducedPrecision = value; }
    }

    /// <summary>
    /// Creates and returns a copy of this object.
    /// </summary>
    /// <seealso cref="DbObject.Clone()"/>
    public override object Clone()
    {
      // Clone builds from the name and owner and then copies every field through CopyTo.
      OracleMaterializedView m = new OracleMaterializedView(Name, Owner, ConnectionSupport);
      CopyTo(m);
      return m;
    }

    public override string GetPath(SchemaType schemaType)
    {
      string name;

      if (schemaType == SchemaType.CustomUser)
      {
        OracleNameConverter c = OracleNameConverter.Instance;
        name = c.Build(Owner, Name);
      }
      else
        name = Name;

      return string.Format("{1}{0}{2}{0}{3}", '\u0001', Owner, GlossaryRes.MaterializedViews, name);

    }

    /// <summary>
    /// Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
    /// </summary>
    /// <param name="obj">The object to compare with the current <see cref="T:System.Object"></see>.</param>
    /// <returns>
    /// true if the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>; otherwise, false.
    /// </returns>
    public override bool Equals(object obj)
    {
      if (!base.Equals(obj))
        return false;

      OracleMaterializedView m = obj as OracleMaterializedView;

      if (m == null)
        return false;

      // Equality also needs matching Status, CompileState and StaleSince. The hash comes from the
      // base alone, which holds because equal objects are already equal at base level.
      return Status == m.Status && CompileState == m.CompileState && StaleSince == m.StaleSince;
    }

    /// <summary>
    /// Serves as a hash function for a particular type.
    /// </summary>
    /// <returns>
    /// A hash code for the current <see cref="T:System.Object"></see>.
    /// </returns>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    protected override string GetObjectStateQuery()
    {
      // Servers from version number 90000 up use the inherited query. Older ones match the name
      // case-insensitively and also accept objects typed UNDEFINED.
      if (ConnectionSupport.ServerVersionNumber >= 90000)
        return base.GetObjectStateQuery();

      return string.Format
      ("SELECT o.object_name, o.last_ddl_time FROM sys.all_objects o \r\nWHERE o.owner = '{0}' AND (o.object_type = 'MATERIALIZED VIEW' OR o.object_type = 'UNDEFINED') AND LOWER(o.object_name) = '{1}'",
        OracleNameConverter.Instance.DoubleStringQuote(Owner),
        OracleNameConverter.Instance.DoubleStringQuote(Name.ToLower()));
    }

    /// <summary>
    /// Initializes the object from the current row of the reader.
    /// </summary>
    /// <param name="reader">An open data reader.</param>
    /// <see cref="IDbObject.InitializeFromReader"/>
    public override void InitializeFromReader(IDataReader reader)
    {
      InitializeFromReader(reader, false);
    }

    /// <summary>
    /// Initializes from reader.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="readText">if set to <c>true</c> [read text].</param>
    public void InitializeFromReader(IDataReader reader, bool readText)
    {
      base.InitializeFromReader(reader);
      
      // The query text is read only on request or while describing, so callers that skip it never
      // touch the query column.
      if (readText || (describing > 0))
        query = reader.GetString(reader.GetOrdinal("query"));

      updatable = reader.GetString(reader.GetOrdinal("updatable")).ToUpper() == "Y";
      rewriteEnabled = reader.GetString(reader.GetOrdinal("rewrite_enabled")).ToUpper() == "Y";
      rewriteCapability = reader.GetString(reader.GetOrdinal("rewrite_capability"));
      refreshMode = reader.GetString(reader.GetOrdinal("refresh_mode")).ToUpper();

      // The refresh mode is stored upper-cased, and "ROW ID" is folded to "ROWID" so later
      // comparisons see one spelling.
      if (refreshMode.ToUpper() == "ROW ID")
      {
        refreshMode = "ROWID";
      }

      updateLog = reader.GetString(reader.GetOrdinal("update_log"));
      refreshMethod = reader.GetString(reader.GetOrdinal("refresh_method")).ToUpper();
      buildMode = reader.GetString(reader.GetOrdinal("build_mode")).ToUpper();
      fastRefreshable = reader.GetString(reader.GetOrdinal("fast_refreshable")).ToUpper();
      lastRefreshType = reader.GetString(reader.GetOrdinal("last_refresh_type")).ToUpper();

      
      // A null last refresh date leaves the previous value unchanged instead of clearing it.
      object lrd = reader.GetValue(reader.GetOrdinal("last_refresh_date"));
      if (lrd != DBNull.Value)
      {
        lastRefreshDate = Convert.ToString(lrd);
      }

      staleness = reader.GetString(reader.GetOrdinal("staleness")).ToUpper();
      compileState = reader.GetString(reader.GetOrdinal("compile_state")).ToUpper();

      // The column is inverted: use_no_index = 'N' means an index is used. Servers without this
      // column default to using an index.
      if (ConnectionSupport.IsSupported("SupportsMViewIndex"))
        useIndex = reader.GetString(reader.GetOrdinal("use_no_index")).ToUpper() == "N";
      else
        useIndex = true;

      // When the server lacks these columns, prebuilt is forced to false and plsFunc keeps its
      // previous value.
      if (ConnectionSupport.IsSupported("SupportsMViewUnknown"))
      {
        prebuilt = reader.GetString(reader.GetOrdinal("unknown_prebuilt")).ToUpper() == "Y";
        plsFunc = reader.GetString(reader.GetOrdinal("unknown_plsql_func")).ToUpper() == "Y";
      }
      else
        prebuilt = false;

      // A null START_WITH is stored as DateTime.MinValue, which the script builders treat as "no
      // start date".
      object dd = reader.GetValue(reader.GetOrdinal("START_WITH"));
      if (dd != DBNull.Value)
        startW = (DateTime)dd;
      else
        startW = DateTime.MinValue;


      next = reader.GetString(reader.GetOrdinal("NEXT"));
      refType = reader.GetString(reader.GetOrdinal("refresh_type"));

      masterRollbackSeg = reader.GetString(reader.GetOrdinal("MASTER_ROLLBACK_SEG"));

      // GetInt32 requires ERROR to be non-null; a null value throws.
      error = reader.GetInt32(reader.GetOrdinal("ERROR"));

      // se estivermos no Oracle 10 ou superior preenche o data stale
      if (ConnectionSupport.IsSupported("SupportsMViewStaleSince"))
      {
        object dstale = reader.GetValue(reader.GetOrdinal("stale_since"));
        if (dstale != DBNull.Value)
          staleSince = (DateTime)dstale;
      }
    }

    public override string GetDdlText(IOptionGroup options)
    {
      StringBuilder ddlText = new StringBuilder();
      StringBuilder storageOptionsText = new StringBuilder();
      GetStorageOptions(storageOptionsText, options);

      ddlText.Append(GetCreateTableText(options));

      // A prebuilt view reuses an existing table, so no IOT properties, storage, partition or
      // BUILD clause is written for it.
      if (prebuilt)
      {
        ddlText.Append("ON PREBUILT TABLE ");
        // The REDUCED PRECISION clause is written only for an object not yet created; otherwise it
        // is omitted.
        if (IsNotCreated)
        {
          if(reducedPrecision)
            ddlText.Append("WITH REDUCED PRECISION ");
          else
            ddlText.Append("WITHOUT REDUCED PRECISION ");
        }
        ddlText.Append(GetAdditionalOptionText(null));
      }
      else
      {
        GetIotProperties(ddlText);
        ddlText.Append(storageOptionsText);
        ddlText.Append(GetAdditionalOptionText(null));

        if (Partitioned)
          ddlText.Append(this.PartitionClause.GetDdlText(options));

        ddlText.Append(Environment.NewLine);
        ddlText.Append("BUILD " + buildMode);
      }

      ddlText.Append(Environment.NewLine);

      if (!useIndex)
        ddlText.Append("USING NO INDEX" + Environment.NewLine);

      // NEVER in either the refresh method or the refresh mode gives NEVER REFRESH, and then none
      // of the START/NEXT, WITH or rollback segment clauses are written.
      if (string.Compare(refreshMethod, "NEVER", true) == 0 ||
        string.Compare(refreshMode, "NEVER", true) == 0)
      {
        ddlText.Append("NEVER REFRESH" + Environment.NewLine);
      }
      else
      {
        ddlText.AppendFormat("REFRESH {0} ", refreshMethod.ToUpper());

        // The ON clause is left out only for DEMAND mode with a start date. For example, DEMAND
        // with no start date writes "ON DEMAND", and COMMIT always writes "ON COMMIT".
        if ((string.Compare(refreshMode, "DEMAND", true) != 0) || (startW == DateTime.MinValue))
          ddlText.AppendFormat("ON {0} ", refreshMode);

        bool excludeNextStart = options != null && (bool)options.GetValue("ExcludeStartNextForMView");

        // COMMIT-mode views get no START WITH or NEXT. The ExcludeStartNextForMView option also
        // suppresses both, but it is read only when options is not null.
        if (!excludeNextStart && string.Compare(refreshMode, "COMMIT", true) != 0)
        {
          // DateTime.MinValue means no start date. The .NET pattern "dd-MM-yyyy HH:mm:ss" produces
          // text that matches the Oracle mask 'dd-MM-yyyy HH24:mi:ss'.
          if (startW != DateTime.MinValue)
            ddlText.AppendFormat("{0}START WITH TO_DATE('{1}', 'dd-MM-yyyy HH24:mi:ss') ",
              Environment.NewLine, startW.ToString("dd-MM-yyyy HH:mm:ss"));

          if (!JallaRel.Common.Utils.IsEmpty(next))
            ddlText.AppendFormat("NEXT {0}", next);
        }

        if (string.Compare(refType, "ROWID", true) == 0)
          ddlText.Append(Environment.NewLine + "WITH ROWID");
        else
          ddlText.Append(Environment.NewLine + "WITH PRIMARY KEY ");

        ddlText.Append(Environment.NewLine + "USING ");

        // An empty segment name selects the DEFAULT form, and any other value is written as given.
        if (masterRollbackSeg == string.Empty)
          ddlText.Append("DEFAULT MASTER ROLLBACK SEGMENT ");
        else
          ddlText.AppendFormat("MASTER ROLLBACK SEGMENT {0}{1}",
            masterRollbackSeg, Environment.NewLine);

        if (rollbackSeg == string.Empty)
          ddlText.Append("DEFAULT LOCAL ROLLBACK SEGMENT ");
        else
          ddlText.AppendFormat("LOCAL ROLLBACK SEGMENT {0}{1}",
            rollbackSeg, Environment.NewLine);
      }

      if (updatable)
        ddlText.Append("FOR UPDATE" + Environment.NewLine);

      ddlText.AppendFormat("{0}{1} QUERY REWRITE{0}", Environment.NewLine, rewriteEnabled ? "ENABLE" : "DISABLE");
      ddlText.AppendFormat("AS{0}{1};", Environment.NewLine, query);

      // The prebuilt branch above does not put storage options into the CREATE statement, so they
      // are applied here as a separate ALTER after it.
      if (prebuilt && storageOptionsText.Length > 0)
      {
        ddlText.AppendFormat("{0}{0}", Environment.NewLine);
        ddlText.AppendFormat("ALTER MATERIALIZED VIEW {0} {1};", FullName, storageOptionsText);
      }

      // For Materialized Views, TABLE type will be used to search for constraints (PK, Check, etc) 
      // Unique Constraints (which physically are indexes) will get 'MATERIALIZED VIEW' as the type.

      TypeForExistsCommand = "TABLE";

      ddlText.Append(GetConstraintsAlter(null, null, options));

      TypeForExistsCommand = "MATERIALIZED VIEW";

      GetIndexes(ddlText, options);
      GetCommentsDdl(ddlText, options);
      return ddlText.ToString();
    }        

    public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
    {
      OracleMaterializedView m = originalObject as OracleMaterializedView;
    
			string theTable = base.GetAlterText(m, options);

      StringBuilder txt = new StringBuilder();

      // This method dereferences the cast result directly, so originalObject must be an
      // OracleMaterializedView.
      if (m.refreshMethod != refreshMethod)
      { txt.Append(refreshMethod + " "); };
    
      if (m.refreshMode != refreshMode)
        txt.AppendFormat("ON {0} ", refreshMode);

      if (refreshMode.ToUpper() != "COMMIT")
      {
        if (m.startW != startW)
          txt.AppendFormat("{0}START WITH TO_DATE('{1}', 'dd-MM-yyyy HH24:mi:ss') ",
            Environment.NewLine, startW.ToString("dd-MM-yyyy HH:mm:ss"));

        if (m.next != next)
        {
          // A NEXT clause is written for a changed value, except when the old value is the text
          // NULL and the new one is empty.
          if (m.next.ToUpper() != "NULL" || !JallaRel.Common.Utils.IsEmpty(next))
            txt.AppendFormat("{0}NEXT {1} ", Environment.NewLine, next);
        }
      }

      // Any change of refresh type writes WITH PRIMARY KEY, whatever the new type is.
      if (m.refType != refType)
        txt.Append(Environment.NewLine + "WITH PRIMARY KEY");

      if (m.masterRollbackSeg != masterRollbackSeg)
      {
        txt.Append(Environment.NewLine);
        if (JallaRel.Common.Utils.IsEmpty(masterRollbackSeg))
          txt.Append("USING DEFAULT MASTER ROLLBACK SEGMENT");
        else
          txt.Append("USING MASTER ROLLBACK SEGMENT " + masterRollbackSeg);
        txt.Append(Environment.NewLine);
      }

      // The REFRESH keyword is added only when at least one refresh clause changed. It is inserted
      // before USING INDEX is inserted at position 0, so USING INDEX ends up ahead of it.
      if (txt.Length > 0)
        txt.Insert(0, " REFRESH ");

      // Only a switch to using an index writes a clause here. A switch the other way writes
      // nothing.
      if (m.useIndex != useIndex && useIndex)
        txt.Insert(0, Environment.NewLine + "USING INDEX");

      if (m.rewriteEnabled != rewriteEnabled)
      {
        if (rewriteEnabled)
          txt.Append(" ENABLE QUERY REWRITE ");
        else
          txt.Append(" DISABLE QUERY REWRITE ");
      }     

      string s1 = "ALTER MATERIALIZED VIEW " + FullName + " ";

      // The table-level script and the view-level ALTER are joined with a blank line. An empty
      // result means nothing differs.
      if (theTable.Length == 0)
      {
        if (txt.Length == 0)
          return string.Empty;

        return s1 + txt.ToString() + ";";
      }

      if (txt.Length == 0)
        return theTable.ToString();

      return theTable + Environment.NewLine + Environment.NewLine + s1 + txt.ToString() + ";";

    }

    /// <summary>
    /// Gets the sql text to drop the object.
    /// </summary>
    /// <returns>A string containing the sql text to drop the object.</returns>
    public override string GetDropText(IOptionGroup options)
    {
      string s;

      // Null options mean the schema-qualified name is used.
      if (options == null || (bool)options.GetValue("UseSchemaNamePrefix"))
        s = FullName;
      else
        s = OracleNameConverter.Instance.Validate(Name, Utils.ValidateOptions.NameOnly);

      return "DROP MATERIALIZED VIEW " + s + ";";
    }

    protected override void CopyToGeneral(DbObject o)
    {
      base.CopyToGeneral(o);
      // This cast throws if o is not an OracleMaterializedView. reducedPrecision and error are not
      // copied here.
      OracleMaterializedView m = (OracleMaterializedView)o;
      m.updatable = updatable;
      m.rewriteEnabled = rewriteEnabled;
      m.rewriteCapability = rewriteCapability;
      m.refreshMode = refreshMode;
      m.updateLog = updateLog;
      m.refreshMethod = refreshMethod;
      m.buildMode = buildMode;
      m.fastRefreshable = fastRefreshable;
      m.lastRefreshType = lastRefreshType;
      m.lastRefreshDate = lastRefreshDate;
      m.staleness = staleness;
      m.prebuilt = prebuilt;
      m.plsFunc = plsFunc;
      m.compileState = compileState;
      m.useIndex = useIndex;
      m.staleSince = staleSince;
      m.query = query;
      m.startW = startW;
      m.next = next;
      m.refType = refType;
      m.masterRollbackSeg = masterRollbackSeg;
      m.rollbackSeg = rollbackSeg;
    }

    protected override string GetCreateTableText(IOptionGroup options)
    {
      // Null options mean the name gets the schema prefix, as in GetDropText.
      bool useSchemaPrefix = options == null || (bool)options.GetValue("UseSchemaNamePrefix");

      string createText = string.Format("CREATE MATERIALIZED VIEW {0} ", useSchemaPrefix ? FullName :
        OracleNameConverter.Instance.Validate(Name, Utils.ValidateOptions.NameOnly));
      
      return createText;
    }

    protected override string GetCurrentObjectByNameSqlText()
    {
      // Every schema type but the current user's looks the view up by its owner and name.
      string sqlText = OracleMetaDataSql.GetMViews(ConnectionSupport.ServerVersionNumber,
        SchemaType == SchemaType.CurrentUser ? SchemaType.CurrentUser : SchemaType.CustomUser);
      string objname = "'" + OracleNameConverter.Instance.DoubleStringQuote(Name) + "'";

      // A database-qualified query takes the owner as its first argument; otherwise "Y" comes
      // first.
      return (SchemaType != SchemaType.CurrentUser) ?
        string.Format(sqlText, OracleNameConverter.Instance.DoubleStringQuote(Owner), "Y", objname) :
        string.Format(sqlText, "Y", objname);

    }

    #region Schema

    private string GetMaterializedViewsSql(SchemaType schemaType, object[] criteria)
    {
      string constQ;

      string tableNameFilter = AnalyzeCriteria(criteria, out constQ, OracleNameConverter.Instance);

      string sql = OracleMetaDataSql.GetMViews(ConnectionSupport.ServerVersionNumber, schemaType);

      // The format arguments depend on the schema type. An unqualified query takes filter and
      // constraint text only, and the others take the owner first.
      if (schemaType == SchemaType.CurrentUser)
        return string.Format(sql, tableNameFilter, constQ);

      return string.Format(sql, OracleNameConverter.Instance.DoubleStringQuote(Owner), tableNameFilter, constQ);
    }

    private void CreateViewOptionsFromReader(IDataReader reader, IAsyncOperation concreteAsyncOperation,
      bool isReaderComplex)
    {
      // Cancellation is checked before each row, and a requested cancel throws
      // OperationAbortedException.
      if ((concreteAsyncOperation != null) && concreteAsyncOperation.CancelRequested)
        throw new OperationAbortedException();

      int objNameOrdinal = reader.GetOrdinal("object_name");

      // Only the row for this view is consumed. Other rows are left for the caller, and a match
      // advances the reader by one row.
      if (reader.GetString(objNameOrdinal) != this.Name)
        return;

      InitializeFromReader(reader, true);
      reader.Read();
    }

    #endregion

    // Fields...

    private static string[] schemaInfoGroups;

    private string lastRefreshType;
    private string lastRefreshDate;
    private string staleness;
    private string compileState;
    private bool plsFunc;
    private DateTime staleSince    = DateTime.MinValue;
    private string query;
    private bool updatable         = false;
    private bool rewriteEnabled    = false;
    private string rewriteCapability;
    private string refreshMode       = "DEMAND";
    private string updateLog         = string.Empty;
    private string refreshMethod     = "FORCE";
    private string buildMode         = "IMMEDIATE";
    private string fastRefreshable;
    private bool prebuilt            = false;        
    private bool useIndex            = true;
    private DateTime startW          = DateTime.MinValue;
    private string next              = string.Empty;
    private string refType           = "PRIMARY KEY";
    private string masterRollbackSeg = string.Empty;
    private string rollbackSeg       = string.Empty;
    private int error;
    private bool reducedPrecision;

    /// <summary>
    /// ViewOptions is placed first and the table groups follow it in their order. For example, 3
    /// table groups give an array of 4 with ViewOptions at index 0.
    /// </summary>
    static OracleMaterializedView()
    {
      int tableGroupCount = OracleTable.supportedSchemaInfoGroups.Length;

      schemaInfoGroups = new string[tableGroupCount + 1];

      schemaInfoGroups[0] = "ViewOptions";

      OracleTable.supportedSchemaInfoGroups.CopyTo(schemaInfoGroups, 1);
    }

    public override string[] GetSchemaInfoGroups()
    {
      return schemaInfoGroups;
    }

    /// <summary>
    /// Only the ViewOptions group uses the materialized view query; every other group falls through
    /// to the table logic.
    /// </summary>
    protected override string GetObjectsQuery(string groupName, SchemaType schemaType, object[] criteria)
    {
      if (groupName == "ViewOptions")
        return GetMaterializedViewsSql(schemaType, criteria);
      else
        return base.GetObjectsQuery(groupName, schemaType, criteria);
    }

    protected override void CreateSchemaObjects(string groupName, IDataReader reader, System.Collections.IList list,
      IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshObjectCollection)
    {
      if (groupName == "ViewOptions")
        CreateViewOptionsFromReader(reader, asyncOperation, isReaderComplex);
      else
        base.CreateSchemaObjects(groupName, reader, list, asyncOperation, isReaderComplex, refreshObjectCollection);
    }
  }
}
