/*
 * Defines resource-key strings for the messages of the OCI data-access layer, and a static helper
 * class that works on unmanaged OCI object memory. OraObjectAssign and NestTableAssign call each
 * other to walk an object type's attributes. They reach embedded objects by offset, referenced
 * objects by reading a pointer first, and nested collections element by element through OCI
 * collection calls. The cache size getters and setters read and write attributes on the shared
 * OraCall.hOCIEnv handle. GetOraType checks the shared ObjectTypes registry before it builds a new
 * type. The static constructor allocates unmanaged buffers, and Finalization frees them together
 * with the registry, so those buffers can be used only between the two.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
namespace JallaRel.Odac.Units
{
	/// <summary>
	/// Each constant is a lookup key of the form "JallaRel.Odac.OraConsts:" followed by the
	/// constant's own name. The attribute marks it as a resource key, and the text shown to users
	/// is looked up by this key. Renaming a constant without changing its key, or the other way
	/// round, breaks that match.
	/// </summary>
	public sealed class OraConsts
	{
		[TResourceKeyString]
		public const string SSessionNotDefined = "JallaRel.Odac.OraConsts:SSessionNotDefined";
		[TResourceKeyString]
		public const string SSessionNotConnected = "JallaRel.Odac.OraConsts:SSessionNotConnected";
		[TResourceKeyString]
		public const string SUnsupportedDataType = "JallaRel.Odac.OraConsts:SUnsupportedDataType";
		[TResourceKeyString]
		public const string SInvalidBufferSize = "JallaRel.Odac.OraConsts:SInvalidBufferSize";
		[TResourceKeyString]
		public const string SParamIsNotStorable = "JallaRel.Odac.OraConsts:SParamIsNotStorable";
		[TResourceKeyString]
		public const string SCannotChangeBufferSize = "JallaRel.Odac.OraConsts:SCannotChangeBufferSize";
		[TResourceKeyString]
		public const string SInvalidIndex = "JallaRel.Odac.OraConsts:SInvalidIndex";
		[TResourceKeyString]
		public const string SInvalidTableType = "JallaRel.Odac.OraConsts:SInvalidTableType";
		[TResourceKeyString]
		public const string SInvalidNationalType = "JallaRel.Odac.OraConsts:SInvalidNationalType";
		[TResourceKeyString]
		public const string SInvalidDmlArrayType = "JallaRel.Odac.OraConsts:SInvalidDmlArrayType";
		[TResourceKeyString]
		public const string SCursorNotOpened = "JallaRel.Odac.OraConsts:SCursorNotOpened";
		[TResourceKeyString]
		public const string SCursorOpened = "JallaRel.Odac.OraConsts:SCursorOpened";
		[TResourceKeyString]
		public const string SArrayParam = "JallaRel.Odac.OraConsts:SArrayParam";
		[TResourceKeyString]
		public const string STooManyInputParams = "JallaRel.Odac.OraConsts:STooManyInputParams";
		[TResourceKeyString]
		public const string SNotEnoughInputParams = "JallaRel.Odac.OraConsts:SNotEnoughInputParams";
		[TResourceKeyString]
		public const string STooNanyOutputParams = "JallaRel.Odac.OraConsts:STooNanyOutputParams";
		[TResourceKeyString]
		public const string SNotEnoughOutputParams = "JallaRel.Odac.OraConsts:SNotEnoughOutputParams";
		[TResourceKeyString]
		public const string SNotRows = "JallaRel.Odac.OraConsts:SNotRows";
		[TResourceKeyString]
		public const string SPackageNotExist = "JallaRel.Odac.OraConsts:SPackageNotExist";
		[TResourceKeyString]
		public const string SNoOCISvcCtx = "JallaRel.Odac.OraConsts:SNoOCISvcCtx";
		[TResourceKeyString]
		public const string SObjectNotExist = "JallaRel.Odac.OraConsts:SObjectNotExist";
		[TResourceKeyString]
		public const string SNoObjectType = "JallaRel.Odac.OraConsts:SNoObjectType";
		[TResourceKeyString]
		public const string SObjectNotAllocated = "JallaRel.Odac.OraConsts:SObjectNotAllocated";
		[TResourceKeyString]
		public const string SObjectIsCached = "JallaRel.Odac.OraConsts:SObjectIsCached";
		[TResourceKeyString]
		public const string SNeedThreadSafety = "JallaRel.Odac.OraConsts:SNeedThreadSafety";
		[TResourceKeyString]
		public const string SParamNotFound = "JallaRel.Odac.OraConsts:SParamNotFound";
		[TResourceKeyString]
		public const string SReopenNotAllowed = "JallaRel.Odac.OraConsts:SReopenNotAllowed";
		[TResourceKeyString]
		public const string SLobNotAllocatted = "JallaRel.Odac.OraConsts:SLobNotAllocatted";
		[TResourceKeyString]
		public const string SSvcCtxNotDefined = "JallaRel.Odac.OraConsts:SSvcCtxNotDefined";
		[TResourceKeyString]
		public const string SNeedParamType = "JallaRel.Odac.OraConsts:SNeedParamType";
		[TResourceKeyString]
		public const string SLobNotInited = "JallaRel.Odac.OraConsts:SLobNotInited";
		[TResourceKeyString]
		public const string SCannotDisableLobCache = "JallaRel.Odac.OraConsts:SCannotDisableLobCache";
		[TResourceKeyString]
		public const string SInvalidConnectString = "JallaRel.Odac.OraConsts:SInvalidConnectString";
		[TResourceKeyString]
		public const string SHomeNameDiffers = "JallaRel.Odac.OraConsts:SHomeNameDiffers";
		[TResourceKeyString]
		public const string SDirectDiffers = "JallaRel.Odac.OraConsts:SDirectDiffers";
		[TResourceKeyString]
		public const string SCannotChangeParams = "JallaRel.Odac.OraConsts:SCannotChangeParams";
		[TResourceKeyString]
		public const string SNoCorrespondParam = "JallaRel.Odac.OraConsts:SNoCorrespondParam";
		[TResourceKeyString]
		public const string SNeedBlobType = "JallaRel.Odac.OraConsts:SNeedBlobType";
		[TResourceKeyString]
		public const string SNeedLobType = "JallaRel.Odac.OraConsts:SNeedLobType";
		[TResourceKeyString]
		public const string SNeedFileType = "JallaRel.Odac.OraConsts:SNeedFileType";
		[TResourceKeyString]
		public const string SNeedObjectType = "JallaRel.Odac.OraConsts:SNeedObjectType";
		[TResourceKeyString]
		public const string SNeedTimeStampType = "JallaRel.Odac.OraConsts:SNeedTimeStampType";
		[TResourceKeyString]
		public const string SNeedIntervalType = "JallaRel.Odac.OraConsts:SNeedIntervalType";
		[TResourceKeyString]
		public const string SNeedNumberType = "JallaRel.Odac.OraConsts:SNeedNumberType";
		[TResourceKeyString]
		public const string SMissingDataSetField = "JallaRel.Odac.OraConsts:SMissingDataSetField";
		[TResourceKeyString]
		public const string SColumnNotFound = "JallaRel.Odac.OraConsts:SColumnNotFound";
		[TResourceKeyString]
		public const string SUpdatingTableNotDef = "JallaRel.Odac.OraConsts:SUpdatingTableNotDef";
		[TResourceKeyString]
		public const string SCannotWriteExpandedField = "JallaRel.Odac.OraConsts:SCannotWriteExpandedField";
		[TResourceKeyString]
		public const string SCannotReadKeyFields = "JallaRel.Odac.OraConsts:SCannotReadKeyFields";
		[TResourceKeyString]
		public const string SInvalidTimeStamp = "JallaRel.Odac.OraConsts:SInvalidTimeStamp";
		[TResourceKeyString]
		public const string SInvalidInterval = "JallaRel.Odac.OraConsts:SInvalidInterval";
		[TResourceKeyString]
		public const string SCannotConvertStrToBool = "JallaRel.Odac.OraConsts:SCannotConvertStrToBool";
		[TResourceKeyString]
		public const string SNoTimers = "JallaRel.Odac.OraConsts:SNoTimers";
		[TResourceKeyString]
		public const string SBlobNotExpanded = "JallaRel.Odac.OraConsts:SBlobNotExpanded";
		[TResourceKeyString]
		public const string SAlerterReceiveFailed = "JallaRel.Odac.OraConsts:SAlerterReceiveFailed";
		[TResourceKeyString]
		public const string SAlerterSendFailed = "JallaRel.Odac.OraConsts:SAlerterSendFailed";
		[TResourceKeyString]
		public const string SOLiteSchemaNotSupported = "JallaRel.Odac.OraConsts:SOLiteSchemaNotSupported";
		[TResourceKeyString]
		public const string SDirectPathLoadingNotSupportedWithDirect = "JallaRel.Odac.OraConsts:SDirectPathLoadingNotSupportedWithDirect";
		[TResourceKeyString]
		public const string SProxyPoolNotSupportedWithDirect = "JallaRel.Odac.OraConsts:SProxyPoolNotSupportedWithDirect";
		[TResourceKeyString]
		public const string SOCIPoolNotSupportedWithDirect = "JallaRel.Odac.OraConsts:SOCIPoolNotSupportedWithDirect";
		[TResourceKeyString]
		public const string SOCIPoolNotSupported = "JallaRel.Odac.OraConsts:SOCIPoolNotSupported";
		[TResourceKeyString]
		public const string SMTSPoolNotSupportedWithDirect = "JallaRel.Odac.OraConsts:SMTSPoolNotSupportedWithDirect";
		[TResourceKeyString]
		public const string SStmtCacheNotSupportedWithDirect = "JallaRel.Odac.OraConsts:SStmtCacheNotSupportedWithDirect";
		[TResourceKeyString]
		public const string SClientIdentifierFirstCharShouldNotBeColon = "JallaRel.Odac.OraConsts:SClientIdentifierFirstCharShouldNotBeColon";
		[TResourceKeyString]
		public const string SCannotStartTransactionWithoutId = "JallaRel.Odac.OraConsts:SCannotStartTransactionWithoutId";
		[TResourceKeyString]
		public const string STransactionIdTooLong = "JallaRel.Odac.OraConsts:STransactionIdTooLong";
		[TResourceKeyString]
		public const string SDetachNotSupportedWithMTS = "JallaRel.Odac.OraConsts:SDetachNotSupportedWithMTS";
		[TResourceKeyString]
		public const string STransactionNotSupportedWithDirect = "JallaRel.Odac.OraConsts:STransactionNotSupportedWithDirect";
		[TResourceKeyString]
		public const string SReadOnlyNotSupportedWithMTS = "JallaRel.Odac.OraConsts:SReadOnlyNotSupportedWithMTS";
		[TResourceKeyString]
		public const string SChangeNotifyOperationsCannotBeEmpty = "JallaRel.Odac.OraConsts:SChangeNotifyOperationsCannotBeEmpty";
		[TResourceKeyString]
		public const string SChangeNotifyNotSupportedWithDirect = "JallaRel.Odac.OraConsts:SChangeNotifyNotSupportedWithDirect";
		[TResourceKeyString]
		public const string SChangeNotifyOCIVersion = "JallaRel.Odac.OraConsts:SChangeNotifyOCIVersion";
		[TResourceKeyString]
		public const string SChangeNotifyServerVersion = "JallaRel.Odac.OraConsts:SChangeNotifyServerVersion";
		[TResourceKeyString]
		public const string SQueueNotFound = "JallaRel.Odac.OraConsts:SQueueNotFound";
		[TResourceKeyString]
		public const string SQueueTableNotFound = "JallaRel.Odac.OraConsts:SQueueTableNotFound";
		[TResourceKeyString]
		public const string SUnknownPayloadType = "JallaRel.Odac.OraConsts:SUnknownPayloadType";
		[TResourceKeyString]
		public const string SUnknownSortOrder = "JallaRel.Odac.OraConsts:SUnknownSortOrder";
		[TResourceKeyString]
		public const string SUnknownRecipientsType = "JallaRel.Odac.OraConsts:SUnknownRecipientsType";
		[TResourceKeyString]
		public const string SUnknownMessageGrouping = "JallaRel.Odac.OraConsts:SUnknownMessageGrouping";
		[TResourceKeyString]
		public const string SUnknownCompatibility = "JallaRel.Odac.OraConsts:SUnknownCompatibility";
		[TResourceKeyString]
		public const string SUnknownSecurityValue = "JallaRel.Odac.OraConsts:SUnknownSecurityValue";
		[TResourceKeyString]
		public const string SUnknownQueueType = "JallaRel.Odac.OraConsts:SUnknownQueueType";
		[TResourceKeyString]
		public const string SSubscriptionNotSupportedWithDirect = "JallaRel.Odac.OraConsts:SSubscriptionNotSupportedWithDirect";
		[TResourceKeyString]
		public const string SSubscriptionOracleVersion = "JallaRel.Odac.OraConsts:SSubscriptionOracleVersion";
		[TResourceKeyString]
		public const string SPurgeNotSupported = "JallaRel.Odac.OraConsts:SPurgeNotSupported";
		[TResourceKeyString]
		public const string SEnqueueArrayNotSupported = "JallaRel.Odac.OraConsts:SEnqueueArrayNotSupported";
		[TResourceKeyString]
		public const string SPayloadArrayTypeNotFound = "JallaRel.Odac.OraConsts:SPayloadArrayTypeNotFound";
		[TResourceKeyString]
		public const string SMessagesNotEnqueued = "JallaRel.Odac.OraConsts:SMessagesNotEnqueued";
		[TResourceKeyString]
		public const string SQueueTableNameNotDefined = "JallaRel.Odac.OraConsts:SQueueTableNameNotDefined";
		[TResourceKeyString]
		public const string SQueueNameNotDefined = "JallaRel.Odac.OraConsts:SQueueNameNotDefined";
		[TResourceKeyString]
		public const string SPlSqlTraceNotSet = "JallaRel.Odac.OraConsts:SPlSqlTraceNotSet";
		[TResourceKeyString]
		public const string SBadCallParameterPrepare = "JallaRel.Odac.OraConsts:SBadCallParameterPrepare";
		[TResourceKeyString]
		public const string SNoSessionsInTransaction = "JallaRel.Odac.OraConsts:SNoSessionsInTransaction";
		[TResourceKeyString]
		public const string SSessionInTransactionNotConnected = "JallaRel.Odac.OraConsts:SSessionInTransactionNotConnected";
	}
	/// <summary>
	/// Static state shared by every caller of the class. The unmanaged buffers exist from the
	/// static constructor until Finalization frees them.
	/// </summary>
	public sealed class OraObjects
	{
		/// <summary>
		/// Registry that GetOraType searches first. Finalization frees it and sets it to null.
		/// </summary>
		public static TObjectTypes ObjectTypes;
		/// <summary>
		/// 2-byte unmanaged block that the static constructor sets to 0.
		/// </summary>
		internal static IntPtr NotNullInd;
		/// <summary>
		/// 100-byte unmanaged block of 50 two-byte entries, each set to -1.
		/// </summary>
		internal static IntPtr NullIndStruct;
		/// <summary>
		/// 22-byte unmanaged block allocated in the static constructor.
		/// </summary>
		internal static IntPtr NullOCINumber;
		/// <summary>
		/// Unmanaged block sized to OCIDate.
		/// </summary>
		internal static IntPtr NullOCIDate;
		/// <summary>
		/// Pointer-sized unmanaged block that holds a zero pointer.
		/// </summary>
		internal static IntPtr NullOCIString;
		/// <summary>
		/// Copies the object-typed attributes of one OCI object instance into another by recursing
		/// over OType's attributes, each found at its Offset from the start of the instance.
		/// Attributes with a null ObjectType, or with a DataType other than 15 or 18, are left
		/// alone here. If either pointer is zero the method returns at once, which also ends the
		/// recursion when a referenced sub-object's pointer is zero.
		/// </summary>
		public static void OraObjectAssign(IntPtr OCIEnv, IntPtr Source, IntPtr Dest, TOraType OType)
		{
			if (Source != IntPtr.Zero && Dest != IntPtr.Zero)
			{
				for (int i = 0; i <= OType.AttributeCount - 1; i++)
				{
					TAttribute attribute = OType[i];
					if (attribute.ObjectType != null)
					{
						switch (attribute.DataType)
						{
							case 15:
							{
								// A final type is laid out inline, so the sub-object starts at
								// Source + Offset. Otherwise the slot holds a pointer that must be
								// read first. For example, with Offset 16 the final case recurses
								// on Source+16, while the other case recurses on the address
								// stored at Source+16.
								if ((attribute.ObjectType as TOraType).FFinal)
								{
									OraObjectAssign(OCIEnv, (IntPtr)(Source.ToInt64() + (long)attribute.Offset), (IntPtr)(Dest.ToInt64() + (long)attribute.Offset), attribute.ObjectType as TOraType);
								}
								else
								{
									OraObjectAssign(OCIEnv, Marshal.ReadIntPtr((IntPtr)(Source.ToInt64() + (long)attribute.Offset)), Marshal.ReadIntPtr((IntPtr)(Dest.ToInt64() + (long)attribute.Offset)), attribute.ObjectType as TOraType);
								}
								break;
							}
							case 18:
							{
								// The slot at Offset holds a pointer to the collection, so both
								// the source and destination pointers are read before
								// NestTableAssign copies it.
								NestTableAssign(OCIEnv, Marshal.ReadIntPtr((IntPtr)(Source.ToInt64() + (long)attribute.Offset)), Marshal.ReadIntPtr((IntPtr)(Dest.ToInt64() + (long)attribute.Offset)), attribute.ObjectType as TOraType);
								break;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Copies a collection from Source to Dest position by position with OCI collection calls,
		/// then recurses into the attributes of each copied element that have DataType 15. It runs
		/// only when both pointers are non-zero and OType's first attribute has DataType 15, 17 or
		/// 18. For any other first attribute type Dest is left as it was.
		/// </summary>
		public static void NestTableAssign(IntPtr OCIEnv, IntPtr Source, IntPtr Dest, TOraType OType)
		{
			IntPtr destElem = default(IntPtr);
			IntPtr sourceElem = default(IntPtr);
			IntPtr elemInd = default(IntPtr);
			int size = default(int);
			if (Source != IntPtr.Zero && Dest != IntPtr.Zero && (OType[0].DataType == 15 || (OType[0].DataType >= 17 && OType[0].DataType < 19)))
			{
				int exists = 1;
				// size receives the element count OCI reports for Source. When size is 0, limit
				// (0) is less than index (1) and the loop below is skipped.
				OraCall.Check(OraCall.OCITableSize(OCIEnv, OraCall.hOCIError, Source, ref size), IntPtr.Zero);
				// index counts from 1, while OCI gets index - 1, a zero-based position. limit is
				// raised by one so the do-while stops after index equals size. For size 3, limit
				// becomes 4 and positions 0, 1 and 2 are copied.
				int index = 1;
				int limit = size;
				if (limit >= index)
				{
					limit++;
					do
					{
						OraCall.Check(OraCall.OCICollGetElem(OCIEnv, OraCall.hOCIError, Source, index - 1, ref exists, ref sourceElem, ref elemInd), IntPtr.Zero);
						// Copying stops at the first position OCI reports as not existing, so
						// elements after that position are not copied.
						if (exists != 1)
						{
							break;
						}
						// Writes the source element and its indicator into Dest at the same
						// zero-based position.
						OraCall.Check(OraCall.OCICollAssignElem(OCIEnv, OraCall.hOCIError, index - 1, sourceElem, elemInd, Dest), IntPtr.Zero);
						int destExists = 1;
						// The copied element is fetched back from Dest to get its address in
						// Dest's memory, which the attribute offsets below are applied to. elemInd
						// is overwritten here and refreshed by the next source fetch.
						OraCall.Check(OraCall.OCICollGetElem(OCIEnv, OraCall.hOCIError, Dest, index - 1, ref destExists, ref destElem, ref elemInd), IntPtr.Zero);
						for (int i = 0; i <= OType.AttributeCount - 1; i++)
						{
							TAttribute attribute = OType[i];
							// Only attributes with DataType 15 recurse. Each is addressed at the
							// element's address plus the attribute's Offset, in both the source
							// and destination elements.
							if (attribute.DataType == 15)
							{
								OraObjectAssign(OCIEnv, (IntPtr)(sourceElem.ToInt64() + (long)attribute.Offset), (IntPtr)(destElem.ToInt64() + (long)attribute.Offset), attribute.ObjectType as TOraType);
							}
						}
						index++;
					}
					while (index != limit);
				}
			}
		}
		/// <summary>
		/// Reads attribute code 35 from the shared environment handle (handle type 1) into an int.
		/// SetObjectCacheMaxSize writes the same code, so the two must keep using the same value.
		/// </summary>
		public static int GetObjectCacheMaxSize()
		{
			int result = default(int);
			OraCall.Check(OraCall.OCIAttrGet2(OraCall.hOCIEnv, 1, ref result, IntPtr.Zero, 35, OraCall.hOCIError), IntPtr.Zero);
			return result;
		}
		public static void SetObjectCacheMaxSize(int Value)
		{
			// Value is passed by reference as the attribute buffer, with size 0, on the same
			// handle and code 35 that the getter reads.
			OraCall.Check(OraCall.OCIAttrSet2(OraCall.hOCIEnv, 1, ref Value, 0, 35, OraCall.hOCIError), IntPtr.Zero);
		}
		/// <summary>
		/// Reads attribute code 34 from the shared environment handle. It is paired with
		/// SetObjectCacheOptSize, which writes the same code.
		/// </summary>
		public static int GetObjectCacheOptSize()
		{
			int result = default(int);
			OraCall.Check(OraCall.OCIAttrGet2(OraCall.hOCIEnv, 1, ref result, IntPtr.Zero, 34, OraCall.hOCIError), IntPtr.Zero);
			return result;
		}
		public static void SetObjectCacheOptSize(int Value)
		{
			// Writes Value under code 34 on the same handle that GetObjectCacheOptSize reads.
			OraCall.Check(OraCall.OCIAttrSet2(OraCall.hOCIEnv, 1, ref Value, 0, 34, OraCall.hOCIError), IntPtr.Zero);
		}
		/// <summary>
		/// Returns the type that ObjectTypes finds for this service context and name. A new
		/// TOraType is built when the registry is null or has no match. While ObjectTypes is null,
		/// as after Finalization, every call builds a fresh instance.
		/// </summary>
		public static TObjectType GetOraType(IntPtr SvcCtx, string Name)
		{
			TObjectType oraType;
			if (ObjectTypes != null)
			{
				oraType = ObjectTypes.FindType(SvcCtx, Name);
			}
			else
			{
				oraType = null;
			}
			if (oraType == null)
			{
				oraType = new TOraType(SvcCtx, Name);
			}
			return oraType;
		}
		public static void Finalization()
		{
			// ObjectTypes is set to null after Free so that later GetOraType calls skip the freed
			// registry and build their own types.
			if (ObjectTypes != null)
			{
				ObjectTypes.Free();
				ObjectTypes = null;
			}
			// These five blocks come from AllocHGlobal in the static constructor and are released
			// here with FreeHGlobal.
			Marshal.FreeHGlobal(NotNullInd);
			Marshal.FreeHGlobal(NullIndStruct);
			Marshal.FreeHGlobal(NullOCINumber);
			Marshal.FreeHGlobal(NullOCIDate);
			Marshal.FreeHGlobal(NullOCIString);
		}
		/// <summary>
		/// Passes Finalization to __na72c6c8fc57917a5275fac75, clears the registry, and then
		/// allocates and fills the shared unmanaged blocks declared above.
		/// </summary>
		static unsafe OraObjects()
		{
			Borland.Delphi.Units.System.__na72c6c8fc57917a5275fac75(Finalization);
			ObjectTypes = null;
			// A 2-byte block, written as a 16-bit 0.
			NotNullInd = Marshal.AllocHGlobal(2);
			Marshal.WriteInt16(NotNullInd, 0);
			// 50 entries of 2 bytes each, 100 bytes in all, which the loop below fills with -1.
			NullIndStruct = Marshal.AllocHGlobal(50 * 2);
			int entry = 0;
			do
			{
				// entry << 1 turns the entry number into a byte offset for 2-byte entries. For
				// example, entry 3 is written at offset 6.
				Marshal.WriteInt16(NullIndStruct, entry << 1, -1);
				// The loop ends once entry reaches 50, so entries 0 through 49 are written and the
				// last one sits at offset 98.
				entry++;
			}
			while (entry != 50);
			// Allocates a 22-byte block for NullOCINumber.
			NullOCINumber = Marshal.AllocHGlobal(22);
			// Uses the unmanaged size of the OCIDate struct. Taking sizeof of this struct needs
			// the unsafe context declared on this constructor.
			NullOCIDate = Marshal.AllocHGlobal(sizeof(OCIDate));
			// A block the size of one pointer, filled with IntPtr.Zero on the next line.
			NullOCIString = Marshal.AllocHGlobal(sizeof(IntPtr));
			Marshal.WriteIntPtr(NullOCIString, IntPtr.Zero);
		}
	}
}
