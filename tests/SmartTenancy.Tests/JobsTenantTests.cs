/*
 * These tests drive the started app through its pages by tapping, filling fields and raising
 * gestures on the main thread. They then check the effect both on screen and in the server's
 * stored data, which is read back as JSON. Each test runs inside Run with the configuration name,
 * logs in as tenant T1001 or as staff, and waits on pages by predicate rather than by fixed
 * delays. The helpers read participant fields, messages and device registrations from the server.
 * Until polls for changes that reach the server after the screen has already moved on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.Content;
using DevExpress.Mobile.Core;
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.DataGrid.Internal;
using SmartTenancy.Configuration;
using SmartTenancy.Droid;
using SmartTenancy.Pages;
using Xamarin.Forms;
using Xunit;
using static SmartTenancy.Tests.AppStartTests;

namespace SmartTenancy.Tests
{
    /// <summary>
    /// The tenant's and the staff member's jobs, run from the started app as a user works them, against the
    /// replacement server: links, tiles, profile, contact logs, messages, logout and the login errors.
    /// </summary>
    [Collection("App")]
    public class JobsTenantTests
    {
        /// <summary>
        /// The collection's shared server fixture. The helpers call it anew each time instead of
        /// keeping an earlier result, so later checks see changes made in between.
        /// </summary>
        readonly CmgrServerFixture server;

        /// <summary>
        /// xUnit passes in the fixture of the "App" collection.
        /// </summary>
        public JobsTenantTests(CmgrServerFixture server)
        {
            this.server = server;
        }

        // The menu once it takes taps again (a tile sets the main page busy until the menu shows again).
        static MainMenuPage Menu(Launcher app)
        {
            // The busy flag is read from Application.Current.MainPage, not from the menu. A menu
            // that shows while a tile's load is still running is therefore not returned yet.
            return (MainMenuPage)app.WaitForPage(p => p is MainMenuPage && !Xamarin.Forms.Application.Current.MainPage.IsBusy);
        }

        /// <summary>
        /// Takes the first entry in the participant's Fields array whose Name matches; First throws
        /// if there is none.
        /// </summary>
        static string Field(JsonElement participant, string name)
        {
            string value = participant.GetProperty("Fields").EnumerateArray().First(f => f.GetProperty("Name").GetString() == name).GetProperty("Value").GetString();
            // Each stored Value is XML, so parsing it and taking the element's Value gives the
            // plain text that the app puts in its entries.
            return System.Xml.Linq.XElement.Parse(value).Value;
        }

        // The profile page's title once the tenant's profile has loaded ("Last, First").
        string Loaded()
        {
            // Built from the server's stored names rather than fixed text, so waiting for this
            // title means the profile data has arrived, not merely that the page has opened.
            var tenant = server.Participant("T1001");
            return Field(tenant, "LastName") + ", " + Field(tenant, "FirstName");
        }

        JsonElement Message(string subject)
        {
            // Finds a message of T1001 by its subject; if two messages share a subject, the first
            // one wins.
            return server.Participant("T1001").GetProperty("Messages").EnumerateArray().First(m => m.GetProperty("Subject").GetString() == subject);
        }

        string MessageId(string subject)
        {
            // This ID is what the messages list sets as each message button's StyleId, which is
            // how the tests find the buttons.
            return Message(subject).GetProperty("ID").GetString();
        }

        bool Registered()
        {
            // True when any device in the server's Devices list carries T1001's participant Id,
            // meaning notifications are switched on for that tenant.
            return server.Data().GetProperty("Devices").EnumerateArray().Any(d => d.GetProperty("ParticipantId").GetString() == server.Participant("T1001").GetProperty("Id").GetString());
        }

        /// <summary>
        /// Polls every 20 ms and fails the test with an assertion once ten seconds have passed
        /// without the condition holding.
        /// </summary>
        static void Until(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!condition())
            {
                // The deadline is checked only after a false condition, so a condition that turns
                // true late still passes.
                Assert.True(DateTime.UtcNow < deadline, "The server never holds it.");
                System.Threading.Thread.Sleep(20);
            }
        }

        [Fact]
        public void RegisterAndForgotPasswordOpenTheConfiguredPagesInTheBrowser()
        {
            // Configuration index 0 is read as the one the app runs with, and its urls are taken
            // before the app starts.
            var configuration = server.Data().GetProperty("Configurations")[0].GetProperty("Configuration");
            Run(ConfigurationName, app =>
            {
                var page = app.WaitForPage<LoginPage>();
                // Counting the intents first separates the ones these two taps start from any
                // started earlier.
                int before = Context.StartedIntents.Count;
                Tap(app, page, "Register");
                Tap(app, page, "Forgot Password?");
                // Kept in start order, so Register's url must come first and Forgot Password's
                // second.
                var started = Context.StartedIntents.Skip(before).ToList();
                Assert.All(started, i => Assert.Equal(Intent.ActionView, i.Action));
                // Comparing whole sequences means each tap must open exactly one view intent, with
                // no extra ones.
                Assert.Equal(new[] { configuration.GetProperty("registerurl").GetString(), configuration.GetProperty("forgotpasswordurl").GetString() },
                    started.Select(i => i.Data.ToString()));
            });
        }

        [Fact]
        public void EachMainMenuTileOpensItsPage()
        {
            Run(ConfigurationName, app =>
            {
                Login(app, "T1001", "tenant1");
                // Each tile caption is paired with the page type it must open; Useful Links opens
                // OurServicesPage.
                foreach (var (caption, type) in new[] { ("Profile", typeof(ProfilePage)), ("Messages", typeof(MessagesPage)), ("Rents", typeof(RentsPage)),
                    ("Repairs", typeof(RepairsPage)), ("Documents", typeof(DocumentsPage)), ("News", typeof(NewsPage)),
                    ("Contact Us", typeof(ContactUsPage)), ("Useful Links", typeof(OurServicesPage)) })
                {
                    Tap(app, Menu(app), caption);
                    // The news page shows its first tab.
                    var page = app.WaitForPage(p => p.GetType() == type || p.Parent?.GetType() == type);
                    // Moves up to the TabbedPage when there is one, so that its Title, not the
                    // first tab's, is compared with the caption.
                    page = page as TabbedPage ?? (page.Parent as TabbedPage) ?? page;
                    // Profile is exempt because its title becomes the tenant's name once the
                    // profile loads.
                    Assert.True(page.Title == caption || page is ProfilePage, caption + " opens " + page.Title);
                    // Popping returns to the menu, so Menu(app) finds it for the next tile.
                    app.RunOnMainThread(() => page.Navigation.PopAsync());
                }
            });
        }

        [Fact]
        public void TenantEditsTheProfileAndSeesTheHousehold()
        {
            Run(ConfigurationName, app =>
            {
                Login(app, "T1001", "tenant1");
                Tap(app, Menu(app), "Profile");
                string title = Loaded();
                // The label "Sam" comes from the household data, so the page is used only once
                // that part has been shown too.
                var page = app.WaitForPage(p => p is ProfilePage && p.Title == title && Find<Label>(p, l => l.Text == "Sam") != null);
                // The expected number is read from the server before any edit.
                string number = Field(server.Participant("T1001"), "MobileNumber");
                app.RunOnMainThread(() =>
                {
                    // The mobile entry is the first Entry after the label "Mobile" in the page's
                    // view order; SkipWhile drops every view before that label.
                    var mobile = (Entry)All<View>(page).SkipWhile(v => (v as Label)?.Text != "Mobile").OfType<Entry>().First();
                    Assert.Equal(number, mobile.Text);
                    // Appending "9" gives a value that surely differs from the stored one, so the
                    // check at the end proves the submit reached the server.
                    mobile.Text = number + "9";
                });
                Tap(app, page, "Submit");
                // Waiting for the menu means the submit has finished and navigated back before the
                // server is read.
                Menu(app);
                Assert.Equal(number + "9", Field(server.Participant("T1001"), "MobileNumber"));
            });
        }

        [Fact]
        public void ARequiredProfileFieldLeftEmptyIsNamedAndNothingIsSent()
        {
            Run(ConfigurationName, app =>
            {
                Login(app, "T1001", "tenant1");
                Tap(app, Menu(app), "Profile");
                string title = Loaded();
                var page = app.WaitForPage(p => p is ProfilePage && p.Title == title);
                string first = Field(server.Participant("T1001"), "FirstName");
                // The first-name entry is found by its current text, which is the stored first
                // name, and then cleared.
                app.RunOnMainThread(() => All<Entry>(page).First(e => e.Text == first).Text = "");
                Tap(app, page, "Submit");
                var alert = app.WaitForDialog();
                Assert.Equal("Missing Fields", alert.Title);
                Assert.Contains("First name", alert.Message);
                alert.Answer("Ok");
                // The profile page is still current, so the alert did not lead anywhere else.
                Assert.Same(page, app.RunOnMainThread(() => app.CurrentPage));
                // The server still holds the old first name, so the empty value was never sent.
                Assert.Equal(first, Field(server.Participant("T1001"), "FirstName"));
            });
        }

        [Fact]
        public void LoginNeedsBothFieldsAndAWrongPasswordIsRefused()
        {
            Run(ConfigurationName, app =>
            {
                var page = app.WaitForPage<LoginPage>();
                // The button and entries are found by their x:Name in the login page.
                var login = page.FindByName<Button>("loginBtn");
                app.RunOnMainThread(() =>
                {
                    page.FindByName<Entry>("usernameText").Text = "T1001";
                    page.FindByName<Entry>("passwordText").Text = "";
                });
                // With the password empty, the login button must be disabled even though a
                // username is filled in.
                Assert.False(app.RunOnMainThread(() => login.IsEnabled));
                Login(app, "T1001", "wrong");
                var alert = app.WaitForDialog();
                Assert.Equal("Incorrect Username or Password", alert.Message);
                alert.Answer("OK");
                Assert.IsType<LoginPage>(app.RunOnMainThread(() => app.CurrentPage));
                // Not busy after the refusal, so the failed attempt released the page for another
                // try.
                Assert.False(app.RunOnMainThread(() => page.IsBusy));
            });
        }

        [Fact]
        public void StaffAddsFiltersSearchesAndViewsATenantsContactLogs()
        {
            Run(ConfigurationName, app =>
            {
                Login(app, "staff", "staff1");
                // The staff page lists tenants as buttons whose text ends in "(T1001)"; waiting
                // for that button means the list has loaded.
                var staff = app.WaitForPage(p => p is StaffPage && Find<Button>(p, b => b.Text.EndsWith("(T1001)")) != null);
                // Tapped by the button's full text, so staff then act for T1001 and the menu that
                // follows is the tenant's.
                Tap(app, staff, Find<Button>(staff, b => b.Text.EndsWith("(T1001)")).Text);
                Tap(app, Menu(app), "Profile");
                string title = Loaded();
                var profile = app.WaitForPage(p => p is ProfilePage && p.Title == title);
                // A search pressed as the page opens, before its first list has come, finds nothing yet.
                app.RunOnMainThread(async () =>
                {
                    ((IButtonController)Find<Button>(profile, b => b.Text == "Contact's Logs")).SendClicked();
                    // Yield gives the main loop one turn, so the logs page becomes current before
                    // its search bar is looked up.
                    await System.Threading.Tasks.Task.Yield();
                    // CurrentPage is by now the contact logs page, whose only search bar is taken.
                    var early = Find<SearchBar>(app.CurrentPage, b => true);
                    early.Text = "boiler";
                    ((ISearchBarController)early).OnSearchButtonPressed();
                });
                var logs = app.WaitForPage<ContactLogsPage>();
                // A random six-character suffix makes the summary unique among entries left by
                // earlier runs, so the Single check below counts only this run's entry.
                string note = "Boiler visit " + Guid.NewGuid().ToString("N").Substring(0, 6);
                foreach (var summary in new[] { note, "Rent call" })
                {
                    // Before each add, the list must have loaded: the main page is not busy and a
                    // date picker is enabled.
                    app.WaitForPage(p => p == logs && !Xamarin.Forms.Application.Current.MainPage.IsBusy && Find<DatePicker>(p, d => d.IsEnabled) != null);
                    Tap(app, logs, "  Add Contact Log Entry  ");
                    var add = app.WaitForPage<AddContactPage>();
                    // The add page must show the acting staff member's id as a label.
                    Assert.Contains("label: " + Settings.StaffId, Shows(app, add));
                    app.RunOnMainThread(() =>
                    {
                        // The first editor holds the summary and the second holds the description.
                        var editors = All<Editor>(add).ToList();
                        editors[0].Text = summary;
                        // The rent call goes without a description.
                        if (summary == note)
                            editors[1].Text = summary + " noted by staff";
                    });
                    // Tapped twice before the answer: one entry is sent.
                    var submit = Find<Button>(add, b => b.Text == "Add Contact Log");
                    // Both clicks go in one main-thread call, so the second arrives before any
                    // answer to the first.
                    app.RunOnMainThread(() =>
                    {
                        ((IButtonController)submit).SendClicked();
                        ((IButtonController)submit).SendClicked();
                    });
                }
                // The list counts as complete once both summaries are visible as labels.
                Func<Page, bool> lists = p => p == logs && Find<Label>(p, l => l.Text == note) != null && Find<Label>(p, l => l.Text == "Rent call") != null;
                app.WaitForPage(lists);
                var entries = server.Participant("T1001").GetProperty("ContactLogs").EnumerateArray().ToList();
                // Single proves that the doubled tap stored one entry, and that its author is the
                // staff id.
                Assert.Single(entries, e => e.GetProperty("summary").GetString() == note && e.GetProperty("author").GetString() == Settings.StaffId.ToString());

                // Dates after today hold no entry; back to today, all are listed again.
                var start = Find<DatePicker>(logs, d => true);
                // Moving the start date to tomorrow must hide today's entries.
                app.RunOnMainThread(() => start.Date = DateTime.Today.AddDays(1));
                app.WaitForPage(p => p == logs && Find<Label>(p, l => l.Text == note) == null);
                app.RunOnMainThread(() => start.Date = DateTime.Today);
                app.WaitForPage(lists);

                // The page has a single search bar, so the first one found is used.
                var bar = Find<SearchBar>(logs, b => true);
                app.RunOnMainThread(() =>
                {
                    bar.Text = "boiler";
                    ((ISearchBarController)bar).OnSearchButtonPressed();
                });
                // The search has applied once "Rent call", which lacks the word, is gone.
                app.WaitForPage(p => p == logs && Find<Label>(p, l => l.Text == "Rent call") == null);
                // The search cleared, all are listed again; the first row, tapped, is the one View opens.
                app.RunOnMainThread(() => bar.Text = "");
                app.WaitForPage(lists);
                // The page has a single grid, which the row selection below drives.
                var grid = Find<GridControl>(logs, g => true);
                // Selects a row by sending a single-tap gesture to its RowContainer, then opens
                // it. Containers with negative handles are not data rows and are skipped. Single
                // throws unless exactly one row matches.
                void View(Func<RowContainer, bool> row, string shown)
                {
                    app.RunOnMainThread(() => ((IGestureRecognizerDelegate)grid).GestureRecognized(Gesture.SingleTap, new TapGestureData(All<RowContainer>(grid).Single(r => r.RowHandle >= 0 && row(r)), Point.Zero)));
                    Tap(app, logs, "  View Contact Log Entry  ");
                    var view = app.WaitForPage<ContactLogPage>();
                    Assert.Contains("label: " + shown, Shows(app, view));
                    Tap(app, view, "Back to Contact Logs");
                    // The list fetched again on return has landed once it leaves no row selected (View disabled).
                    app.WaitForPage(p => lists(p) && !Find<Button>(p, b => b.Text == "  View Contact Log Entry  ").IsEnabled);
                }
                // The expected text for row 0 is read from that row's data object on the main
                // thread, so the check does not depend on how the rows are sorted.
                View(r => r.RowHandle == 0, app.RunOnMainThread(() => ((Ixvirio.Cmgr.Logging.ContactLogEntry)grid.GetRow(0).DataObject).description));
                // The boiler entry's row must open showing the description entered above.
                View(r => Find<Label>(r, l => l.Text == note) != null, note + " noted by staff");
            });
        }

        [Fact]
        public void TenantReadsAndAnswersMessagesAndSwitchesNotifications()
        {
            Run(ConfigurationName, app =>
            {
                Login(app, "T1001", "tenant1");
                Tap(app, Menu(app), "Messages");
                // The list counts as loaded once it holds exactly two buttons.
                Func<Page, bool> listed = p => p is MessagesPage && All<Button>(p).Count() == 2;
                var list = app.WaitForPage(listed);
                // Switching notifications on must register a device for T1001 on the server.
                app.RunOnMainThread(() => Find<Switch>(list, s => true).IsToggled = true);
                Until(Registered);

                // Reopening the page checks that the switch shows the saved state before it is
                // turned off.
                app.RunOnMainThread(() => list.Navigation.PopAsync());
                Tap(app, Menu(app), "Messages");
                list = app.WaitForPage(p => listed(p) && Find<Switch>(p, s => s.IsToggled) != null);
                app.RunOnMainThread(() => Find<Switch>(list, s => true).IsToggled = false);
                // Turning the switch off must remove the registration.
                Until(() => !Registered());

                // A preset answer, then a free text.
                foreach (var (subject, answer) in new[] { ("Gas safety check", "Yes"), ("Residents' survey", "Quicker repairs, please.") })
                {
                    string id = MessageId(subject);
                    // The message button is found by the StyleId that carries the message's server
                    // ID.
                    app.RunOnMainThread(() => ((IButtonController)Find<Button>(list, b => b.StyleId == id)).SendClicked());
                    var message = app.WaitForPage(p => p is MessagePage && p.Title == subject);
                    // The message page must show the body that the server holds.
                    Assert.Contains("label: " + Message(subject).GetProperty("Body").GetString(), Shows(app, message));
                    if (answer == "Yes")
                        Tap(app, message, "Yes");
                    else
                    {
                        app.RunOnMainThread(() => Find<Editor>(message, e => true).Text = answer);
                        Tap(app, message, "Send Response");
                    }
                    // After the answer, the app is back on the list, where that message's button
                    // now reads "Read".
                    list = app.WaitForPage(p => listed(p) && Find<Button>(p, b => b.StyleId == id)?.Text == "Read");
                    // The server must store exactly the chosen or typed answer.
                    Assert.Equal(answer, Message(subject).GetProperty("Response").GetString());
                }
            });
        }

        [Fact]
        public void AMessageNotificationOpensTheMessageInTheRunningApp()
        {
            Run(ConfigurationName, app =>
            {
                Login(app, "T1001", "tenant1");
                Menu(app);
                // Stopping and restarting with a "messageid" extra delivers the same intent that a
                // notification tap would.
                app.Stop();
                app.Restart(new Intent("android.intent.action.MAIN").PutExtra("messageid", MessageId("Gas safety check")));
                var message = app.WaitForPage(p => p is MessagePage && p.Title == "Gas safety check");
                // A second one's notification, its message closed unanswered, leaves the first answering.
                app.Stop();
                app.Restart(new Intent("android.intent.action.MAIN").PutExtra("messageid", MessageId("Residents' survey")));
                // Closing the second message returns to the first message page, which is still
                // open, rather than to the list.
                Tap(app, app.WaitForPage(p => p is MessagePage && p.Title == "Residents' survey"), "Back to Messages");
                app.WaitForPage(p => p == message);
                // The answer goes to the first message, and the server must store "No" for it.
                Tap(app, message, "No");
                Tap(app, Menu(app), "Messages");
                Assert.Equal("No", Message("Gas safety check").GetProperty("Response").GetString());

                // The closed message page leaves the answer to the next one: it goes back to the list.
                string id = MessageId("Residents' survey");
                // Waits until the list holds the survey's button before clicking it.
                var list = app.WaitForPage(p => p is MessagesPage && Find<Button>(p, b => b.StyleId == id) != null);
                app.RunOnMainThread(() => ((IButtonController)Find<Button>(list, b => b.StyleId == id)).SendClicked());
                message = app.WaitForPage(p => p is MessagePage && p.Title == "Residents' survey");
                app.RunOnMainThread(() => Find<Editor>(message, e => true).Text = "Fine.");
                Tap(app, message, "Send Response");
                // Sending a response returns to the list.
                app.WaitForPage(p => p == list);
                // An empty main-thread call runs any pending work first, so a later navigation
                // would show up before CurrentPage is checked.
                app.RunOnMainThread(() => { });
                Assert.Same(list, app.RunOnMainThread(() => app.CurrentPage));
            });
        }

        [Fact]
        public void LogoutAndFiveMinutesAsleepLeadBackToTheLogin()
        {
            Run(ConfigurationName, app =>
            {
                Login(app, "T1001", "tenant1");
                var menu = Menu(app);
                // The server marks the tenant as logged in after a login.
                Assert.True(server.Participant("T1001").GetProperty("LoggedIn").GetBoolean());
                void Logout(Page shown) => app.RunOnMainThread(() =>
                {
                    // The logout control is the image showing "logout.png", and its last gesture
                    // recognizer receives the tap.
                    var logout = Find<Image>(shown, i => (i.Source as FileImageSource)?.File == "logout.png");
                    ((TapGestureRecognizer)logout.GestureRecognizers.Last()).SendTapped(logout);
                });
                Logout(menu);
                app.WaitForPage<LoginPage>();
                // Logout shows the login page at once, but the server flag may change later, so it
                // is polled.
                Until(() => !server.Participant("T1001").GetProperty("LoggedIn").GetBoolean());

                // Back within five minutes the menu stays; after more, the login shows.
                Login(app, "T1001", "tenant1");
                Menu(app);
                app.Stop();
                // A restart right after stopping counts as back within five minutes, so the menu
                // stays current.
                app.Restart();
                Assert.IsType<MainMenuPage>(app.RunOnMainThread(() => app.CurrentPage));
                app.Stop();
                // The private OnSleepTime field is set through reflection to six minutes ago,
                // standing in for a longer sleep without waiting.
                var slept = typeof(App).GetField("OnSleepTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                slept.SetValue(App.Current, DateTime.Now.AddMinutes(-6));
                app.Restart();
                app.WaitForPage<LoginPage>();

                // Staff acting for the tenant log out their own id; the tenant stays logged in.
                Login(app, "staff", "staff1");
                var staff = app.WaitForPage(p => p is StaffPage && Find<Button>(p, b => b.Text.EndsWith("(T1001)")) != null);
                Tap(app, staff, Find<Button>(staff, b => b.Text.EndsWith("(T1001)")).Text);
                // Staff log out from the tenant's menu here.
                Logout(Menu(app));
                Until(() => !server.Participant("staff").GetProperty("LoggedIn").GetBoolean());
                // Only the staff participant's flag is cleared; the tenant's stays true.
                Assert.True(server.Participant("T1001").GetProperty("LoggedIn").GetBoolean());
            });
        }

    }
}
