/*
 * Backs the tool list page. It keeps an observable device list, reports the connected tool from
 * the app's Bluetooth object, and switches the header and button texts between the scanning
 * countdown and the idle state. ConnectedToolName and IsConnectedDeviceVisible are computed when
 * read and never notify on their own, so RefreshConnectedDevice must be called after anything
 * connects or disconnects a tool. The platform's Bluetooth state and its settings screen are
 * reached through ISettingsService.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using WELVEBEX.Model;
using Plugin.Localization;
using Xamarin.Forms;

namespace WELVEBEX.ViewModel
{
    /// <summary>
    /// The tools found nearby (and the test tool when it is enabled), the connected tool, and the
    /// texts of the scan countdown.
    /// </summary>
    public class ToolSelectionViewModel : BaseViewModel
    {
        private string _itemsRefreshTitle;
        private string _refreshButtonText;
        private bool _refreshButtonEnabled;

        public ToolSelectionViewModel()
        {
            PromptText = CrossLocalization.Current["promptTextToolSelection"];
            // Clearing first puts the test tool, when enabled, in the list from the start; the
            // idle texts are then set.
            ClearScannedDevices();
            SetRegularTexts();
        }

        public string PromptText { get; private set; }
        public ObservableCollection<BTDevice> Devices { get; } = new ObservableCollection<BTDevice>();

        public bool IsBTEnabled
        {
            // Asks the platform service on every read, with no change notification.
            get { return DependencyService.Get<ISettingsService>().IsBTEnabled(); }
        }

        public void OpenSettings()
        {
            DependencyService.Get<ISettingsService>().OpenSettings();
        }

        public string ConnectedToolName
        {
            get { return App.WELVEBEXApp.BlueTooth.ConnectedDevice?.DeviceName; }
        }

        public bool IsConnectedDeviceVisible
        {
            get { return App.WELVEBEXApp.BlueTooth.ConnectedDevice != null; }
        }

        public string ItemsRefreshTitle
        {
            get { return _itemsRefreshTitle; }
            set { _itemsRefreshTitle = value; RaisePropertyChanged(nameof(ItemsRefreshTitle)); }
        }

        public string RefreshButtonText
        {
            get { return _refreshButtonText; }
            set { _refreshButtonText = value; RaisePropertyChanged(nameof(RefreshButtonText)); }
        }

        public bool RefreshButtonEnabled
        {
            get { return _refreshButtonEnabled; }
            set { _refreshButtonEnabled = value; RaisePropertyChanged(nameof(RefreshButtonEnabled)); }
        }

        /// <summary>
        /// Empties the list; the test tool is listed again when it is enabled.
        /// </summary>
        public void ClearScannedDevices()
        {
            Devices.Clear();
            if (App.WELVEBEXApp.IsTestDeviceVisible)
            {
                var test = App.WELVEBEXApp.BlueTooth.TestDevice;
                // Adds a new entry built from the shared test device's id, name, voltage and
                // address each time the list is cleared.
                Devices.Add(new BTTestDevice(test.Device.Id, test.DeviceName, test.CoinCellVoltage, test.DeviceAddr, false));
            }
        }

        public async Task DisconnectBluetoothDevice()
        {
            if (App.WELVEBEXApp.BlueTooth.ConnectedDevice != null)
                await App.WELVEBEXApp.BlueTooth.DisconnectDevice(App.WELVEBEXApp.BlueTooth.ConnectedDevice);
            // Raises the notifications even when no tool was connected, so the view always reads
            // both properties again.
            RefreshConnectedDevice();
        }

        public void RefreshConnectedDevice()
        {
            RaisePropertyChanged(nameof(ConnectedToolName));
            RaisePropertyChanged(nameof(IsConnectedDeviceVisible));
        }

        public void SetScanningTexts(string countdown)
        {
            ItemsRefreshTitle = CrossLocalization.Current["scanningToolsText"];
            // The countdown replaces the button label while scanning; SetRegularTexts restores
            // both texts.
            RefreshButtonText = countdown;
        }

        public void SetRegularTexts()
        {
            ItemsRefreshTitle = CrossLocalization.Current["toolsFoundText"];
            RefreshButtonText = CrossLocalization.Current["btnRefresh"];
        }
    }
}
