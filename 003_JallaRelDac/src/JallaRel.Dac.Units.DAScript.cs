/*
 * Runs a multi-statement SQL script, held in a string list, a stream or a file, against a database
 * connection. The script text lives in FSQL, and every edit fires SQLChanged, which rescans
 * macros, stops a running pass and drops the cached statement list. Execute connects through
 * either the attached DataSet or an internal command, then hands control to a processor object
 * through repeated ExecuteNext calls. Buffered SQL is flushed into InternalExecute, which loads
 * the script's macros and params into the target and routes failures through the OnError handler.
 * The remaining members forward standard component, persistence and streaming calls to helper
 * classes.
 */
namespace JallaRel.Dac
{
	//---------------------------------------------------------------------------
	//  TDAScript
	//---------------------------------------------------------------------------

	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DAScript")]
	public partial class TDAScript : System.ComponentModel.Component, System.IDisposable, Borland.Vcl.__n540d45434920155a96117943,
		Borland.Vcl.__n55dcf512b8b3d981086a5e3e
	{
		/// <summary>
		/// Carries the filer so DefineProperties can pass it by reference to the static
		/// HasMacroData, which reads the filer's Ancestor to decide whether macro data has to be
		/// written.
		/// </summary>
		private struct FilerFrame
		{
			public Borland.Vcl.TFiler Filer;
		}

		//  protected members

		protected internal TCustomDAConnection GetConnection()
		{
			return FCommand.Connection;
		}

		protected internal void SetConnection(TCustomDAConnection Value)
		{
			FCommand.Connection = Value;
		}

		/// <summary>
		/// Reads the transaction through TDBAccessUtils from the internal command, so it reflects
		/// the command and not the attached DataSet; UsedTransaction is the variant that prefers
		/// the DataSet.
		/// </summary>
		protected internal TDATransaction GetTransaction()
		{
			return TDBAccessUtils.GetTransaction(TDBAccessUtils.du.mb, FCommand);
		}

		protected internal void SetTransaction(TDATransaction Value)
		{
			TDBAccessUtils.SetTransaction(TDBAccessUtils.du.mb, FCommand, Value);
		}

		/// <summary>
		/// True only when the command's own transaction field is non-null; stored_Transaction
		/// relies on this to decide whether the Transaction property is streamed.
		/// </summary>
		protected internal bool IsTransactionStored()
		{
			return (TDBAccessUtils.GetFTransaction(TDBAccessUtils.du.mb, FCommand) != null);
		}

		/// <summary>
		/// Virtual hook that CheckProcessor and CreateProcessor use to pick the processor class;
		/// overrides supply the concrete class for a given connection type.
		/// </summary>
		protected internal virtual TDAScriptProcessor.el GetProcessorClass()
		{
			Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DAScript.pas", 925);
			return TDAScriptProcessor.el.ms;
		}

		/// <summary>
		/// Replaces the processor only when a different object is passed, so re-setting the current
		/// one does not free it. The old processor is freed first, and the macro list is switched
		/// to the new processor's parser class so later macro scans parse the same way the
		/// processor does.
		/// </summary>
		protected internal virtual void SetProcessor(TDAScriptProcessor Value)
		{
			if (!object.Equals((object)Value, (object)FProcessor))
			{
				FreeProcessor();
				FProcessor = Value;
				FMacros.SetParserClass(FProcessor.GetParserClass());
			}
		}

		protected internal void CreateProcessor()
		{
			// The factory result goes through an as-cast, so an object of any other type arrives
			// here as null.
			SetProcessor(GetProcessorClass().__n44d8890f883820620ec58307(this) as TDAScriptProcessor);
		}

		/// <summary>
		/// Clearing the field after freeing lets CheckProcessor see that there is no instance and
		/// build a new one.
		/// </summary>
		protected internal void FreeProcessor()
		{
			FProcessor?.Free();
			FProcessor = null;
		}

		/// <summary>
		/// IsInstanceOfType returns false for null, so this both creates the first processor on
		/// demand and swaps out one whose type no longer matches GetProcessorClass. Execute,
		/// ExecuteNext and GetStatements call this before they touch FProcessor.
		/// </summary>
		protected internal void CheckProcessor()
		{
			if (!GetProcessorClass().InstanceType().IsInstanceOfType((object)FProcessor))
			{
				FreeProcessor();
				CreateProcessor();
			}
		}

		protected internal virtual TCustomDAConnection UsedConnection()
		{
			return TDBAccessUtils.UsedConnection(TDBAccessUtils.du.mb, FCommand);
		}

		/// <summary>
		/// Prefers the DataSet when one is attached, matching InternalExecute, which also sends SQL
		/// to the DataSet in that case.
		/// </summary>
		protected internal TDATransaction UsedTransaction()
		{
			if (DataSet != null)
				return TDBAccessUtils.UsedTransaction(TDBAccessUtils.du.mb, DataSet);
			else
				return TDBAccessUtils.UsedTransaction(TDBAccessUtils.du.mb, FCommand);
		}

		protected internal string GetSQLText(int StartLine, int EndLine, int StartOffset, int EndOffset, int Length)
		{
			int I;
			int C;
			System.Text.StringBuilder S = new System.Text.StringBuilder(Length);
			string Result = null;

			try
			{
				// Result is refreshed on every pass, so when StartLine is greater than EndLine the
				// body never runs and null is returned.
				for (I = StartLine; I <= EndLine; I++)
				{
					// Only the first line starts past StartOffset; every later line starts at
					// column 1.
					if (I == StartLine)
						C = StartOffset + 1;
					else
						C = 1;
					int Last;
					// Only the last line is cut at EndOffset; middle lines run to their full
					// length, and a null line counts as length 0.
					if (I == EndLine)
						Last = EndOffset + 1;
					else
					{
						string Line = FSQL.get_Strings(I);
						Last = Line?.Length ?? 0;
					}
					S.Append(Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(FSQL.get_Strings(I), C, Last - C + 1));
					// A CRLF goes between lines but not after the last one, so a single-line span
					// gets no line break.
					if (I != EndLine)
						S.Append("\r\n");
					Result = S.ToString();
				}
			}
			finally
			{
				Borland.Delphi.TObjectHelper.Free((object)S);
			}
			return Result;
		}

		/// <summary>
		/// The assignment is skipped when the comparison reports no difference in text, which
		/// avoids firing SQLChanged and dropping the cached statements for nothing.
		/// </summary>
		protected internal void SetSQL(Borland.Vcl.TStrings Value)
		{
			if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FSQL.Text, Value.Text) != 0)
			{
				// The TStringList update bracket batches the change notification, so SQLChanged
				// runs once for the whole Assign; the finally keeps the update count balanced if
				// Assign throws.
				FSQL.BeginUpdate();
				try
				{
					FSQL.Assign((System.MarshalByRefObject)Value);
				}
				finally
				{
					FSQL.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Hooked to FSQL.OnChange in the constructor. Macros are rescanned from the new text, any
		/// running pass is stopped, and the statement cache is freed so the next Statements read
		/// parses the new script again.
		/// </summary>
		protected internal void SQLChanged(object Sender)
		{
			FMacros.Scan(FSQL.Text);
			// BreakExec also zeroes the statement position fields, so StartPos, EndLine and the
			// others read 0 after an edit.
			BreakExec();
			FStatements?.Free();
			FStatements = null;
			FSQLActual = true;
		}

		protected internal bool GetDebug()
		{
			return FCommand.Debug;
		}

		protected internal void SetDebug(bool Value)
		{
			FCommand.Debug = Value;
		}

		protected internal void SetMacros(TMacros Value)
		{
			FMacros.Assign((System.MarshalByRefObject)Value);
		}

		protected internal TCustomDADataSet GetDataSet()
		{
			return (TCustomDADataSet)(object)FDataSource.DataSet;
		}

		protected internal void SetDataSet(TCustomDADataSet Value)
		{
			FDataSource.DataSet = (Borland.Vcl.TDataSet)Value;
		}

		/// <summary>
		/// Returns the DataSet's params when a DataSet is attached, otherwise the internal
		/// command's params; the same split decides where InternalExecute sends SQL.
		/// </summary>
		protected internal TDAParams GetParams()
		{
			if (DataSet != null)
				return DataSet.Params;
			else
				return FCommand.Params;
		}

		/// <summary>
		/// The flag is kept here so the AutoCommit getter can return it, and is pushed to the
		/// command at once so later executions use it.
		/// </summary>
		protected internal void SetAutoCommit(bool Value)
		{
			FAutoCommit = Value;
			TDBAccessUtils.SetAutoCommit(TDBAccessUtils.du.mb, FCommand, FAutoCommit);
		}

		/// <summary>
		/// Writes straight into the processor, so FProcessor must already exist here. The Delimiter
		/// property setter only stores FDelimiter; Execute copies FDelimiter into the processor's
		/// current delimiter when it starts.
		/// </summary>
		protected internal void SetDelimiter([System.Runtime.InteropServices.In] string Value)
		{
			FDelimiter = Value;
			FProcessor.FCurrDelimiter = FDelimiter;
			FProcessor.FDelimiterState = TDelimiterState.dsNone;
		}

		/// <summary>
		/// The delimiter is streamed only when it compares different from ";", the value the
		/// constructor sets.
		/// </summary>
		protected internal bool IsDelimiterStored()
		{
			return (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FDelimiter, ";") != 0);
		}

		/// <summary>
		/// Runs after streaming has finished; FDesignCreate, set in the constructor from the
		/// component state, is cleared here.
		/// </summary>
		protected internal virtual void Loaded()
		{
			Borland.Vcl.TComponentHelper.Loaded((System.ComponentModel.Component)this);
			FDesignCreate = false;
		}
		/// <summary>
		/// The explicit interface members throughout the class forward to the protected virtual
		/// methods, so overrides in subclasses also take effect when the framework calls through
		/// the interface.
		/// </summary>
		void Borland.Vcl.__n540d45434920155a96117943.Loaded()
		{
			this.Loaded();
		}

		/// <summary>
		/// Registers the custom "MacroData" property. Together with stored_Macros returning false,
		/// this makes the macro collection reach the form stream only through ReadMacroData and
		/// WriteMacroData.
		/// </summary>
		protected internal virtual void DefineProperties(Borland.Vcl.TFiler Filer)
		{
			FilerFrame Storage;
			Storage.Filer = Filer;
			Borland.Vcl.TComponentHelper.DefineProperties((System.ComponentModel.Component)this, Storage.Filer);
			// The last argument is the write condition; HasMacroData computes it from the filer's
			// ancestor.
			Storage.Filer.DefineProperty("MacroData", new Borland.Vcl.TReaderProc(ReadMacroData), new Borland.Vcl.TWriterProc(WriteMacroData), HasMacroData(this, ref Storage));
		}
		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.DefineProperties(Borland.Vcl.TFiler Filer)
		{
			this.DefineProperties(Filer);
		}

		protected internal void ReadMacroData(Borland.Vcl.TReader Reader)
		{
			// Consumes the value-type marker that WriteCollection writes ahead of the items,
			// before the collection items are read into FMacros.
			Reader.ReadValue();
			Reader.ReadCollection((Borland.Vcl.TCollection)FMacros);
		}

		protected internal void WriteMacroData(Borland.Vcl.TWriter Writer)
		{
			Writer.WriteCollection((Borland.Vcl.TCollection)FMacros);
		}

		/// <summary>
		/// Copies the connection, SQL text, Debug, macros and delimiter to another TDAScript;
		/// DataSet, transaction, AutoCommit and event handlers are not copied. Any other
		/// destination type goes to the standard persistence helper.
		/// </summary>
		protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
		{
			if ((object)Dest is TDAScript)
			{
				((object)Dest as TDAScript).SetConnection(GetConnection());
				((object)Dest as TDAScript).SQL.Text = SQL.Text;
				((object)Dest as TDAScript).Debug = Debug;
				((object)Dest as TDAScript).Macros = Macros;
				((object)Dest as TDAScript).Delimiter = Delimiter;
			}
			else
				Borland.Vcl.TPersistentHelper.AssignTo((System.MarshalByRefObject)this, Dest);
		}
		void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.AssignTo(System.MarshalByRefObject Dest)
		{
			this.AssignTo(Dest);
		}

		/// <summary>
		/// The command is created with no owner, so this script must free it, which Dispose does.
		/// </summary>
		protected internal virtual TCustomDASQL CreateCommand()
		{
			return new TCustomDASQL(null);
		}

		/// <summary>
		/// The base version ignores the exception and reports the current statement's offset;
		/// overrides can use E to refine it before OnError sees it.
		/// </summary>
		protected internal virtual void CalculateErrorOffset(System.Exception E)
		{
			FErrorOffset = FStmtOffset;
		}

		protected internal virtual TDAStatements CreateStatementsObject()
		{
			return new TDAStatements(TDAStatement.ej.mq, this);
		}

		/// <summary>
		/// Builds the statement list on first use by running a full Execute with
		/// FStatementsPopulating set, during which Execute skips connecting and disconnecting.
		/// FStatements is assigned before that pass, and later calls return the cache until
		/// SQLChanged frees it.
		/// </summary>
		protected internal TDAStatements GetStatements()
		{
			if (FStatements == null)
			{
				CheckProcessor();
				FStatements = CreateStatementsObject();
				FProcessor.FStatementsPopulating = true;
				try
				{
					Execute();
				}
				finally
				{
					// The flag is reset in finally so a failed parse does not leave later Execute
					// calls skipping the connect step.
					FProcessor.FStatementsPopulating = false;
				}
			}
			return FStatements;
		}

		/// <summary>
		/// Only one stream can be attached at a time. A non-null FStream reaches the assertion call
		/// with "Assertion failure", and the caller still owns the stream.
		/// </summary>
		protected internal void Open(Borland.Vcl.TStream Stream)
		{
			if (FStream != null)
				Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DAScript.pas", 766);
			FStream = Stream;
		}

		/// <summary>
		/// Only detaches the stream; freeing it stays with the caller, as ExecuteFile shows.
		/// </summary>
		protected internal void Close()
		{
			FStream = null;
		}

		/// <summary>
		/// Runs one chunk of SQL. The text and macros go to the DataSet when one is attached,
		/// otherwise to the internal command. Passed Params are copied in by value. BreakExec comes
		/// back true only when the OnError handler picks eaAbort.
		/// </summary>
		protected internal void InternalExecute([System.Runtime.InteropServices.In] string SQL, out bool BreakExec, TDAParams Params = null)
		{
			int I;
			int Last;
			TMacros Macros;
			TErrorAction Action;
			TDAParams QueryParams;
			BreakExec = false;
			if (DataSet != null)
			{
				DataSet.SQL.Text = SQL;
				QueryParams = DataSet.Params;
				Macros = DataSet.Macros;
			}
			else
			{
				FCommand.SQL.Text = SQL;
				QueryParams = FCommand.Params;
				Macros = FCommand.Macros;
			}
			if (QueryParams == null)
				Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DAScript.pas", 794);
			if (Params != null)
				QueryParams.AssignValues((Borland.Vcl.TParams)Params);
			if (Macros == null)
				Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DAScript.pas", 798);
			// Each macro of the target is overwritten by the script macro of the same name, so the
			// script's macro values win over whatever the target held.
			Last = Macros.Count - 1;
			for (I = 0; I <= Last; I++)
			{
				Macros[I].Assign((System.MarshalByRefObject)MacroByName(Macros[I].Name));
			}
			try
			{
				if (DataSet != null)
					DataSet.Execute();
				else
					FCommand.Execute();
			}
			catch (Borland.Vcl.EAbort AbortException)
			{
				// EAbort is recorded in the static field and rethrown without calling
				// CalculateErrorOffset or OnError.
				Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = AbortException;
				throw;
			}
			catch (System.Exception E)
			{
				Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = E;
				// The error offset is computed before OnError runs, so a handler can read
				// ErrorOffset.
				CalculateErrorOffset(E);
				// With no handler assigned the action stays eaException: the exception goes to
				// ApplicationHandleException and the script carries on.
				Action = TErrorAction.eaException;
				if (FOnError != null)
					FOnError.Invoke(this, E, Borland.Vcl.Units.SysUtils.Trim(SQL), ref Action);
				// eaAbort swallows the error and asks the caller to stop, eaFail rethrows the
				// original exception, and any value not listed is swallowed with execution
				// continuing.
				switch (Action)
				{
					case TErrorAction.eaAbort:
						BreakExec = true;
						break;
					case TErrorAction.eaFail:
						throw;
					case TErrorAction.eaException:
						Borland.Vcl.Units.Classes.ApplicationHandleException.Invoke((object)E);
						break;
				}
				// Cleared only on the swallow paths; the rethrow path leaves this method before
				// reaching this line.
				Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
			}
		}

		/// <summary>
		/// Sends the buffered text as one chunk. An empty buffer runs nothing and reports no break.
		/// </summary>
		protected internal void Flush(out bool BreakExec)
		{
			try
			{
				if (FBuffer.Length != 0)
					InternalExecute(FBuffer.ToString(), out BreakExec, null);
				else
					BreakExec = false;
			}
			finally
			{
				// The buffer is emptied even when InternalExecute throws, so failed text is not
				// sent again by a later flush.
				FBuffer.Length = 0;
			}
		}

		protected internal TDATransaction Transaction
		{
			get
			{
				return GetTransaction();
			}
			set
			{
				SetTransaction(value);
			}
		}

		/// <summary>
		/// Streaming predicate for Transaction; see IsTransactionStored.
		/// </summary>
		protected internal bool stored_Transaction()
		{
			return IsTransactionStored();
		}

		/// <summary>
		/// The OnChange hook is set before anything else writes FSQL, so every later edit goes
		/// through SQLChanged.
		/// </summary>
		public TDAScript(System.ComponentModel.Component Owner)
		{
			Borland.Vcl.TComponentHelper.Create((System.ComponentModel.Component)this, Owner);
			FcsBreakMultiThread = new Borland.Vcl.TCriticalSection();
			FDataSource = new Borland.Vcl.TDataSource((System.ComponentModel.Component)null);
			FSQL = new Borland.Vcl.TStringList();
			((object)FSQL as Borland.Vcl.TStringList).OnChange = new Borland.Vcl.TNotifyEvent(SQLChanged);
			// CreateCommand is virtual and called from the constructor, so an override runs before
			// subclass fields have been initialised.
			FCommand = CreateCommand();
			// The command starts with autocommit off, matching the default false of FAutoCommit.
			TDBAccessUtils.SetAutoCommit(TDBAccessUtils.du.mb, FCommand, false);
			FMacros = new TMacros(null);
			FOnError = null;
			FErrorOffset = 0L;
			FDelimiter = ";";
			FSQLActual = true;
			FBuffer = new System.Text.StringBuilder();
			FBreakExecution = false;
			// Reads bit 16 of the component state while the object is being constructed.
			FDesignCreate = ((int)Borland.Vcl.TComponentHelper.get_ComponentState((System.ComponentModel.Component)this) & 16) != 0;
		}

		/// <summary>
		/// Frees every owned helper exactly once; Disposed_ makes a second call do nothing.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				FMacros.Free();
				FCommand.Free();
				FSQL.Free();
				FDataSource.Free();
				Borland.Delphi.TObjectHelper.Free((object)FBuffer);
				FStatements?.Free();
				FProcessor?.Free();
				((Borland.Vcl.TSynchroObject)FcsBreakMultiThread).Free();
				base.Dispose();
				Disposed_ = true;
			}
		}

		/// <summary>
		/// Full run. It clears any earlier break request, connects unless this is a
		/// statement-parsing pass, loops ExecuteNext until it returns false or a break is
		/// requested, and then flushes leftover buffered SQL. The finally blocks drop the parser
		/// under the break lock and then re-enable controls and disconnect.
		/// </summary>
		public virtual void Execute()
		{
			// Resetting here means a BreakExec issued before Execute starts has no effect on this
			// run.
			FBreakExecution = false;
			CheckProcessor();
			if (!FProcessor.FStatementsPopulating)
			{
				if (DataSet != null)
				{
					// A missing connection raises EDatabaseError before controls are disabled, so
					// nothing has to be undone.
					if (TDBAccessUtils.UsedConnection(TDBAccessUtils.du.mb, DataSet) == null)
						throw new Borland.Vcl.EDatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"));
					DataSet.DisableControls();
					try
					{
						TDBAccessUtils.InternalConnect(TDBAccessUtils.du.mb, TDBAccessUtils.UsedConnection(TDBAccessUtils.du.mb, DataSet));
					}
					catch
					{
						// The connect sits outside the outer try, so a failed connect must
						// re-enable the controls here; the finally further down would not run.
						DataSet.EnableControls();
						throw;
					}
				}
				else
				{
					if (TDBAccessUtils.UsedConnection(TDBAccessUtils.du.mb, FCommand) == null)
						throw new Borland.Vcl.EDatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"));
					TDBAccessUtils.InternalConnect(TDBAccessUtils.du.mb, TDBAccessUtils.UsedConnection(TDBAccessUtils.du.mb, FCommand));
				}
			}
			try
			{
				// FAllowOptimization is true only while statements run and goes back to false in
				// the finally, so it never stays set after an error.
				FAllowOptimization = true;
				try
				{
					FProcessor.FCurrDelimiter = FDelimiter;
					// The empty body is intended: ExecuteNext does the work, and the condition
					// stops on false or on a break request from another thread.
					do
					{
					} while (!(FBreakExecution || !ExecuteNext()));
					// Text still in the buffer after the last statement is sent unless a break was
					// requested, and an eaAbort reply during that flush sets FBreakExecution.
					if (!FBreakExecution)
						Flush(out FBreakExecution);
				}
				finally
				{
					FAllowOptimization = false;
					// The parser is freed under the same lock that BreakExec takes, so a break
					// from another thread never reaches a parser that is being freed.
					FcsBreakMultiThread.Enter();
					try
					{
						FProcessor.FParser?.Free();
						FProcessor.FParser = null;
					}
					finally
					{
						FcsBreakMultiThread.Leave();
					}
				}
			}
			finally
			{
				// Mirrors the connect step: during a statement-parsing pass no connection was
				// opened, so none is closed.
				if (!FProcessor.FStatementsPopulating)
				{
					if (DataSet != null)
					{
						DataSet.EnableControls();
						TDBAccessUtils.InternalDisconnect(TDBAccessUtils.du.mb, TDBAccessUtils.UsedConnection(TDBAccessUtils.du.mb, DataSet));
					}
					else
						TDBAccessUtils.InternalDisconnect(TDBAccessUtils.du.mb, TDBAccessUtils.UsedConnection(TDBAccessUtils.du.mb, FCommand));
				}
			}
		}

		/// <summary>
		/// The stream is detached in finally, so a failed run leaves the script ready for the next
		/// Open.
		/// </summary>
		public void ExecuteStream(Borland.Vcl.TStream Stream)
		{
			Open(Stream);
			try
			{
				Execute();
			}
			finally
			{
				Close();
			}
		}

		/// <summary>
		/// The file stream is created and freed here; ExecuteStream only attaches and detaches it.
		/// </summary>
		public void ExecuteFile([System.Runtime.InteropServices.In] string FileName)
		{
			Borland.Vcl.TFileStream Stream = new Borland.Vcl.TFileStream(FileName, (ushort)0);
			try
			{
				ExecuteStream(Stream);
			}
			finally
			{
				((Borland.Vcl.TStream)Stream).Free();
			}
		}

		public virtual bool ExecuteNext()
		{
			CheckProcessor();
			return FProcessor.ExecuteNext();
		}

		/// <summary>
		/// May be called from another thread. The flag stops the Execute loop, and the critical
		/// section keeps the processor call and the position reset from overlapping the parser
		/// cleanup in Execute.
		/// </summary>
		public virtual void BreakExec()
		{
			FBreakExecution = true;
			FcsBreakMultiThread.Enter();
			try
			{
				if (FProcessor != null)
					FProcessor.BreakExec();
				// FStmtOffset and the start and end position and line fields go to 0; FStartOffset
				// and FEndOffset keep their values.
				FStmtOffset = 0L;
				FStartPos = 0L;
				FStartLine = 0L;
				FEndPos = 0L;
				FEndLine = 0L;
			}
			finally
			{
				FcsBreakMultiThread.Leave();
			}
		}

		public TMacro FindMacro(string Name)
		{
			return FMacros.FindMacro(Name);
		}

		/// <summary>
		/// InternalExecute uses this for each target macro, so the target's macro names are looked
		/// up in the script's macro list.
		/// </summary>
		public TMacro MacroByName(string Name)
		{
			return FMacros.MacroByName(Name);
		}

		/// <summary>
		/// Holds the value from the last CalculateErrorOffset call.
		/// </summary>
		public long ErrorOffset()
		{
			return FErrorOffset;
		}

		//  published members

		[System.ComponentModel.Browsable(false)]
		public TDAParams Params
		{
			get { return GetParams(); }
		}

		[System.ComponentModel.Browsable(false)]
		public bool UseOptimization
		{
			get { return FUseOptimization; }
			set { FUseOptimization = value; }
		}

		[System.ComponentModel.Browsable(false)]
		public bool AutoCommit
		{
			get { return FAutoCommit; }
			set { SetAutoCommit(value); }
		}

		[System.ComponentModel.Browsable(false)]
		public TCustomDAConnection Connection
		{
			get { return GetConnection(); }
			set { SetConnection(value); }
		}

		[System.ComponentModel.Browsable(false)]
		public TCustomDADataSet DataSet
		{
			get { return GetDataSet(); }
			set { SetDataSet(value); }
		}

		/// <summary>
		/// These position properties are only read here; BreakExec zeroes most of them, and they
		/// are filled while statements run.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public long StartPos
		{
			get { return FStartPos; }
		}

		[System.ComponentModel.Browsable(false)]
		public long EndPos
		{
			get { return FEndPos; }
		}

		[System.ComponentModel.Browsable(false)]
		public long StartLine
		{
			get { return FStartLine; }
		}

		[System.ComponentModel.Browsable(false)]
		public long EndLine
		{
			get { return FEndLine; }
		}

		[System.ComponentModel.Browsable(false)]
		public long StartOffset
		{
			get { return FStartOffset; }
		}

		[System.ComponentModel.Browsable(false)]
		public long EndOffset
		{
			get { return FEndOffset; }
		}

		/// <summary>
		/// Reading this can trigger a full parsing pass; see GetStatements.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public TDAStatements Statements
		{
			get { return GetStatements(); }
		}

		[System.ComponentModel.Browsable(true)]
		public Borland.Vcl.TStrings SQL
		{
			get { return FSQL; }
			set { SetSQL(value); }
		}

		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue((short)0)]
		public bool Debug
		{
			get { return GetDebug(); }
			set { SetDebug(value); }
		}

		/// <summary>
		/// Setting this stores only the field; it reaches the processor on the next Execute.
		/// </summary>
		public string Delimiter
		{
			get { return FDelimiter; }
			set { FDelimiter = value; }
		}

		public bool stored_Delimiter()
		{
			return IsDelimiterStored();
		}

		public TMacros Macros
		{
			get { return FMacros; }
			set { SetMacros(value); }
		}

		/// <summary>
		/// Always false, because the macros are streamed through the MacroData property registered
		/// in DefineProperties.
		/// </summary>
		public bool stored_Macros()
		{
			return false;
		}

		/// <summary>
		/// The synchronized accessors lock on the instance, so reading and replacing the handler
		/// from different threads does not interleave.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public TBeforeStatementExecuteEvent get_BeforeExecute()
		{
			return FBeforeExecute;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_BeforeExecute(TBeforeStatementExecuteEvent Value)
		{
			FBeforeExecute = Value;
		}

		/// <summary>
		/// Each event holds a single handler: add replaces the current one, and remove clears it
		/// only when the same delegate is passed.
		/// </summary>
		public event TBeforeStatementExecuteEvent BeforeExecute
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { set_BeforeExecute(value); }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { if (FBeforeExecute == value) set_BeforeExecute(null); }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public TAfterStatementExecuteEvent get_AfterExecute()
		{
			return FAfterExecute;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_AfterExecute(TAfterStatementExecuteEvent Value)
		{
			FAfterExecute = Value;
		}

		public event TAfterStatementExecuteEvent AfterExecute
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { set_AfterExecute(value); }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { if (FAfterExecute == value) set_AfterExecute(null); }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public TOnErrorEvent get_OnError()
		{
			return FOnError;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_OnError(TOnErrorEvent Value)
		{
			FOnError = Value;
		}

		public event TOnErrorEvent OnError
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { set_OnError(value); }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { if (FOnError == value) set_OnError(null); }
		}

		/// <summary>
		/// This and the following component, persistence and object members forward to the Borland
		/// helper classes with this instance, and add no logic of their own.
		/// </summary>
		[return: Borland.Vcl.TComponentName]
		protected internal string GetName()
		{
			return Borland.Vcl.TComponentHelper.GetName((System.ComponentModel.Component)this);
		}

		public string Name
		{
			[return: Borland.Vcl.TComponentName]
			get { return GetName(); }
			[param: Borland.Vcl.TComponentName]
			set { SetName(value); }
		}

		protected internal virtual void SetName([System.Runtime.InteropServices.In] [Borland.Vcl.TComponentName] string NewName)
		{
			Borland.Vcl.TComponentHelper.SetName((System.ComponentModel.Component)this, NewName);
		}
		void Borland.Vcl.__n540d45434920155a96117943.SetName(string NewName)
		{
			this.SetName(NewName);
		}

		public bool stored_Name()
		{
			return Borland.Vcl.TComponentHelper.stored_Name((System.ComponentModel.Component)this);
		}

		[return: Borland.Vcl.Variant]
		protected internal object GetTag()
		{
			return Borland.Vcl.TComponentHelper.GetTag((System.ComponentModel.Component)this);
		}

		[Borland.Vcl.Variant]
		[System.ComponentModel.Browsable(true)]
		public object Tag
		{
			[return: Borland.Vcl.Variant]
			get { return GetTag(); }
			[param: Borland.Vcl.Variant]
			set { SetTag(value); }
		}

		protected internal void SetTag([Borland.Vcl.Variant] object Value)
		{
			Borland.Vcl.TComponentHelper.SetTag((System.ComponentModel.Component)this, Value);
		}

		protected internal void ChangeName([System.Runtime.InteropServices.In] [Borland.Vcl.TComponentName] string NewName)
		{
			Borland.Vcl.TComponentHelper.ChangeName((System.ComponentModel.Component)this, NewName);
		}

		protected internal virtual void GetChildren(Borland.Vcl.TGetChildProc Proc, System.ComponentModel.Component Root)
		{
			Borland.Vcl.TComponentHelper.GetChildren((System.ComponentModel.Component)this, Proc, Root);
		}
		void Borland.Vcl.__n540d45434920155a96117943.GetChildren(Borland.Vcl.TGetChildProc Proc, System.ComponentModel.Component Root)
		{
			this.GetChildren(Proc, Root);
		}

		protected internal virtual System.ComponentModel.Component GetChildOwner()
		{
			return Borland.Vcl.TComponentHelper.GetChildOwner((System.ComponentModel.Component)this);
		}
		System.ComponentModel.Component Borland.Vcl.__n540d45434920155a96117943.GetChildOwner()
		{
			return this.GetChildOwner();
		}

		protected internal virtual System.ComponentModel.Component GetChildParent()
		{
			return Borland.Vcl.TComponentHelper.GetChildParent((System.ComponentModel.Component)this);
		}
		System.ComponentModel.Component Borland.Vcl.__n540d45434920155a96117943.GetChildParent()
		{
			return this.GetChildParent();
		}

		protected internal virtual System.MarshalByRefObject GetOwner()
		{
			return Borland.Vcl.TComponentHelper.GetOwner((System.ComponentModel.Component)this);
		}
		System.MarshalByRefObject Borland.Vcl.__n55dcf512b8b3d981086a5e3e.GetOwner()
		{
			return this.GetOwner();
		}

		protected internal Borland.Vcl.TComponentSite GetSiteObject()
		{
			return Borland.Vcl.TComponentHelper.GetSiteObject((System.ComponentModel.Component)this);
		}

		protected internal void HandleDisposed(object Sender, System.EventArgs Args)
		{
			Borland.Vcl.TComponentHelper.HandleDisposed((System.ComponentModel.Component)this, Sender, Args);
		}

		protected internal virtual void Notification(System.ComponentModel.Component AComponent, Borland.Vcl.TOperation Operation)
		{
			Borland.Vcl.TComponentHelper.Notification((System.ComponentModel.Component)this, AComponent, Operation);
		}
		void Borland.Vcl.__n540d45434920155a96117943.Notification(System.ComponentModel.Component AComponent, Borland.Vcl.TOperation Operation)
		{
			this.Notification(AComponent, Operation);
		}

		protected internal virtual void PaletteCreated()
		{
			Borland.Vcl.TComponentHelper.PaletteCreated((System.ComponentModel.Component)this);
		}
		void Borland.Vcl.__n540d45434920155a96117943.PaletteCreated()
		{
			this.PaletteCreated();
		}

		protected internal virtual void ReadState(Borland.Vcl.TReader Reader)
		{
			Borland.Vcl.TComponentHelper.ReadState((System.ComponentModel.Component)this, Reader);
		}
		void Borland.Vcl.__n540d45434920155a96117943.ReadState(Borland.Vcl.TReader Reader)
		{
			this.ReadState(Reader);
		}

		protected internal void SetAncestor(bool Value)
		{
			Borland.Vcl.TComponentHelper.SetAncestor((System.ComponentModel.Component)this, Value);
		}

		protected internal void SetDesigning(bool Value, bool SetChildren = true)
		{
			Borland.Vcl.TComponentHelper.SetDesigning((System.ComponentModel.Component)this, Value, SetChildren);
		}

		protected internal void SetInline(bool Value)
		{
			Borland.Vcl.TComponentHelper.SetInline((System.ComponentModel.Component)this, Value);
		}

		protected internal void SetDesignInstance(bool Value)
		{
			Borland.Vcl.TComponentHelper.SetDesignInstance((System.ComponentModel.Component)this, Value);
		}

		protected internal virtual void SetChildOrder(System.ComponentModel.Component Child, int Order)
		{
			Borland.Vcl.TComponentHelper.SetChildOrder((System.ComponentModel.Component)this, Child, Order);
		}
		void Borland.Vcl.__n540d45434920155a96117943.SetChildOrder(System.ComponentModel.Component Child, int Order)
		{
			this.SetChildOrder(Child, Order);
		}

		protected internal virtual void Updating()
		{
			Borland.Vcl.TComponentHelper.Updating((System.ComponentModel.Component)this);
		}
		void Borland.Vcl.__n540d45434920155a96117943.Updating()
		{
			this.Updating();
		}

		protected internal virtual void Updated()
		{
			Borland.Vcl.TComponentHelper.Updated((System.ComponentModel.Component)this);
		}
		void Borland.Vcl.__n540d45434920155a96117943.Updated()
		{
			this.Updated();
		}

		protected internal virtual void ValidateRename(System.ComponentModel.Component AComponent, [System.Runtime.InteropServices.In] string CurName, [System.Runtime.InteropServices.In] string NewName)
		{
			Borland.Vcl.TComponentHelper.ValidateRename((System.ComponentModel.Component)this, AComponent, CurName, NewName);
		}
		void Borland.Vcl.__n540d45434920155a96117943.ValidateRename(System.ComponentModel.Component AComponent, string CurName, string NewName)
		{
			this.ValidateRename(AComponent, CurName, NewName);
		}

		protected internal virtual void ValidateContainer(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.ValidateContainer((System.ComponentModel.Component)this, AComponent);
		}
		void Borland.Vcl.__n540d45434920155a96117943.ValidateContainer(System.ComponentModel.Component AComponent)
		{
			this.ValidateContainer(AComponent);
		}

		protected internal virtual void ValidateInsert(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.ValidateInsert((System.ComponentModel.Component)this, AComponent);
		}
		void Borland.Vcl.__n540d45434920155a96117943.ValidateInsert(System.ComponentModel.Component AComponent)
		{
			this.ValidateInsert(AComponent);
		}

		protected internal virtual void WriteState(Borland.Vcl.TWriter Writer)
		{
			Borland.Vcl.TComponentHelper.WriteState((System.ComponentModel.Component)this, Writer);
		}
		void Borland.Vcl.__n540d45434920155a96117943.WriteState(Borland.Vcl.TWriter Writer)
		{
			this.WriteState(Writer);
		}

		public void DestroyComponents()
		{
			Borland.Vcl.TComponentHelper.DestroyComponents((System.ComponentModel.Component)this);
		}

		public void Destroying()
		{
			Borland.Vcl.TComponentHelper.Destroying((System.ComponentModel.Component)this);
		}

		public virtual bool ExecuteAction(Borland.Vcl.TBasicAction Action)
		{
			return Borland.Vcl.TComponentHelper.ExecuteAction((System.ComponentModel.Component)this, Action);
		}

		public System.ComponentModel.Component FindComponent([System.Runtime.InteropServices.In] string AName)
		{
			return Borland.Vcl.TComponentHelper.FindComponent((System.ComponentModel.Component)this, AName);
		}

		public void FreeNotification(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.FreeNotification((System.ComponentModel.Component)this, AComponent);
		}

		public void RemoveFreeNotification(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.RemoveFreeNotification((System.ComponentModel.Component)this, AComponent);
		}

		public Borland.Vcl.TComponentEnumerator GetEnumerator()
		{
			return Borland.Vcl.TComponentHelper.GetEnumerator((System.ComponentModel.Component)this);
		}

		public virtual System.ComponentModel.Component GetParentComponent()
		{
			return Borland.Vcl.TComponentHelper.GetParentComponent((System.ComponentModel.Component)this);
		}

		public virtual string GetNamePath()
		{
			return Borland.Vcl.TComponentHelper.GetNamePath((System.ComponentModel.Component)this);
		}

		public virtual bool HasParent()
		{
			return Borland.Vcl.TComponentHelper.HasParent((System.ComponentModel.Component)this);
		}

		public void InsertComponent(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.InsertComponent((System.ComponentModel.Component)this, AComponent);
		}

		public void RemoveComponent(System.ComponentModel.Component AComponent)
		{
			Borland.Vcl.TComponentHelper.RemoveComponent((System.ComponentModel.Component)this, AComponent);
		}

		public virtual void SetParentComponent(System.ComponentModel.Component Value)
		{
			Borland.Vcl.TComponentHelper.SetParentComponent((System.ComponentModel.Component)this, Value);
		}

		public void SetSubComponent(bool IsSubComponent)
		{
			Borland.Vcl.TComponentHelper.SetSubComponent((System.ComponentModel.Component)this, IsSubComponent);
		}

		public virtual bool UpdateAction(Borland.Vcl.TBasicAction Action)
		{
			return Borland.Vcl.TComponentHelper.UpdateAction((System.ComponentModel.Component)this, Action);
		}

		public bool IsImplementorOf([System.Runtime.InteropServices.In] [Borland.Delphi.IInterface] object I)
		{
			return Borland.Vcl.TComponentHelper.IsImplementorOf((System.ComponentModel.Component)this, I);
		}

		public bool ReferenceInterface([System.Runtime.InteropServices.In] [Borland.Delphi.IInterface] object I, Borland.Vcl.TOperation Operation)
		{
			return Borland.Vcl.TComponentHelper.ReferenceInterface((System.ComponentModel.Component)this, I, Operation);
		}

		public static void ChangeComponentName(System.ComponentModel.Component Instance, [System.Runtime.InteropServices.In] string NewName)
		{
			Borland.Vcl.TComponentHelper.ChangeComponentName(Instance, NewName);
		}

		public static void SetComponentParent(System.ComponentModel.Component Instance, System.ComponentModel.Component Parent)
		{
			Borland.Vcl.TComponentHelper.SetComponentParent(Instance, Parent);
		}

		public virtual void Assign(System.MarshalByRefObject Source)
		{
			Borland.Vcl.TPersistentHelper.Assign((System.MarshalByRefObject)this, Source);
		}

		public virtual Borland.Vcl.IDesignerNotify GetRootDesigner()
		{
			return Borland.Vcl.TPersistentHelper.GetRootDesigner((System.MarshalByRefObject)this);
		}

		public void Free()
		{
			Borland.Delphi.TObjectHelper.Free((object)this);
		}

		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
		public Borland.Delphi.__na21253d601aa31a4612b438b ClassType()
		{
			return Borland.Delphi.TObjectHelper.ClassType((object)this);
		}

		[Borland.Delphi.TMethodAttribute(4u)]
		public static string ClassName(TDAScript.MetaClass Self)
		{
			return Borland.Delphi.TObjectHelper.ClassName((Borland.Delphi.__na21253d601aa31a4612b438b)Self);
		}

		[Borland.Delphi.TMethodAttribute(4u)]
		public static bool ClassNameIs(TDAScript.MetaClass Self, [System.Runtime.InteropServices.In] string Name)
		{
			return Borland.Delphi.TObjectHelper.ClassNameIs((Borland.Delphi.__na21253d601aa31a4612b438b)Self, Name);
		}

		[Borland.Delphi.TMethodAttribute(4u)]
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
		public static Borland.Delphi.__na21253d601aa31a4612b438b ClassParent(TDAScript.MetaClass Self)
		{
			return Borland.Delphi.TObjectHelper.ClassParent((Borland.Delphi.__na21253d601aa31a4612b438b)Self);
		}

		[Borland.Delphi.TMethodAttribute(4u)]
		public static System.Type ClassInfo(TDAScript.MetaClass Self)
		{
			return Borland.Delphi.TObjectHelper.ClassInfo((Borland.Delphi.__na21253d601aa31a4612b438b)Self);
		}

		[Borland.Delphi.TMethodAttribute(4u)]
		public static bool InheritsFrom(TDAScript.MetaClass Self, Borland.Delphi.__na21253d601aa31a4612b438b AClass)
		{
			return Borland.Delphi.TObjectHelper.InheritsFrom((Borland.Delphi.__na21253d601aa31a4612b438b)Self, AClass);
		}

		[Borland.Delphi.TMethodAttribute(4u)]
		public static System.Reflection.MemberInfo MethodAddress(TDAScript.MetaClass Self, [System.Runtime.InteropServices.In] string AName)
		{
			return Borland.Delphi.TObjectHelper.MethodAddress((Borland.Delphi.__na21253d601aa31a4612b438b)Self, AName);
		}

		[Borland.Delphi.TMethodAttribute(4u)]
		public static string MethodName(TDAScript.MetaClass Self, System.Reflection.MemberInfo ACode)
		{
			return Borland.Delphi.TObjectHelper.MethodName((Borland.Delphi.__na21253d601aa31a4612b438b)Self, ACode);
		}

		public object FieldAddress([System.Runtime.InteropServices.In] string AName)
		{
			return Borland.Delphi.TObjectHelper.FieldAddress((object)this, AName);
		}

		public void Dispatch(ref object Message)
		{
			Borland.Delphi.TObjectHelper.Dispatch((object)this, ref Message);
		}

		/// <summary>
		/// Forces the class constructor of the JallaRel.Dac.Units.DAScript unit type to run before
		/// TDAScript is first used.
		/// </summary>
		static TDAScript()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DAScript).TypeHandle);
		}

		/// <summary>
		/// With an ancestor, macro data is written only when it differs from the ancestor's macros;
		/// without one, only when there is at least one macro.
		/// </summary>
		private static bool HasMacroData(TDAScript Self, ref FilerFrame Storage)
		{
			if (Storage.Filer.Ancestor != null)
				return !Self.FMacros.IsEqual(((object)Storage.Filer.Ancestor as TDAScript).FMacros);
			else
				return Self.FMacros.Count > 0;
		}

		/// <summary>
		/// Class reference for TDAScript; the constructor records TDAScript's type handle, and
		/// Instance is the one shared object built by the static constructor.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		[System.CLSCompliant(false)]
		public class MetaClass : Borland.Delphi.__na21253d601aa31a4612b438b
		{
			internal static MetaClass Instance;

			public MetaClass()
			{
				FInstanceTypeHandle = typeof(TDAScript).TypeHandle;
			}

			static MetaClass()
			{
				Instance = new TDAScript.MetaClass();
				// Running TDAScript's class constructor here also triggers the unit initialisation
				// it forces in turn.
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDAScript).TypeHandle);
			}

			/// <summary>
			/// Factory used through the class reference; it builds a new TDAScript with the given
			/// owner.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner)
			{
				return new TDAScript(Owner);
			}

			protected internal virtual void UpdateRegistry(bool Register, [System.Runtime.InteropServices.In] string ClassID, [System.Runtime.InteropServices.In] string ProgID)
			{
				Borland.Vcl.TComponentHelper.UpdateRegistry((Borland.Delphi.__na21253d601aa31a4612b438b)this, Register, ClassID, ProgID);
			}
		}
	}
}
