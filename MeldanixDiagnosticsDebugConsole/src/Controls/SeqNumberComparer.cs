/*
 * Orders pairs by their DateTimeOffset key, then by the int value when keys compare equal, so
 * entries with identical timestamps get a fixed order by that number.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Meldanix.Diagnostics.DebugConsole.Controls
{
    internal class SeqNumberComparer : IComparer<KeyValuePair<DateTimeOffset, int>>
    {
        public int Compare(KeyValuePair<DateTimeOffset, int> left, KeyValuePair<DateTimeOffset, int> right)
        {
            int value = left.Key.CompareTo(right.Key);
            if (value == 0)
            {
                value = left.Value.CompareTo(right.Value);
            }
            return value;
        }
    }
}
