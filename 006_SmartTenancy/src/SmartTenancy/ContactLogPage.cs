using System;
using Xamarin.Forms;

namespace SmartTenancy
{
	/// <summary>
	/// Read-only view of one contact log entry, built entirely in the constructor; nothing is
	/// refreshed after the page is created.
	/// </summary>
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
			var scroll = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = layout };
			this.Content = new StackLayout { Children = { scroll }, BackgroundColor = Color.FromHex("#333333") };

			var stack = new StackLayout { Orientation = StackOrientation.Horizontal };
			stack.Children.Add(new SmartTenancy.CustomRenderer.DeepLabel { Text = "Author: ", FontSize = 18, FontAttributes = FontAttributes.Bold, Margin = new Thickness(5, 5, 5, 5) });
			SmartTenancy.CustomRenderer.DeepLabel label = new SmartTenancy.CustomRenderer.DeepLabel { FontSize = 16, Margin = new Thickness(5, 5, 5, 5), Text = entry.author };
			stack.Children.Add(label);
			layout.Children.Add(stack);

			// UserContext
			var stack1 = new StackLayout { Orientation = StackOrientation.Horizontal };
			stack1.Children.Add(new SmartTenancy.CustomRenderer.DeepLabel { Text = "User Context: ", FontSize = 18, FontAttributes = FontAttributes.Bold, Margin = new Thickness(5, 5, 5, 5) });
			SmartTenancy.CustomRenderer.DeepLabel label1 = new SmartTenancy.CustomRenderer.DeepLabel { Text = entry.user_context, Margin = new Thickness(5, 5, 5, 5), FontSize = 16 };
			stack1.Children.Add(label1);
			layout.Children.Add(stack1);


			// Date
			var stack2 = new StackLayout { Orientation = StackOrientation.Horizontal };
			stack2.Children.Add(new SmartTenancy.CustomRenderer.DeepLabel { Text = "Date: ", FontSize = 18, FontAttributes = FontAttributes.Bold, Margin = new Thickness(5, 5, 5, 5) });
			// Only the date part of the entry time is shown, so the time of day is dropped and the
			// text follows the device culture's short date format.
			SmartTenancy.CustomRenderer.DeepLabel label2 = new SmartTenancy.CustomRenderer.DeepLabel { Text = entry.time.ToShortDateString(), Margin = new Thickness(5, 5, 5, 5), FontSize = 16 };
			stack2.Children.Add(label2);
			layout.Children.Add(stack2);

			// Summary
			var stack3 = new StackLayout { Orientation = StackOrientation.Vertical };
			stack3.Children.Add(new SmartTenancy.CustomRenderer.DeepLabel { Text = "Summary: ", FontSize = 18, FontAttributes = FontAttributes.Bold, Margin = new Thickness(5, 5, 5, 5) });
			SmartTenancy.CustomRenderer.DeepLabel label3 = new SmartTenancy.CustomRenderer.DeepLabel { Text = entry.summary, Margin = new Thickness(5, 5, 5, 5), FontSize = 16 };
			stack3.Children.Add(label3);
			layout.Children.Add(stack3);

			// Summary and description use vertical stacks so long text wraps under its heading
			// instead of being squeezed beside it.
			var stack4 = new StackLayout { Orientation = StackOrientation.Vertical };
			stack4.Children.Add(new SmartTenancy.CustomRenderer.DeepLabel { Text = "Description: ", FontSize = 18, FontAttributes = FontAttributes.Bold, Margin = new Thickness(5, 5, 5, 5) });
			SmartTenancy.CustomRenderer.DeepLabel label4 = new SmartTenancy.CustomRenderer.DeepLabel { Text = entry.description, Margin = new Thickness(5, 5, 5, 5), FontSize = 16 };
			stack4.Children.Add(label4);
			layout.Children.Add(stack4);

			var layout2 = new StackLayout();
			SmartTenancy.CustomRenderer.DeepButton button3 = new SmartTenancy.CustomRenderer.DeepButton { Text = "Back to Contact Logs", Margin = new Thickness(5, 5, 5, 5) };
			button3.Clicked += ReturnDeepButtonClicked;
			layout2.Children.Add(button3);
			layout.Children.Add(layout2);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}


		/// <summary>
		/// The page is expected to be shown modally, since it closes with PopModalAsync; while the
		/// main page is busy the click is ignored.
		/// </summary>
		void ReturnDeepButtonClicked(object sender, EventArgs e)
		{
			if (!App.Current.MainPage.IsBusy)
			{
				// Navigation is marshalled to the UI thread before popping the modal page.
				Device.BeginInvokeOnMainThread(async () =>
				{
					await this.Navigation.PopModalAsync();
				});

			}
		}
	}

}
