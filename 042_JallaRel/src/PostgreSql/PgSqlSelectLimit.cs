/*
 * Represents the LIMIT/OFFSET part of a parsed PostgreSQL select as a SelectStatementNode and
 * holds its two values in LimitPart children. Parse reads the clause from a Lexer and builds a
 * clean node whose span points at the original text; setting Offset or Count marks it dirty.
 * AppendTo then either shifts the stored positions while the node is still Current or replaces its
 * span in a StringBuilder with fresh text from ToString.
 */
using System;
using System.Text;
using JallaRel.Common;

namespace JallaRel.PostgreSql
{
    public sealed class PgSqlSelectLimit : SelectStatementNode
    {
        LimitPart m_start;
        LimitPart m_limit;

        /// <summary>
        /// Nodes made by the public constructors have no positions, so they are never Binded or
        /// Current.
        /// </summary>
        public PgSqlSelectLimit()
        {
            m_start = new LimitPart();
            m_limit = new LimitPart();
        }

        public PgSqlSelectLimit(int offset, int count)
            : this()
        {
            m_start.SetValue(offset);
            m_limit.SetValue(count);
        }

        public PgSqlSelectLimit(string offset, string count)
            : this()
        {
            m_start.SetValue(offset);
            m_limit.SetValue(count);
        }

        /// <summary>
        /// Used by Parse: the node takes the source span, and all three nodes are marked clean so
        /// AppendTo keeps the original text until a value changes.
        /// </summary>
        private PgSqlSelectLimit(int startPosition, int endPosition, LimitPart offsetNode, LimitPart countNode)
        {
            this.startPosition = startPosition;
            this.endPosition = endPosition;
            m_start = offsetNode;
            m_limit = countNode;

            m_start.MarkClean();
            m_limit.MarkClean();
            MarkClean();
        }

        public object Offset
        {
            get
            {
                return m_start.GetValue();
            }
            set
            {
                // The != compares object references, so a boxed number equal to the current one
                // still reaches SetValue, which compares with Equals; this node is marked dirty
                // whenever the references differ.
                if (m_start.GetValue() != value)
                {
                    m_start.SetValue(value);
                    MarkDirty();
                }
            }
        }

        public object Count
        {
            get
            {
                return m_limit.GetValue();
            }
            set
            {
                if (m_limit.GetValue() != value)
                {
                    m_limit.SetValue(value);
                    MarkDirty();
                }
            }
        }

        internal void AppendTo(StringBuilder builder, ref int position)
        {
            if (Current)
            {
                // position is added to the stored offsets of this node and of both parts, and is
                // not changed here.
                base.ShiftPositions(position);
                m_limit.ShiftPositions(position);
                m_start.ShiftPositions(position);
            }
            else
            {
                // The span must be bound: with the -1 positions of a publicly constructed node,
                // Remove throws ArgumentOutOfRangeException.
                builder.Remove(startPosition, endPosition - startPosition + 1);
                builder.Insert(startPosition, ToString());
            }
        }

        public override string ToString()
        {
            // Count 10 and Offset 20 render as LIMIT 10 OFFSET 20. A null value, or a string that
            // Utils.IsEmpty reports as empty, leaves its part out, and with both parts missing the
            // result is an empty string.
            string tmp = string.Empty;

            if (m_limit != null &&
                m_limit.GetValue() != null)
            {
                if (!(m_limit.GetValue() is string) ||
                    !Utils.IsEmpty((m_limit.GetValue() as string)))
                {
                    tmp += "LIMIT " + m_limit;
                }
            }

            if (m_start != null &&
                m_start.GetValue() != null)
            {
                if (!(m_start.GetValue() is string) ||
                    !Utils.IsEmpty((m_start.GetValue() as string)))
                {
                    if (tmp != string.Empty)
                        tmp += " ";
                    tmp += "OFFSET " + m_start;
                }
            }
            return tmp;
        }

        static bool IsParamMarker(Token token)
        {
            // Digits, a ':' symbol and the special characters '@', '?' and '$' all count as the
            // start of a value.
            if (token.Type != TokenType.Digit)
            {
                if (token.Type != TokenType.Symbol || token.Value.ToString() != ":")
                {
                    return token.Type == TokenType.Special && (token.Value.ToString() == "@" || (token.Value.ToString() == "?") || (token.Value.ToString() == "$"));
                }
            }
            return true;
        }

        static bool LimitItemInit(Lexer lexer, ref Token token, LimitPart item)
        {
            item.startPosition = token.StartPosition;
            item.endPosition = -1;
            // A digit token becomes an int and a lone '?' is stored as the text '?'. Any other
            // marker is joined to the identifier that must follow it, so ':' then 'n' gives ':n'.
            // Without that identifier the method returns false and endPosition stays at -1.
            if (token.Type == TokenType.Digit)
            {
                item.SetValue(int.Parse(token.Value.ToString()));
            }
            else
            {
                string sign = string.Empty;
                if (token.Value.ToString() != "?")
                {
                    sign = token.Value.ToString();
                    token = lexer.GetNextToken();
                    if (token.Type != TokenType.Identifier)
                        return false;
                }
                item.SetValue(sign + token.Value.ToString());
            }
            item.endPosition = token.EndPosition;
            return true;
        }

        internal static PgSqlSelectLimit Parse(Lexer lexer)
        {
            // The span starts at the lexer's current token, before the value is read.
            int startPosition = lexer.Current.StartPosition;
            var endPosition = 0;
            var token = lexer.GetNextToken();
            var limit = new LimitPart();
            var offset = new LimitPart();
            if (IsParamMarker(token) || token.ToString().ToUpper() == "ALL")
            {
                // When the lexer's previous token has Id Limit, the first value goes into the
                // local named offset, and ALL stores nothing; otherwise it goes into limit. The
                // final constructor call receives limit as its offset part and offset as its count
                // part, so when this branch is taken for a value 10, Count returns 10.
                if (lexer.PeekPreviousToken().Id == TokenId.Limit)
                {
                    if (token.ToString().ToUpper() != "ALL")
                    {
                        if (!LimitItemInit(lexer, ref token, offset))
                        {
                            return null;
                        }
                    }
                }
                else if (!LimitItemInit(lexer, ref token, limit))
                {
                    return null;
                }

                token = lexer.GetNextToken();
                // In the comma form the second value goes into the local limit, which becomes the
                // Offset part; the span then ends one before that value's EndPosition.
                if ((token.Type == TokenType.Delimiter) && (token.Id == TokenId.Comma))
                {
                    token = lexer.GetNextToken();
                    if (IsParamMarker(token))
                    {
                        if (!LimitItemInit(lexer, ref token, limit))
                        {
                            return null;
                        }
                        endPosition = token.EndPosition - 1;
                    }
                    else
                    {
                        return null;
                    }
                }
                else if ((token.Type == TokenType.Space) || (token.Type == TokenType.EOF) || ((token.Type == TokenType.Identifier) && (token.Id == TokenId.Offset || token.Id == TokenId.Fetch || token.Id == TokenId.For)))
                {
                    // The clause ends with its value, just before the next space, OFFSET/FETCH/FOR
                    // token or the end of the text.
                    endPosition = (lexer.PeekPreviousToken().EndPosition - 1);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // A first token that is neither a parameter marker, a digit nor ALL ends parsing
                // with null.
                return null;
            }
            return new PgSqlSelectLimit(startPosition, endPosition, limit, offset);
        }

        /// <summary>
        /// Holds one clause value. SetValue marks the part dirty only when the new value differs by
        /// Equals, and null replacing null counts as no change.
        /// </summary>
        sealed class LimitPart : SelectStatementNode
        {
            private object m_value;

            public object GetValue()
            {
                return m_value;
            }

            public void SetValue(object value)
            {
                if (m_value == null && value != null || m_value != null && !m_value.Equals(value))
                {
                    m_value = value;
                    MarkDirty();
                }
            }

            public override string ToString()
            {
                return m_value != null ? m_value.ToString() : string.Empty;
            }

            public bool IsNull()
            {
                return m_value == null;
            }
        }
    }
}
