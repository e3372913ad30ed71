/*
 * Presents cloud jobs as JobViewModel rows for searching, selecting and saving. The rows keep only
 * the id, site name and job name, so the raw job list is kept as well for SetJob, which looks a
 * job up by id to copy job and site details onto a Work. Selection lives on the rows, and
 * SelectedJobs recomputes it on every read. SaveWork branches on the multiselect flag. Single
 * select creates one work and makes it the session's installer work. Multiselect deletes the local
 * works of the chosen jobs and rebuilds them from downloaded measurements.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using WELVEBEX.DataModel;
using WELVEBEX.Model.Sqlite;
using WELVEBEX.Model.Translators;
using Plugin.Localization;
using Xamarin.Forms;
using Job = WELVEBEX.Model.Cloud.JobsResponseJsonTypes.Job;

namespace WELVEBEX.ViewModel
{
    /// <summary>
    /// The cloud's jobs to choose from: one as the installer's current work (single select), or
    /// several whose measurements are downloaded (multiselect).
    /// </summary>
    public class JobSelectionViewModel : BaseViewModel
    {
        /// <summary>
        /// The same instances the rows were built from. SetJob needs them because only they hold
        /// the site id.
        /// </summary>
        private readonly IList<Job> _cloudJobs;
        private string _searchText;

        public JobSelectionViewModel(INavigation navigation, IList<Job> jobs, bool multiselect)
        {
            _cloudJobs = jobs;
            Multiselect = multiselect;
            PromptText = CrossLocalization.Current[multiselect ? "promptTextDownload" : "promptTextJobSelection"];
            Jobs = jobs.Select(job => new JobViewModel(job.Id, job.Site?.Name, job.Name)).ToList();
            // The command filters on SearchText, so the view must update SearchText before it runs
            // the command.
            SearchBoxTextChangedCommand = new Command(FilterJobsBySearchText);
        }

        public bool Multiselect { get; private set; }
        public string PromptText { get; private set; }
        public IList<JobViewModel> Jobs { get; private set; }

        /// <summary>
        /// Builds a new list, in Jobs order, on every read, scanning all rows each time.
        /// </summary>
        public ICollection<JobViewModel> SelectedJobs
        {
            get { return Jobs.Where(x => x.IsSelected).ToList(); }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                RaisePropertyChanged(nameof(SearchText));
            }
        }

        public ICommand SearchBoxTextChangedCommand { get; private set; }

        /// <summary>
        /// Shows the jobs whose "Job-Site" text holds the search text, ignoring case; a blank
        /// search shows all.
        /// </summary>
        public void FilterJobsBySearchText()
        {
            // Trims, then lower-cases both sides. For example, "  NORTH " becomes "north" and
            // matches a row with Job "Pump" and Site "North Yard" through the text "pump-north
            // yard".
            string searchText = SearchText?.Trim().ToLower();
            foreach (var job in Jobs)
                job.IsVisible = string.IsNullOrEmpty(searchText) || string.Format("{0}-{1}", job.Job, job.Site).ToLower().Contains(searchText);
        }

        /// <summary>
        /// Selects only the rows visible under the current filter and leaves hidden rows unchanged.
        /// The returned count includes hidden rows that were selected earlier.
        /// </summary>
        public int SelectAllVisibleItems()
        {
            foreach (var job in Jobs.Where(x => x.IsVisible))
                job.IsSelected = true;
            return SelectedJobs.Count;
        }

        /// <summary>
        /// The session role's local work sets of the selected jobs, which a download replaces.
        /// </summary>
        public async Task<List<WorkSet>> GetInspectorActiveWorkSetsForSelection()
        {
            var jobIds = SelectedJobs.Select(x => x.JobID).ToList();
            // Fetches all works of the session's role and then filters them in memory by the
            // selected job ids.
            return (await App.WELVEBEXApp.LocalDatabase.GetWorks(App.WELVEBEXApp.Session.Role)).Where(x => jobIds.Contains(x.WorkData.JobID)).ToList();
        }

        /// <summary>
        /// Attaches the selected job to a local work set, before its crimps are uploaded.
        /// </summary>
        public async Task<bool> UpdateWork(int workSetID)
        {
            // Uses the first selected job. Returns false without writing when the work set is
            // missing or nothing is selected; otherwise returns the database update's result.
            var work = await App.WELVEBEXApp.LocalDatabase.GetWork(workSetID);
            var job = SelectedJobs.FirstOrDefault();
            if (work == null || job == null)
                return false;
            SetJob(work, job.JobID);
            return await App.WELVEBEXApp.LocalDatabase.UpdateWork(work);
        }

        /// <summary>
        /// Single select: the job becomes the session's current work. Multiselect: the local work
        /// sets of the selected jobs are archived and their measurements downloaded again.
        /// </summary>
        public async Task<bool> SaveWork()
        {
            var db = App.WELVEBEXApp.LocalDatabase;
            var session = App.WELVEBEXApp.Session;
            if (!Multiselect)
            {
                var work = new Work { AccessCode = string.Empty, Role = session.Role };
                // Requires at least one selected job, because First() throws on an empty
                // selection.
                SetJob(work, SelectedJobs.First().JobID);
                if (!await db.CreateWork(work))
                    return false;
                // The session takes the id that CreateWork left on the object, and only after
                // CreateWork reports success.
                session.InstallerWorkID = work.ID;
                session.IsOffline = false;
                return true;
            }

            var activeWorkSets = await GetInspectorActiveWorkSetsForSelection();
            if (activeWorkSets.Any())
                await db.DeleteWork(activeWorkSets.Select(x => x.WorkData.ID).ToList());
            var crimpTypes = await db.GetCrimpTypes();
            foreach (var job in SelectedJobs)
            {
                var downloaded = await App.WELVEBEXApp.HttpService.GetMeasurements(job.JobID);
                // A null download ends the save with false. Jobs handled before it keep the works
                // just created for them.
                if (downloaded == null)
                    return false;
                foreach (var set in downloaded)
                {
                    // Creates one new local work per downloaded set, each tagged with the same
                    // job.
                    var work = new Work { AccessCode = string.Empty, Role = session.Role };
                    SetJob(work, job.JobID);
                    await db.CreateWork(work);
                    foreach (var measurement in set.Measurements ?? new Model.Cloud.CrimpDownload.Measurement[0])
                    {
                        // Translate needs the work's id. The inspections need crimp.ID as read
                        // after SaveCrimp, so saving must come before TranslateInspections.
                        var crimp = Cloud2DBCrimpTranslator.Translate(measurement, work.ID, crimpTypes);
                        await db.SaveCrimp(crimp);
                        foreach (var inspection in Cloud2DBCrimpTranslator.TranslateInspections(measurement, crimp.ID))
                            await db.SaveInspection(inspection);
                    }
                }
            }
            return true;
        }

        private void SetJob(Work work, string jobID)
        {
            // First() throws when jobID is not in the cloud list. Row ids come from this same
            // list, so they always match.
            var job = _cloudJobs.First(x => x.Id == jobID);
            work.JobID = job.Id;
            work.JobName = job.Name;
            work.SiteID = job.Site?.Id;
            work.SiteName = job.Site?.Name;
        }
    }
}
