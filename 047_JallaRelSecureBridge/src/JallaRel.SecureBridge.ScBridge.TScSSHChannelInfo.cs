/*
 * Holds the details of one SSH channel: the owning client info, the destination host and port, and
 * flags for direct, remote and session use. The constructor sets only the client and destination
 * values. Through properties, the flags are read-only and only Data can be written. FStream and
 * FSession have no property at all and are reachable only as protected internal fields.
 */
namespace JallaRel.SecureBridge
{
    public partial class TScSSHChannelInfo
    {
        protected internal object FData = null;
        protected internal TScSSHClientInfo FClient = null;
        protected internal bool FDirect = false;
        protected internal bool FRemote = false;
        protected internal string FDestHost = "";
        protected internal int FDestPort = 0;
        protected internal object FStream = null;
        protected internal bool FSession = false;

        /// <summary>
        /// FDirect and FRemote are set to false again here. Their field initializers already give
        /// false, so a new channel is always neither direct nor remote.
        /// </summary>
        public TScSSHChannelInfo(TScSSHClientInfo Client, string DestHost, int DestPort)
        {
            FClient = Client;
            FDestHost = DestHost;
            FDestPort = DestPort;
            FDirect = false;
            FRemote = false;
        }

        [System.ComponentModel.Browsable(false)]
        public TScSSHClientInfo Client
        {
            get
            {
                return FClient;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool Direct
        {
            get
            {
                return FDirect;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public bool Remote
        {
            get
            {
                return FRemote;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public string DestHost
        {
            get
            {
                return FDestHost;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public int DestPort
        {
            get
            {
                return FDestPort;
            }
        }

        /// <summary>
        /// An untyped slot that this class never reads itself. Any caller may store an object here.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public object Data
        {
            get
            {
                return FData;
            }
            set
            {
                FData = value;
            }
        }
    }
}
