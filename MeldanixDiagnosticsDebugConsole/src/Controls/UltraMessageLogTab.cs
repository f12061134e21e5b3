/*
 * Shows incoming diagnostic messages as rows of an Infragistics grid backed by an UltraDataSource,
 * with columns created on demand from each message's keys. HandleMessage moves each message onto
 * the grid's UI thread, and HandleMessageInvoked appends the row. When the row count reaches the
 * ceiling, the oldest rows are trimmed. When a new column appears, ReloadSettings runs again.
 * ReloadSettings and saveSettings copy column visibility, width and 1-based position between the
 * grid and the per-tab settings found by _friendlyName. The grid's Paint event drives
 * auto-scrolling and the status bar counts, and the rest of the class serves the context menu,
 * search, copy and detail-view commands on the same grid.
 */
using Meldanix.Diagnostics.DebugConsole.Utility;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Meldanix.Diagnostics.DebugConsole.Controls
{
	internal class UltraMessageLogTab : BaseDiagnosticsTab
	{
		/// <summary>
		/// Callback used by the selection and edit-mode handlers to switch the owner's detail
		/// button on or off.
		/// </summary>
		public delegate void EnableDetailButton(bool enable);
		/// <summary>
		/// Callback that supplies the value shown in the Sequence Number column from a row's
		/// timestamp and unique id.
		/// </summary>
		public delegate long GetIndexForTimestamp(DateTimeOffset timestamp, int uniqueId);

		/// <summary>
		/// Kept as a field so HandleMessage can pass the same delegate to BeginInvoke without
		/// building a new one per message.
		/// </summary>
		private UltraMessageLogTab.HandleMessageDelegate _hmd;
		private delegate void ScrollToBottom();

		/// <summary>
		/// Column key for the per-message integer id, which is always forced hidden and never
		/// offered in the column menu.
		/// </summary>
		public const string UNIQUE_ID = "__UNIQUEID__";
		public const string SEQUENCE_NUMBER = "Sequence Number";
		public const string LOCAL_SEQUENCE = "LocalSequence";
		public const string SEQUENCE = "Sequence";
		public const string TIMESTAMP = "Timestamp";
		public const string PROFILE = "Profile";
		public const string MESSAGE = "Message";

		public const string RENDERED_MESSAGE = "RenderedMessage";

		public const string UNDEFINED = "undefined";
		public const string RECEIVED_TIME = "ReceivedTime";

		protected UltraGrid _grid;
		protected int _logCeiling = Preferences.Default.InterfaceSettings.DisplaySettings.LogCeiling; //Threashold value for log history. Maximum number of log messages displayed at a time.
		protected int _logDeck = Preferences.Default.InterfaceSettings.DisplaySettings.LogDeck; //When the log history hit logCieling, the log history is cleaned up to logDeck number of log messages.
		protected bool _isFilterRowVisible;
		private string _friendlyName;
		private DateTime _startDate = DateTime.Now;
		private string _token;
		/// <summary>
		/// Cleared each time a row is added and set again by scrollDown; Paint uses it so the grid
		/// scrolls at most once per batch of new rows.
		/// </summary>
		protected bool scrolledToBottom = true;
		private bool autoscrolling;
		private StatusBarPanel _rowCount;
		private StatusBarPanel _filteredCount;
		private EnableDetailButton _enableDetailButton;
		private GetIndexForTimestamp _indexForTimestamp;
		/// <summary>
		/// Columns listed here get no entry in the context menu, are skipped by the show-all and
		/// hide-all commands, and are re-hidden at the end of ReloadSettings.
		/// </summary>
		private List<string> _hiddenColumnKeys;

		/// <summary>
		/// This constructor assigns its fields before Initialize; the other two call Initialize
		/// first and assign the fields afterwards.
		/// </summary>
		public UltraMessageLogTab( string messageDescriptor, EnableDetailButton enableDetailButton, GetIndexForTimestamp indexForTimestamp )
			: base( messageDescriptor )
		{
			_friendlyName = messageDescriptor;
			_enableDetailButton = enableDetailButton;
			_indexForTimestamp = indexForTimestamp;
			Initialize();
		}

		public UltraMessageLogTab( string Token, string FriendlyName, EnableDetailButton enableDetailButton, GetIndexForTimestamp indexForTimestamp )
			: base( FriendlyName )
		{
			// Create and populate the tab header
			Initialize();

			_token = Token;
			_friendlyName = FriendlyName;
			this._enableDetailButton = enableDetailButton;
			this._indexForTimestamp = indexForTimestamp;
		}

		public UltraMessageLogTab( string Token, string FriendlyName, bool IsPersistant, EnableDetailButton enableDetailButton, GetIndexForTimestamp indexForTimestamp )
			: base( FriendlyName, IsPersistant )
		{
			// Create and populate the tab header
			Initialize();

			_token = Token;
			_friendlyName = FriendlyName;
			this._enableDetailButton = enableDetailButton;
			this._indexForTimestamp = indexForTimestamp;
		}

		private void Initialize()
		{
			// Object to handle the log grid
			_grid = new UltraGrid();
			_grid.Dock = DockStyle.Fill;
			_grid.DisplayLayout.Scrollbars = Scrollbars.Automatic;

			_grid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			_grid.DisplayLayout.ScrollBounds = ScrollBounds.ScrollToLastItem;

			this.Controls.Add( _grid );

			_grid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
			_grid.DoubleClickHeader += new DoubleClickHeaderEventHandler( _grid_DoubleClickHeader );
			_grid.DoubleClickCell += new DoubleClickCellEventHandler( _grid_DoubleClickCell );

			//Context menu
			_grid.ContextMenu = new ContextMenu();
			_grid.ContextMenu.Name = "Visible Columns";
			_grid.ContextMenu.Popup += new EventHandler( ContextMenu_Popup );

			//grid settings
			_grid.DisplayLayout.Override.CellDisplayStyle = CellDisplayStyle.FormattedText;
			_grid.DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.True;
			_grid.DisplayLayout.Override.FilterUIType = FilterUIType.FilterRow;
			_grid.DisplayLayout.Override.FilterEvaluationTrigger = FilterEvaluationTrigger.OnEnterKey;
			_grid.DisplayLayout.Override.FilterOperandStyle = FilterOperandStyle.None;
			_grid.AllowDrop = true;
			_grid.DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
			_grid.DisplayLayout.GroupByBox.Hidden = true;
			// The grid is bound to an empty UltraDataSource; columns are added later by
			// HandleMessageInvoked or LoadTable as keys arrive.
			_grid.DataSource = new UltraDataSource(); // This is done in code to allow VS Design mode for this class
			UltraDataSource dataSource = _grid.DataSource as UltraDataSource;

			_hmd = HandleMessageInvoked;

			_grid.Paint += new PaintEventHandler( _grid_Paint );
			_grid.DragDrop += new DragEventHandler( ctrl_DragDrop );
			_grid.DragEnter += new DragEventHandler( ctrl_DragEnter );

			_grid.DisplayLayout.Override.RowSizing = RowSizing.AutoFree;
			_grid.DisplayLayout.Override.CellMultiLine = DefaultableBoolean.True;
			_grid.DisplayLayout.Override.CellClickAction = CellClickAction.CellSelect;
			_grid.DisplayLayout.Override.RowSizingAutoMaxLines = 3;

			_grid.AfterSelectChange += new AfterSelectChangeEventHandler( _grid_AfterSelectChange );
			_grid.AfterEnterEditMode += new System.EventHandler( _grid_AfterEnterEditMode );
			_grid.MouseEnterElement += new UIElementEventHandler( _grid_MouseEnterElement );
			_grid.KeyDown += new KeyEventHandler(_grid_KeyDown);

			_grid.DisplayLayout.Override.CellAppearance.TextTrimming = TextTrimming.EllipsisCharacter;

			//hidden columns
			_hiddenColumnKeys = new List<string>();
			_hiddenColumnKeys.Add( UNIQUE_ID );

			_grid.InitializeLayout += new InitializeLayoutEventHandler( _grid_InitializeLayout );

			// Sequence Number is the one column created up front; its cell values are supplied on
			// request by the handler below rather than stored per message.
			dataSource.Band.Columns.Add( SEQUENCE_NUMBER );
			dataSource.CellDataRequested += delegate ( object sender, CellDataRequestedEventArgs e )
			{
				if ( string.Equals( e.Column.Key, SEQUENCE_NUMBER, StringComparison.OrdinalIgnoreCase ) )
				{
					// Uses the timestamp path only when the row has a Timestamp column holding a
					// real value; HandleMessageInvoked stores MinValue when a message's timestamp
					// is not a DateTimeOffset.
					if ( e.Row.Band.Columns.IndexOf( TIMESTAMP ) >= 0
						&& e.Row[TIMESTAMP] is FormattedDateTimeOffset
						&& ( (FormattedDateTimeOffset)e.Row[TIMESTAMP] )._dt != DateTimeOffset.MinValue )
					{
						// CacheData is false here so the callback is asked again on each request,
						// as the index it returns for a timestamp is not fixed by this class.
						e.Data = _indexForTimestamp( ( (FormattedDateTimeOffset)e.Row[TIMESTAMP] )._dt, (int)e.Row[UNIQUE_ID] );
						e.CacheData = false;
					}
					else
					{
						// Without a usable timestamp the unique id itself is shown and cached; the
						// unboxing cast needs an int in UNIQUE_ID and fails on null or other
						// types.
						e.Data = (int)e.Row[UNIQUE_ID];
						e.CacheData = true;
					}
				}
			};
		}

		/// <summary>
		/// Runs when the grid builds its layout, so saved column settings are applied to the
		/// columns that exist at that point.
		/// </summary>
		private void _grid_InitializeLayout( object sender, InitializeLayoutEventArgs e )
		{
			ReloadSettings();
		}

		private void _grid_MouseEnterElement( object sender, UIElementEventArgs e )
		{
			if ( e.Element.GetContext( typeof( UltraGridCell ) ) is UltraGridCell cell )
			{
				// Long cell text is cut for the tooltip: a 300-character value becomes its first
				// 247 characters plus "...", which gives 250 in total.
				if ( cell.Text.Length > 250 )
				{
					cell.ToolTipText = cell.Text.Substring( 0, 247 ) + "...";
				}
				else
				{
					cell.ToolTipText = cell.Text;
				}
			}
		}

		#region context menu functions
		/// <summary>
		/// Menu item text equals the column key, so the same text indexes the column; the
		/// visibility is mirrored into the ColumnSetting that ReloadSettings stored in the column's
		/// Tag.
		/// </summary>
		private void item_Click( object sender, System.EventArgs e )
		{
			MenuItem mItem = sender as MenuItem;
			mItem.Checked = !mItem.Checked;

			_grid.DisplayLayout.Bands[0].Columns[mItem.Text].Hidden = !_grid.DisplayLayout.Bands[0].Columns[mItem.Text].Hidden;

			ColumnSetting cs = _grid.DisplayLayout.Bands[0].Columns[mItem.Text].Tag as ColumnSetting;
			if ( cs != null )
			{
				cs.IsVisible = !_grid.DisplayLayout.Bands[0].Columns[mItem.Text].Hidden;
			}
		}

		private void filter_toggle_click( object sender, System.EventArgs e )
		{
			IsFilterRowVisible = !IsFilterRowVisible;
		}

		private void groupBy_toggle_click( object sender, System.EventArgs e )
		{
			_grid.DisplayLayout.GroupByBox.Hidden = !_grid.DisplayLayout.GroupByBox.Hidden;
		}

		/// <summary>
		/// Matches menu items to columns by key, so only columns that have an entry in the current
		/// menu are changed.
		/// </summary>
		private void showAllItems_click( object sender, System.EventArgs e )
		{
			foreach ( UltraGridColumn col in _grid.DisplayLayout.Bands[0].Columns )
			{
				if ( !_hiddenColumnKeys.Contains( col.Key ) )
				{
					//find the equivalent item in the contextMenu for the column
					foreach ( MenuItem mi in _grid.ContextMenu.MenuItems )
					{
						//Should only have to match label name to column key
						if ( mi.Text == col.Key.ToString() )
						{
							//set the check and grid column visible
							mi.Checked = true;
							_grid.DisplayLayout.Bands[0].Columns[mi.Text].Hidden = false;
							ColumnSetting cs = _grid.DisplayLayout.Bands[0].Columns[mi.Text].Tag as ColumnSetting;
							if ( cs != null )
							{
								cs.IsVisible = true;
							}
						}
					}
				}
			}
		}

		private void hideAllItems_click( object sender, System.EventArgs e )
		{
			foreach ( UltraGridColumn col in _grid.DisplayLayout.Bands[0].Columns )
			{
				if ( !_hiddenColumnKeys.Contains( col.Key ) )
				{
					//find the equivalent item in the contextMenu for the column
					foreach ( MenuItem mi in _grid.ContextMenu.MenuItems )
					{
						//Should only have to match label name to column key
						if ( mi.Text == col.Key.ToString() )
						{
							//clear the check and hide the grid column
							mi.Checked = false;
							_grid.DisplayLayout.Bands[0].Columns[mi.Text].Hidden = true;
							ColumnSetting cs = _grid.DisplayLayout.Bands[0].Columns[mi.Text].Tag as ColumnSetting;
							if ( cs != null )
							{
								cs.IsVisible = false;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the menu on each popup. Visible columns are inserted before the separator node
		/// in column order and are checked, and hidden ones are appended after it. For columns A
		/// visible, B hidden and C visible, the result is A, C, separator, B.
		/// </summary>
		private void ContextMenu_Popup( object sender, System.EventArgs e )
		{
			ContextMenu cm = sender as ContextMenu;

			LinkedList<MenuItem> newItems = new LinkedList<MenuItem>();

			LinkedListNode<MenuItem> sep = newItems.AddFirst( new MenuItem( "-" ) );

			foreach ( UltraGridColumn col in _grid.DisplayLayout.Bands[0].Columns )
			{
				if ( !_hiddenColumnKeys.Contains( col.Key ) )
				{
					MenuItem mi = new MenuItem( col.Key, new System.EventHandler( item_Click ) );
					if ( col.Hidden )
					{
						mi.Checked = false;
						newItems.AddLast( mi );
					}
					else
					{
						mi.Checked = true;
						newItems.AddBefore( sep, mi );
					}
				}
			}

			cm.MenuItems.Clear();
			for ( LinkedListNode<MenuItem> miNode = newItems.First; miNode != null; miNode = miNode.Next )
			{
				cm.MenuItems.Add( miNode.Value );
			}

			cm.MenuItems.Add( "-" );  //separator
			MenuItem filterToggle =
				new MenuItem( "Filter Row", new System.EventHandler( filter_toggle_click ) );
			// The check state follows the operand style, which the IsFilterRowVisible setter
			// switches between Default and None.
			filterToggle.Checked = _grid.DisplayLayout.Override.FilterOperandStyle != FilterOperandStyle.None;
			cm.MenuItems.Add( filterToggle );
			MenuItem groupByToggle =
				new MenuItem( "Group By Row", new System.EventHandler( groupBy_toggle_click ) );
			groupByToggle.Checked = !_grid.DisplayLayout.GroupByBox.Hidden;
			cm.MenuItems.Add( groupByToggle );
			MenuItem showAllColumns = new MenuItem( "Show All Columns", new System.EventHandler( showAllItems_click ) );
			cm.MenuItems.Add( showAllColumns );
			MenuItem hideAllColumns = new MenuItem( "Hide All Columns", new System.EventHandler( hideAllItems_click ) );
			cm.MenuItems.Add( hideAllColumns );


			newItems.Clear();

			UtilityMethods.RemoveSeparators( cm );
		}

		#endregion

		protected virtual void _grid_DoubleClickCell( object sender, DoubleClickCellEventArgs e )
		{
			_grid.PerformAction( UltraGridAction.ExpandRow );
		}

		/// <summary>
		/// Double-clicking a header toggles its sort indicator between None and Ascending only;
		/// descending is never set here.
		/// </summary>
		private void _grid_DoubleClickHeader( object sender, DoubleClickHeaderEventArgs e )
		{
			if ( e.Header.Column.SortIndicator == SortIndicator.None )
				e.Header.Column.SortIndicator = SortIndicator.Ascending;
			else
				e.Header.Column.SortIndicator = SortIndicator.None;
		}

		/// <summary>
		/// Paint runs on the UI thread after rows change, so it is where pending auto-scrolls are
		/// done and the status panels are refreshed.
		/// </summary>
		private void _grid_Paint( object sender, System.Windows.Forms.PaintEventArgs e )
		{
			checkForScroll();

			if ( _rowCount != null && _filteredCount != null )
			{
				_rowCount.Text = "Rows: " + _grid.Rows.FilteredInRowCount;
				// Filtered shows the rows hidden by the filter: with 100 rows of which 80 pass,
				// the panels read "Rows: 80" and "Filtered: 20".
				_filteredCount.Text = "Filtered: " + ( _grid.Rows.Count - ( _grid.Rows.FilteredInRowCount ) );
			}
		}

		protected override void ctrl_DragDrop( object sender, DragEventArgs e )
		{
			baseDragDrop( e );
		}

		protected override void ctrl_DragEnter( object sender, DragEventArgs e )
		{
			baseDragEnter( e );
		}

		private void _grid_KeyDown(object sender, KeyEventArgs e)
		{
			// With no cell selected and no cell being edited, Left and Right scroll the columns by
			// one line instead of moving between cells.
			if (_grid.Selected.Cells.Count == 0)
			{
				if (this._grid.ActiveCell == null || !this._grid.ActiveCell.IsInEditMode)
				{
					if (e.KeyCode == Keys.Left)
					{
						this._grid.ActiveColScrollRegion.Scroll(ColScrollAction.LineLeft);
						e.Handled = true;
					}
					else if (e.KeyCode == Keys.Right)
					{
						this._grid.ActiveColScrollRegion.Scroll(ColScrollAction.LineRight);
						e.Handled = true;
					}
				}
			}
		}

		private void _grid_AfterEnterEditMode( object sender, System.EventArgs e )
		{
			// Entering edit mode in a filter-row cell is ignored, so typing a filter does not
			// enable the detail button.
			if ( ( (UltraGrid)sender )?.ActiveCell is UltraGridFilterCell )
				return;
			this._enableDetailButton( true );
		}

		private void _grid_AfterSelectChange( object sender, AfterSelectChangeEventArgs e )
		{
			// Exactly one selected cell enables the button. Any other selection disables it,
			// unless the active cell is still in edit mode.
			if ( _grid.Selected.Cells.Count == 1 )
			{
				this._enableDetailButton( true );
			}
			else if ( this._grid.ActiveCell == null || !this._grid.ActiveCell.IsInEditMode )
			{
				this._enableDetailButton( false );
			}
		}

		public override void HandleMessage( Dictionary<string, object> diagInfo )
		{
			// Messages can arrive from other threads; BeginInvoke queues the work on the grid's
			// thread without making the caller wait.
			if ( _grid.InvokeRequired )
			{
				_grid.BeginInvoke( _hmd, diagInfo );
			}
			else
			{
				HandleMessageInvoked( diagInfo );
			}
		}

		public virtual void HandleMessageInvoked( Dictionary<string, object> message )
		{
			UltraDataSource dataSource = _grid.DataSource as UltraDataSource;
			// The row is added before any new columns, and each missing key is added to the band
			// while the row already exists.
			UltraDataRow dr = dataSource.Rows.Add();

			bool columnAdded = false;
			foreach ( KeyValuePair<string, object> kvp in message )
			{
				// Null values are skipped entirely, so a key seen only with null values never
				// becomes a column.
				if ( kvp.Value != null )
				{
					string key = UtilityMethods.TrimData(kvp.Key);

					if ( !dr.Band.Columns.Exists( key ) )
					{
						//TimeStamps need a special type index
						if ( string.Equals( key, TIMESTAMP, StringComparison.OrdinalIgnoreCase ) )
						{
							// Timestamp gets a typed column so the Sequence Number handler can
							// read the value back as a FormattedDateTimeOffset.
							dr.Band.Columns.Add( key, typeof( FormattedDateTimeOffset ) );
						}
						else if ( string.Equals( key, UNIQUE_ID, StringComparison.OrdinalIgnoreCase ) )
						{
							dr.Band.Columns.Add( key, typeof( int ) );
						}
						else
						{
							dr.Band.Columns.Add( key );
						}
						columnAdded = true;
					}

					if ( string.Equals( key, TIMESTAMP, StringComparison.OrdinalIgnoreCase ) )
					{
						if ( kvp.Value is DateTimeOffset kvpDateTimeOffsetValue )
						{
							dr[key] = new FormattedDateTimeOffset( kvpDateTimeOffsetValue );
						}
						else
						{
							dr[key] = new FormattedDateTimeOffset( DateTimeOffset.MinValue );
						}
					}
					else if ( string.Equals( key, UNIQUE_ID, StringComparison.OrdinalIgnoreCase ) )
					{
						// Unique ids are stored as int; this cast requires the boxed value to be
						// an int.
						dr[key] = (int)kvp.Value;
					}
					else
					{
						var timeString = UtilityMethods.TryGetTimeString(kvp.Value);

						dr[key] = UtilityMethods.TrimData(timeString);
					}
				}
			}

			// The value shown for this column comes from the CellDataRequested handler set up in
			// Initialize.
			dr[SEQUENCE_NUMBER] = null;

			// The check runs after the row is added. For example, with a ceiling of 1000 and a
			// deck of 800, the 1000th row triggers cleanup, which removes 200 rows.
			if ( dataSource.Rows.Count >= _logCeiling )
			{
				cleanup();
			}

			// Marks that the grid holds unseen rows; the next Paint scrolls down if auto-scrolling
			// is on.
			scrolledToBottom = false;

			//if a column was added tell the grid to reload its layout.
			if ( columnAdded )
			{
				// New columns would otherwise show with default width, visibility and position
				// until the settings were reapplied.
				ReloadSettings();
			}
		}

		/// <summary>
		/// Settings positions are 1-based, so a Position from 1 to the column count fills slot
		/// Position-1 of vispositions. Any other Position, such as 0 for a new column, sends the
		/// column to the end in a second pass. If two columns share a Position, the later one takes
		/// the slot.
		/// </summary>
		public override void ReloadSettings()
		{
			base.ReloadSettings();

			//This array will store the visible columns in the correct order.
			UltraGridColumn[] vispositions = new UltraGridColumn[_grid.DisplayLayout.Bands[0].Columns.Count];

			//store columns that had no visible position
			var nonVisibleColumns = new List<KeyValuePair<int, UltraGridColumn>>();
			bool dataAdded = false;

			TabSetting tabSettings = Preferences.Default.InterfaceSettings.GetTabSetting( _friendlyName );

			foreach ( UltraGridColumn col in _grid.DisplayLayout.Bands[0].Columns )
			{
				//Get the columns tab settings and store it in the column tag.
				ColumnSetting settings = tabSettings.GetColumnSetting( col.Key );
				// The ColumnSetting kept in the Tag lets the menu handlers update visibility in
				// the settings without looking them up again.
				col.Tag = settings;

				col.Hidden = !settings.IsVisible;
				col.Width = settings.Width;

				if ( string.Equals( col.Key, UNIQUE_ID, StringComparison.OrdinalIgnoreCase ) )
				{
					col.Hidden = true;
				}

				//Sequence Comparer
				if ( string.Equals( col.Key, SEQUENCE_NUMBER, StringComparison.OrdinalIgnoreCase )
					|| string.Equals( col.Key, LOCAL_SEQUENCE, StringComparison.OrdinalIgnoreCase )
					|| string.Equals( col.Key, SEQUENCE, StringComparison.OrdinalIgnoreCase ) )
				{
					// The sequence columns are compared with IntComparer and Timestamp with
					// TimeStampComparer for both sorting and filtering.
					col.SortComparer = new IntComparer();
					col.RowFilterComparer = new IntComparer();
				}
				//Timestamp Comparer
				if ( string.Equals( col.Key, TIMESTAMP, StringComparison.OrdinalIgnoreCase ) )
				{
					col.SortComparer = new TimeStampComparer();
					col.RowFilterComparer = new TimeStampComparer();
				}

				//Set the position, while the header is displayed first, that will
				//be at position 0. Header&Columns Visible Position are zero-based.
				if ( settings.Position <= vispositions.Length && settings.Position > 0 )
				{
					vispositions[settings.Position - 1] = col;
				}
				else
				{//this column did not have a position so we will store it
				 //in the KVP for a second pass after the visible positions are fixed.
					nonVisibleColumns.Add( new KeyValuePair<int, UltraGridColumn>( settings.Position, col ) );
					dataAdded = true;
				}
			}

			//Place the columns into the save positions
			for ( int i = 0; i < vispositions.Length; i++ )
			{
				if ( !( vispositions[i] is null ) )
				{
					// Each visible position is the array index, so slot i of vispositions becomes
					// VisiblePosition i.
					vispositions[i].Header.VisiblePosition = i;
				}
			}

			//Sort the list by position
			nonVisibleColumns.Sort( ( x, y ) => x.Key.CompareTo( y.Key ) );

			//Second pass of columns that had invalid Position's
			foreach ( KeyValuePair<int, UltraGridColumn> invalidColumn in nonVisibleColumns )
			{
				invalidColumn.Value.Header.VisiblePosition = Int32.MaxValue;
			}

			GridCellMaxLines = Preferences.Default.InterfaceSettings.DisplaySettings.GridCellMaxHeight;
			LogCeiling = Preferences.Default.InterfaceSettings.DisplaySettings.LogCeiling;
			LogDeck = Preferences.Default.InterfaceSettings.DisplaySettings.LogDeck;
			this.IsFilterRowVisible = tabSettings.IsFilterRowVisible;

			// Columns without a valid position were just placed, so their resulting positions are
			// written back to the settings.
			if ( dataAdded ) { saveSettings(); }

			// Applied last because the loop above sets Hidden from the saved settings, which could
			// otherwise show these columns.
			foreach ( UltraGridColumn col in _grid.DisplayLayout.Bands[0].Columns )
			{
				if ( _hiddenColumnKeys.Contains( col.Key ) )
				{
					col.Hidden = true;
				}
			}
		}

		/// <summary>
		/// Saves the current filter-row flag and every grid column's layout into the settings entry
		/// named by _friendlyName.
		/// </summary>
		public void saveSettings()
		{
			TabSetting tabSetting = Preferences.Default.InterfaceSettings.GetTabSetting( _friendlyName );
			tabSetting.IsFilterRowVisible = this.IsFilterRowVisible;

			saveSettings( tabSetting, _grid.DisplayLayout.Bands[0].Columns );
		}

		public void saveSettings( TabSetting tabSetting, ColumnsCollection gridColumns )
		{
			// Vacancies are collected before the loop changes any positions, so they reflect
			// stored settings for columns this grid does not have.
			SortedList<int, ColumnSetting> vacancies = missingFields( tabSetting, gridColumns );
			foreach ( UltraGridColumn col in gridColumns )
			{
				ColumnSetting cs = tabSetting.GetColumnSetting( col.Key );

				if ( cs != null )
				{
					// VisiblePosition is zero-based and settings are 1-based, which matches the
					// Position-1 slotting in ReloadSettings.
					cs.Position = col.Header.VisiblePosition + 1;
					cs.IsVisible = !col.Hidden;
					cs.Width = col.Width;
				}
			}
			adjustFields( tabSetting, vacancies );
		}

		/// <summary>
		/// Returns the settings of columns missing from the grid, keyed and ordered by stored
		/// Position; SortedList.Add throws if two such settings share a Position.
		/// </summary>
		private SortedList<int, ColumnSetting> missingFields( TabSetting tabSetting, ColumnsCollection gridColumns )
		{
			var invalidColumns = new SortedList<int, ColumnSetting>();

			foreach ( ColumnSetting csetting in tabSetting.ColumnSettings )
			{
				if ( csetting != null )
				{
					if ( !( gridColumns.Exists( csetting.Name ) ) )
					{
						invalidColumns.Add( csetting.Position, csetting );
					}
				}
			}

			return invalidColumns;
		}

		/// <summary>
		/// For each vacancy, every other setting at or after that position moves up by one, so the
		/// absent column keeps its slot. If the grid saved A at 1 and B at 2 and absent X holds 2,
		/// B becomes 3. With several vacancies the shifts add up.
		/// </summary>
		private void adjustFields( TabSetting tabSetting, SortedList<int, ColumnSetting> vacancies )
		{
			foreach ( KeyValuePair<int, ColumnSetting> kvp in vacancies )
			{
				foreach ( ColumnSetting order in tabSetting.ColumnSettings )
				{
					if ( order != null )
					{
						if ( order.Position >= kvp.Value.Position )
						{
							if ( !( vacancies.ContainsValue( order ) ) )
							{
								order.Position = order.Position + 1;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Whole selected rows take priority over selected cells; with neither, only the text
		/// selected inside the active cell is copied.
		/// </summary>
		public void CopySelected()
		{
			if ( _grid.Selected.Rows.Count > 0 )
			{
				rowCopy();
				return;
			}

			if ( _grid.Selected.Cells.Count > 0 )
			{
				cellCopy();
				return;
			}

			if ( _grid.ActiveCell != null )
			{
				if ( !( String.IsNullOrEmpty( _grid.ActiveCell.SelText ) ) )
				{
					Clipboard.SetText( _grid.ActiveCell.SelText );
				}
			}
		}

		public void SelectAllRows()
		{
			if ( _grid.Rows.Count > 0 )
			{
				// Selects every row in the grid's full row collection in a single AddRange.
				_grid.Selected.Rows.AddRange( (UltraGridRow[])_grid.Rows.All );
			}
		}

		/// <summary>
		/// searchString is used as a regular expression, so its special characters keep their
		/// meaning. A reverse search starts at the last row and last column. The result is 0 when
		/// doSearch is false.
		/// </summary>
		public int Find( string searchString, bool doSearch, bool searchWholeWord, bool matchCase, bool reverse )
		{
			#region search
			if ( doSearch )
			{
				if ( reverse )
				{
					return searchBackward( searchString, searchWholeWord, matchCase, _grid.Rows.Count - 1, _grid.Rows.Band.Columns.Count - 1 );
				}
				return searchForward( searchString, searchWholeWord, matchCase, 0, 0 );
			}
			#endregion
			return 0;
		}

		public int FindNext( string searchString, bool doSearch, bool searchWholeWord, bool matchCase, bool reverse )
		{
			#region find next
			if ( doSearch )
			{
				int iStart = 0;
				int jStart = 0;   //default will be the upper left corner
				if ( _grid.Selected.Cells.Count == 1 ) //get the next cell if one is selected
				{
					UltraGridCell cell = _grid.Selected.Cells[0];
					iStart = cell.Row.Index;
					// Starting one column past the selected cell avoids matching it again. If that
					// index equals the column count, the inner loop is skipped and the search
					// continues at the next row.
					jStart = cell.Column.Index + 1;
				}
				return searchForward( searchString, searchWholeWord, matchCase, iStart, jStart );
			}
			_grid.Selected.Cells.Clear();
			return -1;
			#endregion
		}

		public int FindPrev( string searchString, bool doSearch, bool searchWholeWord, bool matchCase, bool reverse )
		{
			#region find previous
			if ( doSearch )
			{
				int iStart = _grid.Rows.Count - 1;              //default is the lowerright corner
				int jStart = _grid.Rows.Band.Columns.Count - 1;

				if ( _grid.Selected.Cells.Count == 1 )       //get the previous cell if one is selected
				{
					UltraGridCell cell = _grid.Selected.Cells[0];
					iStart = cell.Row.Index;
					// A column index of -1 skips the rest of this row, and the search continues at
					// the last column of the row above.
					jStart = cell.Column.Index - 1;
				}

				return searchBackward( searchString, searchWholeWord, matchCase, iStart, jStart );
			}
			_grid.Selected.Cells.Clear();
			return -1;
			#endregion
		}

		/// <summary>
		/// Reads the value from the underlying data row by column key, so the detail window gets
		/// the stored value; a null value passes null to DetailView.
		/// </summary>
		public void viewDetails()
		{
			if ( _grid.Selected.Cells.Count > 0 )
			{
				UltraGridRow row = _grid.Selected.Cells[0].Row;
				UltraGridColumn column = _grid.Selected.Cells[0].Column;
				DetailView dv = new DetailView( ( row.ListObject as UltraDataRow )[column.Key]?.ToString() );
				dv.Show();
			}
			else if ( _grid.ActiveCell != null )
			{
				UltraGridRow row = _grid.ActiveCell.Row;
				UltraGridColumn column = _grid.ActiveCell.Column;
				UltraDataRow dataRow = row.ListObject as UltraDataRow;
				if ( dataRow != null )
				{
					DetailView dv = new DetailView( dataRow[column.Key]?.ToString() );
					dv.Show();
				}
			}
		}

		/// <summary>
		/// clears the data table
		/// </summary>
		public override void Clear()
		{
			( _grid.DataSource as UltraDataSource ).Rows.Clear();
			_grid.Rows.DeallocateCells( true );
		}

		public void LoadTable( UltraDataSource data )
		{
			if ( data is null ) { return; }

			UltraDataSource thisDataSource = _grid.DataSource as UltraDataSource;

			// Maps each source column index to the index of the column with the same key here. For
			// example, source columns Timestamp and Message against local Sequence Number and
			// Message give the mapping [2, 1] once Timestamp is appended.
			int[] columnIndexes = new int[data.Band.Columns.Count];

			foreach ( UltraDataColumn dataCol in data.Band.Columns )
			{
				if ( !( thisDataSource.Band.Columns.Exists( dataCol.Key ) ) )
				{
					thisDataSource.Band.Columns.Add( dataCol.Key, dataCol.DataType );
				}
			}

			foreach ( UltraDataColumn dataCol in data.Band.Columns )
			{
				int fromIndex = dataCol.Index;
				int toIndex = thisDataSource.Band.Columns[dataCol.Key].Index;
				columnIndexes[fromIndex] = toIndex;
			}

			foreach ( UltraDataRow row in data.Rows )
			{
				// Each array is sized to the local columns, so any column the source lacks stays
				// null in the copied row.
				object[] values = new object[thisDataSource.Band.Columns.Count];
				for ( int i = 0; i < data.Band.Columns.Count; i++ )
				{
					values[columnIndexes[i]] = row[i];
				}
				thisDataSource.Rows.Add( values );
			}
		}

		#region Status Bar functions

		/// <summary>
		/// Updates the status bar.
		/// </summary>
		/// <param name="RowCount">The row count.</param>
		/// <param name="FilteredCount">The filtered count.</param>
		public override void updateStatusBar( StatusBarPanel RowCount, StatusBarPanel FilteredCount )
		{
			// The panels are kept so that later Paint events keep their counts current.
			_rowCount = RowCount;
			_filteredCount = FilteredCount;

			RowCount.Text = "Rows: " + _grid.Rows.FilteredInRowCount;
			FilteredCount.Text = "Filtered: " + ( _grid.Rows.Count - ( _grid.Rows.FilteredInRowCount ) );

		}

		#endregion

		protected delegate void HandleMessageDelegate( Dictionary<string, object> message );

		public UltraGrid Table { get => _grid; }
		public string Type => _token;
		public string FriendlyName { get => _friendlyName; set => _friendlyName = value; }
		public DateTime StartDate => _startDate;

		public bool Scrolling
		{
			get => autoscrolling;
			// Turning auto-scrolling on scrolls to the last row at once, without waiting for new
			// rows.
			set
			{
				this.autoscrolling = value;
				if ( value ) { scrollDown(); }
			}
		}

		public int LogCeiling { get => _logCeiling; set => _logCeiling = value; }
		public int LogDeck { get => _logDeck; set => _logDeck = value; }
		public int GridCellMaxLines
		{
			get => _grid.DisplayLayout.Override.RowSizingAutoMaxLines;
			set => _grid.DisplayLayout.Override.RowSizingAutoMaxLines = value;
		}

		public bool IsColumnHidden( string columnKey ) { return _hiddenColumnKeys.Contains( columnKey ); }

		public bool IsFilterRowVisible
		{
			get => _isFilterRowVisible;
			set
			{
				_isFilterRowVisible = value;
				// The filter row is shown or hidden through the operand style; saveSettings
				// persists the flag with the tab settings.
				_grid.DisplayLayout.Override.FilterOperandStyle = _isFilterRowVisible ? FilterOperandStyle.Default : FilterOperandStyle.None;
			}
		}

		/// <summary>
		/// Removes rows from index 0, the oldest appended, until the count equals _logDeck. At
		/// least one row is always removed, even when _logDeck is not below the current count.
		/// </summary>
		protected void cleanup()
		{
			int howManyToRemove = _grid.Rows.Count - _logDeck;
			howManyToRemove = ( howManyToRemove > 0 ) ? howManyToRemove : 1;

			for ( int i = 0; i < howManyToRemove; i++ )
			{
				( _grid.DataSource as UltraDataSource ).Rows.RemoveAt( 0 );
			}
		}

		#region Scrolling

		protected void checkForScroll()
		{
			// Scrolls only when rows arrived since the last scroll and auto-scrolling is on; off
			// the UI thread the scroll is queued through BeginInvoke.
			if ( !scrolledToBottom
				 && autoscrolling )
			{
				if ( _grid.InvokeRequired )
				{
					ScrollToBottom scroll = new ScrollToBottom( scrollDown );
					this.BeginInvoke( scroll );
				}
				else
				{
					scrollDown();
				}
			}
		}

		protected void scrollDown()
		{
			// The flag is set before scrolling, so Paint events caused by the scroll do not start
			// another one.
			scrolledToBottom = true;

			// Scroll down to the last row if not scrolled to the bottom.
			_grid.ActiveRowScrollRegion.Scroll( RowScrollAction.LastItem );
		}

		#endregion

		#region Copy Helpers

		/// <summary>
		/// Produces tab-separated text with a tab after every cell, including the last, and one
		/// newline per selected row.
		/// </summary>
		private void rowCopy()
		{
			StringBuilder selectedRows = new StringBuilder();

			foreach ( UltraGridRow row in _grid.Selected.Rows )
			{
				foreach ( UltraGridCell cell in row.Cells )
				{
					selectedRows.Append( cell.Text + "\t" );
				}
				selectedRows.Append( "\n" );
			}
			Clipboard.SetText( selectedRows.ToString() );
		}

		/// <summary>
		/// Groups the selected cells by row in order of each row's first appearance, building each
		/// row's text in its Tag. Any earlier Tag value on those rows is replaced.
		/// </summary>
		private void cellCopy()
		{
			List<UltraGridRow> selectedRows = new List<UltraGridRow>();

			foreach ( UltraGridCell cell in _grid.Selected.Cells )
			{
				if ( !selectedRows.Contains( cell.Row ) )
				{
					selectedRows.Add( cell.Row );
				}
			}

			foreach ( UltraGridRow row in selectedRows )
			{
				row.Tag = new StringBuilder();
			}

			foreach ( UltraGridCell cell in _grid.Selected.Cells )
			{
				( cell.Row.Tag as StringBuilder ).Append( cell.Text + "\t" );
			}

			StringBuilder copyString = new StringBuilder();
			foreach ( UltraGridRow row in selectedRows )
			{
				copyString.Append( ( row.Tag as StringBuilder ).ToString() + "\n" );
			}

			Clipboard.SetText( copyString.ToString() );
		}

		#endregion

		#region Searching

		private int searchForward( string searchString, bool searchWholeWord, bool matchCase, int iStart, int jStart )
		{
			Regex r = null;
			string patString = searchString;
			if ( searchWholeWord )
			{
				// Wraps the pattern in word boundaries, so "err" matches "err" but not "error".
				patString = @"\b(" + searchString + @")\b";
			}
			if ( matchCase )
			{
				r = new Regex( patString );
			}
			else
			{
				r = new Regex( patString, RegexOptions.IgnoreCase );
			}

			int rowCount = _grid.Rows.Count;

			for ( int i = iStart; i < rowCount; i++ )
			{
				UltraGridRow row = _grid.Rows[i];
				int colCount = row.Cells.Count;
				// Cells are visited by collection index, not by on-screen position, so the search
				// order follows the order in which columns were added.
				for ( int j = jStart; j < colCount; j++ )
				{
					UltraGridCell cell = row.Cells[j];
					string s = cell.Text;
					if ( r.Match( s ).Success )
					{
						_grid.Selected.Cells.Clear();
						_grid.Selected.Cells.Add( cell );
						_grid.ActiveRowScrollRegion.ScrollCellIntoView( cell, _grid.ActiveColScrollRegion );
						return 1;
					}
				}
				jStart = 0;
			}
			_grid.Selected.Cells.Clear();
			// The search does not wrap around; reaching the last row returns -1 and clears the
			// selection.
			return -1;
		}

		private int searchBackward( string searchString, bool searchWholeWord, bool matchCase, int iStart, int jStart )
		{
			Regex r = null;
			string patString = searchString;
			if ( searchWholeWord )
			{
				patString = @"\b(" + searchString + @")\b";
			}
			if ( matchCase )
			{
				r = new Regex( patString );
			}
			else
			{
				r = new Regex( patString, RegexOptions.IgnoreCase );
			}

			int rowCount = _grid.Rows.Count;

			// The upper bound guards a start row past the end. The column bound is reset after the
			// first row, so only the starting row honors jStart.
			for ( int i = iStart; i >= 0 && i < rowCount; i-- )
			{
				UltraGridRow row = _grid.Rows[i];
				for ( int j = jStart; j >= 0; j-- )
				{
					UltraGridCell cell = row.Cells[j];
					string s = cell.Text;
					if ( r.Match( s ).Success )
					{
						_grid.Selected.Cells.Clear();
						_grid.Selected.Cells.Add( cell );
						_grid.ActiveRowScrollRegion.ScrollCellIntoView( cell, _grid.ActiveColScrollRegion );
						return 1;
					}
				}
				jStart = _grid.Rows.Band.Columns.Count - 1;
			}
			_grid.Selected.Cells.Clear();
			return -1;
		}

		#endregion
	}
}
