/*
 * Shows a terms page where a toggle enables the accept button. Accepting sets the FirstRun
 * application property, saves it, and replaces the app's main page with a navigation page rooted
 * at the login panel.
 */
using WELVEBEX.Controls;
using WELVEBEX.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WELVEBEX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyPage : ContentPage
    {
        public EulaPrivacyPageViewModel _viewModel { get; set; }
        public PrivacyPage()
        {
            InitializeComponent();

            _viewModel = new EulaPrivacyPageViewModel();
            BindingContext = _viewModel;
         
            // Removing the handler before adding it keeps it attached only once.
            btnAccept.Clicked -= OnAcceptClicked;
            btnAccept.Clicked += OnAcceptClicked;

                
        }

        private async void OnAcceptClicked(object sender, System.EventArgs e)
        {

            Application.Current.Properties["FirstRun"] = "true";
            // Saving before the page switch makes the FirstRun flag last across app restarts.
            await Application.Current.SavePropertiesAsync();
            Application.Current.MainPage = new WELVEBEXNavigationPage(new LoginActionPanel());


        }


        private void OnTogged(object sender, ToggledEventArgs e)
        {

            // The toggle's new value decides directly whether accept can be pressed.
            btnAccept.IsEnabled = (bool)e.Value;

        }
    }
}
