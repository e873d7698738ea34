/*
 * Builds one execute request and parses its reply. Execute derives the final option bits and two
 * bind counts from opOperation, opOptions, opExecutingFunction and opInValues, and writes the
 * header through WriteRequestHeader. It then encodes each in-value with ParameterCodec and, under
 * the conditions checked below, writes one BatchExecutor block per iteration. ReadResponse loops
 * over message codes, feeding row data to one reused BatchExecutor, until code 4 yields an
 * EndOfResponse whose fields the getters expose. SetIterations must be called before Execute for
 * an iteration count to apply.
 */
namespace JallaRel.Oracle
{
    internal class ExecuteRequest : ProtocolMessage
    {
        private short opCursorId;
        private uint opOptions;
        private byte[] opSql;
        private CommandInfo opOperation;
        private bool opEof;
        private uint opIterations;
        private BindParameter[] opInValues;
        private byte[] opInTypes;
        private bool opExecutingFunction;
        private int opResultCode;
        private short opFetchItems;
        private ushort opFetchRows;
        private Oci.ResultSetHandle opErrorHandle;
        /// <summary>
        /// Seven values written last in the header; Execute sets slots 0 and 1, and the other slots
        /// stay 0.
        /// </summary>
        private uint[] opLengths;
        private bool opReachedEnd;

        /// <summary>
        /// opIterations starts at 0 here, and only SetIterations changes it.
        /// </summary>
        public ExecuteRequest(short opCid, CommandInfo opCode, uint options, byte[] sql, BindParameter[] invalues, byte[] intypes, bool executing_function, ConnectionSettings ah) : base(ah)
        {
            a((byte)71);
            opCursorId = opCid;
            opOperation = opCode;
            opOptions = options;
            opSql = sql;
            opInValues = invalues;
            opInTypes = intypes;
            opExecutingFunction = executing_function;
            opLengths = new uint[7];
        }

        /// <summary>
        /// Writes the options and the cursor id first. Then, for the SQL, a fixed part and each of
        /// the two bind counts, it calls output.a() when that part is absent or zero and output.b()
        /// when it is present, followed by the value. The SQL bytes and opLengths come last, and
        /// this order of calls makes up the request layout.
        /// </summary>
        private void WriteRequestHeader(uint options, ushort invalues, ushort additional_invalues)
        {
            output.a(options);
            output.b((int)opCursorId);

            // Null and empty SQL are treated alike: both write length 0.
            if (opSql == null || opSql.Length == 0)
            {
                output.a();
                output.b(0);
            }
            else
            {
                output.b();
                output.b(opSql.Length);
            }

            output.a();
            output.b(0);

            output.b();
            output.b(7);
            output.a(true);
            output.b(2);
            output.a(false);

            // At most one of the two counts is non-zero, because Execute sets them under opposite
            // values of opExecutingFunction.
            if (invalues > 0)
                output.b();
            else output.a();

            output.b((int)invalues);

            if (additional_invalues > 0)
                output.b();
            else output.a();

            output.b((int)additional_invalues);

            output.a(opSql);

            output.a(opLengths);
        }

        public override void Execute()
        {
            base.Execute();

            ushort invalues, additional_invalues;
            uint options = opOptions;

            // Every operation other than CommandInfo.i and CommandInfo.j gets bit 32768; only for
            // i and j does ThirtyTwo also add OneThousandTwentyFour.
            if ((opOperation != CommandInfo.i) && (opOperation != CommandInfo.j))
            {
                options |= 32768u;
            }
            else if ((options & (uint)CommandFlags.ThirtyTwo) > 0)
            {
                options |= (uint)CommandFlags.OneThousandTwentyFour;
            }

            // A function call counts its in-values as invalues only when SixtyFour is set, and a
            // non-zero count adds Sixteenth; the count is cast to ushort.
            if (opExecutingFunction && (options & (uint)CommandFlags.SixtyFour) > 0 && opInValues != null)
            {
                invalues = (ushort)opInValues.Length;
                if (invalues > 0)
                {
                    options |= (uint)CommandFlags.Sixteenth;
                }
            }
            else
            {
                invalues = 0;
            }

            // A non-function call with ThirtyTwo set counts its in-values as additional_invalues
            // and adds Eighth when that count is non-zero. Example: an operation that is not i or
            // j, opOptions 32, three in-values, not a function: options becomes 32 | 32768 | 8 =
            // 32808, invalues is 0 and additional_invalues is 3.
            if (!opExecutingFunction && (options & (uint)CommandFlags.ThirtyTwo) > 0 && opInValues != null)
            {
                additional_invalues = (ushort)opInValues.Length;
                if (additional_invalues > 0)
                {
                    options |= (uint)CommandFlags.Eighth;
                }
            }
            else
            {
                additional_invalues = 0;
            }

            // Slot 1 is 1 for CommandInfo.i; otherwise it is opIterations when ThirtyTwo or
            // SixtyFour is set. With neither bit set, it keeps its earlier value.
            opLengths[0] = 1;

            if (opOperation == CommandInfo.i)
            {
                opLengths[1] = 1;
            }
            else if (((options & (uint)CommandFlags.ThirtyTwo) > 0) && ((options & (uint)CommandFlags.SixtyFour) == 0))
            {
                opLengths[1] = opIterations;
            }
            else if ((options & (uint)CommandFlags.SixtyFour) > 0)
            {
                opLengths[1] = opIterations;
            }

            WriteRequestHeader(options, invalues, additional_invalues);

            // The two encoding loops never both run: function calls pass true to ParameterCodec
            // and all other calls pass false.
            if (opExecutingFunction && opInValues != null)
            {
                for (int i = 0; i < opInValues.Length; i++)
                {
                    ParameterCodec codec = new ParameterCodec(opInValues[i], true, session);
                    codec.WriteMessageCode();
                }
            }

            if (!opExecutingFunction && opInValues != null)
            {
                for (int i = 0; i < opInValues.Length; i++)
                {
                    ParameterCodec codec = new ParameterCodec(opInValues[i], false, session);
                    codec.WriteMessageCode();
                }

                // Writes one BatchExecutor block per iteration, each starting at the offset that
                // batch.b() returned for the previous block, beginning at 0; with opIterations 0,
                // no block is written.
                if (additional_invalues > 0 && opOperation != CommandInfo.i && opOperation != CommandInfo.j)
                {
                    int itOffset = 0;

                    for (int i = 1; i <= opIterations; i++)
                    {
                        BatchExecutor batch = new BatchExecutor(session, opInValues, opInTypes, false, null, itOffset);
                        batch.WriteMessageCode();
                        itOffset = batch.b();
                    }
                }
            }
        }

        /// <summary>
        /// Reads message codes until code 4, which is the only return; any other unhandled code
        /// goes to ProtocolError.b(1). Code 6 or 11 must come before code 7, as tracked by
        /// opGotDescribe and opGetParameters. bnares from code 11 and the row offset pos carry over
        /// into later code-7 reads.
        /// </summary>
        public override void ReadResponse()
        {
            bool opGetParameters, opGotDescribe, sequenceDeviation;
            int k;
            ushort rpc, bnrw;
            uint[] bnares = null;
            byte rbct;
            int bndupc;
            int pos = 0;
            opGetParameters = false; opGotDescribe = false; sequenceDeviation = false;
            BatchExecutor batch = null;
            // Holds a code that a code-7 loop has already read, so the next pass handles it
            // without reading again; -1 means none is held.
            int pendingCode = -1;
            while (true)
            {
                byte ptcode = pendingCode >= 0 ? (byte)pendingCode : input.k();
                pendingCode = -1;
                switch (ptcode)
                {
                    case 11:
                        ptcode = input.a();

                        // The layout depends on session.f(). Below 8000 the row count comes from
                        // input.a(); otherwise it is built from two input.l() values, low first,
                        // so reads of 3 then 1 give 3 + 1 * 256 = 259.
                        if (session.f() < 8000)
                        {
                            input.a();

                            bnrw = input.a();

                            input.l();
                            input.l();
                            input.l();
                        }
                        else
                        {
                            input.a();

                            bnrw = (ushort)(input.l() + input.l() * 256);

                            input.l();
                            input.l();
                        }

                        // There is one entry per row. Of each row byte only bits 0x20 and 0x10 are
                        // kept, and bndupc counts the rows with 0x20; a zero byte goes to
                        // ProtocolError.b(1).
                        bnares = new uint[(int)bnrw];

                        bndupc = 0;

                        for (k = 0; k < bnrw; k++)
                        {
                            rbct = input.a();
                            if (rbct == 0)
                            {
                                ProtocolError.b(1);
                            }

                            if ((rbct & 0x0020) > 0)
                            {
                                bnares[k] |= 0x00000020;
                                bndupc++;
                            }

                            if ((rbct & 0x0010) > 0)
                            {
                                bnares[k] |= 0x00000010;
                            }
                        }

                        if (bnares.Length > 0)
                        {
                            // With no 0x20 rows, the next code must be 7, and the shared
                            // BatchExecutor reads its row data with bnares. An existing executor
                            // is reset through its a methods rather than rebuilt.
                            if (bndupc == 0)
                            {
                                if (input.k() != 7)
                                {
                                    ProtocolError.b(1);
                                }

                                if (batch == null)
                                {
                                    batch = new BatchExecutor(session, opInValues, opInTypes, false, bnares, 0);
                                }
                                else
                                {
                                    batch.a(false);
                                    batch.a(bnares);
                                    batch.a(0);
                                }

                                batch.ReadMessageCode();
                            }
                            else
                            {
                                for (int j = 1; j <= opIterations; j++)
                                {
                                    if (batch == null)
                                    {
                                        batch = new BatchExecutor(session, opInValues, opInTypes, false, bnares, 0);
                                    }
                                    else
                                    {
                                        batch.a(false);
                                        batch.a(bnares);
                                        batch.a(0);
                                    }
                                    batch.WriteMessageCode();
                                }
                            }
                        }

                        opGetParameters = true;

                        continue;

                    case 6:
                        ptcode = input.a();

                        if (session.f() < 8000)
                        {
                            input.a();
                            input.a();

                            input.l();
                            input.l();

                            rpc = input.l();
                        }
                        else
                        {
                            input.a();

                            input.l();
                            input.l();

                            input.l();

                            rpc = input.l();
                        }

                        // Any non-zero final count goes to ProtocolError.b(40).
                        if (rpc > 0)
                        {
                            ProtocolError.b(40);
                        }

                        opGotDescribe = true;

                        continue;

                    case 7:
                        // Code 7 is accepted only after code 6 or 11 in the same response.
                        if (!opGotDescribe && !opGetParameters)
                        {
                            ProtocolError.b(1);
                        }

                        // A function call with in-values reads each consecutive code-7 block with
                        // the true flag and no bnares. The first other code goes to pendingCode,
                        // and pos moves to batch.b() for the next block.
                        if (opExecutingFunction && opInValues != null && opInValues.Length > 0)
                        {
                            if (batch == null)
                                batch = new BatchExecutor(session, opInValues, opInTypes, true, null, pos);
                            else
                            {
                                batch.a(true);
                                batch.a((uint[])null);
                                batch.a(pos);
                            }

                            do
                            {
                                batch.ReadMessageCode();
                                ptcode = input.k();
                            }
                            while (ptcode == 7);

                            pos = batch.b();
                            pendingCode = ptcode;
                        }
                        else if (opExecutingFunction)
                        { }
                        else if (opInValues != null && opInValues.Length > 0)
                        {
                            if (batch == null)
                            {
                                batch = new BatchExecutor(session, opInValues, opInTypes, false, bnares, pos);
                            }
                            else
                            {
                                batch.a(false);
                                batch.a(bnares);
                                batch.a(pos);
                            }

                            do
                            {
                                batch.ReadMessageCode();
                                ptcode = input.k();
                            }
                            while (ptcode == 7);

                            pos = batch.b();
                            pendingCode = ptcode;
                        }

                        continue;

                    case 8:
                        ptcode = input.a();

                        // A second code 8 in one response goes to ProtocolError.b(1); the first
                        // one makes as many input.j() calls as the count it reads.
                        if (sequenceDeviation)
                        {
                            ProtocolError.b(1);
                        }

                        for (rpc = input.l(), k = 0; k < rpc; k++)
                        {
                            input.j();
                        }

                        sequenceDeviation = true;

                        continue;

                    case 4:
                        // Stores what the getters return: j() for GetRowCount, h() for GetSqlCode,
                        // e() for GetResultFlags, f() > 0 for GetHasMore and c() for
                        // GetResultSetHandle.
                        EndOfResponse response = new EndOfResponse(session, false);
                        response.ReadMessageCode();

                        opResultCode = (int)response.j();
                        opFetchItems = response.h();
                        opFetchRows = response.e();
                        opReachedEnd = response.f() > 0;

                        opErrorHandle = response.c();

                        // For CommandInfo.i and j, code 1403 throws an OracleException, with
                        // response.h() passed to its a method. For any other operation it only
                        // sets opEof, which GetNoDataFound returns.
                        if (response.agc() == 1403)
                        {
                            if (opOperation == CommandInfo.i || opOperation == CommandInfo.j)
                            {
                                OracleException opOperationException = new OracleException((int)response.agc(), response.g());

                                opOperationException.a((int)response.h());

                                throw opOperationException;
                            }

                            opEof = true;
                        }

                        return;

                    default:
                        ProtocolError.b(1);
                        break;
                }
            }
        }

        /// <summary>
        /// These setters let one request be refilled before the next Execute; each replaces one
        /// field as given.
        /// </summary>
        public void SetOptions(uint options)
        {
            opOptions = options;
        }

        public void SetBindData(byte[] sql)
        {
            opSql = sql;
        }

        public void SetArrayBindings(BindParameter[] invalues)
        {
            opInValues = invalues;
        }

        /// <summary>
        /// opInTypes goes to every BatchExecutor this request builds.
        /// </summary>
        public void SetRowBuffer(byte[] intypes)
        {
            opInTypes = intypes;
        }

        /// <summary>
        /// Decides which branch Execute and ReadResponse take for the in-values.
        /// </summary>
        public void SetIsBatch(bool executing_function)
        {
            opExecutingFunction = executing_function;
        }

        public int GetRowCount()
        {
            return opResultCode;
        }

        public void SetRowCount(int resultCode)
        {
            opResultCode = resultCode;
        }

        public bool GetNoDataFound()
        {
            return opEof;
        }

        /// <summary>
        /// Zero is stored as 1, so after this call the count is never 0.
        /// </summary>
        public void SetIterations(uint iterations)
        {
            if (iterations == 0) {
                opIterations = 1;
            }
            else  {
                opIterations = iterations;	
            }
        }

        public short GetSqlCode()
        {
            return opFetchItems;
        }

        public ushort GetResultFlags()
        {
            return opFetchRows;
        }

        public Oci.ResultSetHandle GetResultSetHandle()
        {
            return opErrorHandle;
        }

        public bool GetHasMore()
        {
            return opReachedEnd;
        }
    }
}
