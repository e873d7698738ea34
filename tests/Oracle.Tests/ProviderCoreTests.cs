extern alias oracle;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using oracle::JallaRel.Oracle;
using Xunit;

namespace Oracle.Tests
{
    public class ProviderCoreTests
    {
        private sealed class EmployeePackage : OraclePackageBase
        {
            public EmployeePackage() { sv = "EMP_PKG"; }

            public object RaiseSalary(int id) { return a("RAISE_SALARY", new object[] { id }); }

            public OracleCommand Command { get { return sx; } }
        }

        /// <summary>The package's calls run on the command it made on its connection; the call opens that connection first.</summary>
        [Fact]
        public void PackageCallOpensItsConnectionAndReportsTheProvidersError()
        {
            var connection = new OracleConnection("Server=ora1;User Id=scott");
            var package = new EmployeePackage { Connection = connection };

            var error = Assert.Throws<OracleException>(() => package.RaiseSalary(7));

            Assert.Same(connection, package.Command.Connection);
            Assert.StartsWith("No Oracle client", error.Message);
        }

        [Fact]
        public void DesignerWritesAParameterAsTheShortestConstructorThatKeepsIt()
        {
            var converter = TypeDescriptor.GetConverter(typeof(OracleParameter));
            var plain = (InstanceDescriptor)converter.ConvertTo(new OracleParameter("id", OracleDbType.Integer), typeof(InstanceDescriptor));
            var output = new OracleParameter("total", OracleDbType.Number) { Direction = ParameterDirection.Output };

            var call = (InstanceDescriptor)converter.ConvertTo(output, typeof(InstanceDescriptor));

            Assert.Equal(2, plain.Arguments.Count);
            Assert.Equal(10, call.Arguments.Count);
            var made = (OracleParameter)call.Invoke();
            Assert.Equal(new object[] { "total", OracleDbType.Number, ParameterDirection.Output },
                new object[] { made.ParameterName, made.OracleDbType, made.Direction });
        }

        [Fact]
        public void DesignerKeepsAParametersPrecisionAndScale()
        {
            var parameter = new OracleParameter("amount", OracleDbType.Number) { Precision = 10, Scale = 2 };

            var call = (InstanceDescriptor)TypeDescriptor.GetConverter(parameter).ConvertTo(parameter, typeof(InstanceDescriptor));

            var made = (OracleParameter)call.Invoke();
            Assert.Equal(new byte[] { 10, 2 }, new[] { made.Precision, made.Scale });
        }

        [Fact]
        public void TypedTimestampTakesAZoneOnlyWhenTheTextGivesOne()
        {
            var converter = new TimeStampTzType();

            var zoned = converter.ConvertFrom("2024-05-01 10:30:00 +02:00");
            var plain = converter.ConvertFrom("2024-05-01 10:30:00");

            Assert.Equal("2024-05-01 10:30:00.0000000 +02:00", converter.ConvertTo(zoned, typeof(string)));
            Assert.Equal("2024-05-01 10:30:00.0000000", converter.ConvertTo(plain, typeof(string)));
        }

        [Fact]
        public void RawValueIsTypedInHexAndGivesItsBytes()
        {
            var converter = new OracleRawTypeConverter();

            var raw = converter.ConvertFrom("0AFF");

            Assert.Equal(new byte[] { 0x0A, 0xFF }, converter.ConvertTo(raw, typeof(byte[])));
            Assert.Throws<System.FormatException>(() => converter.ConvertFrom("ABC"));
        }

        [Fact]
        public void UpdateTakesAParentRowValueAndMarksTheRowWithTheProvidersError()
        {
            var data = new DataSet();
            var dept = data.Tables.Add("dept");
            dept.Columns.Add("id", typeof(int));
            var emp = data.Tables.Add("emp");
            emp.Columns.Add("dept_id", typeof(int));
            emp.Columns.Add("name");
            data.Relations.Add("dept_emp", dept.Columns["id"], emp.Columns["dept_id"]);
            var row = emp.Rows.Add(null, "Clark");
            row.SetParentRow(dept.Rows.Add(10));
            var insert = new OracleCommand("INSERT INTO emp (dept_id, name) VALUES (:dept, :name)", new OracleConnection("Server=ora1"));
            insert.Parameters.Add(new OracleParameter("dept", OracleDbType.Integer) { SourceColumn = "dept_emp.id" });
            insert.Parameters.Add(new OracleParameter("name", OracleDbType.VarChar) { SourceColumn = "name" });

            new OracleDataAdapter { InsertCommand = insert, ContinueUpdateOnError = true }.Update(emp);

            Assert.Equal(10, insert.Parameters["dept"].Value);
            Assert.Contains("No Oracle client", row.RowError);
        }

        [Fact]
        public void PayloadTypeNameIsUpperCasedUnlessQuoted()
        {
            var options = new OracleQueueTableOptions();

            options.PayloadTypeName = "scott.msg_type";
            Assert.Equal("SCOTT.MSG_TYPE", options.PayloadTypeName);
            options.PayloadTypeName = "\"Scott\".msg_type";
            Assert.Equal("\"Scott\".MSG_TYPE", options.PayloadTypeName);
        }

        [Fact]
        public void EnqueueOptionsAreWrittenAsTheirConstructorCall()
        {
            var options = new OracleQueueEnqueueOptions(OracleQueueVisibility.Immediate, new byte[] { 0x0A, 0xFF },
                OracleQueueSequenceDeviation.Top, "t", OracleQueueDeliveryMode.Buffered);

            var call = (InstanceDescriptor)TypeDescriptor.GetConverter(options).ConvertTo(options, typeof(InstanceDescriptor));

            var made = (OracleQueueEnqueueOptions)call.Invoke();
            Assert.Equal(options, made);
            Assert.Equal("0AFF", made.RelativeMessageId.ToString());
        }

        [Fact]
        public void QueueAgentIsWrittenAsItsConstructorCall()
        {
            var agent = new OracleQueueAgent("subscriber1", "aq.queue1");

            var call = (InstanceDescriptor)TypeDescriptor.GetConverter(agent).ConvertTo(agent, typeof(InstanceDescriptor));

            Assert.Equal(agent, call.Invoke());
        }
    }
}
