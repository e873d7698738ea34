/*
 * Opens an SSH session over a TCP socket when constructed, then lets callers open forwarded
 * streams through that one session. Callers share the forwarder by counting themselves in with
 * Acquire and out with Release, and the session is closed when the count returns to zero. The SSH
 * host, port and user must be set before Connect runs, because it reads them to build the settings
 * and the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;

namespace JallaRel.MySql
{
    /// <summary>
    /// Owns a single SshSession, which is shared by every stream returned from OpenStream.
    /// </summary>
    internal class SshClientForwarder
    {
        public SshClientForwarder(string sshHost, int sshPort, string user, string password)
        {
            SshHost = sshHost;
            SshPort = sshPort;
            SshUser = user;
            // The password is passed straight to Connect and is not kept in a field.
            Connect(password);
        }

        public SshClientForwarder Acquire()
        {
            // The count starts at zero, so a Release with no earlier Acquire changes nothing and
            // leaves the session open.
            instanceCount++;

            return this;
        }

        public void Release()
        {
            if (instanceCount > 0)
            {
                instanceCount--;
                // Only the Release that takes the count from 1 to 0 closes the session; later
                // calls find the count at 0 and skip the body.
                if (instanceCount == 0)
                {
                    this.connection.Close();
                }
            }
        }

        public void Connect(string password)
        {
            if (SshUser == null)
                throw new ArgumentNullException("SSH user name");

            ConsoleSettings cp = new ConsoleSettings();
            cp.Title = SshUser;
            // The user name goes into Title and the password into Name, and these settings are
            // handed to SshSession.Connect.
            cp.Name = password;
            cp.Mode = CipherAlgorithm.Default;
            
            cp.MaxSize = 32768;
            // With MaxSize at 32768, BufferSize works out to 131072.
            cp.BufferSize = 4 * cp.MaxSize;

            cp.Policy = MacAlgorithm.HmacSha1;
            cp.Flags = new AuthMethod[] { AuthMethod.Password, AuthMethod.PublicKey };

            // The socket is IPv4 only, and the DNS path below matches addresses against this
            // family.
            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            if (IsIPAddress(SshHost))
            {
                s.Connect(new IPEndPoint(IPAddress.Parse(SshHost), SshPort));
            }
            else
            {
                // Names that are not made only of digits and dots are resolved through DNS instead
                // of parsed.
                Connect(s, SshHost, SshPort);
            }
            
            this.eventHandler = new ConnEventHandler();
            this.connection = SshSession.Connect(cp, this.eventHandler, s);
        }

        public SshStream OpenStream(string hostname, int port)
        {
            if(hostname == null)
                throw new ArgumentNullException("hostname");
            SshStream.StreamEventHandler eventHandler = new SshStream.StreamEventHandler();
            // The target host and port are passed along with the fixed values "localhost" and
            // 4000, and the resulting channel is wrapped with this forwarder as its owner.
            return new SshStream(this, this.connection.ForwardPort(eventHandler, hostname, port, "localhost", 4000));
        }       

        public string SshHost
        {
            get { return this.sshHost; }
            set { this.sshHost = value; }
        }

        public string SshUser
        {
            get { return this.sshUser; }
            set { this.sshUser = value; }
        }

        public int SshPort
        {
            get { return this.sshPort; }
            set { this.sshPort = value; }
        }

        public int InstanceCount
        {
            get { return this.instanceCount; }
        }

        internal static int SshDefaultPort = 22;    // default SSH port number

        /// <summary>
        /// Every callback is empty, and the forwarding check returns the default value of
        /// PortForwardDecision.
        /// </summary>
        internal class ConnEventHandler : ISessionEventHandler
        {
            public PortForwardDecision CheckPortForwardingRequest(string remote_host, int remote_port, string originator_ip, int originator_port)
            {
                return default(PortForwardDecision);
            }

            public void EstablishPortforwarding(PortForwardReceiver receiver, SshChannel channel)
            {

            }

            public void OnAuthenticationPrompt(string[] prompts)
            {

            }

            public void OnConnectionClosed()
            {

            }

            public void OnDebugMessage(bool always_display, byte[] msg)
            {

            }

            public void OnError(Exception error, string msg)
            {

            }

            public void OnIgnoreMessage(byte[] msg)
            {

            }

            public void OnUnknownMessage(byte type, byte[] data)
            {

            }
        }

        private static bool IsIPAddress(string value)
        {
            if (value == null || value == "")
                return false;

            for (int i = 0; i < value.Length; i++)
            {
                char ch = value[i];
                if (ch < '0' || ch > '9')
                {
                    if (ch != '.')
                        return false;
                }
            }

            return true;
        }

        private void Connect(Socket socket, string host, int port)
        {
            IPHostEntry ih = Dns.GetHostEntry(host);
            IPAddress[] ips = ih.AddressList;

            // The first resolved address in the socket's family is used; if none matches, the
            // method returns with the socket still unconnected.
            foreach (IPAddress ip in ips)
            {
                if (ip.AddressFamily == socket.AddressFamily)
                {
                    socket.Connect(new IPEndPoint(ip, port));
                    return;
                }
            }
        }

        private string sshHost;
        private int sshPort;
        private string sshUser;
        private int instanceCount;
        
        private ConnEventHandler eventHandler;
        private SshSession connection;
        
    }
}
