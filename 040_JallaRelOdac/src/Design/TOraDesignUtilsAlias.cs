/*
 * Adapts the shared design-time helper to Oracle components. The nested class e overrides the base
 * helper's hooks. On each call it tests the component's runtime type against a fixed chain of
 * Oracle component classes. A match goes to a per-type helper class or to the component's own
 * session or SQL properties, and anything else goes to the base implementation. The static
 * constructor creates an instance and stores it in ch, which is passed wherever the code needs the
 * helper as an argument. The database-tools service is created lazily and cached with its version
 * and check mode in static fields of OraDesignUtils, which the version and check-mode getters read
 * back.
 */
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Odac.Design.Units;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.Odac.Design
{
    /// <summary>
    /// Odac dac utils implementation
    /// </summary>
    [TUnitName("JallaRel.Odac.Design.OraDesignUtils")]
    public partial class TOraDesignUtilsAlias : TDADesignUtilsAlias
    {
        /// <summary>
        /// Only the types named in the type-test chains below get Oracle-specific handling; every
        /// other component reaches the base class, so a new component type must be added to each
        /// chain that should know about it.
        /// </summary>
        [ComVisible(false)]
        [CLSCompliant(false)]
        public new class e : __n4de4d4d89b3c32c55de11d1f
        {
            /// <summary>
            /// Class constructor
            /// </summary>
            static e()
            {
                // Fills ch before anything else can use it, then forces the outer class's static
                // constructor to run so its static state is ready whenever e is first touched.
                ch = new TOraDesignUtilsAlias.e();
                RuntimeHelpers.RunClassConstructor(typeof(TOraDesignUtilsAlias).TypeHandle);
            }

            /// <summary>
            /// Constructor
            /// </summary>
            public e()
            {
                // Binds this object to the outer TOraDesignUtilsAlias type, and copies
                // FClassParent from the inherited static value of the same name.
                FInstanceTypeHandle = typeof(TOraDesignUtilsAlias).TypeHandle;
                FClassParent = __nb235c1e93c71e7796b98d39c;
            }

            /// <summary>
            /// When Condition holds nothing happens; otherwise the failure is reported through the
            /// runtime assertion routine with a fixed message, a source path and Line, which each
            /// caller passes as its own fixed number so reports can be told apart.
            /// </summary>
            private static void CheckAssertion(bool Condition, int Line)
            {
                if (!Condition)
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", Line);
            }

            public override string GetProjectName()
            {
                // A constant name, independent of any component or state.
                string result = "ODAC";
                return result;
            }

            public override bool GetDesignCreate(System.ComponentModel.Component Obj)
            {
                // Null is rejected by assertion before dispatch. The tests run top to bottom and
                // the first match wins, so if one listed class derives from another, the earlier
                // test takes it. The three queue-related types share the TOraAQUtils overloads,
                // TOraTrace goes to TOraUtils, and every other component, including ordinary data
                // sets, falls through to base.
                CheckAssertion(Obj != null, 117);
                bool result;

                if (Obj is TOraErrorHandler)
                    result = TOraErrorHandlerUtils.GetDesignCreate(TOraErrorHandlerUtils.__nba36147874d976998cac9058.__nb235c1e93c71e7796b98d39c, Obj as TOraErrorHandler);
                else
                if (Obj is TOraAlerter)
                    result = TOraAlerterUtils.GetDesignCreate(TOraAlerterUtils.__n607d090fb13702f10bb47e9e.__nb235c1e93c71e7796b98d39c, Obj as TOraAlerter);
                else
                if (Obj is TOraPackage)
                    result = TOraPackageUtils.GetDesignCreate(TOraPackageUtils.__n93392b14d945b94d960db699.__nb235c1e93c71e7796b98d39c, Obj as TOraPackage);
                else
                if (Obj is TOraTransaction)
                    result = TOraTransactionUtils.GetDesignCreate(TOraTransactionUtils.__nef9394d812890c5715580d00.__nb235c1e93c71e7796b98d39c, Obj as TOraTransaction);
                else
                if (Obj is TOraQueue)
                    result = TOraAQUtils.GetDesignCreate(TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as TOraQueue);
                else

                if (Obj is TOraQueueTable)
                    result = TOraAQUtils.GetDesignCreate(TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as TOraQueueTable);
                else

                if (Obj is TOraQueueAdmin)
                    result = TOraAQUtils.GetDesignCreate(TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as TOraQueueAdmin);
                else

                if (Obj is TOraTrace)
                    result = TOraUtils.GetDesignCreate(TOraUtils.__n8ad6939661e3a87fe57797dc.__nb235c1e93c71e7796b98d39c, Obj as TOraTrace);
                else

                    result = base.GetDesignCreate(Obj);
                return result;
            }

            public override void SetDesignCreate(System.ComponentModel.Component Obj, bool Value)
            {
                // Mirrors GetDesignCreate branch for branch, so a flag written here is read back
                // through the same helper; keeping both chains in the same order with the same
                // types keeps get and set consistent.
                CheckAssertion(Obj != null, 150);

                if (Obj is TOraErrorHandler)
                    TOraErrorHandlerUtils.SetDesignCreate(TOraErrorHandlerUtils.__nba36147874d976998cac9058.__nb235c1e93c71e7796b98d39c, Obj as TOraErrorHandler, Value);
                else
                if (Obj is TOraAlerter)
                    TOraAlerterUtils.SetDesignCreate(TOraAlerterUtils.__n607d090fb13702f10bb47e9e.__nb235c1e93c71e7796b98d39c, Obj as TOraAlerter, Value);
                else
                if (Obj is TOraPackage)
                    TOraPackageUtils.SetDesignCreate(TOraPackageUtils.__n93392b14d945b94d960db699.__nb235c1e93c71e7796b98d39c, Obj as TOraPackage, Value);
                else
                if (Obj is TOraTransaction)
                    TOraTransactionUtils.SetDesignCreate(TOraTransactionUtils.__nef9394d812890c5715580d00.__nb235c1e93c71e7796b98d39c, Obj as TOraTransaction, Value);
                else
                if (Obj is TOraQueue)
                    TOraAQUtils.SetDesignCreate(TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as TOraQueue, Value);
                else

                if (Obj is TOraQueueTable)
                    TOraAQUtils.SetDesignCreate(TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as TOraQueueTable, Value);
                else

                if (Obj is TOraQueueAdmin)
                    TOraAQUtils.SetDesignCreate(TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as TOraQueueAdmin, Value);
                else

                if (Obj is TOraTrace)
                    TOraUtils.SetDesignCreate(TOraUtils.__n8ad6939661e3a87fe57797dc.__nb235c1e93c71e7796b98d39c, Obj as TOraTrace, Value);
                else

                    base.SetDesignCreate(Obj, Value);
            }

            public override Object GetConnectionList()
            {
                // Builds a new TOraConnectionList on every call; nothing is cached here, so each
                // caller receives its own object.
                Object result = new TOraConnectionList();
                return result;
            }

            public override bool HasConnection(System.ComponentModel.Component Obj)
            {
                // Unlike the other connection methods, this one has no null assertion: a null Obj
                // fails every is test, so the result rests on base alone. The listed types are the
                // ones whose session GetConnection and SetConnection read and write below.
                bool result = base.HasConnection(Obj) ||
                (Obj is TOraAlerter) ||
                (Obj is TOraErrorHandler) ||
                (Obj is TOraPackage) ||
                (Obj is TOraTransaction) ||
                (Obj is TOraQueue) ||
                (Obj is TOraQueueTable) ||
                (Obj is TOraQueueAdmin) ||
                (Obj is TOraTrace);
                return result;
            }

            public override TCustomDAConnection GetConnection(System.ComponentModel.Component Obj)
            {
                // TOraTransaction is the one type whose connection is its DefaultSession; each
                // other listed type exposes Session, and anything unlisted is resolved by base.
                CheckAssertion(Obj != null, 199);
                TCustomDAConnection result;

                if (Obj is TOraErrorHandler)
                    result = (Obj as TOraErrorHandler).Session;
                else
                if (Obj is TOraAlerter)
                    result = (Obj as TOraAlerter).Session;
                else
                if (Obj is TOraPackage)
                    result = (Obj as TOraPackage).Session;
                else
                if (Obj is TOraTransaction)
                    result = (Obj as TOraTransaction).DefaultSession;
                else
                if (Obj is TOraQueue)
                    result = (Obj as TOraQueue).Session;
                else

                if (Obj is TOraQueueTable)
                    result = (Obj as TOraQueueTable).Session;
                else

                if (Obj is TOraQueueAdmin)
                    result = (Obj as TOraQueueAdmin).Session;
                else

                if (Obj is TOraTrace)
                    result = (Obj as TOraTrace).Session;
                else

                    result = base.GetConnection(Obj);
                return result;
            }

            public override void SetConnection(System.ComponentModel.Component Obj, TCustomDAConnection Value)
            {
                CheckAssertion(Obj != null, 231);
                // A null Value clears the component's session. A non-null value must be a
                // TOraSession, since each branch converts it with as, which would turn any other
                // connection type into null.
                CheckAssertion((Value == null) || (Value is TOraSession), 233);

                if (Obj is TOraErrorHandler)
                    (Obj as TOraErrorHandler).Session = Value as TOraSession;
                else
                if (Obj is TOraAlerter)
                    (Obj as TOraAlerter).Session = Value as TOraSession;
                else
                if (Obj is TOraPackage)
                    (Obj as TOraPackage).Session = Value as TOraSession;
                else
                if (Obj is TOraTransaction)
                    (Obj as TOraTransaction).DefaultSession = Value as TOraSession;
                else
                if (Obj is TOraQueue)
                    (Obj as TOraQueue).Session = Value as TOraSession;
                else

                if (Obj is TOraQueueTable)
                    (Obj as TOraQueueTable).Session = Value as TOraSession;
                else

                if (Obj is TOraQueueAdmin)
                    (Obj as TOraQueueAdmin).Session = Value as TOraSession;
                else

                if (Obj is TOraTrace)
                    (Obj as TOraTrace).Session = Value as TOraSession;
                else

                    base.SetConnection(Obj, Value);
            }

            public override TCustomDAConnection UsedConnection(System.ComponentModel.Component Obj)
            {
                TCustomDAConnection result;

                // Only TOraPackage has its own rule, delegated to TOraPackageUtils. There is no
                // null assertion here, so a null Obj goes straight to base.
                if (Obj is TOraPackage)
                    result = TOraPackageUtils.UsedConnection(TOraPackageUtils.__n93392b14d945b94d960db699.__nb235c1e93c71e7796b98d39c, Obj as TOraPackage);
                else
                    result = base.UsedConnection(Obj);
                return result;
            }

            public override Borland.Vcl.TStrings GetSQL(System.ComponentModel.Component Obj, [Optional, DefaultParameterValue(TStatementType.stQuery)]TStatementType StatementType)
            {
                CheckAssertion(Obj != null, 275);
                // Statement types other than stQuery are allowed only for data sets and update-SQL
                // objects. For example, a TCustomOraQuery asked for stLock returns its SQLLock
                // list directly; every other combination, including stLock on another data set, is
                // resolved by base.
                CheckAssertion((StatementType == TStatementType.stQuery) || (Obj is TCustomDADataSet) || (Obj is TCustomDAUpdateSQL), 276);
                Borland.Vcl.TStrings result;

                if ((Obj is TCustomOraQuery) && (StatementType == TStatementType.stLock))
                    result = (Obj as TCustomOraQuery).SQLLock;
                else

                    result = base.GetSQL(Obj, StatementType);
                return result;
            }

            public override void SetSQL(System.ComponentModel.Component Obj, Borland.Vcl.TStrings Value, [Optional, DefaultParameterValue(TStatementType.stQuery)]TStatementType StatementType)
            {
                CheckAssertion(Obj != null, 285);
                CheckAssertion((StatementType == TStatementType.stQuery) || (Obj is TCustomDADataSet) || (Obj is TCustomDAUpdateSQL), 286);

                // Lock SQL is handled entirely here and base is never called for stLock. A
                // TCustomOraQuery or TCustomSmartQuery stores Value as its SQLLock, and for any
                // other component the value goes unused. GetSQL tests only TCustomOraQuery for
                // stLock.
                if (StatementType == TStatementType.stLock)
                {
                    if (Obj is TCustomOraQuery)
                        (Obj as TCustomOraQuery).SQLLock = Value;
                    else
                    if (Obj is TCustomSmartQuery)
                        (Obj as TCustomSmartQuery).SQLLock = Value;
                }
                else
                    base.SetSQL(Obj, Value, StatementType);
            }

            public override TStatementTypes GetStatementTypes()
            {
                // Each call returns the same set, given as the raw value 63 cast to
                // TStatementTypes, so its members follow the ordinal layout of that type.
                TStatementTypes result = (TStatementTypes)63;
                return result;
            }

            public override Object DBToolsService()
            {
                // After a successful creation the cached object is returned as is. After a failed
                // one OracleServiceFault stays true, so later calls return null without retrying;
                // nothing in this class resets the flag. The out parameters fill the cached
                // version and check mode that the two getters below return.
                if (OraDesignUtils.OracleService == null && !OraDesignUtils.OracleServiceFault)
                {
                    // The connection string template names the same keys that
                    // GetDBToolsConnectionList fills later, all empty except for the port, direct,
                    // unicode and connect-mode defaults.
                    OraDesignUtils.OracleService = JallaRel.Dac.Design.Units.DBToolsClient.DBTools.CreateDBToolsService(ch, OraDesignUtils.OracleServiceCLSID,
                                                                                "Oracle", "Server=;User Id=;Password=;Sid=;Port=1521;Home=;Direct=False;Unicode=False;Connect Mode=Default", "Bds4\\{CF3D7701-0F82-41f6-A83E-A4E9A71BD3AB}",
                                                                                out OraDesignUtils.OracleServiceVersion, out OraDesignUtils.OracleServiceNeedToCheck);
                    OraDesignUtils.OracleServiceFault = OraDesignUtils.OracleService == null;

                    if (!OraDesignUtils.OracleServiceFault)
                    {
                        TDBToolsService Service = OraDesignUtils.OracleService as TDBToolsService;

                        // Registers how component field types map to the service's parameter
                        // types, only when creation succeeded. The map is many-to-many: the field
                        // type cast from 1 is added with both 28 and 23, and target 3 is reached
                        // from both 15 and 30.
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)1, 28);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)1, 23);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)3, 11);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)6, 10);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)6, 9);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)107, 19);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)11, 8);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)23, 5);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)24, 18);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)109, 16);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)16, 14);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)15, 3);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)15, 15);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)31, 6);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)31, 17);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)30, 3);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)22, 7);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)26, 20);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)108, 29);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)28, 21);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)27, 1);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)29, 24);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)100, 2);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)5, 4);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)36, 25);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)105, 27);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)106, 26);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)103, 13);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)104, 12);
                        Service.AddParamTypeMap((Borland.Vcl.TFieldType)13, 22);
                    }
                }

                // Either the cached service or null while creation has failed.
                Object result = OraDesignUtils.OracleService;
                return result;
            }

            public override TNeedToCheckDbTools NeedToCheckDbTools()
            {
                // DBToolsAvailable is called before the static field is read; that field is the
                // one filled by the out parameter in DBToolsService.
                DBToolsAvailable(this);
                TNeedToCheckDbTools result = OraDesignUtils.OracleServiceNeedToCheck;
                return result;
            }

            public override string GetDBToolsServiceVersion()
            {
                // Same pattern as NeedToCheckDbTools: the version string read here is the one
                // stored by the out parameter of CreateDBToolsService.
                DBToolsAvailable(this);
                string result = OraDesignUtils.OracleServiceVersion;
                return result;
            }

            public override string GetDBToolsMenuCaption()
            {
                string result = "JallaRel OraDeveloper Tools";
                return result;
            }

            public override void GetDBToolsConnectionList(
                TCustomDAConnection Connection,
                Borland.Vcl.TStrings List)
            {
                // A null Connection leaves List untouched. Otherwise the connection is converted
                // to TOraSession and its credentials are written under the keys used in the
                // service's default connection string.
                if (Connection != null)
                {
                    TOraSession Session = Connection as TOraSession;
                    List.set_Values("User Id", Session.Username);
                    List.set_Values("Password", Session.Password);

                    // Direct mode: DivConnStr splits the single Server string into host, SID and
                    // port, and each goes to its own key. Home is not written in this branch, so
                    // any Home entry already in List is kept.
                    if (Session.Options.Direct)
                    {
                        List.set_Values("Direct", "True");
                        String Sid = null, Port = null, Server = null;
                        TOraDesignUtilsAlias.DivConnStr(ch, Session.Server, ref Sid, ref Port, ref Server);
                        List.set_Values("Server", Server);
                        List.set_Values("Sid", Sid);
                        List.set_Values("Port", Port);
                    }
                    else
                    {
                        // Non-direct mode passes Server through unchanged and blanks Sid and Port.
                        // In Delphi TStrings, assigning an empty value through Values removes that
                        // name from the list.
                        List.set_Values("Direct", "False");
                        List.set_Values("Server", Session.Server);
                        List.set_Values("Sid", "");
                        List.set_Values("Port", "");
                        List.set_Values("Home", Session.HomeName);
                    }

                    String ConnectMode = null;

                    // Maps the three connect modes to the names used in the connection string
                    // template; any other mode leaves ConnectMode null.
                    switch (Session.ConnectMode)
                    {
                        case JallaRel.Odac.TConnectMode.cmNormal:
                            {
                                ConnectMode = "Default";
                                break;
                            }
                        case JallaRel.Odac.TConnectMode.cmSysOper:
                            {
                                ConnectMode = "SysOper";
                                break;
                            }
                        case JallaRel.Odac.TConnectMode.cmSysDba:
                            {
                                ConnectMode = "SysDba";
                                break;
                            }
                    }

                    List.set_Values("Connect Mode", ConnectMode);
                    // BoolToStr with its second argument true yields True or False as words,
                    // matching the literals written for Direct.
                    List.set_Values("Unicode", Borland.Vcl.Units.SysUtils.BoolToStr(Session.Options.UseUnicode, true));
                }
            }

            public override string GetFullName(System.ComponentModel.Component Obj)
            {
                string result;

                // A table gets its name from GetTableName, a stored procedure from
                // GetStoredProcName, and a package from PackageName. These three types are the
                // same ones GetObjectType handles, so each name is paired with its object kinds.
                if (Obj is TOraTable)
                    result = GetTableName(Obj as TCustomDADataSet);
                else
                if (Obj is TOraStoredProc)
                    result = GetStoredProcName(Obj as TCustomDADataSet);
                else
                if (Obj is TOraPackage)
                    result = (Obj as TOraPackage).PackageName;
                else

                    result = base.GetFullName(Obj);
                return result;
            }

            public override string GetObjectType(System.ComponentModel.Component Obj)
            {
                string result;

                // Comma-separated lists of object kinds for the same three types as GetFullName;
                // other components defer to base.
                if (Obj is TOraTable)
                    result = "Table,View";
                else
                if (Obj is TOraStoredProc)
                    result = "Procedure,Function,Trigger";
                else
                if (Obj is TOraPackage)
                    result = "Package";
                else

                    result = base.GetObjectType(Obj);
                return result;
            }

            public override void SetDBToolsDownloadParams(bool VerbCheck)
            {
                string Param1, Param2;

                // VerbCheck decides where the marker goes. When true, the suffix is appended to
                // both question texts and the argument after the executable name is empty. When
                // false, the texts are left as they are and the marker text fills that argument.
                if (VerbCheck)
                {
                    Param1 = "_Verb";
                    Param2 = "";
                }
                else
                {
                    Param1 = "";
                    Param2 = "CheckForOraDevTools atom";
                }

                // Each text is the value returned for a key of the OraDesignUtils unit type; the
                // remaining arguments are fixed strings for the settings path, names and download
                // target.
                JallaRel.Dac.Design.Units.Download.SetToolsCheckingParams(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevToolsDownloadCaption"),
                                                Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevToolsName"),
                                                Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sOdacVersion"),
                                                Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevAskIncompatible") + Param1, Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevAskNoAddin") + Param1, "Software\\JallaRel\\Odac", "Odac", "OraDeveloper",
                                                "www.tools-vendor.example/oradevtools", "oradevbds4dac.exe", Param2, "");
            }

            virtual public Object __n44d8890f883820620ec58307()
            {
                // Returns a new TOraDesignUtilsAlias on every call, unlike ch, which the static
                // constructor creates once.
                Object result = new TOraDesignUtilsAlias();
                return result;
            }
        }
    }
}
