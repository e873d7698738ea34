using JallaRel.DbTools.QueryBuilder;
using Xunit;

namespace QueryBuilder.Tests
{
    public class ParserTests
    {
        static SelectStatement Parse(string sql)
        {
            var parser = Schema.Parser();
            Assert.True(parser.Parse(sql));
            return parser.SelectStatement;
        }

        static string Generate(SelectStatement select)
        {
            return System.Text.RegularExpressions.Regex.Replace(new SqlGenerator().GenerateQuery(select), @"\s+", " ");
        }

        [Fact]
        public void ParsedSelectFillsTheModelAndGeneratesItBack()
        {
            SelectStatement select = Parse("SELECT c.name, o.total FROM customers c INNER JOIN orders o ON c.id = o.customer_id WHERE o.total > 100 ORDER BY o.total DESC");

            Assert.Equal(2, select.FromList.Count);
            Assert.Equal("customers", select.FromList[0].Table.Name);
            Assert.Equal("name", select.SelectList[0].Expression.Column.Name);
            Assert.Single(select.Joins);
            Assert.Same(select.FromList["o"], select.Joins[0].RightTable);
            Assert.True(select.OrderByList[0].Descending);
            Assert.Equal("SELECT c.name, o.total FROM customers c INNER JOIN orders o ON c.id = o.customer_id WHERE o.total > 100 ORDER BY o.total DESC",
                Generate(select));
        }

        [Fact]
        public void OrJoinConditionIsKept()
        {
            SelectStatement select = Parse("SELECT c.name FROM customers c INNER JOIN orders o ON c.id = o.customer_id OR c.city = o.total");

            Assert.Contains("c.id = o.customer_id OR c.city = o.total", Generate(select));
        }

        [Fact]
        public void ColumnOfTwoTablesIsAmbiguous()
        {
            Assert.Throws<JallaRel.DbTools.Parser.ParserException>(() => Schema.Parser().Parse("SELECT id FROM customers, orders"));
        }

        [Fact]
        public void UnparsedTextAtTheEndIsAnError()
        {
            Assert.Throws<JallaRel.DbTools.Parser.ParserException>(() => Schema.Parser().Parse("SELECT * FROM customers WHERE"));
        }
    }
}
