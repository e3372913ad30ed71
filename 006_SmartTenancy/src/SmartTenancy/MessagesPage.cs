/*
 * Shows a notification switch above a scrollable list of message buttons ordered newest first.
 * Each time the page appears it subscribes to web service completion events, then requests the
 * device's registration state and the participant's messages, and it unsubscribes when it
 * disappears. The registration result sets the switch while the loading flag is raised, so that
 * programmatic change does not register or unregister the device. Each message button carries its
 * message ID, and tapping it opens that message modally unless the main page is busy.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using SmartTenancy.Service.CmgrWebService;
using CmgrWcfService;
using SmartTenancy.Configuration;
using SmartTenancy.Interfaces;
using SmartTenancy.CustomRenderer;


namespace SmartTenancy
{
	public class MessagesPage : ContentPage
	{
		Switch notificationswitch;
		StackLayout stack;
        ScrollView scroll;
        /// <summary>
        /// Scroll offset captured when a message is tapped; the constructor sets it to zero.
        /// </summary>
        double currentscroll;
        /// <summary>
        /// True from receipt of a registration result until the switch has been set from it, so the
        /// Toggled handler ignores that change.
        /// </summary>
        bool loading;

		public MessagesPage()
		{
            StackLayout page = new StackLayout { Orientation = StackOrientation.Horizontal };
            stack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            scroll = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = stack };

            StackLayout all = new StackLayout
            {
                BackgroundColor = Color.FromHex("#333333"),
                Children = { page, scroll }
            };

            Content = all;

			notificationswitch = new Switch
			{
                HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0,5,10,0),
				MinimumWidthRequest = 100,
			};

            page.Children.Add(new Label { Margin= new Thickness(5,0,0,0), Text = "Notifications", WidthRequest = 150, FontSize = 22 });
            page.Children.Add(notificationswitch);


            currentscroll = 0;
        }

         /// <summary>
         /// Only a user toggle reaches the service: on registers the device, off unregisters it.
         /// </summary>
         private void NotifiationToggled(object sender, ToggledEventArgs e)
        {
			if (!loading)
			{
				if (notificationswitch.IsToggled)
				{
                    DependencyService.Get<IGetMessages>(DependencyFetchTarget.GlobalInstance).RegisterDevice();
				}
				else
				{
                    DependencyService.Get<IGetMessages>(DependencyFetchTarget.GlobalInstance).UnRegisterDevice();
				}
			}
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();
            // Handlers are attached before the requests below are sent, so a completion cannot
            // arrive unobserved.
            WebService.CheckIfDeviceRegisteredCompleted += DeviceRegisteredCompleted;
            WebService.GetMessagesCompleted += MessagesReturned;

            // The registration check needs a participant ID, but the messages request is sent even
            // when the ID is empty.
            if (Settings.ParticipantId != Guid.Empty)
            {
                string DeviceId = DependencyService.Get<IGetMessages>(DependencyFetchTarget.GlobalInstance).GetDeviceIdString();
                if(App.Current.CheckForInternet()) WebService.CheckIfDeviceRegisteredAsync(Settings.ParticipantId, DeviceId);
            }

            if (App.Current.CheckForInternet())WebService.GetMessagesAsync(Settings.ParticipantId);

			notificationswitch.Toggled += NotifiationToggled;

		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			// Completed handlers are attached on each appearance and detached here.
			WebService.CheckIfDeviceRegisteredCompleted -= DeviceRegisteredCompleted;
			WebService.GetMessagesCompleted -= MessagesReturned;
			notificationswitch.Toggled -= NotifiationToggled;

		}

        /// <summary>
        /// On error, reports through the app and leaves the current list unchanged.
        /// </summary>
        void MessagesReturned(object sender, GetMessagesCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                App.Current.WebServiceError();
                return;
            }

            // Rows are added through the same main-thread queue after this clear, so the clear
            // runs first and old rows are not kept.
            Device.BeginInvokeOnMainThread(
                () =>
                {
                    stack.Children.Clear();
                }
            ); 
            // For example, messages dated 3, 1 and 2 become 3, 2, 1, so the newest is at the top.
            var msgs = (from o in e.Result
                        orderby o.MessageDate descending
                        select o).ToList();

            for (int i = 0; i < msgs.Count; i++)
            {
                StackLayout main = new StackLayout();
                main.Orientation = StackOrientation.Horizontal;
                main.HorizontalOptions = LayoutOptions.FillAndExpand;

                DeepButton btn = new DeepButton();
                btn.Margin = new Thickness(5, 0, 5, 0);
                // Any status other than "SmartPhoneRead" counts as unread and gets a white side
                // bar and bold white text.
                if (msgs[i].Status.ToString() != "SmartPhoneRead")
                {
                    BoxView box = new BoxView { MinimumWidthRequest = 5, WidthRequest = 5, BackgroundColor = Color.White };
                    btn.TextColor = Color.White;
                    btn.FontAttributes = FontAttributes.Bold;
                    main.Children.Add(box);
                    btn.Text = "UnRead";
                }
                else
                {
                    btn.Text = "Read";
                }

                btn.HorizontalOptions = LayoutOptions.FillAndExpand;
                // The message ID travels in StyleId and is parsed back with Guid.Parse when the
                // button is tapped.
                btn.StyleId = msgs[i].ID.ToString();
                btn.Clicked += messageButton_Clicked;
                // The last row gets a bottom margin of 5 and every other row a top margin of 5.
                if (i == msgs.Count - 1)
                {
                    main.Margin = new Thickness(0, 0, 0, 5);
                }
                else
                {
                    main.Margin = new Thickness(0, 5, 0, 0);
                }

                main.Children.Add(btn);

                Device.BeginInvokeOnMainThread(
                   () =>
                   {
                       stack.Children.Add(main);
                   }
                );
            }

            Device.BeginInvokeOnMainThread(
              () =>
              {
                  // Clearing the busy flag re-enables message taps.
                  App.Current.MainPage.IsBusy = false;
              }
            );

        }

        void messageButton_Clicked(object sender, EventArgs e)
        {
            // Taps are ignored while the main page reports busy.
            if (!App.Current.MainPage.IsBusy)
            {
                DeepButton DeepButton = (DeepButton)sender;
                currentscroll = scroll.ScrollY;

                Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        Navigation.PushModalAsync(new NavigationPage(new MessagePage(Guid.Parse(DeepButton.StyleId), true) { Title = "Message" }));
                    }
               );
            }

        }

		void DeviceRegisteredCompleted(object sender, CheckIfDeviceRegisteredCompletedEventArgs e)
		{
			if (e.Error != null)
			{
                App.Current.WebServiceError();
                return;
			}

            // Raised before the switch update is queued and lowered only inside it, after
            // IsToggled is assigned, so the Toggled event raised by that assignment is ignored.
            loading = true;
			bool registered = e.Result;


			if (notificationswitch != null)
			{
				Device.BeginInvokeOnMainThread(
					() =>
					{
						notificationswitch.IsToggled = registered;
                        loading = false;
					}
				);
			}


		}


	}
}
