using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using WELVEBEX.Model.Stats;
using Xamarin.Forms;

namespace WELVEBEX.ViewModel
{
    /// <summary>
    /// Statistics of the crimps handed over by the main grid, grouped by day, installer, tool or
    /// site and job.
    /// </summary>
    public class StatsViewModel : BaseViewModel
    {
        private CalcMode _currentMode;
        private List<StatsRow> _results = new List<StatsRow>();
        private int _totalNumberOfCrimps;

        public StatsViewModel()
        {
            ChangeModeCommand = new Command<string>(async mode => await Init((CalcMode)int.Parse(mode)));
        }

        public ObservableCollection<CrimpViewModel> Crimps { get; set; } = new ObservableCollection<CrimpViewModel>();

        /// <summary>
        /// The number of all crimps in the grid, of which Crimps may be a filtered part.
        /// </summary>
        public int TotalNumberOfCrimps
        {
            get { return _totalNumberOfCrimps; }
            set
            {
                _totalNumberOfCrimps = value;
                RaisePropertyChanged(nameof(TotalNumberOfCrimps));
                RaisePropertyChanged(nameof(CrimpsCountText));
            }
        }

        public string CrimpsCountText
        {
            get { return string.Format("{0} of {1} crimps", Crimps.Count, TotalNumberOfCrimps); }
        }

        public CalcMode CurrentMode
        {
            get { return _currentMode; }
            private set
            {
                _currentMode = value;
                RaisePropertyChanged(nameof(CurrentMode));
            }
        }

        public List<StatsRow> Results
        {
            get { return _results; }
            private set
            {
                _results = value;
                RaisePropertyChanged(nameof(Results));
            }
        }

        /// <summary>
        /// Takes the mode as its parameter: "1" by day, "2" by installer, "3" by tool, "4" by site
        /// and job.
        /// </summary>
        public ICommand ChangeModeCommand { get; private set; }

        public Task Init(CalcMode mode)
        {
            Results = Crimps.GroupBy(c => GroupName(c, mode))
                .OrderBy(g => g.Key)
                .Select(g => new StatsRow(g.Key, g.Count(), g.Count(c => c.CrimpResult)))
                .ToList();
            CurrentMode = mode;
            RaisePropertyChanged(nameof(CrimpsCountText));
            return Task.CompletedTask;
        }

        private static string GroupName(CrimpViewModel crimp, CalcMode mode)
        {
            switch (mode)
            {
                case CalcMode.ByInstaller:
                    return crimp.CreatedBy ?? string.Empty;
                case CalcMode.ByTool:
                    return crimp.ToolID;
                case CalcMode.BySiteAndJobName:
                    return crimp.JobSiteGroupValue;
                default:
                    // The day the grid shows the crimp on (local time when that setting is on).
                    return crimp.CrimpDateLbl.ToString("yyyy-MM-dd");
            }
        }
    }
}
