using System;
using System.Runtime.InteropServices;
using System.Text;
using Borland.Vcl;
using Borland.Vcl.Units;
using Math = System.Math;
using JallaRel.Dac.Units;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac
{
	/// <summary>
	/// The array's item buffer: its size and bounds, reading and writing slices (a slice read without the cache fills a buffer
	/// of the slice alone), the items' offsets (the last dimension fastest) and the conversion of one item between its
	/// native form (by the descriptor's BLR type, scale and length) and a variant.
	/// </summary>
	public partial class TIBCArray
	{
		/// <summary>The buffer a slice was read into, when the cache holds only that slice.</summary>
		IntPtr FSliceBuffer;

		/// <summary>An array over the handles for the column a field reads: its origin "TABLE.COLUMN", else its name alone.</summary>
		public TIBCArray(IntPtr DbHandle, IntPtr TrHandle, TField Field)
			: this(DbHandle, TrHandle, Field.Origin.Contains(".") ? Field.Origin.Substring(0, Field.Origin.LastIndexOf('.')) : Field.Origin,
				Field.Origin.Contains(".") ? Field.Origin.Substring(Field.Origin.LastIndexOf('.') + 1) : Field.FieldName)
		{
		}

		internal int GetCachedSize()
		{
			int n = 1;
			for (int i = 0; i < FArrayDimensions; i++)
				n *= FArrayHighBounds[i] - FArrayLowBounds[i] + 1;
			return n * GetItemSize();
		}

		internal int GetArraySize()
		{
			int n = 1;
			for (int i = 0; i < FDescAccessor.Dimensions; i++)
				n *= FDescAccessor.GetHighBound(i) - FDescAccessor.GetLowBound(i) + 1;
			return n * GetItemSize();
		}

		internal int GetCachedHighBound(int Dimension) => FArrayHighBounds[Dimension];

		/// <summary>Moves a dimension's high bound; the cached items keep their place (exact when the first dimension grows).</summary>
		internal void SetArrayHighBound(int Dimension, int Value)
		{
			IntPtr old = FArrayBuffer;
			int oldSize = old == IntPtr.Zero ? 0 : GetCachedSize();
			FDescAccessor.SetHighBound(Dimension, (short)Value);
			FArrayHighBounds[Dimension] = Value;
			if (old == IntPtr.Zero)
				return;
			FArrayBuffer = IntPtr.Zero;
			AllocBuffer();
			MemUtils.CopyBuffer(old, FArrayBuffer, (uint)Math.Min(oldSize, GetCachedSize()));
			Marshal.FreeHGlobal(old);
		}

		/// <summary>Bounds holds a low and a high bound per dimension, each pair inside the array's bounds.</summary>
		internal void CheckBounds(params int[] Bounds)
		{
			if (Bounds == null || Bounds.Length != FArrayDimensions * 2)
				throw new Exception(IBCConsts.SArrayDimensionError);
			for (int i = 0; i < FArrayDimensions; i++)
			{
				if (Bounds[2 * i] < FArrayLowBounds[i] || Bounds[2 * i] > FArrayHighBounds[i])
					throw new Exception(SysUtils.Format(IBCConsts.SArrayIndexError, new object[] { Bounds[2 * i] }));
				if (Bounds[2 * i + 1] < Bounds[2 * i] || Bounds[2 * i + 1] > FArrayHighBounds[i])
					throw new Exception(SysUtils.Format(IBCConsts.SArrayIndexError, new object[] { Bounds[2 * i + 1] }));
			}
		}

		internal void CheckCachedIndices(params int[] Indices) => CheckArrayIndices(Indices);

		/// <summary>Steps the indices to the next item, the last dimension fastest, wrapping to the low bounds after the last.</summary>
		internal void NextIndices(int[] Indices)
		{
			for (int i = Indices.Length - 1; i >= 0; i--)
			{
				if (Indices[i] < FArrayHighBounds[i])
				{
					Indices[i]++;
					return;
				}
				Indices[i] = FArrayLowBounds[i];
			}
		}

		/// <summary>The item number of Indices counted over the dimensions up to Dimension; Mult is the size of the dimensions after it.</summary>
		internal int Offset(int[] Indices, int Dimension, int Mult)
		{
			int result = (Indices[Dimension] - FArrayLowBounds[Dimension]) * Mult;
			return Dimension == 0 ? result : result + Offset(Indices, Dimension - 1, Mult * (FArrayHighBounds[Dimension] - FArrayLowBounds[Dimension] + 1));
		}

		int[] WholeBounds()
		{
			var bounds = new int[FArrayDimensions * 2];
			for (int i = 0; i < FArrayDimensions; i++)
			{
				bounds[2 * i] = FArrayLowBounds[i];
				bounds[2 * i + 1] = FArrayHighBounds[i];
			}
			return bounds;
		}

		/// <summary>Runs Action with the descriptor's bounds set to Bounds, then puts the array's bounds back.</summary>
		void WithSliceBounds(int[] Bounds, Action Action)
		{
			for (int i = 0; i < FArrayDimensions; i++)
			{
				FDescAccessor.SetLowBound(i, (short)Bounds[2 * i]);
				FDescAccessor.SetHighBound(i, (short)Bounds[2 * i + 1]);
			}
			try
			{
				Action();
			}
			finally
			{
				for (int i = 0; i < FArrayDimensions; i++)
				{
					FDescAccessor.SetLowBound(i, (short)FArrayLowBounds[i]);
					FDescAccessor.SetHighBound(i, (short)FArrayHighBounds[i]);
				}
			}
		}

		/// <summary>Reads the items within Bounds: the whole array into the cache when cached, else the slice alone.</summary>
		internal void ReadArraySlice(params int[] Bounds)
		{
			if (FCached)
			{
				ReadArray();
				return;
			}
			CheckBounds(Bounds);
			int size = GetItemCount(Bounds) * GetItemSize();
			FreeBuffer();
			FArrayBuffer = FSliceBuffer = Marshal.AllocHGlobal(size);
			MemUtils.FillChar(FArrayBuffer, size, (byte)0);
			IntPtr pSize = Marshal.AllocHGlobal(4);
			try
			{
				Marshal.WriteInt32(pSize, size);
				WithSliceBounds(Bounds, () => Check(IBCCall.isc_array_get_slice(FStatusVector, FDbHandle, FTrHandle, FArrayID, FArrayDesc, FArrayBuffer, pSize)));
			}
			finally
			{
				Marshal.FreeHGlobal(pSize);
			}
		}

		/// <summary>Writes the items within Bounds, from the slice buffer or from their place in the whole array's buffer.</summary>
		internal void WriteArraySlice(params int[] Bounds)
		{
			int[] lows = new int[FArrayDimensions];
			for (int i = 0; i < FArrayDimensions; i++)
				lows[i] = Bounds[2 * i];
			int offset = FArrayBuffer == FSliceBuffer ? 0 : GetItemOffset(lows);
			WithSliceBounds(Bounds, () => PutArray(offset, GetItemCount(Bounds) * GetItemSize()));
		}

		[return: Variant]
		internal object GetItems() => GetItemsSlice(WholeBounds());

		internal void SetItems([Variant] object Value) => SetItemsSlice(Value);

		/// <summary>Sets one item: in the cache when cached (marking the array modified), else straight on the server.</summary>
		internal void SetItemValue(int[] Indices, [Variant] object Value)
		{
			CheckArrayIndices(Indices);
			if (FCached)
			{
				if (FArrayBuffer == IntPtr.Zero)
					ReadArray();
				VariantToBufItem(Value, GetItemOffset(Indices));
				FModified = true;
				return;
			}
			var bounds = new int[Indices.Length * 2];
			for (int i = 0; i < Indices.Length; i++)
				bounds[2 * i] = bounds[2 * i + 1] = Indices[i];
			FreeBuffer();
			FArrayBuffer = FSliceBuffer = Marshal.AllocHGlobal(GetItemSize());
			MemUtils.FillChar(FArrayBuffer, GetItemSize(), (byte)0);
			try
			{
				VariantToBufItem(Value, 0);
				WriteArraySlice(bounds);
			}
			finally
			{
				FreeBuffer();
			}
		}

		/// <summary>The items as text: "(" per dimension, items separated by "; ", groups by ", " (see Next).</summary>
		internal string GetAsString()
		{
			object v = GetItems();
			if (!Variants.VarIsArray(v))
				return "";
			int dims = Variants.VarArrayDimCount(v), count = 1;
			var indices = new int[dims];
			for (int i = 0; i < dims; i++)
			{
				indices[i] = Variants.VarArrayLowBound(v, i + 1);
				count *= Variants.VarArrayHighBound(v, i + 1) - indices[i] + 1;
			}
			string result = new string('(', dims);
			for (int n = 0; n < count; n++)
			{
				result += Convert.ToString(Variants.VarArrayGet(v, indices));
				Next(v, n, count, indices, ref result);
			}
			return result;
		}

		static readonly DateTime IBBaseDate = new DateTime(1858, 11, 17);

		decimal ScaleFactor => (decimal)Math.Pow(10, FDescAccessor.Scale);

		/// <summary>The item at Offset of the buffer as a variant.</summary>
		[return: Variant]
		internal object BufItemToVariant(int Offset)
		{
			IntPtr p = FArrayBuffer + Offset;
			int len = FDescAccessor.Length;
			switch (FDescAccessor.DataType)
			{
				case IBCCall.blr_short: return FDescAccessor.Scale == 0 ? (object)Marshal.ReadInt16(p) : Marshal.ReadInt16(p) / ScaleFactor;
				case IBCCall.blr_long: return FDescAccessor.Scale == 0 ? (object)Marshal.ReadInt32(p) : Marshal.ReadInt32(p) / ScaleFactor;
				case 16: return FDescAccessor.Scale == 0 ? (object)Marshal.ReadInt64(p) : Marshal.ReadInt64(p) / ScaleFactor;
				case 17: return Marshal.ReadByte(p) != 0;
				case IBCCall.blr_float: return (double)BitConverter.ToSingle(BitConverter.GetBytes(Marshal.ReadInt32(p)), 0);
				case IBCCall.blr_double: case IBCCall.blr_d_float: return BitConverter.Int64BitsToDouble(Marshal.ReadInt64(p));
				case IBCCall.blr_sql_date: return IBBaseDate.AddDays(Marshal.ReadInt32(p));
				case IBCCall.blr_sql_time: return new DateTime(1899, 12, 30).AddTicks((uint)Marshal.ReadInt32(p) * 1000L);
				case IBCCall.blr_timestamp: return IBBaseDate.AddDays(Marshal.ReadInt32(p)).AddTicks((uint)Marshal.ReadInt32(p, 4) * 1000L);
				case IBCCall.blr_varying: case IBCCall.blr_varying2:
					return AnsiString(p + 2, Math.Min((ushort)Marshal.ReadInt16(p), len));
				default:
					string s = AnsiString(p, len);
					int z = s.IndexOf('\0');
					return z >= 0 ? s.Substring(0, z) : s;
			}
		}

		static string AnsiString(IntPtr p, int Length)
		{
			var b = new byte[Length];
			Marshal.Copy(p, b, 0, Length);
			return Encoding.Default.GetString(b);
		}

		/// <summary>Stores Value as the item at Offset of the buffer (null leaves the item zero).</summary>
		internal void VariantToBufItem([Variant] object Value, int Offset)
		{
			IntPtr p = FArrayBuffer + Offset;
			int len = FDescAccessor.Length;
			MemUtils.FillChar(p, GetItemSize(), (byte)0);
			if (Value == null || Value is DBNull)
				return;
			switch (FDescAccessor.DataType)
			{
				case IBCCall.blr_short: Marshal.WriteInt16(p, (short)Math.Round(Convert.ToDecimal(Value) * ScaleFactor)); break;
				case IBCCall.blr_long: Marshal.WriteInt32(p, (int)Math.Round(Convert.ToDecimal(Value) * ScaleFactor)); break;
				case 16: Marshal.WriteInt64(p, (long)Math.Round(Convert.ToDecimal(Value) * ScaleFactor)); break;
				case 17: Marshal.WriteByte(p, (byte)(Convert.ToBoolean(Value) ? 1 : 0)); break;
				case IBCCall.blr_float: Marshal.WriteInt32(p, BitConverter.ToInt32(BitConverter.GetBytes(Convert.ToSingle(Value)), 0)); break;
				case IBCCall.blr_double: case IBCCall.blr_d_float: Marshal.WriteInt64(p, BitConverter.DoubleToInt64Bits(Convert.ToDouble(Value))); break;
				case IBCCall.blr_sql_date: Marshal.WriteInt32(p, (int)(Convert.ToDateTime(Value).Date - IBBaseDate).TotalDays); break;
				case IBCCall.blr_sql_time: Marshal.WriteInt32(p, (int)(Convert.ToDateTime(Value).TimeOfDay.Ticks / 1000)); break;
				case IBCCall.blr_timestamp:
					DateTime d = Convert.ToDateTime(Value);
					Marshal.WriteInt32(p, (int)(d.Date - IBBaseDate).TotalDays);
					Marshal.WriteInt32(p, 4, (int)(d.TimeOfDay.Ticks / 1000));
					break;
				case IBCCall.blr_varying: case IBCCall.blr_varying2:
					byte[] v = Encoding.Default.GetBytes(Convert.ToString(Value));
					int n = Math.Min(v.Length, len);
					Marshal.WriteInt16(p, (short)n);
					Marshal.Copy(v, 0, p + 2, n);
					break;
				default:
					byte[] t = Encoding.Default.GetBytes(Convert.ToString(Value));
					Marshal.Copy(t, 0, p, Math.Min(t.Length, len));
					break;
			}
		}
	}
}
