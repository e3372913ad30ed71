/*
 * Holds one crimp record for Xamarin.Forms bindings, exposing raw values plus display strings that
 * switch between metric and imperial output according to Properties.UnitsSystem. Final diameter,
 * pressure and torque are stored in the imperial unit; metric values are computed on read and, for
 * Torque, converted back on write. Role checks against App.WELVEBEXApp.Session.Role, combined with
 * IsFromCloud and the IsCloud...Empty flags, decide which fields can be edited and which note and
 * comment views appear. Some setters notify dependent properties, and several getters change other
 * fields as a side effect, so the order in which a view reads properties can matter. Gallery and
 * pager members track this crimp's position in a list.
 */
using WELVEBEX.Converters;
using WELVEBEX.Data;
using WELVEBEX.Model;
using Plugin.BLE.Abstractions.Extensions;
using Plugin.Localization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;


namespace WELVEBEX.ViewModel
{
    public class CrimpViewModel : BaseViewModel
    {

        /// <summary>
        /// Sets defaults for a new crimp: connection type ID 1, size "4/0", zero diameter and
        /// pressure, no torque, no approval decision, and DateTime.MinValue for both dates. The
        /// lists start empty rather than null because ApprovalIcon, InspectionCount and
        /// PreviousInspectionVisible enumerate LastInspections without a null check.
        /// </summary>
        public CrimpViewModel()
        {
            _serialNumber = string.Empty;
            _connectionTypeID = 1;
            _connectorSize = "4/0";
            _toolID = string.Empty;
            _af = 0;
            _pressure = 0;
            _location = string.Empty;
            _torque = null;
            _dateTime = new DateTime();
            _dateTimelbl = new DateTime();
            _companyID = string.Empty;
            _dbID = 0;
            _isNew = false;
            _comment = string.Empty;
            _isApproved = null;
            _isFromCloud = false;
            _isNotEditable = false;
            _isLocationNoAnswer = false;
            _isCommentVisible = false;
            LastInspections = new List<InspectionViewModel>();
            JobID = string.Empty;
            JobName = string.Empty;
            SiteID = string.Empty;
            SiteName = string.Empty;
            IsBusy = false;
            ListOfImages = new List<Model.CrimpPictureData>();
            _lblCrimpCount = string.Empty;
            _pictureFileSize = string.Empty;
            _pictureCreateDate = string.Empty;
            _isAddPictureVisible = true;
        }

        /// <summary>
        /// Returns a fresh instance on each read, with ConnectionTypeID 0; because ConnectionType
        /// maps only 1 to "Cu", this empty record reports "Al".
        /// </summary>
        public static CrimpViewModel Empty
        {
            get { return new CrimpViewModel() { ConnectionTypeID = 0 }; }
        }

        /// <summary>
        /// Copies only the fields a user can change into a new instance. TorqueImperial is copied
        /// instead of Torque so no unit conversion runs. ListOfImages is a List, so the copy shares
        /// the same list object, and pictures added or removed through either instance show in
        /// both.
        /// </summary>
        public CrimpViewModel CreateCopyWithEssentialData()
        {
            return new CrimpViewModel()
            {
                DbID = this.DbID,
                Location = this.Location,
                TorqueImperial = this.TorqueImperial,
                IsApproved = this.IsApproved,
                Notes = this.Notes,
                Comment = this.Comment,
                ListOfImages = this.ListOfImages
            };
        }


        #region Properties

        public string JobID { get; set; }
        public string JobName { get; set; }
        public string SiteID { get; set; }
        public string SiteName { get; set; }

        /// <summary>
        /// Fills the localized "jobSiteGroupValue" format with SiteName as {0} and JobName as {1};
        /// the resource text decides their order and wording.
        /// </summary>
        public string JobSiteGroupValue =>
            string.Format(CrossLocalization.Current["jobSiteGroupValue"], SiteName, JobName);

        string _serialNumber;
        public string SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }

        /// <summary>
        /// Maps ConnectionTypeID 1 to "Cu" and every other value, including 0 from Empty, to "Al".
        /// </summary>
        public string ConnectionType
        {
            get { return _connectionTypeID == 1 ? "Cu" : "Al"; }
        }

        int _connectionTypeID;
        public int ConnectionTypeID
        {
            get { return _connectionTypeID; }
            set { _connectionTypeID = value; }
        }

        string _connectorSize;
        public string ConnectorSize
        {
            get { return _connectorSize; }
            set { _connectorSize = value; }
        }

        string _connectorSizeUnit;
        public string ConnectorSizeUnit
        {
            get { return _connectorSizeUnit; }
            set { _connectorSizeUnit = value; }
        }

        /// <summary>
        /// _connectorSizeUnit is not set by the constructor, so until a unit is assigned this
        /// renders the size with a trailing space, e.g. "4/0 ".
        /// </summary>
        public string ConnectorSizeWithUnit
        {
            get { return $"{_connectorSize} {_connectorSizeUnit}"; }
        }

        string _toolID;
        /// <summary>
        /// Reads return "N/A" for null, empty or whitespace IDs while the field keeps the raw
        /// value. GridViewModel.AddCrimp compares this getter, so two crimps with blank tool IDs
        /// and equal dates count as the same crimp.
        /// </summary>
        public string ToolID
        {
            get { return StringValueOrNA(_toolID); }
            set { _toolID = value; }
        }

        /// <summary>
        /// Stored in the imperial final-diameter unit; FinalDiameterWithUnit converts it only for
        /// display.
        /// </summary>
        Double _af;
        public Double AF
        {
            get { return _af; }
            set { _af = value; }
        }

        /// <summary>
        /// The metric branch multiplies the stored value by the FinalDiameter coefficient and
        /// rounds to three decimals; the imperial branch prints AF unchanged and unrounded.
        /// </summary>
        public String FinalDiameterWithUnit
        {
            get
            {
                return Properties.UnitsSystem == UnitsSystem.Metric ?
                    $"{Math.Round(_af * Data.Units.FinalDiameter.ToMetricCoefficient, 3)} {Data.Units.FinalDiameter.UnitMetric}" :
                    $"{_af} {Data.Units.FinalDiameter.UnitImperial}";
            }
        }

        Double _pressure;
        public Double Pressure
        {
            get { return _pressure; }
            set { _pressure = value; }
        }

        /// <summary>
        /// Same pattern as FinalDiameterWithUnit with the Pressure unit constants: only the metric
        /// output is converted and rounded to three decimals.
        /// </summary>
        public String PressureWithUnit
        {
            get
            {
                return Properties.UnitsSystem == UnitsSystem.Metric ?
                    $"{Math.Round(_pressure * Data.Units.Pressure.ToMetricCoefficient, 3)} {Data.Units.Pressure.UnitMetric}" :
                    $"{_pressure} {Data.Units.Pressure.UnitImperial}";
            }
        }

        private string _location;
        public string Location
        {
            // Reading a null, empty or whitespace location sets LocationNoAnswer to true as a side
            // effect. The getter never clears it, so the flag stays true after text is entered
            // unless LocationNoAnswer is assigned. FilterField reads this getter, so filtering can
            // also set the flag.
            get
            {
                if (string.IsNullOrWhiteSpace(_location))
                    LocationNoAnswer = true;
                return _location;
            }
            set
            {
                // Raises PropertyChanged only when the text actually changes.
                if (_location != value)
                {
                    _location = value;
                    this.RaisePropertyChanged(nameof(Location));
                }
            }
        }

        /// <summary>
        /// Holds torque in the imperial unit. TorqueImperial exposes that raw value, and Torque and
        /// the display properties convert it on the fly.
        /// </summary>
        Double? _torque;
        public Double? TorqueImperial
        {
            get { return _torque; }
            set { _torque = value; }
        }

        public Double? Torque
        {
            // Returns null when no torque is stored; otherwise the stored value, multiplied by the
            // Torque coefficient when the metric system is active.
            get
            {
                return _torque.HasValue ?
                    Properties.UnitsSystem == UnitsSystem.Metric ? _torque * Data.Units.Torque.ToMetricCoefficient : _torque :
                    null;
            }
            set
            {
                // Metric input is divided by the coefficient and stored in imperial form. The
                // 0.0001 tolerance compares the stored value with the converted input, so a value
                // that differs only by floating-point rounding after a metric round trip neither
                // overwrites the field nor raises PropertyChanged again.
                if (value.HasValue && Properties.UnitsSystem == UnitsSystem.Metric)
                {
                    if (!_torque.HasValue || Math.Abs(_torque.Value - value.Value / Data.Units.Torque.ToMetricCoefficient) >= 0.0001)
                    {
                        _torque = value / Data.Units.Torque.ToMetricCoefficient;
                        RaisePropertyChanged(nameof(Torque));
                    }
                }
                else
                {
                    // Imperial input, and null in either unit system, is stored as given; null
                    // clears the torque.
                    if (_torque != value)
                    {
                        _torque = value;
                        RaisePropertyChanged(nameof(Torque));
                    }
                }
            }
        }

        public Double? TorqueWithoutUnit
        {
            // Passes the stored torque through TorqueValueConverter.ParseTorqueValue with the
            // current culture, after converting it to metric when that system is active. It then
            // reads the resulting string back with double.Parse, which also uses the current
            // culture. The result is null when no torque is stored.
            get
            {
                return _torque == null ? 
                    null as double? : 
                    double.Parse(
                        Properties.UnitsSystem == UnitsSystem.Metric ? 
                            TorqueValueConverter.ParseTorqueValue(
                                _torque.Value * Data.Units.Torque.ToMetricCoefficient,
                                CultureInfo.CurrentCulture) : 
                            TorqueValueConverter.ParseTorqueValue(
                                _torque.Value,
                                CultureInfo.CurrentCulture));
            }
        }

        public string TorqueWithUnit
        {
            // Prints "N/A" when no torque is stored; otherwise it prints TorqueWithoutUnit,
            // formatted with the current culture by interpolation, followed by the unit of the
            // active system.
            get
            {
                if (!_torque.HasValue)
                    return "N/A";
                if (Properties.UnitsSystem == UnitsSystem.Metric)
                {
                    return $"{TorqueWithoutUnit} {Data.Units.Torque.UnitMetric}";
                }
                return $"{TorqueWithoutUnit} {Data.Units.Torque.UnitImperial}";
            }
        }

        public string LabelTorqueWithUnit
        {
            // Builds a caption from the localized "lblTorque" text plus the active torque unit in
            // square brackets; this crimp's own value plays no part.
            get
            {
                return $"{CrossLocalization.Current["lblTorque"]} [{ (Properties.UnitsSystem == UnitsSystem.Metric ? Data.Units.Torque.UnitMetric : Data.Units.Torque.UnitImperial)}]";
            }
        }
        DateTime _dateTime;
        public DateTime CrimpDate
        {
            get { return _dateTime; }
            set { _dateTime = value; }
        }

        DateTime _dateTimelbl;
        public DateTime CrimpDateLbl
        {
            // Always starts from CrimpDate and applies ToLocalTime when
            // Properties.LocalTimeEnabled is set; ToLocalTime treats a DateTime of Unspecified
            // kind as UTC.
            get
            {
                _dateTimelbl = CrimpDate;
                if (!Data.Properties.LocalTimeEnabled)
                    return _dateTimelbl;
                else
                    return _dateTimelbl = _dateTimelbl.ToLocalTime();
            }
            // Writes only the backing field, which the next read replaces from CrimpDate, so the
            // shown date comes from CrimpDate.
            set
            {
                _dateTimelbl = CrimpDate;
                _dateTimelbl = value;
            }
        }

        public DateTime CrimpDateShort
        {
            // Truncates CrimpDate to midnight of the same day with Unspecified kind. For example,
            // 14:35 becomes 00:00 on that day. LocalTimeEnabled is ignored here, so with local
            // time on this can fall on a different day than CrimpDateLbl.
            get { return new DateTime(_dateTime.Year, _dateTime.Month, _dateTime.Day, 0, 0, 0, 0); }
        }

        string _companyID;
        public string CompanyID
        {
            get { return StringValueOrNA(_companyID); }
            set { _companyID = value; }
        }

        /// <summary>
        /// Text form of CrimpResult: true gives "PASS", and false, the default, gives "FAIL".
        /// </summary>
        public string IsGood
        {
            get
            {
                return _crimpResult ? "PASS" : "FAIL";
            }
        }

        bool _crimpResult;
        public bool CrimpResult
        {
            get { return _crimpResult; }
            // Notifies IsGood because it is derived from this flag; no notification is raised for
            // CrimpResult itself.
            set
            {
                _crimpResult = value;
                RaisePropertyChanged(nameof(IsGood));
            }
        }

        int _dbID;
        public int DbID
        {
            get { return _dbID; }
            set { _dbID = value; }
        }

        bool _isNew;
        public bool IsNew
        {
            get { return _isNew; }
            set { _isNew = value; }
        }

        /// <summary>
        /// Null means no decision on this crimp, and ApprovalIcon then falls back to
        /// LastInspections.
        /// </summary>
        Nullable<bool> _isApproved;
        public Nullable<bool> IsApproved
        {
            get { return _isApproved; }
            set { _isApproved = value; }
        }

        string _comment;
        public string Comment
        {
            get { return _comment; }
            // Also notifies IsCommentVisible, because that property is true whenever Comment has
            // text.
            set
            {
                if (_comment != value)
                {
                    _comment = value;
                    this.RaisePropertyChanged(nameof(Comment));
                    this.RaisePropertyChanged(nameof(IsCommentVisible));
                }
            }
        }

        private string _notes;
        public string Notes
        {
            get { return _notes; }
            // Notifies AreNotesVisible, which depends on Notes. IsNoteEditorVisible is notified
            // only from the AreNotesVisible setter, not from here.
            set
            {
                if (_notes != value)
                {
                    _notes = value;
                    this.RaisePropertyChanged(nameof(Notes));
                    this.RaisePropertyChanged(nameof(AreNotesVisible));
                }
            }
        }

        private string _createdBy;
        public string CreatedBy
        {
            get { return _createdBy; }
            set { _createdBy = value; }
        }

        /// <summary>
        /// Each icon field starts from the shared StaticImageManager image; the setters below let
        /// one instance swap its icon and notify its binding.
        /// </summary>
        private ImageSource _imageOk = StaticImageManager.ImageOk;
        private ImageSource _imageNotOk = StaticImageManager.ImageNotOk;
        private ImageSource _imageCommentOnly = StaticImageManager.ImageCommentOnly;
        private ImageSource _imageInfo =  StaticImageManager.ImageInfo;
        private ImageSource _imageEdit = StaticImageManager.ImageEdit;
        private ImageSource _imageArrow = StaticImageManager.ImageArrow;
        private ImageSource _imageComment = StaticImageManager.ImageComment;
        private ImageSource _imageArrowleft = StaticImageManager.ImageArrowleftIcon;
        private ImageSource _imageArrowRight = StaticImageManager.ImageArrowRightIcon;
        private ImageSource _imageEditBlue = StaticImageManager.ImageEditBlue;
        private string _imageCalendar = StaticImageManager.ImageCalendar;
        #region Images settings

        public ImageSource ApprovalIcon
        {
            // An explicit decision on this crimp wins: true gives the OK icon and false the not-OK
            // icon. With no decision, the first entry of LastInspections is checked the same way.
            // When there are no inspections, or the first has no decision, the comment-only icon
            // is shown if the relevant comment is non-blank; otherwise null, so no icon. Nothing
            // in this class raises a change notification for ApprovalIcon.
            get
            {
                if (_isApproved.HasValue)
                {
                    if (_isApproved.Value == true)
                        return _imageOk;
                    else
                        return _imageNotOk;
                }
                else
                {
                    if (!LastInspections.Any())
                    {
                        if (string.IsNullOrWhiteSpace(_comment))
                        {
                            return null;
                        }
                        return _imageCommentOnly;
                    }
                    else
                    {
                        // Only the first inspection counts, so the order of LastInspections
                        // decides the icon, and that inspection's Comment, not this crimp's,
                        // chooses the comment-only icon.
                        if (!LastInspections.First().IsApproved.HasValue)
                        {
                            if (string.IsNullOrWhiteSpace(LastInspections.First().Comment))
                            {
                                return null;
                            }
                            return _imageCommentOnly;
                        }
                        else
                        {
                            if (!LastInspections.First().IsApproved.Value)
                            {
                                return _imageNotOk;
                            }
                            return _imageOk;
                        }
                    }
                }
            }
        }
        public ImageSource InfoIcon
        {
            get { return _imageInfo; }
            set
            {
                _imageInfo = value;
                RaisePropertyChanged(nameof(InfoIcon));
            }
        }

        public ImageSource EditIcon
        {
            get { return _imageEdit; }
            set
            {
                _imageEdit = value;
                RaisePropertyChanged(nameof(EditIcon));
            }
        }

        public ImageSource ArrowIcon
        {
            get { return _imageArrow; }
            set
            {
                _imageArrow = value;
                RaisePropertyChanged(nameof(ArrowIcon));
            }
        }

        public ImageSource CommentIcon
        {
            get { return _imageComment; }
            set
            {
                _imageComment = value;
                RaisePropertyChanged(nameof(CommentIcon));
            }
        }

        /// <summary>
        /// Held as a string rather than an ImageSource, unlike the other icons.
        /// </summary>
        public string CalendarIcon
        {
            get { return _imageCalendar; }
            set
            {
                _imageCalendar = value;
                RaisePropertyChanged(nameof(CalendarIcon));
            }
        }

        public ImageSource ImageArrowleft
        {
            get { return _imageArrowleft; }
            set
            {
                _imageArrowleft = value;
                RaisePropertyChanged(nameof(ImageArrowleft));
            }
        }

        public ImageSource ImageArrowRight
        {
            get { return _imageArrowRight; }
            set
            {
                _imageArrowRight = value;
                RaisePropertyChanged(nameof(ImageArrowRight));
            }
        }

        public ImageSource ImageEditBlue
        {
            get { return _imageEditBlue; }
            set
            {
                _imageEditBlue = value;
                RaisePropertyChanged(nameof(ImageEditBlue));
            }
        }
        #endregion

        #region Inspections logic
        /// <summary>
        /// Set to an empty list by the constructor. ApprovalIcon, InspectionCount and
        /// PreviousInspectionVisible enumerate it without a check, so assigning null makes them
        /// throw.
        /// </summary>
        public List<InspectionViewModel> LastInspections { get; set; }

        /// <summary>
        /// Each role property reads the current session role on every access, so results follow the
        /// logged-in user rather than a value captured at construction; none raises a change
        /// notification.
        /// </summary>
        public bool IsInspector
        {
            get { return App.WELVEBEXApp.Session.Role == Role.Inspector; }
        }

        public bool IsSupervisor
        {
            get { return App.WELVEBEXApp.Session.Role == Role.Supervisor; }
        }

        public bool IsCrimpEditable
        {
            get { return App.WELVEBEXApp.Session.Role != Role.Inspector; }
        }

        public bool IsNotInstaller
        {
            get { return App.WELVEBEXApp.Session.Role != Role.Installer; }
        }

        public bool IsInstaller
        {
            get { return App.WELVEBEXApp.Session.Role == Role.Installer; }
        }

        public bool IsSubscriber
        {
            get { return App.WELVEBEXApp.Session.Role == Role.Subscriber; }
        }

        public bool IsNotInspector
        {
            get { return App.WELVEBEXApp.Session.Role != Role.Inspector; }
        }

        /// <summary>
        /// True for installers and supervisors only.
        /// </summary>
        public bool IsTransferCrimpsEnabled
        {
            get { return IsInstaller || IsSupervisor; }
        }

        /// <summary>
        /// Builds a fixed English label with the count, e.g. "Go to previous inspections (3)" for
        /// three entries; it is not taken from the localization resources.
        /// </summary>
        public String InspectionCount
        {
            get
            {
                return "Go to previous inspections (" + LastInspections.Count.ToString() + ")";
            }
        }

        public string FilterField
        {
            get
            {
                // Joins job, site, location, tool and size, in lower case, with " - " separators
                // into one string that GridViewModel.FilterResults searches with Contains. A blank
                // tool ID appears as "n/a", because ToolID returns "N/A", and null names become
                // empty segments. For example, null JobName, site "North", an empty location, a
                // blank tool and no size unit give " - north -  - n/a - 4/0 ".
                return $"{GetFilterText(JobName)} - {GetFilterText(SiteName)} - {GetFilterText(Location)} - {GetFilterText(ToolID)} - {GetFilterText(ConnectorSizeWithUnit)}";
            }
        }

        private string GetFilterText(string arg)
        {
            // Null becomes an empty segment. ToLowerInvariant keeps the match independent of
            // culture, as long as the phrase is lowered the same way, which FilterResults does.
            return arg == null ? string.Empty : arg.ToLowerInvariant();
        }

        #endregion

        #region Multiselecting

        bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Raises PropertyChanged only on an actual change of the selection flag.
                if (value != _isChecked)
                {
                    _isChecked = value;
                    RaisePropertyChanged(nameof(IsChecked));
                }
            }
        }
        #endregion
        public bool PreviousInspectionVisible
        {
            get { return LastInspections.Any(); }
        }

        /// <summary>
        /// Marks a record that came from the cloud; together with the IsCloud...Empty flags it
        /// limits editing of fields already filled there.
        /// </summary>
        bool _isFromCloud;
        public bool IsFromCloud
        {
            get { return _isFromCloud; }
            set { _isFromCloud = value; }
        }

        public bool IsTorqueEditable
        {
            // Only installers and supervisors can edit torque. For them it is editable unless the
            // crimp came from the cloud with a torque already set, meaning IsCloudTorqueEmpty is
            // false. Every other role gets false.
            get { return !IsInstaller && !IsSupervisor ? false : !IsFromCloud || IsCloudTorqueEmpty; }
        }

        public bool IsLocationEditable
        {
            // Same rule as IsTorqueEditable, keyed on IsCloudLocationEmpty.
            get { return !IsInstaller && !IsSupervisor ? false : !IsFromCloud || IsCloudLocationEmpty; }
        }

        public bool AreNotesVisibleReadOnly
        {
            // True when a cloud crimp already has notes and the user is an installer, supervisor
            // or subscriber, so those notes are shown read-only.
            get { return (IsInstaller || IsSupervisor || IsSubscriber) && IsFromCloud && !IsCloudNotesEmpty; }
        }

        bool _isNotEditable;
        public bool IsNotEditable
        {
            get
            {
                // If either IsLocationEditable or IsTorqueEditable is false at read time, true is
                // stored in the backing field. Later reads stay true even after both become
                // editable again, until the setter assigns false.
                if (!IsLocationEditable || !IsTorqueEditable)
                    _isNotEditable = true;
                return _isNotEditable;
            }
            set { _isNotEditable = value; }
        }

        bool _isLocationNoAnswer;

        /// <summary>
        /// Set to true by the Location getter when the location is blank; otherwise it changes only
        /// through this setter.
        /// </summary>
        public bool LocationNoAnswer
        {
            get { return _isLocationNoAnswer; }
            set { _isLocationNoAnswer = value; }
        }

        bool _isCommentVisible;
        public bool IsCommentVisible
        {
            // True when switched on explicitly or whenever Comment has text, so setting false does
            // not hide a non-empty comment.
            get { return _isCommentVisible || !string.IsNullOrEmpty(Comment); }
            set
            {
                _isCommentVisible = value;
                RaisePropertyChanged(nameof(IsCommentVisible));
            }
        }

        bool _areNotesVisible;
        public bool AreNotesVisible
        {
            // Same rule as IsCommentVisible, applied to Notes. The setter also notifies
            // IsNoteEditorVisible, which depends on this value.
            get { return _areNotesVisible || !string.IsNullOrEmpty(Notes); }
            set
            {
                _areNotesVisible = value;
                RaisePropertyChanged(nameof(AreNotesVisible));
                RaisePropertyChanged(nameof(IsNoteEditorVisible));
            }
        }

        public bool IsNoteEditorVisible
        {
            // The editor shows only when notes are visible, the notes are not the read-only cloud
            // case, and the user is neither an inspector nor a subscriber.
            get { return AreNotesVisible && !AreNotesVisibleReadOnly && !IsInspector && !IsSubscriber; }
        }

        public string StringValueOrNA(string textValue)
        {
            // Used by ToolID and CompanyID: null, empty or whitespace text becomes "N/A", and
            // anything else is returned unchanged.
            return string.IsNullOrWhiteSpace(textValue) ? "N/A" : textValue;
        }

        public int FontSizeValue
        {
            get
            {
                // Phones get 13 and every other idiom gets 15.
                if (Xamarin.Forms.Device.Idiom == TargetIdiom.Phone)
                    return 13;
                else
                    return 15;
            }
        }

        /// <summary>
        /// These flags only matter when IsFromCloud is true: each marks a field that arrived empty
        /// from the cloud and may still be filled locally.
        /// </summary>
        bool _isCloudLocationEmpty;
        public bool IsCloudLocationEmpty
        {
            get { return _isCloudLocationEmpty; }
            set { _isCloudLocationEmpty = value; }
        }

        bool _isCloudNotesEmpty;
        public bool IsCloudNotesEmpty
        {
            get { return _isCloudNotesEmpty; }
            set { _isCloudNotesEmpty = value; }
        }

        bool _isCloudTorqueEmpty;
        public bool IsCloudTorqueEmpty
        {
            get { return _isCloudTorqueEmpty; }
            set { _isCloudTorqueEmpty = value; }
        }

        /// <summary>
        /// Unlocks both directions when the count is exactly one and locks both otherwise; for
        /// example, 1 gives false/false and 5 gives true/true. Each call raises PropertyChanged for
        /// both lock properties, even when their values do not change.
        /// </summary>
        public void IsLastOrFirstOfCrimps(int crimpCounts)
        {
            if (crimpCounts == 1)
            {
                IsPreviousDetailLock = false;
                IsNextDetailLock = false;
            }
            else
            {
                IsPreviousDetailLock = true;
                IsNextDetailLock = true;
            }
        }

        private bool _isNextDetailLock;
        public bool IsNextDetailLock
        {
            get
            {
                return (_isNextDetailLock);
            }
            set
            {
                _isNextDetailLock = value;
                RaisePropertyChanged(nameof(IsNextDetailLock));
            }
        }

        private bool _isPreviousDetailLock;
        public bool IsPreviousDetailLock
        {
            get
            {
                return (_isPreviousDetailLock);
            }
            set
            {
                _isPreviousDetailLock = value;
                RaisePropertyChanged(nameof(IsPreviousDetailLock));
            }
        }

        int _crimpCount;
        public int CrimpsCount
        {
            get
            {
                // A zero count is treated as 1 and written back, so an unset count shows as "1 of
                // 1". The getter also calls IsLastOrFirstOfCrimps, so every read re-raises the two
                // lock notifications.
                _crimpCount = _crimpCount == 0 ? 1 : _crimpCount;
                IsLastOrFirstOfCrimps(_crimpCount);
                return _crimpCount;
            }
            set
            {
                // Stores the count as given, including 0, which the next read turns into 1, and
                // updates the locks before notifying.
                _crimpCount = value;
                IsLastOrFirstOfCrimps(_crimpCount);
                RaisePropertyChanged(nameof(CrimpsCount));
            }
        }

        int _rowCrimpValue;
        /// <summary>
        /// Zero-based position of this crimp in the list; LblCrimpCount adds 1 for display.
        /// </summary>
        public int RowCrimpValue
        {
            get
            {
                return (_rowCrimpValue);
            }
            set
            {
                _rowCrimpValue = value;
                RaisePropertyChanged(nameof(RowCrimpValue));
            }
        }

        #region Gallery

        string _lblCrimpCount;

        public string LblCrimpCount
        {
            // Recomputes the label on every read from RowCrimpValue and CrimpsCount; for example,
            // row 2 of 5 crimps gives "3 of 5". The field only caches the last result, so a value
            // set through the setter is replaced on the next read.
            get
            {
                return _lblCrimpCount = (RowCrimpValue + 1).ToString() + " of " + CrimpsCount.ToString();
            }
            set
            {
                _lblCrimpCount = value;
                RaisePropertyChanged(nameof(LblCrimpCount));
            }
        }

        public bool IsInputTransparent
        {
            // True only when the runtime platform string is "Android".
            get { return Device.RuntimePlatform == "Android"; }
        }

        public bool IsBusy { get; set; }

        /// <summary>
        /// Picture records for the gallery; copies made with CreateCopyWithEssentialData share this
        /// same list object.
        /// </summary>
        public List<Model.CrimpPictureData> ListOfImages { get; set; }

        string _pictureCreateDate;
        public string PictureCreateDate
        {
            get
            {
                return _pictureCreateDate;
            }
            set
            {
                _pictureCreateDate = value;
                RaisePropertyChanged(nameof(PictureCreateDate));
            }
        }

        string _pictureFileSize;
        public string PictureFileSize
        {
            get
            {
                return _pictureFileSize;
            }
            set
            {
                _pictureFileSize = value;
                RaisePropertyChanged(nameof(PictureFileSize));
            }
        }

        bool _isGalleryArrowsVisible;
        public bool IsGalleryArrowsVisible
        {
            get
            {
                return _isGalleryArrowsVisible;
            }
            set
            {
                _isGalleryArrowsVisible = value;
                RaisePropertyChanged(nameof(IsGalleryArrowsVisible));
            }
        }

        bool _isAddPictureVisible;
        public bool IsAddPictureVisible
        {
            get
            {
                return _isAddPictureVisible;
            }
            set
            {
                _isAddPictureVisible = value;
                RaisePropertyChanged(nameof(IsAddPictureVisible));
            }
        }

        public bool IsEditNotesLabelVisible
        {
            get
            {
                // The notes edit label is hidden for subscribers and whenever cloud notes are
                // shown read-only.
                return !IsSubscriber && !AreNotesVisibleReadOnly;
            }
        }
        #endregion
        #endregion
    }
}
