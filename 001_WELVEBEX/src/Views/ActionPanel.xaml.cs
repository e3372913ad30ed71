/*
 * Code-behind for a XAML panel that holds separate phone and tablet copies of its controls, and
 * exposes each as a protected property that picks the copy for the current device idiom. Derived
 * pages work through these properties. ShowProgress and HideProgress switch the loading indicator
 * and its overlay on and off together.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.Localization;

using WELVEBEX.Localization;

namespace WELVEBEX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionPanel
    {
        public ActionPanel()
        {
            // InitializeComponent must run first, because every property below returns a field
            // that it creates from the XAML.
            InitializeComponent();
        }

        protected void ShowProgress()
        {
            LoadingIndicator.IsVisible      = true;
            OverlayBoxView.IsVisible         = true;

            // The message is read from the current localization under the defaultLoadingText key.
            LoadingIndicator.MessageText    = CrossLocalization.Current["defaultLoadingText"];
        }

        protected void HideProgress()
        {
            LoadingIndicator.IsVisible      = false;
            OverlayBoxView.IsVisible         = false;

            // Clearing the message leaves no stale text behind for the next ShowProgress call.
            LoadingIndicator.MessageText    = string.Empty;
        }

        protected StackLayout MainPanelTop
        {
            // Any idiom other than Phone, such as Tablet or Desktop, gets the tablet controls.
            get { return Device.Idiom == TargetIdiom.Phone ? mainPanelTop : mainPanelTabletTop; }
        }

        protected StackLayout MainPanelMiddle
        {
            get { return Device.Idiom == TargetIdiom.Phone ? mainPanelMiddle : mainPanelTabletTop; }
        }

        protected StackLayout MainPanelBottom
        {
            get { return Device.Idiom == TargetIdiom.Phone ? mainPanelBottom : mainPanelTabletBottom; }
        }

        protected BoxView OverlayView
        {
            get { return Device.Idiom == TargetIdiom.Phone ? OverlayPhone : OverlayTablet; }
        }

        protected ContentView PopUpAlert
        {
            get { return Device.Idiom == TargetIdiom.Phone ? toastPhonePopupView : toastTabletPopupView; }
        }

        protected StackLayout InfoPanel
        {
            get { return Device.Idiom == TargetIdiom.Phone ? infoPanelPhone : infoPanelTablet; }
        }

        protected Controls.OverlayLoadingView LoadingIndicator
        {
            get { return Device.Idiom == TargetIdiom.Phone ? loadingIndicatorPhone : loadingIndicatorTablet; }
        }

        protected Label InfoDescriptionLabel
        {
            get { return Device.Idiom == TargetIdiom.Phone ? lblInfoDescriptionPhone : lblInfoDescriptionTablet; }
        }

        /// <summary>
        /// Returns the same OverlayPhone or OverlayTablet control as OverlayView, so both names
        /// toggle one view.
        /// </summary>
        protected BoxView OverlayBoxView
        {
            get { return Device.Idiom == TargetIdiom.Phone ? OverlayPhone : OverlayTablet; }
        }

        protected Image TitleIconImage
        {
            get { return Device.Idiom == TargetIdiom.Phone ? TitleIconPhone : TitleIconTablet; }
        }

        protected Label HintTitleLabel
        {
            get { return Device.Idiom == TargetIdiom.Phone ? HintTitlePhone : HintTitleTablet; }
        }
    }
}
