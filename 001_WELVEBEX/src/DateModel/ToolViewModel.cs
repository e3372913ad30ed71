/*
 * Wraps a tool's Guid, name and connected flag for display as a selectable row, with a light-gray
 * background when selected and an off-white one otherwise. Id and Name can only be set by the
 * constructors or by subclasses. Connected is publicly settable but raises no change call.
 */
using WELVEBEX.Model;
using WELVEBEX.ViewModel;
using Xamarin.Forms;

namespace WELVEBEX.DateModel
{
    /// <summary>
    ///     View Model For Tool.
    /// </summary>
    public class ToolViewModel : BaseViewModel
    {
        private readonly Color UnselectedColor = Color.FromHex("#fefefe");
        private readonly Color SelectedColor = Color.LightGray;

        private bool isSelected;

        public System.Guid Id
        {
            get;
            protected set;
        }

        public string Name
        {
            get;
            protected set;
        }

        public bool Connected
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
                if (isSelected != value)
                {
                    isSelected = value;
                    this.RaisePropertyChanged("IsSelected");
                    // BackgroundColor is computed from IsSelected, so its change is announced from
                    // this setter.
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

        public ToolViewModel()
        {
            // The defaults are an empty Guid, an empty name and a disconnected state, so no
            // property starts out null.
            this.Id = System.Guid.Empty;
            this.Name = string.Empty;
            this.Connected = false;
        }

        public ToolViewModel(System.Guid id, string name, bool connected)
        {
            this.Id = id;
            this.Name = name;
            this.Connected = connected;
        }
    }
}
