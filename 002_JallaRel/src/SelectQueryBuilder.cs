/*
 * Specializes QueryBuilder with a tokenizer that reads backquoted identifiers and invariant
 * decimal numbers. It implements condition scanning and group/order list parsing, consumes
 * trailing 69, 3003 and 93 tokens (93 parses a LimitClause), and writes the query back. Apply2
 * edits the parsed text in place when the columns span is positioned, and otherwise builds a new
 * text from the lists. The in-place path calls the renderers in text order (columns, tables,
 * condition, group, order, limit) and passes one shared offset and position through them.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal sealed class SelectQueryBuilder : QueryBuilder
{
    /// <summary>
    /// Set when Parse meets a 93 token, cleared by Reset, and written out by Apply2 when not null.
    /// </summary>
    private LimitClause limit;

    public LimitClause Limit
    {
        get { return limit; }
        set { limit = value; }
    }

    public SelectQueryBuilder(string text) : base(text)
    {
    }

    public SelectQueryBuilder() : base(string.Empty)
    {
    }

    protected override object CreateTokenReader()
    {
        Tokenizer tokenizer = new Tokenizer(sourceText, DialectSettings.Keywords, DialectSettings.Symbols, ParseOptions.SkipWhitespace | ParseOptions.SkipComments | ParseOptions.BackquotedIdentifiers);
        // A fixed decimal separator keeps number tokens the same whatever the current culture.
        tokenizer.SetDecimalSeparator(NumberFormatInfo.InvariantInfo.NumberDecimalSeparator);
        return tokenizer;
    }

    /// <summary>
    /// Called by Parse in a loop after the trailing clauses; a token with any other code returns
    /// false and stops the loop.
    /// </summary>
    protected override bool TryConsumeToken(object reader)
    {
        Tokenizer tokenizer = (Tokenizer)reader;
        if (tokenizer.CurrentToken().Column == 69 || tokenizer.CurrentToken().Column == 3003)
        {
            tokenizer.Next();
            return true;
        }
        if (tokenizer.CurrentToken().Column == 93)
        {
            limit = LimitClause.Parse(tokenizer);
            tokenizer.Next();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scans past the condition without building any structure and leaves the tokenizer on the
    /// token that ends it. It stops at end of text, or at a depth-0 keyword 69, 93 or 3003. It
    /// returns false only when a 1007 has no matching 1008.
    /// </summary>
    protected override bool ParseCondition2(object reader)
    {
        Tokenizer tokenizer = (Tokenizer)reader;
        Token token = tokenizer.CurrentToken();
        if (token.Column == 2003)
        {
            bool flag = true;
            int depth = 0;
            string expected = string.Empty;
            token = tokenizer.Next();
            while (flag)
            {
                if (token.Kind == TokenKind.EndOfText)
                {
                    return true;
                }
                switch (token.Kind)
                {
                    case TokenKind.Keyword:
                        if (depth == 0)
                        {
                            switch (token.Column)
                            {
                                case 69:
                                case 93:
                                case 3003:
                                    return true;
                                case 2004:
                                case 2006:
                                    // After a depth-0 2004 or 2006, the scan stops if the next
                                    // token's string value is "by", compared case-insensitively,
                                    // so Parse still sees the 2004 or 2006 token.
                                    expected = "by";
                                    break;
                            }
                        }
                        break;
                    case TokenKind.Symbol:
                        if (token.Column == 1008)
                        {
                            depth++;
                        }
                        else if (token.Column == 1007)
                        {
                            if (--depth < 0)
                            {
                                return false;
                            }
                        }
                        break;
                }
                if (expected.Length != 0 && tokenizer.PeekToken().Value is string && string.Compare(expected, (string)tokenizer.PeekToken().Value, true) == 0)
                {
                    return true;
                }
                token = tokenizer.Next();
            }
        }
        return true;
    }

    /// <summary>
    /// Parses a group or order list with the same item rules as the column list, but without
    /// aliases. Items are gathered in a local list and added only on success, so a false return
    /// leaves the target list empty after the Clear.
    /// </summary>
    protected override bool ParseGroupOrOrder(object reader, bool isGroupBy, int start)
    {
        Tokenizer tokenizer = (Tokenizer)reader;
        Token token = tokenizer.CurrentToken();
        IList list = isGroupBy ? GroupBy : OrderBy;
        TextSpan span = isGroupBy ? GroupBy.Context().Span() : OrderBy.Context().Span();
        list.Clear();
        span.Start = start;
        ArrayList items = new ArrayList();
        token = tokenizer.Next();
        int itemStart = token.End;
        bool hasMore = false;
        do
        {
            int depth = 0;
            int dotCount = 0;
            string name = "";
            string schema = "";
            string table = "";
            bool isExpression = false;
            Token previous;
            bool afterComma;
            while (true)
            {
                if (token.Kind == TokenKind.Identifier)
                {
                    previous = tokenizer.Previous();
                    if ((previous.Kind == TokenKind.Identifier || previous.Kind == TokenKind.Number || previous.Kind == TokenKind.Literal || previous.Column == 1007) && depth == 0)
                    {
                        token = tokenizer.Next();
                        if (token.Column == 1004 || token.Column == 2002)
                        {
                            break;
                        }
                        isExpression = true;
                        if (token.Column == 2008)
                        {
                            break;
                        }
                    }
                    else
                    {
                        name = token.ToString();
                    }
                }
                else if (token.Column == 1005)
                {
                    schema = table;
                    table = name;
                    dotCount++;
                    isExpression = (isExpression || dotCount > 2 || tokenizer.Previous().Kind != TokenKind.Identifier);
                }
                else if (token.Column == 1001)
                {
                    afterComma = (tokenizer.Previous().Column == 1004);
                    if ((!isExpression && (items.Count == 0 || (dotCount > 0 && tokenizer.Previous().Column == 1005))) || afterComma)
                    {
                        name = token.ToString();
                        token = tokenizer.Next();
                        if ((!afterComma && token.Column == 1004 && dotCount != 0) || token.Column == 2002)
                        {
                            skippedCount++;
                            break;
                        }
                        if (skippedCount > 0)
                        {
                            isExpression = true;
                        }
                        if (token.Column == 1004 || token.Column == 2008)
                        {
                            break;
                        }
                    }
                }
                if (token.Column == 1008)
                {
                    isExpression = true;
                    depth++;
                }
                else if (token.Column == 1007)
                {
                    depth--;
                }
                isExpression = (isExpression || !(token.Kind == TokenKind.Identifier || token.Column == 1005 || token.Column == 1008 || token.Column == 1007));
                token = tokenizer.Next();
                // In a group list, a 2004 followed by 2005 ends the list so the order list can
                // follow; a 2004 without 2005 does not end it.
                if (isGroupBy && tokenizer.CurrentToken().Column == 2004)
                {
                    hasMore = (tokenizer.PeekToken().Column != 2005);
                }
                else
                {
                    hasMore = true;
                }
                // Tokens 93 and 3003 and end of text end the list in both modes.
                hasMore = (hasMore && tokenizer.CurrentToken().Column != 93 && tokenizer.CurrentToken().Column != 3003 && !(tokenizer.CurrentToken().Kind == TokenKind.EndOfText));
                // A 2008 or a 69 token also ends the current item, as long as depth is 0.
                if (token.Column != 2008 && tokenizer.CurrentToken().Column != 69)
                {
                    if (hasMore)
                    {
                        if (token.Column != 1004)
                        {
                            continue;
                        }
                    }
                }
                if (depth == 0)
                {
                    break;
                }
            }
            isExpression = (isExpression || tokenizer.Previous().Column == 1005);
            int itemEnd = tokenizer.Previous().Limit - 1;
            // A comma followed by any keyword or by end of text fails the list.
            if (token.Column == 1004)
            {
                token = tokenizer.Next();
                if (token.Kind == TokenKind.Keyword)
                {
                    return false;
                }
                if (token.Kind == TokenKind.EndOfText)
                {
                    return false;
                }
            }
            if (isExpression)
            {
                items.Add(new ColumnItem(string.Empty, string.Empty, string.Empty, string.Empty, true, itemStart, itemEnd));
            }
            else
            {
                items.Add(new ColumnItem(schema, table, name, string.Empty, false, itemStart, itemEnd));
            }
            itemStart = token.End;
            if (isGroupBy && tokenizer.CurrentToken().Column == 2004)
            {
                hasMore = (tokenizer.PeekToken().Column != 2005);
            }
            else
            {
                hasMore = true;
            }
            hasMore = (hasMore && tokenizer.CurrentToken().Column != 93 && tokenizer.CurrentToken().Column != 3003 && !(tokenizer.CurrentToken().Kind == TokenKind.EndOfText));
        }
        while (hasMore && tokenizer.CurrentToken().Kind != TokenKind.EndOfText);
        foreach (object value in items)
        {
            list.Add(value);
        }
        // The list span ends at the last token consumed.
        span.End = tokenizer.Previous().Limit - 1;
        span.AcceptChanges();
        return true;
    }

    /// <summary>
    /// Writes the whole query from scratch. Columns and tables are formatted with qualified names
    /// and group/order items without them, and each list is joined by commas before its trailing
    /// comma is removed.
    /// </summary>
    private void BuildText()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("select ");
        foreach (object obj in Columns)
        {
            ColumnItem column = (ColumnItem)obj;
            stringBuilder.Append(column.Format(true) + ",");
        }
        stringBuilder.Remove(stringBuilder.Length - 1, 1);
        stringBuilder.Append(" from ");
        foreach (object obj2 in Tables)
        {
            TableItem table = (TableItem)obj2;
            stringBuilder.Append(table.Format() + ",");
        }
        stringBuilder.Remove(stringBuilder.Length - 1, 1);
        string text = WhereClause;
        if (text != null && text.Length != 0)
        {
            stringBuilder.Append(" where " + WhereClause);
        }
        if (GroupBy.Count > 0)
        {
            stringBuilder.Append(" group by ");
            foreach (object obj3 in GroupBy)
            {
                ColumnItem column2 = (ColumnItem)obj3;
                stringBuilder.Append(column2.Format(false) + ",");
            }
            stringBuilder.Remove(stringBuilder.Length - 1, 1);
        }
        if (OrderBy.Count > 0)
        {
            stringBuilder.Append(" order by ");
            foreach (object obj4 in OrderBy)
            {
                ColumnItem column3 = (ColumnItem)obj4;
                stringBuilder.Append(column3.Format(false) + ",");
            }
            stringBuilder.Remove(stringBuilder.Length - 1, 1);
        }
        if (Limit != null)
        {
            stringBuilder.Append(" limit " + Limit.Format());
        }
        sourceText = stringBuilder.ToString();
    }

    /// <summary>
    /// Edits the existing text. The order matters, because each renderer shifts its spans by the
    /// offset left by the edits before it and inserts a missing clause at the position left by the
    /// clause before it.
    /// </summary>
    private void UpdateText()
    {
        StringBuilder stringBuilder = new StringBuilder(sourceText);
        int offset = 0;
        int position = 0;
        QueryBuilder.RenderClause(Columns.Context(), stringBuilder, ref offset, ref position, true);
        QueryBuilder.RenderClause(Tables.Context(), stringBuilder, ref offset, ref position, true);
        RenderWhere(stringBuilder, ref offset, ref position);
        QueryBuilder.RenderClause(GroupBy.Context(), stringBuilder, ref offset, ref position, false);
        QueryBuilder.RenderClause(OrderBy.Context(), stringBuilder, ref offset, ref position, false);
        if (Limit != null)
        {
            Limit.Render(stringBuilder, ref offset);
        }
        sourceText = stringBuilder.ToString();
    }

    public override bool Apply2()
    {
        // A positioned columns span means the text came from a parse and can be edited in place.
        if (Columns.Context().Span().IsPositioned())
        {
            UpdateText();
        }
        else
        {
            BuildText();
        }
        return true;
    }

    public override void Reset()
    {
        base.Reset();
        limit = null;
    }

    protected override bool IsClauseKeyword(int code)
    {
        // Adding 93 makes a comma followed by 93 fail the column parse.
        return base.IsClauseKeyword(code) || code == 93;
    }
}
