/*
 * Builds a panel where the user types a site name and a job name, then creates an offline
 * installer work record locally and switches to the main page. The constructor builds the entries
 * and the button and wires their events. Text changes only restyle the button, while a button
 * click or the job entry's Completed event both lead into SetSiteAndJob. That method uses the
 * IsBussy flag to drop overlapping submissions, checks both lengths, calls SaveWork and on success
 * resets the main page. SaveWork inserts the Work row and, only when the insert succeeds, stores a
 * new offline session tied to that row's ID.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using WELVEBEX.Model.Sqlite;
using WELVEBEX.Utils;
using Plugin.Localization;
using WELVEBEX.Data;
using WELVEBEX.Services;

namespace WELVEBEX.Views.ActionPanels
{
    public class ManualJobActionPanel : ActionPanel
    {
        #region Fields
        private const uint MinSiteNameLength = 1;
        private const uint MinJobNameLength = 1;

        /// <summary>
        /// Starts true so no submission can run until InitializeJobSelectionPanel has finished
        /// wiring the controls; it is set false at the end of that method.
        /// </summary>
        private volatile bool IsBussy = true;
        #endregion

        #region Constructors

        public ManualJobActionPanel()
		{
            InitializeJobSelectionPanel();
		}
        #endregion

        #region Methods
        public void InitializeJobSelectionPanel()
        {
            Title = CrossLocalization.Current["manualJobPageTitle"];
            TitleIconImage.Source = StaticImageManager.ImageInfo;

            HintTitleLabel.Text = CrossLocalization.Current["offlineHintTitle"];

            jobNameEntry = new Controls.MobTextBox
            {
                Title = CrossLocalization.Current["jobNameEntryTitle"],
                Keyboard = Keyboard.Create(KeyboardFlags.None)
            };

            siteNameEntry = new Controls.MobTextBox
            {
                Title = CrossLocalization.Current["siteNameEntryTitle"],
                Keyboard = Keyboard.Create(KeyboardFlags.None)
            };

            if (Device.Idiom == TargetIdiom.Tablet)
                siteNameEntry.Margin = new Thickness(0, 16.0, 0, 16.0);

            nextButton = new Button
            {
                Text = CrossLocalization.Current["btnNext"],
                BackgroundColor = Color.FromHex("#A1A1A1"),
                TextColor = Color.FromHex("#F4FAFC"),
                BorderRadius = 1,
                HeightRequest = 50.0,
                Margin = new Thickness(68.0, 48.0, 68.0, 16.0),
                AutomationId = "autoOfflineModeButton"
            };

            InfoPanel.IsVisible = true;
            InfoDescriptionLabel.Text = CrossLocalization.Current["manualJobHint"];

            MainPanelTop.Children.Add(siteNameEntry);
            MainPanelTop.Children.Add(jobNameEntry);
            MainPanelTop.Children.Add(nextButton);

            jobNameEntry.TextChanged -= Entry_TextChanged;
            jobNameEntry.TextChanged += Entry_TextChanged;

            jobNameEntry.Completed -= JobNameEntry_Completed;
            jobNameEntry.Completed += JobNameEntry_Completed;

            siteNameEntry.TextChanged -= Entry_TextChanged;
            siteNameEntry.TextChanged += Entry_TextChanged;

            nextButton.Clicked += NextButton_Clicked;

            // The button starts grey at 0.3 opacity, the same look Entry_TextChanged gives it
            // while a field is empty; taps still reach SetSiteAndJob, which repeats the length
            // check.
            IsBussy = false;
            nextButton.Opacity = 0.3;
        }
        #endregion

        /// <summary>
        /// On every change in either entry, this clears validation text and line colours, then
        /// picks the look from both lengths: site "A" with job "" stays grey at 0.3, and site "A"
        /// with job "B" turns blue and fades to 1 over 300 ms.
        /// </summary>
        private async void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            jobNameEntry.ValidationText = string.Empty;
            siteNameEntry.ValidationText = string.Empty;

            jobNameEntry.LineColor = Color.Gray;
            siteNameEntry.LineColor = Color.Gray;

            if(jobNameEntry.Text.Length >= MinJobNameLength && siteNameEntry.Text.Length >= MinSiteNameLength)
            {
                nextButton.BackgroundColor = Color.FromHex("#1277B6");
                await nextButton.FadeTo(1, 300);
            }
            else
            {
                nextButton.BackgroundColor = Color.FromHex("#A1A1A1");
                await nextButton.FadeTo(0.3, 300);
            }
        }

        private async void NextButton_Clicked(object sender, EventArgs e)
        {
            await SetSiteAndJob();
        }

        private async void JobNameEntry_Completed(object sender, EventArgs e)
        {
            await SetSiteAndJob();
        }

        /// <summary>
        /// Clicking Next and finishing the job entry can fire close together, so the IsBussy check
        /// lets only one run proceed. HideProgress in finally runs on every path, including the
        /// early returns.
        /// </summary>
        private async Task SetSiteAndJob()
        {
            if (IsBussy)
                return;

            IsBussy = true;

            try
            {
                await nextButton.FadeTo(0.3, 300);

                ShowProgress();

                if (jobNameEntry == null || siteNameEntry == null)
                {
                    IsBussy = false;
                    return;
                }

                // These returns clear IsBussy but leave the button faded at 0.3 from the step
                // above; the next text change restores its look.
                if (jobNameEntry.Text.Length < MinJobNameLength || siteNameEntry.Text.Length < MinSiteNameLength)
                {
                    IsBussy = false;
                    return;
                }
   
                // On a false result the button is faded back and IsBussy cleared, so the user can
                // retry.
                if(await SaveWork())
                {
                    // IsBussy stays true here because the main page is replaced and this panel is
                    // no longer used.
                    await App.WELVEBEXApp.ResetMainPage(false);
                }
                else
                {
                    await nextButton.FadeTo(1, 300);
                    IsBussy = false;
                }

            }
            catch(Exception)
            {
                // Any exception in the try, including one from SaveWork or ResetMainPage, ends
                // here; the button and flag are restored before the alert is awaited, so the user
                // can retry.
                await nextButton.FadeTo(1, 300);
                IsBussy = false;

                await MessageCenter.DispayError(CrossLocalization.Current["alertBodySiteJobEmpty"], CrossLocalization.Current["errorTitle"], false);
            }
            finally
            {
                HideProgress();
            }
        }

        internal async Task<bool> SaveWork()
        {
            // workModel.ID is read after CreateWork, so the new session relies on CreateWork
            // having set the ID on this same object.
            Work workModel = new Work
            {
                AccessCode = string.Empty,
                JobID = string.Empty,
                JobName = jobNameEntry.Text,
                SiteName = siteNameEntry.Text,
                IsWorkArchived = false,
                Role = Role.Installer
            };

            var success = await App.WELVEBEXApp.LocalDatabase.CreateWork(workModel);
            if (success)
            {
                // Only a successful insert replaces and saves the session; on false the previous
                // session is left as it was.
                var session = new Model.UserSession() {
                    InstallerWorkID = workModel.ID,
                    Role = Role.Installer,
                    IsOffline = true
                };
               
                App.WELVEBEXApp.Session = session;
                await App.WELVEBEXApp.SaveUserSession();
            }

            return success;
        }

        #region UI Properties
        internal Controls.MobTextBox jobNameEntry;

        internal Controls.MobTextBox siteNameEntry;

        internal Button nextButton;
        #endregion
    }
}
