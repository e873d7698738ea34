/*
 * Holds one client connection to a database server and drives its wire protocol over a pluggable
 * transport. Connect picks a transport from IOHandler or protocolType, reads the server greeting,
 * and writes a login packet carrying negotiated flags and a password scramble; Authenticate then
 * handles the server's reply. After login, commands go through WriteCommand and SimpleCommand.
 * ReadQueryResult parses a query reply into counters or field descriptions, and FreeQuery drains
 * rows nobody read. The status field enforces the order of these calls: WriteCommand needs
 * msReady, ReadQueryResult moves to msGetResult when rows follow, and FreeQuery or Close bring it
 * back to msReady.
 */
namespace JallaRel.MyDac {
	using System;
	using System.ComponentModel;
	using System.Reflection;
	using System.Text;
	using System.Runtime.InteropServices;
	using System.Security.Cryptography;
	
	using Borland.Delphi;
	using Borland.Vcl;
	using SysUtils = Borland.Vcl.Units.SysUtils;
	
	using JallaRel.MyDac;
	
	[TUnitName("JallaRel.MyDac.MySqlSession")]
	public partial class TMySqlSession : IDisposable {
		protected internal uint Ferrno;
		protected internal string Ferror;
		protected internal bool isClosed;
		protected internal Object FResultSet;
		public TMySqlNet net;
		public String host;
		public String user;
		public String password;
		public String database;
		public String serverVersion;
		public String hostInfo;
		public String info;
		/// <summary>
		/// Before Connect these are extra flags the caller asks for; Connect replaces them with the
		/// negotiated set, and protocol41 reads bit 512 from here.
		/// </summary>
		public UInt32 clientFlag;
		public Int32 port;
		public Int32 _connectTimeout;
		public Int32 commandTimeout;
		public Int32 threadId;
		public Int32 serverCapabilities;
		public Int32 serverStatus;
		public Int32 serverLanguage;
		public Int32 warningCount;
		public TMySqlStatus status;
		/// <summary>
		/// Salt buffer of 20 bytes: Connect fills the first 8 from the greeting and the last 12
		/// only when the greeting is long enough; scramble reads the first 8, scramble41 reads all
		/// 20.
		/// </summary>
		public byte[] scrambleBuff;
		public MYSQL_PROTOCOL_TYPE protocolType;
		public TMySqlFieldInfo[] fields;			
		public long affectedRows;
		public long insertId;
		public long extraInfo;
		public Int32 fieldCount;
		public String SSL_key;
		public String SSL_cert;
		public String SSL_ca;
		public String SSL_capath;
		public String SSL_cipher;
		/// <summary>
		/// When set, FreeQuery reads one extra packet after draining and drains again if that
		/// packet does not start with zero.
		/// </summary>
		public bool FSkipPacket;
		protected internal bool Disposed_;

		/// <summary>
		/// True only when bit 512 is set both in serverCapabilities and in clientFlag; before
		/// Connect, serverCapabilities is 0, so this is false.
		/// </summary>
		protected internal bool Getprotocol41() {
			bool result;
			int AValue;
			if ((this.serverCapabilities & 512) == 0 || (this.clientFlag & 512) == 0) {
				AValue = 0;
			}
			else {
				AValue = 1;
			}
			result = (AValue) !=0;
			return result;
		}
		
		/// <summary>
		/// Reads the server's answer to the login packet and acts only when the server advertises
		/// bit 32768; any other reply is left in net unread.
		/// </summary>
		protected internal void Authenticate(String password) {
			int i, n;
			byte[] pwd = null, pwd2 = null, mbuff;
			pwd = new byte[20];
			pwd2 = new byte[20];
			net.Receive();
			n = net.Length;
			i = net.Position;
			mbuff = net.Buffer;
			if ((this.serverCapabilities & 32768) != 0) {
				// A lone 254 byte makes the client resend the password using the older 8-byte
				// scramble.
				if (n == 1 && mbuff[i] == 254) {
					net.Clear();
					scramble(password);
					net.Send();
					net.Receive();
				}
				else {
					if (n == 24 && mbuff[i] != 0) {
						net.Clear();
						// Here pwd = SHA-1 of the password and pwd2 = SHA-1 of (4 salt bytes +
						// pwd); scrambleBuff becomes the reply's last 20 bytes XOR pwd2, and the
						// 20 bytes sent are scrambleBuff XOR pwd.
						if (mbuff[i] != 42) {
							PasswordHashStage1(this, ref pwd, password);
							Buffer.BlockCopy(pwd, 0, pwd2, 0, 20);
							PasswordHashStage2(this, ref pwd2, mbuff, i);
							PasswordCrypt(this, mbuff, i + 4, scrambleBuff, pwd2, 20);
							PasswordCrypt(this, scrambleBuff, 0, pwd, pwd, 20);
							net.WriteBytes(pwd, 0, 20);
						}
						else {
							// pwd2 is still all zero, so this copies the reply's 20 bytes into
							// scrambleBuff unchanged before the older scramble uses the first 8 of
							// them.
							PasswordCrypt(this, mbuff, i + 4, scrambleBuff, pwd2, 20);
							scramble(password);
						}
						net.Send();
						net.Receive();
					}
				}
			}
		}

		/// <summary>
		/// Creating net and the salt buffer here lets Connect read into scrambleBuff without
		/// allocating it.
		/// </summary>
		public TMySqlSession() {
			net = new TMySqlNet();
			scrambleBuff = new byte[20];
		}
		
		/// <summary>
		/// Runs only once; net is null afterwards, so no command method may be called after
		/// Dispose.
		/// </summary>
		public virtual void Dispose() {
			if (!Disposed_) {
				net.Free();
				net = null;
				Disposed_ = true;
			}
		}

		/// <summary>
		/// isClosed is set first so a second call does nothing; status is forced to msReady so
		/// WriteCommand does not throw while rows are still unread; no reply to the quit is
		/// awaited, and the transport closes even if sending fails.
		/// </summary>
		public void Close() {
			if (!isClosed) {
				isClosed = true;
				status = TMySqlStatus.msReady;
				try {
					SimpleCommand(TServerCommand.scQuit, null, 0, true);
				}
				finally {
					net.Close();
				}
			}
		}

		/// <summary>
		/// Reads and discards packets until one of at most 8 bytes that starts with 254 arrives,
		/// then returns status to msReady.
		/// </summary>
		public void FreeQuery() {
			Int32 pktLength;
			byte[] mbuff = null;
			mbuff = new byte[0];
			if (this.status != TMySqlStatus.msReady) {
				try {
					// Returning here still runs the finally block below.
					if (this.net == null) {
						return;
					}
					if (this.net.Compress) {
						mbuff = this.net.ReceiveBuffer();
						while (mbuff.Length > 8 || mbuff[0] != 254) {
							mbuff = this.net.ReceiveBuffer();
						}
					}
					else {
						mbuff = new byte[65536];
						pktLength = this.net.SkipBuffer(out mbuff, 65536, true);
						while (pktLength > 8 || mbuff[0] != 254) {
							// The flag passed is false only right after a packet of exactly
							// 16777215 bytes.
							pktLength = this.net.SkipBuffer(out mbuff, 65536, pktLength != 16777215);
						}
					}
				}
				finally {
					// Done in finally, so status resets even when a receive throws.
					this.status = TMySqlStatus.msReady;
					if (this.SkipPacket) {
						mbuff = this.net.ReceiveBuffer();
						if (mbuff.Length > 0 && mbuff[0] != 0) {
							this.FreeQuery();
						}
						this.SkipPacket = false;
					}
				}
			}
		}

		/// <summary>
		/// Starts a new packet holding only the command byte; callers append arguments and then
		/// send.
		/// </summary>
		public void WriteCommand(TServerCommand command) {
			if (this.status != TMySqlStatus.msReady) {
				throw new EMySqlException(2014);
			}
			this.info = "";
			this.affectedRows = 0;
			this.net.NewCommand();
			this.net.WriteByte((byte)command);
		}

		// Simple command: execute command without result; args may be null.
		public void SimpleCommand(TServerCommand command, byte[] args, Int32 length, bool skipCheck) {
			// Does nothing when no transport exists yet; each command resets the transport timeout
			// from commandTimeout.
			if (this.net.vio != null) {
				this.net.vio.Timeout = this.commandTimeout;
				this.WriteCommand(command);
				if (args != null) {
					this.net.WriteBytes(args, 0, length);
				}
				this.net.Send();
				// With skipCheck set, the reply stays unread on the wire.
				if (!skipCheck) {
					this.net.Receive();
				}
			}
		}

		/// <summary>
		/// A first length value of zero means a row-less reply with counters. NullLength means the
		/// server wants a local file, which is streamed before the loop reads the next reply. Any
		/// other value is the column count.
		/// </summary>
		public void ReadQueryResult() {
			int pos;
			TMySqlResultSet result;
			this.serverStatus = 2;
			this.net.Receive();
			while (true) {
				pos = this.net.Position;
				this.fieldCount = (int)this.net.ReadFieldLength();
				if (this.fieldCount == 0) {
					this.affectedRows = this.net.ReadFieldLength();
					this.insertId = this.net.ReadFieldLength();
					if (this.protocol41 || (this.serverCapabilities & 8192) != 0) {
						this.serverStatus = (int)this.net.ReadInt16();
					}
					if (this.protocol41) {
						this.warningCount = (int)this.net.ReadInt16();
					}
					this.info = this.net.ReadString();
					return;
				}
				else if (this.fieldCount == Units.MySqlNet.NullLength) {
					// Moves one byte past the marker so the file name can be read.
					this.net.Position = pos + 1;
					FailLoadLocalInfile(this, this.net.ReadString());
				}
				else {
					break;
				}
			}
			if ((this.serverStatus & 2) == 0) {
				this.serverStatus |= 1;
			}
			if (this.net.Length > this.net.Position) {
				this.extraInfo = this.net.ReadFieldLength();
			}
			// This temporary result set only reads the field descriptions. It is freed afterwards,
			// while fields keeps them and msGetResult blocks new commands until FreeQuery.
			result = new TMySqlResultSet(this, null, this.protocol41 ? 7 : 5, null);
			try {
				result.ReadRows(false);
				this.fields = result.ReadFieldsInfo(this.fieldCount);
				this.status = TMySqlStatus.msGetResult;
				this.warningCount = 0;
			}
			finally {
				result.Free();
			}
		}
		
		/// <summary>
		/// Empty arguments fall back to the session fields. Port 0 falls back to this.port and then
		/// to 3306, and an empty host becomes localhost. IOHandler takes precedence over
		/// protocolType.
		/// </summary>
		public void Connect(String host, String user, String passwd, String db, UInt32 port, String unix_socket, UInt32 clientflag) {
			int length, pos;
			bool has_password;
			byte[] scramble_data = null;
			PROTO_DETAILS proto_details = default(PROTO_DETAILS);

			proto_details.clientflag = clientflag;
			if (System.String.IsNullOrEmpty(host)) {
				host = this.host;
			}
			if (System.String.IsNullOrEmpty(user)) {
				user = this.user;
			}
			if (System.String.IsNullOrEmpty(passwd)) {
				passwd = this.password;
			}
			if (System.String.IsNullOrEmpty(db)) {
				db = this.database;
			}
			if (port == 0) {
				port = (uint)this.port;
			}
			
			this.serverStatus = 2;
			if (this.FIOHandler != null) {
				if (port == 0) {
					port = 3306;
				}
				if (System.String.IsNullOrEmpty(host)) {
					host = "localhost";
				}
				this.net.vio = new TMySqlVioHandler(host, (Int32)port, this.FIOHandler, this.SSL_key, this.SSL_cert, this.SSL_ca);
				this.hostInfo = host + " via " + TMyIOHandler.ClassName(this.FIOHandler);
			}
			else {
				if (this.protocolType == MYSQL_PROTOCOL_TYPE.MYSQL_PROTOCOL_DEFAULT || this.protocolType == MYSQL_PROTOCOL_TYPE.MYSQL_PROTOCOL_TCP) {
					if (port == 0) {
						port = 3306;
					}
					if (System.String.IsNullOrEmpty(host)) {
						host = "localhost";
					}
					this.net.vio = new TMySqlVioTcp(host, (Int32)port);
					this.hostInfo = host + " via TCP/IP";
				}
				else if (this.protocolType == MYSQL_PROTOCOL_TYPE.MYSQL_PROTOCOL_SSL) {
					if (port == 0) {
						port = 3306;
					}
					if (System.String.IsNullOrEmpty(host)) {
						host = "localhost";
					}
					this.net.vio = new TMySqlVioTcpSSL(host, (int)port, this.SSL_key, this.SSL_cert, this.SSL_ca, this.SSL_capath, this.SSL_cipher);
					this.hostInfo = host + " via SSL";
				}
				else if (this.protocolType == MYSQL_PROTOCOL_TYPE.MYSQL_PROTOCOL_PIPE) {
					if (port == 0) {
						port = 3306;
					}
					if (System.String.IsNullOrEmpty(host)) {
						host = "localhost";
					}
					this.net.vio = new TMySqlVioPipe(host, (Int32)port, unix_socket);
					this.hostInfo = host + " via pipes";
				}
				else {
					// Any other protocol type needs a transport assigned beforehand.
					if (this.net.vio == null) {
						throw new EMySqlException(2046);
					}
				}
			}
				
			// The handshake uses _connectTimeout; SimpleCommand later switches to commandTimeout.
			this.net.vio.Timeout = this._connectTimeout;
			try {
				this.net.vio.Connect();
			}
			catch (Exception) {
				// Errors from an IOHandler transport pass through unchanged; other transports'
				// errors are wrapped with the host and the transport's LastError.
				if (this.net.vio is TMySqlVioHandler) {
					throw;
				}
				throw new EMySqlException(2003, new Object[] { host, (UInt16)10061 }, this.net.vio.LastError);
			}

			this.net.Receive();
			if (this.net.ReadByte() != 10) {
				throw new EMySqlException(2007);
			}
			this.serverVersion = this.net.ReadString();
			this.threadId = this.net.ReadInt32();
			this.net.ReadBytes(ref this.scrambleBuff, 0, 8);
			length = this.net.Length;
			pos = this.net.Position;
			// Skips one filler byte. Capabilities are two bytes, low byte first, so 0xFF then 0xF7
			// gives 0xF7FF.
			this.net.Position = this.net.Position + 1;
			if (length >= pos + 1) {
				this.serverCapabilities = this.net.ReadByte() + (this.net.ReadByte() << 8);
			}
			if (length >= pos + 18) {
				this.serverLanguage = this.net.ReadByte();
				this.serverStatus = (int)this.net.ReadInt16();
				// Jumps past the reserved bytes to where the rest of the salt starts.
				this.net.Position = pos + 18 + 1;
			}
			has_password = false;
			// Only a greeting that reaches pos + 30 supplies the other 12 salt bytes; has_password
			// later selects scramble41.
			if (length >= pos + 18 + 20 - 8) {
				this.net.ReadBytes(ref this.scrambleBuff, 8, 12);
				has_password = true;
			}
			this.host = host;
			this.port = (Int32)port;
			this.net.Clear();
			// Bit 32 is cleared here and again after merging. Asking for 65536 adds 131072. Caller
			// flags, session flags and a fixed set are combined.
			proto_details.clientflag &= ~32u;
			if ((proto_details.clientflag & 65536) != 0) {
				proto_details.clientflag |= 131072;
			}
			proto_details.clientflag |= this.clientFlag;
			proto_details.clientflag |= 1 | 4 | 128 | 512 | 8192 | 32768 | 65536 | 131072;
			if (this.protocolType == MYSQL_PROTOCOL_TYPE.MYSQL_PROTOCOL_SSL) {
				proto_details.clientflag |= (uint)2048;
			}
			proto_details.clientflag |= 8;
			// ~2592 clears bits 2048, 512 and 32, so those three survive only when the server has
			// them. For example, a server without 512 forces the short header below and makes
			// protocol41 false.
			proto_details.clientflag = (proto_details.clientflag & ~2592u) | (proto_details.clientflag & (uint)serverCapabilities);
			proto_details.clientflag &= ~32u;
			if ((serverCapabilities & 2048) != 0) {
				if (this.protocolType == MYSQL_PROTOCOL_TYPE.MYSQL_PROTOCOL_SSL || (proto_details.clientflag & 2048) != 0) {
					proto_details.clientflag |= 2048;
				}
				else {
					proto_details.clientflag &= ~2048u;
				}
			}
			// For a long header, MySqlSend_SSL_Request writes and sends its own head and rewrites
			// the flags, so the packet continues after exactly one copy of the flags either way.
			if ((proto_details.clientflag & 512) != 0) {
				net.WriteInt32((Int32)proto_details.clientflag);
				MySqlSend_SSL_Request(this, ref proto_details);
				net.WriteInt32(Units.MySqlNet.MaxAllowedPacket);
				net.WriteByte(8);
				scramble_data = new byte[23];
				net.WriteBytes(scramble_data);
			}
			else {
				net.WriteInt16((Int16)proto_details.clientflag);
				MySqlSend_SSL_Request(this, ref proto_details);
				net.WriteInt24(Units.MySqlNet.MaxAllowedPacket & 0xFFFF);
			}
			// From here on, protocol41 reflects the negotiated flags.
			this.clientFlag = proto_details.clientflag;
			if (!System.String.IsNullOrEmpty(user)) {
				net.WriteString(user);
			}
			else {
				net.WriteByte(0);
			}
			// With bit 32768 and the full salt, a length byte of 20 precedes the SHA-1 scramble.
			// An empty password is a single zero byte. Without bit 32768, the older scramble
			// writes its own trailing zero.
			if ((serverCapabilities & 32768) != 0) {
				if (!System.String.IsNullOrEmpty(passwd)) {
					if (has_password) {
						net.WriteByte(20);
						scramble41(passwd);
					}
					else {
						net.Fill(120, 8);
						net.WriteByte(0);
					}
				}
				else {
					net.WriteByte(0);
				}
			}
			else {
				if (!System.String.IsNullOrEmpty(passwd)) {
					scramble(passwd);
				}
				else {
					net.WriteByte(0);
				}
			}
			// The database name is sent, and this.database updated, only when the server has bit
			// 8.
			if ((serverCapabilities & 8) != 0) {
				net.WriteString(db);
				this.database = db;
			}
			// Trims the last byte written and moves the position to the new end before sending.
			net.Length = net.Length - 1;
			net.Position = net.Length;
			net.Send();
			this.Authenticate(passwd);
		}

		[TMethod(4)]
		public static void PasswordHashStage1(TMySqlSession Self, ref byte[] _to, [In] String password) {
			TSHA1Managed sha1;
			string pwd = SysUtils.StringReplace(password, " ", "", TReplaceFlags.rfReplaceAll);
			pwd = SysUtils.StringReplace(pwd, "\t", "", TReplaceFlags.rfReplaceAll);
			sha1 = new TSHA1Managed();
			try {
				byte[] bytes = System.Text.Encoding.Default.GetBytes(pwd);
				byte[] pwd1 = sha1.ComputeHash(bytes);
				Buffer.BlockCopy(pwd1, 0, _to, 0, pwd1 != null ? pwd1.Length : 0);
			}
			finally {
				sha1.Free();
			}
		}

		[TMethod(4)]
		public static void PasswordHashStage2(TMySqlSession Self, ref byte[] _to, byte[] salt, int saltOffset) {
			TSHA1Managed sha1;
			byte[] pwd = null;
			pwd = new byte[24];
			Buffer.BlockCopy(salt, saltOffset, pwd, 0, 4);
			Buffer.BlockCopy(_to, 0, pwd, 4, 20);
			sha1 = new TSHA1Managed();
			try {
				byte[] digest = sha1.ComputeHash(pwd);
				Buffer.BlockCopy(digest, 0, _to, 0, digest != null ? digest.Length : 0);
			} finally {
				sha1.Free();
			}
		}

		[TMethod(4)]
		public static void PasswordCrypt(TMySqlSession Self, byte[] from, int fromIndex, byte[] _to, byte[] password, int length) {
			int i = 0;
			while (i <= length - 1) {
				_to[i] = (byte)(from[fromIndex + i] ^ password[i]);
				i++;
			}
		}

		[TMethod(4)]
		public static void MyCrypt(TMySqlSession Self, byte[] _to, byte[] from, int length) {
			int i = 0;
			while (i <= length - 1) {
				_to[i] ^= from[i];
				i++;
			}
		}
		
		/// <summary>
		/// Older scramble: the password hash and the hash of the first 8 salt bytes seed the
		/// generator. It writes 8 bytes in 64..94, XORs all of them with one more value in 0..30,
		/// and ends with a zero byte. An empty password writes only the zero byte.
		/// </summary>
		public void scramble(String password) {
			TrandStruct rand_st = default(TrandStruct);
			long[] hash_pass = new long[2];
			long[] hash_message = new long[2];
			byte[] buf = new byte[8];
			byte[] bytes = null;
			int scrambleLength, pos, to;
			byte extra;
			byte[] mbuff;

			scrambleLength = 0;
			Buffer.BlockCopy(scrambleBuff, 0, buf, 0, 8);
			if (!System.String.IsNullOrEmpty(password)) {
				pos = net.Position;
				bytes = System.Text.Encoding.Default.GetBytes(password);
				hashPassword(this, hash_pass, bytes);
				hashPassword(this, hash_message, buf);
				randominit(this, ref rand_st, hash_pass[0] ^ hash_message[0], hash_pass[1] ^ hash_message[1]);
				while (scrambleLength < (buf != null ? buf.Length : 0)) {
					scrambleLength++;
					extra = (byte)(Borland.Vcl.Units.Math.Floor(MyRandom(this, ref rand_st) * 31.0) + 64);
					net.WriteByte(extra);
				}
				extra = (byte)Borland.Vcl.Units.Math.Floor(MyRandom(this, ref rand_st) * 31.0);
				to = net.Position;
				mbuff = net.Buffer;
				if (pos != to) {
					do {
						mbuff[pos] ^= extra;
						pos = pos + 1;
					}
					while (pos != to);
				}
			}
			net.WriteByte(0);
			return;
		}

		[TMethod(4)]
		public static double MyRandom(TMySqlSession Self, ref TrandStruct randSt) {
			randSt.seed1 = (randSt.seed1 * 3 + randSt.seed2) % randSt.maxValue;
			randSt.seed2 = (randSt.seed1 + randSt.seed2 + 33) % randSt.maxValue;
			return (double)(randSt.seed1) / randSt.maxValueDbl;
		}
		
		[TMethod(4)]
		public static void randominit(TMySqlSession Self, ref TrandStruct randSt, long seed1, long seed2) {
			randSt.maxValue = 0x3FFFFFFF;
			randSt.maxValueDbl = (double)randSt.maxValue;
			randSt.seed1 = seed1 % randSt.maxValue;
			randSt.seed2 = seed2 % randSt.maxValue;
		}
		
		[TMethod(4)]
		public static void hashPassword(TMySqlSession Self, long[] result, byte[] password) {
			long nr = 1345345333, nr2 = 0x12345671, tmp;
			int i;
			long add = 7;

			i = 0;
			int last = (password != null ? password.Length : 0) - 1;
			if (last >= i) {
				last++;
				do {
					if (password[i] != ' ' && password[i] != '\t') {
						tmp = password[i];
						nr ^= (((nr & 63) + add) * tmp) + (nr << 8);
						nr2 += (nr2 << 8) ^ nr;
						add += tmp;
					}
					i++;
				}
				while (i != last);
			}
			result[0] = nr & 0x7FFFFFFF;
			result[1] = nr2 & 0x7FFFFFFF;
		}
		
		/// <summary>
		/// Writes SHA-1(salt20 + SHA-1(SHA-1(pwd))) XOR SHA-1(pwd). Unlike PasswordHashStage1, it
		/// does not strip spaces.
		/// </summary>
		public void scramble41(String password) {
			TSHA1Managed sha1 = new TSHA1Managed();
			try {
				byte[] bytes = System.Text.Encoding.Default.GetBytes(password);
				byte[] hash_stage1 = sha1.ComputeHash(bytes);
				byte[] hash_stage2 = sha1.ComputeHash(hash_stage1);
				byte[] buff = new byte[Math.Max(0, 20 + Units.MySqlSession.SHA1HashSize)];
				Buffer.BlockCopy(scrambleBuff, 0, buff, 0, 20);
				Buffer.BlockCopy(hash_stage2, 0, buff, 20, Units.MySqlSession.SHA1HashSize);
				byte[] pass = sha1.ComputeHash(buff);
				MyCrypt(this, pass, hash_stage1, 20);
				net.WriteBytes(pass);
			}
			finally {
				sha1.Free();
			}
		}
		
		/// <summary>
		/// this.database changes only after the reply has been received without an exception.
		/// </summary>
		public void SelectDb(String database) {
			byte[] bytes = System.Text.Encoding.Default.GetBytes(database);
			this.SimpleCommand(TServerCommand.scInitDb, bytes, bytes != null ? bytes.Length : 0, false);
			this.database = database;
		}

		public String Statistics() {
			this.SimpleCommand(TServerCommand.scStatistics, null, 0, false);
			// The whole reply packet is read as text.
			return this.net.ReadString(this.net.Length);
		}

		public void Ping() {
			this.SimpleCommand(TServerCommand.scPing, null, 0, false);
		}
		
		private static void MySqlSend_SSL_Request(TMySqlSession Self, ref PROTO_DETAILS a) {
			// Does nothing unless bit 2048 was negotiated. It then sends the head unencrypted,
			// sets the transport's secure flag, and writes the flags again so the caller can
			// finish the full response.
			if ((a.clientflag & 2048) != 0) {
				// The SSL request is the response's fixed head (4.1: flags, max packet, charset, 23 zero bytes); the full
				// response then goes over TLS, opening with the flags again.
				if ((a.clientflag & 512) != 0) { Self.net.WriteInt32(Units.MySqlNet.MaxAllowedPacket); Self.net.WriteByte(8); Self.net.Fill(0, 23); }
				Self.net.Send();
				if (Self.net.vio is TMySqlVioTcpSSL) {
					(Self.net.vio as TMySqlVioTcpSSL).isSecure = true;
				}
				else {
					if (Self.net.vio is TMySqlVioHandler) {
						(Self.net.vio as TMySqlVioHandler).IsSecure = true;
					}
				}
				if ((a.clientflag & 512) != 0) {
					Self.net.WriteInt32((Int32)a.clientflag);
				}
				else {
					Self.net.WriteInt16((Int16)a.clientflag);
				}
			}
		}
		
		/// <summary>
		/// Streams the named file to the server, one packet per chunk. The finally block always
		/// sends an empty packet to end the stream and reads the server's reply.
		/// </summary>
		private static void FailLoadLocalInfile(TMySqlSession Self, [In] String FileName) {
			long remaining_local_buffer, remaining_file_size;
			TFileStream fs = null;
			byte[] buf = null;
			try {
				Self.net.Clear();
				fs = new TFileStream(FileName, 32);
				// Chunk size is BufferLength - 16 rounded up to a multiple of 4096.
				buf = new byte[Math.Max(0, AlignUpTo(Units.MySqlNet.BufferLength - 16, 4096))];
				remaining_file_size = fs.Size;
				while (remaining_file_size > 0) {
					remaining_local_buffer = Math.Min(remaining_file_size, buf.Length);
					fs.ReadBuffer(ref buf[0], (Int32)remaining_local_buffer);
					Self.net.WriteBytes(buf, 0, (Int32)remaining_local_buffer);
					Self.net.Send();
					remaining_file_size -= remaining_local_buffer;
				}
			} finally {
				fs.Free();
				Self.net.SendEmpty();
				Self.net.Receive();
			}
		}
		
		/// <summary>
		/// Rounds A up to a multiple of L, which must be a power of two: for A = 5000 and L = 4096,
		/// (5000 + 4095) &amp; ~4095 = 8192.
		/// </summary>
		private static int AlignUpTo(int A, int L) {
			return (A + L - 1) & ~(L - 1);
		}

		#region Delphi Class Support
		/// <summary>
		/// These members forward to TObjectHelper to give the type Delphi-style object methods.
		/// </summary>
		public void Free() {
			TObjectHelper.Free(this);
		}
		public TClass ClassType() {
			return TObjectHelper.ClassType(this);
		}
		[TMethod(4)]
		public static string ClassName(TMySqlSession Self) {
			return TObjectHelper.ClassName(Self);
		}
		[TMethod(4)]
		public static bool ClassNameIs(TMySqlSession Self, [In] string Name) {
			return TObjectHelper.ClassNameIs(Self, Name);
		}
		[TMethod(4)]
		public static TClass ClassParent(TMySqlSession Self) {
			return TObjectHelper.ClassParent(Self);
		}
		[TMethod(4)]
		public static System.Type ClassInfo(TMySqlSession Self) {
			return TObjectHelper.ClassInfo(Self);
		}
		[TMethod(4)]
		public static bool InheritsFrom(TMySqlSession Self, TClass AClass) {
			return TObjectHelper.InheritsFrom(Self, AClass);
		}
		[TMethod(4)]
		public static MemberInfo MethodAddress(TMySqlSession Self, [In] string AName) {
			return TObjectHelper.MethodAddress(Self, AName);
		}
		[TMethod(4)]
		public static string MethodName(TMySqlSession Self, MemberInfo ACode) {
			return TObjectHelper.MethodName(Self, ACode);
		}
		public object FieldAddress([In] string AName) {
			return TObjectHelper.FieldAddress(this, AName);
		}
		public void Dispatch(ref object Message) {
			TObjectHelper.Dispatch(this, ref Message);
		}
		#endregion
		#region Properties Support
		[Browsable(false)]
		public bool protocol41 {
			get { 
				return Getprotocol41();
			}
		}
		[Browsable(false)]
		public uint errno {
			get { 
				return Ferrno;
			}
			set { 
				Ferrno = value;
			}
		}
		[Browsable(false)]
		public string error {
			get { 
				return Ferror;
			}
			set { 
				Ferror = value;
			}
		}
		[Browsable(false)]
		public Object ResultSet {
			get { 
				return FResultSet;
			}
			set { 
				FResultSet = value;
			}
		}
		[Browsable(false)]
		public bool SkipPacket {
			get { 
				return FSkipPacket;
			}
			set { 
				FSkipPacket = value;
			}
		}
		[Browsable(false)]
		public TMyIOHandler IOHandler {
			get { 
				return FIOHandler;
			}
			set { 
				FIOHandler = value;
			}
		}
		#endregion
		/// <summary>
		/// Runs Units.MySqlSession's static initialization before any session member that uses its
		/// constants, such as SHA1HashSize.
		/// </summary>
		static TMySqlSession() {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.MySqlSession).TypeHandle);
		}
	}
	
}
