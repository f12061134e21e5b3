/*
 * Holds the parsed command-line settings; the log file list and filter properties are created in
 * the constructor so the parser can fill them without null checks.
 */
using System.Collections.Generic;

namespace Meldanix.Diagnostics.DebugConsole.CommandLine
{
    internal class CommandLineArguments
    {
        public CommandLineArguments()
        {
            LogFiles = new List<string>();
            FilterProperties = new FilterProperties();
        }

        internal FilterProperties FilterProperties { get; private set; }
        internal bool ShouldDisplayHelp { get; set; }
        internal bool ShouldEnableConsoleOutput { get; set; }
        internal List<string> LogFiles { get; private set; }
        internal string Server { get; set; }
    }
}
