/*
 * Shows the participant's repair history, fetched from the web service each time the page appears,
 * with a footer button leading to a contact page. OnAppearing starts the asynchronous request.
 * RepairsReturned is attached to the service's completion event only while the page is visible,
 * and it builds one row per repair. Every change to the visible stack is posted to the main
 * thread, so the clear is queued ahead of the rows that replace the old ones.
 */
using System;
using Xamarin.Forms;
using SmartTenancy.CustomRenderer;
using Ixvirio.Cmgr.Configuration;
using SmartTenancy.Service.CmgrWebService;
using SmartTenancy.Configuration;

namespace SmartTenancy
{
	public class RepairsPage : ContentPage
	{
		/// <summary>
		/// Holds the repair rows inside the scroll view; it is emptied and refilled on each
		/// successful request.
		/// </summary>
		StackLayout stack;

		public RepairsPage()
		{
			//Define our Header
			StackLayout headerStack = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = Color.FromHex ("#333333") };

			StackLayout footerStack = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.FromHex("#333333") };

			stack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.FromHex("#333333") };
			var scrollview = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = this.stack };
			//Define our layout and set it as the content of the page
			var layout = new StackLayout { Children = { headerStack, scrollview, footerStack }, BackgroundColor = Color.FromHex("#333333") };
			Content = layout;

			//Add in our information to the header
			headerStack.Children.Add(new DeepLabel { Margin = new Thickness(5, 0, 0, 0), Text = "Repairs History:", FontSize = 25 });

			var contactButton = new DeepButton();
			contactButton.Text = "Contact Us";
			contactButton.Margin = new Thickness(5, 0, 5, 5);
			contactButton.HorizontalOptions = LayoutOptions.FillAndExpand;
			contactButton.Clicked += (s, eargs) => 
			{
				Device.BeginInvokeOnMainThread(() => 
				{
					// The tap is ignored while the main page is busy; RepairsReturned clears that
					// flag once the rows are queued.
					if (!App.Current.MainPage.IsBusy)
					{
						Navigation.PushAsync(new RepairContactUsPage());
					}
				});
			};

			footerStack.Children.Add(contactButton);

			// Subscribed here for the first appearance; OnDisappearing removes it and OnAppearing
			// subscribes it again.
			WebService.GetRepairsCompleted += RepairsReturned;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Removed first, so that the constructor's subscription is not doubled.
			WebService.GetRepairsCompleted -= RepairsReturned;
			WebService.GetRepairsCompleted += RepairsReturned;

			// Nothing is requested without a participant id or a connection, so the stack keeps
			// whatever rows it last showed.
			if (Settings.ParticipantId != Guid.Empty && App.Current.CheckForInternet())
			{
				WebService.GetRepairsAsync(Settings.ParticipantId);
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			WebService.GetRepairsCompleted -= RepairsReturned;
		}

		private void RepairsReturned(object sender, GetRepairsCompletedEventArgs e)
		{
			// On a failed call the existing rows stay in place and no result is read.
			if (e.Error != null)
			{
				App.Current.WebServiceError();
				return;
			}

			CmgrWcfService.Repair[] allRepairs = e.Result;

			//Clear stack of existing elements
			Device.BeginInvokeOnMainThread(() => 
			{
				stack.Children.Clear();
			});


			//Add all repairs to our stack
			foreach (CmgrWcfService.Repair repair in allRepairs)
			{
				StackLayout mainStack = new StackLayout();
				mainStack.Orientation = StackOrientation.Horizontal;

				BoxView shape = new BoxView();
				shape.MinimumWidthRequest = 5;
				shape.WidthRequest = 5;

				// Status is compared without regard to case: "Open" gives a green bar, "CLOSED" a
				// red one, and any other value a blue one.
				if (repair.Status.ToLowerInvariant() == "open")
				{
					shape.BackgroundColor = Color.Green;
				} 
				else if (repair.Status.ToLowerInvariant() == "closed")
				{
					shape.BackgroundColor = Color.Red;
				}
				else
				{
					shape.BackgroundColor = Color.Blue;
				}

				mainStack.Children.Add(shape);

				StackLayout subStack = new StackLayout();
				subStack.Orientation = StackOrientation.Vertical;

				DeepLabel titleLabel = new DeepLabel();
				// The title joins the job number and the status as received, such as "J123: Status
				// = Open".
				titleLabel.Text = repair.JobNumber + ": Status = " + repair.Status;
				titleLabel.TextColor = Color.White;
				titleLabel.FontSize = 22;
				subStack.Children.Add(titleLabel);

				DeepLabel dateLabel = new DeepLabel();
				// The culture's short date and time, without seconds (and with AM/PM where the
				// clock has 12 hours).
				dateLabel.Text = repair.Date.ToString("g");
				dateLabel.TextColor = Color.FromRgb(180, 180, 150);
				dateLabel.FontSize = 18;
				subStack.Children.Add(dateLabel);

				DeepLabel contractorLabel = new DeepLabel();
				contractorLabel.Text = repair.Contractor;
				contractorLabel.TextColor = Color.FromRgb(189, 189, 189);
				contractorLabel.FontSize = 18;
				subStack.Children.Add(contractorLabel);

				DeepLabel descriptionLabel = new DeepLabel();
				descriptionLabel.Text = repair.Description;
				descriptionLabel.TextColor = Color.FromRgb(242, 242, 242);
				descriptionLabel.FontSize = 16;
				subStack.Children.Add(descriptionLabel);

				mainStack.Children.Add(subStack);

				// Each row is added on the main thread after the queued clear. The count check
				// skips the divider only before the first row, so three repairs give row, divider,
				// row, divider, row.
				Device.BeginInvokeOnMainThread(() => 
				{
					if (stack.Children.Count >= 1)
					{
						stack.Children.Add(new BoxView
							{
								Color = Color.Gray,
								HeightRequest = 1,
								MinimumHeightRequest = 1
							});
					}
					stack.Children.Add(mainStack);
				});
			}

			// Queued after the rows, so the busy flag clears once the list has been rebuilt.
			Device.BeginInvokeOnMainThread(() => 
			{
				App.Current.MainPage.IsBusy = false;
			});
		}
	}
}
