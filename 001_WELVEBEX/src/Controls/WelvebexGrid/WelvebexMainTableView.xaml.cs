using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using WELVEBEX.Messages;
using WELVEBEX.Model;
using WELVEBEX.Model.Sqlite;
using WELVEBEX.Services.Interfaces;
using WELVEBEX.Utils;
using WELVEBEX.ViewModel;
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.DataGrid.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EditCrimpsList = System.Collections.Generic.List<WELVEBEX.ViewModel.CrimpViewModel>;
using Plugin.Localization;

namespace WELVEBEX.Controls.WelvebexGrid
{
    public abstract partial class WelvebexMainTableView : ContentView, IBusyNotifier
    {
        #region Class level variables
        /// <summary>
        /// Static, so every instance of this view shares one normal-mode row-tap gate; setting it
        /// from one instance changes it for all.
        /// </summary>
        public static bool rowTapSuppresed;
        /// <summary>
        /// Grid row handle of the crimp last opened by a tap or by next/previous; the navigation
        /// handler steps from here.
        /// </summary>
        private int _currentCrimpRowValue;
        /// <summary>
        /// Crimps ticked in edit mode. Each entry is added or removed in step with its IsChecked
        /// flag, so the two must always be changed together.
        /// </summary>
        protected EditCrimpsList EditCrimpsList = new EditCrimpsList();
        /// <summary>
        /// True outside edit mode. OnRowTapEdit returns at once while this is set, so only
        /// normal-mode taps act.
        /// </summary>
        private bool editRowTapSuppressed = true;
        /// <summary>
        /// True means the next Select command ticks every row; false means it clears them. EditGrid
        /// sets it back to true on each entry to edit mode.
        /// </summary>
        private bool SelectAllFlag = true;
        private IPicturePicker _picturePicker;
        #endregion

        #region Public, Protected, Internal members
        protected GridControl Grid { get; set; }

        // This ViewModel must be overridden with extended or derived model in extended classes
        public GridViewModel ViewModel { get; protected set; }
        #endregion

        #region C'stor, destructor, event handler, delegates, interfaces, overridden methods
        /// <summary>
        /// This constructor initialized the child controls
        /// </summary>
        public WelvebexMainTableView()
        {
            // Must run first: devGrid, editPanel, the labels and overlayMenuView only exist after
            // the XAML is loaded.
            InitializeComponent();

            // Initialize the grid
            ViewModel = new GridViewModel();
            ViewModel.IsGridVisible = false;            // Hide the grid initially
            // Grid is the protected handle derived views use; it always refers to the devGrid
            // declared in XAML.
            Grid = devGrid;
            Grid.CustomizeCell += Grid_CustomizeCell;

            // Setting themes
            ThemeManager.ThemeName = ThemeNames.Light;
            // The theme is read after ThemeName is set, so these customizations apply to the light
            // theme; RefreshTheme below pushes them to the grid.
            var theme = ThemeManager.Theme;
            theme.GridControlCustomizer.BackgroundColor = Color.Transparent;

            // Headers get 13 on tablet and 20 on phone; body cells further down stay at 13 on
            // every idiom.
            var defaultCellFont = new ThemeFontAttributes(
                Device.OnPlatform("ABBvoice", "Arial", "Arial"),
                Device.Idiom == TargetIdiom.Tablet ? 13 : 20,
                FontAttributes.None,
                Color.FromHex("323232"));

            // Tablet overrides the XAML sizes of the empty-grid labels (Large and 17).
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                NoRecordsLabel.FontSize = 16;
                SelectDataEmptyGridLabel.FontSize = 14;
            }

            theme.HeaderCustomizer.Font = defaultCellFont;
            theme.HeaderCustomizer.BackgroundColor = Color.FromHex("FCFDFC");

            theme.CellCustomizer.SelectionColor = Color.FromHex("83D1FB");
            theme.CellCustomizer.SelectionFontColor = Color.Black;
            theme.CellCustomizer.Font = new ThemeFontAttributes(
                Device.OnPlatform("ABBvoice", "Arial", "Arial"),
                13,
                FontAttributes.None,
                Color.FromHex("323232"));

            // ThemeManager.RefreshTheme is also how row colours are redrawn after IsChecked
            // changes elsewhere in this class.
            ThemeManager.RefreshTheme();

            // Used only to check that a picture file exists before it is listed with a crimp.
            _picturePicker = DependencyService.Get<IPicturePicker>();

            // Setting grid properties
            Grid.AutoGenerateColumnsMode = AutoGenerateColumnsMode.None;
            // Only the edit-mode handler is hooked here; OnRowTap is internal and attached
            // elsewhere.
            Grid.RowTap += OnRowTapEdit;  // Edit mode row tap
            rowTapSuppresed = false;      // Normal mode row tap

            // Marks the grid as needing data; ResetFiltersAndInitialize clears this flag before
            // reloading.
            App.IsGridRefreshNeeded = true;
        }

        // The grid that subscribed last: the one of the main page that shows.
        private static WelvebexMainTableView _subscribedView;

        /// <summary>
        /// Unsubscribes the grid that subscribed last (this one, or that of a main page since
        /// replaced) before subscribing, so only the shown main page's grid handles the messages.
        /// </summary>
        public void AddSubscription()
        {
            var previous = _subscribedView ?? this;
            _subscribedView = this;
            MessagingCenter.Unsubscribe<Application, CrimpUpdatedMessage>(previous, "CrimpUpdatedMessage");
            MessagingCenter.Unsubscribe<Application, CrimpRetrievedMessage>(previous, "CrimpRetrievedMessage");
            MessagingCenter.Unsubscribe<Application, CrimpsUploadedMessage>(previous, "CrimpsUploadedMessage");
            MessagingCenter.Unsubscribe<Application, ShowHideOverlayMessage>(previous, "ShowHideOverlayMessage");
            // CrimpsDownloadedMessage is keyed on the "CrimpsUploadedMessage" string, the same
            // string the upload subscription uses. The typed argument keeps the two apart.
            MessagingCenter.Unsubscribe<Application, CrimpsDownloadedMessage>(previous, "CrimpsUploadedMessage");
            MessagingCenter.Unsubscribe<Application, CrimpNextPreviousMessage>(previous, "CrimpNextPreviousMessage");


            // The view is the subscriber and Application.Current the sender filter, so MainPage's
            // own entries (subscribed as Application.Current) are not matched by the calls above.
            MessagingCenter.Subscribe<Application, CrimpUpdatedMessage>(this, "CrimpUpdatedMessage", OnCrimpUpdatedMessage, Application.Current);
            MessagingCenter.Subscribe<Application, CrimpRetrievedMessage>(this, "CrimpRetrievedMessage", OnCrimpRetrievedMessage, Application.Current);
            MessagingCenter.Subscribe<Application, CrimpsUploadedMessage>(this, "CrimpsUploadedMessage", OnCrimpsUploadedMessage, Application.Current);
            MessagingCenter.Subscribe<Application, ShowHideOverlayMessage>(this, "ShowHideOverlayMessage", OnOverlayMessage, Application.Current);
            // Keyed on the same string as the upload subscription; only senders passing a
            // CrimpsDownloadedMessage reach OnCrimpsDownloadedMessage.
            MessagingCenter.Subscribe<Application, CrimpsDownloadedMessage>(this, "CrimpsUploadedMessage", OnCrimpsDownloadedMessage, Application.Current);
            MessagingCenter.Subscribe<Application, CrimpNextPreviousMessage>(this, "CrimpNextPreviousMessage", OnCrimpNextPreviousMessage, Application.Current);
        }

        /// <summary>
        /// Colours are chosen in this order: odd rows are shaded first, then selection makes the
        /// row white, then the crimp's own state overrides both.
        /// </summary>
        private void Grid_CustomizeCell(CustomizeCellEventArgs e)
        {
            // Need rows to be in alternating colors
            if ((e.RowHandle % 2) == 1)
                // I need to have this set here even though grid cell's default fonts can be set in c'stor
                // The initial default colors when devexepress grid control sets grid decides that it needs to refresh the cell. 
                // This forces the original default colors to load up and not the custom colors. Hence needs to be set in teh Grid_CustomizeCell method and not in the c'stor
                e.BackgroundColor = Color.FromHex("FAFAFA");

            // Later in this method, the checked or alternating colour replaces this white whenever
            // the row holds a CrimpViewModel.
            if (e.IsSelected)
                e.BackgroundColor = Color.FromHex("FFFFFF");

            // Rows without a CrimpViewModel, such as group rows, keep only the alternating or
            // selection colour set above.
            var row = devGrid.GetRow(e.RowHandle);
            if (row != null && row.DataObject is CrimpViewModel)
            {
                var data = row.DataObject as CrimpViewModel;

                // Set the color of the text for error rows - Set it at the grid level
                if (!data.CrimpResult)
                    e.ForeColor = Color.FromHex("#FF6600");
                else if (data.IsNew)
                    e.ForeColor = Color.FromHex("0C74DA");
                // A ticked row turns blue-grey. A passing crimp's text turns black, while a failed
                // crimp keeps its orange text.
                if (data.IsChecked)
                {
                    if (data.CrimpResult)
                        e.ForeColor = Color.Black;
                    e.BackgroundColor = Color.FromHex("DDEDFD");
                }
                else if ((e.RowHandle % 2) == 1)
                    e.BackgroundColor = Color.FromHex("FAFAFA");
                else
                    e.BackgroundColor = Color.FromHex("FFFFFF");
            }

            // Without Handled, the grid applies its own default colours over these.
            e.Handled = true;   // Setting handled to true to prevent the grid from making a call to finalize the heavy cell object
        }

        // Suppress the default grid behaview. Hence grid row tap can be suppressed remotely
        public void SuppreseGridRowTap()
        {
            rowTapSuppresed = true;
        }

        // Allow the default grid behavier.  Hence grid row tap can be allowed remotely
        public void ContinueGridRowTap()
        {
            rowTapSuppresed = false;
        }

        public void RefreshContent()
        {
            Grid.RefreshData();
        }
        #endregion

        #region Orchestratory methods
        // Handler called when grid row is tapped
        internal async void OnRowTap(object sender, RowTapEventArgs e)
        {
            // Taps are ignored while edit mode or the open overlay menu holds the normal-mode
            // gate.
            if (!rowTapSuppresed)
            {
                // Saved so next/previous navigation steps from the tapped row.
                _currentCrimpRowValue = e.RowHandle;

                // Get the data row data for the tapped row
                var rowObject = Grid.GetRow(e.RowHandle);
                // The as-cast gives null for a row that is not a crimp, and the next line would
                // throw.
                var item = rowObject.DataObject as CrimpViewModel;
                // The image list is rebuilt from the database on every open, so stale entries are
                // dropped.
                item.ListOfImages.Clear();

                // Now get all the pictures
                var pictures = await App.WELVEBEXApp.LocalDatabase.GetPicturesByCrimpID(item.DbID);

                // Convert the saved pictures to CrimpPictureData model
                foreach (var picture in pictures)
                {
                    CrimpPictureData data = new CrimpPictureData();
                    data.PictureCreateDate = picture.CreateDate;
                    data.PictureFilePath = picture.FilePath;
                    data.PictureFileSize = picture.FileSize;
                    // Lists only pictures that are not archived, not yet uploaded and still
                    // present on disk. Next/previous navigation skips the upload check.
                    if (!picture.IsArchived)
                    {
                        // Bugfix:  During upload this works but when printing it fails. Should be a bug on the image file issue.
                        if (!picture.DateUploaded.HasValue &&
                            _picturePicker.FileExists(data.PictureFilePath))
                            item.ListOfImages.Add(data);
                    }
                }

                // RowCrimpValue and CrimpsCount let the receiver show the position, e.g. row 4 of
                // 12.
                item.RowCrimpValue = e.RowHandle;
                item.CrimpsCount = Grid.RowCount;

                // Notify  interested listeners about this crimp selected
                MessagingCenter.Send(Application.Current, "CrimpSelectedMessage",
                                     new CrimpSelectedMessage(item)
                    );
            }
        }

        // Initialize data
        public abstract Task InitializeData();

        #region Row tap action
        /// <summary>
        /// Entering edit mode: normal taps are blocked and ticking taps are allowed; the two flags
        /// are swapped back on delete or cancel.
        /// </summary>
        internal void EditGrid()
        {
            SelectAllFlag = true;
            rowTapSuppresed = true;
            editRowTapSuppressed = false;
        }

        internal async Task EditGridDelete()
        {
            // With nothing ticked, no question is shown and nothing is deleted.
            if (EditCrimpsList.Count > 0 && // Delete only if the item is checked
                await MessageCenter.DisplayQuestion(CrossLocalization.Current["alertBodyDeleteCrimpsGrid"],
                                             CrossLocalization.Current["alertTitleDeleteCrimpsGrid"])
                )
            {
                try
                {
                    // The busy overlay is shown before the delete. The short delay gives it a
                    // chance to appear before the work starts.
                    OnPerformingAction(this,
                        new ActionEventArgs() { IsBusy = true, Message = CrossLocalization.Current["alertDeletingCrimps"] });
                    await Task.Delay(100);
                    await DeleteCrimps(EditCrimpsList);
                    await editPanel.CommitDelete();
                }
                finally
                {
                    // The finally block always hides the busy overlay, at least one second later,
                    // even if the delete throws.
                    await Task.Delay(App.ShortDelay);
                    OnPerformingAction(this, new ActionEventArgs() { IsBusy = false });
                }

            }
        }

        /// <summary>
        /// Order matters: the crimps are taken out of the view model first, then deleted from the
        /// database, then their checks are cleared. Passing EditCrimpsList itself is allowed,
        /// because this loop only reads the list; it is cleared later.
        /// </summary>
        internal async Task DeleteCrimps(IList<CrimpViewModel> CrimpList)
        {
            var lstCrimpDBIDs = new List<int>();
            try
            {
                foreach (var crimp in CrimpList)
                {
                    lstCrimpDBIDs.Add(crimp.DbID);
                    // Update the grid
                    ViewModel.RemoveCrimp(crimp);
                }
                // Rebuilds the filtered list the grid binds to, after the removals above.
                ViewModel.RefreshFilteredCrimps();
            }
            catch (Exception e)
            {
                throw e;
            }
            // Deletion is by DbID; the list holds one ID per crimp in CrimpList, duplicates
            // included.
            await App.WELVEBEXApp.LocalDatabase.DeleteCrimps(lstCrimpDBIDs);

            try
            {
                // Clears the checks on the edit list, not on CrimpList, so any crimps left ticked
                // are reset too.
                foreach (var crimp in EditCrimpsList)
                {
                    crimp.IsChecked = false;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            EditCrimpsList.Clear();

            // Updates IsEmptyGrid so the empty-state labels appear once the last crimp is gone.
            HideOrShowGrid();

            // Leaves edit mode: normal taps work again.
            rowTapSuppresed = false;
            editRowTapSuppressed = true;
            ThemeManager.RefreshTheme();
        }

        /// <summary>
        /// Unticks every crimp and leaves edit mode without deleting anything.
        /// </summary>
        internal void EditGridCancel()
        {
            // Clear the checkmarked rows
            try
            {
                foreach (var crimp in EditCrimpsList)
                    crimp.IsChecked = false;
            }
            catch (Exception e)
            {
                throw e;
            }
            EditCrimpsList.Clear();

            // Unsuppress the grid row behavior
            rowTapSuppresed = false;
            editRowTapSuppressed = true;
            ThemeManager.RefreshTheme();
        }

        /// <summary>
        /// Toggles between ticking all visible rows and clearing all ticks.
        /// </summary>
        internal void EditGridSelectUnselect()
        {
            if (SelectAllFlag)
            {
                SelectAllFlag = false;
                // Iterate each row and set the value for 
                int lastRow = Grid.RowCount;
                for (int i = 0; i < lastRow; i++)
                {
                    var item = Grid.GetRow(i).DataObject as CrimpViewModel;
                    item.IsChecked = true;
                    // The Contains check stops a crimp that was already ticked from being added
                    // twice.
                    if (!EditCrimpsList.Contains(item))
                        EditCrimpsList.Add(item);
                }
                ThemeManager.RefreshTheme();
            }
            else
            {
                SelectAllFlag = true;
                try
                {
                    foreach (var crimp in EditCrimpsList)
                        crimp.IsChecked = false;
                }
                catch (Exception e)
                {
                    throw e;
                }
                EditCrimpsList.Clear();
                // Do the refresh on all the rows
                ThemeManager.RefreshTheme();
            }
        }
        #endregion

        #region Edit mode codes
        internal void OnRowTapEdit(object sender, RowEventArgs e)
        {
            // Sometimes another row tap may retrigger the row selection
            // Eg: The example is CANCEL button on the edit mode. When crimp is selected for edit and then cancelled, and the rowhandle is different from the selectedhandle, an actual row tap is triggered
            if (editRowTapSuppressed)
                return;
            // row_index is read but never used below.
            var row = Grid.GetRow(e.RowHandle);
            var row_index = row.RowHandle;

            var item = row.DataObject as CrimpViewModel;
            // Flipping the flag and toggling list membership stay in step only while the two
            // already agree.
            item.IsChecked = !item.IsChecked;
            ThemeManager.RefreshTheme();
            // Using the IsChecked flag to either uncheck or add to list
            if (!EditCrimpsList.Contains(item))
                EditCrimpsList.Add(item);
            else
                EditCrimpsList.Remove(item);

        }
        #endregion

        private class DataObject
        {
            public bool IsChecked { get; set; }
        }

        public RowEditMode RowEditMode { get; set; }

        /// <summary>
        /// Only handles messages that carry a crimp and at least one change; other messages are
        /// ignored.
        /// </summary>
        private async void OnCrimpUpdatedMessage(object sender, CrimpUpdatedMessage message)
        {
            if (message.Crimp != null && message.CountChanges != 0)
            {
                var saved_crimp = await App.WELVEBEXApp.LocalDatabase.GetCrimp(message.Crimp.DbID);
                if (saved_crimp != null)
                {
                    // Update the crimp data
                    // This is the callback from the AddEditPopUp
                    // The CrimpViewmodel is stored in the dictionary with the reference of this and the data gets updated during restore
                    // Hence we need to go an update only the Database Sqlite crimp and upsert the DB with the new data
                    saved_crimp.Location = message.Crimp.Location;
                    // The stored Torque is taken from TorqueImperial.
                    saved_crimp.Torque = message.Crimp.TorqueImperial;
                    saved_crimp.Notes = message.Crimp.Notes;
                    saved_crimp.IsApproved = message.Crimp.IsApproved;
                    saved_crimp.Comment = message.Crimp.Comment;
                    await App.WELVEBEXApp.LocalDatabase.SaveCrimp(saved_crimp);

                    // Pictures associated with crimp are stored in the Pictures collection
                    foreach (var pict in message.Crimp.ListOfImages)
                    {
                        var picture = new CrimpPicture();
                        picture.CrimpID = message.Crimp.DbID;
                        picture.FilePath = pict.PictureFilePath;
                        picture.FileSize = pict.PictureFileSize;
                        picture.CreateDate = pict.PictureCreateDate;
                        await App.WELVEBEXApp.LocalDatabase.SaveCrimpPicture(picture);
                    }

                    // The grid is refreshed only when the editor has closed, not on intermediate
                    // saves.
                    if (message.IsClosed)
                    {
                        Grid.RefreshData();
                        HideOrShowGrid();
                    }
                }
            }
        }

        private async void OnCrimpsDownloadedMessage(object sender, CrimpsDownloadedMessage message)
        {
            await ResetFiltersAndInitialize();
        }

        private async void OnCrimpsUploadedMessage(object sender, CrimpsUploadedMessage message)
        {
            await ResetFiltersAndInitialize();
        }

        /// <summary>
        /// The refresh flag is cleared before reloading. When a filter is active, listeners are
        /// told to reset it and the filter text is emptied before InitializeData runs.
        /// </summary>
        private async Task ResetFiltersAndInitialize()
        {
            App.IsGridRefreshNeeded = false;
            if (ViewModel.IsFilterApplied())
            {
                MessagingCenter.Send(Application.Current, "FilterResetMessage", new FilterResetMessage());
                ViewModel.FilterResults(string.Empty);
                await InitializeData();
            }
            else
                await InitializeData();
        }

        // This callback is from Search bar filtering used. See Edit Filter Menu actions too.
        public async Task OnFilterUsedMessage(string filterText)
        {
            // Pending deletes are cancelled and edit mode is left before the filter is applied, so
            // ticked rows do not carry over into new results.
            try
            {
                // Let any pending row edit finish
                await editPanel.CancelDelete();
                EditGridCancel();

                OnPerformingAction(this,
                            new ActionEventArgs() { IsBusy = true, Message = CrossLocalization.Current["alertApplyingFilters"] });
                // An empty filter text fully reloads the data; any other text only filters what is
                // already loaded.
                if (string.IsNullOrEmpty(filterText))
                    await ResetFiltersAndInitialize();
                else
                    ViewModel.FilterResults(filterText);
            }
            finally
            {
                await Task.Delay(App.ShortDelay);
                OnPerformingAction(this, new ActionEventArgs() { IsBusy = false });
            }
        }

        private async void OnCrimpRetrievedMessage(object sender, CrimpRetrievedMessage message)
        {
            try
            {
                // This call back happens asynchronously. So notify the user and process the first 
                OnPerformingAction(this,
                    new ActionEventArgs() { IsBusy = true, Message = CrossLocalization.Current["alertProcessingNewCrimps"] });
                // The delay lets the busy message be seen before processing starts.
                await Task.Delay(App.ShortDelay);
                int count = 0;
                var CrimpForView = new CrimpViewModel();
                foreach (var crimp in message.Crimps)
                {
                    // AddCrimp returning false means the crimp is already present. The stored copy
                    // is then marked archived instead of being added again.
                    if (ViewModel.AddCrimp(crimp))
                    {
                        count++;
                        CrimpForView = crimp;
                    }
                    else
                    {
                        // This crimp already exists. Mark the existing one with Is Archived true
                        var crimp_existing = await App.WELVEBEXApp.LocalDatabase.GetCrimp(crimp.DbID);
                        // Throws if the database has no crimp with that DbID.
                        crimp_existing.IsArchived = true;
                        await App.WELVEBEXApp.LocalDatabase.SaveCrimp(crimp_existing);
                    }
                }

                ViewModel.RefreshFilteredCrimps();
                Grid.RefreshData();
                // Zero added crimps still shows a message. Exactly one added crimp is also opened
                // at once; more than one shows only a count.
                if (count < 1)
                    OnPerformingAction(this,
                        new ActionEventArgs()
                        {
                            Message = CrossLocalization.Current["alertNoNewCrimpsAdded"],
                            IsBusy = true
                        });
                else if (count == 1)
                {
                    OnPerformingAction(this,
                        new ActionEventArgs()
                        {
                            Message = CrossLocalization.Current["alertOneCrimpRetrived"],
                            IsBusy = true
                        });

                    MessagingCenter.Send(Application.Current, "CrimpSelectedMessage",
                    new CrimpSelectedMessage(CrimpForView)
    );
                }
                else
                {
                    OnPerformingAction(this,
                        new ActionEventArgs()
                        {
                            Message = string.Format(CrossLocalization.Current["alertSuccessNoOfCrimpsAdded"], count),
                            IsBusy = true
                        });
                }
            }
            finally
            {
                // The result message stays up for three seconds before the overlay is hidden and
                // the empty-state is updated.
                await Task.Delay(3000);
                OnPerformingAction(this, new ActionEventArgs() { IsBusy = false });
                HideOrShowGrid();
            }
        }

        protected void OnPerformingAction(object sender, ActionEventArgs e)
        {
            var handler = PerformingAction;
            if (handler != null)
                handler(sender, e);
        }

        public event EventHandler<ActionEventArgs> PerformingAction;

        protected async void EditCrimpExecuteCommand(object sender, EditCrimpPanel.EditCommand cmd)
        {
            // Groups are expanded first, so that select-all and ticking reach rows inside
            // collapsed groups.
            Grid.ExpandAllGroups();
            switch (cmd)
            {
                case EditCrimpPanel.EditCommand.Cancel:
                    EditGridCancel();
                    break;
                case EditCrimpPanel.EditCommand.Edit:
                    EditGrid();
                    break;
                case EditCrimpPanel.EditCommand.Select:
                    EditGridSelectUnselect();
                    break;
                case EditCrimpPanel.EditCommand.Delete:
                    await EditGridDelete();
                    break;
            }
        }

        /// <summary>
        /// Hide overlay - close menu
        /// </summary>
        internal void OnOverlayMenuTapped(object sender, EventArgs e)
        {
            MessagingCenter.Send(Application.Current, "HideMenuMessage", new HideMenuMessage(true, true));
        }

        // Update the show the overlay message
        private async void OnOverlayMessage(object sender, ShowHideOverlayMessage message)
        {
            if (message.ShowHideOverlay)
            {
                /*
                 * This is a fix for defect # 1009 - Issue where if grid is not scrolled and if content is behind the menu area, you still have access to that content. You must scroll first for the content to go behind it (and actually the same behavior happens with content on phone).
                 * Easy fix - disable interactivity while the menu is open. The scroll is a gesture so it is still available. The only thing you can't do while the menu is open is listen for the tapping on a list item.
                 */
                overlayMenuView.IsVisible = true;
                // Showing the overlay blocks taps on rows behind the menu; scrolling still works.
                await Task.WhenAll(overlayMenuView.FadeTo(0.8, 250));
            }
            else
            {
                await Task.WhenAll(overlayMenuView.FadeTo(0.1, 300));
                // Normal taps are turned back on only outside edit mode, so closing the menu does
                // not undo the edit-mode block.
                if (editRowTapSuppressed)
                    rowTapSuppresed = false;
                overlayMenuView.IsVisible = false;
            }
        }

        public void HideOrShowGrid()
        {
            // True only when Crimps is empty; it checks the full list, not the filtered one.
            ViewModel.IsEmptyGrid = !ViewModel.Crimps.Any() ? true : false;
        }
        #endregion

        /// <summary>
        /// Steps to the previous or next crimp and wraps at both ends. NextPrevious false means
        /// previous.
        /// </summary>
        public async void OnCrimpNextPreviousMessage(Application arg, CrimpNextPreviousMessage nextPreviousValue)
        {
            var item = new CrimpViewModel();
            if (nextPreviousValue.NextPrevious == false)
            {
                // From row 0, previous wraps to the last row. Example with 5 rows: 0 becomes 5,
                // then pre-decrement gives 4.
                if (_currentCrimpRowValue < 1)
                {
                    _currentCrimpRowValue = Grid.RowCount;
                }
                item = Grid.GetRow(--_currentCrimpRowValue).DataObject as CrimpViewModel;
            }
            else
            {
                // From the last row, next wraps to the first. Example with 5 rows: 4 > 3, so it
                // becomes -1, then pre-increment gives 0.
                if (_currentCrimpRowValue > (Grid.RowCount - 2))
                {
                    _currentCrimpRowValue = -1;
                }
                item = Grid.GetRow(++_currentCrimpRowValue).DataObject as CrimpViewModel;
            }
         
            item.ListOfImages.Clear();

            // Now get all the pictures
            var pictures = await App.WELVEBEXApp.LocalDatabase.GetPicturesByCrimpID(item.DbID);

            // Convert the saved pictures to CrimpPictureData model
            foreach (var picture in pictures)
            {
                CrimpPictureData data = new CrimpPictureData();
                data.PictureCreateDate = picture.CreateDate;
                data.PictureFilePath = picture.FilePath;
                data.PictureFileSize = picture.FileSize;
                // Unlike a tap, this also lists pictures that have already been uploaded, as long
                // as the file still exists.
                if (!picture.IsArchived)
                {
                    if (_picturePicker.FileExists(data.PictureFilePath))
                        item.ListOfImages.Add(data);
                }
            }

            item.RowCrimpValue = _currentCrimpRowValue;
            item.CrimpsCount = Grid.RowCount;

            // Notify  interested listeners about this crimp selected
            MessagingCenter.Send(Application.Current, "CrimpSelectedMessage",
                                 new CrimpSelectedMessage(item)
                );
        }
    }
}
