/*
 * Builds a page of useful links from the app settings each time it appears, and opens a chosen
 * link on the device after the user confirms. OnAppearing clears and refills the scrolling stack.
 * Every link label shares one tap recognizer, whose handler reads the target address from the
 * tapped label's StyleId.
 */
using System;

using Xamarin.Forms;
using SmartTenancy.CustomRenderer;
using Ixvirio.Cmgr.Configuration;
using SmartTenancy.Configuration;

namespace SmartTenancy
{
	public class OurServicesPage : ContentPage
	{
		StackLayout stack;
		/// <summary>
		/// Created once in the constructor and attached to every link label, so OnTap receives the
		/// tapped label as sender.
		/// </summary>
		TapGestureRecognizer tapRecognizer;

		public OurServicesPage()
		{
			Title = "Services";

			stack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
			var scrollview = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = this.stack };

			Content = new StackLayout
			{
				Children =
				{
					scrollview
				}, 
				BackgroundColor = Color.FromHex("#333333")
			};

			tapRecognizer = new TapGestureRecognizer();
			tapRecognizer.Tapped += OnTap;
		}


		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Cleared first because the page is rebuilt on every appearance; without this, the
			// links would repeat each time the user returns.
			stack.Children.Clear();

			var usefulLinksInformation = Settings.Configuration.usefulMenuItem;

			if (!String.IsNullOrEmpty(usefulLinksInformation.customInformation) && Device.Idiom != TargetIdiom.Tablet)
			{
				//Add the custom information
				var customLabel = new DeepLabel { TextColor = Color.White, Margin = new Thickness(2, 2, 2, 2), HorizontalTextAlignment = TextAlignment.Center };
				customLabel.Text = usefulLinksInformation.customInformation;
				customLabel.FontSize = 18;
				stack.Children.Add(customLabel);
			}

			stack.Children.Add(new DeepLabel { Text = "Links: ", FontSize = 26 });

			//Add all links
			foreach (URLLink link in usefulLinksInformation.links)
			{
				// The "Links: " heading is already in the stack, so this holds for every link and
				// each one gets a gray divider above it.
				if (stack.Children.Count >= 1)
				{
					stack.Children.Add(new BoxView
						{
							Color = Color.Gray,
							HeightRequest = 1,
							MinimumHeightRequest = 1
						});
				}

				StackLayout subStack = new StackLayout();
				subStack.Orientation = StackOrientation.Horizontal;

				var linkLabel = new DeepLabel { Text = link.displayName, StyleId = link.url, FontSize = 18, TextColor = Color.FromHex("#0645AD"), Margin = new Thickness(15) };
				linkLabel.GestureRecognizers.Add(tapRecognizer);

				subStack.Children.Add(linkLabel);

				stack.Children.Add(subStack);
			}

			Device.BeginInvokeOnMainThread(() => 
			{
				App.Current.MainPage.IsBusy = false;
			});
		}

		async void OnTap(object sender, EventArgs e)
		{

			try
			{
				var result = await DisplayAlert("Follow Link", "Would you like to follow this link?", "Yes", "No");
				if (result)
				{
					var url = ((DeepLabel)sender).StyleId;
					if (!url.ToLowerInvariant().Contains("http://") && !url.ToLowerInvariant().Contains("https://"))
					{
						url = "http://" + url;
					}
					// Read inside the try, so a link that is no valid address shows the alert below.
					var uri = new Uri(url);
					Device.BeginInvokeOnMainThread(() =>
						{
							Device.OpenUri(uri);
						});
				}
			}
			catch (Exception)
			{
				DisplayAlert("Error", "This is an invalid link.", "Ok");
			}
		}
	}
}
