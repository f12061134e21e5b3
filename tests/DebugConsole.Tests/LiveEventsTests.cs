/*
 * Feeds hub payloads into a real console window as the receiver does, through dc_MessageRecieved,
 * and checks which tabs get rows. An event reaches the All tab and a tab named after its Profile
 * unless the console's datasource filter drops it. Stop Listening on the Tools menu discards
 * events until Listen is chosen again.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;
using Meldanix.Diagnostics.DebugConsole;
using Meldanix.Diagnostics.DebugConsole.Controls;
using Meldanix.Diagnostics.DebugConsole.Receivers;
using Xunit;

namespace DebugConsole.Tests
{
    /// <summary>
    /// Hub messages as the receiver hands them to the console.
    /// </summary>
    public class LiveEventsTests
    {
        private static string Payload(string datasource)
        {
            // Builds one event on the LiveWeb profile, with the given datasource name placed
            // inside the JSON text.
            return "{\"events\":[{\"Profile\":\"LiveWeb\",\"RenderedMessage\":\"hello\",\"DatasourceName\":\"" + datasource
                + "\",\"Timestamp\":\"2026-12-13T10:00:00+00:00\"}]}";
        }

        private static UltraDataSource Rows(TabControl tabs, string name)
        {
            // Finds the tab by name and returns the data source bound to its grid, whose rows and
            // columns the assertions read.
            UltraMessageLogTab tab = tabs.TabPages.OfType<UltraMessageLogTab>().Single(t => t.Name == name);
            return (UltraDataSource)tab.Table.DataSource;
        }

        private static void RunOnOwnThread(ThreadStart test)
        {
            // The console names its thread "gui", which a thread allows only once.
            ExceptionDispatchInfo failure = null;
            // An exception on the worker thread would not fail the test by itself. It is captured
            // here and rethrown on the test thread after Join, keeping its original stack trace.
            Thread thread = new Thread(() =>
            {
                try { test(); }
                catch (Exception e) { failure = ExceptionDispatchInfo.Capture(e); }
            });
            // Windows Forms controls expect a single-threaded apartment, so the thread is set to
            // STA before it starts.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            failure?.Throw();
        }

        [Fact]
        public void EventsReachAllAndProfileTabsUnlessFilteredOrStopped()
        {
            RunOnOwnThread(() =>
            {
                using (DiagnosticsConsole console = new DiagnosticsConsole(new FilterProperties { Datasource = "Main" }))
                {
                    // New tabs are made through Invoke, which needs the window handle.
                    IntPtr handle = console.Handle;
                    TabControl tabs = console.Controls.Find("tabControl", true).OfType<TabControl>().Single();

                    // The console filters on datasource Main, so the "Other" event is dropped and
                    // each tab ends up with one row.
                    console.dc_MessageRecieved(new MessageReceivedArgs { Message = Payload("Main") });
                    console.dc_MessageRecieved(new MessageReceivedArgs { Message = Payload("Other") });

                    Assert.Equal(1, Rows(tabs, "All").Rows.Count);
                    UltraDataSource profile = Rows(tabs, "LiveWeb");
                    Assert.Equal(1, profile.Rows.Count);
                    // Besides the event's own fields, the profile tab has Sequence Number and
                    // Timestamp columns.
                    Assert.True(profile.Band.Columns.Exists("Sequence Number"));
                    Assert.True(profile.Band.Columns.Exists("Timestamp"));

                    ToolStripMenuItem tools = (ToolStripMenuItem)console.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "&Tools");
                    tools.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Stop Listening").PerformClick();
                    // While listening is stopped, the event is thrown away, not queued. The count
                    // stays at 1, and after Listen only the next event adds a row, giving 2 rather
                    // than 3.
                    console.dc_MessageRecieved(new MessageReceivedArgs { Message = Payload("Main") });
                    Assert.Equal(1, Rows(tabs, "LiveWeb").Rows.Count);

                    tools.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Listen").PerformClick();
                    console.dc_MessageRecieved(new MessageReceivedArgs { Message = Payload("Main") });
                    Assert.Equal(2, Rows(tabs, "LiveWeb").Rows.Count);
                }
            });
        }
    }
}
