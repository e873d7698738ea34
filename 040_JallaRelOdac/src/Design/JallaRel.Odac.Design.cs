/*
 * Supplies the Oracle-specific answers to the shared design-time utility questions. For component
 * questions it tests the object against a fixed chain of Oracle component classes and hands the
 * object either to that class's helper or to its Session property; anything that matches none of
 * them goes to the base implementation. It also creates one database-tools service on first demand
 * and keeps it, with its version and check flag, in static fields of the OraDesignUtils unit,
 * which every later caller shares. On that service it registers parameter type mappings once, and
 * it pushes a session's connection values to it in a fixed positional order that matches the
 * connection template given at creation. It also chooses the download and compatibility prompt
 * texts from the service version.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Reflection;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Design;

[assembly: AssemblyVersion("6.50.0.5037")]
namespace JallaRel.Odac.Design {
    /// <summary>
    /// Outer alias class with no members of its own here; all Oracle-specific behaviour lives in
    /// its nested MetaClass, which the base design framework calls through overridden virtual
    /// methods.
    /// </summary>
    [TUnitNameAttribute("JallaRel.Odac.Design.OraDesignUtils")]
    public class TOraDesignUtilsAlias : JallaRel.Dac.Design.TDADesignUtilsAlias {
        
        /// <summary>
        /// Class-level helper: one instance, kept in the inherited field ci, answers every query,
        /// and this same instance is passed to the tools service when that service is created.
        /// </summary>
        [ComVisible(false)]
        [CLSCompliant(false)]
        public class MetaClass : JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f {
            
            /// <summary>
            /// Builds the single ci instance first, then forces the outer class's static
            /// constructor to run, so both class initialisers have run before ci is used.
            /// </summary>
            static MetaClass() {
                ci = new TOraDesignUtilsAlias.MetaClass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraDesignUtilsAlias).TypeHandle);
            }
            
            /// <summary>
            /// Links this metaclass to the outer type through FInstanceTypeHandle and sets
            /// FClassParent to the base metaclass's __nb235c1e93c71e7796b98d39c value, forming the
            /// parent chain that the base framework walks.
            /// </summary>
            public MetaClass() {
                FInstanceTypeHandle = typeof(TOraDesignUtilsAlias).TypeHandle;
                FClassParent = JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Returns the fixed product name "ODAC", which SetDBToolsDownloadParams also passes as
            /// the product argument when it selects the incompatible-product prompt.
            /// </summary>
            public override string GetProjectName() {
                string Result = null;
                Result = "ODAC";
                return Result;
            }
            
            /// <summary>
            /// Reads the design-create flag by finding the first class in the chain that Obj
            /// belongs to and asking that class's helper; because the tests use "as", subclasses
            /// match too, and only the first matching branch runs.
            /// </summary>
            public override bool GetDesignCreate(System.ComponentModel.Component Obj) {
                bool Result = false;
                // A null Obj is reported through the assertion routine with a fixed message; if
                // that routine returns, null matches none of the type tests and reaches
                // base.GetDesignCreate.
                if ((Obj == null)) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 113);
                }
                // Each helper call takes the helper's own metaclass instance, read from its
                // __nb235c1e93c71e7796b98d39c field, as the first argument and the typed component
                // as the second.
                if ((Obj as TOraErrorHandler) != null) {
                    Result = TOraErrorHandlerUtils.GetDesignCreate(TOraErrorHandlerUtils.__nba36147874d976998cac9058.__nb235c1e93c71e7796b98d39c, Obj as TOraErrorHandler);
                }
                else {
                    if ((Obj as TOraAlerter) != null) {
                        Result = TOraAlerterUtils.GetDesignCreate(TOraAlerterUtils.__n607d090fb13702f10bb47e9e.__nb235c1e93c71e7796b98d39c, Obj as TOraAlerter);
                    }
                    else {
                        if ((Obj as TCustomOraPackage) != null) {
                            Result = TOraPackageUtils.GetDesignCreate(TOraPackageUtils.__n93392b14d945b94d960db699.__nb235c1e93c71e7796b98d39c, Obj as TCustomOraPackage);
                        }
                        else {
                            if ((Obj as TOraQueue) != null) {
                                // Queues, queue tables and queue admins all go to TOraAQUtils, and
                                // the overload used depends on the component's static type.
                                Result = TOraAQUtils.GetDesignCreate(TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as TOraQueue);
                            }
                            else {
                                if ((Obj as TOraQueueTable) != null) {
                                    Result = TOraAQUtils.GetDesignCreate(TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as TOraQueueTable);
                                }
                                else {
                                    if ((Obj as TOraQueueAdmin) != null) {
                                        Result = TOraAQUtils.GetDesignCreate(TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as TOraQueueAdmin);
                                    }
                                    else {
                                        if ((Obj as TOraTrace) != null) {
                                            Result = TOraUtils.GetDesignCreate(TOraUtils.__n8ad6939661e3a87fe57797dc.__nb235c1e93c71e7796b98d39c, Obj as TOraTrace);
                                        }
                                        else {
                                            // No Oracle-specific class matched, so the generic
                                            // data-access handling applies.
                                            Result = base.GetDesignCreate(Obj);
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
            /// Mirror of GetDesignCreate with the same type order and the same helpers, so a flag
            /// written for a component is read back through the same helper.
            /// </summary>
            public override void SetDesignCreate(System.ComponentModel.Component Obj, bool Value) {
                if ((Obj == null)) {
                    // Same null-Obj assertion as the getter; a null that gets past it falls
                    // through to base.SetDesignCreate.
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 142);
                }
                if ((Obj as TOraErrorHandler) != null) {
                    TOraErrorHandlerUtils.SetDesignCreate(TOraErrorHandlerUtils.__nba36147874d976998cac9058.__nb235c1e93c71e7796b98d39c, Obj as TOraErrorHandler, Value);
                }
                else {
                    if ((Obj as TOraAlerter) != null) {
                        TOraAlerterUtils.SetDesignCreate(TOraAlerterUtils.__n607d090fb13702f10bb47e9e.__nb235c1e93c71e7796b98d39c, Obj as TOraAlerter, Value);
                    }
                    else {
                        if ((Obj as TCustomOraPackage) != null) {
                            TOraPackageUtils.SetDesignCreate(TOraPackageUtils.__n93392b14d945b94d960db699.__nb235c1e93c71e7796b98d39c, Obj as TCustomOraPackage, Value);
                        }
                        else {
                            if ((Obj as TOraQueue) != null) {
                                TOraAQUtils.SetDesignCreate(TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as TOraQueue, Value);
                            }
                            else {
                                if ((Obj as TOraQueueTable) != null) {
                                    TOraAQUtils.SetDesignCreate(TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as TOraQueueTable, Value);
                                }
                                else {
                                    if ((Obj as TOraQueueAdmin) != null) {
                                        TOraAQUtils.SetDesignCreate(TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as TOraQueueAdmin, Value);
                                    }
                                    else {
                                        if ((Obj as TOraTrace) != null) {
                                            TOraUtils.SetDesignCreate(TOraUtils.__n8ad6939661e3a87fe57797dc.__nb235c1e93c71e7796b98d39c, Obj as TOraTrace, Value);
                                        }
                                        else {
                                            // Fallback for components outside the seven Oracle
                                            // classes.
                                            base.SetDesignCreate(Obj, Value);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            /// <summary>
            /// Returns a new TOraConnectionList on every call; nothing is cached here.
            /// </summary>
            public override object GetConnectionList() {
                object Result = null;
                Result = new TOraConnectionList();
                return Result;
            }
            
            /// <summary>
            /// Adds to the base answer and never removes from it: the result is true if the base
            /// says so or if Obj is any of the seven Oracle classes that carry a Session, so a
            /// TOraQueue reports true even when the base returns false.
            /// </summary>
            public override bool HasConnection(System.ComponentModel.Component Obj) {
                bool Result = false;
                Result = base.HasConnection(Obj);
                Result |= (((Obj as TOraAlerter) != null) || ((Obj as TOraErrorHandler) != null) || ((Obj as TCustomOraPackage) != null) || ((Obj as TOraQueue) != null) || ((Obj as TOraQueueTable) != null) || ((Obj as TOraQueueAdmin) != null) || ((Obj as TOraTrace) != null));
                return Result;
            }
            
            /// <summary>
            /// Returns the Session of the first matching Oracle class, typed as the common
            /// connection base class; other objects are resolved by the base class.
            /// </summary>
            public override JallaRel.Dac.TCustomDAConnection GetConnection(System.ComponentModel.Component Obj) {
                JallaRel.Dac.TCustomDAConnection Result = default(JallaRel.Dac.TCustomDAConnection);
                // A null Obj is reported through the assertion routine; if it returns, the null
                // goes through to base.GetConnection.
                if ((Obj == null)) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 187);
                }
                if ((Obj as TOraErrorHandler) != null) {
                    Result = (Obj as TOraErrorHandler).Session;
                }
                else {
                    if ((Obj as TOraAlerter) != null) {
                        Result = (Obj as TOraAlerter).Session;
                    }
                    else {
                        if ((Obj as TCustomOraPackage) != null) {
                            Result = (Obj as TCustomOraPackage).Session;
                        }
                        else {
                            if ((Obj as TOraQueue) != null) {
                                Result = (Obj as TOraQueue).Session;
                            }
                            else {
                                if ((Obj as TOraQueueTable) != null) {
                                    Result = (Obj as TOraQueueTable).Session;
                                }
                                else {
                                    if ((Obj as TOraQueueAdmin) != null) {
                                        Result = (Obj as TOraQueueAdmin).Session;
                                    }
                                    else {
                                        if ((Obj as TOraTrace) != null) {
                                            Result = (Obj as TOraTrace).Session;
                                        }
                                        else {
                                            Result = base.GetConnection(Obj);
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
            /// Writes Value into the Session property of the first matching Oracle class, using the
            /// same type order as GetConnection so that a value written is the value read back.
            /// </summary>
            public override void SetConnection(System.ComponentModel.Component Obj, JallaRel.Dac.TCustomDAConnection Value) {
                if ((Obj == null)) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 216);
                }
                // Value must be null or a TOraSession; a null Value passes this check and assigns
                // null to Session.
                if (((Value != null) && ((Value as TOraSession) == null))) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 218);
                }
                // The "as TOraSession" cast in each branch yields null for any other connection
                // type, so a non-Oracle connection that gets past the assertion is stored as null.
                if ((Obj as TOraErrorHandler) != null) {
                    (Obj as TOraErrorHandler).Session = Value as TOraSession;
                }
                else {
                    if ((Obj as TOraAlerter) != null) {
                        (Obj as TOraAlerter).Session = Value as TOraSession;
                    }
                    else {
                        if ((Obj as TCustomOraPackage) != null) {
                            (Obj as TCustomOraPackage).Session = Value as TOraSession;
                        }
                        else {
                            if ((Obj as TOraQueue) != null) {
                                (Obj as TOraQueue).Session = Value as TOraSession;
                            }
                            else {
                                if ((Obj as TOraQueueTable) != null) {
                                    (Obj as TOraQueueTable).Session = Value as TOraSession;
                                }
                                else {
                                    if ((Obj as TOraQueueAdmin) != null) {
                                        (Obj as TOraQueueAdmin).Session = Value as TOraSession;
                                    }
                                    else {
                                        if ((Obj as TOraTrace) != null) {
                                            (Obj as TOraTrace).Session = Value as TOraSession;
                                        }
                                        else {
                                            // Objects outside the Oracle classes are handed to the
                                            // base setter unchanged.
                                            base.SetConnection(Obj, Value);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            /// <summary>
            /// Only packages use their helper to find the connection actually in use; every other
            /// object, including alerters and queues, is resolved by the base class.
            /// </summary>
            public override JallaRel.Dac.TCustomDAConnection UsedConnection(System.ComponentModel.Component Obj) {
                JallaRel.Dac.TCustomDAConnection Result = default(JallaRel.Dac.TCustomDAConnection);
                if ((Obj as TCustomOraPackage) != null) {
                    Result = TOraPackageUtils.UsedConnection(TOraPackageUtils.__n93392b14d945b94d960db699.__nb235c1e93c71e7796b98d39c, Obj as TCustomOraPackage);
                }
                else {
                    Result = base.UsedConnection(Obj);
                }
                return Result;
            }
            
            /// <summary>
            /// Returns the shared tools service, creating it at most once: a later call retries
            /// only while OracleService is still null and OracleServiceFault is false. The result
            /// can be null when creation did not produce a service.
            /// </summary>
            public override object DBToolsService() {
                object Result = null;
                if (((JallaRel.Odac.Design.Units.OraDesignUtils.OracleService == null) && !JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceFault)) {
                    // The fault flag is raised before the creation call, so if creation throws,
                    // the flag stays true and later calls skip creation and return null instead of
                    // trying again.
                    JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceFault = true;
                    // Passes the tools service class, this metaclass as ci, the CLSID list, the
                    // name "Oracle", a connection template with nine keys and Port 1521, and a
                    // fixed key string; the version and need-to-check results land directly in the
                    // unit's static fields through the out parameters.
                    JallaRel.Odac.Design.Units.OraDesignUtils.OracleService = JallaRel.Dac.Design.Units.DBToolsClient.DBTools.CreateDBToolsService((JallaRel.Dac.Design.TCustomDBToolsService.__n538e1a3c2335782052c7b2ad)JallaRel.Dac.Design.TDBToolsService.__n5fa64d30935e760136a7382b.__nb235c1e93c71e7796b98d39c, (JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f)ci, JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceCLSIDs, "Oracle", "Server=;User Id=;Password=;Sid=;Port=1521;Home=;Direct=False;Unicode=False;Connect Mode=Default", "Bds5\\{CF3D7701-0F82-41f6-A83E-A4E9A71BD3AB}", out JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceVersion, out JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceNeedToCheck);
                    // After creation the fault flag simply records whether a service came back, so
                    // a null result blocks later attempts the same way an exception does.
                    JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceFault = (JallaRel.Odac.Design.Units.OraDesignUtils.OracleService == null);
                    if (!JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceFault) {
                        TDBToolsService Service = (JallaRel.Odac.Design.Units.OraDesignUtils.OracleService as TDBToolsService);
                        // Registers pairs of a TFieldType value and a second integer code, once
                        // per process, only on the call that created the service. Some field types
                        // appear twice with different codes (1, 6, 15 and 31), and code 3 is
                        // reached from both field type 15 and field type 30.
                        Service.AddParamTypeMap((TFieldType)1, 28);
                        Service.AddParamTypeMap((TFieldType)1, 23);
                        Service.AddParamTypeMap((TFieldType)3, 11);
                        Service.AddParamTypeMap((TFieldType)6, 10);
                        Service.AddParamTypeMap((TFieldType)6, 9);
                        Service.AddParamTypeMap((TFieldType)107, 19);
                        Service.AddParamTypeMap((TFieldType)11, 8);
                        Service.AddParamTypeMap((TFieldType)23, 5);
                        Service.AddParamTypeMap((TFieldType)24, 18);
                        Service.AddParamTypeMap((TFieldType)38, 16);
                        Service.AddParamTypeMap((TFieldType)16, 14);
                        Service.AddParamTypeMap((TFieldType)15, 3);
                        Service.AddParamTypeMap((TFieldType)15, 15);
                        Service.AddParamTypeMap((TFieldType)31, 6);
                        Service.AddParamTypeMap((TFieldType)31, 17);
                        Service.AddParamTypeMap((TFieldType)30, 3);
                        Service.AddParamTypeMap((TFieldType)22, 7);
                        Service.AddParamTypeMap((TFieldType)26, 20);
                        Service.AddParamTypeMap((TFieldType)108, 29);
                        Service.AddParamTypeMap((TFieldType)28, 21);
                        Service.AddParamTypeMap((TFieldType)27, 1);
                        Service.AddParamTypeMap((TFieldType)29, 24);
                        Service.AddParamTypeMap((TFieldType)100, 2);
                        Service.AddParamTypeMap((TFieldType)5, 4);
                        Service.AddParamTypeMap((TFieldType)36, 25);
                        Service.AddParamTypeMap((TFieldType)105, 27);
                        Service.AddParamTypeMap((TFieldType)106, 26);
                        Service.AddParamTypeMap((TFieldType)103, 13);
                        Service.AddParamTypeMap((TFieldType)104, 12);
                        Service.AddParamTypeMap((TFieldType)13, 22);
                    }
                }
                Result = JallaRel.Odac.Design.Units.OraDesignUtils.OracleService;
                return Result;
            }
            
            /// <summary>
            /// Calls DBToolsAvailable, then returns the need-to-check value that
            /// CreateDBToolsService wrote through its out parameter.
            /// </summary>
            public override JallaRel.Dac.Design.TNeedToCheckDbTools NeedToCheckDbTools() {
                JallaRel.Dac.Design.TNeedToCheckDbTools Result = default(JallaRel.Dac.Design.TNeedToCheckDbTools);
                // This call comes before the read of the static field; DBToolsService is the
                // method that fills that field.
                this.DBToolsAvailable();
                Result = JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceNeedToCheck;
                return Result;
            }
            
            /// <summary>
            /// Same pattern as NeedToCheckDbTools, returning the stored version;
            /// SetDBToolsDownloadParams compares this value with 0 and with a threshold.
            /// </summary>
            public override long GetDBToolsServiceVersion() {
                long Result = 0;
                this.DBToolsAvailable();
                Result = JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceVersion;
                return Result;
            }
            
            /// <summary>
            /// Returns a fixed caption for the tools menu entry.
            /// </summary>
            public override string GetDBToolsMenuCaption() {
                string Result = null;
                Result = "Devart OraDeveloper Tools";
                return Result;
            }
            
            /// <summary>
            /// Builds the object name the tools service receives. Tables use GetTableName, packages
            /// return PackageName as it is, and stored procedures return the trimmed name with an
            /// overload suffix.
            /// </summary>
            public override string GetFullName(System.ComponentModel.Component Obj) {
                string Result = null;
                // TOraTable is tested first, so a table never reaches the stored-procedure or
                // package branches.
                if ((Obj as TOraTable) != null) {
                    Result = this.GetTableName(Obj as JallaRel.Dac.TCustomDADataSet);
                }
                else {
                    if ((Obj as TOraStoredProc) != null) {
                        // For example, StoredProcName " GET_EMP " with Overload 2 gives
                        // "GET_EMP:2"; with Overload 0 it gives "GET_EMP"; a blank name stays
                        // empty and gets no suffix.
                        Result = Borland.Vcl.Units.SysUtils.Trim((Obj as TOraStoredProc).StoredProcName);
                        if ((!string.IsNullOrEmpty(Result) && ((Obj as TOraStoredProc).Overload > 0))) {
                            Result += (":" + Borland.Vcl.Units.SysUtils.IntToStr((Obj as TOraStoredProc).Overload));
                        }
                    }
                    else {
                        if ((Obj as TCustomOraPackage) != null) {
                            Result = (Obj as TCustomOraPackage).PackageName;
                        }
                        else {
                            Result = base.GetFullName(Obj);
                        }
                    }
                }
                return Result;
            }
            
            /// <summary>
            /// Returns a comma-separated list of the object kinds that apply to the component, in
            /// the same type order as GetFullName; other components get the base answer.
            /// </summary>
            public override string GetObjectType(System.ComponentModel.Component Obj) {
                string Result = null;
                if ((Obj as TOraTable) != null) {
                    Result = "Table,View";
                }
                else {
                    if ((Obj as TOraStoredProc) != null) {
                        Result = "Procedure,Function";
                    }
                    else {
                        if ((Obj as TCustomOraPackage) != null) {
                            Result = "Package";
                        }
                        else {
                            Result = base.GetObjectType(Obj);
                        }
                    }
                }
                return Result;
            }
            
            /// <summary>
            /// True only for TOraStoredProc, without consulting the base class; packages and every
            /// other component return false.
            /// </summary>
            public override bool IsStoredProc(System.ComponentModel.Component Obj) {
                bool Result = false;
                Result = ((Obj as TOraStoredProc) != null);
                return Result;
            }
            
            /// <summary>
            /// Sends the session's connection values to the shared service as positional
            /// parameters. The service must already exist, which the assertion checks; a null
            /// Connection sends nothing.
            /// </summary>
            public override void GetDBToolsConnectionList(JallaRel.Dac.TCustomDAConnection Connection) {
                if ((JallaRel.Odac.Design.Units.OraDesignUtils.OracleService == null)) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 478);
                }
                TDBToolsService Service = (JallaRel.Odac.Design.Units.OraDesignUtils.OracleService as TDBToolsService);
                // Server, user name and password always take the first three slots, and only the
                // password is sent with the ciPassword flag.
                if ((Connection != null)) {
                    TOraSession Session = (Connection as TOraSession);
                    string TNS = Session.Server;
                    string Host = "";
                    string SID = "";
                    Service.PutConnectionParam(TNS, default(JallaRel.Dac.Design.TCompareFlag));
                    Service.PutConnectionParam(Session.Username, default(JallaRel.Dac.Design.TCompareFlag));
                    Service.PutConnectionParam(Session.Password, JallaRel.Dac.Design.TCompareFlag.ciPassword);
                    // Both branches fill exactly three slots before Direct. Direct mode puts the
                    // two local Host and SID values and skips one slot; otherwise two slots are
                    // skipped and HomeName is put. Either way the total comes to nine, the same
                    // count as the keys in the creation template.
                    if (Session.Options.Direct) {
                        Service.PutConnectionParam(Host, default(JallaRel.Dac.Design.TCompareFlag));
                        Service.PutConnectionParam(SID, default(JallaRel.Dac.Design.TCompareFlag));
                        Service.SkipConnectionParams(1);
                    }
                    else {
                        Service.SkipConnectionParams(2);
                        Service.PutConnectionParam(Session.HomeName, default(JallaRel.Dac.Design.TCompareFlag));
                    }
                    // BoolToStr with true as its second argument gives the word form of the flag
                    // rather than a numeric string, for both Direct and UseUnicode.
                    Service.PutConnectionParam(Borland.Vcl.Units.SysUtils.BoolToStr(Session.Options.Direct, true), default(JallaRel.Dac.Design.TCompareFlag));
                    Service.PutConnectionParam(Borland.Vcl.Units.SysUtils.BoolToStr(Session.Options.UseUnicode, true), default(JallaRel.Dac.Design.TCompareFlag));
                    // Turns the connect mode into the text form used by the template; a mode other
                    // than these three puts nothing into the last slot.
                    switch (Session.ConnectMode) {
                        case TConnectMode.cmNormal:
                            Service.PutConnectionParam("Default", default(JallaRel.Dac.Design.TCompareFlag));
                            break;
                        case TConnectMode.cmSYSOPER:
                            Service.PutConnectionParam("SysOper", default(JallaRel.Dac.Design.TCompareFlag));
                            break;
                        case TConnectMode.cmSYSDBA:
                            Service.PutConnectionParam("SysDba", default(JallaRel.Dac.Design.TCompareFlag));
                            break;
                    }
                }
            }
            
            /// <summary>
            /// Odac is true only when Incompatible is set and the service version is either 0 or
            /// above 562949953421312; when Incompatible is false it stays false whatever the
            /// version. The version getter runs a second time only if the first result is not 0.
            /// </summary>
            public override void SetDBToolsDownloadParams(bool VerbCheck, bool Incompatible) {
                bool Odac = (Incompatible && ((this.GetDBToolsServiceVersion() == 0) || (this.GetDBToolsServiceVersion() > 562949953421312)));
                string Verb;
                string ToolsAtom;
                // VerbCheck appends "_Verb" to the message keys and leaves the atom empty.
                // Otherwise the atom is picked by Odac: for example, VerbCheck false, Incompatible
                // true and version 0 give an empty Verb and "CheckForOdac atom".
                if (VerbCheck) {
                    Verb = "_Verb";
                    ToolsAtom = "";
                }
                else {
                    Verb = "";
                    if (Odac) {
                        ToolsAtom = "CheckForOdac atom";
                    }
                    else {
                        ToolsAtom = "CheckForOraDevTools atom";
                    }
                }
                // Every text is obtained by passing the OraDesignUtils unit type and a key string
                // to __n1ed976cf218efd4876055e6d. The Odac branch passes GetProjectName as the
                // second argument and the incompatible-product text for both message slots, while
                // the other branch uses separate incompatible and no-add-in texts plus an edition
                // name.
                if (Odac) {
                    JallaRel.Dac.Design.Units.Download.SetToolsCheckingParams(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevToolsDownloadCaption"), this.GetProjectName(), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevToolsName"), (Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sProductAskIncompatible") + Verb), (Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sProductAskIncompatible") + Verb), "Software\\JallaRel\\Odac", "Odac", "OraDeveloper", "www.devart.com/odac", "odac11.exe", ToolsAtom, "");
                }
                else {
                    JallaRel.Dac.Design.Units.Download.SetToolsCheckingParams(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevToolsDownloadCaption"), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevToolsName"), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sOdacVersion"), (Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevAskIncompatible") + Verb), (Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevAskNoAddin") + Verb), "Software\\JallaRel\\Odac", "Odac", "OraDeveloper", "www.devart.com/oradevtools", "oradevbds5dac.exe", ToolsAtom, "ODAC Developer Edition");
                }
            }
            
            /// <summary>
            /// Returns a new outer-class instance on every call, unlike ci, which is created once
            /// in the static constructor.
            /// </summary>
            public virtual object CreateInstance() {
                object Result = null;
                Result = new TOraDesignUtilsAlias();
                return Result;
            }
        }
    }
}
