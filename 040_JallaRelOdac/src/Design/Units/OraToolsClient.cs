/*
 * Connects the Oracle data components to an optional external tools add-in reached through COM.
 * init runs from the static constructor and registers download-check settings. It then looks up
 * the add-in's in-process server in the registry and, only if that file exists, initializes COM
 * and creates the IOraTools object kept in OraTools. Finalization, registered as an exit
 * procedure, balances that COM initialization. Each Show method returns false while OraTools is
 * null. Otherwise it either asks the add-in to open its own window or, when Modal is true, fills a
 * fresh tool object with connection, macro-expanded SQL and parameters, shows it, and copies
 * changes back.
 */
namespace JallaRel.Odac.Design.Units {
	using Borland.Delphi;
	using Borland.Delphi.Units;
	using Borland.Vcl.Units;
	using JallaRel.Odac.Design.Writers;
	using JallaRel.Odac.Units;
	using JallaRel.Dac;
	using JallaRel.Dac.Design;
	using JallaRel.Dac.Design.Units;
	using JallaRel.Dac.Design.Writers;
	using JallaRel.Dac.Units;
	using System = global::System;
	
	
	public sealed class OraToolsClient {
		
		/// <summary>
		/// Stays null when the add-in is disabled or not registered, when its server file is
		/// missing, or when creation throws. Every Show method checks it before doing anything.
		/// </summary>
		public static IOraTools OraTools;
		
		/// <summary>
		/// These resource keys are resolved to text through TResStringRec in init and passed, in
		/// this order, as the first five arguments of SetToolsCheckingParams.
		/// </summary>
		[TResourceKeyString()]
		public const string sOraToolsDownloadCaption = "JallaRel.Odac.Design.OraToolsClient:sOraToolsDownloadCaption";
		
		[TResourceKeyString()]
		public const string sOraToolsName = "JallaRel.Odac.Design.OraToolsClient:sOraToolsName";
		
		[TResourceKeyString()]
		public const string sOdacVersion = "JallaRel.Odac.Design.OraToolsClient:sOdacVersion";
		
		[TResourceKeyString()]
		public const string sAskIncompatible = "JallaRel.Odac.Design.OraToolsClient:sAskIncompatible";
		
		[TResourceKeyString()]
		public const string sAskNoAddin = "JallaRel.Odac.Design.OraToolsClient:sAskNoAddin";
		
		/// <summary>
		/// Set only from the result of CoInitialize in init, so Finalization calls CoUninitialize
		/// just when an initialization needs balancing. Succeeded also accepts the
		/// already-initialized result, which COM still expects to be balanced.
		/// </summary>
		internal static bool NeedUninitialize;
		
		/// <summary>
		/// Finalization is registered as an exit procedure before init runs, so it is already in
		/// place if init initializes COM and then fails.
		/// </summary>
		static OraToolsClient() {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraToolsClient).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraToolsIntf).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.Ora).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraScript).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ComObj).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Forms).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Dialogs).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ActiveX).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRAccess).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBAccess).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraCall).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraClasses).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Registry).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DADesign).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.Download).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DAScript).TypeHandle);
			Borland.Delphi.Units.System._AddExitProc(new Borland.Delphi._FinalizeHandler(OraToolsClient.Finalization));
			init();
		}
		
		/// <summary>
		/// Encodes a parameter direction as the tool's integer: input 1, output 2, input-output 3,
		/// result 4. Anything else, such as ptUnknown, becomes 0. ToParamType reverses the table,
		/// so these codes round-trip.
		/// </summary>
		internal static int FromParamType(Borland.Vcl.TParamType ParamType) {
			int Result;
			switch (ParamType) {
				case Borland.Vcl.TParamType.ptInput:
					Result = 1;
					break;
				case Borland.Vcl.TParamType.ptOutput:
					Result = 2;
					break;
				case Borland.Vcl.TParamType.ptInputOutput:
					Result = 3;
					break;
				case Borland.Vcl.TParamType.ptResult:
					Result = 4;
					break;
				default:
					Result = 0;
					break;
			}
			return Result;
		}
		
		/// <summary>
		/// Any value outside 1 to 4, including 0, decodes to ptUnknown.
		/// </summary>
		internal static Borland.Vcl.TParamType ToParamType(int Pt) {
			Borland.Vcl.TParamType Result;
			switch (Pt) {
				case 1:
					Result = Borland.Vcl.TParamType.ptInput;
					break;
				case 2:
					Result = Borland.Vcl.TParamType.ptOutput;
					break;
				case 3:
					Result = Borland.Vcl.TParamType.ptInputOutput;
					break;
				case 4:
					Result = Borland.Vcl.TParamType.ptResult;
					break;
				default:
					Result = Borland.Vcl.TParamType.ptUnknown;
					break;
			}
			return Result;
		}
		
		/// <summary>
		/// Encodes a field type as the tool's data type code, case by case the mirror of
		/// ToDataType. Codes 2, 13 and 18 are never produced, and types not listed, such as
		/// ftUnknown, give 0.
		/// </summary>
		internal static int FromDataType(Borland.Vcl.TFieldType DataType) {
			int Result;
			switch (DataType) {
				case Borland.Vcl.TFieldType.ftString:
					Result = 1;
					break;
				case Borland.Vcl.TFieldType.ftSmallint:
					Result = 3;
					break;
				case Borland.Vcl.TFieldType.ftInteger:
					Result = 4;
					break;
				case Borland.Vcl.TFieldType.ftFloat:
					Result = 5;
					break;
				case Borland.Vcl.TFieldType.ftDate:
					Result = 6;
					break;
				case Borland.Vcl.TFieldType.ftWord:
					Result = 7;
					break;
				case Borland.Vcl.TFieldType.ftBoolean:
					Result = 8;
					break;
				case Borland.Vcl.TFieldType.ftLargeint:
					Result = 9;
					break;
				case Borland.Vcl.TFieldType.ftCurrency:
					Result = 10;
					break;
				case Borland.Vcl.TFieldType.ftBlob:
					Result = 11;
					break;
				case Borland.Vcl.TFieldType.ftMemo:
					Result = 12;
					break;
				case Borland.Vcl.TFieldType.ftCursor:
					Result = 14;
					break;
				case Borland.Vcl.TFieldType.ftFixedChar:
					Result = 20;
					break;
				case Borland.Vcl.TFieldType.ftDataSet:
					Result = 21;
					break;
				case Borland.Vcl.TFieldType.ftADT:
					Result = 22;
					break;
				// The remaining types are tested in order inside the default branch: raw enum
				// value 100 gives 17, 101 gives 19, then ftOraBlob gives 15 and ftOraClob gives
				// 16.
				default:
					if (((int)(DataType)) == 100) {
						Result = 17;
					}
					else {
						if (((int)(DataType)) == 101) {
							Result = 19;
						}
						else {
							if (DataType == Borland.Vcl.TFieldType.ftOraBlob) {
								Result = 15;
							}
							else {
								if (DataType == Borland.Vcl.TFieldType.ftOraClob) {
									Result = 16;
								}
								else {
									Result = 0;
								}
							}
						}
					}
					break;
			}
			return Result;
		}
		
		/// <summary>
		/// Inverse of FromDataType: code 16 gives ftOraClob, and FromDataType(ftOraClob) gives 16
		/// again. Codes 17 and 19 are cast back to raw enum values 100 and 101. Any code not
		/// listed, including 0, 2, 13 and 18, becomes ftUnknown.
		/// </summary>
		internal static Borland.Vcl.TFieldType ToDataType(int Dt) {
			Borland.Vcl.TFieldType Result;
			switch (Dt) {
				case 1:
					Result = Borland.Vcl.TFieldType.ftString;
					break;
				case 3:
					Result = Borland.Vcl.TFieldType.ftSmallint;
					break;
				case 4:
					Result = Borland.Vcl.TFieldType.ftInteger;
					break;
				case 5:
					Result = Borland.Vcl.TFieldType.ftFloat;
					break;
				case 6:
					Result = Borland.Vcl.TFieldType.ftDate;
					break;
				case 7:
					Result = Borland.Vcl.TFieldType.ftWord;
					break;
				case 8:
					Result = Borland.Vcl.TFieldType.ftBoolean;
					break;
				case 9:
					Result = Borland.Vcl.TFieldType.ftLargeint;
					break;
				case 10:
					Result = Borland.Vcl.TFieldType.ftCurrency;
					break;
				case 11:
					Result = Borland.Vcl.TFieldType.ftBlob;
					break;
				case 12:
					Result = Borland.Vcl.TFieldType.ftMemo;
					break;
				case 14:
					Result = Borland.Vcl.TFieldType.ftCursor;
					break;
				case 15:
					Result = Borland.Vcl.TFieldType.ftOraBlob;
					break;
				case 16:
					Result = Borland.Vcl.TFieldType.ftOraClob;
					break;
				case 20:
					Result = Borland.Vcl.TFieldType.ftFixedChar;
					break;
				case 17:
					Result = ((Borland.Vcl.TFieldType)(100));
					break;
				case 19:
					Result = ((Borland.Vcl.TFieldType)(101));
					break;
				case 21:
					Result = Borland.Vcl.TFieldType.ftDataSet;
					break;
				case 22:
					Result = Borland.Vcl.TFieldType.ftADT;
					break;
				default:
					Result = Borland.Vcl.TFieldType.ftUnknown;
					break;
			}
			return Result;
		}
		
		/// <summary>
		/// Copies the session's login fields into a TConnection and picks which live handle the
		/// tool gets. With the OCI 7.3 call style it sends the LDA pointer with HandleType 1;
		/// otherwise it sends the OCI service context with HandleType 0.
		/// </summary>
		internal static TConnection GetConnection(TOraSession Session) {
			TConnection Result = default(TConnection);
			Result.Username = Session.Username;
			Result.Password = Session.Password;
			Result.Server = Session.Server;
			Result.Charset = Session.Options.Charset;
			Result.HomeName = Session.HomeName;
			Result.HandleType = 0;
			Result.Handle = System.IntPtr.Zero;
			if (TOraUtils.GetIConnection(TOraUtils.MetaTOraUtils.ou, Session).GetOCICallStyleCommand() == TOCICallStyle.OCI73) {
				Result.HandleType = 1;
				Result.Handle = ((System.IntPtr)(Session.LDA));
			}
			else {
				Result.HandleType = 0;
				Result.Handle = Session.OCISvcCtx;
			}
			return Result;
		}
		
		internal static void SetParams(IOraDesigner OraDesigner, TOraParams Params) {
			int I;
			TParameter P = default(TParameter);
			I = 0;
			int Last = Params.Count - 1;
			if (I <= Last) {
				Last = Last + 1;
				do {
					P.Name = Params.get_Items(I).Name;
					P.ParamType = FromParamType(((JallaRel.Dac.TDAParam)(Params.get_Items(I))).ParamType);
					P.DataType = FromDataType(((JallaRel.Dac.TDAParam)(Params.get_Items(I))).DataType);
					// String and fixed-char parameters are sent with Size 0, while other types
					// pass their own Size. Because P is reused, this switch sets Size on every
					// pass, so no value carries over from the previous parameter.
					switch (((JallaRel.Dac.TDAParam)(Params.get_Items(I))).DataType) {
						case Borland.Vcl.TFieldType.ftString:
						case Borland.Vcl.TFieldType.ftFixedChar:
							P.Size = 0;
							break;
						default:
							P.Size = ((JallaRel.Dac.TDAParam)(Params.get_Items(I))).Size;
							break;
					}
					P.Value = Borland.Vcl.OleVariantHelper.op_Implicit(((JallaRel.Dac.TDAParam)(Params.get_Items(I))).Value);
					OraDesigner.SetParameter(P);
					I = I + 1;
				}
				while (I != Last);
			}
		}
		
		/// <summary>
		/// Reads parameters back by index until GetParameter returns non-zero, writing direction,
		/// type, size and value onto the item at the same index. Names are not read, so matching is
		/// purely by position, and Params needs an item for each index the tool reports.
		/// </summary>
		internal static void GetParams(IOraDesigner OraDesigner, TOraParams Params) {
			int I = 0;
			TParameter P;
			while (OraDesigner.GetParameter(I, out P) == 0) {
				((JallaRel.Dac.TDAParam)(Params.get_Items(I))).ParamType = ToParamType(P.ParamType);
				((JallaRel.Dac.TDAParam)(Params.get_Items(I))).DataType = ToDataType(P.DataType);
				((JallaRel.Dac.TDAParam)(Params.get_Items(I))).Size = P.Size;
				((JallaRel.Dac.TDAParam)(Params.get_Items(I))).Value = Borland.Vcl.OleVariantHelper.op_Implicit(P.Value);
				I = I + 1;
			}
		}
		
		/// <summary>
		/// Returns the SQL with macros expanded, using a temporary TDesignMacros copy so the
		/// component's own Macros are left unchanged. The parser class is the one TDBAccessUtils
		/// reports for Macros. The copy is freed in finally even if Expand throws.
		/// </summary>
		internal static string GetSqlText(Borland.Vcl.TStrings SQL, TMacros Macros) {
			string Result = SQL.Text;
			JallaRel.Dac.Design.TDesignMacros Temp;
			Temp = new JallaRel.Dac.Design.TDesignMacros(null);
			try {
				{
					Temp.Assign(Macros);
					Temp.SetParserClass(JallaRel.Dac.TDBAccessUtils.GetParserClass(JallaRel.Dac.TDBAccessUtils.MetaTDBAccessUtils.Instance, Macros));
					Temp.Expand(ref Result);
				}
			}
			finally {
				Temp.Free();
			}
			return Result;
		}
		
		/// <summary>
		/// Reverse of GetSqlText for text coming back from a tool. Scan processes Value before it
		/// is stored as the SQL text, and the component's Macros are then replaced by the scanned
		/// set. The parser class is set first so Scan works with it.
		/// </summary>
		internal static void SetSqlAndMacros(Borland.Vcl.TStrings SQL, TMacros Macros, string Value) {
			JallaRel.Dac.Design.TDesignMacros Temp = new JallaRel.Dac.Design.TDesignMacros(null);
			try {
				Temp.SetParserClass(JallaRel.Dac.TDBAccessUtils.GetParserClass(JallaRel.Dac.TDBAccessUtils.MetaTDBAccessUtils.Instance, Macros));
				Temp.Scan(ref Value);
				SQL.Text = Value;
				Macros.Assign(Temp);
			}
			finally {
				Temp.Free();
			}
		}
		
		/// <summary>
		/// With Modal false, the default, it only asks the add-in to show its designer and returns
		/// false. In modal mode the result is true only when the tool reports a change. The new SQL
		/// is then written back to Component, along with the parameters for data sets and TOraSQL.
		/// </summary>
		public static bool ShowOraDesigner(global::System.ComponentModel.Component Component, [global::System.Runtime.InteropServices.DefaultParameterValueAttribute(false)] bool Modal) {
			bool Result = false;
			if ((OraTools != null)) {
				if (Modal) {
					int Modified;
					IOraDesigner OraDesigner;
					OraTools.NewOraDesignerObject(out OraDesigner);
					// A session supplies only its connection. A data set, TOraSQL or script also
					// supplies expanded SQL, and data sets and TOraSQL supply parameters too. A
					// connection is passed only while the session is connected.
					if (Component is TOraSession) {
						if (((TOraSession)(Component)).Connected) {
							OraDesigner.SetConnection(GetConnection(((TOraSession)(Component))));
						}
					}
					else {
						if (Component is TOraDataSet) {
							TOraDataSet DataSet = ((TOraDataSet)(Component));
							if ((DataSet.Session != null)) {
								if (DataSet.Session.Connected) {
									OraDesigner.SetConnection(GetConnection(DataSet.Session));
								}
							}
							OraDesigner.SetSQL(GetSqlText(DataSet.SQL, DataSet.Macros));
							SetParams(OraDesigner, (TOraParams)DataSet.Params);
						}
						else {
							if (Component is TOraSQL) {
								TOraSQL SQL = ((TOraSQL)(Component));
								if ((SQL.Session != null)) {
									if (SQL.Session.Connected) {
										OraDesigner.SetConnection(GetConnection(SQL.Session));
									}
								}
								OraDesigner.SetSQL(GetSqlText(SQL.SQL, SQL.Macros));
								SetParams(OraDesigner, SQL.Params);
							}
							else {
								if (Component is TOraScript) {
									TOraScript Script = ((TOraScript)(Component));
									if ((Script.Session != null)) {
										if (Script.Session.Connected) {
											OraDesigner.SetConnection(GetConnection(Script.Session));
										}
									}
									OraDesigner.SetSQL(GetSqlText(Script.SQL, Script.Macros));
								}
							}
						}
					}
					// The value written by ShowModal is replaced by GetModified, so GetModified
					// alone decides whether anything is copied back.
					OraDesigner.ShowModal(out Modified);
					OraDesigner.GetModified(out Modified);
					Result = (Modified != 0);
					// Sessions have nothing to copy back; scripts get SQL and macros back but no
					// parameters.
					if (Result) {
						if (Component is TOraDataSet) {
							TOraDataSet DataSet = ((TOraDataSet)(Component));
							string Input;
							OraDesigner.GetSQL(out Input);
							SetSqlAndMacros(DataSet.SQL, DataSet.Macros, Input);
							GetParams(OraDesigner, (TOraParams)DataSet.Params);
						}
						else {
							if (Component is TOraSQL) {
								TOraSQL SQL = ((TOraSQL)(Component));
								string Input;
								OraDesigner.GetSQL(out Input);
								SetSqlAndMacros(SQL.SQL, SQL.Macros, Input);
								GetParams(OraDesigner, SQL.Params);
							}
							else {
								if (Component is TOraScript) {
									TOraScript Script = ((TOraScript)(Component));
									string Input;
									OraDesigner.GetSQL(out Input);
									SetSqlAndMacros(Script.SQL, Script.Macros, Input);
								}
							}
						}
					}
				}
				else {
					OraTools.ShowOraDesigner();
				}
			}
			return Result;
		}
		
		/// <summary>
		/// Same pattern for the explorer, which receives only a connection. A null or disconnected
		/// Session opens it without one.
		/// </summary>
		public static bool ShowOraExplorer(TOraSession Session, [global::System.Runtime.InteropServices.DefaultParameterValueAttribute(false)] bool Modal) {
			bool Result = false;
			if ((OraTools != null)) {
				if (Modal) {
					int Modified;
					IOraExplorer OraExplorer;
					OraTools.NewOraExplorerObject(out OraExplorer);
					if (Session?.Connected == true) {
						OraExplorer.SetConnection(GetConnection(Session));
					}
					OraExplorer.ShowModal(out Modified);
					OraExplorer.GetModified(out Modified);
					Result = (Modified != 0);
				}
				else {
					OraTools.ShowOraExplorer();
				}
			}
			return Result;
		}
		
		/// <summary>
		/// Same flow as ShowOraDesigner, but only sessions, data sets and TOraSQL are handled. Any
		/// other component, including a script, opens the debugger with no SQL or connection, and
		/// nothing is copied back.
		/// </summary>
		public static bool ShowOraDebugger(global::System.ComponentModel.Component Component, [global::System.Runtime.InteropServices.DefaultParameterValueAttribute(false)] bool Modal) {
			bool Result = false;
			if ((OraTools != null)) {
				if (Modal) {
					int Modified;
					IOraDebugger OraDebugger;
					OraTools.NewOraDebuggerObject(out OraDebugger);
					if (Component is TOraSession) {
						if (((TOraSession)(Component)).Connected) {
							OraDebugger.SetConnection(GetConnection(((TOraSession)(Component))));
						}
					}
					else {
						if (Component is TOraDataSet) {
							TOraDataSet DataSet = ((TOraDataSet)(Component));
							if ((DataSet.Session != null)) {
								if (DataSet.Session.Connected) {
									OraDebugger.SetConnection(GetConnection(DataSet.Session));
								}
							}
							OraDebugger.SetSQL(GetSqlText(DataSet.SQL, DataSet.Macros));
							SetParams(OraDebugger, (TOraParams)DataSet.Params);
						}
						else {
							if (Component is TOraSQL) {
								TOraSQL SQL = ((TOraSQL)(Component));
								if ((SQL.Session != null)) {
									if (SQL.Session.Connected) {
										OraDebugger.SetConnection(GetConnection(SQL.Session));
									}
								}
								OraDebugger.SetSQL(GetSqlText(SQL.SQL, SQL.Macros));
								SetParams(OraDebugger, SQL.Params);
							}
						}
					}
					OraDebugger.ShowModal(out Modified);
					OraDebugger.GetModified(out Modified);
					Result = (Modified != 0);
					if (Result) {
						if (Component is TOraDataSet) {
							TOraDataSet DataSet = ((TOraDataSet)(Component));
							string Input;
							OraDebugger.GetSQL(out Input);
							SetSqlAndMacros(DataSet.SQL, DataSet.Macros, Input);
							GetParams(OraDebugger, (TOraParams)DataSet.Params);
						}
						else {
							if (Component is TOraSQL) {
								TOraSQL SQL = ((TOraSQL)(Component));
								string Input;
								OraDebugger.GetSQL(out Input);
								SetSqlAndMacros(SQL.SQL, SQL.Macros, Input);
								GetParams(OraDebugger, SQL.Params);
							}
						}
					}
				}
				else {
					OraTools.ShowOraDebugger();
				}
			}
			return Result;
		}
		
		/// <summary>
		/// DataSet may be null; the builder then opens without connection or SQL, and nothing is
		/// written back. Only SQL and macros are exchanged, never parameters.
		/// </summary>
		public static bool ShowOraBuilder(TOraDataSet DataSet, [global::System.Runtime.InteropServices.DefaultParameterValueAttribute(false)] bool Modal) {
			bool Result = false;
			if ((OraTools != null)) {
				if (Modal) {
					int Modified;
					IOraBuilder OraBuilder;
					OraTools.NewOraBuilderObject(out OraBuilder);
					if ((DataSet != null)) {
						if ((DataSet.Session != null)) {
							if (DataSet.Session.Connected) {
								OraBuilder.SetConnection(GetConnection(DataSet.Session));
							}
						}
						OraBuilder.SetSQL(GetSqlText(DataSet.SQL, DataSet.Macros));
					}
					OraBuilder.ShowModal(out Modified);
					OraBuilder.GetModified(out Modified);
					Result = (Modified != 0);
					if ((Result && (DataSet != null))) {
						string Input;
						OraBuilder.GetSQL(out Input);
						SetSqlAndMacros(DataSet.SQL, DataSet.Macros, Input);
					}
				}
				else {
					OraTools.ShowOraBuilder();
				}
			}
			return Result;
		}
		
		/// <summary>
		/// Runs as the exit procedure registered by the static constructor, balancing the
		/// CoInitialize call made in init.
		/// </summary>
		public static void Finalization() {
			if (NeedUninitialize) {
				Borland.Vcl.Units.ActiveX.CoUninitialize();
			}
		}
		
		/// <summary>
		/// Does nothing when NoOraTools is set. Otherwise it configures the download checker, then
		/// looks up the add-in's class under HKEY_CLASSES_ROOT. It creates the object only if the
		/// registered server file exists, so a stale registration leaves OraTools null without any
		/// COM call.
		/// </summary>
		public static void init() {
			if (!OraToolsIntf.NoOraTools) {
				try {
					Borland.Vcl.TRegistry Reg = new Borland.Vcl.TRegistry();
					try {
						JallaRel.Dac.Design.Units.Download.SetToolsCheckingParams(Borland.Delphi.Units.System.TResStringRec(typeof(OraToolsClient), sOraToolsDownloadCaption), Borland.Delphi.Units.System.TResStringRec(typeof(OraToolsClient), sOraToolsName), Borland.Delphi.Units.System.TResStringRec(typeof(OraToolsClient), sOdacVersion), Borland.Delphi.Units.System.TResStringRec(typeof(OraToolsClient), sAskIncompatible), Borland.Delphi.Units.System.TResStringRec(typeof(OraToolsClient), sAskNoAddin), "Software\\JallaRel\\Odac", "Odac", "UsingOraToolsAddin", "www.tools-vendor.example/oratools", "oratoolsadd.exe", "CheckForOraTools atom", "");
						Reg.RootKey = Borland.Vcl.Units.Windows.HKEY_CLASSES_ROOT;
						// The key is opened without being created if absent. ReadString with an
						// empty name then reads the key's default value, which is tested as the
						// server file path.
						if (Reg.OpenKey(((("CLSID\\{" 
										+ (Borland.Vcl.Units.SysUtils.GUIDToString(OraToolsIntf.Class_OraTools) + "}")) 
										+ "\\InprocServer32")), false)) {
							if (Borland.Vcl.Units.SysUtils.FileExists(Reg.ReadString(""))) {
								// COM is initialized only once the server file is found, just
								// before CreateComObject. The outcome decides whether Finalization
								// calls CoUninitialize.
								NeedUninitialize = Borland.Vcl.Units.ActiveX.Succeeded(Borland.Vcl.Units.ActiveX.CoInitialize(System.IntPtr.Zero));
								object Temp = Borland.Vcl.Units.ComObj.CreateComObject(OraToolsIntf.Class_OraTools);
								OraTools = ((IOraTools)(Temp));
								if ((OraTools != null)) {
									OraTools.SetOwner(Borland.Vcl.Units.Forms.Application.Handle);
								}
							}
							Reg.CloseKey();
						}
					}
					finally {
						// Reg is freed even when COM initialization or object creation throws; the
						// outer catch then handles the exception.
						Reg.Free();
					}
				}
				catch (System.Exception) {
					// Any exception from the registry, COM initialization or object creation
					// leaves OraTools null, so the Show methods return false. NeedUninitialize
					// keeps whatever value it had been given before the failure.
					OraTools = null;
				}
			}
		}
	}
}
