/*
 * Writes message-log tabs as XML for later viewing. TabToXml and TabsToXml each wrap a single
 * diagnosticsLogs root around SerializeTabToXml, which emits one diagnosticsLog element per
 * UltraMessageLogTab. Each log element carries the tab's type, name and start date, a columns list
 * of the visible data-source columns with their data types, and a rows list in grid order. Each
 * cell value in that list is URL-encoded inside CDATA. The writer belongs to the caller and is
 * only flushed here, never closed.
 */
using Meldanix.Diagnostics.DebugConsole.Controls;
using Meldanix.Diagnostics.DebugConsole.Logic;
using System;
using System.Collections.Generic;

using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;

using Infragistics.Win.UltraWinDataSource;

using System.Web;
using System.Xml;

namespace Meldanix.Diagnostics.DebugConsole.Serialization {
    /// <summary>
    /// A class to serialize DiagnosticsTabs into an xml format for later viewing.
    /// </summary>
    internal class DefaultSerialization {
        private const string TABLE_NAME = "DiagnosticsInfo";

        #region Static Methods

        /// <summary>
        /// A null tab still produces an empty diagnosticsLogs root element.
        /// </summary>
        internal static void TabToXml(BaseDiagnosticsTab tab, XmlWriter writer) {
            // starting the xml file based on the root configuration xml element
            writer.WriteStartElement("diagnosticsLogs");

            if (tab != null) {
                SerializeTabToXml(tab, writer);
            }

            // end root element
            writer.WriteEndElement();
        }

        internal static void TabsToXml(ICollection<BaseDiagnosticsTab> tabList, XmlWriter writer) {

            // starting the xml file based on the root configuration xml element
            writer.WriteStartElement("diagnosticsLogs");

            // UltraAllTab entries are skipped. A null entry reaches SerializeTabToXml and writes
            // nothing, because the type test there fails.
            foreach (BaseDiagnosticsTab tab in tabList) {
                if (tab is UltraAllTab) {
                    continue;
                }
                SerializeTabToXml(tab, writer);
            }

            // end root element
            writer.WriteEndElement();
        }

        private static void SerializeTabToXml(BaseDiagnosticsTab tab, XmlWriter writer) {
            UltraMessageLogTab ult;
            // A tab of any other type falls through and adds nothing to the document.
            if ((ult = tab as UltraMessageLogTab) != null) {
                UltraGrid grid = ult.Table;
                UltraDataSource source = grid.DataSource as UltraDataSource;

                writer.WriteStartElement("diagnosticsLog");
                writer.WriteAttributeString("type", ult.Type);
                writer.WriteAttributeString("name", ult.FriendlyName);
                writer.WriteAttributeString("startDate", ult.StartDate.ToString());
                writer.WriteStartElement("columns");
                // Column metadata comes from the data-source band, while row values are keyed off
                // the grid's first display band. Both pass through the same hidden-column check,
                // so a hidden column is left out of both lists.
                foreach (UltraDataColumn col in source.Band.Columns) {
                    if (!ult.IsColumnHidden(col.Key)) {
                        writer.WriteStartElement("column");
                        // The friendlyName and name attributes both receive the column key.
                        writer.WriteAttributeString("friendlyName", col.Key);
                        writer.WriteAttributeString("name", col.Key);
                        writer.WriteAttributeString("type", col.DataType.ToString());
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
                writer.WriteStartElement("rows");
                foreach (UltraGridRow row in grid.Rows) {
                    UltraDataRow rowData = row.ListObject as UltraDataRow;
                    writer.WriteStartElement("row");
                    foreach (UltraGridColumn col in grid.DisplayLayout.Bands[0].Columns) {
                        if (!ult.IsColumnHidden(col.Key)) {
                            writer.WriteStartElement("col");
                            writer.WriteAttributeString("name", col.Key);
                            // Sequence Number is read from the grid cell; every other column is
                            // read from the bound UltraDataRow by key, where a value the message
                            // never supplied is null and is written empty.
                            if (col.Key == UltraMessageLogTab.SEQUENCE_NUMBER) {
                                // URL-encoding keeps any message text, including markup or a CDATA
                                // terminator, from breaking the XML, so readers must decode each
                                // value.
                                writer.WriteCData(HttpUtility.UrlEncode(row.Cells[col.Index].Value.ToString()));
                            }
                            else {
                                writer.WriteCData(HttpUtility.UrlEncode(rowData[col.Key]?.ToString()));
                            }
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                    // Flushing after every row pushes output to the underlying stream row by row,
                    // rather than only when the caller finishes.
                    writer.Flush();
                }
                writer.WriteEndElement();

                // finishing the diagnosticsLog node
                writer.WriteEndElement();
            }
        }

        #endregion Static Methods
    }
}
