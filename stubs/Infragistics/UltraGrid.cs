// Stand-in for the grid control of the third-party WinForms suite (namespace
// Infragistics.Win.UltraWinGrid), written from the console's calls. It is a DataGridView in
// virtual mode showing the rows of an UltraDataSource, sorted by the columns' SortIndicator and
// SortComparer and filtered by an optional filter row (the first row, applied on Enter).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGrid : DataGridView
    {
        private UltraDataSource _source;
        private Dictionary<UltraDataRow, UltraGridRow> _known = new Dictionary<UltraDataRow, UltraGridRow>();
        private List<UltraGridRow> _all = new List<UltraGridRow>();
        private List<UltraGridRow> _shown = new List<UltraGridRow>();
        // 1 while the filter row is shown as the grid's first row.
        private int _offset;
        private bool _dirty;
        private bool _syncing;

        public UltraGrid()
        {
            DisplayLayout = new UltraGridLayout(this);
            Rows = new RowsCollection(this);
            Selected = new Selected(this);
            ActiveRowScrollRegion = new RowScrollRegion(this);
            ActiveColScrollRegion = new ColScrollRegion(this);
            VirtualMode = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToOrderColumns = true;
            SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
        }

        public event DoubleClickHeaderEventHandler DoubleClickHeader;
        public event DoubleClickCellEventHandler DoubleClickCell;
        public event AfterSelectChangeEventHandler AfterSelectChange;
        public event EventHandler AfterEnterEditMode;
        public event UIElementEventHandler MouseEnterElement;
        public event InitializeLayoutEventHandler InitializeLayout;

        public UltraGridLayout DisplayLayout { get; }
        public new RowsCollection Rows { get; }
        public Selected Selected { get; }
        public RowScrollRegion ActiveRowScrollRegion { get; }
        public ColScrollRegion ActiveColScrollRegion { get; }

        /// <summary>The UltraDataSource shown; setting it makes the band's columns and raises InitializeLayout.</summary>
        public new object DataSource
        {
            get => _source;
            set
            {
                if (_source != null)
                {
                    _source.Changed -= SourceChanged;
                }
                // Any value that is not an UltraDataSource is taken here as no source, so the grid
                // shows no columns and no rows. The real grid also binds to other data sources,
                // such as a DataTable or a list.
                _source = value as UltraDataSource;
                Selected.Rows.List.Clear();
                Selected.Cells.List.Clear();
                RowCount = 0;
                Columns.Clear();
                GridColumns.List.Clear();
                GridColumns.Sorted.Clear();
                _known.Clear();
                if (_source != null)
                {
                    _source.Changed += SourceChanged;
                }
                SourceChanged(this, EventArgs.Empty);
                InitializeLayout?.Invoke(this, new InitializeLayoutEventArgs());
            }
        }

        /// <summary>The current cell: a filter cell in the filter row, else a data row's cell.</summary>
        public UltraGridCell ActiveCell
        {
            get
            {
                EnsureRows();
                return CurrentCell == null ? null : CellAt(CurrentCell.ColumnIndex, CurrentCell.RowIndex);
            }
        }

        /// <summary>The rows have no child rows, so ExpandRow has nothing to do.</summary>
        public void PerformAction(UltraGridAction action)
        {
        }

        internal List<UltraGridRow> AllRows
        {
            get { EnsureRows(); return _all; }
        }

        internal List<UltraGridRow> ShownRows
        {
            get { EnsureRows(); return _shown; }
        }

        private ColumnsCollection GridColumns => DisplayLayout.Bands[0].Columns;

        /// <summary>Rows are sorted and filtered again when next read or painted.</summary>
        internal void DataChanged()
        {
            _dirty = true;
            Invalidate();
        }

        internal void FilterRowChanged()
        {
            if (DisplayLayout.Override.FilterOperandStyle == FilterOperandStyle.None)
            {
                GridColumns.List.ForEach(c => c.FilterText = c.AppliedFilter = null);
            }
            DataChanged();
        }

        /// <summary>Called when the console changes Selected: shows it and raises AfterSelectChange.</summary>
        internal void SelectionSet()
        {
            EnsureRows();
            ShowSelection();
            AfterSelectChange?.Invoke(this, new AfterSelectChangeEventArgs());
        }

        /// <summary>Brings a shown row into view, if it is not.</summary>
        internal void ScrollToRow(int shownIndex)
        {
            EnsureRows();
            int row = shownIndex + _offset;
            if (shownIndex >= 0 && row < RowCount && !base.Rows[row].Displayed)
            {
                FirstDisplayedScrollingRowIndex = row;
                // Mono's DataGridView only stores that index; it scrolls to its scroll bar's
                // value (in pixels) when resized.
                if (OnMono)
                {
                    SetBar(VerticalScrollBar, row * RowTemplate.Height);
                }
            }
        }

        /// <summary>Makes a column the first one shown in the scrolling area.</summary>
        internal void ScrollToColumn(DataGridViewColumn column)
        {
            FirstDisplayedScrollingColumnIndex = column.Index;
            if (OnMono)
            {
                SetBar(HorizontalScrollBar, Columns.Cast<DataGridViewColumn>().Where(c => c.Visible && c.DisplayIndex < column.DisplayIndex).Sum(c => c.Width));
            }
        }

        private static readonly bool OnMono = Type.GetType("Mono.Runtime") != null;

        private void SetBar(ScrollBar bar, int value)
        {
            bar.Value = Math.Max(bar.Minimum, Math.Min(value, bar.Maximum));
            OnResize(EventArgs.Empty);
        }

        private void SourceChanged(object sender, EventArgs e)
        {
            for (int i = GridColumns.Count; _source != null && i < _source.Band.Columns.Count; i++)
            {
                string key = _source.Band.Columns[i].Key;
                var shown = new DataGridViewTextBoxColumn { Name = key, HeaderText = key, SortMode = DataGridViewColumnSortMode.Programmatic };
                GridColumns.List.Add(new UltraGridColumn(GridColumns, shown));
                Columns.Add(shown);
            }
            DataChanged();
        }

        private void EnsureRows()
        {
            if (!_dirty)
            {
                return;
            }
            _dirty = false;
            UltraGridCell active = CurrentCell == null ? null : CellAt(CurrentCell.ColumnIndex, CurrentCell.RowIndex);

            var rows = new List<UltraGridRow>();
            var known = new Dictionary<UltraDataRow, UltraGridRow>();
            foreach (UltraDataRow data in _source?.Rows.Cast<UltraDataRow>() ?? Enumerable.Empty<UltraDataRow>())
            {
                if (!_known.TryGetValue(data, out UltraGridRow row))
                {
                    row = new UltraGridRow(this, data);
                }
                known[data] = row;
                rows.Add(row);
            }
            _known = known;
            var sorted = GridColumns.Sorted;
            if (sorted.Count > 0)
            {
                // OrderBy is a stable sort: equal rows keep the data source's order.
                rows = rows.OrderBy(r => r, Comparer<UltraGridRow>.Create((a, b) => CompareRows(sorted, a, b))).ToList();
            }
            _shown = new List<UltraGridRow>();
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].Index = i;
                rows[i].ShownIndex = PassesFilter(rows[i]) ? _shown.Count : -1;
                if (rows[i].ShownIndex >= 0)
                {
                    _shown.Add(rows[i]);
                }
            }
            _all = rows;
            Selected.Rows.List.RemoveAll(r => !IsRow(r));
            Selected.Cells.List.RemoveAll(c => !(c is UltraGridFilterCell) && !IsRow(c.Row));

            _syncing = true;
            try
            {
                _offset = DisplayLayout.Override.FilterOperandStyle != FilterOperandStyle.None ? 1 : 0;
                RowCount = ColumnCount == 0 ? 0 : _shown.Count + _offset;
                if (RowCount > 0)
                {
                    DataGridViewRow first = base.Rows[0];
                    first.Frozen = _offset == 1;
                    first.DefaultCellStyle.BackColor = _offset == 1 ? Color.LightYellow : Color.Empty;
                }
                if (active != (CurrentCell == null ? null : CellAt(CurrentCell.ColumnIndex, CurrentCell.RowIndex)))
                {
                    CurrentCell = GridCellOf(active);
                }
                ShowSelection();
            }
            finally
            {
                _syncing = false;
            }
        }

        private bool IsRow(UltraGridRow row) => row.Index >= 0 && row.Index < _all.Count && _all[row.Index] == row;

        private bool PassesFilter(UltraGridRow row)
        {
            foreach (UltraGridColumn column in GridColumns.List.Where(c => !string.IsNullOrEmpty(c.AppliedFilter)))
            {
                UltraGridCell cell = row.Cells[column.Index];
                // A column with a RowFilterComparer keeps the rows equal to the text; others the rows containing it.
                bool kept = column.RowFilterComparer != null
                    ? column.RowFilterComparer.Compare(cell, column.AppliedFilter) == 0
                    : cell.Text.IndexOf(column.AppliedFilter, StringComparison.CurrentCultureIgnoreCase) >= 0;
                if (!kept)
                {
                    return false;
                }
            }
            return true;
        }

        private static int CompareRows(List<UltraGridColumn> sorted, UltraGridRow a, UltraGridRow b)
        {
            foreach (UltraGridColumn column in sorted)
            {
                UltraGridCell x = a.Cells[column.Index];
                UltraGridCell y = b.Cells[column.Index];
                int order = column.SortComparer?.Compare(x, y) ?? CompareValues(x.Value, y.Value);
                if (order != 0)
                {
                    return order;
                }
            }
            return 0;
        }

        private static int CompareValues(object x, object y)
        {
            if (x == null || y == null)
            {
                return (x == null ? 0 : 1) - (y == null ? 0 : 1);
            }
            return x.GetType() == y.GetType() && x is IComparable comparable
                ? comparable.CompareTo(y)
                : string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
        }

        private UltraGridCell CellAt(int column, int row)
        {
            if (column < 0 || column >= GridColumns.Count || row < 0)
            {
                return null;
            }
            if (row < _offset)
            {
                return GridColumns.List[column].FilterCell;
            }
            return row - _offset < _shown.Count ? _shown[row - _offset].Cells[column] : null;
        }

        private DataGridViewCell GridCellOf(UltraGridCell cell)
        {
            if (cell == null || cell.Column.Hidden || cell.Column.Index < 0)
            {
                return null;
            }
            int row = cell is UltraGridFilterCell ? (_offset == 1 ? 0 : -1) : (cell.Row.ShownIndex < 0 ? -1 : cell.Row.ShownIndex + _offset);
            return row < 0 || row >= RowCount ? null : base.Rows[row].Cells[cell.Column.Index];
        }

        /// <summary>Selects in the view what Selected holds.</summary>
        private void ShowSelection()
        {
            bool syncing = _syncing;
            _syncing = true;
            try
            {
                // Only the differences are applied, as selecting many rows one by one is slow.
                var rows = new HashSet<int>(Selected.Rows.List.Where(r => r.ShownIndex >= 0).Select(r => r.ShownIndex + _offset));
                var cells = new HashSet<DataGridViewCell>(Selected.Cells.List.Select(GridCellOf).Where(c => c != null));
                foreach (DataGridViewRow row in SelectedRows.Cast<DataGridViewRow>().ToList().Where(r => !rows.Remove(r.Index)))
                {
                    row.Selected = false;
                }
                foreach (int row in rows)
                {
                    base.Rows[row].Selected = true;
                }
                foreach (DataGridViewCell cell in SelectedCells.Cast<DataGridViewCell>().ToList().Where(c => !c.OwningRow.Selected && !cells.Remove(c)))
                {
                    cell.Selected = false;
                }
                foreach (DataGridViewCell cell in cells)
                {
                    cell.Selected = true;
                }
            }
            finally
            {
                _syncing = syncing;
            }
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (_syncing || DisplayLayout == null)
            {
                return;
            }
            // Whole selected rows go to Selected.Rows, other selected cells to Selected.Cells.
            var rows = new HashSet<int>(SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index));
            Selected.Rows.List.Clear();
            Selected.Rows.List.AddRange(rows.Where(i => i >= _offset && i - _offset < _shown.Count).OrderBy(i => i).Select(i => _shown[i - _offset]));
            Selected.Cells.List.Clear();
            Selected.Cells.List.AddRange(SelectedCells.Cast<DataGridViewCell>()
                .Where(c => c.RowIndex >= _offset && !rows.Contains(c.RowIndex))
                .OrderBy(c => c.RowIndex).ThenBy(c => c.OwningColumn.DisplayIndex)
                .Select(c => CellAt(c.ColumnIndex, c.RowIndex)).Where(c => c != null));
            AfterSelectChange?.Invoke(this, new AfterSelectChangeEventArgs());
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            EnsureRows();
            base.OnPaint(e);
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            base.OnCellValueNeeded(e);
            e.Value = CellAt(e.ColumnIndex, e.RowIndex)?.Text;
        }

        /// <summary>Only the filter row takes typed text: the grid's data is not edited by the user.</summary>
        protected override void OnCellValuePushed(DataGridViewCellValueEventArgs e)
        {
            base.OnCellValuePushed(e);
            // Text typed into a data cell is dropped in this stub; only the filter row keeps what
            // is typed. The real grid writes cell edits back to its data source when updating is
            // allowed.
            if (e.RowIndex < _offset)
            {
                GridColumns.List[e.ColumnIndex].FilterText = e.Value?.ToString();
            }
        }

        protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e)
        {
            base.OnEditingControlShowing(e);
            if (e.Control is TextBoxBase box)
            {
                // A data cell opens read-only, so its text can be selected and copied.
                box.ReadOnly = CurrentCell.RowIndex >= _offset;
            }
            AfterEnterEditMode?.Invoke(this, EventArgs.Empty);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter in the filter row applies the typed filters.
            if (keyData == Keys.Enter && CurrentCell != null && CurrentCell.RowIndex < _offset)
            {
                EndEdit();
                GridColumns.List.ForEach(c => c.AppliedFilter = c.FilterText);
                DataChanged();
                EnsureRows();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // Found by hit test: Mono's DataGridView raises no ColumnHeaderMouseDoubleClick.
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            HitTestInfo hit = HitTest(e.X, e.Y);
            if (hit.Type == DataGridViewHitTestType.ColumnHeader && hit.ColumnIndex >= 0)
            {
                DoubleClickHeader?.Invoke(this, new DoubleClickHeaderEventArgs(GridColumns.List[hit.ColumnIndex].Header));
            }
        }

        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            base.OnCellDoubleClick(e);
            if (e.RowIndex >= _offset && CellAt(e.ColumnIndex, e.RowIndex) is UltraGridCell cell)
            {
                DoubleClickCell?.Invoke(this, new DoubleClickCellEventArgs(cell));
            }
        }

        protected override void OnCellMouseEnter(DataGridViewCellEventArgs e)
        {
            if (CellAt(e.ColumnIndex, e.RowIndex) is UltraGridCell cell)
            {
                MouseEnterElement?.Invoke(this, new UIElementEventArgs(new UIElement(cell)));
            }
            base.OnCellMouseEnter(e);
        }

        protected override void OnCellToolTipTextNeeded(DataGridViewCellToolTipTextNeededEventArgs e)
        {
            base.OnCellToolTipTextNeeded(e);
            if (CellAt(e.ColumnIndex, e.RowIndex)?.ToolTipText is string text)
            {
                e.ToolTipText = text;
            }
        }
    }
}
