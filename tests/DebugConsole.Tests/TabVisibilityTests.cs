/*
 * Checks that toggling a tab's visibility takes it out of the tab control and that toggling again
 * puts it back at its old index. It then checks that the grid's context menu hides a column and
 * turns on the filter row. Tab names get a fresh Guid, so settings stored under earlier runs'
 * names cannot change the starting state. The context menu is rebuilt when it pops up, so its
 * protected OnPopup is called through reflection before every click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Meldanix.Diagnostics.DebugConsole;
using Meldanix.Diagnostics.DebugConsole.Controls;
using Xunit;

namespace DebugConsole.Tests
{
    // Tab menus toggle a tab; the grid's context menu toggles columns and the filter row.
    public class TabVisibilityTests
    {
        [Fact]
        public void HiddenTabReturnsToItsPlaceAndGridMenuHidesColumnAndShowsFilterRow()
        {
            using (TabControl tabs = new TabControl())
            {
                DiagnosticsTabManager manager = new DiagnosticsTabManager(tabs);
                string[] names = new[] { "VisA", "VisB", "VisC" }.Select(n => n + Guid.NewGuid()).ToArray(); // fresh settings
                foreach (string name in names)
                    manager.AddDiagnosticsTab(new UltraMessageLogTab(name, name, delegate (bool enable) { }, DiagnosticsConsole.GetIndexForTimestamp) { IsVisible = true });
                // The middle tab, names[1], so returning "to its place" means going between the
                // other two rather than to the end.
                UltraMessageLogTab tab = (UltraMessageLogTab)tabs.TabPages[1];

                tab.EventHandler_ToggleVisibility(null, EventArgs.Empty);
                Assert.Equal(new[] { names[0], names[2] }, tabs.TabPages.Cast<TabPage>().Select(t => t.Name));
                tab.EventHandler_ToggleVisibility(null, EventArgs.Empty);
                Assert.Equal(names, tabs.TabPages.Cast<TabPage>().Select(t => t.Name));

                // A message with a Message field gives the grid a Message column for the menu to
                // offer.
                tab.HandleMessageInvoked(DiagnosticsConsole.GetMessageFields(new Dictionary<string, object> { { "Message", "m" } }));
                ContextMenu menu = tab.Table.ContextMenu;
                // OnPopup is non-public on WinForms ContextMenu; calling it stands in for opening
                // the menu on screen.
                MethodInfo popup = typeof(ContextMenu).GetMethod("OnPopup", BindingFlags.Instance | BindingFlags.NonPublic);
                Action<string> click = text =>
                {
                    popup.Invoke(menu, new object[] { EventArgs.Empty }); // the menu is rebuilt on opening
                    // Single fails if the menu has no item with that text or has more than one.
                    menu.MenuItems.Cast<MenuItem>().Single(i => i.Text == text).PerformClick();
                };
                click("Message");
                Assert.True(tab.Table.DisplayLayout.Bands[0].Columns["Message"].Hidden);
                click("Filter Row");
                Assert.True(tab.IsFilterRowVisible);
            }
        }
    }
}
