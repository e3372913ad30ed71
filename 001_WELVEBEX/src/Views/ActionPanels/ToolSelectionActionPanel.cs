/*
 * Builds a Bluetooth tool-selection panel with three parts: a top section showing the connected
 * tool and a tap-to-disconnect icon, a refresh row with a countdown, and a scrollable grid that
 * holds one ToolItem row per discovered device. The constructor creates the view model, a
 * one-second timer and the layout, then sets the binding context, which makes PopulateData build
 * rows from the view model's Devices list. While the panel is visible, scanning runs and each
 * DeviceDiscovered event adds a device to Devices and appends a row. Tapping a row selects only
 * that device, and Next connects the selected device and pops the page. The IsBussy flag is shared
 * by the panel build, the tap handler and the Next handler, and it decides whether Next acts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Plugin.Localization;

using WELVEBEX.BTCommunication.Model;
using WELVEBEX.ViewModel;
using WELVEBEX.Model;
using WELVEBEX.Utils;
using WELVEBEX.Controls;

using BTDevice = WELVEBEX.Model.BTDevice;

namespace WELVEBEX.Views.ActionPanels
{
    public class ToolSelectionActionPanel : ToolsActionPanel
    {
        #region Members

        #region UI
        Grid itemsGrid;
        Grid connectionStatusGrid;
        Grid refreshGrid;
        ScrollView itemsScrollView;
        StackLayout itemsStackLayout;
        StackLayout itemsGridContainer;
        StackLayout itemsImageContainer;
        StackLayout itemsDisconnectToolBackground;
        Label itemsLabel;
        Label itemsToolNameLabel;
        Label itemsRefreshTitleLabel;
        Label itemsRefreshButton;
        Image itemsDisconnectImage;
        #endregion
        #region Timer
        /// <summary>
        /// Ticks every 1000 ms into OnTimerTick and drives the refresh countdown; ResetTimer
        /// restarts it and OnTimerTick or OnDisappearing stops it.
        /// </summary>
        IMobTimer timer;

        /// <summary>
        /// Countdown length: ResetTimer starts from 30, and refresh is re-enabled only after
        /// OnTimerTick has counted down to zero.
        /// </summary>
        const ushort MAX_TIMER_SECONDS = 30;
        #endregion
        #region Cancelation
        /// <summary>
        /// ConnectDevice replaces this on every non-test attempt, so the one made in the
        /// constructor is only used until the first attempt.
        /// </summary>
        System.Threading.CancellationTokenSource connCancelationTokenSrc;
        #endregion
        #region Private Members
        IList<BTDevice> tools;
        private volatile bool IsBussy = false;
        ToolSelectionViewModel _viewModel;

        /// <summary>
        /// Seconds left in the countdown, shown through SetScanningTexts as "{n} s".
        /// </summary>
        ushort currentTimerSeconds;

        /// <summary>
        /// Cap on the Devices list: once it holds 50 entries, BlueTooth_DeviceDiscovered ignores
        /// further discoveries.
        /// </summary>
        readonly int MaxDevicesCount = 50;
        #endregion
        #endregion

        public ToolSelectionActionPanel ()
        {
            _viewModel = new ToolSelectionViewModel ();

            timer = DependencyService.Get<IMobTimer> ();
            timer.Interval = 1000;
            timer.Function = OnTimerTick;

            connCancelationTokenSrc = new System.Threading.CancellationTokenSource ();

            // The layout must exist before Init, because the binding-context change runs
            // PopulateData, which writes into itemsGrid.
            InitializeToolSelectionPanel ();
            Init ();
            // Set once Init has subscribed to BindingContextChanged, so the rows are built.
            BindingContext = _viewModel;
        }
        /// <summary>
        /// Does nothing while the view model reports Bluetooth as on; otherwise asks the user and
        /// calls OpenSettings only on a yes.
        /// </summary>
        public async Task CheckBluetoothStatus ()
        {
            if (!_viewModel.IsBTEnabled) 
            {
				bool result = await WELVEBEX.Utils.MessageCenter.DisplayQuestion (
					CrossLocalization.Current["alertBodyBTSettings"], 
					CrossLocalization.Current["alertTitleBTSettings"]);
				if (result) {
					_viewModel.OpenSettings ();
				}
			}
        }
        /// <summary>
        /// The subscription comes before the first await, so it is already in place when the
        /// constructor sets BindingContext, even while the Bluetooth question is still open.
        /// </summary>
        private async void Init()
        {
            BindingContextChanged += ToolSelectionActionPanel_BindingContextChanged;

            if (!_viewModel.IsBTEnabled)
            {
                bool result = await WELVEBEX.Utils.MessageCenter.DisplayQuestion(
                    CrossLocalization.Current["alertBodyBTSettings"],
                    CrossLocalization.Current["alertTitleBTSettings"]);
                if (result)
                {
					_viewModel.OpenSettings();
                }
            }
        }				
        /// <summary>
        /// Every binding-context change discards all rows and rebuilds them from Devices.
        /// </summary>
        private void ToolSelectionActionPanel_BindingContextChanged (object sender, EventArgs e)
        {
            PopulateData();
        }

		public void InitializeToolSelectionPanel()
		{
			// Both base panels are cleared first, so a repeated call replaces the content instead
			// of adding a second copy.
			MainListPanelMiddle.Children.Clear();
			MainListPanelTop.Children.Clear();

            itemsStackLayout = new StackLayout 
            { 
                BackgroundColor = (Color) App.WELVEBEXApp.Resources ["Grey_255"],
                HorizontalOptions = new LayoutOptions (LayoutAlignment.Fill, true), 
                VerticalOptions = new LayoutOptions (LayoutAlignment.Fill, false), 
                Margin = new Thickness(8,8,8,8) 
            };

            itemsLabel = new Label() 
            { 
                Text = CrossLocalization.Current["itemsLabelText"],
                FontSize = 16,
                TextColor = (Color) App.WELVEBEXApp.Resources ["Grey_0"],
                HorizontalOptions = new LayoutOptions (LayoutAlignment.Start, true),
                Margin = new Thickness(8,0,8,0) 
            };

            itemsDisconnectToolBackground = new StackLayout 
            { 
                HorizontalOptions = new LayoutOptions (LayoutAlignment.Fill, true), 
                VerticalOptions = new LayoutOptions (LayoutAlignment.Fill, false) 
            };

            itemsToolNameLabel = new Label() 
            { 
                FontSize = 16,
                TextColor = (Color) App.WELVEBEXApp.Resources ["Grey_0"],
                HorizontalOptions = new LayoutOptions (LayoutAlignment.Start, true),
                Margin = new Thickness(8,16,16,8) 
            };
            itemsToolNameLabel.SetBinding (Label.TextProperty, "ConnectedToolName", mode: BindingMode.Default);
            // The label binds to the view model directly, so ConnectedToolName is read from there
            // whatever context the panel inherits.
            itemsToolNameLabel.BindingContext = _viewModel;
			
			itemsDisconnectImage = new Image 
            { 
                Aspect = Aspect.AspectFill,
                HorizontalOptions = new LayoutOptions (LayoutAlignment.Center, true),
                VerticalOptions = new LayoutOptions (LayoutAlignment.Center, true),
				Source = ImageSource.FromFile("disconnect_icon.png")
            };

			itemsImageContainer = new StackLayout 
			{ 
                BackgroundColor = (Color) App.WELVEBEXApp.Resources ["Grey_255"],
				HorizontalOptions = new LayoutOptions (LayoutAlignment.Fill, true), 
				VerticalOptions = new LayoutOptions (LayoutAlignment.Fill, true),
				Margin = new Thickness(0,1,1,1)
			};
			itemsImageContainer.Children.Add (itemsDisconnectImage);
			
			itemsGrid = new Grid ();
			itemsGrid.HorizontalOptions = new LayoutOptions (LayoutAlignment.Fill, true);
			itemsGrid.VerticalOptions = new LayoutOptions (LayoutAlignment.Fill, true);
			itemsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

			connectionStatusGrid = new Grid ();
			connectionStatusGrid.BackgroundColor = Color.Transparent;
			connectionStatusGrid.BindingContext = _viewModel;
			connectionStatusGrid.HorizontalOptions = new LayoutOptions (LayoutAlignment.Fill, true);
			connectionStatusGrid.VerticalOptions = new LayoutOptions (LayoutAlignment.Fill, true);
			connectionStatusGrid.ColumnSpacing = 0;
			connectionStatusGrid.Padding = new Thickness (8, 8, 8, 8);

			// Star widths 80 and 20 split the row into 80% and 20% of its width; the disconnect
			// image sits in the right column and spans both rows.
			connectionStatusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80, GridUnitType.Star) }); 
			connectionStatusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) }); 

			connectionStatusGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
			connectionStatusGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

			connectionStatusGrid.Children.Add(itemsLabel, 0, 0);
			connectionStatusGrid.Children.Add(itemsToolNameLabel, 0, 1);
			connectionStatusGrid.Children.Add(itemsImageContainer, 1, 1);
			// The whole connection section shows or hides through IsConnectedDeviceVisible.
			connectionStatusGrid.SetBinding(Grid.IsVisibleProperty, "IsConnectedDeviceVisible", mode: BindingMode.Default);
			Grid.SetRowSpan(itemsImageContainer, 2);

			itemsStackLayout.Children.Add (connectionStatusGrid);

			itemsGridContainer = new StackLayout 
			{ 
                BackgroundColor = (Color) App.WELVEBEXApp.Resources ["Grey_255"],
				HorizontalOptions = new LayoutOptions (LayoutAlignment.Fill, true), 
				VerticalOptions = new LayoutOptions (LayoutAlignment.Fill, false), 
				Margin = new Thickness(8,8,8,8) 
			};

			itemsRefreshTitleLabel = new Label()
			{ 
				FontSize = 16,
				TextColor = (Color) App.WELVEBEXApp.Resources ["Grey_0"],
				HorizontalOptions = new LayoutOptions (LayoutAlignment.Start, true),
				Margin = new Thickness(0,0,8,0) 
			};
			itemsRefreshTitleLabel.BindingContext = _viewModel;
			itemsRefreshTitleLabel.SetBinding (Label.TextProperty, "ItemsRefreshTitle", mode: BindingMode.Default);
			
			itemsRefreshButton = new Label()
			{ 
				FontSize = 16,
                FontAttributes = FontAttributes.Bold,
				TextColor = (Color) App.WELVEBEXApp.Resources ["Grey_0"],
				HorizontalOptions = new LayoutOptions(LayoutAlignment.Center, true),
				Margin = new Thickness(0,0,8,0) 
			};
			itemsRefreshButton.BindingContext = _viewModel;
			itemsRefreshButton.SetBinding (Label.TextProperty, "RefreshButtonText", mode: BindingMode.Default);
			// The Label's IsEnabled follows RefreshButtonEnabled; RefreshToolList also checks the
			// same flag itself before doing anything.
			itemsRefreshButton.SetBinding (Label.IsEnabledProperty, "RefreshButtonEnabled", mode: BindingMode.Default);

			refreshGrid = new Grid ();
			refreshGrid.HorizontalOptions = new LayoutOptions (LayoutAlignment.Fill, true);
			refreshGrid.VerticalOptions = new LayoutOptions (LayoutAlignment.Fill, true);
			refreshGrid.Padding = new Thickness (8, 8, 8, 8);

			// Star widths 70 and 30 give the title 70% of the row and the refresh label 30%.
			refreshGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70, GridUnitType.Star) }); 
			refreshGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) }); 

			refreshGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

			refreshGrid.Children.Add(itemsRefreshTitleLabel, 0, 0);
			refreshGrid.Children.Add(itemsRefreshButton, 1, 0);

			itemsImageContainer.GestureRecognizers.Add(new TapGestureRecognizer()
			{
				Command = new Command(async () =>
				{
					await DisconnectBluetoothDevice();
				})
			});
			
			itemsRefreshButton.GestureRecognizers.Add(new TapGestureRecognizer()
			{
				Command = new Command(async () =>
				{
					await RefreshToolList();
				})
			});
			
			// Title is read once from PromptText here and is not bound, so later changes to
			// PromptText do not reach it.
			Title = _viewModel.PromptText;

			itemsScrollView = new ScrollView();
			itemsScrollView.VerticalOptions = new LayoutOptions (LayoutAlignment.Fill, true);
			itemsScrollView.HorizontalOptions = new LayoutOptions (LayoutAlignment.Fill, true);
			itemsScrollView.Content = itemsGrid;
			
			MainListPanelMiddle.Children.Add (refreshGrid);
        	MainListPanelMiddle.Children.Add (itemsScrollView);
			MainListPanelTop.Children.Add (itemsStackLayout);

            // Next starts dimmed at 0.3 opacity. Removing the handler before adding it keeps a
            // single subscription, even though OnAppearing attaches it again.
            this.NextButton.Opacity = 0.3;				
            this.NextButton.Clicked -= NextButton_Clicked;
            this.NextButton.Clicked += NextButton_Clicked;				
			IsBussy = true;
		}

		/// <summary>
		/// Test devices connect through BlueTooth.TestDevice with no timeout. Any other device is
		/// looked up by Id in DiscoveredDevices, and FirstOrDefault passes null on when none
		/// matches.
		/// </summary>
		private async Task ConnectDevice(WELVEBEX.Model.BTDevice dev)
		{
            try
            {
                if (dev is BTTestDevice)
                {
                    await App.WELVEBEXApp.BlueTooth.ConnectDevice(App.WELVEBEXApp.BlueTooth.TestDevice);
                }
                else
                {
                    var discoveredDevice = App.WELVEBEXApp.BlueTooth.DiscoveredDevices.FirstOrDefault(x => x.Device.Id == dev.Id);
                    // The connection attempt is cancelled after 10000 ms (10 s); each attempt
                    // gets a token source of its own.
                    connCancelationTokenSrc = new System.Threading.CancellationTokenSource();
                    connCancelationTokenSrc.CancelAfter(10000);
                    await App.WELVEBEXApp.BlueTooth.ConnectDevice(discoveredDevice, connCancelationTokenSrc.Token);
                    // The flag is read from the source after the call returns, so the timeout
                    // alert appears whenever 10 s have passed by then, including a connect that
                    // ended just after the deadline.
                    if (connCancelationTokenSrc.IsCancellationRequested)
                    {
                        await WELVEBEX.Utils.MessageCenter.DispayError(CrossLocalization.Current["alertBTConnectionTimeoutText"],
                            CrossLocalization.Current["alertBTConnectionTimeoutTitle"], false);
                    }
                }
            }
            catch (Exception e)
            {
                // The error is shown here and not rethrown, so NextButton_Clicked goes on to pop
                // the page even after a failed connect.
                await WELVEBEX.Utils.MessageCenter.DispayError(e.Message,
                    CrossLocalization.Current["alertErrorConnectingDeviceTitle"],
                    false);
            }
		}

		/// <summary>
		/// Each appearance subscribes once (remove then add), starts scanning and restarts the
		/// countdown, which keeps refresh disabled for the next 30 s.
		/// </summary>
		protected override async void OnAppearing ()
		{
			base.OnAppearing ();

            App.WELVEBEXApp.BlueTooth.DeviceDiscovered -= BlueTooth_DeviceDiscovered;
            App.WELVEBEXApp.BlueTooth.DeviceDiscovered += BlueTooth_DeviceDiscovered;

            App.WELVEBEXApp.BlueTooth.StartScanningDiveces ();
            await ResetTimer();
            this.NextButton.Clicked -= NextButton_Clicked;
            this.NextButton.Clicked += NextButton_Clicked;				
		}
		
		private void DevicesListView_ItemSelected (object sender, SelectedItemChangedEventArgs e)
		{
            this.NextButton.BackgroundColor = Color.FromHex ("#1277B6");
			IsBussy = false;
			this.NextButton.FadeTo (1, 300);
        }

		/// <summary>
		/// Connects only the first device with IsSelected set and pops the page only when one
		/// exists. With no selection the page stays, and finally still hides the progress indicator
		/// and restores Next.
		/// </summary>
		private async void NextButton_Clicked (object sender, EventArgs e)
		{
			// IsBussy blocks re-entry while a connect is in progress. It is also set when the
			// panel is built, so Next does nothing until a tool is tapped and ToolItem_ItemTapped clears
			// it.
			if (IsBussy)
				return;
			
			IsBussy = true;
			try {
				await NextButton.FadeTo (0.3, 300);
				ShowProgress ();

				var dev = _viewModel.Devices.FirstOrDefault (d => d.IsSelected == true);
				if (dev != null) {
					await ConnectDevice (dev);
					await this.Navigation.PopAsync ();
				}
			}
			catch (Exception exc) {
                await WELVEBEX.Utils.MessageCenter.DispayError(exc.Message, 
                    CrossLocalization.Current["errorTitle"],
                    false);			
			}
			finally {
				HideProgress ();
				await NextButton.FadeTo (1, 300);
				IsBussy = false;
			}
		}

		void BlueTooth_DeviceDiscovered (IBTDevice device)
		{
			// The cap is checked before the name lookup and the duplicate scan, so at 50 devices
			// nothing else runs.
			if (_viewModel.Devices.Count >= MaxDevicesCount)
			{
				return;
			}
			
			string name = device.DeviceName;
			string id = device.Device.Id.ToString();
			// A name saved in the application properties under the device Id string replaces the
			// advertised DeviceName.
			if (Application.Current.Properties.ContainsKey(id))
			{
                name = Application.Current.Properties[id] as string;
            }
            BTDevice btdev = new BTDevice (device.Device.Id, name, device.CoinCellVoltage, id, false);
			foreach (var d in _viewModel.Devices) {
                // A listed device whose DeviceAddr contains the new DeviceAddr as a substring
                // counts as already known, and the discovery is dropped.
                if (d.DeviceAddr.Contains(btdev.DeviceAddr)) {
                    return;
                }
            }
			// The device goes into the view model first and then gets its row, so Devices and the
			// grid rows stay in the same order.
			_viewModel.Devices.Add (btdev);

			AddDeviceToList (btdev);

		}
		
		/// <summary>
		/// Reverses OnAppearing: it stops the countdown, detaches discovery, stops scanning and
		/// detaches Next, so a hidden panel neither scans nor reacts.
		/// </summary>
		protected override async void OnDisappearing ()
		{
			base.OnDisappearing ();
			timer.Stop();

            App.WELVEBEXApp.BlueTooth.DeviceDiscovered -= BlueTooth_DeviceDiscovered;
            await App.WELVEBEXApp.BlueTooth.StopScanningForDivices ();
            
            this.NextButton.Clicked -= NextButton_Clicked;
		}

        private void AddDeviceToList(BTDevice device)
        {            
            CreateNewRow(device);
        }

		/// <summary>
		/// Row definitions and children are both cleared, so row indexes start again at 0 and
		/// follow the order of Devices.
		/// </summary>
		private void PopulateData()
		{
			itemsGrid.RowDefinitions.Clear();
			itemsGrid.Children.Clear();
			for (int i = 0; i < _viewModel.Devices.Count; i++)
			{
				CreateNewRow(_viewModel.Devices[i]);
			}
		}
		
		void CreateNewRow(BTDevice btDevice)
		{
			ToolItem view = new ToolItem() { HorizontalOptions = new LayoutOptions (LayoutAlignment.Fill, true), VerticalOptions = new LayoutOptions(LayoutAlignment.Fill, true) };
			view.BindingContext = btDevice;
			// The row's IsSelected follows the device's IsSelected, so the selection loop in
			// ToolItem_ItemTapped updates every row's look.
			view.SetBinding (ToolItem.IsSelectedProperty, "IsSelected");
			view.ItemTapped += ToolItem_ItemTapped;
			itemsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
			// The new row index is the child count before the add. With two rows present, the
			// third device goes into row 2, whose RowDefinition was added just above.
			itemsGrid.Children.Add(view, 0, itemsGrid.Children.Count);
		}
		
		async void ToolItem_ItemTapped (object sender, ItemTappedEventArgs e)
		{
			if (e != null && e.Item != null) {
				// The tapped item's string form is parsed as a Guid and matched against device
				// Ids.
				var dev = _viewModel.Devices.FirstOrDefault (x => x.Id == Guid.Parse(e.Item.ToString ()));
				
				// unselect all
				foreach (var d in _viewModel.Devices)
				{
				    // Clearing every device before setting the tapped one leaves at most one
				    // selected device, which is what NextButton_Clicked picks up.
				    d.IsSelected = false;
				}
				
				dev.IsSelected = true;
	            if (_viewModel.Devices.Count > 0)
	            {
					await NextButton.FadeTo (1, 300);
					// Clearing IsBussy here is what makes Next act after the build set the flag.
					IsBussy = false;
				}
				else
				{
					await NextButton.FadeTo (0.3, 300, Easing.SpringIn);
				}
			}
		}
		
		private async Task DisconnectBluetoothDevice()
		{
            // The fade and the shrink run at the same time over 300 ms, and both finish before the
            // view model is asked to disconnect.
            await Task.WhenAll (
				connectionStatusGrid.FadeTo (0, 300),
				connectionStatusGrid.ScaleTo (0, 300)
            );
			await _viewModel.DisconnectBluetoothDevice ();
		}
		
		private async Task RefreshToolList()
		{
			// When refresh is disabled during the countdown, a tap does nothing at all.
			if (_viewModel.RefreshButtonEnabled)
			{
				// The countdown restarts first, so refresh is disabled again before the list is
				// cleared and scanning restarts.
				await ResetTimer();
				itemsGrid.Children.Clear();
                _viewModel.ClearScannedDevices();
				// Rows are rebuilt from whatever ClearScannedDevices left in Devices.
				PopulateData();
				
				// Scanning stops and then starts again, so discovery begins fresh and
				// DeviceDiscovered refills the list through the existing handler.
				await App.WELVEBEXApp.BlueTooth.StopScanningForDivices();
				App.WELVEBEXApp.BlueTooth.StartScanningDiveces();
			}
		}
		
		private async Task ResetTimer()
		{
			// The refresh label is dimmed to 0.2 over 250 ms before it is disabled. The text then
			// shows "30 s" and the timer starts from the beginning.
			await itemsRefreshButton.FadeTo(0.2, 250);
			_viewModel.RefreshButtonEnabled = false;
			currentTimerSeconds = MAX_TIMER_SECONDS;
			_viewModel.SetScanningTexts(String.Format("{0} s", currentTimerSeconds));
			timer.Restart();
		}
		
		/// <summary>
		/// Starting from 30, the ticks show 29 down to 0 s, and the tick after 0 stops the timer,
		/// resets the count to 30, restores the normal texts and re-enables refresh, which is about
		/// 31 ticks in all.
		/// </summary>
		private async void OnTimerTick()
		{
			if (currentTimerSeconds == 0)
			{
				timer.Stop();
				currentTimerSeconds = MAX_TIMER_SECONDS;
				_viewModel.SetRegularTexts();
				await itemsRefreshButton.FadeTo(1, 250);
				_viewModel.RefreshButtonEnabled = true;
			}
			else
			{
				currentTimerSeconds--;
				_viewModel.SetScanningTexts(String.Format("{0} s", currentTimerSeconds));
			}
		}
	}
}
