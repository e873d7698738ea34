using System;
using System.Text;
using JallaRel.Common;
using JallaRel.PostgreSql;
using Xunit;

namespace PostgreSql.Tests
{
    public class ScriptTests
    {
        [Fact]
        public void ScriptRunsEachStatement()
        {
            using (PgSqlConnection connection = Server.Open())
            {
                PgSqlScript script = new PgSqlScript(
                    "drop table if exists sp_log;\n" +
                    "create table sp_log (id int, note text); -- a comment; not a statement\n" +
                    "insert into sp_log values (1, 'a;b');\n" +
                    "insert into sp_log values (2, $$x;y$$);;\n", connection);
                Assert.Equal(4, script.Statements.Count);
                script.Execute();
                Assert.Equal("a;b|x;y", new PgSqlCommand("select string_agg(note, '|' order by id) from sp_log", connection).ExecuteScalar());
            }
        }

        [Fact]
        public void ScriptBlockWithFunctionBodyRuns()
        {
            // A dollar-quoted body makes the rest of the script one block, sent to the server at once.
            using (PgSqlConnection connection = Server.Open())
            {
                PgSqlScript script = new PgSqlScript(
                    "create or replace function sp_twice(i int) returns int as $$ begin return i * 2; end; $$ language plpgsql;\n" +
                    "drop table if exists sp_out; create table sp_out as select sp_twice(21) as v;", connection);
                Assert.Equal(1, script.Statements.Count);
                script.Execute();
                Assert.Equal(42, new PgSqlCommand("select v from sp_out", connection).ExecuteScalar());
                Assert.Throws<PgSqlException>(() => new PgSqlScript("select 1; select * from sp_none;", connection).Execute());
                Assert.Equal(3, Convert.ToInt32(new PgSqlCommand("select 3", connection).ExecuteScalar()));
            }
        }

        [Fact]
        public void LimitClauseIsRewrittenInPlace()
        {
            string sql = "select * from orders limit 10 offset 20";
            Lexer lexer = new Lexer(sql, LexerRules.Instance, LexerRules.Symbols, LexerBehavior.SkipWhiteSpace | LexerBehavior.SkipComments);
            while (lexer.GetNextToken().Id != TokenId.Limit)
            {
            }
            PgSqlSelectLimit limit = PgSqlSelectLimit.Parse(lexer);
            Assert.Equal(10, limit.Count);
            limit.Count = 5;
            StringBuilder text = new StringBuilder(sql);
            int position = 0;
            limit.AppendTo(text, ref position);
            Assert.Equal("select * from orders LIMIT 5 offset 20", text.ToString());
        }
    }
}
