/*
 * Keeps the crimps shown in a grid together with an optional text filter, and exposes either the
 * full or the filtered collection through Crimps depending on whether a filter phrase is set.
 * AddCrimp skips duplicates by date and tool ID. Filtering matches each crimp's lower-case
 * FilterField against the phrase. The current phrase is also pushed to a MainPageViewModel that
 * InitializeViewModel creates, so that method must run before any filtering. The empty-grid flags
 * decide whether the grid or the no-records image is visible.
 */
using WELVEBEX.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;


namespace WELVEBEX.ViewModel
{
    public class GridViewModel : BaseViewModel
    {
        ObservableCollection<CrimpViewModel> _crimps;
        ObservableCollection<CrimpViewModel> _filteredCrimps;

        bool _isGridEmpty;
        bool _isGridVisible;
        string _filterPhrase;
        MainPageViewModel _mainPageViewModel;

        public GridViewModel()
        {
            _isGridEmpty = false;
            _isGridVisible = false;
            _filterPhrase = string.Empty;
            _crimps = new ObservableCollection<CrimpViewModel>();
            _filteredCrimps = new ObservableCollection<CrimpViewModel>();
        }

        /// <summary>
        /// Clears the filter, replaces both collections with new empty ones, and creates the
        /// MainPageViewModel that SetFilteredValue writes to. The constructor leaves that field
        /// null, so calling FilterResults or SetFilteredValue before this throws
        /// NullReferenceException.
        /// </summary>
        public void InitializeViewModel()
        {
            _filterPhrase = string.Empty;
            _crimps = new ObservableCollection<CrimpViewModel>();
            _filteredCrimps = new ObservableCollection<CrimpViewModel>();
            _mainPageViewModel = new MainPageViewModel();
        }

        /// <summary>
        /// Returns the filtered collection while a phrase is set, even when nothing matched, and
        /// the full collection otherwise; FilterResults raises the change so bindings switch
        /// between them.
        /// </summary>
        public ObservableCollection<CrimpViewModel> Crimps {
            get {
                if (!string.IsNullOrEmpty(_filterPhrase))
                {
                    return _filteredCrimps;
                }
                return _crimps;
            }
        }

        public bool IsFilterApplied()
        {
            return !string.IsNullOrEmpty(_filterPhrase);
        }

        /// <summary>
        /// A crimp with the same CrimpDate and ToolID counts as already present, and the method
        /// returns false without adding it; ToolID compares as "N/A" for blank IDs. New entries are
        /// marked IsNew and go only to the full list, so an active filter hides them until
        /// RefreshFilteredCrimps runs.
        /// </summary>
        public bool AddCrimp(CrimpViewModel crimp)
        {
            var result = _crimps.FirstOrDefault(x => x.CrimpDate == crimp.CrimpDate &&
                                                     x.ToolID == crimp.ToolID);
            if (result == null)
            {
                crimp.IsNew = true;
                _crimps.Add(crimp);
                return true;
            }
            return false;
        }

        public void RefreshFilteredCrimps()
        {
            // Runs only while a filter is set: it rebuilds the filtered list from the full one, so
            // crimps added or removed since the filter was applied show in the filtered grid.
            if (!string.IsNullOrEmpty(_filterPhrase))
            {
                FilterResults(_filterPhrase);
                SetFilteredValue(_filterPhrase);
            }
        }

        public void SetFilteredValue(string filterValue)
        {
            _mainPageViewModel.FilterValue = filterValue;

        }

        /// <summary>
        /// Filters the results.
        /// </summary>
        /// <param name="filterPhrase">Filter phrase which will be applied to Jobname, Site, Location, Toolid and size.</param>
        internal void FilterResults(string filterPhrase)
        {
            // The phrase is stored first, because it also decides what Crimps returns. An empty
            // phrase leaves the filtered list empty, and Crimps falls back to the full list.
            // Matching lowers the phrase and looks for it as a substring of FilterField; for
            // example, "N/A" finds crimps with a blank tool ID.
            _filterPhrase = filterPhrase;
            _filteredCrimps.Clear();

            if (!string.IsNullOrEmpty(filterPhrase))
            {
                foreach (var crimp in _crimps.Where(x => x.FilterField.Contains(filterPhrase.ToLowerInvariant())))
                {
                    _filteredCrimps.Add(crimp);
                }
            }

            SetFilteredValue(_filterPhrase);
            RaisePropertyChanged(nameof(Crimps));
        }

        /// <summary>
        /// Returns a new list holding all crimps regardless of the filter, while GetFilteredCrimps
        /// copies whatever Crimps currently returns.
        /// </summary>
        internal List<CrimpViewModel> GetAllCrimps()
        {
            return _crimps.ToList<CrimpViewModel>();
        }

        internal List<CrimpViewModel> GetFilteredCrimps()
        {
            return Crimps.ToList<CrimpViewModel>();
        }

        /// <summary>
        /// Removes the crimp from both collections, so it disappears whether or not a filter is
        /// active; ObservableCollection.Remove returns false rather than throwing when the item is
        /// absent.
        /// </summary>
        internal void RemoveCrimp(CrimpViewModel crimp)
        {
            _crimps.Remove(crimp);
            _filteredCrimps.Remove(crimp);
        }

        #region Images settings
        public bool IsEmptyGrid
        {
            get
            {
                return (_isGridEmpty);
            }
            set
            {
                _isGridEmpty = value;
                RaisePropertyChanged(nameof(IsEmptyGrid));
                RaisePropertyChanged(nameof(IsGridVisible));
            }
        }

        public bool IsGridVisible
        {
            // Ignores the stored value and recomputes it as the opposite of IsEmptyGrid on every
            // read.
            get { return _isGridVisible = IsEmptyGrid ? false : true; }
            set
            {
                _isGridVisible = value;
                RaisePropertyChanged(nameof(IsGridVisible));
            }
        }

        private ImageSource _imageNoRecords = StaticImageManager.ImageNoRecords;
        public ImageSource ImageNoRecords
        {
            get { return _imageNoRecords; }
            set
            {
                _imageNoRecords = value;
                RaisePropertyChanged(nameof(ImageNoRecords));
            }
        }
        #endregion

    }
}
