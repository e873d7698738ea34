using System;

namespace JallaRel.Dac
{
	// The fields of the DBAccess option classes (JallaRel/JallaRel.Dac.cs holds their properties and setters),
	// which no copy declares: written from the properties that read them. Built with that file.
	public partial class TDAConnectionOptions
	{
		protected internal TCustomDAConnection FOwner;
		protected internal TSortType FDefaultSortType;
		protected internal bool FDisconnectedMode;
		protected internal bool FEnableBCD;
		protected internal bool FEnableFMTBCD;
		protected internal bool FKeepDesignConnected;
		protected internal bool FLocalFailover;
	}

	public partial class TDADataSetOptions
	{
		protected internal TCustomDADataSet FOwner;
		protected internal bool FAutoPrepare;
		protected internal bool FDefaultValues;
		protected internal int FDetailDelay;
		protected internal bool FEnableBCD;
		protected internal bool FEnableFMTBCD;
		protected internal bool FFieldsOrigin;
		protected internal bool FFlatBuffers;
		protected internal bool FFullRefresh;
		protected internal bool FLocalMasterDetail;
		protected internal bool FLongStrings;
		protected internal bool FNumberRange;
		protected internal bool FPrepareUpdateSQL;
		protected internal bool FQueryRecCount;
		protected internal bool FQuoteNames;
		protected internal bool FRemoveOnRefresh;
		protected internal bool FRequiredFields;
		protected internal bool FReturnParams;
		protected internal bool FSetFieldsReadOnly;
		protected internal bool FStrictUpdate;
		protected internal bool FTrimFixedChar;
		protected internal bool FTrimVarChar;
		protected internal bool FUpdateAllFields;
		protected internal int FUpdateBatchSize;
	}
}
