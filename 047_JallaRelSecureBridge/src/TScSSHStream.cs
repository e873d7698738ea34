/*
 * Exposes a direct SSH channel as a stream. Reads and writes pass straight through to the
 * channel's buffer methods. Seeking and resizing throw, so the stream can only be used
 * sequentially.
 */
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.SecureBridge.Units;
namespace JallaRel.SecureBridge {
    public partial class TScSSHStream : TStream {
        protected internal override void SetSize(long NewSize) {
            throw new EScError("SetSize not implemented");
        }
        public TScSSHStream(TScSSHChannel Channel) {
            // A null channel makes Channel?.Direct null, which is not true, so it is rejected with
            // the same error as a non-direct channel.
            if (!(Channel?.Direct == true)) {
                throw new EScError(ScConsts.SNotDirectChannel);
            }
            FChannel = Channel;
        }

        /// <summary>
        /// Returns whatever count ReadBuffer returns.
        /// </summary>
        public override int Read(ref byte[] Buffer, int Offset, int Count) {
            return FChannel.ReadBuffer(ref Buffer, Offset, Count);
        }

        public override int Write([In] byte[] Buffer, int Offset, int Count) {
            return FChannel.WriteBuffer(Buffer, Offset, Count);
        }

        public override long Seek([In] long Offset, TSeekOrigin Origin) {
            throw new EScError("Seek not implemented");
        }
    }
}
