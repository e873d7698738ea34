/*
 * Holds the IBC unit's shared state and helpers. This covers the connection list, a default
 * connection, mappings in both directions between field types and numeric data type codes, and
 * edits to the WHERE and ORDER BY parts of SQL text. The static constructor fills IBCDataTypeMap,
 * initializes dependent units, hooks Finalization to process exit and then calls InitializeUnit,
 * which resets the connection fields. SetOrderBy and GetOrderBy walk SQL with a TIBCParser and
 * edit it through the 1-based Copy, Delete and Insert helpers.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace JallaRel.IbDac.Units
{
	public sealed partial class IBC
	{
		public const string DACVersion = "6.20.0.12";
		public const string IBDACVersion = "2.20.0.12";
		public const TFieldType ftObject = TFieldType.ftADT;
		/// <summary>
		/// Codes 108 to 111 are cast into TFieldType by GetFieldType, and GetDataType tests for
		/// them before indexing IBCDataTypeMap, which has no entries that high.
		/// </summary>
		public const byte ftXML = (byte)(108);
		public const byte ftFixedWideChar = (byte)(109);
		public const byte ftIBCArray = (byte)(110);
		public const byte ftIBCDbKey = (byte)(111);

		/// <summary>
		/// Null means there are no connections. InitializeUnit sets it to null, and Finalization
		/// frees it and sets it back to null.
		/// </summary>
		public static TConnectionList Connections;
		public static TIBCConnection DefConnection;
		public static bool UseDefConnection;
		public const string STrialMsg = "IBDAC trial version requires Delphi IDE";
		/// <summary>
		/// Indexed by a TFieldType ordinal in GetDataType. Its 42 entries cover ordinals 0 to 41,
		/// and 0 marks an ordinal with no code. Example: ordinal 23 gives 102, which GetFieldType
		/// maps back to ftFixedChar.
		/// </summary>
		internal static ushort[] IBCDataTypeMap;


		static IBC()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBC).TypeHandle);
			IBCDataTypeMap = new ushort[] {0, 1, 3, 4, 4, 10, 5, 12, 27, 6, 7, 8, 21, 22, 4, 13, 14, 0, 0, 0, 0, 0, 0, 102, 25, 11, 17, 17, 0, 0, 0, 0, 0, 0, 0, 0, 0, 28, 103, 30, 0, 0};
			DefConnectDialogClassProc = null;
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemData).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemDS).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemUtils).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRAccess).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRParser).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBAccess).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCCall).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCClasses).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCArray).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCError).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.DBCommonTypes).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.DBCommon).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Math).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DAConsts).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCConsts).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCSQLMonitor).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCParser).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRConnectionPool).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCConnectionPool).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DASQLMonitor).TypeHandle);
			// Finalization runs at process exit, so tracked connections are disconnected and the
			// list is freed even if nothing else calls it.
			System.AppDomain.CurrentDomain.ProcessExit += delegate(object sender, System.EventArgs e) { Finalization(); };
			IBC.InitializeUnit();
		}


		/// <summary>
		/// Returns true for any TBlobField or TMemoField, subclasses included. A null Field gives
		/// false.
		/// </summary>
		public static bool IsLargeDataTypeUsed([System.Runtime.InteropServices.In] TField Field)
		{
			return Field is TBlobField || Field is TMemoField;
		}

		/// <summary>
		/// Each Disconnect has its own try, so one failing connection does not stop the others. The
		/// pool manager is cleared even when Connections is null, and any error it raises is
		/// swallowed.
		/// </summary>
		internal static void DisconnectConnections()
		{
			if (Connections != null)
			{
				int loopStart = 0;
				int loopEnd = Connections.Count - 1;
				for (int I = loopStart; I <= loopEnd; I++)
				{
					try
					{
						Connections[I].Disconnect();
					}
					catch (System.Exception)
					{
					}
				}
			}

			try
			{
				TIBCConnectionPoolManager.Clear();
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// Codes 102, 103, 13 and 17 are handled here, with 103 and 17 becoming the custom
		/// ftFixedWideChar and ftIBCArray values. Every other code goes to MemDS.GetFieldType.
		/// </summary>
		public static TFieldType GetFieldType(ushort DataType)
		{
			TFieldType Result;
			switch (DataType)
			{
			case 102:
				Result = TFieldType.ftFixedChar;
				break;
			case 103:
				Result = (TFieldType)ftFixedWideChar;
				break;
			case 13:
				Result = TFieldType.ftBlob;
				break;
			case 17:
				Result = (TFieldType)ftIBCArray;
				break;
			default:
				Result = JallaRel.Dac.Units.MemDS.GetFieldType(DataType);
				break;
			}

			return Result;
		}

		/// <summary>
		/// The three custom types are checked first because their ordinals, 109 to 111, lie past
		/// the table. Any other ordinal indexes IBCDataTypeMap and throws IndexOutOfRangeException
		/// if it is above 41.
		/// </summary>
		public static ushort GetDataType(TFieldType FieldType)
		{
			ushort Result;
			if ((int)FieldType == ftFixedWideChar)
			{
				Result = (ushort)103;
			}
			else
			if ((int)FieldType == ftIBCArray)
			{
				Result = (ushort)17;
			}
			else
			if ((int)FieldType == ftIBCDbKey)
			{
				Result = (ushort)21;
			}
			else
			{
				Result = IBCDataTypeMap[(int)FieldType];
			}

			return Result;
		}

		internal static void ParamsError()
		{
			IBCError.RaiseError(Borland.Delphi.Units.System.LoadResString(typeof(IBCConsts), "JallaRel.IbDac.IBCConsts:SInvalidParamsArray"));
		}

		/// <summary>
		/// Both helpers pass the IBC parser and the lxSELECT and lxWHERE codes to DBAccess.
		/// SetWhere differs only in passing true for the fourth argument instead of false.
		/// </summary>
		internal static string AddWhere(string SQL, string Condition)
		{
			return DBAccess._AddWhere(SQL, Condition, TIBCParser.MetaTIBCParser.Instance, false, IBCParser.lxSELECT, IBCParser.lxWHERE);
		}

		internal static string SetWhere(string SQL, string Condition)
		{
			return DBAccess._SetWhere(SQL, Condition, TIBCParser.MetaTIBCParser.Instance, true, IBCParser.lxSELECT, IBCParser.lxWHERE);
		}

		internal static string DeleteWhere(string SQL)
		{
			return SetWhere(SQL, "");
		}

		/// <summary>
		/// If lexem 49 is not found, the SQL comes back unchanged. Otherwise an empty Fields
		/// deletes the clause that begins at lexem 37, a non-empty Fields replaces only its list,
		/// and when no clause is found the list is appended after " ORDER BY ".
		/// </summary>
		internal static string SetOrderBy(string SQL, string Fields)
		{
			// Each semicolon is swapped for one comma, which keeps the length the same, so this
			// loop bound stays valid. Example: "A;B" becomes "A,B".
			int loopStart = 1;
			int loopEnd = Fields == null ? 0 : Fields.Length;
			for (int I = loopStart; I <= loopEnd; I++)
			{
				if (Fields[I - 1] == ';')
				{
					Fields = Fields.Remove(I - 1, 1).Insert(I - 1, ",");
				}
			}

			string S = SQL;
			TIBCParser Parser = new TIBCParser(S);
			Parser.OmitBlank = false;
			Parser.OmitComment = true;
			try
			{
				if (Parser.ToLexem(49) != 0)
				{
					int StartPos = 0;
					int EndPos = 0;
					string Text;
					int Lexem = Parser.GetNext(out Text);
					int P;
					// The walk stops at the end of the text or at the first lexem whose clause
					// position is greater than that of lexem 37.
					int LimitP = Parser.PosClauseLexem(37);
					do
					{
						if (Lexem == 37)
						{
							// With no new list, the deletion begins at lexem 37 itself, one past
							// PrevPrevPos.
							if ((Fields ?? "").CompareTo("") == 0)
							{
								StartPos = Parser.PrevPrevPos() + 1;
							}

							Parser.GetNext(out Text);
							// The lexem right after 37 is skipped, and only a 13 after it marks a
							// clause to edit. A non-empty Fields then moves the start past one
							// more lexem, so only the list is replaced. Anything else resets
							// StartPos.
							if (Parser.GetNext(out Text) == 13)
							{
								if ((Fields ?? "").CompareTo("") != 0)
								{
									Parser.GetNext(out Text);
									StartPos = Parser.CurrPos() + 1;
								}
							}
							else
							{
								StartPos = 0;
							}
						}

						// EndPos marks the spot before the first lexem of a trailing run of -107
						// or -108 lexems, and any other lexem clears it, so that run is left out
						// of the deleted range.
						if (Lexem == -107 || Lexem == -108)
						{
							if (EndPos == 0)
							{
								EndPos = Parser.PrevPos();
							}
						}
						else
						{
							EndPos = 0;
						}

						Lexem = Parser.GetNext(out Text);
						P = Parser.PosClauseLexem(Lexem);
					}
					while (!(Lexem == 0 || P > LimitP));

					if (EndPos == 0)
					{
						EndPos = S == null ? 0 : S.Length;
					}

					if (StartPos > 0)
					{
						// Removes the characters from StartPos through EndPos, both included.
						Delete(ref S, StartPos, EndPos - StartPos + 1);
					}

					if ((Fields ?? "").CompareTo("") != 0)
					{
						// Example: if no clause is found in a 15-character SQL, EndPos is 15,
						// StartPos becomes 16 and " ORDER BY A,B" is appended. A carriage return
						// earlier in the text puts the new clause on a new line.
						if (StartPos == 0)
						{
							StartPos = EndPos + 1;
							Fields = " ORDER BY " + Fields;
							if (Borland.Delphi.Units.System.Pos("\r", Copy(S, 1, StartPos)) > 0)
							{
								Fields = "\r\n " + Fields;
							}
						}

						Insert(Fields, ref S, StartPos);
					}
				}
			}
			finally
			{
				Parser.Free();
			}

			return S;
		}

		/// <summary>
		/// Returns the text after lexem 37 followed by 13, up to the next clause lexem. It returns
		/// an empty string if lexem 49 or that pair is not found.
		/// </summary>
		internal static string GetOrderBy(string SQL)
		{
			TIBCParser Parser;
			int Lexem;
			int LimitP;
			int StartPos;
			string R = "";
			Parser = new TIBCParser(SQL);
			try
			{
				StartPos = 0;
				LimitP = SQL == null ? 0 : SQL.Length;
				if (Parser.ToLexem(49) != 0)
				{
					if (Parser.ToLexem(37) != 0)
					{
						if (Parser.GetNextCode() == 13)
						{
							StartPos = Parser.CurrPos() + 1;
						}
						else
						{
							StartPos = 0;
						}
					}

					if (StartPos != 0)
					{
						// The tail is re-parsed on its own, so PrevPos counts from the start of R.
						R = Copy(SQL, StartPos, LimitP - StartPos + 1);
						Parser.SetText(R);
						do
						{
							string Text;
							Lexem = Parser.GetNext(out Text);
							if (Parser.IsClauseLexem(Lexem))
							{
								// Copy clamps index 0 to 1, so this keeps the first PrevPos
								// characters. Later clause lexems have larger positions and cannot
								// lengthen R, so the first one sets the end.
								R = Copy(R, 0, Parser.PrevPos());
							}
						}
						while (Lexem != 0);
					}
				}
			}
			finally
			{
				Parser.Free();
			}

			return R;
		}

		/// <summary>
		/// Works as a 1-based substring. An Index below 1 counts as 1, a start past the end or a
		/// Count of 0 or less gives "", and Count is cut to the characters left. Example:
		/// Copy("ABCDE", 2, 10) returns "BCDE".
		/// </summary>
		private static string Copy(string S, int Index, int Count)
		{
			int Length = S == null ? 0 : S.Length;
			if (Index < 1)
			{
				Index = 1;
			}

			if (Count <= 0 || Index > Length)
			{
				return "";
			}

			if (Count > Length - Index + 1)
			{
				Count = Length - Index + 1;
			}

			return S.Substring(Index - 1, Count);
		}

		/// <summary>
		/// S is left unchanged when Index is outside 1 to Length or Count is not positive, and
		/// Count is trimmed at the end of the string. Example: deleting 5 characters from index 4
		/// of "ABCDE" leaves "ABC".
		/// </summary>
		private static void Delete(ref string S, int Index, int Count)
		{
			int Length = S == null ? 0 : S.Length;
			if (Index < 1 || Index > Length || Count <= 0)
			{
				return;
			}

			if (Count > Length - Index + 1)
			{
				Count = Length - Index + 1;
			}

			S = S.Remove(Index - 1, Count);
		}

		/// <summary>
		/// A null S becomes "" even when nothing is inserted. Index is clamped to the range 1 to
		/// Length + 1, so a large index appends. Example: inserting "X" at 9 into "AB" gives "ABX".
		/// </summary>
		private static void Insert(string Source, ref string S, int Index)
		{
			if (S == null)
			{
				S = "";
			}

			if (Source == null || Source.Length == 0)
			{
				return;
			}

			if (Index < 1)
			{
				Index = 1;
			}

			if (Index > S.Length + 1)
			{
				Index = S.Length + 1;
			}

			S = S.Insert(Index - 1, Source);
		}

		public static TIBCConnection DefaultConnection()
		{
			return DefConnection;
		}

		/// <summary>
		/// Setting Connections to null makes any later call, including the process-exit one, do
		/// nothing. In that case the connection pool is not cleared again.
		/// </summary>
		public static void Finalization()
		{
			if (Connections != null)
			{
				DisconnectConnections();
				Connections.Free();
				Connections = null;
			}
		}

		public static void InitializeUnit()
		{
			DefConnection = null;
			UseDefConnection = true;
			Connections = null;
			// GetCallingAssembly is the assembly of the method that called InitializeUnit. The two
			// field classes are registered only when its name matches "JallaRel.IBDac", ignoring
			// case.
			if (SysUtils.CompareText(System.Reflection.Assembly.GetCallingAssembly().GetName().Name, "JallaRel.IBDac") == 0)
			{
				Borland.Vcl.Units.Classes.RegisterClass((TClass)TIBCArrayField._Class.fContainer);
				Borland.Vcl.Units.Classes.RegisterClass((TClass)TIBCDbKeyField._Class.fContainer);
			}
		}	
	}
}
