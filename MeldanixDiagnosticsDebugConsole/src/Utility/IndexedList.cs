using Meldanix.Diagnostics.DebugConsole.Controls;
using System;
using System.Collections.Generic;

namespace Meldanix.Diagnostics.DebugConsole.Utility
{
    /// <summary>
    /// Keeps (timestamp, unique id) entries in timestamp order, ties by id, so an entry's sequence
    /// number is its place in that order. The receiver thread adds while the UI thread reads, so
    /// both go through the lock.
    /// </summary>
    internal class IndexedList
    {
        private static readonly SeqNumberComparer Comparer = new SeqNumberComparer();
        private readonly List<KeyValuePair<DateTimeOffset, int>> _entries = new List<KeyValuePair<DateTimeOffset, int>>();

        public void Add(DateTimeOffset timestamp, int uniqueId)
        {
            var entry = new KeyValuePair<DateTimeOffset, int>(timestamp, uniqueId);
            lock (_entries)
            {
                int index = _entries.BinarySearch(entry, Comparer);
                _entries.Insert(index < 0 ? ~index : index, entry);
            }
        }

        /// <summary>
        /// One-based, like the unique ids shown for rows without a timestamp.
        /// </summary>
        public long SequenceNumber(DateTimeOffset timestamp, int uniqueId)
        {
            lock (_entries)
            {
                return _entries.BinarySearch(new KeyValuePair<DateTimeOffset, int>(timestamp, uniqueId), Comparer) + 1;
            }
        }
    }
}
