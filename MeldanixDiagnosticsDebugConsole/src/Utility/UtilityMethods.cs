/*
 * Shared helpers for the console. They cover connection-error dialogs that also write to the
 * Application event log, formatting of values with microsecond timestamps and length truncation,
 * and hiding of redundant separators in a context menu.
 */
using Meldanix.Diagnostics.DebugConsole.Logic;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Meldanix.Diagnostics.DebugConsole.Utility {
    internal static class UtilityMethods {
        private static readonly int MaxStringLength = 32000;
        private static readonly StringTruncator Truncator = new StringTruncator(MaxStringLength);
        private static string ConnectErrorText = "Cannot connect to the NTService. Is the Diagnostics Service online?";
        private static string ReconnectingErrorText = "Connection lost at least once from the NTService.  Attempting to Reconnect. Is the Diagnostics Service online?";
        private static string ConnectErrorCaption = "Connection Error";
        private const string SeparatorText = "-";

        /// <summary>
        /// Built once, when the class is first used, from the current culture's full date/time
        /// pattern by appending .ffffff after the seconds specifier. For the en-US pattern "dddd,
        /// MMMM d, yyyy h:mm:ss tt" the result is "dddd, MMMM d, yyyy h:mm:ss.ffffff tt".
        /// </summary>
        public static string microsecondTime = Regex.Replace(DateTimeFormatInfo.CurrentInfo.FullDateTimePattern, "(:ss|:s)", "$1.ffffff");

        /// <summary>
        /// Handles an error in connecting to the NTService
        /// </summary>
        [ExcludeFromCodeCoverage]
        public static void ConnectErrorDialog() {
            //Show error message box
            MessageBox.Show(ConnectErrorText, ConnectErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            System.Diagnostics.EventLog.WriteEntry("Application", ConnectErrorText);
        }

        private static bool IsReconnectMessageVisible = false;

        [ExcludeFromCodeCoverage]
        public static void ReconnectingDialog() {
            System.Diagnostics.EventLog.WriteEntry("Application", ReconnectingErrorText);
            // MessageBox.Show blocks until it is dismissed, so this flag stops a second reconnect
            // box from opening while one is showing. The event log entry above is still written on
            // every call.
            if (!IsReconnectMessageVisible) {
                //Show error message box
                IsReconnectMessageVisible = true;
                MessageBox.Show(ReconnectingErrorText, ConnectErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                IsReconnectMessageVisible = false;
            }
        }

        public static string TryGetTimeString(object obj) {
            if (obj is DateTime) {
                return ((DateTime)obj).ToString(microsecondTime, CultureInfo.CurrentCulture);
            } else if (obj is DateTimeOffset) {
                return ((DateTimeOffset)obj).ToString(microsecondTime, CultureInfo.CurrentCulture);
            } else {
                // Any value that is neither a DateTime nor a DateTimeOffset is shown as its
                // ToString text, passed through the shared truncator set to 32000 characters.
                return TrimData(obj.ToString());
            }
        }

        public static string TrimData(string data) {
            return Truncator.Truncate(data);
        }

        [ExcludeFromCodeCoverage]
        public static void RemoveSeparators(ContextMenu contextmenu) {
            if (contextmenu == null) return;
            bool visibleItemBelow = false;
            // remove separator if it is the last item, or not-visible or preceded by a visible separator.
            for (int i = contextmenu.MenuItems.Count - 1; i >= 0; i--) {
                var current = contextmenu.MenuItems[i];
                if (current.Text != SeparatorText) {
                    if (current.Visible)
                        visibleItemBelow = true;
                }
                else if (!visibleItemBelow)
                    current.Visible = false;
                else if (current.Visible)
                    visibleItemBelow = false;
            }
            // remove separator if it is the first item.
            if (contextmenu.MenuItems.Count > 0 && contextmenu.MenuItems[0].Text == SeparatorText)
                contextmenu.MenuItems[0].Visible = false;
        }
    }
}
