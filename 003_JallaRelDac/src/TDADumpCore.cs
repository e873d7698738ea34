using System;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// The DADump unit's pieces that no file declares, written from their callers: built with TDADump.cs.

	/// <summary>The dump's fields (its methods stand in TDADump.cs): the SQL it writes or the stream it writes to.</summary>
	public abstract partial class TDADump
	{
		public partial class TDADumpClass { public static TDADumpClass Prototype; }
		protected internal TCustomDAConnection FConnection;
		protected internal TStrings FSQL;
		protected internal TStrings FTables;
		protected internal TDADumpOptions FOptions;
		/// <summary>Where Backup writes while BackupToStream runs (else into SQL).</summary>
		protected internal TStream FStream;
		protected internal char FLeftQuote = '"', FRightQuote = '"';
		protected internal bool FDesignCreate, FDebug, Disposed_;
		protected internal TDABackupProgressEvent FOnBackupProgress;
		protected internal TDARestoreProgressEvent FOnRestoreProgress;
		protected internal TOnErrorEvent FOnError;
		/// <summary>Writes the SQL that rebuilds the tables (all of FTables, or the rows Query returns); each server family writes its own.</summary>
		protected internal abstract void InternalBackup(string Query);
		/// <summary>The Delphi destructor the families override; Dispose runs it first.</summary>
		public virtual void Destroy() { }
	}

	/// <summary>What a dump writes: which objects and how (DADump).</summary>
	[TUnitName("JallaRel.Dac.DADump")]
	public partial class TDADumpOptions : TPersistent
	{
		protected internal TDADump FOwner;
		protected internal bool FGenerateHeader = true, FAddDrop = true, FQuoteNames, FCompleteInsert;
		public TDADumpOptions(TDADump Owner) { FOwner = Owner; }
		/// <summary>Writes a comment header before the SQL.</summary>
		public bool GenerateHeader { get => FGenerateHeader; set => FGenerateHeader = value; }
		/// <summary>Writes DROP before each CREATE.</summary>
		public bool AddDrop { get => FAddDrop; set => FAddDrop = value; }
		public bool QuoteNames { get => FQuoteNames; set => FQuoteNames = value; }
		/// <summary>Names the columns in each INSERT.</summary>
		public bool CompleteInsert { get => FCompleteInsert; set => FCompleteInsert = value; }
		protected internal override void AssignTo(MarshalByRefObject Dest)
		{
			if (Dest is TDADumpOptions D)
			{
				D.GenerateHeader = GenerateHeader; D.AddDrop = AddDrop; D.QuoteNames = QuoteNames; D.CompleteInsert = CompleteInsert;
			}
			else base.AssignTo(Dest);
		}
	}
}
