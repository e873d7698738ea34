namespace JallaRel.IbDac.Units
{
	/// <summary>The InterBase components' messages and the client-library info and blob-parameter item codes they use.</summary>
	public sealed class IBCConsts
	{
		public const byte isc_info_end = 1, isc_info_blob_num_segments = 4, isc_info_blob_max_segment = 5, isc_info_blob_total_length = 6,
			isc_info_blob_type = 7;
		public const byte isc_bpb_version1 = 1, isc_bpb_source_type = 1, isc_bpb_target_type = 2, isc_bpb_type = 3, isc_bpb_source_interp = 4,
			isc_bpb_target_interp = 5, isc_bpb_type_stream = 1;

		public const string SConnectionNotAssigned = "Connection is not assigned";
		public const string SConnectionClosed = "Connection is closed";
		public const string STransactionNotAssigned = "Transaction is not assigned";
		public const string STransAreDifferent = "Connection and dataset transactions are different";
		public const string SNotInTransaction = "Transaction is not active";
		public const string SNotInCachedUpdate = "Not in cached update mode";
		public const string SDatabaseNameMissing = "Database name is missing";
		public const string SEmptySQL = "SQL statement is empty";
		public const string SWrongSQLType = "Wrong SQL statement type";
		public const string SCantExecuteNonSelectStatement = "Cannot open a statement that returns no rows";
		public const string SCursorNotOpened = "Cursor is not opened";
		public const string SNoRows = "No rows returned";
		public const string SNotEnoughOutParameters = "Not enough output parameters";
		public const string SSQLInfoError = "Error reading statement information";
		public const string SKeyFieldNotFound = "Key field '%s' of '%s' not found";
		public const string SInvalidTable = "Invalid table name";
		public const string SInvalidColumn = "Invalid column name";
		public const string SBlobNotAllocatted = "Blob is not allocated";
		public const string SCantReadEmptyBlobID = "Cannot read a blob with an empty ID";
		public const string SCantSetReadPosition = "Cannot set the blob read position";
		public const string SCannotDisableBlobCache = "Cannot disable the blob cache";
		public const string SCannotDisableArrayCache = "Cannot disable the array cache";
		public const string SCannotChangeStreamed = "Cannot change the stream mode of an open blob";
		public const string SVarIsNotArray = "Value is not an array";
		public const string SInvalidDimension = "Invalid array dimension";
		public const string SArrayDimensionError = "Array dimension mismatch";
		public const string SArrayIndexError = "Array index %d out of bounds";
		public const string SConnectionOpen = "Connection is open";
		public const string SConnClosedOnTrStart = "Connection is closed: the transaction cannot start";
		public const string SInTransaction = "Transaction is active";
		public const string SNoConnectionsInTransaction = "The transaction has no connections";
		public const string SInvalidParamsArray = "Invalid parameters array";
		public const string SDPBConstantNotSupported = "Database parameter %s is not supported";
		public const string SDPBConstantUnknown = "Unknown database parameter %s";

		public sealed class TIBCConsts
		{
			public const string SParamIsNotStorable = "Parameter value cannot be stored";
		}
	}
}
