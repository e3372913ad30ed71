/*
 * Holds one job's identifier, site and job text, along with its selection and visibility state,
 * and derives a row background color from the selection. The IsSelected and IsVisible setters only
 * act when the value actually changes. When it does, they call RaisePropertyChanged for every
 * property whose value depends on the change, including the computed BackgroundColor. IsSelected
 * defaults to false and IsVisible to true.
 */
using WELVEBEX.Data;
using WELVEBEX.Model;
using WELVEBEX.ViewModel;
using Xamarin.Forms;

namespace WELVEBEX.DataModel
{
    /// <summary>
    ///     View Model For Job.
    /// </summary>
    public class JobViewModel : BaseViewModel
    {
        private readonly Color UnselectedColor = Color.FromHex("#fefefe");
        private readonly Color SelectedColor = Color.LightGray;

        private bool isSelected;
        private bool isVisible = true;

        public string JobID
        {
            get;
            set;
        }

        public string Site
        {
            get;
            set;
        }

        public string Job
        {
            get;
            set;
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Setting the same value again returns without raising any change calls.
                if (isSelected != value)
                {
                    isSelected = value;
                    this.RaisePropertyChanged("IsSelected");
                    // BackgroundColor has no setter of its own, so its change must be announced
                    // here whenever IsSelected flips.
                    this.RaisePropertyChanged("BackgroundColor");
                }
            }
        }

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                if (isVisible != value)
                {
                    isVisible = value;
                    this.RaisePropertyChanged("IsVisible");
                    // A visibility change also re-announces IsSelected and BackgroundColor, even
                    // though neither stored value changes in this setter.
                    this.RaisePropertyChanged("IsSelected");
                    this.RaisePropertyChanged("BackgroundColor");
                }
            }
        }

        public Color BackgroundColor
        {
            get
            {
                if (!this.IsSelected)
                    return UnselectedColor;

                return SelectedColor;
            }
        }

        /// <summary>
        /// Empty strings make all three text properties non-null after this constructor; the other
        /// constructor stores whatever is passed, null included.
        /// </summary>
        public JobViewModel()
        {
            this.JobID = string.Empty;
            this.Site = string.Empty;
            this.Job = string.Empty;
        }

        public JobViewModel(string jobID, string site, string job)
        {
            this.JobID = jobID;
            this.Site = site;
            this.Job = job;
        }
    }
}
