/*
 * Rewrites and reads the WHERE and ORDER BY parts of SQL text, and holds the unit's shared
 * settings, its Windows service and network imports, and its start-up and shutdown steps. The SQL
 * helpers each build a parser from the ParserClass they are given, step forward to the SELECT
 * lexem, then walk lexems while tracking bracket depth, so only top-level clauses count. They
 * record positions in the text, then act on Result at those positions. Each helper frees its
 * parser in a finally block. The static constructor first runs the class constructors of the units
 * this one uses, then hands Finalization to a DelphiSystem call, then runs Initialize.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Borland.Vcl;
using Borland.Vcl.Units;
using Exception = System.Exception;
using DelphiSystem = Borland.Delphi.Units.System;
using Format = System.String;

namespace JallaRel.Dac.Units
{
	public sealed partial class DBAccess
	{
		public const byte OperationsStackDelta = 50;
		public static TCRNetManager CRNetManager;
		public const sbyte crSQLArrow = -30;
		public static bool ChangeCursor;
		/// <summary>
		/// Set to '&amp;' by Initialize; _AddWhere and _GetWhere build their Macro string from it
		/// on every call, so a change applies to the next call.
		/// </summary>
		public static char MacroChar;
		/// <summary>
		/// Called by SetCursor when not null; Initialize resets it to null.
		/// </summary>
		public static CursorHandler SetCursorProc;
		public static bool BaseSQLOldBehavior;
		public static bool SQLGeneratorCompatibility;
		/// <summary>
		/// Module handles for the two system libraries whose functions are also reachable through
		/// the delegate fields below.
		/// </summary>
		internal static nint hAdvapi32Lib;
		internal static nint hNetapi32Lib;
		/// <summary>
		/// Delegate-typed slots named after the service-control and network entry points that are
		/// also imported directly as the Fn* externs below.
		/// </summary>
		internal static TOpenSCManager OpenSCManager;
		internal static TCloseServiceHandle CloseServiceHandle;
		internal static TOpenService OpenService;
		internal static TEnumServicesStatus EnumServicesStatus;
		internal static TQueryServiceStatus QueryServiceStatus;
		internal static TStartService StartService;
		internal static TControlService ControlService;
		internal static TNetServerEnum NetServerEnum;
		internal static TNetApiBufferFree NetApiBufferFree;

		/// <summary>
		/// CharSet.Auto lets the runtime choose the ANSI or Unicode export, and SetLastError keeps
		/// the Win32 error for Marshal.GetLastWin32Error. lpDatabaseName is an nint so a null
		/// pointer can be passed.
		/// </summary>
		[DllImport("advapi32.dll", EntryPoint = "OpenSCManager", CharSet = CharSet.Auto, SetLastError = true)]
		[SuppressUnmanagedCodeSecurity]
		[return: THandle]
		internal static extern nint FnOpenSCManager(string lpMachineName, nint lpDatabaseName, uint dwDesiredAccess);

		[DllImport("advapi32.dll", EntryPoint = "CloseServiceHandle", CharSet = CharSet.Ansi, SetLastError = true)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern Borland.Delphi.LongBool FnCloseServiceHandle([THandle] nint hSCObject);

		/// <summary>
		/// The returned service handle is opened under a service-control-manager handle and is
		/// meant to be released with CloseServiceHandle.
		/// </summary>
		[DllImport("advapi32.dll", EntryPoint = "OpenService", CharSet = CharSet.Auto, SetLastError = true)]
		[SuppressUnmanagedCodeSecurity]
		[return: THandle]
		internal static extern nint FnOpenService([THandle] nint hSCManager, string lpServiceName, uint dwDesiredAccess);

		/// <summary>
		/// The caller supplies lpServices and cbBufSize; pcbBytesNeeded reports the size still
		/// required, and lpResumeHandle carries the position between repeated calls.
		/// </summary>
		[DllImport("advapi32.dll", EntryPoint = "EnumServicesStatus", CharSet = CharSet.Auto, SetLastError = true)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern Borland.Delphi.LongBool FnEnumServicesStatus([THandle] nint hSCManager, uint dwServiceType, uint dwServiceState, nint lpServices, uint cbBufSize, out uint pcbBytesNeeded, out uint lpServicesReturned, ref uint lpResumeHandle);

		[DllImport("advapi32.dll", EntryPoint = "QueryServiceStatus", CharSet = CharSet.Ansi, SetLastError = true)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern Borland.Delphi.LongBool FnQueryServiceStatus([THandle] nint hService, out TServiceStatusInfo lpServiceStatus);

		[DllImport("advapi32.dll", EntryPoint = "StartService", CharSet = CharSet.Auto, SetLastError = true)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern Borland.Delphi.LongBool FnStartService([THandle] nint hService, uint dwNumServiceArgs, nint lpServiceArgVectors);

		/// <summary>
		/// No EntryPoint is given, so the ANSI StartServiceA export is bound by the method name
		/// itself.
		/// </summary>
		[DllImport("advapi32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern Borland.Delphi.LongBool StartServiceA([THandle] nint hService, uint dwNumServiceArgs, nint lpServiceArgVectors);

		[DllImport("advapi32.dll", EntryPoint = "ControlService", CharSet = CharSet.Ansi, SetLastError = true)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern Borland.Delphi.LongBool FnControlService([THandle] nint hService, uint dwControl, out TServiceStatusInfo lpServiceStatus);

		/// <summary>
		/// BufPtr receives a buffer allocated by the network API, which is released with
		/// NetApiBufferFree. The int result is a status code, not a Win32 bool.
		/// </summary>
		[DllImport("netapi32.dll", EntryPoint = "NetServerEnum", CharSet = CharSet.Auto, SetLastError = true)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern int FnNetServerEnum(nint ServerName, int Level, ref nint BufPtr, int PrefMaxLen, ref int EntriesRead, ref int TotalEntries, int ServType, nint Domain, ref int ResumeHandle);

		[DllImport("netapi32.dll", EntryPoint = "NetApiBufferFree", CharSet = CharSet.Auto, SetLastError = true)]
		[SuppressUnmanagedCodeSecurity]
		internal static extern int FnNetApiBufferFree(nint BufPtr);

		/// <summary>
		/// The dependency class constructors run first so that their static state exists before
		/// Initialize reads or creates anything.
		/// </summary>
		static DBAccess()
		{
			RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);

			RuntimeHelpers.RunClassConstructor(typeof(DelphiSystem).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Db).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(MemDS).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(CRAccess).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(CRParser).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(TypInfo).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(MemUtils).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Variants).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(SqlTimSt).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Registry).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(ExtCtrls).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Contnrs).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(SyncObjs).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Messages).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(DBCommon).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(DBConsts).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(DAConsts).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(DASQLMonitor).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(CRConnectionPool).TypeHandle);

			// Finalization is handed over before Initialize runs, so it is passed on even if
			// Initialize throws.
			DelphiSystem.__na72c6c8fc57917a5275fac75(Finalization);

			Initialize();
		}

		/// <summary>
		/// For each parameter the name is saved, cleared through the TParam reference and then
		/// reassigned through the Params indexer. Any logic in the Name setter therefore sees a
		/// change from empty back to the old name. With an empty collection the loop body never
		/// runs.
		/// </summary>
		internal static void RecreateParamsRef(TParams Params)
		{
			int i;
			TParam PParam;
			int iter;

			for (iter = 0, i = iter; iter != Params.Count; i = ++iter)
			{
				PParam = Params[i] as TParam;
				Format String = PParam.Name;
				// Clearing first makes the following assignment a real change even though the
				// final name equals the old one.
				PParam.Name = "";
				Params[i].Name = String;
			}
		}

		/// <summary>
		/// A no-op while SetCursorProc is null, which is the state Initialize leaves.
		/// </summary>
		public static void SetCursor(int Value)
		{
			if (SetCursorProc != null)
				SetCursorProc(Value);
		}

		/// <summary>
		/// Returns SQL unchanged unless the check of the trimmed Condition against "" is nonzero
		/// and a SELECT lexem is found. Otherwise Condition is added to the top-level WHERE clause,
		/// or a new WHERE is created for it. An existing condition is wrapped in brackets, so "a=1
		/// OR b=2" becomes "(a=1 OR b=2) AND c=3" and the OR cannot bind the new term.
		/// </summary>
		public static string _AddWhere([In] string SQL, string Condition, TParser.__n73a5d83052b67db37e7d5dc5 ParserClass,
			bool OmitComment)
		{
			int LexemCode;
			TParser Parser;
			int WhereCode;
			bool InQuote;

			string Result = SQL;

			// A Condition made only of blanks trims to "", so such a Condition leaves the text as
			// it is.
			if (DelphiSystem.__n5c13c701d68c16d38d30a747(SysUtils.Trim(Condition), "") != 0)
			{
				Parser = ParserClass.__n44d8890f883820620ec58307(SQL) as TParser;
				Parser.OmitComment = OmitComment;

				int SelectCode = Parser.LexemCodeSelect();
				WhereCode = Parser.LexemCodeWhere();
				int BracketOffset = 0;
				InQuote = false;

				Format Macro = DelphiSystem.__n52585a4b315c98648166f32b(MacroChar);

				try
				{
					if (Parser.ToLexem(SelectCode) != 0)
					{
						bool WhereClauseFound, BracketFound;

						WhereClauseFound = false;
						BracketFound = false;
						LexemCode = 0;
						int PrevCode;
						int Brackets = 0;
						do
						{
							// PrevCode keeps the code of the lexem before the current one; after
							// the loop it says what preceded the stop point.
							PrevCode = LexemCode;
							LexemCode = Parser.GetNext(out Format Lexem);

							if ((LexemCode == WhereCode) && (!InQuote) && (Brackets == 0))
							{
								WhereClauseFound = true;
								// BracketOffset marks where the opening bracket goes, just after
								// the WHERE keyword. WhereClauseFound and BracketFound are set
								// together here.
								BracketOffset = (int)(Parser.CurrPos() + 2);
								BracketFound = true;
							}
							else if (LexemCode == -102)
							{
								if (DelphiSystem.__n5c13c701d68c16d38d30a747(Lexem, "(") == 0)
									Brackets++;
								else if (DelphiSystem.__n5c13c701d68c16d38d30a747(Lexem, ")") == 0)
									Brackets--;
							}

							// InQuote is recomputed from every lexem, so it only affects the next
							// lexem: a WHERE directly after a lexem matching Macro, unless that
							// lexem's code is -106, is not taken as the clause.
							InQuote = !((LexemCode == -106) || DelphiSystem.__n5c13c701d68c16d38d30a747(Lexem, Macro) != 0);

							// The first top-level clause lexem other than WHERE ends the scan; the
							// code 0 ends it at the end of the text.
							if ((Brackets == 0) && (Parser.IsClauseLexem(LexemCode)) && (LexemCode != WhereCode))
								break;

						} while (!(LexemCode == 0));

						Format PostString = null, PreString;

						// PostString closes the bracket opened at BracketOffset; it starts on a
						// new line when the previous lexem code is -108.
						if (BracketFound)
						{
							if (PrevCode == -108)
								PostString = "\r\n)";
							else
								PostString = ")";
						}

						// With no WHERE found, a new clause is started on its own line; otherwise
						// the condition is joined with AND.
						if (!WhereClauseFound)
							PreString = "\r\nWHERE " + Condition + " ";
						else if ((PrevCode == -108) && !BracketFound)
							PreString = "\r\nAND " + Condition + " ";
						else
							PreString = " AND " + Condition + " ";

						// Code 0 means the scan reached the end of the text, so the additions go
						// at the end, or just before a final semicolon.
						if (LexemCode == 0)
						{
							if (BracketFound)
							{
								// The bracket is placed before the text is trimmed and extended,
								// so BracketOffset, which lies earlier, stays valid.
								DelphiSystem.__n82cadd7a30a501b551c24b94("(", ref Result, BracketOffset);
								Result = SysUtils.Trim(Result) + PostString + PreString;
							}
							else if (!Parser.IsSemicolon(PrevCode))
								Result = SysUtils.Trim(Result) + PreString;
							else
								DelphiSystem.__n82cadd7a30a501b551c24b94(PreString, ref Result, (int)Parser.PrevPos());
						}
						else if (BracketFound)
						{
							// The later position is handled first, at PrevPos()+1 before the
							// stopping clause, so the earlier BracketOffset is not moved by it.
							DelphiSystem.__n82cadd7a30a501b551c24b94(PostString + PreString, ref Result, (int)(Parser.PrevPos() + 1));
							DelphiSystem.__n82cadd7a30a501b551c24b94("(", ref Result, BracketOffset);
						}
						else
							DelphiSystem.__n82cadd7a30a501b551c24b94(PreString, ref Result, (int)(Parser.PrevPos() + 1));
					}
				}
				finally
				{
					Parser.Free();
				}
			}

			return Result;
		}

		#region WhereClause
		/// <summary>
		/// Replaces the top-level WHERE condition with Condition, or removes the whole WHERE clause
		/// when Condition is "". If there was no WHERE, one is added before the next clause or at
		/// the end. The OmitComment argument is not passed on here; comments are always omitted.
		/// </summary>
		public static string _SetWhere([In] string SQL, string Condition, TParser.__n73a5d83052b67db37e7d5dc5
			ParserClass, bool OmitComment)
		{
			TParser Parser;
			int StartPos, OffsetPos, LexemCode;
			string Result = SQL;

			Parser = ParserClass.__n44d8890f883820620ec58307(SQL) as TParser;
			// Blanks are kept as lexems so that positions can be taken from the run of -107 lexems
			// in front of the next clause.
			Parser.OmitBlank = false;
			Parser.OmitComment = true;

			int SelectCode = Parser.LexemCodeSelect();
			LexemCode = Parser.LexemCodeWhere();

			try
			{
				if (Parser.ToLexem(SelectCode) != 0)
				{

					int WhereClausePosStart = 0;
					OffsetPos = 0;

					Format Lexem;

					StartPos = Parser.GetNext(out Lexem);
					int BracketCount = 0;

					do
					{
						// OffsetPos holds the start of the current run of -107 lexems; any other
						// lexem resets it. After the loop it is the start of the run just before
						// the stopping clause, or 0.
						if (StartPos == -107)
						{
							if (OffsetPos == 0)
								OffsetPos = (int)Parser.PrevPos();
						}
						else
						{
							OffsetPos = 0;

							if (StartPos == LexemCode)
							{
								if (BracketCount == 0)
								{
									// With an empty Condition the span starts before the WHERE
									// keyword itself, so the keyword is included; otherwise the
									// keyword is kept and only the text after it is replaced.
									if (DelphiSystem.__n5c13c701d68c16d38d30a747(Condition, "") == 0)
										WhereClausePosStart = (int)(Parser.PrevPrevPos() + 1);
									else
									{
										// The lexem right after WHERE is skipped, so the span
										// starts after it.
										Parser.GetNext(out Lexem);
										WhereClausePosStart = (int)(Parser.CurrPos() + 1);
									}
								}
							}
							else if (StartPos == -102)
							{
								if (DelphiSystem.__n5c13c701d68c16d38d30a747(Lexem, "(") == 0)
									BracketCount++;
								else if (DelphiSystem.__n5c13c701d68c16d38d30a747(Lexem, ")") == 0)
									BracketCount--;
							}
						}

						StartPos = Parser.GetNext(out Lexem);

					} while (!((StartPos == 0) || ((Parser.IsClauseLexem(StartPos)) && ((StartPos != LexemCode) && (BracketCount == 0)))));

					// No run of -107 lexems before the stop point means the span runs to the end
					// of Result.
					if (OffsetPos == 0)
						OffsetPos = Result?.Length ?? 0;

					// The span from WhereClausePosStart to OffsetPos is handed to the
					// __n69a0037439630d3c9fbaef53 call with a count of OffsetPos - start + 1; for
					// start 20 and OffsetPos 30 that is 11.
					if (WhereClausePosStart > 0)
						DelphiSystem.__n69a0037439630d3c9fbaef53(ref Result, WhereClausePosStart, OffsetPos - WhereClausePosStart + 1);

					if (DelphiSystem.__n5c13c701d68c16d38d30a747(Condition, "") != 0)
					{
						// With no existing WHERE, the new clause goes just after OffsetPos and
						// gets the WHERE keyword in front.
						if (WhereClausePosStart == 0)
						{
							WhereClausePosStart = OffsetPos + 1;
							Condition = " WHERE " + Condition;
							// If Pos finds "\r" in the leading part of Result up to that position,
							// the new clause starts on its own line to match the text's layout.
							if (Borland.Delphi.Units.System.Pos("\r", DelphiSystem.__n96faef23f3f411bd0cf79c45(Result, 1, WhereClausePosStart)) > 0)
								Condition = "\r\n " + Condition;
						}

						DelphiSystem.__n82cadd7a30a501b551c24b94(Condition, ref Result, WhereClausePosStart);
					}
				}
			}
			finally
			{
				Parser.Free();
			}

			return Result;
		}

		/// <summary>
		/// Returns the top-level WHERE condition after the keyword, up to the next clause or the
		/// end. It returns "" when there is no SELECT lexem or no WHERE clause. WHERE detection
		/// follows the same bracket and InQuote rules as _AddWhere.
		/// </summary>
		public static string _GetWhere([In] string SQL, TParser.__n73a5d83052b67db37e7d5dc5 ParserClass, bool
			OmitComment)
		{
			TParser Parser;
			int WhereCode;
			bool InQuote;
			Format Result = "";

			Parser = ParserClass.__n44d8890f883820620ec58307(SQL) as TParser;
			Parser.OmitComment = OmitComment;

			int SelectCode = Parser.LexemCodeSelect();
			WhereCode = Parser.LexemCodeWhere();

			try
			{
				if (Parser.ToLexem(SelectCode) != 0)
				{
					bool HasWhere = false;

					Format Lexem;
					int LexemCode;
					int Brackets = 0;
					int WhereClausePosStart = 0;

					InQuote = false;

					Format Macro = DelphiSystem.__n52585a4b315c98648166f32b(MacroChar);

					do
					{
						LexemCode = Parser.GetNext(out Lexem);

						if ((LexemCode == WhereCode) && (!InQuote) && (Brackets == 0))
						{
							HasWhere = true;
							// The start lies just past the WHERE keyword and the lexem after it.
							WhereClausePosStart = (int)(Parser.CurrPos() + 2);
						}
						else if (LexemCode == -102)
						{
							if (DelphiSystem.__n5c13c701d68c16d38d30a747(Lexem, "(") == 0)
								Brackets++;
							else if (DelphiSystem.__n5c13c701d68c16d38d30a747(Lexem, ")") == 0)
								Brackets--;
						}

						InQuote = !((LexemCode == -106) || DelphiSystem.__n5c13c701d68c16d38d30a747(Lexem, Macro) != 0);

						if ((Brackets == 0) && (Parser.IsClauseLexem(LexemCode)) && (LexemCode != WhereCode))
						{
							// Stepping back puts CurrPos on the lexem before the clause, so the
							// stopping keyword is left out of the result.
							Parser.Back();
							break;
						}

					} while (!(LexemCode == 0));

					// Length is CurrPos - start + 1; with start 22 and CurrPos 40 that is 19
					// characters.
					if (HasWhere)
						Result = DelphiSystem.__n96faef23f3f411bd0cf79c45(SQL, WhereClausePosStart, (int)(Parser.CurrPos() - WhereClausePosStart + 1));
				}
			}
			finally
			{
				Parser.Free();
			}

			return Result;
		}

		#endregion WhereClause

		#region OrderBy

		/// <summary>
		/// Replaces the top-level ORDER BY field list with Fields, or removes the clause when
		/// Fields is "". If there is none, a new clause is added before the next clause that ranks
		/// after ORDER, or at the end.
		/// </summary>
		public static string _SetOrderBy([In] string SQL, string Fields, TParser.__n73a5d83052b67db37e7d5dc5
			ParserClass)
		{
			TParser Parser;
			int StartPos, OffsetPos, i;
			int FieldsLength = Fields?.Length ?? 0;

			// Each ';' in Fields becomes ',', so "a;b" becomes "a,b". A null Fields gives length 0
			// and skips the loop.
			for (i = 1; FieldsLength >= i; i++)
			{
				if (Fields[i - 1] == ';')
					Borland.Delphi.Units.System.__ncafe2d68e7e29d260da0ace1(ref Fields, i - 1, ',');
			}

			Format Result = SQL;

			Parser = ParserClass.__n44d8890f883820620ec58307(Result) as TParser;
			Parser.OmitBlank = false;
			Parser.OmitComment = true;

			int SelectCode = Parser.LexemCodeSelect();
			int OrderCode = Parser.LexemCodeOrder();
			int ByCode = Parser.LexemCodeBy();

			try
			{
				if (Parser.ToLexem(SelectCode) != 0)
				{
					int OrderClausePosStart = 0;

					OffsetPos = 0;

					Format Lexem;
					StartPos = Parser.GetNext(out Lexem);
					int BracketCount = 0;
					bool tmpBool;

					do
					{
						if (StartPos == -107)
						{
							if (OffsetPos == 0)
								OffsetPos = (int)Parser.PrevPos();
						}
						else
						{
							OffsetPos = 0;

							if (StartPos == OrderCode)
							{
								if (BracketCount == 0)
								{
									// For removal the span starts before the ORDER keyword, so the
									// keyword is included.
									if (DelphiSystem.__n5c13c701d68c16d38d30a747(Fields, "") == 0)
										OrderClausePosStart = (int)(Parser.PrevPrevPos() + 1);

									// The lexem right after ORDER is skipped and the next one must
									// be BY; when it is not, OrderClausePosStart drops back to 0
									// and this ORDER is not treated as the clause.
									Parser.GetNext(out Lexem);
									if (Parser.GetNext(out Lexem) == ByCode)
									{
										if (DelphiSystem.__n5c13c701d68c16d38d30a747(Fields, "") != 0)
										{
											Parser.GetNext(out Lexem);
											OrderClausePosStart = (int)(Parser.CurrPos() + 1);
										}
									}
									else
										OrderClausePosStart = 0;
								}
							}
							else if (StartPos == -102)
							{
								// Closing brackets only count down while above zero, so a stray
								// ")" cannot make the depth negative.
								if (DelphiSystem.__n5c13c701d68c16d38d30a747(Lexem, "(") == 0)
									BracketCount++;
								else if (DelphiSystem.__n5c13c701d68c16d38d30a747(Lexem, ")") == 0 && BracketCount > 0)
									BracketCount--;
							}
						}

						StartPos = Parser.GetNext(out Lexem);
						// The scan stops at a top-level lexem for which CompareClauseLexems
						// against OrderCode is positive, or at the end (code 0).
						if ((Parser.CompareClauseLexems(StartPos, OrderCode) > 0) && BracketCount == 0)
							tmpBool = true;
						else
							tmpBool = false;

					} while (!((StartPos == 0) || tmpBool));

					if (OffsetPos == 0)
						OffsetPos = Result?.Length ?? 0;

					if (OrderClausePosStart > 0)
						DelphiSystem.__n69a0037439630d3c9fbaef53(ref Result, OrderClausePosStart, OffsetPos - OrderClausePosStart + 1);

					if (DelphiSystem.__n5c13c701d68c16d38d30a747(Fields, "") != 0)
					{
						if (OrderClausePosStart == 0)
						{
							// A new clause goes right after OffsetPos with the ORDER BY keywords
							// in front, on a new line when the leading part of Result contains
							// "\r".
							OrderClausePosStart = OffsetPos + 1;
							Fields = " ORDER BY " + Fields;
							if (Borland.Delphi.Units.System.Pos("\r", DelphiSystem.__n96faef23f3f411bd0cf79c45(Result, 1, OrderClausePosStart)) > 0)
								Fields = "\r\n " + Fields;
						}

						DelphiSystem.__n82cadd7a30a501b551c24b94(Fields, ref Result, OrderClausePosStart);
					}
				}
			}
			finally
			{
				Parser.Free();
			}

			return Result;
		}

		/// <summary>
		/// Returns the top-level ORDER BY field list, trimmed, or "" when there is no SELECT lexem
		/// or no ORDER followed by BY. Bracket depth here is counted from the lexem text alone,
		/// whatever its code.
		/// </summary>
		public static string _GetOrderBy([In] string SQL, TParser.__n73a5d83052b67db37e7d5dc5 ParserClass)
		{
			TParser Parser;
			int LexemCode, BracketCount, OrderClausePosStart;
			Format Result = "";

			Parser = ParserClass.__n44d8890f883820620ec58307(SQL) as TParser;
			Parser.OmitBlank = false;
			Parser.OmitComment = true;

			int SelectCode = Parser.LexemCodeSelect();
			int OrderCode = Parser.LexemCodeOrder();
			int ByCode = Parser.LexemCodeBy();

			try
			{
				OrderClausePosStart = 0;
				// The end of the whole SQL text; the first cut runs from the field list to this
				// position.
				int SQLStoppedPos = SQL?.Length ?? 0;

				if (Parser.ToLexem(SelectCode) != 0)
				{
					Format Lexem;

					LexemCode = Parser.GetNext(out Lexem);

					BracketCount = 0;

					do
					{
						if (LexemCode == OrderCode && BracketCount == 0)
						{
							Parser.GetNext(out Lexem);
							// GetNextCode reads the code after the skipped lexem; only BY makes
							// this ORDER the clause, and the loop then ends because the start is
							// above 0.
							if (Parser.GetNextCode() == ByCode)
							{
								Parser.GetNext(out Lexem);
								OrderClausePosStart = (int)(Parser.CurrPos() + 1);
							}
							else
								OrderClausePosStart = 0;
						}
						else if (DelphiSystem.__n5c13c701d68c16d38d30a747(Lexem, "(") == 0)
							BracketCount++;
						else if (DelphiSystem.__n5c13c701d68c16d38d30a747(Lexem, ")") == 0 && BracketCount > 0)
							BracketCount--;

						LexemCode = Parser.GetNext(out Lexem);

					} while (!((OrderClausePosStart > 0) || LexemCode == 0));

					if (OrderClausePosStart != 0)
					{
						// Length is SQLStoppedPos - start + 1, so this first cut reaches the end
						// of SQL.
						Result = DelphiSystem.__n96faef23f3f411bd0cf79c45(SQL, OrderClausePosStart, SQLStoppedPos - OrderClausePosStart + 1);
						// The parser is pointed at the cut text, so later positions are relative
						// to Result, not to SQL.
						Parser.SetText(Result);
						do
						{
							LexemCode = Parser.GetNextCode();

							// At each clause lexem Result is cut to PrevPos characters, dropping
							// that clause and what follows it.
							if (Parser.IsClauseLexem(LexemCode))
								Result = DelphiSystem.__n96faef23f3f411bd0cf79c45(Result, 0, (int)Parser.PrevPos());
						} while (!(LexemCode == 0));

						Result = SysUtils.Trim(Result);
					}
				}
			}
			finally
			{
				Parser.Free();
			}

			return Result;
		}

		#endregion OrderBy

		/// <summary>
		/// Maps each of the three update kinds to its statement type. Any other value gives
		/// stCustom after a call with the "Assertion failure" message.
		/// </summary>
		public static TStatementType UpdateKindToStatementType([In] Borland.Vcl.TUpdateKind
			UpdateKind)
		{
			TStatementType Result;

			switch (UpdateKind)
			{
				case Borland.Vcl.TUpdateKind.ukModify:
					Result = TStatementType.stUpdate;
					break;
				case Borland.Vcl.TUpdateKind.ukInsert:
					Result = TStatementType.stInsert;
					break;
				case Borland.Vcl.TUpdateKind.ukDelete:
					Result = TStatementType.stDelete;
					break;
				default:
					Result = TStatementType.stCustom;
					DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 2617);
					break;
			}

			return Result;
		}

		/// <summary>
		/// Reverse of UpdateKindToStatementType; any other statement type gives ukInsert after a
		/// call with the "Assertion failure" message.
		/// </summary>
		public static Borland.Vcl.TUpdateKind StatementTypeToUpdateKind([In] TStatementType
			StatementType)
		{
			Borland.Vcl.TUpdateKind Result;

			switch(StatementType)
			{
				case TStatementType.stUpdate:
					Result = Borland.Vcl.TUpdateKind.ukModify;
					break;
				case TStatementType.stInsert:
					Result = Borland.Vcl.TUpdateKind.ukInsert;
					break;
				case TStatementType.stDelete:
					Result = Borland.Vcl.TUpdateKind.ukDelete;
					break;
				default:
					Result = Borland.Vcl.TUpdateKind.ukInsert;
					DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 2634);
					break;
			}

			return Result;
		}
	
		#region private routines

		/// <summary>
		/// Always throws; the message comes from the SInvalidParamsArray entry of DAConsts.
		/// </summary>
		internal static void ParamsError()
		{
			throw new Exception(DelphiSystem.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SInvalidParamsArray"));
		}

		/// <summary>
		/// Maps the service-control-manager state codes 1 to 7 to TCRServiceStatus.
		/// </summary>
		internal static TCRServiceStatus ServiceStatusToCurrentStatus([In] uint
			CurrentState)
		{
			TCRServiceStatus Result;

			switch (CurrentState)
			{
				case 1:
					Result = TCRServiceStatus.ssStopped;
					break;
				case 2:
					Result = TCRServiceStatus.ssStartPending;
					break;
				case 3:
					Result = TCRServiceStatus.ssStopPending;
					break;
				case 4:
					Result = TCRServiceStatus.ssRunning;
					break;
				case 5:
					Result = TCRServiceStatus.ssContinuePending;
					break;
				case 6:
					Result = TCRServiceStatus.ssPausePending;
					break;
				case 7:
					Result = TCRServiceStatus.ssPaused;
					break;
				// Zero and any code above 7 go to DatabaseErrorFmt, with the value shown in hex
				// and in decimal, so 9 reads "$9 (9)". ssStopped is assigned only if that call
				// returns.
				case 0:
				default:
					Db.DatabaseErrorFmt("Unknown service status $%X (%d)",
						new object[] { CurrentState, CurrentState }, null);
					Result = TCRServiceStatus.ssStopped;
					break;
			}

			return Result;
		}
		#endregion

		#region Finalization, Initialization

		/// <summary>
		/// Frees CRNetManager before the library is released, the reverse of the order in
		/// Initialize.
		/// </summary>
		public static void Finalization()
		{
			CRNetManager.Free();
			FreeNetManagerLib();
		}

		/// <summary>
		/// Resets the shared settings to their defaults, then loads the library before
		/// TCRNetManager is created.
		/// </summary>
		public static void Initialize()
		{
			ChangeCursor = true;
			MacroChar = '&';
			SetCursorProc = null;
			ShowConnectFormProc = null;
			BaseSQLOldBehavior = false;
			SQLGeneratorCompatibility = false;
			LoadNetManagerLib();
			CRNetManager = new TCRNetManager();
		}
		#endregion Finalization, Initialization

		/// <summary>
		/// Holds one private field per type of this unit, each field named after its own type.
		/// </summary>
		private sealed class TypeReferences
		{
			private TLocalMDLink TLocalMDLink;
			private TLocalMDLink[] TLocalMDLinks;
			private EDAError EDAError;
			private TRetryMode TRetryMode;
			private TFailOverOperation TFailOverOperation;
			private TFailOverOperation[] TOperationsStack;
			private TDAConnectionErrorEvent TDAConnectionErrorEvent;
			private TConnectionLostEvent TConnectionLostEvent;
			private TCustomDAConnection TCustomDAConnection;
			private TDAConnections TDAConnections;
			private TDATransactions TDATransactions;
			private TTransactionType TTransactionType;
			private TDATransactionErrorEvent TDATransactionErrorEvent;
			private TDAParamInfo TDAParamInfo;
			private TDAParam TDAParam;
			private TDAParams TDAParams;
			private TDACursorField TDACursorField;
			private TDADetailDataLink TDADetailDataLink;
			private TLockMode TLockMode;
			private TField[] TFieldArray;
			private TCRFieldDesc[] TFieldDescArray;
			private TKeyAndDataFields TKeyAndDataFields;
			private TStatementType TStatementType;
			private TStatementTypes TStatementTypes;
			private TDASQLGenerator TDASQLGenerator;
			private TDADataSetUpdater TDADataSetUpdater;
			private TDADataSetService TDADataSetService;
			private TRefreshOption TRefreshOption;
			private TRefreshOptions TRefreshOptions;
			private TAfterExecuteEvent TAfterExecuteEvent;
			private TUpdateExecuteEvent TUpdateExecuteEvent;
			private TBeforeFetchEvent TBeforeFetchEvent;
			private TAfterFetchEvent TAfterFetchEvent;
			private TQuickOpenInfo TQuickOpenInfo;
			private TCustomDADataSet TCustomDADataSet;
			private TDAMetaData TDAMetaData;
			private TMacro TMacro;
			private TMacros TMacros;
			private TCRServerEnumerator TCRServerEnumerator;
			private TLabelSet TLabelSet;
			private TTableInfo TTableInfo;
			private TTableInfo[] TTablesInfo;
			private TCRServiceStatus TCRServiceStatus;
			private TCRServiceInfo TCRServiceInfo;
			private TCRServiceInfo[] TCRServicesInfo;
			private TCRServicesThread TCRServicesThread;
			private TCRServiceNamesThread TCRServiceNamesThread;
			private TCRNetManager TCRNetManager;
			private TCRDataSource TCRDataSource;
			private TDBAccessUtils TDBAccessUtils;
		}
	}
}
