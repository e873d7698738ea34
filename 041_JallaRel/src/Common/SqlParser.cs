/*
 * Reads a SELECT statement token by token and records what it finds. Each select-list item becomes
 * a ColumnInfo in pendingSymbols, and each FROM source becomes a TableInfo in tables. Parse
 * returns false as soon as the statement takes a shape it cannot follow. The column phase runs
 * until FROM, and the table phase runs until the first keyword it does not handle or the end of
 * the text. SkipExpression passes over join conditions and parenthesized groups. Subclasses can
 * change the lexer and add clause ends. Parse clears pendingSymbols, but it adds to tables and
 * starCount without resetting them.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;

namespace JallaRel.Common
{
    /// <summary>
    /// 语法分析器
    /// </summary>
    internal partial class SqlParser
    {
        /// <summary>
        /// sql is the text given to the lexer, and symbol is set to the SELECT token once Parse has
        /// checked it.
        /// </summary>
        internal string sql;
        internal Symbol symbol;
        internal ArrayList pendingSymbols;
        internal ArrayList tables;
        /// <summary>
        /// Counts stars taken as whole-row columns, such as * or t.* followed by FROM or by a
        /// comma.
        /// </summary>
        internal int starCount;

        protected virtual Lexer getLexer()
        {
            // Whitespace and comments are skipped, so Previous always refers to a meaningful
            // token, and words are upper-cased.
            return new Lexer(sql,
                SqlKeywords.Symbols,
                SqlKeywords.Keywords,
                FetchFlag.SkipWhitespace | FetchFlag.SkipComments |
                FetchFlag.UpperCaseIdentifiers);
        }

        /// <summary>
        /// 是否为子句的结束
        /// </summary>
        protected virtual bool IsClauseEnd(Symbol symbol)
        {
            // The base version names no extra clause end, so SkipExpression stops only at its
            // built-in keywords.
            return false;
        }

        /// <summary>
        /// 是否是连接关键字
        /// </summary>
        protected virtual bool IsJoinKeyword(Symbol symbol)
        {
            switch (symbol.Code)
            {
                case SqlKeywords.Inner:
                case SqlKeywords.Left:
                case SqlKeywords.Right:
                case SqlKeywords.Outer:
                case SqlKeywords.Join:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 解析查询语句
        /// </summary>
        public bool Parse(QueryInfo queryInfo)
        {
            Lexer lexer = getLexer();
            pendingSymbols.Clear();
            Symbol symbol;
            int startIndex, endIndex;
            int depth, dots;
            string schema, table, column, alias;
            bool isExpr;

            // selectClause := SELECT identifier
            Symbol first = lexer.Next();
            // Anything that does not start with SELECT is rejected.
            if (first.Code != SqlKeywords.Select)
                return false;
            this.symbol = lexer.Current;
            symbol = lexer.Next();
            // One ALL, DISTINCT or UNIQUE after SELECT is passed over.
            if (symbol.Code == SqlKeywords.All || symbol.Code == SqlKeywords.Distinct || symbol.Code == SqlKeywords.Unique)
                symbol = lexer.Next();
            if (symbol.Type == TextType.End)
                return false;
            //识别列信息
            startIndex = symbol.StartIndex;
            do
            {
                // The state for each select-list item starts fresh: depth is the parenthesis
                // nesting, and dots is how many dots have been seen.
                depth = 0;
                dots = 0;
                alias = "";
                column = "";
                schema = "";
                table = "";
                isExpr = false;
                while (true)
                {
                    if (symbol.Type == TextType.Identifier)
                    {
                        Symbol previous = lexer.Previous();
                        // An identifier at depth 0 right after a value is an alias without AS. In
                        // "SELECT a b FROM t", the token b is followed by FROM, so alias is "b"
                        // and column stays "a". If anything other than a comma or FROM follows,
                        // the item is marked as an expression.
                        if (depth == 0 && (previous.Type == TextType.Identifier || previous.Type == TextType.Number || previous.Type == TextType.QuotedString || previous.Code == SqlKeywords.RightParen))
                        {
                            symbol = lexer.Next();
                            if (symbol.Code == SqlKeywords.Comma || symbol.Code == SqlKeywords.From)
                            {
                                alias = lexer.Previous().ToString();
                                break;
                            }
                            isExpr = true;
                            if (symbol.Code == SqlKeywords.As)
                                break;
                        }
                        else
                        {
                            column = symbol.ToString();
                        }
                    }
                    else if (symbol.Code == SqlKeywords.Dot)
                    {
                        // Each dot shifts the names left. For s.t.c, the first dot gives table s,
                        // the second gives schema s and table t, and c ends up as the column. A
                        // dot after a non-identifier, or more than two dots, marks an expression.
                        schema = table;
                        table = column;
                        dots++;
                        if (!isExpr && dots <= 2)
                            isExpr = lexer.Previous().Type != TextType.Identifier;
                        else
                            isExpr = true;
                    }
                    else if (symbol.Code == SqlKeywords.Star)
                    {
                        // A star counts as a column when it follows a comma, opens the first item,
                        // or follows a dot as in t.*. Otherwise it is left as part of an
                        // expression.
                        bool afterComma = lexer.Previous().Code == SqlKeywords.Comma;
                        bool isColumn = afterComma;
                        if (!isExpr && (pendingSymbols.Count == 0 && symbol.StartIndex == startIndex || dots > 0 && lexer.Previous().Code == SqlKeywords.Dot))
                            isColumn = true;
                        if (isColumn)
                        {
                            column = symbol.ToString();
                            symbol = lexer.Next();
                            // For "*" followed by FROM, or for "t.*," the star ends the item and
                            // is counted in starCount.
                            if (!afterComma && symbol.Code == SqlKeywords.Comma && dots != 0 || symbol.Code == SqlKeywords.From)
                            {
                                starCount++;
                                break;
                            }
                            if (starCount > 0)
                                isExpr = true;
                            if (symbol.Code == SqlKeywords.Comma || symbol.Code == SqlKeywords.As)
                                break;
                        }
                    }

                    // A parenthesis marks the item as an expression and changes the nesting depth.
                    if (symbol.Code == SqlKeywords.LeftParen)
                    {
                        isExpr = true;
                        depth++;
                    }
                    else if (symbol.Code == SqlKeywords.RightParen)
                        depth--;
                    // Any token other than an identifier, a dot or a parenthesis, such as a
                    // number, string or operator, makes the item an expression.
                    isExpr = isExpr || symbol.Type != TextType.Identifier && symbol.Code != SqlKeywords.Dot && symbol.Code != SqlKeywords.LeftParen && symbol.Code != SqlKeywords.RightParen;
                    symbol = lexer.Next();
                    if (symbol.Type == TextType.End)
                        return false;
                    // AS, FROM and commas end the item only at depth 0, so f(a, b) stays one item.
                    if ((symbol.Code == SqlKeywords.As || symbol.Code == SqlKeywords.From || symbol.Code == SqlKeywords.Comma) && depth == 0)
                        break;
                }
                // An item that ends with a dot, such as "t.", is treated as an expression.
                if (!isExpr)
                    isExpr = lexer.Previous().Code == SqlKeywords.Dot;
                // After AS, an identifier becomes the alias, and the next token has to be a comma
                // or FROM.
                if (symbol.Code == SqlKeywords.As)
                {
                    symbol = lexer.Next();
                    if (symbol.Type == TextType.Identifier)
                    {
                        alias = symbol.ToString();
                        symbol = lexer.Next();
                    }
                    if (symbol.Code != SqlKeywords.Comma && symbol.Code != SqlKeywords.From)
                        return false;
                }
                // The item's range runs from startIndex to the character before the delimiter,
                // inclusive. In "SELECT a , b", item a spans 7..8, space included.
                endIndex = symbol.StartIndex - 1;
                if (symbol.Code == SqlKeywords.Comma)
                {
                    symbol = lexer.Next();
                    // A comma followed by a keyword or by the end of the text is rejected.
                    if (symbol.Type == TextType.Keyword)
                        return false;
                    if (symbol.Type == TextType.End)
                        return false;
                }
                // Expressions are recorded only by alias and range. Plain columns keep their
                // schema, table and column parts.
                if (isExpr)
                    pendingSymbols.Add(new ColumnInfo("", "", "", alias, true, startIndex, endIndex));
                else
                    pendingSymbols.Add(new ColumnInfo(schema, table, column, alias, false, startIndex, endIndex));
                startIndex = symbol.StartIndex;
            } while (lexer.Current.Code != SqlKeywords.From);

            //识别表信息
            symbol = lexer.Next();
            if (symbol.Type == TextType.End)
                return false;
            do
            {
                string tableSchema = "";
                string tableName = "";
                bool isSubquery = false;
                // A dotted name keeps its last two parts. For db.s.t, the schema is s and the
                // table is t.
                if (symbol.Type == TextType.Identifier)
                {
                    tableName = symbol.ToString();
                    symbol = lexer.Next();
                    if (symbol.Code == SqlKeywords.Dot)
                    {
                        symbol = lexer.Next();
                        if (symbol.Type != TextType.Identifier)
                            return false;
                        tableSchema = tableName;
                        tableName = symbol.ToString();
                        symbol = lexer.Next();
                        if (symbol.Code == SqlKeywords.Dot)
                        {
                            symbol = lexer.Next();
                            tableSchema = tableName;
                            tableName = symbol.ToString();
                            symbol = lexer.Next();
                        }
                    }
                }
                else if (symbol.Code == SqlKeywords.LeftParen)
                {
                    // A parenthesized source is skipped by counting parentheses and recorded as a
                    // subquery with empty names.
                    int level = 1;
                    isSubquery = true;
                    do
                    {
                        symbol = lexer.Next();
                        if (symbol.Code == SqlKeywords.LeftParen)
                            level++;
                        else if (symbol.Code == SqlKeywords.RightParen)
                            level--;
                        if (symbol.Type == TextType.End)
                            return false;
                    } while (level > 0);
                    symbol = lexer.Next();
                }
                else
                {
                    return false;
                }
                string tableAlias = "";
                // An alias after AS has to be an identifier. An identifier with no AS in front is
                // taken as an alias too.
                if (symbol.Code == SqlKeywords.As)
                {
                    symbol = lexer.Next();
                    if (symbol.Type != TextType.Identifier)
                        return false;
                    tableAlias = symbol.ToString();
                    symbol = lexer.Next();
                }
                else if (symbol.Type == TextType.Identifier)
                {
                    tableAlias = symbol.ToString();
                    symbol = lexer.Next();
                }
                // A '(' after the name adds no TableInfo, and the whole group up to its matching
                // ')' is skipped.
                if (symbol.Code != SqlKeywords.LeftParen)
                    tables.Add(new TableInfo(tableSchema, tableName, tableAlias, isSubquery));
                else
                    symbol = SkipExpression(lexer, false);
                if (symbol.Code == SqlKeywords.On)
                {
                    // The lexer first moves past ON, and then the condition is skipped up to a
                    // comma, a clause keyword or a join keyword.
                    lexer.Next();
                    symbol = SkipExpression(lexer, true);
                }
                // A comma leads to the next source. Runs of join keywords, such as LEFT OUTER
                // JOIN, are consumed together.
                if (symbol.Code == SqlKeywords.Comma)
                    symbol = lexer.Next();
                else if (IsJoinKeyword(symbol))
                {
                    do
                    {
                        symbol = lexer.Next();
                    } while (IsJoinKeyword(symbol));
                }
            } while (symbol.Type != TextType.Keyword && symbol.Type != TextType.End);
            return true;
        }

        private Symbol SkipExpression(Lexer lexer, bool checkCondition)
        {
            // Starts from the current symbol. With checkCondition false the skip stops once the
            // parentheses balance, so a '(' is skipped up to its matching ')'; any other symbol is
            // skipped by one token. With checkCondition true the skip also continues until a
            // comma, a clause or join keyword or a subclass clause end appears at depth 0, or the text
            // ends.
            Symbol symbol = lexer.Current;
            // Example: in "ON a = (b) WHERE", the level goes to 1 at '(' and back to 0 at ')', and
            // the skip stops at WHERE.
            int level = 0;
            do
            {
                if (symbol.Code == SqlKeywords.LeftParen)
                    level++;
                else if (symbol.Code == SqlKeywords.RightParen)
                    level--;
                symbol = lexer.Next();
            } while (symbol.Type != TextType.End && (level > 0 || checkCondition &&
                symbol.Code != SqlKeywords.Comma &&
                symbol.Code != SqlKeywords.Where &&
                symbol.Code != SqlKeywords.Group &&
                symbol.Code != SqlKeywords.Union &&
                symbol.Code != SqlKeywords.Order &&
                !IsJoinKeyword(symbol) &&
                !this.IsClauseEnd(symbol)));

            // This is the first token that was not skipped, which is the same as symbol.
            return lexer.Current;
        }
    }
}
