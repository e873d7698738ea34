/*
 * Oracle-specific update behaviour for datasets, plus discovery of net service names. The updater
 * hooks into the generic updater's steps. It reads sequence values into key fields before or
 * during an append, and temporarily forces ReturnParams so that generated values come back. It
 * also wraps batches in a BEGIN/END block, copies command properties to the update query, and uses
 * the row id of the last statement to fill identity fields. The server enumerator finds a
 * tnsnames.ora file from an explicit path, the registry or an Oracle home. It inlines IFILE
 * includes, then scans the text with TTNSParser and lists the names defined at bracket depth zero.
 */
namespace JallaRel.Odac
{

	using System;
	using System.Runtime.InteropServices;
	using Borland.Vcl;
	using JallaRel.Dac;

	#pragma warning disable 168, 169, 219, 628
	public partial class TCustomOraDataSetUpdater : TDADataSetUpdater
	{
		/// <summary>
		/// The owning service, cast to its Oracle type in the constructor. The members below read
		/// key fields, sequence settings and the identity field from it.
		/// </summary>
		protected internal TCustomOraDataSetService FDataSetService;
		/// <summary>
		/// Fills the first key field from the key sequence by running a PL/SQL block that selects
		/// NEXTVAL into a parameter named after that field. ReturnParams is forced on so the value
		/// flows back, then restored in finally. With no key fields the method does nothing.
		/// Example: sequence SEQ and key ID give "SELECT SEQ.NEXTVAL INTO :ID FROM Dual;" between
		/// begin and end.
		/// </summary>
		protected internal void GetSequenceNextVal()
		{
			bool FOldReturnParams;
			TCRFieldDesc[] FKeyFieldDescs = default(TCRFieldDesc[]);
			this.FDataSetService.GetKeyFieldDescs(out FKeyFieldDescs, false);
			if ((FKeyFieldDescs != null ? FKeyFieldDescs.Length : 0) > 0)
			{
				FOldReturnParams = this.FDataSet.Options.ReturnParams;
				this.FDataSet.Options.ReturnParams = true;
				try
				{
					// Only the first key field receives the value, even when the key has several
					// fields.
					this.PerformSQL(System.String.Concat("begin" + "\r\n", "  SELECT " + System.Convert.ToString(this.FDataSetService.FKeySequence) + ".NEXTVAL INTO :" + System.Convert.ToString(((TFieldDesc)(FKeyFieldDescs[0])).Name) + " FROM Dual;" + "\r\n", "end;"), (TStatementTypes)(1 << (int)TStatementType.stCustom));
				}
				finally
				{
					this.FDataSet.Options.ReturnParams = FOldReturnParams;
				}
			}
		}
		/// <summary>
		/// The identity value is the row id reported by the update query's OCI command. An empty
		/// row id leaves Value untouched and returns false.
		/// </summary>
		protected override bool GetIdentityFieldValue([Variant] ref object Value)
		{
			TOCICommand OCICommand = TDBAccessUtils.GetICommand(TDBAccessUtils.MetaClass.Instance, this.FUpdateQuery as TCustomDADataSet) as TOCICommand;
			if (OCICommand == null)
				Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraServices.pas", 600);
			bool Result;
			System.String FetchedRowId;
			FetchedRowId = OCICommand.GetRowId();
			Result = Borland.Vcl.Units.SysUtils.CompareStr(FetchedRowId, "") != 0;
			if (Result == true)
				Value = VariantHelper.op_Implicit(FetchedRowId);
			return Result;
		}
		protected override bool IsNeedInsertPreconnect()
		{
			bool Result;
			// Pre-insert work is needed only in insert sequence mode, where PrepareAppend reads
			// the sequence.
			Result = this.FDataSetService.FSequenceMode == _TSequenceMode._smInsert;
			return Result;
		}
		protected override bool NeedReturnParams()
		{
			bool Result;
			Result = base.NeedReturnParams() || this.FDataSetService.IsDMLRefresh();
			return Result;
		}
		protected override bool RefreshAfterInsertAllowed()
		{
			bool Result;
			// Refresh after insert is disallowed only when DML refresh is on and full refresh is
			// off.
			Result = this.FDataSetService.IsFullRefresh() || !this.FDataSetService.IsDMLRefresh();
			return Result;
		}
		protected override string PrepareBatch(string SQL)
		{
			string Result;
			// Example: "UPDATE t SET a=1;" becomes BEGIN, the statement and END; on three lines,
			// so several statements run as one PL/SQL block.
			Result = "BEGIN" + "\r\n" + System.Convert.ToString(SQL) + "\r\n" + "END;";
			return Result;
		}
		protected override void CheckUpdateQuery([In] TStatementType StatementType)
		{
			base.CheckUpdateQuery(StatementType);
			TDBAccessUtils.GetICommand(TDBAccessUtils.MetaClass.Instance, (TCustomDADataSet)(object)this.FUpdateQuery).SetProp(1014, VariantHelper.op_Implicit(true));
		}
		protected override void SetUpdateQueryOptions([In] TStatementType StatementType)
		{
			base.CheckIRecordSet();
			TCRCommand SourceCommand;
			TCRCommand DestCommand;
			// Each listed property is read from the dataset's own command and written unchanged to
			// the update query's command.
			SourceCommand = base.GetICommand();
			DestCommand = TDBAccessUtils.GetICommand(TDBAccessUtils.MetaClass.Instance, (TCustomDADataSet)(object)this.FUpdateQuery);
			CopyCommandProp(SourceCommand, DestCommand, 1010);
			CopyCommandProp(SourceCommand, DestCommand, 1005);
			CopyCommandProp(SourceCommand, DestCommand, 1019);
			CopyCommandProp(SourceCommand, DestCommand, 1026);
		}
		protected override void UpdateExecute([In] TStatementTypes StatementTypes)
		{
			int I;
			TParam RowIDParam;
			// When values must come back, or for a refresh, each parameter whose type is below
			// ftOraBlob or at or above ftVariant becomes input-output. Types in between keep their
			// direction.
			if (NeedReturnParams() || (((int)StatementTypes & (1 << (int)TStatementType.stRefresh)) != 0))
				for (I = 0; I <= TDBAccessUtils.GetParams(TDBAccessUtils.MetaClass.Instance, this.FUpdateQuery).Count - 1; I++)
					if ((TDBAccessUtils.GetParams(TDBAccessUtils.MetaClass.Instance, this.FUpdateQuery).get_Items(I).DataType < TFieldType.ftOraBlob) || (TDBAccessUtils.GetParams(TDBAccessUtils.MetaClass.Instance, this.FUpdateQuery).get_Items(I).DataType >= TFieldType.ftVariant))
						TDBAccessUtils.GetParams(TDBAccessUtils.MetaClass.Instance, this.FUpdateQuery).get_Items(I).ParamType = TParamType.ptInputOutput;
			// For a refresh during edit or during cached-update processing, the OLD_ROWID
			// parameter, if the query has one, is loaded from the identity field's current value.
			if (((int)StatementTypes & (1 << (int)TStatementType.stRefresh)) != 0)
				if ((((TDataSet)this.FDataSet).State == TDataSetState.dsEdit) || this.FDataSetService.IsInCacheProcessing())
					if (this.FDataSetService.IdentityField != null)
					{
						RowIDParam = TDBAccessUtils.GetParams(TDBAccessUtils.MetaClass.Instance, this.FUpdateQuery).FindParam("OLD_ROWID");
						if (RowIDParam != null)
							RowIDParam.Value = this.FDataSetService.IdentityField.Value;
					}
			base.UpdateExecute(StatementTypes);
		}
		protected override void PrepareAppend()
		{
			// In insert mode the sequence is read here, when the append is prepared, instead of in
			// PerformAppend.
			if ((this.FDataSetService.KeyGeneratorField != null) && (this.FDataSetService.FSequenceMode == _TSequenceMode._smInsert))
				this.GetSequenceNextVal();
		}
		protected override bool PerformAppend()
		{
			bool Result;
			bool WasReturnParams;
			WasReturnParams = this.FDataSet.Options.ReturnParams;
			// In post mode with a custom insert statement, on either the dataset or its update
			// object, the sequence is read just before inserting. In every other case that has a
			// key generator field, ReturnParams is forced on so the generated key comes back. The
			// saved ReturnParams value is restored in finally on both paths.
			if (this.FDataSetService.KeyGeneratorField != null)
				if (((this.FDataSet.SQLInsert.Count > 0) || ((this.GetUpdateObject() != null) && (this.GetUpdateObject().InsertSQL.Count > 0))) && (this.FDataSetService.FSequenceMode == _TSequenceMode._smPost))
					this.GetSequenceNextVal();
				else
					this.FDataSet.Options.ReturnParams = true;
			try
			{
				Result = base.PerformAppend();
			}
			finally
			{
				this.FDataSet.Options.ReturnParams = WasReturnParams;
			}
			return Result;
		}
		protected internal System.ComponentModel.Component UpdateQuery
		{
			get
			{
				System.ComponentModel.Component Result = this.FUpdateQuery;
				return Result;
			}
		}
		public TCustomOraDataSetUpdater(TDataSetService AOwner) : base( AOwner)
		{
			this.FDataSetService = AOwner as TCustomOraDataSetService;
		}
		/// <summary>
		/// Runs the base statement. After a successful update whose row id starts with '*', it sets
		/// the identity field through SetIdentityFieldValue.
		/// </summary>
		public override bool PerformSQL([In] string SQL, [In] TStatementTypes StatementTypes)
		{
			bool Result;
			TOCIConnection OCIConnection;
			TOCICommand OCICommand;
			Result = base.PerformSQL(SQL, StatementTypes);
			if ((Result == true) && (((int)StatementTypes & (1 << (int)TStatementType.stUpdate)) != 0))
			{
				System.String FetchedRowId = (TDBAccessUtils.GetICommand(TDBAccessUtils.MetaClass.Instance, this.FUpdateQuery as TCustomDADataSet) as TOCICommand).GetRowId();
				if ((Borland.Vcl.Units.SysUtils.CompareStr(FetchedRowId, "") != 0) && (FetchedRowId[0] == '*'))
				{
					base.SetIdentityFieldValue();
				}
			}
			// Applies to a successful insert with an identity field, when OCIVersion is at least
			// 8150 and below 9000. If no row id came back and the server version lies strictly
			// between 8000 and 8100, the update query's SQL text is overwritten with a select that
			// returns no rows. That select is executed and the query closed, so the query no
			// longer holds the insert text.
			if ((Result == true) && (JallaRel.Odac.Units.OraCall.OCIVersion >= 8150) && (JallaRel.Odac.Units.OraCall.OCIVersion < 9000) && (((int)StatementTypes & (1 << (int)TStatementType.stInsert)) != 0) && (this.FDataSetService.IdentityField != null))
			{
				OCICommand = TDBAccessUtils.GetICommand(TDBAccessUtils.MetaClass.Instance, this.FUpdateQuery as TCustomDADataSet) as TOCICommand;
				OCIConnection = TDBAccessUtils.GetIConnection(TDBAccessUtils.MetaClass.Instance, base.UsedConnection()) as TOCIConnection;
				if ((Borland.Vcl.Units.SysUtils.CompareStr(OCICommand.GetRowId(), "") == 0) && (OCIConnection.GetOracleVersion() > 8000) && (OCIConnection.GetOracleVersion() < 8100))
				{
					(this.FUpdateQuery as TCustomDADataSet).SQL.Text = "select 1 from dual where 1=0";
					(this.FUpdateQuery as TCustomDADataSet).Execute();
					((TDataSet)(this.FUpdateQuery as TCustomDADataSet)).Close();
				}
			}
			return Result;
		}
		/// <summary>
		/// Value starts as null, and that is what DestCommand receives if GetProp leaves it unset.
		/// </summary>
		private static void CopyCommandProp(TCRCommand SourceCommand, TCRCommand DestCommand, int Prop)
		{
			object Value = null;
			SourceCommand.GetProp(Prop, ref Value);
			DestCommand.SetProp(Prop, Value);
		}
	}

	/// <summary>
	/// The table, synonym, database link and schema names that belong to one table, plus a one-byte
	/// Flag.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	internal struct TTableSynonymInfo
	{
		public string TableName;
		public string Synonym;
		public string DBLink;
		public string Schema;
		public byte Flag;
	}

	internal class TSelectFieldInfo
	{
		public string Name;
		public string Table;
		public int TableIndex;
		public string Expr;
		public string Alias;
		public bool Used;
		public bool Described;
	}

	public partial class TOraServerEnumerator : TCRServerEnumerator
	{
		/// <summary>
		/// Property ids handled by SetProp; any other id is passed to the base enumerator.
		/// </summary>
		private const int prTNSPath = 104;
		private const int prHomeName = 1042;
		private const int prDirect = 1043;
		private const uint HKEY_LOCAL_MACHINE = 0x80000002u;
		private const int lcIdent = -103;
		private const int lcNumber = -105;
		internal bool FDirect;
		internal string FHomeName;
		internal string FTNSPath;
		public override bool SetProp(int Prop, [In] [Variant] object Value)
		{
			bool Result = true;
			switch (Prop)
			{
				case prTNSPath:
					FTNSPath = Convert.ToString(Value);
					break;
				case prHomeName:
					FHomeName = Convert.ToString(Value);
					break;
				case prDirect:
					FDirect = Convert.ToBoolean(Value);
					break;
				default:
					Result = base.SetProp((int)Prop, Value);
					break;
			}
			return Result;
		}
		/// <summary>
		/// Only the home name can be read back here; the TNS path and the direct flag are handled
		/// by SetProp alone.
		/// </summary>
		public override bool GetProp(int Prop, [Variant] ref object Value)
		{
			bool Result = true;
			if (Prop == prHomeName)
				Value = VariantHelper.op_Implicit(FHomeName);
			else
				Result = base.GetProp(Prop, ref Value);
			return Result;
		}
		/// <summary>
		/// Leaves the list as the base filled it when FDirect is set. Otherwise tnsnames.ora is
		/// sought in this order. First comes FTNSPath when it is given, and then nothing else is
		/// tried. Next is the TNS_ADMIN registry value of the default Oracle home, or of the home
		/// whose name matches FHomeName. Last come network\admin and then net80\admin under that
		/// home's path. The list is cleared and refilled only when a file is found.
		/// </summary>
		public override void GetServerList(TStrings List)
		{
			base.GetServerList((TStrings)List);
			int I;
			TStrings SL;
			int TokenType;
			string Temp;
			string Token;
			int BracketCount;
			string LastToken;
			string PrevtToken = null;
			string TNSFileName = null;
			TStrings SL2;
			int J;
			string ORACLEHomePath = null;
			string CurrentDir;
			TRegIniFile RegIniFile;
			TTNSParser Parser;
			if (this.FDirect == false)
			{
				bool TNSFileFound;
				TNSFileFound = false;
				if (Borland.Vcl.Units.SysUtils.CompareStr(FTNSPath, "") != 0)
				{
					TNSFileName = AddFileName(FTNSPath, "tnsnames.ora");
					if (Borland.Vcl.Units.SysUtils.FileExists(TNSFileName))
						TNSFileFound = true;
				}
				else
				{
					if (TNSFileFound == false)
					{
						// OCI is detected first when not yet loaded, before the Oracle home tables
						// in OraCall are read.
						if (JallaRel.Odac.Units.OraCall.LoadedOCI() == false)
							JallaRel.Odac.Units.OraCall.DetectOCI();
						RegIniFile = new TRegIniFile("");
						try
						{
							RegIniFile.RootKey = THandleHelper.op_Implicit(HKEY_LOCAL_MACHINE);
							// With no home name, the default home is used if at least one home is
							// known. A missing TNS_ADMIN value reads as an empty string, so the
							// name becomes plain tnsnames.ora, relative to the current directory.
							if ((Borland.Vcl.Units.SysUtils.CompareStr(FHomeName, "") == 0) && (JallaRel.Odac.Units.OraCall.OracleHomeCount > 0))
								TNSFileName = AddFileName(RegIniFile.ReadString(string.Concat("SOFTWARE\\ORACLE\\", JallaRel.Odac.Units.OraCall.OracleHomeKeys[JallaRel.Odac.Units.OraCall.DefaultOracleHome]), "TNS_ADMIN", ""), "tnsnames.ora");
							else
							{
								{
									// Case-insensitive linear search of the home names. When no
									// home matches, TNSFileName keeps its previous value.
									I = 0;
									var lastHomeIndex = JallaRel.Odac.Units.OraCall.OracleHomeCount - 1;
									if (lastHomeIndex >= I)
										for (; ; )
										{
											if (JallaRel.Dac.Units.MemUtils.AnsiCompareText(JallaRel.Odac.Units.OraCall.OracleHomeNames[I], FHomeName) == 0)
											{
												TNSFileName = AddFileName(RegIniFile.ReadString(string.Concat("SOFTWARE\\ORACLE\\", JallaRel.Odac.Units.OraCall.OracleHomeKeys[I]), "TNS_ADMIN", ""), "tnsnames.ora");
												break;
											}
											if (I == lastHomeIndex)
												break;
											++I;
										}
								}
							}
						}
						finally
						{
							RegIniFile.Free();
						}
						if (Borland.Vcl.Units.SysUtils.FileExists(TNSFileName))
							TNSFileFound = true;
					}
					if (TNSFileFound == false)
					{
						if (Borland.Vcl.Units.SysUtils.CompareStr(FHomeName, "") == 0)
							ORACLEHomePath = JallaRel.Odac.Units.OraCall.OracleHomePath;
						else
						{
							{
								I = 0;
								var lastHomeIndex = JallaRel.Odac.Units.OraCall.OracleHomeCount - 1;
								if (lastHomeIndex >= I)
									for (; ; )
									{
										if (JallaRel.Dac.Units.MemUtils.AnsiCompareText(JallaRel.Odac.Units.OraCall.OracleHomeNames[I], FHomeName) == 0)
										{
											ORACLEHomePath = JallaRel.Odac.Units.OraCall.OracleHomePaths[I];
											break;
										}
										if (I == lastHomeIndex)
											break;
										++I;
									}
							}
						}
						// Example: home path C:\ora tries C:\ora\network\admin\tnsnames.ora, then
						// C:\ora\net80\admin\tnsnames.ora.
						if (Borland.Vcl.Units.SysUtils.CompareStr(ORACLEHomePath, "") != 0)
						{
							TNSFileName = string.Concat(ORACLEHomePath, "\\network\\admin\\", "tnsnames.ora");
							if (Borland.Vcl.Units.SysUtils.FileExists(TNSFileName))
								TNSFileFound = true;
							else
							{
								TNSFileName = string.Concat(ORACLEHomePath, "\\net80\\admin\\", "tnsnames.ora");
								if (Borland.Vcl.Units.SysUtils.FileExists(TNSFileName))
									TNSFileFound = true;
							}
						}
					}
				}
				if (TNSFileFound == true)
				{
					SL = new TStringList();
					Parser = new TTNSParser("");
					try
					{
						Parser.OmitBlank = true;
						Parser.OmitComment = true;
						SL.LoadFromFile((string)TNSFileName);
						SL2 = new TStringList();
						I = 0;
						CurrentDir = Borland.Vcl.Units.SysUtils.GetCurrentDir();
						// The current directory is switched to the file's folder so that relative
						// IFILE paths resolve against it, and it is restored in finally.
						Borland.Vcl.Units.SysUtils.SetCurrentDir(Borland.Vcl.Units.SysUtils.ExtractFileDir((string)TNSFileName));
						try
						{
							while (I < SL.Count)
							{
								if (Borland.Delphi.Units.System.Pos("IFILE", JallaRel.Dac.Units.MemUtils.AnsiUpperCase(SL.get_Strings(I))) > 0)
								{
									TNSFileName = Borland.Vcl.Units.SysUtils.Trim(Borland.Delphi.Units.System.Copy(SL.get_Strings(I), Borland.Delphi.Units.System.Pos("=", SL.get_Strings(I)) + 1, int.MaxValue));
									if (Borland.Vcl.Units.SysUtils.FileExists(TNSFileName))
									{
										SL2.LoadFromFile((string)TNSFileName);
										SL.Delete((int)I);
										{
											J = SL2.Count - 1;
											if (J >= 0)
												for (; ; )
												{
													SL.Insert((int)I, (string)SL2.get_Strings(J));
													if (J == 0)
														break;
													--J;
												}
										}
										continue;
									}
								}
								++I;
							}
						}
						finally
						{
							Borland.Vcl.Units.SysUtils.SetCurrentDir((string)CurrentDir);
							SL2.Free();
						}
						Temp = SL.Text;
						Parser.SetText((string)Temp);
						TokenType = 0;
						Token = "";
						LastToken = "";
						BracketCount = 0;
						List.Clear();
						for (; ; )
						{
							// At bracket depth zero, identifiers, numbers and '-' are appended to
							// LastToken. A token that follows '.' is appended with a '.'
							// separator, except that a WORLD suffix is dropped unless OCIVersion
							// exceeds 8100. The check uses the token read on the previous pass,
							// and an '=' at depth zero adds the collected name and starts a new
							// one.
							if (BracketCount == 0)
								if ((TokenType == lcIdent) || (TokenType == lcNumber) || (Borland.Vcl.Units.SysUtils.CompareStr(Token, "-") == 0))
									if (Borland.Vcl.Units.SysUtils.CompareStr(PrevtToken, ".") == 0)
									{
										if ((Borland.Vcl.Units.SysUtils.CompareStr(JallaRel.Dac.Units.MemUtils.AnsiUpperCase(Token), "WORLD") != 0) || (JallaRel.Odac.Units.OraCall.OCIVersion > 8100))
											LastToken = LastToken + "." + Token;
									}
									else
										LastToken = LastToken + System.Convert.ToString(Token);
							PrevtToken = Token;
							TokenType = Parser.GetNext(out Token);
							if (Borland.Vcl.Units.SysUtils.CompareStr(Token, "(") == 0)
								BracketCount = BracketCount + 1;
							else
								if (Borland.Vcl.Units.SysUtils.CompareStr(Token, ")") == 0)
								BracketCount = BracketCount - 1;
							else
									if ((Borland.Vcl.Units.SysUtils.CompareStr(Token, "=") == 0) && (BracketCount == 0))
							{
								List.Add((string)LastToken);
								LastToken = "";
							}
							// GetNext returns type 0 at the end of the text, which ends the scan.
							if (TokenType == 0)
								break;
						}
					}
					finally
					{
						Parser.Free();
						SL.Free();
					}
				}
			}
		}
		public TOraServerEnumerator()
		{
		}
		/// <summary>
		/// Joins with a backslash unless the path is empty or already ends in one. Example: C:\tns
		/// plus tnsnames.ora gives C:\tns\tnsnames.ora, and an empty path gives tnsnames.ora alone.
		/// </summary>
		private static string AddFileName(string Path, string FileName)
		{
			string Result;
			if ((Borland.Vcl.Units.SysUtils.CompareStr(Path, "") != 0) && (Path[Path.Length - 1] != '\\'))
				Result = string.Concat(Path, "\\", FileName);
			else
				Result = string.Concat(Path, FileName);
			return Result;
		}
	}

	internal class TTNSParser : TParser
	{
		/// <summary>
		/// '#' at Pos starts an inline comment. The length check keeps Pos within the text before
		/// the character is read.
		/// </summary>
		protected override bool IsInlineComment(int Pos)
		{
			bool Result = Convert.ToInt32((TextLength >= (Pos + 1)) && (base.get_Text(Pos) == '#')) != 0;
			return Result;
		}
		public TTNSParser([In] string Text) : base(Text)
		{
		}
		public TTNSParser([In] TStream Stream) : base(Stream)
		{
		}
		public TTNSParser()
		{
		}
	}
}
