/*
 * Finds an external SQL tool's executable through registry keys, builds its command line from a
 * connection's server, database and credentials, and launches it with ShellExecute, optionally
 * handing it a temporary script file. RunServerToolDataSet and RunServerToolMSSQL take SQL text
 * from a component and pass it through RunServerToolConnection into RunServerTool, which asks
 * GetServerToolCommand for the executable path. Script paths collect in the shared TmpFiles list,
 * which Initialization must create before any script is written and which Finalization deletes.
 * Register connects property editors, component editors and menu items to the designer.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Text.RegularExpressions;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Design.Units;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using JallaRel.Sdac;
using JallaRel.SDac.Design;
using JallaRel.Sdac.Design.Units;

namespace JallaRel.Sdac.Design.Units
{
	public sealed partial class MSDesign
	{
		/// <summary>
		/// Paths of temporary script files written by RunServerTool. It is created in
		/// Initialization, and ClearTmpFiles deletes every listed file.
		/// </summary>
		internal static TStringList TmpFiles;

		/// <summary>
		/// Released in Finalization.
		/// </summary>
		internal static TStrings CachedServerList;

		/// <summary>
		/// Two registry locations searched in order by GetServerToolCommand. Array.Copy takes the
		/// first two entries, so the array must hold at least two.
		/// </summary>
		internal static readonly TToolRegistryKey[] QueryAnalyserKeys;

		/// <summary>
		/// Same layout as QueryAnalyserKeys: two entries, tried in order.
		/// </summary>
		internal static readonly TToolRegistryKey[] ManagementStudioKeys;

		/// <summary>
		/// Registered with the designer in Initialization and unregistered in Finalization.
		/// </summary>
		internal static TMSDesignNotification Notificator;

		/// <summary>
		/// Returns the tool path without the ".exe" extension. The bare command name survives only
		/// if neither key can be opened. A key that opens but yields an empty value leaves Command
		/// empty, and the search moves on to the next key.
		/// </summary>
		internal static string GetServerToolCommand(TServerTool ServerTool)
		{
			int I;
			TRegistry tRegistry;
			// Two slots, matching the loop bound below.
			TToolRegistryKey[] Keys = new TToolRegistryKey[2];
			string Command = default(string);
			switch (ServerTool)
			{
			case TServerTool.stQueryAnalyser:
				Command = "isqlw";
				Array.Copy(QueryAnalyserKeys, Keys, 2);
				break;
			case TServerTool.stManagementStudio:
				Command = "sqlwb";
				Array.Copy(ManagementStudioKeys, Keys, 2);
				break;
			// An unknown tool value trips the assertion.
			default:
				Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\Design\\MSDesign.pas", 250);
				break;
			}
			// The registry is opened with read-only access.
			tRegistry = new TRegistry(Windows.KEY_READ);
			try
			{
				// The first key whose value is non-empty wins, and its AdditionalPath is appended
				// to that value. The break keeps a later key from overwriting it.
				for (I = 0; I < 2; I++)
				{
					tRegistry.RootKey = Keys[I].Root;
					if (tRegistry.OpenKeyReadOnly(Keys[I].Path))
					{
						Command = tRegistry.ReadString(Keys[I].KeyName);
						// Closing before the check lets the next iteration reuse the same
						// TRegistry for another key.
						tRegistry.CloseKey();
						if (!string.IsNullOrEmpty(Command))
						{
							Command += Keys[I].AdditionalPath;
							break;
						}
					}
				}
				return Command;
			}
			finally
			{
				// Freed in finally so the registry handle is released even if a read throws.
				tRegistry.Free();
			}
		}

		/// <summary>
		/// Appends ".exe" because GetServerToolCommand returns the path without an extension. The
		/// bare fallback name is therefore checked as a relative file.
		/// </summary>
		public static bool IsServerToolInstalled(TServerTool ServerTool)
		{
			return SysUtils.FileExists(GetServerToolCommand(ServerTool) + ".exe");
		}

		/// <summary>
		/// Wraps a value in double quotes for a Windows command line. Empty or null input returns
		/// "" with no quotes at all.
		/// </summary>
		private static string QuoteParam(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value ?? "";
			}
			// Doubles any backslashes before a quote and escapes the quote itself, so a\"b becomes
			// a\\\"b.
			string escaped = Regex.Replace(value, "(\\\\*)\"", "$1$1\\\"");
			// Trailing backslashes are doubled so they do not escape the closing quote: C:\dir\
			// ends up as "C:\dir\\".
			escaped = Regex.Replace(escaped, "(\\\\+)$", "$1$1");
			return "\"" + escaped + "\"";
		}

		public static void RunServerTool(TServerTool ServerTool, TCustomMSConnection Connection, [In][DefaultParameterValue(null)] TStrings SQL)
		{
			string ScriptFileName = default(string);
			// A missing connection raises a database error before any parameters are built.
			if (Connection == null)
			{
				Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"), null);
			}
			string Params = "";
			if (!string.IsNullOrEmpty(((TCustomDAConnection)Connection).Server))
			{
				Params = Params + " -S " + QuoteParam(((TCustomDAConnection)Connection).Server);
			}
			if (!string.IsNullOrEmpty(Connection.Database))
			{
				Params = Params + " -d " + QuoteParam(Connection.Database);
			}
			// Windows authentication sends only -E. Any connection that is not a TMSConnection
			// always takes the -U/-P branch.
			if (Connection is TMSConnection && ((Connection as TMSConnection).Authentication == TMSAuthentication.auWindows))
			{
				Params += " -E";
			}
			else
			{
				if (!string.IsNullOrEmpty(((TCustomDAConnection)Connection).Username))
				{
					Params = Params + " -U " + QuoteParam(((TCustomDAConnection)Connection).Username);
				}
				// -P is always sent. With an empty password QuoteParam returns "", so the flag is
				// followed by nothing.
				Params = Params + " -P " + QuoteParam(Connection.Password);
			}
			// A script file is produced only when SQL has at least one line. Otherwise the tool
			// just opens the connection.
			if (SQL != null && SQL.Count > 0)
			{
				System.Text.StringBuilder TempPath = new System.Text.StringBuilder(260);
				System.Text.StringBuilder TempFileName = new System.Text.StringBuilder(260);
				// 260 is the MAX_PATH buffer size expected by the API.
				if (Windows.GetTempPath(260u, TempPath) == 0L)
				{
					Borland.Delphi.Units.System._Assert("Error in call GetTempPath", "D:\\Projects\\Delphi\\Sdac\\Source\\Design\\MSDesign.pas", 316);
				}
				// With a unique value of 0, GetTempFileName creates an empty, uniquely named file
				// in the temp folder, so the name is reserved before the script is saved.
				if (Windows.GetTempFileName(TempPath.ToString(), "sql\0", 0u, TempFileName) == 0L)
				{
					Borland.Delphi.Units.System._Assert("Error in call GetTempFileName", "D:\\Projects\\Delphi\\Sdac\\Source\\Design\\MSDesign.pas", 317);
				}
				// This tool gets a ".sql" file named after the temp file. It is added to TmpFiles
				// before the save, so it is deleted later even if writing fails. The original temp
				// file is tracked below as well.
				if (ServerTool == TServerTool.stManagementStudio)
				{
					ScriptFileName = SysUtils.ChangeFileExt(TempFileName.ToString(), ".sql");
					var fileStream = SysUtils.FileCreate(ScriptFileName);
					SysUtils.FileClose(fileStream);
					TmpFiles.Add(ScriptFileName);
					SQL.SaveToFile(ScriptFileName);
				}
				else
				{
					SQL.SaveToFile(TempFileName.ToString());
				}
				TmpFiles.Add(TempFileName.ToString());
				switch (ServerTool)
				{
				// This tool reads the script through the -f switch, using the temp file itself.
				case TServerTool.stQueryAnalyser:
					Params = Params + " -f " + QuoteParam(TempFileName.ToString());
					break;
				case TServerTool.stManagementStudio:
					// This tool takes the script path as its first positional argument. The path
					// is wrapped in plain quotes rather than through QuoteParam.
					Params = "\"" + ScriptFileName + "\" " + Params;
					break;
				default:
					Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\Design\\MSDesign.pas", 337);
					break;
				}
			}
			string fileName = GetServerToolCommand(ServerTool);
			// An empty verb runs the default action. ShellExecute returns a value of 32 or less on
			// failure.
			int ExecResult = (int)(ShellAPI.ShellExecute(IntPtr.Zero, "", fileName, Params, "", Windows.SW_SHOWNORMAL));
			if (ExecResult <= 32)
			{
				// The password is masked by replacing the exact quoted fragment added above, so it
				// never appears in the exception text.
				string shownParams = Params.Replace(" -P " + QuoteParam(Connection.Password), " -P ***");
				throw new System.Exception(string.Format("Error executing \"{0} {1}\". Code = {2}", fileName, shownParams, ExecResult));
			}
		}

		/// <summary>
		/// Passes the text as a single list item, so SaveToFile writes it whole, embedded line
		/// breaks included. Even an empty string gives Count 1, so a script file is still written.
		/// </summary>
		public static void RunServerToolConnection(TServerTool ServerTool, TCustomMSConnection Connection, [In] string SQLText)
		{
			TStringList tStringList = new TStringList();
			try
			{
				tStringList.Add(SQLText);
				RunServerTool(ServerTool, Connection, tStringList);
			}
			finally
			{
				((TStrings)tStringList).Free();
			}
		}

		/// <summary>
		/// Takes the SQL text and the connection from the dataset.
		/// </summary>
		public static void RunServerToolDataSet(TServerTool ServerTool, TCustomMSDataSet DataSet)
		{
			RunServerToolConnection(ServerTool, DataSet.Connection, TMSAccessUtils.GetOLEDBSQL(TMSAccessUtils.MetaTMSAccessUtils.Instance, DataSet));
		}

		/// <summary>
		/// Same as RunServerToolDataSet, but for a TMSSQL component.
		/// </summary>
		public static void RunServerToolMSSQL(TServerTool ServerTool, TMSSQL MSSQL)
		{
			RunServerToolConnection(ServerTool, MSSQL.Connection, TMSAccessUtils.GetOLEDBSQL(TMSAccessUtils.MetaTMSAccessUtils.Instance, MSSQL));
		}

		/// <summary>
		/// Binds designer property editors to specific component properties, then registers
		/// component editors with their forms and a shared utils class, and finally adds menu
		/// items.
		/// </summary>
		public static void Register()
		{
			DesignIntf.RegisterPropertyEditor(typeof(string), TMSConnection.MetaTMSConnection.Instance, "ConnectString", TMSConnectStringPropertyEditor.MetaTMSConnectStringPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(string), TMSConnection.MetaTMSConnection.Instance, "Server", TMSServerNamePropertyEditor.MetaTMSServerNamePropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(string), TMSConnection.MetaTMSConnection.Instance, "Database", TMSDatabaseNamePropertyEditor.MetaTMSDatabaseNamePropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TCustomConnectDialog), TMSConnection.MetaTMSConnection.Instance, "ConnectDialog", TMSConnectDialogPropertyEditor.MetaTMSConnectDialogPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(string), TMSCompactConnection.MetaTMSCompactConnection.Instance, "Database", TMSDatabaseNamePropertyEditor.MetaTMSDatabaseNamePropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TCustomConnectDialog), TMSCompactConnection.MetaTMSCompactConnection.Instance, "ConnectDialog", TMSConnectDialogPropertyEditor.MetaTMSConnectDialogPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSQuery.MetaTMSQuery.Instance, "SQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSQuery.MetaTMSQuery.Instance, "SQLDelete", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSQuery.MetaTMSQuery.Instance, "SQLInsert", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSQuery.MetaTMSQuery.Instance, "SQLRefresh", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSQuery.MetaTMSQuery.Instance, "SQLUpdate", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSSQL.MetaTMSSQL.Instance, "SQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
			// A null editor class hides this property in the designer. The same applies to
			// AllFieldsEditable below.
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSStoredProc.MetaTMSStoredProc.Instance, "SQL", null);
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSStoredProc.MetaTMSStoredProc.Instance, "SQLDelete", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSStoredProc.MetaTMSStoredProc.Instance, "SQLInsert", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSStoredProc.MetaTMSStoredProc.Instance, "SQLRefresh", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSStoredProc.MetaTMSStoredProc.Instance, "SQLUpdate", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSUpdateSQL.MetaTMSUpdateSQL.Instance, "InsertSQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSUpdateSQL.MetaTMSUpdateSQL.Instance, "ModifySQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSUpdateSQL.MetaTMSUpdateSQL.Instance, "DeleteSQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSUpdateSQL.MetaTMSUpdateSQL.Instance, "RefreshSQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(bool), TMSDataSetOptions.MetaTMSDataSetOptions.Instance, "AllFieldsEditable", null);
			DesignIntf.RegisterPropertyEditor(typeof(string), TMSMetadata.MetaTMSMetadata.Instance, "DatabaseName", TMSDatabaseNamePropertyEditor.MetaTMSDatabaseNamePropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(TStrings), TMSScript.MetaTMSScript.Instance, "SQL", TDAPropertyEditor.MetaTDAPropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(string), TMSServiceBroker.MetaTMSServiceBroker.Instance, "Service", TMSServicePropertyEditor.MetaTMSServicePropertyEditor.Instance);
			DesignIntf.RegisterPropertyEditor(typeof(string), TMSDump.MetaTMSDump.Instance, "TableNames", TMSTableNamesEditor.MetaTMSTableNamesEditor.Instance);
			DADesign.DARegisterComponentEditor(TMSConnection.MetaTMSConnection.Instance, TMSConnectionEditor.MetaTMSConnectionEditor.Instance, TMSConnectionEditorForm.MetaTMSConnectionEditorForm.Instance, TMSDesignUtilsAlias.MetaTMSDesignUtilsAlias.Instance);
			DADesign.DARegisterComponentEditor(TMSCompactConnection.MetaTMSCompactConnection.Instance, TMSCompactConnectionEditor.MetaTMSCompactConnectionEditor.Instance, TMSCompactConnectionEditorForm.MetaTMSCompactConnectionEditorForm.Instance, TMSDesignUtilsAlias.MetaTMSDesignUtilsAlias.Instance);
			DADesign.DARegisterComponentEditor(TMSQuery.MetaTMSQuery.Instance, TMSQueryEditor.MetaTMSQueryEditor.Instance, TMSQueryEditorForm.MetaTMSQueryEditorForm.Instance, TMSDesignUtilsAlias.MetaTMSDesignUtilsAlias.Instance);
			DADesign.DARegisterComponentEditor(TMSSQL.MetaTMSSQL.Instance, TMSSQLEditor.MetaTMSSQLEditor.Instance, TMSSQLEditorForm.MetaTMSSQLEditorForm.Instance, TMSDesignUtilsAlias.MetaTMSDesignUtilsAlias.Instance);
			DADesign.DARegisterComponentEditor(TMSTable.MetaTMSTable.Instance, TMSTableEditor.MetaTMSTableEditor.Instance, TDATableEditorForm.MetaTDATableEditorForm.Instance, TMSDesignUtilsAlias.MetaTMSDesignUtilsAlias.Instance);
			DADesign.DARegisterComponentEditor(TMSStoredProc.MetaTMSStoredProc.Instance, TMSStoredProcEditor.MetaTMSStoredProcEditor.Instance, TMSStoredProcEditorForm.MetaTMSStoredProcEditorForm.Instance, TMSDesignUtilsAlias.MetaTMSDesignUtilsAlias.Instance);
			DADesign.DARegisterComponentEditor(TMSUpdateSQL.MetaTMSUpdateSQL.Instance, TMSUpdateSQLEditor.MetaTMSUpdateSQLEditor.Instance, TMSUpdateSQLEditorForm.MetaTMSUpdateSQLEditorForm.Instance, TMSDesignUtilsAlias.MetaTMSDesignUtilsAlias.Instance);
			DADesign.DARegisterComponentEditor(TMSScript.MetaTMSScript.Instance, TMSScriptEditor.MetaTMSScriptEditor.Instance, TDAScriptEditorForm.MetaTDAScriptEditorForm.Instance, TMSDesignUtilsAlias.MetaTMSDesignUtilsAlias.Instance);
			DADesign.DARegisterComponentEditor(TMSDump.MetaTMSDump.Instance, TMSDumpEditor.MetaTMSDumpEditor.Instance, TMSDumpEditorForm.MetaTMSDumpEditorForm.Instance, TMSDesignUtilsAlias.MetaTMSDesignUtilsAlias.Instance);
			DesignIntf.RegisterComponentEditor(TMSDataSource.MetaTMSDataSource.Instance, TCRDataSourceEditor.MetaTCRDataSourceEditor.Instance);
			// Menu items are added using this module's instance handle.
			MSMenu.Menu.AddItems(WinUtils.HInstance());
		}

		/// <summary>
		/// Deletes every file listed in TmpFiles. The list itself is not emptied, and DeleteFile
		/// results are ignored. With Count 3, Stop goes from 2 to 3 and the loop deletes indexes 0,
		/// 1 and 2. An empty list skips the loop.
		/// </summary>
		internal static void ClearTmpFiles()
		{
			if (TmpFiles != null)
			{
				int Stop = TmpFiles.Count - 1;
				int I = 0;
				if (Stop >= I)
				{
					Stop++;
					do
					{
						SysUtils.DeleteFile(TmpFiles.get_Strings(I));
						I++;
					}
					while (I != Stop);
				}
			}
		}

		/// <summary>
		/// Reverses Initialization and relies on it having run, since Notificator must exist to be
		/// unregistered.
		/// </summary>
		public static void Finalization()
		{
			// Looks up the atom added in Initialization by the same string and deletes it.
			Windows.GlobalDeleteAtom(Windows.GlobalFindAtom("EC31E0F6A84A-404D-BD7F-DF2AAFBB6A31"));
			ClearTmpFiles();
			CachedServerList.Free();
			DesignIntf.UnregisterDesignNotification(Notificator);
		}

		/// <summary>
		/// Initialize MSDesign
		/// </summary>
		public static void Initialization()
		{
			// The list is recreated on every Initialization, so paths from earlier runs are
			// dropped without being deleted.
			TmpFiles = null;
			TmpFiles = new TStringList();
			Notificator = new TMSDesignNotification();
			DesignIntf.RegisterDesignNotification(Notificator);
			// Adds a global atom under a fixed name, which Finalization removes.
			Windows.GlobalAddAtom("EC31E0F6A84A-404D-BD7F-DF2AAFBB6A31");
		}
	}
}
