/*
 * Runs a SQL script one statement at a time for its owning TDAScript. ExecuteNext either walks the
 * owner's pre-built FStatements list, or tokenizes the owner's stream or SQL text with a parser
 * from GetParserClass and cuts the token flow into statements at the current delimiter. Each
 * statement goes through ExecuteStatement, which calls the owner's before and after handlers and
 * then either executes it through the owner or appends it to the owner's FBuffer. While
 * FStatementsPopulating is set, it records statement positions instead. Descendants adjust parsing
 * and batching through the virtual hooks, and TDAScriptUtils exposes TDAScript members through
 * static accessors.
 */
namespace JallaRel.Dac
{
	using System;
	using System.Diagnostics;
	using System.Runtime.InteropServices;
	
	using JallaRel;
	using JallaRel.Dac;
	
	using Borland.Delphi;
	using Borland.Vcl;
	
	[TUnitName("JallaRel.Dac.DAScript")]
	public partial class TDAScriptProcessor : System.IDisposable
	{
		// Constructors
		public TDAScriptProcessor(TDAScript Owner)
		{
			FOwner = Owner;
			// The current delimiter starts as the owner's delimiter, and a delimiter-setting
			// statement met during ExecuteNext can replace it.
			FCurrDelimiter = Owner.FDelimiter;
			// -1 means no listed statement has been run yet; ExecuteNext turns it into 0 on its
			// first call.
			FCurrentStatementIdx = -1;
		}
		
		// Protected, private fields and methods
		protected internal TParser FParser;
		/// <summary>
		/// FSQLParser is created once by GetSQLParser and then reused with new text. FParser is the
		/// script tokenizer kept between ExecuteNext calls, so each call resumes where the previous
		/// statement ended.
		/// </summary>
		protected internal TParser FSQLParser;
		protected internal string FCurrDelimiter;
		/// <summary>
		/// Tracks a delimiter change during the scan: dsDelimiter becomes dsBlank on a -107 code,
		/// and dsBlank becomes dsValue on the next other code. dsValue collects delimiter text, and
		/// dsSet ends the current statement and installs the collected delimiter.
		/// </summary>
		protected internal TDelimiterState FDelimiterState;
		/// <summary>
		/// Last token read by the parser; as a field, overridden hooks called during the scan can
		/// read it.
		/// </summary>
		protected internal string FSt;
		protected internal int FCurrentStatementIdx;
		/// <summary>
		/// When set, ExecuteNext skips the FStatements branch, and ExecuteStatement records each
		/// parsed statement's range through CreateStatement instead of running it.
		/// </summary>
		protected internal bool FStatementsPopulating;
		/// <summary>
		/// Keeps Dispose from freeing the parsers a second time.
		/// </summary>
		protected internal bool Disposed_;
		protected internal TCustomDAConnection UsedConnection()
		{
			TCustomDAConnection Result;
			// Resolves the connection through TDBAccessUtils from the owner's command.
			Result = TDBAccessUtils.UsedConnection(TDBAccessUtils.du.mb, this.FOwner.FCommand);
			return Result;
		}
		
		protected internal TCustomDASQL GetCommand()
		{
			TCustomDASQL Result;
			Result = this.FOwner.FCommand;
			return Result;
		}
		
		/// <summary>
		/// The base version passes a message to the helper and returns null. CreateParser calls
		/// into the returned value, so parsing depends on an override that supplies a parser class.
		/// </summary>
		protected internal virtual TParser.__n73a5d83052b67db37e7d5dc5 GetParserClass()
		{
			TParser.__n73a5d83052b67db37e7d5dc5 Result = null;	// Initialize to default(ay)
			Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Should be overriden", "D:\\Projects\\Delphi\\Dac\\Source\\DAScript.pas", 377);
			return Result;
		}
		
		protected internal virtual TParser CreateParser([In] string Text)
		{
			TParser Result;
			// The result is cast with as, so anything that is not a TParser comes back as null.
			Result = GetParserClass().__n44d8890f883820620ec58307(Text) as TParser;
			return Result;
		}
		
		protected internal virtual TParser CreateParser(Borland.Vcl.TStream Stream)
		{
			TParser Result;
			Result = GetParserClass().__n44d8890f883820620ec58307(Stream) as TParser;
			return Result;
		}
		
		protected internal virtual TParser GetSQLParser([In] string Text)
		{
			TParser Result;
			if (this.FSQLParser == null)
			{
				// On the first call the parser is created and configured. Later calls only swap in
				// new text, so these settings persist and the same instance is returned each time.
				this.FSQLParser = this.CreateParser(Text);
				this.FSQLParser.OmitBlank = false;
				this.FSQLParser.Uppered = false;
				this.FSQLParser.QuotedString = true;
				// Unlike the script parser built in ExecuteNext, this one also omits comments.
				this.FSQLParser.OmitComment = true;
			}
			else
			{
				this.FSQLParser.SetText(Text);
			}
			Result = this.FSQLParser;
			return Result;
		}
		
		/// <summary>
		/// Runs at most one statement and returns true when one ran and was not asked to break.
		/// False means the list or the text is exhausted, or a statement broke execution. The
		/// owner's FcsBreakMultiThread is entered for the whole call and left in the finally, even
		/// when an exception escapes.
		/// </summary>
		protected internal virtual bool ExecuteNext()
		{
			bool Result;
			string LSt;
			{
				this.FOwner.FcsBreakMultiThread.Enter();
				try
				{
					Result = false;
					// The pre-built list is used only when not populating and no stream is set;
					// otherwise the stream or text is parsed.
					if ((!this.FStatementsPopulating
					     && this.FOwner.FStatements != null
					     && this.FOwner.FStream == null))
					{
						if (this.FOwner.FStatements.Count > 0)
						{
							// With three listed statements, calls run indices 0, 1 and 2. The
							// fourth call finds index 3 past the end, returns false and resets to
							// -1, so a later call starts over.
							if (this.FCurrentStatementIdx == -1)
							{
								this.FCurrentStatementIdx = 0;
							}
							if (this.FCurrentStatementIdx <= this.FOwner.FStatements.Count - 1)
							{
								try
								{
									bool br;
									TDAStatement Statement;
									Statement = this.FOwner.FStatements[this.FCurrentStatementIdx];
									// The statement's own Omit flag seeds br, and the break flag
									// from ExecuteStatement is inverted into the result.
									br = Statement.Omit;
									this.ExecuteStatement(Statement.SQL, Statement.FStatementType, ref br, out bool result1, Statement.FParams);
									Result = !result1;
								}
								finally
								{
									// The index advances even if execution throws, so a failing
									// statement is not retried on the next call.
									this.FCurrentStatementIdx++;
								}
							}
							else
							{
								this.FCurrentStatementIdx = -1;
							}
						}
					}
					else
					{
						// The parser is created lazily and survives between calls. It is dropped
						// when a scan ends without running a statement, or by BreakExec.
						if (this.FParser == null)
						{
							if (this.FOwner.FStream != null)
							{
								this.FParser = this.CreateParser(this.FOwner.FStream);
							}
							else
							{
								// Trailing whitespace is trimmed from the SQL text before it is
								// parsed.
								this.FParser = this.CreateParser(Borland.Vcl.Units.SysUtils.TrimRight(this.FOwner.FSQL.Text));
							}
							this.FParser.OmitBlank = false;
							this.FParser.Uppered = false;
							this.FParser.QuotedString = true;
							this.FParser.AdvancedStringParsing = true;
						}
						System.Text.StringBuilder bufStr;
						int StatementType;
						string Delimiter;
						string St;
						bool AOmit;
						bufStr = null;
						StatementType = 0;
						AOmit = false;
						this.FDelimiterState = TDelimiterState.dsNone;
						Delimiter = "";
						St = null;
						LSt = "";
						this.FOwner.FErrorOffset = 0;
						int Code;
						Code = 0;
						// The start position is captured before the first token, so the next
						// statement's range begins where the parser stands now.
						this.FOwner.FStartPos = this.FParser.CurrPos();
						this.FOwner.FStartLine = this.FParser.CurrLine();
						this.FOwner.FStartOffset = this.FParser.CurrCol();
						// Reset is a hook for clearing per-statement state in descendants; the
						// base version does nothing.
						this.Reset();
						bool Debug;
						Debug = false;
						// The dataset's Debug flag is swapped for the script's own during the scan
						// and restored in the finally.
						if (this.FOwner.DataSet != null)
						{
							Debug = this.FOwner.DataSet.Debug;
							this.FOwner.DataSet.Debug = this.FOwner.Debug;
						}
						try
						{
							bufStr = new System.Text.StringBuilder();
							do
							{
								// LSt keeps the previous token, but is not updated right after a
								// -107 or -108 code. The two-character delimiter check below
								// therefore sees the last token that came before such codes.
								if (Code != -107
								    && Code != -108)
								{
									LSt = this.FSt;
								}
								Code = this.FParser.GetNext(out this.FSt);
								if (this.FDelimiterState == TDelimiterState.dsBlank
								    && Code != -107)
								{
									this.FDelimiterState = TDelimiterState.dsValue;
								}
								if (this.FDelimiterState == TDelimiterState.dsValue)
								{
									// While a new delimiter is being collected, tokens the helper
									// separates from the current delimiter are appended to
									// Delimiter, unless their code is -107 or 0. In that case
									// collection completes only if IsBlankEndsDelimeter agrees.
									if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(this.FSt, this.FCurrDelimiter) != 0)
									{
										if (Code != -107
										    && Code != 0)
										{
											Delimiter += this.FSt;
										}
										else
										{
											if (this.IsBlankEndsDelimeter())
											{
												this.FDelimiterState = TDelimiterState.dsSet;
											}
										}
									}
									else
									{
										this.FDelimiterState = TDelimiterState.dsSet;
									}
								}
								if (this.FDelimiterState == TDelimiterState.dsDelimiter
								    && Code == -107)
								{
									this.FDelimiterState = TDelimiterState.dsBlank;
								}
								bool lt;
								// A statement ends when a delimiter change completes, when the
								// parser returns 0, or when GetReady says so. Otherwise, unless
								// the code is -106, the helper checks the token against the
								// delimiters below.
								if (this.FDelimiterState == TDelimiterState.dsSet
								    || Code == 0
								    || this.GetReady(Code))
								{
									lt = true;
								}
								else
								{
									lt = false;
								}
								if (lt==false
								    && Code != -106)
								{
									// With the owner's delimiter active, the token is checked
									// against it (IsSpecificSQL types are excluded), and a '/'
									// token is checked together with PrevCol being 0.
									if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(this.FCurrDelimiter, this.FOwner.FDelimiter) == 0)
									{
										if ((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(this.FSt, this.FOwner.FDelimiter) != 0 || this.IsSpecificSQL(StatementType))
										    && (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(this.FSt, "/") != 0 || this.FParser.PrevCol() != 0))
										{
											lt = false;
										}
										else
										{
											lt = true;
										}
									}
									else
									{
										if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(this.FSt, this.FCurrDelimiter) != 0
										    && (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(this.FCurrDelimiter, "//") != 0
										        || (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(this.FSt, "/") != 0
										            || Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(LSt, "/") != 0)))
										{
											lt = false;
										}
										else
										{
											lt = true;
										}
										if (lt==false)
										{
											// For a two-character custom delimiter, LSt is also
											// checked against its first character and FSt against
											// its second.
											if ((this.FCurrDelimiter?.Length ?? 0) == 2)
											{
												if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(LSt, Borland.Delphi.Units.System.__n52585a4b315c98648166f32b(this.FCurrDelimiter[0])) != 0
												    || Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(this.FSt, Borland.Delphi.Units.System.__n52585a4b315c98648166f32b(this.FCurrDelimiter[1])) != 0)
												{
													lt = false;
												}
												else
												{
													lt = true;
												}
											}
										}
									}
								}
								if (lt)
								{
									St = bufStr.ToString();
									if (Code != 0)
									{
										// For a multi-character delimiter, St goes through the
										// helper with 1 and St's length minus the delimiter length
										// plus one. For example, a length of 10 and a
										// two-character delimiter give 9.
										if ((this.FCurrDelimiter?.Length ?? 0) > 1)
										{
											St = Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(St, 1, (St?.Length ?? 0) - (this.FCurrDelimiter?.Length ?? 0) + 1);
										}
									}
									// The trimmed text is checked with the helper together with
									// GetReady; when that check clears lt, scanning continues
									// instead of executing.
									if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Borland.Vcl.Units.SysUtils.Trim(St), "") == 0
									    && this.GetReady(Code) == false)
									{
										lt = false;
									}
									else
									{
										lt = true;
									}
								}
								if (lt)
								{
									// Once a delimiter change completes, the statement is passed
									// as omitted, and the collected delimiter becomes current for
									// the rest of the script.
									AOmit = this.FDelimiterState == TDelimiterState.dsSet | AOmit;
									if (this.FDelimiterState == TDelimiterState.dsSet)
									{
										this.FCurrDelimiter = Delimiter;
									}
									this.ExecuteStatement(St, StatementType, ref AOmit, out bool result1);
									// A break from a statement that was not omitted ends the call
									// with Result false, and the parser is then freed below.
									if (AOmit == false
									    & result1)
									{
										break;
									}
									if (this.FParser != null)
									{
										// The next statement's start and FStmtOffset move to the
										// parser's position after the statement just handled.
										this.FOwner.FStmtOffset = this.FParser.CurrPos();
										this.FOwner.FStartPos = this.FParser.CurrPos();
										this.FOwner.FStartLine = this.FParser.CurrLine();
										this.FOwner.FStartOffset = this.FParser.CurrCol();
									}
									Result = true;
									break;
								}
								// CheckLexem lets the statement type follow the token codes before
								// the token is buffered.
								this.CheckLexem(Code, ref StatementType, ref AOmit);
								if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(this.FSt, "/") != 0
								    || this.FParser.PrevCol() != 0
								    || Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(this.FCurrDelimiter, this.FOwner.FDelimiter) != 0)
								{
									// A -107 token is skipped only while the buffer is still
									// empty. Its length is added to FStmtOffset and the start
									// position moves past it, so leading tokens of that kind fall
									// outside the statement range.
									if (Code == -106
									    || Code != -107
									    || bufStr.Length != 0)
									{
										bufStr.Append(this.FSt);
										// End positions are one less than the parser's current
										// position and column.
										this.FOwner.FEndPos = this.FParser.CurrPos() - 1;
										this.FOwner.FEndLine = this.FParser.CurrLine();
										this.FOwner.FEndOffset = this.FParser.CurrCol() - 1;
									}
									else
									{
										this.FOwner.FStmtOffset += this.FSt?.Length ?? 0;
										this.FOwner.FStartLine = this.FParser.CurrLine();
										this.FOwner.FStartPos = this.FParser.CurrPos();
										this.FOwner.FStartOffset = this.FParser.CurrCol();
									}
								}
							}
							while (Code != 0);
							// The scan ended without running a statement, so the next call starts
							// with a new parser.
							if (Result==false)
							{
								Borland.Delphi.TObjectHelper.Free(this.FParser);
								this.FParser = null;
							}
						}
						finally
						{
							Borland.Delphi.TObjectHelper.Free(bufStr);
							if (this.FOwner.DataSet != null)
							{
								this.FOwner.DataSet.Debug = Debug;
							}
						}
					}
				}
				finally
				{
					this.FOwner.FcsBreakMultiThread.Leave();
				}
			}
			return Result;
		}
		
		protected internal virtual void ExecuteStatement(string SQL, 
			                                             int StatementType, ref bool Omit, out bool BreakExec, TDAParams Params = null)
		{
			// BreakExec stays false unless InternalExecute or Flush sets it.
			BreakExec = false;
			if (this.FStatementsPopulating)
			{
				// In populating mode nothing runs; only the owner's current start and end
				// positions are recorded.
				this.CreateStatement(StatementType, Omit, (int) this.FOwner.StartPos, (int) this.FOwner.EndPos, (int) this.FOwner.StartLine, (int) this.FOwner.EndLine, (int) this.FOwner.StartOffset, (int) this.FOwner.EndOffset);
			}
			else if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(SQL, "") != 0)
			{
				if (this.FOwner.FBeforeExecute != null)
				{
					// Both the handler and the hook can rewrite SQL and change Omit before
					// anything runs.
					this.FOwner.FBeforeExecute(this, ref SQL, ref Omit);
				}
				this.DoBeforeStatementExecute(ref SQL, StatementType, ref Omit);
				if (Omit==false)
				{
					try
					{
						// Without optimization, each statement runs at once with its Params. With
						// it, a statement CanOptimize rejects first flushes the buffer, then every
						// statement is appended to FBuffer, separated by the owner's Delimiter and
						// CRLF. Params are not used in that path.
						if (this.FOwner.UseOptimization==false
						    || this.FOwner.FAllowOptimization==false)
						{
							this.FOwner.InternalExecute(SQL, out BreakExec, Params);
						}
						else
						{
							if (this.CanOptimize(SQL, StatementType) == false)
							{
								this.FOwner.Flush(out BreakExec);
							}
							if (this.FOwner.FBuffer.Length != 0)
							{
								this.FOwner.FBuffer.Append(this.FOwner.Delimiter);
								this.FOwner.FBuffer.Append("\r\n");
							}
							this.FOwner.FBuffer.Append(SQL);
						}
					}
					finally
					{
						// The after hook runs even when execution throws, while FAfterExecute
						// below runs only on success and receives SQL as the hooks left it.
						this.DoAfterStatementExecute(ref SQL, StatementType);
					}
					if (this.FOwner.FAfterExecute != null)
					{
						this.FOwner.FAfterExecute(this, SQL);
					}
				}
			}
		}
		
		protected internal virtual void CreateStatement(int StatementType, 
			                                            bool Omit, int StartPos, 
			                                            int EndPos, int StartLine, 
			                                            int EndLine, int StartOffset, 
			                                            int EndOffset)
		{
			// Forwards the captured range to the owner's statement list.
			this.FOwner.FStatements.CreateStatement(StatementType, Omit, StartPos, EndPos, StartLine, EndLine, StartOffset, EndOffset);
		}
		
		protected internal virtual void BreakExec()
		{
			// Dropping the parser makes the next parsing ExecuteNext create a fresh one.
			Borland.Delphi.TObjectHelper.Free(this.FParser);
			this.FParser = null;
		}
		
		protected internal virtual void Reset()
		{
		}
		
		protected internal virtual void CheckLexem(int Code, ref int StatementType, ref bool Omit)
		{
			// In the base rule, a -108 code on a type-0 statement sets type 2. Type 2 holds across
			// -108 and -107 codes and returns to 0 on any other code.
			if (Code == -108
			    && StatementType == 0)
			{
				StatementType = 2;
			}
			else if (StatementType == 2
			         && Code != -108
			         && Code != -107)
			{
				StatementType = 0;
			}
		}
		
		protected internal virtual bool GetReady(int Code)
		{
			// The base version never forces a statement end.
			return false;
		}
		
		protected internal virtual bool IsSpecificSQL(int StatementType)
		{
			bool Result;
			// Type 32768 is the only type treated as specific here; for it, the owner's delimiter
			// token alone does not end a statement.
			Result = StatementType == 32768;
			return Result;
		}
		
		protected internal virtual bool CanOptimize([In] string SQL, [In] int StatementType)
		{
			bool Result;
			// Batching continues while the buffer plus the new SQL stays under 65535 characters.
			// For example, 65000 buffered plus 600 new gives 65600, so ExecuteStatement flushes
			// first; the separator added afterwards is not counted.
			Result = this.FOwner.FBuffer.Length + (SQL?.Length ?? 0) < 65535;
			return Result;
		}
		
		protected internal virtual bool IsBlankEndsDelimeter()
		{
			// Returns false, so in dsValue a -107 or 0 code does not complete a delimiter change.
			return false;
		}
		
		/// <summary>
		/// A hook that can rewrite SQL or set Omit before execution; the base version does nothing.
		/// </summary>
		protected internal virtual void DoBeforeStatementExecute(ref string SQL, 
			                                                     int StatementType, ref bool Omit)
		{
		}
		
		protected internal virtual void DoAfterStatementExecute(ref string SQL, 
			                                                    int StatementType)
		{
		}
		// Published, public fields and methods
		public virtual void Dispose()
		{
			// Both parsers are freed once, however often Dispose is called.
			if (this.Disposed_==false)
			{
				Borland.Delphi.TObjectHelper.Free(this.FParser);
				Borland.Delphi.TObjectHelper.Free(this.FSQLParser);
				this.Disposed_ = true;
			}
		}
		
		public virtual bool SetProp(int Prop, [In] [Variant] object Value)
		{
			// The base version passes the property number and a message to the helper and returns
			// false, leaving Value untouched.
			Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(Borland.Vcl.Units.SysUtils.IntToStr(Prop), "D:\\Projects\\Delphi\\Dac\\Source\\DAScript.pas", 360);
			bool Result = false;
			return Result;
		}
		
		public virtual bool GetProp(int Prop, [Variant] ref object Value)
		{
			Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(Borland.Vcl.Units.SysUtils.IntToStr(Prop), "D:\\Projects\\Delphi\\Dac\\Source\\DAScript.pas", 354);
			bool Result = false;
			return Result;
		}
		public void Free()
		{
			// Free and the class-inspection members below delegate to TObjectHelper with this
			// instance or Self.
			TObjectHelper.Free(this);
		}
		
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public __na21253d601aa31a4612b438b ClassType()
		{
			return TObjectHelper.ClassType(this);
		}
		[TMethod(4u)]
		public static string ClassName(el Self)
		{
			return TObjectHelper.ClassName(Self);
		}
		[TMethod(4u)]
		public static bool ClassNameIs(el Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}
		[TMethod(4u)]
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public static __na21253d601aa31a4612b438b ClassParent(el Self)
		{
			return TObjectHelper.ClassParent(Self);
		}
		[TMethod(4u)]
		public static System.Type ClassInfo(el Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}
		[TMethod(4u)]
		public static bool InheritsFrom(el Self, __na21253d601aa31a4612b438b AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}
		[TMethod(4u)]
		public static System.Reflection.MemberInfo MethodAddress(el Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}
		[TMethod(4u)]
		public static string MethodName(el Self, System.Reflection.MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}
		
		public object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}
		
		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}
		static TDAScriptProcessor()
		{
			// Makes the DAScript unit's class constructor run before this class is first used.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DAScript).TypeHandle);
		}
		
	}
	
	[TUnitName("JallaRel.Dac.DAScript")]
	public partial class TDAScriptUtils
	{
		// Class "published, public" methods, fields and properties
		[TMethod(4u)]
		public static void SetDesignCreate(en Self, [In] TDAScript Obj, bool Value)
		{
			// Each accessor reads or writes one member of the given TDAScript, or calls one of its
			// methods. Self is not used.
			Obj.FDesignCreate = Value;
		}
		
		[TMethod(4u)]
		public static bool GetDesignCreate(en Self, [In] TDAScript Obj)
		{
			bool Result = Obj.FDesignCreate;
			
			return Result;
		}
		
		[TMethod(4u)]
		public static void SetCommand(en Self, [In] TDAScript Obj, [In] TCustomDASQL Command)
		{
			Obj.FCommand = Command;
		}
		
		[TMethod(4u)]
		public static TCustomDASQL GetCommand(en Self, [In] TDAScript Obj)
		{
			TCustomDASQL Result;
			Result = Obj.FCommand;
			return Result;
		}
		
		[TMethod(4u)]
		public static void Open(en Self, [In] TDAScript Obj, Borland.Vcl.TStream Stream)
		{
			// Opens the given script on a stream; Close below is its counterpart.
			Obj.Open(Stream);
		}
		
		[TMethod(4u)]
		public static void Close(en Self, [In] TDAScript Obj)
		{
			Obj.Close();
		}
		
		[TMethod(4u)]
		public static TCustomDAConnection UsedConnection(en Self, [In] TDAScript Obj)
		{
			TCustomDAConnection Result;
			Result = Obj.UsedConnection();
			return Result;
		}
		
		[TMethod(4u)]
		public static TDATransaction UsedTransaction(en Self, [In] TDAScript Obj)
		{
			TDATransaction Result;
			Result = Obj.UsedTransaction();
			return Result;
		}
		
		[TMethod(4u)]
		public static TDATransaction GetTransaction(en Self, [In] TDAScript Obj)
		{
			TDATransaction Result;
			Result = Obj.Transaction;
			return Result;
		}
		
		[TMethod(4u)]
		public static void SetTransaction(en Self, [In] TDAScript Obj, [In] TDATransaction Value)
		{
			Obj.Transaction = Value;
		}
		// Published, public fields and methods
		public void Free()
		{
			TObjectHelper.Free(this);
		}
		
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public __na21253d601aa31a4612b438b ClassType()
		{
			return TObjectHelper.ClassType(this);
		}
		[TMethod(4u)]
		public static string ClassName(en Self)
		{
			return TObjectHelper.ClassName(Self);
		}
		[TMethod(4u)]
		public static bool ClassNameIs(en Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}
		[TMethod(4u)]
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public static __na21253d601aa31a4612b438b ClassParent(en Self)
		{
			return TObjectHelper.ClassParent(Self);
		}
		[TMethod(4u)]
		public static System.Type ClassInfo(en Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}
		[TMethod(4u)]
		public static bool InheritsFrom(en Self, __na21253d601aa31a4612b438b AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}
		[TMethod(4u)]
		public static System.Reflection.MemberInfo MethodAddress(en Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}
		[TMethod(4u)]
		public static string MethodName(en Self, System.Reflection.MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}
		
		public object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}
		
		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}
		static TDAScriptUtils()
		{
			// Runs the DAScript unit's class constructor before TDAScriptUtils is first used.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DAScript).TypeHandle);
		}
	}
}
