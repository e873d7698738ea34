/*
 * Builds and parses an authentication exchange that starts in sessionless mode. In that mode
 * WriteRequest sends message code 82 with no key, and ReadResponse accepts a single 16-byte server
 * session key. After SetOsAuthentication(false), WriteRequest sends code 81 with a key that
 * PasswordEncryptor derives from the unquoted user, the password and that stored session key, so
 * the sessionless response must be read first. Machine, user and program names come from static
 * caches that are filled on first use and shared by every instance.
 */
using System;

namespace JallaRel.Oracle
{
  internal class OracleAuthRequest: ProtocolMessage
  {
    /// <summary>
    /// Both strings are trimmed here, so they must not be null, and WriteRequest sends the trimmed
    /// user and its length.
    /// </summary>
    public OracleAuthRequest(string user, string password, OracleConnectMode mode, ConnectionSettings connection):base(connection)
    {
      m_sessionless = true;
      m_user = user.Trim();
      m_password = password.Trim();
      m_mode = mode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private static string GetMachineName()
    {
      // The first lookup is cached in a static field and reused by later calls and instances; any
      // exception caches Unknown instead.
      if (m_processName != null)
        return m_processName;
      try
      {
        m_processName = System.Environment.MachineName;
      }
      catch
      {
        m_processName = "Unknown";
      }
      return m_processName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private static string GetUserName()
    {
      if (m_userName != null)
        return m_userName;
      try
      {
        m_userName = System.Environment.UserName;
      }
      catch
      {
        m_userName = "Unknown";
      }
      return m_userName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private static string GetProgramName()
    {
      if (m_programName != null)
        return m_programName;

      try
      {
        m_programName = AppDomain.CurrentDomain.FriendlyName;
        // Keeps only the text after the last slash, so dir/app.exe becomes app.exe; a name with no
        // slash is kept whole.
        int p = m_programName.LastIndexOf("/");
        if (p >= 0)
          m_programName = m_programName.Substring(p + 1);
      }
      catch
      {
        m_programName = "Unknown";
      }
      return m_programName;
    }


    public override void WriteRequest()
    {
      if (m_sessionless)
        this.a((byte)82);
      else
        this.a((byte)81);
      base.WriteMessageCode();

      // The process name field is filled with the machine name, so that string is sent twice.
      string processName = GetMachineName();
      string terminal = "00000:00000";
      byte[] serverAuthKey;
      if (m_sessionless)
        serverAuthKey = null;
      else
      {
        PasswordEncryptor encryptor = new PasswordEncryptor(OracleUtils.UnQuote(m_user), m_password, serverSessKey);
        serverAuthKey = encryptor.a();
      }

      // Each string field gets one of two marker calls, chosen by whether the string is empty,
      // followed by its length. The strings themselves are written at the end in the same order.
      if (m_user.Length == 0)
        this.output.a();
      else
        this.output.b();
      this.output.b(m_user.Length);

      // With no key (sessionless mode), the key field gets the empty-string marker and length 0.
      if (serverAuthKey == null)
      {
        this.output.a();
        this.output.b(0);
      }
      else
      {
        this.output.b();
        this.output.b(serverAuthKey.Length);
      }

      this.output.b(0);

      // SysDba gives 8, SysOper gives 16, and any other mode gives 0.
      byte flags = 0;
      if (m_mode == OracleConnectMode.SysDba)
        flags = 8;
      else if (m_mode == OracleConnectMode.SysOper)
        flags = 16;
      this.output.a((uint)flags);

      this.output.b(0);
      this.output.a(false);

      if (GetMachineName().Length == 0)
        this.output.a();
      else
        this.output.b();
      this.output.b(GetMachineName().Length);

      if (processName.Length == 0)
        this.output.a();
      else
        this.output.b();
      this.output.b(processName.Length);

      if (GetUserName().Length == 0)
        this.output.a();
      else
        this.output.b();
      this.output.b(GetUserName().Length);

      this.output.b(4096);

      if (terminal.Length == 0)
        this.output.a();
      else
        this.output.b();
      this.output.b(terminal.Length);

      if (GetProgramName().Length == 0)
        this.output.a();
      else
        this.output.b();
      this.output.b(GetProgramName().Length);

      this.output.a((short)0);

      this.output.b(0);
      this.output.a(false);
      this.output.b(0);

      this.output.a(m_sessionless);

      this.output.b(16);
      this.output.a(m_sessionless);

      this.output.a(m_user);

      this.output.a(serverAuthKey);

      this.output.a(GetMachineName());
      this.output.a(processName);
      this.output.a(GetUserName());
      this.output.a(terminal);

      this.output.a(GetProgramName());

    }

    public override void ReadResponse()
    {
      bool authPassesReceived = false;
      while (true)
      {
        // Peeks the type byte without consuming it; only the case 8 branch reads it off itself
        // before reading its payload.
        byte type = this.input.PeekByte();
        switch (type)
        {
          case 8:
            if (m_sessionless)
            {
              this.input.ReadByte();
              // A second key packet in one response, or any key packet outside sessionless mode,
              // goes to ProtocolError with code 1.
              if (authPassesReceived)
                ProtocolError.b(1);
              this.input.ReadUInt16();
              // ReadBytesOfLength returns null for a zero length, and that case goes to
              // ProtocolError with code 210.
              serverSessKey = this.input.ReadBytesOfLength(16);
              if (serverSessKey == null)
                ProtocolError.b(210);
              authPassesReceived = true;
            }
            else
              ProtocolError.b(1);
            continue;
          case 4:
            EndOfResponse endOfResponse = new EndOfResponse(this.session);
            endOfResponse.ReadMessageCode();
            return ;
          case 15:
            FetchMessage fetchMessage = new FetchMessage(this.session);
            fetchMessage.ReadMessageCode();
            // Keeps reading while data remains; at end of input the response is
            // treated as complete.
            if (this.input.IsAtEnd())
              return ;
            else
              continue;
          default:
            ProtocolError.b(1);
            continue;
        }
      }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] GetSessionKey()
    {
      return serverSessKey;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetOsAuthentication(bool value)
    {
      m_sessionless = value;
    }

    private bool m_sessionless;
    private OracleConnectMode m_mode;
    private string m_user;
    private string m_password;
    private byte[] serverSessKey;


    private static string m_processName;
    private static string m_userName;
    private static string m_programName;
  }
}
