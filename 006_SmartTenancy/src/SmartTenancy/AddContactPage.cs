/*
 * Builds a modal form for logging a contact: it shows the author and user context read from
 * Settings, and takes a summary and a description in two editors. Pressing submit builds a
 * ContactLogEntry with a fresh Guid and the local time. It sends the entry through
 * WebService.AddContactLogAsync and marks the main page busy. The completion handler LogAdded then
 * clears the busy flag and pops the modal, unless the call reported an error. The main page's
 * IsBusy flag is the shared state that gates both buttons while a request is pending.
 */
using System;

using Xamarin.Forms;

using Ixvirio.Cmgr.Logging;
using SmartTenancy.Service.CmgrWebService;
using SmartTenancy.Configuration;
using SmartTenancy.CustomRenderer;
using System.ComponentModel;

namespace SmartTenancy
{
	public class AddContactPage : ContentPage
	{
		/// <summary>
		/// Kept as fields so AddClicked can read the typed text at submit time; the labels are
		/// never read back.
		/// </summary>
		DeepEditor summaryEditor;
		DeepEditor descriptionEditor;

		public AddContactPage()
		{
			Title = "Add Contact Log"; 

			var innerStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// The ScrollView lets the two editors (100 and 200 units tall) and the buttons scroll
			// into view on short screens.
			var wrapStack = new ScrollView
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				Content = innerStack,
			};

			var outerStack = new StackLayout ();
			outerStack.Children.Add (wrapStack);

			outerStack.BackgroundColor = Color.FromHex ("#333333");

			Content = outerStack;
			var emailLayout = new StackLayout 
			{
				Margin = new Thickness (0, 5, 0, 0)
			};
			emailLayout.Orientation = StackOrientation.Horizontal;
			emailLayout.Children.Add (new DeepLabel () { 
				Text = "Author: ", 
				FontSize = 18, 
				FontAttributes = FontAttributes.Bold, 
				Margin = new Thickness (5, 0, 0, 0) 
			});
			emailLayout.Children.Add (new DeepLabel () { 
				FontSize = 16,
				Text = Settings.StaffExternalId
			});

			innerStack.Children.Add (emailLayout);

			var userContext = new StackLayout();
			userContext.Orientation = StackOrientation.Horizontal;
			userContext.Children.Add (new DeepLabel () { 
				Text = "User Context: ", 
				FontSize = 18, 
				FontAttributes = FontAttributes.Bold, 
				Margin = new Thickness (5, 0, 0, 0)
			});
			userContext.Children.Add (new DeepLabel () 
				{ 
					Text = Settings.Configuration.userContext, 
					FontSize = 16
			});
			innerStack.Children.Add (userContext);

			var summaryLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical
			};

			summaryLayout.Children.Add (new DeepLabel () { 
				Text = "Summary: ", 
				FontSize = 18, 
				FontAttributes = FontAttributes.Bold, 
				Margin = new Thickness (5, 0, 0, 0)
			});

			summaryEditor = new DeepEditor ();
			summaryEditor.HeightRequest = 100d;

			summaryLayout.Children.Add (summaryEditor);
						
			innerStack.Children.Add(summaryLayout);

			var descriptionLayout = new StackLayout()
			{
				Orientation = StackOrientation.Vertical
			};

			descriptionLayout.Children.Add (new DeepLabel () { 
				Text = "Description: ", 
				FontSize = 18, 
				FontAttributes = FontAttributes.Bold, 
				Margin = new Thickness (5, 0, 0, 0)
			});

			descriptionEditor = new DeepEditor ();
			descriptionEditor.HeightRequest = 200d;

			descriptionLayout.Children.Add (descriptionEditor);

			innerStack.Children.Add (descriptionLayout);

			var submitLayout = new StackLayout ();
			var submitButton = new DeepButton () {
				Text = "Add Contact Log",
				Margin = new Thickness (5, 5, 5, 5)
			};

			submitButton.Clicked += AddClicked;
			submitLayout.Children.Add (submitButton);
			innerStack.Children.Add (submitLayout);

			var returnLayout = new StackLayout ();
			var returnButton = new DeepButton () {
				Text = "Back to Contact Logs",
				Margin = new Thickness (5, 5, 5, 5)
			};
			returnButton.Clicked += ReturnDeepButtonClicked;
			returnLayout.Children.Add (returnButton);

			innerStack.Children.Add (returnLayout);
			// Paired with the removal in OnDisappearing, so LogAdded only reacts to completions
			// while this page is shown.
			WebService.AddContactLogCompleted += LogAdded;
		}

		void AddClicked(object sender, EventArgs e)
		{
			// While the main page reports busy, clicks are ignored so a second entry is not sent
			// during another operation or before this one is answered.
			var isBusy = App.Current.MainPage.IsBusy;

			if(!isBusy){
				var log = new ContactLogEntry ();
				log.user_context = Settings.Configuration.userContext;
				log.summary  = summaryEditor.Text;
				log.description = descriptionEditor.Text;
				log.author = Settings.StaffExternalId;
				// DateTime.Now records device local time, not UTC.
				log.time = DateTime.Now;
				log.source = ContentSource.TenantClient;
				// Each click creates a new Guid, so every submitted entry gets its own id.
				log.id = Guid.NewGuid ();

				// Without a connection nothing is sent and IsBusy stays false, so the user can
				// press the button again later.
				if (App.Current.CheckForInternet ()) {
					App.Current.MainPage.IsBusy = true;
					WebService.AddContactLogAsync (log, Settings.ParticipantId);
				}
			}
		}

		protected override void OnDisappearing (){
			base.OnDisappearing ();
			WebService.AddContactLogCompleted -= LogAdded;
		}

		/// <summary>
		/// UI work below goes through Device.BeginInvokeOnMainThread, because this completion event
		/// may arrive off the main thread.
		/// </summary>
		void LogAdded(object sender, AsyncCompletedEventArgs e){
			// On an error the app-level WebServiceError handler takes over and this method returns
			// early without touching IsBusy or the navigation stack.
			if(e.Error != null){
				App.Current.WebServiceError();
				return;
			}
			// Only reached when Error is null, so in practice this fires for a cancelled call; the
			// alert is shown and the page still closes below.
			if (e.Error != null || e.Cancelled)
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					DisplayAlert("Failed. Error:700", "Failed to add Contact Log. Contact Support.", "Ok");
				});			
			}

			//Return to the previous page
			Device.BeginInvokeOnMainThread(async () =>
			{
				// Clearing IsBusy before popping re-enables the busy-gated buttons on whichever
				// page is shown next.
				App.Current.MainPage.IsBusy = false;
				await Navigation.PopModalAsync();
			});
		}

		void ReturnDeepButtonClicked(object sender, EventArgs e) 
		{
			// Uses the same busy gate as AddClicked, so the page cannot be closed while a
			// submission is waiting for its reply.
			var isBusy = App.Current.MainPage.IsBusy;

			if(!isBusy)
			{
				Device.BeginInvokeOnMainThread(async () =>{
					await Navigation.PopModalAsync();
				});
			}      
		}
	}
}
