/*
 * Exports message log tabs to .xls with ExcelExporter and reads the workbook back through NPOI to
 * check sheet names and cell text. A single tab becomes one sheet named after its profile.
 * Exporting a DiagnosticsTabManager puts "Token To Name" and "Column DataTypes" sheets before the
 * tab sheets, lists every tab in the token sheet, and skips sheets for tabs without rows. A single
 * tab with no rows writes no file at all.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Meldanix.Diagnostics.DebugConsole;
using Meldanix.Diagnostics.DebugConsole.Controls;
using Meldanix.Diagnostics.DebugConsole.Serialization;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace DebugConsole.Tests
{
    // Edit > Export to XLS / Export All to XLS, read back with NPOI.
    public class ExcelExporterTests
    {
        /// <summary>
        /// Makes a tab whose name and title are both the profile, with a callback that does
        /// nothing. Each message goes through GetMessageFields, then HandleMessageInvoked, as live
        /// events do.
        /// </summary>
        private static UltraMessageLogTab CreateTab(string profile, params string[] messages)
        {
            UltraMessageLogTab tab = new UltraMessageLogTab(profile, profile, delegate (bool enable) { }, DiagnosticsConsole.GetIndexForTimestamp);
            tab.IsVisible = true;
            foreach (string message in messages)
            {
                tab.HandleMessageInvoked(DiagnosticsConsole.GetMessageFields(new Dictionary<string, object> { { "Profile", profile }, { "Message", message } }));
            }
            return tab;
        }

        private static List<string> Texts(ISheet sheet)
        {
            // Flattens a sheet into the text of every cell, row by row. LastRowNum is zero-based,
            // hence the + 1. GetRow returns null for rows that were never written, so those are
            // skipped.
            return Enumerable.Range(0, sheet.LastRowNum + 1).Select(sheet.GetRow).Where(r => r != null)
                .SelectMany(r => r.Cells).Select(c => c.ToString()).ToList();
        }

        [Fact]
        public void ExportWritesTheTabRows()
        {
            // GetTempFileName creates an empty file, and the export writes to that name with
            // ".xls" appended.
            string path = Path.GetTempFileName() + ".xls";
            using (UltraMessageLogTab tab = CreateTab("xlsweb", "first message", "second message"))
            using (ExcelExporter exporter = new ExcelExporter())
            {
                exporter.export(tab, path);
            }

            // The using blocks above have ended, so the exporter and tab are disposed before the
            // file is opened.
            using (FileStream stream = File.OpenRead(path))
            {
                ISheet sheet = new HSSFWorkbook(stream).GetSheet("xlsweb");
                List<string> texts = Texts(sheet);
                // The column name "Message" appears as a cell, next to both message texts.
                Assert.Contains("Message", texts);
                Assert.Contains("first message", texts);
                Assert.Contains("second message", texts);
            }
            File.Delete(path);
        }

        [Fact]
        public void ExportAllAddsTheMetaSheetsAndSkipsEmptyTabs()
        {
            string path = Path.GetTempFileName() + ".xls";
            using (TabControl tabControl = new TabControl())
            {
                DiagnosticsTabManager manager = new DiagnosticsTabManager(tabControl);
                manager.AddDiagnosticsTab(CreateTab("xlsone", "from one"));
                manager.AddDiagnosticsTab(CreateTab("xlsempty"));
                using (ExcelExporter exporter = new ExcelExporter())
                {
                    exporter.export(manager, path);
                }
            }

            using (FileStream stream = File.OpenRead(path))
            {
                HSSFWorkbook book = new HSSFWorkbook(stream);
                // The two meta sheets come first, then the tab sheets. xlsempty has no rows and
                // gets no sheet of its own.
                Assert.Equal(new[] { "Token To Name", "Column DataTypes", "xlsone" },
                    Enumerable.Range(0, book.NumberOfSheets).Select(book.GetSheetName));
                // The token sheet starts with a TabToken/TabName row, then has one row per tab,
                // the empty tab included. Token and name are equal here because CreateTab passes
                // the profile for both.
                Assert.Equal(new[] { "TabToken", "TabName", "xlsone", "xlsone", "xlsempty", "xlsempty" }, Texts(book.GetSheet("Token To Name")));
                Assert.Contains("from one", Texts(book.GetSheet("xlsone")));
            }
            File.Delete(path);
        }

        [Fact]
        public void EmptyTabWritesNoFile()
        {
            // This path is only a name and nothing creates the file beforehand. Its absence
            // afterwards therefore shows the export wrote nothing.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xls");
            using (UltraMessageLogTab tab = CreateTab("xlsnothing"))
            using (ExcelExporter exporter = new ExcelExporter())
            {
                exporter.export(tab, path);
            }

            Assert.False(File.Exists(path));
        }
    }
}
