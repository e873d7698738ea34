/*
 * Design-time support for MySQL components. The design-utilities metaclass answers designer
 * questions about connections, design-create flags, object names and object kinds. It checks the
 * component's runtime type against a few component classes and passes anything else to its parent
 * metaclass. It also creates and caches a database-tools service on first use, registers
 * field-type codes on it, and feeds it a connection's settings in a fixed slot order.
 * GetDBToolsConnectionList needs that service to exist already. The other metaclasses only link
 * their instance type to a parent metaclass and build frames, property editors or a component
 * editor on request.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Vcl.Design;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using static JallaRel.Dac.Design.Units.DBToolsClient;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using static JallaRel.Dac.Design.Units.Download;
using static JallaRel.MyDac.Design.Units.MyDesignUtils;

namespace JallaRel.MyDac.Design
{
	[TUnitName("JallaRel.MyDac.Design.MyDesignUtils")]
	public partial class TMyDesignUtilsAlias : TDADesignUtilsAlias
	{
		/// <summary>
		/// Each query override tests Obj against TMyBackup, TMyDump, TMyBuilder and
		/// TMyServerControl in that order, and the first match wins; other components go to the
		/// parent metaclass's method.
		/// </summary>
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class MetaClass : TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f
		{
			#region Constructor

			public MetaClass()
			{
				// Links this metaclass to the TMyDesignUtilsAlias type and to its parent
				// metaclass, which the base overrides below delegate to.
				FInstanceTypeHandle = typeof(TMyDesignUtilsAlias).TypeHandle;
				FClassParent = TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f.__nb235c1e93c71e7796b98d39c;
			}

			#endregion End of constructor

			#region Methods

			public override string GetProjectName()
			{
				// SetDBToolsDownloadParams also passes this name as the product name in its MyDac
				// branch.
				return "MyDAC";
			}

			public override object GetConnectionList()
			{
				// A new list object is created on every call; nothing is cached.
				return new TMyConnectionList();
			}

			public override bool GetDesignCreate(Component Obj)
			{
				{
					// A null Obj calls the routine with an "Assertion failure" message. If that
					// routine returns, null matches none of the `is` tests below and ends up in
					// base.GetDesignCreate.
					if (Obj == null) { Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesignUtils.pas", 255); }
				}
				bool Result;
				// Each helper gets its own metaclass reference plus the component cast to its
				// exact type, so a TMyDump is handled by the generic dump helper and not by a
				// MySQL-specific one.
				if (Obj is TMyBackup)
					Result = TMyBackupUtils.GetDesignCreate(TMyBackupUtils.MetaTMyBackupUtils.__nb235c1e93c71e7796b98d39c, Obj as TMyBackup);
				else
				if (Obj is TMyDump)
					Result = TDADumpUtils.GetDesignCreate(TDADumpUtils.__n5188e62e245782e4c6775b44.__nb235c1e93c71e7796b98d39c, Obj as TMyDump);
				else
				if (Obj is TMyBuilder)
					Result = TMyBuilderUtils.GetDesignCreate(TMyBuilderUtils.__na4010cf50c96a6494a164b6c.__nb235c1e93c71e7796b98d39c, Obj as TMyBuilder);
				else
				if (Obj is TMyServerControl)
					Result = TMyServerControlUtils.GetDesignCreate(TMyServerControlUtils.__nde3847c0f6ebf175154238a1.__nb235c1e93c71e7796b98d39c, Obj as TMyServerControl);
				else
					Result = base.GetDesignCreate(Obj);
				return Result;
			}

			/// <summary>
			/// Uses the same type order and the same helpers as GetDesignCreate, so the flag is
			/// written through the helper that later reads it.
			/// </summary>
			public override void SetDesignCreate(Component Obj, bool Value)
			{
				{
					if (Obj == null) { Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesignUtils.pas", 277); }
				}
				if (Obj is TMyBackup)
					TMyBackupUtils.SetDesignCreate(TMyBackupUtils.MetaTMyBackupUtils.__nb235c1e93c71e7796b98d39c, Obj as TMyBackup, Value);
				else
				if (Obj is TMyDump)
					TDADumpUtils.SetDesignCreate(TDADumpUtils.__n5188e62e245782e4c6775b44.__nb235c1e93c71e7796b98d39c, Obj as TMyDump, Value);
				else
				if (Obj is TMyBuilder)
					TMyBuilderUtils.SetDesignCreate(TMyBuilderUtils.__na4010cf50c96a6494a164b6c.__nb235c1e93c71e7796b98d39c, Obj as TMyBuilder, Value);
				else
				if (Obj is TMyServerControl)
					TMyServerControlUtils.SetDesignCreate(TMyServerControlUtils.__nde3847c0f6ebf175154238a1.__nb235c1e93c71e7796b98d39c, Obj as TMyServerControl, Value);
				else
					base.SetDesignCreate(Obj, Value);
			}

			/// <summary>
			/// There is no null assertion here; a null Obj fails every test and reaches
			/// base.HasConnection. The four listed types report true even if their Connection
			/// property is unassigned.
			/// </summary>
			public override bool HasConnection(Component Obj)
			{
				bool Result;
				if (Obj is TMyBackup)
					Result = true;
				else
				if (Obj is TMyDump)
					Result = true;
				else
				if (Obj is TMyBuilder)
					Result = true;
				else
				if (Obj is TMyServerControl)
					Result = true;
				else
					Result = base.HasConnection(Obj);
				return Result;
			}

			public override TCustomDAConnection GetConnection(Component Obj)
			{
				{
					if (Obj == null) { Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesignUtils.pas", 153); }
				}
				TCustomDAConnection Result;
				// Each branch returns the component's own Connection property. An unassigned one
				// comes back as null rather than falling back to base.
				if (Obj is TMyBackup)
					Result = (Obj as TMyBackup).Connection;
				else
				if (Obj is TMyDump)
					Result = (Obj as TMyDump).Connection;
				else
				if (Obj is TMyBuilder)
					Result = (Obj as TMyBuilder).Connection;
				else
				if (Obj is TMyServerControl)
					Result = (Obj as TMyServerControl).Connection;
				else
					Result = base.GetConnection(Obj);
				return Result;
			}

			public override void SetConnection(Component Obj, TCustomDAConnection Value)
			{
				{
					if (Obj == null) { Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesignUtils.pas", 175); }
				}
				// The explicit casts throw InvalidCastException when Value has the wrong type, and
				// a null Value passes through and clears the property. TMyBuilder needs a
				// TMyConnection; the other three accept any TCustomMyConnection.
				if (Obj is TMyBackup)
					(Obj as TMyBackup).Connection = (TCustomMyConnection)Value;
				else
				if (Obj is TMyDump)
					(Obj as TMyDump).Connection = (TCustomMyConnection)Value;
				else
				if (Obj is TMyBuilder)
					(Obj as TMyBuilder).Connection = (TMyConnection)Value;
				else
				if (Obj is TMyServerControl)
					(Obj as TMyServerControl).Connection = (TCustomMyConnection)Value;
				else
					base.SetConnection(Obj, Value);
			}

			/// <summary>
			/// Makes at most one creation attempt. After a success the cached service is returned;
			/// after a failure the fault flag stops any further attempt, because the outer test
			/// needs both a null service and no fault.
			/// </summary>
			public override object DBToolsService()
			{
				if ((MySqlService == null) && (!MySqlServiceFault))
				{
					// The fault flag is raised before the call, so if CreateDBToolsService throws,
					// the flag stays set and later calls do not retry.
					MySqlServiceFault = true;
					// The key order of the template connection string sets the slot order that
					// GetDBToolsConnectionList fills. The out arguments supply the version and
					// check flag that the next two methods return.
					MySqlService = DBTools.CreateDBToolsService(TMyDBToolsServiceClass.Instance, this, MySqlServiceCLSIDs, "MySql", "Host=;User Id=;Password=;Database=;Port=3306;SSL CA Cert=;SSL Cert=;SSL Key=;SSL Cipher List=;Embedded=False;Server Parameters=;Direct=True;Unicode=False;", "Bds5\\{59F90733-4D68-4fdf-82A7-F0FCBF5460AA}", out MySqlServiceVersion, out MySqlServiceNeedToCheck);
					// After the call the flag only records whether a service came back. A null
					// result leaves it true.
					MySqlServiceFault = MySqlService == null;
					if (!MySqlServiceFault)
					{
						// The mappings are registered only once, right after a successful
						// creation. Some field types get two codes. Some codes are shared: 17 by
						// ftLargeint and ftBoolean, 9 by ftInteger and ftWord, 11 by ftMemo and
						// ftVarBytes, and 15 by ftString and ftWideString.
						TCustomDBToolsService s = MySqlService as TCustomDBToolsService;
						s.AddParamTypeMap(TFieldType.ftString, 15);
						s.AddParamTypeMap(TFieldType.ftWideString, 15);
						s.AddParamTypeMap(TFieldType.ftBlob, 2);
						s.AddParamTypeMap(TFieldType.ftMemo, 11);
						s.AddParamTypeMap(TFieldType.ftVarBytes, 11);
						s.AddParamTypeMap(TFieldType.ftDate, 4);
						s.AddParamTypeMap(TFieldType.ftDateTime, 5);
						s.AddParamTypeMap(TFieldType.ftDateTime, 13);
						s.AddParamTypeMap(TFieldType.ftTime, 12);
						s.AddParamTypeMap(TFieldType.ftFixedChar, 3);
						s.AddParamTypeMap(TFieldType.ftFloat, 8);
						s.AddParamTypeMap(TFieldType.ftFloat, 7);
						s.AddParamTypeMap(TFieldType.ftBCD, 6);
						s.AddParamTypeMap(TFieldType.ftInteger, 9);
						s.AddParamTypeMap(TFieldType.ftInteger, 16);
						s.AddParamTypeMap(TFieldType.ftWord, 9);
						s.AddParamTypeMap(TFieldType.ftLargeint, 1);
						s.AddParamTypeMap(TFieldType.ftLargeint, 17);
						s.AddParamTypeMap(TFieldType.ftBoolean, 17);
						s.AddParamTypeMap(TFieldType.ftSmallint, 10);
						s.AddParamTypeMap(TFieldType.ftSmallint, 14);
					}
				}
				// Returns null when creation failed, so callers have to cope with a missing
				// service.
				return MySqlService;
			}

			public override TNeedToCheckDbTools NeedToCheckDbTools()
			{
				// DBToolsAvailable is called before the stored value is read. In this class, that
				// value is written only as an out argument of CreateDBToolsService.
				TDADesignUtilsAlias.DBToolsAvailable(this);
				return MySqlServiceNeedToCheck;
			}

			public override long GetDBToolsServiceVersion()
			{
				// Follows the same pattern. SetDBToolsDownloadParams treats a returned 0 as a case
				// of its own.
				TDADesignUtilsAlias.DBToolsAvailable(this);
				return MySqlServiceVersion;
			}

			public override string GetDBToolsMenuCaption()
			{
				// This caption is a fixed string and is not passed to SetDBToolsDownloadParams.
				return "JallaRel MySQL Developer Tools";
			}

			public override string GetFullName(Component Obj)
			{
				string Result;
				// Both helpers receive Obj typed as TCustomDADataSet. Table components get a table
				// name, stored-procedure components a procedure name, and everything else goes to
				// base.
				if (Obj is TCustomMyTable)
					Result = GetTableName(Obj as TCustomDADataSet);
				else
				if (Obj is TCustomMyStoredProc)
					Result = GetStoredProcName(Obj as TCustomDADataSet);
				else
					Result = base.GetFullName(Obj);
				return Result;
			}

			public override string GetObjectType(Component Obj)
			{
				string Result;
				// Kinds come back as a comma-separated list, so one component kind covers two
				// object kinds, e.g. "Procedure,Function" for stored procedures.
				if (Obj is TCustomMyTable)
					Result = "Table,View";
				else
				if (Obj is TCustomMyStoredProc)
					Result = "Procedure,Function";
				else
					Result = base.GetObjectType(Obj);
				return Result;
			}

			public override bool IsStoredProc(Component Obj)
			{
				// This is a pure type test and never consults base.IsStoredProc.
				return (Obj is TCustomMyStoredProc);
			}

			public override void GetDBToolsConnectionList(TCustomDAConnection Connection)
			{
				{
					// Needs DBToolsService to have created the service first; a null service calls
					// the assertion routine.
					if (MySqlService == null) { Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesignUtils.pas", 435); }
				}
				TCustomDBToolsService conList = MySqlService as TCustomDBToolsService;
				// A null Connection writes no slots at all.
				if (Connection != null)
				{
					TCustomMyConnection connection = Connection as TCustomMyConnection;
					bool embedded;
					TMyConnection myConnection;
					// A TMyConnection takes its embedded state from its Embedded property. Any
					// other connection type is treated as embedded and has no TMyConnection
					// reference.
					if (Connection is TMyConnection)
					{
						myConnection = Connection as TMyConnection;
						embedded = myConnection.Embedded;
					}
					else
					{
						myConnection = null;
						embedded = true;
					}
					// Slots follow the template's key order: Host, User Id, Password, Database,
					// Port, four SSL keys, Embedded, Server Parameters, Direct, Unicode, thirteen
					// in all. Skips keep positions aligned. Embedded path: skip 1, put 3, skip 5,
					// then put or skip 1 for each of the last four slots, giving 13. Non-embedded
					// path also gives 13.
					if (embedded)
						conList.SkipConnectionParams(1);
					else
						conList.PutConnectionParam(myConnection.@Server, TCompareFlag.cfNormal);
					// The compare flag varies by slot: the user name is case-sensitive, the
					// password uses cfNone, and the other slots use cfNormal.
					conList.PutConnectionParam(connection.@Username, TCompareFlag.cfCaseSensitive);
					conList.PutConnectionParam(connection.@Password, TCompareFlag.cfNone);
					conList.PutConnectionParam(connection.@Database, TCompareFlag.cfNormal);
					if (embedded)
						conList.SkipConnectionParams(5);
					else
					{
						// The integer port is written as decimal text, e.g. 3306 becomes "3306".
						conList.PutConnectionParam(SysUtils.IntToStr(myConnection.@Port), TCompareFlag.cfNormal);
						conList.PutConnectionParam(myConnection.@SSLOptions.@CACert, TCompareFlag.cfNormal);
						conList.PutConnectionParam(myConnection.@SSLOptions.@Cert, TCompareFlag.cfNormal);
						conList.PutConnectionParam(myConnection.@SSLOptions.@Key, TCompareFlag.cfNormal);
						conList.PutConnectionParam(myConnection.@SSLOptions.@ChipherList, TCompareFlag.cfNormal);
					}
					// BoolToStr with true yields "True" or "False" rather than numeric text,
					// matching the template's Embedded=False form.
					conList.PutConnectionParam(SysUtils.BoolToStr(embedded, true), TCompareFlag.cfNormal);
					// Server Parameters slot. For a TMyEmbConnection, Params are joined with ";",
					// so ["a=1","b=2"] becomes "a=1;b=2". An empty list gives stmp = -1, the loop
					// is skipped, and an empty string is put.
					if (Connection is TMyEmbConnection)
					{
						string sParams = "";
						int stmp = (Connection as TMyEmbConnection).Params.Count - 1;
						int i = 0;
						if (stmp >= i)
						{
							do
							{
								// A separator goes before every entry except the first, so there
								// is no leading or trailing semicolon.
								if (i != 0)
									sParams += ";";
								sParams += (Connection as TMyEmbConnection).Params.get_Strings(i);
								i += 1;
							}
							while (i <= stmp);
						}
						conList.PutConnectionParam(sParams, TCompareFlag.cfNormal);
					}
					else
					if (myConnection.@Embedded)
						conList.PutConnectionParam("", TCompareFlag.cfNormal);
					else
						conList.SkipConnectionParams(1);
					// The Direct slot is filled only for a non-embedded TMyConnection; the
					// embedded path skips it to keep alignment.
					if (!embedded)
						conList.PutConnectionParam(SysUtils.BoolToStr(myConnection.@Options.@Direct, true), TCompareFlag.cfNormal);
					else
						conList.SkipConnectionParams(1);
					// The Unicode slot is filled on every path, read through the
					// TCustomMyConnection cast.
					conList.PutConnectionParam(SysUtils.BoolToStr(connection.@Options.@UseUnicode, true), TCompareFlag.cfNormal);
				}
			}

			public override void SetDBToolsDownloadParams(bool VerbCheck, bool Incompatible)
			{
				// If Incompatible is false, MyDac is false. If Incompatible is true and the
				// version is 0, MyDac is true. A nonzero version at or below the constant gives
				// false, and one above it gives true. Each version read goes through
				// GetDBToolsServiceVersion, which calls DBToolsAvailable.
				bool MyDac = (Incompatible && !((GetDBToolsServiceVersion() != 0) && (GetDBToolsServiceVersion() <= 562949953421312L)));
				string Suffix;
				string Param;
				// With VerbCheck, "_Verb" is appended to two looked-up texts and Param stays
				// empty. Otherwise there is no suffix, and Param depends on MyDac.
				if (VerbCheck)
				{
					Suffix = "_Verb";
					Param = "";
				}
				else
				{
					Suffix = "";
					if (MyDac)
						Param = "CheckForMyDac atom";
					else
						Param = "CheckForMySqlDevTools atom";
				}
				// The branches differ in argument list. The MyDac branch passes GetProjectName()
				// second and uses the sProductAskIncompatible text for both prompt arguments. The
				// other branch passes the tool name, version text, sDevAskIncompatible and
				// sDevAskNoAddin. The download target arguments also differ between the two
				// branches.
				if (MyDac)
					SetToolsCheckingParams(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Design.Units.MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevToolsDownloadCaption"), GetProjectName(), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Design.Units.MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevToolsName"), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Design.Units.MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sProductAskIncompatible") + Suffix, Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Design.Units.MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sProductAskIncompatible") + Suffix, @"Software\JallaRel\mydac", "Mydac", "MySQLDeveloper", "www.vendor.example/mydac", "mydac11.exe", Param, "");
				else
					SetToolsCheckingParams(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Design.Units.MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevToolsDownloadCaption"), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Design.Units.MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevToolsName"), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Design.Units.MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sMydacVersion"), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Design.Units.MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevAskIncompatible") + Suffix, Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Design.Units.MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevAskNoAddin") + Suffix, @"Software\JallaRel\mydac", "Mydac", "MySQLDeveloper", "www.vendor.example/mysqldevtools", "mysqldevbds5dac.exe", Param, "");
			}

			/// <summary>
			/// This method is declared virtual, not override, and builds a fresh
			/// TMyDesignUtilsAlias on every call.
			/// </summary>
			public virtual object CreateInstance()
			{
				return new TMyDesignUtilsAlias();
			}

			#endregion End of methods
		}
	}

	[TUnitName("JallaRel.MyDac.Design.MySPCallFrame")]
	public partial class TMySPCallFrame : TDASPCallFrame
	{
		/// <summary>
		/// Metaclass for the stored-procedure call frame. It records the frame type and parent
		/// metaclass and creates frames for a given owner.
		/// </summary>
		[ComVisible(false)]
		[CLSCompliant(false)]
		public class MetaClass : TDASPCallFrame.__n9abb57621a7a9a1c89975021
		{
			#region Constructor

			public MetaClass()
			{
				FInstanceTypeHandle = typeof(TMySPCallFrame).TypeHandle;
				// The parent metaclass link makes TDASPCallFrame's metaclass the ancestor of this
				// one.
				FClassParent = TDASPCallFrame.__n9abb57621a7a9a1c89975021.__nb235c1e93c71e7796b98d39c;
			}

			#endregion End of constructor

			#region Methods

			/// <summary>
			/// The owner is passed straight to the frame constructor, and a new frame is built on
			/// every call.
			/// </summary>
			public override object __n44d8890f883820620ec58307(Component AOwner)
			{
				return new TMySPCallFrame(AOwner);
			}
			#endregion End of methods
		}
	}

	[TUnitName("JallaRel.MyDac.Design.MyParamsFrame")]
	public partial class TMyParamsFrame : TDAParamsFrame
	{
		/// <summary>
		/// Same shape as the call-frame metaclass, here for the parameters frame.
		/// </summary>
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class MetaClass : TDAParamsFrame.__n6612461db8282018ef4e69bf
		{
			#region Constructor

			public MetaClass()
			{
				FInstanceTypeHandle = typeof(TMyParamsFrame).TypeHandle;
				FClassParent = TDAParamsFrame.__n6612461db8282018ef4e69bf.__nb235c1e93c71e7796b98d39c;
			}

			#endregion End of constructor

			#region Methods

			public override object __n44d8890f883820620ec58307(Component AOwner)
			{
				// Each call constructs a separate TMyParamsFrame owned by AOwner.
				return new TMyParamsFrame(AOwner);
			}
			#endregion End of methods
		}
	}

	[TUnitName("JallaRel.MyDac.Design.MyDesign")]
	public partial class TMyConnectionOptionsCharsetEditor : TStringProperty
	{
		/// <summary>
		/// The property-editor metaclasses from here on share one shape: a type and parent link
		/// plus a factory taking a designer and property count.
		/// </summary>
		[ComVisible(false)]
		[CLSCompliant(false)]
		public class MetaClass : TStringProperty.__n6641fd3fad43f804001c9f63
		{
			#region Constructor

			public MetaClass()
			{
				FInstanceTypeHandle = typeof(TMyConnectionOptionsCharsetEditor).TypeHandle;
				FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
			}

			#endregion End of constructor

			#region Methods

			public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
			{
				// The designer and property count are forwarded unchanged to the editor's
				// constructor.
				return new TMyConnectionOptionsCharsetEditor(ADesigner, APropCount);
			}
			#endregion End of methods
		}
	}

	[TUnitName("JallaRel.MyDac.Design.MyDesign")]
	public partial class TMyServerNamePropertyEditor : TStringProperty
	{
		/// <summary>
		/// Metaclass for the server-name string property editor; its parent is the TStringProperty
		/// metaclass.
		/// </summary>
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class MetaClass : TStringProperty.__n6641fd3fad43f804001c9f63
		{
			#region Constructor

			public MetaClass()
			{
				FInstanceTypeHandle = typeof(TMyServerNamePropertyEditor).TypeHandle;
				FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
			}

			#endregion End of constructor

			#region Methods

			public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
			{
				return new TMyServerNamePropertyEditor(ADesigner, APropCount);
			}
			#endregion End of methods
		}
	}

	[TUnitName("JallaRel.MyDac.Design.MyDesign")]
	public partial class TPemFileNameProperty : TStringProperty
	{
		/// <summary>
		/// Metaclass for the PEM file-name property editor, built the same way as the other string
		/// property editors.
		/// </summary>
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class MetaClass : TStringProperty.__n6641fd3fad43f804001c9f63
		{
			#region Constructor

			public MetaClass()
			{
				FInstanceTypeHandle = typeof(TPemFileNameProperty).TypeHandle;
				FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
			}

			#endregion End of constructor

			#region Methods

			public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
			{
				return new TPemFileNameProperty(ADesigner, APropCount);
			}
			#endregion End of methods
		}
	}

	[TUnitName("JallaRel.MyDac.Design.MyDesign")]
	public partial class TMyLoaderTableNameEditor : TStringProperty
	{
		/// <summary>
		/// Metaclass for the loader table-name editor; its factory returns a new editor on every
		/// call.
		/// </summary>
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class MetaClass : TStringProperty.__n6641fd3fad43f804001c9f63
		{
			#region Constructor

			public MetaClass()
			{
				FInstanceTypeHandle = typeof(TMyLoaderTableNameEditor).TypeHandle;
				FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
			}

			#endregion End of constructor

			#region Methods

			public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
			{
				return new TMyLoaderTableNameEditor(ADesigner, APropCount);
			}
			#endregion End of methods
		}
	}

	[TUnitName("JallaRel.MyDac.Design.MyDesign")]
	public partial class TMyTableNamesEditor : TStringProperty
	{
		/// <summary>
		/// Metaclass for the table-names editor, linked to the TStringProperty metaclass.
		/// </summary>
		[ComVisible(false)]
		[CLSCompliant(false)]
		public class MetaClass : TStringProperty.__n6641fd3fad43f804001c9f63
		{
			#region Constructor

			public MetaClass()
			{
				FInstanceTypeHandle = typeof(TMyTableNamesEditor).TypeHandle;
				FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
			}

			#endregion End of constructor

			#region Methods

			public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
			{
				return new TMyTableNamesEditor(ADesigner, APropCount);
			}
			#endregion End of methods
		}
	}

	[TUnitName("JallaRel.MyDac.Design.MyDesign")]
	public partial class TMyStoredProcNamesEditor : TStringProperty
	{
		/// <summary>
		/// Metaclass for the stored-procedure-names editor, following the same pattern.
		/// </summary>
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class MetaClass : TStringProperty.__n6641fd3fad43f804001c9f63
		{
			#region Constructor

			public MetaClass()
			{
				FInstanceTypeHandle = typeof(TMyStoredProcNamesEditor).TypeHandle;
				FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
			}

			#endregion End of constructor

			#region Methods

			public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
			{
				return new TMyStoredProcNamesEditor(ADesigner, APropCount);
			}
			#endregion End of methods
		}
	}

	[TUnitName("JallaRel.MyDac.Design.MyDesign")]
	public partial class TMyTableOptionsHandlerIndexEditor : TStringProperty
	{
		/// <summary>
		/// Metaclass for the table-options handler index editor, another string property editor.
		/// </summary>
		[ComVisible(false)]
		[CLSCompliant(false)]
		public class MetaClass : TStringProperty.__n6641fd3fad43f804001c9f63
		{
			#region Constructor

			public MetaClass()
			{
				FInstanceTypeHandle = typeof(TMyTableOptionsHandlerIndexEditor).TypeHandle;
				FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
			}

			#endregion End of constructor

			#region Methods

			public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
			{
				return new TMyTableOptionsHandlerIndexEditor(ADesigner, APropCount);
			}
			#endregion End of methods
		}
	}

	[TUnitName("JallaRel.MyDac.Design.MyDesign")]
	public partial class TMyConnectDialogPropertyEditor : TComponentProperty
	{
		/// <summary>
		/// This editor derives from TComponentProperty rather than TStringProperty, so its parent
		/// link points at that metaclass instead.
		/// </summary>
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class MetaClass : TComponentProperty.__ncc4651bb5b82fe1977a8be62
		{
			#region Constructor

			public MetaClass()
			{
				FInstanceTypeHandle = typeof(TMyConnectDialogPropertyEditor).TypeHandle;
				FClassParent = TComponentProperty.__ncc4651bb5b82fe1977a8be62.__nb235c1e93c71e7796b98d39c;
			}

			#endregion End of constructor

			#region Methods

			public override object __n44d8890f883820620ec58307([In] IDesigner ADesigner, int APropCount)
			{
				return new TMyConnectDialogPropertyEditor(ADesigner, APropCount);
			}
			#endregion End of methods
		}
	}

	[TUnitName("JallaRel.MyDac.Design.MyDesign")]
	public partial class TMyConnectionEditor : TDAConnectionEditor
	{
		/// <summary>
		/// Metaclass for the connection component editor. Its factory takes the edited component
		/// and the designer rather than a property count.
		/// </summary>
		[ComVisible(false)]
		[CLSCompliant(false)]
		public class MetaClass : TDAConnectionEditor.__n0daa8078b322c64f4b5bb2ef
		{
			#region Constructor

			public MetaClass()
			{
				FInstanceTypeHandle = typeof(TMyConnectionEditor).TypeHandle;
				FClassParent = TDAConnectionEditor.__n0daa8078b322c64f4b5bb2ef.__nb235c1e93c71e7796b98d39c;
			}

			#endregion End of constructor

			#region Methods

			public override object __n44d8890f883820620ec58307(Component AComponent, IDesigner ADesigner)
			{
				// The component comes first and the designer second, matching the
				// TMyConnectionEditor constructor.
				return new TMyConnectionEditor(AComponent, ADesigner);
			}
			#endregion End of methods
		}
	}
}
