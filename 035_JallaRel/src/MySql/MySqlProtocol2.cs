/*
 * Drives a MySQL client session over one PacketBuffer. Open picks an SSH, SSL or proxy transport,
 * reads the server greeting, negotiates client flags and sends the credentials;
 * CompleteAuthentication then handles the server's reply. Commands go out through BeginCommand and
 * SendCommand, and ReadResultHeader, ExecuteReader and the two reader factories turn replies into
 * ResultSetReader objects. ServerStatus is filled from the greeting, OK replies and end-of-data
 * packets, and its Bit3 flag drives HasMoreResults, so ReadResponse and ReadAllResults loop while
 * further result sets are announced. Statement ids queued by ReleaseStatement are sent later by
 * CloseStatements, under a lock on the id array.
 */
using System;
using System.Data;
using System.Text;
using System.Data.Common;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

using JallaRel.Common;
using JallaRel.Data.Common;


namespace JallaRel.MySql
{
    internal partial class MySqlProtocol2 : s
    {
        #region Constants

        private const int InitialStatementCapacity = 8;
        private const int SeedLength = 20;
        private const int HashLength = 20;
        private const int HandshakeProtocolVersion = 10;
        private const int DefaultPort = 3306;
        public const string ProtocolVersionText = "4.1";
        private const string DefaultHost = "localhost";

        #endregion

        #region Fields

        /// <summary>
        /// Shared with PreparedResultReader, which writes command packets on it and reads replies
        /// from it directly.
        /// </summary>
        public PacketBuffer Packets;

        private string serverName = string.Empty;
        private string userName = string.Empty;
        private string userPassword = string.Empty;
        private string databaseName = string.Empty;
        public string ServerVersion = string.Empty;
        private string infoMessage;
        private string dataSource = string.Empty;
        private int serverPort = 3306; // case user forget to indicate the port in the connection string
        private int readTimeout;
        /// <summary>
        /// Open ORs this into the requested flags and stores the negotiated result back here, so a
        /// later Open starts from the previous handshake's flags.
        /// </summary>
        private int clientFlags = 107141;
        private int connectTimeout = 20;
        /// <summary>
        /// Holds the low 16 bits of the greeting's capability word. Bit 512 selects the newer
        /// layouts through IsProtocol41, and 32768 selects the scrambled-password path. Bit 8192
        /// also allows the status word to be read, and bit 8 allows a database name to be sent.
        /// </summary>
        private int serverCapabilities;
        /// <summary>
        /// Bit3 means more results follow. Open sets Bit1 before the greeting, and ReadResultHeader
        /// and PreparedResultReader set Bit0 only while Bit1 is clear.
        /// </summary>
        public ResultOptions ServerStatus;
        /// <summary>
        /// Open builds a new transport only when this is Closed or Connecting; in any other state
        /// it reuses Packets.transport.
        /// </summary>
        private ConnectionState connectionState = ConnectionState.Connecting;
        /// <summary>
        /// Twenty-byte challenge: Open reads 8 bytes from the greeting's first part and 12 from its
        /// second part, and WriteScrambledPassword mixes them into the answer.
        /// </summary>
        private byte[] seed;
        /// <summary>
        /// Queue of statement ids waiting to be closed. amg counts the used slots, and the array's
        /// SyncRoot is the lock for both.
        /// </summary>
        private int[] statementsToClose = new int[8];
        /// <summary>
        /// Filled only from OK replies in ReadResultHeader; a reply that opens a result set leaves
        /// the previous value in place.
        /// </summary>
        private long affectedRows;
        public long InsertId;

        #endregion

        #region .ctors
        public MySqlProtocol2(bool flag)
        {
            this.Packets = new PacketBuffer(flag);
            this.seed = new byte[20];
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns at once when t() is Failed. Unless t() is Receiving, pending results are drained
        /// and a last command is sent without waiting for a reply. The finally block closes the
        /// packet stream and marks Failed even when those steps throw, so a second Close does
        /// nothing.
        /// </summary>
        public override void Close()
        {
            if (this.t() == ResultState.Failed)
            {
                return;
            }

            try
            {
                if (this.t() != ResultState.Receiving)
                {
                    this.ReadAllResults(true);
                    this.r();
                    this.SendCommand(FieldType.Tiny, null, 0, true);
                }
            }
            finally
            {
                this.Packets.Close2();
                this.a(ResultState.Failed);
                // Finalization stays suppressed until ReleaseStatement queues a first id and
                // re-registers it.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Packs id as four little-endian bytes and sends them with the DateTime command code,
        /// waiting for one reply packet. For example, 0x01020304 is sent as 04 03 02 01.
        /// </summary>
        public override void ResetStatement(int id)
        {
            byte[] data = new byte[4];
            data[0] = (byte)id;
            data[1] = (byte)(id >> 8);
            data[2] = (byte)(id >> 16);
            data[3] = (byte)(id >> 24);

            this.r();
            this.SendCommand(FieldType.DateTime, data, 4, false);
            this.a(ResultState.Unset);
        }

        public override void ClearMoreResults()
        {
            // Clearing Bit3 makes HasMoreResults false, which ends the loop in ReadAllResults.
            this.ServerStatus &= ~ResultOptions.Bit3;
        }

        public override void ReadResponse(byte[] buffer, bool ignoreErrors)
        {
            // Nothing is outstanding when no further results are flagged and t() is Unset.
            // Receiving and Failed also leave the stream untouched.
            if ((!this.HasMoreResults() && (this.t() == ResultState.Unset)) ||
                (this.t() == ResultState.Receiving) ||
                (this.t() == ResultState.Failed))
            {
                return;
            }

            // Because && binds tighter than ||, a new result header is read either when more
            // results are flagged and t() is Unset, or whenever t() is EndOfData.
            if ((this.HasMoreResults()) &&
                 (this.t() == ResultState.Unset) ||
                 (this.t() == ResultState.EndOfData))
            {
                try
                {
                    this.Packets.ReadPacket();
                }
                catch (MySqlException ex)
                {
                    // On a read error Bit3 is cleared so callers stop looping. The error is
                    // swallowed only when ignoreErrors is set and IsConnectionLost is false.
                    this.ServerStatus &= ~ResultOptions.Bit3;
                    if ((!ignoreErrors) || (MySqlErrorMessages.IsConnectionLost(ex)))
                    {
                        throw;
                    }
                    return;
                }

                // A leading zero count marks a reply without a result set. Two more length-encoded
                // values are skipped, the status fields are read, and t() is left as it was.
                if (this.Packets.ReadLengthEncodedInt() == 0)
                {
                    this.Packets.ReadLengthEncodedInt();
                    this.Packets.ReadLengthEncodedInt();
                    this.ReadServerStatus();
                    return;
                }

                // For a real result set, this skip passes the column definitions up to their end
                // marker, and the skip below then passes the rows.
                this.SkipToEndOfData(buffer);
            }

            // When the header had already been consumed (t() Ready or Sending, for example), only
            // this skip runs and it reads past the remaining rows.
            this.SkipToEndOfData(buffer);
            // EndOfData makes the next ReadResponse call read the following result header.
            this.a(this.HasMoreResults() ? ResultState.EndOfData : ResultState.Unset);
        }

        /// <summary>
        /// Reads packets until one is at most 8 bytes long and starts with 254, then passes that
        /// packet to ParseOkPacket to read status and count.
        /// </summary>
        private void SkipToEndOfData(byte[] buffer)
        {
            int length;

            if (this.Packets.Compressed())
            {
                // In compressed mode each payload arrives as a new array, so the caller's buffer
                // is not filled.
                do
                {
                    buffer = this.Packets.ReadFullPayload();
                    length = buffer.Length;
                }
                while ((length > 8) || (buffer[0] != 254));
            }
            else
            {
                if (buffer == null)
                {
                    // A 64 KiB scratch buffer is created when the caller passes none.
                    // ReadAllResults passes its own, so all its iterations reuse one buffer.
                    buffer = new byte[65536];
                }

                do
                {
                    length = this.Packets.ReadPacketInto(buffer);
                }
                while ((length > 8) || (buffer[0] != 254));
            }

            this.ParseOkPacket(buffer, length);
        }

        /// <summary>
        /// Calls ReadResponse until Bit3 is clear. The base ReadAllResults in the finally block
        /// runs even when ReadResponse throws.
        /// </summary>
        public override void ReadAllResults(bool ignoreErrors)
        {
            try
            {
                byte[] buffer = new byte[65536];
                do
                {
                    this.ReadResponse(buffer, ignoreErrors);
                }
                while (this.HasMoreResults());
            }
            finally
            {
                base.ReadAllResults(ignoreErrors);
            }
        }

        /// <summary>
        /// Reads the little-endian status word at bytes 3 and 4 and, with bit 512, a 16-bit count
        /// at bytes 1 and 2 that is passed to d. For example, the bytes FE 02 01 0A 00 give count
        /// 258 and status 10. A null packet or one shorter than 5 bytes is ignored.
        /// </summary>
        public void ParseOkPacket(byte[] packet, int length)
        {
            // sanity check
            if ((packet == null) || (length < 5))
            {
                return;
            }


            // this is the end of record packet', read the data about state changes
            if ((this.IsProtocol41()) || ((this.serverCapabilities & 8192) != 0))
            {
                this.ServerStatus = (ResultOptions)(packet[3] + (packet[4] << 8));
            }

            // this is the end of record packet, another result set is following)
            if ((this.IsProtocol41()))
            {
                int count = packet[1] + (packet[2] << 8);
                this.d(count);
            }
        }

        /// <summary>
        /// Reads the same two fields as ParseOkPacket, but sequentially from the current packet
        /// position rather than at fixed offsets, so the status word must come before the count.
        /// </summary>
        private void ReadServerStatus()
        {
            // this is the end of record packet', read the data about state changes
            if ((this.IsProtocol41()) || ((this.serverCapabilities & 8192) != 0))
            {
                this.ServerStatus = (ResultOptions)this.Packets.ReadInt16();
            }

            // another result set is following
            if (this.IsProtocol41())
            {
                int count = this.Packets.ReadInt16();
                this.d(count);
            }
        }

        /// <summary>
        /// Starts a new outgoing packet: clears infoMessage and amh, resets the packet sequence and
        /// writes the command byte. SendCommand and PreparedResultReader.Release both rely on it.
        /// </summary>
        public void BeginCommand(FieldType command)
        {
            this.infoMessage = null;
            base.amh = 0;
            this.Packets.ResetSequence();
            this.Packets.WriteByte2((byte)command);
        }

        public void SendCommand(FieldType command, byte[] data, int length, bool noResponse)
        {
            // readTimeout is copied into the transport's SequenceNumber before every command; Open
            // does the same with connectTimeout.
            this.Packets.transport.SequenceNumber = this.readTimeout;
            this.BeginCommand(command);

            if (data != null)
            {
                this.Packets.WriteData(data, 0, length);
            }

            this.Packets.FinishPacket();
            // With noResponse the caller reads the reply itself, as ExecuteReader does through
            // ReadResultHeader.
            if (!noResponse)
            {
                try
                {
                    this.Packets.ReadPacket();
                }
                catch (MySqlException ex)
                {
                    // A connection-lost error leaves the state unchanged, while any other server
                    // error sets Unset. The exception is rethrown in both cases.
                    if (!MySqlErrorMessages.IsConnectionLost(ex))
                    {
                        this.a(ResultState.Unset);
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads the first reply packet after a query. A zero column count is an OK reply: amh,
        /// affectedRows, the status and the info message are read, and fields stays null. Any other
        /// count reads the column definitions through a ResultSetReader and a(), then sets Ready.
        /// </summary>
        public void ReadResultHeader(out ColumnMetadata[] fields, out int fieldCount)
        {
            try
            {
                this.Packets.ReadPacket();
            }
            catch (MySqlException ex)
            {
                if (!MySqlErrorMessages.IsConnectionLost(ex))
                {
                    this.a(ResultState.Unset);
                }
                // Bit3 is cleared on any read error, so ReadAllResults does not keep looping on a
                // failed reply.
                this.ServerStatus &= ~ResultOptions.Bit3;
                throw;
            }

            try
            {
                fieldCount = (int)this.Packets.ReadLengthEncodedInt();
                fields = null;

                if (fieldCount == 0)
                {
                    base.amh = this.Packets.ReadLengthEncodedInt();
                    this.affectedRows = this.Packets.ReadLengthEncodedInt();
                    this.ReadServerStatus();
                    this.infoMessage = this.Packets.ReadStringNul();
                }
                else
                {
                    base.amh = 0;
                    // A count of -1 is rejected. The catch below sets Ready, drains all results
                    // with errors ignored and rethrows.
                    if (fieldCount == -1)
                    {
                        throw new System.NotSupportedException("Not supported field count found.");
                    }

                    if ((this.ServerStatus & ResultOptions.Bit1) == 0)
                    {
                        this.ServerStatus |= ResultOptions.Bit0;
                    }

                    // Bytes left after the column count are read as one length-encoded value into
                    // InsertId.
                    if (this.Packets.Length() > this.Packets.Position())
                    {
                        this.InsertId = this.Packets.ReadLengthEncodedInt();
                    }

                    // The reader is created with 7 when bit 512 is set and with 5 otherwise. c()
                    // runs on it, and a() then builds fieldCount column descriptions from it.
                    ResultSetReader reader = new ResultSetReader(this, (this.IsProtocol41() ? 7 : 5));
                    reader.c();
                    fields = this.a(reader, fieldCount);
                    this.a(ResultState.Ready);
                }
            }
            catch (System.NotSupportedException)
            {
                // Also reached when column reading throws NotSupportedException, so any failure
                // here leaves the stream drained before the caller sees it.
                this.a(ResultState.Ready);
                this.ReadAllResults(true);
                throw;
            }
        }

        #region  Logic

        private bool IsProtocol41()
        {
            // Bit 512 decides the layouts used in ParseOkPacket, ReadServerStatus and
            // ReadResultHeader, and what Open passes to SqlStateEnabled.
            return ((this.serverCapabilities & 512) != 0);
        }

        /// <summary>
        /// Reads the server's reply to the credentials. Only with capability 32768 does it answer
        /// again. A one-byte packet starting with 254 is answered with the password through c(),
        /// followed by one more read. A 24-byte packet with a non-zero first byte is answered with
        /// a derived 20-byte hash, or through c() when that byte is 42.
        /// </summary>
        private void CompleteAuthentication(string password)
        {
            byte[] passwordHash = new byte[20];
            byte[] seededHash = new byte[20];

            int length;
            int position;
            byte[] seedBytes;

            this.Packets.ReadPacket();

            // seedBytes is the packet buffer itself, so every offset below counts from position in
            // that buffer.
            length = this.Packets.Length();
            position = this.Packets.Position();

            // read in the seed bytes
            seedBytes = this.Packets.Buffer();
            
            if ((this.serverCapabilities & 32768) != 0)
            {
                // we need to send something back to the server so it knows we are
                // 4.1.1 or newer
                if ((length == 1) && (seedBytes[position] == 254))
                {
                    this.Packets.ResetBuffers();
                    this.c(password);
                    this.Packets.FinishPacket();

                    // we need to read the results again because the server is going to send us
                    // an extra OK packet
                    this.Packets.ReadPacket();
                }
                else if ((length == 24) && (seedBytes[position] != 0))
                {
                    this.Packets.ResetBuffers();

                    if (seedBytes[position] != 42)
                    {
                        // passwordHash becomes SHA1 of the password, and seededHash becomes SHA1
                        // of four packet bytes followed by that hash. this.seed receives the
                        // packet bytes from position + 4 XORed with seededHash, and passwordHash
                        // is then XORed with this.seed before its 20 bytes are written.
                        HashPassword(passwordHash, password);
                        Buffer.BlockCopy(passwordHash, 0, seededHash, 0, 20);
                        HashWithSeed(seededHash, seedBytes, position);
                        XorBytes(seedBytes, position + 4, this.seed, seededHash, 20);
                        XorBytes(this.seed, 0, passwordHash, passwordHash, 20);

                        this.Packets.WriteData(passwordHash, 0, 20);
                    }
                    else
                    {
                        // Only this.seed is recomputed here; the password itself is then written
                        // through c().
                        XorBytes(seedBytes, position + 4, this.seed, seededHash, 20);
                        this.c(password);
                    }

                    this.Packets.FinishPacket();
                    // The server sends one more reply to this answer, and it is read before
                    // returning.
                    this.Packets.ReadPacket();
                }
            }
        }

        /// <summary>
        /// Encrypts a password using an SHA1 hash
        /// </summary>
        /// <param name="hash">Out. passed in 20 bytes array</param>
        /// <param name="password">The password.</param>
        private static void HashPassword(byte[] hash, string password)
        {
            // remove tabs from the password
            string _password = password.Replace(" ", "");
            _password = password.Replace("\t", "");

            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            // Encoding.Default depends on platform and system settings, so the bytes hashed for a
            // non-ASCII password can differ between machines.
            byte[] bytes = Encoding.Default.GetBytes(_password);

            // SHA-1 yields exactly 20 bytes, which fill the 20-byte array the caller passes as
            // hash.
            byte[] hashBytes = sha.ComputeHash(bytes);

            // now copy the hex bytes into our return array
            Buffer.BlockCopy(hashBytes, 0, hash, 0, hashBytes.Length);
        }

        /// <summary>
        /// Replaces hash with SHA1 of 24 bytes: four seed bytes from offset, followed by the
        /// current 20-byte hash.
        /// </summary>
        private static void HashWithSeed(byte[] hash, byte[] seedBytes, int offset)
        {
            byte[] buffer = new byte[24];

            // copy the seed into our buffer
            Buffer.BlockCopy(seedBytes, offset, buffer, 0, 4);

            // write the encrypted password into our buffer
            Buffer.BlockCopy(hash, 0, buffer, 4, 20);

            // now compute the hash and write it to the
            // encrypted_password buffer
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            byte[] result = sha.ComputeHash(buffer);

            Buffer.BlockCopy(result, 0, hash, 0, result.Length);
        }

        /// <summary>
        /// Sets target[i] to source[offset + i] XOR mask[i] for every i below length. target may be
        /// the same array as mask, as CompleteAuthentication uses it, because each byte is read
        /// before it is written.
        /// </summary>
        private static void XorBytes(byte[] source, int offset, byte[] target, byte[] mask, int length)
        {
            for (int i = 0; i < length; i++)
                target[i] = (byte)(source[offset + i] ^ mask[i]);
        }

        private struct RandomState
        {
            public long State;
            public long Increment;
            public long Modulus;
            public double Divisor;
        }

        /// <summary>
        /// State becomes (3 * State + Increment) mod Modulus, then Increment becomes (State +
        /// Increment + 33) mod Modulus, and State / Divisor is returned. For example, with State 1
        /// and Increment 2, State becomes 5, Increment becomes 40, and the result is 5 /
        /// 0x3fffffff.
        /// </summary>
        private static double NextRandom(ref RandomState random)
        {
            random.State = (random.State * 3 + random.Increment) % random.Modulus;
            random.Increment = (random.State + random.Increment + 33) % random.Modulus;
            return ((double)random.State / (double)random.Divisor);
        }

        private static void InitRandom(ref RandomState random, long seed1, long seed2)
        {
            // The modulus is also the divisor, so NextRandom always returns a value at or above 0
            // and below 1 for non-negative seeds.
            random.Modulus = 0x3fffffff;
            random.Divisor = random.Modulus;
            random.State = seed1 % random.Modulus;
            random.Increment = seed2 % random.Modulus;
        }

        /// <summary>
        /// Folds every password byte except space (0x20) and tab (9) into two running values, then
        /// masks both to 31 bits. result must have at least two elements.
        /// </summary>
        private static void HashOldPassword(long[] result, byte[] password)
        {
            long num = 0x501503fd;
            long num3 = 7;
            long num4 = 0x12345671;
            for (int i = 0; i < password.Length; i++)
            {
                if ((password[i] != 0x20) && (password[i] != 9))
                {
                    long num2 = (long)password[i];
                    num ^= ((num & 0x3f) + num3) * num2 + (num << 8);
                    num4 += (num4 << 8) ^ num;
                    num3 += num2;
                }
            }
            result[0] = num & 0x7fffffff;
            result[1] = num4 & 0x7fffffff;
        }

        private void WriteScrambledPassword(string passwordText)
        {
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            byte[] password = Encoding.Default.GetBytes(passwordText);

            byte[] hashPass = sha.ComputeHash(password);      // STEP 1: SHA_1(password)
            byte[] doubleHashPass = sha.ComputeHash(hashPass);// STEP 2: SHA_1(SHA_1(password))

            byte[] seedPass = new byte[40];
            // STEP 3: concat the seed and the double hashed pass
            // we will do step 4 and step 5 as encode is called
            Buffer.BlockCopy(this.seed, 0, seedPass, 0, 20);
            Buffer.BlockCopy(doubleHashPass, 0, seedPass, 20, 20);

            // Hashes the seed followed by SHA1(SHA1(password)). The call to a() below then
            // combines it with hashPass over 20 bytes.
            byte[] xorSeedPass = sha.ComputeHash(seedPass);

            // now we need to export our hashed passwords
            // we don't need to export our seed hashed password
            // because the server will compute it and match it
            // against the one we send back
            a(xorSeedPass, hashPass, 20);

            // Writes the 20 bytes as they stand after that call. Callers have already written the
            // 0x14 length byte in front of them.
            this.Packets.WriteBytes(xorSeedPass);
        }
        #endregion

        public override void ChangeDatabase(string database)
        {
            byte[] data = Encoding.Default.GetBytes(database);
            this.r();
            // Sends the name bytes with the Short command code and waits for one reply.
            // databaseName changes only after SendCommand returns, so a server error keeps the old
            // name.
            this.SendCommand(FieldType.Short, data, data.Length, false);
            this.a(ResultState.Unset);
            databaseName = database;
        }

        public override bool Ping()
        {
            // Every exception becomes false, so the caller cannot tell a lost connection from a
            // server error.
            try
            {
                this.r();
                this.SendCommand(FieldType.NewDate, null, 0, false);
                this.a(ResultState.Unset);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public override void Open(string host, string user, string password, string database, int port, string reserved, int flags, SshOptions sshOptions, SslOptions sslOptions, ProxyOptions proxyOptions, JallaRel.Common.HttpOptions httpOptions)
        {
            this.r();
            PacketBuffer packets = this.Packets;

            // Compression is switched off for the handshake and switched back on at the end only
            // if it was on before. If the handshake throws, it stays off.
            bool compressed = packets.Compressed();
            packets.Compressed(false);

            // Empty arguments fall back to the values stored by the previous Open, so a reopen can
            // pass nulls.
            if ((host == null) || (host.Length == 0))
            {
                host = this.serverName;
            }
            if ((user == null) || (user.Length == 0))
            {
                user = this.userName;
            }
            if ((password == null) || (password.Length == 0))
            {
                password = this.userPassword;
            }
            if ((database == null) || (database.Length == 0))
            {
                database = this.databaseName;
            }
            if (port == 0)
            {
                port = this.serverPort;
            }

            // Stays the only status flag until the greeting supplies a status word.
            this.ServerStatus = (ResultOptions.Bit1);

            // A fresh transport is built only for Closed or Connecting. In any other state the
            // existing transport is reused, and error 2046 is raised when there is none.
            if ((this.connectionState == ConnectionState.Closed) ||
                (this.connectionState == ConnectionState.Connecting))
            {

                // setup the connection
                if (port == 0)
                    port = 3306;

                // The port falls back to 3306 just above, and the host falls back to localhost
                // here, when neither the argument nor an earlier Open supplied one.
                if ((host == null) || (host.Length == 0))
                    host = "localhost";

                // SSH options take precedence over SSL options, and both take precedence over the
                // proxy stream built from proxyOptions and httpOptions.
                if (sshOptions != null)
                {
                    MySqlNativeStream sshStream = new MySqlNativeStream(host, port);
                    sshStream.SetServer(sshOptions.Host);
                    sshStream.SetPort(sshOptions.Port);
                    sshStream.SetUser(sshOptions.User);
                    sshStream.SetPassword(sshOptions.Password);

                    packets.transport = sshStream;
                }
                else if (sslOptions != null)
                {
                    try
                    {
                        SslSocketStream sslStream = new SslSocketStream(host, port);
                        if (sslOptions.CACert != null && sslOptions.CACert.Length != 0)
                        {
                            sslStream.SetRootCertificate(sslOptions.CACert);
                        }
                        // A client certificate needs both Cert and Key. Giving only one of them
                        // throws ArgumentException, which the catch wraps as error 2013 like any
                        // other SSL setup failure.
                        if (sslOptions.Cert != null && sslOptions.Cert.Length != 0 && sslOptions.Key != null && sslOptions.Key.Length != 0)
                        {
                            sslStream.SetClientCertificate(sslOptions.Cert, sslOptions.Key);
                        }
                        else if (sslOptions.Cert != null && sslOptions.Cert.Length != 0 || sslOptions.Key != null && sslOptions.Key.Length != 0)
                        {
                            throw new System.ArgumentException("Invalid client certificate parameters.");
                        }
                        sslStream.SetCipherList(sslOptions.CipherList);
                        packets.transport = sslStream;
                    }
                    catch (System.Exception ex)
                    {
                        throw new MySqlException(2013, ex);
                    }
                }
                else
                {
                    packets.transport = new ProxyTunnelStream(host, port, proxyOptions, httpOptions);
                }
            }
            else if (packets.transport == null)
            {
                throw new MySqlException(2046, MySqlErrorMessages.GetMessage(2046));
            }

            // connectTimeout goes into SequenceNumber before Flush; the next SendCommand replaces
            // it with readTimeout.
            packets.transport.SequenceNumber = this.connectTimeout;
            try
            {
                packets.transport.Flush();
            }
            catch (ProxyException ex)
            {
                // A proxy failure yields error 2003 with the proxy message appended and leaves the
                // state alone. Any other failure also yields 2003 but first sets Failed.
                throw new MySqlException(2003, MySqlErrorMessages.GetMessage(2003, host, (object)10061) + "\r\nProxy: " + ex.Message);
            }
            catch
            {
                this.a(ResultState.Failed);
                throw new MySqlException(2003, MySqlErrorMessages.GetMessage(2003, host, (object)10061));
            }

            // read the packet from the server
            packets.ReadPacket();

            // Check if the packet returned is supported initial packet from the server
            if (packets.ReadUInt8() != 10)
            {
                // Any first greeting byte other than 10 ends Open with error 2007 before anything
                // is sent.
                throw new MySqlException(2007);
            }

            // Greeting fields are read in this order: a NUL-terminated version string, a 32-bit
            // value kept in amd (returned by GetConnectionId), then the first 8 seed bytes.
            this.ServerVersion = packets.ReadStringNul();
            this.amd = packets.ReadInt32();
            this.dataSource = host + " via TCP/IP";

            packets.ReadBytes(this.seed, 0, 8);

            int length = packets.Length();
            int position = packets.Position();
            // position is taken before the extra byte is skipped. The capabilities therefore sit
            // at position + 1, the status at position + 4, and the last 12 seed bytes at position
            // + 19.
            packets.Position(packets.Position() + 1); // one extra byte

            if (length >= position + 1)
            {
                // Two bytes little-endian; for example, 0x0C then 0x02 give 0x020C.
                this.serverCapabilities = packets.ReadUInt8() + (packets.ReadUInt8() << 8);
            }

            // PacketBuffer learns whether bit 512 is set before any later packet is parsed.
            packets.SqlStateEnabled(this.IsProtocol41());
            if (length >= position + 18)
            {
                packets.ReadUInt8();
                this.ServerStatus = (ResultOptions)packets.ReadInt16();
                packets.Position(position + 18 + 1);
            }

            // hasChallenge is true only when all 20 seed bytes were read. Otherwise only 8 are
            // known, and a filler is sent in place of the scrambled password.
            bool hasChallenge = false;
            if (length >= position + 18 + 20 - 8)
            {
                packets.ReadBytes(this.seed, 8, 12);
                hasChallenge = true;
            }

            this.serverName = host;
            this.serverPort = port;
            packets.ResetBuffers();

            // The requested flags are ORed with the stored flags, the default flags and 512, and
            // bit 8 is added when a database name is given.
            flags |= this.clientFlags | 107141 | 512;

            if ((database != null) && (database.Length != 0))
            {
                flags |= 8;
            }

            // Since & binds tighter than |, bits 32, 512 and 2048 are first cleared, then kept
            // only where the server advertises them, with 1024 always allowed. For example, flags
            // 0x0A28 with capabilities 0x0208 give 0x0208.
            flags = flags & ~(32 | 512 | 2048) | flags & (this.serverCapabilities | 1024);

            // 32 is set again when the buffer was compressed and 2048 when SSL options exist, even
            // if the mask above removed them; 131072 is always set.
            if (compressed)
            {
                flags |= 32;
            }

            if (sslOptions != null)
            {
                flags |= 2048;
            }

            flags |= 131072;

            // With 512 the header holds the 32-bit flags, the 32-bit value 1073741824, the byte 8
            // and 23 zero bytes. Without 512 it holds 16-bit flags and a 24-bit zero.
            if ((flags & 512) != 0)
            {
                packets.WriteInt32(flags);
                packets.WriteInt32(1073741824);

                packets.WriteByte2((byte)0x08);

                byte[] filler = new byte[23];
                packets.WriteBytes(filler);
            }
            else
            {
                packets.WriteInt16(flags);
                packets.WriteInt24(0);
            }

            // The negotiated flags are kept, so the next Open starts from them.
            this.clientFlags = flags;

            // do we need to handshake with an ssl authentication request?
            if ((flags & 2048) != 0)
            {
                // handshake packet
                packets.FinishPacket();
                ((SslSocketStream)packets.transport).SetSecure(true);
            }

            // When 2048 was set, the header was already sent as its own packet and the stream
            // switched to secure mode above, so the user, password and database go out in a second
            // packet.
            if ((user != null) && (user.Length != 0))
            {
                packets.WriteStringNul(user);
            }
            else
            {
                packets.WriteByte2((byte)0);
            }

            // With capability 32768 and a full seed, the byte 0x14 is followed by the 20-byte
            // scramble. With 32768 but only 8 seed bytes, eight bytes of 120 and a zero are
            // written. Without 32768 the password goes through c(). An empty password is always a
            // single zero byte.
            if ((this.serverCapabilities & 32768) != 0)
            {
                if ((password != null) && (password.Length != 0))
                {
                    if (hasChallenge)
                    {
                        packets.WriteByte2((byte)(0x14)); // what we are sending is 20 bytes (SHA1) long
                        this.WriteScrambledPassword(password);
                    }
                    else
                    {
                        packets.WriteFill((byte)120, 8);
                        packets.WriteByte2((byte)0x00);
                    }
                }
                else
                {
                    packets.WriteByte2((byte)0);
                }
            }
            else
            {
                if ((password != null) && (password.Length != 0))
                {
                    this.c(password);
                }
                else
                {
                    packets.WriteByte2((byte)0);
                }
            }

            // The name is sent, and databaseName updated, only when server capability 8 is set.
            // Otherwise the string '\0' goes through WriteStringNul.
            if ((database != null) && (database.Length != 0)
                && ((this.serverCapabilities & 8) != 0))
            {
                packets.WriteStringNul(database);
                this.databaseName = database;
            }
            else
            {
                packets.WriteStringNul('\0'.ToString());
            }

            // The length is set to one less than what was written before the packet is finished.
            packets.SetLength2(packets.Length() - 1);

            packets.FinishPacket();

            // Reads the server's reply to the credentials and, depending on it, answers again.
            this.CompleteAuthentication(password);

            if (compressed)
            {
                packets.Compressed(true);
            }

            // Reached only when every handshake step above finished without throwing.
            this.a(ResultState.Unset);
        }

        public override DbCommand CreateStatementReader(byte[] command, int length)
        {
            // The new reader sends the prepare request and reads the server's reply before it is
            // returned.
            PreparedResultReader reader = new PreparedResultReader(this);
            reader.ReadPrepareResponse(command, length);
            return reader;
        }

        public override ResultReader ExecuteReader(byte[] command, int length, bool fetchAll)
        {
            this.r();
            // While more results are pending, nothing is sent and the next result header is read,
            // so repeated calls step through a multi-result reply.
            if (!this.HasMoreResults())
            {
                // The last byte of command is left out of the packet.
                this.SendCommand(FieldType.Long, command, length - 1, true);
            }

            // execute the query
            ColumnMetadata[] fields;
            int fieldCount;

            // An OK reply leaves fields null; both factories then return null, and the state is
            // set to Unset below.
            this.ReadResultHeader(out fields, out fieldCount);
            ResultReader reader;
            if (fetchAll)
            {
                reader = this.CreateBufferedReader(fields, fieldCount);
            }
            else
            {
                reader = this.CreateStreamingReader(fields, fieldCount);
            }
            
            // ami gets the reader's Position, or 0 without a reader; SetRecordCounts also writes
            // this field.
            this.ami = ((reader != null) ? reader.Position() : 0);

            if (reader == null)
            {
                this.a(ResultState.Unset);
            }

            return reader;
        }

        private ResultReader CreateBufferedReader(ColumnMetadata[] fields, int fieldCount)
        {
            // Buffered mode runs c() on the reader straight away and sets Unset.
            if (fields == null)
            {
                return null;
            }

            // Error 2014 is raised unless ReadResultHeader left the state Ready.
            if (this.t() != ResultState.Ready)
            {
                throw new MySqlException(2014);
            }

            ResultSetReader reader = new ResultSetReader(this, fields, fieldCount, false);
            reader.c();
            this.a(ResultState.Unset);

            return reader;
        }

        /// <summary>
        /// Differs from the buffered version only in that it does not call c() and sets Sending
        /// instead of Unset.
        /// </summary>
        private ResultReader CreateStreamingReader(ColumnMetadata[] fields, int fieldCount)
        {
            if (fields == null)
            {
                return null;
            }

            if (this.t() != ResultState.Ready)
            {
                throw new MySqlException(2014);
            }

            ResultSetReader reader = new ResultSetReader(this, fields, fieldCount, false);
            this.a(ResultState.Sending);

            return reader;
        }

        /// <summary>
        /// Only queues the id for a later CloseStatements; nothing is sent here. An id of -1 has
        /// already been released and is ignored.
        /// </summary>
        public override void ReleaseStatement(DbCommand command)
        {
            PreparedResultReader reader = (PreparedResultReader)command;

            if (reader.GetStatementId() != -1)
            {
                int[] statements;

                lock (this.statementsToClose.SyncRoot)
                {
                    // A full array doubles; for example, 8 slots become 16 with the 8 queued ids
                    // copied over.
                    if (this.amg == this.statementsToClose.Length)
                    {
                        statements = new int[this.statementsToClose.Length * 2];
                        Array.Copy(this.statementsToClose, 0, statements, 0, this.amg);
                        this.statementsToClose = statements;
                    }
                    this.statementsToClose[this.amg++] = reader.GetStatementId();
                    reader.ResetStatementId();

                    // Queuing the first id re-registers this object for finalization, which Close
                    // suppressed.
                    if (this.amg == 1)
                    {
                        GC.ReRegisterForFinalize(this);
                    }
                }
            }
        }

        /// <summary>
        /// Sends one packet per queued id, holding the byte 25 and the 32-bit id, each flushed with
        /// a reset sequence and with no reply read. Afterwards the count is zero, and an array of
        /// 128 or more slots is replaced by a new 8-slot array.
        /// </summary>
        protected override void CloseStatements()
        {
            int index;

            lock (this.statementsToClose.SyncRoot)
            {
                if (this.amg > 0)
                {
                    for (index = 0; index < this.amg; index++)
                    {
                        this.Packets.ResetBuffers();
                        this.Packets.WriteByte2((byte)25);
                        this.Packets.WriteInt32(this.statementsToClose[index]);
                        this.Packets.FlushAndResetSequence();
                    }
                    if (this.statementsToClose.Length >= 128)
                    {
                        this.statementsToClose = new int[8];
                    }
                    this.amg = 0;
                }
            }
        }

        /// <summary>
        /// Writes command byte 17, then user, password and database in the same encoding as the
        /// credential part of Open. Under capability 32768 it always sends the 20-byte scramble,
        /// using the seed as it now stands, and it does not update userName or databaseName.
        /// </summary>
        public override void SendChangeUser(string user, string password, string database)
        {
            this.Packets.ResetSequence();
            this.Packets.WriteByte2((byte)17);

            if ((user != null) && (user.Length != 0))
            {
                this.Packets.WriteStringNul(user);
            }
            else
            {
                this.Packets.WriteByte2((byte)0);
            }
            
            if ((this.serverCapabilities & 32768) != 0)
            {
                if ((password != null) && (password.Length != 0))
                {
                    this.Packets.WriteByte2((byte)(0x14));
                    this.WriteScrambledPassword(password);
                }
                else
                {
                    this.Packets.WriteByte2((byte)0);
                }
            }
            else
            {
                if ((password != null) && (password.Length != 0))
                {
                    this.c(password);
                }
                else
                {
                    this.Packets.WriteByte2((byte)0);
                }
            }

            if ((database != null) && (database.Length != 0)
                && ((this.serverCapabilities & 8) != 0))
            {
                this.Packets.WriteStringNul(database);
            }
            else
            {
                this.Packets.WriteStringNul('\0'.ToString());
            }

            this.Packets.SetLength2(this.Packets.Length() - 1);

            this.Packets.FinishPacket();
            // The server's reply is handled the same way as after Open.
            this.CompleteAuthentication(password);
        }

        /// <summary>
        /// PreparedResultReader.FetchAllRows calls this with the reader's start and end positions.
        /// </summary>
        public void SetRecordCounts(long startPosition, long endPosition)
        {
            base.amh = startPosition;
            base.ami = endPosition;
        }

        #region Properties
        public override long GetAffectedRows()
        {
            return this.affectedRows;
        }

        public override string GetInfoMessage()
        {
            return this.infoMessage;
        }

        public override int GetConnectionId()
        {
            return base.amd;
        }

        public override string GetServerVersion()
        {
            return this.ServerVersion;
        }

        public override string GetProtocolVersion()
        {
            // Always returns "10", the same value Open requires as the first greeting byte.
            return 10.ToString();
        }

        public override string GetClientVersion()
        {
            return "4.1";
        }

        public override string GetStatistics()
        {
            // Reads the whole reply packet as text; the finally block sets Unset even when the
            // command throws.
            this.r();
            try
            {
                this.SendCommand(FieldType.Int24, null, 0, false);
                string result = this.Packets.ReadString(this.Packets.Length());
                return result;
            }
            finally
            {
                this.a(ResultState.Unset);
            }
        }

        public override string GetDataSource()
        {
            return this.dataSource;
        }

        public override int GetReadTimeout()
        {
            return this.readTimeout;
        }

        public override void SetReadTimeout(int value)
        {
            // Takes effect at the next SendCommand, which copies it into the transport.
            this.readTimeout = value;
        }

        public override void SetConnectionState(ConnectionState value)
        {
            this.connectionState = value;
        }

        public override void SetBuffered(bool value)
        {
            // Turns packet compression on or off. Open switches it off for the handshake and
            // restores the earlier setting afterwards.
            this.Packets.Compressed(value);
        }

        public override void SetConnectTimeout(int value)
        {
            // Read only by the next Open.
            this.connectTimeout = value;
        }

        public override bool HasMoreResults()
        {
            // Driven by Bit3 of ServerStatus, which the greeting and end and OK packets set, and
            // which ClearMoreResults and the error paths clear.
            return ((this.ServerStatus & ResultOptions.Bit3) != 0);
        }
        #endregion

        #endregion
    }
}
