/*
 * Parses the options, and for -help shows the usage and exits. Otherwise it builds the console
 * window with the filter and connects it to the server. It then opens a viewer for each log file
 * and runs the message loop.
 */
using Meldanix.Diagnostics.DebugConsole.CommandLine;
using Meldanix.Localization;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Meldanix.Diagnostics.DebugConsole
{
    [ExcludeFromCodeCoverage]
    internal static class Program
    {
        private const string Usage =
            "MeldanixDiagnosticsDebugConsole [-help | -console] [-filter datasource:NAME | -filter apppool:NAME] [-url ADDRESS] [-viewer] [FILE ...]";

        /// <summary>
        /// Parses the options, opens each log file in a viewer and runs the console window.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Both calls must come before any window is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            CommandLineArguments arguments = CommandLineParser.ParseArguments(args);
            if (arguments.ShouldDisplayHelp)
            {
                MessageBox.Show(Strings.GetString("STR_INTERNALERRORQUESTION") + Environment.NewLine + Environment.NewLine + Usage,
                    "Diagnostics Console", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (arguments.ShouldEnableConsoleOutput)
            {
                // Trace output is also written to standard output, flushed after each write.
                Trace.Listeners.Add(new ConsoleTraceListener());
                Trace.AutoFlush = true;
            }

            DiagnosticsConsole console = new DiagnosticsConsole(arguments.FilterProperties);
            console.InitiateDiagnosticsClient(arguments.Server, false);

            foreach (string file in arguments.LogFiles)
            {
                var viewer = new UltraLogViewer(file);
                // A viewer already disposed is skipped, since showing a disposed form throws.
                if (!viewer.IsDisposed)
                {
                    // The console owns each viewer, so the viewers close when it closes.
                    viewer.Show(console);
                }
            }

            // Returns once the console window closes, ending the program.
            Application.Run(console);
        }
    }
}
