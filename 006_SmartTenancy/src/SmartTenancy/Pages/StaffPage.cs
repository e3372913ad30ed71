/*
 * Asks the CMGR service for the participants the staff member may act for and shows one button per
 * participant in a scrollable list, with a Logout button below it. The completed handler is
 * attached on each appearance and detached on disappearing, so handlers do not stack and a result
 * that arrives after the page has gone is not shown. The handler rebuilds the list on the main
 * thread and stores each participant's id in the button's StyleId, which the click handler reads
 * back.
 */
using System;
using Xamarin.Forms;
using SmartTenancy.Configuration;
using SmartTenancy.CustomRenderer;
using SmartTenancy.Service.CmgrWebService;

namespace SmartTenancy.Pages
{
    /// <summary>
    /// Lists the participants a staff member may act for. Choosing one opens the tenant menu for
    /// that participant, with the staff member as the author of contact logs.
    /// </summary>
    public class StaffPage : ContentPage
    {
        StackLayout stack;

        public StaffPage()
        {
            Title = "Participants";
            stack = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            var logout = new DeepButton { Text = "Logout", Margin = new Thickness(5, 5, 5, 5) };
            logout.Clicked += LogoutClicked;
            Content = new StackLayout
            {
                Children = { new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand, Content = stack }, logout },
                BackgroundColor = Color.FromHex("#333333")
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            WebService.GetParticipantsAsStaffCompleted += ParticipantsReturned;
            // Offline, no request is sent, and the list keeps whatever it showed before.
            if (App.Current.CheckForInternet())
            {
                WebService.GetParticipantsAsStaffAsync();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            WebService.GetParticipantsAsStaffCompleted -= ParticipantsReturned;
        }

        void ParticipantsReturned(object sender, GetParticipantsAsStaffCompletedEventArgs e)
        {
            // On error the list is left as it was.
            if (e.Error != null)
            {
                App.Current.WebServiceError();
                return;
            }
            // The clear and all the adds run in one main-thread call, so the old list and the new
            // one never mix.
            Device.BeginInvokeOnMainThread(() =>
            {
                stack.Children.Clear();
                stack.Children.Add(new DeepLabel { Text = "Please select a participant", Margin = new Thickness(5, 5, 5, 25) });
                foreach (var participant in e.Result)
                {
                    // The reference is added only when present: "LastName, FirstName (Reference)",
                    // or just "LastName, FirstName" without one.
                    var button = new DeepButton
                    {
                        Text = participant.LastName + ", " + participant.FirstName + (string.IsNullOrEmpty(participant.TenancyReference) ? "" : " (" + participant.TenancyReference + ")"),
                        StyleId = participant.Id.ToString(),
                        Margin = new Thickness(5, 0, 5, 0),
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };
                    button.Clicked += ParticipantClicked;
                    stack.Children.Add(button);
                }
            });
        }

        /// <summary>
        /// The participant id travels on the button and becomes the participant the tenant pages
        /// show; the staff member's own id is kept as the author of contact logs.
        /// </summary>
        void ParticipantClicked(object sender, EventArgs e)
        {
            Settings.ParticipantId = new Guid(((DeepButton)sender).StyleId);
            Settings.StaffExternalId = Settings.StaffId.ToString();
            App.Current.ShowMainPage(true);
        }

        void LogoutClicked(object sender, EventArgs e)
        {
            // The service logout is only started here, and the local logout follows at once
            // without waiting for its result.
            WebService.LogoutParticipantAsync(Settings.StaffId);
            App.Current.Logout();
        }
    }
}
