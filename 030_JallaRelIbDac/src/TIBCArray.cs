/*
 * Wraps one array column value held by a database server, passing its status vector, connection
 * and transaction handles, array ID and array descriptor to the client library's isc_array_* calls
 * through small unmanaged memory cells. The descriptor is filled in one of three ways: by
 * GetArrayInfo looking up the table and column, by SetArrayDesc, or by setters such as ItemType
 * and ArrayDimensions. The descriptor then fixes the item type, the item size and the bounds of
 * each dimension. Reads fill FArrayBuffer from the server, and values move between that buffer and
 * variant arrays, typed accessors or raw attribute copies; PutArray writes the buffer back.
 * FCached decides whether the whole array stays in the buffer between calls or a buffer is made
 * for each call and freed afterwards. Changing the connection or transaction handle resets the
 * array ID to zero, and Destroy must be called to release the unmanaged memory.
 */
using System;
using System.ComponentModel;

using Borland.Delphi;
using Borland.Delphi.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using System.Runtime.InteropServices;
using JallaRel.IbDac.Units;



namespace JallaRel.IbDac
{
	[Borland.Delphi.TUnitName("JallaRel.IbDac.IBCArray")]
	public partial class TIBCArray : TDBObject
	{
		/// <summary>
		/// Item type codes kept in FInternalItemType. GetInternalItemType derives them from the
		/// descriptor's data type, and the typed accessors and SetAsString compare against them.
		/// </summary>
		private const ushort ItemTypeUnknown = 0;
		private const ushort ItemTypeString = 1;
		private const ushort ItemTypeSmallInt = 3;
		private const ushort ItemTypeInteger = 4;
		private const ushort ItemTypeFloat = 5;
		private const ushort ItemTypeDate = 6;
		private const ushort ItemTypeTime = 7;
		private const ushort ItemTypeDateTime = 8;
		private const ushort ItemTypeBoolean = 10;
		private const ushort ItemTypeWideString = 25;

		/// <summary>
		/// Token codes returned by TIBCParser.GetNext for number and string lexemes; SetAsString
		/// stops reading when GetNext returns 0.
		/// </summary>
		private const int LexemNumber = -105;
		private const int LexemString = -106;

		/// <summary>
		/// Each handle field points to an unmanaged cell rather than holding the value, so the
		/// isc_array_* calls receive addresses. The getters and setters read and write the cells
		/// through Marshal.
		/// </summary>
		internal IntPtr FStatusVector;
		internal IntPtr FDbHandle;
		internal IntPtr FTrHandle;
		internal IntPtr FArrayID;
		/// <summary>
		/// Descriptor memory that FDescAccessor reads and writes; this object frees it only while
		/// FNativeDesc is true.
		/// </summary>
		internal IntPtr FArrayDesc;

		internal string FTableName;
		internal string FColumnName;

		internal TDescAccessor FDescAccessor;

		/// <summary>
		/// IntPtr.Zero means no data is held. With FCached set it holds the whole array; otherwise
		/// it exists only for the length of one read or write call.
		/// </summary>
		internal IntPtr FArrayBuffer;
		internal bool FCached;
		internal bool FNativeDesc;
		/// <summary>
		/// Stays true until the first successful PutArray. After that, a cached write zeroes the
		/// array ID before putting, so the server is handed ID 0 again.
		/// </summary>
		internal bool FFirstWrite;
		internal UInt16 FInternalItemType;
		internal int FArrayDimensions;

		/// <summary>
		/// One entry per dimension, with dimension 0 first, resized together by SetArrayDimensions.
		/// </summary>
		internal int[] FArrayHighBounds;
		internal int[] FArrayLowBounds;
		/// <summary>
		/// Set by SetAttributeValue and by a cached SetItemsSlice; cleared only after a successful
		/// PutArray.
		/// </summary>
		internal bool FModified;

		/// <summary>
		/// Frees any earlier buffer first, so a repeated call does not leak but does drop unsaved
		/// cached data. The new block is zero-filled, so items never written read back as zeros.
		/// </summary>
		internal void AllocBuffer()
		{
			FreeBuffer();
			var Size = GetCachedSize();
			FArrayBuffer = Marshal.AllocHGlobal(Size);
			MemUtils.FillChar(FArrayBuffer, Size, (byte)0);
		}

		internal void FreeBuffer()
		{
			if (FArrayBuffer != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(FArrayBuffer);
				FArrayBuffer = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Does nothing when there is no buffer. Offset is added to the buffer start, so a slice
		/// can be sent from inside a larger buffer.
		/// </summary>
		internal void PutArray(int Offset, int Size)
		{
			if (FArrayBuffer != IntPtr.Zero)
			{
				// isc_array_put_slice takes the length by address, so Size is written into a
				// 4-byte unmanaged cell that the finally block always frees.
				var PcSize = Marshal.AllocHGlobal(4);
				try
				{
					if ((!FFirstWrite) && (FCached))
						SetArrayID(0);
					Marshal.WriteInt32(PcSize, Size);
					// If Check throws here, FModified and FFirstWrite keep their old values and
					// the next write retries the same way.
					Check(IBCCall.isc_array_put_slice(FStatusVector, FDbHandle, FTrHandle, FArrayID, FArrayDesc, FArrayBuffer + Offset, PcSize));
					FModified = false;
					FFirstWrite = false;
				}
				finally
				{
					Marshal.FreeHGlobal(PcSize);
				}
			}
		}


		[return: Borland.Vcl.Variant()]
		internal object BufToVarArray(params int[] Bounds)
		{
			int A;
			int I;
			int N;
			int P;
			object Result;
			int[] Indices;
			if (Bounds != null)
				Bounds = (int[]) Bounds.Clone();
			CheckBounds(Bounds);
			Result = Variants.VarArrayCreate(Bounds, GetItemVarType());
			// Indices is sized from the descriptor's dimension count rather than from Bounds, and
			// starts at each low bound of the new variant array.
			Indices = new int[System.Math.Max((int) FDescAccessor.Dimensions, 0)];
			{
				I = 0;
				P = FDescAccessor.Dimensions - 1;
				if (P >= I)
				{
					P++;
					do
					{
						Indices[I] = Variants.VarArrayLowBound(Result, I + 1);
						I++;
					}
					while(I != (P));
				}
			}
			// Without caching the buffer holds the slice alone, so A starts at 0 and advances by
			// one item size per element. A cached buffer holds the whole array, so each item is
			// read at its own offset.
			A = 0;
			{
				N = GetItemCount(Bounds);
				while (N > 0)
				{
					Variants.VarArrayPut(ref Result, BufItemToVariant(FCached ? GetItemOffset(Indices) : A), Indices);
					Next(ref Result, Indices);
					A += GetItemSize();
					N--;
				}
			}
			return Result;
		}

		/// <summary>
		/// Copies every element of a variant array into the buffer at the element's position in the
		/// whole array, allocating a buffer when none exists. Here A is the element count, not an
		/// offset: a 2×3 variant gives A = 6.
		/// </summary>
		internal void VarArrayToBuf([Borland.Vcl.Variant()] [In()] object Values)
		{
			int A;
			int I;
			int N;
			int P;
			int[] Indices;
			object V;
			P = Variants.VarArrayDimCount(Values);
			Indices = new int[System.Math.Max(P, 0)];
			A = 1;
			{
				I = 0;
				N = P - 1;
				if (N >= I)
				{
					N++;
					do
					{
						A *= Variants.VarArrayHighBound(Values, I + 1) - Variants.VarArrayLowBound(Values, I + 1) + 1;
						Indices[I] = Variants.VarArrayLowBound(Values, I + 1);
						I++;
					}
					while(I != (N));
				}
			}
			if (FArrayBuffer == IntPtr.Zero)
				AllocBuffer();
			{
				N = A;
				while (N > 0)
				{
					V = Variants.VarArrayGet(Values, Indices);
					// The offset comes from the full-array layout even when no cache is kept,
					// which is why callers allocate a buffer of the whole cached size.
					VariantToBufItem(V, GetItemOffset(Indices));
					Next(Values, Indices);
					N--;
				}
			}
		}

		/// <summary>
		/// Only a positive status counts as an error. The SQL code and message details are taken
		/// from the status vector and raised as EIBCError; zero or negative status returns quietly.
		/// </summary>
		internal void Check(int Status)
		{
			int N;
			string A = null;
			string B = null;
			int C = 0;
			if (Status > 0)
			{
				N = IBCCall.isc_sqlcode(FStatusVector);
				IBCCall.GetIBError(N, ref C, ref FStatusVector, ref B, ref A);
				throw new EIBCError(N, C, B, A);
			}
		}

		/// <summary>
		/// Requires exactly one index per declared dimension, each within its inclusive low..high
		/// range. A null array passes only when FArrayDimensions is 0.
		/// </summary>
		internal void CheckArrayIndices(params int[] Indices)
		{
			int A;
			int I;
			int N;
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			if (((Indices != null) ? Indices.Length : 0) != FArrayDimensions)
				throw new Exception(IBCConsts.SArrayDimensionError);
			{
				A = 0;
				N = ((Indices != null) ? Indices.Length : 0) - 1;
				I = A;
				if (N >= I)
				{
					N++;
					do
					{
						if ((Indices[I] > FArrayHighBounds[I]) || (Indices[I] < FArrayLowBounds[I]))
							throw new Exception(SysUtils.Format(IBCConsts.SArrayIndexError, new object[] { Indices[I] }));
						I++;
					}
					while(I != (N));
				}
			} ;
		}

		/// <summary>
		/// Reads the 8-byte ID cell; zero means no server array is attached.
		/// </summary>
		internal Int64 GetArrayID()
		{
			Int64 Result;
			Result = Marshal.ReadInt64(FArrayID);
			return Result;
		}

		internal void SetArrayID(Int64 Value)
		{
			Marshal.WriteInt64(FArrayID, Value);
		}

		internal IntPtr GetDbHandle()
		{
			IntPtr Result;
			Result = Marshal.ReadIntPtr(FDbHandle);
			return Result;
		}

		/// <summary>
		/// A different handle zeroes the array ID before it is stored. Setting the same handle
		/// keeps the ID.
		/// </summary>
		internal void SetDbHandle(IntPtr Value)
		{
			if (GetDbHandle() != Value)
			{
				SetArrayID(0);
				Marshal.WriteIntPtr(FDbHandle, Value);
			}
		}

		internal IntPtr GetTrHandle()
		{
			IntPtr Result;
			Result = Marshal.ReadIntPtr(FTrHandle);
			return Result;
		}

		/// <summary>
		/// Same rule as SetDbHandle: only a changed transaction handle clears the array ID.
		/// </summary>
		internal void SetTrHandle(IntPtr Value)
		{
			if (GetTrHandle() != Value)
			{
				SetArrayID(0);
				Marshal.WriteIntPtr(FTrHandle, Value);
			}
		}

		/// <summary>
		/// Also copied into the descriptor. GetArrayInfo reads the field, but the descriptor needs
		/// the name for its own use.
		/// </summary>
		internal void SetColumnName([In()] string Value)
		{
			FColumnName = Value;
			FDescAccessor.ColumnName = FColumnName;
		}

		internal void SetTableName([In()] string Value)
		{
			FTableName = Value;
			FDescAccessor.RelationName = FTableName;
		}

		/// <summary>
		/// Allows 0 to 16 dimensions. Existing bounds are kept up to the new count and new entries
		/// start at 0. For example, going from 2 dimensions to 3 keeps the first two pairs and adds
		/// a zeroed third.
		/// </summary>
		internal void SetArrayDimensions(int Value)
		{
			int[] OldBounds;
			if ((Value < 0) || (Value > 16))
				throw new Exception(IBCConsts.SInvalidDimension);
			FArrayDimensions = Value;
			OldBounds = FArrayHighBounds;
			FArrayHighBounds = new int[FArrayDimensions];
			if (OldBounds != null)
				System.Array.Copy(OldBounds, FArrayHighBounds, System.Math.Min(OldBounds.Length, FArrayDimensions));
			OldBounds = FArrayLowBounds;
			FArrayLowBounds = new int[FArrayDimensions];
			if (OldBounds != null)
				System.Array.Copy(OldBounds, FArrayLowBounds, System.Math.Min(OldBounds.Length, FArrayDimensions));
			FDescAccessor.Dimensions = (short) FArrayDimensions;
		}

		/// <summary>
		/// Dimension is zero-based. The first check rejects bound arrays whose length no longer
		/// matches the dimension count.
		/// </summary>
		internal int GetArrayHighBound(int Dimension)
		{
			int Result;
			if (FArrayDimensions != ((FArrayHighBounds != null) ? FArrayHighBounds.Length : 0))
				throw new Exception(IBCConsts.SInvalidDimension);
			if ((Dimension < 0) || (Dimension >= FArrayDimensions))
				throw new Exception(IBCConsts.SInvalidDimension);
			Result = FArrayHighBounds[Dimension];
			return Result;
		}

		internal int GetArrayLowBound(int Dimension)
		{
			int Result;
			if (FArrayDimensions != ((FArrayLowBounds != null) ? FArrayLowBounds.Length : 0))
				throw new Exception(IBCConsts.SInvalidDimension);
			if ((Dimension < 0) || (Dimension >= FArrayDimensions))
				throw new Exception(IBCConsts.SInvalidDimension);
			Result = FArrayLowBounds[Dimension];
			return Result;
		}

		/// <summary>
		/// Updates both the local copy and the descriptor. The descriptor stores the bound as
		/// Int16.
		/// </summary>
		internal void SetArrayLowBound(int Dimension, int Value)
		{
			if (FArrayDimensions != ((FArrayLowBounds != null) ? FArrayLowBounds.Length : 0))
				throw new Exception(IBCConsts.SInvalidDimension);
			if ((Dimension < 0) || (Dimension >= FArrayDimensions))
				throw new Exception(IBCConsts.SInvalidDimension);
			FArrayLowBounds[Dimension] = Value;
			FDescAccessor.set_LowBound(Dimension, (Int16) Value);
		}

		/// <summary>
		/// Read straight from the descriptor rather than from the FArray* copies.
		/// </summary>
		internal int GetCachedDimensions()
		{
			int Result;
			Result = FDescAccessor.Dimensions;
			return Result;
		}

		internal int GetCachedLowBound(int Dimension)
		{
			int Result;
			Result = FDescAccessor.get_LowBound(Dimension);
			return Result;
		}

		/// <summary>
		/// Several text-like descriptor types collapse to ItemTypeString, and unlisted types become
		/// ItemTypeUnknown. With ItemTypeUnknown, SetAsString rejects every value.
		/// </summary>
		internal UInt16 GetInternalItemType()
		{
			UInt16 Result;
			switch (FDescAccessor.DataType)
			{
				case IBCCall.blr_float:
				case IBCCall.blr_d_float:
				case 16:
				case IBCCall.blr_double:
				{
					Result = ItemTypeFloat;
					break;
				}

				case IBCCall.blr_long:
				{
					Result = ItemTypeInteger;
					break;
				}

				case IBCCall.blr_short:
				{
					Result = ItemTypeSmallInt;
					break;
				}

				case 17:
				{
					Result = ItemTypeBoolean;
					break;
				}

				case IBCCall.blr_sql_date:
				{
					Result = ItemTypeDate;
					break;
				}

				case IBCCall.blr_sql_time:
				{
					Result = ItemTypeTime;
					break;
				}

				case IBCCall.blr_timestamp:
				{
					Result = ItemTypeDateTime;
					break;
				}

				case IBCCall.blr_text:
				case IBCCall.blr_text2:
				case IBCCall.blr_varying:
				case IBCCall.blr_varying2:
				case IBCCall.blr_cstring:
				case 41:
				{
					Result = ItemTypeString;
					break;
				}

				default:
				{
					Result = ItemTypeUnknown;
					break;
				}

			}

			return Result;
		}

		internal TFieldType GetItemType()
		{
			TFieldType Result;
			Result = IBC.GetFieldType(FInternalItemType);
			return Result;
		}

		/// <summary>
		/// Sets the descriptor's data type and byte length together. ftString leaves Length at 0,
		/// so ItemSize must be set afterwards; until then GetItemSize gives 2 for it. An
		/// unsupported type throws before the descriptor is touched.
		/// </summary>
		internal void SetItemType(TFieldType Value)
		{
			switch (Value)
			{
				case TFieldType.ftFloat:
				{
					FDescAccessor.DataType = IBCCall.blr_double;
					FDescAccessor.Length = 8;
					break;
				}

				case TFieldType.ftInteger:
				{
					FDescAccessor.DataType = IBCCall.blr_long;
					FDescAccessor.Length = 4;
					break;
				}

				case TFieldType.ftSmallint:
				{
					FDescAccessor.DataType = IBCCall.blr_short;
					FDescAccessor.Length = 2;
					break;
				}

				case TFieldType.ftBoolean:
				{
					FDescAccessor.DataType = 17;
					FDescAccessor.Length = 2;
					break;
				}

				case TFieldType.ftDate:
				{
					FDescAccessor.DataType = IBCCall.blr_sql_date;
					FDescAccessor.Length = 4;
					break;
				}

				case TFieldType.ftTime:
				{
					FDescAccessor.DataType = IBCCall.blr_sql_time;
					FDescAccessor.Length = 4;
					break;
				}

				case TFieldType.ftDateTime:
				{
					FDescAccessor.DataType = IBCCall.blr_timestamp;
					FDescAccessor.Length = 8;
					break;
				}

				case TFieldType.ftString:
				{
					FDescAccessor.DataType = IBCCall.blr_varying;
					FDescAccessor.Length = 0;
					break;
				}

				default:
				{
					throw new Exception(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SDataTypeNotSupported));
				}

			}

			// Recomputed from the descriptor so the typed accessors follow the new type at once.
			FInternalItemType = GetInternalItemType();
		}

		internal int GetItemScale()
		{
			int Result;
			Result = FDescAccessor.Scale;
			return Result;
		}

		internal void SetItemScale(int Value)
		{
			FDescAccessor.Scale = (SByte) Value;
		}

		/// <summary>
		/// Starts from the descriptor length and adds 2 bytes for the two varying types, so Length
		/// 10 gives 12. All other types use Length unchanged.
		/// </summary>
		internal int GetItemSize()
		{
			int Result;
			Result = FDescAccessor.Length;
			switch (FDescAccessor.DataType)
			{
				case IBCCall.blr_varying2:
				case IBCCall.blr_varying:
				{
					Result += 2;
					break;
				}

				default:
				{
					break;
				}

			}

			return Result;
		}

		internal void SetItemSize(int Value)
		{
			FDescAccessor.Length = (Int16) Value;
		}

		/// <summary>
		/// Byte offset of one element in a whole-array buffer. The element position comes from
		/// Offset, started at the last index with factor 1, and is then scaled by the item size.
		/// With no indices the result is 0.
		/// </summary>
		internal int GetItemOffset(params int[] Indices)
		{
			int Result = default;
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			if (((Indices != null) ? Indices.Length : 0) > 0)
				Result = Offset(Indices, ((Indices != null) ? Indices.Length : 0) - 1, 1);
			else
				Result = 0;
			Result *= GetItemSize();
			return Result;
		}

		/// <summary>
		/// Byte offset where a slice starts. It walks from the last dimension to the first, using
		/// each pair's low value. For dimensions 0..2 and 0..3 with the slice starting at (1,2):
		/// 2×1 + 1×4 = 6 items, which is 24 bytes at item size 4.
		/// </summary>
		internal int GetSliceOffset(params int[] Bounds)
		{
			int Result;
			int I;
			int I1;
			if (Bounds != null)
				Bounds = (int[]) Bounds.Clone();
			Result = 0;
			I = ((((Bounds != null) ? Bounds.Length : 0) - 1 + 1) / 2) - 1;
			I1 = 1;
			I = ((((Bounds != null) ? Bounds.Length : 0) - 1 + 1) / 2) - 1;
			if (I >= 0)
			{
				do
				{
					Result += (Bounds[I << 1] - FArrayLowBounds[I]) * I1;
					I1 *= FArrayHighBounds[I] - FArrayLowBounds[I] + 1;
					I--;
				}
				while(I != (-1));
			}

			Result *= GetItemSize();
			return Result;
		}

		/// <summary>
		/// Product of (high − low + 1) over the Bounds pairs. Null or empty Bounds gives 1, and an
		/// odd trailing entry is ignored by the integer division. For example, [1,2,0,3] gives 2 ×
		/// 4 = 8.
		/// </summary>
		internal int GetItemCount(params int[] Bounds)
		{
			int Result;
			int I;
			int I1;
			if (Bounds != null)
				Bounds = (int[]) Bounds.Clone();
			Result = 1;
			I = 0;
			I1 = ((((Bounds != null) ? Bounds.Length : 0) - 1 + 1) / 2) - 1;
			I = I;
			if (I1 >= I)
			{
				I1++;
				do
				{
					Result *= Bounds[(I << 1) + 1] - Bounds[I << 1] + 1;
					I++;
				}
				while(I != (I1));
			}

			return Result;
		}

		/// <summary>
		/// Variant type code passed to VarArrayCreate in BufToVarArray; unlisted types, strings
		/// included, get the default code.
		/// </summary>
		internal int GetItemVarType()
		{
			int Result;
			switch (FDescAccessor.DataType)
			{
				case 17:
				{
					Result = 11;
					break;
				}

				case IBCCall.blr_short:
				{
					Result = 2;
					break;
				}

				case IBCCall.blr_long:
				{
					Result = 3;
					break;
				}

				case IBCCall.blr_float:
				{
					Result = 4;
					break;
				}

				case IBCCall.blr_d_float:
				case 16:
				case IBCCall.blr_double:
				{
					Result = 5;
					break;
				}

				case IBCCall.blr_sql_date:
				case IBCCall.blr_sql_time:
				case IBCCall.blr_timestamp:
				{
					Result = 7;
					break;
				}

				default:
				{
					Result = 12;
					break;
				}

			}

			return Result;
		}

		/// <summary>
		/// Counts as null only when there is no array ID and no buffer. A buffer built locally with
		/// ID 0 is therefore not null.
		/// </summary>
		internal bool GetIsNull()
		{
			bool Result;
			Result = (GetArrayID() == 0) && (FArrayBuffer == IntPtr.Zero);
			return Result;
		}

		/// <summary>
		/// Clears the array ID and releases the buffer, after which GetIsNull returns true.
		/// </summary>
		internal void SetIsNull([In()] bool Value)
		{
			SetArrayID(0);
			FreeBuffer();
		}

		/// <summary>
		/// Bytes a slice occupies: item count times item size, so [0,1,0,2] at item size 4 gives 6
		/// × 4 = 24.
		/// </summary>
		internal int GetSliceSize(params int[] Bounds)
		{
			int Result;
			int I;
			int I1;
			int N;
			if (Bounds != null)
				Bounds = (int[]) Bounds.Clone();
			Result = 1;
			I = 0;
			I1 = ((((Bounds != null) ? Bounds.Length : 0) - 1 + 1) / 2) - 1;
			I = I;
			if (I1 >= I)
			{
				I1++;
				do
				{
					N = Bounds[(I << 1) + 1] - Bounds[I << 1] + 1;
					Result *= N;
					I++;
				}
				while(I != (I1));
			}

			Result *= GetItemSize();
			return Result;
		}

		/// <summary>
		/// Turning caching off is refused while a buffer exists, because the buffer's contents
		/// would be lost. Turning it on with an attached ID reloads the descriptor and the whole
		/// array before the flag changes. An unchanged value does nothing.
		/// </summary>
		internal void SetCached(bool Value)
		{
			if (FCached != Value)
			{
				if ((FArrayBuffer != IntPtr.Zero) && (!Value))
					throw new Exception(IBCConsts.SCannotDisableArrayCache);
				if (GetArrayID() != 0)
				{
					GetArrayInfo();
					ReadArray();
				}

				FCached = Value;
			}
		}

		/// <summary>
		/// Collects the integers written in brackets in Name, so "X[2][5]" gives [2,5]. A name
		/// without brackets gives null. A ']' with no open '[' is ignored, and text between
		/// brackets that is not an integer makes StrToInt throw.
		/// </summary>
		internal int[] GetArrayIndices(string Name)
		{
			int A;
			int NameLength;
			int I;
			int[] Result;
			int[] OldResult;
			A = 0;
			Result = null;
			NameLength = (Name != null) ? Name.Length : 0;
			I = 1;
			if (NameLength >= I)
			{
				NameLength++;
				do
				{
					if (Name[I - 1] == '[')
						A = I;
					if ((Name[I - 1] == ']') && (A > 0))
					{
						OldResult = Result;
						Result = new int[((OldResult != null) ? OldResult.Length : 0) + 1];
						if (OldResult != null)
							System.Array.Copy(OldResult, Result, OldResult.Length);
						Result[((Result != null) ? Result.Length : 0) - 1] = SysUtils.StrToInt(Name.Substring(A, I - A - 1));
						A = 0;
					}

					I++;
				}
				while(I != (NameLength));
			}

			return Result;
		}

		/// <summary>
		/// Indices start at the descriptor's low bounds. Each number or string lexeme is converted
		/// by item type, stored at the current indices, and then the indices advance; any other
		/// lexeme is skipped without advancing. A value whose kind does not fit the item type
		/// throws "Invalid value".
		/// </summary>
		internal void SetAsString(string Value)
		{
			int[] Indices;
			int I;
			int Code;
			string Str;
			object V;
			Indices = new int[System.Math.Max((int) FDescAccessor.Dimensions, 0)];
			for (I = 0; I < Indices.Length; I++)
				Indices[I] = FDescAccessor.get_LowBound(I);
			JallaRel.IbDac.TIBCParser Parser = new JallaRel.IbDac.TIBCParser(Value);
			try
			{
				Parser.OmitBlank = true;
				Parser.OmitComment = true;
				Parser.ToBegin();
				Code = Parser.GetNext(out Str);
				// The body runs once even if the first code is 0; since neither branch matches 0,
				// nothing is stored.
				do
				{
					if (Code == LexemNumber)
					{
						switch (FInternalItemType)
						{
							case ItemTypeSmallInt:
							case ItemTypeInteger:
							{
								V = VariantHelper.op_Implicit(SysUtils.StrToInt(Str));
								break;
							}

							case ItemTypeFloat:
							{
								V = VariantHelper.op_Implicit(SysUtils.StrToFloat(Str));
								break;
							}

							case ItemTypeDate:
							case ItemTypeTime:
							case ItemTypeDateTime:
							{
								V = VariantHelper.op_Implicit(SysUtils.StrToDateTime(Str));
								break;
							}

							case ItemTypeBoolean:
							{
								V = VariantHelper.op_Implicit(SysUtils.StrToBool(Str));
								break;
							}

							default:
							{
								throw new Exception("Invalid value");
							}

						}

						SetItemValue(Indices, V);
						NextIndices(Indices);
					}
					else if (Code == LexemString)
					{
						switch (FInternalItemType)
						{
							case ItemTypeString:
							{
								V = VariantHelper.op_Implicit(Str);
								break;
							}

							case ItemTypeBoolean:
							{
								V = VariantHelper.op_Implicit(SysUtils.StrToBool(Str));
								break;
							}

							default:
							{
								throw new Exception("Invalid value");
							}

						}

						SetItemValue(Indices, V);
						NextIndices(Indices);
					}

					Code = Parser.GetNext(out Str);
				}
				while(Code != 0);
			}
			finally
			{
				Parser.Free();
			}
		}

		/// <summary>
		/// Name carries the element's indices in brackets. The item's raw bytes are copied into
		/// Dest, reading the whole array first unless a cached buffer already exists.
		/// </summary>
		public override void GetAttributeValue(string Name, IntPtr Dest, ref bool IsBlank)
		{
			int I;
			IntPtr A;
			byte B;
			IsBlank = IsNull;
			{
				if ((Dest != IntPtr.Zero) && ((!IsBlank) || ((FInternalItemType >= 15) && (FInternalItemType < 18))))
				{
					if ((!FCached) || (FArrayBuffer == IntPtr.Zero))
						ReadArray();
					I = GetItemOffset(GetArrayIndices(Name));
					A = FArrayBuffer + I;
					MemUtils.CopyBuffer(A, Dest, (uint)FDescAccessor.Length);
					B = FDescAccessor.DataType;
					// For text, varying and cstring types a zero byte is written after Length
					// bytes, so Dest needs room for Length + 1 bytes.
					if (((B >= IBCCall.blr_text) && (B <= IBCCall.blr_text2)) || ((B >= IBCCall.blr_varying) && (B <= IBCCall.blr_varying2)) ||
						((B >= IBCCall.blr_cstring) && (B <= 41)))
						Marshal.WriteByte(Dest, (int)FDescAccessor.Length, 0);

				}
			} ;
		}

		/// <summary>
		/// Changes only the local buffer, allocating a zeroed one if needed; nothing reaches the
		/// server until a write. Source must hold at least Length bytes.
		/// </summary>
		public override void SetAttributeValue(string Name, IntPtr Source)
		{
			int I = GetItemOffset(GetArrayIndices(Name));
			if (FArrayBuffer == IntPtr.Zero)
				AllocBuffer();
			{
				IntPtr A = FArrayBuffer + I;
				MemUtils.CopyBuffer(Source, A, (uint)FDescAccessor.Length);
				FModified = true;
			} ;
		}

		/// <summary>
		/// Frees the current descriptor only if this object owns it. After replacing an existing
		/// descriptor, FNativeDesc is false, so the new one is never freed here.
		/// </summary>
		protected internal void SetArrayDesc(IntPtr Desc)
		{
			if (FArrayDesc != IntPtr.Zero)
			{
				if (FNativeDesc)
					Marshal.FreeHGlobal(FArrayDesc);
				FArrayDesc = IntPtr.Zero;
				FNativeDesc = false;
			}

			FArrayDesc = Desc;
			FDescAccessor.SetDesc(FArrayDesc);
			if (FArrayDesc != IntPtr.Zero)
			{
				FDescAccessor.Scale = (sbyte) System.Math.Abs(FDescAccessor.Scale);
				// The ArrayDimensions setter resizes the bound arrays, so it must run before the
				// bounds are copied into them.
				ArrayDimensions = FDescAccessor.Dimensions;
				int I = 0;
				int I1 = ((FArrayDimensions - 1) + 1) - 1;
				I = I;
				if (I1 >= I)
				{
					I1++;
					do
					{
						FArrayHighBounds[I] = FDescAccessor.GetHighBound(I);
						FArrayLowBounds[I] = FDescAccessor.GetLowBound(I);
						I++;
					}
					while(I != (I1));
				}

				FInternalItemType = GetInternalItemType();
			}
		}

		/// <summary>
		/// Returns the address of the 8-byte ID cell, not the ID. Writes through that address
		/// change ArrayID.
		/// </summary>
		protected internal IntPtr GetArrayIDPtr()
		{
			IntPtr Result;
			Result = FArrayID;
			return Result;
		}

		/// <summary>
		/// Picks the descriptor layout by GDSVersion, then allocates every unmanaged cell that
		/// Destroy later frees. The array ID starts at 0, so a new object is null, and FNativeDesc
		/// is true because this object allocated the descriptor.
		/// </summary>
		public unsafe TIBCArray(IntPtr DbHandle, IntPtr TrHandle)
		{
			TARRAYDESCType DescType;
			if (IBCCall.GDSVersion >= 7)
				DescType = TARRAYDESCType.adGDS7;
			else
				DescType = TARRAYDESCType.adGDS;
			FStatusVector = Marshal.AllocHGlobal(20 * IntPtr.Size);
			FDbHandle = Marshal.AllocHGlobal(sizeof(IntPtr));
			Marshal.WriteIntPtr(FDbHandle, DbHandle);
			FTrHandle = Marshal.AllocHGlobal(sizeof(IntPtr));
			Marshal.WriteIntPtr(FTrHandle, TrHandle);
			FArrayDesc = Marshal.AllocHGlobal(JallaRel.IbDac.Units.IBCArray.ARRAYDESC_LENGTH(DescType));
			FDescAccessor = new TDescAccessor(DescType, FArrayDesc);
			FDescAccessor.Clear();
			FArrayID = Marshal.AllocHGlobal(8);
			Marshal.WriteInt64(FArrayID, 0);
			FArrayBuffer = IntPtr.Zero;
			FCached = false;
			FInternalItemType = 0;
			FNativeDesc = true;
			FModified = false;
			FFirstWrite = true;
		}

		/// <summary>
		/// Empty or null names throw. The names go straight into the fields, not through the
		/// setters, so the descriptor's relation and column names are not set here.
		/// </summary>
		public TIBCArray(IntPtr DbHandle, IntPtr TrHandle, string TableName, string ColumnName) : this(DbHandle, TrHandle)
		{
			if (string.IsNullOrEmpty(TableName))
				throw new Exception(IBCConsts.SInvalidTable);
			if (string.IsNullOrEmpty(ColumnName))
				throw new Exception(IBCConsts.SInvalidColumn);
			FTableName = TableName;
			FColumnName = ColumnName;
		}

		/// <summary>
		/// Allocates nothing and leaves every handle cell, the buffer and FDescAccessor unset.
		/// </summary>
		public TIBCArray()
		{
		}

		/// <summary>
		/// Disposed_ makes a second call do nothing. The descriptor is freed only when owned, and
		/// the base class is destroyed before the flag is set.
		/// </summary>
		public override void Destroy()
		{
			if (!Disposed_)
			{
				FreeBuffer();
				Marshal.FreeHGlobal(FArrayID);
				FDescAccessor.Free();
				if (FArrayDesc != IntPtr.Zero)
				{
					if (FNativeDesc)
						Marshal.FreeHGlobal(FArrayDesc);
				}

				Marshal.FreeHGlobal(FStatusVector);
				Marshal.FreeHGlobal(FDbHandle);
				Marshal.FreeHGlobal(FTrHandle);
				base.Destroy();
				Disposed_ = true;
			}
		}

		/// <summary>
		/// Clears the descriptor, then has isc_array_lookup_bounds fill it for the table and column
		/// named in the fields, passed as ANSI strings. The scale is made non-negative, and the
		/// bounds and item type are copied out. The name strings are freed even when Check throws.
		/// </summary>
		public void GetArrayInfo()
		{
			int I;
			int N;
			IntPtr TableNamePtr;
			IntPtr ColumnNamePtr;
			FDescAccessor.Clear();
			TableNamePtr = Marshal.StringToHGlobalAnsi(FTableName);
			ColumnNamePtr = Marshal.StringToHGlobalAnsi(FColumnName);
			try
			{
				Check(IBCCall.isc_array_lookup_bounds(FStatusVector, FDbHandle, FTrHandle, TableNamePtr, ColumnNamePtr, FArrayDesc));
				FDescAccessor.Scale = (sbyte) System.Math.Abs(FDescAccessor.Scale);
				ArrayDimensions = FDescAccessor.Dimensions;
				{
					I = 0;
					N = FArrayDimensions - 1;
					if (N >= I)
					{
						N++;
						do
						{
							FArrayHighBounds[I] = FDescAccessor.GetHighBound(I);
							FArrayLowBounds[I] = FDescAccessor.GetLowBound(I);
							I++;
						}
						while(I != (N));
					}
				} ;
				FInternalItemType = GetInternalItemType();
			}
			finally
			{
				Marshal.FreeHGlobal(TableNamePtr);
				Marshal.FreeHGlobal(ColumnNamePtr);
			}
		}

		/// <summary>
		/// Writes a zeroed whole-array buffer with array ID 0, so isc_array_put_slice creates a new
		/// array and stores its ID in FArrayID. The descriptor version is set to 2 before writing.
		/// The buffer is kept only in cached mode.
		/// </summary>
		public void CreateTemporaryArray()
		{
			AllocBuffer();
			SetArrayID(0);
			FDescAccessor.DescVersion = 2;
			WriteArray();
			if (!FCached)
				FreeBuffer();
		}

		/// <summary>
		/// Replaces any existing buffer with the whole array, GetCachedSize bytes, read from the
		/// server. Unsaved cached changes are discarded.
		/// </summary>
		public void ReadArray()
		{
			IntPtr FSize;
			AllocBuffer();
			FSize = Marshal.AllocHGlobal(4);
			try
			{
				Marshal.WriteInt32(FSize, GetCachedSize());
				Check(IBCCall.isc_array_get_slice(FStatusVector, FDbHandle, FTrHandle, FArrayID, FArrayDesc, FArrayBuffer, FSize));
			}
			finally
			{
				Marshal.FreeHGlobal(FSize);
			}
		}

		/// <summary>
		/// Turns one index per dimension into low == high pairs, so (2,5) becomes [2,2,5,5]. The
		/// slice read therefore holds a single item, which GetItemValue reads at offset 0.
		/// </summary>
		public void ReadArrayItem(params int[] Indices)
		{
			int[] Bounds;
			int I;
			int N;
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			Bounds = new int[((Indices != null) ? Indices.Length : 0) << 1];
			{
				I = 0;
				N = ((Indices != null) ? Indices.Length : 0) - 1;
				if (N >= I)
				{
					N++;
					do
					{
						Bounds[I << 1] = Indices[I];
						Bounds[(I << 1) + 1] = Indices[I];
						I++;
					}
					while(I != (N));
				}
			}
			ReadArraySlice(Bounds);
		}

		/// <summary>
		/// Sends the whole buffer from offset 0; without a buffer PutArray does nothing.
		/// </summary>
		public void WriteArray()
		{
			PutArray(0, GetCachedSize());
		}

		/// <summary>
		/// Without caching, a fresh zeroed buffer is written to the server and freed. With caching,
		/// an existing buffer is zeroed in place and not written until WriteArray; a missing buffer
		/// is only allocated zeroed.
		/// </summary>
		public void ClearArray()
		{
			if ((!Cached) || (FArrayBuffer == IntPtr.Zero))
				AllocBuffer();
			else
				MemUtils.FillChar(FArrayBuffer, GetCachedSize(), (byte)0);
			if (!Cached)
			{
				WriteArray();
				FreeBuffer();
			}
		}

		/// <summary>
		/// The sizes are compared while the old descriptor is still in place, and a buffer that
		/// does not match is dropped. The handles go through their setters, which clear the array
		/// ID when the handles differ, so ArrayID is copied after them.
		/// </summary>
		public void Assign(TIBCArray Source)
		{
			FCached = Source.FCached;
			if (GetCachedSize() != Source.GetCachedSize())
				FreeBuffer();
			DbHandle = Source.DbHandle;
			TrHandle = Source.TrHandle;
			FTableName = Source.FTableName;
			FColumnName = Source.FColumnName;
			ArrayID = Source.ArrayID;
			// Shares Source's descriptor pointer rather than copying it, and frees this object's
			// own descriptor if owned. The buffer copy below then uses the new descriptor's size.
			SetArrayDesc(Source.FArrayDesc);
			if (Source.FArrayBuffer != IntPtr.Zero)
			{
				if (FArrayBuffer == IntPtr.Zero)
					AllocBuffer();
				MemUtils.CopyBuffer(Source.FArrayBuffer, FArrayBuffer, (uint)GetCachedSize());
			}

		}


		[Browsable(false)]
		public bool Modified
		{
			get
			{
				bool Result;
				Result = FModified;
				return Result;
			}
		}

		[Browsable(false)]
		public IntPtr DbHandle
		{
			get
			{
				IntPtr Result;
				Result = GetDbHandle();
				return Result;
			}

			set => SetDbHandle(value);
		}

		[Browsable(false)]
		public IntPtr TrHandle
		{
			get
			{
				IntPtr Result;
				Result = GetTrHandle();
				return Result;
			}

			set => SetTrHandle(value);
		}

		[Browsable(false)]
		public string TableName
		{
			get
			{
				string Result;
				Result = FTableName;
				return Result;
			}

			set => SetTableName(value);
		}

		[Browsable(false)]
		public string ColumnName
		{
			get
			{
				string Result;
				Result = FColumnName;
				return Result;
			}

			set => SetColumnName(value);
		}

		[Browsable(false)]
		public Int64 ArrayID
		{
			get
			{
				Int64 Result;
				Result = GetArrayID();
				return Result;
			}

			set => SetArrayID(value);
		}

		[Browsable(false)]
		public int ArrayDimensions
		{
			get
			{
				int Result;
				Result = FArrayDimensions;
				return Result;
			}

			set => SetArrayDimensions(value);
		}

		/// <summary>
		/// Low bounds are indexed by zero-based dimension and go through the same checks as
		/// GetArrayLowBound and SetArrayLowBound.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("ArrayLowBound")]
		[Browsable(false)]
		public int this[int Dimension]
		{
			get
			{
				int Result;
				Result = GetArrayLowBound(Dimension);
				return Result;
			}

			set => SetArrayLowBound(Dimension, value);
		}

		/// <summary>
		/// High bounds use zero-based Dimension as well.
		/// </summary>
		public int get_ArrayHighBound(int Dimension)
		{
			int Result;
			Result = GetArrayHighBound(Dimension);
			return Result;
		}

		public void set_ArrayHighBound(int Dimension, int Value)
		{
			SetArrayHighBound(Dimension, Value);
		}

		[Browsable(false)]
		public int ArraySize
		{
			get
			{
				int Result;
				Result = GetArraySize();
				return Result;
			}
		}

		[Browsable(false)]
		public bool Cached
		{
			get
			{
				bool Result;
				Result = FCached;
				return Result;
			}

			set => SetCached(value);
		}

		[Browsable(false)]
		public bool IsNull
		{
			get
			{
				bool Result;
				Result = GetIsNull();
				return Result;
			}

			set => SetIsNull(value);
		}

		[Browsable(false)]
		public int CachedDimensions
		{
			get
			{
				int Result;
				Result = GetCachedDimensions();
				return Result;
			}
		}

		public int get_CachedLowBound(int Dimension)
		{
			int Result;
			Result = GetCachedLowBound(Dimension);
			return Result;
		}

		public int get_CachedHighBound(int Dimension)
		{
			int Result;
			Result = GetCachedHighBound(Dimension);
			return Result;
		}

		[Browsable(false)]
		public int CachedSize
		{
			get
			{
				int Result;
				Result = GetCachedSize();
				return Result;
			}
		}

		[Browsable(false)]
		public TFieldType ItemType
		{
			get
			{
				TFieldType Result;
				Result = GetItemType();
				return Result;
			}

			set => SetItemType(value);
		}

		[Browsable(false)]
		public int ItemSize
		{
			get
			{
				int Result;
				Result = GetItemSize();
				return Result;
			}

			set => SetItemSize(value);
		}

		[Browsable(false)]
		public int ItemScale
		{
			get
			{
				int Result;
				Result = GetItemScale();
				return Result;
			}

			set => SetItemScale(value);
		}

		[Browsable(false)]
		[Borland.Vcl.Variant()]
		public object Items
		{
			[return: Borland.Vcl.Variant()]
			get
			{
				object Result;
				Result = GetItems();
				return Result;
			}

			[param: In()]
			[param: Borland.Vcl.Variant()]
			set => SetItems(value);
		}

		/// <summary>
		/// Without caching, only the requested slice is read, converted and freed. With caching,
		/// the whole array is read once if needed and kept. Bounds uses low/high pairs as in
		/// BufToVarArray.
		/// </summary>
		[return: Borland.Vcl.Variant()]
		public object GetItemsSlice(params int[] Bounds)
		{
			object Result;
			if (Bounds != null)
				Bounds = (int[]) Bounds.Clone();
			if (!FCached)
				ReadArraySlice(Bounds);
			else if (FArrayBuffer == IntPtr.Zero)
				ReadArray();
			Result = BufToVarArray(Bounds);
			if (!FCached)
				FreeBuffer();
			return Result;
		}

		/// <summary>
		/// An empty or null variant clears the whole array, not a slice. For an array, the
		/// variant's own bounds become the slice bounds, so a one-dimensional variant over 1..3
		/// gives [1,3]. Any other variant throws.
		/// </summary>
		public void SetItemsSlice([Borland.Vcl.Variant()] [In()] object Values)
		{
			int I;
			int N;
			int[] Bounds;
			if ((Variants.VarIsEmpty(Values)) || (Variants.VarIsNull(Values)))
				ClearArray();
			else if (Variants.VarIsArray(Values))
			{
				// The buffer is sized for the whole array because VarArrayToBuf places items at
				// their whole-array offsets.
				if (!FCached)
					AllocBuffer();
				Bounds = new int[System.Math.Max(Variants.VarArrayDimCount(Values) << 1, 0)];
				{
					I = 0;
					N = ((Bounds.Length - 1 + 1) / 2) - 1;
					if (N >= I)
					{
						N++;
						do
						{
							Bounds[I << 1] = Variants.VarArrayLowBound(Values, I + 1);
							Bounds[(I << 1) + 1] = Variants.VarArrayHighBound(Values, I + 1);
							I++;
						}
						while(I != (N));
					}
				}
				CheckBounds(Bounds);
				VarArrayToBuf(Values);
				// Without caching, the slice is written at once and the buffer freed. With
				// caching, the change is only marked, for a later WriteArray.
				if (!FCached)
				{
					WriteArraySlice(Bounds);
					FreeBuffer();
				}
				else
					FModified = true;
			}
			else
				throw new Exception(IBCConsts.SVarIsNotArray);
		}

		/// <summary>
		/// Without caching, the indices are checked against the FArray* bounds and only that item
		/// is read, at offset 0. With caching, CheckCachedIndices validates them, the whole array
		/// is loaded if needed and the item's own offset is used.
		/// </summary>
		[return: Borland.Vcl.Variant()]
		public object GetItemValue(params int[] Indices)
		{
			object Result;
			int ItemOffset;
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			if (!FCached)
			{
				CheckArrayIndices(Indices);
				ReadArrayItem(Indices);
				ItemOffset = 0;
			}
			else
			{
				CheckCachedIndices(Indices);
				if (FArrayBuffer == IntPtr.Zero)
					ReadArray();
				ItemOffset = GetItemOffset(Indices);
			}

			Result = BufItemToVariant(ItemOffset);
			if (!FCached)
				FreeBuffer();
			return Result;
		}

		/// <summary>
		/// Each typed getter converts only when the item type matches and otherwise returns "" or
		/// 0. Each typed setter silently does nothing when the type differs.
		/// </summary>
		public string GetItemAsString(params int[] Indices)
		{
			string Result;
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			if (FInternalItemType == ItemTypeString)
				Result = Convert.ToString(GetItemValue(Indices));
			else
				Result = "";
			return Result;
		}

		public void SetItemAsString(int[] Indices, string Value)
		{
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			if (FInternalItemType == ItemTypeString)
				SetItemValue(Indices, VariantHelper.op_Implicit(Value));
		}

		public string GetItemAsWideString(params int[] Indices)
		{
			string Result;
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			// Falls back to the plain string accessor when the item type is ItemTypeString.
			if (FInternalItemType == ItemTypeWideString)
				Result = Convert.ToString(GetItemValue(Indices));
			else if (FInternalItemType == ItemTypeString)
				Result = GetItemAsString(Indices);
			else
				Result = "";
			return Result;
		}

		public void SetItemAsWideString(int[] Indices, string Value)
		{
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			if ((FInternalItemType == ItemTypeString) || (FInternalItemType == ItemTypeWideString))
				SetItemValue(Indices, VariantHelper.op_Implicit(Value));
		}

		public int GetItemAsInteger(params int[] Indices)
		{
			int Result;
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			if (FInternalItemType == ItemTypeInteger)
				Result = Convert.ToInt32(GetItemValue(Indices));
			else
				Result = 0;
			return Result;
		}

		public void SetItemAsInteger(int[] Indices, int Value)
		{
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			if (FInternalItemType == ItemTypeInteger)
				SetItemValue(Indices, VariantHelper.op_Implicit(Value));
		}

		public short GetItemAsSmallInt(params int[] Indices)
		{
			short Result;
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			if (FInternalItemType == ItemTypeSmallInt)
				Result = Convert.ToInt16(GetItemValue(Indices));
			else
				Result = 0;
			return Result;
		}

		public void SetItemAsSmallInt(int[] Indices, short Value)
		{
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			if (FInternalItemType == ItemTypeSmallInt)
				SetItemValue(Indices, VariantHelper.op_Implicit(Value));
		}

		public double GetItemAsFloat(params int[] Indices)
		{
			double Result;
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			if (FInternalItemType == ItemTypeFloat)
				Result = Convert.ToDouble(GetItemValue(Indices));
			else
				Result = 0;
			return Result;
		}

		public void SetItemAsFloat(int[] Indices, double Value)
		{
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			if (FInternalItemType == ItemTypeFloat)
				SetItemValue(Indices, VariantHelper.op_Implicit(Value));
		}

		public TDateTime GetItemAsDateTime(params int[] Indices)
		{
			TDateTime Result;
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			// The range covers the date, time and date-time codes, 6 through 8.
			if ((FInternalItemType >= ItemTypeDate) && (FInternalItemType <= ItemTypeDateTime))
				Result = Convert.ToDateTime(GetItemValue(Indices));
			else
				Result = 0;
			return Result;
		}

		public void SetItemAsDateTime(int[] Indices, TDateTime Value)
		{
			if (Indices != null)
				Indices = (int[]) Indices.Clone();
			if ((FInternalItemType >= ItemTypeDate) && (FInternalItemType <= ItemTypeDateTime))
				SetItemValue(Indices, VariantHelper.op_Implicit(Value));
		}

		[Browsable(false)]
		public string AsString
		{
			get
			{
				string Result;
				Result = GetAsString();
				return Result;
			}

			set => SetAsString(value);
		}


		/// <summary>
		/// Odometer step with the last dimension fastest: a dimension at its high bound wraps to
		/// its low bound and carries to the left. For [1..2]×[0..1], (1,1) becomes (2,0); after the
		/// last element every index wraps back to its low bound.
		/// </summary>
		private static void Next([In()] ref object Result, int[] Indices)
		{
			int I;
			I = Variants.VarArrayDimCount(Result) - 1;
			if (I >= 0)
			{
				do
				{
					if (Indices[I] == Variants.VarArrayHighBound(Result, I + 1))
						Indices[I] = Variants.VarArrayLowBound(Result, I + 1);
					else
					{
						Indices[I]++;
						break;
					}

					I--;
				}
				while(I != (-1));
			}

		}

		/// <summary>
		/// Same step as the overload above, taking the variant by value for VarArrayToBuf.
		/// </summary>
		private static void Next([Borland.Vcl.Variant()] [In()] object Values, int[] Indices)
		{
			int I;
			I = Variants.VarArrayDimCount(Values) - 1;
			if (I >= 0)
			{
				do
				{
					if (Indices[I] == Variants.VarArrayHighBound(Values, I + 1))
						Indices[I] = Variants.VarArrayLowBound(Values, I + 1);
					else
					{
						Indices[I]++;
						break;
					}

					I--;
				}
				while(I != (-1));
			}

		}

		/// <summary>
		/// Same step, while also building text. Each dimension that wraps appends ")". If the
		/// dimension to its left can still advance, ", " follows and the closed parentheses are
		/// reopened unless this is the last item. A plain step in the innermost dimension appends
		/// "; ". For a 2×2 array at (0,1) the text gains "), (".
		/// </summary>
		private static void Next([Borland.Vcl.Variant()] [In()] object Values, int CurrentItem, int ItemCount, int[] Indices, ref string Result)
		{
			int I;
			int J;
			int C;
			C = 0;
			I = Variants.VarArrayDimCount(Values) - 1;
			if (I >= 0)
			{
				do
				{
					if (Indices[I] == Variants.VarArrayHighBound(Values, I + 1))
					{
						Indices[I] = Variants.VarArrayLowBound(Values, I + 1);
						Result = Result + ")";
						C++;
						if ((I > 0) && (Indices[I - 1] < Variants.VarArrayHighBound(Values, I)))
						{
							Result = Result + ", ";
							if (CurrentItem < ItemCount - 1)
							{
								for (J = 0; J < C; J++)
									Result = Result + "(";
								C = 0;
							}
						}
					}
					else
					{
						Indices[I]++;
						if (I == (Variants.VarArrayDimCount(Values)) - 1)
							Result = Result + "; ";
						break;
					}

					I--;
				}
				while(I != (-1));
			}

		}

		/// <summary>
		/// RunClassConstructor makes sure the IBCArray unit's static initializer has run before any
		/// member of this type is used.
		/// </summary>
		static TIBCArray()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Units.IBCArray).TypeHandle);
		}
	}
}
