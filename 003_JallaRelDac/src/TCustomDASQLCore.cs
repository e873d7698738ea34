using System;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// The fields of TCustomDASQL (TCustomDASQL.Methods.cs holds its methods), which no copy declares: written from the
	// methods that use them. Built with that file.
	public partial class TCustomDASQL
	{
		protected internal TCustomDAConnection FConnection;
		protected internal TCustomDADataSet FDataSet;
		protected internal TCRCommand FICommand;
		protected internal TStrings FSQL;
		protected internal string FNativeSQL;
		protected internal TDAParams FParams;
		protected internal TMacros FMacros;
		protected internal bool FParamCheck;
		protected internal bool FChangeCursor;
		protected internal bool FDesignCreate;
		protected internal bool FAutoCommit;
		protected internal bool FNonBlocking;
		protected internal bool FDebug;
		protected internal bool FLockDebug;
		protected internal bool FLockMacros;
		protected internal bool FLockAssembleSQL;
		protected internal string FStoredProcName;
		protected internal bool FStoredProcIsQuery;
		protected internal TAfterExecuteEvent FAfterExecute;
		protected internal bool Disposed_;
	}
}
