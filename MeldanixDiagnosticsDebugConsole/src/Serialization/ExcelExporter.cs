/*
 * Builds Excel workbooks from message-log tabs using the grid Excel exporter it owns, which
 * Dispose releases. One export overload writes a single tab. The other first adds two metadata
 * sheets, one mapping each log tab's type to its name and one mapping each column key to its data
 * type, then appends one sheet per tab. A tab gets a sheet only when it is a visible
 * UltraMessageLogTab with rows, and the file is saved only when the workbook ends up with at least
 * one sheet.
 */
using System;
using System.Collections.Generic;

using Infragistics.Win.UltraWinGrid.ExcelExport;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Documents.Excel;
using Meldanix.Diagnostics.DebugConsole.Controls;

namespace Meldanix.Diagnostics.DebugConsole.Serialization {
    internal class ExcelExporter: IDisposable {
        private readonly UltraGridExcelExporter exporter;

        public ExcelExporter() {
            exporter = new UltraGridExcelExporter();
        }

        public void export(BaseDiagnosticsTab tab, string filename) {
            Workbook book = new Workbook();
            exportTab(tab, book);
            // An empty, hidden or non-log tab leaves the workbook with no sheets, so no file is
            // written.
            if ( book.Worksheets.Count > 0 ) {
                book.Save(filename);
            }
        }

        public void export(DiagnosticsTabManager tabManager, string filename) {
            Workbook book = new Workbook();
            createMetaTables(tabManager, book);
            foreach ( BaseDiagnosticsTab tab in tabManager.TabList ) {
                exportTab(tab, book);
            }
            if ( book.Worksheets.Count > 0 ) {
                book.Save(filename);
            }
        }

        /// <summary>
        /// Every UltraMessageLogTab is listed here, including tabs that exportTab later skips for
        /// being empty or hidden. A column key seen in several tabs keeps the data type from the
        /// first tab that has it.
        /// </summary>
        private void createMetaTables(DiagnosticsTabManager tabManager, Workbook workbook) {
            Worksheet tokenMap = workbook.Worksheets.Add("Token To Name");
            Worksheet dataTypes = workbook.Worksheets.Add("Column DataTypes");

            Dictionary<string, string> columnDataTypes = new Dictionary<string, string>();

            tokenMap.Rows[0].Cells[0].Value = "TabToken";
            tokenMap.Rows[0].Cells[1].Value = "TabName";
            int rowIncrement = 1;
            foreach ( BaseDiagnosticsTab tab in tabManager.TabList ) {
                UltraMessageLogTab ultTab = tab as UltraMessageLogTab;
                if ( ultTab != null ) {
                    foreach ( Infragistics.Win.UltraWinDataSource.UltraDataColumn column in (ultTab.Table.DataSource as Infragistics.Win.UltraWinDataSource.UltraDataSource).Band.Columns ) {
                        if ( !columnDataTypes.ContainsKey(column.Key) ) {
                            columnDataTypes.Add(column.Key, column.DataType.ToString());
                        }
                    }
                    tokenMap.Rows[rowIncrement].Cells[0].Value = ultTab.Type;
                    tokenMap.Rows[rowIncrement].Cells[1].Value = ultTab.Name;
                    rowIncrement++;
                }
            }
            dataTypes.Rows[0].Cells[0].Value = "Column Name";
            dataTypes.Rows[0].Cells[1].Value = "Data Type";
            rowIncrement = 1;
            foreach ( KeyValuePair<string, string> pair in columnDataTypes ) {
                dataTypes.Rows[rowIncrement].Cells[0].Value = pair.Key;
                dataTypes.Rows[rowIncrement].Cells[1].Value = pair.Value;
                rowIncrement++;
            }
        }

        private void exportTab(BaseDiagnosticsTab tab, Workbook book) {
            UltraMessageLogTab ult;
            if ( tab == null ) {
                return;
            }
            if ( (ult = tab as UltraMessageLogTab) != null ) {
                // ult is typed UltraMessageLogTab, so this call binds to the more specific
                // overload below rather than recursing.
                exportTab(ult, book);
            }
        }

        private void exportTab(UltraMessageLogTab ult, Workbook book) {
            if ( ult.Table.Rows.Count == 0 ) {
                return;
            }
            if ( !ult.IsVisible ) {
                return;
            }

            // The sheet is named after the tab's type, which the Token To Name sheet maps to the
            // tab's name.
            Worksheet sheet = book.Worksheets.Add(ult.Type);

            // Save locations of strings too long for an Excel cell.
            List<Tuple<int, int, string>> longStrings = new List<Tuple<int, int, string>>();
            // Look for long strings and replace them.
            foreach ( UltraGridRow row in ult.Table.Rows ) {
                foreach ( UltraGridCell cell in row.Cells ) {
                    string cellText = cell.Text;
                    // Strings cannot be recorded as being lengths equal to or longer than 32767. Truncating at 32766.
                    if ( cellText.Length > 32766 ) {
                        int rowIndex = ult.Table.Rows.IndexOf(row);
                        int cellIndex = row.Cells.IndexOf(cell);
                        // Save the locations for replacing after export.
                        longStrings.Add(new Tuple<int, int, string>(rowIndex, cellIndex, cellText));
                        cell.SetValue(cellText.Substring(0, 32766), false);
                    }
                }
            }

            // Export to Excel
            exporter.Export(ult.Table, sheet);
            // Restore the long strings back to the full strings.
            foreach ( Tuple<int, int, string> item in longStrings ) {
                // Restoring by index relies on rows and cells keeping the same positions between
                // the scan above and this point.
                ult.Table.Rows[item.Item1].Cells[item.Item2].SetValue(item.Item3, false);
            }
        }

        public void Dispose() {
            exporter.Dispose();
        }
    }
}
