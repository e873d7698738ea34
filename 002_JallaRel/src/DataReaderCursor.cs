/*
 * Adapts an IDataReader to the ISQLCursor interface, so that Next advances the reader one row at a
 * time and the typed getters read one column of the current row. Every value getter first calls
 * GetIsNull, which checks the index against GetColumnCount and reports DBNull through nIsNull. The
 * value is read only when both the returned code and the null flag are zero. Status goes back as
 * integer codes: 0 on success, 8 for an out-of-range column, and 10 once no row or next result
 * remains. Release clears the shared reader, so it must be the last call on a cursor.
 */
using System;
using System.Data;
using System.Text;
using Borland.Data.Common;

public partial class DataReaderCursor : ISQLCursor
{
	/// <summary>
	/// Every method reads through this reader; Release sets it to null.
	/// </summary>
	internal IDataReader reader;
	private int nRowsAffected;

	/// <summary>
	/// Cursor properties are not supported here: GetProperty always yields null and SetProperty
	/// ignores its input.
	/// </summary>
	public virtual void GetProperty(CursorProps nProp, out object value)
	{
		value = null;
	}

	~DataReaderCursor()
	{
	}

	public virtual void SetProperty(CursorProps nProp, object value)
	{
	}

	/// <summary>
	/// The null check lets Release run twice without error; the second call just returns 0.
	/// </summary>
	public int Release()
	{
		if (reader != null)
		{
			reader.Close();
		}
		reader = null;
		return 0;
	}

	public int Next()
	{
		// A closed reader gives 10 without calling Read, the same code as running past the last
		// row.
		if (reader.IsClosed)
		{
			return 10;
		}
		if (reader.Read())
		{
			return 0;
		}
		return 10;
	}

	/// <summary>
	/// Only one result set is exposed, so this always reports no next result, with nextResult null
	/// and nColNum 0.
	/// </summary>
	public int GetNextResult(out ISQLCursor nextResult, ref short nColNum)
	{
		nextResult = null;
		nColNum = 0;
		return 10;
	}

	public short GetColumnCount()
	{
		// Returning 0 once the reader is closed makes every later column-index check fail with 8.
		if (reader.IsClosed)
		{
			return 0;
		}
		return (short)reader.FieldCount;
	}

	public int GetColumnName(short nCol, ref string ColName)
	{
		// Valid indexes run from 0 to count minus 1; with 3 columns, nCol 3 or -1 returns 8 and
		// leaves ColName unchanged.
		if (0L > nCol || nCol >= GetColumnCount())
		{
			return 8;
		}
		ColName = reader.GetName(nCol);
		return 0;
	}

	public int GetColumnType(short nCol, ref short SQLType, ref short SQLSubType)
	{
		if (0L > nCol || nCol >= GetColumnCount())
		{
			return 8;
		}
		BdpType subType;
		Type fieldType = reader.GetFieldType(nCol);
		// BitArray columns are reported as string before the .NET type is mapped to an SQL type
		// and subtype.
		if (fieldType == typeof(System.Collections.BitArray))
		{
			fieldType = typeof(string);
		}
		SQLType = (short)TypeConvertor.GetSQLType(fieldType, out subType);
		SQLSubType = (short)subType;
		return 0;
	}

	public int GetColumnTypeName(short nCol, ref string ColTypeName)
	{
		if (0L > nCol || nCol >= GetColumnCount())
		{
			return 8;
		}
		ColTypeName = reader.GetDataTypeName(nCol);
		return 0;
	}

	public int GetColumnLength(short nCol, ref int Length)
	{
		if (0L > nCol || nCol >= GetColumnCount())
		{
			return 8;
		}
		// Length is set to 1 for every in-range column, whatever its type.
		Length = 1;
		return 0;
	}

	public int GetVarBytes(short nCol, ref byte[] Buffer, ref int nIsNull, int Length)
	{
		// Shared getter pattern: on a bad index the 8 passes through, and on a null column the out
		// value keeps whatever the caller passed in.
		int isNull = GetIsNull(nCol, ref nIsNull);
		if (isNull == 0 && nIsNull == 0)
		{
			reader.GetBytes(nCol, 0L, Buffer, 0, Length);
		}
		return isNull;
	}

	public int GetClob(short nCol, ref char[] Buffer, ref int nIsNull, int Length)
	{
		// Reads the raw bytes into a temporary array of Length bytes, then decodes all of them
		// with Encoding.Default into Buffer from index 0, so Buffer must hold that many
		// characters.
		byte[] bytes = new byte[Length];
		int result = GetBlob(nCol, ref bytes, ref nIsNull, Length);
		if (result == 0)
		{
			Encoding.Default.GetChars(bytes, 0, bytes.Length, Buffer, 0);
		}
		return result;
	}

	public int GetBlob(short nCol, ref byte[] Buffer, ref int nIsNull, int Length)
	{
		int isNull = GetIsNull(nCol, ref nIsNull);
		if (isNull == 0 && nIsNull == 0)
		{
			reader.GetBytes(nCol, 0L, Buffer, 0, Length);
		}
		return isNull;
	}

	public int GetBlobSize(short nCol, ref long Length, ref int nIsNull)
	{
		int isNull = GetIsNull(nCol, ref nIsNull);
		if (isNull == 0 && nIsNull == 0)
		{
			// GetBytes with a null buffer reads nothing and returns the full length of the field.
			Length = reader.GetBytes(nCol, 0L, null, 0, 0);
		}
		return isNull;
	}

	public int GetByte(short nCol, ref byte ByteValue, ref int nIsNull)
	{
		int isNull = GetIsNull(nCol, ref nIsNull);
		if (isNull == 0 && nIsNull == 0)
		{
			ByteValue = reader.GetByte(nCol);
		}
		return isNull;
	}

	public int GetChar(short nCol, ref char CharValue, ref int nIsNull)
	{
		int isNull = GetIsNull(nCol, ref nIsNull);
		if (isNull == 0 && nIsNull == 0)
		{
			CharValue = reader.GetChar(nCol);
		}
		return isNull;
	}

	public int GetDecimalAsString(short nCol, StringBuilder pDecimalValue, ref int nIsNull)
	{
		int isNull = GetIsNull(nCol, ref nIsNull);
		if (isNull == 0 && nIsNull == 0)
		{
			// Appends to the caller's builder without clearing it first; decimal.ToString uses the
			// current culture.
			pDecimalValue.Append(reader.GetDecimal(nCol).ToString());
		}
		return isNull;
	}

	public int GetTimeStamp(short nCol, ref DateTime DateTimeValue, ref int nIsNull)
	{
		int isNull = GetIsNull(nCol, ref nIsNull);
		if (isNull == 0 && nIsNull == 0)
		{
			DateTimeValue = reader.GetDateTime(nCol);
		}
		return isNull;
	}

	public int GetGuid(short nCol, ref Guid ByteValue, ref int nIsNull)
	{
		int isNull = GetIsNull(nCol, ref nIsNull);
		if (isNull == 0 && nIsNull == 0)
		{
			ByteValue = reader.GetGuid(nCol);
		}
		return isNull;
	}

	public int GetInt64(short nCol, ref long LongValue, ref int nIsNull)
	{
		int isNull = GetIsNull(nCol, ref nIsNull);
		if (isNull == 0 && nIsNull == 0)
		{
			LongValue = reader.GetInt64(nCol);
		}
		return isNull;
	}

	public int GetLong(short nCol, ref int LongValue, ref int nIsNull)
	{
		int isNull = GetIsNull(nCol, ref nIsNull);
		if (isNull == 0 && nIsNull == 0)
		{
			LongValue = reader.GetInt32(nCol);
		}
		return isNull;
	}

	public virtual int GetShort(short nCol, ref short ShortValue, ref int nIsNull)
	{
		int isNull = GetIsNull(nCol, ref nIsNull);
		if (isNull == 0 && nIsNull == 0)
		{
			ShortValue = reader.GetInt16(nCol);
		}
		return isNull;
	}

	public int GetDouble(short nCol, ref double DoubleValue, ref int nIsNull)
	{
		int isNull = GetIsNull(nCol, ref nIsNull);
		if (isNull == 0 && nIsNull == 0)
		{
			DoubleValue = reader.GetDouble(nCol);
		}
		return isNull;
	}

	public int GetFloat(short nCol, ref float FloatValue, ref int nIsNull)
	{
		int isNull = GetIsNull(nCol, ref nIsNull);
		if (isNull == 0 && nIsNull == 0)
		{
			FloatValue = reader.GetFloat(nCol);
		}
		return isNull;
	}

	public int GetString(short nCol, ref StringBuilder pStringValue, ref int nIsNull)
	{
		int isNull = GetIsNull(nCol, ref nIsNull);
		if (isNull == 0 && nIsNull == 0)
		{
			pStringValue.Append(reader.GetString(nCol));
		}
		return isNull;
	}

	public int GetIsNull(short nCol, ref int nIsNull)
	{
		if (0L > nCol || nCol >= GetColumnCount())
		{
			return 8;
		}
		// The flag is always set to either 1 or 0 on success, so callers can test it right after
		// the call.
		if (reader.IsDBNull(nCol))
		{
			nIsNull = 1;
		}
		else
		{
			nIsNull = 0;
		}
		return 0;
	}

	public int GetRowsAffected(ref int AffectedCount)
	{
		AffectedCount = nRowsAffected;
		return 0;
	}

	public int GetErrorMessage(ref StringBuilder ErrorMessage)
	{
		// ErrorMessage is left untouched.
		return 5;
	}
}
