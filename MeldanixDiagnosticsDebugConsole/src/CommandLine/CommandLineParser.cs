/*
 * Turns the argument list into a CommandLineArguments. After an optional leading -help or
 * -console, the options -filter, -url and -viewer are read in any order; the first other token
 * ends option handling, and every later token is kept only if it names an existing file.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Meldanix.Diagnostics.DebugConsole.CommandLine
{
    internal class CommandLineParser
    {
        private const string CMD_NONE = "-none";
        private const string CMD_FILTER = "-filter";
        private const string CMD_URL = "-url";
        private const string CMD_VIEW = "-viewer";
        private const string CMD_HELP = "-help";
        private const string CMD_CONSOLE = "-console";

        internal static CommandLineArguments ParseArguments(IEnumerable<string> args)
        {
            CommandLineArguments arguments = new CommandLineArguments();
            if (args == null)
            {
                return arguments;
            }

            List<string> input = new List<string>(args);

            // Reversing first puts the first argument on top, so pops follow the given order: a b
            // c pops a, then b, then c.
            input.Reverse();
            Stack<string> argumentStack = new Stack<string>(input);
            // With no arguments this yields -none, which, like a literal first argument of -none,
            // returns default settings.
            string cmd = PopTop<string>(argumentStack, CMD_NONE);

            if (cmd.ToLower() == CMD_HELP)
            {
                arguments.ShouldDisplayHelp = true;
                return arguments;
            }

            if (cmd.ToLower() == CMD_CONSOLE)
            {
                arguments.ShouldEnableConsoleOutput = true;
                cmd = PopTop<string>(argumentStack, CMD_NONE);
            }

            if (cmd.ToLower() != CMD_NONE)
            {
                do
                {
                    if (cmd.ToLower() == CMD_FILTER)
                    {
                        ParseFilterValue(PopTop<string>(argumentStack, string.Empty), arguments.FilterProperties);
                        // The token after the filter value becomes the next command; at the end of
                        // input it is empty and the loop stops.
                        cmd = PopTop<string>(argumentStack, string.Empty);
                        continue;
                    }

                    if (cmd.ToLower() == CMD_URL)
                    {
                        cmd = PopTop<string>(argumentStack, string.Empty);
                        // If -url is followed by another option, the server stays unset and that
                        // option is handled on the next pass; if -url is last, ParseUrl gets an
                        // empty string and uses the preference default.
                        if (cmd.StartsWith("-"))
                        {
                            continue;
                        }

                        ParseUrl(cmd, arguments);
                        cmd = PopTop<string>(argumentStack, string.Empty);
                        continue;
                    }

                    if (!(cmd.ToLower() == CMD_VIEW)) //ignore, just so we can add view the file stuff.
                    {
                        if (File.Exists(cmd))
                        {
                            arguments.LogFiles.Add(cmd);
                        }
                        else
                        {
                            // A dash-prefixed token that is neither a known option nor an existing
                            // file, including a later -console, stops parsing with help requested.
                            if (!string.IsNullOrWhiteSpace(cmd) && cmd[0] == '-')
                            {
                                arguments.ShouldDisplayHelp = true;
                                return arguments;
                            }
                        }
                    }

                    // From here every remaining token is only a file path: later options are not
                    // recognised and missing files are dropped. Clearing cmd lets the outer loop
                    // end once the stack is empty.
                    cmd = null;
                    do
                    {
                        string arg = PopTop<string>(argumentStack, string.Empty);
                        if (File.Exists(arg))
                        {
                            arguments.LogFiles.Add(arg);
                        }
                    } while (argumentStack.Count > 0);

                } while (argumentStack.Count > 0 || !string.IsNullOrWhiteSpace(cmd));
            }

            return arguments;
        }

        internal static void ParseUrl(string url, CommandLineArguments arguments)
        {
            //set default
            arguments.Server = Preferences.Default.ServerUrl;

            if (!string.IsNullOrEmpty(url))
            {
                arguments.Server = url;
            }
        }

        /// <summary>
        /// Keys datasource and apppool match case-insensitively; other keys and input without a
        /// colon are ignored. Empty pieces are dropped and only the first two are used, so
        /// "apppool:Web:1" sets AppPoolName to "Web".
        /// </summary>
        internal static void ParseFilterValue(string filter, FilterProperties props)
        {
            if (filter.Contains(":"))
            {
                string[] keyValue = filter.Split(new[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);
                if (keyValue.Length > 1)
                {
                    string key = keyValue[0];
                    string value = keyValue[1];

                    if (key.ToLower() == "datasource")
                    {
                        props.Datasource = value;
                    }
                    else if (key.ToLower() == "apppool")
                    {
                        props.AppPoolName = value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns defaultValue rather than throwing on an empty stack, which is how the parser
        /// detects the end of input.
        /// </summary>
        private static T PopTop<T>(Stack<T> stack, T defaultValue)
        {
            T retVal = defaultValue;
            if (stack.Count > 0)
            {
                retVal = stack.Pop();
            }

            return retVal;
        }
    }
}
