/*
 * SQL parser for the MySQL dialect. The grammar and a configured lexer are built once in the
 * static constructor and shared by every instance through the Grammar and Lexer overrides. Each
 * instance only creates its own main SELECT statement.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Parser;
using JallaRel.DbTools.QueryBuilder;
using JallaRel.DbTools.MySql;
using JallaRel.Common;

namespace JallaRel.DbTools.Parser.MySql
{
    internal class MySqlParser : SqlParser
    {
        static Grammar grammar;

        static Lexer lexer;

        static MySqlParser()
        {
            // The grammar is read from the embedded "Grammar.txt" resource of this assembly.
            grammar = new Grammar(typeof(MySqlParser).Assembly.GetManifestResourceStream("Grammar.txt"));
            // The lexer is case-sensitive and handles block and line comments. Backticks quote
            // identifiers, and both ' and " delimit strings. Line comments start with "-- "
            // (trailing space included) or "#".
            lexer = new Lexer("", grammar.LexerSymbols, grammar.LexerKeywords, LexerBehavior.ReturnStringTokensAsScanned | LexerBehavior.UseCommentBlock | LexerBehavior.UseLineComments | LexerBehavior.CaseSensitive);
            lexer.CommentBegin = "/*";
            lexer.CommentEnd = "*/";
            lexer.IdentQuote = "`";
            lexer.InlineComments = new string[] { "-- ", "#" };
            lexer.StringQuote = "'\"";
            lexer.DecimalSeparator = ".";
        }

        public MySqlParser()
        {
            // Each parser gets a fresh SelectStatement while sharing the static grammar and lexer.
            mainSelect = new SelectStatement();
        }

        public override Grammar Grammar
        {
            get
            {
                return grammar;
            }
        }

        protected override Lexer Lexer
        {
            get
            {
                return lexer;
            }
        }

        protected override void InitNonterminals()
        {
            base.InitNonterminals();
        }
    }
}
