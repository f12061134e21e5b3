#region Using

using System.Collections;
using System.Collections.Generic;

#endregion

namespace Meldanix.Diagnostics.DebugConsole.Controls
{
    /// <summary>
    /// Helper class for adding tabs to the diagnostics console.
    /// </summary>
    public class DiagnosticsTabManager
    {
        private readonly System.Windows.Forms.TabControl _tabControl;
        private readonly IList<BaseDiagnosticsTab> _tabList = new List<BaseDiagnosticsTab>( );

        /// <summary>
        /// Construct a diagnostics tab manager.
        /// </summary>
        /// <param name="tabControl"> A tab control object. </param>
        public DiagnosticsTabManager(System.Windows.Forms.TabControl tabControl)
        {
            _tabControl = tabControl;
        }

        /// <summary>
        /// Gets the read only collection of diagnostics tabs.
        /// </summary>
        /// <value>A collection of diagnostics tabs.</value>
        public ICollection<BaseDiagnosticsTab> TabList
        {
            get
            {
                // A new read-only wrapper is returned on each call, so callers cannot add or
                // remove tabs around the manager.
                return new System.Collections.ObjectModel.ReadOnlyCollection<BaseDiagnosticsTab>( _tabList );
            }
        }

        /// <summary>
        /// Adds a diagnostics tab to diagnostic console.
        /// <param name="tab">The diagnostics tab.</param>
        /// </summary>
        public void AddDiagnosticsTab(BaseDiagnosticsTab tab)
        {
            // Every tab is kept in _tabList even while hidden, so it can be shown later when its
            // visibility changes.
            _tabList.Add( tab );

            if( tab.IsVisible )
            {
                _tabControl.TabPages.Add( tab );
                SortTabs( );
            }

            //subscribe to visiblechanged event for tab
            tab.VisibilityChanged += Handler_Visibility;
        }

        /// <summary>
        /// Toggles on/off the given tab.
        /// <param name="tab">The tab to toggle on/off.</param>
        /// </summary>
        public void Handler_Visibility(BaseDiagnosticsTab tab)
        {
            // A tab that becomes visible is added and re-sorted only if it is not already shown; a
            // hidden tab is simply removed from the control.
            if( tab.IsVisible )
            {
                //already there, do nothing
                if( _tabControl.Contains( tab ) )
                {
                    return;
                }

                _tabControl.TabPages.Add( tab );
                SortTabs( );
            }
            else
            {
                _tabControl.TabPages.Remove( tab );
            }
        }

        /// <summary>
        /// Sorts the diagnostics tabs by their position.
        /// </summary>
        public void SortTabs()
        {
            // The pages are sorted in a copy with the tab comparer and put back in that order
            // (Mono's TabPages indexer drops a page it is given while the control already holds
            // it); the selected page is selected again. Then VisiblePosition is renumbered 0..n-1
            // to match the new order.
            System.Windows.Forms.TabPage selected = _tabControl.SelectedTab;
            ArrayList pages = new ArrayList( _tabControl.TabPages );
            pages.Sort( new BaseDiagnosticsTab.Comparer( ) );
            _tabControl.TabPages.Clear( );
            _tabControl.TabPages.AddRange( (System.Windows.Forms.TabPage[])pages.ToArray( typeof( System.Windows.Forms.TabPage ) ) );
            _tabControl.SelectedTab = selected;

            for( var x = 0; x < _tabControl.TabPages.Count; x++ )
            {
                ( (BaseDiagnosticsTab)_tabControl.TabPages[x] ).VisiblePosition = x;
            }
        }

        /// <summary>
        /// Update the Position property of each tab.
        /// </summary>
        public void UpdateTabPositions()
        {
            // Position takes the current on-screen index, unlike SortTabs, which sorts first and
            // sets VisiblePosition.
            for( var x = 0; x < _tabControl.TabPages.Count; x++ )
            {
                ( (BaseDiagnosticsTab)_tabControl.TabPages[x] ).Position = x;
            }
        }

        /// <summary>
        /// Swap the positions of two bookmark tab pages
        /// </summary>
        /// <param name="tp1"> Bookmark tab page  </param>
        /// <param name="tp2"> Bookmark tab page </param>
        public void SwapTabPages(System.Windows.Forms.TabPage tp1, System.Windows.Forms.TabPage tp2)
        {
            if( tp1 == null || tp2 == null )
                return;

            // IndexOf returns -1 for a page not in the control, so both pages must already be
            // shown here.
            int firstTabPageIndex = _tabControl.TabPages.IndexOf( tp1 );
            int secondTabPageIndex = _tabControl.TabPages.IndexOf( tp2 );

            // Both indexes are read before either assignment, so the second write still targets
            // the original slot of tp2. The swap is made in a copy that is put back, as Mono's
            // TabPages indexer drops a page it is given while the control already holds it.
            ArrayList pages = new ArrayList( _tabControl.TabPages );
            pages[firstTabPageIndex] = tp2;
            pages[secondTabPageIndex] = tp1;
            _tabControl.TabPages.Clear( );
            _tabControl.TabPages.AddRange( (System.Windows.Forms.TabPage[])pages.ToArray( typeof( System.Windows.Forms.TabPage ) ) );

            ( (BaseDiagnosticsTab)tp1 ).Position = secondTabPageIndex;
            ( (BaseDiagnosticsTab)tp2 ).Position = firstTabPageIndex;
        }

        /// <summary>
        /// Removes the diagnostics tab.
        /// <param name="tab"> The diagnostics tab to remove. </param>
        /// </summary>
        internal void RemoveDiagnosticsTab(BaseDiagnosticsTab tab)
        {
            _tabControl.TabPages.Remove( tab );
            _tabList.Remove( tab );
            // Unsubscribing drops the manager's handler, so a removed tab that changes visibility
            // later is not re-added to the control.
            tab.VisibilityChanged -= Handler_Visibility;
        }

        /// <summary>
        /// Clears all non-persistent diagnostics tabs.
        /// </summary>
        internal void Clear()
        {
            // Walks backwards because RemoveDiagnosticsTab shrinks _tabList, and a forward loop
            // would skip the entry after each removal.
            for( var x = _tabList.Count - 1; x >= 0; x-- )
            {
                var tab = _tabList[x];

                if( !tab.IsPersistant )
                {
                    RemoveDiagnosticsTab( tab );
                }
            }
        }

        /// <summary>
        /// Refresh any settings for all the diagnostic tabs.
        /// </summary>
        public void RefreshSettings()
        {
            foreach( var tab in _tabList )
            {
                tab.ReloadSettings( );
            }

            // Settings are reloaded first because they may change visibility or position, which
            // the sort then reflects.
            SortTabs( );

            // the sorting doesn't change the tab page user is currently on which can cause odd tabs order:
            // "tab 1" | "visible now, but not sorted tab 2" | "tab 3" | "tab 2"    <-- noticed by historical tab (tab 3) that dragged it down below not sorted tab.
            // Deselect the first tab and selection of it forces the sorting again:
            // "tab 1" | "tab 3" | "tab 2"
            if (_tabControl.TabPages.Count > 1)
            {
                _tabControl.DeselectTab(0);
                _tabControl.SelectTab(0);
            }
        }
    }
}
