/*
 * Defines a message log tab labelled "All" that adds no behaviour and only configures its base
 * class.
 */
using System.Collections.Generic;

namespace Meldanix.Diagnostics.DebugConsole.Controls
{
    class UltraAllTab : UltraMessageLogTab
    {
        /// <summary>
        /// Passes "All" as both names and forwards the two delegates to the base unchanged.
        /// </summary>
        public UltraAllTab(Dictionary<string, BaseDiagnosticsTab> tokenToTab,
            UltraMessageLogTab.EnableDetailButton enableDetailButton, UltraMessageLogTab.GetIndexForTimestamp indexForTimestamp)
            : base("All", "All", true, enableDetailButton, indexForTimestamp)
        {
        }
    }
}
