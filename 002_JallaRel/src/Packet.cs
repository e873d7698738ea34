/*
 * Builds, serializes and parses packets made of a 4-byte big-endian length, a padding-length byte,
 * the payload, random padding and an optional trailing MAC. To send, CreateWithPadding builds the
 * packet, ComputeMac (called first) stores a MAC over the sequence number and the plaintext, and
 * Encrypt encrypts the framed bytes and appends that MAC unencrypted. To receive, ParsePlain reads
 * an unencrypted body, and ParseEncrypted finishes decrypting a packet and checks its MAC.
 */
using System;
using System.Security.Cryptography;

internal class Packet
{
	public const int MaxPacketSize = 0x80000; // 512K

	public byte[] Contents { get { return this.contents; } }
	/// <summary>
	/// Value of the length field: the padding-length byte plus contents plus padding, not counting
	/// the length field itself or the MAC.
	/// </summary>
	int hdrLen;
	byte[] contents;
	byte[] padding;
	/// <summary>
	/// Null until ComputeMac or ParseEncrypted sets it; while null, Encrypt and WriteTo add no MAC
	/// bytes.
	/// </summary>
	byte[] macBuf;

	public void ComputeMac(IByteTransform mac, int sequence)
	{
		// The sequence number takes 4 bytes, then the framed packet takes 4 + hdrLen bytes.
		// ParseEncrypted builds the same layout before computing its MAC.
		byte[] buf = new byte[8 + this.hdrLen];
		BigEndian.WriteInt32(buf, 0, sequence);
		this.WriteTo(buf, 4, false);
		this.macBuf = mac.Transform(buf);
	}

	public void Encrypt(PacketSink sink, ICryptoTransform encryptor)
	{
		int hdrLen = 4 + this.hdrLen;
		byte[] buf = new byte[hdrLen + (this.macBuf == null ? 0 : this.macBuf.Length)];
		this.WriteTo(buf, 0, false);
		if (encryptor != null)
			encryptor.TransformBlock(buf, 0, hdrLen, buf, 0);
		if (this.macBuf != null)
			Buffer.BlockCopy(this.macBuf, 0, buf, hdrLen, this.macBuf.Length);

		sink.Write(buf, 0, buf.Length);
		sink.Flush();
	}

	public void WriteTo(byte[] buf, int offset, bool final)
	{
		BigEndian.WriteInt32(buf, offset, this.hdrLen);
		buf[offset + 4] = (byte)this.padding.Length;
		Buffer.BlockCopy(this.contents, 0, buf, offset + 5, this.contents.Length);
		Buffer.BlockCopy(this.padding, 0, buf, offset + 5 + this.contents.Length, this.padding.Length);
		if (final && this.macBuf != null)
			Buffer.BlockCopy(this.macBuf, 0, buf, offset + 5 + this.contents.Length + this.padding.Length, this.macBuf.Length);
	}

	public static Packet CreateWithPadding(byte[] data, int blockSize, Random random)
	{
		Packet packet = new Packet();
		// With block size 8 and 5 data bytes, this gives 6 padding bytes, and 4+1+5+6 = 16. With
		// block size 16 and 15 data bytes, it gives -4, which the loop raises to 12, for a total
		// of 32.
		int padLen = 11 - (data.Length % blockSize);
		while (padLen < 4)
			padLen += blockSize;
		packet.padding = new byte[padLen];
		random.NextBytes(packet.padding);
		packet.contents = data;
		packet.hdrLen = 1 + data.Length + packet.padding.Length;
		return packet;
	}

	public static Packet ParsePlain(byte[] data, int offset, int packetLength)
	{
		Packet packet = new Packet();
		packet.hdrLen = packetLength;
		if (packet.hdrLen <= 0 || packet.hdrLen >= MaxPacketSize)
			throw new PacketException(string.Format("packet size {0} is invalid", packet.hdrLen));
		// offset starts at the padding-length byte; the padding bytes themselves are never read.
		byte padLen = data[offset++];
		if (padLen < 4 || padLen > packet.hdrLen - 1)
			throw new PacketException(string.Format("padding length {0} is invalid", padLen));
		if (data.Length - offset < packet.hdrLen - 1 - padLen)
			throw new PacketException(string.Format("packet size {0} is invalid", packet.hdrLen));
		packet.contents = new byte[packet.hdrLen - 1 - padLen];
		Buffer.BlockCopy(data, offset, packet.contents, 0, packet.contents.Length);
		return packet;
	}

	public static Packet ParseEncrypted(byte[] data, byte[] zdata, int zoffset, ICryptoTransform decryptor, int sequence, IByteTransform mac)
	{
		Packet packet = new Packet();
		packet.hdrLen = BigEndian.ReadInt32(data, 0);
		if (packet.hdrLen <= 0 || packet.hdrLen >= MaxPacketSize)
			throw new PacketException(string.Format("packet size {0} is invalid", packet.hdrLen));

		PacketBuffer zbuf = new PacketBuffer();
		zbuf.WriteInt32(sequence);
		((IPacketBuffer)zbuf).WriteBytes(data);
		byte[] xbuf;
		// The first block was already decrypted into data and covered OutputBlockSize-4 bytes
		// after the length field. With block size 16 and hdrLen 28, the remaining 16 bytes are
		// decrypted from zdata, and zoffset then points at the received MAC.
		if (packet.hdrLen > (decryptor.OutputBlockSize - 4))
		{
			xbuf = new byte[packet.hdrLen - (decryptor.OutputBlockSize - 4)];
			decryptor.TransformBlock(zdata, zoffset, xbuf.Length, xbuf, 0);
			zoffset += xbuf.Length;
			((IPacketBuffer)zbuf).WriteBytes(xbuf);
		}

		byte[] buf = zbuf.ReadBytes();
		if (buf.Length < 9)
			throw new PacketException(string.Format("packet size {0} is invalid", packet.hdrLen));
		// buf begins with the sequence number and the length field, 4 bytes each, so index 8 is
		// the padding-length byte.
		int padLen = buf[8];
		if (padLen < 4 || padLen > buf.Length - 9)
			throw new PacketException("padding length is invalid");
		if (mac != null)
		{
			packet.macBuf = mac.Transform(buf);
			if (MacVerifier.Compare(packet.macBuf, 0, zdata, zoffset, mac.MacLength()) != 0)
				throw new PacketException("MAC Error");
		}
		byte[] contents = new byte[buf.Length - 9 - padLen];
		Buffer.BlockCopy(buf, 9, contents, 0, contents.Length);
		packet.contents = contents;

		return packet;
	}
}
