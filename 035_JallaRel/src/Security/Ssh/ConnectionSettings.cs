/*
 * Carries the options for one SSH connection as plain get/set properties: host, credentials,
 * algorithm lists, terminal size, buffer and window sizes and line ending. The constructor sets
 * the defaults, and Clone copies every field into a new instance.
 */
using System;
using JallaRel.Cryptography.PKI;
using JallaRel.Common;

namespace JallaRel.Security.Ssh
{
	internal class ConnectionSettings : ICloneable
	{
		#region Fields
		private ChannelState mode;
		private KeyBits[] ciphers;
		private KeyFormat[] keyAlgorithms;
		private KeyExchangeStep mac;
		private string host;
		private string userName;
		private string password;
		private PacketFilter identity;
		private string terminalType;
		private int columns;
		private int rows;
		private int connectTimeout;
		private int port;
		private System.Random random;
		private int bufferSize;
		private bool useCompression;
		private int windowSize;
		private string lineEnding;
		#endregion

		#region Constructor
		/// <summary>
		/// Host, user name, password, identity, port and connect timeout are not set here, so they
		/// start as null or zero until assigned.
		/// </summary>
		public ConnectionSettings()
		{
			random = new System.Random();
			mac = KeyExchangeStep.Reply;
			terminalType = "vt100";
			columns = 80;
			rows = 25;
			mode = ChannelState.Closed;
			ciphers = new KeyBits[] { KeyBits.Large, KeyBits.Medium, KeyBits.Small };
			keyAlgorithms = new KeyFormat[] { KeyFormat.Pem, KeyFormat.Der };
			bufferSize = 4096;
			windowSize = 65536;
			useCompression = true;
			lineEnding = "\n";
		}
		#endregion

		#region Properties
		/// <summary>
		/// ServerVersionHandler reads this value: Open requires a server with protocol major
		/// version 1, and any other mode, including the default Closed, requires version 2 or 1.99.
		/// </summary>
		public ChannelState Mode
		{
			get { return mode; }
			set { mode = value; }
		}

		public KeyBits[] Ciphers
		{
			get { return ciphers; }
			set { ciphers = value; }
		}

		public KeyFormat[] KeyAlgorithms
		{
			get { return keyAlgorithms; }
			set { keyAlgorithms = value; }
		}

		public KeyExchangeStep Mac
		{
			get { return mac; }
			set { mac = value; }
		}

		public string Host
		{
			get { return host; }
			set { host = value; }
		}

		public string UserName
		{
			get { return userName; }
			set { userName = value; }
		}

		public string Password
		{
			get { return password; }
			set { password = value; }
		}

		public PacketFilter Identity
		{
			get { return identity; }
			set { identity = value; }
		}

		public string TerminalType
		{
			get { return terminalType; }
			set { terminalType = value; }
		}

		public int Columns
		{
			get { return columns; }
			set { columns = value; }
		}

		public int Rows
		{
			get { return rows; }
			set { rows = value; }
		}

		public int ConnectTimeout
		{
			get { return connectTimeout; }
			set { connectTimeout = value; }
		}

		public int Port
		{
			get { return port; }
			set { port = value; }
		}

		public System.Random Random
		{
			get { return random; }
			set { random = value; }
		}

		public bool UseCompression
		{
			get { return useCompression; }
			set { useCompression = value; }
		}

		public int BufferSize
		{
			get { return bufferSize; }
			set { bufferSize = value; }
		}

		public int WindowSize
		{
			get { return windowSize; }
			set { windowSize = value; }
		}

		public string LineEnding
		{
			get { return lineEnding; }
			set { lineEnding = value; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// The new instance's constructor first sets defaults and a fresh Random, and the
		/// assignments below overwrite them. The Ciphers and KeyAlgorithms arrays and the Random
		/// are copied by reference, so changing an array element through one copy shows in the
		/// other. A field added to the class must also be copied here, or clones keep the
		/// constructor default.
		/// </summary>
		public object Clone()
		{
			ConnectionSettings c = new ConnectionSettings();
			
			c.mac = mac;
			c.ciphers = ciphers;
			c.rows = rows;
			c.keyAlgorithms = keyAlgorithms;
			c.password = password;
			c.identity = identity;
			c.windowSize = windowSize;
			c.userName = userName;
			c.mode = mode;
			c.random = random;
			c.terminalType = terminalType;
			c.host = host;
			c.columns = columns;
			c.bufferSize = bufferSize;
			c.useCompression = useCompression;
			c.port = port;
			c.connectTimeout = connectTimeout;
			c.lineEnding = lineEnding;

			return c;
		}	
		#endregion
	}
}
