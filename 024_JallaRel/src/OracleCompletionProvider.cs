/*
 * Provides Oracle-specific code completion on top of ObjectCompletionCache, listing owners,
 * tables, views, routines, packages, sequences, synonyms and object types from the sys.all_*
 * dictionary views. GetObjects runs one query per category through LoadObjects, which attaches a
 * MemberSource delegate so that columns, package members, type members or parameters are fetched
 * only when an item is expanded. Each member loader builds an escaped SQL string, reads rows into
 * CompletionItem objects, reports failures through OnLoadError and closes its reader in a finally
 * block. Synonyms are followed through ResolveSynonym, which shares currentCompletion and
 * synonymNesting with IsDefiniteObject to stop resolution after ten nested steps.
 */
using System.Data;
using JallaRel.DbTools;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.Oracle;

internal class OracleCompletionProvider : ObjectCompletionCache
{
    /// <summary>
    /// These fields are assigned in the type initializer, so they are static and are set before the
    /// first instance is created or any static member is used.
    /// </summary>
    static OracleCompletionProvider()
    {
        additionalDatabase = "PUBLIC";
        methodParameterFormat = "{0} {1} {2}";
        nameConverter = OracleNameConverter.Instance;
    }

    private OracleServerInfo serverInfo;

    public OracleServerInfo ServerInfo
    {
        get { return serverInfo; }
        set { serverInfo = value; }
    }

    /// <summary>
    /// Doubles each single quote so that a name can sit inside a quoted SQL literal in the member
    /// queries; for example O'Brien becomes O''Brien. Null is returned unchanged.
    /// </summary>
    private static string EscapeLiteral(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// When the current completion is a synonym (0x8000L, the code GetMemberType gives "Synonym")
    /// whose members are not loaded yet, they are resolved here first. Once synonymNesting reaches
    /// 10, the object is never treated as definite, which ends chains of synonyms that point at
    /// each other.
    /// </summary>
    protected override bool IsDefiniteObject(string[] names, int current)
    {
        if (currentCompletion != null && currentCompletion.Type == 0x8000L && currentCompletion.Members == null)
            currentCompletion.Members = ResolveSynonym(currentCompletion);

        return synonymNesting < 10 && base.IsDefiniteObject(names, current);
    }

    /// <summary>
    /// A package node is handled here before the base rules and uses 0x4000L, the same code
    /// GetObjects uses for the owner list.
    /// </summary>
    protected override bool IsNodeInvolveCodeCompletion(ref INode node, INode childNode, out long completionType)
    {
        if (childNode is PackageNode)
        {
            node = childNode;
            completionType = 0x4000L;
            return true;
        }
        else
            return base.IsNodeInvolveCodeCompletion(ref node, childNode, out completionType);
    }

    /// <summary>
    /// Each category is loaded only when TryBeginLoad grants its index (0 to 12). Unlike the member
    /// loaders, any exception here is traced and then rethrown to the caller.
    /// </summary>
    protected override void GetObjects()
    {
        try
        {
            base.GetObjects();

            // The owner list has only one column, so LoadObjects leaves the owner of these items
            // null.
            if (TryBeginLoad(0))
                AddCollection(0x4000L, LoadObjects(0x4000L, "SELECT owner FROM sys.all_objects group by owner order by owner"));
            if (TryBeginLoad(1))
                AddCollection(0x80L, LoadObjects(0x80L, OracleMetaDataSql.GetTableNamesSqlText(OracleServerInfo.ParseVersionNumber(((OracleConnection)lockedConnection).l()))));
            if (TryBeginLoad(2))
                AddCollection(0x100L, LoadObjects(0x100L, "SELECT view_name, owner FROM sys.all_views ORDER BY 1"));
            if (TryBeginLoad(3))
                AddCollection(0x800L, LoadObjects(0x800L, "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PROCEDURE' ORDER BY 1"));
            if (TryBeginLoad(4))
                AddCollection(0x400L, LoadObjects(0x400L, "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'FUNCTION' ORDER BY 1"));
            if (TryBeginLoad(5))
                AddCollection(0x1000L, LoadObjects(0x1000L, "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PACKAGE' ORDER BY 1"));
            if (TryBeginLoad(6))
                AddCollection(0x800000L, LoadObjects(0x800000L, "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PACKAGE BODY' ORDER BY 1"));
            if (TryBeginLoad(7))
                AddCollection(0x2000L, LoadObjects(0x2000L, "SELECT sequence_name, sequence_owner FROM sys.all_sequences ORDER BY 1"));
            // Synonyms whose target table_name contains a slash are excluded from the list.
            if (TryBeginLoad(8))
                AddCollection(0x8000L, LoadObjects(0x8000L, "SELECT synonym_name, owner FROM sys.all_synonyms WHERE table_name NOT LIKE '%/%' ORDER BY 1"));

            // Object types, type bodies, varrays and nested table types are queried only when the
            // parsed version number is at least 80000.
            if (OracleServerInfo.ParseVersionNumber(((OracleConnection)lockedConnection).l()) >= 80000)
            {
                if (TryBeginLoad(9))
                    AddCollection(0x10000L, LoadObjects(0x10000L, "SELECT type_name, owner FROM sys.all_types WHERE typecode = 'OBJECT' ORDER BY 1"));
                if (TryBeginLoad(10))
                    AddCollection(0x400000L, LoadObjects(0x400000L, "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'TYPE BODY'"));
                if (TryBeginLoad(11))
                    AddCollection(0x20000L, LoadObjects(0x20000L, "SELECT type_name, owner FROM sys.all_coll_types WHERE coll_type = 'VARYING ARRAY'"));
                if (TryBeginLoad(12))
                    AddCollection(0x40000L, LoadObjects(0x40000L, "SELECT type_name, owner FROM sys.all_coll_types WHERE coll_type = 'TABLE'"));
            }
        }
        catch (System.Exception ex)
        {
            Tracer.WriteException(ex);
            throw;
        }
    }

    /// <summary>
    /// The base mapping runs first, and the Oracle names below are checked only when it returns 0.
    /// Any name found in neither place still yields 0.
    /// </summary>
    protected override long GetMemberType(string objectType)
    {
        long result = base.GetMemberType(objectType);

        if (result == 0)
        {
            switch (objectType)
            {
                case "Package": return 0x1000L;
                case "Package Body": return 0x800000L;
                case "Sequence": return 0x2000L;
                case "Synonym": return 0x8000L;
                case "Object Type": return 0x10000L;
                case "Type Body": return 0x400000L;
                case "Array Type": return 0x20000L;
                case "Table Type": return 0x40000L;
            }
        }

        return result;
    }

    /// <summary>
    /// Runs query A_1 and turns each row into a CompletionItem of type A_0. Column 0 is the object
    /// name, and the optional column 1 is the owner. The delegate chosen below is stored in the
    /// list so members load lazily. Owners, package bodies, type bodies, varrays and table types
    /// get no delegate.
    /// </summary>
    private CompletionList LoadObjects(long A_0, string A_1)
    {
        MemberSource u;
        switch (A_0)
        {
            case 0x80L:
            case 0x100L: u = new MemberSource(LoadColumns); break;
            case 0x400L:
            case 0x800L: u = new MemberSource(LoadRoutineParameters); break;
            case 0x1000L: u = new MemberSource(LoadPackageMembers); break;
            case 0x2000L: u = new MemberSource(LoadSequenceMembers); break;
            case 0x8000L: u = new MemberSource(ResolveSynonym); break;
            case 0x10000L: u = new MemberSource(LoadTypeMembers); break;
            default: u = null; break;
        }
        // Cancellation is checked before the query, after it, and around every row, so a cancel
        // request stops a long dictionary read between rows.
        CheckCancelRequest();
        CompletionList y = new CompletionList(u);
        // The flag passed is false only for the owner list (0x4000L).
        y.b(A_0 != 0x4000L);
        System.Data.IDataReader z = null;
        try
        {
            z = ExecuteQuery(A_1);
            CheckCancelRequest();
            while (z.Read())
            {
                CheckCancelRequest();
                string name = z.GetString(0);
                string db = null;
                if (z.FieldCount > 1)
                    db = z.GetString(1);
                // Owner and name pass through nameConverter.Validate, while DisplayText keeps the
                // raw dictionary name. The member queries use DisplayText as the literal to match.
                CompletionItem ab = new CompletionItem(nameConverter.Validate(db), nameConverter.Validate(name), A_0);

                ab.DisplayText = name;
                ab.b(ConnectionSupport);
                y.Add(ab);
                CheckCancelRequest();
            }
            CheckCancelRequest();
            // The list is sorted after all rows are read, so the ORDER BY in the queries does not
            // decide the final order.
            y.Sort();
        }
        finally
        {
            if (z != null && !z.IsClosed)
                z.Close();
        }
        return y;
    }

    /// <summary>
    /// Builds four fixed items with type 1024L, the same value as the function code 0x400L. The
    /// items are tied back to A_0 through a().
    /// </summary>
    private CompletionList LoadCollectionMethods(CompletionItem A_0)
    {
        string[] u = 
		{
			"COUNT",
			"FIRST",
			"LAST",
			"LIMIT"
		};
        CompletionList y = new CompletionList();
        foreach (string z in u)
        {
            CompletionItem ab = new CompletionItem(
                A_0.get_Parent(),
                A_0.Name,
                z,
                1024L
            );
            ab.a(A_0);
            y.Add(ab);
        }
        y.a(true);
        return y;
    }

    /// <summary>
    /// Loads the columns of the table or view in A_0 from sys.all_tab_columns, matching the owner
    /// (quotes removed from the parent) and the raw DisplayText. Each column becomes an item of
    /// type 32L. On failure the error is traced and reported, and the rows read so far are still
    /// returned.
    /// </summary>
    private CompletionList LoadColumns(CompletionItem A_0)
    {
        string u = string.Format(
            "SELECT column_name, data_type, data_length, data_precision, data_scale " +
            "FROM sys.all_tab_columns WHERE owner = '{0}' AND table_name = '{1}'",
            EscapeLiteral(nameConverter.ClearQuotes(A_0.get_Parent())),
            EscapeLiteral(A_0.DisplayText)
        );
        CompletionList y = new CompletionList();
        System.Data.IDataReader z = null;
        try
        {
            z = ExecuteQuery(u);
            OracleColumnType aj = new OracleColumnType();
            while (z.Read())
            {
                string ab = nameConverter.Validate(z.GetString(0));
                int ac = 0;
                int ad = 0;
                int ah = 0;
                aj.Name = z.GetString(1);
                // Length is read only for string, RAW and UROWID types. Precision and scale are
                // read only for float, timestamp and interval types, and other types keep zeros.
                if (aj.IsString || aj == "RAW" || aj == "UROWID")
                    ac = z.GetInt32(2);
                else if (aj.IsFloat || aj.IsTimeStamp || aj.IsInterval)
                {
                    ad = z.IsDBNull(3) ? 0 : z.GetInt32(3);
                    // A float with a null or zero precision is given 38, so for example a FLOAT
                    // row with data_precision NULL ends with ad = 38 and ah = 0.
                    if (aj.IsFloat && ad == 0)
                        ad = 38;
                    ah = z.IsDBNull(4) ? 0 : z.GetInt32(4);
                }
                OracleColumn.GetColumnTypeString(aj, ac, ad, ah);
                y.Add(new CompletionItem(
                    A_0.Name,
                    ab,
                    32L
                ));
                ((CompletionItem)(object)y[y.Count - 1]).a(A_0);
            }
        }
        catch (System.Exception ex)
        {
            Tracer.WriteException(ex);
            OnLoadError(new System.Threading.ThreadExceptionEventArgs(ex));
        }
        finally
        {
            if (z != null && !z.IsClosed)
                z.Close();
        }
        y.c(false);
        return y;
    }

    /// <summary>
    /// Lists the procedures and functions of a package from sys.all_arguments, with one row per
    /// name and overload. min(position) is 0 only when the member has a position-0 argument, which
    /// is Oracle's return value, so that member is typed as a function (0x400L) and any other as a
    /// procedure (0x800L).
    /// </summary>
    private CompletionList LoadPackageMembers(CompletionItem A_0)
    {
        string u = string.Format(
            "SELECT a.object_name, min(a.position) AS object_type, overload " +
            "FROM sys.all_arguments a " +
            "WHERE a.owner = '{0}' AND a.package_name = '{1}' " +
            "GROUP BY object_name, overload " +
            "ORDER BY object_name, overload",
            EscapeLiteral(nameConverter.ClearQuotes(A_0.get_Parent())),
            EscapeLiteral(A_0.DisplayText)
        );
        System.Data.IDataReader y = null;
        CompletionList z = new CompletionList(false, true);
        try
        {
            y = ExecuteQuery(u);
            CompletionItem ab = null;
            while (y.Read())
            {
                string name = nameConverter.Validate(y.GetString(0));
                long position = 0x800L;
                if (y.GetInt16(1) == 0)
                    position = 0x400L;
                // A null overload or overload "1" starts a new item. Higher overloads only
                // increase Overloads on the last created item, which relies on ORDER BY
                // object_name, overload keeping a member's overloads together.
                if (y.IsDBNull(2) || y.GetString(2) == "1")
                {
                    ab = new CompletionItem(
                        A_0.get_Parent(),
                        A_0.Name,
                        name,
                        position
                    );
                    ab.a(A_0);
                    // The parameter list is left empty here and is filled by
                    // LoadPackageMemberParameters only when the item is expanded.
                    ab.Members = new CompletionList(
                        new MemberSource(LoadPackageMemberParameters)
                    );
                    z.Add(ab);
                }
                else if (ab != null)
                    ab.Overloads++;
            }
        }
        catch (System.Exception ad)
        {
            Tracer.WriteException(ad);
            OnLoadError(new System.Threading.ThreadExceptionEventArgs(ad));
        }
        finally
        {
            if (y != null && !y.IsClosed)
                y.Close();
        }
        z.a(true);
        return z;
    }

    /// <summary>
    /// Unions the methods declared on the type itself (inherited = 'NO') with its attributes. The
    /// results column is 0 for procedures, 1 for functions and the literal 2 for attributes. These
    /// are mapped to 0x800L, 0x400L and 0x2L.
    /// </summary>
    private CompletionList LoadTypeMembers(CompletionItem A_0)
    {
        string u = string.Format(
            "SELECT m.method_name, results, m.method_type FROM all_type_methods m " +
            "WHERE type_name = '{1}' AND owner = '{0}' AND inherited = 'NO' UNION ALL " +
            "SELECT a.attr_name, 2, a.attr_type_name FROM all_type_attrs a WHERE type_name = '{1}' AND owner = '{0}' ORDER BY 1",
            EscapeLiteral(nameConverter.ClearQuotes(A_0.get_Parent())),
            EscapeLiteral(A_0.DisplayText)
        );
        System.Data.IDataReader y = null;
        CompletionList z = new CompletionList(false, true);
        try
        {
            y = ExecuteQuery(u);
            CompletionItem ab = null;
            while (y.Read())
            {
                string name = nameConverter.Validate(y.GetString(0));
                long position = 0;
                switch (y.GetInt32(1))
                {
                    case 0x0:
                        position = 0x800L;
                        break;
                    case 0x1:
                        position = 0x400L;
                        break;
                    default:
                        position = 0x2L;
                        break;
                }
                // Rows come ordered by name, so a row that repeats the previous item's name and
                // type counts as an overload and does not get its own item. For example, two rows
                // (GET, 1) produce one item with Overloads incremented once.
                if (ab != null && position == ab.Type && string.Compare(name, ab.Name) == 0)
                    ab.Overloads++;
                else
                {
                    ab = new CompletionItem(
                        A_0.get_Parent(),
                        A_0.Name,
                        name,
                        position
                    );
                    ab.a(A_0);
                    // Attributes (0x2L) get no parameter source, because only methods can be
                    // expanded into parameters.
                    if (position != 0x2L)
                        ab.Members = new CompletionList(
                            new MemberSource(LoadTypeMethodParameters)
                        );
                    z.Add(ab);
                }
            }
        }
        catch (System.Exception ex)
        {
            Tracer.WriteException(ex);
            OnLoadError(new System.Threading.ThreadExceptionEventArgs(ex));
        }
        finally
        {
            if (y != null && !y.IsClosed)
                y.Close();
        }
        z.a(true);
        return z;
    }

    /// <summary>
    /// Reads top-level arguments (data_level = 0) in position order. The owner filter uses
    /// ClearQuotes of d() and the package_name filter uses ClearQuotes of the parent. The rows are
    /// grouped by overload, with a null overload keyed as the empty string, and each group becomes
    /// one item.
    /// </summary>
    private CompletionList LoadPackageMemberParameters(CompletionItem A_0)
    {
        System.Data.IDataReader u = null;
        string y = string.Format(
            "SELECT argument_name, data_type, in_out, overload FROM all_arguments WHERE data_level = 0 AND object_name = '{0}' " +
            "AND owner = '{1}' AND {2} order by position",
            EscapeLiteral(A_0.DisplayText),
            EscapeLiteral(nameConverter.ClearQuotes(A_0.d())),
            string.Format(
                "package_name = '{0}'",
                EscapeLiteral(nameConverter.ClearQuotes(A_0.get_Parent()))
            )
        );
        CompletionList z = new CompletionList(false, true);
        System.Collections.Hashtable ab = new System.Collections.Hashtable();
        try
        {
            u = ExecuteQuery(y);
            while (u.Read())
            {
                string ac = string.Empty;
                if (!u.IsDBNull(3))
                    ac = u.GetString(3);
                if (!ab.ContainsKey(ac))
                    ab.Add(ac, new System.Collections.ArrayList());
                string ad = u.IsDBNull(0) ? string.Empty : u.GetString(0);
                (ab[ac] as System.Collections.ArrayList).Add(
                    new DbParameterMember(
                        ad,
                        u.GetString(1),
                        u.GetString(2)
                    )
                );
            }
        }
        catch (System.Exception ah)
        {
            // Setting the table to null makes the method return null, not a partial list, after
            // the error is reported.
            ab = null;
            Tracer.WriteException(ah);
            OnLoadError(new System.Threading.ThreadExceptionEventArgs(ah));
        }
        finally
        {
            if (u != null && !u.IsClosed)
                u.Close();
        }
        if (ab == null)
            return null;
        foreach (string aj in ab.Keys)
        {
            System.Collections.ArrayList am = (System.Collections.ArrayList)ab[aj];
            CompletionItem an = new CompletionItem(A_0);
            an.a(true);
            bool ap = false;
            foreach (DbParameterMember aq in am)
            {
                // An unnamed argument carries the return type. Its DataType is copied to the item,
                // and the first list entry is then dropped, which under ORDER BY position is the
                // lowest-position row.
                if (aq.Name == string.Empty)
                {
                    an.DataType = aq.DataType;
                    ap = true;
                }
            }
            if (ap)
                am.RemoveAt(0);
            an.Parameters = new VelneNo.Syntax.ParameterMember[am.Count];
            // Each item records the total number of overload groups, not its own index. With
            // overloads 1 and 2, both items get Overloads = 2.
            an.Overloads = ab.Count;
            am.CopyTo(an.Parameters);
            z.Add(
                an
            );
        }
        return z;
    }

    /// <summary>
    /// Type methods reuse the package-member query unchanged, so the item's parent is matched
    /// against package_name.
    /// </summary>
    private CompletionList LoadTypeMethodParameters(CompletionItem A_0)
    {
        return LoadPackageMemberParameters(A_0);
    }

    /// <summary>
    /// Handles standalone procedures and functions, those with package_name NULL, and returns a
    /// single item holding every named argument in position order. An unnamed row sets DataType
    /// from its data_type column.
    /// </summary>
    private CompletionList LoadRoutineParameters(CompletionItem A_0)
    {
        System.Data.IDataReader u = null;
        System.Collections.ArrayList y = new System.Collections.ArrayList();
        string z = string.Format(
            "SELECT argument_name, data_type, in_out, overload FROM all_arguments WHERE data_level = 0 AND object_name = '{0}' " +
            "AND owner = '{1}' AND {2} order by position",
            EscapeLiteral(A_0.DisplayText),
            EscapeLiteral(nameConverter.ClearQuotes(A_0.get_Parent())),
            "package_name is NULL"
        );
        CompletionItem ab = new CompletionItem(A_0);
        ab.a(true);
        try
        {
            u = ExecuteQuery(z);
            while (u.Read())
            {
                if (u.IsDBNull(0))
                    ab.DataType = u.GetString(1);
                else
                {
                    string ac = u.GetString(0);
                    DbParameterMember ad = new DbParameterMember(
                        ac,
                        u.GetString(1),
                        u.GetString(2)
                    );
                    y.Add(ad);
                }
            }
            // ParamText is wrapped in parentheses only after all rows are read successfully. On an
            // exception this step is skipped and the method returns null.
            ab.ParamText = string.Format(
                "({0})",
                ab.ParamText
            );
        }
        catch (System.Exception ah)
        {
            y = null;
            Tracer.WriteException(ah);
            OnLoadError(new System.Threading.ThreadExceptionEventArgs(ah));
        }
        finally
        {
            if (u != null && !u.IsClosed)
                u.Close();
        }
        if (y == null)
            return null;
        ab.Parameters = new VelneNo.Syntax.ParameterMember[y.Count];
        y.CopyTo(ab.Parameters);
        CompletionList aj = new CompletionList(false, true);
        aj.Add(ab);
        return aj;
    }

    /// <summary>
    /// Sequences always expand to the same two pseudo-columns, each typed 1024L and linked back to
    /// A_0.
    /// </summary>
    private CompletionList LoadSequenceMembers(CompletionItem A_0)
    {
        string[] u = 
		{
			"CURRVAL",
			"NEXTVAL"
		};
        CompletionList y = new CompletionList();
        foreach (string z in u)
        {
            y.Add(new CompletionItem(
                A_0.Name,
                z,
                1024L
            ));
            ((CompletionItem)(object)y[y.Count - 1]).a(A_0);
        }
        y.a(true);
        return y;
    }

    /// <summary>
    /// Looks up the synonym's target through OracleMetaDataSql.GetSynonymObject, using the owner
    /// without quotes and the raw name. It builds a two-name path from the second and then the
    /// first result column and searches the cache with Find.
    /// </summary>
    private CompletionList ResolveSynonym(CompletionItem A_0)
    {
        string[] u = null;
        System.Data.IDataReader y = null;
        string z = string.Format(
            OracleMetaDataSql.GetSynonymObject,
            EscapeLiteral(nameConverter.ClearQuotes(A_0.get_Parent())),
            EscapeLiteral(A_0.DisplayText)
        );
        try
        {
            y = ExecuteQuery(z);
            if (y.Read())
                u = new string[] { 
                    nameConverter.Validate(y.GetString(1)), 
                    nameConverter.Validate(y.GetString(0)) };
        }
        catch (System.Exception ab)
        {
            Tracer.WriteException(ab);
            OnLoadError(new System.Threading.ThreadExceptionEventArgs(ab));
        }
        finally
        {
            if (y != null && !y.IsClosed)
                y.Close();
        }
        CompletionList ac = null;
        // synonymNesting is increased on every call, and once it reaches 10 Find is skipped. If no
        // row was read or nothing was found, an empty list is returned.
        if (++synonymNesting < 10)
            ac = Find(u, 0xFFFFFFFFFFFFL) as CompletionList;
        if (ac == null)
            ac = new CompletionList(false, true);
        else
            A_0.c(currentCompletion);
        // The resolved synonym becomes currentCompletion, which IsDefiniteObject checks on the
        // next step. When a target was found, the previous currentCompletion is first passed to
        // A_0 through c().
        currentCompletion = A_0;
        return ac;
    }
}
