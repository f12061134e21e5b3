/*
 * Dialog that edits three display numbers (log ceiling, log deck and grid cell max lines) through
 * NumericUpDown controls. The constructor fills the controls either from the saved DisplaySetting
 * or from the UltraMessageLogTab pages of the given TabControl. Accept writes the control values
 * back to that DisplaySetting when one was loaded and to every UltraMessageLogTab, then closes.
 * Cancel closes without writing anything.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Meldanix.Diagnostics.DebugConsole.Controls;

namespace Meldanix.Diagnostics.DebugConsole
{
    [ExcludeFromCodeCoverage]
    public partial class UserPref : Form
    {
        private TabControl _tabControl;
        /// <summary>
        /// Null unless the constructor ran with useConfig true, which is how Accept decides whether
        /// to update the saved settings.
        /// </summary>
        private DisplaySetting _displaySettings;

        public UserPref(TabControl tabControl, bool useConfig)
        {
            InitializeComponent();
            _tabControl = tabControl;

            if (useConfig)
            {
                _displaySettings = Preferences.Default.InterfaceSettings.DisplaySettings;
                // Setting Value outside a control's Minimum..Maximum throws, so a stored
                // LogCeiling above 100000 or below 0 fails here.
                numLogCeiling.Value = _displaySettings.LogCeiling;
                numLogDeck.Value = _displaySettings.LogDeck;
                numGridCellMaxHeight.Value = _displaySettings.GridCellMaxHeight;
            }
            else
            {
                // The foreach casts every page to BaseDiagnosticsTab, so each page must be one.
                // With several UltraMessageLogTab pages, the controls end up holding the last
                // one's values.
                foreach (BaseDiagnosticsTab tab in _tabControl.TabPages)
                {
                    if (tab is UltraMessageLogTab msgTab)
                    {
                        numLogCeiling.Value = msgTab.LogCeiling;
                        numLogDeck.Value = msgTab.LogDeck;
                        numGridCellMaxHeight.Value = msgTab.GridCellMaxLines;
                    }
                }
            }
        }

        /// <summary>
        /// Only the controls change, to the same 10000, 5000 and 3 the designer starts with;
        /// nothing is applied until Accept.
        /// </summary>
        private void btnRestoreDefault_Click(object sender, EventArgs e)
        {
            numLogCeiling.Value = 10000;
            numLogDeck.Value = 5000;
            numGridCellMaxHeight.Value = 3;
        }

        private void btnAccept_Click(object sender, EventArgs e)
        {
            if (_displaySettings != null)
            {
                _displaySettings.LogCeiling = (int)numLogCeiling.Value;
                _displaySettings.LogDeck = (int)numLogDeck.Value;
                _displaySettings.GridCellMaxHeight = (int)numGridCellMaxHeight.Value;
            }

            foreach (BaseDiagnosticsTab tab in _tabControl.TabPages)
            {
                if (tab is UltraMessageLogTab msgTab)
                {
                    // The controls keep the default of zero decimal places, so the values are
                    // whole numbers and the int cast drops nothing.
                    msgTab.LogCeiling = (int)numLogCeiling.Value;
                    msgTab.LogDeck = (int)numLogDeck.Value;
                    msgTab.GridCellMaxLines = (int)numGridCellMaxHeight.Value;
                }
            }

            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Moves Value back into Minimum..Maximum; the other two ValueChanged handlers do the same
        /// for their own controls.
        /// </summary>
        private void numLogDeck_ValueChanged(object sender, EventArgs e)
        {
            if (numLogDeck.Value > numLogDeck.Maximum)
            {
                numLogDeck.Value = numLogDeck.Maximum;
            }

            if (numLogDeck.Value < numLogDeck.Minimum)
            {
                numLogDeck.Value = numLogDeck.Minimum;
            }
        }

        private void numLogCeiling_ValueChanged(object sender, EventArgs e)
        {
            if (numLogCeiling.Value > numLogCeiling.Maximum)
            {
                numLogCeiling.Value = numLogCeiling.Maximum;
            }

            if (numLogCeiling.Value < numLogCeiling.Minimum)
            {
                numLogCeiling.Value = numLogCeiling.Minimum;
            }
        }

        private void numGridCellMaxHeight_ValueChanged(object sender, EventArgs e)
        {
            if (numGridCellMaxHeight.Value > numGridCellMaxHeight.Maximum)
            {
                numGridCellMaxHeight.Value = numGridCellMaxHeight.Maximum;
            }
            
            if (numGridCellMaxHeight.Value < numGridCellMaxHeight.Minimum)
            {
                numGridCellMaxHeight.Value = numGridCellMaxHeight.Minimum;
            }
        }
    }
}
