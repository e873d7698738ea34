/*
 * Runs the connection-startup exchange with a PostgreSQL server over the connection's message
 * stream, handling both protocol 2.0 and 3.0 framing. Authenticate answers authentication requests
 * until the server reports success. ProcessStartupResponses collects messages up to the backend
 * key data, and ReadUntilReady reads up to ReadyForQuery; both stop on a notice or notification
 * only to record it on the connection. Error and notice bodies are parsed by ReadError, which in
 * 3.0 also sends a Sync after most errors. In 3.0 each message carries a length word after its
 * type byte, and the callers skip it except where the body's reader consumes it.
 */
namespace JallaRel.PostgreSql
{
  using System;
  using System.Collections;
  using System.Text;
  using System.Net;
  using System.Security.Cryptography;

  using JallaRel.Common;

  internal sealed class PgSqlMessageProcessor
  {
    private PgSqlMessageStream m_protocol;
    private PgSqlConnectionContext m_conn;
    private ProtocolVersion m_protoVer;

    public PgSqlMessageProcessor(PgSqlConnectionContext conn, ProtocolVersion protoVer)
    {
      m_conn = conn;
      m_protocol = conn.GetProtocol();
      m_protoVer = protoVer;
    }

    // Negotiates the authentication scheme to be used.
    public void Authenticate(string username, string password)
    {
      char msgType;
      int msgLength = 0;
      PgSqlException errorMessage = null;
      bool firstIteration = true;

      do
      {
        // The first message is answered by throwing its text read as a single string, while later
        // error messages are parsed field by field through ReadError.
        msgType = m_protocol.ReadMessageType();

        if (msgType == 'E')
        {
          if (!firstIteration)
          {
            errorMessage = new PgSqlException(this.ReadError(msgType));
            throw errorMessage;
          }
          else
          {
            string error = m_protocol.ReadString();
            firstIteration = false;
            throw new PgSqlException(error);
          }
        }
        else if (msgType == 'R')
        {
          if (m_protoVer == ProtocolVersion.Ver30)
          {
            // Skips the 3.0 length word so that the next read yields the authentication code.
            m_protocol.ReadInt32();
          }

          firstIteration = false;
          // Despite its name, msgLength holds the authentication code, and the loop repeats until
          // that code equals AuthenticationOk.
          msgLength = m_protocol.ReadInt32();
          AuthenticationMethod authMethod = (AuthenticationMethod)msgLength;

          switch (authMethod)
          {
            case AuthenticationMethod.AuthenticationOk:
              break;
            case AuthenticationMethod.AuthenticationCleartextPassword:
              // Each password reply is followed by another 'R' message, which the next pass of the
              // loop reads.
              this.SendPasswordPacket(password);
              break;
            case AuthenticationMethod.AuthenticationCryptPassword:
              this.SendCryptPasswordPacket(password);
              break;
            case AuthenticationMethod.AuthenticationMD5Password:
              this.SendMD5PasswordPacket(username, password);
              break;
            case AuthenticationMethod.AuthenticationKerberosV4:
            case AuthenticationMethod.AuthenticationKerberosV5:
            case AuthenticationMethod.AuthenticationSCMCredential:
              throw new PgSqlException(ErrorMessages.GetString("Auth_Method_NotSupported"));
            default:
              throw new PgSqlException(ErrorMessages.GetString("Unexpected_Auth_Method"));
          }
        }
        else
        {
          throw new PgSqlException(ErrorMessages.GetString("Unexpected_Server_Response"));
        }
      }
      while (msgLength != (int)AuthenticationMethod.AuthenticationOk);
    }

    // Reads all server messages until Backend Key message.
    public void ProcessStartupResponses(ref int pid, ref int secretKey)
    {
      char msgType;
      Hashtable parameterList = new Hashtable();
      PgSqlException error = null;
      
      do
      {
        msgType = m_protocol.ReadMessageType();

        // The 3.0 length word is skipped here, before the body is read, except for messages whose
        // readers consume it themselves.
        if (m_protoVer == ProtocolVersion.Ver30 && msgType != 'E' && msgType != 'N' && msgType != 'A')
        {
          m_protocol.ReadInt32();
        }

        switch (msgType)
        {
          case 'K':
            // The backend process id and secret key are handed back through the ref parameters,
            // and reading this message ends the loop.
            pid = m_protocol.ReadInt32();
            secretKey = m_protocol.ReadInt32();
            break;
          case 'E':
            error = new PgSqlException(this.ReadError(msgType));
            throw error;
          case 'N':
            PgSqlErrorCollection warnings = new PgSqlErrorCollection();
            warnings.Add(this.ReadError(msgType));
            m_conn.SaveWarnings(warnings);
            break;
          case 'A':
            this.ReadNotification();
            break;
          case 'S':
            string parameterName = m_protocol.ReadString();
            string parameterValue = m_protocol.ReadString();
            // A repeated parameter name overwrites the earlier value.
            parameterList[parameterName] = parameterValue;
            break;
          default:
            throw new PgSqlException(ErrorMessages.GetString("Unexpected_Server_Response"));
        }
      } while (msgType != 'K');
    }

    // Reads all server messages until receive ReadyForQuery message.
    public void ReadUntilReady()
    {
      char msgType;
      PgSqlException error = null;
      
      // The loop repeats after a notice ('N') or a notification ('A'). Any other accepted message
      // ends the call.
      do
      {
        msgType = m_protocol.ReadMessageType();

        if (m_protoVer == ProtocolVersion.Ver30 && msgType != 'E' && msgType != 'N' && msgType != 'A')
        {
          m_protocol.ReadInt32();
        }

        switch (msgType)
        {
          case 'Z':
            if (m_protoVer == ProtocolVersion.Ver30)
            {
              // Protocol 3.0 adds one status byte after ReadyForQuery; it is read and discarded.
              m_protocol.ReadMessageType();
            }
            break;
          case 'E':
            error = new PgSqlException(this.ReadError(msgType));
            throw error;
          case 'A':
            this.ReadNotification();
            break;
          case 'N':
            PgSqlErrorCollection warnings = new PgSqlErrorCollection();
            warnings.Add(this.ReadError(msgType));
            m_conn.SaveWarnings(warnings);
            break;
          default:
            throw new PgSqlException(ErrorMessages.GetString("Unexpected_Server_Response"));
        }
      } while (msgType == 'N' || msgType == 'A');
    }

    // Processes a cleartext-password authentication request.
    private void SendPasswordPacket(string password)
    {
      if (m_protoVer == ProtocolVersion.Ver30)
      {
        m_protocol.WriteMessageType('p');
      }

      // The length counts the 4-byte word itself, the characters and one terminating byte, e.g. 8
      // for the password "abc".
      m_protocol.WriteInt32(4 + password.Length + 1);
      m_protocol.WriteString(password);
      m_protocol.SendMessage();
    }

    // Processes a crypt-password authentication request.
    private void SendCryptPasswordPacket(string password)
    {  
      byte[] salt = new byte[2];
      // The two salt bytes follow the authentication code in the same message and are read one
      // byte at a time.
      salt[0] = (byte)m_protocol.ReadMessageType();
      salt[1] = (byte)m_protocol.ReadMessageType();
      string crypt_salt = Encoding.ASCII.GetString(salt, 0, 2);
      string crypt_pwd = PgSqlCrypt.Encrypt(crypt_salt, password);

      if (m_protoVer == ProtocolVersion.Ver30)
      {
        m_protocol.WriteMessageType('p');
      }

      m_protocol.WriteInt32(4 + crypt_pwd.Length + 1);
      m_protocol.WriteString(crypt_pwd);
      m_protocol.SendMessage();
    }

    // Processes an MD5-crypt-password authentication request.
    private void SendMD5PasswordPacket(string username, string password)
    {
      // The four salt bytes follow the authentication code in the same message.
      byte[] salt = new byte[4];
      salt[0] = (byte)m_protocol.ReadMessageType();
      salt[1] = (byte)m_protocol.ReadMessageType();
      salt[2] = (byte)m_protocol.ReadMessageType();
      salt[3] = (byte)m_protocol.ReadMessageType();

      // Hashes the password!
      MD5CryptoServiceProvider md5provider = new MD5CryptoServiceProvider();
      // The first hash covers the password followed by the user name. Encoding.ASCII writes one
      // byte per character, which is why the buffer is sized from the two string lengths.
      byte[] temp = new byte[username.Length + password.Length];
      Encoding.ASCII.GetBytes(password, 0, password.Length, temp, 0);
      Encoding.ASCII.GetBytes(username, 0, username.Length, temp, password.Length);
      byte[] temp_md5 = md5provider.ComputeHash(temp);
      StringBuilder sb = new StringBuilder();
      int i;
      for (i = 0; i < temp_md5.Length; i++)
      {
        sb.Append(temp_md5[i].ToString("x2"));
      }

      // Hashes the result after step 1!
      byte[] bs = new byte[sb.Length + salt.Length];
      // The second hash covers the 32 lowercase hex characters of the first hash followed by the 4
      // raw salt bytes, 36 bytes in all.
      Encoding.ASCII.GetBytes(sb.ToString(), 0, sb.Length, bs, 0);
      Buffer.BlockCopy(salt, 0, bs, sb.Length, salt.Length);
      temp_md5 = md5provider.ComputeHash(bs);
      sb = new StringBuilder();
      for (i = 0; i < temp_md5.Length; i++)
      {
        sb.Append(temp_md5[i].ToString("x2"));
      }

      // Gets "md5" string + result of step 2.
      string md5 = "md5" + sb.ToString();

      // Sends md5 password packet.
      byte[] p = new byte[md5.Length + 4 + 1];
      // The packet is "md5" plus 32 hex characters (35 bytes), prefixed by a 4-byte big-endian
      // length that counts itself and followed by one zero byte left by the array initialiser, so
      // p.Length is 40.
      byte[] tmpbyte = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(p.Length));
      Buffer.BlockCopy(tmpbyte, 0, p, 0, 4);
      Encoding.ASCII.GetBytes(md5, 0, md5.Length, p, 4);
      if (m_protoVer == ProtocolVersion.Ver30)
      {
        m_protocol.WriteMessageType('p');
      }
      m_protocol.WriteBytes(p);
      m_protocol.SendMessage();
    }

    private PgSqlError ReadError(char msgType)
    {
      string error = string.Empty;
      Severity severity = Severity.Error;

      PgSqlError pgSqlError = null;

      if (m_protoVer == ProtocolVersion.Ver30)
      {
        // Message length, or the start of an old-style "FATAL" message
        int fieldType = m_conn.GetProtocol().ReadInt32();
        // When the first word equals this constant, the message is handled as plain text: the four
        // bytes already consumed are put back as the "FATA" prefix, and the text is split the way
        // the 2.0 branch splits it.
        if (fieldType == 1178686529)
        {
          string text = "FATA" + m_conn.GetProtocol().ReadString();
          string[] parts = text.Split(new char[]{':'}, 2);
          if (parts.Length == 2)
          {
            severity = PgSqlTypeConverter.ParseSeverity(parts[0].Trim());
            error = parts[1].Trim();
          }
          else
          {
            error = parts[0].Trim();
          }
  
          pgSqlError = new PgSqlError(severity, error);
          return pgSqlError;
        }

        string msg = string.Empty; 
        string hint = string.Empty;
        string position = string.Empty;
        int charPos = 0;
        string file = string.Empty;
        string line = string.Empty;
        int lineNum = 0; 
        string functionName = string.Empty;
        char fieldCode;
        string fieldValue;

        while (true)
        {
          // Each field is a code byte followed by a string, and a zero byte ends the list. Codes
          // outside the switch are read and ignored.
          fieldCode = m_conn.GetProtocol().ReadMessageType();
          if (fieldCode == (char)0) // End of exception message
          {
            break;
          }

          fieldValue = m_conn.GetProtocol().ReadString();
          switch (fieldCode)
          {
            case 'S':
              severity = PgSqlTypeConverter.ParseSeverity(fieldValue);
              break;
            case 'C':
              msg = fieldValue;
              break;
            case 'M':
              error = fieldValue;
              break;
            case 'D':
              hint = fieldValue;
              break;
            case 'H':
              position = fieldValue;
              break;
            case 'P':
              // int.Parse throws on a value that is not a plain integer, and the same holds for
              // the 'L' field below.
              charPos = int.Parse(fieldValue);
              break;
            case 'W':
              file = fieldValue;
              break;
            case 'F':
              line = fieldValue;
              break;
            case 'L':
              lineNum = int.Parse(fieldValue);
              break;
            case 'R':
              functionName = fieldValue;
              break;
          }
        }

        pgSqlError = new PgSqlError(severity, msg, error, hint, position, charPos, file, line, lineNum, functionName);

        try
        {
          // For an error message ('E'), a Sync is sent unless the error is the
          // too-many-connections case, and any failure while sending is swallowed so the parsed
          // error is still returned. Notices ('N') send nothing.
          if (msgType == 'E' && !PgSqlTypeConverter.CheckTooManyConnectionsError(new PgSqlException(pgSqlError)))
          {
            this.SendSyncMessage();
          }
        }
        catch {}
      }
      else
      {
        error = m_conn.GetProtocol().ReadString();
        // Text is split at the first colon only, e.g. "ERROR: bad value" gives severity from
        // "ERROR" and message "bad value". Text without a colon keeps the default Error severity
        // and uses all of the trimmed text.
        string[] parts = error.Split(new char[]{':'}, 2);

        if (parts.Length == 2)
        {
          severity = PgSqlTypeConverter.ParseSeverity(parts[0].Trim());
          error = parts[1].Trim();
        }
        else
        {
          error = parts[0].Trim();
        }

        return new PgSqlError(severity, error);
      }

      return pgSqlError;
    }

    private void ReadNotification()
    {
      string userData = "";

      if (m_protoVer != ProtocolVersion.Ver20)
      {
        // Outside 2.0 the notification reader consumes the length word itself, which is why the
        // callers do not skip it for 'A' messages.
        m_conn.GetProtocol().ReadInt32();
      }

      int pid = m_conn.GetProtocol().ReadInt32();
      string conditionName = m_conn.GetProtocol().ReadString();

      if (m_protoVer != ProtocolVersion.Ver20)
      {
        // Only non-2.0 protocols carry a payload string, and 2.0 records an empty one.
        userData = m_conn.GetProtocol().ReadString();
      }

      m_conn.SaveNotifications(pid, conditionName, userData);
    }

    // Sends a Sync message
    private void SendSyncMessage()
    {
      m_protocol.WriteMessageType('S');
      // A Sync carries no body, so its length word is just the 4 bytes of the word itself.
      m_protocol.WriteInt32(4);
      m_protocol.SendMessage();
    }
  }
}
