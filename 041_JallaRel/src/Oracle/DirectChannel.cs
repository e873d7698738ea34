using System;
using System.IO;

// The TNS channel the packet classes are written against and that stands nowhere in the tree: the
// connection's shared packet buffer over the server's stream. PacketWriter2 and TnsDescriptor call it
// ConnectionSettings (buffer agf, bytes read agg, h() before a send, a() to send); Packet and
// ConnectPacket call it OracleSocket (Prepare, Write, ResultLength).
namespace JallaRel.Oracle
{
	internal class ConnectionSettings
	{
		public const int PacketSize = 8208;

		/// <summary>The shared packet buffer: packets are built and read in it.</summary>
		public byte[] agf = new byte[PacketSize];
		/// <summary>The length of the packet last read into agf.</summary>
		public int agg;
		protected Stream stream;

		public ConnectionSettings(Stream stream)
		{
			this.stream = stream;
		}

		/// <summary>Readies the channel for a packet to be sent: the last packet read is dropped.</summary>
		public void h()
		{
			agg = 0;
		}

		/// <summary>Sends the first length bytes of buffer.</summary>
		public void a(byte[] buffer, int length)
		{
			stream.Write(buffer, 0, length);
			stream.Flush();
		}

		/// <summary>
		/// Reads one packet into agf: the 8-byte header, whose first two bytes give the packet's
		/// length big-endian, then the rest. Returns the packet type (header byte 4).
		/// </summary>
		public int ReadPacket()
		{
			ReadFully(0, 8);
			int length = (agf[0] << 8) | agf[1];
			if (length < 8 || length > agf.Length)
				throw new IOException("Invalid TNS packet length " + length);
			ReadFully(8, length - 8);
			agg = length;
			return agf[4];
		}

		private void ReadFully(int offset, int count)
		{
			while (count > 0)
			{
				int n = stream.Read(agf, offset, count);
				if (n <= 0)
					throw new EndOfStreamException();
				offset += n;
				count -= n;
			}
		}
	}

	internal class OracleSocket : ConnectionSettings
	{
		public OracleSocket(Stream stream) : base(stream)
		{
		}

		public void Prepare()
		{
			h();
		}

		public void Write(byte[] buffer, int length)
		{
			a(buffer, length);
		}

		public int ResultLength
		{
			get { return agg; }
			set { agg = value; }
		}
	}

	internal partial class Packet
	{
		public Packet(OracleSocket connection)
		{
			this.connection = connection;
			buffer = connection.agf;
		}
	}
}
