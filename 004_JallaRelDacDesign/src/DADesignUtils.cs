/*
 * Supplies design-time helpers for a family of data-access components, plus, for several
 * design-time types, a nested helper object that records the outer type's handle, links to a
 * parent helper and builds new instances of the outer type. In the main helper, most accessors
 * test the component against a fixed chain of types with `is`, cast it, and then either read or
 * write the matching property or forward to TDBAccessUtils, TDALoaderUtils, TDADumpUtils or
 * TDAScriptUtils. A component of no listed type gets null, false or an empty string, and setters
 * leave it alone. GetSQL, SetSQL and GetSQLPropName share one mapping from TStatementType to a SQL
 * property, so the name returned for a case names the property read or written for it. Each nested
 * helper's static constructor stores a new instance in a static field and then forces the outer
 * type's static constructor to run.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Vcl;
namespace JallaRel.Dac.Design
{
    [global::Borland.Delphi.TUnitName("JallaRel.Dac.Design.DADesignUtils")]
    public partial class TDADesignUtilsAlias : TCRDesignUtilsAlias
    {
        #region Nested Types
        [ComVisible(false), global::System.CLSCompliant(false)]
        public partial class k : h
        {
            #region Implementation Methods
            /// <summary>
            /// Builds the helper instance kept in fa, then forces TDADesignUtilsAlias's static
            /// constructor to run. RunClassConstructor runs a type's static constructor at most
            /// once, so repeating the call costs nothing. The assignment comes first, so fa is
            /// already set while the outer type's static initialization runs.
            /// </summary>
            static k()
            {
                fa = new TDADesignUtilsAlias.k();
                RuntimeHelpers.RunClassConstructor(typeof(TDADesignUtilsAlias).TypeHandle);
            }
            /// <summary>
            /// Records by type handle which type this helper stands for, and sets its class parent
            /// to ey.
            /// </summary>
            public k()
            {
                FInstanceTypeHandle = typeof(TDADesignUtilsAlias).TypeHandle;
                FClassParent = ey;
            }
            
            /// <summary>
            /// Returns the fixed project name "DAC" for every call; no component is consulted.
            /// </summary>
            public override string GetProjectName()
            {
                return "DAC";
            }
            
            /// <summary>
            /// Reports a component's design-create flag. It finds the first type test the component
            /// passes and forwards the cast component to that family's utility class:
            /// TDALoaderUtils, TDADumpUtils and TDAScriptUtils for loaders, dumps and scripts, and
            /// TDBAccessUtils for the rest. The first match wins, so a component passing two tests
            /// is handled by the earlier one. A null component, or one of no listed type, returns
            /// false, because `is` is false for null.
            /// </summary>
            public override bool GetDesignCreate(Component Obj)
            {
                // Starts as false, so an unmatched component falls through the whole chain with
                // that answer.
                bool result = false;
                // TDATransaction is the first of nine tests. Reordering them changes which
                // overload receives a component that matches more than one type.
                if (Obj is TDATransaction)
                    result = TDBAccessUtils.GetDesignCreate(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, (TDATransaction)Obj as TDATransaction);
                else
                {
                    if (Obj is TCustomDASQL)
                        result = TDBAccessUtils.GetDesignCreate(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, (TCustomDASQL)Obj as TCustomDASQL);
                    else
                    {
                        if (Obj is TCustomDADataSet)
                            result = TDBAccessUtils.GetDesignCreate(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, (TCustomDADataSet)Obj as TCustomDADataSet);
                        else
                        {
                            if (Obj is TDALoader)
                                result = TDALoaderUtils.GetDesignCreate(TDALoaderUtils.__ne795f4e55e066c478b4eb78e.__nb235c1e93c71e7796b98d39c, Obj as TDALoader);
                            else
                            {
                                if (Obj is TDADump)
                                    result = TDADumpUtils.GetDesignCreate(TDADumpUtils.__n5188e62e245782e4c6775b44.__nb235c1e93c71e7796b98d39c, Obj as TDADump);
                                else
                                {
                                    if (Obj is TDAScript)
                                        result = TDAScriptUtils.GetDesignCreate(TDAScriptUtils.__n0ba531029d62ee9375458ccf.__nb235c1e93c71e7796b98d39c, Obj as TDAScript);
                                    else
                                    {
                                        if (Obj is TCustomDAUpdateSQL)
                                            result = TDBAccessUtils.GetDesignCreate(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, Obj as TCustomDAUpdateSQL);
                                        else
                                        {
                                            if (Obj is TDAMetaData)
                                                result = TDBAccessUtils.GetDesignCreate(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, (TDAMetaData)Obj as TDAMetaData);
                                            else
                                            {
                                                // TCRDataSource is the last type checked. It is
                                                // handled here and in SetDesignCreate, but not by
                                                // HasConnection or the connection accessors.
                                                if (Obj is TCRDataSource)
                                                    result = TDBAccessUtils.GetDesignCreate(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, (TCRDataSource)Obj as TCRDataSource);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return result;
            }
            
            /// <summary>
            /// Writes the design-create flag through the same type chain and the same utility
            /// classes as GetDesignCreate, so the flag written here is the one read back there. For
            /// null or an unlisted type the call does nothing and raises no error.
            /// </summary>
            public override void SetDesignCreate(Component Obj, bool Value)
            {
                if (Obj is TDATransaction)
                    TDBAccessUtils.SetDesignCreate(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, (TDATransaction)Obj as TDATransaction, Value);
                else
                {
                    if (Obj is TCustomDASQL)
                        TDBAccessUtils.SetDesignCreate(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, (TCustomDASQL)Obj as TCustomDASQL, Value);
                    else
                    {
                        if (Obj is TCustomDADataSet)
                            TDBAccessUtils.SetDesignCreate(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, (TCustomDADataSet)Obj as TCustomDADataSet, Value);
                        else
                        {
                            if (Obj is TDALoader)
                                TDALoaderUtils.SetDesignCreate(TDALoaderUtils.__ne795f4e55e066c478b4eb78e.__nb235c1e93c71e7796b98d39c, Obj as TDALoader, Value);
                            else
                            {
                                if (Obj is TDADump)
                                    TDADumpUtils.SetDesignCreate(TDADumpUtils.__n5188e62e245782e4c6775b44.__nb235c1e93c71e7796b98d39c, Obj as TDADump, Value);
                                else
                                {
                                    if (Obj is TDAScript)
                                        TDAScriptUtils.SetDesignCreate(TDAScriptUtils.__n0ba531029d62ee9375458ccf.__nb235c1e93c71e7796b98d39c, Obj as TDAScript, Value);
                                    else
                                    {
                                        if (Obj is TCustomDAUpdateSQL)
                                            TDBAccessUtils.SetDesignCreate(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, Obj as TCustomDAUpdateSQL, Value);
                                        else
                                        {
                                            if (Obj is TDAMetaData)
                                                TDBAccessUtils.SetDesignCreate(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, Obj as TDAMetaData, Value);
                                            else
                                            {
                                                // Mirrors the last branch of GetDesignCreate; when a
                                                // type is added, both chains must be kept in step.
                                                if (Obj is TCRDataSource)
                                                    TDBAccessUtils.SetDesignCreate(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, (TCRDataSource)Obj as TCRDataSource, Value);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            /// <summary>
            /// Returns null for the connection list, so callers of this helper must cope with a
            /// missing list.
            /// </summary>
            public override object GetConnectionList()
            {
                return null;
            }
            
            /// <summary>
            /// Answers true for exactly the seven types whose connection GetConnection and
            /// SetConnection can reach, so a true result means those calls have a property to use.
            /// TCustomDAUpdateSQL and TCRDataSource give false even though the design-create
            /// methods handle them, and so do null and every other type.
            /// </summary>
            public override bool HasConnection(Component Obj)
            {
                bool result;
                if (Obj is TDATransaction)
                    result = true;
                else
                {
                    if (Obj is TCustomDASQL)
                        result = true;
                    else
                    {
                        if (Obj is TCustomDADataSet)
                            result = true;
                        else
                        {
                            if (Obj is TDAScript)
                                result = true;
                            else
                            {
                                if (Obj is TDALoader)
                                    result = true;
                                else
                                {
                                    if (Obj is TDADump)
                                        result = true;
                                    else
                                    {
                                        // Last listed type; anything after it, null included,
                                        // yields false.
                                        if (Obj is TDAMetaData)
                                            result = true;
                                        else
                                            result = false;
                                    }
                                }
                            }
                        }
                    }
                }
                return result;
            }
            
            /// <summary>
            /// Reads the connection a component is assigned to: a transaction's DefaultConnection,
            /// otherwise the Connection property of the matched type. It returns null for an
            /// unlisted type or a null component, and also when the matched property holds null. A
            /// null result therefore does not say which case occurred; HasConnection tells them
            /// apart.
            /// </summary>
            public virtual TCustomDAConnection GetConnection(Component Obj)
            {
                TCustomDAConnection result = null;
                // Transactions expose their link as DefaultConnection rather than Connection, so
                // they need their own branch ahead of the others.
                if (Obj is TDATransaction)
                    result = ((TDATransaction)Obj as TDATransaction).DefaultConnection;
                else
                {
                    if (Obj is TCustomDASQL)
                        result = ((TCustomDASQL)Obj as TCustomDASQL).Connection;
                    else
                    {
                        if (Obj is TCustomDADataSet)
                            result = ((TCustomDADataSet)Obj as TCustomDADataSet).Connection;
                        else
                        {
                            if (Obj is TDAScript)
                                result = ((TDAScript)Obj as TDAScript).Connection;
                            else
                            {
                                if (Obj is TDALoader)
                                    result = (Obj as TDALoader).Connection;
                                else
                                {
                                    if (Obj is TDADump)
                                        result = (Obj as TDADump).Connection;
                                    else
                                    {
                                        if (Obj is TDAMetaData)
                                            result = (Obj as TDAMetaData).Connection;
                                    }
                                }
                            }
                        }
                    }
                }
                return result;
            }
            
            /// <summary>
            /// Assigns Value to the same property GetConnection reads, for the same seven types;
            /// passing null clears the link. An unlisted type or a null component is left untouched
            /// without error, so call HasConnection first when a silent no-op matters.
            /// </summary>
            public virtual void SetConnection(Component Obj, TCustomDAConnection Value)
            {
                if (Obj is TDATransaction)
                    ((TDATransaction)Obj as TDATransaction).DefaultConnection = Value;
                else
                {
                    if (Obj is TCustomDASQL)
                        ((TCustomDASQL)Obj as TCustomDASQL).Connection = Value;
                    else
                    {
                        if (Obj is TCustomDADataSet)
                            ((TCustomDADataSet)Obj as TCustomDADataSet).Connection = Value;
                        else
                        {
                            if (Obj is TDAScript)
                                ((TDAScript)Obj as TDAScript).Connection = Value;
                            else
                            {
                                if (Obj is TDALoader)
                                    (Obj as TDALoader).Connection = Value;
                                else
                                {
                                    if (Obj is TDADump)
                                        (Obj as TDADump).Connection = Value;
                                    else
                                    {
                                        if (Obj is TDAMetaData)
                                            (Obj as TDAMetaData).Connection = Value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            /// <summary>
            /// Returns the connection a component uses, as reported by the family's utility class
            /// for SQL objects, datasets, scripts and loaders. An update-SQL object answers for its
            /// DataSet, and a dump returns its Connection property directly. Transactions, metadata
            /// objects, data sources, null and other types give null, unlike in GetConnection.
            /// </summary>
            public virtual TCustomDAConnection UsedConnection(Component Obj)
            {
                TCustomDAConnection result = null;
                if (Obj is TCustomDASQL)
                    result = TDBAccessUtils.UsedConnection(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, (TCustomDASQL)Obj as TCustomDASQL);
                else
                {
                    if (Obj is TCustomDADataSet)
                        result = TDBAccessUtils.UsedConnection(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, (TCustomDADataSet)Obj as TCustomDADataSet);
                    else
                    {
                        if (Obj is TDAScript)
                            result = TDAScriptUtils.UsedConnection(TDAScriptUtils.__n0ba531029d62ee9375458ccf.__nb235c1e93c71e7796b98d39c, (TDAScript)Obj as TDAScript);
                        else
                        {
                            if (Obj is TDALoader)
                                result = TDALoaderUtils.UsedConnection(TDALoaderUtils.__ne795f4e55e066c478b4eb78e.__nb235c1e93c71e7796b98d39c, Obj as TDALoader);
                            else
                            {
                                // An update-SQL object has no connection of its own here; it
                                // borrows the one used by the dataset it is attached to.
                                if (Obj is TCustomDAUpdateSQL)
                                {
                                    // When no dataset is attached, the result is null and
                                    // TDBAccessUtils.UsedConnection is never called with a null
                                    // dataset.
                                    if (((TCustomDAUpdateSQL)Obj as TCustomDAUpdateSQL).DataSet != null)
                                        result = TDBAccessUtils.UsedConnection(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, ((TCustomDAUpdateSQL)Obj as TCustomDAUpdateSQL).DataSet);
                                    else
                                        result = null;
                                }
                                else
                                {
                                    // Dumps are not routed through TDADumpUtils here; their
                                    // assigned Connection is returned as it is.
                                    if (Obj is TDADump)
                                        result = (Obj as TDADump).Connection;
                                }
                            }
                        }
                    }
                }
                return result;
            }
            
            /// <summary>
            /// Returns the string list that holds the statement of the requested kind. SQL objects,
            /// dumps and scripts have one list, so StatementType is ignored for them. A dataset has
            /// one list per kind, and an update-SQL object has a list for every kind except select.
            /// Null comes back for an unlisted type, a null component, or a kind the component has
            /// no list for.
            /// </summary>
            public virtual TStrings GetSQL(Component Obj, TStatementType StatementType = TStatementType.stSelect)
            {
                TStrings result = null;
                if (Obj is TCustomDASQL)
                    result = ((TCustomDASQL)Obj as TCustomDASQL).SQL;
                else
                {
                    if (Obj is TDADump)
                        result = ((TDADump)Obj as TDADump).SQL;
                    else
                    {
                        if (Obj is TDAScript)
                            result = ((TDAScript)Obj as TDAScript).SQL;
                        else
                        {
                            // Datasets are tested after TCustomDASQL, TDADump and TDAScript, so an
                            // object that passes one of those earlier tests never reaches this
                            // per-kind switch.
                            if (Obj is TCustomDADataSet)
                            {
                                // Example: GetSQL(dataSet, TStatementType.stUpdate) returns
                                // dataSet.SQLUpdate; with the default stSelect it returns
                                // dataSet.SQL.
                                switch(StatementType)
                                {
                                    case TStatementType.stSelect: 
                                        result = ((TCustomDADataSet)Obj as TCustomDADataSet).SQL;
                                        break;
                                    case TStatementType.stInsert: 
                                        result = ((TCustomDADataSet)Obj as TCustomDADataSet).SQLInsert;
                                        break;
                                    case TStatementType.stUpdate: 
                                        result = ((TCustomDADataSet)Obj as TCustomDADataSet).SQLUpdate;
                                        break;
                                    case TStatementType.stDelete: 
                                        result = ((TCustomDADataSet)Obj as TCustomDADataSet).SQLDelete;
                                        break;
                                    case TStatementType.stRefresh: 
                                        result = ((TCustomDADataSet)Obj as TCustomDADataSet).SQLRefresh;
                                        break;
                                    case TStatementType.stLock: 
                                        result = ((TCustomDADataSet)Obj as TCustomDADataSet).SQLLock;
                                        break;
                                    default:
                                        result = null;
                                        break;
                                }
                            }
                            else
                            {
                                if (Obj is TCustomDAUpdateSQL)
                                {
                                    // There is no stSelect case, so GetSQL(updateSql) with the
                                    // default argument falls to default and returns null. The
                                    // lists here are named InsertSQL and ModifySQL rather than the
                                    // dataset's SQLInsert and SQLUpdate.
                                    switch(StatementType)
                                    {
                                        case TStatementType.stInsert: 
                                            result = ((TCustomDAUpdateSQL)Obj as TCustomDAUpdateSQL).InsertSQL;
                                            break;
                                        case TStatementType.stUpdate: 
                                            result = ((TCustomDAUpdateSQL)Obj as TCustomDAUpdateSQL).ModifySQL;
                                            break;
                                        case TStatementType.stDelete: 
                                            result = ((TCustomDAUpdateSQL)Obj as TCustomDAUpdateSQL).DeleteSQL;
                                            break;
                                        case TStatementType.stRefresh: 
                                            result = ((TCustomDAUpdateSQL)Obj as TCustomDAUpdateSQL).RefreshSQL;
                                            break;
                                        case TStatementType.stLock: 
                                            result = ((TCustomDAUpdateSQL)Obj as TCustomDAUpdateSQL).LockSQL;
                                            break;
                                        default:
                                            result = null;
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
                return result;
            }
            
            /// <summary>
            /// Writes Value into the list chosen by the same rules as GetSQL, so a later GetSQL
            /// with the same component and kind reads the property set here. A kind the component
            /// has no list for, such as stSelect on an update-SQL object, is ignored without error,
            /// and so are null and unlisted components.
            /// </summary>
            public virtual void SetSQL(Component Obj, TStrings Value, TStatementType StatementType = TStatementType.stSelect)
            {
                if (Obj is TCustomDASQL)
                    ((TCustomDASQL)Obj as TCustomDASQL).SQL = Value;
                else
                {
                    if (Obj is TDADump)
                        ((TDADump)Obj as TDADump).SQL = Value;
                    else
                    {
                        if (Obj is TDAScript)
                            ((TDAScript)Obj as TDAScript).SQL = Value;
                        else
                        {
                            if (Obj is TCustomDADataSet)
                            {
                                // Unlike the switch in GetSQL, this one has no default branch; an
                                // out-of-range kind leaves every property unchanged.
                                switch(StatementType)
                                {
                                    case TStatementType.stSelect: 
                                        ((TCustomDADataSet)Obj as TCustomDADataSet).SQL = Value;
                                        break;
                                    case TStatementType.stInsert: 
                                        ((TCustomDADataSet)Obj as TCustomDADataSet).SQLInsert = Value;
                                        break;
                                    case TStatementType.stUpdate: 
                                        ((TCustomDADataSet)Obj as TCustomDADataSet).SQLUpdate = Value;
                                        break;
                                    case TStatementType.stDelete: 
                                        ((TCustomDADataSet)Obj as TCustomDADataSet).SQLDelete = Value;
                                        break;
                                    case TStatementType.stRefresh: 
                                        ((TCustomDADataSet)Obj as TCustomDADataSet).SQLRefresh = Value;
                                        break;
                                    case TStatementType.stLock: 
                                        ((TCustomDADataSet)Obj as TCustomDADataSet).SQLLock = Value;
                                        break;
                                }
                            }
                            else
                            {
                                if (Obj is TCustomDAUpdateSQL)
                                {
                                    // stSelect has no case, so writing a select statement to an
                                    // update-SQL object has no effect.
                                    switch(StatementType)
                                    {
                                        case TStatementType.stInsert: 
                                            ((TCustomDAUpdateSQL)Obj as TCustomDAUpdateSQL).InsertSQL = Value;
                                            break;
                                        case TStatementType.stUpdate: 
                                            ((TCustomDAUpdateSQL)Obj as TCustomDAUpdateSQL).ModifySQL = Value;
                                            break;
                                        case TStatementType.stDelete: 
                                            ((TCustomDAUpdateSQL)Obj as TCustomDAUpdateSQL).DeleteSQL = Value;
                                            break;
                                        case TStatementType.stRefresh: 
                                            ((TCustomDAUpdateSQL)Obj as TCustomDAUpdateSQL).RefreshSQL = Value;
                                            break;
                                        case TStatementType.stLock: 
                                            ((TCustomDAUpdateSQL)Obj as TCustomDAUpdateSQL).LockSQL = Value;
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            /// <summary>
            /// Overload for callers holding plain text: it splits the text into lines in a
            /// temporary TStringList and passes that list to the TStrings overload.
            /// </summary>
            public virtual void SetSQL(Component Obj, string Value, TStatementType StatementType = TStatementType.stSelect)
            {
                // This method owns the list and frees it in the finally block, even when SetSQL
                // throws. The target property therefore must not keep a reference to it after the
                // call.
                TStringList tempValue = new TStringList();
                try
                {
                    // Assigning Text splits Value at line breaks, so "select *\r\nfrom t" becomes
                    // a two-line list.
                    tempValue.Text = Value;
                    SetSQL(Obj, tempValue, StatementType);
                }
                finally
                {
                    tempValue.Free();
                }
            }
            
            /// <summary>
            /// Gives the name of the property that GetSQL and SetSQL use for the same component and
            /// kind, for code that works with properties by name. The names must match those
            /// properties exactly. An unlisted component, or a kind without a list, yields the
            /// empty string set at the start.
            /// </summary>
            public virtual string GetSQLPropName(Component Obj, TStatementType StatementType)
            {
                string result = "";
                // The three single-list families share one test and answer "SQL" whatever kind is
                // asked for.
                if (Obj is TCustomDASQL || Obj is TDADump || Obj is TDAScript)
                    result = "SQL";
                else
                {
                    if (Obj is TCustomDADataSet)
                    {
                        // Example: a dataset with stRefresh gives "SQLRefresh", the same property
                        // GetSQL returns for that pair.
                        switch(StatementType)
                        {
                            case TStatementType.stSelect: 
                                result = "SQL";
                                break;
                            case TStatementType.stInsert: 
                                result = "SQLInsert";
                                break;
                            case TStatementType.stUpdate: 
                                result = "SQLUpdate";
                                break;
                            case TStatementType.stDelete: 
                                result = "SQLDelete";
                                break;
                            case TStatementType.stRefresh: 
                                result = "SQLRefresh";
                                break;
                            case TStatementType.stLock: 
                                result = "SQLLock";
                                break;
                        }
                    }
                    else
                    {
                        if (Obj is TCustomDAUpdateSQL)
                        {
                            // Update-SQL names differ from the dataset names for the same kinds:
                            // stUpdate gives "ModifySQL" here but "SQLUpdate" above. stSelect has
                            // no case and leaves the result empty.
                            switch(StatementType)
                            {
                                case TStatementType.stInsert: 
                                    result = "InsertSQL";
                                    break;
                                case TStatementType.stUpdate: 
                                    result = "ModifySQL";
                                    break;
                                case TStatementType.stDelete: 
                                    result = "DeleteSQL";
                                    break;
                                case TStatementType.stRefresh: 
                                    result = "RefreshSQL";
                                    break;
                                case TStatementType.stLock: 
                                    result = "LockSQL";
                                    break;
                            }
                        }
                    }
                }
                return result;
            }
            
            /// <summary>
            /// Returns the set of statement kinds as a fixed value cast from an integer; because
            /// the method is virtual, a derived helper can return a different set.
            /// </summary>
            public virtual TStatementTypes GetStatementTypes()
            {
                return ((TStatementTypes)63);
            }
            
            /// <summary>
            /// Returns an empty table name for every dataset. This method and the Get/Set pairs for
            /// order fields and stored procedure name do nothing else here and are virtual.
            /// </summary>
            public virtual string GetTableName(TCustomDADataSet Obj)
            {
                return "";
            }
            
            /// <summary>
            /// Discards Value, so a following GetTableName still returns the empty string.
            /// </summary>
            public virtual void SetTableName(TCustomDADataSet Obj, string Value)
            {
            }
            
            /// <summary>
            /// Returns the empty string whatever order the dataset has.
            /// </summary>
            public virtual string GetOrderFields(TCustomDADataSet Obj)
            {
                return "";
            }
            
            /// <summary>
            /// Discards Value, consistent with GetOrderFields returning nothing.
            /// </summary>
            public virtual void SetOrderFields(TCustomDADataSet Obj, string Value)
            {
            }
            
            /// <summary>
            /// Leaves the dataset unchanged here.
            /// </summary>
            public virtual void PrepareSQL(TCustomDADataSet Obj)
            {
            }
            
            /// <summary>
            /// default(string) is null, not the empty string that GetTableName and GetOrderFields
            /// return, so callers must test for null here.
            /// </summary>
            public virtual string GetStoredProcName(TCustomDADataSet Obj)
            {
                return default(string);
            }
            
            /// <summary>
            /// Discards Value, so GetStoredProcName keeps returning null.
            /// </summary>
            public virtual void SetStoredProcName(TCustomDADataSet Obj, string Value)
            {
            }
            
            /// <summary>
            /// True only when DBToolsService() returns an object; this helper adds no other
            /// condition.
            /// </summary>
            public override bool DBToolsAvailable()
            {
                return DBToolsService() != null;
            }
            
            /// <summary>
            /// Returns the empty string for any component, null included.
            /// </summary>
            public override string GetFullName(Component Obj)
            {
                return "";
            }
            
            /// <summary>
            /// Returns the empty string for any component, like GetFullName.
            /// </summary>
            public override string GetObjectType(Component Obj)
            {
                return "";
            }
            
            /// <summary>
            /// Reports false for every component, null included.
            /// </summary>
            public virtual bool IsStoredProc(Component Obj)
            {
                return false;
            }
            
            /// <summary>
            /// Does nothing with the given connection here.
            /// </summary>
            public virtual void GetDBToolsConnectionList(TCustomDAConnection Connection)
            {
            }

            /// <summary>
            /// Creates and returns a new TDADesignUtilsAlias, the outer type rather than another k.
            /// The result is typed as object, so callers must cast it.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307()
            {
                object instance = new TDADesignUtilsAlias();
                return instance;
            }
            #endregion

        }
        #endregion

    }

    [global::Borland.Delphi.TUnitName("JallaRel.Dac.Design.Download")]
    public partial class TDownloadForm : TForm
    {
        #region Nested Types
        [ComVisible(false), global::System.CLSCompliant(false)]
        public partial class l : Borland.Vcl.TForm.__n5b1e0a34e8ae09a62a0eb5a3
        {
            #region Implementation Methods
            /// <summary>
            /// Stores a new l in fb, then makes sure TDownloadForm's static constructor has run.
            /// Because of this order, fb is already set while that initialization runs.
            /// </summary>
            static l()
            {
                fb = new TDownloadForm.l();
                RuntimeHelpers.RunClassConstructor(typeof(TDownloadForm).TypeHandle);
            }
            /// <summary>
            /// Binds this helper to TDownloadForm by type handle. Its class parent is the object
            /// held in a static member of the base type that l derives from.
            /// </summary>
            public l()
            {
                FInstanceTypeHandle = typeof(TDownloadForm).TypeHandle;
                FClassParent = Borland.Vcl.TForm.__n5b1e0a34e8ae09a62a0eb5a3.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Builds a TDownloadForm from the owner and the ProVersionNotice flag. Unlike the
            /// other two creation methods, this one is declared virtual rather than override.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307(Component AOwner, bool ProVersionNotice)
            {
                object instance = new TDownloadForm(AOwner, ProVersionNotice);
                return instance;
            }
            
            /// <summary>
            /// Owner-only form; the owner is passed to the matching TDownloadForm constructor as
            /// given.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component AOwner)
            {
                object instance = new TDownloadForm(AOwner);
                return instance;
            }
            
            /// <summary>
            /// Passes Dummy and Marker unchanged to the three-argument constructor. Both have
            /// defaults, but a C# call with only an owner binds to the one-argument override above,
            /// because overload resolution prefers the overload that needs no default arguments.
            /// </summary>
            public override object __n031d950c2947446590b0e203(Component AOwner, int Dummy = 0, [In] Borland.Vcl.TCustomForm.__n0be0df517a220723ab663310 Marker = default(Borland.Vcl.TCustomForm.__n0be0df517a220723ab663310))
            {
                object instance = new TDownloadForm(AOwner, Dummy, Marker);
                return instance;
            }
            #endregion
        }
        #endregion
    }

    [global::Borland.Delphi.TUnitName("JallaRel.Dac.Design.DBToolsClient")]
    public abstract partial class TCustomDBToolsService
    {
        #region Nested Types
        [ComVisible(false), global::System.CLSCompliant(false)]
        public partial class m : Borland.Delphi.__na21253d601aa31a4612b438b
        {
            #region Implementation Methods
            /// <summary>
            /// Keeps a new m in fc, then runs TCustomDBToolsService's static constructor, with fc
            /// already set while it runs.
            /// </summary>
            static m()
            {
                fc = new TCustomDBToolsService.m();
                RuntimeHelpers.RunClassConstructor(typeof(TCustomDBToolsService).TypeHandle);
            }
            /// <summary>
            /// Sets only the type handle; unlike the form, list and editor helpers, it assigns no
            /// class parent.
            /// </summary>
            public m()
            {
                FInstanceTypeHandle = typeof(TCustomDBToolsService).TypeHandle;
            }
            /// <summary>
            /// Returns the fixed namespace string; because the method is virtual, a derived helper
            /// can supply another.
            /// </summary>
            protected internal virtual string GetNamespace()
            {
                return "JallaRel.DbTools";
            }
            
            /// <summary>
            /// Answers false here; the method is virtual, so a derived helper can answer
            /// differently.
            /// </summary>
            protected internal virtual bool UseNewRegPath()
            {
                return false;
            }
            
            /// <summary>
            /// Returns null for any arguments, none of which are read. The outer type is abstract
            /// and cannot be created with new, so no instance is built here.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307(TDADesignUtilsAlias.k ADADesignUtils, object ASqlService, string ADefaultConnectionStr)
            {
                object instance = null;
                return instance;
            }
            #endregion

        }
        #endregion
    }

    [global::Borland.Delphi.TUnitName("JallaRel.Dac.Design.DBToolsClient")]
    public partial class TDBToolsDesignNotification // its interfaces stand with the class, in JallaRel/DBToolsClient.cs
    {
        #region Nested Types
        [ComVisible(false), global::System.CLSCompliant(false)]
        public partial class q : Borland.Delphi.__na21253d601aa31a4612b438b
        {
            #region Implementation Methods
            /// <summary>
            /// Keeps a new q in fg, then runs TDBToolsDesignNotification's static constructor, in
            /// that order.
            /// </summary>
            static q()
            {
                fg = new TDBToolsDesignNotification.q();
                RuntimeHelpers.RunClassConstructor(typeof(TDBToolsDesignNotification).TypeHandle);
            }
            /// <summary>
            /// Sets only the type handle of TDBToolsDesignNotification; no class parent is
            /// assigned.
            /// </summary>
            public q()
            {
                FInstanceTypeHandle = typeof(TDBToolsDesignNotification).TypeHandle;
            }
            
            /// <summary>
            /// Creates a TDBToolsDesignNotification with its parameterless constructor and returns
            /// it as object.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307()
            {
                object instance = new TDBToolsDesignNotification();
                return instance;
            }
            #endregion

        }
        #endregion
    }

    [global::Borland.Delphi.TUnitName("JallaRel.Dac.Design.DBToolsClient")]
    public partial class TSqlSourceList : Borland.Vcl.TList
    {
        #region Nested Types
        [ComVisible(false), global::System.CLSCompliant(false)]
        public partial class r : Borland.Vcl.TList.__n0e4d4525bb9617f3d90c531d
        {
            #region Implementation Methods
            /// <summary>
            /// Keeps a new r in fh before running TSqlSourceList's static constructor.
            /// </summary>
            static r()
            {
                fh = new TSqlSourceList.r();
                RuntimeHelpers.RunClassConstructor(typeof(TSqlSourceList).TypeHandle);
            }
            /// <summary>
            /// Binds this helper to TSqlSourceList by type handle and takes its class parent from a
            /// static member of the list helper base type that r derives from.
            /// </summary>
            public r()
            {
                FInstanceTypeHandle = typeof(TSqlSourceList).TypeHandle;
                FClassParent = Borland.Vcl.TList.__n0e4d4525bb9617f3d90c531d.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Creates a TSqlSourceList with its parameterless constructor and returns it as
            /// object.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307()
            {
                object instance = new TSqlSourceList();
                return instance;
            }
            #endregion

        }
        #endregion
    }

    [global::Borland.Delphi.TUnitName("JallaRel.Dac.Design.DBToolsClient")]
    public partial class TModuleList : Borland.Vcl.TList
    {
        #region Nested Types
        [ComVisible(false), global::System.CLSCompliant(false)]
        public partial class t : Borland.Vcl.TList.__n0e4d4525bb9617f3d90c531d
        {
            #region Implementation Methods
            /// <summary>
            /// Keeps a new t in fi before running TModuleList's static constructor.
            /// </summary>
            static t()
            {
                fi = new TModuleList.t();
                RuntimeHelpers.RunClassConstructor(typeof(TModuleList).TypeHandle);
            }
            /// <summary>
            /// Binds this helper to TModuleList; it uses the same parent value as the
            /// TSqlSourceList helper, since both derive from the same base.
            /// </summary>
            public t()
            {
                FInstanceTypeHandle = typeof(TModuleList).TypeHandle;
                FClassParent = Borland.Vcl.TList.__n0e4d4525bb9617f3d90c531d.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Creates a TModuleList with its parameterless constructor and returns it as object.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307()
            {
                object instance = new TModuleList();
                return instance;
            }
            #endregion

        }
        #endregion
    }

    [global::Borland.Delphi.TUnitName("JallaRel.Dac.Design.DBToolsClient")]
    public partial class TModuleNotifier // IDisposable stands with the class, in JallaRel/DBToolsClient.cs
    {
        #region Nested Types
        [ComVisible(false), global::System.CLSCompliant(false)]
        public partial class u : Borland.Delphi.__na21253d601aa31a4612b438b
        {
            #region Implementation Methods
            /// <summary>
            /// Keeps a new u in fj before running TModuleNotifier's static constructor.
            /// </summary>
            static u()
            {
                fj = new TModuleNotifier.u();
                RuntimeHelpers.RunClassConstructor(typeof(TModuleNotifier).TypeHandle);
            }
            /// <summary>
            /// Sets only the type handle of TModuleNotifier; no class parent is assigned.
            /// </summary>
            public u()
            {
                FInstanceTypeHandle = typeof(TModuleNotifier).TypeHandle;
            }
            
            /// <summary>
            /// Wraps the given IOTAModule in a new TModuleNotifier, passing Module on as given,
            /// including null.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307([In] Borland.Studio.ToolsAPI.IOTAModule Module)
            {
                object instance = new TModuleNotifier(Module);
                return instance;
            }
            #endregion
        }
        #endregion
    }

    [global::Borland.Delphi.TUnitName("JallaRel.Dac.Design.CREditor")]
    public partial class TDAMemo : Borland.Vcl.TMemo
    {
        #region Nested Types
        [ComVisible(false), global::System.CLSCompliant(false)]
        public partial class x : Borland.Vcl.TMemo.__n89bab51e7b029a15624f0e55
        {
            #region Implementation Methods
            /// <summary>
            /// Keeps a new x in fm before running TDAMemo's static constructor.
            /// </summary>
            static x()
            {
                fm = new TDAMemo.x();
                RuntimeHelpers.RunClassConstructor(typeof(TDAMemo).TypeHandle);
            }
            /// <summary>
            /// Binds this helper to TDAMemo and takes its class parent from a static member of the
            /// memo helper base type.
            /// </summary>
            public x()
            {
                FInstanceTypeHandle = typeof(TDAMemo).TypeHandle;
                FClassParent = Borland.Vcl.TMemo.__n89bab51e7b029a15624f0e55.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Overrides the owner-based creation method so that a TDAMemo, not a plain memo, is
            /// built for the owner.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component AOwner)
            {
                object instance = new TDAMemo(AOwner);
                return instance;
            }
            #endregion
        }
        #endregion
    }

    [global::Borland.Delphi.TUnitName("JallaRel.Dac.Design.CRDesign")]
    public partial class TDAFieldsEditor : Borland.Vcl.Design.TPropertyEditor
    {
        #region Nested Types
        [ComVisible(false), global::System.CLSCompliant(false)]
        public partial class z : Borland.Vcl.Design.TPropertyEditor.__n669fd21aba9707c2e809415d
        {
            #region Implementation Methods
            /// <summary>
            /// Keeps a new z in fo before running TDAFieldsEditor's static constructor.
            /// </summary>
            static z()
            {
                fo = new TDAFieldsEditor.z();
                RuntimeHelpers.RunClassConstructor(typeof(TDAFieldsEditor).TypeHandle);
            }
            /// <summary>
            /// Binds this helper to TDAFieldsEditor and takes its class parent from a static member
            /// of the property-editor helper base type.
            /// </summary>
            public z()
            {
                FInstanceTypeHandle = typeof(TDAFieldsEditor).TypeHandle;
                FClassParent = Borland.Vcl.Design.TPropertyEditor.__n669fd21aba9707c2e809415d.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Passes the designer and property count to TDAFieldsEditor's constructor unchanged,
            /// so the result is a fields editor rather than a base property editor.
            /// </summary>
            public override object __n44d8890f883820620ec58307([In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount)
            {
                object instance = new TDAFieldsEditor(ADesigner, APropCount);
                return instance;
            }
            #endregion
        }
        #endregion
    }

    [global::Borland.Delphi.TUnitName("JallaRel.Dac.Design.CRDesign")]
    public partial class TCRConnectionList
    {
        #region Nested Types
        [ComVisible(false), global::System.CLSCompliant(false)]
        public partial class aa : Borland.Delphi.__na21253d601aa31a4612b438b
        {
            #region Implementation Methods
            /// <summary>
            /// Keeps a new aa in fp before running TCRConnectionList's static constructor.
            /// </summary>
            static aa()
            {
                fp = new TCRConnectionList.aa();
                RuntimeHelpers.RunClassConstructor(typeof(TCRConnectionList).TypeHandle);
            }
            /// <summary>
            /// Sets only the type handle of TCRConnectionList; no class parent is assigned.
            /// </summary>
            public aa()
            {
                FInstanceTypeHandle = typeof(TCRConnectionList).TypeHandle;
            }
            
            /// <summary>
            /// Creates a TCRConnectionList with its parameterless constructor and returns it as
            /// object.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307()
            {
                object instance = new TCRConnectionList();
                return instance;
            }
            #endregion

        }
        #endregion
    }

    [global::Borland.Delphi.TUnitName("JallaRel.Dac.Design.CRDesign")]
    public partial class TCRComponentEditor : Borland.Vcl.Design.TComponentEditor
    {
        #region Nested Types
        [ComVisible(false), global::System.CLSCompliant(false)]
        public partial class ab : Borland.Vcl.Design.TComponentEditor.__nfce92e2b12d353066a465689
        {
            #region Implementation Methods
            /// <summary>
            /// Keeps a new ab in fq before running TCRComponentEditor's static constructor. The
            /// TCRDataSetEditor helper reads fq as its parent.
            /// </summary>
            static ab()
            {
                fq = new TCRComponentEditor.ab();
                RuntimeHelpers.RunClassConstructor(typeof(TCRComponentEditor).TypeHandle);
            }
            /// <summary>
            /// Binds this helper to TCRComponentEditor and takes its class parent from a static
            /// member of the component-editor helper base type.
            /// </summary>
            public ab()
            {
                FInstanceTypeHandle = typeof(TCRComponentEditor).TypeHandle;
                FClassParent = Borland.Vcl.Design.TComponentEditor.__nfce92e2b12d353066a465689.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Creates a TCRComponentEditor for the given component and designer and returns it as
            /// object.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component AComponent, [In] Borland.Vcl.Design.IDesigner ADesigner)
            {
                object instance = new TCRComponentEditor(AComponent, ADesigner);
                return instance;
            }
            #endregion
        }
        #endregion
    }

    [global::Borland.Delphi.TUnitName("JallaRel.Dac.Design.CRDesign")]
    public partial class TCRDataSetEditor : TCRComponentEditor
    {
        #region Nested Types
        [ComVisible(false), global::System.CLSCompliant(false)]
        public new partial class ac : TCRComponentEditor.ab
        {
            #region Implementation Methods
            /// <summary>
            /// Keeps a new ac in fr before running TCRDataSetEditor's static constructor.
            /// </summary>
            static ac()
            {
                fr = new TCRDataSetEditor.ac();
                RuntimeHelpers.RunClassConstructor(typeof(TCRDataSetEditor).TypeHandle);
            }
            /// <summary>
            /// Binds this helper to TCRDataSetEditor. Its class parent is the ab instance, matching
            /// the way TCRDataSetEditor derives from TCRComponentEditor.
            /// </summary>
            public ac()
            {
                FInstanceTypeHandle = typeof(TCRDataSetEditor).TypeHandle;
                // Reading ab.fq first runs ab's static constructor if it has not run yet, so the
                // parent is the instance that constructor stored.
                FClassParent = TCRComponentEditor.ab.fq;
            }
            
            /// <summary>
            /// Replaces ab's creation method so that the same component and designer produce a
            /// TCRDataSetEditor instead of a TCRComponentEditor.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component AComponent, [In] Borland.Vcl.Design.IDesigner ADesigner)
            {
                object instance = new TCRDataSetEditor(AComponent, ADesigner);
                return instance;
            }
            #endregion
        }
        #endregion
    }
}
