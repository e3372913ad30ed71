using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELVEBEX.Data;
using WELVEBEX.Model;

namespace WELVEBEX.ViewModel
{
    /// <summary>
    /// The stored settings (units, local time, usage reports, test tool, cloud environment), the
    /// clearing of the local data and the connected tool's clock.
    /// </summary>
    public class SettingsViewModel : BaseViewModel
    {
        private UnitsSystem _unitsSystem;
        private bool _localTimeEnabled;
        private bool _allowToSendUsageReports;
        private bool _testDeviceEnabled;
        private CloudEnvironment _cloudEnvironment;
        private DateTime? _deviceTime;
        private string _currentDeviceTime;

        public IList<UnitsSystem> UnitsSystems { get; } = Enum.GetValues(typeof(UnitsSystem)).Cast<UnitsSystem>().ToList();
        public IList<CloudEnvironment> CloudEnvironments { get; } = Enum.GetValues(typeof(CloudEnvironment)).Cast<CloudEnvironment>().ToList();

        public UnitsSystem UnitsSystem
        {
            get { return _unitsSystem; }
            set { _unitsSystem = value; RaisePropertyChanged(nameof(UnitsSystem)); }
        }

        public bool LocalTimeEnabled
        {
            get { return _localTimeEnabled; }
            set { _localTimeEnabled = value; RaisePropertyChanged(nameof(LocalTimeEnabled)); RefreshCurrentDeviceTime(); }
        }

        public bool AllowToSendUsageReports
        {
            get { return _allowToSendUsageReports; }
            set { _allowToSendUsageReports = value; RaisePropertyChanged(nameof(AllowToSendUsageReports)); }
        }

        public bool TestDeviceEnabled
        {
            get { return _testDeviceEnabled; }
            set { _testDeviceEnabled = value; RaisePropertyChanged(nameof(TestDeviceEnabled)); }
        }

        public CloudEnvironment CloudEnvironment
        {
            get { return _cloudEnvironment; }
            set { _cloudEnvironment = value; RaisePropertyChanged(nameof(CloudEnvironment)); }
        }

        /// <summary>
        /// The connected tool's clock as last read, or empty while no tool is connected.
        /// </summary>
        public string CurrentDeviceTime
        {
            get { return _currentDeviceTime; }
            private set { _currentDeviceTime = value; RaisePropertyChanged(nameof(CurrentDeviceTime)); }
        }

        public async Task Load()
        {
            UnitsSystem = Properties.UnitsSystem;
            LocalTimeEnabled = Properties.LocalTimeEnabled;
            AllowToSendUsageReports = Properties.AllowToSendUsageReports;
            TestDeviceEnabled = Properties.TestDeviceEnabled;
            CloudEnvironment = Properties.CloudEnvironment;
            await LoadDeviceTime();
            RefreshCurrentDeviceTime();
        }

        /// <summary>
        /// Stores the settings; the test tool and the cloud environment also take effect in the
        /// running app (the environment once the cloud client is rebuilt at the next log-out).
        /// </summary>
        public async Task Save()
        {
            Properties.UnitsSystem = UnitsSystem;
            Properties.LocalTimeEnabled = LocalTimeEnabled;
            Properties.AllowToSendUsageReports = AllowToSendUsageReports;
            Properties.TestDeviceEnabled = TestDeviceEnabled;
            Properties.CloudEnvironment = CloudEnvironment;
            App.WELVEBEXApp.IsTestDeviceVisible = TestDeviceEnabled;
            App.WELVEBEXApp.CloudEnvironment = CloudEnvironment;
            await Properties.Save();
        }

        /// <summary>
        /// Drops every work, crimp, inspection and picture row; the session's current work goes
        /// with them.
        /// </summary>
        public async Task ClearAll()
        {
            App.WELVEBEXApp.LocalDatabase.ClearAll();
            App.IsGridRefreshNeeded = true;
            if (App.WELVEBEXApp.Session != null)
            {
                App.WELVEBEXApp.Session.InstallerWorkID = null;
                await App.WELVEBEXApp.SaveUserSession();
            }
        }

        public async Task<bool> SetDeviceTimeAsCurrent()
        {
            if (App.WELVEBEXApp.BlueTooth.ConnectedDevice == null)
                return false;
            return await App.WELVEBEXApp.BlueTooth.SetDeviceTime(DateTime.UtcNow);
        }

        public async Task LoadDeviceTime()
        {
            _deviceTime = App.WELVEBEXApp.BlueTooth.ConnectedDevice == null ? null : await App.WELVEBEXApp.BlueTooth.GetDeviceTime();
        }

        public void RefreshCurrentDeviceTime()
        {
            CurrentDeviceTime = _deviceTime == null ? string.Empty : (LocalTimeEnabled ? _deviceTime.Value.ToLocalTime() : _deviceTime.Value).ToString("g");
        }
    }
}
