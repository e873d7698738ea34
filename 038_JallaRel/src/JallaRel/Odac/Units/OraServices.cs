/*
 * Finds the select list of a SQL query and splits it into column entries, each holding a name, a
 * qualifying table and an alias, or a raw expression text with an alias. GetColumnsInfo does this
 * job: it tokenizes the text with TOraParser, jumps to the first SELECT, and reads tokens until
 * FROM or the end of input. Plain column references and expressions are told apart by a small
 * state machine, which tracks parenthesis depth and the previous token. The static constructor
 * builds OraDataTypeMap and forces several other units to initialize first.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;
using System.Resources;
using JallaRel.Dac;
using JallaRel.Dac.Units;

namespace JallaRel.Odac.Units
{
    public sealed class OraServices
    {
        /// <summary>
        /// Numeric codes 101 to 104 are exposed as public constants so that other code can refer to
        /// them by name.
        /// </summary>
        public const byte prKeySequence = 101;
        public const byte prSequenceMode = 102;
        public const byte prExtendedFieldsInfo = 103;
        public const byte prTNSPath = 104;

        /// <summary>
        /// This is a lookup table read by position, with 42 entries (0 through 41). Its values are
        /// filled in by the static constructor below.
        /// </summary>
        internal static ushort[] OraDataTypeMap;

        /// <summary>
        /// Returns how many entries it filled, starting at index 0. ColumnsInfo is passed by ref
        /// because the method may replace it with a larger array. Slots at or beyond the returned
        /// count are not touched, so callers should read only that many. If the text has no SELECT,
        /// it returns 0 and leaves the array as it was.
        /// </summary>
        internal static int GetColumnsInfo(string SQL, ref ai[] ColumnsInfo)
        {
            string s = "";
            int lexem;
            TOraParser P;
            bool iteratorExpr;
            int i = 0;
            // The parser is released in the finally block, even when parsing throws.
            P = new TOraParser(SQL);
            try
            {
                // This is set before any token is read, so it applies to the whole scan.
                P.OmitComment = true;
                // ToLexem moves forward to the first SELECT token; if none is found, the whole
                // parse is skipped.
                if (P.ToLexem(TOraParser.ltSELECT) == TOraParser.ltSELECT)
                {
                    string PrevLexem;
                    string id1 = "";
                    string id2 = "";
                    string alias = "";
                    string expr;
                    expr = "";
                    iteratorExpr = false;
                    // This counts open parentheses. A comma or FROM ends a column only at depth 0,
                    // so a call such as NVL(a, b) stays one column.
                    int deep = 0;
                    lexem = 0;
                    for (; ; )
                    {
                        // The previous token text and kind are saved before reading the next one.
                        // The alias test further down needs them.
                        PrevLexem = s;
                        int prevLexemKind = lexem;
                        lexem = P.GetNext(out s);
                        // These keywords are dropped wherever they turn up, not only right after
                        // SELECT.
                        if ((System.String.Compare(s, "ALL", System.StringComparison.OrdinalIgnoreCase) == 0) || (System.String.Compare(s, "DISTINCT", System.StringComparison.OrdinalIgnoreCase) == 0)
                            || (System.String.Compare(s, "UNIQUE", System.StringComparison.OrdinalIgnoreCase) == 0))
                            continue;
                        // While no expression is being built, this reads a reference of up to
                        // three dotted parts, plus an optional alias. Take s.t.c AS x: id1 becomes
                        // s, then t with id2 = s, then c with id2 = "s.t", and finally alias = x.
                        // The token after that falls through to the tests below.
                        if ((lexem == TOraParser.ltIDENT) || (System.String.Compare(s, "*", System.StringComparison.OrdinalIgnoreCase) == 0))
                            if (!iteratorExpr)
                            {
                                id1 = s;
                                lexem = P.GetNext(out s);
                                if (System.String.Compare(s, ".", System.StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    lexem = P.GetNext(out s);
                                    if ((lexem == TOraParser.ltIDENT) || (System.String.Compare(s, "*", System.StringComparison.OrdinalIgnoreCase) == 0))
                                    {
                                        id2 = id1;
                                        id1 = s;
                                        lexem = P.GetNext(out s);
                                        if (System.String.Compare(s, ".", System.StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            lexem = P.GetNext(out s);
                                            if ((lexem == TOraParser.ltIDENT) || (System.String.Compare(s, "*", System.StringComparison.OrdinalIgnoreCase) == 0))
                                            {
                                                id2 = id2 + "." + id1;
                                                id1 = s;
                                                lexem = P.GetNext(out s);
                                            }
                                        }
                                    }
                                }
                                if (lexem == TOraParser.ltAS)
                                    lexem = P.GetNext(out s);
                                if (lexem == TOraParser.ltIDENT)
                                {
                                    alias = s;
                                    lexem = P.GetNext(out s);
                                }
                            }
                        // A column ends on a comma or FROM at depth 0, or on end of input at any
                        // depth, because && binds tighter than ||.
                        if (((System.String.Compare(s, ",", System.StringComparison.OrdinalIgnoreCase) == 0) || (lexem == TOraParser.ltFROM)) && (deep == 0) || (lexem == TOraParser.ltNONE))
                        {
                            if (!iteratorExpr)
                            {
                                // A bare NULL, SYSDATE, USER or UID is stored as an expression
                                // instead of a column name.
                                if ((System.String.Compare(id1, "NULL", System.StringComparison.OrdinalIgnoreCase) == 0) ||
                                      (System.String.Compare(id1, "SYSDATE", System.StringComparison.OrdinalIgnoreCase) == 0) ||
                                      (System.String.Compare(id1, "USER", System.StringComparison.OrdinalIgnoreCase) == 0) ||
                                      (System.String.Compare(id1, "UID", System.StringComparison.OrdinalIgnoreCase) == 0))
                                {
                                    iteratorExpr = true;
                                    expr = id1;
                                }
                            }
                            // When the array is full, or is null, it grows by 200 slots. A long
                            // select list therefore takes one resize per 200 columns.
                            if (i >= (ColumnsInfo != null ? ColumnsInfo.Length : 0))
                                System.Array.Resize<ai>(ref ColumnsInfo, (ColumnsInfo != null ? ColumnsInfo.Length : 0) + 200);
                            ColumnsInfo[i] = new ai();
                            if (!iteratorExpr)
                            {
                                // Name, table and alias all pass through the same NormalizeName
                                // call. Table is "" when the column had no qualifier.
                                ColumnsInfo[i].Name = TOCITableInfo.NormalizeName(TOCITableInfo.cf.me, id1, false, true);
                                ColumnsInfo[i].Table = TOCITableInfo.NormalizeName(TOCITableInfo.cf.me, id2, false, true);
                            }
                            else
                                ColumnsInfo[i].Expr = expr;
                            ColumnsInfo[i].Alias = TOCITableInfo.NormalizeName(TOCITableInfo.cf.me, alias, false, true);
                            i++;
                            // After a comma, all per-column state is cleared for the next entry;
                            // on FROM or end of input the scan stops.
                            if (System.String.Compare(s, ",", System.StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                id1 = "";
                                id2 = "";
                                alias = "";
                                expr = "";
                                iteratorExpr = false;
                            }
                            else
                                break;
                        }
                        else
                        {
                            // This token does not end a column, so the current column becomes an
                            // expression. The first time this happens, the dotted reference read
                            // so far starts the expression text. Any alias picked up is dropped,
                            // because that word was really part of the expression.
                            if (!iteratorExpr)
                            {
                                expr = id1;
                                if (System.String.Compare(id2, "", System.StringComparison.OrdinalIgnoreCase) == 0)
                                    expr = id1;
                                else
                                    expr = id2 + "." + id1;
                                alias = "";
                                iteratorExpr = true;
                            }
                            else
                                if (System.String.Compare(alias, "", System.StringComparison.OrdinalIgnoreCase) != 0)
                                {
                                    expr = expr + alias;
                                    alias = "";
                                }
                            // Depth goes up by one at each ( and down by one at each ), so only
                            // commas outside parentheses split columns.
                            if (System.String.Compare(s, "(", System.StringComparison.OrdinalIgnoreCase) == 0)
                                deep = deep + 1;
                            else
                                if (System.String.Compare(s, ")", System.StringComparison.OrdinalIgnoreCase) == 0)
                                    deep = deep - 1;
                            // AS is not added to the text, and because it becomes the previous
                            // kind, the next identifier is taken as an alias.
                            if (lexem == TOraParser.ltAS)
                                continue;
                            // An identifier at depth 0 counts as an alias when it follows an
                            // identifier, string, number, AS or a closing parenthesis. For
                            // count(*) total, expr builds up as "count(", then "count(*", then
                            // "count(*)". After that, total follows ")" and becomes the alias.
                            if ((deep == 0) && (lexem == TOraParser.ltIDENT))
                                if ((prevLexemKind == TOraParser.ltIDENT) || (prevLexemKind == TOraParser.ltSTRING) || (prevLexemKind == TOraParser.ltNUMBER) || (prevLexemKind == TOraParser.ltAS) || (System.String.Compare(PrevLexem, ")", System.StringComparison.OrdinalIgnoreCase) == 0))
                                {
                                    alias = s;
                                    continue;
                                }
                            // Tokens are joined with no separators, so a + b is stored as "a+b".
                            expr = expr + s;
                        }
                        if ((lexem == TOraParser.ltNONE) || ((lexem == TOraParser.ltFROM) && (deep == 0)))
                            break;
                    }
                }
            }
            finally
            {
                P.Free();
            }
            // At this point i is the number of entries written into ColumnsInfo.
            return i;
        }

        /// <summary>
        /// Fills OraDataTypeMap, then runs the static constructors of the listed units in order, so
        /// their static data is ready before GetColumnsInfo or the table is used.
        /// </summary>
        static OraServices()
        {
            OraDataTypeMap = new ushort[42] {0, 1, 4, 4, 4, 10, 5, 5, 0, 8,
        8, 8, 21, 22, 0, 13, 14, 0, 0, 0,
        0, 0, 101, 107, 25, 11, 15, 17, 16, 18,
        102, 103, 0, 0, 0, 0, 31, 28, 117, 30,
        109, 0};
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CRAccess).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemDS).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Registry).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DAConsts).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DASQLMonitor).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CRParser).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraCall).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraParser).TypeHandle);
        }
    }
}
