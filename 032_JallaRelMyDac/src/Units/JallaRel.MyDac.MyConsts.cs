/*
 * Gathers constants for the data access layer: a default command timeout, two backslash-separated
 * key paths under SOFTWARE, and a long run of message identifiers. Each message constant holds a
 * lookup key rather than display text, and the TResourceKeyString attribute marks it as one. The
 * type initializer only forces the Delphi System unit to initialize and then calls the empty
 * Initialize. Reading a constant never triggers that initializer, because C# copies const values
 * into each use at compile time. Only a call to Initialize does.
 */
namespace JallaRel.MyDac.Units
{
	/// <summary>
	/// Sealed and holding only constants and static members, so callers use it as a container of
	/// values and never need an instance.
	/// </summary>
	public sealed class MyConsts
	{
		/// <summary>
		/// Declared as byte, so any new value must stay within 0 to 255. As a const, its value is
		/// copied into each caller at compile time, so a change needs those callers rebuilt.
		/// </summary>
		public const byte DefaultCommandTimeout = 0;
		/// <summary>
		/// The doubled backslashes in the C# literal each yield one separator, so at run time the
		/// value starts with a single backslash before SOFTWARE and has one backslash between
		/// segments.
		/// </summary>
		public const string KeyPath = "\\SOFTWARE\\JallaRel\\MyDAC\\Editors";
		/// <summary>
		/// A sibling of KeyPath under the same second segment, not nested inside it.
		/// </summary>
		public const string FontKeyPath = "\\SOFTWARE\\JallaRel\\SQLDesigner";
		/// <summary>
		/// Each key string is this class's full name, a colon, then the constant's own name. Every
		/// entry below keeps that pattern, so a new entry should follow it too or its key will not
		/// match the scheme the others use.
		/// </summary>
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SFieldNameNotDefined = "JallaRel.MyDac.MyConsts:SFieldNameNotDefined";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string sMultipleFieldsFound = "JallaRel.MyDac.MyConsts:sMultipleFieldsFound";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SEmptySQLStatement = "JallaRel.MyDac.MyConsts:SEmptySQLStatement";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SKeyFieldNotFound = "JallaRel.MyDac.MyConsts:SKeyFieldNotFound";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SBadStatementType = "JallaRel.MyDac.MyConsts:SBadStatementType";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SBadSQLObjectName = "JallaRel.MyDac.MyConsts:SBadSQLObjectName";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SNoResultSet = "JallaRel.MyDac.MyConsts:SNoResultSet";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SDataDirNotFound = "JallaRel.MyDac.MyConsts:SDataDirNotFound";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SBaseDirNotFound = "JallaRel.MyDac.MyConsts:SBaseDirNotFound";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SErrMsgNotFound = "JallaRel.MyDac.MyConsts:SErrMsgNotFound";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SEServInitErr = "JallaRel.MyDac.MyConsts:SEServInitErr";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SConnectionOpen = "JallaRel.MyDac.MyConsts:SConnectionOpen";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SEmptyTableNames = "JallaRel.MyDac.MyConsts:SEmptyTableNames";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SAreYouSureRestore = "JallaRel.MyDac.MyConsts:SAreYouSureRestore";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SAreYouSureKill = "JallaRel.MyDac.MyConsts:SAreYouSureKill";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SOpenNextPreparedSQL = "JallaRel.MyDac.MyConsts:SOpenNextPreparedSQL";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SOpenNextVsFetchAll = "JallaRel.MyDac.MyConsts:SOpenNextVsFetchAll";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string STimestampFieldRequired = "JallaRel.MyDac.MyConsts:STimestampFieldRequired";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SPrepareNotSupportedC = "JallaRel.MyDac.MyConsts:SPrepareNotSupportedC";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SPrepareNotSupportedS = "JallaRel.MyDac.MyConsts:SPrepareNotSupportedS";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SLockTableVsFetchAll = "JallaRel.MyDac.MyConsts:SLockTableVsFetchAll";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SNoRecordToLock = "JallaRel.MyDac.MyConsts:SNoRecordToLock";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SLockVsFetchAll = "JallaRel.MyDac.MyConsts:SLockVsFetchAll";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SLockWOSelect = "JallaRel.MyDac.MyConsts:SLockWOSelect";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SMustBeInTransaction = "JallaRel.MyDac.MyConsts:SMustBeInTransaction";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SDateEncodeError = "JallaRel.MyDac.MyConsts:SDateEncodeError";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SMyBuilderNA = "JallaRel.MyDac.MyConsts:SMyBuilderNA";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SParamNameUnknown = "JallaRel.MyDac.MyConsts:SParamNameUnknown";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SBadParamValue = "JallaRel.MyDac.MyConsts:SBadParamValue";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SParamNameMissing = "JallaRel.MyDac.MyConsts:SParamNameMissing";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SParamValueMissing = "JallaRel.MyDac.MyConsts:SParamValueMissing";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SInvalidChar = "JallaRel.MyDac.MyConsts:SInvalidChar";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SInvalidClientVersion = "JallaRel.MyDac.MyConsts:SInvalidClientVersion";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SInvalidUnComprBlobSize = "JallaRel.MyDac.MyConsts:SInvalidUnComprBlobSize";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SInvalidComprBlobSize = "JallaRel.MyDac.MyConsts:SInvalidComprBlobSize";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SInvalidComprBlobHeader = "JallaRel.MyDac.MyConsts:SInvalidComprBlobHeader";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SInvalidComprBlobData = "JallaRel.MyDac.MyConsts:SInvalidComprBlobData";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string STableMsgEvent = "JallaRel.MyDac.MyConsts:STableMsgEvent";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string sMultipleVariablesFound = "JallaRel.MyDac.MyConsts:sMultipleVariablesFound";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string sNoVariablesFound = "JallaRel.MyDac.MyConsts:sNoVariablesFound";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SWrongTblCount = "JallaRel.MyDac.MyConsts:SWrongTblCount";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SCannotIntercept = "JallaRel.MyDac.MyConsts:SCannotIntercept";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string STwoEmbServer = "JallaRel.MyDac.MyConsts:STwoEmbServer";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SBHCaption = "JallaRel.MyDac.MyConsts:SBHCaption";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SBHDatabase = "JallaRel.MyDac.MyConsts:SBHDatabase";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SBHUsers = "JallaRel.MyDac.MyConsts:SBHUsers";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SBHStoredProcStruct = "JallaRel.MyDac.MyConsts:SBHStoredProcStruct";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SBHTableStruct = "JallaRel.MyDac.MyConsts:SBHTableStruct";
		[global::Borland.Delphi.TResourceKeyString()]
		public const string SBHTableData = "JallaRel.MyDac.MyConsts:SBHTableData";
		/// <summary>
		/// Runs only when Initialize is first called, never on constant access. Asking the runtime
		/// to run this type's own initializer while it is already running on this thread returns at
		/// once. The real work is making the Delphi System unit ready before Initialize runs.
		/// </summary>
		static MyConsts()
		{
			global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MyConsts).TypeHandle);
			global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Borland.Delphi.Units.System).TypeHandle);
			// Trace of a first outside call to Initialize: the runtime enters this initializer,
			// which calls Initialize once. Then the outside call's own body runs, so the empty
			// body executes twice.
			Initialize();
		}
		
		/// <summary>
		/// Empty. Its only effect is that calling it forces the type initializer above to run
		/// first, so a call to it is the way to trigger that initialization.
		/// </summary>
		public static void Initialize()
		{
		}
	}
}
