/*
 * Checks when MessageFilter drops an event. Each filter value that is set must equal the event's
 * DatasourceName or AppPoolName, ignoring case, and an event lacking a key the filter sets is
 * dropped.
 */
using System.Collections.Generic;
using Meldanix.Diagnostics.DebugConsole;
using Xunit;

namespace DebugConsole.Tests
{
    public class MessageFilterTests
    {
        [Theory]
        [InlineData(null, null, "Main", "Pool", false)]
        [InlineData("Main", null, "Main", "Other", false)]
        [InlineData("main", "POOL", "Main", "Pool", false)]
        [InlineData("Main", null, "Other", "Pool", true)]
        [InlineData(null, "Pool", "Main", "Other", true)]
        [InlineData("Main", null, null, "Pool", true)]
        public void EventIsFilteredWhenASetValueDiffers(string datasource, string appPool, string eventDatasource, string eventAppPool, bool filtered)
        {
            // A null filter value matches anything. The third case differs only in letter case and
            // is not filtered.
            MessageFilter filter = new MessageFilter(new FilterProperties { Datasource = datasource, AppPoolName = appPool });
            Dictionary<string, object> logEvent = new Dictionary<string, object> { { "AppPoolName", eventAppPool } };
            // DatasourceName is left out of the event rather than stored as null, which covers an
            // event without that key.
            if (eventDatasource != null)
            {
                logEvent["DatasourceName"] = eventDatasource;
            }

            Assert.Equal(filtered, filter.IsMessageFiltered(logEvent));
        }
    }
}
