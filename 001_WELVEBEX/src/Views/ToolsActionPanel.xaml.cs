using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WELVEBEX.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ToolsActionPanel : ContentPage
	{
		public ToolsActionPanel()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Main grid object
        /// </summary>
        protected Grid MainGrid
        {
            get
            {
                // Rows hold the top content (auto height), the middle content (remaining space)
                // and the 44-unit Next button.
                return mainGrid;
            }
        }

        /// <summary>
        /// Show the progress bar
        /// </summary>
        protected void ShowProgress()
        {
            // The overlay starts hidden at opacity 0, so it must be made visible before it fades
            // in over 200 ms. It is declared after the grid and toast, so it covers and dims the
            // whole page.
            this.OverlayImage.IsVisible = true;
            this.OverlayImage.FadeTo(1, 200, Easing.Linear);
            this.LoadingIndicator.IsVisible = true;
        }

        /// <summary>
        /// Hide the progress bar
        /// </summary>
        protected void HideProgress()
        {
            this.OverlayImage.FadeTo(0.0, 200, Easing.Linear);
            this.OverlayImage.IsVisible = false;
            this.LoadingIndicator.IsVisible = false;
        }

        /// <summary>
        /// Top main list panel
        /// </summary>
        protected StackLayout MainListPanelTop
        {
            get
            {
                return mainListPanelTop;
            }
        }
       
        /// <summary>
        /// Mid main list panel
        /// </summary>
		protected StackLayout MainListPanelMiddle
        {
            get
            {
                return mainListPanelMiddle;
            }
        }

        /// <summary>
        /// Next button
        /// </summary>
        protected Button NextButton
        {
            get
            {
                return btnNext;
            }
        }

        /// <summary>
        /// Toast message panel
        /// </summary>
        protected ContentView PopUpAlert
        {
            get
            {
                return toastPopupView;
            }
        }

        /// <summary>
        /// Loading view
        /// </summary>
        protected Controls.OverlayLoadingView LoadingIndicator
        {
            get
            {
                return loadingIndicator;
            }
        }

        /// <summary>
        /// Information panel
        /// </summary>
        protected StackLayout InfoPanel
        {
            get
            {
                // Hidden at start. Derived pages set IsVisible and fill InfoDescriptionLabel,
                // while the title comes from localization.
                return infoPanel;
            }
        }

        /// <summary>
        /// Info description label
        /// </summary>
        protected Label InfoDescriptionLabel
        {
            get
            {
                return lblInfoDescription;
            }
        }

        /// <summary>
        /// Checks the back button disable status
        /// </summary>
        protected bool IsBackButtonDisabled
        {
            // Defaults to false, so back navigation works until a derived page sets it.
            get; set;
        }
    
        /// <summary>
        /// Controls the back button behavior when back pressed.
        /// </summary>        
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the page stays open instead of
            // navigating back.
            if (IsBackButtonDisabled)
            {
                // Disable back button
                return true;
            }
           
            // Default on back button operation
            return base.OnBackButtonPressed();
        }
	}
}
