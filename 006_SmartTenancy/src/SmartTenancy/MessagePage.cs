/*
 * Fetches one message from the shared web service, shows it, and lets the user answer it. The
 * constructor subscribes to two completion events, and OnAppearing re-subscribes and requests the
 * message for the current participant. MessageReturned rebuilds the whole page from the reply.
 * Answer buttons, or the freeform editor, call SetMessageFromResponseAsync, and ResponseCompleted
 * then leaves the page. The frommessages flag decides whether leaving pops the modal stack or the
 * main NavigationPage.
 */
using System;
using Xamarin.Forms;

namespace SmartTenancy
{
	public class MessagePage : ContentPage
	{
		/// <summary>
		/// Identifies the message for both the fetch and the response.
		/// </summary>
		Guid messageid;
		/// <summary>
		/// Set only for freeform messages; the send button reads its Text at click time, not when
		/// the page is built.
		/// </summary>
		SmartTenancy.CustomRenderer.DeepEditor responseentry;

		/// <summary>
		/// True means the page was pushed modally and is closed with PopModalAsync; false means it
		/// is popped from the main NavigationPage.
		/// </summary>
		bool frommessages;
		public MessagePage (Guid messageid, bool frommessages)
		{
			// With Guid.Empty no handler is attached here or in OnAppearing, so no reply ever
			// builds content for this page.
			if (messageid != Guid.Empty)
			{

				this.messageid = messageid;
				this.frommessages = frommessages;


				// These handlers subscribe to a shared service object; they are removed when the
				// page disappears, so a closed page does not answer (and pop) for another one, and
				// attached again when it shows.
				SmartTenancy.Service.CmgrWebService.WebService.GetMessageCompleted += MessageReturned;
				SmartTenancy.Service.CmgrWebService.WebService.SetMessageFromResponseCompleted += ResponseCompleted;


			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			if (messageid != Guid.Empty)
			{
				// Removed first, so that the constructor's subscriptions are not doubled.
				SmartTenancy.Service.CmgrWebService.WebService.GetMessageCompleted -= MessageReturned;
				SmartTenancy.Service.CmgrWebService.WebService.SetMessageFromResponseCompleted -= ResponseCompleted;
				SmartTenancy.Service.CmgrWebService.WebService.GetMessageCompleted += MessageReturned;
				SmartTenancy.Service.CmgrWebService.WebService.SetMessageFromResponseCompleted += ResponseCompleted;
			}
			// When offline, no request is made and Content is never set.
			if (App.Current.CheckForInternet())
			{
				// The reply arrives through GetMessageCompleted and is handled by MessageReturned.
				SmartTenancy.Service.CmgrWebService.WebService.GetMessageAsync(Configuration.Settings.ParticipantId, messageid);
			}
		}



		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			SmartTenancy.Service.CmgrWebService.WebService.GetMessageCompleted -= MessageReturned;
			SmartTenancy.Service.CmgrWebService.WebService.SetMessageFromResponseCompleted -= ResponseCompleted;
		}

		void MessageReturned(object sender, GetMessageCompletedEventArgs e)
		{
			// On error no content is built, so the page stays as it was.
			if (e.Error != null)
			{
				App.Current.WebServiceError();
			}
			else
			{

				var message = e.Result;

				// Each reply replaces Content entirely, so showing the page again rebuilds it
				// instead of stacking a second copy.
				Device.BeginInvokeOnMainThread(() =>
				{

					var layout = new StackLayout
					{
						VerticalOptions = LayoutOptions.FillAndExpand,

					};

					var scroll = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = layout };
					this.Content = new StackLayout { Children = { scroll }, BackgroundColor = Color.FromHex("#333333") };


					// With no subject and a 100-character body, the title is the first 70 body
					// characters plus "...". A 70-character subject becomes all 70 characters plus
					// "...", because the test is >= 70. With no subject and a body under 70
					// characters, the title stays the empty or null subject.
					string subject = "";
					if (string.IsNullOrEmpty(message.Subject) && message.Body.Length >= 70)
					{
						subject = message.Body.Substring(0,70) + "...";
					}
					else if (!string.IsNullOrEmpty(message.Subject) && message.Subject.Length >= 70)
					{
						subject = message.Subject.Substring(0, 70) + "...";
					}
					else
					{
						subject = message.Subject;
					}

					this.Title = subject;

					// Subject
					var titlestack = new StackLayout();
					titlestack.Children.Add(new SmartTenancy.CustomRenderer.DeepLabel { Margin = new Thickness(5, 0, 0, 0), Text = subject, TextColor = Color.FromRgb(225, 225, 225), FontSize = Device.GetNamedSize(NamedSize.Large, typeof(SmartTenancy.CustomRenderer.DeepLabel)) });
					titlestack.Children.Add(new BoxView { Color = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 2 });

					layout.Children.Add(titlestack);


					// Date sent
					var datestack = new StackLayout();
					datestack.Children.Add(new SmartTenancy.CustomRenderer.DeepLabel { Text = message.MessageDate.ToString(), TextColor = Color.FromRgb(205, 205, 205), Margin = new Thickness(15, 0, 0, 0), FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(SmartTenancy.CustomRenderer.DeepLabel)) });
					datestack.Children.Add(new BoxView { Color = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 2 });
					layout.Children.Add(datestack);

					// Body
					var bodystack = new StackLayout();
					bodystack.Children.Add(new SmartTenancy.CustomRenderer.DeepLabel { Margin = new Thickness(5, 0, 0, 0), Text = message.Body, TextColor = Color.White, FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(SmartTenancy.CustomRenderer.DeepLabel)) });
					bodystack.Children.Add(new BoxView { Color = Color.White, HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 2 });
					layout.Children.Add(bodystack);



					// "Freeform" gives an editor and a send button. Any other value is a
					// colon-separated list of answers; for example, "Yes:No:" gives Yes and No
					// buttons, and the empty trailing piece is skipped.
					if (!string.IsNullOrEmpty(message.Responses))
					{
						string[] responsesplit = message.Responses.Split(':');
						var responselayout = new StackLayout();
						if (message.Responses == "Freeform")
						{
							responseentry = new SmartTenancy.CustomRenderer.DeepEditor();
							responseentry.HeightRequest = 250;
							SmartTenancy.CustomRenderer.DeepButton responseButton = new SmartTenancy.CustomRenderer.DeepButton { Text = "Send Response", Margin = new Thickness(5, 5, 5, 5) };
							

							responseButton.Clicked += (s, eargs) =>
							{
								// The click does nothing while the main page is busy or when
								// offline.
								if (!App.Current.MainPage.IsBusy && App.Current.CheckForInternet())
								{
									SmartTenancy.Service.CmgrWebService.WebService.SetMessageFromResponseAsync(Configuration.Settings.ParticipantId, messageid, responseentry.Text);
								}
								return;
							};
							responselayout.Children.Add(responseentry);
							responselayout.Children.Add(responseButton);
						}
						else
						{
							for (int i = 0; i < responsesplit.Length; i++)
							{
								if (!string.IsNullOrEmpty(responsesplit[i]))
								{
									SmartTenancy.CustomRenderer.DeepButton answerButton = new SmartTenancy.CustomRenderer.DeepButton { Margin = new Thickness(5, 5, 5, 5), BackgroundColor = Color.Gray, TextColor = Color.White, Text = responsesplit[i] };
									answerButton.Clicked += ResponseDeepButtonClicked;
									responselayout.Children.Add(answerButton);
								}
							}
						}

						layout.Children.Add(responselayout);
					}

					// Return Button
					var returnstack = new StackLayout();
					SmartTenancy.CustomRenderer.DeepButton returnbutton = new SmartTenancy.CustomRenderer.DeepButton { Text = "Back to Messages", Margin = new Thickness(5, 5, 5, 5) };
					returnbutton.Clicked += ReturnDeepButtonClicked;
					returnstack.Children.Add(returnbutton);
					layout.Children.Add(returnstack);
				});
			}
		}

		void ResponseDeepButtonClicked(object sender, EventArgs e)
		{

			if (!App.Current.MainPage.IsBusy)
			{
				// The button's own label is sent as the answer, so the text the user sees is
				// exactly what the service receives.
				SmartTenancy.CustomRenderer.DeepButton button = (SmartTenancy.CustomRenderer.DeepButton)sender;
				if (App.Current.CheckForInternet())
				{
					SmartTenancy.Service.CmgrWebService.WebService.SetMessageFromResponseAsync(Configuration.Settings.ParticipantId, messageid, button.Text);
				}
			}
		}

		async void ResponseCompleted(object sender, SetMessageFromResponseCompletedEventArgs e)
		{

			if (e.Error != null)
			{
				App.Current.WebServiceError();
			}
			else
			{
				// A false result shows an alert, but the page is still navigated away from below.
				if (e.Result == false)
				{
					this.DisplayAlert("Failed. Error:701", "Message Response not sent. Contact support to report this issue.", "Ok");
				}
				Device.BeginInvokeOnMainThread(async () =>
				{
					// The main page must be a NavigationPage, since this cast runs even when the
					// modal branch is taken.
					var navigationPage = (NavigationPage)App.Current.MainPage;
					if (frommessages)
					{
						await this.Navigation.PopModalAsync();
					}
					else
					{
						await navigationPage.PopAsync();
					}

				});

			}
		}

		/// <summary>
		/// Leaves the page the same way as ResponseCompleted, without sending anything.
		/// </summary>
		void ReturnDeepButtonClicked(object sender, EventArgs e)
		{
			if (!App.Current.MainPage.IsBusy)
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					var navigationPage = (NavigationPage)App.Current.MainPage;
					if (frommessages)
					{
						await this.Navigation.PopModalAsync();
					}
					else
					{
						await navigationPage.PopAsync();
					}
				});

			}
		}
	}
}
