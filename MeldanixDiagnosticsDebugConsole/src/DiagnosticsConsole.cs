/*
 * Runs the diagnostics console window. A RemoteDiagnosticsMessageReceiver calls back into
 * dc_MessageRecieved, dc_Connect and dc_Disconnect, and each payload flows through
 * DeserializeEvents, GetMessageFields, the MessageFilter and AddLogEventRow. AddLogEventRow feeds
 * the All tab plus a per-profile tab that is created on the UI thread the first time its profile
 * appears. The receiver field, the profile-to-tab map, the static sequence counter and the
 * timestamp index are shared by these paths. _expectedDisconnect is raised around deliberate stops
 * so dc_Disconnect does not report them. Menu handlers save, export, search, clear and scroll the
 * selected tab, and dropped or opened files appear in separate UltraLogViewer windows.
 */
using Meldanix.Diagnostics.DebugConsole.Controls;
using Meldanix.Diagnostics.DebugConsole.Receivers;
using Meldanix.Diagnostics.DebugConsole.Serialization;
using Meldanix.Diagnostics.DebugConsole.Utility;
using Meldanix.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace Meldanix.Diagnostics.DebugConsole
{
    /// <summary>
    /// Main form of the console; it holds at most one receiver at a time and rebuilds its profile
    /// tabs from the messages that receiver delivers.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DiagnosticsConsole : Form
    {
        /// <summary>
        /// Current receiver, or null when no connection has been started or the last one was
        /// closed; most connection handlers branch on this null check, and CloseDiagnosticsClient
        /// clears it before stopping the old instance.
        /// </summary>
        private RemoteDiagnosticsMessageReceiver _receiver;
        /// <summary>
        /// Process-wide counter behind each message's UNIQUE_ID; GetMessageFields bumps it with
        /// Interlocked.Increment, so the first message gets 1 and ids stay distinct across all
        /// console instances.
        /// </summary>
        static int SEQUENCE_NUMBER = 0;

        private Preferences _preferences = Preferences.Default;

        /// <summary>
        /// Maps a tab's Tag text to the file it was last saved to; SaveAs fills it after a
        /// successful write and Save reuses the entry to overwrite without asking, while
        /// InitiateDiagnosticsClient seeds "all" with an empty path.
        /// </summary>
        private readonly Dictionary<string, string> _lastLocationWhereTabWasSaved = new Dictionary<string, string>();

        /// <summary>
        /// Owns the list of tab pages shown in tabControl; created in Initialize, so it is null
        /// until the constructor finishes.
        /// </summary>
        private DiagnosticsTabManager _tabManager;

        /// <summary>
        /// Built from the constructor's FilterProperties; messages for which IsMessageFiltered
        /// returns true are discarded before any tab sees them.
        /// </summary>
        private readonly MessageFilter _filter;

        /// <summary>
        /// Profile token to its tab, compared case-insensitively so "Orders" and "orders" share one
        /// tab; the same instance is handed to the All tab, and it is emptied on connect and on
        /// Stop.
        /// </summary>
        private readonly Dictionary<string, BaseDiagnosticsTab> _tokenToTab =
            new Dictionary<string, BaseDiagnosticsTab>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Static, shared by every console: GetMessageFields adds timestamp and unique-id pairs,
        /// and GetIndexForTimestamp asks it for a sequence number for tabs that sort by time.
        /// </summary>
        private static IndexedList _timeStampIndex = new IndexedList();
        /// <summary>
        /// URL the receiver is built from; set by InitiateDiagnosticsClient and
        /// mnuChangeServer_Click after GetAddress accepts it, and shown in the window title.
        /// </summary>
        private string _serverUrl;

        /// <summary>
        ///     Indicates the the disconnect was expected, and the client shouldn't
        ///     alert the user of the disconnect.
        /// </summary>
        protected bool _expectedDisconnect;

        /// <summary>
        ///     Contains the string that is searched for
        /// </summary>
        private string _searchString;

        /// <summary>
        ///     determines whether a higlight text search occurs
        /// </summary>
        private bool _search;

        /// <summary>
        ///     determines if a search string is to be searched as a whole word
        /// </summary>
        private bool _wholeWord;

        /// <summary>
        ///     determines if higlight text should match case of the search string
        /// </summary>
        private bool _matchCase;

        /// <summary>
        ///     determines if the search per row should be done in reverse order
        /// </summary>
        private bool _reverse;

        /// <summary>
        /// Auto-scroll switch from the toolbar button; only the selected tab ever gets this value,
        /// every other tab is kept at false.
        /// </summary>
        private bool _scrolling;

        /// <summary>
        /// Fixed prefix of the window title built by GenerateWindowTitle.
        /// </summary>
        private static readonly string DiagnosticsConsoleWindowName = "Diagnostics Console";

        /// <summary>
        /// Tab that receives every unfiltered message before it is routed to its profile tab.
        /// </summary>
        private UltraAllTab _ultraAllTab;
        private IContainer components;
        private OpenFileDialog dlgOpen;
        private StatusBarPanel sbInfo;
        private StatusBar sbDebug;
        private StatusBarPanel sbCLIENT;
        private StatusBarPanel sbServer;
        private StatusBarPanel sbRowCount;
        private StatusBarPanel sbFilteredCount;
        private ErrorProvider errorProvider1;
        private ImageList imglstToolBar;
        private GroupBox grpLog;
        private ToolStrip toolStrip1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripMenuItem saveAllTabsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem copySelectedElementsToolStripMenuItem;
        private ToolStripMenuItem copyAllElementsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem clearTabToolStripMenuItem;
        private ToolStripMenuItem clearAllTabsToolStripMenuItem;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem searchToolStripMenuItem;
        private ToolStripMenuItem findToolStripMenuItem;
        private ToolStripMenuItem findNextToolStripMenuItem;
        private ToolStripMenuItem findPreviousToolStripMenuItem;
        private ToolStripButton btnClearTab;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem machineToolStripMenuItem;
        private ToolStripMenuItem connectToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem serverToolStripMenuItem;
        private ToolStripMenuItem connectToolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem changeServerAndConnectToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem contentsToolStripMenuItem;
        private ToolStripButton btnClearAll;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripButton btnDetailView;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripMenuItem detailViewToolStripMenuItem;
        private ToolStripButton btnScrolling;
        private ToolStripMenuItem autoScrollToolStripMenuItem;
        /// <summary>
        /// Its drop-down is rebuilt from scratch on each opening by Menu_Tab_DropDownOpening.
        /// </summary>
        private ToolStripMenuItem Menu_Tab;
        /// <summary>
        /// Starts hidden; AddLogEventRow shows it when the first profile tab is created.
        /// </summary>
        private TabControl tabControl;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripMenuItem savePreferencesToolStripMenuItem;
        private ToolStripButton btnSavePreferences;
        private ToolStripMenuItem viewApplicationServerSessionsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripMenuItem revertToDefaultPreferencesToolStripMenuItem;
        private ToolStripMenuItem exportToXLSToolStripMenuItem;
        private ToolStripMenuItem stopToolStripMenuItem;
        private ToolStripMenuItem listenToolStripMenuItem;
        private ToolStripMenuItem stopListeningToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem userPreferencesToolStripMenuItem;
        private ToolStripMenuItem exportAllToXLSToolStripMenuItem;
        private ToolStripMenuItem reloadUserPreferncesToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        /// <summary>
        /// Placeholder text shown where the tabs will appear; hidden once the first profile tab
        /// exists.
        /// </summary>
        private Label labelMessagesInfo;

        #region Constructors/Destructors

        /// <summary>
        ///     Constructor for the main GUI
        /// </summary>
        /// <param name="filterProperties">
        ///     The properties used to filter incoming messages.
        /// </param>
        public DiagnosticsConsole(FilterProperties filterProperties)
        {
            // _filter is readonly, so it can only be assigned here, before Initialize builds the
            // controls.
            _filter = new MessageFilter(filterProperties);
            Initialize();
        }

        #endregion Constructors/Destructors

        #region Methods

        /// <summary>
        ///     Initialize Components.
        /// </summary>
        private void Initialize()
        {
            // Names the thread that builds the form so it is recognisable as "gui" in debuggers
            // and thread dumps.
            Thread.CurrentThread.Name = "gui";

            // Creates every control; the statements below need tabControl and the menu items to
            // exist.
            InitializeComponent();

            //All tabs are added as pages to this tab control.
            tabControl.TabPages.Clear();
            // The manager takes over the now empty tab control, so the All tab added next becomes
            // its first page.
            _tabManager = new DiagnosticsTabManager(tabControl);
            // The All tab shares the profile-to-tab map, can enable the detail-view commands
            // through the callback, and orders rows with the shared timestamp index.
            _ultraAllTab = new UltraAllTab(
                _tokenToTab,
                enableDetailViewOption,
                GetIndexForTimestamp);
            _tabManager.AddDiagnosticsTab(_ultraAllTab);
            // A classic ContextMenu whose items are rebuilt by ContextMenu_Popup each time it
            // opens, so it always reflects the current tab list.
            tabControl.ContextMenu = new ContextMenu();
            tabControl.ContextMenu.Popup += new EventHandler(ContextMenu_Popup);

            // these menu items must always be enabled, even if no receiver exists
            changeServerAndConnectToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// Rebuilds the tab context menu on each opening: visible tabs in their display order, a
        /// separator, hidden tabs sorted by name, another separator, then Show All and Hide All.
        /// The menu is passed to UtilityMethods.RemoveSeparators after every item has been added.
        /// </summary>
        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            ContextMenu menu = sender as ContextMenu;
            if (menu != null) {
                ///Set up the Tab Context Menu. This will be where you can enable/disable tab viewing.
                menu.MenuItems.Clear();
                // A separate list is taken so the two FindAll passes below work on a fixed
                // snapshot of the manager's tabs.
                List<BaseDiagnosticsTab> tabs =
                    new List<BaseDiagnosticsTab>(this._tabManager.TabList);

                List<BaseDiagnosticsTab> sortedTabs =
                    tabs.FindAll(BaseDiagnosticsTab.TabIsVisible);
                sortedTabs.Sort(BaseDiagnosticsTab.CompareTabVisiblePosition);

                foreach (BaseDiagnosticsTab mlt in sortedTabs)
                {
                    MenuItem item = new MenuItem(mlt.Name);
                    item.Tag = mlt;
                    item.Checked = mlt.IsVisible;
                    // Each entry is wired straight to its own tab's toggle handler, so clicking it
                    // flips that tab's visibility.
                    item.Click += new EventHandler(mlt.EventHandler_ToggleVisibility);
                    menu.MenuItems.Add(item);
                }

                menu.MenuItems.Add("-");

                sortedTabs = tabs.FindAll(BaseDiagnosticsTab.TabIsNotVisible);
                sortedTabs.Sort(BaseDiagnosticsTab.CompareTabName);

                foreach (BaseDiagnosticsTab mlt in sortedTabs)
                {
                    MenuItem item = new MenuItem(mlt.Name);
                    item.Tag = mlt;
                    item.Checked = mlt.IsVisible;
                    item.Click += new EventHandler(mlt.EventHandler_ToggleVisibility);
                    menu.MenuItems.Add(item);
                }

                menu.MenuItems.Add("-");

                MenuItem showAll = new MenuItem();
                showAll.Text = "Show All Tabs";
                // The manager travels in Tag, and the handler reads it back from the clicked item
                // instead of capturing a field.
                showAll.Tag = _tabManager;
                showAll.Click += delegate (object s1, EventArgs e1)
                {
                    foreach (BaseDiagnosticsTab tab in ((s1 as MenuItem).Tag as DiagnosticsTabManager).TabList)
                    {
                        tab.IsVisible = true;
                    }
                };
                menu.MenuItems.Add(showAll);

                MenuItem hideAll = new MenuItem();
                hideAll.Text = "Hide All Tabs";
                hideAll.Tag = _tabManager;
                hideAll.Click += delegate (object s1, EventArgs e1)
                {
                    foreach (BaseDiagnosticsTab tab in ((s1 as MenuItem).Tag as DiagnosticsTabManager).TabList)
                    {
                        tab.IsVisible = false;
                    }
                };
                menu.MenuItems.Add(hideAll);
                UtilityMethods.RemoveSeparators(menu);
            }
        }

        /// <summary>
        ///     Saves the selected tab
        /// </summary>
        private void Save()
        {
            // Declared outside the try so the failure message can name the file; it is still null
            // if the failure happens before a remembered path is read.
            string filename = null;

            try
            {
                // Status text is restored by the finally block on every exit, including the early
                // returns below.
                sbInfo.Text = " " + Strings.GetString("STR_SAVINGFILE");

                // makes sure the tab is an active data tab
                // under the All tab, the only item that needs to be saved
                // is the last location of the saved file
                // This allows Save to save all to that location
                if ((tabControl.SelectedTab as UltraMessageLogTab) != null)
                {
                    // The Tag text is the same key SaveAs uses to record the path, so a tab saved
                    // once can be saved again silently.
                    string tag = tabControl.SelectedTab.Tag.ToString();
                    if (_lastLocationWhereTabWasSaved.ContainsKey(tag))
                    {
                        filename = _lastLocationWhereTabWasSaved[tag];
                        if (!string.IsNullOrEmpty(filename))
                        {
                            if (filename.EndsWith(".txt") || filename.EndsWith(".log"))
                            {
                                using (StreamWriter sw =
                                    new StreamWriter(filename, false))
                                {
                                }

                                return;
                            }
                            else if (filename.EndsWith(".xml"))
                            {
                                // An .xml target is rewritten in full with the tab's current rows,
                                // replacing the earlier content.
                                using (XmlWriter xmlWriter =
                                    CreateXmlWriter(filename))
                                {
                                    DefaultSerialization.TabToXml(
                                        tabControl.SelectedTab as
                                            BaseDiagnosticsTab, xmlWriter);
                                }

                                return;
                            }
                            else if (filename.EndsWith(".csv"))
                            {
                                using (StreamWriter sw =
                                    new StreamWriter(filename, false))
                                {
                                }

                                return;
                            }
                        }
                    }

                    // Reached when there is no remembered path, the path is empty, or its
                    // extension is none of the four above, so the user is asked for a file.
                    SaveAs(); //located from the Right MouseClick
                }
            }
            catch (System.IO.IOException)
            {
                // IOException offers Retry or Cancel; Retry calls Save again from the start, so a
                // file that stays locked can prompt repeatedly until the user cancels.
                DialogResult errorChoice = MessageBox.Show(this,
                    string.Format(Strings.GetString("STR_SAVEFAILED"), filename),
                    Strings.GetString("STR_SAVEFAILEDTITLE"),
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Stop,
                    MessageBoxDefaultButton.Button1);

                if (errorChoice == DialogResult.Cancel)
                {
                    //do nothing
                }
                else if (errorChoice == DialogResult.Retry)
                {
                    Save();
                }
            }
            finally
            {
                sbInfo.Text = " " + Strings.GetString("STR_READY");
            }
        }

        /// <summary>
        ///     Saves the selected tab as
        /// </summary>
        private void SaveAs()
        {
            string filename = null;

            try
            {
                sbInfo.Text = " " + Strings.GetString("STR_SAVINGFILE");

                // makes sure the tab is a active data tab
                // after the all tab the data will be outputed
                // to various formats
                if (tabControl.SelectedTab as UltraMessageLogTab != null)
                {
                    // The proposed name is the tab's FriendlyName with path characters removed, so
                    // a name like "a/b" cannot point the dialog into another folder.
                    SaveFileDialog saveDialog =
                        CreateSaveFileDialogForXml(((UltraMessageLogTab) tabControl.SelectedTab).FriendlyName);

                    if (saveDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        filename = saveDialog.FileName;
                        if (!string.IsNullOrEmpty(filename))
                        {
                            // XmlWriter.Create creates or overwrites the chosen file, and the
                            // using block closes it before the path is recorded.
                            using (XmlWriter xmlWriter = CreateXmlWriter(filename))
                            {
                                DefaultSerialization.TabToXml(
                                    tabControl.SelectedTab as
                                        BaseDiagnosticsTab, xmlWriter);
                            }

                            string tag = tabControl.SelectedTab.Tag.ToString();
                            // Recorded only after the write returns; if it throws, the old
                            // remembered path, if any, is kept.
                            _lastLocationWhereTabWasSaved[tag] = filename;
                        }
                    }
                }
            }
            catch (System.IO.IOException)
            {
                // Same Retry/Cancel handling as Save; Retry shows the file dialog again.
                DialogResult errorChoice = MessageBox.Show(this,
                    string.Format(Strings.GetString("STR_SAVEFAILED"), filename),
                    Strings.GetString("STR_SAVEFAILEDTITLE"),
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Stop,
                    MessageBoxDefaultButton.Button1);

                if (errorChoice == DialogResult.Cancel)
                {
                    //do nothing
                }
                else if (errorChoice == DialogResult.Retry)
                {
                    SaveAs();
                }
            }
            finally
            {
                sbInfo.Text = " " + Strings.GetString("STR_READY");
            }
        }

        /// <summary>
        ///     Save all tabs to a single file.
        /// </summary>
        private void SaveAll()
        {
            try
            {
                sbInfo.Text = " " + Strings.GetString("STR_SAVINGFILE");

                // The default name is a time-stamped snapshot name built by
                // CreateSaveFileDialogForAllXml.
                SaveFileDialog saveDialog = CreateSaveFileDialogForAllXml();
                // A dialog closed with OK but an empty name writes nothing.
                if (saveDialog.ShowDialog(this) == DialogResult.OK && saveDialog.FileName.Length > 0)
                {
                    using (XmlWriter xmlWriter = CreateXmlWriter(saveDialog.FileName))
                    {
                        // Tab settings are refreshed before the tab list is copied and serialized
                        // into one XML document.
                        _tabManager.RefreshSettings();
                        DefaultSerialization.TabsToXml(
                            new List<BaseDiagnosticsTab>(this._tabManager.TabList),
                            xmlWriter);
                    }
                }
            }
            finally
            {
                sbInfo.Text = " " + Strings.GetString("STR_READY");
            }
        }

        /// <summary>
        ///     Clear selected tab.
        /// </summary>
        private void ClearTab()
        {
            // Clears only the selected page, and only when it is a BaseDiagnosticsTab.
            if (tabControl.SelectedTab as BaseDiagnosticsTab != null)
            {
                (tabControl.SelectedTab as BaseDiagnosticsTab).Clear();
            }
        }

        /// <summary>
        ///     Base search function.
        /// </summary>
        private void Find()
        {
            // Search works only on an UltraMessageLogTab; on other pages Find does nothing.
            UltraMessageLogTab uTab = tabControl.SelectedTab as UltraMessageLogTab;
            if (uTab != null)
            {
                using (FindBox findBox = new FindBox())
                {
                    // The dialog's return value is not inspected; its fields are copied below
                    // however it was closed.
                    findBox.ShowDialog(this);

                    // Stored in the form's properties so FindNext and FindPrev repeat the same
                    // search without reopening the dialog.
                    SearchString = findBox.SearchString;
                    DoSearch = findBox.DoSearch;
                    SearchWholeWord = findBox.SearchWholeWord;
                    MatchCase = findBox.MatchCase;
                    Reverse = findBox.Reverse;
                }

                int searchResult = uTab.Find(
                    SearchString,
                    DoSearch,
                    SearchWholeWord,
                    MatchCase,
                    Reverse);
                // Positive result enables Next and Previous; 0 just disables them, and -1 disables
                // them and reports that the text was not found. Any other negative value disables
                // them silently.
                if (searchResult > 0)
                {
                    findNextToolStripMenuItem.Enabled = true;
                    findPreviousToolStripMenuItem.Enabled = true;
                }
                else
                {
                    findNextToolStripMenuItem.Enabled = false;
                    findPreviousToolStripMenuItem.Enabled = false;

                    if (searchResult == -1)
                    {
                        MessageBox.Show(
                            string.Format(Strings.GetString("STR_STRINGNOTFOUND"), SearchString),
                            Strings.GetString("STR_STRINGNOTFOUNDTITLE"),
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
        }

        /// <summary>
        ///     find next function.
        /// </summary>
        private void FindNext()
        {
            // Reuses the criteria stored by the last Find; before any Find they are null and
            // false.
            UltraMessageLogTab uTab = tabControl.SelectedTab as UltraMessageLogTab;
            if (uTab != null)
            {
                int searchResult = uTab.FindNext(
                    SearchString,
                    DoSearch,
                    SearchWholeWord,
                    MatchCase,
                    Reverse);

                // Unlike Find, any negative result here shows the not-found message.
                if (searchResult < 0)
                {
                    MessageBox.Show(
                        string.Format(Strings.GetString("STR_STRINGNOTFOUND"), SearchString),
                        Strings.GetString("STR_STRINGNOTFOUNDTITLE"),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        ///     find previous function.
        /// </summary>
        private void FindPrev()
        {
            // Mirror of FindNext that searches backwards with the same stored criteria.
            if (tabControl.SelectedTab as UltraMessageLogTab != null)
            {
                int searchResult = (tabControl.SelectedTab as UltraMessageLogTab).FindPrev(
                    SearchString,
                    DoSearch,
                    SearchWholeWord,
                    MatchCase,
                    Reverse);
                if (searchResult < 0)
                {
                    MessageBox.Show(
                        string.Format(Strings.GetString("STR_STRINGNOTFOUND"), SearchString),
                        Strings.GetString("STR_STRINGNOTFOUNDTITLE"),
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Returns the paths for a drop. A plain file drop yields the dropped paths as given. A
        /// virtual file offered as FileGroupDescriptor plus FileContents is first written into the
        /// temp folder. With neither format the result holds a single null entry.
        /// </summary>
        internal static IList<string> GetAllFilePathsFromDragDrop(DragEventArgs e)
        {
            string[] filePaths = new string[1];
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
            {
                filePaths = (string[]) e.Data.GetData(DataFormats.FileDrop, false);
            }
            else if (e.Data.GetDataPresent("FileGroupDescriptor", false)
              && e.Data.GetDataPresent("FileContents", false))
            {
                //Saving data to a temporary file
                String fileName = System.IO.Path.GetTempPath();

                //get file name from the stream
                Stream fileGroupDescriptor = (Stream) e.Data.GetData("FileGroupDescriptor", true);
                //create a buffer and read the file name
                byte[] fileBytes = new byte[fileGroupDescriptor.Length];
                //read the file name
                if (fileGroupDescriptor.Read(fileBytes, 0, fileBytes.Length) > 0)
                {   //convert byte[] to string and cleanit up, keeping only the file name part
                    // Path.GetFileName keeps only the last segment, so the copy always lands
                    // directly in the temp folder.
                    fileName += Path.GetFileName(getFileName(fileBytes));
                }

                // FileContents is read as a MemoryStream and copied whole; FileMode.Create
                // overwrites an earlier temp file of the same name.
                using (MemoryStream ms = (MemoryStream) e.Data.GetData("FileContents", false))
                using (FileStream fs = new FileStream(fileName, FileMode.Create,
                    FileAccess.Write))
                {
                    ms.WriteTo(fs);
                }

                // Only one path is produced, because getFileName reads just the first entry of the
                // descriptor.
                filePaths[0] = fileName;
            }

            return filePaths;
        }

        /// <summary>
        ///     Strip charachters that would prevent saving the filename. Used
        ///     when pulling a tabName from outside sources.
        /// </summary>
        /// <param name="name">The name to strip</param>
        /// <returns>A name cleaned of Path Characters.</returns>
        private string stripPathCharacters(string name)
        {
            // Removes characters that would break a file name: invalid path characters and the
            // directory, alternate directory, path-list and volume separators. On Windows,
            // "Orders/Q1;v2:b" becomes "OrdersQ1v2b".
            StringBuilder sb = new StringBuilder();

            foreach (char c in name)
            {
                bool keepChar = true;
                // Linear scan of the invalid-character array for each input character; names are
                // short, so the nested loop stays cheap.
                foreach (char comparator in Path.GetInvalidPathChars())
                {
                    if (c == comparator)
                    {
                        keepChar = false;
                        break;
                    }
                }

                if (keepChar)
                {
                    keepChar = !(c == Path.AltDirectorySeparatorChar ||
                                 c == Path.DirectorySeparatorChar ||
                                 c == Path.PathSeparator ||
                                 c == Path.VolumeSeparatorChar);
                }

                if (keepChar)
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Passed to every tab as a callback so a tab can switch both detail-view commands
        /// together; tab changes turn them off again.
        /// </summary>
        private void enableDetailViewOption(bool enable)
        {
            btnDetailView.Enabled = enable;
            detailViewToolStripMenuItem.Enabled = enable;
        }

        /// <summary>
        /// Handed to every tab; it delegates to the static index that GetMessageFields fills.
        /// </summary>
        internal static long GetIndexForTimestamp(DateTimeOffset timestamp, int uniqueId)
        {
            return _timeStampIndex.SequenceNumber(timestamp, uniqueId);
        }

        /// <summary>
        /// Reads the first file's name, which follows the item count and the file's flags, class
        /// id, sizes, attributes and times (76 bytes in all) and ends at the first 0 byte. Only
        /// bytes of value 32 or more are kept, each mapped straight to a char.
        /// </summary>
        private static String getFileName(byte[] bytes)
        {
            // Skips the fixed header and stops at the first 0 byte; if no 0 byte follows,
            // everything after the header is used.
            bytes = bytes.Skip(76).TakeWhile(b => b != 0).ToArray();
            // First pass counts the bytes that will be kept so the char array is sized exactly.
            int real = 0;
            foreach (byte b in bytes)
            {
                if (b >= 32) real++;
            }

            char[] chars = new char[real];

            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] >= 32)
                {
                    // real counts down as chars are written, so chars.Length - real walks 0, 1, 2
                    // in order: for the bytes 'A', 9, 'B', real starts at 2, 'A' goes to index 0,
                    // 9 is skipped, 'B' goes to index 1.
                    chars[chars.Length - real] = (char) bytes[i];
                    real--;
                }
            }

            return new string(chars);
        }

        /// <summary>
        ///     Processes the specified server URL.
        /// </summary>
        /// <param name="serverUrl">The server URL.</param>
        /// <returns>Returns true if the dialog box should be closed.</returns>
        internal bool InitiateDiagnosticsClient(string serverUrl, bool disableConnectionOptions)
        {
            // Stays false unless the receiver is created and the tab state reset; a cancelled
            // address dialog or any exception returns false.
            bool closeDialog = false;

            try
            {
                // The old receiver is disposed before the address is checked, so even a cancelled
                // dialog leaves the console without one.
                if (_receiver != null)
                {
                    _receiver.Dispose();
                    _receiver = null;
                }

                //Set server URL
                _serverUrl = serverUrl;

                // check if URL is valid and not empty, prompt for new server URL if not
                if (GetAddress(ref _serverUrl) != DialogResult.OK)
                {
                    // A cancelled address dialog leaves no receiver, so Connect makes a new one.
                    return false;
                }


                // The three callbacks are how the receiver reports messages, disconnects and
                // connects back to this form.
                _receiver = new RemoteDiagnosticsMessageReceiver(_serverUrl, dc_MessageRecieved, dc_Disconnect, dc_Connect);
                // Recording to PREFS: ServerURL
                Preferences.Default.ServerUrl = _serverUrl;
                // The accepted URL is persisted before connecting, so it becomes the default next
                // time even if the connection fails.
                Preferences.Default.Save();
                // Start is not awaited; the call returns at once, and failures inside the returned
                // task do not reach the catch below.
                _receiver.Start().ConfigureAwait(false);

                // if we successfully establish a connection to the server change the UI
                // menu items to reflect the connected state
                connectToolStripMenuItem1.Text = Strings.GetString("STR_MENUDISCONNECT");
                changeServerAndConnectToolStripMenuItem.Enabled = true;
                // disableConnectionOptions hides the whole Machine menu, removing the connect and
                // change-server commands.
                machineToolStripMenuItem.Visible = !disableConnectionOptions;
                if (!_lastLocationWhereTabWasSaved.ContainsKey("all"))
                {
                    _lastLocationWhereTabWasSaved.Add("all", "");
                }

                // New connections start with an empty profile map, so profile tabs are created
                // again as their messages arrive.
                _tokenToTab.Clear();
                _tabManager.SortTabs();
                closeDialog = true;
            }
            catch (Exception er)
            {
                // if we have failed to establish a connection, reset the menu items
                // to reflect the state
                if (er is SecurityException)
                {
                    MessageBox.Show(
                        this,
                        er.Message,
                        Strings.GetString("STR_ACCESSRIGHTSERROR"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }

                // The menu is put back to its disconnected state for any failure.
                connectToolStripMenuItem1.Text = Strings.GetString("STR_MENUCONNECT");
                changeServerAndConnectToolStripMenuItem.Enabled = true;

                // write error to event log
                System.Diagnostics.EventLog.WriteEntry(
                    "Application",
                    er.ToString());
            }

            // Update status bar
            SetStatusBar();

            return closeDialog;
        }

        /// <summary>
        ///     Builds the window title from the server URL.
        /// </summary>
        private static string GenerateWindowTitle(string serverUrl)
        {
            // Builds the caption as the window name followed by the URL in parentheses; a null URL
            // gives "Diagnostics Console ()".
            return string.Format("{0} ({1})", DiagnosticsConsoleWindowName, serverUrl);
        }

        /// <summary>
        ///     Close off the connection.
        /// </summary>
        private void CloseDiagnosticsClient()
        {
            if (this._receiver != null)
            {
                // The field is cleared at once, so a receiver started next is not the one stopped.
                RemoteDiagnosticsMessageReceiver receiver = this._receiver;
                _receiver = null;
                // The stop runs on a pool thread so closing or switching servers does not block
                // the UI, then the status bar is refreshed through Invoke.
                Task.Run(
                    delegate()
                    {
                        receiver.Stop().Wait();
                        SetStatusBarFromWorker();
                    });
            }
        }

        /// <summary>
        ///     Process drag/drop from outside sources. Mainly from IE.
        /// </summary>
        internal static void ProcessDragEnter(object sender, DragEventArgs e)
        {
            // Accepts a plain file drop or any drop carrying FileContents as a copy; everything
            // else is refused.
            string[] formats = e.Data.GetFormats();

            //only allow copies of files
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false)
                || e.Data.GetDataPresent("FileContents", false))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        #endregion Methods

        #region Properties

        /// <summary>
        ///     search string property
        /// </summary>
        public string SearchString { get { return _searchString; } set { _searchString = value; } }

        /// <summary>
        ///     flag that determines if a higlight text search is to occur
        /// </summary>
        public bool DoSearch { get { return _search; } set { _search = value; } }

        /// <summary>
        /// Set by Find from the dialog and reused by FindNext and FindPrev; the two properties
        /// below work the same way.
        /// </summary>
        public bool SearchWholeWord { get { return _wholeWord; } set { _wholeWord = value; } }

        public bool MatchCase { get { return _matchCase; } set { _matchCase = value; } }

        public bool Reverse { get { return _reverse; } set { _reverse = value; } }

        #endregion Properties

        /// <summary>
        ///     Handle diagnostic Event
        /// </summary>
        /// <param name="e">The message that was just received</param>
        internal void dc_MessageRecieved(MessageReceivedArgs e)
        {
            // While listening is stopped incoming messages are dropped, not buffered, so they
            // never appear later.
            if (!receiveMessages || e.Message == null)
            {
                return;
            }

            // One payload may carry several events; each is normalised, filtered and added on its
            // own.
            foreach (Dictionary<string, object> messageFields in DeserializeEvents(e.Message))
            {
                // Filtering sees the normalised fields, including the parsed inner JSON, the
                // unique id and the received time.
                Dictionary<string, object> logEvent = GetMessageFields(messageFields);

                // check if the message is filtered and discard if so
                if (!_filter.IsMessageFiltered(logEvent))
                {
                    AddLogEventRow(logEvent);
                }
            }
        }

        private void AddLogEventRow(Dictionary<string, object> messageFields)
        {
            // Every unfiltered message reaches the All tab first, whatever its profile.
            _ultraAllTab.HandleMessage(messageFields);
            BaseDiagnosticsTab messageTab = null;

            object token;
            // A missing or empty profile routes the message to the UNDEFINED tab; otherwise the
            // value is trimmed by TrimData before lookup.
            messageFields.TryGetValue(UltraMessageLogTab.PROFILE, out token);
            if (string.IsNullOrEmpty((string)token))
            {
                token = UltraMessageLogTab.UNDEFINED;
            }
            else
            {
                token = UtilityMethods.TrimData((string)token);
            }

            if (token != null
                && _tokenToTab.TryGetValue((string) token, out messageTab))
            {
                messageTab.HandleMessage(messageFields);
            }
            else
            {
                // Invoke runs the tab creation on the UI thread and waits for it, so the lookup
                // after it finds the new tab.
                this.Invoke(
                    new MethodInvoker(
                        delegate
                        {
                            // The token is used both as the tab's name and as its friendly name,
                            // which later becomes the default save file name.
                            UltraMessageLogTab ult = new UltraMessageLogTab(
                                (string) token,
                                (string) token,
                                enableDetailViewOption,
                                GetIndexForTimestamp);
                            ult.IsVisible = true;
                            // The placeholder label is hidden and the tab control shown only once
                            // the first profile tab exists, before the tab is added: Mono shows
                            // a page's grid only if the control was visible when pages were added.
                            labelMessagesInfo.Visible = false;
                            tabControl.Visible = true;
                            _tabManager.AddDiagnosticsTab(ult);
                            // Recorded in the map so later messages with this profile, in any
                            // letter case, go straight to this tab.
                            _tokenToTab.Add((string) token, ult);
                        }
                        ));

                _tokenToTab.TryGetValue((string) token, out messageTab);
                // The message that triggered creation is delivered to the new tab like any other.
                messageTab.HandleMessage(messageFields);
            }
        }

        /// <summary>
        /// Normalises one event. RENDERED_MESSAGE, or MESSAGE when it is absent, is checked for
        /// JSON. If it starts with "{" the parsed object replaces the event's fields completely;
        /// otherwise the event's own dictionary is kept. Both the id and the received time are
        /// added in place.
        /// </summary>
        internal static Dictionary<string, object> GetMessageFields(Dictionary<string, object> logEvent)
        {
            object renderedMessage;
            if (!logEvent.TryGetValue(UltraMessageLogTab.RENDERED_MESSAGE, out renderedMessage))
            {
              logEvent.TryGetValue(UltraMessageLogTab.MESSAGE, out renderedMessage);
            }

            var strMessage = renderedMessage?.ToString();
            Dictionary<string, object> fields;
            try
            {

              // Only a leading "{" triggers parsing; leading whitespace, arrays and plain text all
              // keep the original fields.
              if (strMessage?.StartsWith("{") == true)
              {
                fields = JsonConvert.DeserializeObject<Dictionary<string, object>>(strMessage);
              }
              else
              {
                fields = logEvent;
              }
            }
            catch (Exception)
            {
                // Malformed JSON keeps the original fields and fills a missing profile with
                // UNDEFINED; the non-JSON branch above leaves a missing profile for AddLogEventRow
                // to default.
                fields = logEvent;
                if (!fields.ContainsKey(UltraMessageLogTab.PROFILE))
                {
                    fields[UltraMessageLogTab.PROFILE] = UltraMessageLogTab.UNDEFINED;
                }
            }

            // Boxed as int; the index call below unboxes it with an int cast.
            fields[UltraMessageLogTab.UNIQUE_ID] = Interlocked.Increment(ref SEQUENCE_NUMBER);
            fields[UltraMessageLogTab.RECEIVED_TIME] = DateTimeOffset.Now;
            if (fields.ContainsKey(UltraMessageLogTab.TIMESTAMP))
            {
                // DateTime values become FormattedDateTimeOffset, using the DateTime's kind to
                // choose the offset.
                if (fields[UltraMessageLogTab.TIMESTAMP] is DateTime)
                {
                    fields[UltraMessageLogTab.TIMESTAMP] = new FormattedDateTimeOffset((DateTimeOffset)(DateTime)fields[UltraMessageLogTab.TIMESTAMP]);
                }

                // A FormattedDateTimeOffset is not a DateTimeOffset, so only timestamps that were
                // already DateTimeOffset values reach the index.
                if (fields[UltraMessageLogTab.TIMESTAMP] is DateTimeOffset)
                {
                    _timeStampIndex.Add(
                        (DateTimeOffset)fields[UltraMessageLogTab.TIMESTAMP],
                        (int)fields[UltraMessageLogTab.UNIQUE_ID]);
                }
            }

            return fields;
        }

        /// <summary>
        /// Turns a raw payload into event dictionaries. An object must hold an "events" array, and
        /// a leading "[" means a bare array. Anything that fails to parse becomes one fallback
        /// event.
        /// </summary>
        internal static Dictionary<string, object>[] DeserializeEvents(string messageText)
        {
            Dictionary<string, object>[] messageDictionary;
            try
            {
                using (JsonReader reader = new JsonTextReader(new StringReader(messageText)))
                {
                    // let JSON.NET parse dates into DateTimeOffsets when possible
                    reader.DateParseHandling = DateParseHandling.DateTimeOffset;
                    // if the JSON being processed represents a single event, then the JSON should
                    // be an object literal that begins with "{"
                    if (messageText[0] != '[')
                    {
                        // An object without an "events" property yields a null token and throws,
                        // falling into the catch like any other parse failure.
                        messageDictionary = JObject
                            .Load(reader)["events"]
                            .ToObject<Dictionary<string, object>[]>();
                    }
                    // if it represents an array of events (which we need to handle because of how
                    // CLEFSink posts messages) the JSON should begin with "["
                    else
                    {
                        messageDictionary = JArray.Load(reader)
                            .ToObject<Dictionary<string, object>[]>();
                    }
                }
            }
            catch
            {
                // The fallback event's rendered message is JSON holding the UNDEFINED profile and
                // the raw text. GetMessageFields then parses it, so an unparseable payload shows
                // up as one undefined-profile row carrying the whole text. An empty string fails
                // at the first-character check and takes this path too.
                messageDictionary = new[] { new Dictionary<string, object>
                {
                    {UltraMessageLogTab.RENDERED_MESSAGE, JsonConvert.SerializeObject(new Dictionary<string, object>
                    {
                        {UltraMessageLogTab.PROFILE, UltraMessageLogTab.UNDEFINED},
                        {UltraMessageLogTab.MESSAGE, messageText}
                    })}                    
                }};
            }

            return messageDictionary;
        }

        /// <summary>
        ///     Handle disconnected message from the core framework
        /// </summary>
        /// <param name="e">The disconnect event data</param>
        internal void dc_Disconnect(DisconnectEventArg e)
        {
            // Status is refreshed through Invoke first, whether or not the disconnect was
            // expected.
            SetStatusBarFromWorker();

            // CloseDiagnosticsClient clears _receiver before stopping, so disconnects raised by a
            // deliberate close find it null and show no dialog.
            if (_receiver != null)
            {
                if (_expectedDisconnect == false)
                {
                    UtilityMethods.ConnectErrorDialog();
                }
            }
        }

        /// <summary>
        ///     Handle connect message from the core framework
        /// </summary>
        /// <param name="e">The connect event data</param>
        internal void dc_Connect(EventArgs e)
        {
            // Called by the receiver on connect; the status bar is updated before any dialog
            // appears.
            SetStatusBarFromWorker();

            if (_receiver != null)
            {
                // A connect callback while the receiver still reports not connected shows the
                // reconnecting notice, but only when retries are configured.
                if (!_receiver.IsConnected)
                {
                    // Notify that we are reconnecting.
                    if (Preferences.Default.TotalRetries > 0)
                    {
                        UtilityMethods.ReconnectingDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Settings shared by every XML save: indented output, no declaration, and CloseOutput so
        /// disposing the writer also closes the file.
        /// </summary>
        private XmlWriter CreateXmlWriter(string filename)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            settings.CloseOutput = true;

            return XmlWriter.Create(filename, settings);
        }

        /// <summary>
        /// Save dialog for a single tab, defaulting to .xml and a sanitised tab name.
        /// </summary>
        private SaveFileDialog CreateSaveFileDialogForXml(string defaultFilename)
        {
            return new SaveFileDialog
            {
                Filter = Strings.GetString("STR_FILEFILTERXML"),
                FilterIndex = 0,
                RestoreDirectory = true,
                FileName = stripPathCharacters(defaultFilename),
                DefaultExt = "xml",
                AddExtension = true
            };
        }

        private SaveFileDialog CreateSaveFileDialogForAllXml()
        {
            // Default name is the localized snapshot text plus the current time as year-month-day
            // and hours.minutes.seconds, using dots because colons are not allowed in Windows file
            // names.
            return new SaveFileDialog
            {
                Filter = Strings.GetString("STR_FILEFILTERXML"),
                FilterIndex = 0,
                RestoreDirectory = true,
                FileName =
                    string.Format(
                        "{0} - {1}",
                        Strings.GetString("STR_SNAPSHOT"),
                        DateTime.Now.ToString("yyyy-MM-dd H.mm.ss")),
                DefaultExt = "xml",
                AddExtension = true
            };
        }

        /// <summary>
        /// Disposes the receiver and designer components; an exception from any of these or from
        /// the base class is caught and not rethrown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (_receiver != null)
                    {
                        _receiver.Dispose();
                    }
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                ex.GetBaseException();
            }
        }

        /// <summary>
        /// Designer code that builds the menus, toolbar, status bar, tab control and placeholder
        /// label and wires every handler used below; tabControl starts hidden with the label shown
        /// in its place.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagnosticsConsole));
            this.dlgOpen = new System.Windows.Forms.OpenFileDialog();
            this.sbInfo = new System.Windows.Forms.StatusBarPanel();
            this.sbDebug = new System.Windows.Forms.StatusBar();
            this.sbRowCount = new System.Windows.Forms.StatusBarPanel();
            this.sbFilteredCount = new System.Windows.Forms.StatusBarPanel();
            this.sbServer = new System.Windows.Forms.StatusBarPanel();
            this.sbCLIENT = new System.Windows.Forms.StatusBarPanel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAllTabsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copySelectedElementsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyAllElementsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.clearTabToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearAllTabsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.savePreferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.reloadUserPreferncesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.revertToDefaultPreferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();        
            this.exportToXLSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportAllToXLSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.autoScrollToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detailViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Menu_Tab = new System.Windows.Forms.ToolStripMenuItem();
            this.searchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findNextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findPreviousToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewApplicationServerSessionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopListeningToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.userPreferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.machineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.serverToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.changeServerAndConnectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();            
            this.stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnClearTab = new System.Windows.Forms.ToolStripButton();
            this.btnClearAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.btnScrolling = new System.Windows.Forms.ToolStripButton();
            this.btnDetailView = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.btnSavePreferences = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.grpLog = new System.Windows.Forms.GroupBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.imglstToolBar = new System.Windows.Forms.ImageList(this.components);
            this.labelMessagesInfo = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.sbInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbRowCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbFilteredCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbCLIENT)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.grpLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();

            // 
            // sbInfo
            // 
            this.sbInfo.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.sbInfo.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
            this.sbInfo.Name = "sbInfo";
            this.sbInfo.Text = " Ready";
            this.sbInfo.Width = 665;
            // 
            // sbDebug
            // 
            this.sbDebug.Location = new System.Drawing.Point(0, 694);
            this.sbDebug.Name = "sbDebug";
            this.sbDebug.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.sbInfo,
            this.sbRowCount,
            this.sbFilteredCount,
            this.sbServer,
            this.sbCLIENT});
            this.sbDebug.ShowPanels = true;
            this.sbDebug.Size = new System.Drawing.Size(1028, 22);
            this.sbDebug.SizingGrip = false;
            this.sbDebug.TabIndex = 6;
            // 
            // sbRowCount
            // 
            this.sbRowCount.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.sbRowCount.Name = "sbRowCount";
            this.sbRowCount.Text = "Rows: 0";
            this.sbRowCount.ToolTipText = "The number of rows displayed in the current table";
            this.sbRowCount.Width = 55;
            // 
            // sbFilteredCount
            // 
            this.sbFilteredCount.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.sbFilteredCount.Name = "sbFilteredCount";
            this.sbFilteredCount.Text = "Filtered: 0";
            this.sbFilteredCount.ToolTipText = "The number of rows that have been filtered out";
            this.sbFilteredCount.Width = 65;
            // 
            // sbServer
            // 
            this.sbServer.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.sbServer.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.sbServer.Name = "sbServer";
            this.sbServer.Text = "Server Url: localhost";
            this.sbServer.Width = 112;
            // 
            // sbCLIENT
            // 
            this.sbCLIENT.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.sbCLIENT.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.sbCLIENT.Name = "sbCLIENT";
            this.sbCLIENT.Text = "CLIENT";
            this.sbCLIENT.Width = 54;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.Menu_Tab,
            this.searchToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.machineToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1028, 24);
            this.menuStrip1.TabIndex = 10;
            this.menuStrip1.Text = "menuStrip1";
            this.menuStrip1.DragDrop += new System.Windows.Forms.DragEventHandler(this.DebugConsole_DragDrop);
            
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.saveAllTabsToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("openToolStripMenuItem.Image")));
            this.openToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.openToolStripMenuItem.Text = "&Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.OpenMenu_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("saveToolStripMenuItem.Image")));
            this.saveToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Control)));
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.mnuSave_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.saveAsToolStripMenuItem.Text = "Save &As...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.mnuSaveAs_Click);
            // 
            // saveAllTabsToolStripMenuItem
            // 
            this.saveAllTabsToolStripMenuItem.Name = "saveAllTabsToolStripMenuItem";
            this.saveAllTabsToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.saveAllTabsToolStripMenuItem.Text = "Save All &Tabs...";
            this.saveAllTabsToolStripMenuItem.Click += new System.EventHandler(this.mnuSaveAllTabs_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(187, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("exitToolStripMenuItem.Image")));
            this.exitToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // editToolStripMenuItem
            //
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copySelectedElementsToolStripMenuItem,
            this.copyAllElementsToolStripMenuItem,
            this.toolStripSeparator2,
            this.clearTabToolStripMenuItem,
            this.clearAllTabsToolStripMenuItem,
            this.toolStripSeparator11,
            this.savePreferencesToolStripMenuItem,
            this.toolStripSeparator12,
            this.reloadUserPreferncesToolStripMenuItem,
            this.revertToDefaultPreferencesToolStripMenuItem,
            this.exportToXLSToolStripMenuItem,
            this.exportAllToXLSToolStripMenuItem
            });
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.editToolStripMenuItem.Text = "&Edit";
            // 
            // copySelectedElementsToolStripMenuItem
            // 
            this.copySelectedElementsToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("copySelectedElementsToolStripMenuItem.Image")));
            this.copySelectedElementsToolStripMenuItem.Name = "copySelectedElementsToolStripMenuItem";
            this.copySelectedElementsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control)));
            this.copySelectedElementsToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.copySelectedElementsToolStripMenuItem.Text = "Copy";
            this.copySelectedElementsToolStripMenuItem.Click += new System.EventHandler(this.mnuCopySel_Click);
            // 
            // copyAllElementsToolStripMenuItem
            // 
            this.copyAllElementsToolStripMenuItem.Name = "copyAllElementsToolStripMenuItem";
            this.copyAllElementsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control)));
            this.copyAllElementsToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.copyAllElementsToolStripMenuItem.Text = "Select All";
            this.copyAllElementsToolStripMenuItem.Click += new System.EventHandler(this.mnuSelectAll_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(223, 6);
            // 
            // clearTabToolStripMenuItem
            // 
            this.clearTabToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("clearTabToolStripMenuItem.Image")));
            this.clearTabToolStripMenuItem.Name = "clearTabToolStripMenuItem";
            this.clearTabToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Control)));
            this.clearTabToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.clearTabToolStripMenuItem.Text = "&Clear Tab";
            this.clearTabToolStripMenuItem.Click += new System.EventHandler(this.mnuClear_Click);
            // 
            // clearAllTabsToolStripMenuItem
            // 
            this.clearAllTabsToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("clearAllTabsToolStripMenuItem.Image")));
            this.clearAllTabsToolStripMenuItem.Name = "clearAllTabsToolStripMenuItem";
            this.clearAllTabsToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.clearAllTabsToolStripMenuItem.Text = "Clear All &Tabs";
            this.clearAllTabsToolStripMenuItem.Click += new System.EventHandler(this.btnClearAll_Click);
            //
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(223, 6);
            // 
            // savePreferencesToolStripMenuItem
            // 
            this.savePreferencesToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("savePreferencesToolStripMenuItem.Image")));
            this.savePreferencesToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.savePreferencesToolStripMenuItem.Name = "savePreferencesToolStripMenuItem";
            this.savePreferencesToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.savePreferencesToolStripMenuItem.Text = "Save Preferences";
            this.savePreferencesToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenuItem_SavePreferences_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(223, 6);
            // 
            // reloadUserPreferncesToolStripMenuItem
            // 
            this.reloadUserPreferncesToolStripMenuItem.Name = "reloadUserPreferncesToolStripMenuItem";
            this.reloadUserPreferncesToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.reloadUserPreferncesToolStripMenuItem.Text = "Reload Preferences";
            this.reloadUserPreferncesToolStripMenuItem.Click += new System.EventHandler(this.reloadUserPreferncesToolStripMenuItem_Click);
            // 
            // revertToDefaultPreferencesToolStripMenuItem
            // 
            this.revertToDefaultPreferencesToolStripMenuItem.Name = "revertToDefaultPreferencesToolStripMenuItem";
            this.revertToDefaultPreferencesToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.revertToDefaultPreferencesToolStripMenuItem.Text = "Revert to Default Preferences";
            this.revertToDefaultPreferencesToolStripMenuItem.Click += new System.EventHandler(this.revertToDefaultPreferencesToolStripMenuItem_Click);        
            // 
            // exportToXLSToolStripMenuItem
            // 
            this.exportToXLSToolStripMenuItem.Name = "exportToXLSToolStripMenuItem";
            this.exportToXLSToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.exportToXLSToolStripMenuItem.Text = "Export to XLS";
            this.exportToXLSToolStripMenuItem.Click += new System.EventHandler(this.exportToXLSToolStripMenuItem_Click);
            // 
            // exportAllToXLSToolStripMenuItem
            // 
            this.exportAllToXLSToolStripMenuItem.Name = "exportAllToXLSToolStripMenuItem";
            this.exportAllToXLSToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.exportAllToXLSToolStripMenuItem.Text = "Export All to XLS";
            this.exportAllToXLSToolStripMenuItem.Click += new System.EventHandler(this.exportAllToXLSToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.autoScrollToolStripMenuItem,
            this.detailViewToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // autoScrollToolStripMenuItem
            // 
            this.autoScrollToolStripMenuItem.CheckOnClick = true;
            this.autoScrollToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("autoScrollToolStripMenuItem.Image")));
            this.autoScrollToolStripMenuItem.Name = "autoScrollToolStripMenuItem";
            this.autoScrollToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.autoScrollToolStripMenuItem.Text = "Auto-Scrolling";
            this.autoScrollToolStripMenuItem.CheckedChanged += new System.EventHandler(this.autoScrollToolStripMenuItem_CheckedChanged);
            // 
            // detailViewToolStripMenuItem
            // 
            this.detailViewToolStripMenuItem.Enabled = false;
            this.detailViewToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("detailViewToolStripMenuItem.Image")));
            this.detailViewToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.detailViewToolStripMenuItem.Name = "detailViewToolStripMenuItem";
            this.detailViewToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.D | System.Windows.Forms.Keys.Control)));
            this.detailViewToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.detailViewToolStripMenuItem.Text = "Detail View";
            this.detailViewToolStripMenuItem.Click += new System.EventHandler(this.displayXMLToolStripMenuItem_Click);
            // 
            // Menu_Tab
            // 
            this.Menu_Tab.Name = "Menu_Tab";
            this.Menu_Tab.Size = new System.Drawing.Size(43, 20);
            this.Menu_Tab.Text = "&Tabs";
            this.Menu_Tab.DropDownOpening += new System.EventHandler(this.Menu_Tab_DropDownOpening);
            // 
            // searchToolStripMenuItem
            // 
            this.searchToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.findToolStripMenuItem,
            this.findNextToolStripMenuItem,
            this.findPreviousToolStripMenuItem});
            this.searchToolStripMenuItem.Name = "searchToolStripMenuItem";
            this.searchToolStripMenuItem.Size = new System.Drawing.Size(54, 20);
            this.searchToolStripMenuItem.Text = "&Search";
            // 
            // findToolStripMenuItem
            // 
            this.findToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("findToolStripMenuItem.Image")));
            this.findToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.findToolStripMenuItem.Name = "findToolStripMenuItem";
            this.findToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F | System.Windows.Forms.Keys.Control)));
            this.findToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.findToolStripMenuItem.Text = "&Find";
            this.findToolStripMenuItem.Click += new System.EventHandler(this.mnuFind_Click);
            // 
            // findNextToolStripMenuItem
            // 
            this.findNextToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("findNextToolStripMenuItem.Image")));
            this.findNextToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.findNextToolStripMenuItem.Name = "findNextToolStripMenuItem";
            this.findNextToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F3;
            this.findNextToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.findNextToolStripMenuItem.Text = "Find &Next";
            this.findNextToolStripMenuItem.Click += new System.EventHandler(this.mnuFindNext_Click);
            // 
            // findPreviousToolStripMenuItem
            // 
            this.findPreviousToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("findPreviousToolStripMenuItem.Image")));
            this.findPreviousToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.findPreviousToolStripMenuItem.Name = "findPreviousToolStripMenuItem";
            this.findPreviousToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F3 | System.Windows.Forms.Keys.Shift)));
            this.findPreviousToolStripMenuItem.Size = new System.Drawing.Size(196, 22);
            this.findPreviousToolStripMenuItem.Text = "Find &Previous";
            this.findPreviousToolStripMenuItem.Click += new System.EventHandler(this.mnuFindPrev_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewApplicationServerSessionsToolStripMenuItem,
            this.listenToolStripMenuItem,
            this.stopListeningToolStripMenuItem,
            this.userPreferencesToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(47, 20);
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // viewApplicationServerSessionsToolStripMenuItem
            // 
            this.viewApplicationServerSessionsToolStripMenuItem.Name = "viewApplicationServerSessionsToolStripMenuItem";
            this.viewApplicationServerSessionsToolStripMenuItem.Size = new System.Drawing.Size(245, 22);
            this.viewApplicationServerSessionsToolStripMenuItem.Text = "View Application Server &Sessions";
            this.viewApplicationServerSessionsToolStripMenuItem.Click += new System.EventHandler(this.viewApplicationServerSessionsToolStripMenuItem_Click);
            // 
            // listenToolStripMenuItem
            //
            this.listenToolStripMenuItem.Enabled = false;
            this.listenToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("listenToolStripMenuItem.Image")));
            this.listenToolStripMenuItem.Name = "listenToolStripMenuItem";
            this.listenToolStripMenuItem.Size = new System.Drawing.Size(245, 22);
            this.listenToolStripMenuItem.Text = "Listen";
            this.listenToolStripMenuItem.Click += new System.EventHandler(this.listenToolStripMenuItem_Click);
            // 
            // stopListeningToolStripMenuItem
            // 
            this.stopListeningToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("stopListeningToolStripMenuItem.Image")));
            this.stopListeningToolStripMenuItem.Name = "stopListeningToolStripMenuItem";
            this.stopListeningToolStripMenuItem.Size = new System.Drawing.Size(245, 22);
            this.stopListeningToolStripMenuItem.Text = "Stop Listening";
            this.stopListeningToolStripMenuItem.Click += new System.EventHandler(this.stopListeningToolStripMenuItem_Click);
            //
            // userPreferencesToolStripMenuItem
            //
            this.userPreferencesToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("userPreferencesToolStripMenuItem.Image")));
            this.userPreferencesToolStripMenuItem.Name = "userPreferencesToolStripMenuItem";
            this.userPreferencesToolStripMenuItem.Size = new System.Drawing.Size(245, 22);
            this.userPreferencesToolStripMenuItem.Text = "User Preferences";
            this.userPreferencesToolStripMenuItem.Click += new System.EventHandler(this.userPreferencesToolStripMenuItem_Click);
            // 
            // machineToolStripMenuItem
            // 
            this.machineToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.serverToolStripMenuItem});
            this.machineToolStripMenuItem.Name = "machineToolStripMenuItem";
            this.machineToolStripMenuItem.Size = new System.Drawing.Size(65, 20);
            this.machineToolStripMenuItem.Text = "&Machine";
            // 
            // serverToolStripMenuItem
            // 
            this.serverToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectToolStripMenuItem1,
            this.toolStripSeparator7,
            this.changeServerAndConnectToolStripMenuItem,
            this.toolStripSeparator4});
            this.serverToolStripMenuItem.Name = "serverToolStripMenuItem";
            this.serverToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.serverToolStripMenuItem.Text = "&Server";
            // 
            // connectToolStripMenuItem1
            // 
            this.connectToolStripMenuItem1.Name = "connectToolStripMenuItem1";
            this.connectToolStripMenuItem1.Size = new System.Drawing.Size(227, 22);
            this.connectToolStripMenuItem1.Text = "&Connect";
            this.connectToolStripMenuItem1.Click += new System.EventHandler(this.mnuServerConnect_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(224, 6);
            // 
            // changeServerAndConnectToolStripMenuItem
            // 
            this.changeServerAndConnectToolStripMenuItem.Name = "changeServerAndConnectToolStripMenuItem";
            this.changeServerAndConnectToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.changeServerAndConnectToolStripMenuItem.Text = "Change &Server and Connect";
            this.changeServerAndConnectToolStripMenuItem.Click += new System.EventHandler(this.mnuChangeServer_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(224, 6);            
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contentsToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // contentsToolStripMenuItem
            // 
            this.contentsToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("contentsToolStripMenuItem.Image")));
            this.contentsToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
            this.contentsToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.contentsToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.contentsToolStripMenuItem.Text = "&Contents...";
            this.contentsToolStripMenuItem.Click += new System.EventHandler(this.mnuHelpContents_Click);
            // 
            // connectToolStripMenuItem
            // 
            this.connectToolStripMenuItem.Name = "connectToolStripMenuItem";
            this.connectToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(149, 6);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnClearTab,
            this.btnClearAll,
            this.toolStripSeparator8,
            this.btnScrolling,
            this.btnDetailView,
            this.toolStripSeparator9,
            this.btnSavePreferences,
            this.toolStripSeparator5});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1028, 25);
            this.toolStrip1.TabIndex = 11;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStrip1.DragDrop += new System.Windows.Forms.DragEventHandler(this.DebugConsole_DragDrop);
            // 
            // btnClearTab
            // 
            this.btnClearTab.Image = ((System.Drawing.Image)(resources.GetObject("btnClearTab.Image")));
            this.btnClearTab.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnClearTab.Name = "btnClearTab";
            this.btnClearTab.Size = new System.Drawing.Size(76, 22);
            this.btnClearTab.Text = "Clear Tab";
            this.btnClearTab.Click += new System.EventHandler(this.btnClearTab_Click);
            // 
            // btnClearAll
            // 
            this.btnClearAll.Image = ((System.Drawing.Image)(resources.GetObject("btnClearAll.Image")));
            this.btnClearAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnClearAll.Name = "btnClearAll";
            this.btnClearAll.Size = new System.Drawing.Size(98, 22);
            this.btnClearAll.Text = "Clear All Tabs";
            this.btnClearAll.Click += new System.EventHandler(this.btnClearAll_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 25);
            // 
            // btnScrolling
            // 
            this.btnScrolling.CheckOnClick = true;
            this.btnScrolling.Image = ((System.Drawing.Image)(resources.GetObject("btnScrolling.Image")));
            this.btnScrolling.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnScrolling.Name = "btnScrolling";
            this.btnScrolling.Size = new System.Drawing.Size(104, 22);
            this.btnScrolling.Text = "Auto-Scrolling";
            this.btnScrolling.CheckedChanged += new System.EventHandler(this.btnScrolling_CheckedChanged);
            // 
            // btnDetailView
            // 
            this.btnDetailView.Enabled = false;
            this.btnDetailView.Image = ((System.Drawing.Image)(resources.GetObject("btnDetailView.Image")));
            this.btnDetailView.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDetailView.Name = "btnDetailView";
            this.btnDetailView.Size = new System.Drawing.Size(85, 22);
            this.btnDetailView.Text = "Detail View";
            this.btnDetailView.Click += new System.EventHandler(this.btnDetailView_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(6, 25);
            // 
            // btnSavePreferences
            // 
            this.btnSavePreferences.Image = ((System.Drawing.Image)(resources.GetObject("btnSavePreferences.Image")));
            this.btnSavePreferences.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSavePreferences.Name = "btnSavePreferences";
            this.btnSavePreferences.Size = new System.Drawing.Size(115, 22);
            this.btnSavePreferences.Text = "Save Preferences";
            this.btnSavePreferences.Click += new System.EventHandler(this.ToolStripMenuItem_SavePreferences_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // grpLog
            // 
            this.grpLog.Controls.Add(this.tabControl);
            this.grpLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpLog.Location = new System.Drawing.Point(0, 49);
            this.grpLog.Name = "grpLog";
            this.grpLog.Size = new System.Drawing.Size(1028, 645);
            this.grpLog.TabIndex = 12;
            this.grpLog.TabStop = false;
            // 
            // tabControl
            // 
            this.tabControl.AllowDrop = true;
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.HotTrack = true;
            this.tabControl.Location = new System.Drawing.Point(4, 16);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(1016, 623);
            this.tabControl.TabIndex = 1;
            this.tabControl.Tag = "\"all\"";
            this.tabControl.Visible = false;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabListeners_SelectedIndexChanged);
            this.tabControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.tabControl_DragDrop);
            this.tabControl.DragOver += new System.Windows.Forms.DragEventHandler(this.tabControl_DragOver);
            this.tabControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tabControl_MouseMove);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // imglstToolBar
            // 
            this.imglstToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglstToolBar.ImageStream")));
            this.imglstToolBar.TransparentColor = System.Drawing.Color.Transparent;
            this.imglstToolBar.Images.SetKeyName(0, "");
            this.imglstToolBar.Images.SetKeyName(1, "");
            this.imglstToolBar.Images.SetKeyName(2, "");


            //Label for messages view
            this.labelMessagesInfo.Anchor = AnchorStyles.None;
            this.labelMessagesInfo.AutoSize = true;
            this.labelMessagesInfo.Font = new Font("Microsoft Sans Serif", 15.0F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.labelMessagesInfo.Location = new Point(260, 330);
            this.labelMessagesInfo.Name = "labelMessagesInfo";
            this.labelMessagesInfo.Size = new Size(532, 25);
            this.labelMessagesInfo.TabIndex = 0;
            this.labelMessagesInfo.Text = Strings.GetString("STR_MESSAGEINFOLABEL");

            // 
            // DiagnosticsConsole
            // 
            this.AllowDrop = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1028, 716);
            this.Controls.Add(labelMessagesInfo);
            this.Controls.Add(this.grpLog);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.sbDebug);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "DiagnosticsConsole";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Diagnostics Console";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.DebugConsole_Closing);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.DebugConsole_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.DebugConsole_DragEnter);
            ((System.ComponentModel.ISupportInitialize)(this.sbInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbRowCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbFilteredCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbCLIENT)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.grpLog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void DebugConsole_Closing(object sender, CancelEventArgs e)
        {
            // Closing the window stops the receiver in the background; the close itself is never
            // cancelled.
            CloseDiagnosticsClient();
        }

        #region Status Panel

        private void SetStatusBarFromWorker()
        {
            // Invoke needs a window handle; without one the refresh is skipped. Invoke blocks the
            // calling thread until SetStatusBar finishes on the UI thread.
            if (this.IsHandleCreated)
            {
                this.Invoke(new MethodInvoker(() => SetStatusBar()));
            }
        }

        public void SetStatusBar()
        {
            // Defaults describe a disconnected state; a connected receiver shows its address and a
            // Disconnect command, and a reconnecting one only changes the status text.
            string connectionStatus = Strings.GetString("STR_STATUSDISCONNECTED");
            connectToolStripMenuItem1.Text = Strings.GetString("STR_MENUCONNECT");

            if (_receiver != null)
            {
                if (_receiver.IsConnected)
                {
                    connectionStatus = string.Format(Strings.GetString("STR_STATUSSERVER"), _receiver.Address);
                    connectToolStripMenuItem1.Text = Strings.GetString("STR_MENUDISCONNECT");
                }
                else if (_receiver.IsReconnecting)
                {
                    connectionStatus = Strings.GetString("STR_STATUSRECONNECTING");
                }
            }

            // The selected tab then writes its own row and filtered counts into the two count
            // panels.
            sbServer.Text = connectionStatus;
            

            //Update Status Panel tab count

            if ((tabControl.SelectedTab as BaseDiagnosticsTab) != null)
            {
                (tabControl.SelectedTab as BaseDiagnosticsTab).updateStatusBar(
                    sbRowCount,
                    sbFilteredCount);
            }

            this.Text = GenerateWindowTitle(_serverUrl);
        }

        #endregion

        /// <summary>
        ///     Clears all the tabs
        /// </summary>
        private void ClearAll()
        {
            // Asks for confirmation first; any answer other than Yes leaves every tab untouched.
            DialogResult choice =
                MessageBox.Show(this, Strings.GetString("STR_CLEARALLCONFIRM"),
                    Strings.GetString(
                        "STR_CLEARALLCONFIRMTITLE"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Stop);
            if (choice == DialogResult.Yes)
            {
                // Only pages currently in tabControl are cleared.
                foreach (TabPage page in tabControl.TabPages)
                {
                    if (page as BaseDiagnosticsTab != null)
                    {
                        (page as BaseDiagnosticsTab).Clear();
                    }
                }
            }
        }

        /// <summary>
        ///     Shows the details of the selected item.
        /// </summary>
        private void ShowDetailView()
        {
            // Detail view applies only to an UltraMessageLogTab; the tab decides what to show.
            UltraMessageLogTab uTab = tabControl.SelectedTab as UltraMessageLogTab;
            if (uTab != null)
            {
                uTab.viewDetails();
            }
        }

        /// <summary>
        ///     Determines whether to scroll or not
        /// </summary>
        private void SetScrollingOnSelectedTab()
        {
            UltraMessageLogTab uTab = tabControl.SelectedTab as UltraMessageLogTab;
            if (uTab != null)
            {
                // Gives the selected tab the current auto-scroll setting.
                uTab.Scrolling = this._scrolling;
            }
        }

        /// <summary>
        ///     Disable scrolling for each tab
        /// </summary>
        private void DisableScrollingOnAllTabs()
        {
            // Called before SetScrollingOnSelectedTab on each tab change, so at most one tab
            // scrolls.
            foreach (TabPage page in tabControl.TabPages)
            {
                UltraMessageLogTab uTab = page as UltraMessageLogTab;
                if (uTab != null)
                {
                    uTab.Scrolling = false;
                }
            }
        }

        /// <summary>
        ///     Exit the app
        /// </summary>
        private void mnuExit_Click(object sender, EventArgs e)
        {
            // Close raises Closing, which stops the receiver.
            Close();
        }

        /// <summary>
        ///     Connects to or disconnects from the server.
        /// </summary>
        private void mnuServerConnect_Click(object sender, EventArgs e)
        {
            // null when a connection has not been started
            if (_receiver == null)
            {
                // With no receiver a new one is created and started; once the start task ends,
                // _expectedDisconnect is cleared so later drops are reported again. The status is
                // refreshed by StartReceiver itself, hence the early return.
                _receiver = new RemoteDiagnosticsMessageReceiver(_serverUrl, dc_MessageRecieved, dc_Disconnect, dc_Connect);
                StartReceiver().ContinueWith(
                    (a) =>
                    {
                        // indicate that there has not been an attempt to stop the connection
                        _expectedDisconnect = false;
                    });
                return;
            }
            // if we are not connected and no disconnect was requested, start connecting
            else if (!_expectedDisconnect && !_receiver.IsConnected)
            {
                // An existing receiver that is neither connected nor being stopped on purpose is
                // simply started again.
                StartReceiver();
            }
            else
            {
                // if we have an existing connection, stop it
                _expectedDisconnect = true;
                // Connected, or after a deliberate stop: the flag is raised so the coming
                // disconnect is silent, and Stop clears the tabs and drops the receiver, so the
                // next click takes the first branch.
                Stop();
            }

            // update status string to reflect the new state
            SetStatusBarFromWorker();
        }

        private void mnuChangeServer_Click(object sender, EventArgs e)
        {
            // Works on a copy so the current URL stays unchanged if the dialog is cancelled.
            string serverUrlBuffer = string.Copy(_serverUrl);
            // prompt forces the address dialog to show at least once even when the current URL is
            // valid.
            if (GetAddress(ref serverUrlBuffer, true) == DialogResult.OK)
            {
                _expectedDisconnect = true;
                // Stop clears _receiver at once, so StartReceiver below builds a receiver for the
                // new URL instead of restarting the old one.
                this.Stop();

                _serverUrl = serverUrlBuffer;
                Preferences.Default.ServerUrl = _serverUrl;
                Preferences.Default.Save();
                // The flag is cleared only after the new connection attempt finishes.
                StartReceiver().ContinueWith(
                    (a) =>
                    {
                        _expectedDisconnect = false;
                    });
            }
        }

        /// <summary>
        ///     Connects to the specified server 
        /// </summary>
        /// <returns> Task </returns>
        private Task StartReceiver()
        {
            // Runs on a pool thread: it creates a receiver if none exists, or stops one that is
            // connected or reconnecting with _expectedDisconnect raised around the stop, then
            // waits for Start.
            return Task.Run(
                () =>
                {
                    try
                    {
                        if (_receiver == null)
                        {
                            _receiver = new RemoteDiagnosticsMessageReceiver(_serverUrl, dc_MessageRecieved, dc_Disconnect, dc_Connect);
                        }
                        // if we are currently connected or are trying to connect, indicate that
                        // we are no longer expecting a disconnect and stop the current connection
                        else if (_receiver.IsConnected || _receiver.IsReconnecting)
                        {
                            _expectedDisconnect = true;
                            this._receiver.Stop().Wait();
                            _expectedDisconnect = false;
                        }
                        // Wait wraps a failed start in an AggregateException, which the bare catch
                        // turns into the connect-error dialog; the status bar is only refreshed on
                        // success.
                        this._receiver.Start().Wait();
                        SetStatusBarFromWorker();
                    }
                    // if we fail to establish the connection, display an error to the user
                    // and stop the connection
                    catch
                    {
                        UtilityMethods.ConnectErrorDialog();
                    }
                });
        }

        /// <summary>
        /// Empties the tabs, the All tab and the profile map before closing the receiver, so no
        /// earlier rows remain for the next connection.
        /// </summary>
        private void Stop()
        {
            // clear any displayed messages
            _tabManager.Clear();
            _ultraAllTab.Clear();
            _tokenToTab.Clear();
            CloseDiagnosticsClient();
        }

        /// <summary>
        ///     Saves contents of the current tab
        /// </summary>
        private void mnuSave_Click(object sender, EventArgs e)
        {
            Save();
        }

        /// <summary>
        ///     Saves the Current tab as a different name.
        /// </summary>
        private void mnuSaveAs_Click(object sender, EventArgs e)
        {
            SaveAs();
        }

        /// <summary>
        ///     Saves all tabs
        /// </summary>
        private void mnuSaveAllTabs_Click(object sender, EventArgs e)
        {
            SaveAll();
        }

        /// <summary>
        ///     Clears the current tab in the tabControllers.
        /// </summary>
        private void mnuClear_Click(object sender, EventArgs e)
        {
            ClearTab();
        }

        /// <summary>
        ///     Copies the selected data to the clipboard
        /// </summary>
        private void mnuCopySel_Click(object sender, EventArgs e)
        {
            Control ctrl = tabControl.SelectedTab.Controls[0];
            // Copy applies only to an UltraMessageLogTab; other pages ignore it.
            UltraMessageLogTab uTab = tabControl.SelectedTab as UltraMessageLogTab;
            if (uTab != null)
            {
                uTab.CopySelected();
            }
        }

        /// <summary>
        ///     selects all the data in the current tabs datagrid
        /// </summary>
        private void mnuSelectAll_Click(object sender, EventArgs e)
        {
            Control ctrl = tabControl.SelectedTab.Controls[0];
            // Select All likewise works only on an UltraMessageLogTab.
            if (tabControl.SelectedTab as UltraMessageLogTab != null)
            {
                (tabControl.SelectedTab as UltraMessageLogTab).SelectAllRows();
            }
        }

        /// <summary>
        ///     Calls the search algorithm
        /// </summary>
        private void mnuFind_Click(object sender, EventArgs e)
        {
            Find();
        }

        /// <summary>
        ///     Finds the next occurence of the search string in the selected tab
        /// </summary>
        private void mnuFindNext_Click(object sender, EventArgs e)
        {
            FindNext();
        }

        /// <summary>
        ///     Finds the previous occurenc of the search string in the selected tab
        /// </summary>
        private void mnuFindPrev_Click(object sender, EventArgs e)
        {
            FindPrev();
        }

        /// <summary>
        ///     Updates the status bar, scrolling and menu state for the newly selected tab.
        /// </summary>
        private void tabListeners_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Wait cursor covers the status and scrolling updates for the new page.
            Cursor.Current = Cursors.WaitCursor;
            var control = (TabControl) sender;
            TabPage page = control.SelectedTab;

            // Nothing is updated when no page is selected.
            if (page == null || page.Controls.Count < 0)
            {
                return;
            }

            //Update Status Panel tab count
            if (page as BaseDiagnosticsTab != null)
            {
                (page as BaseDiagnosticsTab).updateStatusBar(
                    sbRowCount,
                    sbFilteredCount);
            }

            // All tabs stop scrolling first, then the selected one gets the current setting.
            DisableScrollingOnAllTabs();

            SetScrollingOnSelectedTab();

            // enable/disable find controls
            bool isMessageLogTab = control.SelectedTab as UltraMessageLogTab != null;

            // Search and save apply only to message-log tabs; Next and Previous stay off until a
            // new Find succeeds on this tab.
            findToolStripMenuItem.Enabled = isMessageLogTab;
            findNextToolStripMenuItem.Enabled = false;
            findPreviousToolStripMenuItem.Enabled = false;

            saveAsToolStripMenuItem.Enabled = isMessageLogTab;
            saveToolStripMenuItem.Enabled = isMessageLogTab;
            // Detail view starts disabled on every switch; the tab enables it through the callback
            // when it has a row to show.
            enableDetailViewOption(false);

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        ///     Clears the specified tab.
        /// </summary>
        private void btnClearTab_Click(object sender, EventArgs e)
        {
            ClearTab();
        }

        /// <summary>
        ///     Clears all the tabs in the tabControl.
        /// </summary>
        private void btnClearAll_Click(object sender, EventArgs e)
        {
            ClearAll();
        }

        /// <summary>
        ///     Opens the help file located in the application's startup folder.
        /// </summary>
        private void mnuHelpContents_Click(object sender, EventArgs e)
        {
            // Opens the help file from the application folder using a Windows backslash path.
            Help.ShowHelp(this, Application.StartupPath + @"\diagservice.chm");
        }

        /// <summary>
        ///     Shows the deetails of a single item.
        /// </summary>
        private void btnDetailView_Click(object sender, EventArgs e)
        {
            ShowDetailView();
        }

        /// <summary>
        ///     Shows the details of a single item.
        /// </summary>
        private void displayXMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowDetailView();
        }

        /// <summary>
        ///     Turns on scrolling for the entire application
        /// </summary>
        private void btnScrolling_CheckedChanged(object sender, EventArgs e)
        {
            // update the menu item
            if (autoScrollToolStripMenuItem.Checked != btnScrolling.Checked)
            {
                // The button and menu item mirror each other; each handler sets the other only
                // when they differ, so one click causes one extra CheckedChanged and then stops.
                autoScrollToolStripMenuItem.Checked = btnScrolling.Checked;
            }

            // Only this handler stores the flag; the menu handler reaches it by checking the
            // button.
            if (btnScrolling.Checked)
            {
                this._scrolling = true;
                btnScrolling.Font = new Font(this.Font, FontStyle.Bold);

                //Wire up all tabs
                SetScrollingOnSelectedTab();
            }
            else
            {
                this._scrolling = false;
                btnScrolling.Font = new Font(this.Font, FontStyle.Regular);
                // Turning auto-scroll off stops it on every tab, not only the selected one.
                DisableScrollingOnAllTabs();
            }
        }

        /// <summary>
        ///     Turns on scrolling from the menu
        /// </summary>
        private void autoScrollToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // update the toolstrip button
            if (autoScrollToolStripMenuItem.Checked != btnScrolling.Checked)
            {
                btnScrolling.Checked = autoScrollToolStripMenuItem.Checked;
            }

            if (autoScrollToolStripMenuItem.Checked)
            {
                // The menu handler only styles the menu item; state changes happen in the button
                // handler it triggers.
                autoScrollToolStripMenuItem.Font = new Font(this.Font, FontStyle.Bold);
            }
            else
            {
                autoScrollToolStripMenuItem.Font = new Font(this.Font, FontStyle.Regular);
            }
        }

        /// <summary>
        ///     Handle drag/drop from outside sources. Mainly from IE.
        /// </summary>
        private void DebugConsole_DragDrop(object sender, DragEventArgs e)
        {
            // Each dropped or extracted file opens in its own viewer owned by this form; a viewer
            // already disposed after construction is not shown.
            foreach (string filePath in DiagnosticsConsole.GetAllFilePathsFromDragDrop(e))
            {
                var viewer = new UltraLogViewer(filePath);

                if (!viewer.IsDisposed)
                {
                    viewer.Show(this);
                }
            }
        }

        private void Menu_Tab_DropDownOpening(object sender, EventArgs e)
        {
            var menu = (ToolStripMenuItem) sender;
            // Rebuilt on every opening, listing all tabs whether visible or not, sorted by their
            // caption.
            menu.DropDown.Items.Clear();

            List<ToolStripMenuItem> items = new List<ToolStripMenuItem>();

            foreach (BaseDiagnosticsTab mlt in this._tabManager.TabList)
            {
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Text = mlt.Text;
                item.Tag = mlt;
                // Clicking an entry toggles that tab's visibility through the tab itself.
                item.Click += delegate (object s1, EventArgs e1)
                {
                    ((s1 as ToolStripMenuItem).Tag as BaseDiagnosticsTab).ToggleVisibility();
                };
                item.Checked = mlt.IsVisible;
                items.Add(item);
            }

            // ItemNameComparer orders entries by their text with string.CompareTo, which is
            // culture-sensitive.
            items.Sort(new ItemNameComparer());

            foreach (ToolStripMenuItem toolItem in items)
            {
                menu.DropDownItems.Add(toolItem);
            }

            ToolStripSeparator separator = new ToolStripSeparator();
            menu.DropDownItems.Add(separator);

            ToolStripMenuItem showAll = new ToolStripMenuItem();
            showAll.Text = "Show All Tabs";
            showAll.Tag = this._tabManager;
            showAll.Click += delegate (object s1, EventArgs e1)
            {
                foreach (BaseDiagnosticsTab tab in ((s1 as ToolStripMenuItem).Tag as DiagnosticsTabManager).TabList)
                {
                    tab.IsVisible = true;
                }
            };
            menu.DropDownItems.Add(showAll);

            ToolStripMenuItem hideAll = new ToolStripMenuItem();
            hideAll.Text = "Hide All Tabs";
            hideAll.Tag = this._tabManager;
            hideAll.Click += delegate (object s1, EventArgs e1)
            {
                foreach (BaseDiagnosticsTab tab in ((s1 as ToolStripMenuItem).Tag as DiagnosticsTabManager).TabList)
                {
                    tab.IsVisible = false;
                }
            };
            menu.DropDownItems.Add(hideAll);
        }

        /// <summary>
        ///     Processes draggin of tabs in the Tab Control.
        /// </summary>
        private void tabControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Any left-button move over the tab strip starts a drag of the selected page;
            // DoDragDrop does not return until the drag ends.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            //Descide when the tab drag starts
            tabControl.DoDragDrop(tabControl.SelectedTab, DragDropEffects.All);
        }

        /// <summary>
        ///     Processes the dragging of files into the TabControl.
        /// </summary>
        private void tabControl_DragOver(object sender, DragEventArgs e)
        {
            //If the drop data is FileDrop or Data from IE then allow the user to drop the data
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Move;
                return;
            }

            if (e.Data.GetDataPresent("FileGroupDescriptor", false)
                && e.Data.GetDataPresent("FileContents"))
            {
                e.Effect = DragDropEffects.Copy;
                return;
            }

            //Dragging a tabpage at this point.
            //Find out what tab page the mouse is hovering over
            TabPage hoveringOverTabPage = null;
            // Cursor.Position and the event's X and Y are both screen coordinates, hence the
            // PointToClient conversions.
            var mousePt = tabControl.PointToClient(Cursor.Position);
            for (int i = 0; i <= (tabControl.TabCount - 1); i++)
            {
                if (tabControl.GetTabRect(i).Contains(mousePt))
                {
                    hoveringOverTabPage = tabControl.TabPages[i];
                    break;
                }
            }

            if (hoveringOverTabPage != null)
            {
                e.Effect = DragDropEffects.Move;

                string[] formats = e.Data.GetFormats();
                // The first format's data must be a TabPage; any other drag returns here with Move
                // already set.
                var draggingTab = e.Data.GetData(formats[0]) as TabPage;

                if (draggingTab == null)
                {
                    return;
                }

                if (hoveringOverTabPage == draggingTab)
                {
                    return;
                }

                var tabBounds = tabControl.GetTabRect(tabControl.TabPages.IndexOf(hoveringOverTabPage));
                // The target rectangle shrinks by 3 pixels on every side, so a 100×20 tab header
                // becomes 94×14 and pages swap only when the pointer is well inside the target
                // header.
                tabBounds.Inflate(-3, -3);
                if (tabBounds.Contains(
                    tabControl.PointToClient(new Point(e.X, e.Y))))
                {
                    _tabManager.SwapTabPages(draggingTab, hoveringOverTabPage);
                    // Keeps the dragged page selected after it moves.
                    tabControl.SelectedTab = draggingTab;
                }
            }
        }

        private void ToolStripMenuItem_SavePreferences_Click(object sender, EventArgs e)
        {
            // Tab positions are recorded first, then each message-log tab stores its settings, and
            // Preferences.Default.Save runs last so it follows those updates.
            _tabManager.UpdateTabPositions();
            foreach (TabPage t in tabControl.TabPages)
            {
                if (t as UltraMessageLogTab != null)
                {
                    (t as UltraMessageLogTab).saveSettings();
                }
            }

            Preferences.Default.Save();
        }

        private void tabControl_DragDrop(object sender, DragEventArgs e)
        {
            // Tab reordering happens during DragOver; a drop only matters for files, which open in
            // viewers.
            if (e.Data.GetDataPresent(DataFormats.FileDrop) || 
                (e.Data.GetDataPresent("FileGroupDescriptor", false) && e.Data.GetDataPresent("FileContents")))
            {
                foreach (string filePath in DiagnosticsConsole.GetAllFilePathsFromDragDrop(e))
                {
                    var viewer = new UltraLogViewer(filePath);

                    if (!viewer.IsDisposed)
                    {
                        viewer.Show(this);
                    }
                }
            }
        }

        #region viewApplicationServerSessionsToolStripMenuItem_Click

        private void viewApplicationServerSessionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the sessions window modelessly, not owned by this form.
            AppServerSessions frmSessions = new AppServerSessions();
            frmSessions.Show();
        }

        #endregion

        #region revertToDefaultPreferencesToolStripMenuItem_Click

        private void revertToDefaultPreferencesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Resets to defaults only on Yes, saves them, and refreshes all tabs so they pick up
            // the reset values.
            DialogResult result = MessageBox.Show(Strings.GetString("STR_RESET_PREFERENCES"), "", MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes)
            {
                Preferences.Default.Reset();
                Preferences.Default.Save();
                _tabManager.RefreshSettings();
            }
        }

        #endregion

        #region listenToolStripMenuItem_Click

        private void listenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            startListening();
        }

        #endregion

        #region stopListeningToolStripMenuItem_Click

        private void stopListeningToolStripMenuItem_Click(object sender, EventArgs e)
        {
            stopListening();
        }

        #endregion

        #region startListening
        /// <summary>
        /// Initially true, matching the designer's disabled Listen item; startListening and
        /// stopListening keep the flag and both menu items in step.
        /// </summary>
        private bool receiveMessages = true;

        private void startListening()
        {
            this.listenToolStripMenuItem.Enabled = false;
            this.receiveMessages = true;
            this.stopListeningToolStripMenuItem.Enabled = true;
        }
        #endregion

        #region stopListening
        private void stopListening()
        {
            this.stopListeningToolStripMenuItem.Enabled = false;
            this.listenToolStripMenuItem.Enabled = true;
            this.receiveMessages = false;
        }
        #endregion

        #region exportSingle
        /// <summary>
        /// Writes the selected tab to an .xls file; nothing happens unless the page is a
        /// BaseDiagnosticsTab.
        /// </summary>
        private void exportSingle()
        {
            //only allow user to export when BaseDiagnosticsTab exist.
            if (tabControl.SelectedTab as BaseDiagnosticsTab != null)
            {
                using (SaveFileDialog dlg = new SaveFileDialog())
                {
                    dlg.Filter = "XLS files (*.xls) | *.xls";
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        using (ExcelExporter exporter = new ExcelExporter())
                        {
                            exporter.export(tabControl.SelectedTab as BaseDiagnosticsTab, dlg.FileName);
                        }
                    }
                }
            }
        }

        #endregion

        #region exportAll
        /// <summary>
        /// Same as exportSingle but hands the whole tab manager to the exporter, producing one file
        /// for all tabs.
        /// </summary>
        private void exportAll()
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = "XLS files (*.xls) | *.xls";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    using (ExcelExporter exporter = new ExcelExporter())
                    {
                        exporter.export(this._tabManager, dlg.FileName);
                    }
                }
            }
        }
        #endregion

        #region exportToXLSToolStripMenuItem_Click
        private void exportToXLSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            exportSingle();
        }
        #endregion 

        #region OpenMenu_Click

        private void OpenMenu_Click(object sender, EventArgs e)
        {
            dlgOpen.Title = Strings.GetString("STR_OPENDIALOGTITLE");
            // Joins four localized filter strings, each expected to be a description and pattern
            // pair, into one dialog filter.
            dlgOpen.Filter = string.Format("{0}|{1}|{2}|{3}",
                Strings.GetString("STR_FILEFILTERXML"),
                Strings.GetString("STR_FILEFILTERJSON"),
                Strings.GetString("STR_FILEFILTERLOG"),
                Strings.GetString("STR_FILEFILTERALL"));
            dlgOpen.Multiselect = true;

            if (dlgOpen.ShowDialog(this) == DialogResult.OK)
            {
                // With Multiselect each chosen file opens in its own viewer, shown without an
                // owner.
                foreach (string filepath in dlgOpen.FileNames)
                {
                    var viewer = new UltraLogViewer(filepath);
 
                    if (!viewer.IsDisposed)
                    {
                        viewer.Show();
                    }
                }
            }
        } 

        #endregion

        #region userPreferencesToolStripMenuItem_Click
        private void userPreferencesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.tabControl.SelectedTab as BaseDiagnosticsTab != null)
            {
                // The preferences dialog gets the whole tab control and is modal.
                UserPref dialog = new UserPref(this.tabControl, true);
                dialog.ShowDialog();
            }
        }
        #endregion

        #region exportAllToXLSToolStripMenu_Click

        private void exportAllToXLSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            exportAll();
        }

        #endregion

        #region DebugConsole_DragEnter

        private void DebugConsole_DragEnter(object sender, DragEventArgs e)
        {
            //only allow copies
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
            {
                // A plain file drop or a virtual file is accepted as a copy; any other data leaves
                // Effect as it was.
                e.Effect = DragDropEffects.Copy;
            }

            if (e.Data.GetDataPresent("FileGroupDescriptor", false)
                && e.Data.GetDataPresent("FileContents"))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        #endregion

        #region reloadUserPreferncesToolStripMenuItem_Click
        private void reloadUserPreferncesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reloads saved preferences and refreshes all tabs from them.
            Preferences.Default.Reload();
            _tabManager.RefreshSettings();
        }

        #endregion

        #region private ToolTip_Work
        /// <summary>
        /// Created in InitializeComponent with the designer container, so it is disposed along with
        /// components.
        /// </summary>
        private ToolTip toolTip1;

        #endregion

        #region GetAddress
        /// <summary>
        /// Ensures we have valid URL. if URL is empty or unreachable
        /// prompt  user to enter valid URL.
        /// </summary>
        /// <param name="address">The address of the server</param>
        /// <param name="prompt">Always prompt for the address, even if the given one is valid</param>
        /// <returns>Server address</returns>
        private DialogResult GetAddress(ref string address, bool prompt=false)
        {
            // Stays OK when the given address is valid and no prompt is forced, so the dialog
            // never opens.
            DialogResult dialogResult = DialogResult.OK;
            Uri uriResult;
            // create and validate the URL; on Mono a bare "/forwarderHub" (no address) is an
            // absolute file URI, so a file URI counts as invalid too
            while (prompt || !Uri.TryCreate(address + "/forwarderHub", UriKind.Absolute, out uriResult) || uriResult.IsFile)
            {
                // use the saved URL if the one passed in was blank
                if (string.IsNullOrWhiteSpace(address))
                {
                    // A blank address is replaced by the saved URL so the dialog starts
                    // pre-filled.
                    address = Preferences.Default.ServerUrl;
                }

                // ask the user to confirm the URL, and allow them to change it if they want
                using (var form = new ChangeDCMachine(address))
                {
                    dialogResult = form.ShowDialog();
                    // if the user didn't the dialog make sure to return canceled
                    if (dialogResult == DialogResult.Cancel)
                    {
                        // Cancel ends the loop at once and is returned, leaving address at its
                        // last value.
                        break;
                    }

                    // clean up the server string and determine what value to use
                    form.Server = form.Server?.Trim().TrimEnd('/');
                    address = !String.IsNullOrEmpty(form.Server) ? form.Server : address;
                }
                // A forced prompt shows only once; later passes repeat only while the address
                // stays invalid.
                prompt = false;
            }
            return dialogResult;
        }  
        #endregion

        #region ItemNameComparer

        private class ItemNameComparer : IComparer<ToolStripMenuItem>
        {
            #region IComparer<ToolStripMenuItem> Members

            public int Compare(ToolStripMenuItem x, ToolStripMenuItem y)
            {
                // Compares menu texts with the current culture's ordering.
                return x.Text.CompareTo(y.Text);
            }

            #endregion
        }

        #endregion
    }
}
