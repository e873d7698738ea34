/*
 * Plugs a driver loader into the dbExpress dynalink machinery, with a method table that routes
 * most driver calls to managed static methods on Loader instead of to exports of the native
 * library. TCRDynalinkDriverLoader overrides the factory hook so that the base loader builds a
 * TCRMethodTable around the library handle it already holds. In that table, LoadMethods first lets
 * the base class do its loading, then overwrites most delegate fields with managed delegates. Only
 * DBXLoader_GetDriver and DBXDriver_GetVersion are still resolved from the native library by
 * export name. Both classes force Loader's class constructor to run first, so its static state
 * exists before any delegate points at it.
 */
namespace JallaRel.DbxIda.DriverLoader
{
    using Borland.Data;
    using Borland.Delphi;
    using JallaRel.DbxIda.DriverLoader.Units;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Loader whose only change to its base is which method table type it creates.
    /// </summary>
    [TUnitName("JallaRel.DbxIda.DriverLoader.Loader")]
    public class TCRDynalinkDriverLoader : TDBXDynalinkDriverLoader
    {
        /// <summary>
        /// Runs Loader's class constructor before this type is first used, so Loader's statics are
        /// ready when the table delegates to them.
        /// </summary>
        static TCRDynalinkDriverLoader()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.DbxIda.DriverLoader.Units.Loader).TypeHandle);
        }

        /// <summary>
        /// Called by the base loader and passes it FLibraryHandle, so the table looks up native
        /// exports in the library the base already loaded.
        /// </summary>
        protected override TDBXMethodTable CreateMethodTable()
        {
            TCRMethodTable table = new TCRMethodTable(base.FLibraryHandle);
            return table;
        }
    }

    /// <summary>
    /// Method table whose delegates mostly call into Loader instead of into the native library.
    /// </summary>
    [TUnitName("JallaRel.DbxIda.DriverLoader.Loader")]
    public class TCRMethodTable : TManagedMethodTable
    {
        /// <summary>
        /// Forces the same initialization of Loader, so a table created directly still has Loader
        /// initialized first.
        /// </summary>
        static TCRMethodTable()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.DbxIda.DriverLoader.Units.Loader).TypeHandle);
        }

        /// <summary>
        /// Hands the native library handle to the base, and LoadMethod resolves exports against it.
        /// </summary>
        public TCRMethodTable([Borland.Vcl.THandle] IntPtr LibraryHandle) : base(LibraryHandle)
        {
        }

        public override void LoadMethods()
        {
            // Runs first so that any delegates the base assigns are replaced by the assignments
            // below, not the other way round.
            base.LoadMethods();
            // Resolved from the native library by export name. If LoadMethod yields IntPtr.Zero,
            // GetDelegateForFunctionPointer throws ArgumentNullException rather than storing null.
            this.FDBXLoader_GetDriver = Marshal.GetDelegateForFunctionPointer(base.LoadMethod("DBXLoader_GetDriver"), typeof(TDBXLoader_GetDriver)) as TDBXLoader_GetDriver;
            // From here on, each field gets a managed delegate to the same-named static on Loader,
            // so these calls never go through an export of the native library.
            FDBXBase_GetErrorMessageLength = new TDBXCommon_GetErrorMessageLength(Loader.DBXBase_GetErrorMessageLength);
            FDBXBase_GetErrorMessage = new TDBXCommon_GetErrorMessage(Loader.DBXBase_GetErrorMessage);
            FDBXBase_Close = new TDBXCommon_Close(Loader.DBXBase_Close);
            FDBXRow_GetString = new TDBXRow_GetString(Loader.DBXRow_GetString);
            FDBXRow_GetWideString = new TDBXRow_GetWideString(Loader.DBXRow_GetWideString);
            FDBXRow_GetBoolean = new TDBXRow_GetBoolean(Loader.DBXRow_GetBoolean);
            FDBXRow_GetInt16 = new TDBXRow_GetInt16(Loader.DBXRow_GetInt16);
            FDBXRow_GetInt32 = new TDBXRow_GetInt32(Loader.DBXRow_GetInt32);
            FDBXRow_GetInt64 = new TDBXRow_GetInt64(Loader.DBXRow_GetInt64);
            FDBXRow_GetDouble = new TDBXRow_GetDouble(Loader.DBXRow_GetDouble);
            FDBXRow_GetBcd = new TDBXRow_GetBcd(Loader.DBXRow_GetBcd);
            FDBXRow_GetTimeStamp = new TDBXRow_GetTimeStamp(Loader.DBXRow_GetTimeStamp);
            FDBXRow_GetTime = new TDBXRow_GetTime(Loader.DBXRow_GetTime);
            FDBXRow_GetDate = new TDBXRow_GetDate(Loader.DBXRow_GetDate);
            FDBXRow_GetFixedBytes = new TDBXRow_GetFixedBytes(Loader.DBXRow_GetFixedBytes);
            FDBXRow_GetByteLength = new TDBXRow_GetByteLength(Loader.DBXRow_GetByteLength);
            FDBXRow_GetBytes = new TDBXRow_GetBytes(Loader.DBXRow_GetBytes);
            FDBXRow_GetObjectTypeName = new TDBXRow_GetObjectTypeName(Loader.DBXRow_GetObjectTypeName);
            FDBXWritableRow_SetNull = new TDBXWritableRow_SetNull(Loader.DBXWritableRow_SetNull);
            FDBXWritableRow_SetString = new TDBXWritableRow_SetString(Loader.DBXWritableRow_SetString);
            FDBXWritableRow_SetWideString = new TDBXWritableRow_SetWideString(Loader.DBXWritableRow_SetWideString);
            FDBXWritableRow_SetBoolean = new TDBXWritableRow_SetBoolean(Loader.DBXWritableRow_SetBoolean);
            FDBXWritableRow_SetInt16 = new TDBXWritableRow_SetInt16(Loader.DBXWritableRow_SetInt16);
            FDBXWritableRow_SetInt32 = new TDBXWritableRow_SetInt32(Loader.DBXWritableRow_SetInt32);
            FDBXWritableRow_SetInt64 = new TDBXWritableRow_SetInt64(Loader.DBXWritableRow_SetInt64);
            FDBXWritableRow_SetDouble = new TDBXWritableRow_SetDouble(Loader.DBXWritableRow_SetDouble);
            FDBXWritableRow_SetBcd = new TDBXWritableRow_SetBcd(Loader.DBXWritableRow_SetBcd);
            FDBXWritableRow_SetTimeStamp = new TDBXWritableRow_SetTimeStamp(Loader.DBXWritableRow_SetTimeStamp);
            FDBXWritableRow_SetTime = new TDBXWritableRow_SetTime(Loader.DBXWritableRow_SetTime);
            FDBXWritableRow_SetDate = new TDBXWritableRow_SetDate(Loader.DBXWritableRow_SetDate);
            FDBXWritableRow_SetBytes = new TDBXWritableRow_SetBytes(Loader.DBXWritableRow_SetBytes);
            // Connection creation goes through Loader, while the version query on the next line is
            // the only other export still taken from the native library.
            FDBXDriver_CreateConnection = new TDBXDriver_CreateConnection(Loader.DBXDriver_CreateConnection);
            FDBXDriver_GetVersion = Marshal.GetDelegateForFunctionPointer(LoadMethod("DBXDriver_GetVersion"), typeof(TDBXDriver_GetVersion)) as TDBXDriver_GetVersion;
            FDBXConnection_Connect = new TDBXConnection_Connect(Loader.DBXConnection_Connect);
            FDBXConnection_Disconnect = new TDBXConnection_Disconnect(Loader.DBXConnection_Disconnect);
            FDBXConnection_SetCallbackEvent = new TDBXConnection_SetCallbackEvent(Loader.DBXConnection_SetCallbackEvent);
            FDBXConnection_CreateCommand = new TDBXConnection_CreateCommand(Loader.DBXConnection_CreateCommand);
            FDBXConnection_BeginTransaction = new TDBXConnection_BeginTransaction(Loader.DBXConnection_BeginTransaction);
            FDBXConnection_Commit = new TDBXConnection_Commit(Loader.DBXConnection_Commit);
            FDBXConnection_Rollback = new TDBXConnection_Rollback(Loader.DBXConnection_Rollback);
            FDBXConnection_GetIsolation = new TDBXConnection_GetIsolation(Loader.DBXConnection_GetIsolation);
            FDBXConnection_GetVendorProperty = new TDBXConnection_GetVendorProperty(Loader.DBXConnection_GetVendorProperty);
            FDBXCommand_CreateParameterRow = new TDBXCommand_CreateParameterRow(Loader.DBXCommand_CreateParameterRow);
            FDBXCommand_Prepare = new TDBXCommand_Prepare(Loader.DBXCommand_Prepare);
            FDBXCommand_Execute = new TDBXCommand_Execute(Loader.DBXCommand_Execute);
            FDBXCommand_ExecuteImmediate = new TDBXCommand_ExecuteImmediate(Loader.DBXCommand_ExecuteImmediate);
            FDBXCommand_GetNextReader = new TDBXCommand_GetNextReader(Loader.DBXCommand_GetNextReader);
            FDBXCommand_GetRowsAffected = new TDBXCommand_GetRowsAffected(Loader.DBXCommand_GetRowsAffected);
            FDBXCommand_SetMaxBlobSize = new TDBXCommand_SetMaxBlobSize(Loader.DBXCommand_SetMaxBlobSize);
            FDBXCommand_SetRowSetSize = new TDBXCommand_SetRowSetSize(Loader.DBXCommand_SetRowSetSize);
            FDBXParameterRow_SetParameterType = new TDBXParameterRow_SetParameterType(Loader.DBXParameterRow_SetParameterType);
            // The reader calls end the list, and any field not reassigned here keeps whatever the
            // base set.
            FDBXReader_GetColumnCount = new TDBXReader_GetColumnCount(Loader.DBXReader_GetColumnCount);
            FDBXReader_GetColumnMetadata = new TDBXReader_GetColumnMetadata(Loader.DBXReader_GetColumnMetadata);
            FDBXReader_Next = new TDBXReader_Next(Loader.DBXReader_Next);
        }
    }
}
