// Stand-in for the layout, column, row, cell and event types of the third-party WinForms grid
// (namespace Infragistics.Win.UltraWinGrid), written from the console's calls. Settings the
// console only sets are kept as values; columns are shown by DataGridView columns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// Grid layout, columns, rows, cells and selection are backed here by a WinForms DataGridView
    /// held by UltraGrid. Column width, visibility, order and sort glyph go straight to the
    /// DataGridViewColumn. Cell values are read from and written to the row's UltraDataRow by
    /// column index. Setting a sort, the filter-row style or the selection calls back into the grid
    /// through DataChanged, FilterRowChanged or SelectionSet.
    /// </summary>
    public enum Scrollbars { Automatic }
    public enum ScrollStyle { Immediate }
    public enum ScrollBounds { ScrollToLastItem }
    public enum ViewStyleBand { OutlookGroupBy }
    public enum CellDisplayStyle { FormattedText }
    public enum FilterUIType { FilterRow }
    public enum FilterEvaluationTrigger { OnEnterKey }
    public enum FilterOperandStyle { None, Default }
    public enum RowSizing { AutoFree }
    public enum CellClickAction { CellSelect }
    public enum SortIndicator { None, Ascending }
    public enum UltraGridAction { ExpandRow }
    public enum RowScrollAction { LastItem }
    public enum ColScrollAction { LineLeft, LineRight }

    public class UltraGridLayout
    {
        internal UltraGridLayout(UltraGrid grid)
        {
            Override = new UltraGridOverride(grid);
            // Only one band is ever built, so rows never have child bands here, unlike the
            // library, which makes a band for each level of hierarchical data.
            Bands = new BandsCollection(new UltraGridBand(grid));
        }

        public Scrollbars Scrollbars { get; set; }
        public ScrollStyle ScrollStyle { get; set; }
        public ScrollBounds ScrollBounds { get; set; }
        public ViewStyleBand ViewStyleBand { get; set; }
        public UltraGridOverride Override { get; }
        public GroupByBox GroupByBox { get; } = new GroupByBox();
        public BandsCollection Bands { get; }
    }

    /// <summary>Kept as a flag only: the stand-in does not group rows.</summary>
    public class GroupByBox
    {
        public bool Hidden { get; set; }
    }

    public class UltraGridOverride
    {
        private readonly UltraGrid _grid;
        private FilterOperandStyle _filterOperandStyle;

        internal UltraGridOverride(UltraGrid grid) { _grid = grid; }

        public DefaultableBoolean AllowUpdate { get; set; }
        public CellDisplayStyle CellDisplayStyle { get; set; }
        public DefaultableBoolean AllowRowFiltering { get; set; }
        public FilterUIType FilterUIType { get; set; }
        public FilterEvaluationTrigger FilterEvaluationTrigger { get; set; }
        public RowSizing RowSizing { get; set; }
        public DefaultableBoolean CellMultiLine { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public int RowSizingAutoMaxLines { get; set; }
        public Appearance CellAppearance { get; } = new Appearance();

        /// <summary>The filter row is shown unless this is None; hiding it drops its filters.</summary>
        public FilterOperandStyle FilterOperandStyle
        {
            get => _filterOperandStyle;
            set
            {
                _filterOperandStyle = value;
                _grid.FilterRowChanged();
            }
        }
    }

    public class BandsCollection
    {
        private readonly UltraGridBand _band;

        internal BandsCollection(UltraGridBand band) { _band = band; }

        /// <summary>The grid has one band: its data source's columns.</summary>
        public UltraGridBand this[int index] => index == 0 ? _band : throw new ArgumentOutOfRangeException(nameof(index));
    }

    public class UltraGridBand
    {
        internal UltraGridBand(UltraGrid grid) { Columns = new ColumnsCollection(grid); }

        public ColumnsCollection Columns { get; }
    }

    /// <summary>The grid columns, one for each data source column, in the same order.</summary>
    public class ColumnsCollection : IEnumerable
    {
        private readonly UltraGrid _grid;
        internal readonly List<UltraGridColumn> List = new List<UltraGridColumn>();
        /// <summary>Columns whose SortIndicator is set, in the order they were set.</summary>
        internal readonly List<UltraGridColumn> Sorted = new List<UltraGridColumn>();

        internal ColumnsCollection(UltraGrid grid) { _grid = grid; }

        public int Count => List.Count;

        public UltraGridColumn this[string key] =>
            List.FirstOrDefault(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException("No column with key '" + key + "'.", nameof(key));

        public bool Exists(string key) => List.Any(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));

        public IEnumerator GetEnumerator() => List.GetEnumerator();

        internal UltraGrid Grid => _grid;
    }

    public class UltraGridColumn
    {
        private SortIndicator _sortIndicator;

        internal UltraGridColumn(ColumnsCollection owner, DataGridViewColumn shown)
        {
            Owner = owner;
            Shown = shown;
            Header = new ColumnHeader(this);
            FilterCell = new UltraGridFilterCell(new UltraGridRow(owner.Grid, null) { Index = -1 }, this);
        }

        internal ColumnsCollection Owner { get; }
        internal DataGridViewColumn Shown { get; }
        internal UltraGridFilterCell FilterCell { get; }
        /// <summary>The text typed in the filter row, and the text rows are filtered by (set on Enter).</summary>
        internal string FilterText { get; set; }
        internal string AppliedFilter { get; set; }

        public string Key => Shown.Name;
        public int Index => Shown.Index;
        public object Tag { get; set; }
        public ColumnHeader Header { get; }
        public IComparer SortComparer { get; set; }
        public IComparer RowFilterComparer { get; set; }

        public bool Hidden
        {
            get => !Shown.Visible;
            set => Shown.Visible = !value;
        }

        public int Width
        {
            get => Shown.Width;
            // Clamped because setting DataGridViewColumn.Width below its MinimumWidth throws;
            // asking for 3 with a minimum of 5 gives 5.
            set => Shown.Width = Math.Max(value, Shown.MinimumWidth);
        }

        /// <summary>Ascending sorts the grid's rows by this column (after columns sorted earlier).</summary>
        public SortIndicator SortIndicator
        {
            get => _sortIndicator;
            set
            {
                _sortIndicator = value;
                Owner.Sorted.Remove(this);
                if (value != SortIndicator.None)
                {
                    Owner.Sorted.Add(this);
                }
                Shown.HeaderCell.SortGlyphDirection = value == SortIndicator.Ascending ? SortOrder.Ascending : SortOrder.None;
                Owner.Grid.DataChanged();
            }
        }
    }

    public class ColumnHeader
    {
        internal ColumnHeader(UltraGridColumn column) { Column = column; }

        public UltraGridColumn Column { get; }

        /// <summary>Place in the shown order; setting it shifts the others, past the end means last.</summary>
        public int VisiblePosition
        {
            get => Column.Shown.DisplayIndex;
            set
            {
                var order = Column.Owner.List.OrderBy(c => c.Shown.DisplayIndex).ToList();
                order.Remove(Column);
                order.Insert(Math.Max(0, Math.Min(value, order.Count)), Column);
                // Each column in turn is moved to the end. Mono's DataGridView sorts by the
                // DisplayIndex given and takes one past the last; .NET's refuses that and moves
                // the column to the last place given.
                foreach (DataGridViewColumn shown in order.Select(c => c.Shown))
                {
                    try
                    {
                        shown.DisplayIndex = order.Count;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        shown.DisplayIndex = order.Count - 1;
                    }
                }
            }
        }
    }

    /// <summary>All the grid's rows in sorted order, the filtered-out ones included.</summary>
    public class RowsCollection : IEnumerable
    {
        private readonly UltraGrid _grid;

        internal RowsCollection(UltraGrid grid) { _grid = grid; }

        public int Count => _grid.AllRows.Count;
        public UltraGridRow this[int index] => _grid.AllRows[index];
        public int IndexOf(UltraGridRow row) => _grid.AllRows.IndexOf(row);
        public UltraGridRow[] All => _grid.AllRows.ToArray();
        public int FilteredInRowCount => _grid.ShownRows.Count;
        public UltraGridBand Band => _grid.DisplayLayout.Bands[0];

        /// <summary>Drops the cell objects the rows keep; they are made again when asked for.</summary>
        public void DeallocateCells(bool recursive)
        {
            // The recursive argument is ignored, since the single band has no child rows to reach.
            foreach (UltraGridRow row in _grid.AllRows)
            {
                row.DropCells();
            }
        }

        public IEnumerator GetEnumerator() => _grid.AllRows.GetEnumerator();
    }

    public class UltraGridRow
    {
        private CellsCollection _cells;

        internal UltraGridRow(UltraGrid grid, UltraDataRow data)
        {
            Grid = grid;
            ListObject = data;
        }

        internal UltraGrid Grid { get; }
        /// <summary>Place among the shown rows, -1 when filtered out.</summary>
        internal int ShownIndex { get; set; } = -1;

        public object ListObject { get; }
        public int Index { get; internal set; }
        public object Tag { get; set; }

        public CellsCollection Cells
        {
            get
            {
                var columns = Grid.DisplayLayout.Bands[0].Columns.List;
                if (_cells == null)
                {
                    _cells = new CellsCollection();
                }
                for (int i = _cells.List.Count; i < columns.Count; i++)
                {
                    _cells.List.Add(new UltraGridCell(this, columns[i]));
                }
                return _cells;
            }
        }

        internal void DropCells() { _cells = null; }
    }

    /// <summary>A row's cells, in column order.</summary>
    public class CellsCollection : IEnumerable
    {
        internal readonly List<UltraGridCell> List = new List<UltraGridCell>();

        public int Count => List.Count;
        public UltraGridCell this[int index] => List[index];
        public int IndexOf(UltraGridCell cell) => List.IndexOf(cell);
        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    public class UltraGridCell
    {
        internal UltraGridCell(UltraGridRow row, UltraGridColumn column)
        {
            Row = row;
            Column = column;
        }

        public UltraGridRow Row { get; }
        public UltraGridColumn Column { get; }
        public string ToolTipText { get; set; }

        /// <summary>The data value; a data source cell with no value is requested on read.</summary>
        public virtual object Value => ((UltraDataRow)Row.ListObject)[Column.Index];

        /// <summary>
        /// This is the value's ToString with no column format applied, so dates and numbers can
        /// read differently from the library's displayed text.
        /// </summary>
        public string Text => Value?.ToString() ?? string.Empty;

        public bool IsInEditMode => Column.Owner.Grid.IsCurrentCellInEditMode && Column.Owner.Grid.ActiveCell == this;

        /// <summary>The text selected in the cell's editor, empty when not in edit mode.</summary>
        public string SelText => IsInEditMode && Column.Owner.Grid.EditingControl is TextBoxBase box ? box.SelectedText : string.Empty;

        /// <summary>
        /// storeInUndo is ignored: the value is written straight to the data row and no undo
        /// history is kept.
        /// </summary>
        public virtual void SetValue(object value, bool storeInUndo)
        {
            ((UltraDataRow)Row.ListObject)[Column.Index] = value;
        }
    }

    /// <summary>A cell of the filter row (a row with no data): its value is the filter text typed.</summary>
    public class UltraGridFilterCell : UltraGridCell
    {
        internal UltraGridFilterCell(UltraGridRow row, UltraGridColumn column) : base(row, column) { }

        public override object Value => Column.FilterText;

        public override void SetValue(object value, bool storeInUndo)
        {
            Column.FilterText = value?.ToString();
        }
    }

    public class Selected
    {
        internal Selected(UltraGrid grid)
        {
            Cells = new SelectedItems<UltraGridCell>(grid);
            Rows = new SelectedItems<UltraGridRow>(grid);
        }

        public SelectedItems<UltraGridCell> Cells { get; }
        public SelectedItems<UltraGridRow> Rows { get; }
    }

    /// <summary>Selected rows or cells; changing them selects them in the grid.</summary>
    public class SelectedItems<T> : IEnumerable
    {
        private readonly UltraGrid _grid;
        internal readonly List<T> List = new List<T>();

        internal SelectedItems(UltraGrid grid) { _grid = grid; }

        public int Count => List.Count;
        public T this[int index] => List[index];

        public void Add(T item) => AddRange(new[] { item });

        public void AddRange(T[] items)
        {
            var held = new HashSet<T>(List);
            List.AddRange(items.Where(held.Add));
            _grid.SelectionSet();
        }

        public void Clear()
        {
            List.Clear();
            _grid.SelectionSet();
        }

        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    public class RowScrollRegion
    {
        private readonly UltraGrid _grid;

        internal RowScrollRegion(UltraGrid grid) { _grid = grid; }

        /// <summary>
        /// The action is ignored: each call scrolls to the last shown row, which matches LastItem,
        /// the only value defined here.
        /// </summary>
        public void Scroll(RowScrollAction action) => _grid.ScrollToRow(_grid.ShownRows.Count - 1);

        public void ScrollCellIntoView(UltraGridCell cell, ColScrollRegion colScrollRegion)
        {
            _grid.ScrollToRow(cell.Row.ShownIndex);
            if (!cell.Column.Hidden && !cell.Column.Shown.Displayed)
            {
                _grid.ScrollToColumn(cell.Column.Shown);
            }
        }
    }

    public class ColScrollRegion
    {
        private readonly UltraGrid _grid;

        internal ColScrollRegion(UltraGrid grid) { _grid = grid; }

        /// <summary>Moves the first shown column one column left or right.</summary>
        public void Scroll(ColScrollAction action)
        {
            var columns = _grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
            int i = Math.Max(0, columns.FindIndex(c => c.Index == _grid.FirstDisplayedScrollingColumnIndex)) + (action == ColScrollAction.LineLeft ? -1 : 1);
            if (i >= 0 && i < columns.Count)
            {
                _grid.ScrollToColumn(columns[i]);
            }
        }
    }

    public class DoubleClickHeaderEventArgs : EventArgs
    {
        internal DoubleClickHeaderEventArgs(ColumnHeader header) { Header = header; }

        public ColumnHeader Header { get; }
    }

    public class DoubleClickCellEventArgs : EventArgs
    {
        internal DoubleClickCellEventArgs(UltraGridCell cell) { Cell = cell; }

        public UltraGridCell Cell { get; }
    }

    public class AfterSelectChangeEventArgs : EventArgs { }

    /// <summary>
    /// This carries no data here, whereas the library's arguments expose the layout being set up.
    /// </summary>
    public class InitializeLayoutEventArgs : EventArgs { }

    public delegate void DoubleClickHeaderEventHandler(object sender, DoubleClickHeaderEventArgs e);
    public delegate void DoubleClickCellEventHandler(object sender, DoubleClickCellEventArgs e);
    public delegate void AfterSelectChangeEventHandler(object sender, AfterSelectChangeEventArgs e);
    public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);
}
