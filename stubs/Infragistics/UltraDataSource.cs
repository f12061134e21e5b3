// Stand-in for the in-memory data source of the third-party grid (namespace
// Infragistics.Win.UltraWinDataSource): one band of columns and rows of values, with cells that
// have no value asked for through CellDataRequested. Written from the console's calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinDataSource
{
    public class UltraDataSource
    {
        public UltraDataSource()
        {
            Band = new UltraDataBand(this);
            Rows = new UltraDataRowsCollection(this);
        }

        public UltraDataBand Band { get; }
        public UltraDataRowsCollection Rows { get; }

        /// <summary>Asks for the value of a cell that has none when it is read.</summary>
        public event CellDataRequestedEventHandler CellDataRequested;

        /// <summary>Raised when columns, rows or stored values change (read by the grid).</summary>
        internal event EventHandler Changed;

        internal void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        internal object Read(UltraDataRow row, int index)
        {
            object value = index < row.Values.Length ? row.Values[index] : null;
            if (value != null || CellDataRequested == null)
            {
                return value;
            }
            var e = new CellDataRequestedEventArgs(row, Band.Columns[index]);
            CellDataRequested(this, e);
            if (e.CacheData && e.Data != null)
            {
                // A kept answer is stored without raising Changed: it is not a change of the data.
                row.Store(index, e.Data);
            }
            return e.Data;
        }
    }

    public class UltraDataBand
    {
        internal UltraDataBand(UltraDataSource source) { Columns = new UltraDataColumnsCollection(source); }

        public UltraDataColumnsCollection Columns { get; }
    }

    public class UltraDataColumn
    {
        internal UltraDataColumn(string key, Type dataType, int index)
        {
            Key = key;
            DataType = dataType;
            Index = index;
        }

        public string Key { get; }
        public Type DataType { get; }
        public int Index { get; }
    }

    /// <summary>The band's columns; keys are matched without regard to case.</summary>
    public class UltraDataColumnsCollection : IEnumerable
    {
        private readonly UltraDataSource _source;
        private readonly List<UltraDataColumn> _columns = new List<UltraDataColumn>();

        internal UltraDataColumnsCollection(UltraDataSource source) { _source = source; }

        public int Count => _columns.Count;

        public UltraDataColumn this[int index] => _columns[index];

        public UltraDataColumn this[string key] =>
            IndexOf(key) is int i && i >= 0 ? _columns[i] : throw new ArgumentException("No column with key '" + key + "'.", nameof(key));

        public UltraDataColumn Add(string key) => Add(key, typeof(string));

        public UltraDataColumn Add(string key, Type dataType)
        {
            if (Exists(key))
            {
                throw new ArgumentException("A column with key '" + key + "' already exists.", nameof(key));
            }
            var column = new UltraDataColumn(key, dataType, _columns.Count);
            _columns.Add(column);
            _source.OnChanged();
            return column;
        }

        public bool Exists(string key) => IndexOf(key) >= 0;

        public int IndexOf(string key) => _columns.FindIndex(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));

        public IEnumerator GetEnumerator() => _columns.GetEnumerator();
    }

    public class UltraDataRowsCollection : IEnumerable
    {
        private readonly UltraDataSource _source;
        private readonly List<UltraDataRow> _rows = new List<UltraDataRow>();

        internal UltraDataRowsCollection(UltraDataSource source) { _source = source; }

        public int Count => _rows.Count;

        public UltraDataRow this[int index] => _rows[index];

        public UltraDataRow Add() => Add(new object[0]);

        public UltraDataRow Add(object[] values)
        {
            var row = new UltraDataRow(_source, (object[])values.Clone());
            _rows.Add(row);
            _source.OnChanged();
            return row;
        }

        public void RemoveAt(int index)
        {
            _rows.RemoveAt(index);
            _source.OnChanged();
        }

        public void Clear()
        {
            _rows.Clear();
            _source.OnChanged();
        }

        public IEnumerator GetEnumerator() => _rows.GetEnumerator();
    }

    /// <summary>A row's values, by column index; a value never set or set to null is requested when read.</summary>
    public class UltraDataRow
    {
        private readonly UltraDataSource _source;

        internal UltraDataRow(UltraDataSource source, object[] values)
        {
            _source = source;
            Values = values;
        }

        internal object[] Values { get; private set; }

        public UltraDataBand Band => _source.Band;

        public object this[int index]
        {
            get => _source.Read(this, index);
            set
            {
                Store(index, value);
                _source.OnChanged();
            }
        }

        public object this[string key]
        {
            get => this[Band.Columns[key].Index];
            set => this[Band.Columns[key].Index] = value;
        }

        internal void Store(int index, object value)
        {
            if (index < 0 || index >= Band.Columns.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            if (index >= Values.Length)
            {
                var values = Values;
                Array.Resize(ref values, Band.Columns.Count);
                Values = values;
            }
            Values[index] = value;
        }
    }

    public class CellDataRequestedEventArgs : EventArgs
    {
        internal CellDataRequestedEventArgs(UltraDataRow row, UltraDataColumn column)
        {
            Row = row;
            Column = column;
        }

        public UltraDataRow Row { get; }
        public UltraDataColumn Column { get; }

        /// <summary>The value of the cell; null leaves it empty.</summary>
        public object Data { get; set; }

        /// <summary>Keep Data in the row, so it is not asked for again.</summary>
        public bool CacheData { get; set; } = true;
    }

    public delegate void CellDataRequestedEventHandler(object sender, CellDataRequestedEventArgs e);
}
