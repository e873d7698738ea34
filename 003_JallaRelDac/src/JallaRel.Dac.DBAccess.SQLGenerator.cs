/*
 * Builds SQL text for insert, update, delete, refresh and related statements against a dataset's
 * updating table, and can fill a parameter collection at the same time. GenerateSQL or
 * GenerateSQLforUpdTable clears six string builders and dispatches on the statement type to a
 * Generate method. That method appends header, field list, middle, field-parameter list, condition
 * and footer pieces, which AssembleSB joins in that fixed order. Row conditions come from key
 * fields, else an identity field, else the non-blob data fields. Old and new record buffers are
 * resolved on first use and cached until the next Clear. Each parameter marker written into the
 * text also gets a TDAParam and a TDAParamInfo entry recording its field, old/new side and index.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Borland.Delphi;
using Borland.Vcl;
using System.ComponentModel;
using JallaRel.Dac.Units;
using Borland.Delphi.Units;
using Borland.Vcl.Units;

namespace JallaRel.Dac {
	[TUnitName("JallaRel.Dac.DBAccess")]
	public partial class TDASQLGenerator:IDisposable {
		/// <summary>
		/// Dataset taken from the owner in the constructor; its options, record buffers and SQL
		/// text drive every statement.
		/// </summary>
		protected internal TCustomDADataSet FDataSet;
		protected internal TDADataSetService FDataSetService;
		/// <summary>
		/// The six fragment builders, reset by Clear and joined by AssembleSB as header, fields,
		/// middle, field parameters, conditions and footer.
		/// </summary>
		protected internal StringBuilder FHeaderSB;
		protected internal StringBuilder FFldSB;
		protected internal StringBuilder FMiddleSB;
		protected internal StringBuilder FFldParamSB;
		protected internal StringBuilder FCondSB;
		protected internal StringBuilder FFooterSB;
		/// <summary>
		/// Cached record buffer pointers; a zero value means not yet resolved, and Clear resets
		/// both to zero.
		/// </summary>
		protected internal IntPtr FOldRecBuf;
		protected internal IntPtr FNewRecBuf;
		/// <summary>
		/// Set on each GenerateSQLforUpdTable call; when null, only text is produced and no
		/// parameter objects are created.
		/// </summary>
		protected internal TDAParams FParams;
		protected internal TCRTableInfo FTableInfo;
		/// <summary>
		/// When true, AddFieldToCondition always writes "= param" and never reads record buffers to
		/// choose IS NULL.
		/// </summary>
		protected internal bool FDesignMode;
		protected internal bool Disposed_;
		
		
		
		/// <summary>
		/// Called at the start of each generation, so fragments and buffers from a previous
		/// statement cannot leak into the next one.
		/// </summary>
		protected internal virtual void Clear() {
			FHeaderSB.Length = 0;		FFldSB.Length = 0;
			FMiddleSB.Length = 0;		FFldParamSB.Length = 0;
			FCondSB.Length = 0;			FFooterSB.Length = 0;
			FOldRecBuf = default(IntPtr);
			FNewRecBuf = default(IntPtr);
		}
		
		/// <summary>
		/// Concatenates the fragments in fixed order, e.g. an insert of A and B gives "INSERT INTO
		/// T\r\n  (" + "A, B" + ")\r\nVALUES\r\n  (" + the two markers + "" + ")".
		/// </summary>
		protected internal virtual string AssembleSB(TStatementType StatementType) {
			return FHeaderSB.ToString() + FFldSB.ToString() + FMiddleSB.ToString() + FFldParamSB.ToString() + FCondSB.ToString() + FFooterSB.ToString();
		}
		
		protected internal TCRRecordSet GetIRecordSet() {
			return FDataSet.FIRecordSet as TCRRecordSet;
		}
		
		/// <summary>
		/// Chooses the old row in priority order: an explicit cached buffer, then the deferred-post
		/// buffer, then the cache-processing buffer, then GetOldRecord, and caches the choice.
		/// </summary>
		protected internal IntPtr OldRecBuf() {
			IntPtr Result = default(IntPtr);
			if (FOldRecBuf != default(IntPtr))
				Result = FOldRecBuf;
			else {
				if (FDataSet.FInDeferredPost)
					Result = FDataSet.OldDeferredPostBuf;
				else
				if (FDataSet.FInCacheProcessing)
					Result = FDataSet.OldCacheRecBuf;
				else
					Result = FDataSet.GetOldRecord();
				FOldRecBuf = Result;
			}
			return Result;
		}
		
		/// <summary>
		/// Uses the cache-processing buffer while cached updates are being applied, otherwise the
		/// active buffer, and caches the choice.
		/// </summary>
		protected internal IntPtr NewRecBuf() {
			IntPtr Result = default(IntPtr);
			if (FNewRecBuf != default(IntPtr))
				Result = FNewRecBuf;
			else {
				if (FDataSet.FInCacheProcessing)
					Result = FDataSet.NewCacheRecBuf;
				else
					Result = FDataSet.ActiveBuffer();
				FNewRecBuf = Result;
			}
			return Result;
		}
		
		/// <summary>
		/// Data types 13 and 14 (the half-open range 13 to 15) and 30 count as blob types.
		/// </summary>
		protected internal virtual bool IsBlobDataType(ushort DataType) {
			return DataType >= 13 && DataType < 15 || DataType == 30;
		}
		
		protected internal virtual bool IsObjectDataType(ushort DataType) {
			return DataType == 15 || DataType == 17;
		}
		
		/// <summary>
		/// An inactive dataset reports every field as null. For an object field, the scan walks
		/// Data.Fields from index FieldNo while ParentField is this field, and stops at the first
		/// child that is not null. Scalar fields read the null flag from the old or new buffer.
		/// </summary>
		protected internal virtual bool FieldIsNull(TCRFieldDesc FieldDesc, bool OldValue, TData Data, IntPtr OldRecBuf, IntPtr NewRecBuf) {
			bool Result = !FDataSet.Active;
			if (!Result)
				if (IsObjectDataType(FieldDesc.DataType))
					for (int I = FieldDesc.FieldNo; I <= Data.FieldCount - 1; I++) {
						if (object.Equals(Data.Fields[I].ParentField, FieldDesc) == false)
							return Result;
						// The recursive call uses the two-argument overload, which reads the
						// generator's own record set and buffers rather than the Data and buffers
						// passed in here.
						Result = FieldIsNull(Data.Fields[I] as TCRFieldDesc, OldValue);
						if (Result == false)
							break;
					}
				else
				if (OldValue)
					Result = Data.GetNull(FieldDesc.FieldNo, OldRecBuf);
				else
					Result = Data.GetNull(FieldDesc.FieldNo, NewRecBuf);
			return Result;
		}
		
		/// <summary>
		/// Convenience overload that supplies the current record set and the lazily resolved old
		/// and new buffers.
		/// </summary>
		protected internal virtual bool FieldIsNull(TCRFieldDesc FieldDesc, bool OldValue) {
			bool Result = !FDataSet.Active;
			if (!Result)
				Result = FieldIsNull(FieldDesc, OldValue, GetIRecordSet(), OldRecBuf(), NewRecBuf());
			return Result;
		}
		
		/// <summary>
		/// Blob fields during cache processing are modified when the blob objects in the two
		/// buffers differ by object.Equals. Otherwise a blob is modified when its TField reports
		/// Modified or the new-buffer blob can roll back. Object fields are modified if any child
		/// is, and other fields when CompareFields returns non-zero.
		/// </summary>
		protected internal virtual bool FieldModified(TCRFieldDesc FieldDesc, TData Data, IntPtr OldRecBuf, IntPtr NewRecBuf) {
			bool Result = default(bool);
			if (IsBlobDataType(FieldDesc.DataType))
				if (FDataSet.FInCacheProcessing)
					Result = object.Equals(Data.GetObject(FieldDesc.FieldNo, NewRecBuf), Data.GetObject(FieldDesc.FieldNo, OldRecBuf)) == false;
				else {
					TField F = FDataSet.GetField(FieldDesc);
					Result = (F != null && (F as TBlobField).Modified) || (Data.GetObject(FieldDesc.FieldNo, NewRecBuf) as TBlob).CanRollback();
				}
			else
			if (IsObjectDataType(FieldDesc.DataType)) {
				Result = false;
				for (int I = FieldDesc.FieldNo; I <= Data.FieldCount - 1; I++) {
					if (object.Equals(Data.Fields[I].ParentField, FieldDesc) == false)
						break;
					Result = FieldModified(Data.Fields[I] as TCRFieldDesc);
					if (Result)
						break;
				}
			} else
				Result = (Data as TMemData).CompareFields(OldRecBuf, NewRecBuf, FieldDesc, default(TCompareOptions)) != 0;
			return Result;
		}
		
		protected internal virtual bool FieldModified(TCRFieldDesc FieldDesc) {
			return FieldModified(FieldDesc, GetIRecordSet(), OldRecBuf(), NewRecBuf());
		}
		
		/// <summary>
		/// Strips a leading table-name prefix when the field belongs to the given table, either the
		/// same object or an ordinal name match. Example: ActualName "ORDERS.ID" with table
		/// "ORDERS" gives P = 7, the table name found at 1, and Substring(7) = "ID".
		/// </summary>
		protected internal virtual string GetActualFieldNameEx(TCRFieldDesc FieldDesc, TCRTableInfo TableInfo) {
			string Result = FieldDesc.ActualName;
			if (object.Equals(FieldDesc.TableInfo, TableInfo) || string.CompareOrdinal(FieldDesc.TableInfo.TableName ?? "", TableInfo.TableName ?? "") == 0) {
				int P = Borland.Delphi.Units.System.Pos(".", Result);
				if (P != 0 && Borland.Delphi.Units.System.Pos(FieldDesc.TableInfo.TableName, Result) == 1) Result = Result.Substring(P);
			}
			return Result;
		}
		
		/// <summary>
		/// Precedence is (IsRefresh and FullRefresh) or ReadOnly. In either case the quoted column
		/// is qualified with the table alias, or the table name when the alias is empty.
		/// </summary>
		protected internal virtual string GetActualFieldName(TCRFieldDesc FieldDesc, bool IsRefresh) {
			string Result = QuoteName(GetActualFieldNameEx(FieldDesc, FieldDesc.TableInfo));
			if (IsRefresh && FDataSet.Options.FullRefresh || FDataSet.ReadOnly) {
				if (FieldDesc.TableInfo != null)
					if (!string.IsNullOrEmpty(FieldDesc.TableInfo.TableAlias)) Result = (TObjectHelper.ClassType(FieldDesc.TableInfo) as TCRTableInfo.MetaClass).NormalizeName(FieldDesc.TableInfo.TableAlias, FDataSet.FOptions.FQuoteNames) + "." + Result; else
						Result = (TObjectHelper.ClassType(FieldDesc.TableInfo) as TCRTableInfo.MetaClass).NormalizeName(FieldDesc.TableInfo.TableName, FDataSet.FOptions.FQuoteNames) + "." + Result;
			}
			return Result;
		}
		
		protected internal string IndexedPrefix() {
			return "P_";
		}
		
		/// <summary>
		/// Produces names like "_3" for field index 3; DecodeFieldIndex parses this form back.
		/// </summary>
		protected internal virtual string GenerateIndexName(string Name) {
			return "_" + Name;
		}
		
		/// <summary>
		/// Needs at least two characters and a leading underscore with an invariant-culture integer
		/// after it. "_12" gives 12, while "_", "x1" and "_a" give -1.
		/// </summary>
		protected internal virtual int DecodeFieldIndex(string FieldName) {
			int Result = -1;
			if ((((FieldName == null) || (FieldName.Length == 0)) ? 0 : FieldName.Length) >= 2)
				if (FieldName[0] == '_') {
					if (int.TryParse(FieldName.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out Result) == false)
						Result = -1;
				}
			return Result;
		}
		
		protected internal string QuoteName(string AName) {
			return FDataSetService.QuoteName(AName);
		}
		
		protected internal string UnQuoteName(string AName) {
			return FDataSetService.UnQuoteName(AName);
		}
		
		/// <summary>
		/// Returning true lets AddParam write positional '?' markers when a parameter collection is
		/// supplied; overrides returning false force ":name" markers.
		/// </summary>
		protected internal virtual bool IsSubstituteParamName() {
			return true;
		}
		
		protected internal void AddParam(StringBuilder SB, TFieldDesc FieldDesc, TStatementType StatementType, int Index = -1, bool Old = false) {
			AddParam(SB, FieldDesc, StatementType, TParamType.ptUnknown, Index, Old);
		}
		
		/// <summary>
		/// Builds the name from the field name, prefixing "Old_" for old values and
		/// "P_&lt;Index&gt;_" when Index is non-negative. For example, ID, old, index 2 becomes
		/// "P_2_Old_ID" before quoting. A named marker is used when there are no params,
		/// substitution is off, or a refresh runs with dataset params or FullRefresh; otherwise '?'
		/// is used. Params and ParamsInfo are appended in the same order as the markers, so
		/// positional markers line up with them.
		/// </summary>
		protected internal virtual void AddParam(StringBuilder SB, TFieldDesc FieldDesc, TStatementType StatementType, TParamType ParamType, int Index = -1, bool Old = false) {
			TDAParamInfo ParamInfo = null;
			TDAParam P = null;
			string SParamName = FieldDesc.Name;
			if (Old)
				SParamName = "Old_" + SParamName;
			if (Index > -1)
				SParamName = IndexedPrefix() + SysUtils.IntToStr(Index) + "_" + SParamName;
			SParamName = QuoteName(SParamName);
			if (FParams == null || IsSubstituteParamName() == false || (FDataSet.Params.Count > 0 || FDataSet.Options.FullRefresh) && StatementType == TStatementType.stRefresh) {
				SB.Append(':');
				SB.Append(SParamName);
			} else
				SB.Append('?');
			if (FParams != null) {
				P = FParams.Add() as TDAParam;
				P.ParamType = ParamType;
				P.Name = SParamName;
				ParamInfo = FParamsInfo.Add() as TDAParamInfo;
				ParamInfo.Field = FDataSet.GetField(FieldDesc);
				ParamInfo.Old = Old;
				ParamInfo.ParamIndex = Index;
			}
		}
		
		/// <summary>
		/// Adds the separator to both the column list and the value list, keeping the two lists the
		/// same length and in the same order.
		/// </summary>
		protected internal virtual void AddFieldToInsertSQL(TCRFieldDesc FieldDesc, int Index = -1) {
			if (FFldSB.Length > 0) {
				FFldSB.Append(", ");
				FFldParamSB.Append(", ");
			}
			FFldSB.Append(FieldDesc.ActualNameQuoted(FDataSet.Data as TCRRecordSet, FDataSet.Options.QuoteNames));
			AddParam(FFldParamSB, FieldDesc, TStatementType.stInsert, TParamType.ptInput, Index);
		}
		
		/// <summary>
		/// Appends "column = marker" to the SET list, with a comma before every entry except the
		/// first.
		/// </summary>
		protected internal virtual void AddFieldToUpdateSQL(TCRFieldDesc FieldDesc, bool ModifiedFieldsOnly, int Index = -1) {
			if (FFldSB.Length > 0) FFldSB.Append(", ");
			FFldSB.Append(FieldDesc.ActualNameQuoted(FDataSet.Data as TCRRecordSet, FDataSet.Options.QuoteNames));
			FFldSB.Append(" = ");
			AddParam(FFldSB, FieldDesc, TStatementType.stUpdate, TParamType.ptInput, Index);
		}
		
		/// <summary>
		/// Qualifies the column with the alias, or the table name when the alias is empty. When bit
		/// 16 of the component state is clear, it also appends " AS _n", where n is the field's
		/// position in the record set, in the form DecodeFieldIndex parses.
		/// </summary>
		protected internal virtual void AddFieldToRefreshSQL(TCRFieldDesc FieldDesc) {
			if (FFldSB.Length > 0) FFldSB.Append(", ");
			if (FieldDesc.TableInfo == null)
				FFldSB.Append(FieldDesc.ActualNameQuoted(FDataSet.Data as TCRRecordSet, FDataSet.Options.QuoteNames));
			else
			if (!string.IsNullOrEmpty(FieldDesc.TableInfo.TableAlias))
				FFldSB.Append((TObjectHelper.ClassType(FieldDesc.TableInfo) as TCRTableInfo.MetaClass).NormalizeName(FieldDesc.TableInfo.TableAlias, FDataSet.FOptions.FQuoteNames) + "." + FieldDesc.ActualNameQuoted(FDataSet.Data as TCRRecordSet, FDataSet.Options.QuoteNames));
			else
				FFldSB.Append((TObjectHelper.ClassType(FieldDesc.TableInfo) as TCRTableInfo.MetaClass).NormalizeName(FieldDesc.TableInfo.TableName, FDataSet.FOptions.FQuoteNames) + "." + FieldDesc.ActualNameQuoted(FDataSet.Data as TCRRecordSet, FDataSet.Options.QuoteNames));
			if (((int)TComponentHelper.get_ComponentState(FDataSet) & 16) == 0)
				FFldSB.Append(" AS " + GenerateIndexName(SysUtils.IntToStr(FDataSet.FIRecordSet.Fields.IndexOf(FieldDesc))));
		}
		
		/// <summary>
		/// Refresh compares against new values and uses an old-named parameter only with
		/// CachedUpdates; other statements compare old values with old-named parameters. A null
		/// value writes " IS NULL" and adds no parameter.
		/// </summary>
		protected internal virtual void AddFieldToCondition(StringBuilder SB, TCRFieldDesc FieldDesc, TStatementType StatementType, bool ModifiedFieldsOnly, int Index = -1) {
			if (SB.Length > 0) SB.Append(" AND ");
			if (FieldDesc == null)
				throw new EAssertionFailed("Assertion failure");
			string SActFieldName = GetActualFieldName(FieldDesc, StatementType == TStatementType.stRefresh);
			SB.Append(SActFieldName);
			if (FDesignMode == false && FieldIsNull(FieldDesc, !(StatementType == TStatementType.stRefresh)))
				SB.Append(" IS NULL");
			else {
				SB.Append(" = ");
				AddParam(SB, FieldDesc, StatementType, TParamType.ptInput, Index, StatementType != TStatementType.stRefresh || FDataSet.CachedUpdates);
			}
		}
		
		/// <summary>
		/// With ModifiedFieldsOnly, fields that are null in the new buffer are left out; this is a
		/// null test, not a modification test. The fragments go into separate builders, so the
		/// order of appending does not affect the result.
		/// </summary>
		protected internal virtual void GenerateInsertSQL(TKeyAndDataFields KeyAndDataFields, bool ModifiedFieldsOnly, int Index = -1) {
			int S = ((KeyAndDataFields.DataFieldDescs == null) || (KeyAndDataFields.DataFieldDescs.Length == 0)) ? 0 : KeyAndDataFields.DataFieldDescs.Length;
			for (int C = 0; C <= S - 1; C++) {
				TCRFieldDesc F = KeyAndDataFields.DataFieldDescs[C];
				if (ModifiedFieldsOnly == false || FieldIsNull(F, false) == false)
					AddFieldToInsertSQL(F, Index);
			}
			FHeaderSB.Append("INSERT INTO ");
			FHeaderSB.Append((TObjectHelper.ClassType(FTableInfo) as TCRTableInfo.MetaClass).NormalizeName(FTableInfo.TableNameFull, FDataSet.FOptions.FQuoteNames));
			FHeaderSB.Append('\r');
			FHeaderSB.Append('\n');
			FHeaderSB.Append("  (");
			FMiddleSB.Append(')');
			FMiddleSB.Append('\r');
			FMiddleSB.Append('\n');
			FMiddleSB.Append("VALUES");
			FMiddleSB.Append('\r');
			FMiddleSB.Append('\n');
			FMiddleSB.Append("  (");
			FFooterSB.Append(')');
		}
		
		/// <summary>
		/// With ModifiedFieldsOnly and no changed field, nothing is appended and the assembled
		/// result is an empty string with no WHERE clause.
		/// </summary>
		protected internal virtual void GenerateUpdateSQL(TKeyAndDataFields KeyAndDataFields, bool ModifiedFieldsOnly, int Index = -1) {
			int S = ((KeyAndDataFields.DataFieldDescs == null) || (KeyAndDataFields.DataFieldDescs.Length == 0)) ? 0 : KeyAndDataFields.DataFieldDescs.Length;
			for (int C = 0; C <= S - 1; C++) {
				TCRFieldDesc F = KeyAndDataFields.DataFieldDescs[C];
				if (ModifiedFieldsOnly == false || FieldModified(F))
					AddFieldToUpdateSQL(F, ModifiedFieldsOnly, Index);
			}
			if (FFldSB.Length > 0) {
				FHeaderSB.Append("UPDATE ");
				FHeaderSB.Append((TObjectHelper.ClassType(FTableInfo) as TCRTableInfo.MetaClass).NormalizeName(FTableInfo.TableNameFull, FDataSet.FOptions.FQuoteNames));
				FHeaderSB.Append('\r');
				FHeaderSB.Append('\n');
				FHeaderSB.Append("SET");
				FHeaderSB.Append('\r');
				FHeaderSB.Append('\n');
				FHeaderSB.Append("  ");
				FMiddleSB.Append('\r');
				FMiddleSB.Append('\n');
				FMiddleSB.Append("WHERE");
				FMiddleSB.Append('\r');
				FMiddleSB.Append('\n');
				FMiddleSB.Append("  ");
				GenerateConditions(FCondSB, TStatementType.stUpdate, ModifiedFieldsOnly, KeyAndDataFields, Index);
			}
		}
		
		/// <summary>
		/// Delete needs only the header and the row conditions; GenerateConditions raises an error
		/// if it cannot build any.
		/// </summary>
		protected internal virtual void GenerateDeleteSQL(TKeyAndDataFields KeyAndDataFields, bool ModifiedFieldsOnly, int Index = -1) {
			FHeaderSB.Append("DELETE FROM ");
			FHeaderSB.Append((TObjectHelper.ClassType(FTableInfo) as TCRTableInfo.MetaClass).NormalizeName(FTableInfo.TableNameFull, FDataSet.FOptions.FQuoteNames));
			FHeaderSB.Append('\r');
			FHeaderSB.Append('\n');
			FHeaderSB.Append("WHERE");
			FHeaderSB.Append('\r');
			FHeaderSB.Append('\n');
			FHeaderSB.Append("  ");
			GenerateConditions(FCondSB, TStatementType.stDelete, ModifiedFieldsOnly, KeyAndDataFields, Index);
		}
		
		/// <summary>
		/// Appends nothing here, so a lock statement assembles to an empty string unless an
		/// override fills the fragments.
		/// </summary>
		protected internal virtual void GenerateLockSQL(TKeyAndDataFields KeyAndDataFields, int Index = -1) {
		}
		
		/// <summary>
		/// Selects the data fields, or the key fields when there are no data fields; the first flag
		/// records which array supplies the bound.
		/// </summary>
		protected internal virtual void GenerateRefreshSQLSelectPart(TKeyAndDataFields KeyAndDataFields) {
			FHeaderSB.Append("SELECT ");
			bool F = (((KeyAndDataFields.DataFieldDescs == null) || (KeyAndDataFields.DataFieldDescs.Length == 0)) ? 0 : KeyAndDataFields.DataFieldDescs.Length) > 0;
			int HighBound;
			if (F)
				HighBound = ((KeyAndDataFields.DataFieldDescs == null) || (KeyAndDataFields.DataFieldDescs.Length == 0)) ? 0 : KeyAndDataFields.DataFieldDescs.Length;
			else
				HighBound = ((KeyAndDataFields.KeyFieldDescs == null) || (KeyAndDataFields.KeyFieldDescs.Length == 0)) ? 0 : KeyAndDataFields.KeyFieldDescs.Length;
			for (int C = 0; C <= HighBound - 1; C++) {
				TCRFieldDesc Arr;
				if (F)
					Arr = KeyAndDataFields.DataFieldDescs[C];
				else
					Arr = KeyAndDataFields.KeyFieldDescs[C];
				AddFieldToRefreshSQL(Arr);
			}
		}
		
		protected internal virtual void GenerateRefreshSQLFromPart() {
			FMiddleSB.Append((TObjectHelper.ClassType(FTableInfo) as TCRTableInfo.MetaClass).NormalizeName(FTableInfo.TableNameFull, FDataSet.FOptions.FQuoteNames));
			if (!string.IsNullOrEmpty(FTableInfo.TableAlias)) {
				FMiddleSB.Append(' ');
				FMiddleSB.Append((TObjectHelper.ClassType(FTableInfo) as TCRTableInfo.MetaClass).NormalizeName(FTableInfo.TableAlias, FDataSet.FOptions.FQuoteNames));
			}
		}
		
		/// <summary>
		/// Conditions are built first in both branches. With FullRefresh or ReadOnly, the dataset's
		/// own SQL is reused with the conditions merged by SQLAddWhere, and FCondSB is emptied so
		/// AssembleSB does not append them twice. Otherwise a SELECT ... FROM ... WHERE is built
		/// and FCondSB supplies the tail.
		/// </summary>
		protected internal virtual void GenerateRefreshSQL(TKeyAndDataFields KeyAndDataFields, bool ModifiedFieldsOnly) {
			GenerateConditions(FCondSB, TStatementType.stRefresh, ModifiedFieldsOnly, KeyAndDataFields, -1);
			if (FDataSet.Options.FullRefresh || FDataSet.ReadOnly) {
				if (FCondSB.Length == 0)
					FHeaderSB.Append(FDataSet.SQL.Text);
				else {
					FHeaderSB.Append(FDataSet.SQLAddWhere(FDataSet.SQL.Text, "\r\n  " + FCondSB.ToString()));
					FCondSB.Length = 0;
				}
			} else {
				GenerateRefreshSQLSelectPart(KeyAndDataFields);
				FMiddleSB.Append(" FROM ");
				GenerateRefreshSQLFromPart();
				FMiddleSB.Append('\r');
				FMiddleSB.Append('\n');
				FMiddleSB.Append("WHERE");
				FMiddleSB.Append('\r');
				FMiddleSB.Append('\n');
				FMiddleSB.Append("  ");
			}
		}
		
		/// <summary>
		/// Merges key conditions into FinalSQL and clears FCondSB, so the header alone carries the
		/// whole statement.
		/// </summary>
		protected internal virtual void GenerateRefreshQuickSQL(TKeyAndDataFields KeyAndDataFields) {
			GenerateConditions(FCondSB, TStatementType.stRefreshQuick, false, KeyAndDataFields, -1);
			FHeaderSB.Append(FDataSet.SQLAddWhere(FDataSet.FinalSQL, FCondSB.ToString()));
			FCondSB.Length = 0;
		}
		
		/// <summary>
		/// Selects the key columns from the table, reuses the WHERE of the dataset's final SQL, and
		/// orders by the same key columns collected in the footer. An AS alias is added when the
		/// quote-trimmed actual name differs case-insensitively from the field name.
		/// </summary>
		protected internal virtual void GenerateRefreshCheckDeletedSQL(TKeyAndDataFields KeyAndDataFields) {
			FHeaderSB.Append("SELECT ");
			int S = ((KeyAndDataFields.KeyFieldDescs == null) || (KeyAndDataFields.KeyFieldDescs.Length == 0)) ? 0 : KeyAndDataFields.KeyFieldDescs.Length;
			for (int C = 0; C <= S - 1; C++) {
				TFieldDesc FieldDesc = KeyAndDataFields.KeyFieldDescs[C];
				if (C > 0) {
					FFldSB.Append(", ");
					FFooterSB.Append(", ");
				}
				string SActFieldName = GetActualFieldName(FieldDesc as TCRFieldDesc, false);
				FFldSB.Append(SActFieldName);
				FFooterSB.Append(SActFieldName);
				if (SysUtils.UpperCase(TrimQuotes(this, SActFieldName)) != SysUtils.UpperCase(TrimQuotes(this, FieldDesc.Name)))
					FFldSB.Append(" AS " + FieldDesc.Name);
			}
			FMiddleSB.Append(" FROM ");
			FMiddleSB.Append((TObjectHelper.ClassType(FTableInfo) as TCRTableInfo.MetaClass).NormalizeName(FTableInfo.TableNameFull, FDataSet.FOptions.FQuoteNames));
			string SWhere = FDataSet.SQLGetWhere(FDataSet.FinalSQL);
			if (!string.IsNullOrEmpty(SWhere))
				FMiddleSB.Append(" WHERE " + SWhere);
			FMiddleSB.Append(" ORDER BY ");
		}
		
		/// <summary>
		/// Tries key fields first, then the service's identity field, then every non-blob data
		/// field. It raises SNoKeyFields when there are no data fields, or when all of them were
		/// blobs and SB stayed empty.
		/// </summary>
		protected internal virtual void GenerateConditions(StringBuilder SB, TStatementType StatementType, bool ModifiedFieldsOnly, TKeyAndDataFields KeyAndDataFields, int Index = -1) {
			int HighBound = ((KeyAndDataFields.KeyFieldDescs == null) || (KeyAndDataFields.KeyFieldDescs.Length == 0)) ? 0 : KeyAndDataFields.KeyFieldDescs.Length;
			if (HighBound > 0) {
				for (int C = 0; C <= HighBound - 1; C++)
					AddFieldToCondition(SB, KeyAndDataFields.KeyFieldDescs[C], StatementType, ModifiedFieldsOnly, Index);
			} else
			if (FDataSetService.FIdentityField != null)
				AddFieldToCondition(SB, FDataSet.GetFieldDesc(FDataSetService.FIdentityField) as TCRFieldDesc, StatementType, ModifiedFieldsOnly, Index);
			else {
				int S = ((KeyAndDataFields.DataFieldDescs == null) || (KeyAndDataFields.DataFieldDescs.Length == 0)) ? 0 : KeyAndDataFields.DataFieldDescs.Length;
				if (S == 0)
					Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SNoKeyFields), null);
				for (int C = 0; C <= S - 1; C++) {
					TCRFieldDesc F = KeyAndDataFields.DataFieldDescs[C];
					if (IsBlobDataType(F.DataType) == false)
						AddFieldToCondition(SB, F, StatementType, ModifiedFieldsOnly, Index);
				}
				if (SB.Length == 0)
					Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SNoKeyFields), null);
			}
		}
		
		/// <summary>
		/// Called by the constructor to create FParamsInfo, so overrides can supply a different
		/// parameter-info class.
		/// </summary>
		protected internal virtual TDAParamInfo.MetaClass GetParamInfoClass() {
			return TDAParamInfo.MetaClass.Instance;
		}
		
		/// <summary>
		/// Requires a non-null owner that has a dataset, raising EAssertionFailed otherwise; each
		/// builder starts with capacity 100.
		/// </summary>
		public TDASQLGenerator(TDADataSetService AOwner) : base() {
			if (AOwner == null)
				throw new EAssertionFailed("Assertion failure");
			FDataSetService = AOwner;
			if (FDataSetService.FDataSet == null)
				throw new EAssertionFailed("Assertion failure");
			FDataSet = FDataSetService.FDataSet;
			FHeaderSB = new StringBuilder(100);
			FFldSB = new StringBuilder(100);
			FMiddleSB = new StringBuilder(100);
			FFldParamSB = new StringBuilder(100);
			FCondSB = new StringBuilder(100);
			FFooterSB = new StringBuilder(100);
			FParamsInfo = new TDAParamsInfo(GetParamInfoClass());
		}
		
		/// <summary>
		/// Guarded by Disposed_, so repeated calls free the builders and parameter info only once.
		/// </summary>
		public virtual void Dispose() {
			if (Disposed_ == false) {
				FParamsInfo.Free();
				TObjectHelper.Free(FHeaderSB);		TObjectHelper.Free(FFldSB);
				TObjectHelper.Free(FMiddleSB);		TObjectHelper.Free(FFldParamSB);
				TObjectHelper.Free(FCondSB);			TObjectHelper.Free(FFooterSB);
				Disposed_ = true;
			}
		}
		
		/// <summary>
		/// An empty table name raises SBadTableInfoName before any state changes. The parameter
		/// collection is cleared together with ParamsInfo so both stay parallel. The finally block
		/// ends the update and recreates parameter references even when generation raises. stQuery
		/// and unknown types raise SBadStatementType.
		/// </summary>
		public virtual string GenerateSQLforUpdTable(TCRTableInfo TableInfo, TKeyAndDataFields KeyAndDataFields, TStatementType StatementType, bool ModifiedFieldsOnly, TDAParams Params, int Index = -1) {
			if (string.IsNullOrEmpty(TableInfo.TableName))
				Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SBadTableInfoName), null);
			Clear();
			FTableInfo = TableInfo;
			FParams = Params;
			if (FParams != null) {
				FParams.BeginUpdate();
				FParams.Clear();
				FParamsInfo.Clear();
			}
			try
			{
				switch (StatementType) {
					case TStatementType.stInsert: GenerateInsertSQL(KeyAndDataFields, ModifiedFieldsOnly, Index);
						break;
					case TStatementType.stUpdate: GenerateUpdateSQL(KeyAndDataFields, ModifiedFieldsOnly, Index);
						break;
					case TStatementType.stDelete: GenerateDeleteSQL(KeyAndDataFields, ModifiedFieldsOnly, Index);
						break;
					case TStatementType.stLock: GenerateLockSQL(KeyAndDataFields, Index);
						break;
					case TStatementType.stRefresh: GenerateRefreshSQL(KeyAndDataFields, ModifiedFieldsOnly);
						break;
					case TStatementType.stRefreshQuick: GenerateRefreshQuickSQL(KeyAndDataFields);
						break;
					case TStatementType.stRefreshCheckDeleted: GenerateRefreshCheckDeletedSQL(KeyAndDataFields);
						break;
					case TStatementType.stQuery:
					default:
						Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SBadStatementType), null);
						break;
				}
				return AssembleSB(StatementType);
			} finally {
				if (FParams != null) {
					FParams.EndUpdate();
					DBAccess.RecreateParamsRef(FParams);
				}
			}
		}
		
		/// <summary>
		/// Returns an empty string when the service has no updating table (index -1). The flag
		/// passed on to GetKeyAndDataFields is set only for a full refresh over more than one
		/// table.
		/// </summary>
		public virtual string GenerateSQL(TStatementType StatementType, bool ModifiedFieldsOnly, TDAParams Params, int Index = -1) {
			bool Old;
			string Result;
			if (FDataSetService.FUpdatingTableInfoIdx == -1)
				Result = "";
			else {
				Old = StatementType == TStatementType.stRefresh && FDataSet.Options.FullRefresh && FDataSet.TablesInfo.Count != 1;
				TKeyAndDataFields KeyAndDataFields;
				FDataSetService.GetKeyAndDataFields(out KeyAndDataFields, Old);
				Result = GenerateSQLforUpdTable(FDataSetService.UpdatingTableInfo, KeyAndDataFields, StatementType, ModifiedFieldsOnly, Params, Index);
			}
			return Result;
		}
		
		/// <summary>
		/// Requires a connection. For example, table "Emp" with order " Name " gives "SELECT * FROM
		/// Emp\r\nORDER BY Name\r\n", with the table name normalized; a blank order drops the ORDER
		/// BY line.
		/// </summary>
		public virtual string GenerateTableSQL(string TableName, string OrderFields) {
			if (FDataSet.UsedConnection() == null)
				throw new EAssertionFailed("Assertion failure");
			TCRTableInfo.TCRTableInfoClass TableInfoClass = FDataSet.UsedConnection().GetICommandClass().GetTableInfoClass();
			string S = "SELECT * FROM " + TableInfoClass.NormalizeName(TableName, FDataSet.FOptions.FQuoteNames) + "\r\n";
			string OrderBy = SysUtils.Trim(OrderFields);
			if (!string.IsNullOrEmpty(OrderBy))
				S = S + "ORDER BY " + OrderBy;
			S = S + "\r\n";
			return S;
		}
		
		/// <summary>
		/// Prefixes the given list only, e.g. "1, 2" becomes "SELECT 1, 2".
		/// </summary>
		public virtual string GenerateSelectValues(string ValuesList) {
			return "SELECT " + ValuesList;
		}
		
		/// <summary>
		/// Parameter info from the last generation, parallel in order to the params it filled.
		/// </summary>
		[Browsable(false)] public TDAParamsInfo ParamsInfo {
			get {
				TDAParamsInfo Result = FParamsInfo;
				return Result;
			}
		}
		
		/// <summary>
		/// Read by AddFieldToCondition to skip the IS NULL checks.
		/// </summary>
		[Browsable(false)] public bool DesignMode {
			get {
				bool Result = FDesignMode;
				return Result;
			}
			set {
				FDesignMode = value;
			}
		}
		
		/// <summary>
		/// TObject-style helpers that delegate to TObjectHelper for this instance or its metaclass.
		/// </summary>
		public void Free() {
			TObjectHelper.Free(this);
		}
		
		public TClass ClassType() {
			return TObjectHelper.ClassType(this);
		}
		
		[TMethod(4)] public static string ClassName(TDASQLGenerator.MetaClass Self) {
			string Result = TObjectHelper.ClassName((TClass)Self);
			return Result;
		}
		
		[TMethod(4)] public static bool ClassNameIs(TDASQLGenerator.MetaClass Self, string Name) {
			bool Result = TObjectHelper.ClassNameIs((TClass)Self, Name);
			return Result;
		}
		
		[TMethod(4)] public static TClass ClassParent(TDASQLGenerator.MetaClass Self) {
			TClass Result = TObjectHelper.ClassParent((TClass)Self);
			return Result;
		}
		
		[TMethod(4)] public static Type ClassInfo(TDASQLGenerator.MetaClass Self) {
			Type Result = TObjectHelper.ClassInfo((TClass)Self);
			return Result;
		}
		
		[TMethod(4)] public static bool InheritsFrom(TDASQLGenerator.MetaClass Self, TClass AClass) {
			bool Result = TObjectHelper.InheritsFrom((TClass)Self, AClass);
			return Result;
		}
		
		[TMethod(4)] public static MemberInfo MethodAddress(TDASQLGenerator.MetaClass Self, string AName) {
			MemberInfo Result = TObjectHelper.MethodAddress((TClass)Self, AName);
			return Result;
		}
		
		[TMethod(4)] public static string MethodName(TDASQLGenerator.MetaClass Self, MemberInfo ACode) {
			string Result = TObjectHelper.MethodName((TClass)Self, ACode);
			return Result;
		}
		
		public object FieldAddress(string AName) {
			return TObjectHelper.FieldAddress(this, AName);
		}
		
		public void Dispatch(ref object Message) {
			TObjectHelper.Dispatch(this, ref Message);
		}
		
		/// <summary>
		/// Trims whitespace and removes one pair of the service's left and right quote characters
		/// when at least three characters remain. "[ID]" becomes "ID", while "[]" is returned
		/// unchanged.
		/// </summary>
		private static string TrimQuotes(TDASQLGenerator Self, string AName) {
			AName = SysUtils.Trim(AName);
			int Length = ((AName == null) || (AName.Length == 0)) ? 0 : AName.Length;
			string Result;
			if (Length >= 3 && AName[0] == Self.FDataSetService.FLeftQuote && AName[Length - 1] == Self.FDataSetService.FRightQuote)
				Result = AName.Substring(1, Length - 2);
			else
				Result = AName;
			return Result;
		}
		/// <summary>
		/// Forces DBAccess static initialization to run before this type is first used.
		/// </summary>
		static TDASQLGenerator()
		{
			RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
		}
	}
}
