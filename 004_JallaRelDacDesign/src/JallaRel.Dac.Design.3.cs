/*
 * Maps a design-time component to the data-access component kind it is, by a chain of `is` tests,
 * and then reads or writes that component's design-create flag, connection or SQL text. It does
 * this either through the component's own properties or by forwarding to the shared
 * MetaClass.Instance of TDBAccessUtils, TDALoaderUtils, TDADumpUtils or TDAScriptUtils. Each chain
 * tests types in a fixed order and stops at the first match, so a class that derives from more
 * than one tested type is handled by the earlier test. Most chains end in AssertFailed carrying
 * the unmatched class name. A group of methods only fail an assertion and return a default, so a
 * derived metaclass must override them before they are usable.
 */
namespace JallaRel.Dac.Design
{
    
    #region Classes

    [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesignUtils")]
    public partial class TDADesignUtilsAlias : JallaRel.Dac.Design.TCRDesignUtilsAlias
    {
        
        #region Nested Types

        [System.Runtime.InteropServices.ComVisible(false)]
        [System.CLSCompliant(false)]
        public partial class MetaClass : TCRDesignUtilsAlias.MetaClass
        {
            
            /// <summary>
            /// Instance constructor: points FInstanceTypeHandle at the outer TDADesignUtilsAlias
            /// and records the parent metaclass's shared Instance as FClassParent, which links this
            /// metaclass to its parent's.
            /// </summary>
            public MetaClass()
            {
                // Records the outer class rather than MetaClass itself, because that is the type
                // the metaclass stands for and the type CreateInstance builds.
                this.FInstanceTypeHandle = typeof(JallaRel.Dac.Design.TDADesignUtilsAlias).TypeHandle;
                // Uses the parent's shared Instance instead of creating a new parent object, so
                // every metaclass in the chain refers to the same parent.
                this.FClassParent = TCRDesignUtilsAlias.MetaClass.Instance;
            }
            
            /// <summary>
            /// Static constructor: fills the shared Instance once per type load, and callers reach
            /// this metaclass's virtual methods through that field.
            /// </summary>
            static MetaClass()
            {
                // The shared object is created before the outer class's type initializer is forced
                // below, so Instance is already set if that initializer runs code that reads it.
                JallaRel.Dac.Design.TDADesignUtilsAlias.MetaClass.Instance = new TDADesignUtilsAlias.MetaClass();
                // RunClassConstructor runs the outer class's static initialization if it has not
                // run yet, so that class's static state is ready as soon as its metaclass is.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.TDADesignUtilsAlias).TypeHandle);
            }
            
            /// <summary>
            /// Returns the constant "DAC" for every call; this override replaces whatever name the
            /// parent metaclass reports.
            /// </summary>
            public override string GetProjectName()
            {
                string Result = "DAC";
                return Result;
            }
            
            /// <summary>
            /// Returns the component's design-create flag by forwarding to the helper that owns it.
            /// Transactions, SQL objects, datasets, update SQL objects, metadata objects and data
            /// sources go to TDBAccessUtils. Loaders, dumps and scripts go to their own Utils
            /// classes. For example, a TDALoader reaches only the test for TDALoader, and its flag
            /// comes from TDALoaderUtils.GetDesignCreate. Result starts as false and stays false
            /// when no test matches.
            /// </summary>
            public override bool GetDesignCreate(System.ComponentModel.Component Obj)
            {
                bool Result = false;
                // This check comes before the type tests because `is` is false for null, so a null
                // component would otherwise end up in the unknown-type branch.
                if (Obj == null)
                    Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 122);
                // Each branch casts with `as` right after a matching `is` test, so the typed
                // overload of the helper never receives null from the cast.
                if (Obj is JallaRel.Dac.TDATransaction)
                    Result = JallaRel.Dac.TDBAccessUtils.GetDesignCreate(JallaRel.Dac.TDBAccessUtils.MetaClass.Instance, Obj as JallaRel.Dac.TDATransaction);
                else
                {
                    // TCustomDASQL is tested before TCustomDADataSet, so an object of both kinds
                    // takes the SQL branch. SetDesignCreate keeps the same order, so reads and
                    // writes reach the same overload.
                    if (Obj is JallaRel.Dac.TCustomDASQL)
                        Result = JallaRel.Dac.TDBAccessUtils.GetDesignCreate(JallaRel.Dac.TDBAccessUtils.MetaClass.Instance, Obj as JallaRel.Dac.TCustomDASQL);
                    else
                    {
                        if (Obj is JallaRel.Dac.TCustomDADataSet)
                            Result = JallaRel.Dac.TDBAccessUtils.GetDesignCreate(JallaRel.Dac.TDBAccessUtils.MetaClass.Instance, Obj as JallaRel.Dac.TCustomDADataSet);
                        else
                        {
                            // Loaders, dumps and scripts keep their flag in dedicated helper
                            // classes, not in TDBAccessUtils.
                            if (Obj is JallaRel.Dac.TDALoader)
                                Result = JallaRel.Dac.TDALoaderUtils.GetDesignCreate(JallaRel.Dac.TDALoaderUtils.MetaClass.Instance, Obj as JallaRel.Dac.TDALoader);
                            else
                            {
                                if (Obj is JallaRel.Dac.TDADump)
                                    Result = JallaRel.Dac.TDADumpUtils.GetDesignCreate(JallaRel.Dac.TDADumpUtils.MetaClass.Instance, Obj as JallaRel.Dac.TDADump);
                                else
                                {
                                    if (Obj is JallaRel.Dac.TDAScript)
                                        Result = JallaRel.Dac.TDAScriptUtils.GetDesignCreate(JallaRel.Dac.TDAScriptUtils.MetaClass.Instance, Obj as JallaRel.Dac.TDAScript);
                                    else
                                    {
                                        if (Obj is JallaRel.Dac.TCustomDAUpdateSQL)
                                            Result = JallaRel.Dac.TDBAccessUtils.GetDesignCreate(JallaRel.Dac.TDBAccessUtils.MetaClass.Instance, Obj as JallaRel.Dac.TCustomDAUpdateSQL);
                                        else
                                        {
                                            if (Obj is JallaRel.Dac.TDAMetaData)
                                                Result = JallaRel.Dac.TDBAccessUtils.GetDesignCreate(JallaRel.Dac.TDBAccessUtils.MetaClass.Instance, Obj as JallaRel.Dac.TDAMetaData);
                                            else
                                            {
                                                // TCRDataSource is the last kind accepted. Any other
                                                // class reports its class name through AssertFailed
                                                // and leaves Result false.
                                                if (Obj is JallaRel.Dac.TCRDataSource)
                                                    Result = JallaRel.Dac.TDBAccessUtils.GetDesignCreate(JallaRel.Dac.TDBAccessUtils.MetaClass.Instance, Obj as JallaRel.Dac.TCRDataSource);
                                                else
                                                    Borland.Delphi.Units.System.AssertFailed(Borland.Delphi.TObjectHelper.ClassName(Borland.Delphi.Units.System.GetMetaFromObject(Obj)), "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 150);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return Result;
            }

            /// <summary>
            /// Writes the design-create flag through the same type order and the same helper
            /// overloads as GetDesignCreate. A new component kind has to be added to both methods,
            /// or reads and writes will disagree.
            /// </summary>
            public override void SetDesignCreate(System.ComponentModel.Component Obj, bool Value)
            {
                // A null component fails this assertion before any type test, as in the getter.
                if (Obj == null)
                    Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 155);
                // Value is passed on unchanged. This method only chooses the receiving helper and
                // its typed overload.
                if (Obj is JallaRel.Dac.TDATransaction)
                    JallaRel.Dac.TDBAccessUtils.SetDesignCreate(JallaRel.Dac.TDBAccessUtils.MetaClass.Instance, Obj as JallaRel.Dac.TDATransaction, Value);
                else
                {
                    if (Obj is JallaRel.Dac.TCustomDASQL)
                        JallaRel.Dac.TDBAccessUtils.SetDesignCreate(JallaRel.Dac.TDBAccessUtils.MetaClass.Instance, Obj as JallaRel.Dac.TCustomDASQL, Value);
                    else
                    {
                        if (Obj is JallaRel.Dac.TCustomDADataSet)
                            JallaRel.Dac.TDBAccessUtils.SetDesignCreate(JallaRel.Dac.TDBAccessUtils.MetaClass.Instance, Obj as JallaRel.Dac.TCustomDADataSet, Value);
                        else
                        {
                            if (Obj is JallaRel.Dac.TDALoader)
                                JallaRel.Dac.TDALoaderUtils.SetDesignCreate(JallaRel.Dac.TDALoaderUtils.MetaClass.Instance, Obj as JallaRel.Dac.TDALoader, Value);
                            else
                            {
                                if (Obj is JallaRel.Dac.TDADump)
                                    JallaRel.Dac.TDADumpUtils.SetDesignCreate(JallaRel.Dac.TDADumpUtils.MetaClass.Instance, Obj as JallaRel.Dac.TDADump, Value);
                                else
                                {
                                    if (Obj is JallaRel.Dac.TDAScript)
                                        JallaRel.Dac.TDAScriptUtils.SetDesignCreate(JallaRel.Dac.TDAScriptUtils.MetaClass.Instance, Obj as JallaRel.Dac.TDAScript, Value);
                                    else
                                    {
                                        if (Obj is JallaRel.Dac.TCustomDAUpdateSQL)
                                            JallaRel.Dac.TDBAccessUtils.SetDesignCreate(JallaRel.Dac.TDBAccessUtils.MetaClass.Instance, Obj as JallaRel.Dac.TCustomDAUpdateSQL, Value);
                                        else
                                        {
                                            if (Obj is JallaRel.Dac.TDAMetaData)
                                                JallaRel.Dac.TDBAccessUtils.SetDesignCreate(JallaRel.Dac.TDBAccessUtils.MetaClass.Instance, Obj as JallaRel.Dac.TDAMetaData, Value);
                                            else
                                            {
                                                // An unmatched class triggers AssertFailed with its
                                                // class name, and no flag is written.
                                                if (Obj is JallaRel.Dac.TCRDataSource)
                                                    JallaRel.Dac.TDBAccessUtils.SetDesignCreate(JallaRel.Dac.TDBAccessUtils.MetaClass.Instance, Obj as JallaRel.Dac.TCRDataSource, Value);
                                                else
                                                    Borland.Delphi.Units.System.AssertFailed(Borland.Delphi.TObjectHelper.ClassName(Borland.Delphi.Units.System.GetMetaFromObject(Obj)), "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 183);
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
            /// Returns null after failing an assertion; a subclass for a concrete product must
            /// supply the real list.
            /// </summary>
            public override object GetConnectionList()
            {
                object Result = null;
                Borland.Delphi.Units.System.AssertFailed("Must be overriden on Product layer", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 189);
                return Result;
            }

            /// <summary>
            /// Tells whether the component is one of the seven kinds with a connection property:
            /// transaction, SQL, dataset, script, loader, dump or metadata. TCustomDAUpdateSQL and
            /// TCRDataSource return false here even though the design-create methods accept them.
            /// Unlike the other chains, an unknown non-null class gives false instead of an
            /// assertion failure, so callers can use this test before GetConnection or
            /// SetConnection.
            /// </summary>
            public override bool HasConnection(System.ComponentModel.Component Obj)
            {
                // Result has no starting value; each path through the chain below assigns it,
                // which the compiler requires before the return.
                bool Result;
                if (Obj == null)
                    Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 194);
                if (Obj is JallaRel.Dac.TDATransaction)
                    Result = true;
                else
                {
                    if (Obj is JallaRel.Dac.TCustomDASQL)
                        Result = true;
                    else
                    {
                        if (Obj is JallaRel.Dac.TCustomDADataSet)
                            Result = true;
                        else
                        {
                            // Script is tested before loader here, but every matching branch
                            // returns true, so this order does not change the result.
                            if (Obj is JallaRel.Dac.TDAScript)
                                Result = true;
                            else
                            {
                                if (Obj is JallaRel.Dac.TDALoader)
                                    Result = true;
                                else
                                {
                                    if (Obj is JallaRel.Dac.TDADump)
                                        Result = true;
                                    else
                                    {
                                        // Only a metadata object reaches true at this level. Any
                                        // other class falls to false.
                                        if (Obj is JallaRel.Dac.TDAMetaData)
                                            Result = true;
                                        else
                                            Result = false;
                                    }
                                }
                            }
                        }
                    }
                }
                return Result;
            }

            /// <summary>
            /// Reads the connection assigned directly to the component. For a transaction that is
            /// DefaultConnection, and for the six other kinds in HasConnection it is the Connection
            /// property. A class for which HasConnection returns false fails the assertion, and
            /// null is returned.
            /// </summary>
            public virtual JallaRel.Dac.TCustomDAConnection GetConnection(System.ComponentModel.Component Obj)
            {
                JallaRel.Dac.TCustomDAConnection Result = null;
                if (Obj == null)
                    Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 222);
                // A transaction exposes DefaultConnection rather than Connection, so it needs its
                // own branch.
                if (Obj is JallaRel.Dac.TDATransaction)
                    Result = (Obj as JallaRel.Dac.TDATransaction).DefaultConnection;
                else
                {
                    if (Obj is JallaRel.Dac.TCustomDASQL)
                        Result = (Obj as JallaRel.Dac.TCustomDASQL).Connection;
                    else
                    {
                        if (Obj is JallaRel.Dac.TCustomDADataSet)
                            Result = (Obj as JallaRel.Dac.TCustomDADataSet).Connection;
                        else
                        {
                            if (Obj is JallaRel.Dac.TDAScript)
                                Result = (Obj as JallaRel.Dac.TDAScript).Connection;
                            else
                            {
                                if (Obj is JallaRel.Dac.TDALoader)
                                    Result = (Obj as JallaRel.Dac.TDALoader).Connection;
                                else
                                {
                                    if (Obj is JallaRel.Dac.TDADump)
                                        Result = (Obj as JallaRel.Dac.TDADump).Connection;
                                    else
                                    {
                                        // After this test, any other class reports its class name,
                                        // and Result stays null.
                                        if (Obj is JallaRel.Dac.TDAMetaData)
                                            Result = (Obj as JallaRel.Dac.TDAMetaData).Connection;
                                        else
                                            Borland.Delphi.Units.System.AssertFailed(Borland.Delphi.TObjectHelper.ClassName(Borland.Delphi.Units.System.GetMetaFromObject(Obj)), "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 244);
                                    }
                                }
                            }
                        }
                    }
                }
                return Result;
            }

            /// <summary>
            /// Assigns Value to the same property GetConnection reads for each kind, so a set
            /// followed by a get works on one property. Value is passed through as given, including
            /// null.
            /// </summary>
            public virtual void SetConnection(System.ComponentModel.Component Obj, JallaRel.Dac.TCustomDAConnection Value)
            {
                if (Obj == null)
                    Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 249);
                // For a transaction the value goes to DefaultConnection, matching the read in
                // GetConnection.
                if (Obj is JallaRel.Dac.TDATransaction)
                    (Obj as JallaRel.Dac.TDATransaction).DefaultConnection = Value;
                else
                {
                    if (Obj is JallaRel.Dac.TCustomDASQL)
                        (Obj as JallaRel.Dac.TCustomDASQL).Connection = Value;
                    else
                    {
                        if (Obj is JallaRel.Dac.TCustomDADataSet)
                            (Obj as JallaRel.Dac.TCustomDADataSet).Connection = Value;
                        else
                        {
                            if (Obj is JallaRel.Dac.TDAScript)
                                (Obj as JallaRel.Dac.TDAScript).Connection = Value;
                            else
                            {
                                if (Obj is JallaRel.Dac.TDALoader)
                                    (Obj as JallaRel.Dac.TDALoader).Connection = Value;
                                else
                                {
                                    if (Obj is JallaRel.Dac.TDADump)
                                        (Obj as JallaRel.Dac.TDADump).Connection = Value;
                                    else
                                    {
                                        // A class outside the seven kinds fails the assertion and
                                        // nothing is assigned.
                                        if (Obj is JallaRel.Dac.TDAMetaData)
                                            (Obj as JallaRel.Dac.TDAMetaData).Connection = Value;
                                        else
                                            Borland.Delphi.Units.System.AssertFailed(Borland.Delphi.TObjectHelper.ClassName(Borland.Delphi.Units.System.GetMetaFromObject(Obj)), "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 271);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Returns the connection the component actually uses, which can differ from the
            /// directly assigned one GetConnection reads. SQL objects and datasets ask
            /// TDBAccessUtils, and scripts and loaders ask their own helpers. An update SQL object
            /// borrows the result for its DataSet, and a dump returns its Connection property.
            /// Transactions and metadata objects are not handled and fail the assertion.
            /// </summary>
            public virtual JallaRel.Dac.TCustomDAConnection UsedConnection(System.ComponentModel.Component Obj)
            {
                JallaRel.Dac.TCustomDAConnection Result = null;
                if (Obj == null)
                    Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 277);
                // TCustomDASQL is checked before TCustomDADataSet, as in the other chains, so both
                // reach the matching TDBAccessUtils overload.
                if (Obj is JallaRel.Dac.TCustomDASQL)
                    Result = JallaRel.Dac.TDBAccessUtils.UsedConnection(JallaRel.Dac.TDBAccessUtils.MetaClass.Instance, Obj as JallaRel.Dac.TCustomDASQL);
                else
                {
                    if (Obj is JallaRel.Dac.TCustomDADataSet)
                        Result = JallaRel.Dac.TDBAccessUtils.UsedConnection(JallaRel.Dac.TDBAccessUtils.MetaClass.Instance, Obj as JallaRel.Dac.TCustomDADataSet);
                    else
                    {
                        if (Obj is JallaRel.Dac.TDAScript)
                            Result = JallaRel.Dac.TDAScriptUtils.UsedConnection(JallaRel.Dac.TDAScriptUtils.MetaClass.Instance, Obj as JallaRel.Dac.TDAScript);
                        else
                        {
                            if (Obj is JallaRel.Dac.TDALoader)
                                Result = JallaRel.Dac.TDALoaderUtils.UsedConnection(JallaRel.Dac.TDALoaderUtils.MetaClass.Instance, Obj as JallaRel.Dac.TDALoader);
                            else
                            {
                                // An update SQL object has no connection of its own in this
                                // method; it reports the connection used by the dataset it is
                                // attached to.
                                if (Obj is JallaRel.Dac.TCustomDAUpdateSQL)
                                {
                                    // Without an attached dataset there is nothing to resolve, so
                                    // null is returned and TDBAccessUtils is not called with null.
                                    if ((Obj as JallaRel.Dac.TCustomDAUpdateSQL).DataSet != null)
                                        Result = JallaRel.Dac.TDBAccessUtils.UsedConnection(JallaRel.Dac.TDBAccessUtils.MetaClass.Instance, (Obj as JallaRel.Dac.TCustomDAUpdateSQL).DataSet);
                                    else
                                        Result = null;
                                }
                                else
                                {
                                    // A dump has no used-connection helper call here; its assigned
                                    // Connection is returned as is.
                                    if (Obj is JallaRel.Dac.TDADump)
                                        Result = (Obj as JallaRel.Dac.TDADump).Connection;
                                    else
                                        Borland.Delphi.Units.System.AssertFailed(Borland.Delphi.TObjectHelper.ClassName(Borland.Delphi.Units.System.GetMetaFromObject(Obj)), "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 300);
                                }
                            }
                        }
                    }
                }
                return Result;
            }

            /// <summary>
            /// Returns the TStrings of SQL text that StatementType selects on the component. SQL
            /// objects, dumps and scripts have a single SQL property and accept only stSelect. A
            /// dataset maps all six statement types to SQL, SQLInsert, SQLUpdate, SQLDelete,
            /// SQLRefresh or SQLLock. An update SQL object maps every type except stSelect.
            /// Example: an update SQL object with stUpdate returns ModifySQL. The same object with
            /// the default stSelect reaches the default branch, asserts with the numeric value and
            /// returns null.
            /// </summary>
            public virtual Borland.Vcl.TStrings GetSQL(System.ComponentModel.Component Obj, JallaRel.Dac.Design.TStatementType StatementType = JallaRel.Dac.Design.TStatementType.stSelect)
            {
                Borland.Vcl.TStrings Result = null;
                if (Obj == null)
                    Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 311);
                // Precondition: a statement type other than stSelect is valid only for datasets
                // and update SQL objects. A script asked for stInsert fails here before any
                // property is read.
                if (StatementType != JallaRel.Dac.Design.TStatementType.stSelect && !(Obj is JallaRel.Dac.TCustomDADataSet) && !(Obj is JallaRel.Dac.TCustomDAUpdateSQL))
                    Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 312);
                // The single-SQL kinds ignore StatementType after the precondition, because
                // stSelect is the only value that passes it for them.
                if (Obj is JallaRel.Dac.TCustomDASQL)
                {
                    Result = (Obj as JallaRel.Dac.TCustomDASQL).SQL;
                }
                else
                {
                    if (Obj is JallaRel.Dac.TDADump)
                    {
                        Result = (Obj as JallaRel.Dac.TDADump).SQL;
                    }
                    else
                    {
                        if (Obj is JallaRel.Dac.TDAScript)
                        {
                            Result = (Obj as JallaRel.Dac.TDAScript).SQL;
                        }
                        else
                        {
                            // Datasets are tested only after the SQL, dump and script tests, so a
                            // class that is also one of those never gets the per-statement
                            // mapping.
                            if (Obj is JallaRel.Dac.TCustomDADataSet)
                            {
                                switch (StatementType)
                                {
                                    // stSelect on a dataset returns the main SQL property, the
                                    // same one SetSQL writes for stSelect.
                                    case JallaRel.Dac.Design.TStatementType.stSelect:
                                        Result = (Obj as JallaRel.Dac.TCustomDADataSet).SQL;
                                        break;
                                    case JallaRel.Dac.Design.TStatementType.stInsert:
                                        Result = (Obj as JallaRel.Dac.TCustomDADataSet).SQLInsert;
                                        break;
                                    case JallaRel.Dac.Design.TStatementType.stUpdate:
                                        Result = (Obj as JallaRel.Dac.TCustomDADataSet).SQLUpdate;
                                        break;
                                    case JallaRel.Dac.Design.TStatementType.stDelete:
                                        Result = (Obj as JallaRel.Dac.TCustomDADataSet).SQLDelete;
                                        break;
                                    case JallaRel.Dac.Design.TStatementType.stRefresh:
                                        Result = (Obj as JallaRel.Dac.TCustomDADataSet).SQLRefresh;
                                        break;
                                    case JallaRel.Dac.Design.TStatementType.stLock:
                                        Result = (Obj as JallaRel.Dac.TCustomDADataSet).SQLLock;
                                        break;
                                    // Reached only by an enum value none of the cases name. Result
                                    // is set to null before the assertion, so a caller that
                                    // continues gets null.
                                    default:
                                        Result = null;
                                        Borland.Delphi.Units.System.AssertFailed("StatementType = " + Borland.Vcl.Units.SysUtils.IntToStr((int)StatementType), "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 339);
                                        break;
                                }
                            }
                            else
                            {
                                if (Obj is JallaRel.Dac.TCustomDAUpdateSQL)
                                {
                                    // The update SQL object has no stSelect case, and its update
                                    // text is named ModifySQL, not UpdateSQL.
                                    switch (StatementType)
                                    {
                                        case JallaRel.Dac.Design.TStatementType.stInsert:
                                            Result = (Obj as JallaRel.Dac.TCustomDAUpdateSQL).InsertSQL;
                                            break;
                                        case JallaRel.Dac.Design.TStatementType.stUpdate:
                                            Result = (Obj as JallaRel.Dac.TCustomDAUpdateSQL).ModifySQL;
                                            break;
                                        case JallaRel.Dac.Design.TStatementType.stDelete:
                                            Result = (Obj as JallaRel.Dac.TCustomDAUpdateSQL).DeleteSQL;
                                            break;
                                        case JallaRel.Dac.Design.TStatementType.stRefresh:
                                            Result = (Obj as JallaRel.Dac.TCustomDAUpdateSQL).RefreshSQL;
                                            break;
                                        case JallaRel.Dac.Design.TStatementType.stLock:
                                            Result = (Obj as JallaRel.Dac.TCustomDAUpdateSQL).LockSQL;
                                            break;
                                        // This branch also receives stSelect, the default
                                        // parameter value, so calling GetSQL on an update SQL
                                        // object without naming a statement type ends here.
                                        default:
                                            Result = null;
                                            Borland.Delphi.Units.System.AssertFailed("StatementType = " + Borland.Vcl.Units.SysUtils.IntToStr((int)StatementType), "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 359);
                                            break;
                                    }
                                }
                                else
                                {
                                    // Any class outside the five handled kinds reports its class
                                    // name and returns null.
                                    Borland.Delphi.Units.System.AssertFailed(Borland.Delphi.TObjectHelper.ClassName(Borland.Delphi.Units.System.GetMetaFromObject(Obj)), "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 367);
                                }
                            }
                        }
                    }
                }
                return Result;
            }

            /// <summary>
            /// Assigns Value to the property GetSQL would return for the same component and
            /// StatementType, with the same precondition, type order and switch cases. A get
            /// followed by a set works on one property. Unmatched classes and cases fail an
            /// assertion and assign nothing.
            /// </summary>
            public virtual void SetSQL(System.ComponentModel.Component Obj, Borland.Vcl.TStrings Value, JallaRel.Dac.Design.TStatementType StatementType = JallaRel.Dac.Design.TStatementType.stSelect)
            {
                if (Obj == null)
                    Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 416);
                // Same precondition as GetSQL: only datasets and update SQL objects accept
                // statement types other than stSelect.
                if (StatementType != JallaRel.Dac.Design.TStatementType.stSelect && !(Obj is JallaRel.Dac.TCustomDADataSet) && !(Obj is JallaRel.Dac.TCustomDAUpdateSQL))
                    Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 417);
                // The first three kinds have a single SQL property, so StatementType plays no part
                // in choosing where Value goes.
                if (Obj is JallaRel.Dac.TCustomDASQL)
                {
                    (Obj as JallaRel.Dac.TCustomDASQL).SQL = Value;
                }
                else
                {
                    if (Obj is JallaRel.Dac.TDADump)
                    {
                        (Obj as JallaRel.Dac.TDADump).SQL = Value;
                    }
                    else
                    {
                        if (Obj is JallaRel.Dac.TDAScript)
                        {
                            (Obj as JallaRel.Dac.TDAScript).SQL = Value;
                        }
                        else
                        {
                            // Each case writes the dataset property GetSQL reads for the same
                            // statement type.
                            if (Obj is JallaRel.Dac.TCustomDADataSet)
                            {
                                switch (StatementType)
                                {
                                    case JallaRel.Dac.Design.TStatementType.stSelect:
                                        (Obj as JallaRel.Dac.TCustomDADataSet).SQL = Value;
                                        break;
                                    case JallaRel.Dac.Design.TStatementType.stInsert:
                                        (Obj as JallaRel.Dac.TCustomDADataSet).SQLInsert = Value;
                                        break;
                                    case JallaRel.Dac.Design.TStatementType.stUpdate:
                                        (Obj as JallaRel.Dac.TCustomDADataSet).SQLUpdate = Value;
                                        break;
                                    case JallaRel.Dac.Design.TStatementType.stDelete:
                                        (Obj as JallaRel.Dac.TCustomDADataSet).SQLDelete = Value;
                                        break;
                                    case JallaRel.Dac.Design.TStatementType.stRefresh:
                                        (Obj as JallaRel.Dac.TCustomDADataSet).SQLRefresh = Value;
                                        break;
                                    case JallaRel.Dac.Design.TStatementType.stLock:
                                        (Obj as JallaRel.Dac.TCustomDADataSet).SQLLock = Value;
                                        break;
                                    default:
                                        Borland.Delphi.Units.System.AssertFailed("StatementType = " + Borland.Vcl.Units.SysUtils.IntToStr((int)StatementType), "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 443);
                                        break;
                                }
                            }
                            else
                            {
                                // As in GetSQL, stSelect has no case here and reaches the
                                // assertion, so an update SQL object needs an explicit non-select
                                // type.
                                if (Obj is JallaRel.Dac.TCustomDAUpdateSQL)
                                {
                                    switch (StatementType)
                                    {
                                        case JallaRel.Dac.Design.TStatementType.stInsert:
                                            (Obj as JallaRel.Dac.TCustomDAUpdateSQL).InsertSQL = Value;
                                            break;
                                        case JallaRel.Dac.Design.TStatementType.stUpdate:
                                            (Obj as JallaRel.Dac.TCustomDAUpdateSQL).ModifySQL = Value;
                                            break;
                                        case JallaRel.Dac.Design.TStatementType.stDelete:
                                            (Obj as JallaRel.Dac.TCustomDAUpdateSQL).DeleteSQL = Value;
                                            break;
                                        case JallaRel.Dac.Design.TStatementType.stRefresh:
                                            (Obj as JallaRel.Dac.TCustomDAUpdateSQL).RefreshSQL = Value;
                                            break;
                                        case JallaRel.Dac.Design.TStatementType.stLock:
                                            (Obj as JallaRel.Dac.TCustomDAUpdateSQL).LockSQL = Value;
                                            break;
                                        // An unnamed enum value leaves every property unchanged
                                        // after the assertion.
                                        default:
                                            Borland.Delphi.Units.System.AssertFailed("StatementType = " + Borland.Vcl.Units.SysUtils.IntToStr((int)StatementType), "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 460);
                                            break;
                                    }
                                }
                                else
                                {
                                    Borland.Delphi.Units.System.AssertFailed(Borland.Delphi.TObjectHelper.ClassName(Borland.Delphi.Units.System.GetMetaFromObject(Obj)), "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 467);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Convenience overload for plain text. It splits Value into lines in a temporary
            /// TStringList and hands that list to the TStrings overload, so the checks and property
            /// mapping live in one place.
            /// </summary>
            public virtual void SetSQL(System.ComponentModel.Component Obj, string Value, JallaRel.Dac.Design.TStatementType StatementType = JallaRel.Dac.Design.TStatementType.stSelect)
            {
                Borland.Vcl.TStringList Strings = new Borland.Vcl.TStringList();
                try
                {
                    // Setting Text breaks the string at line breaks into separate entries. An
                    // empty string gives an empty list, which is passed on as well.
                    Strings.Text = Value;
                    // The call goes through `this`, so an override of the TStrings overload in a
                    // derived metaclass also handles text set through this overload.
                    this.SetSQL(Obj, Strings, StatementType);
                }
                finally
                {
                    // Freeing in finally releases the temporary list even when SetSQL throws or an
                    // assertion raises. The list exists only for the length of this call.
                    Strings.Free();
                }
            }

            /// <summary>
            /// Returns the name, as a string, of the property GetSQL and SetSQL use for the same
            /// component and StatementType. Example: a dataset with stUpdate gives "SQLUpdate", an
            /// update SQL object with stUpdate gives "ModifySQL", and a script with stSelect gives
            /// "SQL". Unlike GetSQL, there is no final branch for unknown classes, so an unmatched
            /// non-null component returns "" with no assertion.
            /// </summary>
            public virtual string GetSQLPropName(System.ComponentModel.Component Obj, JallaRel.Dac.Design.TStatementType StatementType)
            {
                string Result = "";
                if (Obj == null)
                    Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 373);
                if (StatementType != JallaRel.Dac.Design.TStatementType.stSelect && !(Obj is JallaRel.Dac.TCustomDADataSet) && !(Obj is JallaRel.Dac.TCustomDAUpdateSQL))
                    Borland.Delphi.Units.System.AssertFailed("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 374);
                // The three single-SQL kinds share one test, since their property has the same
                // name.
                if ((Obj is JallaRel.Dac.TCustomDASQL) || (Obj is JallaRel.Dac.TDADump) || (Obj is JallaRel.Dac.TDAScript))
                    Result = "SQL";
                else
                {
                    // The names in this switch must match the property each case of GetSQL and
                    // SetSQL reads or writes, or a lookup by name will reach a different property.
                    if (Obj is JallaRel.Dac.TCustomDADataSet)
                    {
                        switch (StatementType)
                        {
                            case JallaRel.Dac.Design.TStatementType.stSelect:
                                Result = "SQL";
                                break;
                            case JallaRel.Dac.Design.TStatementType.stInsert:
                                Result = "SQLInsert";
                                break;
                            case JallaRel.Dac.Design.TStatementType.stUpdate:
                                Result = "SQLUpdate";
                                break;
                            case JallaRel.Dac.Design.TStatementType.stDelete:
                                Result = "SQLDelete";
                                break;
                            case JallaRel.Dac.Design.TStatementType.stRefresh:
                                Result = "SQLRefresh";
                                break;
                            case JallaRel.Dac.Design.TStatementType.stLock:
                                Result = "SQLLock";
                                break;
                            default:
                                Borland.Delphi.Units.System.AssertFailed("StatementType = " + Borland.Vcl.Units.SysUtils.IntToStr((int)StatementType), "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 393);
                                break;
                        }
                    }
                    else
                    {
                        // An update SQL object has no stSelect case here either; that value goes
                        // to the default branch and returns "".
                        if (Obj is JallaRel.Dac.TCustomDAUpdateSQL)
                        {
                            switch (StatementType)
                            {
                                case JallaRel.Dac.Design.TStatementType.stInsert:
                                    Result = "InsertSQL";
                                    break;
                                case JallaRel.Dac.Design.TStatementType.stUpdate:
                                    Result = "ModifySQL";
                                    break;
                                case JallaRel.Dac.Design.TStatementType.stDelete:
                                    Result = "DeleteSQL";
                                    break;
                                case JallaRel.Dac.Design.TStatementType.stRefresh:
                                    Result = "RefreshSQL";
                                    break;
                                case JallaRel.Dac.Design.TStatementType.stLock:
                                    Result = "LockSQL";
                                    break;
                                // An unnamed enum value fails the assertion and leaves Result as
                                // "".
                                default:
                                    Borland.Delphi.Units.System.AssertFailed("StatementType = " + Borland.Vcl.Units.SysUtils.IntToStr((int)StatementType), "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 409);
                                    break;
                            }
                        }
                    }
                }
                return Result;
            }

            /// <summary>
            /// Returns the set of all six statement types handled by the dataset switches. Each
            /// member adds the bit 1 shifted left by its enum value, and the ORed integer is cast
            /// to the TStatementTypes set. The order of the OR terms does not change the result. A
            /// derived metaclass can return a smaller set to offer fewer statement types.
            /// </summary>
            public virtual JallaRel.Dac.Design.TStatementTypes GetStatementTypes()
            {
                JallaRel.Dac.Design.TStatementTypes Result = (JallaRel.Dac.Design.TStatementTypes)(
                    (1 << (int)JallaRel.Dac.Design.TStatementType.stSelect) |
                    (1 << (int)JallaRel.Dac.Design.TStatementType.stInsert) |
                    (1 << (int)JallaRel.Dac.Design.TStatementType.stUpdate) |
                    (1 << (int)JallaRel.Dac.Design.TStatementType.stDelete) |
                    (1 << (int)JallaRel.Dac.Design.TStatementType.stLock) |
                    (1 << (int)JallaRel.Dac.Design.TStatementType.stRefresh));
                return Result;
            }

            /// <summary>
            /// From here to SetStoredProcName each method only fails an assertion and returns an
            /// empty default, so a derived metaclass must override every one of them before table
            /// names, order fields, SQL preparation or stored procedure names can be used.
            /// </summary>
            public virtual string GetTableName(JallaRel.Dac.TCustomDADataSet Obj)
            {
                string Result = "";
                // Result is "" here, while GetStoredProcName below returns null, so a caller that
                // continues past the assertion sees different empty values from the two.
                Borland.Delphi.Units.System.AssertFailed("Must be overriden - D8 bug", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 579);
                return Result;
            }

            public virtual void SetTableName(JallaRel.Dac.TCustomDADataSet Obj, string Value)
            {
                // No table name is stored. The assertion is the only effect.
                Borland.Delphi.Units.System.AssertFailed("Must be overriden - D8 bug", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 584);
            }

            /// <summary>
            /// The empty string is returned only if execution continues after the assertion.
            /// </summary>
            public virtual string GetOrderFields(JallaRel.Dac.TCustomDADataSet Obj)
            {
                string Result = "";
                Borland.Delphi.Units.System.AssertFailed("Must be overriden - D8 bug", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 590);
                return Result;
            }

            public virtual void SetOrderFields(JallaRel.Dac.TCustomDADataSet Obj, string Value)
            {
                Borland.Delphi.Units.System.AssertFailed("Must be overriden - D8 bug", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 595);
            }

            /// <summary>
            /// Does nothing besides the assertion; no SQL is built for the dataset.
            /// </summary>
            public virtual void PrepareSQL(JallaRel.Dac.TCustomDADataSet Obj)
            {
                Borland.Delphi.Units.System.AssertFailed("Must be overriden - D8 bug", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 600);
            }

            public virtual string GetStoredProcName(JallaRel.Dac.TCustomDADataSet Obj)
            {
                // Starts from null rather than "", unlike the other string stubs.
                string Result = null;
                Borland.Delphi.Units.System.AssertFailed("Must be overriden - D8 bug", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 605);
                return Result;
            }

            public virtual void SetStoredProcName(JallaRel.Dac.TCustomDADataSet Obj, string Value)
            {
                Borland.Delphi.Units.System.AssertFailed("Must be overriden - D8 bug", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 610);
            }

            /// <summary>
            /// Reports DB tools as available only when DBToolsService returns a non-null object.
            /// The service is looked up again on each call, and the result is not kept.
            /// </summary>
            public override bool DBToolsAvailable()
            {
                bool Result = this.DBToolsService() != null;
                return Result;
            }

            /// <summary>
            /// Only checks that Obj is a connection and returns "" for it. A non-connection,
            /// including null, fails the assertion with its class name.
            /// </summary>
            public override string GetFullName(System.ComponentModel.Component Obj)
            {
                string Result = "";
                // `is` is false for null, so a null Obj also reaches this assertion, which then
                // asks for the class name of null.
                if (!(Obj is JallaRel.Dac.TCustomDAConnection))
                    Borland.Delphi.Units.System.AssertFailed(Borland.Delphi.TObjectHelper.ClassName(Borland.Delphi.Units.System.GetMetaFromObject(Obj)), "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 635);
                return Result;
            }

            /// <summary>
            /// Same check as GetFullName: a connection gets "" and any other class fails the
            /// assertion.
            /// </summary>
            public override string GetObjectType(System.ComponentModel.Component Obj)
            {
                string Result = "";
                if (!(Obj is JallaRel.Dac.TCustomDAConnection))
                    Borland.Delphi.Units.System.AssertFailed(Borland.Delphi.TObjectHelper.ClassName(Borland.Delphi.Units.System.GetMetaFromObject(Obj)), "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 642);
                return Result;
            }

            /// <summary>
            /// Returns false after failing the assertion; a derived metaclass has to supply the
            /// real test.
            /// </summary>
            public virtual bool IsStoredProc(System.ComponentModel.Component Obj)
            {
                bool Result = false;
                Borland.Delphi.Units.System.AssertFailed("Must be overriden", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 653);
                return Result;
            }

            /// <summary>
            /// Only the assertion runs; the connection passed in is not read or changed.
            /// </summary>
            public virtual void GetDBToolsConnectionList(JallaRel.Dac.TCustomDAConnection Connection)
            {
                Borland.Delphi.Units.System.AssertFailed("Must be overriden", "D:\\Projects\\Delphi\\Dac\\Source\\Design\\DADesignUtils.pas", 647);
            }

            /// <summary>
            /// Factory override: builds a new TDADesignUtilsAlias, the class recorded in
            /// FInstanceTypeHandle, so code that holds only this metaclass gets an object of the
            /// matching class. Each call returns a separate new object.
            /// </summary>
            public override object CreateInstance()
            {
                object Result = new JallaRel.Dac.Design.TDADesignUtilsAlias();
                return Result;
            }
        }

        #endregion
    }

    #endregion

}
