/*
 * Tests how the log viewer opens files: XML written by DefaultSerialization.TabToXml for one tab,
 * a JSON array of events split into tabs by profile, and unreadable files. It also checks that
 * file contents dropped with a file group descriptor are saved to a temp file. Tabs and Column
 * read the viewer's tab pages and one column's values straight from each grid's UltraDataSource.
 * The viewer loads in its constructor; on an unreadable file it shows a corrupt-file message box
 * and ends up disposed, which the last test watches with a timer that closes the modal box.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Infragistics.Win.UltraWinDataSource;
using Meldanix.Diagnostics.DebugConsole;
using Meldanix.Diagnostics.DebugConsole.Controls;
using Meldanix.Diagnostics.DebugConsole.Serialization;
using Meldanix.Localization;
using Xunit;

namespace DebugConsole.Tests
{
    // File > Save writes XML through DefaultSerialization; File > Open reads it (or JSON events).
    public class UltraLogViewerTests
    {
        /// <summary>
        /// Expects exactly one TabControl in the viewer and only UltraMessageLogTab pages; Cast
        /// throws on any other page type.
        /// </summary>
        private static List<UltraMessageLogTab> Tabs(UltraLogViewer viewer)
        {
            return viewer.Controls.OfType<TabControl>().Single().TabPages.Cast<UltraMessageLogTab>().ToList();
        }

        private static List<object> Column(UltraMessageLogTab tab, string key)
        {
            // Values come back in row order, one per row, straight from the data source rather
            // than from the grid's display.
            return ((UltraDataSource)tab.Table.DataSource).Rows.Cast<UltraDataRow>().Select(r => r[key]).ToList();
        }

        [Fact]
        public void SavedTabOpensWithItsRows()
        {
            string path = Path.GetTempFileName();
            using (UltraMessageLogTab tab = new UltraMessageLogTab("web", "Web", delegate (bool enable) { }, DiagnosticsConsole.GetIndexForTimestamp))
            {
                // Markup characters, quotes, a CDATA terminator and a newline must survive writing
                // and reading unchanged.
                foreach (string message in new[] { "a < b & \"c\" ]]> d", "two words\nnext line" })
                {
                    tab.HandleMessageInvoked(DiagnosticsConsole.GetMessageFields(new Dictionary<string, object> { { "Profile", "web" }, { "Message", message } }));
                }
                // Only the last message has an Extra field.
                tab.HandleMessageInvoked(DiagnosticsConsole.GetMessageFields(new Dictionary<string, object> { { "Profile", "web" }, { "Message", "three" }, { "Extra", "x" } }));
                // Written without an XML declaration; the viewer still reads it, as the asserts
                // below show.
                using (XmlWriter writer = XmlWriter.Create(path, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    DefaultSerialization.TabToXml(tab, writer);
                }
            }

            // The source tab is already disposed here, so everything checked comes from the file.
            using (UltraLogViewer viewer = new UltraLogViewer(path))
            {
                Assert.False(viewer.IsDisposed);
                UltraMessageLogTab loaded = Assert.Single(Tabs(viewer));
                Assert.Equal("web", loaded.Type);
                Assert.Equal("Web", loaded.FriendlyName);
                Assert.Equal(new object[] { "a < b & \"c\" ]]> d", "two words\nnext line", "three" }, Column(loaded, "Message"));
                Assert.Equal(new object[] { "web", "web", "web" }, Column(loaded, "Profile"));
                // The rows written before Extra appeared read back as "" rather than null.
                Assert.Equal(new object[] { "", "", "x" }, Column(loaded, "Extra"));
            }
            File.Delete(path);
        }

        [Fact]
        public void EventFileOpensOneTabPerProfile()
        {
            string path = Path.GetTempFileName();
            // "Web" and "web" land in one tab named by the first spelling, and the event without a
            // Profile goes to a tab named "undefined".
            File.WriteAllText(path, "[{\"Profile\":\"Web\",\"Message\":\"one\"},{\"Profile\":\"web\",\"Message\":\"two\"},{\"Message\":\"three\"}]");

            using (UltraLogViewer viewer = new UltraLogViewer(path))
            {
                List<UltraMessageLogTab> tabs = Tabs(viewer);
                Assert.Equal(new[] { "Web", "undefined" }, tabs.Select(t => t.FriendlyName));
                Assert.Equal(new object[] { "one", "two" }, Column(tabs[0], "Message"));
                Assert.Equal(new object[] { "three" }, Column(tabs[1], "Message"));
            }
            File.Delete(path);
        }

        [Fact]
        public void DroppedFileContentsAreSavedUnderTheirName()
        {
            // One file's descriptor: the item count, 72 bytes of flags, sizes (2 here) and times, then the name.
            byte[] descriptor = new byte[76 + 260];
            // One descriptor follows the 4-byte count.
            descriptor[0] = 1;
            descriptor[4] = 0x64;
            descriptor[5] = 0x40;
            descriptor[72] = 2;
            // The name starts at 76, after the 4-byte count and 72 bytes of fields; the rest of
            // its 260 bytes stay zero, ending the string.
            Encoding.ASCII.GetBytes("Dropped.xml").CopyTo(descriptor, 76);
            DataObject data = new DataObject();
            data.SetData("FileGroupDescriptor", new MemoryStream(descriptor));
            // The contents are two bytes, matching the size set in the descriptor.
            data.SetData("FileContents", new MemoryStream(Encoding.ASCII.GetBytes("[]")));

            // The contents are written to the temp folder under the descriptor's file name, and
            // that path is returned.
            string path = Assert.Single(DiagnosticsConsole.GetAllFilePathsFromDragDrop(new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy)));
            Assert.Equal(Path.GetTempPath() + "Dropped.xml", path);
            Assert.Equal("[]", File.ReadAllText(path));
            File.Delete(path);
        }

        [Theory]
        [InlineData("")]
        [InlineData("<diagnosticsLogs><diagnosticsLog type=\"web\"><rows>")]
        public void UnreadableFileIsReportedAndDisposesTheViewer(string content)
        {
            // Both an empty file and truncated XML must be reported.
            string path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            List<string> shown = new List<string>();

            // The message box is modal, so a timer running in its loop records and closes it.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // Forms are matched by the box's title; ToList copies them first, because
                    // closing a form changes OpenForms during the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Text == Strings.GetString("STR_CORRUPTFILETITLE")).ToList())
                    {
                        shown.Add(form.Text);
                        form.Close();
                    }
                };
                timer.Start();

                // The constructor returns only after the timer has closed the modal box; no using
                // is needed because the viewer is already disposed.
                UltraLogViewer viewer = new UltraLogViewer(path);

                Assert.True(viewer.IsDisposed);
                // Exactly one box, so the failure is reported once.
                Assert.Single(shown);
            }
            File.Delete(path);
        }
    }
}
