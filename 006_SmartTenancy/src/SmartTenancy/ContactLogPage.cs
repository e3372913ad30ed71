/*
 * Builds a read-only screen for one contact log entry, entirely in the constructor. Each field is
 * a row with a bold 18-point caption and a 16-point value label. The author, user context and date
 * rows are horizontal, while the summary and description rows are vertical. A back button at the
 * end pops the page off the modal stack.
 */
using System;
using Xamarin.Forms;

namespace SmartTenancy
{
	public class ContactLogPage : ContentPage
	{
		Ixvirio.Cmgr.Logging.ContactLogEntry entry;
		public ContactLogPage (Ixvirio.Cmgr.Logging.ContactLogEntry entry)
		{
			this.entry = entry;
			var layout = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			// The ScrollView wraps the inner layout, so long descriptions scroll while the dark
			// outer stack stays in place.
			var scroll = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = layout };
			// Rows are added to the layout after Content is assigned; they still appear because
			// Content already holds that same layout object.
			this.Content = new StackLayout { Children = { scroll }, BackgroundColor = Color.FromHex("#333333") };

			// A horizontal row keeps the short author value on the caption's line.
			var authorStack = new StackLayout { Orientation = StackOrientation.Horizontal };
			authorStack.Children.Add(new SmartTenancy.CustomRenderer.DeepLabel { Text = "Author: ", FontSize = 18, FontAttributes = FontAttributes.Bold, Margin = new Thickness(5, 5, 5, 5) });
			SmartTenancy.CustomRenderer.DeepLabel authorLabel = new SmartTenancy.CustomRenderer.DeepLabel { FontSize = 16, Margin = new Thickness(5, 5, 5, 5), Text = entry.author };
			authorStack.Children.Add(authorLabel);
			layout.Children.Add(authorStack);

			// UserContext
			var userContextStack = new StackLayout { Orientation = StackOrientation.Horizontal };
			userContextStack.Children.Add(new SmartTenancy.CustomRenderer.DeepLabel { Text = "User Context: ", FontSize = 18, FontAttributes = FontAttributes.Bold, Margin = new Thickness(5, 5, 5, 5) });
			SmartTenancy.CustomRenderer.DeepLabel userContextLabel = new SmartTenancy.CustomRenderer.DeepLabel { Text = entry.user_context, Margin = new Thickness(5, 5, 5, 5), FontSize = 16 };
			userContextStack.Children.Add(userContextLabel);
			layout.Children.Add(userContextStack);


			// Date
			var dateStack = new StackLayout { Orientation = StackOrientation.Horizontal };
			dateStack.Children.Add(new SmartTenancy.CustomRenderer.DeepLabel { Text = "Date: ", FontSize = 18, FontAttributes = FontAttributes.Bold, Margin = new Thickness(5, 5, 5, 5) });
			// Only the date part of the entry time is shown, so the time of day is dropped and the
			// text follows the device culture's short date format.
			SmartTenancy.CustomRenderer.DeepLabel dateLabel = new SmartTenancy.CustomRenderer.DeepLabel { Text = entry.time.ToShortDateString(), Margin = new Thickness(5, 5, 5, 5), FontSize = 16 };
			dateStack.Children.Add(dateLabel);
			layout.Children.Add(dateStack);

			// Summary
			var summaryStack = new StackLayout { Orientation = StackOrientation.Vertical };
			summaryStack.Children.Add(new SmartTenancy.CustomRenderer.DeepLabel { Text = "Summary: ", FontSize = 18, FontAttributes = FontAttributes.Bold, Margin = new Thickness(5, 5, 5, 5) });
			SmartTenancy.CustomRenderer.DeepLabel summaryLabel = new SmartTenancy.CustomRenderer.DeepLabel { Text = entry.summary, Margin = new Thickness(5, 5, 5, 5), FontSize = 16 };
			summaryStack.Children.Add(summaryLabel);
			layout.Children.Add(summaryStack);

			// Also vertical, for the same reason as the summary, since descriptions are usually
			// the longest field.
			var descriptionStack = new StackLayout { Orientation = StackOrientation.Vertical };
			descriptionStack.Children.Add(new SmartTenancy.CustomRenderer.DeepLabel { Text = "Description: ", FontSize = 18, FontAttributes = FontAttributes.Bold, Margin = new Thickness(5, 5, 5, 5) });
			SmartTenancy.CustomRenderer.DeepLabel descriptionLabel = new SmartTenancy.CustomRenderer.DeepLabel { Text = entry.description, Margin = new Thickness(5, 5, 5, 5), FontSize = 16 };
			descriptionStack.Children.Add(descriptionLabel);
			layout.Children.Add(descriptionStack);

			var returnStack = new StackLayout();
			SmartTenancy.CustomRenderer.DeepButton returnButton = new SmartTenancy.CustomRenderer.DeepButton { Text = "Back to Contact Logs", Margin = new Thickness(5, 5, 5, 5) };
			returnButton.Clicked += ReturnDeepButtonClicked;
			returnStack.Children.Add(returnButton);
			layout.Children.Add(returnStack);
		}

		/// <summary>
		/// Only defers to the base class; nothing is reloaded, so the page shows the entry as it
		/// was when the page was built.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
		}


		void ReturnDeepButtonClicked(object sender, EventArgs e)
		{
			// Taps are ignored while the main page is busy.
			if (!App.Current.MainPage.IsBusy)
			{
				// The pop runs on the main thread and uses PopModalAsync, so this page must have
				// been pushed modally.
				Device.BeginInvokeOnMainThread(async () =>
				{
					await this.Navigation.PopModalAsync();
				});

			}
		}
	}

}
