/*
 * Parses a query text into column, table, condition, group and order parts, ties each part to a
 * TextSpan of character positions in sourceText, and later writes edits back into that text. Parse
 * tokenizes with CreateTokenReader, fills Columns and Tables itself, records the condition spans,
 * and hands condition parsing, group/order parsing and trailing tokens to virtual hooks that a
 * subclass overrides. RenderClause (through MergeItems or InsertClause) and RenderWhere rewrite a
 * StringBuilder copy one clause at a time. They pass a running offset and an insertion position
 * through ref parameters, so they must be called in text order. Spans whose IsUnchanged() is true
 * are kept as written; the others are reformatted, inserted or removed.
 */
using System;
using System.Collections;
using System.Text;

internal partial class QueryBuilder
{
    /// <summary>
    /// Text that Parse reads and that every span indexes into; subclasses replace it when edits are
    /// applied.
    /// </summary>
    protected string sourceText;

    /// <summary>
    /// Token with column 2001 that opened the last parse; the Columns span starts at its End.
    /// </summary>
    private Token firstToken;

    /// <summary>
    /// Replacement condition text set through WhereClause; the getter and RenderWhere use it only
    /// once whereSpan is no longer unchanged.
    /// </summary>
    private string whereText = string.Empty;

    /// <summary>
    /// Positions of the condition text alone, without its keyword; a Start of -1 means no condition
    /// is positioned.
    /// </summary>
    private TextSpan whereSpan = new TextSpan(-1);

    /// <summary>
    /// Positions of the keyword plus the condition, so RenderWhere can delete the whole clause when
    /// the condition is set to empty.
    /// </summary>
    private TextSpan whereClauseSpan = new TextSpan(-1);

    private ItemList columns = new ItemList();

    private ItemList groupBy = new ItemList();

    private ItemList orderBy = new ItemList();

    private TableList tables = new TableList();

    /// <summary>
    /// Counts column or group/order items that ended on the 1001-token break path; once it is
    /// positive, later items that reach the 1001 branch without breaking are marked as expressions.
    /// </summary>
    internal int skippedCount;

    public ItemList Columns
    {
        get { return columns; }
    }

    public TableList Tables
    {
        get { return tables; }
    }

    public string WhereClause
    {
        get
        {
            // While the span is unchanged, the text is cut straight from sourceText with an
            // inclusive End; for example Start 20 and End 29 give 10 characters.
            if (whereSpan.IsUnchanged())
            {
                return sourceText.Substring(whereSpan.Start, whereSpan.End - whereSpan.Start + 1);
            }
            return whereText;
        }
        set
        {
            // Comparing with the current value first means that assigning the same text does not
            // mark the span changed. Null is stored as empty, which RenderWhere treats as removing
            // the clause.
            if (WhereClause != value)
            {
                if (value == null)
                {
                    whereText = string.Empty;
                }
                else
                {
                    whereText = value;
                }
                whereSpan.MarkChanged();
            }
        }
    }

    public ItemList OrderBy
    {
        get { return orderBy; }
    }

    public ItemList GroupBy
    {
        get { return groupBy; }
    }

    public string[] Parameters
    {
        get { return null; }
        set { }
    }

    internal Token CurrentToken
    {
        get { return firstToken; }
    }

    /// <summary>
    /// Parse casts the result to Tokenizer, so an override must return a Tokenizer.
    /// </summary>
    protected virtual object CreateTokenReader()
    {
        return new Tokenizer(sourceText, DefinitionParser.Keywords, DefinitionParser.Symbols, ParseOptions.SkipWhitespace | ParseOptions.SkipComments | ParseOptions.QuotedIdentifiers);
    }

    /// <summary>
    /// Extra stop test for SkipParenthesized when it skips to a clause end; the base version never
    /// stops early.
    /// </summary>
    protected virtual bool SkipToken(object token)
    {
        return false;
    }

    /// <summary>
    /// Parse skips a run of tokens with these codes (2013 to 2017) between the table list and the
    /// trailing clauses.
    /// </summary>
    protected virtual bool IsAggregateFunction(object token)
    {
        switch (((Token)token).Column)
        {
            case 2013:
            case 2014:
            case 2015:
            case 2016:
            case 2017:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Replaces sourceText before parsing, so any spans from an earlier parse refer to the old
    /// text.
    /// </summary>
    public bool Parse(string text, ParseOptions2 options)
    {
        sourceText = text;
        return Parse(options);
    }

    public bool Parse(ParseOptions2 options)
    {
        // Results are cleared first; a false return later leaves in the lists whatever was added
        // before the failure.
        Reset();
        Tokenizer tokenizer = (Tokenizer)CreateTokenReader();
        // The first token must have column 2001, or nothing is parsed.
        if (tokenizer.Next().Column != 2001)
        {
            return false;
        }
        firstToken = tokenizer.CurrentToken();
        Columns.Context().Span().Start = firstToken.End;
        Token token = tokenizer.Next();
        // At most one token with code 2009, 2010 or 2011 may follow and is skipped; it belongs to
        // no column item.
        if (token.Column == 2009 || token.Column == 2010 || token.Column == 2011)
        {
            token = tokenizer.Next();
        }
        if (token.Kind == TokenKind.EndOfText)
        {
            return false;
        }
        // Start of the current column item, which is the End of its first token.
        int start = token.End;
        do
        {
            int depth = 0;
            int dotCount = 0;
            string alias = "";
            string name = "";
            string schema = "";
            string table = "";
            bool isExpression = false;
            Token previous;
            bool afterComma;
            // Scans the tokens of one column item. depth counts 1008/1007 nesting so that
            // separators inside parentheses do not end the item. Each 1005 shifts name into table
            // and table into schema, so a.b.c ends with schema a, table b and name c.
            while (true)
            {
                if (token.Kind == TokenKind.Identifier)
                {
                    previous = tokenizer.Previous();
                    // An identifier right after an identifier, number, literal or 1007 at depth 0
                    // is read as an alias: in "x y," the lookahead finds 1004, alias becomes y and
                    // the item ends. If the lookahead finds anything else, the item is an
                    // expression, and a 2008 ends the scan.
                    if ((previous.Kind == TokenKind.Identifier || previous.Kind == TokenKind.Number || previous.Kind == TokenKind.Literal || previous.Column == 1007) && depth == 0)
                    {
                        token = tokenizer.Next();
                        if (token.Column == 1004 || token.Column == 2002)
                        {
                            alias = tokenizer.Previous().ToString();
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
                    // More than two dots, or a dot that does not follow an identifier, makes the
                    // item an expression.
                    isExpression = (isExpression || dotCount > 2 || tokenizer.Previous().Kind != TokenKind.Identifier);
                }
                else if (token.Column == 1001)
                {
                    afterComma = (tokenizer.Previous().Column == 1004);
                    // A 1001 token is taken as the name only for a non-expression that is the
                    // first column or directly follows a dot, or for any token directly after a
                    // comma.
                    if ((!isExpression && (columns.Count == 0 || (dotCount > 0 && tokenizer.Previous().Column == 1005))) || afterComma)
                    {
                        name = token.ToString();
                        token = tokenizer.Next();
                        // Ending here keeps isExpression as it is, so the item is added with its
                        // schema, table and name parts.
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
                // Any token other than an identifier, 1005, 1008 or 1007 (an operator or a number,
                // for example) makes the item an expression.
                isExpression = (isExpression || (token.Kind != TokenKind.Identifier && token.Column != 1005 && token.Column != 1008 && token.Column != 1007));
                token = tokenizer.Next();
                if (token.Kind == TokenKind.EndOfText)
                {
                    // End of text inside the column list fails the whole parse.
                    return false;
                }
                // Only 2008, 2002 or 1004 can end an item, and only at depth 0; inside parentheses
                // the loop goes on and handles that token at its top.
                if (token.Column != 2008 && token.Column != 2002)
                {
                    if (token.Column != 1004)
                    {
                        continue;
                    }
                }
                if (depth == 0)
                {
                    break;
                }
            }
            // An item whose last token is a 1005, such as "t.", is stored as an expression.
            isExpression = (isExpression || tokenizer.Previous().Column == 1005);
            if (token.Column == 2008)
            {
                token = tokenizer.Next();
                if (token.Kind == TokenKind.Identifier)
                {
                    alias = token.ToString();
                    token = tokenizer.Next();
                }
                // After an explicit 2008 alias, the item must be followed by 1004 or 2002.
                if (token.Column != 1004 && token.Column != 2002)
                {
                    return false;
                }
            }
            // Inclusive End of the item: the last character of its last token.
            int end = tokenizer.Previous().Limit - 1;
            if (token.Column == 1004)
            {
                token = tokenizer.Next();
                // A comma followed by a clause keyword or by end of text (a trailing comma) fails
                // the parse.
                if (token.Kind == TokenKind.Keyword && IsClauseKeyword(token.Column))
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
                // Expression items keep only their alias and span; the schema, table and name
                // gathered so far are dropped.
                columns.Add(new ColumnItem("", "", "", alias, true, start, end));
            }
            else
            {
                columns.Add(new ColumnItem(schema, table, name, alias, false, start, end));
            }
            // The next item starts at the End of the token after the comma.
            start = token.End;
        }
        while (tokenizer.CurrentToken().Column != 2002);
        // The columns span ends at the token before the 2002 token, and the tables span starts at
        // that token.
        Columns.Context().Span().End = tokenizer.Previous().Limit - 1;
        Tables.Context().Span().Start = token.End;
        Tables.Context().Span().AcceptChanges();
        token = tokenizer.Next();
        if (token.Kind == TokenKind.EndOfText)
        {
            return false;
        }
        do
        {
            start = token.End;
            string owner = "";
            string tableName = "";
            bool isSubquery = false;
            // Table names take up to two 1005 separators: "a" gives table a; "a.b" gives owner a
            // and table b; "a.b.c" gives owner b and table c, because owner is reassigned from
            // tableName at the second dot.
            if (token.Kind == TokenKind.Identifier)
            {
                owner = "";
                tableName = token.ToString();
                token = tokenizer.Next();
                if (token.Column == 1005)
                {
                    token = tokenizer.Next();
                    bool advance = true;
                    if (token.Kind == TokenKind.Identifier)
                    {
                        owner = tableName;
                        tableName = token.ToString();
                        token = tokenizer.Next();
                        if (token.Column == 1005)
                        {
                            token = tokenizer.Next();
                            owner = tableName;
                            tableName = token.ToString();
                        }
                        else
                        {
                            // In the two-part form the token after the name has already been read,
                            // so no further advance is needed.
                            advance = false;
                        }
                    }
                    else
                    {
                        // A 1005 that is not followed by an identifier fails the parse.
                        return false;
                    }
                    if (advance)
                    {
                        token = tokenizer.Next();
                    }
                }
            }
            else if (token.Column == 1008)
            {
                // A 1008 starts a parenthesized source that is skipped by nesting depth and
                // flagged as a subquery with empty owner and table names.
                int depth = 1;
                isSubquery = true;
                do
                {
                    token = tokenizer.Next();
                    if (token.Column == 1008)
                    {
                        depth++;
                    }
                    else if (token.Column == 1007)
                    {
                        depth--;
                    }
                    if (token.Kind == TokenKind.EndOfText)
                    {
                        return false;
                    }
                }
                while (depth > 0);
                token = tokenizer.Next();
            }
            else
            {
                return false;
            }
            string alias = "";
            // The alias is either an identifier after 2008, which is then required, or an
            // identifier that directly follows the name.
            if (token.Column == 2008)
            {
                token = tokenizer.Next();
                if (token.Kind != TokenKind.Identifier)
                {
                    return false;
                }
                alias = token.ToString();
                token = tokenizer.Next();
            }
            else if (token.Kind == TokenKind.Identifier)
            {
                alias = token.ToString();
                token = tokenizer.Next();
            }
            // A source followed by 1008 is not added to Tables; the parenthesized group is skipped
            // instead.
            if (token.Column != 1008)
            {
                tables.Add(new TableItem(owner, tableName, alias, isSubquery, start, tokenizer.Previous().Limit - 1));
            }
            else
            {
                token = SkipParenthesized(tokenizer, false);
            }
            // Updated after each table item, so the tables span ends at the last one.
            Tables.Context().Span().End = tokenizer.Previous().Limit - 1;
            // After a 2012 token, tokens are skipped up to the next comma, end of text, one of the
            // codes 2003, 2006, 2007 or 2004, or a SkipToken match.
            if (token.Column == 2012)
            {
                tokenizer.Next();
                token = SkipParenthesized(tokenizer, true);
            }
            // A comma leads to another table item; anything else is checked for trailing clauses.
            if (token.Column == 1004)
            {
                token = tokenizer.Next();
            }
            else
            {
                if (IsAggregateFunction(token))
                {
                    do
                    {
                        token = tokenizer.Next();
                    }
                    while (IsAggregateFunction(token));
                }
                else
                {
                    if (token.Kind == TokenKind.Keyword && token.Column == 2003)
                    {
                        // whereClauseSpan starts at the 2003 token and whereSpan at the token
                        // after it. ParseCondition2 moves the tokenizer to the end of the
                        // condition, and both spans then end at the last consumed token.
                        whereClauseSpan.Start = token.End;
                        whereSpan.Start = tokenizer.PeekToken().End;
                        ParseCondition2(tokenizer);
                        whereClauseSpan.End = (whereSpan.End = tokenizer.Previous().Limit - 1);
                        whereSpan.AcceptChanges();
                    }
                    token = tokenizer.CurrentToken();
                    // A 2006 followed by 2005 starts the group list; the token after 2005 is read
                    // inside ParseGroupOrOrder.
                    if (token.Kind == TokenKind.Keyword && token.Column == 2006)
                    {
                        int groupStart = token.End;
                        token = tokenizer.Next();
                        if (token.Kind == TokenKind.Keyword && token.Column == 2005)
                        {
                            ParseGroupOrOrder(tokenizer, true, groupStart);
                        }
                    }
                    token = tokenizer.CurrentToken();
                    // A 2004 followed by 2005 starts the order list; this is checked after the
                    // group list, so the order list must come second.
                    if (token.Kind == TokenKind.Keyword && token.Column == 2004)
                    {
                        int orderStart = token.End;
                        token = tokenizer.Next();
                        if (token.Kind == TokenKind.Keyword && token.Column == 2005)
                        {
                            ParseGroupOrOrder(tokenizer, false, orderStart);
                        }
                    }
                    // Derived classes consume trailing tokens one at a time until they return
                    // false. The base version returns false, so it consumes nothing.
                    do
                    {
                    }
                    while (TryConsumeToken(tokenizer));
                    token = tokenizer.CurrentToken();
                }
            }
        }
        while (token.Kind != TokenKind.Keyword && token.Kind != TokenKind.EndOfText);
        return true;
    }

    protected virtual bool TryConsumeToken(object reader)
    {
        return false;
    }

    /// <summary>
    /// Parse calls this when a 2006 or 2004 keyword is followed by 2005; the base version throws,
    /// so such input needs an override.
    /// </summary>
    protected virtual bool ParseGroupOrOrder(object reader, bool isGroupBy, int start)
    {
        throw new Exception("The method ParseGroupBy() is not implemented.");
    }

    /// <summary>
    /// Parse calls this when a 2003 keyword follows the tables; the base version throws.
    /// </summary>
    protected virtual bool ParseCondition2(object reader)
    {
        throw new Exception("The method ParseCondition() is not implemented.");
    }

    /// <summary>
    /// Skips from the current token. With toClauseEnd false it stops right after the 1007 that
    /// closes the group: "(a(b))" stops after the last ")". If the current token is not 1008, depth
    /// stays 0 and exactly one token is skipped. Returns the first token that is not skipped.
    /// </summary>
    private Token SkipParenthesized(Tokenizer tokenizer, bool toClauseEnd)
    {
        Token token = tokenizer.CurrentToken();
        int depth = 0;
        do
        {
            if (token.Column == 1008)
            {
                depth++;
            }
            else if (token.Column == 1007)
            {
                depth--;
            }
            token = tokenizer.Next();
        }
        while (depth > 0 || (toClauseEnd && token.Column != 1004 && token.Kind != TokenKind.EndOfText && token.Column != 2003 && token.Column != 2006 && token.Column != 2007 && token.Column != 2004 && !SkipToken(token)));
        return tokenizer.CurrentToken();
    }

    public virtual void Reset()
    {
        Columns.Clear();
        Tables.Clear();
        GroupBy.Clear();
        OrderBy.Clear();
        // Goes through the setter, so whereSpan is marked changed only if the current condition
        // text was not already empty.
        WhereClause = string.Empty;
    }

    public virtual bool Apply2()
    {
        throw new Exception("The method Apply() is not implemented.");
    }

    public override string ToString()
    {
        return sourceText;
    }

    /// <summary>
    /// The renderers use this to decide whether a space is needed between inserted text and its
    /// neighbouring characters.
    /// </summary>
    private static bool IsDelimiter(char c)
    {
        return char.IsControl(c) || char.IsPunctuation(c) || char.IsSeparator(c) || char.IsWhiteSpace(c);
    }

    /// <summary>
    /// Has two modes. With fromPosition above -1, it shifts every span that starts at or after that
    /// position and ignores firstIndex. Otherwise it shifts positioned spans from firstIndex to the
    /// end of the list.
    /// </summary>
    private static void ShiftSpans(IList spans, int delta, int firstIndex, int fromPosition)
    {
        if (fromPosition > -1)
        {
            foreach (var obj in spans)
            {
                TextSpan span = (TextSpan)obj;
                if (span.Start >= fromPosition)
                {
                    span.Shift(delta);
                }
            }
            return;
        }
        int count = spans.Count;
        for (int i = firstIndex; i < count; i++)
        {
            TextSpan span = (TextSpan)spans[i];
            if (span.IsPositioned())
            {
                span.Shift(delta);
            }
        }
    }

    /// <summary>
    /// Builds the keyword plus the comma-separated items and inserts them at position. Item spans
    /// are first set relative to the clause start and then moved by span.Start; for example, with a
    /// 7-character keyword and items "a" and "b", a spans 7..7 and b spans 9..9 before the shift.
    /// </summary>
    private static void InsertClause(ListContext context, StringBuilder text, ref int offset, ref int position, bool qualified)
    {
        IList items = context.Items();
        TextSpan span = context.Span();
        string keyword = context.Keyword();
        // A space is inserted first when the characters on both sides of position are not
        // delimiters.
        if (position > 1 && text.Length > position - 1 && !IsDelimiter(text[position - 1]) && text.Length > position && !IsDelimiter(text[position]))
        {
            text.Insert(position, " ");
            position++;
        }
        span.Start = position;
        StringBuilder clause = new StringBuilder();
        clause.Append(keyword);
        foreach (var obj in items)
        {
            TextSpan item = (TextSpan)obj;
            item.Start = clause.Length;
            item.End = clause.Length + item.ToString().Length - 1;
            clause.Append(item.ToString() + ",");
            item.AcceptChanges();
        }
        // RenderClause calls this only when there is at least one item, so the character removed
        // here is the trailing comma.
        clause.Remove(clause.Length - 1, 1);
        if (span.Start + 1 < text.Length && !IsDelimiter(text[span.Start + 1]))
        {
            clause.Append(' ');
        }
        text.Insert(span.Start, clause);
        ShiftSpans(items, span.Start, 0, -1);
        span.End = span.Start + clause.Length - 1;
        span.AcceptChanges();
        // Later spans in the original text move right by the inserted length.
        offset += clause.Length;
        // Moves position past the inserted text of this clause.
        position += clause.Length;
    }

    /// <summary>
    /// Brings one list clause in the text up to date and returns where the next clause may go. The
    /// span is first shifted by offset into current-text coordinates. Then the case is chosen: with
    /// no items, a positioned, changed and non-collapsed clause is deleted; with items, an
    /// unchanged span is merged in place, a collapsed one gets a fresh clause at its Start, and an
    /// unpositioned one gets a fresh clause at position. Any other case returns position unchanged.
    /// </summary>
    internal static int RenderClause(ListContext context, StringBuilder text, ref int offset, ref int position, bool qualified)
    {
        IList items = context.Items();
        TextSpan span = context.Span();
        IList removed = context.RemovedSpans();
        context.Keyword();
        span.Shift(offset);
        if (items.Count == 0)
        {
            if (span.IsPositioned() && !span.IsUnchanged() && !span.IsCollapsed())
            {
                text.Remove(span.Start, span.End - span.Start + 1);
                offset -= span.End - span.Start + 1;
                span.MarkChanged();
                // The span keeps its Start but gets End -1, and pending removals are dropped
                // because their text has just been deleted.
                span.End = -1;
                removed.Clear();
                position = span.Start;
            }
        }
        else if (span.IsPositioned())
        {
            if (span.IsUnchanged())
            {
                position = MergeItems(context, text, ref offset, qualified);
            }
            else if (span.IsCollapsed())
            {
                InsertClause(context, text, ref offset, ref span.Start, qualified);
                position = span.Start;
            }
        }
        else
        {
            InsertClause(context, text, ref offset, ref position, qualified);
        }
        return position;
    }

    /// <summary>
    /// Edits an existing clause in place: it deletes removed items, inserts new ones and rewrites
    /// changed ones. offset and the clause span End are adjusted by the net change.
    /// </summary>
    private static int MergeItems(ListContext context, StringBuilder text, ref int offset, bool qualified)
    {
        IList items = context.Items();
        IList removed = context.RemovedSpans();
        TextSpan span = null;
        int initialOffset = offset;
        int position = 0;
        QueryBuilder.ShiftSpans(items, offset, 0, -1);
        // Finds the smallest Start among positioned items, so that after the increment below
        // position is where the first item begins.
        foreach (object obj in items)
        {
            TextSpan item = (TextSpan)obj;
            if (item.IsPositioned() && (item.Start < position || position == 0))
            {
                position = item.Start - 1;
            }
        }
        if (position == 0)
        {
            // With no positioned item, insertion starts one character after the keyword.
            position = context.Span().Start + context.Keyword().Length + 1;
        }
        else
        {
            position++;
        }
        {
            if (removed.Count > 0)
            {
                QueryBuilder.ShiftSpans(removed, offset, 0, -1);
                // Overlapping removed spans are merged first. [10,15] and [12,20] become [10,20],
                // and a span inside another is dropped by setting its Start to -1.
                for (int i = 0; i < removed.Count; i++)
                {
                    TextSpan current = (TextSpan)removed[i];
                    for (int j = 0; j < removed.Count; j++)
                    {
                        TextSpan other = (TextSpan)removed[j];
                        if (i != j && other.IsPositioned())
                        {
                            if (current.Start >= other.Start && current.End <= other.End)
                            {
                                current.Start = -1;
                                break;
                            }
                            if (current.Start <= other.Start && current.End >= other.Start && current.End <= other.End)
                            {
                                other.Start = current.Start;
                                current.Start = -1;
                                break;
                            }
                            if (current.Start >= other.Start && current.Start <= other.End && current.End >= other.End)
                            {
                                other.End = current.End;
                                current.Start = -1;
                                break;
                            }
                        }
                    }
                }
                for (int k = 0; k < removed.Count; k++)
                {
                    span = (TextSpan)removed[k];
                    if (span.IsPositioned())
                    {
                        // Removes End - Start characters, then moves later items and removed spans
                        // back by that amount.
                        text.Remove(span.Start, span.End - span.Start);
                        offset -= (span.End - span.Start);
                        if (position >= span.Start)
                        {
                            position -= span.End - span.Start;
                        }
                        QueryBuilder.ShiftSpans(items, span.Start - span.End, -1, span.Start);
                        QueryBuilder.ShiftSpans(removed, span.Start - span.End, -1, span.Start);
                    }
                }
                removed.Clear();
            }
            bool inserted = false;
            int l;
            for (l = 0; l < items.Count; l++)
            {
                span = (TextSpan)items[l];
                // Unpositioned items are inserted at position. A comma goes before each item
                // except the first; the first gets a comma after it. Later spans shift by the text
                // added.
                if (!span.IsPositioned())
                {
                    inserted = true;
                    if (l > 0)
                    {
                        text.Insert(position++, ",");
                        offset++;
                        QueryBuilder.ShiftSpans(items, 2, l, -1);
                    }
                    text.Insert(position, span.Format(qualified));
                    span.End = position + span.TextLength() - 1;
                    span.Start = position;
                    offset += span.End - span.Start + 1;
                    position = span.End + 1;
                    if (l == 0)
                    {
                        text.Insert(position, ",");
                        QueryBuilder.ShiftSpans(items, 2, l + 1, -1);
                        offset++;
                    }
                    QueryBuilder.ShiftSpans(items, span.End - span.Start, l + 1, -1);
                }
                else
                {
                    if (!span.IsUnchanged())
                    {
                        // For a changed item, trailing characters other than letters, digits,
                        // backquote, double quote and asterisk are trimmed from End before the
                        // text is replaced with Format(qualified).
                        while (span.End < text.Length && !char.IsLetterOrDigit(text[span.End]) && text[span.End] != '`' && text[span.End] != '"' && text[span.End] != '*')
                        {
                            span.End--;
                        }
                        text.Remove(span.Start, span.End - span.Start + 1);
                        text.Insert(span.Start, span.Format(qualified));
                        offset += span.TextLength() - span.End + span.Start - 1;
                        QueryBuilder.ShiftSpans(items, span.TextLength() - span.End + span.Start - 1, l + 1, -1);
                        span.End = span.Start + span.TextLength() - 1;
                    }
                    position = span.End + 1;
                }
                span.AcceptChanges();
            }
            // After an insertion, a space separates the last item from following text when neither
            // side is a delimiter.
            if (inserted && span != null && position > 0 && position < text.Length && !QueryBuilder.IsDelimiter(text[position - 1]) && !QueryBuilder.IsDelimiter(text[position]))
            {
                offset++;
                text.Insert(position, " ");
            }
            // The clause span grows by the net change this call made to offset.
            context.Span().End += offset - initialOffset;
        }
        return position;
    }

    /// <summary>
    /// Applies the condition to the text in one of three ways. An unchanged positioned condition is
    /// only shifted. A changed one is replaced, keeping its keyword, or removed together with its
    /// keyword when the new text is empty. An unpositioned, non-empty condition is inserted as
    /// "where " plus the text.
    /// </summary>
    protected void RenderWhere(StringBuilder text, ref int offset, ref int position)
    {
        if (whereSpan.IsPositioned())
        {
            whereClauseSpan.Shift(offset);
            if (whereSpan.IsUnchanged())
            {
                whereSpan.Shift(offset);
            }
            else
            {
                whereSpan.Shift(offset);
                if (whereText.Length != 0)
                {
                    text.Remove(whereSpan.Start, whereSpan.End - whereSpan.Start + 1);
                    text.Insert(whereSpan.Start, whereText);
                    offset += whereText.Length - whereSpan.End + whereSpan.Start - 1;
                    whereClauseSpan.End = (whereSpan.End = whereSpan.Start + whereText.Length - 1);
                    // If the new condition runs into a following non-delimiter character, a space
                    // is added after it.
                    if (whereSpan.End + 1 < text.Length && !IsDelimiter(text[whereSpan.End + 1]))
                    {
                        text.Insert(whereSpan.End + 1, " ");
                        offset++;
                    }
                }
                else
                {
                    whereSpan.End = (whereSpan.Start = -1);
                    text.Remove(whereClauseSpan.Start, whereClauseSpan.End - whereClauseSpan.Start + 1);
                    offset -= (whereClauseSpan.End - whereClauseSpan.Start + 1);
                    whereClauseSpan.End = -1;
                }
                whereSpan.AcceptChanges();
                whereClauseSpan.AcceptChanges();
            }
        }
        else if (whereText != null && whereText.Length != 0)
        {
            if (whereClauseSpan.IsCollapsed())
            {
                position = whereClauseSpan.Start;
            }
            else
            {
                whereClauseSpan.Start = position;
            }
            string separator = string.Empty;
            // A leading space is added when the character before position is not a delimiter; the
            // clause span then starts after that space.
            if (text.Length > position - 1 && !IsDelimiter(text[position - 1]))
            {
                separator = " ";
                whereClauseSpan.Start++;
            }
            string clause = separator + "where " + whereText;
            text.Insert(position, clause);
            offset += clause.Length;
            // With position 30 and a separator " ", the condition starts at 30 + 1 + 5 + 1 = 37; a
            // 3-character condition ends at 39.
            whereSpan.Start = position + separator.Length + "where".Length + 1;
            whereSpan.End = whereSpan.Start + whereText.Length - 1;
            whereClauseSpan.End = whereSpan.End;
            whereSpan.AcceptChanges();
        }
        // Later clauses are inserted after the condition.
        if (whereSpan.IsPositioned())
        {
            position = whereSpan.End + 1;
        }
    }

    /// <summary>
    /// Used by Parse to reject a comma that is directly followed by one of these codes.
    /// </summary>
    protected virtual bool IsClauseKeyword(int code)
    {
        return code == 2001 || code == 2002 || code == 2003 || code == 2004 || code == 2005 || code == 2006 || code == 2007 || code == 2013 || code == 2014 || code == 2015 || code == 2016 || code == 2017 || code == 2021;
    }
}
