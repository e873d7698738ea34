using System;
using System.ComponentModel;
using System.Text;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	// The fields of TDAScript (TDAScript.cs holds its methods, which split the SQL text into statements with its
	// parser and run them through FCommand) and of the DAScript unit's classes, which no copy declares: written
	// from the methods that use them.
	public partial class TDAScript
	{
		public partial class dx { public static dx lq; }
		protected internal TCustomDASQL FCommand;
		protected internal TStrings FSQL;
		protected internal TMacros FMacros;
		protected internal TDataSource FDataSource;
		protected internal StringBuilder FBuffer;
		protected internal string FDelimiter, FCurrDelimiter;
		protected internal TDelimiterState FDelimiterState;
		protected internal TParser FParser, FSQLParser;
		/// <summary>The lexem the parser read last.</summary>
		protected internal string FSt;
		protected internal TStream FStream;
		protected internal TDAStatements FStatements;
		protected internal int FCurrentStatementIdx;
		protected internal int FStartPos, FStartLine, FStartOffset, FEndPos, FEndLine, FEndOffset, FErrorOffset;
		/// <summary>Where the next statement starts in the text.</summary>
		protected internal int FStmtOffset;
		/// <summary>Held while a step runs, so a break from another thread waits for it.</summary>
		protected internal TCriticalSection FcsBreakMultiThread = new TCriticalSection();
		protected internal bool FDesignCreate, FSQLActual, FAllowOptimization, FUseOptimization, FStatementsPopulating, Disposed_;
		protected internal TBeforeStatementExecuteEvent FBeforeExecute;
		protected internal TAfterStatementExecuteEvent FAfterExecute;
		protected internal TOnErrorEvent FOnError;
		/// <summary>The statement splitter of the DAScript unit (DAScript.cs); made on first use.</summary>
		protected internal TDAScriptProcessor FProcessor;

		/// <summary>The Delphi destructor the families override; Dispose runs it first.</summary>
		public virtual void Destroy() { }
		protected internal void CheckProcessor() => FProcessor ??= new TDAScriptProcessor(this);
		public TDATransaction Transaction { get => FCommand.Transaction; set => FCommand.Transaction = value; }
		protected internal virtual TDATransaction UsedTransaction() => FCommand.UsedTransaction();
	}

	public partial class TDAScriptProcessor
	{
		protected internal TDAScript FOwner;
	}

	public partial class TDAStatement
	{
		public class dw : TCollectionItem.__n60825413b35711fca7359582 { public static dw lp = new dw(); public dw() : base(typeof(TDAStatement)) { } }
		protected internal bool Disposed_;
	}

	public partial class TDAStatements
	{
		protected internal TDAScript FScript;
		public TDAStatements(TCollectionItem.__n60825413b35711fca7359582 ItemClass, TDAScript Script) : base((TClass)ItemClass) { FScript = Script; }
		/// <summary>Adds the statement found at the given place of the script.</summary>
		public virtual TDAStatement CreateStatement(int StatementType, bool Omit, int StartPos, int EndPos, int StartLine, int EndLine, int StartOffset, int EndOffset)
		{
			var Result = (TDAStatement)Add();
			Result.FStatementType = StatementType; Result.FOmit = Omit;
			Result.FStartPos = StartPos; Result.FEndPos = EndPos;
			Result.FStartLine = StartLine; Result.FEndLine = EndLine;
			Result.FStartOffset = StartOffset; Result.FEndOffset = EndOffset;
			return Result;
		}
	}

	public partial class TCustomDASQL
	{
		protected internal TDATransaction FTransaction;
		public TDATransaction Transaction { get => FTransaction; set => FTransaction = value; }
		/// <summary>The transaction the statement runs in: its own, else the connection's default.</summary>
		protected internal virtual TDATransaction UsedTransaction() => FTransaction ?? UsedConnection()?.DefaultTransaction;
	}

	public partial class TDBAccessUtils
	{
		// The class reference of TDBAccessUtils under the names the DAScript and DBAccess files spell.
		public class dj : TDBAccessUtilsClass { public static dj ld = new dj(); }
		public class du : TDBAccessUtilsClass { public static du mb = new du(); }
		public class MetaClass : TDBAccessUtilsClass { public static new MetaClass Instance = new MetaClass(); }
	}
}
