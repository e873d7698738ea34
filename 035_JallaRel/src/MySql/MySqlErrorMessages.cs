/*
 * Maps the driver's client-side error codes to English message templates and fills in call
 * arguments. Codes from 2000 upward index a single string array that the static constructor fills
 * once. Each GetMessage overload subtracts the base code and passes the template to string.Format
 * with the arguments it receives. IsConnectionLost groups one client code with two lower network
 * codes, so callers can tell a dropped connection from other failures in a MySqlException.
 */
using System;

namespace JallaRel.MySql
{
    // internal class to
    // provide constants and utility functions that hide details
    // of translating from client errors to server errors.

    internal class MySqlErrorMessages {
        // Client sides error codes specific to MySQL
        private const int ClientErrorMin = 2000;
		/// <summary>
		/// 1156 and 1157 lie below ClientErrorMin, so they have no entry in ErrorMessages.
		/// GetMessage with either would compute a negative index and throw
		/// IndexOutOfRangeException; in this file only IsConnectionLost uses them.
		/// </summary>
		public const int	NetworkErrorCode = 1156;
		public const int	NetworkErrorAltCode = 1157;
		/// <summary>
		/// Codes run without gaps from 2000 (this one, index 0) to 2047
		/// (InvalidConnectionHandleErrorCode, index 47), one per array entry. Adding a code means
		/// appending both a constant and a message at the same offset.
		/// </summary>
		public const int	UnknownErrorCode = ClientErrorMin;
		public const int	UnixSocketCreateErrorCode = (ClientErrorMin + 1);
		public const int	LocalSocketConnectErrorCode = (ClientErrorMin + 2);
		public const int	TcpConnectErrorCode = (ClientErrorMin + 3);
		public const int	TcpSocketCreateErrorCode = (ClientErrorMin + 4);
		public const int	UnknownHostErrorCode = (ClientErrorMin + 5);
		public const int	ServerGoneAwayErrorCode = (ClientErrorMin + 6);
		public const int	ProtocolMismatchErrorCode = (ClientErrorMin + 7);
		public const int	OutOfMemoryErrorCode = (ClientErrorMin + 8);
		public const int	WrongHostInfoErrorCode = (ClientErrorMin + 9);
		/// <summary>
		/// The entries for the NameCode constants read as connection descriptions, such as "{0} via
		/// TCP/IP", rather than as failures.
		/// </summary>
		public const int	LocalhostSocketNameCode = (ClientErrorMin + 10);
		public const int	TcpConnectionNameCode = (ClientErrorMin + 11);
		public const int	HandshakeErrorCode = (ClientErrorMin + 12);
		public const int	LostConnectionErrorCode = (ClientErrorMin + 13);
		public const int	CommandsOutOfSyncErrorCode = (ClientErrorMin + 14);
		public const int	NamedPipeNameCode = (ClientErrorMin + 15);
		public const int	NamedPipeWaitErrorCode = (ClientErrorMin + 16);
		public const int	NamedPipeOpenErrorCode = (ClientErrorMin + 17);
		public const int	NamedPipeStateErrorCode = (ClientErrorMin + 18);
		public const int	CharsetInitErrorCode = (ClientErrorMin + 19);
		public const int	PacketTooLargeErrorCode = (ClientErrorMin + 20);
		public const int	EmbeddedServerCode = (ClientErrorMin + 21);
		public const int	ShowSlaveStatusErrorCode = (ClientErrorMin + 22);
		public const int	ShowSlaveHostsErrorCode = (ClientErrorMin + 23);
		public const int	SlaveConnectErrorCode = (ClientErrorMin + 24);
		public const int	MasterConnectErrorCode = (ClientErrorMin + 25);
		public const int	SslErrorCode = (ClientErrorMin + 26);
		public const int	MalformedPacketErrorCode = (ClientErrorMin + 27);
		public const int	NullPointerErrorCode = (ClientErrorMin + 28);
		public const int	StatementNotPreparedErrorCode = (ClientErrorMin + 29);
		public const int	ParametersMissingErrorCode = (ClientErrorMin + 30);
		public const int	DataTruncatedErrorCode = (ClientErrorMin + 31);
		public const int	NoParametersErrorCode = (ClientErrorMin + 32);
		public const int	InvalidParameterNumberErrorCode = (ClientErrorMin + 33);
		public const int	LongDataErrorCode = (ClientErrorMin + 34);
		public const int	UnsupportedBufferErrorCode = (ClientErrorMin + 35);
		public const int	SharedMemoryCode = (ClientErrorMin + 36);
		public const int	SharedMemoryRequestErrorCode = (ClientErrorMin + 37);
		public const int	SharedMemoryAnswerErrorCode = (ClientErrorMin + 38);
		public const int	SharedMemoryFileMappingErrorCode = (ClientErrorMin + 39);
		public const int	SharedMemoryMapViewErrorCode = (ClientErrorMin + 40);
		public const int	SharedMemoryClientFileMappingErrorCode = (ClientErrorMin + 41);
		public const int	SharedMemoryClientMapViewErrorCode = (ClientErrorMin + 42);
		public const int	SharedMemoryClientEventErrorCode = (ClientErrorMin + 43);
		public const int	SharedMemoryServerAbandonedErrorCode = (ClientErrorMin + 44);
		public const int	SharedMemorySendRequestErrorCode = (ClientErrorMin + 45);
		public const int	WrongProtocolErrorCode = (ClientErrorMin + 46);
		public const int	InvalidConnectionHandleErrorCode = (ClientErrorMin + 47);

		// Error messages for client.  This structure is always indexed by (code - ClientErrorMin), so do
		// not change the order here!
        public static readonly string[] ErrorMessages;

        /// <summary>
        /// Returns the raw template with any {n} placeholders left unfilled; for example,
        /// GetMessage(2006) reads index 6, "MySQL server has gone away". Any code outside 2000 to
        /// 2047 throws IndexOutOfRangeException.
        /// </summary>
        public static string GetMessage(int code)
        {
            return ErrorMessages[code - UnknownErrorCode];
        }

        public static string GetMessage(int code, object arg0)
        {
            // If the template has more placeholders than arguments, string.Format throws
            // FormatException, and extra arguments are ignored. For example,
            // LocalSocketConnectErrorCode at index 2 needs {0} and {1}, so it fails with one
            // argument.
            return string.Format(ErrorMessages[code - UnknownErrorCode], arg0);
        }

        public static string GetMessage(int code, object arg0, object arg1)
        {
            // Example: GetMessage(TcpConnectErrorCode, "db1", 5) reads index 2003 − 2000 = 3 and
            // yields "Can't connect to MySQL server on 'db1' (5)".
            return string.Format(ErrorMessages[code - UnknownErrorCode], arg0, arg1);
        }

        public static string GetMessage(int code, object arg0, object arg1, object arg2)
        {
            // This three-argument form fits the named-pipe templates at indexes 16 to 18, which
            // take a host, a pipe and an error value.
            return string.Format(ErrorMessages[code - UnknownErrorCode], arg0, arg1, arg2);
        }

        public static string GetMessage(int code, object[] args)
        {
            // Element n of args fills placeholder {n}, for callers that build their argument list
            // at run time.
            return string.Format(ErrorMessages[code - UnknownErrorCode], args);
        }

        public static bool IsConnectionLost(MySqlException exception)
        {
            // A null exception throws NullReferenceException here.
            int errorCode = exception.Code;
            // Only the code is compared and no message is looked up, so the two network codes
            // outside the table are safe to test here.
            return errorCode == LostConnectionErrorCode || errorCode == NetworkErrorCode || errorCode == NetworkErrorAltCode;
        }
        /// <summary>
        /// Runs before the first call of any GetMessage overload or read of ErrorMessages, so every
        /// lookup sees the filled array.
        /// </summary>
        static MySqlErrorMessages()
        {
            // The 48 entries are in code order: position i holds the text for code 2000 + i.
            // Reordering or inserting an entry shifts every later message onto the wrong code.
            ErrorMessages = new string[48] { "Unknown MySQL error", "Can't create UNIX socket ({0})", "Can't connect to local MySQL server through socket '{0}' ({1})", "Can't connect to MySQL server on '{0}' ({1})", "Can't create TCP/IP socket ({0})", "Unknown MySQL Server Host '{0}' ({1})", "MySQL server has gone away", "Protocol mismatch. Server Version = {0} Client Version = {1}", "MySQL client run out of memory", "Wrong host info", "Localhost via UNIX socket", "{0} via TCP/IP", "Error in server handshake", "Lost connection to MySQL server during query", "Commands out of sync;  You can't run this command now", "{0} via named pipe", "Can't wait for named pipe to host: {0}  pipe: {1} ({2})", "Can't open named pipe to host: {0}  pipe: {1} ({2})", "Can't set state of named pipe to host: {0}  pipe: {1} ({2})", "Can't initialize character set {0} (path: {1})", "Got packet bigger than 'max_allowed_packet'", "Embedded server", "Error on SHOW SLAVE STATUS:", "Error on SHOW SLAVE HOSTS:", "Error connecting to slave:", "Error connecting to master:", "SSL connection error", "Malformed packet", "Invalid use of null pointer", "Statement not prepared", "Not all parameters data supplied", "Data truncated", "No parameters exists in the statement", "Invalid parameter number", "Can't send long data for non string or binary data types (parameter: {0})", "Using unsupported buffer type: {0}  (parameter: {1})", "Shared memory ({0})", "Can't open shared memory. Request event don't create  ({0})", "Can't open shared memory. Answer event don't create  ({0})", "Can't open shared memory. File mapping don't create  ({0})", "Can't open shared memory. Map of memory don't create  ({0})", "Can't open shared memory. File mapping don't create for client ({0})", "Can't open shared memory. Map of memory don't create for client ({0})", "Can't open shared memory. {0} event don't create for client ({1})", "Can't open shared memory. Server abandoded and don't sent the answer event ({0})", "Can't open shared memory. Can't send the request event to server ({0})", "Wrong or unknown protocol", "Invalid connection handle" };
        }
    }
}
