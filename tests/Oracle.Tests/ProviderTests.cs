extern alias oracle;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using oracle::JallaRel.Common;
using oracle::JallaRel.Oracle;
using Xunit;

namespace Oracle.Tests
{
    public class ProviderTests
    {
        [Fact]
        public void ParserSplitsTheSelectListAndTheFromClause()
        {
            var parser = new SqlParser("SELECT a.b x, COUNT(*) AS n, s.t.c FROM hr.emp e, dept");

            Assert.True(parser.Parse(new QueryInfo()));

            var columns = parser.pendingSymbols.Cast<ColumnInfo>().ToArray();
            Assert.Equal(3, columns.Length);
            Assert.Equal(new[] { "A", "B", "X" }, new[] { columns[0].Table, columns[0].Column, columns[0].Alias });
            Assert.False(columns[0].IsExpression);
            Assert.True(columns[1].IsExpression);
            Assert.Equal("N", columns[1].Alias);
            Assert.Equal(new[] { "S", "T", "C" }, new[] { columns[2].Schema, columns[2].Table, columns[2].Column });
            var tables = parser.tables.Cast<TableInfo>().ToArray();
            Assert.Equal(new[] { "HR.EMP E", ".DEPT " }, tables.Select(t => t.Schema + "." + t.Name + " " + t.Alias).ToArray());
        }

        [Fact]
        public void ParserTellsMultiplicationFromStarAndRecordsEveryJoinedTable()
        {
            var product = new SqlParser("SELECT a*b FROM t");
            Assert.True(product.Parse(new QueryInfo()));
            var item = product.pendingSymbols.Cast<ColumnInfo>().Single();
            Assert.True(item.IsExpression);
            Assert.Equal(0, product.starCount);

            var joins = new SqlParser("SELECT e.name FROM emp e JOIN dept d ON e.dept_id = d.id LEFT JOIN loc l ON d.loc_id = l.id WHERE l.id = 1");
            Assert.True(joins.Parse(new QueryInfo()));
            Assert.Equal(new[] { "EMP E", "DEPT D", "LOC L" },
                joins.tables.Cast<TableInfo>().Select(t => t.Name + " " + t.Alias).ToArray());
        }

        [Fact]
        public void ParserRejectsAStatementThatIsNotASelect()
        {
            Assert.False(new SqlParser("UPDATE t SET a = 1").Parse(new QueryInfo()));
        }

        [Fact]
        public void LexerClassifiesEachSymbolAndSkipsComments()
        {
            var lexer = new Lexer("select \"Mixed\" -- note\n, 'it''s', 12.5, x_1 from t", FetchFlag.SkipWhitespace | FetchFlag.SkipComments);
            var kinds = new System.Collections.Generic.List<string>();
            for (Symbol s = lexer.Next(); s.Type != TextType.End; s = lexer.Next())
                kinds.Add(s.Type + ":" + s);

            Assert.Equal(new[] { "Keyword:select", "Identifier:Mixed", "Operator:,", "QuotedString:it's",
                "Operator:,", "Number:12.5", "Operator:,", "Identifier:x_1", "Keyword:from", "Identifier:t" }, kinds);
            Assert.Equal(SqlKeywords.From, new Lexer("FROM", FetchFlag.None).Next().Code);
        }

        [Fact]
        public void LexerCountsLinesAcrossCrLf()
        {
            var lexer = new Lexer("a\r\nb\nc", FetchFlag.SkipWhitespace);
            lexer.Next();
            Assert.Equal(1, lexer.Next().Line);
            Assert.Equal(2, lexer.Next().Line);
        }

        [Fact]
        public void LexerCountsLinesOnceWhenWhitespaceAndCommentsAreKept()
        {
            var lexer = new Lexer("a\n\nb -- note\nc /* x\ny */ d", FetchFlag.None);
            var lines = new System.Collections.Generic.List<string>();
            for (Symbol s = lexer.Next(); s.Type != TextType.End; s = lexer.Next())
                if (s.Type == TextType.Identifier)
                    lines.Add(s + ":" + s.Line);

            Assert.Equal(new[] { "a:0", "b:2", "c:3", "d:4" }, lines);
        }

        static byte[] Packet(byte type, string body)
        {
            byte[] text = Encoding.ASCII.GetBytes(body);
            byte[] packet = new byte[10 + text.Length];
            packet[0] = (byte)(packet.Length >> 8);
            packet[1] = (byte)packet.Length;
            packet[4] = type;
            Buffer.BlockCopy(text, 0, packet, 10, text.Length);
            return packet;
        }

        [Fact]
        public void RedirectDescriptorGivesHostPortAndService()
        {
            var channel = new ConnectionSettings(new MemoryStream(Packet(5,
                "(DESCRIPTION=(ADDRESS=(PROTOCOL=tcp)(HOST=db2)(PORT=1530))(CONNECT_DATA=(SERVICE_NAME=orcl.example)))")));
            var descriptor = new TnsDescriptor(channel);

            Assert.Equal(5, channel.ReadPacket());
            descriptor.ReadHeader();

            Assert.Equal("db2", descriptor.Host());
            Assert.Equal(1530, descriptor.Port());
            Assert.Equal("orcl.example", descriptor.ServiceName());
        }

        [Fact]
        public void DescriptorPrefersTheSid()
        {
            var channel = new ConnectionSettings(new MemoryStream(Packet(5, "(HOST=h)(PORT=1)(SERVICE_NAME=svc)(SID=X1)")));
            var descriptor = new TnsDescriptor(channel);
            channel.ReadPacket();
            descriptor.ReadHeader();
            Assert.Equal("X1", descriptor.ServiceName());
        }

        [Fact]
        public void SocketConnectWithoutTimeoutReportsARefusedConnection()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            Assert.ThrowsAny<SocketException>(() => new TcpSocket().Connect(0, "127.0.0.1", port));
        }

        [Fact]
        public void ChannelRejectsAPacketShorterThanItsHeader()
        {
            var channel = new ConnectionSettings(new MemoryStream(new byte[] { 0, 4, 0, 0, 1, 0, 0, 0 }));
            Assert.Throws<IOException>(() => channel.ReadPacket());
        }

        [Fact]
        public void ConnectPacketCarriesTheConnectDescriptor()
        {
            var sent = new MemoryStream();
            new ConnectPacket(new OracleSocket(sent), "db1", 1521, "ORCL").Send();

            byte[] packet = sent.ToArray();
            const string descriptor = "(DESCRIPTION=(ADDRESS=(PROTOCOL=tcp)(HOST=db1)(PORT=1521))(CONNECT_DATA=(SID=ORCL)))";
            Assert.Equal(34 + descriptor.Length, packet.Length);
            Assert.Equal(packet.Length, (packet[0] << 8) | packet[1]);
            Assert.Equal(1, packet[4]);
            Assert.Equal(descriptor.Length, (packet[24] << 8) | packet[25]);
            Assert.Equal(descriptor, Encoding.ASCII.GetString(packet, 34, descriptor.Length));
        }
    }
}
