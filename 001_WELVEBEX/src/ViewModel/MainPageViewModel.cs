/*
 * Holds the main page's bindable display state: filter text, logged-in user, current site and job
 * label, and toast text, each setter raising a property change. Two helpers reuse the busy overlay
 * from BusyViewModel to show localized status text, one for BTProgress updates and one for a
 * five-second coin-cell battery warning. Both write Message, Message2 and IsBusy, so a later call
 * overwrites what an earlier one showed.
 */
using WELVEBEX.Data;
using WELVEBEX.Model;
using Plugin.Localization;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace WELVEBEX.ViewModel
{
    public class MainPageViewModel : BusyViewModel
    {
        #region Properties

        private string _filterValue;
        private string _loggedUser;
        private string _currentSiteAndJob;
        private string _toastLbl;
        private bool _currentSiteAndJobVisible;

        #endregion

        #region Constructors

        /// <summary>
        /// Most fields are set without notifications, but CurrentSiteAndJobVisible goes through its
        /// setter; the toast text is read once from localization at construction.
        /// </summary>
        public MainPageViewModel()
        {
            _message = string.Empty;
            _isBusy = false;
            _filterValue = string.Empty;
            CurrentSiteAndJobVisible = false;
            _toastLbl = CrossLocalization.Current["toastPopupView"];
        }

        #endregion

        #region Public members

        public string FilterValue
        {
            get
            {
                return _filterValue;
            }
            set
            {
                _filterValue = value;
                RaisePropertyChanged("FilterValue");
                // IsFilterValueVisible is computed from FilterValue, so it must be notified here
                // as well, or a bound view would keep the old visibility.
                RaisePropertyChanged("IsFilterValueVisible");
            }
        }

        /// <summary>
        /// True for any non-empty text, including whitespace.
        /// </summary>
        public bool IsFilterValueVisible { get { return !String.IsNullOrEmpty(FilterValue); } }

        public string LoggedUser
        {
            get { return _loggedUser; }
            set
            {
                _loggedUser = value;
                RaisePropertyChanged("LoggedUser");

            }
        }

        public string CurrentSiteAndJob { get { return _currentSiteAndJob; } set { _currentSiteAndJob = value; RaisePropertyChanged("CurrentSiteAndJob"); } }

        public bool CurrentSiteAndJobVisible { get { return _currentSiteAndJobVisible; } set { _currentSiteAndJobVisible = value; RaisePropertyChanged("CurrentSiteAndJobVisible"); } }

        /// <summary>
        /// An unmatched progress type leaves the previous messages; the finally shows the overlay
        /// even if formatting throws.
        /// </summary>
        public void SetProgressMessage(BTProgress progress)
        {
            try {
                if (progress.ProgType == BTProgress.ProgressType.CrimpTransferKnownTotal) {
                    Message = CrossLocalization.Current["crimpTransferingText"];
                    // Current and Total become format arguments 0 and 1, e.g. 5 and 20 for the
                    // fifth of twenty crimps.
                    Message2 = string.Format(CrossLocalization.Current["noCrimpsTransferedText"], progress.Current, progress.Total);
                }
                else if (progress.ProgType == BTProgress.ProgressType.CrimpTransferUnknownTotal) {
                    Message = CrossLocalization.Current["crimpTransferingText"];
                    Message2 = string.Format(CrossLocalization.Current["noCrimpsTransferedText2"], progress.Current);
                }
                else if (progress.ProgType == BTProgress.ProgressType.CrimpDatesAnalysis) {
                    Message = CrossLocalization.Current["cachingDateTimesText"];
                    Message2 = CrossLocalization.Current["pleaseWait"];
                }
            }
            finally {
                IsBusy = true;
            }
        }

        public async Task VeryfyBetteryLevel(int vc)
        {
            try {
                // Only readings at or below 61 warn; for example, vc 62 skips straight to the
                // finally and just clears IsBusy.
                if (vc <= 61) {
                    var battInfo = CoinCellBatteryInfoProvider.GetBateryLevelInfo(vc);
                    Message = $"{CrossLocalization.Current["warningBatteryLevel"]} - {battInfo.LevelPercentage}%";
                    // Service-required takes precedence over a missing battery; with neither,
                    // Message2 is cleared so earlier progress text does not linger.
                    if (battInfo.ServiceRequired)
                        Message2 = CrossLocalization.Current["warningBatteryServiceRequired"];
                    else if (battInfo.BatteryMissing)
                        Message2 = CrossLocalization.Current["warningBatteryMissing"];
                    else
                        Message2 = string.Empty;
                    IsBusy = true;
                    // Keeps the warning visible for five seconds before the finally hides it; a
                    // caller awaiting this method waits that long too.
                    await Task.Delay(5000);
                }
            }
            finally {
                // Runs on every path, so the overlay is hidden even when no warning was shown or
                // the battery lookup throws.
                IsBusy = false;
            }
        }

        public string ToastLbl { get { return _toastLbl; } set { _toastLbl = value; RaisePropertyChanged("ToastLbl"); } }

        #endregion

    }
}
