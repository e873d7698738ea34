/*
 * Adapts the shared data-access design classes to this provider's components. The nested class of
 * TMyDesignUtilsAlias overrides the base hooks. It routes backup, dump, builder and server-control
 * components to their own helpers or Connection properties, and passes every other component to
 * the base class. It also creates the database-tools service lazily, at most once, and keeps it
 * with its version and check flag in static fields of MyDesignUtils, which later calls read.
 * GetDBToolsConnectionList must run only after that service exists, because it writes connection
 * values into it by position. The remaining types are frames, property editors and component
 * editors; each nested class records its type handle and parent and creates instances of its outer
 * type.
 */
using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Design;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.MyDac;
using JallaRel.MyDac.Design.Units;
using SysUtils = Borland.Vcl.Units.SysUtils;
namespace JallaRel.MyDac.Design
{
    /// <summary>
    /// The outer type declares no members in this file. Every override sits in the nested class f,
    /// whose constructor binds it to this type's handle.
    /// </summary>
    [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesignUtils")]
    public class TMyDesignUtilsAlias : JallaRel.Dac.Design.TDADesignUtilsAlias
    {
        /// <summary>
        /// Derives from the base utilities' nested class and overrides its virtual hooks. The
        /// dispatching methods test component types in one fixed order (backup, dump, builder,
        /// server control) and hand anything else to base, so a new component type must be added to
        /// each of them.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        [CLSCompliant(false)]
        new public class f : TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f {
            /// <summary>
            /// Points FInstanceTypeHandle at the outer type and takes FClassParent from the base
            /// nested class's static member, linking this class to its parent's.
            /// </summary>
            public f() { 
                FInstanceTypeHandle = typeof(TMyDesignUtilsAlias).TypeHandle;
                FClassParent = TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f.__nb235c1e93c71e7796b98d39c;
            }
            /// <summary>
            /// Runs once before f is first used. It stores a new instance in bn, then forces the
            /// outer type's static constructor to run, so both types are initialised together.
            /// </summary>
            static f() { 
                bn = new TMyDesignUtilsAlias.f();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyDesignUtilsAlias).TypeHandle);
            }
            /// <summary>
            /// A fixed name that does not depend on any component or connection.
            /// </summary>
            override public string GetProjectName() {
                string result;
                result = "MyDAC";
                return result;
            }

            /// <summary>
            /// Builds a new TMyConnectionList on every call, so two callers never share one list.
            /// </summary>
            override public object GetConnectionList() {
                object result;
                result = new TMyConnectionList();
                return result;
            }

            /// <summary>
            /// Asks the helper for the component's type. TMyDump goes to the shared TDADumpUtils
            /// rather than a provider-specific helper. Each helper receives the typed component
            /// produced by the as-cast, which cannot be null because the is-test just succeeded.
            /// </summary>
            override public bool GetDesignCreate(System.ComponentModel.Component Obj) {
                bool result;
                // A null Obj triggers the call with the "Assertion failure" message. If execution
                // continues past it, every is-test below is false for null, and
                // base.GetDesignCreate receives the null.
                if (!(Obj != null)) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesignUtils.pas", 255);
                }
                if (Obj is TMyBackup) {
                    result = TMyBackupUtils.GetDesignCreate(TMyBackupUtils.MetaTMyBackupUtils.__nb235c1e93c71e7796b98d39c, Obj as TMyBackup);
                }
                else
                    if (Obj is TMyDump) {
                        result = JallaRel.Dac.TDADumpUtils.GetDesignCreate(JallaRel.Dac.TDADumpUtils.__n5188e62e245782e4c6775b44.__nb235c1e93c71e7796b98d39c, Obj as TMyDump);
                    }
                    else
                        if (Obj is TMyBuilder) {
                            result = TMyBuilderUtils.GetDesignCreate(TMyBuilderUtils.__na4010cf50c96a6494a164b6c.__nb235c1e93c71e7796b98d39c, Obj as TMyBuilder);
                        }
                        else
                            if (Obj is TMyServerControl) {
                                result = TMyServerControlUtils.GetDesignCreate(TMyServerControlUtils.__nde3847c0f6ebf175154238a1.__nb235c1e93c71e7796b98d39c, Obj as TMyServerControl);
                            }
                            else
                            result = base.GetDesignCreate(Obj);
                return result;
            }

            /// <summary>
            /// Uses the same type tests and the same helpers as GetDesignCreate, so the routing in
            /// the two methods must be changed together or a flag set here would not be read back
            /// there.
            /// </summary>
            override public void SetDesignCreate(System.ComponentModel.Component Obj, bool Value) {
                // Same null guard as in GetDesignCreate. A null Obj that gets past it matches no
                // type and reaches base.SetDesignCreate.
                if (!(Obj != null)) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesignUtils.pas", 277);
                }
                if (Obj is TMyBackup) {
                    TMyBackupUtils.SetDesignCreate(TMyBackupUtils.MetaTMyBackupUtils.__nb235c1e93c71e7796b98d39c, Obj as TMyBackup, Value);
                }
                else
                    if (Obj is TMyDump) {
                        JallaRel.Dac.TDADumpUtils.SetDesignCreate(JallaRel.Dac.TDADumpUtils.__n5188e62e245782e4c6775b44.__nb235c1e93c71e7796b98d39c, Obj as TMyDump, Value);
                    }
                    else
                        if (Obj is TMyBuilder) {
                            TMyBuilderUtils.SetDesignCreate(TMyBuilderUtils.__na4010cf50c96a6494a164b6c.__nb235c1e93c71e7796b98d39c, Obj as TMyBuilder, Value);
                        }
                        else
                            if (Obj is TMyServerControl) {
                                TMyServerControlUtils.SetDesignCreate(TMyServerControlUtils.__nde3847c0f6ebf175154238a1.__nb235c1e93c71e7796b98d39c, Obj as TMyServerControl, Value);
                            }
                            else
                            base.SetDesignCreate(Obj, Value);
            }

            /// <summary>
            /// Answers true for the four provider types from the type alone, even if their
            /// Connection property is still null. This method has no null guard, and a null Obj
            /// falls through to base because no is-test matches.
            /// </summary>
            override public bool HasConnection(System.ComponentModel.Component Obj) {
                bool result;
                if (Obj is TMyBackup) {
                    result = true;
                }
                else
                    if (Obj is TMyDump) {
                        result = true;
                    }
                    else
                        if (Obj is TMyBuilder) {
                            result = true;
                        }
                        else
                            if (Obj is TMyServerControl) {
                                result = true;
                            }
                            else
                            result = base.HasConnection(Obj);
                return result;
            }

            /// <summary>
            /// Reads the Connection property of whichever of the four types matches. Any other
            /// component is answered by base.GetConnection.
            /// </summary>
            override public JallaRel.Dac.TCustomDAConnection GetConnection(System.ComponentModel.Component Obj) {
                JallaRel.Dac.TCustomDAConnection result;
                // Same null guard as the other dispatchers.
                if (!(Obj != null)) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesignUtils.pas", 153);
                }
                if (Obj is TMyBackup) {
                    result = (Obj as TMyBackup).Connection;
                }
                else
                    if (Obj is TMyDump) {
                        result = (Obj as TMyDump).Connection;
                    }
                    else
                        if (Obj is TMyBuilder) {
                            result = (Obj as TMyBuilder).Connection;
                        }
                        else
                            if (Obj is TMyServerControl) {
                                result = (Obj as TMyServerControl).Connection;
                            }
                            else
                            result = base.GetConnection(Obj);
                return result;
            }

            /// <summary>
            /// Writes the Connection property of the matching type, with the same type order as
            /// GetConnection.
            /// </summary>
            override public void SetConnection(System.ComponentModel.Component Obj, JallaRel.Dac.TCustomDAConnection Value) {
                if (!(Obj != null)) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesignUtils.pas", 175);
                }
                // Each assignment uses a direct cast, so a Value of an unrelated connection class
                // throws InvalidCastException, while a null Value passes the cast unchanged.
                // TMyBuilder is cast to TMyConnection; the other three accept any
                // TCustomMyConnection.
                if (Obj is TMyBackup) {
                    (Obj as TMyBackup).Connection = (TCustomMyConnection) Value;
                }
                else
                    if (Obj is TMyDump) {
                        (Obj as TMyDump).Connection = (TCustomMyConnection) Value;
                    }
                    else
                        if (Obj is TMyBuilder) {
                            (Obj as TMyBuilder).Connection = (TMyConnection) Value;
                        }
                        else
                            if (Obj is TMyServerControl) {
                                (Obj as TMyServerControl).Connection = (TCustomMyConnection) Value;
                            }
                            else
                            base.SetConnection(Obj, Value);
            }

            /// <summary>
            /// Creates the tools service on first use and caches it in MyDesignUtils.
            /// MySqlServiceFault makes a failed creation final: after CreateDBToolsService once
            /// returns null, later calls skip creation and return null straight away.
            /// </summary>
            override public object DBToolsService() {
                object result;
                TDBToolsService service;
                if (MyDesignUtils.MySqlService == null && !(MyDesignUtils.MySqlServiceFault)) {
                    // The connection-string template holds twelve keys in this order: Host, User
                    // Id, Password, Database, Port, four SSL keys, Embedded, Direct, Unicode. Port
                    // defaults to 3306. GetDBToolsConnectionList fills values in exactly this
                    // order. The version and need-to-check values come back as out arguments into
                    // MyDesignUtils; bn is passed as the first argument.
                    MyDesignUtils.MySqlService = DBToolsClient.DBTools.CreateDBToolsService(bn, MyDesignUtils.MySqlServiceCLSID, "MySql", "Host=;User Id=;Password=;Database=;Port=3306;SSL CA Cert=;SSL Cert=;SSL Key=;SSL Cipher List=;Embedded=False;Direct=True;Unicode=False;", "Bds4\\{59F90733-4D68-4fdf-82A7-F0FCBF5460AA}", out MyDesignUtils.MySqlServiceVersion, out MyDesignUtils.MySqlServiceNeedToCheck);
                    // The fault flag is set before the mapping block, so a null service never
                    // reaches the as-cast and the AddParamTypeMap calls.
                    MyDesignUtils.MySqlServiceFault = MyDesignUtils.MySqlService == null;
                    if (!(MyDesignUtils.MySqlServiceFault)) {
                        service = MyDesignUtils.MySqlService as TDBToolsService;
                        // Registers field-type to type-code pairs. Several field types get two
                        // codes: ftDateTime gets 5 and 13, ftFloat 8 and 7, ftInteger 9 and 16,
                        // ftLargeint 1 and 17, ftSmallint 10 and 14. Some codes are shared: 15 by
                        // ftString and ftWideString, 11 by ftMemo, ftWideMemo and ftVarBytes, 9 by
                        // ftInteger and ftWord, 17 by ftLargeint and ftBoolean.
                        service.AddParamTypeMap(TFieldType.ftString, 15);
                        service.AddParamTypeMap(TFieldType.ftWideString, 15);
                        service.AddParamTypeMap(TFieldType.ftBlob, 2);
                        service.AddParamTypeMap(TFieldType.ftMemo, 11);
                        service.AddParamTypeMap(TFieldType.ftWideMemo, 11);
                        service.AddParamTypeMap(TFieldType.ftVarBytes, 11);
                        service.AddParamTypeMap(TFieldType.ftDate, 4);
                        service.AddParamTypeMap(TFieldType.ftDateTime, 5);
                        service.AddParamTypeMap(TFieldType.ftDateTime, 13);
                        service.AddParamTypeMap(TFieldType.ftTime, 12);
                        service.AddParamTypeMap(TFieldType.ftFixedChar, 3);
                        service.AddParamTypeMap(TFieldType.ftFloat, 8);
                        service.AddParamTypeMap(TFieldType.ftFloat, 7);
                        service.AddParamTypeMap(TFieldType.ftBCD, 6);
                        service.AddParamTypeMap(TFieldType.ftInteger, 9);
                        service.AddParamTypeMap(TFieldType.ftInteger, 16);
                        service.AddParamTypeMap(TFieldType.ftWord, 9);
                        service.AddParamTypeMap(TFieldType.ftLargeint, 1);
                        service.AddParamTypeMap(TFieldType.ftLargeint, 17);
                        service.AddParamTypeMap(TFieldType.ftBoolean, 17);
                        service.AddParamTypeMap(TFieldType.ftSmallint, 10);
                        service.AddParamTypeMap(TFieldType.ftSmallint, 14);
                    }
                }
                // Returns the cached service, or null both on the call where creation failed and
                // on every later call.
                result = MyDesignUtils.MySqlService;
                return result;
            }

            /// <summary>
            /// MySqlServiceNeedToCheck is written in this document only as an out argument of
            /// CreateDBToolsService in DBToolsService. DBToolsAvailable is called first, before the
            /// cached value is read.
            /// </summary>
            override public JallaRel.Dac.Design.TNeedToCheckDbTools NeedToCheckDbTools() {
                JallaRel.Dac.Design.TNeedToCheckDbTools result;
                TDADesignUtilsAlias.DBToolsAvailable(this);
                result = MyDesignUtils.MySqlServiceNeedToCheck;
                return result;
            }

            /// <summary>
            /// MySqlServiceVersion is filled the same way, as an out argument during service
            /// creation. It stays at its initial value if no creation has happened. As in
            /// NeedToCheckDbTools, DBToolsAvailable is called before the read.
            /// </summary>
            override public long GetDBToolsServiceVersion() {
                long result;
                TDADesignUtilsAlias.DBToolsAvailable(this);
                result = MyDesignUtils.MySqlServiceVersion;
                return result;
            }

            /// <summary>
            /// A fixed caption string; the component and connection play no part in it.
            /// </summary>
            override public string GetDBToolsMenuCaption() {
                string result;
                result = "JallaRel MySQL Developer Tools";
                return result;
            }

            /// <summary>
            /// Table components are checked before stored procedures. Each is passed as
            /// TCustomDADataSet to GetTableName or GetStoredProcName; anything else goes to base.
            /// </summary>
            override public string GetFullName(System.ComponentModel.Component Obj) {
                string result;
                if (Obj is TCustomMyTable) {
                    result = GetTableName(Obj as TCustomDADataSet);
                }
                else
                    if (Obj is TCustomMyStoredProc) {
                        result = GetStoredProcName(Obj as TCustomDADataSet);
                    }
                    else
                    result = base.GetFullName(Obj);
                return result;
            }

            /// <summary>
            /// Returns comma-separated object kinds, using the same table-before-procedure order as
            /// GetFullName. For example, a TCustomMyTable yields "Table,View" and a
            /// TCustomMyStoredProc yields "Procedure,Function".
            /// </summary>
            override public string GetObjectType(System.ComponentModel.Component Obj) {
                string result;
                if (Obj is TCustomMyTable) {
                    result = "Table,View";
                }
                else
                    if (Obj is TCustomMyStoredProc) {
                        result = "Procedure,Function";
                    }
                    else
                    result = base.GetObjectType(Obj);
                return result;
            }

            /// <summary>
            /// Decided by type alone, with no base fallback, so a null Obj or any other component
            /// yields false.
            /// </summary>
            override public bool IsStoredProc(System.ComponentModel.Component Obj) {
                bool result;
                result = Obj is TCustomMyStoredProc;
                return result;
            }

            /// <summary>
            /// Writes the connection's values into the service by position, matching the twelve
            /// keys of the template in DBToolsService. Each slot is either filled by
            /// PutConnectionParam or passed over by SkipConnectionParams, so later values stay
            /// aligned with their keys.
            /// </summary>
            override public void GetDBToolsConnectionList(JallaRel.Dac.TCustomDAConnection Connection) {
                bool embedded;
                TMyConnection myConnection;
                TDBToolsService service;
                // Needs DBToolsService to have created the service first. This guard covers calls
                // made before creation or after a failed creation.
                if (!(MyDesignUtils.MySqlService != null)) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesignUtils.pas", 427);
                }
                service = MyDesignUtils.MySqlService as TDBToolsService;
                // A null Connection writes nothing at all.
                if (Connection != null) {
                    // Any connection that is not a TMyConnection is treated as embedded.
                    // myConnection stays null, and every branch that reads it is skipped.
                    if (Connection is TMyConnection) {
                        myConnection = (Connection as TMyConnection);
                        embedded = myConnection.Embedded;
                    }
                    else {
                        myConnection = null;
                        embedded = true;
                    }
                    // Slot 1, the host: skipped for embedded connections and taken from Server
                    // otherwise.
                    if (embedded) {
                        service.SkipConnectionParams(1);
                    }
                    else {
                        service.PutConnectionParam(myConnection.Server, TCompareFlag.cmpNone);
                    }
                    // Slots 2 to 4 are written for every connection: the user name with the
                    // case-sensitive flag, the password with the password flag, and the database
                    // with no comparison flag.
                    service.PutConnectionParam((Connection as TCustomMyConnection).Username, TCompareFlag.cmpCaseSensitive);
                    service.PutConnectionParam((Connection as TCustomMyConnection).Password, TCompareFlag.cmpPassword);
                    service.PutConnectionParam((Connection as TCustomMyConnection).Database, TCompareFlag.cmpNone);
                    // Slots 5 to 9, the port and four SSL values, are skipped together for
                    // embedded connections.
                    if (embedded) {
                        service.SkipConnectionParams(5);
                    }
                    else {
                        // The port is converted to text, so 3306 becomes "3306". The SSL values
                        // follow in template order: CA cert, cert, key, cipher list.
                        service.PutConnectionParam(SysUtils.IntToStr(myConnection.Port), TCompareFlag.cmpNone);
                        service.PutConnectionParam(myConnection.SSLOptions.CACert, TCompareFlag.cmpNone);
                        service.PutConnectionParam(myConnection.SSLOptions.Cert, TCompareFlag.cmpNone);
                        service.PutConnectionParam(myConnection.SSLOptions.Key, TCompareFlag.cmpNone);
                        service.PutConnectionParam(myConnection.SSLOptions.ChipherList, TCompareFlag.cmpNone);
                    }
                    // Slot 10: BoolToStr with true gives the words "True" or "False", matching the
                    // template's "Embedded=False" form.
                    service.PutConnectionParam(SysUtils.BoolToStr(embedded, true), TCompareFlag.cmpNone);
                    // Slot 11, Direct, is read from Options only for non-embedded connections.
                    if (!(embedded)) {
                        service.PutConnectionParam(SysUtils.BoolToStr(myConnection.Options.Direct, true), TCompareFlag.cmpNone);
                    }
                    else {
                        service.SkipConnectionParams(1);
                    }
                    // Slot 12 is written for every connection. Trace for an embedded connection:
                    // skip 1, put 3, skip 5, put Embedded, skip 1, put Unicode, which covers all
                    // 12 slots.
                    service.PutConnectionParam(SysUtils.BoolToStr((Connection as TCustomMyConnection).Options.UseUnicode, true), TCompareFlag.cmpNone);
                }
            }

            /// <summary>
            /// Chooses which texts and download settings to hand to
            /// Download.SetToolsCheckingParams. The choice depends on whether the caller reports an
            /// incompatibility and on the cached service version.
            /// </summary>
            override public void SetDBToolsDownloadParams(bool VerbCheck, bool Incompatible) {
                bool productIncompatible;
                string verbSuffix;
                string checkAtom;
                // productIncompatible is true only when Incompatible is set and the version is 0
                // or above the limit. Examples: Incompatible false gives false; Incompatible true
                // with version 0 gives true; Incompatible true with a version equal to the limit
                // gives false. GetDBToolsServiceVersion is called up to twice, each time calling
                // DBToolsAvailable.
                if (!(Incompatible) || (GetDBToolsServiceVersion() != 0 && GetDBToolsServiceVersion() <= 562949953421312)) {
                    productIncompatible = false;
                }
                else {
                    productIncompatible = true;
                }
                // A verb check appends "_Verb" to the prompt keys and passes an empty check atom.
                // Otherwise the atom name depends on productIncompatible.
                if (VerbCheck) {
                    verbSuffix = "_Verb";
                    checkAtom = "";
                }
                else {
                    verbSuffix = "";
                    if (productIncompatible) {
                        checkAtom = "CheckForMyDac atom";
                    }
                    else
                        checkAtom = "CheckForMySqlDevTools atom";
                }
                // In the incompatible case, sMydacVersion comes before sDevToolsName, and the
                // sProductAskIncompatible text fills both prompt arguments.
                if (productIncompatible) {
                    Download.SetToolsCheckingParams(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevToolsDownloadCaption"), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sMydacVersion"), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevToolsName"), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sProductAskIncompatible") + verbSuffix, Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sProductAskIncompatible") + verbSuffix, "Software\\JallaRel\\mydac", "Mydac", "MySQLDeveloper", "www.vendor.example/mydac", "mydac10.exe", checkAtom, "");
                }
                else {
                    // In the compatible case the two name arguments swap order, and the two
                    // prompts differ: sDevAskIncompatible, then sDevAskNoAddin, each with the same
                    // suffix.
                    Download.SetToolsCheckingParams(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevToolsDownloadCaption"), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevToolsName"), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sMydacVersion"), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevAskIncompatible") + verbSuffix, Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevAskNoAddin") + verbSuffix, "Software\\JallaRel\\mydac", "Mydac", "MySQLDeveloper", "www.vendor.example/mysqldevtools", "mysqldevbds4dac.exe", checkAtom, "");
                }
            }
            /// <summary>
            /// Creates a new TMyDesignUtilsAlias on every call.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307() {
                return new TMyDesignUtilsAlias();
            }
        }
    }

    /// <summary>
    /// A frame type whose nested class i repeats the pattern of f: the constructor links the type
    /// handle and parent, and the static constructor builds one instance and runs the outer type's
    /// static constructor.
    /// </summary>
    [TUnitNameAttribute("JallaRel.MyDac.Design.MySPCallFrame")]
    public class TMySPCallFrame : JallaRel.Dac.Design.TDASPCallFrame
    {
        [CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisible(false)]
        new public class i : JallaRel.Dac.Design.TDASPCallFrame.__n9abb57621a7a9a1c89975021 {
            public i() { 
                FInstanceTypeHandle = typeof(TMySPCallFrame).TypeHandle;
                FClassParent = JallaRel.Dac.Design.TDASPCallFrame.__n9abb57621a7a9a1c89975021.__nb235c1e93c71e7796b98d39c;
            }
            static i() { 
                bq = new TMySPCallFrame.i();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySPCallFrame).TypeHandle);
            }
            /// <summary>
            /// Creates a new TMySPCallFrame for the given owner component on every call.
            /// </summary>
            override public object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner) {
                return new TMySPCallFrame(AOwner);
            }
        }
    }

    /// <summary>
    /// A frame type deriving from TDAParamsFrame. Its nested class j links this type to the base
    /// frame's nested class in the same way.
    /// </summary>
    [TUnitNameAttribute("JallaRel.MyDac.Design.MyParamsFrame")]
    public class TMyParamsFrame : JallaRel.Dac.Design.TDAParamsFrame
    {
        [System.Runtime.InteropServices.ComVisible(false)]
        [CLSCompliant(false)]
        new public class j : JallaRel.Dac.Design.TDAParamsFrame.__n6612461db8282018ef4e69bf {
            public j() { 
                FInstanceTypeHandle = typeof(TMyParamsFrame).TypeHandle;
                FClassParent = JallaRel.Dac.Design.TDAParamsFrame.__n6612461db8282018ef4e69bf.__nb235c1e93c71e7796b98d39c;
            }
            static j() { 
                br = new TMyParamsFrame.j();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyParamsFrame).TypeHandle);
            }
            /// <summary>
            /// Passes the owner straight to the TMyParamsFrame constructor.
            /// </summary>
            override public object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner) {
                return new TMyParamsFrame(AOwner);
            }
        }
    }

    /// <summary>
    /// A string-property editor type. Its nested class r records this type's handle and takes the
    /// TStringProperty nested class as parent.
    /// </summary>
    [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
    public class TMyConnectionOptionsCharsetEditor : Borland.Vcl.Design.TStringProperty
    {
        [CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisible(false)]
        new public class r : TStringProperty.__n6641fd3fad43f804001c9f63 {
            public r() { 
                FInstanceTypeHandle = typeof(TMyConnectionOptionsCharsetEditor).TypeHandle;
                FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
            }
            static r() { 
                ca = new TMyConnectionOptionsCharsetEditor.r();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyConnectionOptionsCharsetEditor).TypeHandle);
            }
            /// <summary>
            /// Builds the editor from the designer and the property count it receives, passing both
            /// unchanged to the constructor.
            /// </summary>
            override public object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) {
                return new TMyConnectionOptionsCharsetEditor(ADesigner, APropCount);
            }
        }
    }

    /// <summary>
    /// Another TStringProperty-based editor, with nested class t set up the same way as r.
    /// </summary>
    [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
    public class TMyServerNamePropertyEditor : Borland.Vcl.Design.TStringProperty
    {
        [CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisible(false)]
        new public class t : TStringProperty.__n6641fd3fad43f804001c9f63 {
            public t() { 
                FInstanceTypeHandle = typeof(TMyServerNamePropertyEditor).TypeHandle;
                FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
            }
            static t() { 
                cb = new TMyServerNamePropertyEditor.t();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyServerNamePropertyEditor).TypeHandle);
            }
            override public object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) {
                return new TMyServerNamePropertyEditor(ADesigner, APropCount);
            }
        }
    }

    /// <summary>
    /// A TStringProperty-based editor whose nested class u follows the same type-handle and parent
    /// pattern.
    /// </summary>
    [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
    public class TPemFileNameProperty : Borland.Vcl.Design.TStringProperty
    {
        [CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisible(false)]
        new public class u : TStringProperty.__n6641fd3fad43f804001c9f63 {
            public u() { 
                FInstanceTypeHandle = typeof(TPemFileNameProperty).TypeHandle;
                FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
            }
            static u() { 
                cc = new TPemFileNameProperty.u();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TPemFileNameProperty).TypeHandle);
            }
            /// <summary>
            /// Forwards the designer and property count to the TPemFileNameProperty constructor.
            /// </summary>
            override public object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) {
                return new TPemFileNameProperty(ADesigner, APropCount);
            }
        }
    }

    /// <summary>
    /// A TStringProperty-based editor with nested class v. Its static constructor assigns cd and
    /// then initialises the outer type.
    /// </summary>
    [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
    public class TMyLoaderTableNameEditor : Borland.Vcl.Design.TStringProperty
    {
        [CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisible(false)]
        new public class v : TStringProperty.__n6641fd3fad43f804001c9f63 {
            public v() { 
                FInstanceTypeHandle = typeof(TMyLoaderTableNameEditor).TypeHandle;
                FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
            }
            static v() { 
                cd = new TMyLoaderTableNameEditor.v();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyLoaderTableNameEditor).TypeHandle);
            }
            override public object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) {
                return new TMyLoaderTableNameEditor(ADesigner, APropCount);
            }
        }
    }

    /// <summary>
    /// A TStringProperty-based editor with nested class w, using the same parent as the other
    /// string editors.
    /// </summary>
    [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
    public class TMyTableNamesEditor : Borland.Vcl.Design.TStringProperty
    {
        [System.Runtime.InteropServices.ComVisible(false)]
        [CLSCompliant(false)]
        new public class w : TStringProperty.__n6641fd3fad43f804001c9f63 {
            public w() { 
                FInstanceTypeHandle = typeof(TMyTableNamesEditor).TypeHandle;
                FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
            }
            static w() { 
                ce = new TMyTableNamesEditor.w();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyTableNamesEditor).TypeHandle);
            }
            override public object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) {
                return new TMyTableNamesEditor(ADesigner, APropCount);
            }
        }
    }

    /// <summary>
    /// A TStringProperty-based editor with nested class x, following the same pattern.
    /// </summary>
    [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
    public class TMyStoredProcNamesEditor : Borland.Vcl.Design.TStringProperty
    {
        [System.Runtime.InteropServices.ComVisible(false)]
        [CLSCompliant(false)]
        new public class x : TStringProperty.__n6641fd3fad43f804001c9f63 {
            public x() { 
                FInstanceTypeHandle = typeof(TMyStoredProcNamesEditor).TypeHandle;
                FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
            }
            static x() { 
                cf = new TMyStoredProcNamesEditor.x();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyStoredProcNamesEditor).TypeHandle);
            }
            override public object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) {
                return new TMyStoredProcNamesEditor(ADesigner, APropCount);
            }
        }
    }

    /// <summary>
    /// The last TStringProperty-based editor in this file, with nested class y.
    /// </summary>
    [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
    public class TMyTableOptionsHandlerIndexEditor : Borland.Vcl.Design.TStringProperty
    {
        [System.Runtime.InteropServices.ComVisible(false)]
        [CLSCompliant(false)]
        new public class y : TStringProperty.__n6641fd3fad43f804001c9f63 {
            public y() { 
                FInstanceTypeHandle = typeof(TMyTableOptionsHandlerIndexEditor).TypeHandle;
                FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
            }
            static y() { 
                cg = new TMyTableOptionsHandlerIndexEditor.y();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyTableOptionsHandlerIndexEditor).TypeHandle);
            }
            override public object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) {
                return new TMyTableOptionsHandlerIndexEditor(ADesigner, APropCount);
            }
        }
    }

    /// <summary>
    /// This editor derives from TComponentProperty rather than TStringProperty, so its nested class
    /// z takes the TComponentProperty nested class as parent.
    /// </summary>
    [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
    public class TMyConnectDialogPropertyEditor : Borland.Vcl.Design.TComponentProperty
    {
        [CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisible(false)]
        new public class z : TComponentProperty.__ncc4651bb5b82fe1977a8be62 {
            public z() { 
                FInstanceTypeHandle = typeof(TMyConnectDialogPropertyEditor).TypeHandle;
                FClassParent = TComponentProperty.__ncc4651bb5b82fe1977a8be62.__nb235c1e93c71e7796b98d39c;
            }
            static z() { 
                ch = new TMyConnectDialogPropertyEditor.z();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyConnectDialogPropertyEditor).TypeHandle);
            }
            override public object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) {
                return new TMyConnectDialogPropertyEditor(ADesigner, APropCount);
            }
        }
    }

    /// <summary>
    /// A component editor deriving from TDAConnectionEditor. Its nested class aa links this type to
    /// the base editor's nested class.
    /// </summary>
    [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
    public class TMyConnectionEditor : JallaRel.Dac.Design.TDAConnectionEditor
    {
        [System.Runtime.InteropServices.ComVisible(false)]
        [CLSCompliant(false)]
        new public class aa : JallaRel.Dac.Design.TDAConnectionEditor.__n0daa8078b322c64f4b5bb2ef {
            public aa() { 
                FInstanceTypeHandle = typeof(TMyConnectionEditor).TypeHandle;
                FClassParent = JallaRel.Dac.Design.TDAConnectionEditor.__n0daa8078b322c64f4b5bb2ef.__nb235c1e93c71e7796b98d39c;
            }
            static aa() { 
                ci = new TMyConnectionEditor.aa();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyConnectionEditor).TypeHandle);
            }
            /// <summary>
            /// Component editors are built from the edited component and the designer, not from a
            /// property count as the property editors above are.
            /// </summary>
            override public object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) {
                return new TMyConnectionEditor(AComponent, ADesigner);
            }
        }
    }
    /// <summary>
    /// A component editor deriving from TDASQLEditor. Its nested class ab creates instances from a
    /// component and a designer, like aa.
    /// </summary>
    [TUnitNameAttribute("JallaRel.MyDac.Design.MyDesign")]
    public class TMyCommandEditor : JallaRel.Dac.Design.TDASQLEditor
    {
        [System.Runtime.InteropServices.ComVisible(false)]
        [CLSCompliant(false)]
        new public class ab : JallaRel.Dac.Design.TDASQLEditor.__n70c85409aa0a74fa862f86b4 {
            public ab() { 
                FInstanceTypeHandle = typeof(TMyCommandEditor).TypeHandle;
                FClassParent = JallaRel.Dac.Design.TDASQLEditor.__n70c85409aa0a74fa862f86b4.__nb235c1e93c71e7796b98d39c;
            }
            static ab() { 
                cj = new TMyCommandEditor.ab();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyCommandEditor).TypeHandle);
            }
            override public object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) {
                return new TMyCommandEditor(AComponent, ADesigner);
            }
        }
    }
}
