/*
 * Builds the upload screen's list of work sets from the local database and sends the chosen ones
 * to the cloud service. Init loads the work sets for the current session role, attaches the
 * pictures whose files still exist on the device, and fills Works. The search command changes
 * IsVisible on those entries. Upload later walks Works, skips hidden entries, and reloads each
 * work set from the database. It then posts the crimps, then the pictures, and marks what went up
 * with an upload date. PopupText is updated at each step so a bound popup can show progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using WELVEBEX.Data;
using WELVEBEX.Model;
using WELVEBEX.Model.Sqlite;
using WELVEBEX.Model.Translators;
using WELVEBEX.Services.Interfaces;
using Plugin.Localization;
using Xamarin.Forms;
using CloudWorkSet = WELVEBEX.Model.Cloud.CrimpUpload.WorkSet;

namespace WELVEBEX.ViewModel
{
    public class UploadViewModel : BaseViewModel
    {
        private IPicturePicker _picturePicker;

        public UploadViewModel()
        {
            // Xamarin.Forms DependencyService resolves the platform implementation, which Init and
            // Upload use to check picture files and delete them.
            _picturePicker = DependencyService.Get<IPicturePicker>();
            PromptText = CrossLocalization.Current["promptTextUpload"];
            PopupText = CrossLocalization.Current["defaultLoadingText"];
            Works = new ObservableCollection<WorkSetViewModel>();
            // The search box's text-changed event runs this command, so the visible entries are
            // re-filtered on every keystroke.
            SearchBoxTextChangedCommand = new Command(FilterWorksSetsBySearchText);
        }

        private string _searchText;
        public ObservableCollection<WorkSetViewModel> Works { get; set; }

        public void DeselectAll()
        {
            foreach (var workSetViewModel in Works)
            {
                workSetViewModel.IsSelected = false;
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }

        private string _popupText;

        public string PopupText
        {
            get { return _popupText; }
            set
            {
                _popupText = value;
                RaisePropertyChanged("PopupText");
            }
        }

        public ICommand SearchBoxTextChangedCommand { get; private set; }

        /// <summary>
        /// This is the public entry point for reloading the list, since Init is private.
        /// </summary>
        public async Task RefreshContent()
        {
            await Init();
        }

        private String _promptText;
        public String PromptText
        {
            get { return _promptText; }
            set { _promptText = value; }
        }

        private async Task Init()
        {
            // Clearing first means repeated refreshes rebuild the list instead of adding
            // duplicates.
            Works.Clear();

            IList<WorkSet> works = await App.WELVEBEXApp.LocalDatabase.GetWorks(App.WELVEBEXApp.Session.Role);
            // All pictures are loaded once and matched to each work set in memory through its
            // crimp IDs.
            List<CrimpPicture> allPictures = await App.WELVEBEXApp.LocalDatabase.GetPictures();

            foreach (WorkSet row in works)
            {
                int[] crimpIds = row.Crimps.Select(x=>x.ID).ToArray();
                List<CrimpPicture> picturesFromThisWorkSet = allPictures.Where(x => crimpIds.Contains(x.CrimpID)).ToList();
                List<CrimpPicture> preExistingPictures = new List<CrimpPicture>();
                foreach (CrimpPicture picture in picturesFromThisWorkSet)
                {
                    // Pictures whose files are gone from the device are left out of the photo
                    // count, the size label and the later upload.
                    if (_picturePicker.FileExists(picture.FilePath))
                    {
                        preExistingPictures.Add(picture);
                    }
                }
                double totalFileSize = preExistingPictures.Sum(x => x.FileSize);
                // FileSize is summed as KB and switched to MB above 1024 by multiplying by 0.001.
                // For example, 1500 shows "1.5 MB" and 800 shows "800 KB".
                string fileSize = totalFileSize > 1024 ? (Math.Round(totalFileSize * 0.001, 2) + " MB") : totalFileSize + " KB";

                Works.Add(
                    new WorkSetViewModel
                    {
                        WorkSetID = row.WorkData.ID,
                        JobID = row.WorkData.JobID,
                        Site = row.WorkData.SiteName,
                        Job = row.WorkData.JobName,
                        CrimpCount = row.Crimps.Count,
                        PhotosCount = preExistingPictures.Count,
                        PhotosSizeLabel = String.Format(" ({0})", fileSize),
                        CrimpToUploadCount = row.Crimps.Where(x => x.IsApproved != null || !String.IsNullOrWhiteSpace(x.Comment)).Count(),
                        DateFrom = row.Crimps.Min(x => x.Timestamp),
                        DateTo = row.Crimps.Max(x => x.Timestamp),
                        Pictures = preExistingPictures
                    });
            }
        }

        /// <summary>
        /// Returns the number of crimps and the number of pictures sent, across all work sets whose
        /// crimp post succeeded.
        /// </summary>
        internal async Task<Tuple<int, int>> Upload()
        {
            int crimpsUploaded = 0;
            int picturesUploaded = 0;

            bool result;
            foreach (WorkSetViewModel workSetModel in Works)
            {
                // Entries hidden by the search filter or showing a warning are not uploaded.
                if (!workSetModel.IsVisible)
                    continue;

                if(workSetModel.IsWarningDisplayed)
                    continue;

                // The work set is read again from the database rather than taken from the view
                // model, so its crimp list is current before it is filtered.
                IEnumerable<WorkSet> works = await App.WELVEBEXApp.LocalDatabase.GetWorks(App.WELVEBEXApp.Session.Role);
                WorkSet targetedWorkSet = works.FirstOrDefault(x => x.WorkData.ID == workSetModel.WorkSetID);
                if (targetedWorkSet == null)
                    continue;

                List<Crimp> crimpsInWorkSet = targetedWorkSet.Crimps.ToList();

                int[] crimpIdsWithPhotos = workSetModel.Pictures.Select(p => p.CrimpID).ToArray();

                if (App.WELVEBEXApp.Session.Role == Role.Inspector)
                {
                    // Inspectors upload only crimps that carry an approval decision or a comment.
                    crimpsInWorkSet.RemoveAll(x => String.IsNullOrWhiteSpace(x.Comment) && !x.IsApproved.HasValue); // have approved value or comments
                }
                else
                {
                    // For other roles, a crimp that came from the cloud is dropped only if its
                    // location, torque and notes match their old values and it has no picture to
                    // send.
                    crimpsInWorkSet.RemoveAll(c =>
                        c.IsFromCloud &&
                        c.Location == c.OldLocation &&
                        c.Torque == c.OldTorque &&
                        c.Notes == c.OldNotes &&
                        !crimpIdsWithPhotos.Contains(c.ID));
                }

                // If nothing is left to send, no request is made and nothing is marked as
                // uploaded.
                if (!crimpsInWorkSet.Any())
                    continue;

                targetedWorkSet.Crimps.Clear();
                // The filtered list replaces the crimps, so the translator and the later picture
                // matching see only the crimps being sent.
                targetedWorkSet.Crimps = crimpsInWorkSet;

                CloudWorkSet workSet = DB2CloudWorkSetTranslator.Translate(targetedWorkSet, await App.WELVEBEXApp.LocalDatabase.GetCrimpTypes());

                foreach (var measurement in workSet.Measurements)
                {
                    // Inspectors send only inspection data, so the measurement fields are cleared.
                    // Other roles send measurements without inspections.
                    if (App.WELVEBEXApp.Session.Role == Role.Inspector)
                    {
                        measurement.Connection = null;
                        measurement.CrimpLocation = null;
                        measurement.FinalDiameter = null;
                        measurement.Pressure = null;
                        measurement.Torque = null;
                        measurement.Notes = null;
                    }
                    else
                    {
                        measurement.Inspections = null;
                    }
                }

                // The count is at least one here because of the earlier Any check. For example, 3
                // gives "3 crimps" and 1 gives "1 crimp".
                string crimpsWord = crimpsInWorkSet.Count() > 1 ? String.Format("{0} crimps", crimpsInWorkSet.Count()) : "1 crimp";

                PopupText = String.Format("Uploading {0} for job: {1}", crimpsWord, workSetModel.Job);

                result = await App.WELVEBEXApp.HttpService.PostWorkSet(workSet);

                // Pictures are attempted only after the work set post succeeds. A failed post
                // leaves every crimp and picture unmarked, so they stay in the database.
                if (result)
                {
                    List<CrimpPicture> photosUploaded = new List<CrimpPicture>();
                    List<CrimpPicture> photosFailed = new List<CrimpPicture>();
                    foreach (CrimpPicture p in workSetModel.Pictures)
                    {
                        // The number shown is one more than the number of successful uploads so
                        // far.
                        PopupText = string.Format("Uploading Picture {0} of {1} for Job: {2}", photosUploaded.Count + 1, workSetModel.Pictures.Count, workSetModel.Job);
                        var crimpPicture = new CrimpPictureUpload(p, targetedWorkSet.Crimps.FirstOrDefault(x => x.ID == p.CrimpID));
                        result = await App.WELVEBEXApp.HttpService.PostPicture(crimpPicture.GetUploadContent());

                        if (result)
                        {
                            photosUploaded.Add(p);
                            // The local file is removed only after that picture's post succeeds.
                            _picturePicker.TryToDeletePhoto(p.FilePath);
                        }
                    }

                    // A picture counts as failed when its ID is not among the uploaded ones.
                    photosFailed = workSetModel.Pictures.Where(x => !photosUploaded.Select(p => p.ID).ToList().Contains(x.ID)).ToList();

                    crimpsUploaded += targetedWorkSet.Crimps.Count;
                    picturesUploaded += photosUploaded.Count;

                    if (photosFailed.Any())
                    {
                        string message = photosFailed.Count() == 1
                            ? "1 picture"
                            : string.Format("{0} pictures", photosFailed.Count);

                        await ShowMessageWithDelay(
                            string.Format("WARNING: {0}. {1} not uploaded.", workSetModel.Job, message));
                    }
                    else
                    {
                        await ShowMessageWithDelay(string.Format("SUCCESS: {0}.", workSetModel.Job));
                    }

                    // Crimps that still have a failed picture get no upload date. For example, if
                    // crimps 5, 6, 7 and 8 were sent and pictures of 5 and 7 failed, only 6 and 8
                    // are marked.
                    List<int> crimpsToKeepLocally = photosFailed.Select(x => x.CrimpID).Distinct().ToList();
                    var crimpsToDeleteLocally =
                        targetedWorkSet.Crimps.Where(c => !crimpsToKeepLocally.Contains(c.ID));

                    List<int> crimpIds = crimpsToDeleteLocally.Select(x => x.ID).ToList();
                    await App.WELVEBEXApp.LocalDatabase.SetDateUploaded<CrimpPicture>(photosUploaded.Select(x => x.ID).ToList());
                    await App.WELVEBEXApp.LocalDatabase.SetDateUploaded<Crimp>(crimpIds);
                }
                else
                {
                    await ShowMessageWithDelay(string.Format("FAILED: {0}.", workSetModel.Job), 4000);
                }
            }
            return new Tuple<int, int>(crimpsUploaded, picturesUploaded);
        }

        /// <summary>
        /// Each message stays on screen for the given delay before the loop moves on: 2000 ms by
        /// default and 4000 ms for a failure.
        /// </summary>
        private async Task ShowMessageWithDelay(string message, int delay = 2000)
        {
            PopupText = message;
            await Task.Delay(delay);
        }

        public void FilterWorksSetsBySearchText()
        {
            if (Works == null)
                return;

            // A blank search makes every entry visible again.
            if (string.IsNullOrWhiteSpace(SearchText))
            {
                foreach (WorkSetViewModel workSetViewModel in Works)
                {
                    workSetViewModel.IsVisible = true;
                }
                return;
            }

            string searchText = SearchText.Trim().ToLower();

            foreach (WorkSetViewModel workSetViewModel in Works)
            {
                // The match is a lowercase substring test against "Job-Site". For example, Job
                // "Alpha" and Site "North" give "alpha-north", which a search of " NOR " matches
                // once trimmed and lowercased.
                string job = string.Format("{0}-{1}", workSetViewModel.Job, workSetViewModel.Site);
                if (!string.IsNullOrEmpty(job))
                    job = job.ToLower().Trim();
                workSetViewModel.IsVisible = job.Contains(searchText);
            }
        }
    }
}
