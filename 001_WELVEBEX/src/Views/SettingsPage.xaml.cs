/*
 * Settings screen code-behind that binds a SettingsViewModel, loading its data whenever the page
 * appears and saving it whenever the page disappears; button handlers ask for confirmation before
 * clearing cached data or setting the device clock.
 */
using System;
using Xamarin.Forms;
using WELVEBEX.ViewModel;
using Xamarin.Forms.Xaml;
using WELVEBEX.Utils;
using Plugin.Localization;
using Plugin.Localization.Abstractions;

namespace WELVEBEX.Views
{
    public partial class SettingsPage : ContentPage
    {
        public SettingsViewModel viewModel;

        public SettingsPage()
		{
			InitializeComponent();

			viewModel = new SettingsViewModel();
			// The view model must exist before it becomes the binding context, so the XAML
			// bindings resolve against it.
			BindingContext = viewModel;

            this.lblVersion.Text = String.Format("App version: {0}", App.WELVEBEXApp.Version);
		}

		internal async void OnClearCacheClicked(object sender, EventArgs e)
		{
			// ClearAll runs only when the user confirms; declining leaves everything untouched.
			if (await MessageCenter.DisplayQuestion (CrossLocalization.Current ["alertBodyConfirmDeletion"], CrossLocalization.Current ["alertTitleConfirmDeletion"])) {
				await viewModel.ClearAll();
			}
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
            await viewModel.Load();
		}

		protected override async void OnDisappearing()
		{
			await viewModel.Save();
			base.OnDisappearing();
		}

		internal async void OnSetCurrentTimeBtnClicked(object sender, EventArgs e)
		{
				// On success the device time is read back before the display is refreshed, so the
				// page shows the device's value rather than the phone's.
				if ( await MessageCenter.DisplayQuestion (CrossLocalization.Current ["alertBodyConfirmClockSettings"], CrossLocalization.Current ["alertTitleConfirmClockSettings"])) {
					//set device time as current
					if (await viewModel.SetDeviceTimeAsCurrent())
					{
						//load updated time - work around.
						await viewModel.LoadDeviceTime();
						//update datapresentation
						viewModel.RefreshCurrentDeviceTime();
						//Send message
						await DisplayAlert(CrossLocalization.Current["alertTitleSuccess"], CrossLocalization.Current["alertBodySuccess"], "OK");
					}
					else
						await DisplayAlert (CrossLocalization.Current["alertTitleFail"], CrossLocalization.Current["alertBodyFail"], "OK");
				}
		}
	}

    
}
