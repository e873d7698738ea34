using System.Globalization;
using System.Resources;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// The MySQL model's and editors' (017) messages, read from MySqlSR.resx in the culture the tools run in.
	/// </summary>
	public class MySqlSR
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new ResourceManager("JallaRel.DbTools.MySql.MySqlSR", typeof(MySqlSR).Assembly);
				return resourceMan;
			}
		}

		private static string GetString(string name)
		{
			return ResourceManager.GetString(name, ServiceManager.CultureInfo ?? CultureInfo.CurrentUICulture);
		}

		/// <summary>The message when an object's old definition could not be put back: {0} the object, {1} the error.</summary>
		/// <summary>A routine compiled for debugging has no body block to put the debug calls in.</summary>
		public static string CompileDebugError { get { return GetString("CompileDebugError"); } }

		public static string RestoreFailed
		{
			get { return GetString("RestoreFailed"); }
		}

		/// <summary>The message when a ping finds the connection's session gone (written from the key name).</summary>
		public static string ConnectionWasLost
		{
			get { return GetString("ConnectionWasLost"); }
		}

		public static string ViewSqlIsEmpty
		{
			get { return GetString("ViewSqlIsEmpty"); }
		}

		public static string DatabaseCreateCaption
		{
			get { return GetString("DatabaseCreateCaption"); }
		}

		public static string DatabaseEditCaption
		{
			get { return GetString("DatabaseEditCaption"); }
		}

		public static string EngineNotSupportsFK
		{
			get { return GetString("EngineNotSupportsFK"); }
		}

		public static string EventAltered
		{
			get { return GetString("EventAltered"); }
		}

		public static string EventCreated
		{
			get { return GetString("EventCreated"); }
		}

		public static string FulltextIndexColumnError
		{
			get { return GetString("FulltextIndexColumnError"); }
		}

		public static string MonthJanuary
		{
			get { return GetString("MonthJanuary"); }
		}

		public static string MonthFebruary
		{
			get { return GetString("MonthFebruary"); }
		}

		public static string MonthMarch
		{
			get { return GetString("MonthMarch"); }
		}

		public static string MonthApril
		{
			get { return GetString("MonthApril"); }
		}

		public static string MonthMay
		{
			get { return GetString("MonthMay"); }
		}

		public static string MonthJune
		{
			get { return GetString("MonthJune"); }
		}

		public static string MonthJuly
		{
			get { return GetString("MonthJuly"); }
		}

		public static string MonthAugust
		{
			get { return GetString("MonthAugust"); }
		}

		public static string MonthSeptember
		{
			get { return GetString("MonthSeptember"); }
		}

		public static string MonthOctober
		{
			get { return GetString("MonthOctober"); }
		}

		public static string MonthNovember
		{
			get { return GetString("MonthNovember"); }
		}

		public static string MonthDecember
		{
			get { return GetString("MonthDecember"); }
		}

		public static string NoFunctionName
		{
			get { return GetString("NoFunctionName"); }
		}

		public static string NoLibraryName
		{
			get { return GetString("NoLibraryName"); }
		}

		public static string NoProcedureName
		{
			get { return GetString("NoProcedureName"); }
		}

		public static string SetCustomInterval
		{
			get { return GetString("SetCustomInterval"); }
		}

		public static string SetDailyPattern
		{
			get { return GetString("SetDailyPattern"); }
		}

		public static string SetMonthlyPattern
		{
			get { return GetString("SetMonthlyPattern"); }
		}

		public static string SetStartTime
		{
			get { return GetString("SetStartTime"); }
		}

		public static string SetWeeklyPattern
		{
			get { return GetString("SetWeeklyPattern"); }
		}

		public static string SetYearlyPattern
		{
			get { return GetString("SetYearlyPattern"); }
		}

		public static string TimeIncorrect
		{
			get { return GetString("TimeIncorrect"); }
		}

		public static string ValuesEmpty
		{
			get { return GetString("ValuesEmpty"); }
		}
	

		// Read by the explorer nodes of the MySQL module (023).
		public static string DatabaseEdit
		{
			get { return GetString("DatabaseEdit"); }
		}

		public static string DebugIncorrectServerVersion
		{
			get { return GetString("DebugIncorrectServerVersion"); }
		}

		// The debugger's texts (023's Debugging/MySql): written from their key names; the originals are not in the tree.
		public static string DebugEngineUpdate
		{
			get { return GetString("DebugEngineUpdate"); }
		}

		public static string DebugUnknownVariable
		{
			get { return GetString("DebugUnknownVariable"); }
		}

		public static string DeployDebugEngine
		{
			get { return GetString("DeployDebugEngine"); }
		}

		public static string DeployDebugEngineCmdText
		{
			get { return GetString("DeployDebugEngineCmdText"); }
		}

		public static string DeployDebugEngineCmdTooltip
		{
			get { return GetString("DeployDebugEngineCmdTooltip"); }
		}

		public static string DeployDebugEngineRestrict
		{
			get { return GetString("DeployDebugEngineRestrict"); }
		}

		public static string DeployDebugSuccess
		{
			get { return GetString("DeployDebugSuccess"); }
		}

		public static string MySqlDE
		{
			get { return GetString("MySqlDE"); }
		}

		public static string TargetSession_EmptyCommand
		{
			get { return GetString("TargetSession_EmptyCommand"); }
		}

		public static string EventDropped
		{
			get { return GetString("EventDropped"); }
		}

		public static string Event_Disable
		{
			get { return GetString("Event_Disable"); }
		}

		public static string Event_Edit
		{
			get { return GetString("Event_Edit"); }
		}

		public static string Event_Enable
		{
			get { return GetString("Event_Enable"); }
		}

		public static string MaintenanceCmdText
		{
			get { return GetString("MaintenanceCmdText"); }
		}

		public static string MySqlDbObject_CompileDebugMenu
		{
			get { return GetString("MySqlDbObject_CompileDebugMenu"); }
		}

		public static string MySqlIndex_UnableDelete
		{
			get { return GetString("MySqlIndex_UnableDelete"); }
		}

		public static string NewDatabaseCmdText
		{
			get { return GetString("NewDatabaseCmdText"); }
		}

		public static string NewEventCmdText
		{
			get { return GetString("NewEventCmdText"); }
		}

		public static string NewEventShort
		{
			get { return GetString("NewEventShort"); }
		}

		public static string NewMySqlObjectForm_Udf
		{
			get { return GetString("NewMySqlObjectForm_Udf"); }
		}

		public static string NewUdf
		{
			get { return GetString("NewUdf"); }
		}

		public static string NewUdfShort
		{
			get { return GetString("NewUdfShort"); }
		}

		public static string TableFlush
		{
			get { return GetString("TableFlush"); }
		}

		public static string TableFlushed
		{
			get { return GetString("TableFlushed"); }
		}

		public static string Udf_Edit
		{
			get { return GetString("Udf_Edit"); }
		}

		/// <summary>The schema export wizard's options page (023).</summary>
		public static string OptionPage_Caption
		{
			get { return GetString("OptionPage_Caption"); }
		}

		public static string OptionPage_Description
		{
			get { return GetString("OptionPage_Description"); }
		}

		public static string MaintenanceWizard_Caption
		{
			get { return GetString("MaintenanceWizard_Caption"); }
		}

		public static string MaintenanceWizard_StartText
		{
			get { return GetString("MaintenanceWizard_StartText"); }
		}

		public static string MaintenanceWizard_ObjectPage_Caption
		{
			get { return GetString("MaintenanceWizard_ObjectPage_Caption"); }
		}

		public static string MaintenanceWizard_ObjectPage_Description
		{
			get { return GetString("MaintenanceWizard_ObjectPage_Description"); }
		}

		public static string MaintenanceWizard_ModePage_Caption
		{
			get { return GetString("MaintenanceWizard_ModePage_Caption"); }
		}

		public static string MaintenanceWizard_ModePage_Description
		{
			get { return GetString("MaintenanceWizard_ModePage_Description"); }
		}

		public static string MaintenanceWizard_CheckPage_Caption
		{
			get { return GetString("MaintenanceWizard_CheckPage_Caption"); }
		}

		public static string MaintenanceWizard_CheckPage_Description
		{
			get { return GetString("MaintenanceWizard_CheckPage_Description"); }
		}

		public static string MaintenanceWizard_RepairPage_Caption
		{
			get { return GetString("MaintenanceWizard_RepairPage_Caption"); }
		}

		public static string MaintenanceWizard_RepairPage_Description
		{
			get { return GetString("MaintenanceWizard_RepairPage_Description"); }
		}

		public static string MaintenanceModePage_AnalyzeDescription
		{
			get { return GetString("MaintenanceModePage_AnalyzeDescription"); }
		}

		public static string MaintenanceModePage_CheckDescription
		{
			get { return GetString("MaintenanceModePage_CheckDescription"); }
		}

		public static string MaintenanceModePage_OptimizeDescription
		{
			get { return GetString("MaintenanceModePage_OptimizeDescription"); }
		}

		public static string MaintenanceModePage_RepairDescription
		{
			get { return GetString("MaintenanceModePage_RepairDescription"); }
		}

		/// <summary>The object type of a database in the new-object form.</summary>
		public static string Database
		{
			get { return GetString("Database"); }
		}

		/// <summary>The new-object form's message for a location that is no database: {0} the name.</summary>
		public static string NewMySqlObjectForm_UnknownDatabase
		{
			get { return GetString("NewMySqlObjectForm_UnknownDatabase"); }
		}

		/// <summary>The message when a new object's database is not found.</summary>
		public static string DatabaseDoesNotExist
		{
			get { return GetString("DatabaseDoesNotExist"); }
		}

		// The server tools' texts (session manager, server health, service manager): written in MySqlSR.resx from the key names; the originals are not in the tree.
		public static string CannotLoadService { get { return GetString("CannotLoadService"); } }
		public static string MySqlServiceManagerCaption { get { return GetString("MySqlServiceManagerCaption"); } }
		public static string ServerHealthCaption { get { return GetString("ServerHealthCaption"); } }
		public static string ServiceActionFailed { get { return GetString("ServiceActionFailed"); } }
		public static string ServiceActionSucceeded { get { return GetString("ServiceActionSucceeded"); } }
		public static string ServiceAddMenu { get { return GetString("ServiceAddMenu"); } }
		public static string ServiceAlreadyInState { get { return GetString("ServiceAlreadyInState"); } }
		public static string ServiceAssociatedConnectionsMenu { get { return GetString("ServiceAssociatedConnectionsMenu"); } }
		public static string ServiceAttempting { get { return GetString("ServiceAttempting"); } }
		public static string ServiceControllerStatusContinuePending { get { return GetString("ServiceControllerStatusContinuePending"); } }
		public static string ServiceControllerStatusPausePending { get { return GetString("ServiceControllerStatusPausePending"); } }
		public static string ServiceControllerStatusPaused { get { return GetString("ServiceControllerStatusPaused"); } }
		public static string ServiceControllerStatusRunning { get { return GetString("ServiceControllerStatusRunning"); } }
		public static string ServiceControllerStatusStartPending { get { return GetString("ServiceControllerStatusStartPending"); } }
		public static string ServiceControllerStatusStopPending { get { return GetString("ServiceControllerStatusStopPending"); } }
		public static string ServiceControllerStatusStopped { get { return GetString("ServiceControllerStatusStopped"); } }
		public static string ServiceControllerStatusUnknown { get { return GetString("ServiceControllerStatusUnknown"); } }
		public static string ServiceHostText { get { return GetString("ServiceHostText"); } }
		public static string ServicePropertiesMenu { get { return GetString("ServicePropertiesMenu"); } }
		public static string ServiceRemoveMenu { get { return GetString("ServiceRemoveMenu"); } }
		public static string ServiceRestart { get { return GetString("ServiceRestart"); } }
		public static string ServiceServicesText { get { return GetString("ServiceServicesText"); } }
		public static string ServiceStart { get { return GetString("ServiceStart"); } }
		public static string ServiceStop { get { return GetString("ServiceStop"); } }
		public static string ServiceText { get { return GetString("ServiceText"); } }
		public static string SessionManagerCommand { get { return GetString("SessionManagerCommand"); } }
		public static string SessionManagerDatabase { get { return GetString("SessionManagerDatabase"); } }
		public static string SessionManagerHost { get { return GetString("SessionManagerHost"); } }
		public static string SessionManagerId { get { return GetString("SessionManagerId"); } }
		public static string SessionManagerKillQuery { get { return GetString("SessionManagerKillQuery"); } }
		public static string SessionManagerState { get { return GetString("SessionManagerState"); } }
		public static string SessionManagerTime { get { return GetString("SessionManagerTime"); } }
		public static string SessionManagerUser { get { return GetString("SessionManagerUser"); } }
		public static string VariableGroupCommands { get { return GetString("VariableGroupCommands"); } }
		public static string VariableGroupGeneral { get { return GetString("VariableGroupGeneral"); } }
		public static string VariableGroupHandler { get { return GetString("VariableGroupHandler"); } }
		public static string VariableGroupInnodb { get { return GetString("VariableGroupInnodb"); } }
		public static string VariableGroupLog { get { return GetString("VariableGroupLog"); } }
		public static string VariableGroupMemory { get { return GetString("VariableGroupMemory"); } }
		public static string VariableGroupMiscellaneous { get { return GetString("VariableGroupMiscellaneous"); } }
		public static string VariableGroupMyIsam { get { return GetString("VariableGroupMyIsam"); } }
		public static string VariableGroupNetwork { get { return GetString("VariableGroupNetwork"); } }
		public static string VariableGroupPerformance { get { return GetString("VariableGroupPerformance"); } }
		public static string VariableGroupSql { get { return GetString("VariableGroupSql"); } }
		public static string VariableGroupSsl { get { return GetString("VariableGroupSsl"); } }
		public static string VariableGroupThreads { get { return GetString("VariableGroupThreads"); } }
		public static string VariablesExportWizard_NameText { get { return GetString("VariablesExportWizard_NameText"); } }
		// The connection editor page's texts (023), written from their key names.
		public static string BrowseDataFolder { get { return GetString("BrowseDataFolder"); } }
		public static string BrowseInstallationFolder { get { return GetString("BrowseInstallationFolder"); } }
		public static string MySqlDataConnectionEditor_DirectoryNotFound { get { return GetString("MySqlDataConnectionEditor_DirectoryNotFound"); } }
	}
}
