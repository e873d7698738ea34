/*
 * Parses Oracle SQL with a grammar loaded from an embedded resource and adds handling for two
 * outer-join condition forms. The static constructor builds the grammar and a lexer once, setting
 * the lexer's comment delimiters, quote characters and decimal separator. The overridden
 * properties return these to every instance. InitNonterminals looks up the two outer-join
 * nonterminals, and CreateSpecificCondition uses them to turn a matching parse node into a Join on
 * the current select statement.
 */
namespace JallaRel.DbTools.Parser.Oracle {
    using System;
    using JallaRel.Common;
    using JallaRel.DbTools.QueryBuilder;
    internal class OracleParser : SqlParser {
        protected Nonterminal ntLeftOuterJoinCondition;
        protected Nonterminal ntRightOuterJoinCondition;
        /// <summary>
        /// Static, so all parser instances share this one lexer and grammar.
        /// </summary>
        static JallaRel.Common.Lexer lexer;
        static Grammar grammar;

        static OracleParser() {

            grammar = new Grammar(typeof(OracleParser).Assembly.GetManifestResourceStream("Grammar.txt"));
            lexer = new JallaRel.Common.Lexer("", grammar.LexerSymbols, grammar.LexerKeywords,
                LexerBehavior.GenerateBlanks | LexerBehavior.AcceptCommentText |
                LexerBehavior.AcceptIdentQuoted);
            lexer.CommentBegin = "/*";
            lexer.CommentEnd = "*/";
            lexer.IdentQuote = "\"";
            lexer.InlineComments = new string[] { "--" };
            lexer.StringQuote = "'";
            lexer.DecimalSeparator = ".";
        }

        public OracleParser() {
            mainSelect = new SelectStatement();
        }

        public override JallaRel.Common.Grammar Grammar {
            get { return grammar; }
        }

        protected override JallaRel.Common.Lexer Lexer {
            get { return lexer; }
        }

        /// <summary>
        /// Calls the base first, then caches the two nonterminals that CreateSpecificCondition
        /// compares parse nodes against; the names must match those defined in the grammar
        /// resource.
        /// </summary>
        protected override void InitNonterminals() {
            base.InitNonterminals();
            ntRightOuterJoinCondition = Grammar.Nonterminals["right_outer_join_condition"];
            ntLeftOuterJoinCondition = Grammar.Nonterminals["left_outer_join_condition"];
        }

        protected override bool CreateSpecificCondition(ParsingNode currentitem,
            ref Object command, ref ClauseType currenttype,
            SelectStatement currentSelectStatement) {

            // Returns false after adding a Join for either outer-join condition, and true for any
            // other node, leaving that node to the caller.
            if (currentitem.Symbol == ntLeftOuterJoinCondition ||
                currentitem.Symbol == ntRightOuterJoinCondition) {

                Join join = new Join();
                join.Criteria.LogicalOperation = "AND";
                join.UnMatchedLeft = (currentitem.Symbol == ntLeftOuterJoinCondition);
                join.UnMatchedRight = (currentitem.Symbol == ntRightOuterJoinCondition);
                // The condition is nested three levels deep, each level combining with AND: the
                // join's criteria hold this criterion, which holds one criterion, whose single
                // child carries the left and right expressions.
                Criterion criterion = new Criterion();
                criterion.Criteria.LogicalOperation = "AND";
                criterion.Criteria.Add(new Criterion());
                criterion.Criteria[0].Criteria.LogicalOperation = "AND";
                criterion.Criteria[0].Criteria.Add(new Criterion());
                Expression leftExpression = new Expression();
                CreateCompoundExpression(currentitem.ChildItemList[0], ref leftExpression,
                    currentSelectStatement);
                // The joined tables are taken from the FROM list items that
                // CreateCompoundExpression resolved for each side's expression.
                join.LeftTable = leftExpression.FromListItem;
                criterion.Criteria[0].Criteria[0].LeftExpr = leftExpression;
                Expression rightExpression = new Expression();
                // The left operand is child 0 in both forms; the right one is child 2 for the left
                // outer join form and child 5 for the right form, positions that follow the
                // grammar's productions.
                if (currentitem.Symbol == ntLeftOuterJoinCondition) {
                    CreateCompoundExpression(currentitem.ChildItemList[2], ref rightExpression,
                        currentSelectStatement);
                } else {
                    CreateCompoundExpression(currentitem.ChildItemList[5], ref rightExpression,
                        currentSelectStatement);
                }
                join.RightTable = rightExpression.FromListItem;
                criterion.Criteria[0].Criteria[0].RightExpr = rightExpression;
                join.Criteria.Add(criterion);
                currentSelectStatement.Joins.Add(join);
                return false;
            }
            return true;
        }
    }
}
