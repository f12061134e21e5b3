/*
 * Sort comparers for grid columns, each turning a cell's displayed text (or an object's ToString)
 * into a typed value before comparing. Comparator<T> converts with the type's TypeDescriptor
 * converter, the int and timestamp subclasses parse with TryParse so unreadable text falls back to
 * a default, and TimeColumnSort turns duration text into milliseconds.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using Infragistics.Win.UltraWinGrid;
using System.Text.RegularExpressions;

namespace Meldanix.Diagnostics.DebugConsole.Controls
{
    internal class Comparator<T> : IComparer where T : IComparable
    {
        public int Compare(object x, object y)
        {
            return GetValue(x).CompareTo(GetValue(y));
        }

        internal virtual T GetValue(object x)
        {
            // The text is converted with the invariant culture, whatever the user's locale.
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.InvariantCulture, GetStringValue(x));
        }

        internal string GetStringValue(object x)
        {
            // Grid cells are compared by their displayed Text, not their underlying Value.
            if (x is UltraGridCell cell)
            {
                return cell.Text;
            }
            return x.ToString();
        }
    }

    internal class IntComparer : Comparator<int>
    {
        internal override int GetValue(object x)
        {
            // A failed parse leaves y at 0, so non-numeric text sorts as zero.
            int.TryParse(GetStringValue(x), out int y);
            return y;
        }
    }

    internal class TimeStampComparer : Comparator<DateTimeOffset>
    {
        internal override DateTimeOffset GetValue(object x)
        {
            // A failed parse leaves y at default(DateTimeOffset), the earliest possible value, so
            // unparseable timestamps sort first.
            DateTimeOffset.TryParse(GetStringValue(x), out DateTimeOffset y);
            return y;
        }
    }

    internal class TimeColumnSort : IComparer
    {
        private readonly String _label = " ms";

        public int Compare(object x, object y)
        {
            UltraGridCell cx = x as UltraGridCell;
            UltraGridCell cy = y as UltraGridCell;

            return Compare(cx.Text, cy.Text);
        }

        public int Compare(string x, string y)
        {
            double xx = Filter(x);
            double yy = Filter(y);
            return xx.CompareTo(yy);
        }

        private double Filter(string input)
        {
            // Blank and "N/A" map to -1, below any real duration, so they sort ahead of
            // zero-length times; parse failures get the same value.
            if (string.IsNullOrWhiteSpace(input) ||
                string.Equals(input, "N/A", StringComparison.OrdinalIgnoreCase))
            {
                return -1.0;
            }

            // Text with a colon is read as a TimeSpan, e.g. "00:00:01.5" gives 1500; other text is
            // cut at " ms", so "12.5 ms" gives 12.5.
            try
            {
                // attempt with a colon marker
                if (input.Contains(":"))
                {
                    var ts = TimeSpan.Parse(input);
                    return ts.TotalMilliseconds;
                }
                // attempt a stripping off the ms label
                return Convert.ToDouble(Regex.Split(input, _label)[0]);
            }
            catch (Exception)
            {
                return -1.0;
            }
        }
    }
}
