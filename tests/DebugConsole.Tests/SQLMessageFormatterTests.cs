using System;
using System.Linq;
using Meldanix.Diagnostics.DebugConsole.Utility;
using Xunit;

namespace DebugConsole.Tests
{
    public class SQLMessageFormatterTests
    {
        [Theory]
        [InlineData("SELECT a, b FROM t WHERE x = 1 ORDER BY a", "SELECT|a, b|FROM|t|WHERE|x = 1|ORDER BY|a")]
        [InlineData("SELECT a FROM t LEFT OUTER JOIN u ON t.id = u.id", "SELECT|a|FROM|t|LEFT OUTER JOIN u ON t.id = u.id")]
        public void DetailViewLaysOutSectionsAndMultiWordClauses(string sql, string lines)
        {
            Assert.True(SQLMessageFormatter.IsSQL(sql));
            Assert.True(SQLMessageFormatter.TryParseSQL(sql, out string parsed));
            Assert.Equal(lines, string.Join("|", parsed.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Select(l => l.Trim()).Where(l => l.Length > 0)));
        }
    }
}
