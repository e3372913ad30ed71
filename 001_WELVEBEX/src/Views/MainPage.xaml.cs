/*
 * Hosts the crimp table and wraps it in sliding menus, a crimp details popup and a toast. The grid
 * type is picked once in the constructor from the session role. OnAppearing re-registers every
 * MessagingCenter handler and the grid's PerformingAction event, then refreshes the header and
 * Bluetooth icon. Crimp selection, updates, device and transfer messages then drive the popup,
 * busy overlay and icon. Menu animations share the _isAnimationInProgress guard so taps cannot
 * overlap them. The toast also sets doubleBackToExitPressedOnce, which OnBackButtonPressed reads
 * to let a second back press through.
 */
using WELVEBEX.Controls;
using WELVEBEX.Controls.WelvebexGrid;
using WELVEBEX.Data;
using WELVEBEX.IO.Sqlite;
using WELVEBEX.Messages;
using WELVEBEX.Model;
using WELVEBEX.Model.Sqlite;
using WELVEBEX.Services.Interfaces;
using WELVEBEX.Utils;
using WELVEBEX.ViewModel;
using WELVEBEX.Views.ActionPanels;
using Plugin.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WELVEBEX.Views
{
    public partial class MainPage : ContentPage, IKeyboardAwarePage
    {
        // Table view for crimps
        WelvebexMainTableView _gridView;

        // Stores currently used unit system
        UnitsSystem _currentUnitSystem;

        // Stores currently used local time time
        bool _currentLocalTimeEnabled = false;

        // Flag specifying if animation is in progress
        bool _isAnimationInProgress = false;

        // Details page construction
        ICrimpDetailsView _crimpDetaisView;

        // Stores view model object
        MainPageViewModel _viewModel;

        // Main content view
        public ContentView currentView;

        // Specifies if the back button was pressed once
        private bool doubleBackToExitPressedOnce = false;

        /// <summary>
        /// Snapshots the unit system and local-time settings so OnAppearing can detect that they
        /// changed. The role is read only once, so a role change later in the session does not swap
        /// the grid type.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();

            _viewModel = new MainPageViewModel();
            // The page's XAML bindings for the user label, site and job, busy texts and toast text
            // resolve against this view model.
            this.BindingContext = _viewModel;

            // Store currently used unit system
            _currentUnitSystem = Properties.UnitsSystem;

            // Store currently used local time property
            _currentLocalTimeEnabled = Properties.LocalTimeEnabled;

            var role = App.WELVEBEXApp.Session.Role;

            // Specify the grid based on the user role
            if (role == Role.Installer)
            {
                // Installer gets InstallerGrid; every other role, Supervisor included, gets
                // InspectorGrid.
                _gridView = new InstallerGrid();
            }
            else
            {
                _gridView = new InspectorGrid();
            }

            // Store the current view as a main view
            currentView = _gridView;

            // The tap is routed to the click handler with null sender and args, which the handler
            // never reads.
            BtnClearFilter.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(()=>{ OnBtnClearFilterClicked(null, null); })});

            // If user is not Installer or Supervisor remove Stats button from menu bar
            if (role != Role.Installer && role != Role.Supervisor)
            {
                // Removes the toolbar item at index 0, so this depends on Stats being the first
                // toolbar item declared in XAML.
                this.ToolbarItems.RemoveAt(0);
            }
            
            gridContentView.Content = _gridView;

            // Hide all menus
            expandableMenu.Opacity = 0;
            // Menus start fully transparent so PerformMenuClick's fade to 1 is visible. Opening
            // and closing are decided by IsVisible, not by opacity.
            mainMenu.Opacity = 0;
            filterMenu.Opacity = 0;

            // Set the main view
            _crimpDetaisView = this.crimpDetailsView;

            // If already connected to the device show active bt icon
            if (App.WELVEBEXApp.BlueTooth.ConnectedDevice != null)
            {
                // Sets the icon only at construction. RefreshBtIcon and the device messages keep
                // it in sync afterwards.
                this.tbiBtState.Icon = (FileImageSource)ImageSource.FromFile(@"bluetooth_active.png");
            }
        }

        /// <summary>
        /// Builds the header texts, the user line and the site and job line, awaiting a local
        /// database read only when an installer work ID is set. It always returns true.
        /// </summary>
        private async Task<bool> RefreshUserNameSettingsLabel()
        {
            // If offline display apropriate label, otherwise display username
            var logged_user = App.WELVEBEXApp.Session.IsOffline ? CrossLocalization.Current["offlineUserText"] : App.WELVEBEXApp.Session.Username;

            // If Installer or Supervisor show active site and job
            var role = App.WELVEBEXApp.Session.Role;

            if (role == Role.Installer || role == Role.Supervisor)
            {
                // Visibility is only ever switched on here, never back off, so other roles keep
                // whatever the view model default is.
                _viewModel.CurrentSiteAndJobVisible = true;
            }

            // The localized template receives either the offline text or the username.
            _viewModel.LoggedUser = string.Format(CrossLocalization.Current["labelUsername"], logged_user);

            // Display current installer work in toolbar header
            if (App.WELVEBEXApp.Session.InstallerWorkID != null)
            {
                // The nullable work ID is cast and the work row is loaded to get its site and job
                // names.
                Work currentWork = await App.WELVEBEXApp.LocalDatabase.GetWork((int)App.WELVEBEXApp.Session.InstallerWorkID);

                _viewModel.CurrentSiteAndJob = string.Format(CrossLocalization.Current["jobSiteGroupValueInfo"], currentWork.SiteName, currentWork.JobName);
            }
            else
            {
                // Without an installer work, the site and job line shows the localized
                // not-specified text.
                _viewModel.CurrentSiteAndJob = string.Format(CrossLocalization.Current["jobSiteGroupNotSpecified"]);
            }
            return true;
        }

        /// <summary>
        /// Stores the phrase for display on the page, then hands it to the grid, which applies the
        /// filter.
        /// </summary>
        public async void OnFilterUsedMessage(object sender, FilterUsedMessage message)
        {
            _viewModel.FilterValue = message.FilterPhrase;
            await _gridView.OnFilterUsedMessage(message.FilterPhrase);
        }

        /// <summary>
        /// The first busy line comes from the grid's event, the second is always the localized
        /// please-wait text, and IsBusy follows the event.
        /// </summary>
        void GridView_PerformingAction(object sender, ActionEventArgs e)
        {
            _viewModel.Message = e.Message;
            _viewModel.Message2 = CrossLocalization.Current["pleaseWait"];
            _viewModel.IsBusy = e.IsBusy;
        }

        /// <summary>
        /// Acts only when the update closes the details view; other updates are ignored here.
        /// </summary>
        internal void OnCrimpUpdatedMessage(object sender, CrimpUpdatedMessage message)
        {
            if (message.IsClosed)
            {
                // Marshalled to the main thread because the view and animation calls below must
                // run there.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The popup fades out over 150 ms and is hidden only afterwards, so it stays
                    // visible during the fade.
                    await this.crimpDetailsPopupView.FadeTo(0, 150, Easing.Linear);

                    this.crimpDetailsPopupView.IsVisible = false;

                    // Resets the details view to an empty crimp so a stale crimp is not shown when
                    // the popup next opens.
                    _crimpDetaisView.SetContext(CrimpViewModel.Empty);

                    // A toast appears only for more than one change. For example, CountChanges 3
                    // shows the count toast, while 1 or 0 shows nothing. The toast also arms the
                    // double-back flag.
                    if (message.CountChanges > 1)
                    {
                        _viewModel.ToastLbl = string.Format(CrossLocalization.Current["toastPopupViewCount"], message.CountChanges);
                        popUpAlert();
                    }
                });
            }
        }

        /// <summary>
        /// Retrieving a crimp closes every open menu, the filter menu included.
        /// </summary>
        internal async void OnCrimpRetrievedMessage(object sender, CrimpRetrievedMessage message)
        {
            // Close view
            await HideMenus(true);
        }

        internal async void OnDeviceConnectedMessage(object sender, DeviceConnectedMessage message)
        {
            // Change the icon
            Device.BeginInvokeOnMainThread(() =>
            {
                // Null-checked because the toolbar item may not exist when the message arrives.
                if (this.tbiBtState != null)
                {
                    this.tbiBtState.Icon = (FileImageSource)ImageSource.FromFile(@"bluetooth_active.png");
                }
            });

            // Check coin cell settings, show notification if battery level is low
            if (message.Device.CoinCellVoltage != null)
            {
                // The nullable voltage is cast to int, and the view model decides whether a
                // low-battery notice is shown.
                await _viewModel.VeryfyBetteryLevel((int)message.Device.CoinCellVoltage);
            }
        }

        internal void OnBluetoothTransferProgressChangedMessage(object sender, BluetoothTransferProgressChangedMessage e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Progress text goes through the view model on the main thread because transfers
                // report from elsewhere.
                _viewModel.SetProgressMessage(e.Progress);
            });
        }

        internal void OnBluetoothCommunicationExceptionOccuredMessage(object sender, BluetoothCommunicationExceptionOccuredMessage e)
        {
            // Shows the Bluetooth error texts in the busy overlay for 3000 ms, then clears IsBusy
            // regardless of any busy state that was active before.
            Device.BeginInvokeOnMainThread(async () =>
            {
                _viewModel.Message = CrossLocalization.Current["errorBTTimeoutExceptionTitle"];
                _viewModel.Message2 = CrossLocalization.Current["errorLBTExceptionText"];
                _viewModel.IsBusy = true;

                await Task.Delay(3000);
                _viewModel.IsBusy = false;
            });
        }

        private async void OnCrimpSelectedMessage(object sender, CrimpSelectedMessage message)
        {
            // The context is set before the popup is shown and faded in, so it appears already
            // filled with the selected crimp.
            _crimpDetaisView.SetContext(message.Crimp);

            crimpDetailsPopupView.IsVisible = true;

            await crimpDetailsPopupView.FadeTo(1, 150, Easing.Linear);
        }

        internal async void OnMenuClicked(object sender, EventArgs e)
        {
            // Each of these three handlers toggles its own menu through PerformMenuClick.
            await PerformMenuClick(mainMenu);
        }

        internal async void OnDataExchangeClicked(object sender, EventArgs e)
        {
            await PerformMenuClick(expandableMenu);
        }

        internal async void OnFilterClicked(object sender, EventArgs e)
        {
            await PerformMenuClick(filterMenu);
        }

        /// <summary>
        /// Toggles one menu: a closed menu opens and all others close, and an open menu closes
        /// along with the rest. Calls made while an animation is running return at once.
        /// </summary>
        private async Task PerformMenuClick(ContentView menu)
        {
            if (_isAnimationInProgress)
            {
                return;
            }

            _isAnimationInProgress = true;

            if (menu.IsVisible == false)
            {
                // Other open menus are closed first so only one panel is on screen.
                await HideMenus();

                // Static flag that tells the grid to ignore row taps while a menu is open.
                WelvebexMainTableView.rowTapSuppresed = true;

                menu.IsVisible = true;

                // When the details popup is open, the overlay is made visible at opacity 0 so it
                // can fade in above the popup together with the menu.
                if (crimpDetailsPopupView.IsVisible)
                {
                    this.overlayMenuView.Opacity = 0;
                    this.overlayMenuView.IsVisible = true;
                }
                
                // All four animations run in parallel for 300 ms: the menu fades in and slides to
                // offset 0, while the grid and overlay dim to 0.8.
                await Task.WhenAll(
                    menu.FadeTo(1, 300, Easing.Linear),
                    menu.TranslateTo(0, 0, 300, Easing.Linear),
                    gridContentView.FadeTo(0.8, 300, Easing.Linear),
                    overlayMenuView.FadeTo(0.8, 300, Easing.Linear)
                );

                // Broadcasts that an overlay is shown so other listeners can react.
                MessagingCenter.Send(Application.Current, "ShowHideOverlayMessage", new ShowHideOverlayMessage(true));
            }
            else
            {
                await HideMenus();
            }

            _isAnimationInProgress = false;
        }

        /// <summary>
        /// Closes each visible menu in turn, each close awaited for 300 ms, so two open menus take
        /// about 600 ms. Passing false keeps the filter menu open.
        /// </summary>
        private async Task HideMenus(bool hideFilters = true)
        {
            if (expandableMenu.IsVisible)
            {
                await HideMenu(expandableMenu);
            }

            if (mainMenu.IsVisible)
            {
                await HideMenu(mainMenu);
            }

            if (this.filterMenu.IsVisible && hideFilters)
            {
                await HideMenu(filterMenu);
            }

            if (this.settingsMenu.IsVisible)
            {
                await HideMenu(settingsMenu);
            }
        }

        /// <summary>
        /// The settings menu slides up to -265 and also fades out and hides the overlay. Every
        /// other menu slides down to 320. Both paths restore the grid to full opacity.
        /// </summary>
        private async Task HideMenu(ContentView menu)
        {
            if (menu.Equals(this.settingsMenu))
            {
                await Task.WhenAll(
                    this.settingsMenu.TranslateTo(0, -265, 300, Easing.Linear),
                    this.settingsMenu.FadeTo(0, 300, Easing.Linear),
                    this.gridContentView.FadeTo(1, 300, Easing.Linear),
                    this.overlayMenuView.FadeTo(0, 300, Easing.Linear)
                );

                this.overlayMenuView.IsVisible = false;
            }
            else
            {
                await Task.WhenAll(
                    menu.FadeTo(0, 300, Easing.Linear),
                    menu.TranslateTo(0, 320, 300, Easing.Linear),
                    this.gridContentView.FadeTo(1, 300, Easing.Linear)
                );
            }

            // IsVisible is cleared only after the animation, so the menu stays drawn while it
            // fades and slides.
            MessagingCenter.Send(Application.Current, "ShowHideOverlayMessage", new ShowHideOverlayMessage(false));

            menu.IsVisible = false;
        }

        // Shows statistics view
        internal async void tbiStats_Clicked(object sender, EventArgs e)
        {
            // Stats are not opened while the page is busy.
            if (this._viewModel.IsBusy)
            {
                return;
            }

            // StatsPage receives the filtered crimps along with the total crimp count.
            var allCrimps = _gridView.ViewModel.GetAllCrimps();
            var crimps = _gridView.ViewModel.GetFilteredCrimps();
            await Navigation.PushAsync(new StatsPage(crimps, allCrimps.Count), false);
        }

        // Shows settings view
        internal async void tbiSettings_Clicked(object sender, EventArgs e)
        {
            await PerformMenuClick(settingsMenu);
        }

        internal async void tbiBtState_Clicked(object sender, EventArgs e)
        {
            if (_viewModel.IsBusy)
            {
                return;
            }

            // Blocked while busy, like Stats.
            await Navigation.PushAsync(new ToolSelectionActionPanel());
        }

        // Shows settings menu
        internal async void ShowSettingsMenu()
        {
            // Shows and animates the settings menu without the animation guard and without closing
            // other menus.
            settingsMenu.IsVisible = true;

            await Task.WhenAll(
                settingsMenu.TranslateTo(0, 0, 300, Easing.Linear),
                settingsMenu.FadeTo(1, 300, Easing.Linear)
            );

            // If details view is displayed, show overlay menu
            if (crimpDetailsPopupView.IsVisible)
            {
                // The overlay's opacity is not set here; it is only made visible when the details
                // popup is shown.
                this.overlayMenuView.IsVisible = true;
            }
        }

        // Displays about page
        internal async void OnAboutButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new AboutPage());
        }

        // Displays licenses text
        internal async void OnLicenseButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new LicensePage(DocumentFileType.Licenses));
        }

        // Displays agreements page
        internal async void OnEulaButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new LicensePage(DocumentFileType.Eula));
        }

        // Display website with privacy notice
        internal async void OnPrivacyNoticeButtonClicked(object sender, EventArgs e)
        {
            // The browser opens only if the server answers; otherwise the tap does nothing and
            // shows no message.
            var isInternetAvailable = await App.WELVEBEXApp.HttpService.IsServerConnetion();
            if (isInternetAvailable)
            {
                var browserService = DependencyService.Get<IBrowserService>(DependencyFetchTarget.GlobalInstance);
                browserService.OpenURI("http://mobileapps.example/privacy/smart-tool.html");
            }
        }

        // Display settings page
        internal async void OnSettingsButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SettingsPage());
        }

        // Logout user
        internal async void OnLogoutButtonClicked(object sender, EventArgs e)
        {
            // Logout happens only after the user confirms: the stored session is cleared, then the
            // app resets.
            bool response = await MessageCenter.DisplayQuestion(CrossLocalization.Current["alertBodyConfirmLogout"],
                CrossLocalization.Current["alertTitleConfirmLogout"]);

            if (response)
            {
                // Clear user session
                Properties.RemoveUserSession();

                // Reset application
                await App.WELVEBEXApp.ResetApplication();
            }
        }

        internal async void OnHelpButtonClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PdfViewerPage());
        }

        // Called when view is shown
        protected override async void OnAppearing()
        {
            // Settings pages pushed from here can change units or local time. On return, for
            // example after switching the unit system, the grid and details refresh once and the
            // snapshot is updated so later appearances skip the refresh.
            base.OnAppearing();

            // Check if any of the settings that affects grid content and header were changed
            if (_currentUnitSystem != Properties.UnitsSystem || _currentLocalTimeEnabled != Properties.LocalTimeEnabled)
            {
                // Store changes
                _currentUnitSystem = Properties.UnitsSystem;
                _currentLocalTimeEnabled = Properties.LocalTimeEnabled;

                // Refresh grid content
                _gridView.RefreshContent();

                // Refresh details view content
                _crimpDetaisView.RefreshContent();
            }

            // Subscribe to messages
            _gridView.AddSubscription();

            // Each handler is unsubscribed before it is subscribed, because OnAppearing runs on
            // every return to the page and would otherwise register duplicate handlers.
            MessagingCenter.Unsubscribe<Application, CrimpSelectedMessage>(Application.Current, "CrimpSelectedMessage");
            MessagingCenter.Subscribe<Application, CrimpSelectedMessage>(
                Application.Current,
                "CrimpSelectedMessage",
                OnCrimpSelectedMessage,
                Application.Current);

            MessagingCenter.Unsubscribe<Application, CrimpUpdatedMessage>(Application.Current, "CrimpUpdatedMessage");
            MessagingCenter.Subscribe<Application, CrimpUpdatedMessage>(
                Application.Current,
                "CrimpUpdatedMessage",
                OnCrimpUpdatedMessage,
                Application.Current);

            MessagingCenter.Unsubscribe<Application, DeviceConnectedMessage>(Application.Current, "DeviceConnectedMessage");
            MessagingCenter.Subscribe<Application, DeviceConnectedMessage>(
                Application.Current,
                "DeviceConnectedMessage",
                OnDeviceConnectedMessage,
                Application.Current);

            // The disconnect message uses the name constant of its class and only refreshes the
            // icon, on the main thread.
            MessagingCenter.Unsubscribe<Application, DeviceDisconnectedMessage>(Application.Current, DeviceDisconnectedMessage.MessageName);
            MessagingCenter.Subscribe<Application, DeviceDisconnectedMessage>(
                Application.Current,
                DeviceDisconnectedMessage.MessageName,
                (sender, message) => Device.BeginInvokeOnMainThread(RefreshBtIcon),
                Application.Current);

            MessagingCenter.Unsubscribe<Application, WELVEBEX.Messages.HideMenuMessage>(Application.Current, "HideMenuMessage");
            MessagingCenter.Subscribe<Application, WELVEBEX.Messages.HideMenuMessage>(
                Application.Current,
                "HideMenuMessage",
                OnMenuHideMessage,
                Application.Current);

            MessagingCenter.Unsubscribe<Application, WELVEBEX.Messages.FilterUsedMessage>(Application.Current, "FilterUsedMessage");
            MessagingCenter.Subscribe<Application, WELVEBEX.Messages.FilterUsedMessage>(
                Application.Current,
                "FilterUsedMessage",
                OnFilterUsedMessage,
                Application.Current);

            MessagingCenter.Unsubscribe<Application, BluetoothTransferProgressChangedMessage>(Application.Current, "BluetoothTransferProgressChangedMessage");
            MessagingCenter.Subscribe<Application, BluetoothTransferProgressChangedMessage>(
                Application.Current,
                "BluetoothTransferProgressChangedMessage",
                OnBluetoothTransferProgressChangedMessage,
                Application.Current);

            MessagingCenter.Unsubscribe<Application, BluetoothCommunicationExceptionOccuredMessage>(Application.Current, "BluetoothCommunicationExceptionOccuredMessage");
            MessagingCenter.Subscribe<Application, BluetoothCommunicationExceptionOccuredMessage>(
                Application.Current,
                "BluetoothCommunicationExceptionOccuredMessage",
                OnBluetoothCommunicationExceptionOccuredMessage,
                Application.Current);

            // Removed before being added so repeated appearances attach the handler only once.
            // OnDisappearing detaches it.
            _gridView.PerformingAction -= GridView_PerformingAction;
            _gridView.PerformingAction += GridView_PerformingAction;

            await RefreshUserNameSettingsLabel();

            RefreshBtIcon();

            // Check if grid refresh is required
            if (App.IsGridRefreshNeeded)
            {
                // The flag is cleared before the reload is awaited, so an appearance during
                // loading does not start a second reload.
                App.IsGridRefreshNeeded = false;
                await _gridView.InitializeData();
            } 
        }

        // Refreshes bt icon
        private void RefreshBtIcon()
        {
            // The icon shows active only while a device is connected.
            this.tbiBtState.Icon = (FileImageSource)ImageSource.FromFile(App.WELVEBEXApp.BlueTooth.ConnectedDevice == null ? @"bluetooth_inactive.png" : @"bluetooth_active.png");
        }

        // Called when view is closed
        protected override void OnDisappearing()
        {
            // Detaches the handler and clears the busy texts so the page never comes back still
            // showing a busy overlay.
            _gridView.PerformingAction -= GridView_PerformingAction;

            _viewModel.Message = string.Empty;
            _viewModel.Message2 = string.Empty;
            _viewModel.IsBusy = false;
        }

        /// <summary>
        /// Phones use the phone toast; every other idiom uses the tablet toast.
        /// </summary>
        protected ContentView PopUpAlert
        {
            get
            {
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    return toastPhonePopupView;
                }
                return toastTabletPopupView;
            }
        }

        public IList<Entry> KeyboardAwareControls
        {
            get
            {
                // Get entry field collection
                return filterMenu?.KeyboardAwareControls;
            }
        }

        /// <summary>
        /// Explicit implementation exposing the page content to the interface.
        /// </summary>
        View IKeyboardAwarePage.Content { get { return base.Content; } }

        /// <summary>
        /// Returning true consumes the press. An open popup or menu is closed and saved, and the
        /// press is consumed. Otherwise a stack deeper than one page returns false. At the root,
        /// the first press shows the toast and is consumed, and a second press while the toast is
        /// up returns false.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (crimpDetailsPopupView == null)
            {
                return base.OnBackButtonPressed();
            }

            int navCount = this.Navigation.NavigationStack.Count;

            if (crimpDetailsPopupView.IsVisible || expandableMenu.IsVisible || mainMenu.IsVisible || filterMenu.IsVisible || settingsMenu.IsVisible)
            {
                // CloseAndSaveClicked runs even when only a menu, not the popup, is open.
                crimpDetailsView.CloseAndSaveClicked(null, null);
                HideMenus();

                base.OnBackButtonPressed();
                return true;
            }

            base.OnBackButtonPressed();

            if (navCount > 1)
            {
                return false;
            }

            if (doubleBackToExitPressedOnce)
            {
                return false;
            }

            popUpAlert();

            return true;
        }

        /// <summary>
        /// The flag is set before the fade-in, so a back press during the whole toast, about 2.7 s
        /// (350 + 2000 + 350 ms), counts as the second press.
        /// </summary>
        private async void popUpAlert()
        {
            this.PopUpAlert.Opacity = 0;

            this.PopUpAlert.IsVisible = true;

            doubleBackToExitPressedOnce = true;
            await this.PopUpAlert.FadeTo(1, 350);

            await Task.Delay(2000);

            await this.PopUpAlert.FadeTo(0, 350);
            this.PopUpAlert.IsVisible = false;
            doubleBackToExitPressedOnce = false;
            // After the toast, the label is restored to the default text, so a count toast from a
            // crimp update reverts to the default message.
            _viewModel.ToastLbl =  string.Format(CrossLocalization.Current["toastPopupView"]);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Resizes the details view to the page on every allocation so the popup always covers
            // the whole page, including after rotation.
            base.OnSizeAllocated(width, height);

            // Sets the crimp details page height
            _crimpDetaisView.View.HeightRequest = height;

            // Sets the crimp details page width
            _crimpDetaisView.View.WidthRequest = width;
        }

        // Hides the menus when requested
        private async void OnMenuHideMessage(object sender, HideMenuMessage message)
        {
            // Acts only when hiding is requested, and passes on whether the filter menu closes
            // too.
            if(message.IsHideMenusRequested)
            {
                await HideMenus(message.IsHideFilterMenuRequested);
            }
        }

        internal void OnBtnClearFilterClicked(object sender, EventArgs e)
        {
            // Broadcasts a reset; the filter listeners clear the filter.
            MessagingCenter.Send(Application.Current, "FilterResetMessage", new FilterResetMessage());
        }

        /// <summary>
        /// Uses the same animation guard as PerformMenuClick. Menus close first, then the overlay
        /// fades out over 400 ms and is hidden, so a tap on the dimmed area dismisses everything.
        /// </summary>
        internal async void OnOverlayMenuTapped(object sender, EventArgs e)
        {
            if (_isAnimationInProgress)
            {
                return;
            }

            _isAnimationInProgress = true;

            await HideMenus();

            // The overlay fades out before it is hidden.
            await overlayMenuView.FadeTo(0, 400, Easing.Linear);

            overlayMenuView.IsVisible = false;

            _isAnimationInProgress = false;
        }
    }
}
