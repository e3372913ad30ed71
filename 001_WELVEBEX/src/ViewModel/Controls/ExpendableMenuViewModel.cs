/*
 * Runs a menu's actions that move data between the app, a server and a connected Bluetooth crimp
 * tool. Upload and Download first call VerifyOnlineMode, which shows a localized alert when the
 * app is offline. When online, they push a page chosen from the session state. The four Transfer
 * methods follow one path. They return false when no device is connected, read crimps from the
 * Bluetooth service and trace its log. Then TranslateToCrimpModel saves and enriches each crimp,
 * and the list is broadcast in a CrimpRetrievedMessage.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using WELVEBEX.BTCommunication.Model;
using WELVEBEX.Data;
using WELVEBEX.Messages;
using WELVEBEX.Model.Sqlite;
using WELVEBEX.Model.Translators;
using WELVEBEX.Utils;
using WELVEBEX.ViewModel;
using WELVEBEX.ViewModel.Controls;
using WELVEBEX.Views.ActionPanels;
using Plugin.Localization;
using Xamarin.Forms;

namespace WELVEBEX.ViewModel.Controls
{
    public class ExpendableMenuViewModel : BaseViewModel
    {
        private TimeSpan _currentTime;
        public TimeSpan CurrentTime
        {
            get
            {
                return _currentTime;
            }
            set
            {
                // The setter raises PropertyChanged on every assignment, even when the new value
                // equals the old one, so bound views refresh each time.
                _currentTime = value;
                RaisePropertyChanged("CurrentTime");
            }
        }

        /// <summary>
        /// Online Upload branches on the session's offline flag: an offline session goes to the
        /// access code panel with NextPage.Upload, otherwise the upload panel is shown modally
        /// inside its own navigation page.
        /// </summary>
        internal async Task Upload()
        {
            var isOnline = await VerifyOnlineMode();

            if (isOnline)
            {
                if (App.WELVEBEXApp.Session.IsOffline)
                {
                    await App.Navi.PushAsync(new WELVEBEX.Views.ActionPanels.AccessCodeActionPanel(NextPage.Upload));
                }
                else
                {
                    await App.Navi.PushModalAsync(new WELVEBEXNavigationPage(new UploadActionPanel()));
                }
            }
        }

        /// <summary>
        /// Callers get false only after the offline alert has been awaited, so nothing is pushed
        /// while the alert is open.
        /// </summary>
        private async Task<bool> VerifyOnlineMode()
        {
            if (App.WELVEBEXApp.IsOffline)
            {
                await MessageCenter.DispayError(CrossLocalization.Current["alertBodyOffline"], CrossLocalization.Current["alertTitleOffline"], false);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Download branches on the access token rather than the session offline flag used by
        /// Upload: a null, empty or whitespace token leads to the access code panel, any other
        /// value straight to job selection.
        /// </summary>
        internal async Task Download()
        {
            var isOnline = await VerifyOnlineMode();

            if (isOnline)
            {
                if (string.IsNullOrWhiteSpace(App.WELVEBEXApp.Session.AccessToken))
                {
                    await App.Navi.PushAsync(new AccessCodeActionPanel(NextPage.Download));
                }
                else
                {
                    await App.Navi.PushAsync(new WELVEBEX.Views.ActionPanels.JobSelectionActionPanel(true));
                }
            }
        }

        /// <summary>
        /// Returns false only when no device is connected; if the tool returns no crimp,
        /// subscribers still receive a message with an empty list and the result is true.
        /// </summary>
        internal async Task<bool> TransferLastCrimp(params object[] args)
        {
            //first check if the user is connected to a ivs2
            if (App.WELVEBEXApp.BlueTooth.ConnectedDevice == null)
                return false;

            //then transfer the crimp
            ICrimp lastCrimp = await App.WELVEBEXApp.BlueTooth.GetLastCrimp();
            // The whole text of the Bluetooth service's log builder is traced after the request;
            // it is not cleared here.
            string btLog = App.WELVEBEXApp.BlueTooth.logBuilder.ToString();

            Logger.LogTrace("ExpandableMenuViewModel", "TransferLastCrimp", Device.RuntimePlatform, btLog);

            List<CrimpViewModel> transferedCrimps = new List<CrimpViewModel>();
            if (lastCrimp != null)
                transferedCrimps.Add(await TranslateToCrimpModel(lastCrimp));

            MessagingCenter.Send(Application.Current, "CrimpRetrievedMessage", new CrimpRetrievedMessage(transferedCrimps));

            return true;
        }

        internal async Task<bool> TransferTodayCrimps(params object[] args)
        {
            //first check if the user is connected to a ivs2
            if (App.WELVEBEXApp.BlueTooth.ConnectedDevice == null)
                return false;

            //then transfer the crimp
            var lastCrimps = await App.WELVEBEXApp.BlueTooth.GetTodaysCrimps();
            string btLog = App.WELVEBEXApp.BlueTooth.logBuilder.ToString();

            Logger.LogTrace("ExpandableMenuViewModel", "TransferTodayCrimps", Device.RuntimePlatform, btLog);

            List<CrimpViewModel> transferedCrimps = new List<CrimpViewModel>();
            // Crimps are translated one after another, each save awaited before the next, so they
            // reach the database in the order the service returned them.
            if (lastCrimps != null)
                foreach (var c in lastCrimps)
                    transferedCrimps.Add(await TranslateToCrimpModel(c));

            MessagingCenter.Send(Application.Current, "CrimpRetrievedMessage", new CrimpRetrievedMessage(transferedCrimps));

            return true;
        }

        internal async Task<bool> TransferLastCrimps(params object[] args)
        {
            // Only a boxed int passes this check: {5} is accepted, while {5L} or an array of two
            // values throws ArgumentException before the connection is checked.
            if (args == null || args.Length != 1 || args[0].GetType() != typeof(int))
                throw new ArgumentException("TransferLastCrimps accepts only object[]{int} argument");

            //first check if the user is connected to a ivs2
            if (App.WELVEBEXApp.BlueTooth.ConnectedDevice == null)
                return false;

            // Any exception from fetching, translating or saving becomes a false result here, and
            // if it occurs before the send, no message is broadcast.
            try
            {
                //then transfer the crimp
                var lastCrimps = await App.WELVEBEXApp.BlueTooth.GetLastCrimps((int)args[0]);
                string btLog = App.WELVEBEXApp.BlueTooth.logBuilder.ToString();
                
                Logger.LogTrace("ExpandableMenuViewModel", "TransferLastCrimps", Device.RuntimePlatform, btLog);

                List<CrimpViewModel> transferedCrimps = new List<CrimpViewModel>();
                if (lastCrimps != null)
                    foreach (var c in lastCrimps)
                        transferedCrimps.Add(await TranslateToCrimpModel(c));

                MessagingCenter.Send(Application.Current, "CrimpRetrievedMessage", new CrimpRetrievedMessage(transferedCrimps));
                transferedCrimps = null;
            }
            catch (Exception e)
            {
                return false;
            }

            return true;
        }

        internal async Task<bool> TransferCrimpsByDateRange(params object[] args)
        {
            // Both arguments must be boxed DateTime values; the check runs before the UTC
            // conversion and before the connection check.
            if (args == null || args.Length != 2 || args[0].GetType() != typeof(DateTime) || args[1].GetType() != typeof(DateTime))
                throw new ArgumentException("TransferLastCrimps accepts onluy object[]{DateTime, DateTime} argument");

            // The pickers give local times; the tool's records are stamped in UTC.
            DateTime rangeStart = ((DateTime)args[0]).ToUniversalTime();
            DateTime rangeStop = ((DateTime)args[1]).ToUniversalTime();

            //first check if the user is connected to a ivs2
            if (App.WELVEBEXApp.BlueTooth.ConnectedDevice == null)
                return false;

            //then transfer the crimp
            var crimpsInRange = await App.WELVEBEXApp.BlueTooth.GetCrimpsByDateRange(rangeStart, rangeStop);
            string btLog = App.WELVEBEXApp.BlueTooth.logBuilder.ToString();

            Logger.LogTrace("ExpandableMenuViewModel", "TransferCrimpsByDateRange", Device.RuntimePlatform, btLog);

            List<CrimpViewModel> transferedCrimps = new List<CrimpViewModel>();
            if (crimpsInRange != null)
                foreach (var c in crimpsInRange)
                {
                    // The range is re-checked locally and is inclusive at both ends: for 08:00 to
                    // 09:00 UTC, a crimp stamped 09:00 is kept and one at 09:00:01 is skipped.
                    if (c.DateUTC > rangeStop || c.DateUTC < rangeStart)
                        continue;

                    transferedCrimps.Add(await TranslateToCrimpModel(c));
                }

            MessagingCenter.Send(Application.Current, "CrimpRetrievedMessage", new CrimpRetrievedMessage(transferedCrimps));

            return true;
        }

        /// <summary>
        /// Maps the device crimp to a view model and then to a database row, and saves that row.
        /// The row's ID, read after the save, becomes the view model's DbID.
        /// </summary>
        private async Task<CrimpViewModel> TranslateToCrimpModel(ICrimp crimp)
        {
            var result = BT2ModelCrimpTranslator.Translate(crimp);

            var dbCrimp = Model2DBCrimpTranslator.Translate(result);

            var isSaved = await App.WELVEBEXApp.LocalDatabase.SaveCrimp(dbCrimp);

            result.DbID = dbCrimp.ID;
            // Job and site fields come from the work record for the session's InstallerWorkID;
            // reading Value throws InvalidOperationException when that ID has no value.
            var work = await App.WELVEBEXApp.LocalDatabase.GetWork(App.WELVEBEXApp.Session.InstallerWorkID.Value);
            result.JobID = work.JobID;
            result.JobName = work.JobName;
            result.SiteID = work.SiteID;
            result.SiteName = work.SiteName;

            return result;
        }
    }
}
