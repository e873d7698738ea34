/*
 * Builds and parses a handshake message with message code 1. Writing sends the base message code
 * followed by two fixed byte sequences. Reading checks the code, keeps a version byte and a flags
 * value, and skips other input. When the version is 5 or more, it also takes a service flags value
 * from a length-prefixed block. The getters return these values once ReadMessageCode has run.
 */
namespace JallaRel.Oracle
{
    internal class TtcHandshake : MessageBase
    {
        private byte protocolVersion;
        private ushort negotiatedFlags;
        private ushort serviceFlags;

        public TtcHandshake(ConnectionSettings A_0)
            : base(A_0)
        {
            // ReadMessageCode expects this same code back and calls ProtocolError.b(1) on any
            // other.
            base.messageCode = 1;
        }

        public override void WriteMessageCode()
        {

            base.WriteMessageCode();
            // Both arrays go out after the base code, in this order.
            byte[] buffer1 = new byte[] { 6, 5, 4, 3, 2, 1, 0 };
            byte[] buffer2 = new byte[] { 
                0x4e, 0x45, 0x54, 0x5f, 0x54, 0x54, 0x43, 0x2d, 0x38, 0x2e, 0x31, 0x2e, 
                0x30, 0
             };

            output.c(buffer1);
            output.c(buffer2);
        }

        public override void ReadMessageCode()
        {
            base.ReadMessageCode();
            if (base.messageCode != 1)
            {
                ProtocolError.b(1);
            }
            this.protocolVersion = (byte)base.input.f();
            base.input.f();
            base.input.c(50);
            this.negotiatedFlags = base.input.l();
            base.input.a();
            ushort count = base.input.l();
            // The argument is count * 5; for example, a count of 3 gives 15.
            if (count > 0)
            {
                base.input.a(count * 5);
            }
            if (this.protocolVersion >= 5)
            {
                // Element 1 of session.m() is saved, set to 0 only while the length is read, then
                // restored.
                byte num2 = base.session.m()[1];
                base.session.m()[1] = 0;
                ushort length = base.input.l();
                base.session.m()[1] = num2;
                byte[] buffer2 = base.input.b((int)length);
                // The sum is an int, so the bytes cannot overflow. For example, buffer2[5]=2 and
                // buffer2[6]=3 give index 14, and serviceFlags becomes buffer2[14]<<8 |
                // buffer2[15].
                int index = (((buffer2[5] + buffer2[6]) + 9));
                this.serviceFlags = (ushort)((buffer2[index++] << 8) | buffer2[index]);
                if (this.protocolVersion >= 6)
                {
                    ushort num5 = base.input.a();
                    // When num5 is 0, num5 - 1 is -1 as an int, so the loop is skipped.
                    for (int i = 0; i <= (num5 - 1); i++)
                    {
                        base.input.a();
                    }
                    num5 = base.input.a();
                    for (int j = 0; j <= (num5 - 1); j++)
                    {
                        base.input.a();
                    }
                }
            }
        }

        /// <summary>
        /// All three getters return 0 until ReadMessageCode sets the fields.
        /// </summary>
        public byte GetProtocolVersion()
        {
            return this.protocolVersion;
        }

        public ushort GetNegotiatedFlags()
        {
            return this.negotiatedFlags;
        }

        public ushort GetServiceFlags()
        {
            return this.serviceFlags;
        }
    }
}
