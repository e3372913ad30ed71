using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.Content;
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
        readonly CmgrServerFixture server;

        public JobsTenantTests(CmgrServerFixture server)
        {
            this.server = server;
        }

        static IEnumerable<T> All<T>(Element element) where T : Element
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is T found)
                    yield return found;
                foreach (var inner in All<T>(child))
                    yield return inner;
            }
        }

        static void TapLabel(Launcher app, Page page, string text)
        {
            app.RunOnMainThread(() =>
            {
                var label = Find<Label>(page, l => l.Text == text);
                ((TapGestureRecognizer)label.GestureRecognizers.Last()).SendTapped(label);
            });
        }

        // The menu once it takes taps again (a tile sets the main page busy until the menu shows again).
        static MainMenuPage Menu(Launcher app)
        {
            return (MainMenuPage)app.WaitForPage(p => p is MainMenuPage && !Xamarin.Forms.Application.Current.MainPage.IsBusy);
        }

        static string Shows(Launcher app, Page page)
        {
            return app.RunOnMainThread(() => Launcher.Describe(page));
        }

        JsonElement Participant(string username)
        {
            return server.Data().GetProperty("Participants").EnumerateArray().First(p => p.GetProperty("Username").ToString() == username);
        }

        static string Field(JsonElement participant, string name)
        {
            return participant.GetProperty("Fields").EnumerateArray().First(f => f.GetProperty("Name").GetString() == name).GetProperty("Value").GetString();
        }

        [Fact]
        public void RegisterAndForgotPasswordOpenTheConfiguredPagesInTheBrowser()
        {
            var configuration = server.Data().GetProperty("Configurations")[0].GetProperty("Configuration");
            Run(ConfigurationName, app =>
            {
                var page = app.WaitForPage<LoginPage>();
                int before = Context.StartedIntents.Count;
                TapLabel(app, page, "Register");
                TapLabel(app, page, "Forgot Password?");
                var started = Context.StartedIntents.Skip(before).ToList();
                Assert.All(started, i => Assert.Equal(Intent.ActionView, i.Action));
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
                foreach (var (caption, type) in new[] { ("Profile", typeof(ProfilePage)), ("Messages", typeof(MessagesPage)), ("Rents", typeof(RentsPage)),
                    ("Repairs", typeof(RepairsPage)), ("Documents", typeof(DocumentsPage)), ("News", typeof(NewsPage)),
                    ("Contact Us", typeof(ContactUsPage)), ("Useful Links", typeof(OurServicesPage)) })
                {
                    TapLabel(app, Menu(app), caption);
                    // The news page shows its first tab.
                    var page = app.WaitForPage(p => p.GetType() == type || p.Parent?.GetType() == type);
                    page = page as TabbedPage ?? (page.Parent as TabbedPage) ?? page;
                    Assert.True(page.Title == caption || page is ProfilePage, caption + " opens " + page.Title);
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
                TapLabel(app, Menu(app), "Profile");
                var page = app.WaitForPage(p => p is ProfilePage && p.Title == "Green, Alex" && Find<Label>(p, l => l.Text == "Sam") != null);
                Assert.Contains("label: Green", Shows(app, page));
                app.RunOnMainThread(() =>
                {
                    var mobile = (Entry)All<View>(page).SkipWhile(v => (v as Label)?.Text != "Mobile").OfType<Entry>().First();
                    Assert.Equal("07700 900001", mobile.Text);
                    mobile.Text = "07700 900123";
                });
                Tap(app, page, "Submit");
                Menu(app);
                Assert.Contains("07700 900123", Field(Participant("T1001"), "MobileNumber"));
            });
        }

        [Fact]
        public void ARequiredProfileFieldLeftEmptyIsNamedAndNothingIsSent()
        {
            Run(ConfigurationName, app =>
            {
                Login(app, "T1001", "tenant1");
                TapLabel(app, Menu(app), "Profile");
                var page = app.WaitForPage(p => p is ProfilePage && p.Title == "Green, Alex");
                app.RunOnMainThread(() => All<Entry>(page).First(e => e.Text == "Alex").Text = "");
                Tap(app, page, "Submit");
                var alert = app.WaitForDialog();
                Assert.Equal("Missing Fields", alert.Title);
                Assert.Contains("First name", alert.Message);
                alert.Answer("Ok");
                Assert.Same(page, app.RunOnMainThread(() => app.CurrentPage));
                Assert.Contains("Alex", Field(Participant("T1001"), "FirstName"));
            });
        }

        [Fact]
        public void LoginNeedsBothFieldsAndAWrongPasswordIsRefused()
        {
            Run(ConfigurationName, app =>
            {
                var page = app.WaitForPage<LoginPage>();
                var login = page.FindByName<Button>("loginBtn");
                app.RunOnMainThread(() =>
                {
                    page.FindByName<Entry>("usernameText").Text = "T1001";
                    page.FindByName<Entry>("passwordText").Text = "";
                });
                Assert.False(login.IsEnabled);
                Login(app, "T1001", "wrong");
                var alert = app.WaitForDialog();
                Assert.Equal("Incorrect Username or Password", alert.Message);
                alert.Answer("OK");
                Assert.IsType<LoginPage>(app.RunOnMainThread(() => app.CurrentPage));
            });
        }
    }
}
