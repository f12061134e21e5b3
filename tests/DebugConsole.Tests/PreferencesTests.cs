/*
 * Round-trips the shared Preferences.Default. GetTabSetting and GetColumnSetting return the same
 * object for the same name. Save persists values, and Reload brings them back over any later
 * unsaved edits. Reset followed by Save and Reload restores the defaults.
 */
using Meldanix.Diagnostics.DebugConsole;
using Xunit;

namespace DebugConsole.Tests
{
    public class PreferencesTests
    {
        [Fact]
        public void SavedLayoutComesBackOnReloadAndResetRestoresDefaults()
        {
            Preferences preferences = Preferences.Default;
            TabSetting tab = preferences.InterfaceSettings.GetTabSetting("PreferencesTests");
            Assert.Same(tab, preferences.InterfaceSettings.GetTabSetting("PreferencesTests"));
            Assert.Same(tab.GetColumnSetting("Message"), tab.GetColumnSetting("Message"));

            tab.Position = 7;
            tab.GetColumnSetting("Message").Width = 321;
            preferences.InterfaceSettings.DisplaySettings.LogDeck = 4321;
            preferences.Save();

            // These edits are never saved, so Reload must bring back 7 and 4321.
            tab.Position = 1;
            preferences.InterfaceSettings.DisplaySettings.LogDeck = 1;
            preferences.Reload();

            TabSetting reloaded = preferences.InterfaceSettings.GetTabSetting("PreferencesTests");
            Assert.Equal(7, reloaded.Position);
            Assert.Equal(321, reloaded.GetColumnSetting("Message").Width);
            Assert.Equal(4321, preferences.InterfaceSettings.DisplaySettings.LogDeck);

            // Reset, Save and Reload run in turn, so the defaults are checked after they have been
            // written and read back. This also leaves the shared settings at their defaults.
            preferences.Reset();
            preferences.Save();
            preferences.Reload();

            Assert.Equal(0, preferences.InterfaceSettings.GetTabSetting("PreferencesTests").Position);
            Assert.Equal(5000, preferences.InterfaceSettings.DisplaySettings.LogDeck);
            Assert.Equal("http://localhost:8989", preferences.ServerUrl);
        }
    }
}
