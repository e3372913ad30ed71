/*
 * A Xamarin.Forms menu view that, once built, picks the phone or tablet copy of each XAML control
 * and routes button taps to upload, download and crimp-transfer actions on its view model. The
 * transfer handlers go through Transfer, which first makes sure a job session and a Bluetooth
 * scanner are set, pushing selection pages if not, and only then runs the given view-model action.
 * The upload, download and transfer click handlers share a lock-guarded busy flag, so a second tap
 * is ignored while one is running. After a successful transfer, or after any upload or download
 * attempt, a HideMenuMessage is broadcast through MessagingCenter. The count and date panels
 * toggle with fades, and showing one hides the other.
 */
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using WELVEBEX.Data;
using WELVEBEX.Messages;
using WELVEBEX.Services;
using WELVEBEX.Utils;
using WELVEBEX.ViewModel.Controls;
using WELVEBEX.Views;
using WELVEBEX.Views.ActionPanels;
using Plugin.Localization;
using System;

namespace WELVEBEX.Controls
{
    public partial class WelvebexExpandableMenuView : ContentView
    {
        /// <summary>
        /// Created in the constructor and also used as the BindingContext, so XAML bindings and the
        /// handlers here work on the same instance.
        /// </summary>
        private ExpendableMenuViewModel viewModel;

        /// <summary>
        /// These fields hold whichever phone or tablet control PrepareControls selected, so later
        /// code does not need to branch on the device idiom.
        /// </summary>
        private DatePicker _pickerStartDate;
        private TimePicker _pickerStartTime;

        private DatePicker _pickerEndDate;
        private TimePicker _pickerEndTime;

        private ContentView _viewCrimpsByDate;
        private ContentView _viewCrimpsByCount;

        private Label _dateStatusLabel;

        private Button _uploadButton;

        private Grid _installerGrid;
        private Grid _inspectorGrid;

        private Entry _crimpCountsEntry;
        /// <summary>
        /// Set only while Transfer awaits its action, so a nested or repeated Transfer call returns
        /// at once instead of running a second action.
        /// </summary>
        private bool _isActionInProgress = false;
        /// <summary>
        /// Set under syncObject by the click handlers and cleared in their finally blocks without
        /// the lock; it is volatile so the cleared value is seen by the next handler's check.
        /// </summary>
        private volatile bool IsBussy = false;

        private object syncObject = new object();

        public WelvebexExpandableMenuView()
        {
            viewModel = new ExpendableMenuViewModel();
            BindingContext = viewModel;
            // BindingContext is assigned before InitializeComponent, so the XAML bindings resolve
            // against the view model as soon as they are created.
            InitializeComponent();
            // PrepareControls reads the named XAML elements, so it must run after
            // InitializeComponent has created them.
            PrepareControls();

            // CurrentTime only forwards to the view model, which already exists at this point.
            CurrentTime = DateTime.Now.TimeOfDay;
        }

        private void PrepareControls()
        {
            _installerGrid = Device.Idiom == TargetIdiom.Phone ? gridInstallerPhone : gridInstallerTablet;
            _inspectorGrid = Device.Idiom == TargetIdiom.Phone ? gridInspectorPhone : gridInspectorTablet;

            _crimpCountsEntry = Device.Idiom == TargetIdiom.Phone ? entryCrimpsCountPhone : entryCrimpsCountTablet;
            _crimpCountsEntry.Keyboard = Keyboard.Numeric;

            _pickerStartDate = Device.Idiom == TargetIdiom.Phone ? dateStartPhone : dateStartTablet;
            _pickerEndDate = Device.Idiom == TargetIdiom.Phone ? dateEndPhone : dateEndTablet;

            _pickerStartTime = Device.Idiom == TargetIdiom.Phone ? timeStartPhone : timeStartTablet;
            _pickerEndTime = Device.Idiom == TargetIdiom.Phone ? timeEndPhone : timeEndTablet;

            _viewCrimpsByCount = Device.Idiom == TargetIdiom.Phone ? viewCrimpCountPhone : viewCrimpCountTablet;
            _viewCrimpsByDate = Device.Idiom == TargetIdiom.Phone ? viewDateRangePhone : viewDateRangeTablet;

            // The inspector grid shows for every role except Installer and Supervisor; the
            // installer grid takes the opposite value, so exactly one of the two is visible.
            _inspectorGrid.IsVisible = App.WELVEBEXApp.Session.Role != Role.Installer && App.WELVEBEXApp.Session.Role != Role.Supervisor;
            _installerGrid.IsVisible = !_inspectorGrid.IsVisible;

            _dateStatusLabel = Device.Idiom == TargetIdiom.Phone ? statusDateLabelPhone : statusDateLabelTablet;

            _uploadButton = Device.Idiom == TargetIdiom.Phone ? btnUploadPhone : btnUploadTablet;
            // Subscribers see the upload button but cannot press it.
            _uploadButton.IsEnabled = App.WELVEBEXApp.Session.Role != Role.Subscriber;

            // Only the end date is hooked. Moving it keeps the start date from going past it, but
            // the times are not limited, so ValidateDateRange still checks the full range.
            _pickerEndDate.DateSelected += _pickerEndDate_DateSelected;

            _dateStatusLabel.Text = string.Empty;
        }

        /// <summary>
        /// Caps the start-date picker at the chosen end date. For example, picking an end date of
        /// the 10th makes any start date after the 10th unselectable.
        /// </summary>
        private void _pickerEndDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            if (Device.Idiom == TargetIdiom.Phone)
            {
                dateStartPhone.MaximumDate = e.NewDate.Date;
            }
            else
            {
                dateStartTablet.MaximumDate = e.NewDate.Date;
            }
        }

        /// <summary>
        /// Write-only; the value is stored on the view model and never read back here.
        /// </summary>
        public TimeSpan CurrentTime
        {
            set { viewModel.CurrentTime = value; }
        }

        /// <summary>
        /// Maps the slider value to a crimp count one higher, truncating the fraction first. For
        /// example, 0 shows "1" and 4.7 shows "5".
        /// </summary>
        internal void OnSliderValueChanged(object sender, ValueChangedEventArgs e)
        {
            var slider = sender as Slider;
            if (slider == null || _crimpCountsEntry == null) return;

            _crimpCountsEntry.Text = ((int)e.NewValue + 1).ToString();
        }

        internal async Task Transfer(Func<object[], Task<bool>> action, params object[] args)
        {
            if (_isActionInProgress) return;

            var sessionNotSet = App.WELVEBEXApp.Session.InstallerWorkID == null;
            var scannerNotSet = App.WELVEBEXApp.BlueTooth.ConnectedDevice == null;

            // When both are missing, the tool page is pushed and the job page is inserted beneath
            // it. The user picks the tool first, and going back leads to job selection. All of
            // this happens only when the app is online.
            if (sessionNotSet && scannerNotSet)
            {
                if (await VerifyOnlineMode())
                {
                    var jobPanel = new JobSelectionActionPanel(false);
                    var scannerPanel = new ToolSelectionActionPanel();

                    await Navigation.PushAsync(scannerPanel);
                    Navigation.InsertPageBefore(jobPanel, scannerPanel);

                    jobPanel = null;
                    scannerPanel = null;
                }
            }
            else if (scannerNotSet)
            {
                // Tool selection is pushed without an online check, unlike job selection.
                await Navigation.PushAsync(new ToolSelectionActionPanel());
            }
            else if (sessionNotSet)
            {
                if (await VerifyOnlineMode())
                {
                    await Navigation.PushAsync(new JobSelectionActionPanel(false));
                }
            }

            // After any of the navigation above, or a failed online check, the action is not run
            // in this call; the user has to trigger it again once both are set.
            if (sessionNotSet || scannerNotSet) return;

            _isActionInProgress = true;

            bool result;
            try
            {
                result = await action(args);
            }
            finally
            {
                _isActionInProgress = false;
            }

            // Only a true result closes the panels and asks subscribers to hide the menu; on false
            // the menu stays open as it was.
            if (result)
            {
                _viewCrimpsByCount.IsVisible = false;
                _viewCrimpsByDate.IsVisible = false;
               
                MessagingCenter.Send<Xamarin.Forms.Application, HideMenuMessage>(
                   Xamarin.Forms.Application.Current,
                  "HideMenuMessage",
                  new HideMenuMessage(true, true));
            }
        }

        internal async void OnUploadClicked(object sender, EventArgs e)
        {
            lock (syncObject)
            {
                if (IsBussy) return;
                IsBussy = true;
            }
            try
            {
                // When the server check fails, the method returns early, but the finally block
                // still clears the busy flag and sends HideMenuMessage.
                if (!await App.WELVEBEXApp.HttpService.IsServerConnetion()) return;
                _viewCrimpsByCount.IsVisible = false;
                _viewCrimpsByDate.IsVisible = false;
                await viewModel.Upload();
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                IsBussy = false;
                MessagingCenter.Send<Xamarin.Forms.Application, HideMenuMessage>(
                   Xamarin.Forms.Application.Current,
                  "HideMenuMessage",
                  new HideMenuMessage(true, true));
            }
        }

        internal async void OnDownloadClicked(object sender, EventArgs e)
        {
            lock (syncObject)
            {
                if (IsBussy) return;
                IsBussy = true;
            }
            try
            {
                if (!await App.WELVEBEXApp.HttpService.IsServerConnetion()) return;
                _viewCrimpsByCount.IsVisible = false;
                _viewCrimpsByDate.IsVisible = false;
                // Subscribers are told to reset their filters before the download starts.
                MessagingCenter.Send<Xamarin.Forms.Application, FilterResetMessage>(
                     Xamarin.Forms.Application.Current,
                    "FilterResetMessage",
                    new FilterResetMessage());
                await viewModel.Download();
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                IsBussy = false;
                MessagingCenter.Send<Xamarin.Forms.Application, HideMenuMessage>(
                   Xamarin.Forms.Application.Current,
                  "HideMenuMessage",
                  new HideMenuMessage(true, true));
            }
        }

        internal async void OnLastCrimpClicked(object sender, EventArgs e)
        {
            lock (syncObject)
            {
                if (IsBussy) return;
                IsBussy = true;
            }
            try
            {
                // No arguments are passed; the action receives null as its argument array.
                await Transfer(viewModel.TransferLastCrimp, null);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                IsBussy = false;
            }
        }

        internal async void OnTransferByCountClicked(object sender, EventArgs e)
        {
            lock (syncObject)
            {
                if (IsBussy) return;
                IsBussy = true;
            }
            try
            {
                // Returning inside try still runs the finally block, so the busy flag is cleared.
                if (_crimpCountsEntry == null) return;
                int count;
                // Text that is not an integer, such as "" or "abc", is replaced with "1", and
                // nothing is transferred on this tap.
                if (!int.TryParse(_crimpCountsEntry.Text, out count))
                {
                    _crimpCountsEntry.Text = "1";
                    return;
                }
                
                // The parsed count is passed as the only element of the action's argument array.
                await Transfer(viewModel.TransferLastCrimps, count);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                IsBussy = false;
            }
        }

        internal async void OnTransferByDateClicked(object sender, EventArgs e)
        {
            lock (syncObject)
            {
                if (IsBussy) return;
                IsBussy = true;
            }
            try
            {
                // A picker's Date is the day at midnight, so adding the picker's time gives the
                // exact moment. For example, the 5th plus 14:30 gives 14:30 on the 5th.
                var start = _pickerStartDate.Date + _pickerStartTime.Time;
                var end = _pickerEndDate.Date + _pickerEndTime.Time;

                // This check catches ranges on the same day where the start time is later than the
                // end time, which the date-picker limit alone allows.
                if (!await ValidateDateRange(start, end)) return;

                await Transfer(viewModel.TransferCrimpsByDateRange, start, end);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                IsBussy = false;
            }
        }

        internal async void OnTodayCrimpsClicked(object sender, EventArgs e)
        {
            lock (syncObject)
            {
                if (IsBussy) return;
                IsBussy = true;
            }
            try
            {
                // With no extra arguments, the action receives an empty argument array.
                await Transfer(viewModel.TransferTodayCrimps);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                IsBussy = false;
            }
        }

        /// <summary>
        /// A second tap fades the count panel out and hides it. Otherwise the date panel is hidden
        /// and set to zero opacity, so its next appearance fades in from transparent.
        /// </summary>
        internal async void OnLastCrimpsClicked(object sender, EventArgs e)
        {
            if (_viewCrimpsByCount.IsVisible)
            {
                await _viewCrimpsByCount.FadeTo(0, 400);
                _viewCrimpsByCount.IsVisible = false;
                return;
            }
            _viewCrimpsByDate.IsVisible = false;
            _viewCrimpsByDate.Opacity = 0;
            _viewCrimpsByCount.IsVisible = true;
            await _viewCrimpsByCount.FadeTo(1, 400);
        }

        /// <summary>
        /// Mirrors OnLastCrimpsClicked with the two panels swapped.
        /// </summary>
        internal async void OnCrimpsByDateClicked(object sender, EventArgs e)
        {
            if (_viewCrimpsByDate.IsVisible)
            {
                await _viewCrimpsByDate.FadeTo(0, 400);
                _viewCrimpsByDate.IsVisible = false;
                return;
            }
            _viewCrimpsByCount.IsVisible = false;
            _viewCrimpsByCount.Opacity = 0;
            _viewCrimpsByDate.IsVisible = true;
            await _viewCrimpsByDate.FadeTo(1, 400);
        }

        /// <summary>
        /// First clears any earlier message, then shows the localized error only when start is
        /// after end. Equal start and end pass.
        /// </summary>
        private async Task<bool> ValidateDateRange(DateTime start, DateTime end)
        {
            await _dateStatusLabel.FadeTo(0, 300);
            _dateStatusLabel.Text = string.Empty;
            if (start > end)
            {
                await _dateStatusLabel.FadeTo(1, 300);
                _dateStatusLabel.Text = CrossLocalization.Current["dateFromToValidationText"];
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows a localized offline error and returns false when the app is offline; Transfer then
        /// skips job selection.
        /// </summary>
        private async Task<bool> VerifyOnlineMode()
        {
            if (App.WELVEBEXApp.IsOffline)
            {
                await MessageCenter.DispayError(
                   CrossLocalization.Current["alertBodyOffline"],
                   CrossLocalization.Current["alertTitleOffline"],
                   false);

                return false;
            }
            return true;
        }
    }
}
