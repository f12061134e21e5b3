using System;
using System.Globalization;

namespace Meldanix.Diagnostics.DebugConsole.Utility
{
    /// <summary>
    /// A timestamp that shows its microseconds in the grid.
    /// </summary>
    internal class FormattedDateTimeOffset
    {
        public DateTimeOffset _dt;

        public FormattedDateTimeOffset(DateTimeOffset dt)
        {
            _dt = dt;
        }

        public override string ToString()
        {
            return _dt.ToString(UtilityMethods.microsecondTime, CultureInfo.CurrentCulture);
        }
    }
}
