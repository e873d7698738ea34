/*
 * Runs one SQL or PL/SQL statement through a server cursor. SetCommandText scans the text once to
 * collect :name placeholders, classify the statement and encode it. BindValues lines up caller
 * values with each placeholder occurrence, SetParameter opens a cursor if needed and executes,
 * ReadRow describes result columns, and TryFetch pulls rows into the fetch buffer. One
 * ExecuteRequest is kept and reset through setters, and each round trip runs under a lock on the
 * connection after the mode is passed to it. The parameters field works as a stage that TryFetch
 * checks and Close resets.
 */
using JallaRel.Common;
using System;
using System.Globalization;
using System.Text;

#nullable disable
namespace JallaRel.Oracle
{
  internal class OracleStatement : OracleStatementBase
  {
    /// <summary>
    /// The statement text, encoded by SetCommandText and sent only on the first execution after the
    /// text is set.
    /// </summary>
    private byte[] commandBytes;
    private int rowsAffected;
    private short sqlCode;
    private ConnectionSettings connection;
    private ExecuteRequest request;
    private ac connectionInfo;
    private BindParameter[] fetchBindings = null;
    /// <summary>
    /// One entry per placeholder occurrence, in text order; a name used twice fills two slots with
    /// the same value.
    /// </summary>
    private BindParameter[] bindings = null;
    /// <summary>
    /// Distinct placeholder names in order of first appearance, grown by one slot per new name.
    /// </summary>
    private string[] uniqueParameterNames = null;
    /// <summary>
    /// Every placeholder occurrence in text order, repeats included; BindValues matches values
    /// against this list.
    /// </summary>
    private string[] parameterNames = null;
    private byte[] bindBuffer;
    private byte[] fetchBuffer;
    private ParameterCollection parameters;
    private CommandInfo commandInfo;
    /// <summary>
    /// Zero means no cursor is open; SetParameter opens one on demand and Close sets it back to
    /// zero.
    /// </summary>
    private short cursorId;
    private ushort statementCode;
    /// <summary>
    /// Lookup table from the statement code returned by the server to a ResultDescription, read by
    /// DataSource.
    /// </summary>
    private static ResultDescription[] statementDescriptions;
    /// <summary>
    /// Passed to connection.a before every round trip and returned by Size.
    /// </summary>
    private int mode;
    private int position;
    private Oci.ResultSetHandle resultSetHandle;

    /// <summary>
    /// Builds the 198-entry table once per process; slots not set here keep the enum's default
    /// value of zero.
    /// </summary>
    static OracleStatement()
    {
      ResultDescription[] descriptions = new ResultDescription[198];
      descriptions[2] = ResultDescription.d;
      descriptions[3] = ResultDescription.e;
      descriptions[6] = ResultDescription.f;
      descriptions[7] = ResultDescription.j;
      descriptions[17] = ResultDescription.ab;
      descriptions[18] = ResultDescription.ac;
      descriptions[24] = ResultDescription.x;
      descriptions[25] = ResultDescription.y;
      descriptions[26] = ResultDescription.ai;
      descriptions[28] = ResultDescription.ak;
      descriptions[29] = ResultDescription.al;
      descriptions[30] = ResultDescription.am;
      descriptions[31] = ResultDescription.an;
      descriptions[44] = ResultDescription.a1;
      descriptions[45] = ResultDescription.a2;
      descriptions[46] = ResultDescription.a3;
      descriptions[47] = ResultDescription.ah;
      descriptions[48] = ResultDescription.ag;
      descriptions[51] = ResultDescription.aa;
      descriptions[55] = ResultDescription.c;
      descriptions[59] = ResultDescription.a6;
      descriptions[60] = ResultDescription.a7;
      descriptions[62] = ResultDescription.a9;
      descriptions[63] = ResultDescription.ba;
      descriptions[64] = ResultDescription.bb;
      descriptions[77] = ResultDescription.bn;
      descriptions[79] = ResultDescription.bp;
      descriptions[80] = ResultDescription.bq;
      descriptions[81] = ResultDescription.br;
      // Codes 81 and 82 both map to br.
      descriptions[82] = ResultDescription.br;
      descriptions[85] = ResultDescription.bv;
      descriptions[86] = ResultDescription.bw;
      descriptions[91] = ResultDescription.b1;
      descriptions[92] = ResultDescription.b2;
      descriptions[94] = ResultDescription.b4;
      descriptions[95] = ResultDescription.b5;
      descriptions[97] = ResultDescription.b7;
      descriptions[98] = ResultDescription.b8;
      descriptions[170] = ResultDescription.cn;
      descriptions[192] = ResultDescription.c1;
      OracleStatement.statementDescriptions = descriptions;
    }

    /// <summary>
    /// The context is cast to ac and the connection comes from its xh field, so the context must be
    /// of that type at run time.
    /// </summary>
    public OracleStatement(ConnectionContext context)
      : base(context, false)
    {
      this.connectionInfo = (ac) (object) context;
      this.connection = this.connectionInfo.xh;
      // Starting stage: no text set and nothing executed.
      this.parameters = ParameterCollection.a;
    }

    /// <summary>
    /// Wraps a cursor that already exists, with its statement code and stage set directly instead
    /// of being reached through execution.
    /// </summary>
    internal OracleStatement(ConnectionContext context, short cursorId, ushort statementCode, ParameterCollection parameters)
      : this(context)
    {
      this.cursorId = cursorId;
      this.statementCode = statementCode;
      this.parameters = parameters;
    }

    /// <summary>
    /// Sends a close for the cursor only when one is open and connection.d() returns true. The
    /// finally block resets fields even when that send throws, so the next SetParameter opens a
    /// fresh cursor and rebuilds its request.
    /// </summary>
    public override void Close()
    {
      try
      {
        if (this.cursorId != 0 && this.connection.d())
        {
          this.connection.a(this.mode);
          lock (this.connection)
          {
            f closeMessage = new f(this.cursorId, this.connection);
            closeMessage.a();
            closeMessage.b();
          }
        }
      }
      finally
      {
        this.bindings = null;
        this.uniqueParameterNames = null;
        this.parameterNames = null;
        this.fetchBindings = null;
        this.parameters = ParameterCollection.a;
        this.cursorId = (short) 0;
        this.request = null;
      }
    }

    public override void Reset()
    {
    }

    /// <summary>
    /// Resetting bindings, names, stage and request here forces the next execution to resend the
    /// new text. The scan below walks the text once, ignoring characters inside line comments,
    /// block comments and quotes, records :name placeholders and classifies the statement by
    /// keyword.
    /// </summary>
    public override void SetCommandText(string v)
    {
      base.SetCommandText(v);
      this.fetchBindings = null;
      this.bindings = null;
      this.uniqueParameterNames = null;
      this.parameterNames = null;
      this.parameters = ParameterCollection.b;
      this.commandInfo = CommandInfo.a;
      this.request = null;
      // Only one of these states can become true at a time, because each toggle checks that the
      // others are off.
      bool inLineComment = false;
      bool inBlockComment = false;
      bool inSingleQuote = false;
      bool inDoubleQuote = false;
      int index = 0;
      int start = 0;
      int length = v != null ? v.Length : 0;
      string word = "";
      bool hasReturning = false;
      // Each case that ends in continue handles its character fully, so quotes, comment markers
      // and colons never reach the keyword scan below.
      for (; index < length; ++index)
      {
        char ch = v[index];
        switch (ch)
        {
          case '\n':
            // A newline ends a line comment; tabs and spaces do not.
            inLineComment = false;
            continue;
          // A double quote inside single quotes or a comment is plain text; otherwise it flips the
          // quoted-identifier state.
          case '"':
            if (!inLineComment && !inBlockComment && !inSingleQuote)
              inDoubleQuote = !inDoubleQuote;
            continue;
          case '\'':
            if (!inLineComment && !inBlockComment && !inDoubleQuote)
              inSingleQuote = !inSingleQuote;
            continue;
          case '*':
            if (!inLineComment && !inSingleQuote && !inDoubleQuote && inBlockComment && index + 1 < length && v[index + 1] == '/')
              inBlockComment = false;
            continue;
          // "--" starts a line comment that lasts until the next newline.
          case '-':
            if (!inBlockComment && !inSingleQuote && !inDoubleQuote && index + 1 < length && v[index + 1] == '-')
              inLineComment = true;
            continue;
          case '/':
            if (!inLineComment && !inSingleQuote && !inDoubleQuote && index + 1 < length && v[index + 1] == '*')
              inBlockComment = true;
            continue;
          // Colons inside comments or quotes are plain text and start no placeholder.
          case ':':
            if (inLineComment || inBlockComment || inSingleQuote || inDoubleQuote)
              continue;
            // start marks the first character after the colon. A leading double quote makes the
            // name quoted; it is then read up to and including the closing quote, so both quotes
            // stay in the stored name.
            start = index = index + 1;
            bool quoted = false;
            if (index < length && v[index] == '"')
            {
              quoted = true;
              ++index;
            }
            while (index < length)
            {
              ch = v[index];
              if (quoted)
              {
                ++index;
                if (ch == '"')
                  break;
              }
              else
              {
                if (!('0' <= ch && ch <= '9' || 'A' <= ch && ch <= 'Z' || 'a' <= ch && ch <= 'z' || ch == '_'))
                  break;
                ++index;
              }
            }
            // A colon with no name after it records nothing; for ":=", index stops on '=' at start
            // and the pair is skipped.
            if (index <= start)
              continue;
            word = v.Substring(start, index - start);
            int foundIndex = -1;
            string name = word;
            // Unquoted names are uppercased with the invariant culture, so ":abc" and ":ABC" are
            // the same placeholder; quoted names keep their case and their quotes.
            if (!quoted)
              name = word.ToUpper(CultureInfo.InvariantCulture);
            start = 0;
            // Linear search for an earlier use of the name; a new name grows the array by a copy.
            while (this.uniqueParameterNames != null && start < this.uniqueParameterNames.Length)
            {
              if (this.uniqueParameterNames[start] != null && this.uniqueParameterNames[start] == name)
              {
                foundIndex = start;
                break;
              }
              ++start;
            }
            if (foundIndex == -1)
            {
              if (this.uniqueParameterNames == null)
              {
                this.uniqueParameterNames = new string[1];
              }
              else
              {
                string[] strArray = new string[this.uniqueParameterNames.Length + 1];
                for (start = 0; start < this.uniqueParameterNames.Length; ++start)
                  strArray[start] = this.uniqueParameterNames[start];
                this.uniqueParameterNames = strArray;
              }
              this.uniqueParameterNames[this.uniqueParameterNames.Length - 1] = name;
            }
            // Every occurrence is appended even when its name repeats; ":a + :b * :a" gives
            // parameterNames [A, B, A] and uniqueParameterNames [A, B].
            if (this.parameterNames == null)
            {
              this.parameterNames = new string[1];
            }
            else
            {
              string[] destinationArray = new string[this.parameterNames.Length + 1];
              Array.Copy((Array) this.parameterNames, 0, (Array) destinationArray, 0, this.parameterNames.Length);
              this.parameterNames = destinationArray;
            }
            this.parameterNames[this.parameterNames.Length - 1] = name;
            continue;
        }
        // Keyword detection runs only outside comments and quotes.
        if (inLineComment || inBlockComment || inSingleQuote || inDoubleQuote)
          continue;
        // Words are examined only while the statement is still unclassified (a), or classified as
        // INSERT (e) or UPDATE (c), where RETURNING is looked for.
        if (this.commandInfo != CommandInfo.a && this.commandInfo != CommandInfo.e && this.commandInfo != CommandInfo.c)
          continue;
        if (!('0' <= ch && ch <= '9' || 'A' <= ch && ch <= 'Z' || 'a' <= ch && ch <= 'z' || ch == '_' || ch == '$'))
          continue;
        // A word is a run of letters, digits, '_' and '$'. index is then moved back to its last
        // character so the loop's increment lands on the character after it.
        start = index;
        while (index < length)
        {
          ch = v[index];
          if ('0' <= ch && ch <= '9' || 'A' <= ch && ch <= 'Z' || 'a' <= ch && ch <= 'z' || ch == '_' || ch == '$')
            ++index;
          else
            break;
        }
        --index;
        if (index + 1 <= start)
          continue;
        ch = v[start];
        // While unclassified, the word's first letter is checked before the substring is built:
        // SELECT or WITH gives b, UPDATE c, DELETE d, INSERT e, BEGIN i and DECLARE j. Matching
        // ignores case.
        if (this.commandInfo == CommandInfo.a)
        {
          if (ch == 'S' || ch == 'W' || ch == 's' || ch == 'w')
          {
            string firstWord = v.Substring(start, index + 1 - start);
            word = firstWord;
            if (firstWord.ToUpper(CultureInfo.InvariantCulture) == "SELECT" || word.ToUpper(CultureInfo.InvariantCulture) == "WITH")
            {
              this.commandInfo = CommandInfo.b;
              continue;
            }
          }
          if ((ch == 'U' || ch == 'u') && (word = v.Substring(start, index + 1 - start)).ToUpper(CultureInfo.InvariantCulture) == "UPDATE")
          {
            this.commandInfo = CommandInfo.c;
            continue;
          }
          if ((ch == 'D' || ch == 'd') && (word = v.Substring(start, index + 1 - start)).ToUpper(CultureInfo.InvariantCulture) == "DELETE")
          {
            this.commandInfo = CommandInfo.d;
            continue;
          }
          if ((ch == 'I' || ch == 'i') && (word = v.Substring(start, index + 1 - start)).ToUpper(CultureInfo.InvariantCulture) == "INSERT")
          {
            this.commandInfo = CommandInfo.e;
            continue;
          }
          if ((ch == 'B' || ch == 'b') && (word = v.Substring(start, index + 1 - start)).ToUpper(CultureInfo.InvariantCulture) == "BEGIN")
          {
            this.commandInfo = CommandInfo.i;
            continue;
          }
          if ((ch == 'D' || ch == 'd') && (word = v.Substring(start, index + 1 - start)).ToUpper(CultureInfo.InvariantCulture) == "DECLARE")
          {
            this.commandInfo = CommandInfo.j;
            continue;
          }
          // An unrecognised word leaves the statement unclassified, so the next word is tried; in
          // "x SELECT 1" the second word makes it b.
          this.commandInfo = CommandInfo.a;
        }
        else if ((ch == 'R' || ch == 'r') && (word = v.Substring(start, index + 1 - start)).ToUpper(CultureInfo.InvariantCulture) == "RETURNING")
        {
          // RETURNING in an INSERT or UPDATE switches the category to i, which also ends keyword
          // scanning, and marks the text for wrapping in a PL/SQL block.
          this.commandInfo = CommandInfo.i;
          hasReturning = true;
        }
      }
      // Text in which no word decided the category is treated as b, as a query is.
      if (this.commandInfo == CommandInfo.a)
        this.commandInfo = CommandInfo.b;
      // When connection.o() returns 871 the text is encoded as UTF-8, otherwise with the
      // platform's default encoding.
      if (this.connection.o() == 871)
      {
        if (hasReturning)
        {
          // "INSERT INTO t VALUES (:a) RETURNING id INTO :b" is sent as "begin INSERT INTO t
          // VALUES (:a) RETURNING id INTO :b; end;".
          this.commandBytes = Encoding.UTF8.GetBytes("begin " + v + "; end;");
          return;
        }
        this.commandBytes = Encoding.UTF8.GetBytes(v);
      }
      else
      {
        if (hasReturning)
        {
          this.commandBytes = Encoding.Default.GetBytes("begin " + v + "; end;");
          return;
        }
        this.commandBytes = Encoding.Default.GetBytes(v);
      }
    }

    /// <summary>
    /// Puts the caller's values into placeholder-occurrence order. If there are no placeholders or
    /// no values, bindings stays null but the buffer is still kept. Names are compared after the
    /// same uppercasing rule as SetCommandText, so a value named "a" binds to :a.
    /// </summary>
    public override void BindValues(BindParameter[] values, byte[] buffer)
    {
      this.bindings = null;
      this.bindBuffer = buffer;
      // Either null leaves bindings null, which SetParameter then skips.
      if (this.parameterNames == null || values == null)
        return;
      int length = this.parameterNames.Length;
      this.bindings = new BindParameter[length];
      int valueIndex = 0;
      int nameIndex = 0;
      // Stops when either names or values run out; valueIndex moves on only when a value is used
      // for the first time.
      while (nameIndex < length && valueIndex < values.Length)
      {
        string name = values[valueIndex].aap;
        if (name.Length < 1 || name[0] != '"')
          name = name.ToUpper(CultureInfo.InvariantCulture);
        // The common case: values arrive in the same order as the placeholders.
        if (name == this.parameterNames[nameIndex])
        {
          this.bindings[nameIndex] = values[valueIndex];
          ++valueIndex;
        }
        else
        {
          // A repeated placeholder reuses the value already bound to its earlier occurrence. With
          // names [A, A, B] and values [A, B], slot 1 copies slot 0 and values[1] then fills slot
          // 2.
          bool found = false;
          for (int previousIndex = 0; previousIndex < nameIndex; ++previousIndex)
          {
            name = this.bindings[previousIndex].aap;
            if (name.Length < 1 || name[0] != '"')
              name = name.ToUpper(CultureInfo.InvariantCulture);
            if (name == this.parameterNames[nameIndex])
            {
              found = true;
              this.bindings[nameIndex] = this.bindings[previousIndex];
              break;
            }
          }
          if (!found)
          {
            // Otherwise a later value with the right name is swapped into the current position of
            // the caller's array, which changes that array's order.
            for (int nextIndex = valueIndex + 1; nextIndex < values.Length; ++nextIndex)
            {
              name = values[nextIndex].aap;
              if (name.Length < 1 || name[0] != '"')
                name = name.ToUpper(CultureInfo.InvariantCulture);
              if (name == this.parameterNames[nameIndex])
              {
                BindParameter matched = values[nextIndex];
                // With names [A, B] and values [B, A], the two values swap so values becomes [A,
                // B]; slot 0 gets A and slot 1 then matches B directly.
                values[nextIndex] = values[valueIndex];
                this.bindings[nameIndex] = values[valueIndex] = matched;
                ++valueIndex;
                found = true;
                break;
              }
            }
            if (!found)
              throw new OracleException(1036, "ORA-01036 illegal variable name/number");
          }
        }
        ++nameIndex;
      }
      // If the values ran out before every occurrence was filled, bindings is cut to the slots
      // filled so far.
      if (nameIndex >= length)
        return;
      values = new BindParameter[nameIndex];
      for (int index = 0; index < nameIndex; ++index)
        values[index] = this.bindings[index];
      this.bindings = values;
    }

    /// <summary>
    /// Only stores the targets; TryFetch and ReadRow use them later.
    /// </summary>
    public override void FetchValues(BindParameter[] values, byte[] buffer)
    {
      this.fetchBindings = values;
      this.fetchBuffer = buffer;
    }

    /// <summary>
    /// Returns the column descriptions of the last executed statement, or null unless its statement
    /// code is 3. The stored fetch bindings are cleared first, so a FetchValues call must follow
    /// before TryFetch.
    /// </summary>
    public override BindParameter[] ReadRow()
    {
      this.fetchBindings = null;
      // Only code 3, which the table maps to ResultDescription.e, asks the server to describe
      // columns.
      if (this.statementCode == 3)
      {
        this.connection.a(this.mode);
        lock (this.connection)
        {
          // When connectionInfo.j() is below 8000, columns arrive in pages. Each af request starts
          // at nextIndex, its c() array is appended to the ones gathered so far, and e() gives the
          // next start index, with 0 ending the loop.
          if (this.connectionInfo.j() < 8000)
          {
            ushort nextIndex = 1;
            do
            {
              af describeMessage = new af(this.cursorId, "", nextIndex, this.connection);
              describeMessage.a();
              describeMessage.b();
              BindParameter[] columns = describeMessage.c();
              if (this.fetchBindings == null)
              {
                this.fetchBindings = columns;
              }
              else
              {
                BindParameter[] merged = new BindParameter[this.fetchBindings.Length + columns.Length];
                for (int index = 0; index < this.fetchBindings.Length; ++index)
                  merged[index] = this.fetchBindings[index];
                int length = this.fetchBindings.Length;
                foreach (BindParameter column in columns)
                {
                  merged[length] = column;
                  ++length;
                }
                this.fetchBindings = merged;
              }
              // Appending in arrival order keeps the column positions the server returned.
              nextIndex = describeMessage.e();
            }
            while (nextIndex != 0);
          }
          else
          {
            // From 8000 up, a single ab request returns all columns at once.
            ab describeMessage = new ab(this.cursorId, (string) null, this.connection);
            describeMessage.a();
            describeMessage.b();
            this.fetchBindings = describeMessage.c();
          }
        }
      }
      // Type codes 106, 108, 110, 111 and 122 are rewritten to 109, so callers see one code for
      // all six.
      if (this.fetchBindings != null)
      {
        int length = this.fetchBindings.Length;
        for (int index = 0; index < length; ++index)
        {
          switch (this.fetchBindings[index].b)
          {
            case 106:
            case 108:
            case 109:
            case 110:
            case 111:
            case 122:
              this.fetchBindings[index].b = (short) 109;
              break;
          }
        }
      }
      return this.fetchBindings;
    }

    /// <summary>
    /// Executes the statement once for each of rowCount rows of bound data. It opens a cursor if
    /// none exists, widens the length of character bindings where needed, sends the text only on
    /// the first execution after SetCommandText, then stores the status, affected rows and SQL code
    /// from the reply. The stage is moved to ParameterCollection.c on success.
    /// </summary>
    public override void SetParameter(int rowCount, CommandFlags flags)
    {
      this.isComplete = false;
      this.statusText = "";
      this.connection.a(this.mode);
      lock (this.connection)
      {
        // Opening the cursor inside the lock keeps its two messages from mixing with another
        // thread's traffic on the same connection.
        if (this.cursorId == 0)
        {
          am openMessage = new am(this.connection);
          openMessage.a();
          openMessage.b();
          this.cursorId = openMessage.c();
        }
        uint options = 0;
        // The ThirtyTwo flag adds option bit 256 to the execute request.
        if ((flags & CommandFlags.ThirtyTwo) != 0)
          options = 256U;
        if (this.bindings != null)
        {
          for (int index = 0; index < this.bindings.Length; ++index)
          {
            BindParameter binding = this.bindings[index];
            short type = binding.b;
            // Only bindings with type codes 1, 5, 96 and 97 get a length entry; other types keep c
            // unchanged.
            if (type != (short) 1 && type != (short) 5 && type != (short) 96 && type != (short) 97)
              continue;
            int maxLength = binding.k;
            // When o() returns 871, g() is true and x is zero, each row's UTF-16 text is measured
            // in UTF-8 and the largest byte count replaces k. Five '€' characters take 10 bytes in
            // the buffer but 15 in UTF-8, so the length becomes 15.
            if (this.connection.o() == 871 && this.connection.g() && binding.x == (short) 0)
            {
              for (int row = 0; row < rowCount; ++row)
              {
                int dataOffset = binding.j + row * binding.n;
                int indicatorOffset = binding.l + row * binding.o;
                // A negative l means no indicator; otherwise two zero indicator bytes mark a
                // non-null row, and only those rows are measured.
                if (binding.l < 0 || this.bindBuffer[indicatorOffset] == (byte) 0 && this.bindBuffer[indicatorOffset + 1] == (byte) 0)
                {
                  // When m is positive, the byte count comes from a little-endian 16-bit length at
                  // offset m; otherwise all k bytes are decoded.
                  string s = binding.m <= 0 ? Encoding.Unicode.GetString(this.bindBuffer, dataOffset, binding.k) : Encoding.Unicode.GetString(this.bindBuffer, dataOffset, this.bindBuffer[binding.m] | this.bindBuffer[binding.m + 1] << 8);
                  int byteCount = Encoding.UTF8.GetByteCount(s);
                  if (byteCount > maxLength)
                    maxLength = byteCount;
                }
              }
            }
            this.bindings[index].c = maxLength;
          }
        }
        // Before the first execution after SetCommandText, option bit 1 and the command bytes are
        // sent. Later executions send bit 32 only, with no text, and reuse the open cursor.
        if (this.parameters < ParameterCollection.c)
        {
          if (this.request == null)
          {
            this.request = new ExecuteRequest(this.cursorId, this.commandInfo, options | 1U | 32U, this.commandBytes, this.bindings, this.bindBuffer, false, this.connection);
          }
          else
          {
            this.request.SetOptions(options | 1U | 32U);
            this.request.SetBindData(this.commandBytes);
            this.request.SetArrayBindings(this.bindings);
            this.request.SetRowBuffer(this.bindBuffer);
            this.request.SetIsBatch(false);
          }
        }
        else if (this.request == null)
        {
          // Re-execution sends no command bytes, only the bindings and row buffer.
          this.request = new ExecuteRequest(this.cursorId, this.commandInfo, options | 32U, (byte[]) null, this.bindings, this.bindBuffer, false, this.connection);
        }
        else
        {
          this.request.SetOptions(options | 32U);
          this.request.SetBindData((byte[]) null);
          this.request.SetArrayBindings(this.bindings);
          this.request.SetRowBuffer(this.bindBuffer);
          this.request.SetIsBatch(false);
        }
        // The iteration count makes the server run the statement once for each of rowCount rows of
        // bound data.
        this.request.SetIterations((uint) rowCount);
        this.request.Execute();
        this.request.ReadResponse();
        // The returned statement code drives both DataSource and the describe step in ReadRow.
        this.statementCode = this.request.GetResultFlags();
        this.isComplete = this.request.GetHasMore();
        if (this.isComplete)
          this.statusText = JallaRel.Common.r.a("ORA24344");
        // For the listed result kinds, the statement is marked complete with status "24439" when
        // the string from OracleUtils.a sorts at or after "10". That check is a culture-sensitive
        // string comparison, not a numeric one.
        switch (this.DataSource())
        {
          case ResultDescription.x:
          case ResultDescription.y:
          case ResultDescription.ad:
          case ResultDescription.a6:
          case ResultDescription.a7:
          case ResultDescription.bn:
          case ResultDescription.bq:
          case ResultDescription.br:
          case ResultDescription.bs:
          case ResultDescription.b1:
          case ResultDescription.b2:
          case ResultDescription.b4:
          case ResultDescription.b5:
          case ResultDescription.b7:
          case ResultDescription.b8:
          case ResultDescription.c1:
            if (string.Compare(OracleUtils.a(this.GetConnection().e()), "10") >= 0)
            {
              this.isComplete = true;
              this.statusText = "24439";
            }
            break;
        }
        // Affected rows are kept only for UPDATE (c), DELETE (d) and INSERT (e); every other kind
        // reports -1, which ColumnCount returns.
        switch (this.Command())
        {
          case CommandInfo.c:
          case CommandInfo.d:
          case CommandInfo.e:
            this.rowsAffected = this.request.GetRowCount();
            break;
          default:
            this.rowsAffected = -1;
            break;
        }
        this.sqlCode = this.request.GetSqlCode();
        this.resultSetHandle = this.request.GetResultSetHandle();
        // Marks the statement as executed, so TryFetch is allowed and the next SetParameter skips
        // sending the text.
        this.parameters = ParameterCollection.c;
      }
    }

    /// <summary>
    /// Fetches up to rowCount rows into the buffer given to FetchValues, using option 64 and batch
    /// mode. It stores the returned row count in position and returns false once the server reports
    /// no data found.
    /// </summary>
    public override bool TryFetch(int rowCount)
    {
      bool hasData;
      lock (this.connection)
      {
        // Fetching before SetParameter has executed the statement throws ORA-24338.
        if (this.parameters < ParameterCollection.c)
          throw new OracleException(24338, JallaRel.Common.r.a("ORA24338"));
        this.connection.a(this.mode);
        if (this.request == null)
        {
          this.request = new ExecuteRequest(this.cursorId, this.commandInfo, 64U, (byte[]) null, this.fetchBindings, this.fetchBuffer, true, this.connection);
        }
        else
        {
          this.request.SetOptions(64U);
          this.request.SetBindData((byte[]) null);
          this.request.SetArrayBindings(this.fetchBindings);
          this.request.SetRowBuffer(this.fetchBuffer);
          this.request.SetIsBatch(true);
        }
        this.request.SetIterations((uint) rowCount);
        this.request.SetRowCount(rowCount);
        this.request.Execute();
        this.request.ReadResponse();
        // Position reports this count from the most recent fetch.
        this.position = this.request.GetRowCount();
        hasData = !this.request.GetNoDataFound();
      }
      return hasData;
    }

    /// <summary>
    /// Clamps an error offset that points past the text to the last character; for a 20-character
    /// text, offset 25 becomes 19. Empty text leaves the offset unchanged.
    /// </summary>
    public override void HandleError(OracleException exception)
    {
      if (this.GetCommandText().Length <= 0 || exception.Offset <= this.GetCommandText().Length - 1)
        return;
      exception.a(this.GetCommandText().Length - 1);
    }

    /// <summary>
    /// Returns true only when no cursor is open.
    /// </summary>
    public override bool HasRows() => this.cursorId == (short) 0;

    /// <summary>
    /// Returns the affected-row count set by SetParameter, -1 for statements other than INSERT,
    /// UPDATE or DELETE.
    /// </summary>
    public override int ColumnCount() => this.rowsAffected;

    public override int FetchedRowCount() => 0;

    public override void SetPrefetchSize(int size)
    {
    }

    public override ParameterCollection Parameters() => this.parameters;

    public override CommandInfo Command() => this.commandInfo;

    /// <summary>
    /// Codes of 198 or more map to ResultDescription.a; lower codes read the static table, where
    /// unset slots give the zero value.
    /// </summary>
    public override ResultDescription DataSource() => (int) this.statementCode >= OracleStatement.statementDescriptions.Length ? ResultDescription.a : OracleStatement.statementDescriptions[(int) this.statementCode];

    public override int Position() => this.position;

    public override string Name() => Oci.a(this.resultSetHandle);

    public short GetCursorId() => this.cursorId;

    public void SetCursorId(short cursorId) => this.cursorId = cursorId;

    /// <summary>
    /// Returns the stored mode set by SetMode.
    /// </summary>
    public override int Size() => this.mode;

    public override void SetMode(int mode) => this.mode = mode;

    /// <summary>
    /// Statements are equal when their cursor ids match, so any two without a cursor (id 0) are
    /// equal; GetHashCode2 hashes the same id.
    /// </summary>
    public override bool Equals(object obj) => !(obj is OracleStatement statement) ? base.Equals(obj) : statement.GetCursorId() == this.GetCursorId();

    public override int GetHashCode2() => this.GetCursorId().GetHashCode();
  }
}
