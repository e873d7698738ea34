/*
 * Loads rows into a MySQL table by collecting column values one row at a time and sending them as
 * multi-row INSERT or REPLACE statements. Prepare builds the statement header from the
 * duplicate-key mode, the delayed option, the table name and the column list, and can lock the
 * table. PutColumnData stores each value in FValues. When a new row number begins, the previous
 * row is rendered into FRowBuffer and appended to FBuffer. FBuffer is sent either every
 * RowsPerQuery rows or, when RowsPerQuery is 0, once it nears 160 KB. Finish appends the last row,
 * flushes, unlocks and resets. FBuffer always starts with FInsHeader, so a buffer exactly as long
 * as the header holds no rows.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Borland.Delphi;
using Borland.Vcl.Units;
using Math = System.Math;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.MyDac;
using JallaRel.MyDac.Units;

namespace JallaRel.MyDac
{
	public class TMyColumn : TDAColumn
	{

		public new TDAColumnDataType DataType
		{
			get
			{
				return base.DataType;
			}
			set
			{
				base.DataType = value;
			}
		}
		/// <summary>
		/// Returns false for every column, so DataType is reported as not stored.
		/// </summary>
		public Boolean stored_DataType()
		{
			return false;
		}

		public TMyColumn(TCollection Collection)
			: base(Collection)
		{
		}
	}


	public class TMyLoader : TDALoader
	{

		/// <summary>
		/// Text up to and including "VALUES ". It stays empty until Prepare runs, and PutColumnData
		/// uses that emptiness to trigger Prepare.
		/// </summary>
		protected internal String FInsHeader;
		/// <summary>
		/// Pending statement: the header followed by parenthesized rows separated by commas. Its
		/// initial capacity of 160 KB matches the size limit checked in PutColumnData.
		/// </summary>
		protected internal StringBuilder FBuffer;
		/// <summary>
		/// One row's values as SQL literals joined by ", ", built by CalculateRowBuffer.
		/// </summary>
		protected internal StringBuilder FRowBuffer;
		protected internal TMyLoaderOptions FOptions;
		protected internal Int32 FRowsPerQuery;
		/// <summary>
		/// Current row's values indexed by column. Prepare resizes it to Columns.Count, and each
		/// slot is set back to Null once rendered.
		/// </summary>
		protected internal Object[] FValues;
		protected internal Boolean FDebug;
		protected internal Boolean FDesignCreate;
		protected internal TMyDuplicateKeys FDuplicateKeys;
		/// <summary>
		/// Major server version taken from Prepare and passed to value formatting.
		/// </summary>
		protected internal Int32 FServerPrimaryVer;

		public TMyLoader(Component Owner)
			: base(Owner)
		{
			FDesignCreate = (TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0;
			FBuffer = new StringBuilder(1024 * 160);
			FRowBuffer = new StringBuilder(1000);
		}

		/// <summary>
		/// Frees both buffers only once; Disposed_ makes repeated calls do nothing.
		/// </summary>
		public override void Destroy()
		{
			if (!Disposed_)
			{
				TObjectHelper.Free(FRowBuffer);
				TObjectHelper.Free(FBuffer);
				base.Destroy();
				this.Disposed_ = true;
			}
		}

		protected internal TCustomMyConnection GetConnection()
		{
			return base.Connection as TCustomMyConnection;
		}

		protected internal void SetConnection(TCustomMyConnection Value)
		{
			base.Connection = Value;
		}

		/// <summary>
		/// Leaves the buffer holding only the header, which is the "no rows" state that Flush and
		/// AppendRowBufferToBuffer test for.
		/// </summary>
		protected internal void Clear()
		{
			FBuffer.Length = 0;
			FBuffer.Append(FInsHeader);
		}

		protected override void Prepare()
		{
			base.Prepare();
			String columns;
			Int32 I, J;
			Int32 buildVersion;
			MyCall.DecodeVersion(Connection.ServerVersion, out FServerPrimaryVer, out J, out buildVersion);
			columns = "";
			// Joins the column names, e.g. columns id and name give "id, name".
			for (I = 0; I <= Columns.Count - (1); I++)
			{
				if (I == 0)
				{
					columns = Columns[I].Name;
				}
				else
				{
					columns = columns + ", " + Columns[I].Name;
				}
			}
			// Picks the statement verb, e.g. dkIgnore with loDelayed gives "INSERT DELAYED IGNORE
			// INTO ". A mode outside these three cases leaves FInsHeader unchanged.
			switch (DuplicateKeys)
			{
				case TMyDuplicateKeys.dkNone:
					if ((Options & TMyLoaderOptions.loDelayed) != 0)
					{
						FInsHeader = "INSERT DELAYED INTO ";
					}
					else
					{
						FInsHeader = "INSERT INTO ";
					}
					break;
				case TMyDuplicateKeys.dkIgnore:
					if ((Options & TMyLoaderOptions.loDelayed) != 0)
					{
						FInsHeader = "INSERT DELAYED IGNORE INTO ";
					}
					else
					{
						FInsHeader = "INSERT IGNORE INTO ";
					}
					break;
				case TMyDuplicateKeys.dkReplace:
					if ((Options & TMyLoaderOptions.loDelayed) != 0)
					{
						FInsHeader = "REPLACE DELAYED INTO ";
					}
					else
					{
						FInsHeader = "REPLACE INTO ";
					}
					break;
			}
			// Example: table t with columns id and name gives "INSERT INTO t (id, name) VALUES ".
			FInsHeader = FInsHeader + TableName + " (" + columns + ") VALUES ";
			Clear();
			// Resizes the value array while keeping existing values up to the shorter length.
			Object[] newValues = new Object[Math.Max(Columns.Count, 0)];
			if (FValues != null)
			{
				Array.Copy(FValues, newValues, Math.Min(FValues.Length, newValues.Length));
			}
			FValues = newValues;
			// The lock taken here is released by "UNLOCK TABLES" in Finish.
			if ((Options & TMyLoaderOptions.loLock) != 0)
			{
				ExecSQL("LOCK TABLES " + TableName + " WRITE");
			}
		}

		protected internal void Flush()
		{
			// A buffer that is empty or holds only the header is not sent.
			Int32 insHeaderLength = FInsHeader != null ? FInsHeader.Length : 0;
			if ((FBuffer.Length != 0) && (FBuffer.Length != insHeaderLength))
			{
				ExecSQL(FBuffer.ToString());
				Clear();
			}
		}

		/// <summary>
		/// Runs the statement between BeginConnection and EndConnection and puts back the
		/// connection's timeout, even when the statement fails.
		/// </summary>
		protected internal void ExecSQL([In] String SQL)
		{
			var oldTimeout = Connection.ConnectionTimeout;
			BeginConnection();
			try
			{
				Connection.ExecSQL(SQL, new Object[0]);
			}
			finally
			{
				Connection.ConnectionTimeout = oldTimeout;
				EndConnection();
			}
		}

		protected internal void CalculateRowBuffer()
		{
			Int32 I;
			FRowBuffer.Length = 0;
			for (I = 0; I <= (FValues != null ? FValues.Length : 0) - (1); I++)
			{
				if (I != 0)
				{
					FRowBuffer.Append(", ");
				}
				// Each value is formatted by its column's field type; Empty or Null is passed as
				// the null flag. Resetting the slot to Null afterwards means a column left unset
				// in the next row renders as null.
				MyClasses.AppendValueToSQL(FRowBuffer, JallaRel.Dac.Units.MemDS.GetDataType(Columns[I].FieldType), FValues[I], Variants.VarIsEmpty(FValues[I]) || Variants.VarIsNull(FValues[I]), Connection.Options.UseUnicode, FServerPrimaryVer);
				FValues[I] = Variants.Null();
			}
		}

		protected internal void AppendRowBufferToBuffer()
		{
			Int32 insHeaderLength = FInsHeader != null ? FInsHeader.Length : 0;
			// Adds a comma only before the second and later rows, e.g. header + "(1, 'a')" + ",
			// (2, 'b')".
			if (FBuffer.Length != insHeaderLength)
			{
				FBuffer.Append(", ");
			}
			FBuffer.Append('(');
			FBuffer.Append(FRowBuffer);
			FBuffer.Append(')');
		}

		protected override void SetTableName(String Value)
		{
			// Pending rows for the old table are sent before the header is cleared. The empty
			// header makes the next PutColumnData run Prepare again for the new table.
			Flush();
			FInsHeader = "";
			Clear();
			base.SetTableName(Value);
		}

		protected internal void SetRowsPerQuery(Int32 Value)
		{
			// Negative values raise a database error; 0 selects size-based flushing instead of a
			// row count.
			if (Value < 0)
			{
				Borland.Vcl.Units.Db.DatabaseError("Invalid RowsPerQuery value", null);
			}
			FRowsPerQuery = Value;
		}

		protected override void Loaded()
		{
			base.Loaded();
			FDesignCreate = false;
		}

		public override void PutColumnData(Int32 Col, Int32 Row, [In, Variant] Object Value)
		{
			if (String.IsNullOrEmpty(FInsHeader))
			{
				Prepare();
			}
			// Row equal to FLastRow + 1 continues the current row, FLastRow + 2 starts a new one,
			// and any other number raises an error. When FLastRow is -1 there is no earlier row to
			// render.
			if (Row != FLastRow + 1)
			{
				if (Row != FLastRow + 2)
				{
					Borland.Vcl.Units.Db.DatabaseError("Invalid row number", null);
				}
				if (FRowsPerQuery > 0)
				{
					if (FLastRow != -1)
					{
						CalculateRowBuffer();
						AppendRowBufferToBuffer();
						// Row numbers here are one past the row just appended. Example: with
						// RowsPerQuery 3, appending row 2 happens at Row 3, and 3 % 3 is 0, so no
						// flush yet; at Row 4 (4 % 3 = 1) the three rows 1 to 3 are flushed. A
						// value of 1 flushes after every row.
						if (Row % FRowsPerQuery == 1 || FRowsPerQuery == 1)
						{
							Flush();
						}
					}
				}
				else
				{
					if (FLastRow != -1)
					{
						CalculateRowBuffer();
						// The 10 extra characters leave room for the separator and parentheses.
						// Example: buffer 163000 and row 900 give 163910, which exceeds 163840, so
						// the buffer is flushed first. A buffer holding only the header is not
						// flushed, so a single oversized row is still appended.
						if (FRowBuffer.Length + FBuffer.Length + 10 > 1024 * 160)
						{
							Int32 insHeaderLength = FInsHeader != null ? FInsHeader.Length : 0;
							if (FBuffer.Length != insHeaderLength)
							{
								Flush();
							}
						}
						AppendRowBufferToBuffer();
					}
				}
			}
			base.PutColumnData(Col, Row, Value);
			// The value is kept here until the row changes or Finish runs, then rendered by
			// CalculateRowBuffer.
			FValues[Col] = Value;
		}

		protected override void Finish()
		{
			// The last row is only rendered if at least one value was put.
			if (FLastRow != -1)
			{
				CalculateRowBuffer();
				AppendRowBufferToBuffer();
			}
			Flush();
			if ((Options & TMyLoaderOptions.loLock) != 0)
			{
				ExecSQL("UNLOCK TABLES");
			}
			Reset();
		}

		[DefaultValue(TMyDuplicateKeys.dkNone)]
		[Browsable(true)]
		public TMyDuplicateKeys DuplicateKeys
		{
			get
			{
				return FDuplicateKeys;
			}
			set
			{
				FDuplicateKeys = value;
			}
		}

		[Browsable(true)]
		public TCustomMyConnection Connection
		{
			get
			{
				return GetConnection();
			}
			set
			{
				SetConnection(value);
			}
		}

		[Browsable(true)]
		[DefaultValue(TMyLoaderOptions.loNone)]
		public TMyLoaderOptions Options
		{
			get
			{
				return FOptions;
			}
			set
			{
				FOptions = value;
			}
		}

		[DefaultValue(0)]
		[Browsable(true)]
		public Int32 RowsPerQuery
		{
			get
			{
				return FRowsPerQuery;
			}
			set
			{
				SetRowsPerQuery(value);
			}
		}

		[DefaultValue(false)]
		[Browsable(true)]
		public Boolean Debug
		{
			get
			{
				return FDebug;
			}
			set
			{
				FDebug = value;
			}
		}

		[Browsable(true)]
		public new String TableName
		{
			get
			{
				return base.TableName;
			}
			set
			{
				base.TableName = value;
			}
		}

		public new TDAColumns Columns
		{
			get
			{
				return base.Columns;
			}
			set
			{
				base.Columns = value;
			}
		}

		public bool stored_Columns()
		{
			return base.stored_Columns();
		}

		/// <summary>
		/// The event properties are re-exposed with synchronized accessors that delegate to the
		/// base class.
		/// </summary>
		public new TGetColumnDataEvent OnGetColumnData
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return base.get_OnGetColumnData();
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				base.set_OnGetColumnData(value);
			}
		}

		public new TDAPutDataEvent OnPutData
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return base.get_OnPutData();
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				base.set_OnPutData(value);
			}
		}

		public new TLoaderProgressEvent OnProgress
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return base.get_OnProgress();
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				base.set_OnProgress(value);
			}
		}
	}
}
