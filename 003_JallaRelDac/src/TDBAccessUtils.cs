/*
 * Exposes internal fields and non-public operations of the data-access components (connections,
 * datasets, SQL commands, transactions, metadata, update SQL, connect dialogs, parameters and
 * macros) through static class procedures, so other units can reach them from outside. Each
 * procedure takes the class reference Self and the target object, and most simply forward one call
 * or read or write one field. Self is ignored except by the class-information helpers near the end
 * and by the recursive call in SetSQLText. Procedures that accept a plain Component pick a branch
 * by its runtime type, and anything unsupported falls to a debug assertion. The static constructor
 * makes the DBAccess unit type initialize before any of this runs.
 */
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.Dac
{
    [TUnitName("JallaRel.Dac.DBAccess")]
    public partial class TDBAccessUtils
    {
        /// <summary>
        /// Asks the parameter itself whether DataType counts as an object type for it; Self is not
        /// consulted here, as in the other one-line forwards below.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static bool IsObjectDataType(TDBAccessUtilsClass Self, TDAParam Obj, TFieldType DataType)
        {
            return Obj.IsObjectDataType(DataType);
        }

        /// <summary>
        /// Reads the parameter's National flag as is, with no default applied, so a null Obj throws
        /// NullReferenceException rather than yielding false.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static bool GetNational(TDBAccessUtilsClass Self, TDAParam Obj)
        {
            return Obj.National;
        }

        /// <summary>
        /// The dataset and SQL-command overloads of CheckConnection are chosen at compile time from
        /// the declared type of Obj, so a caller holding only a Component must cast before it can
        /// reach either one.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static void CheckConnection(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            Obj.CheckConnection();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void CheckConnection(TDBAccessUtilsClass Self, TCustomDASQL Obj)
        {
            Obj.CheckConnection();
        }

        /// <summary>
        /// Delegates to the object's own UsedConnection method rather than reading a stored
        /// connection field, so whatever rule that object applies when choosing its connection is
        /// kept; the three overloads differ only in the declared type of Obj.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static TCustomDAConnection UsedConnection(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            return Obj.UsedConnection();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TCustomDAConnection UsedConnection(TDBAccessUtilsClass Self, TCustomDASQL Obj)
        {
            return Obj.UsedConnection();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TCustomDAConnection UsedConnection(TDBAccessUtilsClass Self, TDAMetaData Obj)
        {
            return Obj.UsedConnection();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetAutoCommit(TDBAccessUtilsClass Self, Component Obj, bool Value)
        {
            // Marks a null Obj as a caller error; the check exists only in debug builds, and in
            // release builds a null Obj skips both type tests and reaches the final branch.
            Debug.Assert(Obj != null);

            // The SQL-command test runs first and uses the is operator, while the dataset test
            // uses MemUtils.IsClass against the dataset class instance, so the command branch wins
            // if an object matched both tests.
            if (Obj is TCustomDASQL)
            {
                (Obj as TCustomDASQL).AutoCommit = Value;
            }
            else
                if (MemUtils.IsClass(Obj, TCustomDADataSetClass.Instance))
            {
                (Obj as TCustomDADataSet).AutoCommit = Value;
            }
            else
            {
                // Any other component type only trips this assertion; because Debug.Assert is
                // removed from release builds, the call then does nothing at all.
                Debug.Assert(false, Obj.GetType().Name);
            }
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static bool GetAutoCommit(TDBAccessUtilsClass Self, Component Obj)
        {
            // Starts as false so that an unsupported component yields false when the assertion
            // below is compiled out.
            bool result = false;

            Debug.Assert(Obj != null);

            // Unlike SetAutoCommit, both type tests here use the is operator.
            if (Obj is TCustomDASQL)
            {
                result = (Obj as TCustomDASQL).AutoCommit;
            }
            else
                if (Obj is TCustomDADataSet)
            {
                result = (Obj as TCustomDADataSet).AutoCommit;
            }
            else
            {
                Debug.Assert(false, Obj.GetType().Name);
            }
            return result;
        }

        /// <summary>
        /// Writes FDesignCreate directly on the object, bypassing any property setter; the Get and
        /// Set pairs that follow repeat this for datasets, SQL commands, update SQL, metadata and
        /// data sources, each picked by the compile-time type of Obj.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetDesignCreate(TDBAccessUtilsClass Self, TDATransaction Obj, bool Value)
        {
            Obj.FDesignCreate = Value;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static bool GetDesignCreate(TDBAccessUtilsClass Self, TDATransaction Obj)
        {
            return Obj.FDesignCreate;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetDesignCreate(TDBAccessUtilsClass Self, TCustomDADataSet Obj, bool Value)
        {
            Obj.FDesignCreate = Value;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static bool GetDesignCreate(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            return Obj.FDesignCreate;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetDesignCreate(TDBAccessUtilsClass Self, TCustomDASQL Obj, bool Value)
        {
            Obj.FDesignCreate = Value;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static bool GetDesignCreate(TDBAccessUtilsClass Self, TCustomDASQL Obj)
        {
            return Obj.FDesignCreate;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetDesignCreate(TDBAccessUtilsClass Self, TCustomDAUpdateSQL Obj, bool Value)
        {
            Obj.FDesignCreate = Value;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static bool GetDesignCreate(TDBAccessUtilsClass Self, TCustomDAUpdateSQL Obj)
        {
            return Obj.FDesignCreate;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetDesignCreate(TDBAccessUtilsClass Self, TDAMetaData Obj, bool Value)
        {
            Obj.FDesignCreate = Value;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static bool GetDesignCreate(TDBAccessUtilsClass Self, TDAMetaData Obj)
        {
            return Obj.FDesignCreate;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetDesignCreate(TDBAccessUtilsClass Self, TCRDataSource Obj, bool Value)
        {
            Obj.FDesignCreate = Value;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static bool GetDesignCreate(TDBAccessUtilsClass Self, TCRDataSource Obj)
        {
            return Obj.FDesignCreate;
        }

        /// <summary>
        /// Sets FLockLoginPrompt directly on the connection; nothing here resets it afterwards, so
        /// the value stays until something else writes the field.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetLockLoginPrompt(TDBAccessUtilsClass Self, TCustomDAConnection Obj, bool Value)
        {
            Obj.FLockLoginPrompt = Value;
        }

        /// <summary>
        /// Asks the connection to build a new internal record set; nothing in this procedure keeps
        /// or releases the returned object.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static TCRRecordSet CreateIRecordSet(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            return Obj.CreateIRecordSet();
        }

        /// <summary>
        /// Reads FIConnection as stored and, unlike CreateIConnection below, never asks the
        /// connection to build anything, so it returns whatever the field holds, null included.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static TCRConnection GetIConnection(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            return Obj.FIConnection;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void CreateIConnection(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            Obj.CreateIConnection();
        }

        /// <summary>
        /// Follows three references in a row (the dataset service, its updater and the updater's
        /// update query) with no null checks, so a null service or updater throws
        /// NullReferenceException instead of producing null.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static Component GetUpdateQuery(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            return Obj.FDataSetService.FUpdater.FUpdateQuery;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TCRTablesInfo GetTablesInfo(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            return Obj.TablesInfo;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static string GetUpdatingTable(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            return Obj.UpdatingTable;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetUpdatingTable(TDBAccessUtilsClass Self, TCustomDADataSet Obj, string Value)
        {
            Obj.UpdatingTable = Value;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static int GetUpdatingTableIdx(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            // Only debug builds verify that the service exists; in release builds a null service
            // throws on the next line.
            Debug.Assert(Obj.FDataSetService != null);
            // The index is read from the data set service rather than from the dataset's
            // UpdatingTable property used by the procedures above.
            int result = Obj.FDataSetService.UpdatingTableInfoIdx;
            return result;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void InternalConnect(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            // In release builds, where this assertion is removed, a null connection throws
            // NullReferenceException on the next line instead.
            Debug.Assert(Obj != null);
            Obj.InternalConnect();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void InternalDisconnect(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            Debug.Assert(Obj != null);
            Obj.InternalDisconnect();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void DisconnectTransaction(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            Obj.DisconnectTransaction();
        }

        /// <summary>
        /// SuppressAutoCommit and RestoreAutoCommit are forwarded separately and nothing here pairs
        /// them, so a caller that suppresses should restore in a finally block, as SetSQLText does
        /// for its lock flags.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static void SuppressAutoCommit(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            Obj.SuppressAutoCommit();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void RestoreAutoCommit(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            Obj.RestoreAutoCommit();
        }

        /// <summary>
        /// Three ways to reach a transaction are exposed: UsedTransaction asks the object which
        /// transaction it uses, GetTransaction reads the Transaction property, and GetFTransaction
        /// reads the FTransaction field without passing through any property getter.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static TDATransaction UsedTransaction(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            return Obj.UsedTransaction();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TDATransaction UsedTransaction(TDBAccessUtilsClass Self, TCustomDASQL Obj)
        {
            return Obj.UsedTransaction();
        }

        /// <summary>
        /// Reads the Transaction property, so any getter logic on the object applies, unlike the
        /// field reads in GetFTransaction.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static TDATransaction GetTransaction(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            return Obj.Transaction;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TDATransaction GetTransaction(TDBAccessUtilsClass Self, TCustomDASQL Obj)
        {
            return Obj.Transaction;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TDATransaction GetTransaction(TDBAccessUtilsClass Self, TDAMetaData Obj)
        {
            return Obj.Transaction;
        }

        /// <summary>
        /// The connection's default transaction is read through its property;
        /// GetFDefaultTransaction below reads the underlying field instead.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static TDATransaction GetDefaultTransaction(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            return Obj.DefaultTransaction;
        }

        /// <summary>
        /// Assigns through the Transaction property, so any setter logic on the dataset runs,
        /// unlike SetConnection further down, which writes a field directly.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetTransaction(TDBAccessUtilsClass Self, TCustomDADataSet Obj, TDATransaction Value)
        {
            Obj.Transaction = Value;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetTransaction(TDBAccessUtilsClass Self, TCustomDASQL Obj, TDATransaction Value)
        {
            Obj.Transaction = Value;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetTransaction(TDBAccessUtilsClass Self, TDAMetaData Obj, TDATransaction Value)
        {
            Obj.Transaction = Value;
        }

        /// <summary>
        /// Replaces the connection's default transaction through the DefaultTransaction property.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetDefaultTransaction(TDBAccessUtilsClass Self, TCustomDAConnection Obj, TDATransaction Value)
        {
            Obj.DefaultTransaction = Value;
        }

        /// <summary>
        /// Reads the raw FTransaction field, which can differ from what UsedTransaction reports for
        /// the same object.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static TDATransaction GetFTransaction(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            return Obj.FTransaction;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TDATransaction GetFTransaction(TDBAccessUtilsClass Self, TCustomDASQL Obj)
        {
            return Obj.FTransaction;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TDATransaction GetFTransaction(TDBAccessUtilsClass Self, TDAMetaData Obj)
        {
            return Obj.FTransaction;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TDATransaction GetFDefaultTransaction(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            return Obj.FDefaultTransaction;
        }

        /// <summary>
        /// Returns the transaction's internal FITransaction object as stored, without creating one.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static TCRTransaction GetITransaction(TDBAccessUtilsClass Self, TDATransaction Obj)
        {
            return Obj.FITransaction;
        }

        /// <summary>
        /// Returns the transaction's ConnectionsCount property under a slightly different name.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static int GetConnectionCount(TDBAccessUtilsClass Self, TDATransaction Obj)
        {
            return Obj.ConnectionsCount;
        }

        /// <summary>
        /// Savepoint, RollbackToSavepoint and ReleaseSavepoint pass Name straight to the
        /// transaction's Do methods; nothing here checks that the name is non-empty or that a
        /// savepoint with that name was created earlier.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static void Savepoint(TDBAccessUtilsClass Self, TDATransaction Obj, [In] string Name)
        {
            Obj.DoSavepoint(Name);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void RollbackToSavepoint(TDBAccessUtilsClass Self, TDATransaction Obj, [In] string Name)
        {
            Obj.DoRollbackToSavepoint(Name);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void ReleaseSavepoint(TDBAccessUtilsClass Self, TDATransaction Obj, [In] string Name)
        {
            Obj.DoReleaseSavepoint(Name);
        }

        /// <summary>
        /// CommitRetaining and RollbackRetaining call the transaction's Do methods directly instead
        /// of going through any public method the transaction might offer.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static void CommitRetaining(TDBAccessUtilsClass Self, TDATransaction Obj)
        {
            Obj.DoCommitRetaining();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void RollbackRetaining(TDBAccessUtilsClass Self, TDATransaction Obj)
        {
            Obj.DoRollbackRetaining();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void Disconnect(TDBAccessUtilsClass Self, TCustomDASQL Obj)
        {
            Obj.Disconnect();
        }

        /// <summary>
        /// Reads the generator from the data set service without first calling CheckDataSetService
        /// as QuoteName does, so a null service field throws NullReferenceException.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static TDASQLGenerator SQLGenerator(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            return Obj.FDataSetService.FSQLGenerator;
        }

        /// <summary>
        /// Returns the connection's FSQLs field as it stands.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static TDAList GetSQLs(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            return Obj.FSQLs;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void GetKeyAndDataFields(TDBAccessUtilsClass Self, TCustomDADataSet Obj, [Out] out TKeyAndDataFields KeyAndDataFields, [In] bool ForceUseAllKeyFields)
        {
            // The service must already exist; only debug builds check this.
            Debug.Assert(Obj.FDataSetService != null);
            // ForceUseAllKeyFields is passed through unchanged, and because the argument is an out
            // parameter the service must assign KeyAndDataFields before returning.
            Obj.FDataSetService.GetKeyAndDataFields(out KeyAndDataFields, ForceUseAllKeyFields);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static bool GetLockDebug(TDBAccessUtilsClass Self, Component Obj)
        {
            bool result;

            // Here the dataset test comes first, the reverse of the order used by the AutoCommit
            // and SQL procedures.
            if (Obj is TCustomDADataSet)
            {
                result = (Obj as TCustomDADataSet).FLockDebug;
            }
            else if (Obj is TCustomDASQL)
            {
                result = (Obj as TCustomDASQL).FLockDebug;
            }
            else
            {
                // result is set before the assertion so the method still returns false when the
                // assertion is compiled out; with a null Obj, building the message throws
                // NullReferenceException in debug builds, while release builds drop both the call
                // and its argument.
                result = false;
                Debug.Assert(false, "Obj is " + Obj.GetType().Name);
            }
            return result;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetLockDebug(TDBAccessUtilsClass Self, Component Obj, bool Value)
        {
            // Both tests here use MemUtils.IsClass against the class instances, checking the
            // dataset first as GetLockDebug does.
            if (MemUtils.IsClass(Obj, TCustomDADataSetClass.Instance))
            {
                (Obj as TCustomDADataSet).FLockDebug = Value;
            }
            else if (MemUtils.IsClass(Obj, TCustomDASQLClass.Instance))
            {
                (Obj as TCustomDASQL).FLockDebug = Value;
            }
            else
            {
                Debug.Assert(false, "Obj is " + Obj.GetType().Name);
            }
        }

        /// <summary>
        /// Returns the options object's back-reference to its owning connection; the
        /// dataset-options overload below returns the owning dataset.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static TCustomDAConnection FOwner(TDBAccessUtilsClass Self, TDAConnectionOptions Obj)
        {
            return Obj.FOwner;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TCustomDADataSet FOwner(TDBAccessUtilsClass Self, TDADataSetOptions Obj)
        {
            return Obj.FOwner;
        }

        /// <summary>
        /// SQLMonitorClass and ConnectDialogClass return class references rather than instances,
        /// and the connection decides which class applies.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static TClass SQLMonitorClass(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            return Obj.SQLMonitorClass();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TCustomConnectDialogClass ConnectDialogClass(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            return Obj.ConnectDialogClass();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static string QuoteName(TDBAccessUtilsClass Self, TCustomDADataSet Obj, [In] string AName)
        {
            // CheckDataSetService runs before the service is dereferenced, a step that
            // GetUpdateQuery, SQLGenerator and GetUpdater leave out.
            Obj.CheckDataSetService();
            string result = Obj.FDataSetService.QuoteName(AName);
            return result;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static string UnQuoteName(TDBAccessUtilsClass Self, TCustomDADataSet Obj, string AName)
        {
            // Same order as in QuoteName: the service is checked, then the name is passed to it
            // unchanged.
            Obj.CheckDataSetService();
            string result = Obj.FDataSetService.UnQuoteName(AName);
            return result;
        }

        /// <summary>
        /// Event defaults to null, so a client can register without a change callback;
        /// UnRegisterClient below takes only the same client object.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static void RegisterClient(TDBAccessUtilsClass Self, TCustomDAConnection Obj, object Client, [DefaultParameterValue(null)] TConnectChangeEvent Event)
        {
            Obj.RegisterClient(Client, Event);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void UnRegisterClient(TDBAccessUtilsClass Self, TCustomDAConnection Obj, object Client)
        {
            Obj.UnRegisterClient(Client);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TField GetIdentityField(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            // Both the dataset and its service must be non-null; in release builds a null at
            // either point throws on the field read.
            Debug.Assert(Obj != null);
            Debug.Assert(Obj.FDataSetService != null);
            TField result = Obj.FDataSetService.FIdentityField;
            return result;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TStrings GetSQL(TDBAccessUtilsClass Self, Component Obj)
        {
            // Stays null for an unsupported component when the assertion below is compiled out.
            TStrings result = null;
            Debug.Assert(Obj != null);

            // The SQL command is tested first and the dataset second, both through
            // MemUtils.IsClass, while SetSQL below uses the is operator for the same two tests.
            if (MemUtils.IsClass(Obj, TCustomDASQLClass.Instance))
            {
                result = (Obj as TCustomDASQL).SQL;
            }
            else
                if (MemUtils.IsClass(Obj, TCustomDADataSetClass.Instance))
            {
                result = (Obj as TCustomDADataSet).SQL;
            }
            else
            {
                Debug.Assert(false, Obj.GetType().Name);
            }
            return result;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetSQL(TDBAccessUtilsClass Self, Component Obj, TStrings Value)
        {
            // Assigning through the SQL property, rather than through SQL.Text as SetSQLText does,
            // leaves the lock flags untouched.
            Debug.Assert(Obj != null);

            if (Obj is TCustomDASQL)
            {
                (Obj as TCustomDASQL).SQL = Value;
            }
            else
                if (Obj is TCustomDADataSet)
            {
                (Obj as TCustomDADataSet).SQL = Value;
            }
            else
            {
                Debug.Assert(false, Obj.GetType().Name);
            }
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetSQLText(TDBAccessUtilsClass Self, Component Obj, [In] string SQLText, [In] bool LockScanParams, [In] bool LockMacros)
        {
            Debug.Assert(Obj != null);

            if (MemUtils.IsClass(Obj, TCustomDASQLClass.Instance))
            {
                // The lock flags are raised only around the assignment to SQL.Text, and the
                // finally block lowers both even if that assignment throws; they return to false,
                // not to their earlier values, so a command whose FLockMacros was already true
                // ends the call with it false.
                try
                {
                    (Obj as TCustomDASQL).FLockMacros = LockMacros;
                    (Obj as TCustomDASQL).FLockScanParams = LockScanParams;
                    (Obj as TCustomDASQL).SQL.Text = SQLText;
                }
                finally
                {
                    (Obj as TCustomDASQL).FLockMacros = false;
                    (Obj as TCustomDASQL).FLockScanParams = false;
                }
            }
            else
                if (MemUtils.IsClass(Obj, TCustomDADataSetClass.Instance))
            {
                // A dataset is handled by recursing on its FCommand, so the text lands in the
                // dataset's inner command and the flag handling above runs on that command instead
                // of the dataset.
                SetSQLText(Self, (Obj as TCustomDADataSet).FCommand, SQLText, LockScanParams, LockMacros);
            }
            else
            {
                Debug.Assert(false, Obj.GetType().Name);
            }
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TDAParams GetParams(TDBAccessUtilsClass Self, Component Obj)
        {
            // Stays null for an unsupported component when the assertion is compiled out.
            TDAParams result = null;
            Debug.Assert(Obj != null);

            // Same order as GetSQL: the command class is tested before the dataset class.
            if (MemUtils.IsClass(Obj, TCustomDASQLClass.Instance))
            {
                result = (Obj as TCustomDASQL).Params;
            }
            else
                if (MemUtils.IsClass(Obj, TCustomDADataSetClass.Instance))
            {
                result = (Obj as TCustomDADataSet).Params;
            }
            else
            {
                Debug.Assert(false, Obj.GetType().Name);
            }
            return result;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void Execute(TDBAccessUtilsClass Self, Component Obj)
        {
            Debug.Assert(Obj != null);

            // Each branch calls the object's own Execute; a component of any other type only
            // reaches the assertion, so in release builds nothing is executed.
            if (MemUtils.IsClass(Obj, TCustomDASQLClass.Instance))
            {
                (Obj as TCustomDASQL).Execute();
            }
            else
                if (MemUtils.IsClass(Obj, TCustomDADataSetClass.Instance))
            {
                (Obj as TCustomDADataSet).Execute();
            }
            else
            {
                Debug.Assert(false, Obj.GetType().Name);
            }
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void Open(TDBAccessUtilsClass Self, Component Obj)
        {
            Debug.Assert(Obj != null);
            // Only datasets can be opened, and there is no command branch; in release builds a
            // non-dataset makes the as cast yield null, so Open throws NullReferenceException.
            Debug.Assert(Obj is TCustomDADataSet);
            (Obj as TCustomDADataSet).Open();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static int GetRowsAffected(TDBAccessUtilsClass Self, Component Obj)
        {
            // 0 is returned for an unsupported component when the assertion is compiled out.
            int result = 0;
            Debug.Assert(Obj != null);

            if (MemUtils.IsClass(Obj, TCustomDASQLClass.Instance))
            {
                result = (Obj as TCustomDASQL).RowsAffected;
            }
            else
                if (MemUtils.IsClass(Obj, TCustomDADataSetClass.Instance))
            {
                result = (Obj as TCustomDADataSet).RowsAffected;
            }
            else
            {
                Debug.Assert(false, Obj.GetType().Name);
            }
            return result;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TStatementTypes GetUpdateSQLStatementTypes(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            return Obj.GetUpdateSQLStatementTypes();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TStrings GetUpdateSQLIndex(TDBAccessUtilsClass Self, TCustomDADataSet Obj, TStatementType StatementType)
        {
            // Null here means no SQL text was found for the statement type.
            TStrings result = null;

            if (Obj.UpdateObject != null)
            {
                // When the update object has a separate object for this statement type, null is
                // returned at once and the dataset's own SQL is not consulted either; the
                // statement type is narrowed to sbyte for every index call.
                if (Obj.UpdateObject.GetObjectIndex((sbyte)StatementType) != null)
                {
                    return result;
                }
                // Otherwise the update object's SQL text for the type is taken, and it may still
                // be null, which leads to the fallback below.
                result = Obj.UpdateObject.GetSQLIndex((sbyte)StatementType);
            }

            // Reached with null when there is no update object or when it had no SQL for this
            // type; for example, an update object holding neither an object nor SQL for the
            // requested type makes the dataset's own SQL for that type the result.
            if (result == null)
            {
                result = Obj.GetUpdateSQLIndex((sbyte)StatementType);
            }

            return result;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static string ParseSQL(TDBAccessUtilsClass Self, TCustomDASQL Obj, [In] string SQL, TDAParams Params, [DefaultParameterValue("")] string RenamePrefix)
        {
            // RenamePrefix is optional; the command's ParseSQL receives the text, the parameter
            // collection and the prefix unchanged.
            return Obj.ParseSQL(SQL, Params, RenamePrefix);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TDAParams CreateParamsObject(TDBAccessUtilsClass Self, TCustomDASQL Obj)
        {
            // Asks the command to build a new parameter collection; nothing here attaches it to
            // the command or keeps it.
            return Obj.CreateParamsObject();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetDesigning(TDBAccessUtilsClass Self, Component Obj, bool Value, [DefaultParameterValue(true)] bool SetChildren)
        {
            // Datasets go through TComponentHelper.SetDesigning while SQL commands use their own
            // SetDesigning; SetChildren defaults to true and is passed on in both cases, and there
            // is no null assertion, so a null Obj fails in the final branch.
            if (Obj is TCustomDADataSet)
            {
                TComponentHelper.SetDesigning(Obj as TCustomDADataSet, Value, SetChildren);
            }
            else
                if (Obj is TCustomDASQL)
            {
                (Obj as TCustomDASQL).SetDesigning(Value, SetChildren);
            }
            else
            {
                Debug.Assert(false, Obj.GetType().Name);
            }
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TCRRecordSet GetIRecordSet(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            // Returns the dataset's internal FIRecordSet as stored, without creating one.
            return Obj.FIRecordSet;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TCRCommand GetICommand(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            // The dataset and SQL-command overloads both read the FICommand field directly.
            return Obj.FICommand;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TCRCommand GetICommand(TDBAccessUtilsClass Self, TCustomDASQL Obj)
        {
            return Obj.FICommand;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TDADataSetUpdater GetUpdater(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            // Unlike GetUpdateQuery, this read of the updater asserts first that the service
            // exists, though only in debug builds.
            Debug.Assert(Obj.FDataSetService != null);
            TDADataSetUpdater result = Obj.FDataSetService.FUpdater;
            return result;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TCustomDADataSetClass GetDataSetClass(TDBAccessUtilsClass Self, TCustomDAUpdateSQL Obj)
        {
            // GetDataSetClass and GetSQLClass return class references chosen by the update SQL
            // object, not instances.
            return Obj.DataSetClass();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TCustomDASQLClass GetSQLClass(TDBAccessUtilsClass Self, TCustomDAUpdateSQL Obj)
        {
            return Obj.SQLClass();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TParserClass GetParserClass(TDBAccessUtilsClass Self, TMacros Obj)
        {
            // The as cast yields null rather than throwing when FParserClass holds something other
            // than a TParserClass.
            return Obj.FParserClass as TParserClass;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SaveServerListToRegistry(TDBAccessUtilsClass Self, TCustomConnectDialog Obj)
        {
            // Forwards to the dialog's own SaveServerListToRegistry; nothing is written by this
            // procedure itself.
            Obj.SaveServerListToRegistry();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetConnection(TDBAccessUtilsClass Self, TCustomConnectDialog Obj, TCustomDAConnection Value)
        {
            // Writes FConnection directly, bypassing any Connection property setter the dialog may
            // have, while SetUseServerHistory below goes through a property.
            Obj.FConnection = Value;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetUseServerHistory(TDBAccessUtilsClass Self, TCustomConnectDialog Obj, bool Value)
        {
            Obj.UseServerHistory = Value;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void CreateProcCall(TDBAccessUtilsClass Self, TCustomDASQL Obj, [In] string Name, bool NeedDescribe, [DefaultParameterValue(false)] bool IsQuery)
        {
            // IsQuery defaults to false; both overloads hand Name, NeedDescribe and IsQuery
            // unchanged to InternalCreateProcCall on the command or dataset.
            Obj.InternalCreateProcCall(Name, NeedDescribe, IsQuery);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void CreateProcCall(TDBAccessUtilsClass Self, TCustomDADataSet Obj, [In] string Name, bool NeedDescribe, [DefaultParameterValue(false)] bool IsQuery)
        {
            Obj.InternalCreateProcCall(Name, NeedDescribe, IsQuery);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TCustomDASQL GetCommand(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            // Returns the connection's FCommand field as stored.
            return Obj.FCommand;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static bool GetStreamedConnected(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            // Reads FStreamedConnected as stored, without connecting or disconnecting anything.
            return Obj.FStreamedConnected;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void Loaded(TDBAccessUtilsClass Self, TCustomDAConnection Obj)
        {
            // Lets outside code run the connection's Loaded step directly.
            Obj.Loaded();
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TCRCursor GetAsCursor(TDBAccessUtilsClass Self, TDAParam Obj)
        {
            // Reads the parameter's AsCursor property.
            return Obj.AsCursor;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TCRCursor GetCursor(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            return Obj.Cursor;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetCursor(TDBAccessUtilsClass Self, TCustomDADataSet Obj, TCRCursor Value)
        {
            // Assigns through the Cursor property, so any setter logic on the dataset runs.
            Obj.Cursor = Value;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static bool GetFetchAll(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            return Obj.FetchAll;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetFetchAll(TDBAccessUtilsClass Self, TCustomDADataSet Obj, bool Value)
        {
            // Assigns through the FetchAll property, so any setter logic on the dataset runs.
            Obj.FetchAll = Value;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static string GetKeyFields(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            return Obj.KeyFields;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetKeyFields(TDBAccessUtilsClass Self, TCustomDADataSet Obj, [In] string Value)
        {
            // The key field list is assigned as one string through the KeyFields property, with no
            // parsing done here.
            Obj.KeyFields = Value;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void QuickOpen(TDBAccessUtilsClass Self, TCustomDADataSet Obj, ref TQuickOpenInfo Info)
        {
            // QuickOpen always passes false as its second argument and Restore below always passes
            // true; the ref lets the dataset write into the caller's Info, which Restore accepts
            // back as an in parameter.
            Obj.QuickOpen(ref Info, false);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void Restore(TDBAccessUtilsClass Self, TCustomDADataSet Obj, [In] TQuickOpenInfo Info)
        {
            Obj.Restore(Info, true);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TLockMode GetLockMode(TDBAccessUtilsClass Self, TCustomDADataSet Obj)
        {
            return Obj.LockMode;
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetLockMode(TDBAccessUtilsClass Self, TCustomDADataSet Obj, [In] TLockMode Value)
        {
            // Assigns through the LockMode property, so any setter logic on the dataset runs.
            Obj.LockMode = Value;
        }
        /// <summary>
        /// The instance-level object members (Free, ClassType, FieldAddress, Dispatch) pass this to
        /// TObjectHelper, while the class-level ones pass the Self class reference.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }

        public TClass ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static string ClassName(TDBAccessUtilsClass Self)
        {
            return TObjectHelper.ClassName(Self);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static bool ClassNameIs(TDBAccessUtilsClass Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static TClass ClassParent(TDBAccessUtilsClass Self)
        {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static Type ClassInfo(TDBAccessUtilsClass Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static bool InheritsFrom(TDBAccessUtilsClass Self, TClass AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static MemberInfo MethodAddress(TDBAccessUtilsClass Self, [In] string AName)
        {
            // Returns reflection MemberInfo for the named method; MethodName below maps such a
            // MemberInfo back to a name.
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethod(MethodKind.mkClassProcedure)]
        public static string MethodName(TDBAccessUtilsClass Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }
        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
        static TDBAccessUtils()
        {
            // RunClassConstructor runs the DBAccess unit type's static constructor if it has not
            // run yet and does nothing otherwise, so that unit's static setup is complete before
            // any member of this class is used.
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBAccess).TypeHandle);
        }
    }
}
