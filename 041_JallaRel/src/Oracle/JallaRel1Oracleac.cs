/*
 * Runs one SQL or PL/SQL statement through a server-side cursor on the session's connection.
 * a(string) scans the text once to pick the command type, collect bind names and build
 * commandBytes. a(int, mode) allocates a cursor when cursorId is 0 and executes through
 * executeCall. f() asks the server for result columns, and b(columns, buffer) sets the columns and
 * buffer that c(int) fetches into. executeCall is one object shared by execution and fetch, and
 * each of them resets its settings first. Every remote step holds a Monitor lock on the connection
 * object, and c(int) refuses to run until a(int, mode) has moved state past JallaRel1Oracleb.b.
 */
using System;
using JallaRel.Common;

namespace JallaRel.Oracle
{
    /// <summary>
    /// 执行命令对象
    /// </summary>
    class JallaRel1Oracleac : JallaRel1Oraclet
    {

        /// <summary>
        /// All locks in this class are taken on this object, so two commands of this class on one
        /// connection never interleave their remote calls.
        /// </summary>
        private JallaRel1Oraclec connection;                 // 连接
        private JallaRel1Oracleu session;                    // 数据库线路
        /// <summary>
        /// Fetch target for c(int). It is replaced by whichever of f() and b(columns, buffer) ran
        /// last, and cleared by a() and a(string).
        /// </summary>
        private JallaRel1Oraclej[] defineColumns;            // 定义列列表
        /// <summary>
        /// Read by a(int, mode), which rewrites the c field of some entries before each send;
        /// cleared by a() and a(string).
        /// </summary>
        private JallaRel1Oraclej[] bindParameters;           // 绑定变量列表
        /// <summary>
        /// Upper-cased names from a(string), in the order they first appear, each name kept once
        /// whatever its case.
        /// </summary>
        private string[] bindNames;                         // 绑定变量名数组
        /// <summary>
        /// Holds bind values and their two-byte indicators, addressed through each parameter's j,
        /// n, l and o fields when lengths are precomputed.
        /// </summary>
        private byte[] bindBuffer;                          // 变量缓冲数组
        /// <summary>
        /// Paired with defineColumns and handed to the fetch call by c(int).
        /// </summary>
        private byte[] fetchBuffer;                         // 提取数据缓冲区

        /// <summary>
        /// Chosen by the keyword scan in a(string); it decides whether a(int, mode) reads an
        /// affected-row count.
        /// </summary>
        private JallaRel1Oracleai commandType;               // 命令类型
        /// <summary>
        /// Zero means no server cursor is held: a(int, mode) then allocates one, a() skips the
        /// cancel and b() reports closed.
        /// </summary>
        private short cursorId;                             // 服务器端命令对象号
        /// <summary>
        /// Taken from each execution's result; f() asks for columns only when this equals 3.
        /// </summary>
        private ushort cursorStatus;                        // 服务器端命令对象状态
        private JallaRel1Oracleaq.a errorInfo;               // 报错信息
        private int timeout;                                // 客户端超时值(秒)
        /// <summary>
        /// Row count from the last fetch, returned by e().
        /// </summary>
        private int fetchedRows;                            // 执行命令返回行数
        /// <summary>
        /// Rebuilt by every a(string) and sent only on an execution that starts from a state at or
        /// below JallaRel1Oracleb.b.
        /// </summary>
        private byte[] commandBytes;                        // Oracle命令语句缓冲区
        /// <summary>
        /// Stays -1 unless the statement was classified as JallaRel1Oracleai.c, d or e.
        /// </summary>
        private int rowsAffected;                           // 数据行数
        private short returnCode;                           // 执行返回码
        /// <summary>
        /// One call object shared by execution and fetch, so each of them reconfigures it before
        /// use.
        /// </summary>
        private JallaRel1Oracleaj executeCall;               // 执行命令调用对象 ExecuteCommand
        /// <summary>
        /// Compared by order. Values up to JallaRel1Oracleb.b make the next execution send
        /// commandBytes and make c(int) throw.
        /// </summary>
        private JallaRel1Oracleb state;                      // 命令对象状态

        /// <summary>
        /// The owner must be an JallaRel1Oracleu, or the cast throws. The connection is taken from
        /// that session, so every lock below is on the session's shared connection object.
        /// </summary>
        public JallaRel1Oracleac(JallaRel1Oraclef owner) : base(owner, false)
        {
            // 初始化连接
            session = (JallaRel1Oracleu)owner;
            connection = session.wj;
            // Starting at JallaRel1Oracleb.a means the first execution sends the command text and
            // fetch is refused until then.
            state = JallaRel1Oracleb.a;
        }
        
        /// <summary>
        /// Lets the caller set the cursor id, server status and state directly. With a nonzero id,
        /// a() cancels that cursor and a(int, mode) uses it without allocating. A state above
        /// JallaRel1Oracleb.b makes the first execution skip the command text.
        /// </summary>
        internal JallaRel1Oracleac(JallaRel1Oraclef owner, short id, ushort status, JallaRel1Oracleb initialState) : this(owner)
        {
            //初始化命令对象
            cursorId = id;
            cursorStatus = status;
            state = initialState;
        }

        /// <summary>
        /// 执行之前的清理工作
        /// </summary>
        public override void a()
        {
            // Only a nonzero cursor id is cancelled; with cursorId 0 the method just clears the
            // local fields.
            if (cursorId != 0)
            {
                // 设置客户端超时
                connection.a(timeout);
                // The timeout is set before the lock is taken. If the cancel throws, the lock is
                // still released but the fields below keep their values.
                System.Threading.Monitor.Enter(connection);
                try
                {
                    // 创建Cancel调用对象
                    JallaRel1Oracleag cancelCall = new JallaRel1Oracleag(cursorId, connection);
                    cancelCall.a();
                    cancelCall.b();
                }
                finally
                {
                    System.Threading.Monitor.Exit(connection);
                }
            }
            // 立即清理资源
            bindParameters = null;
            bindNames = null;
            defineColumns = null;
            state = JallaRel1Oracleb.a;
            cursorId = 0;
            executeCall = null;
        }

        /// <summary>
        /// 输入执行命令字符串并解析
        /// </summary>
        public override void a(string commandText)
        {
            // 将基类的命令字符串保存
            base.a(commandText);
            // 清除输入执行选择列表内容
            defineColumns = null;
            bindParameters = null;
            bindNames = null;
            // 设置命令状态为解析
            state = JallaRel1Oracleb.b;
            // The first keyword seen outside quotes and comments sets the type. After
            // JallaRel1Oracleai.c or e the scan still watches for RETURNING.
            commandType = JallaRel1Oracleai.a;
            executeCall = null;

            bool inLineComment = false;
            bool inBlockComment = false;
            bool inQuote = false;
            int pos = 0;
            int start = 0;
            // With null text the length is 0 and the scan loop does not run.
            int length = commandText != null ? commandText.Length : 0;
            char ch;
            string word = "";
            // Set when RETURNING follows INSERT or UPDATE; the text is then wrapped in a begin/end
            // block.
            bool hasReturning = false;
            for (pos = 0; pos < length; pos++)
            {
                ch = commandText[pos];
                int foundIndex;
                string[] grown;
                switch (ch)
                {
                    // Only a newline ends a line comment, and no other character changes its
                    // state. With "\r\n" the comment still ends at the '\n'.
                    case '\n':
                        {
                            // 单行注释结束
                            inLineComment = false;
                            continue;
                        }
                    // Apostrophes inside comments are ignored, so a comment such as -- don't does
                    // not open a literal.
                    case '\'':
                        {
                            // 引号
                            if (inLineComment || inBlockComment)
                            {
                                continue;
                            }
                            inQuote = !inQuote;
                            continue;
                        }
                    // Two dashes open a line comment only outside block comments and literals, and
                    // a dash in the last position cannot open one.
                    case '-':
                        {
                            // 单行注释
                            if (inBlockComment || inQuote || pos + 1 >= length)
                            {
                                continue;
                            }
                            if (commandText[pos + 1] != '-')
                            {
                                continue;
                            }
                            inLineComment = true;
                            continue;
                        }
                    case '/':
                        {
                            // 多行注释
                            if (inLineComment || inQuote || pos + 1 >= length)
                            {
                                continue;
                            }
                            if (commandText[pos + 1] != '*')
                            {
                                continue;
                            }
                            inBlockComment = true;
                            continue;
                        }
                    // A '*' closes a comment only while a block comment is open and the next
                    // character is '/'.
                    case '*':
                        {
                            // 多行注释
                            if (inLineComment || inQuote || !inBlockComment || pos + 1 >= length)
                            {
                                continue;
                            }
                            if (commandText[pos + 1] != '/')
                            {
                                continue;
                            }
                            inBlockComment = false;
                            continue;
                        }
                    // Outside comments and literals, a ':' starts a bind name made of letters,
                    // digits and '_'. The inner loop leaves pos on the first character after the
                    // name.
                    case ':':
                        {
                            // 绑定变量
                            if (inLineComment || inBlockComment || inQuote)
                            {
                                continue;
                            }
                            start = ++pos;
                            for (; pos < length; ++pos)
                            {
                                ch = commandText[pos];
                                if (('0' <= ch && ch <= '9') || ('A' <= ch && ch <= 'Z') || ('a' <= ch && ch <= 'z') || ch == '_')
                                {
                                    continue;
                                }
                                break;
                            }
                            // An empty name, as in the PL/SQL assignment ":=", adds nothing.
                            if (pos <= start)
                            {
                                continue;
                            }
                            word = commandText.Substring(start, pos - start);
                            foundIndex = -1;
                            start = 0;
                            // Names are compared case-insensitively and a repeat is dropped.
                            // Example: "select :a, :B, :A" gives bindNames ["A", "B"].
                            for (; bindNames != null && start < bindNames.Length; ++start)
                            {
                                if (!(bindNames[start].ToUpper() == word.ToUpper()))
                                {
                                    continue;
                                }
                                foundIndex = start;
                                break;
                            }
                            if (foundIndex != -1)
                            {
                                continue;
                            }
                            // The array grows by one for each new name, copying the old entries,
                            // which keeps first-appearance order.
                            if (bindNames == null)
                            {
                                bindNames = new string[1];
                            }
                            else
                            {
                                grown = new string[bindNames.Length + 1];
                                for (start = 0; start < bindNames.Length; ++start)
                                {
                                    grown[start] = bindNames[start];
                                }
                                bindNames = grown;
                            }
                            bindNames[bindNames.Length - 1] = word.ToUpper();
                            continue;
                        }
                    default:
                        {
                            if (!inLineComment && !inBlockComment && !inQuote)
                            {
                                // Keywords are looked for only while the type is still
                                // JallaRel1Oracleai.a or is c or e (set by UPDATE and INSERT).
                                // After any other classification, words no longer change anything.
                                if (commandType == JallaRel1Oracleai.a || commandType == JallaRel1Oracleai.e || commandType == JallaRel1Oracleai.c)
                                {
                                    // 查询数据库命令类型
                                    // 判断是不是标识符字符
                                    if (('0' <= ch && ch <= '9') || ('A' <= ch && ch <= 'Z') || ('a' <= ch && ch <= 'z') || ch == '_' || ch == '$')
                                    {
                                        // Reads a whole word of letters, digits, '_' and '$'. The
                                        // later --pos leaves pos on the word's last character, so
                                        // the loop increment lands on the character after it.
                                        start = pos;
                                        for (; pos < length; ++pos)
                                        {
                                            ch = commandText[pos];
                                            if (('0' <= ch && ch <= '9') || ('A' <= ch && ch <= 'Z') || ('a' <= ch && ch <= 'z') || ch == '_' || ch == '$')
                                            {
                                                continue;
                                            }
                                            break;
                                        }
                                        --pos;
                                        if (pos + 1 > start)
                                        {
                                            word = commandText.Substring(start, (pos + 1 - start));
                                            ch = word[0];
                                            // SELECT and WITH give b, UPDATE c, DELETE d, INSERT
                                            // e, BEGIN i and DECLARE j. Any other word resets the
                                            // type to a, so a later keyword can still classify the
                                            // text; in "create table t as select 1 from dual" the
                                            // word select gives b.
                                            if (commandType == JallaRel1Oracleai.a)
                                            {
                                                if (ch == 's' || ch == 'S' || ch == 'w' || ch == 'W')
                                                {
                                                    if (word.ToUpper() == "SELECT" || word.ToUpper() == "WITH")
                                                    {
                                                        commandType = JallaRel1Oracleai.b;
                                                        continue;
                                                    }
                                                }
                                                if (ch == 'U' || ch == 'u')
                                                {
                                                    if (word.ToUpper() == "UPDATE")
                                                    {
                                                        commandType = JallaRel1Oracleai.c;
                                                        continue;
                                                    }
                                                }
                                                if (ch == 'D' || ch == 'd')
                                                {
                                                    if (word.ToUpper() == "DELETE")
                                                    {
                                                        commandType = JallaRel1Oracleai.d;
                                                        continue;
                                                    }
                                                }
                                                if (ch == 'I' || ch == 'i')
                                                {
                                                    if (word.ToUpper() == "INSERT")
                                                    {
                                                        commandType = JallaRel1Oracleai.e;
                                                        continue;
                                                    }
                                                }
                                                if (ch == 'B' || ch == 'b')
                                                {
                                                    if (word.ToUpper() == "BEGIN")
                                                    {
                                                        commandType = JallaRel1Oracleai.i;
                                                        continue;
                                                    }
                                                }
                                                if (ch == 'D' || ch == 'd')
                                                {
                                                    if (word.ToUpper() == "DECLARE")
                                                    {
                                                        commandType = JallaRel1Oracleai.j;
                                                        continue;
                                                    }
                                                }
                                                commandType = JallaRel1Oracleai.a;
                                            }
                                            else if (ch == 'R' || ch == 'r')
                                            {
                                                if (word.ToUpper() == "RETURNING")
                                                {
                                                    commandType = JallaRel1Oracleai.i;
                                                    hasReturning = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            continue;
                        }
                }
            }
            // Text with no recognised keyword, empty text included, is treated as
            // JallaRel1Oracleai.b.
            if (commandType == JallaRel1Oracleai.a)
            {
                commandType = JallaRel1Oracleai.b;
            }
            // Example: "insert into t values (:v) returning id into :r" is sent as "begin insert
            // into t values (:v) returning id into :r; end;". Encoding.Default turns the text into
            // bytes, and its code page depends on the platform.
            if (hasReturning)
            {
                commandBytes = System.Text.Encoding.Default.GetBytes("begin " + commandText + "; end;");
            }
            else
            {
                commandBytes = System.Text.Encoding.Default.GetBytes(commandText);
            }
        }

        /// <summary>
        /// 输入执行命令参数列表
        /// </summary>
        public override void b(JallaRel1Oraclej[] columns, byte[] buffer)
        {
            // These replace any columns from f(). If f() runs afterwards it overwrites the columns
            // but leaves this buffer in place.
            defineColumns = columns;
            fetchBuffer = buffer;
        }

        /// <summary>
        /// 获得执行结果选择列表
        /// </summary>
        public override JallaRel1Oraclej[] f()
        {
            // Cleared first, so when cursorStatus is not 3 the result is null and c(int) has no
            // columns until b(columns, buffer) supplies them.
            defineColumns = null;
            if (cursorStatus == 3)
            {
                // 设置客户端超时
                connection.a(timeout);
                System.Threading.Monitor.Enter(connection);
                try
                {
                    // 追加列列表
                    if (session.j() < 8000)
                    {
                        // 需要进行分段提取列列表
                        ushort piece = 1;
                        do
                        {
                            // 创建DescribePiecewise远程调用对象
                            JallaRel1Oracleav describeCall = new JallaRel1Oracleav(cursorId, "", piece, connection);
                            describeCall.a();
                            describeCall.b();
                            // 追加列列表
                            JallaRel1Oraclej[] pieceColumns = describeCall.e();
                            if (defineColumns == null)
                            {
                                defineColumns = pieceColumns;
                            }
                            else
                            {
                                // Earlier pieces come first; pieces of 3 and then 2 columns give
                                // five entries, with the new two at indexes 3 and 4.
                                JallaRel1Oraclej[] merged = new JallaRel1Oraclej[defineColumns.Length + pieceColumns.Length];
                                int source;
                                int target;
                                for (source = 0; source < defineColumns.Length; ++source)
                                {
                                    merged[source] = defineColumns[source];
                                }
                                target = defineColumns.Length;
                                for (source = 0; source < pieceColumns.Length; ++source)
                                {
                                    merged[target] = pieceColumns[source];
                                    ++target;
                                }
                                defineColumns = merged;
                            }
                            piece = describeCall.c();
                        }
                        while (piece != 0);
                    }
                    else
                    {
                        // 创建DescribeWithError远程调用对象
                        JallaRel1Oracler describeAll = new JallaRel1Oracler(cursorId, null, connection);
                        describeAll.a();
                        describeAll.b();
                        // 追加列列表
                        defineColumns = describeAll.c();
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(connection);
                }
            }
            return defineColumns;
        }

        /// <summary>
        /// 输入数组行数并执行
        /// </summary>
        public override void a(int rowCount, JallaRel1Oraclen mode)
        {
            // Cleared before any remote step, so if allocation or execution throws they hold these
            // values and not the previous run's.
            ws = false;
            wt = "";

            connection.a(timeout); // 设置客户端超时

            System.Threading.Monitor.Enter(connection);         // lock 连接
            try
            {
                // 向服务器申请命令对象号
                if (cursorId == 0)
                {
                    // 创建AllocateCommand远程调用对象
                    JallaRel1Oracleap allocateCall = new JallaRel1Oracleap(connection);
                    allocateCall.a();
                    allocateCall.b();
                    cursorId = allocateCall.c();
                }
                // 设置执行命令缺省标志
                uint flags = 0u;
                // 设置执行具有BOOL型参数数组标志
                if (mode == JallaRel1Oraclen.f)
                {
                    flags = 256u;
                }

                // 预计算对象长度
                if (bindParameters != null)
                {
                    for (int index = 0; index < bindParameters.Length; ++index)
                    {

                        if (bindParameters[index].b != 1 && bindParameters[index].b != 5 && bindParameters[index].b != 96 && bindParameters[index].b != 97)
                        {
                            continue;
                        }
                        int maxLength = bindParameters[index].k;
                        if (connection.j() == 871 && connection.n() && bindParameters[index].w == 0)
                        {
                            // Each row's value sits at j + row*n and its indicator at l + row*o. A
                            // negative l skips the indicator test; otherwise only rows whose two
                            // indicator bytes are both zero are measured.
                            for (int row = 0; row < rowCount; ++row)
                            {
                                int valueOffset = bindParameters[index].j + row * bindParameters[index].n;
                                int indicatorOffset = bindParameters[index].l + row * bindParameters[index].o;
                                if (bindParameters[index].l < 0 || bindBuffer[indicatorOffset] == 0 && bindBuffer[indicatorOffset + 1] == 0)
                                {
                                    // The k value bytes are read as UTF-16 and measured again in
                                    // UTF-8. Example: k = 20 holding ten Chinese characters gives
                                    // 30 UTF-8 bytes, so c becomes 30, while ten ASCII characters
                                    // give 10 and c stays 20.
                                    string value = System.Text.Encoding.Unicode.GetString(bindBuffer, valueOffset, bindParameters[index].k);
                                    int byteCount = System.Text.Encoding.UTF8.GetByteCount(value);
                                    if (byteCount > maxLength)
                                    {
                                        maxLength = byteCount;
                                    }
                                }
                            }
                        }
                        bindParameters[index].c = maxLength;
                    }
                }

                // 创建ExecuteCommand调用对象
                JallaRel1Oracleaj call = executeCall;
                // Before any execution, flags 1 and 32 go out with commandBytes; afterwards only
                // 32 is set and the bytes are null. With mode JallaRel1Oraclen.f that is 289 the
                // first time and 288 after.
                if (state <= JallaRel1Oracleb.b)
                {
                    // 首次执行
                    if (call == null)
                    {
                        executeCall = new JallaRel1Oracleaj(cursorId, commandType, flags | 1u | 32u, commandBytes, bindParameters, bindBuffer, false, connection);
                        call = executeCall;
                    }
                    else
                    {
                        call.b(flags | 1u | 32u);
                        call.a(commandBytes);
                        call.a(bindParameters);
                        call.b(bindBuffer);
                        call.a(false);
                    }
                }
                else
                {
                    // 重新执行 以前传入的参数不发了，不允许多次解析
                    if (call == null)
                    {
                        executeCall = new JallaRel1Oracleaj(cursorId, commandType, flags | 32u, null, bindParameters, bindBuffer, false, connection);
                        call = executeCall;
                    }
                    else
                    {
                        call.b(flags | 32u);
                        call.a((byte[])null);
                        call.a(bindParameters);
                        call.b(bindBuffer);
                        call.a(false);
                    }
                }
                // The row count is set after configuration and before call.a() and call.b(), the
                // same order every remote call in this class follows.
                call.a((uint)rowCount);
                call.a();
                call.b();

                // 获得是否成功的标志
                ws = call.i();
                // When call.i() is true, wt takes the message looked up for ORA24344.
                if (ws)
                {
                    wt = JallaRel.Common.JallaRel1Oracler.a("ORA24344");  // 当命令失败时执行.
                }
                // 获得命令返回行数
                switch (i())
                {
                    case JallaRel1Oracleai.c:
                    case JallaRel1Oracleai.d:
                    case JallaRel1Oracleai.e:
                        rowsAffected = call.f();
                        break;
                    default:
                        rowsAffected = -1;
                        break;
                }
                // 获得执行返回码
                returnCode = call.e();

                // 获得服务器端命令对象状态
                cursorStatus = call.h();
                // 获得报错信息
                errorInfo = call.c();
                // 设置命令状态为执行
                state = JallaRel1Oracleb.c;
            }
            finally
            {
                System.Threading.Monitor.Exit(connection);
            }
        }

        /// <summary>
        /// 提取数据行
        /// </summary>
        public override bool c(int rowCount)
        {

            bool endOfData;
            System.Threading.Monitor.Enter(connection);        // lock 连接
            try
            {
                // 判断命令状态标志
                if (state <= JallaRel1Oracleb.b)
                {
                    throw new OracleException(24338, JallaRel.Common.JallaRel1Oracler.a("ORA24338"));            //# 调用顺序错误: DoFetch
                }
                // 设置客户端超时
                connection.a(timeout);
                // 创建Execute调用对象
                JallaRel1Oracleaj call = executeCall;
                if (call == null)
                {
                    // 取数据迭次调用
                    executeCall = new JallaRel1Oracleaj(cursorId, commandType, 64u, null, defineColumns, fetchBuffer, true, connection);
                    call = executeCall;
                }
                else
                {
                    call.b(64u);
                    call.a((byte[])null);
                    call.a(defineColumns);
                    call.b(fetchBuffer);
                    call.a(true);
                }
                // rowCount is passed both as uint and as int, through two different overloads.
                call.a((uint)rowCount);
                call.a(rowCount);
                call.a();
                call.b();

                // 获得执行结果码
                fetchedRows = call.f();
                // 设置行尽头标志
                endOfData = !call.g();
            }
            finally
            {
                System.Threading.Monitor.Exit(connection);
            }
            return endOfData;
        }

        /// <summary>
        /// 执行时捕获Oracle异常
        /// </summary>
        public override void a(OracleException exception)
        {
        }

        /// <summary>
        /// 检查服务器端光标是否关闭
        /// </summary>
        public override bool b()
        {
            // True before the first allocation, after a(), or after a(short id) sets 0.
            return cursorId == 0;                                              // 服务器端光标是否关闭
        }

        /// <summary>
        /// 获得数据行数
        /// </summary>
        public override int h()
        {
            // Set by each completed a(int, mode); -1 for statements without an affected-row count.
            return rowsAffected;           // 数据行数
        }

        /// <summary>
        /// 获得命令对象类型:0:非记录集命令对象 1:记录集
        /// </summary>
        public override int j()
        {
            // j() always returns 0, and b(int) ignores its argument, so this object never reports
            // itself as a record set.
            return 0; // 非记录集命令对象
        }

        /// <summary>
        /// 设置命令对象类型:0:非记录集命令对象 1:记录集
        /// </summary>
        public override void b(int value)
        {
        }

        /// <summary>
        /// 获得命令对象状态
        /// </summary>
        public override JallaRel1Oracleb g()
        {
            return state;              // 命令对象状态
        }

        /// <summary>
        /// 获得命令类型
        /// </summary>
        public override JallaRel1Oracleai i()
        {
            return commandType;             // 命令类型
        }

        /// <summary>
        /// 获得执行结果码
        /// </summary>
        public override int e()
        {
            return fetchedRows;              // 执行结果码
        }

        /// <summary>
        /// 获得报错信息
        /// </summary>
        public override string c()
        {
            // errorInfo comes from the last completed execution, and fetches do not change it.
            return OracleUtils.a(errorInfo);     // 报错信息
        }

        /// <summary>
        /// 获得服务器端命令对象号
        /// </summary>
        public short k()
        {
            return cursorId;             // 服务器端命令对象号
        }

        /// <summary>
        /// 设置服务器端命令对象号
        /// </summary>
        public void a(short id)
        {
            // Changes only cursorId. A nonzero value is cancelled by a() and used by the next
            // a(int, mode) without allocation.
            cursorId = id;
        }

        /// <summary>
        /// 获得客户端超时值
        /// </summary>
        public override int d()
        {
            return timeout;              // 客户端超时值
        }

        /// <summary>
        /// 设置客户端超时值
        /// </summary>
        public override void a(int value)
        {
            // In seconds. It is passed to the connection before each cancel, describe, execute and
            // fetch.
            timeout = value;
        }
    }
}
