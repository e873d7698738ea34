// The SSH2 data writer and reader (RFC 4251 section 5 encodings: byte, boolean, uint32, string, mpint) that the
// packet, key-exchange, channel and key code build and parse messages with; the part declares neither.
// Written from their callers.
using System;
using System.Text;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
	/// <summary>A growing buffer written at its end and read from Position.</summary>
	[TUnitName("JallaRel.SecureBridge.ScSSH2DataHandler")]
	public partial class TSSH2DataStream : IDisposable
	{
		internal byte[] FData = new byte[256];
		internal int FLength;
		internal int FPosition;

		public TSSH2DataStream()
		{
		}

		/// <summary>The buffer itself; only its first DataLength bytes are written.</summary>
		public byte[] Data { get { return FData; } }
		public int DataLength { get { return FLength; } }
		public int Length { get { return FLength; } }
		public long Size { get { return FLength; } }
		public int Position { get { return FPosition; } set { FPosition = value; } }
		public int Rest { get { return FLength - FPosition; } }

		internal void Grow(int Count)
		{
			if (FLength + Count > FData.Length)
				Array.Resize(ref FData, Math.Max(FData.Length * 2, FLength + Count));
		}

		public void Write(byte[] Buffer, int Offset, int Count)
		{
			Grow(Count);
			System.Buffer.BlockCopy(Buffer, Offset, FData, FLength, Count);
			FLength += Count;
		}

		/// <summary>Raw bytes, with no length before them.</summary>
		public void Write(byte[] Buffer)
		{
			if (Buffer != null)
				Write(Buffer, 0, Buffer.Length);
		}

		public void WriteBuffer(byte[] Buffer, int Count)
		{
			Write(Buffer, 0, Count);
		}

		public void Write(byte Value)
		{
			Grow(1);
			FData[FLength++] = Value;
		}

		public void WritePacketType(byte Value)
		{
			Write(Value);
		}

		public void Write(bool Value)
		{
			Write((byte)(Value ? 1 : 0));
		}

		public void Write16(ushort Value)
		{
			Write((byte)(Value >> 8));
			Write((byte)Value);
		}

		/// <summary>uint32, most significant byte first.</summary>
		public void Write(int Value)
		{
			Write((byte)(Value >> 24));
			Write((byte)(Value >> 16));
			Write((byte)(Value >> 8));
			Write((byte)Value);
		}

		/// <summary>An SSH string: its length as uint32, then its ASCII bytes.</summary>
		public void Write(string Value)
		{
			WriteAsString(Encoding.ASCII.GetBytes(Value ?? ""));
		}

		public void WriteAsString(byte[] Value)
		{
			WriteAsString(Value, 0, Value != null ? Value.Length : 0);
		}

		public void WriteAsString(byte[] Value, int Offset, int Count)
		{
			Write(Count);
			if (Count > 0)
				Write(Value, Offset, Count);
		}

		/// <summary>An mpint from unsigned big-endian bytes: leading zeros dropped, a zero byte put before a set high bit.</summary>
		public void WriteAsBigInteger(byte[] Value)
		{
			int start = 0;
			while (Value != null && start < Value.Length && Value[start] == 0)
				start++;
			int count = Value == null ? 0 : Value.Length - start;
			bool pad = count > 0 && (Value[start] & 0x80) != 0;
			Write(count + (pad ? 1 : 0));
			if (pad)
				Write((byte)0);
			if (count > 0)
				Write(Value, start, count);
		}

		public void Append(string Value)
		{
			Write(Encoding.ASCII.GetBytes(Value ?? ""));
		}

		public byte[] ToByteArray()
		{
			byte[] result = new byte[FLength];
			System.Buffer.BlockCopy(FData, 0, result, 0, FLength);
			return result;
		}

		public override string ToString()
		{
			return Encoding.ASCII.GetString(FData, 0, FLength);
		}

		public void Clear()
		{
			FLength = 0;
			FPosition = 0;
		}

		internal void Need(int Count)
		{
			if (Count < 0 || FPosition + Count > FLength)
				throw new EScError(JallaRel.SecureBridge.Units.ScConsts.SWrongDataFormat);
		}

		public byte[] Read(int Count)
		{
			Need(Count);
			byte[] result = new byte[Count];
			System.Buffer.BlockCopy(FData, FPosition, result, 0, Count);
			FPosition += Count;
			return result;
		}

		public byte ReadByte()
		{
			Need(1);
			return FData[FPosition++];
		}

		public bool ReadBool()
		{
			return ReadByte() != 0;
		}

		public int ReadInt32()
		{
			Need(4);
			int result = (FData[FPosition] << 24) | (FData[FPosition + 1] << 16) | (FData[FPosition + 2] << 8) | FData[FPosition + 3];
			FPosition += 4;
			return result;
		}

		public byte[] ReadString()
		{
			return Read(ReadInt32());
		}

		public void Dispose()
		{
			FData = null;
		}

		public void Free()
		{
			Dispose();
		}
	}

	/// <summary>Reads an SSH2 message from a byte array.</summary>
	[TUnitName("JallaRel.SecureBridge.ScSSH2DataHandler")]
	public partial class TSSH2DataReader : TSSH2DataStream
	{
		public TSSH2DataReader(byte[] Image)
		{
			FImage = Image ?? new byte[0];
			FData = FImage;
			FLength = FImage.Length;
		}

		internal byte[] FImage;

		public byte[] Image { get { return FImage; } }
		public int Offset { get { return FPosition; } }

		public int ReadPacketType()
		{
			return ReadByte();
		}

		public byte PeekByte()
		{
			Need(1);
			return FData[FPosition];
		}

		/// <summary>uint16, most significant byte first.</summary>
		public ushort ReadInt16()
		{
			Need(2);
			ushort result = (ushort)((FData[FPosition] << 8) | FData[FPosition + 1]);
			FPosition += 2;
			return result;
		}

		/// <summary>An mpint as unsigned big-endian bytes, without the zero byte put before a set high bit.</summary>
		public byte[] ReadAsBigInteger()
		{
			byte[] result = ReadString();
			if (result.Length > 1 && result[0] == 0)
			{
				byte[] trimmed = new byte[result.Length - 1];
				System.Buffer.BlockCopy(result, 1, trimmed, 0, trimmed.Length);
				result = trimmed;
			}
			return result;
		}

		public void Reset()
		{
			FPosition = 0;
		}
	}
}
