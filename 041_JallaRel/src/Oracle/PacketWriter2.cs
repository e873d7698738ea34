/*
 * Writes a packet header into the channel's shared buffer and sends the packet. FlushPacket stamps
 * the length and flags, sends PacketLength bytes, then zeroes the length; Reset zeroes the
 * channel's agg and the local counters.
 */
using System;

namespace JallaRel.Oracle
{
    internal class PacketWriter2
    {
        protected byte DataFlags;
        protected byte[] Buffer;
        protected int PacketLength;
        protected int capacity;
        protected ConnectionSettings Channel;

        internal PacketWriter2(ConnectionSettings channel)
        {
            Channel = channel; 
            Buffer = channel.agf;
        }

        public virtual void FlushPacket()
        {
            Channel.h();

            // The length is big-endian in bytes 0 and 1, so 300 gives 0x01, 0x2C; bytes 2 and 3
            // are left untouched.
            Buffer[0] = (byte)(PacketLength >> 8);
            Buffer[1] = (byte)(PacketLength & 0xff);

            Buffer[4] = DataFlags;

            Buffer[5] = 0;
            Buffer[6] = 0;
            Buffer[7] = 0;

            Channel.a(Buffer, PacketLength);

            PacketLength = 0;
        }

        public virtual void ReadHeader() 
        {
            DataFlags = Buffer[4];
        }

        public virtual void Reset()
        {
            Channel.agg = 0;
            PacketLength = 0;
            capacity = 0;
        }
    }
}
