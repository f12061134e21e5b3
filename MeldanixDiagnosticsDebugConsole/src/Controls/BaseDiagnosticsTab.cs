using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace Meldanix.Diagnostics.DebugConsole.Controls
{
    /// <summary>
    /// Base class for a diagnostics tab.
    /// This encapsulates visibility and position settings that will tie it to the app-wide settings 
    /// and provide ability to compare on visible position and tab name
    /// </summary>
    public abstract class BaseDiagnosticsTab : TabPage
    {
        /// <summary>
        /// Event handler for when the visibility of the tab changes.
        /// </summary>
        public delegate void DiagnosticsTabEventHandler(BaseDiagnosticsTab tab);


        #region Member Variables

        // Setting file for this tab
        private TabSetting _settings;

        // Mutable position of the tab
        private int _visiblePosition;

        // Synchronization context for the tab, this allows cross thread calls
        private readonly System.Threading.SynchronizationContext _context;

        #endregion

        #region Events

        /// <summary>
        /// Event firing when the visibilty changes, the manager listens for this to update the menu
        /// </summary>
        public event DiagnosticsTabEventHandler VisibilityChanged = delegate { };

        #endregion

        #region Constructor
        /// <summary>
        /// Event constructor. Doesn't persist
        /// </summary>
        /// <param name="tabName"></param>
        protected BaseDiagnosticsTab(string tabName): base(tabName)
        {
            // Non-persistent by default; the two-argument constructor overwrites this after
            // chaining here.
            IsPersistant = false;

            Tag = tabName;
            Name = tabName;

            // Settings are looked up by tab name; ReloadSettings looks them up again by Name, so
            // Name must stay equal to tabName.
            _settings = Preferences.Default.InterfaceSettings.GetTabSetting(tabName);
            _visiblePosition = _settings.Position;
            // This setter raises VisibilityChanged; that is allowed in the constructor because the
            // event starts with an empty delegate and is never null.
            IsVisible = _settings.IsVisible;
            // With no context installed on this thread, a plain SynchronizationContext is used,
            // which posts work to the thread pool instead of to a UI thread.
            _context = System.Threading.SynchronizationContext.Current ?? new System.Threading.SynchronizationContext();

            // Reading Handle forces the native window to be created now, on the constructing
            // thread, so the tab can be the target of cross-thread marshalling before it is ever
            // shown.
            var handle = Handle;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tabName">Tab Name</param>
        /// <param name="isPersistant">Is the data persisted through client sessions</param>
        protected BaseDiagnosticsTab(string tabName, bool isPersistant): this(tabName)
        {
            IsPersistant = isPersistant;
        }
        #endregion

        #region Drag and Drop
        /// <summary>
        /// Common drag drop single action
        /// </summary>
        /// <param name="filepaths">xml file to open</param>
        private void execDragDrop(string[] filepaths)
        {
            // create a log viewer for each file and show it
            foreach (string filepath in filepaths)
            {
                var log = new UltraLogViewer(filepath);
                // Only viewers still undisposed after construction are shown.
                if (!log.IsDisposed)
                {
                    log.Show();
                }
            }
        }

        /// <summary>
        /// Base drag enter supporting XML files being dropped
        /// </summary>
        /// <param name="e">Drag Event</param>
        protected void baseDragEnter(DragEventArgs e)
        {
            // Without one of these formats the effect stays unchanged and the drop is not
            // accepted.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
                e.Effect = DragDropEffects.Copy;

            // This handles situations when a user drag and drop xml text directly into the console
            if (e.Data.GetDataPresent("FileGroupDescriptor", false) && e.Data.GetDataPresent("FileContents"))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Base drag drop supporting XML files being dropped
        /// </summary>
        /// <param name="e">Drag Event</param>
        protected void baseDragDrop(DragEventArgs e)
        {
            // Real file paths take priority; the in-memory branch below runs only when no FileDrop
            // data is offered.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
            {

                string[] filepaths = (string[])e.Data.GetData(DataFormats.FileDrop);

                execDragDrop(filepaths);
                return;
            }

            // This handles situations when a user drag and drop xml text directly into the console
            if (e.Data.GetDataPresent("FileGroupDescriptor", false) && e.Data.GetDataPresent("FileContents"))
            {
                // this produces a file in memory, we need to convert it to a file on disk
                string filename = null;
                // The descriptor stream is read in a single Read call into a buffer sized to the
                // stream length.
                Stream fileGroupDescriptorStream = (Stream)e.Data.GetData("FileGroupDescriptor", true);
                byte[] fileGroupDescriptorBuffer = new byte[fileGroupDescriptorStream.Length];
                // If nothing is read, filename stays null and the drop is ignored.
                if (fileGroupDescriptorStream.Read(fileGroupDescriptorBuffer, 0, fileGroupDescriptorBuffer.Length) > 0)
                {
                    filename = getFileName(fileGroupDescriptorBuffer);
                }

                // Only names ending in ".xml", in any case, are written out; anything else is
                // ignored.
                if (filename != null && filename.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                {
                    // create the filename (filename is random anyway)
                    filename = $"{Path.GetTempPath()}{filename}";

                    // get data
                    Stream fileContentsStream = (Stream)e.Data.GetData("FileContents", true);
                    byte[] fileContentsBuffer = new byte[fileContentsStream.Length];
                    // Empty contents write nothing. File.WriteAllBytes replaces any temp file that
                    // already has the same name.
                    if (fileContentsStream.Read(fileContentsBuffer, 0, fileContentsBuffer.Length) > 0)
                    {
                        // write it to the temp dir
                        File.WriteAllBytes(filename, fileContentsBuffer);
                        execDragDrop(new[] { filename });
                    }
                }
            }
        }

        #endregion

        #region Actions
        /// <summary>
        /// The dropped descriptor holds the item count and the first file's flags, class id, sizes,
        /// attributes and times (76 bytes in all) before its name, which ends at the first 0 byte
        /// </summary>
        private string getFileName(byte[] bytes)
        {
            bytes = bytes.Skip(76).TakeWhile(b => b != 0).ToArray();
            // Two passes: the first counts kept bytes so the char array is exactly sized, the
            // second copies them in order.
            int length = 0;
            foreach (byte t in bytes)
            {
                if (t >= 32)
                    length++;
            }
            char[] actualData = new char[length];
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] >= 32)
                {
                    // Length minus remaining count gives the next free slot, filling left to
                    // right. For example, bytes {0, 'a', 1, 'b'} give "ab".
                    actualData[actualData.Length - length] = (char)bytes[i];
                    length--;
                }
            }

            return new string(actualData);
        }
        #endregion

        #region Properties

        /// <summary>
        /// User/Server Configured position
        /// </summary>
        public int Position
        {
            get { return _settings.Position; }
            set
            {
                // Setting the configured position also resets the client-side position;
                // VisiblePosition alone is never written to settings.
                _settings.Position = value;
                _visiblePosition = value;
            }
        }


        /// <summary>
        /// Client side position
        /// </summary>
        public int VisiblePosition
        {
            get { return _visiblePosition; }
            set => _visiblePosition = value;
        }

        /// <summary>
        /// If the tab should persist between client restarts
        /// </summary>
        public bool IsPersistant { get; private set; }

        public bool IsVisible
        {
            set
            {
                _settings.IsVisible = value;
                // Raised on every assignment, even when the value does not change.
                VisibilityChanged(this);
            }
            get => _settings.IsVisible;
        }

        #endregion

        #region Visibility

        /// <summary>
        /// Toggle visibility
        /// </summary>
        internal void ToggleVisibility()
        {
            IsVisible = !IsVisible;
        }

        /// <summary>
        /// Event callback for toggling visibility
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Not used</param>
        public void EventHandler_ToggleVisibility(object sender, EventArgs e)
        {
            ToggleVisibility();
        }

        #endregion

        #region Settings

        public virtual void ReloadSettings()
        {
            // Replaces the settings object, discards any client-side position and raises
            // VisibilityChanged.
            _settings = Preferences.Default.InterfaceSettings.GetTabSetting(Name);
            _visiblePosition = _settings.Position;
            IsVisible = _settings.IsVisible;
        }



        #endregion

        #region Comparison Functions

        /// <summary>
        /// Compare objects, may be duplicated in nested/derived tabs
        /// </summary>
        internal class Comparer : IComparer
        {
            public int Compare(object x, object y)
            {
                BaseDiagnosticsTab xb = x as BaseDiagnosticsTab;
                BaseDiagnosticsTab yb = y as BaseDiagnosticsTab;
                if (xb != null && yb != null)
                {
                    // Orders by configured position. If either argument is not a tab, the pair
                    // compares as equal.
                    return xb.Position - yb.Position;
                }

                return 0;
            }
        }

        /// <summary>
        /// If a tab is visible return true, else false.
        /// This is supposed to be used in List.FindAll
        /// </summary>
        /// <param name="tab">Tab</param>
        /// <returns>True if visible</returns>
        public static bool TabIsVisible(BaseDiagnosticsTab tab)
        {
            return tab.IsVisible;
        }

        /// <summary>
        /// If a tab is not visible return true, else false.
        /// This is supposed to be used in List.FindAll
        /// </summary>
        /// <param name="tab">Tab</param>
        /// <returns>True if not visible</returns>
        public static bool TabIsNotVisible(BaseDiagnosticsTab tab)
        {
            return !tab.IsVisible;
        }

        /// <summary>
        /// Compares tab based on user's visible posistion
        /// </summary>
        /// <param name="tx">tab 1</param>
        /// <param name="ty">tab 2</param>
        /// <returns>difference in user's visible positions</returns>
        public static int CompareTabVisiblePosition(BaseDiagnosticsTab tx, BaseDiagnosticsTab ty)
        {
            return tx.VisiblePosition - ty.VisiblePosition;
        }

        /// <summary>
        /// Compares tab tx to the tab ty based on tab name
        /// </summary>
        /// <param name="tx">First tab</param>
        /// <param name="ty">Second tab</param>
        /// <returns></returns>
        public static int CompareTabName(BaseDiagnosticsTab tx, BaseDiagnosticsTab ty)
        {
            // string.CompareTo compares using the current culture.
            return tx.Name.CompareTo(ty.Name);
        }

        #endregion

        #region Diagnostic Data Handling

        /// <summary>
        /// Cross thread friendly handler.
        /// </summary>
        /// <param name="diagInfo"></param>
        public abstract void HandleMessage(Dictionary<string, object> diagInfo);

        /// <summary>
        /// Clear the data from any underlying datasources
        /// </summary>
        public abstract void Clear();

        #endregion Diagnostic Data Handling

        #region Windows Form Drag and Drop Event handling
        protected abstract void ctrl_DragEnter(object sender, DragEventArgs e);

        protected abstract void ctrl_DragDrop(object sender, DragEventArgs e);

        #endregion Windows Form Drag and Drop Event handling

        public abstract void updateStatusBar(StatusBarPanel RowCount, StatusBarPanel FilteredCount);
    }
}
