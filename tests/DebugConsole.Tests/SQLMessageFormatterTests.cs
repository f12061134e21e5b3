/*
 * Checks that SQL text is recognised and laid out one section per line, and that the detail view
 * of a grid cell a message left out shows no text. The first test reduces the parsed output to its
 * nonblank trimmed lines joined with "|". The expected strings therefore list each keyword and its
 * body in order, with a join clause or an escaped timestamp literal kept whole on one line. The
 * second test feeds a tab two messages, selects a cell the second message lacks, and opens the
 * detail view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Meldanix.Diagnostics.DebugConsole;
using Meldanix.Diagnostics.DebugConsole.Controls;
using Meldanix.Diagnostics.DebugConsole.Utility;
using Xunit;

namespace DebugConsole.Tests
{
    public class SQLMessageFormatterTests
    {
        [Theory]
        [InlineData("SELECT a, b FROM t WHERE x = 1 ORDER BY a", "SELECT|a, b|FROM|t|WHERE|x = 1|ORDER BY|a")]
        [InlineData("SELECT a FROM t LEFT OUTER JOIN u ON t.id = u.id", "SELECT|a|FROM|t|LEFT OUTER JOIN u ON t.id = u.id")]
        [InlineData("SELECT a FROM t WHERE d > {ts '2020-01-01 00:00:00'} AND x = 1", "SELECT|a|FROM|t|WHERE|d > {ts '2020-01-01 00:00:00'} AND x = 1")]
        public void DetailViewLaysOutSectionsAndMultiWordClauses(string sql, string lines)
        {
            Assert.True(SQLMessageFormatter.IsSQL(sql));
            Assert.True(SQLMessageFormatter.TryParseSQL(sql, out string parsed));
            // Splitting on Environment.NewLine, trimming and dropping empty lines makes the check
            // ignore indentation, so the first case yields exactly eight lines.
            Assert.Equal(lines, string.Join("|", parsed.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Select(l => l.Trim()).Where(l => l.Length > 0)));
        }

        [Fact]
        public void DetailViewOfACellTheMessageLeftOutIsEmpty()
        {
            using (UltraMessageLogTab tab = new UltraMessageLogTab("detail", "Detail", delegate (bool enable) { }, DiagnosticsConsole.GetIndexForTimestamp))
            {
                tab.HandleMessageInvoked(DiagnosticsConsole.GetMessageFields(new Dictionary<string, object> { { "Profile", "detail" }, { "Extra", "x" } }));
                tab.HandleMessageInvoked(DiagnosticsConsole.GetMessageFields(new Dictionary<string, object> { { "Profile", "detail" } }));
                // Row 1 is the second message, which had no Extra field; the column only exists
                // because the first message brought it in.
                tab.Table.Selected.Cells.Add(tab.Table.Rows[1].Cells.Cast<UltraGridCell>().Single(c => c.Column.Key == "Extra"));

                tab.viewDetails();
                // viewDetails returns nothing, so the form it opens is found among the open forms;
                // Single fails if none or several are open.
                using (DetailView view = Application.OpenForms.OfType<DetailView>().Single())
                {
                    Assert.Equal("", view.Controls["txtDetail"].Text);
                }
            }
        }
    }
}
