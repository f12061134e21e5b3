/*
 * Checks how the command-line parser turns an argument array into CommandLineArguments: defaults
 * for null or empty input, the help flag, console output, repeatable key:value filters, the server
 * URL and the list of log files. ParseArguments is tested on whole argument lists.
 * ParseFilterValue and ParseUrl are called directly on a fresh FilterProperties or
 * CommandLineArguments to pin down how each reads a single value.
 */
using System.IO;
using Meldanix.Diagnostics.DebugConsole;
using Meldanix.Diagnostics.DebugConsole.CommandLine;
using Xunit;

namespace DebugConsole.Tests
{
    public class CommandLineParserTests
    {
        [Fact]
        public void NullOrNoArgumentsGiveDefaults()
        {
            // A null array and an empty one go through the same assertions, so neither may throw
            // and LogFiles must be an empty list rather than null.
            foreach (CommandLineArguments arguments in new[] { CommandLineParser.ParseArguments(null), CommandLineParser.ParseArguments(new string[0]) })
            {
                Assert.False(arguments.ShouldDisplayHelp);
                Assert.False(arguments.ShouldEnableConsoleOutput);
                Assert.Null(arguments.Server);
                Assert.Empty(arguments.LogFiles);
            }
        }

        /// <summary>
        /// The first case shows option names match regardless of case and that help wins even when
        /// valid options follow it. The second shows that an unknown option turns help on even
        /// after valid ones.
        /// </summary>
        [Theory]
        [InlineData("-HELP -console")]
        [InlineData("-console -url http://a:1 -nosuch")]
        public void HelpFirstOrUnknownOptionShowsHelp(string commandLine)
        {
            // The line is split on single spaces, so each word becomes one argument.
            Assert.True(CommandLineParser.ParseArguments(commandLine.Split(' ')).ShouldDisplayHelp);
        }

        [Fact]
        public void ConsoleFilterAndUrlAreRead()
        {
            // Option names differ in case ("-Filter", "-Url") and -filter appears twice. Each
            // occurrence fills a different property, so the second does not wipe the first. The
            // URL keeps the case it was given.
            CommandLineArguments arguments = CommandLineParser.ParseArguments(
                new[] { "-console", "-Filter", "datasource:Main", "-filter", "apppool:Pool", "-Url", "http://Host:8989" });

            Assert.True(arguments.ShouldEnableConsoleOutput);
            Assert.Equal("Main", arguments.FilterProperties.Datasource);
            Assert.Equal("Pool", arguments.FilterProperties.AppPoolName);
            Assert.Equal("http://Host:8989", arguments.Server);
            Assert.False(arguments.ShouldDisplayHelp);
        }

        [Fact]
        public void OptionAfterUrlLeavesServerUnset()
        {
            // "-url" is followed directly by another option, so that option is not taken as the
            // address. Server stays null and the -filter after it is still parsed.
            CommandLineArguments arguments = CommandLineParser.ParseArguments(new[] { "-url", "-filter", "apppool:Pool" });

            Assert.Null(arguments.Server);
            Assert.Equal("Pool", arguments.FilterProperties.AppPoolName);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ExistingFilesAreKeptAndMissingOnesDropped(bool afterViewer)
        {
            // The two names differ in case, and the result must keep them as given and in argument
            // order. Empty files are enough because only their existence is tested.
            string first = Path.Combine(Path.GetTempPath(), "Clp-First.xml");
            string second = Path.Combine(Path.GetTempPath(), "clp-second.xml");
            File.WriteAllText(first, "");
            File.WriteAllText(second, "");
            // The same list is tried with and without a leading "-viewer", and both must give the
            // same result. The missing path in the middle is dropped from it.
            string[] args = afterViewer
                ? new[] { "-viewer", first, "/no/such/file.xml", second }
                : new[] { first, "/no/such/file.xml", second };

            Assert.Equal(new[] { first, second }, CommandLineParser.ParseArguments(args).LogFiles);
        }

        /// <summary>
        /// Only the datasource and apppool keys set a value, matched regardless of case. An unknown
        /// key, an empty key, or text with no colon leaves both properties null.
        /// </summary>
        [Theory]
        [InlineData("DataSource:Main", "Main", null)]
        [InlineData("apppool:Pool", null, "Pool")]
        [InlineData("server:x", null, null)]
        [InlineData(":Main", null, null)]
        [InlineData("datasource", null, null)]
        public void FilterValueSetsOnlyKnownKeysWithValues(string filter, string datasource, string appPool)
        {
            FilterProperties properties = new FilterProperties();
            CommandLineParser.ParseFilterValue(filter, properties);

            Assert.Equal(datasource, properties.Datasource);
            Assert.Equal(appPool, properties.AppPoolName);
        }

        [Fact]
        public void EmptyUrlFallsBackToSavedServer()
        {
            CommandLineArguments arguments = new CommandLineArguments();
            // With an empty string, ParseUrl takes the server from the saved ServerUrl in
            // Preferences.Default.
            CommandLineParser.ParseUrl("", arguments);

            Assert.Equal(Preferences.Default.ServerUrl, arguments.Server);
        }
    }
}
