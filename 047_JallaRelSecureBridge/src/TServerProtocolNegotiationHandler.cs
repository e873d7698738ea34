/*
 * Reads the client's SSH version line on the server side and keeps any bytes that came after it.
 * Until a line has been verified, OnData treats the first chunk as text, passes the part up to and
 * including the first newline to VerifyVersion, stores the rest in FData and calls SetReady. Later
 * chunks are appended to FData. Verification errors go to OnError instead of being thrown, and
 * Data then exposes the bytes that follow the version line.
 */
namespace JallaRel.SecureBridge {
    using System;
    using System.ComponentModel;
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.SecureBridge.Units;
    using System.Net.Sockets;
    
    
    [TUnitNameAttribute("JallaRel.SecureBridge.ScSSH2Packet")]
    public class TServerProtocolNegotiationHandler : TProtocolNegotiationHandler {
        
        /// <summary>
        /// Bytes received after the version line, kept so the packet layer can consume them later.
        /// </summary>
        internal byte[] FData;
        
        /// <summary>
        /// Becomes true only after VerifyVersion has accepted a line; from then on OnData only
        /// appends.
        /// </summary>
        internal bool FVerified;
        
        public TServerProtocolNegotiationHandler(TSshConnectionParameter Param, System.Net.Sockets.Socket Sock) : 
                base(Param, Sock) {
            // Set in advance as the error text to use if the client never sends its version.
            this.FErrorMessage = Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SSSHClientNotResponding");
        }
        
        /// <summary>
        /// Always returns 0.
        /// </summary>
        public override int OnData([System.Runtime.InteropServices.InAttribute()] byte[] buf, int offset, int length) {
            int lineLength = 0;
            Exception error;
            int oldLength;
            int result = 0;
            string line;
            if (this.FVerified) {
                byte[] current = this.FData;
                oldLength = ((current != null) ? current.Length : 0);
                TServerProtocolNegotiationHandler target = this;
                byte[] oldData = this.FData;
                // Append path: with 10 bytes held and length 5, a 15-byte array is made, the old
                // 10 are copied in and the new 5 are placed at offset 10.
                int newLength = oldLength + length;
                byte[] source = oldData;
                int allocLength = newLength;
                if ((newLength < 0)) {
                    allocLength = 0;
                }
                byte[] newData = new byte[allocLength];
                byte[] copyTarget = newData;
                if (((newLength > 0) 
                            && (source != null))) {
                    int copyCount;
                    if (((copyCount = source.Length) > newLength)) {
                        copyCount = newLength;
                    }
                    if ((copyCount > 0)) {
                        System.Array.Copy(source, copyTarget, copyCount);
                    }
                }
                target.FData = newData;
                System.Buffer.BlockCopy(buf, offset, this.FData, oldLength, length);
            }
            else {
                try {
                    line = System.Text.Encoding.ASCII.GetString(buf, offset, length);
                    // ASCII gives one character per byte, so Pos, which is 1-based, gives the
                    // length of the line including its newline; when there is no newline the whole
                    // chunk is taken as the line.
                    lineLength = Borland.Delphi.Units.System.Pos("\n", line);
                    if ((lineLength == 0)) {
                        lineLength = line.Length;
                    }
                    line = Borland.Delphi.Units.System.Copy(line, 1, lineLength);
                    this.VerifyVersion(line);
                    this.FVerified = true;
                    TServerProtocolNegotiationHandler target = this;
                    byte[] oldData = this.FData;
                    // Example: a 30-byte chunk with its newline at position 20 verifies the first
                    // 20 bytes and leaves bytes 21 to 30, 10 in all, as the new FData.
                    int restLength = length - lineLength;
                    byte[] source = oldData;
                    int allocLength = restLength;
                    if ((restLength < 0)) {
                        allocLength = 0;
                    }
                    byte[] newData = new byte[allocLength];
                    byte[] copyTarget = newData;
                    if (((restLength > 0) 
                                && (source != null))) {
                        int copyCount;
                        if (((copyCount = source.Length) > restLength)) {
                            copyCount = restLength;
                        }
                        if ((copyCount > 0)) {
                            System.Array.Copy(source, copyTarget, copyCount);
                        }
                    }
                    target.FData = newData;
                    System.Buffer.BlockCopy(buf, offset + lineLength, this.FData, 0, length - lineLength);
                    this.SetReady();
                }
                catch (Exception ex) {
                    Borland.Delphi.Units.System.LastException = ex;
                    error = ex;
                    this.OnError(error, error.Message);
                    Borland.Delphi.Units.System.LastException = null;
                }
            }
            return result;
        }
        
        [Browsable(false)]
        public byte[] Data {
            get {
                return this.FData;
            }
        }
        
        static TServerProtocolNegotiationHandler() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSH2Packet).TypeHandle);
        }
    }
}
