using System;
using System.Collections.Generic;

namespace Meldanix.Diagnostics.DebugConsole
{
    /// <summary>
    /// Drops events whose DatasourceName or AppPoolName differs from the value set in the filter.
    /// </summary>
    internal class MessageFilter
    {
        private readonly FilterProperties _properties;

        public MessageFilter(FilterProperties properties)
        {
            _properties = properties;
        }

        public bool IsMessageFiltered(Dictionary<string, object> logEvent)
        {
            return IsFiltered(_properties.Datasource, logEvent, "DatasourceName")
                || IsFiltered(_properties.AppPoolName, logEvent, "AppPoolName");
        }

        private static bool IsFiltered(string filterValue, Dictionary<string, object> logEvent, string field)
        {
            if (string.IsNullOrEmpty(filterValue))
            {
                return false;
            }

            // An event without the field is filtered out as well.
            object value;
            logEvent.TryGetValue(field, out value);
            return !string.Equals(filterValue, value?.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
