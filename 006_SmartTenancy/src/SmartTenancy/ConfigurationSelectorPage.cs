/*
 * Shows a scrollable list of configuration names fetched from the shared web service client, or
 * skips the choice when the service returns exactly one name. The page attaches
 * ConfigurationNamesReturned to the client's completion event and starts the request on each
 * appearance when the internet check passes. It detaches the handler again on disappearance.
 * Either way, the chosen name is stored in Settings.ConfigurationName before
 * App.Current.DisplayApp(false) is called, directly for a single name or from a button tap.
 */
using SmartTenancy.Configuration;
using SmartTenancy.CustomRenderer;
using SmartTenancy.Service.CmgrWebService;
using System;
using Xamarin.Forms;

namespace SmartTenancy
{
    public class ConfigurationSelectorPage : ContentPage
    {
        /// <summary>
        /// Holds the prompt label and one button per name; it is cleared and refilled each time
        /// names arrive.
        /// </summary>
        StackLayout stack;

        public ConfigurationSelectorPage()
        {
            Title = "Select a Configuration";

            stack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            ScrollView scroller = new ScrollView
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Content = stack
            };

            var layout = new StackLayout { Children = { scroller } };
            layout.BackgroundColor = Color.FromHex("#333333");
            Content = layout;
            // Subscribed here and again on each later appearance, and removed on every
            // disappearance.
            Service.CmgrWebService.WebService.GetConfigurationNamesCompleted += ConfigurationNamesReturned;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Removed first, so the constructor's handler is not attached twice.
            Service.CmgrWebService.WebService.GetConfigurationNamesCompleted -= ConfigurationNamesReturned;
            Service.CmgrWebService.WebService.GetConfigurationNamesCompleted += ConfigurationNamesReturned;
            // With no connection no request is made, so the list keeps whatever it showed last.
            if (App.Current.CheckForInternet())
            {
                Service.CmgrWebService.WebService.GetConfigurationNamesAsync();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Service.CmgrWebService.WebService.GetConfigurationNamesCompleted -= ConfigurationNamesReturned;
        }

        void ConfigurationNamesReturned(object sender, GetConfigurationNamesCompletedEventArgs e)
        {
            try
            {
                // On an error the error page is shown and Result is not read.
                if (e.Error != null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        App.Current.WebServiceError();
                    });
                    return;
                }
                var list = e.Result;
                // Exactly one name is chosen without asking. Zero names still reach the else
                // branch and show only the prompt, and two or more show a button each, e.g. three
                // names give one label and three buttons.
                if (list.Length == 1)
                {
                    Settings.ConfigurationName = list[0];
                    App.Current.DisplayApp(false);
                }
                else
                {
                    // Children are changed through BeginInvokeOnMainThread, which runs the update
                    // on the UI thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // A page shown again lists the names once.
                        stack.Children.Clear();
                        stack.Children.Add(new DeepLabel()
                        {
                            Text = "Please select a configuration to use", Margin=new Thickness(5,5,5,25)
                        }
                     );
                        foreach (var configuration in list)
                        {
                            DeepButton btn = new DeepButton();
                            btn.Text = configuration;
                            btn.Margin = new Thickness(5, 0, 5, 0);
                            btn.HorizontalOptions = LayoutOptions.FillAndExpand;
                            btn.Clicked += btn_Clicked;
                            stack.Children.Add(btn);
                        }
                    });
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Every button shares this handler, and a button's Text is its configuration name, so the
        /// text is read back as the selection.
        /// </summary>
        void btn_Clicked(object sender, EventArgs e)
        {
            var button = (DeepButton)sender;
            Settings.ConfigurationName = button.Text;
            App.Current.DisplayApp(false);
        }
    }
}
