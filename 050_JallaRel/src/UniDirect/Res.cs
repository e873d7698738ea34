/*
 * Collects the string keys this namespace uses for localized text, as constants on a class that
 * extends the shared Common.Res. Each key's value equals its constant's name, except the four
 * constants ending in Fmt, whose values drop that suffix; for example UnknownProviderFmt holds
 * "UnknownProvider".
 */
using JallaRel.Common;

namespace JallaRel.UniDirect
{
	/// <summary>
	/// Because these are const fields, their values are copied into each use site at compile time,
	/// so editing a value here takes effect in callers only after they are rebuilt.
	/// </summary>
	internal class Res : Common.Res
	{
		#region Resource keys
		// Connection properties
		internal const string Connection_ConnectionString      = "Connection_ConnectionString";
		/// <summary>
		/// Renaming a constant in this group leaves the key string unchanged, and editing the
		/// string changes the key without any compile error.
		/// </summary>
		internal const string Connection_DataSource            = "Connection_DataSource";
		internal const string Connection_Database              = "Connection_Database";
		internal const string Connection_ConnectionTimeout     = "Connection_ConnectionTimeout";
		internal const string Connection_State                 = "Connection_State";
		internal const string Connection_Provider              = "Connection_Provider";

		// Connection events
		internal const string Connection_StateChange           = "Connection_StateChange";
		/// <summary>
		/// Event keys share the Connection_ prefix with the property keys above, so only the suffix
		/// tells the two groups apart.
		/// </summary>
		internal const string Connection_InfoMessage           = "Connection_InfoMessage";

		// Data Adapter
		internal const string InvalidDestType = "InvalidDestType";
		internal const string DANeedInitialized = "DANeedInitialized";

		// Command builder
		internal const string DASingleCommandBuilder = "DASingleCommandBuilder";

		// Provider
		internal const string ProviderMustBeSpecified = "ProviderMustBeSpecified";
		/// <summary>
		/// The constant name ends in Fmt but the value does not, so code matching on the string
		/// must use "UnknownProvider".
		/// </summary>
		internal const string UnknownProviderFmt = "UnknownProvider";
		internal const string ConnectionMustBeOpened = "ConnectionMustBeOpened";
		internal const string MissingSelectCmdConn = "MissingSelectCmdConn";
		internal const string ProviderAlreadyRegisteredFmt = "ProviderAlreadyRegistered";
		internal const string UnknownProtocolName = "UnknownProtocolName";
		internal const string NoUnnamedParamSupplied = "NoUnnamedParamSupplied";
		internal const string ClassNameFormat = "ClassNameFormat";
		internal const string AsmNotLoaded = "AsmNotLoaded";
		internal const string SchemaNotSupported = "SchemaNotSupported";
		internal const string CouldNotCreateType = "CouldNotCreateType";
		internal const string MonitorNotInstalled = "MonitorNotInstalled";
		internal const string InvalidReturnValue = "InvalidReturnValue";
		internal const string AsmPropNotInit = "AsmPropNotInit";
		internal const string NamespacePropNotInit = "NamespacePropNotInit";
		internal const string NotSupportedFieldType = "NotSupportedFieldType";
		/// <summary>
		/// These two Fmt constants differ only by For versus By, so picking the wrong one yields
		/// the other key rather than a compile error.
		/// </summary>
		internal const string FeatureNotSupportedForProviderFmt = "FeatureNotSupportedForProvider";
		internal const string FeatureNotSupportedByProviderFmt = "FeatureNotSupportedByProvider";

		// MS Access Connection
		internal const string MsAccessConnection_CompactReclaimedSpace			= "MsAccessConnection_CompactReclaimedSpace";
		/// <summary>
		/// Entries in this group share one prefix, so only the part after it separates, for
		/// example, DatabasePassword from NewDatabasePassword.
		/// </summary>
		internal const string MsAccessConnection_CreateSystemDatabase			= "MsAccessConnection_CreateSystemDatabase";
		internal const string MsAccessConnection_DatabaseLockingMode			= "MsAccessConnection_DatabaseLockingMode";
		internal const string MsAccessConnection_DatabasePassword				= "MsAccessConnection_DatabasePassword";
		internal const string MsAccessConnection_DontCopyLocale					= "MsAccessConnection_DontCopyLocale";
		internal const string MsAccessConnection_EncryptDatabase				= "MsAccessConnection_EncryptDatabase";
		internal const string MsAccessConnection_EngineType						= "MsAccessConnection_EngineType";
		internal const string MsAccessConnection_GlobalBulkTransactions			= "MsAccessConnection_GlobalBulkTransactions";
		internal const string MsAccessConnection_GlobalPartialBulkOps			= "MsAccessConnection_GlobalPartialBulkOps";
		internal const string MsAccessConnection_LocaleIdentifier				= "MsAccessConnection_LocaleIdentifier";
		internal const string MsAccessConnection_Mode							= "MsAccessConnection_Mode";
		internal const string MsAccessConnection_NewDatabasePassword			= "MsAccessConnection_NewDatabasePassword";
		internal const string MsAccessConnection_RegistryPath					= "MsAccessConnection_RegistryPath";
		internal const string MsAccessConnection_SystemDatabase					= "MsAccessConnection_SystemDatabase";
		/// <summary>
		/// These two keys use the DbConnection_ prefix, although they sit among the
		/// MsAccessConnection_ entries.
		/// </summary>
		internal const string DbConnection_Password								= "DbConnection_Password";
		internal const string DbConnection_User									= "DbConnection_User";

		internal const string InvalidClob										= "InvalidClob";

		internal const string InvalidDialectValue								= "InvalidDialectValue";
		#endregion
	}
}
