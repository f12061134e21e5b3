using System.Collections.Generic;

namespace Meldanix.Diagnostics.DebugConsole
{
    /// <summary>
    /// Layout preferences, saved as XML inside Preferences; hence the public setters and lists.
    /// </summary>
    public class InterfaceSettings
    {
        public InterfaceSettings()
        {
            DisplaySettings = new DisplaySetting();
            TabSettings = new List<TabSetting>();
        }

        public DisplaySetting DisplaySettings { get; set; }
        public List<TabSetting> TabSettings { get; set; }

        /// <summary>
        /// Returns the same setting for a name each time, made on first use; a new tab is placed
        /// after the tabs known so far.
        /// </summary>
        public TabSetting GetTabSetting(string name)
        {
            TabSetting setting = TabSettings.Find(t => t.Name == name);
            if (setting == null)
            {
                setting = new TabSetting { Name = name, Position = TabSettings.Count };
                TabSettings.Add(setting);
            }

            return setting;
        }
    }

    /// <summary>
    /// Log limits of the message log tabs; the defaults are UserPref's.
    /// </summary>
    public class DisplaySetting
    {
        public int LogCeiling { get; set; } = 10000;
        public int LogDeck { get; set; } = 5000;
        public int GridCellMaxHeight { get; set; } = 3;
    }

    public class TabSetting
    {
        public TabSetting()
        {
            ColumnSettings = new List<ColumnSetting>();
        }

        public string Name { get; set; }
        public int Position { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsFilterRowVisible { get; set; }
        public List<ColumnSetting> ColumnSettings { get; set; }

        /// <summary>
        /// Returns the same setting for a column key each time, made on first use. Position 0
        /// means the column has no place yet.
        /// </summary>
        public ColumnSetting GetColumnSetting(string key)
        {
            ColumnSetting setting = ColumnSettings.Find(c => c.Name == key);
            if (setting == null)
            {
                setting = new ColumnSetting { Name = key };
                ColumnSettings.Add(setting);
            }

            return setting;
        }
    }

    public class ColumnSetting
    {
        public string Name { get; set; }
        public int Position { get; set; }
        public bool IsVisible { get; set; } = true;
        public int Width { get; set; } = 100;
    }
}
