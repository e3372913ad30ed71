using System;
using System.Collections.Generic;
using WELVEBEX.Model.Sqlite;

namespace WELVEBEX.ViewModel
{
    /// <summary>
    /// One work set in the upload list: its job, its counts and its pictures waiting for upload.
    /// </summary>
    public class WorkSetViewModel : BaseViewModel
    {
        private bool _isSelected;
        private bool _isVisible = true;

        public int WorkSetID { get; set; }
        public string JobID { get; set; }
        public string Site { get; set; }
        public string Job { get; set; }
        public int CrimpCount { get; set; }
        public int CrimpToUploadCount { get; set; }
        public int PhotosCount { get; set; }
        public string PhotosSizeLabel { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public List<CrimpPicture> Pictures { get; set; }

        /// <summary>
        /// A work set made offline has no cloud job yet, so it cannot be posted until one is
        /// chosen for it.
        /// </summary>
        public bool IsWarningDisplayed
        {
            get { return string.IsNullOrWhiteSpace(JobID); }
        }

        public bool ArePhotosDiplayed
        {
            get { return PhotosCount > 0; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }
    }
}
