/*
 * Declares the event signatures and byte-backed enumerations used by the MSAccess unit for
 * datasets, connections, locking, change notifications and metadata queries. Every enum numbers
 * its members in sequence from zero, so a value stored or sent as a byte depends on where the
 * member sits.
 */
using Borland.Vcl;
using Borland.Delphi;

namespace JallaRel.Sdac {
	/// <summary>
	/// A notification handler receives the dataset together with three separate classifications,
	/// giving what changed, where the change came from and what kind of notification it is.
	/// </summary>
	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSAccess")]
	public delegate void TMSChangeNotificationEvent(object Sender, TCustomMSDataSet DataSet, TMSNotificationInfo NotificationInfo, TMSNotificationSource NotificationSource, TMSNotificationType NotificationType);

	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSAccess")]
	public delegate void TMSConnectionInfoMessageEvent(object Sender, EMSError E);

	/// <summary>
	/// Unlike the other handlers, the sender is typed as the dataset itself, and the statement
	/// kinds arrive as a set value together with the parameters.
	/// </summary>
	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSAccess")]
	public delegate void TMSUpdateExecuteEvent(TCustomMSDataSet Sender, JallaRel.Dac.TStatementTypes StatementTypes, TMSParams Params);

	/// <summary>
	/// Both lock enums are two-member byte values, where zero is the first option listed.
	/// </summary>
	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSAccess")]
	public enum TMSLockObject : byte {
		loRow = 0,	// $0000
		loTable = 1,	// $0001
	}

	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSAccess")]
	public enum TMSLockType : byte {
		ltUpdate = 0,	// $0000
		ltExclusive = 1,	// $0001
	}

	/// <summary>
	/// The members run from 0 to 15 in declaration order. Adding a member anywhere except the end
	/// renumbers every member after it.
	/// </summary>
	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSAccess")]
	public enum TMSNotificationInfo : byte {
		niAlter = 0,	// $0000
		niDelete = 1,	// $0001
		niDrop = 2,	// $0002
		niError = 3,	// $0003
		niInsert = 4,	// $0004
		niInvalid = 5,	// $0005
		niIsolation = 6,	// $0006
		niOptions = 7,	// $0007
		niPreviousFire = 8,	// $0008
		niQuery = 9,	// $0009
		niResource = 10,	// $000A
		niRestart = 11,	// $000B
		niTemplateLimit = 12,	// $000C
		niTruncate = 13,	// $000D
		niUnknown = 14,	// $000E
		niUpdate = 15,	// $000F
	}

	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSAccess")]
	public enum TMSNotificationSource : byte {
		nsClient = 0,	// $0000
		nsData = 1,	// $0001
		nsDatabase = 2,	// $0002
		nsEnvironment = 3,	// $0003
		nsExecution = 4,	// $0004
		nsObject = 5,	// $0005
		nsStatement = 6,	// $0006
		nsSystem = 7,	// $0007
		nsTimeout = 8,	// $0008
		nsUnknown = 9,	// $0009
	}

	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSAccess")]
	public enum TMSNotificationType : byte {
		ntChange = 0,	// $0000
		ntSubscribe = 1,	// $0001
		ntUnknown = 2,	// $0002
	}

	/// <summary>
	/// The ordinals run from 0 to 37 in sequence. Code that converts between this enum and a byte
	/// therefore has to keep this exact order.
	/// </summary>
	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSAccess")]
	public enum TMSObjectType : byte {
		otDatabases = 0,	// $0000
		otColumnPrivileges = 1,	// $0001
		otColumns = 2,	// $0002
		otForeignKeys = 3,	// $0003
		otPrimaryKeys = 4,	// $0004
		otIndexes = 5,	// $0005
		otServerTypes = 6,	// $0006
		otSchemata = 7,	// $0007
		otStatistics = 8,	// $0008
		otStoredProcs = 9,	// $0009
		otStoredProcParams = 10,	// $000A
		otAliases = 11,	// $000B
		otTables = 12,	// $000C
		otSynonyms = 13,	// $000D
		otSystemTables = 14,	// $000E
		otViews = 15,	// $000F
		otGlobalTempTables = 16,	// $0010
		otLocalTempTables = 17,	// $0011
		otSystemViews = 18,	// $0012
		/// <summary>
		/// The Info members follow their plain counterparts as a separate block of ordinals from 19
		/// to 27, so each one has its own value.
		/// </summary>
		otAliasesInfo = 19,	// $0013
		otTablesInfo = 20,	// $0014
		otSynonymsInfo = 21,	// $0015
		otSystemTablesInfo = 22,	// $0016
		otViewsInfo = 23,	// $0017
		otGlobalTempTablesInfo = 24,	// $0018
		otLocalTempTablesInfo = 25,	// $0019
		otExternalTablesInfo = 26,	// $001A
		otSystemViewsInfo = 27,	// $001B
		otTableConstraints = 28,	// $001C
		otTablePrivileges = 29,	// $001D
		otLinkedServers = 30,	// $001E
		otAssemblies = 31,	// $001F
		otAssemblyDependencies = 32,	// $0020
		otUserTypes = 33,	// $0021
		otXMLCollections = 34,	// $0022
		otCheckConstraints = 35,	// $0023
		otCheckConstraintsByTable = 36,	// $0024
		otTableStatistics = 37,	// $0025
	}
}
