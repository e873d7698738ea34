/*
 * A PacketStream that sets aey to 64 when it is built and sets PacketLength to 10 before each base
 * FlushHandshake.
 */
namespace JallaRel.Oracle
{
    internal class BatchPacketWriter : PacketStream
    {
        public BatchPacketWriter(ConnectionSettings native_stream) : base(native_stream)
        {
            aey = 64;
        }

        public override void FlushHandshake()
        {
            PacketLength = 10;

            base.FlushHandshake();
        }
    }
}
