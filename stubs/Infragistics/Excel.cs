// Stand-in for the Excel document model (namespace Infragistics.Documents.Excel) and the grid's
// Excel exporter (namespace Infragistics.Win.UltraWinGrid.ExcelExport) of the third-party control
// suite, written from the console's calls. The workbook is an NPOI HSSF workbook, saved as .xls.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Infragistics.Documents.Excel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Infragistics.Documents.Excel
{
    public class Workbook
    {
        private readonly HSSFWorkbook _book = new HSSFWorkbook();

        public Workbook() { Worksheets = new WorksheetCollection(_book); }

        public WorksheetCollection Worksheets { get; }

        /// <summary>Writes the workbook to the file as .xls.</summary>
        public void Save(string fileName)
        {
            using (var stream = File.Create(fileName))
            {
                _book.Write(stream);
            }
        }
    }

    public class WorksheetCollection
    {
        private readonly HSSFWorkbook _book;

        internal WorksheetCollection(HSSFWorkbook book) { _book = book; }

        public int Count => _book.NumberOfSheets;

        public Worksheet Add(string name) => new Worksheet(_book.CreateSheet(name));
    }

    public class Worksheet
    {
        internal Worksheet(ISheet sheet) { Rows = new WorksheetRowCollection(sheet); }

        public WorksheetRowCollection Rows { get; }
    }

    public class WorksheetRowCollection
    {
        private readonly ISheet _sheet;

        internal WorksheetRowCollection(ISheet sheet) { _sheet = sheet; }

        public WorksheetRow this[int index] => new WorksheetRow(_sheet.GetRow(index) ?? _sheet.CreateRow(index));
    }

    public class WorksheetRow
    {
        internal WorksheetRow(IRow row) { Cells = new WorksheetCellCollection(row); }

        public WorksheetCellCollection Cells { get; }
    }

    public class WorksheetCellCollection
    {
        private readonly IRow _row;

        internal WorksheetCellCollection(IRow row) { _row = row; }

        public WorksheetCell this[int index] => new WorksheetCell(_row.GetCell(index) ?? _row.CreateCell(index));
    }

    public class WorksheetCell
    {
        private readonly ICell _cell;

        internal WorksheetCell(ICell cell) { _cell = cell; }

        /// <summary>Numbers and booleans are stored as such, null as a blank cell, anything else as its text.</summary>
        public object Value
        {
            get
            {
                switch (_cell.CellType)
                {
                    case CellType.Numeric: return _cell.NumericCellValue;
                    case CellType.Boolean: return _cell.BooleanCellValue;
                    case CellType.String: return _cell.StringCellValue;
                    default: return null;
                }
            }
            set
            {
                switch (value)
                {
                    case null: _cell.SetBlank(); break;
                    case bool b: _cell.SetCellValue(b); break;
                    case string s: _cell.SetCellValue(s); break;
                    case IConvertible n when n.GetTypeCode() >= TypeCode.SByte && n.GetTypeCode() <= TypeCode.Decimal:
                        _cell.SetCellValue(Convert.ToDouble(n)); break;
                    default: _cell.SetCellValue(value.ToString()); break;
                }
            }
        }
    }
}

namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
    public class UltraGridExcelExporter : Component
    {
        /// <summary>
        /// Writes a header row of the grid's visible columns in their shown order, then the text of
        /// each row the grid shows (rows filtered out are left out), in the grid's sorted order.
        /// </summary>
        public void Export(UltraGrid grid, Worksheet worksheet)
        {
            var columns = grid.DisplayLayout.Bands[0].Columns.Cast<UltraGridColumn>()
                .Where(c => !c.Hidden).OrderBy(c => c.Header.VisiblePosition).ToList();
            for (int j = 0; j < columns.Count; j++)
            {
                worksheet.Rows[0].Cells[j].Value = columns[j].Key;
            }
            int i = 1;
            foreach (UltraGridRow row in grid.Rows)
            {
                if (row.ShownIndex < 0)
                {
                    continue;
                }
                for (int j = 0; j < columns.Count; j++)
                {
                    worksheet.Rows[i].Cells[j].Value = row.Cells[columns[j].Index].Text;
                }
                i++;
            }
        }
    }
}
