/*
 * Exercises Find, FindNext and FindPrev on a message log tab. In these cases each returns 1 when
 * it selects a match and -1 when it finds none. The check reads the one selected cell by row index
 * and text. Here the second flag turns on whole-word matching, the third turns on matching case,
 * and the last makes Find start from the end. The last test drives the Search menu's find box on a
 * real console window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Meldanix.Diagnostics.DebugConsole;
using Meldanix.Diagnostics.DebugConsole.Controls;
using Meldanix.Diagnostics.DebugConsole.Receivers;
using Xunit;

namespace DebugConsole.Tests
{
    // Search > Find / Find Next / Find Previous, through the message log tab's find code.
    public class FindTests
    {
        private static UltraMessageLogTab CreateTab(params string[] messages)
        {
            // Messages land in rows 0, 1, 2 and so on, in the order given, which the row indexes
            // in the assertions rely on.
            UltraMessageLogTab tab = new UltraMessageLogTab("find", "Find", delegate (bool enable) { }, DiagnosticsConsole.GetIndexForTimestamp);
            foreach (string message in messages)
            {
                tab.HandleMessageInvoked(DiagnosticsConsole.GetMessageFields(new Dictionary<string, object> { { "Profile", "find" }, { "Message", message } }));
            }
            return tab;
        }

        private static string SelectedText(UltraMessageLogTab tab)
        {
            // Fails unless exactly one cell is selected. It then reports that cell as
            // "rowIndex:text", so each check covers both position and content.
            UltraGridCell cell = (UltraGridCell)Assert.Single(tab.Table.Selected.Cells);
            return cell.Row.Index + ":" + cell.Text;
        }

        [Fact]
        public void FindSelectsMatchesForwardAndBackward()
        {
            using (UltraMessageLogTab tab = CreateTab("alpha", "beta one", "gamma", "beta two"))
            {
                // Find starts from the top and picks the first "beta" row, row 1. FindNext then
                // moves on to row 3, and FindPrev goes back to row 1.
                Assert.Equal(1, tab.Find("beta", true, false, false, false));
                Assert.Equal("1:beta one", SelectedText(tab));

                Assert.Equal(1, tab.FindNext("beta", true, false, false, false));
                Assert.Equal("3:beta two", SelectedText(tab));

                Assert.Equal(1, tab.FindPrev("beta", true, false, false, false));
                Assert.Equal("1:beta one", SelectedText(tab));

                // With the last flag true, Find starts from the end, so row 3 is chosen first.
                Assert.Equal(1, tab.Find("beta", true, false, false, true));
                Assert.Equal("3:beta two", SelectedText(tab));
            }
        }

        [Fact]
        public void NotFoundClearsTheSelection()
        {
            using (UltraMessageLogTab tab = CreateTab("alpha", "beta"))
            {
                tab.Find("beta", true, false, false, false);

                // Row 1 is the only match, so FindNext from it does not wrap back to the top. It
                // returns -1 and clears the selection instead of keeping the old match.
                Assert.Equal(-1, tab.FindNext("beta", true, false, false, false));
                Assert.Empty(tab.Table.Selected.Cells);
                // A term that appears nowhere also returns -1.
                Assert.Equal(-1, tab.Find("delta", true, false, false, false));
            }
        }

        [Fact]
        public void CancelledFindBoxStillSearchesItsText()
        {
            // Own thread: the console names its thread.
            Task.Factory.StartNew(() =>
            {
                using (DiagnosticsConsole console = new DiagnosticsConsole(new FilterProperties()))
                {
                    // The window handle must exist before messages arrive so the console can
                    // create the Find tab.
                    IntPtr handle = console.Handle;
                    TabControl tabs = console.Controls.Find("tabControl", true).OfType<TabControl>().Single();
                    console.dc_MessageRecieved(new MessageReceivedArgs { Message = "[{\"Profile\":\"Find\",\"Message\":\"alpha\"},{\"Profile\":\"Find\",\"Message\":\"beta\"}]" });
                    // Find searches the selected tab, so the Find tab is selected first.
                    tabs.SelectedTab = tabs.TabPages["Find"];
                    ToolStripMenuItem search = (ToolStripMenuItem)console.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "&Search");

                    // A timer in the box's modal loop types the text and presses Cancel.
                    using (Timer timer = new Timer { Interval = 100 })
                    {
                        // Ticks before the box opens do nothing. The text goes straight into
                        // txtSearch, so Cancel is pressed with "beta" in the box.
                        timer.Tick += (s, e) =>
                        {
                            FindBox box = Application.OpenForms.OfType<FindBox>().FirstOrDefault();
                            if (box != null)
                            {
                                box.Controls["txtSearch"].Text = "beta";
                                ((Button)box.Controls["btnCancel"]).PerformClick();
                            }
                        };
                        timer.Start();
                        search.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "&Find").PerformClick();
                    }
                    // The box was cancelled, yet its text was still searched, and row 1 ("beta")
                    // is selected.
                    Assert.Equal("1:beta", SelectedText((UltraMessageLogTab)tabs.SelectedTab));
                }
            }, TaskCreationOptions.LongRunning).GetAwaiter().GetResult();
        }

        [Fact]
        public void WholeWordAndMatchCaseNarrowTheSearch()
        {
            using (UltraMessageLogTab tab = CreateTab("Betamax", "BETA", "beta"))
            {
                // Whole-word matching skips "Betamax". Without matching case it takes "BETA" at
                // row 1. Turning matching case on as well moves the result to "beta" at row 2.
                Assert.Equal(1, tab.Find("beta", true, true, false, false));
                Assert.Equal("1:BETA", SelectedText(tab));

                Assert.Equal(1, tab.Find("beta", true, true, true, false));
                Assert.Equal("2:beta", SelectedText(tab));
            }
        }
    }
}
