/*
 * Drives the Android head of the app from xUnit. Each test stores a configuration name, starts
 * MainActivity through Launcher, runs its steps against the live Xamarin.Forms pages, and always
 * stops the app afterwards. The helpers walk a page's logical tree to find controls, tap them on
 * the main thread, and render a page as text (the launcher's description plus its table rows) for
 * assertions. The other test class imports these helpers statically. The tests share the static
 * Settings and the started app, and the "App" collection keeps xUnit from running them in parallel
 * with the other class in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using SmartTenancy.Configuration;
using SmartTenancy.Droid;
using SmartTenancy.Pages;
using Xamarin.Forms;
using Xunit;

namespace SmartTenancy.Tests
{
    /// <summary>
    /// The app as its Android head starts it, against the replacement server (configurations
    /// "Springfield Homes" and "Shelbyville Homes"; tenant T1001 / tenant1, staff / staff1).
    /// </summary>
    [Collection("App")]
    public class AppStartTests
    {
        /// <summary>
        /// Name of the replacement server's first configuration; the selector test also expects a
        /// button with this text.
        /// </summary>
        internal const string ConfigurationName = "Springfield Homes";

        // Every element of the given kind on the page, depth first.
        internal static IEnumerable<T> All<T>(Element element) where T : Element
        {
            // Recurses through every logical child, so elements inside layouts and nested pages
            // are reached; a match is yielded before its own descendants.
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is T found)
                    yield return found;
                foreach (var inner in All<T>(child))
                    yield return inner;
            }
        }

        internal static T Find<T>(Element element, Func<T, bool> match) where T : Element
        {
            // Gives null when nothing matches, which the wait predicates treat as not shown yet.
            return All<T>(element).FirstOrDefault(match);
        }

        // Taps the button or the tappable label with this text.
        internal static void Tap(Launcher app, Page page, string text)
        {
            // Runs on the main thread, where Forms elements are read and driven. First throws
            // InvalidOperationException when no button or tappable label carries the text. A label
            // counts only if it has a gesture recognizer, and it is tapped through its first
            // TapGestureRecognizer.
            app.RunOnMainThread(() =>
            {
                var view = All<View>(page).First(v => v is Button b && b.Text == text || v is Label l && l.Text == text && l.GestureRecognizers.Count > 0);
                if (view is Button button)
                    ((IButtonController)button).SendClicked();
                else
                    view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
            });
        }

        // What the page shows: Describe's text, then the labels of its table rows, one row a line.
        internal static string Shows(Launcher app, Page page)
        {
            // Only ViewCells inside TableView sections become rows. Each row's labels are joined
            // by " | ", so a cell with labels A and B adds "\n  row: A | B" after the description.
            return app.RunOnMainThread(() => Launcher.Describe(page) + string.Concat(All<TableView>(page).SelectMany(t => t.Root)
                .SelectMany(section => section.OfType<ViewCell>()).Select(cell => "\n  row: " + string.Join(" | ", All<Label>(cell.View).Select(l => l.Text)))));
        }

        // Starts the app with the given stored configuration name, runs the steps, and stops the app.
        internal static void Run(string configurationName, Action<Launcher> steps)
        {
            // Written before Start, so the app starts with this stored name; an empty name leads
            // to the configuration selector, as the first test shows.
            Settings.ConfigurationName = configurationName;
            var app = Launcher.Start<MainActivity>();
            try
            {
                steps(app);
            }
            finally
            {
                // Stops the app even when a step throws, so the next test can start it afresh.
                app.Stop();
            }
        }

        internal static void Login(Launcher app, string user, string password)
        {
            // Waits for the login page, then fills and submits the form in one main-thread call;
            // it does not wait for what comes after the login.
            var page = app.WaitForPage<LoginPage>();
            app.RunOnMainThread(() =>
            {
                page.FindByName<Entry>("usernameText").Text = user;
                page.FindByName<Entry>("passwordText").Text = password;
                ((IButtonController)page.FindByName<Button>("loginBtn")).SendClicked();
            });
        }

        [Fact]
        public void WithoutAConfigurationNameTheSelectorOffersTheServersNames()
        {
            Run("", app =>
            {
                // Waits until the selector has received the server's list, seen as a button for
                // the second configuration.
                var page = app.WaitForPage(p => p is ConfigurationSelectorPage && Find<Button>(p, b => b.Text == CmgrServerFixture.SecondConfigurationName) != null);
                Assert.NotNull(Find<Button>(page, b => b.Text == ConfigurationName));
                Tap(app, page, CmgrServerFixture.SecondConfigurationName);
                app.WaitForPage<LoginPage>();
                // Tapping a name stores it as the configuration name.
                Assert.Equal(CmgrServerFixture.SecondConfigurationName, Settings.ConfigurationName);
            });
        }

        [Fact]
        public void TenantLogsInToTheMainMenuAndMustLogInAgainAfterARestart()
        {
            Run(ConfigurationName, app =>
            {
                Login(app, "T1001", "tenant1");
                app.WaitForPage<MainMenuPage>();
                Assert.False(Settings.IsStaff);
            });
            // A second start with the same configuration lands on the login page again, so the
            // tenant's login is not carried over the restart.
            Run(ConfigurationName, app => app.WaitForPage<LoginPage>());
        }

        [Fact]
        public void StaffLogsInToTheParticipantsAndActsForOne()
        {
            Run(ConfigurationName, app =>
            {
                Login(app, "staff", "staff1");
                // The staff page lists participants as buttons whose text ends in the username in
                // brackets.
                Func<Page, Button> tenant = p => Find<Button>(p, b => b.Text.EndsWith("(T1001)"));
                var page = app.WaitForPage(p => p is StaffPage && tenant(p) != null);
                // StaffId is read before acting for the tenant. Afterwards ParticipantId must be a
                // different id, and StaffExternalId must hold the staff id as text.
                Guid staff = Settings.StaffId;
                Tap(app, page, tenant(page).Text);
                app.WaitForPage<MainMenuPage>();
                Assert.NotEqual(staff, Settings.ParticipantId);
                Assert.Equal(staff.ToString(), Settings.StaffExternalId);
            });
        }
    }
}
