using JallaRel.DbTools;
using Xunit;

namespace OraclePackage.Tests
{
    // The SQL window's history: each run statement is kept once, newest first, and the cursor steps through it.
    public class SqlHistoryTests
    {
        [Fact]
        public void RunningAStatementAgainMovesItsEntryToTheTop()
        {
            var history = new SqlHistory();
            history.EditingItem = "select 1 from dual";
            history.Flush(true, null);
            history.EditingItem = "select 2 from dual";
            history.Flush(false, null);
            history.EditingItem = "select 1 from dual  ";
            history.Flush(true, null);

            Assert.Equal(2, history.Count);
            Assert.Equal("select 1 from dual", history[0].SqlStatement);
            Assert.Equal(2, history[0].ExecutionTimes);
            Assert.True(history[1].IsWrong);
        }

        [Fact]
        public void StepsBackThroughEarlierStatementsAndForwardToTheEditBuffer()
        {
            var history = new SqlHistory();
            history.EditingItem = "select 1 from dual";
            history.Flush(true, null);
            history.EditingItem = "select 2 from dual";
            history.Flush(true, null);
            history.EditingItem = "unsaved";

            Assert.Equal("select 2 from dual", history.MovePrev().SqlStatement);
            Assert.Equal("select 1 from dual", history.MovePrev().SqlStatement);
            Assert.Null(history.MovePrev());
            history.MoveNext();
            Assert.Equal("unsaved", history.MoveNext().SqlStatement);
            Assert.False(history.HasNext);
        }
    }
}
