using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using Infragistics.Win.UltraWinDataSource;
using Meldanix.Diagnostics.DebugConsole.Controls;
using Meldanix.Diagnostics.DebugConsole.Utility;
using Meldanix.Localization;
using Newtonsoft.Json.Linq;

namespace Meldanix.Diagnostics.DebugConsole
{
    /// <summary>
    /// Shows a saved log in its own window: the XML written by DefaultSerialization, one tab per
    /// diagnosticsLog, or a JSON file of events, one tab per Profile. A file that cannot be read
    /// is reported and the viewer disposes itself, so callers check IsDisposed before showing it.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class UltraLogViewer : Form
    {
        public UltraLogViewer(string path)
        {
            InitializeComponent();
            // The tab control's window must exist before the tabs are added, or Mono does not
            // draw the first tab's grid.
            var handle = tabControl.Handle;
            Text = string.Format("{0} ({1})", Text, path);

            try
            {
                string text = File.ReadAllText(path).Trim();
                if (text.StartsWith("<"))
                {
                    LoadXml(text);
                }
                else
                {
                    LoadEvents(text);
                }
            }
            catch (Exception)
            {
                MessageBox.Show(
                    string.Format(Strings.GetString("STR_CORRUPTFILE"), path),
                    Strings.GetString("STR_CORRUPTFILETITLE"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Dispose();
            }
        }

        /// <summary>
        /// Each diagnosticsLog becomes a tab. Every column is read as text, URL-decoded.
        /// </summary>
        private void LoadXml(string text)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(text);

            foreach (XmlElement log in document.SelectNodes("/diagnosticsLogs/diagnosticsLog"))
            {
                UltraDataSource data = new UltraDataSource();
                foreach (XmlElement column in log.SelectNodes("columns/column"))
                {
                    data.Band.Columns.Add(column.GetAttribute("name"));
                }

                foreach (XmlElement row in log.SelectNodes("rows/row"))
                {
                    UltraDataRow dataRow = data.Rows.Add();
                    foreach (XmlElement col in row.SelectNodes("col"))
                    {
                        dataRow[col.GetAttribute("name")] = HttpUtility.UrlDecode(col.InnerText);
                    }
                }

                UltraMessageLogTab tab = CreateTab(log.GetAttribute("type"), log.GetAttribute("name"));
                tab.LoadTable(data);
            }
        }

        /// <summary>
        /// The events are read and routed by Profile the same way the console handles them live.
        /// </summary>
        private void LoadEvents(string text)
        {
            // DeserializeEvents accepts anything, so the file is checked to be JSON first.
            JToken.Parse(text);

            Dictionary<string, UltraMessageLogTab> tokenToTab =
                new Dictionary<string, UltraMessageLogTab>(StringComparer.OrdinalIgnoreCase);
            foreach (Dictionary<string, object> messageFields in DiagnosticsConsole.DeserializeEvents(text))
            {
                Dictionary<string, object> logEvent = DiagnosticsConsole.GetMessageFields(messageFields);

                object token;
                logEvent.TryGetValue(UltraMessageLogTab.PROFILE, out token);
                string profile = string.IsNullOrEmpty((string)token)
                    ? UltraMessageLogTab.UNDEFINED
                    : UtilityMethods.TrimData((string)token);

                UltraMessageLogTab tab;
                if (!tokenToTab.TryGetValue(profile, out tab))
                {
                    tab = CreateTab(profile, profile);
                    tokenToTab.Add(profile, tab);
                }
                tab.HandleMessage(logEvent);
            }
        }

        private UltraMessageLogTab CreateTab(string token, string name)
        {
            UltraMessageLogTab tab = new UltraMessageLogTab(
                token,
                name,
                delegate (bool enable) { },
                DiagnosticsConsole.GetIndexForTimestamp);
            tabControl.TabPages.Add(tab);
            return tab;
        }
    }
}
