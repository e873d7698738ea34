/*
 * Supplies the design-time behaviour that the shared data-access design layer asks of this
 * provider's components, through the nested class e. Most overrides test the component against a
 * fixed list of provider types, handle each matching type directly or through its static Utils
 * helper, and pass anything else to the base implementation. DBToolsService creates the external
 * tools service lazily and keeps it, with its version, check flag and failure flag, in static
 * fields of OraDesignUtils. NeedToCheckDbTools, GetDBToolsServiceVersion, GetDBToolsConnectionList
 * and SetDBToolsDownloadParams read that shared state, so the service has to be created before
 * their results mean anything.
 */
namespace JallaRel.Odac.Design
{
	using global::System;
	using global::System.Runtime.InteropServices;
	using global::System.ComponentModel;
	using global::System.Runtime.CompilerServices;
	using global::Borland.Delphi.Classes;
	using DADesignUtils = global::JallaRel.Dac.Design.TDADesignUtilsAlias;
	
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.Design.OraDesignUtils")]
	public partial class TOraDesignUtilsAlias : DADesignUtils
	{
		[ComVisibleAttribute(false)]
		[CLSCompliantAttribute(false)]
		public partial class e : MetaTOraDesignUtilsAlias
		{
			/// <summary>
			/// Binds this instance to the outer class's type handle and takes its class parent from
			/// the base design-utils class, so class-level queries resolve to the outer type.
			/// </summary>
			public e() : base()
			{
				this.FInstanceTypeHandle = typeof(JallaRel.Odac.Design.TOraDesignUtilsAlias).TypeHandle;
				this.FClassParent = DADesignUtils.__n4de4d4d89b3c32c55de11d1f.__nb235c1e93c71e7796b98d39c;
			}

			/// <summary>
			/// Runs once per type: it stores a single shared instance in ch, which DBToolsService
			/// and GetDBToolsConnectionList later pass on, and then makes sure the outer class's
			/// static initialization has run.
			/// </summary>
			static e()
			{
				ch = new e();
				RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.TOraDesignUtilsAlias).TypeHandle);
			}

			/// <summary>
			/// Returns a fixed project-name string that does not depend on any component.
			/// </summary>
			public override string GetProjectName()
			{
				string result = "ODAC";
				return result;
			}

			/// <summary>
			/// Obj must not be null; a null reaches the assertion-failure call before any type
			/// test.
			/// </summary>
			public override bool GetDesignCreate(Component Obj)
			{
				if(Obj == null)
				{
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 120);
				}
				
				// The first type test that matches decides the branch, so moving a test changes
				// which helper handles an object that matches more than one type. TOraQueue,
				// TOraQueueTable and TOraQueueAdmin all go to TOraAQUtils, TOraTrace goes to
				// TOraUtils, and unlisted components go to the base class.
				bool result;
				if(Obj is global::JallaRel.Odac.TOraErrorHandler)
				{
					result = global::JallaRel.Odac.TOraErrorHandlerUtils.GetDesignCreate(global::JallaRel.Odac.TOraErrorHandlerUtils.__nba36147874d976998cac9058.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TOraErrorHandler);
				}
				else if(Obj is global::JallaRel.Odac.TOraAlerter)
				{
					result = global::JallaRel.Odac.TOraAlerterUtils.GetDesignCreate(global::JallaRel.Odac.TOraAlerterUtils.__n607d090fb13702f10bb47e9e.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TOraAlerter);
				}
				else if(Obj is global::JallaRel.Odac.TCustomOraPackage)
				{
					result = global::JallaRel.Odac.TOraPackageUtils.GetDesignCreate(global::JallaRel.Odac.TOraPackageUtils.__n93392b14d945b94d960db699.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TCustomOraPackage);
				}
				else if(Obj is global::JallaRel.Odac.TOraTransaction)
				{
					result = global::JallaRel.Odac.TOraTransactionUtils.GetDesignCreate(global::JallaRel.Odac.TOraTransactionUtils.__nef9394d812890c5715580d00.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TOraTransaction);
				}
				else if(Obj is global::JallaRel.Odac.TOraQueue)
				{
					result = global::JallaRel.Odac.TOraAQUtils.GetDesignCreate(global::JallaRel.Odac.TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TOraQueue);
				}
				else if(Obj is global::JallaRel.Odac.TOraQueueTable)
				{
					result = global::JallaRel.Odac.TOraAQUtils.GetDesignCreate(global::JallaRel.Odac.TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TOraQueueTable);
				}
				else if(Obj is global::JallaRel.Odac.TOraQueueAdmin)
				{
					result = global::JallaRel.Odac.TOraAQUtils.GetDesignCreate(global::JallaRel.Odac.TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TOraQueueAdmin);
				}
				else if(Obj is global::JallaRel.Odac.TOraTrace)
				{
					result = global::JallaRel.Odac.TOraUtils.GetDesignCreate(global::JallaRel.Odac.TOraUtils.__n8ad6939661e3a87fe57797dc.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TOraTrace);
				}
				else
				{
					result = base.GetDesignCreate(Obj);
				}
				return result;
			}

			/// <summary>
			/// Mirrors GetDesignCreate with the same type list and order, so each component type is
			/// written through the same helper it is read through; keep the two methods in step
			/// when adding a type.
			/// </summary>
			public override void SetDesignCreate(Component Obj, bool Value)
			{
				if(Obj == null)
				{
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 153);
				}
				
				if(Obj is global::JallaRel.Odac.TOraErrorHandler)
				{
					global::JallaRel.Odac.TOraErrorHandlerUtils.SetDesignCreate(global::JallaRel.Odac.TOraErrorHandlerUtils.__nba36147874d976998cac9058.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TOraErrorHandler, Value);
				}
				else if(Obj is global::JallaRel.Odac.TOraAlerter)
				{
					global::JallaRel.Odac.TOraAlerterUtils.SetDesignCreate(global::JallaRel.Odac.TOraAlerterUtils.__n607d090fb13702f10bb47e9e.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TOraAlerter, Value);
				}
				else if(Obj is global::JallaRel.Odac.TCustomOraPackage)
				{
					global::JallaRel.Odac.TOraPackageUtils.SetDesignCreate(global::JallaRel.Odac.TOraPackageUtils.__n93392b14d945b94d960db699.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TCustomOraPackage, Value);
				}
				else if(Obj is global::JallaRel.Odac.TOraTransaction)
				{
					global::JallaRel.Odac.TOraTransactionUtils.SetDesignCreate(global::JallaRel.Odac.TOraTransactionUtils.__nef9394d812890c5715580d00.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TOraTransaction, Value);
				}
				else if(Obj is global::JallaRel.Odac.TOraQueue)
				{
					global::JallaRel.Odac.TOraAQUtils.SetDesignCreate(global::JallaRel.Odac.TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TOraQueue, Value);
				}
				else if(Obj is global::JallaRel.Odac.TOraQueueTable)
				{
					global::JallaRel.Odac.TOraAQUtils.SetDesignCreate(global::JallaRel.Odac.TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TOraQueueTable, Value);
				}
				else if(Obj is global::JallaRel.Odac.TOraQueueAdmin)
				{
					global::JallaRel.Odac.TOraAQUtils.SetDesignCreate(global::JallaRel.Odac.TOraAQUtils.__n9bc786b0ece70f3cd593c61c.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TOraQueueAdmin, Value);
				}
				else if(Obj is global::JallaRel.Odac.TOraTrace)
				{
					global::JallaRel.Odac.TOraUtils.SetDesignCreate(global::JallaRel.Odac.TOraUtils.__n8ad6939661e3a87fe57797dc.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TOraTrace, Value);
				}
				else
				{
					base.SetDesignCreate(Obj, Value);
				}
			}

			/// <summary>
			/// Returns a new TOraConnectionList on every call; nothing is cached here.
			/// </summary>
			public override object GetConnectionList()
			{
				object result = new global::JallaRel.Odac.Design.TOraConnectionList();
				return result;
			}

			/// <summary>
			/// Returns true when the base class reports a connection or when Obj is one of the
			/// eight provider types that GetConnection handles itself. There is no null assertion
			/// here: for a null Obj every is-test is false, so the result is whatever
			/// base.HasConnection returns.
			/// </summary>
			public override bool HasConnection(Component Obj)
			{
				int found;
				if(!base.HasConnection(Obj) && !(Obj is global::JallaRel.Odac.TOraAlerter) && !(Obj is global::JallaRel.Odac.TOraErrorHandler) && !(Obj is global::JallaRel.Odac.TCustomOraPackage) && !(Obj is global::JallaRel.Odac.TOraTransaction) && !(Obj is global::JallaRel.Odac.TOraQueue) && !(Obj is global::JallaRel.Odac.TOraQueueTable) && !(Obj is global::JallaRel.Odac.TOraQueueAdmin) && !(Obj is global::JallaRel.Odac.TOraTrace))
				{
					found = 0;
				}
				else
				{
					found = 1;
				}
				
				bool result = found != 0;
				return result;
			}

			/// <summary>
			/// Reads the session that a provider component uses. TOraTransaction exposes it as
			/// DefaultSession and the other listed types as Session; any other component is handled
			/// by the base class.
			/// </summary>
			public override global::JallaRel.Dac.TCustomDAConnection GetConnection(Component Obj)
			{
				if(Obj == null)
				{
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 202);
				}
				
				global::JallaRel.Dac.TCustomDAConnection result;
				if(Obj is global::JallaRel.Odac.TOraErrorHandler)
				{
					result = (Obj as global::JallaRel.Odac.TOraErrorHandler).Session;
				}
				else if(Obj is global::JallaRel.Odac.TOraAlerter)
				{
					result = (Obj as global::JallaRel.Odac.TOraAlerter).Session;
				}
				else if(Obj is global::JallaRel.Odac.TCustomOraPackage)
				{
					result = (Obj as global::JallaRel.Odac.TCustomOraPackage).Session;
				}
				else if(Obj is global::JallaRel.Odac.TOraTransaction)
				{
					result = (Obj as global::JallaRel.Odac.TOraTransaction).DefaultSession;
				}
				else if(Obj is global::JallaRel.Odac.TOraQueue)
				{
					result = (Obj as global::JallaRel.Odac.TOraQueue).Session;
				}
				else if(Obj is global::JallaRel.Odac.TOraQueueTable)
				{
					result = (Obj as global::JallaRel.Odac.TOraQueueTable).Session;
				}
				else if(Obj is global::JallaRel.Odac.TOraQueueAdmin)
				{
					result = (Obj as global::JallaRel.Odac.TOraQueueAdmin).Session;
				}
				else if(Obj is global::JallaRel.Odac.TOraTrace)
				{
					result = (Obj as global::JallaRel.Odac.TOraTrace).Session;
				}
				else
				{
					result = base.GetConnection(Obj);
				}
				return result;
			}

			/// <summary>
			/// Value may be null, which clears the session property, or a TOraSession; any other
			/// connection type reaches the assertion-failure call.
			/// </summary>
			public override void SetConnection(Component Obj, global::JallaRel.Dac.TCustomDAConnection Value)
			{
				if(Obj == null)
				{
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 234);
				}
				if((Value != null) && !(Value is global::JallaRel.Odac.TOraSession))
				{
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 236);
				}
				
				// The same type order as GetConnection, so a component's session is written
				// through the same property it is read from: DefaultSession for TOraTransaction
				// and Session for the rest.
				if(Obj is global::JallaRel.Odac.TOraErrorHandler)
				{
					(Obj as global::JallaRel.Odac.TOraErrorHandler).Session = Value as global::JallaRel.Odac.TOraSession;
				}
				else if(Obj is global::JallaRel.Odac.TOraAlerter)
				{
					(Obj as global::JallaRel.Odac.TOraAlerter).Session = Value as global::JallaRel.Odac.TOraSession;
				}
				else if(Obj is global::JallaRel.Odac.TCustomOraPackage)
				{
					(Obj as global::JallaRel.Odac.TCustomOraPackage).Session = Value as global::JallaRel.Odac.TOraSession;
				}
				else if(Obj is global::JallaRel.Odac.TOraTransaction)
				{
					(Obj as global::JallaRel.Odac.TOraTransaction).DefaultSession = Value as global::JallaRel.Odac.TOraSession;
				}
				else if(Obj is global::JallaRel.Odac.TOraQueue)
				{
					(Obj as global::JallaRel.Odac.TOraQueue).Session = Value as global::JallaRel.Odac.TOraSession;
				}
				else if(Obj is global::JallaRel.Odac.TOraQueueTable)
				{
					(Obj as global::JallaRel.Odac.TOraQueueTable).Session = Value as global::JallaRel.Odac.TOraSession;
				}
				else if(Obj is global::JallaRel.Odac.TOraQueueAdmin)
				{
					(Obj as global::JallaRel.Odac.TOraQueueAdmin).Session = Value as global::JallaRel.Odac.TOraSession;
				}
				else if(Obj is global::JallaRel.Odac.TOraTrace)
				{
					(Obj as global::JallaRel.Odac.TOraTrace).Session = Value as global::JallaRel.Odac.TOraSession;
				}
				else
				{
					base.SetConnection(Obj, Value);
				}
			}

			/// <summary>
			/// Only packages use a helper to find their connection; every other component goes to
			/// the base class.
			/// </summary>
			public override global::JallaRel.Dac.TCustomDAConnection UsedConnection(Component Obj)
			{
				global::JallaRel.Dac.TCustomDAConnection result;
				if(Obj is global::JallaRel.Odac.TCustomOraPackage)
				{
					result = global::JallaRel.Odac.TOraPackageUtils.UsedConnection(global::JallaRel.Odac.TOraPackageUtils.__n93392b14d945b94d960db699.__nb235c1e93c71e7796b98d39c, Obj as global::JallaRel.Odac.TCustomOraPackage);
				}
				else
				{
					result = base.UsedConnection(Obj);
				}
				return result;
			}

			/// <summary>
			/// Any statement type other than stQuery is allowed only for datasets and update-SQL
			/// objects; for other components a non-query type reaches the assertion-failure call.
			/// </summary>
			public override global::Borland.Vcl.TStrings GetSQL(Component Obj, [DefaultParameterValueAttribute(global::JallaRel.Dac.Design.TStatementType.stQuery)] global::JallaRel.Dac.Design.TStatementType StatementType)
			{
				if(Obj == null)
				{
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 278);
				}
				if((StatementType != global::JallaRel.Dac.Design.TStatementType.stQuery) && !(Obj is global::JallaRel.Dac.TCustomDADataSet) && !(Obj is global::JallaRel.Dac.TCustomDAUpdateSQL))
				{
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 279);
				}
				
				global::Borland.Vcl.TStrings result;
				// The lock statement of a TCustomOraQuery is its SQLLock list, returned as is
				// rather than copied. Every other object and type combination, including the
				// default stQuery, goes to the base class.
				if((Obj is global::JallaRel.Odac.TCustomOraQuery) && (StatementType == global::JallaRel.Dac.Design.TStatementType.stLock))
				{
					result = (Obj as global::JallaRel.Odac.TCustomOraQuery).SQLLock;
				}
				else
				{
					result = base.GetSQL(Obj, StatementType);
				}
				return result;
			}

			public override void SetSQL(Component Obj, global::Borland.Vcl.TStrings Value, [DefaultParameterValueAttribute(global::JallaRel.Dac.Design.TStatementType.stQuery)] global::JallaRel.Dac.Design.TStatementType StatementType)
			{
				if(Obj == null)
				{
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 288);
				}
				if((StatementType != global::JallaRel.Dac.Design.TStatementType.stQuery) && !(Obj is global::JallaRel.Dac.TCustomDADataSet) && !(Obj is global::JallaRel.Dac.TCustomDAUpdateSQL))
				{
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 289);
				}
				
				// For stLock, only TCustomOraQuery and TCustomSmartQuery get their SQLLock set; an
				// object of neither type is left unchanged and the base class is not called. All
				// other statement types go to the base class.
				if(StatementType == global::JallaRel.Dac.Design.TStatementType.stLock)
				{
					if(Obj is global::JallaRel.Odac.TCustomOraQuery)
					{
						(Obj as global::JallaRel.Odac.TCustomOraQuery).SQLLock = Value;
					}
					else if(Obj is TCustomSmartQuery)
					{
						(Obj as TCustomSmartQuery).SQLLock = Value;
					}
				}
				else
				{
					base.SetSQL(Obj, Value, StatementType);
				}
			}

			public override global::JallaRel.Dac.Design.TStatementTypes GetStatementTypes()
			{
				// Returns one fixed statement-type set built from an integer constant, the same
				// for every object.
				global::JallaRel.Dac.Design.TStatementTypes result = (global::JallaRel.Dac.Design.TStatementTypes)(63);
				return result;
			}

			public override object DBToolsService()
			{
				global::JallaRel.Dac.Design.TCustomDBToolsService service;
				// The service is created at most once. While OracleService is null and no earlier
				// attempt has failed, CreateDBToolsService is called with the shared instance, the
				// CLSID list and a default connection string of nine fields. Its out parameters
				// fill OracleServiceVersion and OracleServiceNeedToCheck.
				if((JallaRel.Odac.Design.Units.OraDesignUtils.OracleService == null) && !JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceFault)
				{
					JallaRel.Odac.Design.Units.OraDesignUtils.OracleService = JallaRel.Dac.Design.Units.DBToolsClient.DBTools.CreateDBToolsService(TOraDBToolsServiceClass.Instance, ch, JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceCLSIDs, "Oracle", "Server=;User Id=;Password=;Sid=;Port=1521;Home=;Direct=False;Unicode=False;Connect Mode=Default", "Bds4\\{CF3D7701-0F82-41f6-A83E-A4E9A71BD3AB}", out JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceVersion, out JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceNeedToCheck);
					// A null result sets the fault flag, so later calls skip creation and return
					// null without trying again.
					JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceFault = JallaRel.Odac.Design.Units.OraDesignUtils.OracleService == null;
					if(!JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceFault)
					{
						service = (JallaRel.Odac.Design.Units.OraDesignUtils.OracleService as global::JallaRel.Dac.Design.TCustomDBToolsService);
						// Registers how VCL field types map to the service's parameter type codes.
						// The map is many-to-many: ftString is added with 28 and 23, ftBlob with 3
						// and 15, and code 3 also goes to ftOraBlob, so a change to one entry may
						// not cover every pairing.
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftString, 28);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftString, 23);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftInteger, 11);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftFloat, 10);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftFloat, 9);
						service.AddParamTypeMap((global::Borland.Vcl.TFieldType)(107), 19);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftDateTime, 8);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftFixedChar, 5);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftWideString, 18);
						service.AddParamTypeMap((global::Borland.Vcl.TFieldType)(109), 16);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftMemo, 14);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftBlob, 3);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftBlob, 15);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftOraClob, 6);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftOraClob, 17);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftOraBlob, 3);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftCursor, 7);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftADT, 20);
						service.AddParamTypeMap((global::Borland.Vcl.TFieldType)(108), 29);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftReference, 21);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftArray, 1);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftDataSet, 24);
						service.AddParamTypeMap((global::Borland.Vcl.TFieldType)(100), 2);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftBoolean, 4);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftTimeStamp, 25);
						service.AddParamTypeMap((global::Borland.Vcl.TFieldType)(105), 27);
						service.AddParamTypeMap((global::Borland.Vcl.TFieldType)(106), 26);
						service.AddParamTypeMap((global::Borland.Vcl.TFieldType)(103), 13);
						service.AddParamTypeMap((global::Borland.Vcl.TFieldType)(104), 12);
						service.AddParamTypeMap(global::Borland.Vcl.TFieldType.ftVarBytes, 22);
					}
				}
				
				// Returns the shared service, or null when creation failed or was skipped after an
				// earlier failure.
				object result = JallaRel.Odac.Design.Units.OraDesignUtils.OracleService;
				return result;
			}

			/// <summary>
			/// DBToolsAvailable is called first. The value returned is the static that the creation
			/// call in DBToolsService fills through its out parameter.
			/// </summary>
			public override global::JallaRel.Dac.Design.TNeedToCheckDbTools NeedToCheckDbTools()
			{
				DADesignUtils.DBToolsAvailable(this);
				global::JallaRel.Dac.Design.TNeedToCheckDbTools result = JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceNeedToCheck;
				return result;
			}

			/// <summary>
			/// Follows the same pattern as NeedToCheckDbTools. The version stays at whatever value
			/// the static held until DBToolsService has created the service, and
			/// SetDBToolsDownloadParams handles a version of 0 as its own case.
			/// </summary>
			public override long GetDBToolsServiceVersion()
			{
				DADesignUtils.DBToolsAvailable(this);
				long result = JallaRel.Odac.Design.Units.OraDesignUtils.OracleServiceVersion;
				return result;
			}

			public override string GetDBToolsMenuCaption()
			{
				string result = "JallaRel OraDeveloper Tools";
				return result;
			}

			/// <summary>
			/// Builds the name the tools service uses for the object. For a stored procedure the
			/// name is trimmed and, when it is non-empty and Overload is above 0, gets ":" and the
			/// overload number added: "MYPROC " with Overload 2 gives "MYPROC:2", while an empty
			/// name stays empty whatever Overload is.
			/// </summary>
			public override string GetFullName(Component Obj)
			{
				string result;
				if(Obj is global::JallaRel.Odac.TOraTable)
				{
					result = GetTableName(Obj as global::JallaRel.Dac.TCustomDADataSet);
				}
				else if(Obj is global::JallaRel.Odac.TOraStoredProc)
				{
					result = global::Borland.Vcl.Units.SysUtils.Trim((Obj as global::JallaRel.Odac.TOraStoredProc).StoredProcName);
					if(!global::System.String.IsNullOrEmpty(result) && ((Obj as global::JallaRel.Odac.TOraStoredProc).Overload > 0))
					{
						result = global::System.String.Concat(new object[]{result, ":", global::System.Convert.ToString((Obj as global::JallaRel.Odac.TOraStoredProc).Overload)});
					}
				}
				else if(Obj is global::JallaRel.Odac.TCustomOraPackage)
				{
					result = (Obj as global::JallaRel.Odac.TCustomOraPackage).PackageName;
				}
				else
				{
					result = base.GetFullName(Obj);
				}
				return result;
			}

			/// <summary>
			/// Returns comma-separated lists of the object kinds each component can refer to;
			/// unlisted components go to the base class.
			/// </summary>
			public override string GetObjectType(Component Obj)
			{
				string result;
				if(Obj is global::JallaRel.Odac.TOraTable)
				{
					result = "Table,View";
				}
				else if(Obj is global::JallaRel.Odac.TOraStoredProc)
				{
					result = "Procedure,Function";
				}
				else if(Obj is global::JallaRel.Odac.TCustomOraPackage)
				{
					result = "Package";
				}
				else
				{
					result = base.GetObjectType(Obj);
				}
				return result;
			}

			/// <summary>
			/// True only for TOraStoredProc and its descendants; this override does not consult the
			/// base class.
			/// </summary>
			public override bool IsStoredProc(Component Obj)
			{
				bool result = Obj is global::JallaRel.Odac.TOraStoredProc;
				return result;
			}

			/// <summary>
			/// OracleService must already exist, so DBToolsService has to have succeeded first.
			/// Connection is cast with as to TOraSession and its members are read directly, so a
			/// non-null Connection is expected to be a session.
			/// </summary>
			public override void GetDBToolsConnectionList(global::JallaRel.Dac.TCustomDAConnection Connection)
			{
				string sid = default(string);
				string port = default(string);
				string server = default(string);
				if(JallaRel.Odac.Design.Units.OraDesignUtils.OracleService == null)
				{
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Design\\OraDesignUtils.pas", 527);
				}
				
				global::JallaRel.Dac.Design.TCustomDBToolsService service = JallaRel.Odac.Design.Units.OraDesignUtils.OracleService as global::JallaRel.Dac.Design.TCustomDBToolsService;
				if(Connection != null)
				{
					global::JallaRel.Odac.TOraSession session = Connection as global::JallaRel.Odac.TOraSession;
					// In Direct mode the Server text goes to DivConnStr, which fills sid, port and
					// server through its ref arguments. Otherwise Server is passed whole and sid
					// and port are empty.
					if(session.Options.Direct)
					{
						TOraDesignUtilsAlias.DivConnStr(ch, session.Server, ref sid, ref port, ref server);
					}
					else
					{
						server = session.Server;
						sid = "";
						port = "";
					}
					
					// The Put and Skip calls fill positions in the same order as the default
					// connection string: Server, User Id, Password, Sid, Port, Home, Direct,
					// Unicode, Connect Mode. Each path covers the same count. Direct fills
					// positions 4 and 5 and skips 6 (Home). Non-direct skips 4 and 5 and fills 6
					// with HomeName.
					service.PutConnectionParam(server, global::JallaRel.Dac.Design.TCompareFlag.cfNormal);
					service.PutConnectionParam(session.Username, global::JallaRel.Dac.Design.TCompareFlag.cfNormal);
					// The password is the only value passed with cfNone instead of cfNormal.
					service.PutConnectionParam(session.Password, global::JallaRel.Dac.Design.TCompareFlag.cfNone);
					if(session.Options.Direct)
					{
						service.PutConnectionParam(sid, global::JallaRel.Dac.Design.TCompareFlag.cfNormal);
						service.PutConnectionParam(port, global::JallaRel.Dac.Design.TCompareFlag.cfNormal);
						service.SkipConnectionParams(1);
					}
					else
					{
						service.SkipConnectionParams(2);
						service.PutConnectionParam(session.HomeName, global::JallaRel.Dac.Design.TCompareFlag.cfNormal);
					}
					
					// Convert.ToString on a bool yields "True" or "False", the same spelling as
					// "Direct=False" and "Unicode=False" in the default string.
					service.PutConnectionParam(global::System.Convert.ToString(session.Options.Direct), global::JallaRel.Dac.Design.TCompareFlag.cfNormal);
					service.PutConnectionParam(global::System.Convert.ToString(session.Options.UseUnicode), global::JallaRel.Dac.Design.TCompareFlag.cfNormal);
					// Only cmNormal, cmSysOper and cmSysDBA add a ninth value ("Default",
					// "SysOper", "SysDba"); any other ConnectMode adds nothing.
					switch(session.ConnectMode)
					{
						case global::JallaRel.Odac.TConnectMode.cmNormal:
							service.PutConnectionParam("Default", global::JallaRel.Dac.Design.TCompareFlag.cfNormal);
							break;
						
						case global::JallaRel.Odac.TConnectMode.cmSysOper:
							service.PutConnectionParam("SysOper", global::JallaRel.Dac.Design.TCompareFlag.cfNormal);
							break;
						
						case global::JallaRel.Odac.TConnectMode.cmSysDBA:
							service.PutConnectionParam("SysDba", global::JallaRel.Dac.Design.TCompareFlag.cfNormal);
							break;
					}
				}
			}

			/// <summary>
			/// Worked cases: when Incompatible is false, checkProduct is false. When Incompatible
			/// is true and the version is non-zero and at most the constant, checkProduct is also
			/// false. When Incompatible is true and the version is 0 or above the constant,
			/// checkProduct is true. Each version read calls DBToolsAvailable again.
			/// </summary>
			public override void SetDBToolsDownloadParams(bool VerbCheck, bool Incompatible)
			{
				int check;
				if(!Incompatible || ((GetDBToolsServiceVersion() != 0L) && (GetDBToolsServiceVersion() <= 562949953421312L)))
				{
					check = 0;
				}
				else
				{
					check = 1;
				}
				
				bool checkProduct = check != 0;
				string suffix;
				string atomName;
				// A verb check uses the "_Verb" suffix and an empty atom name. Otherwise the
				// suffix is empty and the atom name depends on checkProduct.
				if(VerbCheck)
				{
					suffix = "_Verb";
					atomName = "";
				}
				else
				{
					suffix = "";
					if(checkProduct)
					{
						atomName = "CheckForOdac atom";
					}
					else
					{
						atomName = "CheckForOraDevTools atom";
					}
				}
				
				// Both branches pass the same registry key and product names. They differ in the
				// order of the name and version resource strings, the prompt resources (each with
				// the suffix added), the download page and the installer file name.
				if(checkProduct)
				{
					JallaRel.Dac.Design.Units.Download.SetToolsCheckingParams(
						Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevToolsDownloadCaption"),
						Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sOdacVersion"),
						Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevToolsName"),
						global::System.String.Concat(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sProductAskIncompatible"), suffix),
						global::System.String.Concat(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sProductAskIncompatible"), suffix),
						"Software\\JallaRel\\Odac", "Odac", "OraDeveloper", "www.devtools.example/odac", "odac10.exe", atomName, "");
				}
				else
				{
					JallaRel.Dac.Design.Units.Download.SetToolsCheckingParams(
						Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevToolsDownloadCaption"),
						Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevToolsName"),
						Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sOdacVersion"),
						global::System.String.Concat(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevAskIncompatible"), suffix),
						global::System.String.Concat(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Design.Units.OraDesignUtils), "JallaRel.Odac.Design.OraDesignUtils:sDevAskNoAddin"), suffix),
						"Software\\JallaRel\\Odac", "Odac", "OraDeveloper", "www.devtools.example/oradevtools", "oradevbds4dac.exe", atomName, "");
				}
			}

			/// <summary>
			/// Returns a new instance of the outer class on each call.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307()
			{
				object result = new TOraDesignUtilsAlias();
				return result;
			}
		}

	}

}
