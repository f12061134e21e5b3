/*
 * Drives the console's Edit menu on a real window. Two messages are fed in on the "Edit" profile.
 * Select All and Copy put them on the clipboard, Clear Tab empties only the selected tab, and
 * Clear All Tabs, once confirmed, empties the All tab too. Menu items are found by their displayed
 * text, ampersand mnemonics included.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;
using Meldanix.Diagnostics.DebugConsole;
using Meldanix.Diagnostics.DebugConsole.Controls;
using Meldanix.Diagnostics.DebugConsole.Receivers;
using Xunit;

// The tests run one at a time: Mono's drawing and the shared tab settings are not thread-safe.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DebugConsole.Tests
{
    // Edit menu.
    public class EditMenuTests
    {
        [Fact]
        public void CopiesAllRowsAndClearsTheSelectedTabOrAllTabs()
        {
            // Own thread: the console names its thread.
            Task.Factory.StartNew(Run, TaskCreationOptions.LongRunning).GetAwaiter().GetResult();
        }

        private static void Run()
        {
            using (DiagnosticsConsole console = new DiagnosticsConsole(new FilterProperties()))
            {
                // Reading Handle creates the window handle before any message arrives, because the
                // console's message handling needs it.
                IntPtr handle = console.Handle;
                TabControl tabs = console.Controls.Find("tabControl", true).OfType<TabControl>().Single();
                console.dc_MessageRecieved(new MessageReceivedArgs { Message = "[{\"Profile\":\"Edit\",\"Message\":\"one\"},{\"Profile\":\"Edit\",\"Message\":\"two\"}]" });
                // Counts the rows of the data source bound to a tab's grid, looking the tab up by
                // name.
                Func<string, int> rows = name => ((UltraDataSource)((UltraMessageLogTab)tabs.TabPages[name]).Table.DataSource).Rows.Count;
                ToolStripMenuItem edit = (ToolStripMenuItem)console.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "&Edit");
                Action<string> click = text => edit.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();

                tabs.SelectedTab = tabs.TabPages["Edit"];
                // Seeding the clipboard with other text makes sure the assertion below reads what
                // Copy wrote, not leftover content.
                Clipboard.SetText("none");
                click("Select All");
                click("Copy");
                // Each copied row is one line ending in a newline, with its message text between
                // tabs. The two rows give exactly two lines.
                Assert.Matches("^[^\n]*\tone\t[^\n]*\n[^\n]*\ttwo\t[^\n]*\n$", Clipboard.GetText());

                click("&Clear Tab");
                Assert.Equal(0, rows("Edit"));
                // Clearing the Edit tab leaves the two rows in the All tab untouched.
                Assert.Equal(2, rows("All"));

                // A timer in the confirmation's modal loop answers Yes.
                using (Timer timer = new Timer { Interval = 100 })
                {
                    // Every open form's buttons are searched, so the dialog's type does not
                    // matter. The null-conditional call makes ticks that come before the dialog
                    // opens do nothing.
                    timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.OfType<Button>())
                        .FirstOrDefault(b => b.Text == "Yes")?.PerformClick();
                    timer.Start();
                    click("Clear All &Tabs");
                }
                Assert.Equal(0, rows("All"));
            }
        }
    }
}
