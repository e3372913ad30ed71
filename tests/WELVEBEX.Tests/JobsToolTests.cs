/*
 * Drives the started app through its tool and crimp jobs the way a user would, then checks both
 * the page and the local database. Each test first sets up the app. SignIn or LogIn start it on an
 * emptied database with seeded works and crimps. WriteTool and Set put files and environment
 * variables in place before the app starts. The helpers then reach the live view tree only on the
 * main thread, through Main. Until polls a condition there until the app's asynchronous work shows
 * up. Overlay, Rows, Stored and Text read back what a step produced. Dispose stops the launcher
 * and restores every environment variable a test changed, so tests sharing the AppHost collection
 * do not leak settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using DevExpress.Mobile.Core;
using DevExpress.Mobile.DataGrid;
using DevExpress.Mobile.DataGrid.Internal;
using Newtonsoft.Json;
using WELVEBEX.Controls;
using WELVEBEX.Data;
using WELVEBEX.IO.Sqlite;
using WELVEBEX.Model;
using WELVEBEX.Model.Sqlite;
using WELVEBEX.ViewModel;
using WELVEBEX.Views;
using WELVEBEX.Views.ActionPanels;
using Xamarin.Forms;
using Xunit;
using BTDevice = WELVEBEX.Model.BTDevice;

namespace WELVEBEX.Tests
{
    /// <summary>
    /// The tool and crimp jobs, worked from the started app as a user works them (taps, entries, swipes, dialogs),
    /// against the tool of BLE_TOOL_FILE (and the replacement cloud server for the jobs); each reads what the page shows
    /// and what the database holds.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class JobsToolTests : IClassFixture<CloudHost>, IDisposable
    {
        /// <summary>
        /// A fixed UTC midnight that every seeded or tool-side crimp is offset from in hours.
        /// Displayed values are converted with ToLocalTime because the grid and statistics show
        /// local dates.
        /// </summary>
        static readonly DateTime Day = new DateTime(2024, 5, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Shared across the collection. It starts, restarts and stops the app, and it runs code on
        /// the app's side through Run.
        /// </summary>
        readonly AppHost host;
        /// <summary>
        /// A fresh temporary folder per test instance. xUnit builds a new instance for each test,
        /// so the tool file and the picked photo never collide between tests.
        /// </summary>
        readonly string folder = Directory.CreateTempSubdirectory("jobs").FullName;
        /// <summary>
        /// Original values of the environment variables a test has set, keyed by name. Dispose
        /// writes them back.
        /// </summary>
        readonly Dictionary<string, string> saved = new Dictionary<string, string>();

        public JobsToolTests(AppHost host)
        {
            this.host = host;
        }

        public void Dispose()
        {
            // Stops the app before the variables are restored, so a still-running app cannot read
            // a half-restored environment.
            host.Launcher?.Stop();
            foreach (var variable in saved)
                Environment.SetEnvironmentVariable(variable.Key, variable.Value);
        }

        void Set(string variable, string value)
        {
            // Only the first original value is recorded. Setting the same variable twice in one
            // test still restores the value from before the test.
            if (!saved.ContainsKey(variable))
                saved[variable] = Environment.GetEnvironmentVariable(variable);
            Environment.SetEnvironmentVariable(variable, value);
        }

        // The tool in range: five crimps on Day (hours 0-4, SN2 failed) and two of today.
        void WriteTool(string answer = "ACK", int coinCell = 78)
        {
            // Today's crimps are placed a second or two after local midnight, converted to UTC.
            // That keeps them inside today's range whatever the time zone.
            var today = DateTime.Today.ToUniversalTime();
            // Builds one tool-side record with the field names the tool file uses, spelling
            // included. Every record shares the tool ID of the tool it is stored on.
            object Record(string sn, DateTime date, bool good = true) => new { SN = sn, CrimpType = 1, Size = "4/0", SizeUnit = "AWG", ToolID = "CT 4711", AF_IN = 0.52m, Preasure = 10.5, DateUTC = date, IsGood = good };
            // Gives SN0 to SN4 at Day plus 0 to 4 hours, with only SN2 marked not good (i != 2),
            // then T1 and T2 today. T2 is therefore the newest record and the one "Last crimp"
            // returns.
            var crimps = Enumerable.Range(0, 5).Select(i => Record("SN" + i, Day.AddHours(i), i != 2)).Append(Record("T1", today.AddSeconds(1))).Append(Record("T2", today.AddSeconds(2)));
            // Answer is what the tool replies. The default ACK makes a responding tool, while
            // LowCoinCellWarns and the silent-tool test vary CoinCell and Answer. Clock is the
            // time the settings page must show before it is set.
            var tool = new { Name = "CT 4711", Id = new Guid("00000000-0000-0000-0000-00a0b0c0d0e0"), CoinCell = coinCell, Clock = new DateTime(2024, 5, 2, 8, 0, 0, DateTimeKind.Utc), Answer = answer, Crimps = crimps };
            string path = Path.Combine(folder, "tool.json");
            File.WriteAllText(path, JsonConvert.SerializeObject(tool));
            // The variable is set before the app starts, so the started app sees this tool in
            // range.
            Set("BLE_TOOL_FILE", path);
        }

        /// <summary>
        /// Builds a local crimp the given number of hours after Day. The defaults are the usual
        /// creator, tool "CT 1" and a good result, so tests only name what differs.
        /// </summary>
        static Crimp C(string sn, int hour, string location, string by = "ann", string tool = "CT 1", bool good = true)
        {
            return new Crimp { SN = sn, TypeID = 1, Size = "4/0", SizeUnit = "AWG", ToolID = tool, AF = 0.5, PreasurePSI = 10, Timestamp = Day.AddHours(hour), IsGood = good, Location = location, CreatedBy = by };
        }

        static async Task Add(LocalDB db, Work work, params Crimp[] crimps)
        {
            foreach (var crimp in crimps)
            {
                // The crimp takes the work's ID, which CreateWork must already have assigned. Add
                // is therefore only called after the work is created.
                crimp.WorkID = work.ID;
                await db.SaveCrimp(crimp);
            }
        }

        // Signs in with the role on a work of its own in an emptied database (the test tool enabled), seeds it and
        // shows the main page once its grid has loaded.
        MainPage SignIn(Role role, Func<LocalDB, Work, Task> seed = null)
        {
            // The app starts signed in with the role and hands back the work it signed in on.
            var work = host.StartSignedIn(role);
            // Waits for this first start to finish loading its grid before the database is cleared
            // under it.
            Loaded();
            host.Run(async () =>
            {
                var db = AppHost.App.LocalDatabase;
                // Everything from earlier tests is removed, so crimp IDs start again from 1.
                // Stored and the picture lookup for crimp 1 rely on that.
                db.ClearAll();
                await db.CreateWork(work);
                // A missing seed becomes a completed task, so the await works with or without one.
                await (seed?.Invoke(db, work) ?? Task.CompletedTask);
                Properties.TestDeviceEnabled = true;
                // Points the session at this work and saves it. The restart below then opens the
                // main page on this work with the seeded crimps.
                AppHost.App.Session.InstallerWorkID = work.ID;
                await AppHost.App.SaveUserSession();
                return 0;
            });
            // Restarts the app so the main page is built from the saved session and the seeded
            // database, not from what the first start showed.
            host.Start().WaitForPage<MainPage>();
            return Loaded();
        }

        // Signs in through the login page against the replacement cloud server, with an emptied database.
        MainPage LogIn(string user, string code)
        {
            // Used only for its emptied database and saved properties; the signed-in work is
            // discarded when the session is removed below.
            SignIn(Role.Installer);
            host.Run(async () =>
            {
                // With the stored session gone and the properties saved, the next start has no
                // user and opens the login page.
                Properties.RemoveUserSession();
                await Xamarin.Forms.Application.Current.SavePropertiesAsync();
                return 0;
            });
            var login = host.Start().WaitForPage<LoginActionPanel>();
            Main(() =>
            {
                // Shown yields entries in tree order, so the first is the user and the second the
                // code.
                var entries = Shown<Entry>(login).ToList();
                (entries[0].Text, entries[1].Text) = (user, code);
                Click(login, "Next");
            });
            // The login goes through the replacement cloud server, and the main page follows only
            // when it accepts the user and code.
            host.Launcher.WaitForPage<MainPage>();
            return Loaded();
        }

        // The grid's columns come last when the main page loads.
        MainPage Loaded()
        {
            var main = (MainPage)Main(() => host.Launcher.CurrentPage);
            // The "Date" header label appears only once the grid has built its columns, so waiting
            // for it means the rows can be read.
            Until(() => All<Label>(main).Any(l => l.Text == "Date"), "the grid loads");
            return main;
        }

        // Runs a step on the app's main thread (at once when already there).
        T Main<T>(Func<T> step) => Looper.MyLooper() == Looper.MainLooper ? step() : host.Launcher.RunOnMainThread(step);
        void Main(Action step) => Main(() => { step(); return 0; });

        void Until(Func<bool> done, string what)
        {
            // Evaluates the condition on the main thread every 20 ms for up to ten seconds. On
            // timeout, the exception message includes a description of the current page to help
            // locate the step that stalled.
            for (var until = DateTime.UtcNow.AddSeconds(10); !Main(done); Thread.Sleep(20))
                if (DateTime.UtcNow > until)
                    throw new TimeoutException(what + "; the page shows " + Launcher.Describe(Main(() => host.Launcher.CurrentPage)));
        }

        /// <summary>
        /// Every descendant, visible or not. Used where hidden views or non-visual parts such as
        /// grid rows must be found.
        /// </summary>
        static IEnumerable<T> All<T>(Element root) => AppHost.Descendants(root).OfType<T>();

        // The views a user sees: visible, in visible containers.
        static IEnumerable<T> Shown<T>(Element root) where T : VisualElement
        {
            // An invisible child is skipped with its whole subtree, so a visible view inside a
            // hidden container is never yielded. The depth-first order is what entries[0],
            // dates[0] and ElementAt(2) depend on.
            foreach (var child in ((IElementController)root).LogicalChildren.OfType<VisualElement>().Where(v => v.IsVisible))
            {
                if (child is T view)
                    yield return view;
                foreach (var inner in Shown<T>(child))
                    yield return inner;
            }
        }

        /// <summary>
        /// First throws when no shown button has the text, so clicking a hidden button fails the
        /// test rather than doing nothing.
        /// </summary>
        static void Click(Element root, string text) => Shown<Button>(root).First(b => b.Text == text).SendClicked();

        /// <summary>
        /// Assumes the view's first gesture recognizer is a tap recognizer; the cast throws
        /// otherwise.
        /// </summary>
        static void Tap(View view) => ((TapGestureRecognizer)view.GestureRecognizers[0]).SendTapped(view);

        static void Toolbar(Page page, string text) => ((IMenuItemController)page.ToolbarItems.Single(t => t.Text == text)).Activate();

        static string Text(Element root) => string.Join(" | ", Shown<Label>(root).Select(l => l.Text));

        // The grid's data rows, each as its cells show it.
        static List<string> Rows(Element page)
        {
            // Non-negative handles are data rows; the header and group rows have negative handles.
            // A cell that is neither a label nor an image, or an empty label, joins as an empty
            // string. An empty last cell therefore leaves a trailing space, as in " Pole 2 ".
            return All<RowContainer>(page).Where(r => r.RowHandle >= 0)
                .Select(r => string.Join(" ", r.Children.Select(c => (c as Label)?.Text ?? (c as Image)?.Source?.ToString()))).ToList();
        }

        // Taps the grid row as the grid's gesture service reports a tap.
        void TapRow(MainPage main, int handle)
        {
            // Goes through the grid's own gesture delegate, so the grid decides what a tap means.
            // It opens the details popup normally and toggles the tick in edit mode.
            Main(() =>
            {
                var grid = All<GridControl>(main).Single();
                var row = All<RowContainer>(grid).Single(r => r.RowHandle == handle);
                ((IGestureRecognizerDelegate)grid).GestureRecognized(Gesture.SingleTap, new TapGestureData(row, Point.Zero));
            });
        }

        CrimpDetailsView OpenDetails(MainPage main, int handle)
        {
            TapRow(main, handle);
            // The popup is shown asynchronously after the tap, so the test waits for its
            // visibility before reading the details view.
            Until(() => main.FindByName<View>("crimpDetailsPopupView").IsVisible, "the details show");
            return main.FindByName<CrimpDetailsView>("crimpDetailsView");
        }

        void CloseDetails(MainPage main, CrimpDetailsView details)
        {
            Main(() => Click(details, "Close"));
            // Close may be refused, as with an invalid torque, so callers that expect it to close
            // wait here for the popup to hide.
            Until(() => !main.FindByName<View>("crimpDetailsPopupView").IsVisible, "the details close");
        }

        Xamarin.Forms.Platform.Android.Dialog Answer(string button, string title)
        {
            // Waits for the next dialog and checks its title before pressing the button. The
            // dialog is returned so its message can be checked.
            var dialog = host.Launcher.WaitForDialog();
            Assert.Equal(title, dialog.Title);
            dialog.Answer(button);
            return dialog;
        }

        ToolSelectionActionPanel OpenTools(MainPage main)
        {
            // The "Tool" toolbar item opens the tool list as a separate page.
            Main(() => Toolbar(main, "Tool"));
            return host.Launcher.WaitForPage<ToolSelectionActionPanel>();
        }

        /// <summary>
        /// Each tool item is bound to a BTDevice, and its name is what the list shows.
        /// </summary>
        static IEnumerable<string> Tools(ToolSelectionActionPanel panel) => All<ToolItem>(panel).Select(t => ((BTDevice)t.BindingContext).Name);

        // Taps the tool in the list, then Next once it has faded in; the list closes.
        void Connect(ToolSelectionActionPanel panel, string tool)
        {
            // Tools appear as the scan finds them, so the test waits for the wanted name first.
            Until(() => Tools(panel).Contains(tool), tool + " listed");
            Main(() => Tap(All<ToolItem>(panel).Single(t => ((BTDevice)t.BindingContext).Name == tool)));
            // Next fades in after a tool is chosen. Clicking before its opacity reaches 1 would
            // act on a button that is not yet enabled.
            Until(() => Shown<Button>(panel).Single(b => b.Text == "Next").Opacity == 1, "Next enabled");
            Main(() => Click(panel, "Next"));
            // Next closes the list. Any page other than the panel means the connection step has
            // moved on.
            host.Launcher.WaitForPage(page => page != panel);
        }

        // Runs a tap on the main page and collects the overlay texts it shows until the overlay closes.
        List<string> Overlay(MainPage main, Action tap)
        {
            var vm = Main(() => (MainPageViewModel)main.BindingContext);
            var texts = new List<string>();
            bool done = false;
            PropertyChangedEventHandler seen = (sender, e) =>
            {
                // Only the two overlay message properties are collected. Empty values and repeats
                // are dropped, so each distinct text appears once in first-seen order.
                var text = e.PropertyName == "Message" ? vm.Message : e.PropertyName == "Message2" ? vm.Message2 : null;
                if (!string.IsNullOrEmpty(text) && !texts.Contains(text))
                    texts.Add(text);
                // Requires more than one text so that an IsBusy drop before the transfer has
                // posted its messages does not end the wait.
                done = e.PropertyName == "IsBusy" && !vm.IsBusy && texts.Count > 1;
            };
            // The handler is attached before the tap so the first message is not missed, and it is
            // detached afterwards so later tests on the same view model do not feed this list.
            Main(() => vm.PropertyChanged += seen);
            Main(tap);
            Until(() => done, "the overlay closes");
            Main(() => vm.PropertyChanged -= seen);
            return texts;
        }

        void DataMenu(MainPage main, string button, Action<View> fill = null)
        {
            Main(() =>
            {
                var menu = main.FindByName<View>("expandableMenu");
                // The menu toggles on "Data". It is opened only when hidden, because clicking Data
                // while open would close it.
                if (!menu.IsVisible)
                    Click(main, "Data");
                Click(menu, button);
                // Jobs with inputs (count or date range) set them through fill and then press
                // Transfer. Jobs without inputs start on their own button.
                if (fill != null)
                {
                    fill(menu);
                    Click(menu, "Transfer");
                }
            });
        }

        List<Crimp> Stored(Func<Crimp, bool> which = null)
        {
            var crimps = new List<Crimp>();
            // Walks IDs from 1 upward and stops at the first missing one, so it relies on IDs
            // counting up without gaps. Deleted crimps are kept and archived, which keeps the walk
            // going past them.
            for (int id = 1; ; id++)
            {
                var crimp = host.Run(() => AppHost.App.LocalDatabase.GetCrimp(id));
                if (crimp == null)
                    return crimps.Where(which ?? (c => !c.IsArchived)).ToList();
                crimps.Add(crimp);
            }
        }

        /// <summary>
        /// Runs the four transfer jobs against the tool file. Afterwards the database must hold
        /// each tool crimp once, with repeats kept archived.
        /// </summary>
        [Fact]
        public void ToolIsChosenAndConnectedThenTheLastCrimpTheLastNTodaysAndADateRangeAreTransferred()
        {
            WriteTool();
            var main = LogIn("installer", "1111");
            // A fresh login has no site or job chosen yet.
            Assert.Contains("No site or job selected", Main(() => Text(main)));

            // With no job and no tool the transfer first opens the tool list (the test tool and the one in range),
            // then the job list.
            DataMenu(main, "Last crimp");
            var panel = host.Launcher.WaitForPage<ToolSelectionActionPanel>();
            Until(() => Tools(panel).Count() == 2, "two tools listed");
            // The test tool is listed first, then the tool from the file.
            Assert.Equal(new[] { "Test tool", "CT 4711" }, Main(() => Tools(panel)));
            Connect(panel, "CT 4711");
            var jobs = host.Launcher.WaitForPage<JobSelectionActionPanel>();
            // The replacement cloud server provides three jobs for this user. The first is North
            // Substation, Feeder 12, with job ID J1, as the later asserts check.
            Until(() => All<JobItem>(jobs).Count() == 3, "the jobs");
            Main(() => Tap(All<JobItem>(jobs).First()));
            Until(() => Shown<Button>(jobs).Single(b => b.Text == "Next").Opacity == 1, "Next enabled");
            Main(() => Click(jobs, "Next"));
            host.Launcher.WaitForPage<MainPage>();
            Until(() => Text(main).Contains("Site: North Substation Job: Feeder 12"), "the job chosen");
            Until(() => main.ToolbarItems.Single(t => t.Text == "Tool").IconImageSource.ToString() == "File: bluetooth_active.png", "the BT icon shows connected");
            Assert.Equal("CT 4711", AppHost.App.BlueTooth.ConnectedDevice.DeviceName);
            // The work created for the chosen job. Every transferred crimp must belong to it.
            int work = AppHost.App.Session.InstallerWorkID.Value;

            var texts = Overlay(main, () => DataMenu(main, "Last crimp"));
            // One record is read ("1 of 1"), and the newest, T2, is stored and shown in the
            // details popup.
            Assert.Equal(new[] { "Transferring crimps...", "1 of 1", "Processing new crimps...", "Please wait", "One crimp retrieved" }, texts);
            var details = Main(() => main.FindByName<CrimpDetailsView>("crimpDetailsView"));
            Assert.Contains("| T2 |", Main(() => Text(details)));
            CloseDetails(main, details);

            texts = Overlay(main, () => DataMenu(main, "Last crimps", menu =>
            {
                // The slider at 2 shows "3" in the count entry, and three records are read. T2 is
                // already stored, so only T1 and SN4 are added.
                Shown<Slider>(menu).Single().Value = 2;
                Assert.Equal("3", Shown<Entry>(menu).Single().Text);
            }));
            Assert.Equal(new[] { "1 of 3", "2 of 3", "3 of 3", "2 crimps added" }, texts.Intersect(new[] { "1 of 3", "2 of 3", "3 of 3", "2 crimps added" }));
            texts = Overlay(main, () => DataMenu(main, "Today's crimps"));
            // Both of today's records are already stored, so nothing is added and the two repeats
            // are archived.
            Assert.Equal(new[] { "1 so far", "2 so far", "No new crimps were added" }, texts.Intersect(new[] { "1 so far", "2 so far", "No new crimps were added" }));
            texts = Overlay(main, () => DataMenu(main, "Crimps by date", menu =>
            {
                // Hours 1 to 3 after Day, in local time as the pickers show them. This selects
                // SN1, SN2 and SN3, so three are added.
                DateTime from = Day.AddHours(1).ToLocalTime(), to = Day.AddHours(3).ToLocalTime();
                var dates = Shown<DatePicker>(menu).ToList();
                var times = Shown<TimePicker>(menu).ToList();
                (dates[0].Date, times[0].Time, dates[1].Date, times[1].Time) = (from.Date, from.TimeOfDay, to.Date, to.TimeOfDay);
            }));
            Assert.Contains("Reading the dates stored on the tool...", texts);
            Assert.Equal("3 crimps added", texts.Last());

            // T2, T1 and SN4, plus SN1, SN2 and SN3, give six rows.
            Assert.Equal(6, Main(() => Rows(main)).Count);
            // SN2, the failed crimp, is dated Day plus 2 hours and must still be listed.
            Assert.Contains(Main(() => Rows(main)), r => r.StartsWith("4/0 " + Day.AddHours(2).ToLocalTime().ToString("d")));
            var stored = Stored();
            // IDs follow insertion order: T2 first, then SN4 and T1 from the count job, then the
            // date range.
            Assert.Equal(new[] { "T2", "SN4", "T1", "SN1", "SN2", "SN3" }, stored.Select(c => c.SN));
            Assert.All(stored, c => Assert.Equal((work, "CT 4711", "installer"), (c.WorkID, c.ToolID, c.CreatedBy)));
            Assert.Equal("J1", host.Run(() => AppHost.App.LocalDatabase.GetWork(work)).JobID);
            Assert.False(stored.Single(c => c.SN == "SN2").IsGood);
            // The archived repeats: T2 from the count job, then T1 and T2 from today's job.
            Assert.Equal(new[] { "T2", "T1", "T2" }, Stored(c => c.IsArchived).Select(c => c.SN));
        }

        [Fact]
        public void EachRoleSeesItsGridColumnsAndRows()
        {
            // Adds an installer work and an inspector work with one crimp each. The inspector's
            // crimp is approved, so each role's grid shows a different single row.
            Func<LocalDB, Work, Task> seed = async (db, own) =>
            {
                var installer = new Work { JobID = "J2", JobName = "Feeder", SiteID = "S2", SiteName = "South yard", Role = Role.Installer };
                var inspector = new Work { JobID = "J3", JobName = "Feeder", SiteID = "S3", SiteName = "East yard", Role = Role.Inspector };
                await db.CreateWork(installer);
                await db.CreateWork(inspector);
                await Add(db, installer, C("I1", 1, "Pole 1"));
                var approved = C("P1", 2, "Pole 2");
                approved.IsApproved = true;
                await Add(db, inspector, approved);
            };
            var date1 = Day.AddHours(1).ToLocalTime();
            var date2 = Day.AddHours(2).ToLocalTime();
            var expected = new Dictionary<Role, (string, string, string, string)>
            {
                // The installer sees its own South yard crimp, no inspection column, and all three
                // toolbar items. The row is size, date and time, location, and an empty torque
                // cell.
                [Role.Installer] = ("Size Date Location Torque", "Site: South yard - Feeder", $"4/0 {date1:d}\r\n{date1:t} Pole 1 ", "Stats,Settings,Tool"),
                [Role.Inspector] = ("Size Date Location Torque Inspection", "Site: East yard - Feeder", $"4/0 {date2:d}\r\n{date2:t} Pole 2  File: approveIconTableFull_32.png", "Settings,Tool"),
                [Role.Supervisor] = ("Size Date Location Torque Inspection", "Site: South yard - Feeder", $"4/0 {date1:d}\r\n{date1:t} Pole 1  ", "Stats,Settings,Tool")
            };
            // Each role signs in afresh, which clears and reseeds the database.
            foreach (var role in expected)
            {
                var main = SignIn(role.Key, seed);
                var shown = Main(() =>
                {
                    var grid = All<GridControl>(main).Single();
                    var header = All<RowContainer>(grid).First();
                    // The group row is the only negative-handle row other than the header. Its
                    // first label names the grouping site and job.
                    var group = All<RowContainer>(grid).Single(r => r.RowHandle < 0 && r != header);
                    return (string.Join(" ", header.Children.OfType<Label>().Select(l => l.Text)), ((Label)group.Children[0]).Text,
                        Rows(main).Single(), string.Join(",", main.ToolbarItems.Select(t => t.Text)));
                });
                Assert.Equal(role.Value, shown);
            }
        }

        [Fact]
        public void EditedCrimpIsSavedAndShownAfterARestart()
        {
            // The edit and the approval are checked against the database and again after a
            // restart.
            var main = SignIn(Role.Installer, (db, work) => Add(db, work, C("E1", 1, "Pole 1")));
            var details = OpenDetails(main, 0);
            // A crimp shown first hides the torque error of the one before (a fade).
            Until(() => !details.FindByName<Label>("entryCrimpTorqueValidator").AnimationIsRunning("FadeTo"), "the error hides");
            Main(() =>
            {
                details.FindByName<Entry>("entryCrimpLocation").Text = "Pole 9";
                // A torque that does not parse makes Close show "Invalid number" and keep the
                // popup open.
                details.FindByName<Entry>("entryCrimpTorque").Text = "1x";
                Click(details, "Close");
            });
            Until(() => Shown<Label>(details).Any(l => l.Text == "Invalid number"), "the torque error");
            Assert.True(Main(() => main.FindByName<View>("crimpDetailsPopupView").IsVisible));
            Main(() =>
            {
                details.FindByName<Entry>("entryCrimpTorque").Text = "12.5";
                // Notes are entered only after the add-notes label is tapped, which shows the
                // notes editor.
                Tap(details.FindByName<Label>("addNotes"));
                details.FindByName<Editor>("editorNotes").Text = "bent";
            });
            CloseDetails(main, details);
            // The grid refreshes asynchronously after close; the row ends with the new location
            // and torque.
            Until(() => Rows(main).Single().EndsWith(" Pole 9 12.5"), "the grid shows the edit");
            var crimp = Stored().Single();
            Assert.Equal(("Pole 9", 12.5, "bent"), (crimp.Location, crimp.Torque, crimp.Notes));

            // A restart reads everything back from the database, which shows the edit was stored,
            // not just held in memory.
            host.Start().WaitForPage<MainPage>();
            main = Loaded();
            Assert.EndsWith(" Pole 9 12.5", Main(() => Rows(main)).Single());
            details = OpenDetails(main, 0);
            Assert.Equal(("Pole 9", "12.5", "bent"), Main(() => (details.FindByName<Entry>("entryCrimpLocation").Text, details.FindByName<Entry>("entryCrimpTorque").Text,
                Shown<Editor>(details).Single().Text)));

            // The inspector comments and approves; the grid's inspection column shows it.
            main = SignIn(Role.Inspector, (db, work) => Add(db, work, C("E2", 1, "Pole 2")));
            // Before approval the inspection cell has no approve icon.
            Assert.DoesNotContain("approve", Main(() => Rows(main)).Single());
            details = OpenDetails(main, 0);
            Main(() =>
            {
                Tap(details.FindByName<Label>("addComments"));
                details.FindByName<Editor>("editorComment").Text = "fine";
                // Approve is clicked while the popup is still open; closing it then stores both
                // the comment and the approval.
                Click(details, "Approve");
            });
            CloseDetails(main, details);
            crimp = Stored().Single();
            Assert.Equal(("fine", true), (crimp.Comment, crimp.IsApproved));
            host.Start().WaitForPage<MainPage>();
            main = Loaded();
            Assert.EndsWith("File: approveIconTableFull_32.png", Main(() => Rows(main)).Single());
            details = OpenDetails(main, 0);
            Assert.Equal("fine", Main(() => Shown<Editor>(details).Single().Text));
        }

        [Fact]
        public void NextAndPreviousWrapAroundAndSaveTheChangedCrimps()
        {
            // Three crimps so that moving both ways past the ends shows the wrap-around.
            var main = SignIn(Role.Installer, (db, work) => Add(db, work, C("N1", 1, "Pole 1"), C("N2", 2, "Pole 2"), C("N3", 3, "Pole 3")));
            var details = OpenDetails(main, 0);
            // The SN label is the one shown label whose text is two characters starting with N,
            // and it is prefixed with the "n of 3" counter.
            string Showing() => Main(() => details.ViewModel.LblCrimpCount + " " + Shown<Label>(details).Single(l => l.Text?.Length == 2 && l.Text[0] == 'N').Text);
            Assert.Equal("1 of 3 N1", Showing());
            Main(() => details.FindByName<Entry>("entryCrimpLocation").Text = "Pole 7");
            var seen = new List<string>();
            // Three left swipes go 1 to 2 to 3 and wrap to 1, then two right swipes wrap back to 3
            // and then 2.
            foreach (var direction in new[] { SwipeDirection.Left, SwipeDirection.Left, SwipeDirection.Left, SwipeDirection.Right, SwipeDirection.Right })
            {
                var before = Showing();
                Main(() =>
                {
                    var swipe = details.FindByName<View>("CrimpDetailsLayoutSwipe");
                    swipe.GestureRecognizers.OfType<SwipeGestureRecognizer>().Single(g => g.Direction == direction).SendSwiped(swipe, direction);
                });
                Until(() => Showing() != before, "the next crimp shows");
                seen.Add(Showing());
            }
            Assert.Equal(new[] { "2 of 3 N2", "3 of 3 N3", "1 of 3 N1", "3 of 3 N3", "2 of 3 N2" }, seen);
            // The location typed on N1 is already stored once the popup has moved away from it,
            // before any close.
            Assert.Equal("Pole 7", Stored().Single(c => c.SN == "N1").Location);

            // A second crimp changed before closing: both are saved and the toast counts them.
            Main(() => details.FindByName<Entry>("entryCrimpLocation").Text = "Pole 8");
            CloseDetails(main, details);
            Until(() => Text(main).Contains("2 crimps changed"), "the toast");
            // N2 was changed last and saved on close, N1 earlier, and N3 is untouched.
            Assert.Equal(new[] { "Pole 7", "Pole 8", "Pole 3" }, Stored().Select(c => c.Location));
        }

        [Fact]
        public void PhotosAreAddedBrowsedAndDeleted()
        {
            string picked = Path.Combine(folder, "picked.png");
            // The picked photo source file the app is pointed at through PICK_PHOTO_FILE below.
            File.WriteAllBytes(picked, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
            Set("PICK_PHOTO_FILE", picked);
            var main = SignIn(Role.Installer, (db, work) => Add(db, work, C("F1", 1, "Pole 1")));
            var details = OpenDetails(main, 0);
            var gallery = Main(() => details.FindByName<Grid>("PreviewGalleryGrid"));
            Main(() => Tap(details.FindByName<View>("AddPicture")));
            // Each tap on the add-picture view adds one thumbnail. The waits confirm the first has
            // arrived before the second tap.
            Until(() => gallery.Children.Count == 1, "one thumbnail");
            Main(() => Tap(details.FindByName<View>("AddPicture")));
            Until(() => gallery.Children.Count == 2, "two thumbnails");
            CloseDetails(main, details);
            // Crimp 1 is F1, since the database was emptied before seeding.
            var pictures = host.Run(() => AppHost.App.LocalDatabase.GetPicturesByCrimpID(1));
            Assert.Equal(2, pictures.Count);
            // Each stored picture has its own file with the picked bytes, and the picked file
            // stays in place.
            Assert.All(pictures, p => Assert.Equal(File.ReadAllBytes(picked), File.ReadAllBytes(p.FilePath)));
            Assert.True(File.Exists(picked));

            // Opened again, the crimp shows its two photos; browse to the second and delete it.
            details = OpenDetails(main, 0);
            Until(() => gallery.Children.Count == 2, "two thumbnails");
            var image = Main(() => details.FindByName<View>("ImageLayout"));
            string Picture() => Main(() => details.FindByName<MobImageWithData>("SelectedImage").FilePath);
            Main(() => Tap((View)gallery.Children[0]));
            Until(() => image.IsVisible, "the photo shows");
            Assert.Equal(pictures[0].FilePath, Picture());
            // The size label must match the written file.
            Assert.Contains("Size: 0.07KB", Main(() => Text(image)));
            Main(() => Click(image, ">"));
            // The ">" button moves to the next photo in the gallery.
            Until(() => Picture() == pictures[1].FilePath, "the next photo");
            Main(() => Click(image, "Delete"));
            // Delete asks first. Yes removes the thumbnail and shows the remaining photo.
            Answer("Yes", "Delete picture");
            Until(() => gallery.Children.Count == 1, "one thumbnail");
            Assert.Equal(pictures[0].FilePath, Picture());
            Main(() => Click(image, "Close"));
            CloseDetails(main, details);
            // The deleted photo's file is removed, but its database row stays, marked archived.
            Assert.False(File.Exists(pictures[1].FilePath));
            var after = host.Run(() => AppHost.App.LocalDatabase.GetPicturesByCrimpID(1));
            Assert.Equal(new[] { false, true }, after.OrderBy(p => p.ID).Select(p => p.IsArchived));
            // Only the kept photo waits for an upload.
            Assert.Equal(new[] { pictures[0].FilePath }, host.Run(() => AppHost.App.LocalDatabase.GetPictures()).Select(p => p.FilePath));
        }

        [Fact]
        public void TickedCrimpsAreDeleted()
        {
            // Three crimps, of which the first and third are ticked and deleted, leaving M2.
            var main = SignIn(Role.Installer, (db, work) => Add(db, work, C("M1", 1, "Pole 1"), C("M2", 2, "Pole 2"), C("M3", 3, "Pole 3")));
            var panel = Main(() => All<EditCrimpPanel>(main).Single());
            void Press(string icon) => Main(() => Shown<Button>(panel).Single(b => b.ImageSource.ToString() == "File: " + icon).SendClicked());
            // One character per grid row, x for ticked and - for not, in row order.
            string Ticks() => Main(() => string.Concat(All<GridControl>(main).Single() is var grid ? Enumerable.Range(0, grid.RowCount).Select(i => ((CrimpViewModel)grid.GetRow(i).DataObject).IsChecked ? "x" : "-") : null));
            Press("edit.png");
            // Edit mode shows three fully opaque buttons on the panel.
            Until(() => Shown<Button>(panel).Count(b => b.Opacity == 1) == 3, "edit mode");
            // The select button ticks all rows when none are ticked, and untick all when all are
            // ticked.
            Press("select.png");
            Assert.Equal("xxx", Ticks());
            Press("select.png");
            Assert.Equal("---", Ticks());
            TapRow(main, 0);
            TapRow(main, 2);
            Assert.Equal("x-x", Ticks());
            // In edit mode a row tap only ticks; it does not open the details.
            Assert.False(Main(() => main.FindByName<View>("crimpDetailsPopupView").IsVisible));
            Press("delete.png");
            Answer("Yes", "Delete crimps");
            // After deletion edit mode ends, which leaves one button on the panel.
            Until(() => Rows(main).Count == 1 && Shown<Button>(panel).Count() == 1, "one row left, edit mode ends");
            Assert.EndsWith(" Pole 2 ", Main(() => Rows(main)).Single());
            // M1 and M3 are archived, not removed, so Stored still walks past them to M2.
            Assert.Equal(new[] { "M2" }, Stored().Select(c => c.SN));
        }

        [Fact]
        public void FilterNarrowsTheGridAndItsStatisticsAndClearRestoresIt()
        {
            var main = SignIn(Role.Installer, (db, work) => Add(db, work, C("L1", 1, "Pole 1"), C("L2", 2, "Tower 2"), C("L3", 3, "Pole 3")));
            var vm = Main(() => (MainPageViewModel)main.BindingContext);
            var menu = Main(() => main.FindByName<View>("filterMenu"));
            // Opens the filter menu, applies the text, and waits until the menu has closed, the
            // view model is idle and the grid has the expected number of rows.
            void Filter(string text, int rows)
            {
                Main(() => Click(main, "Filter"));
                Until(() => menu.IsVisible, "the filter menu");
                Main(() =>
                {
                    menu.FindByName<Entry>("EntryFilter").Text = text;
                    Click(menu, "Filter");
                });
                Until(() => !vm.IsBusy && !menu.IsVisible && Rows(main).Count == rows, "filtered");
            }
            // The filter ignores case: "POLE" matches Pole 1 and Pole 3 but not Tower 2.
            Filter("POLE", 2);
            Assert.All(Main(() => Rows(main)), r => Assert.Contains(" Pole ", r));
            var clear = Main(() => main.FindByName<View>("BtnClearFilter"));
            // A set filter is kept on the view model, and the clear button is shown.
            Assert.Equal(("POLE", true), Main(() => (vm.FilterValue, Shown<View>(main).Contains(clear))));

            // The statistics of the narrowed grid count its crimps against all of them.
            Main(() => Toolbar(main, "Stats"));
            var stats = host.Launcher.WaitForPage<StatsPage>();
            // Statistics count the two filtered crimps against all three.
            Assert.Contains("2 of 3 crimps", Main(() => Text(stats)));
            Main(() => stats.Navigation.PopAsync());
            host.Launcher.WaitForPage<MainPage>();

            Main(() => Tap(clear));
            // Clearing reloads the grid, so the test waits for all three rows and the Date header
            // again.
            Until(() => !vm.IsBusy && Rows(main).Count == 3 && All<Label>(main).Any(l => l.Text == "Date"), "cleared");
            // Clearing empties the filter entry and hides the clear button.
            Assert.Equal(("", false), Main(() => (menu.FindByName<Entry>("EntryFilter").Text, Shown<View>(main).Contains(clear))));

            // A crimp transferred while a filter is set shows in the narrowed grid when it matches (the work's site).
            Filter("north", 3);
            host.Run(async () =>
            {
                // Connects the app's test device directly, so the transfer needs no tool list.
                await AppHost.App.BlueTooth.ConnectDevice(AppHost.App.BlueTooth.TestDevice);
                return 0;
            });
            Overlay(main, () => DataMenu(main, "Last crimp"));
            // The new crimp belongs to the same work and so also matches the filter, giving four
            // rows.
            Until(() => Rows(main).Count == 4, "the transferred crimp listed");
        }

        [Fact]
        public void StatisticsInEachMode()
        {
            // Two crimps on the signed-in work at hours 1 and 2, one of them failed and by another
            // creator, and a third on another site 30 hours after Day, which is a later day.
            var main = SignIn(Role.Installer, async (db, work) =>
            {
                var south = new Work { JobID = "J2", JobName = "Feeder", SiteID = "S2", SiteName = "South yard", Role = Role.Installer };
                await db.CreateWork(south);
                await Add(db, work, C("S1", 1, "Pole 1"), C("S2", 2, "Pole 2", "bob", good: false));
                await Add(db, south, C("S3", 30, "Pole 3", tool: "CT 2"));
            });
            Main(() => Toolbar(main, "Stats"));
            var stats = host.Launcher.WaitForPage<StatsPage>();
            string Table() => Main(() => string.Join("; ", Rows(stats)));
            Until(() => Table() != "", "the statistics");
            Assert.Contains("3 of 3 crimps", Main(() => Text(stats)));
            var day1 = Day.AddHours(1).ToLocalTime().ToString("yyyy-MM-dd");
            var day2 = Day.AddHours(30).ToLocalTime().ToString("yyyy-MM-dd");
            // Columns are count, good, failed and percent good. Day one has 2 crimps, 1 good and 1
            // failed, so 50. Day two has 1 good, so 100.
            Assert.Equal($"{day1} 2 1 1 50; {day2} 1 1 0 100", Table());
            var modes = new Dictionary<string, string>
            {
                ["Installer"] = "ann 2 2 0 100; bob 1 0 1 0",
                ["Tool"] = "CT 1 2 1 1 50; CT 2 1 1 0 100",
                ["Site/Job"] = "North yard - Feeder 2 1 1 50; South yard - Feeder 1 1 0 100",
                ["Day"] = $"{day1} 2 1 1 50; {day2} 1 1 0 100"
            };
            foreach (var mode in modes)
            {
                Main(() => Click(stats, mode.Key));
                Assert.Equal(mode.Value, Table());
                // The one underline lit is the chosen mode's.
                Assert.Equal(new[] { mode.Key }, Main(() => All<SeparatorControl>(stats).Where(s => s.Color == Color.FromHex("#48ADF8"))
                    .Select(s => ((Button)((StackLayout)s.Parent).Children[0]).Text).ToList()));
            }
        }

        [Fact]
        public void ToolClockIsSetFromTheSettingsPage()
        {
            // A tool whose clock is known, so the settings page can be checked before and after
            // setting it.
            WriteTool();
            var main = SignIn(Role.Installer);
            Connect(OpenTools(main), "CT 4711");
            Main(() => Toolbar(main, "Settings"));
            Until(() => main.FindByName<View>("settingsMenu").IsVisible, "the settings menu");
            Main(() => Click(main.FindByName<View>("settingsMenu"), "Settings"));
            var settings = host.Launcher.WaitForPage<SettingsPage>();
            string Clock() => Main(() => Shown<Label>(settings).Single(l => l.Text.StartsWith("Tool clock: ")).Text.Substring(12));
            Until(() => Clock() != "", "the tool's clock");
            // The label shows the tool clock from the file, in local time and short "g" format.
            Assert.Equal(new DateTime(2024, 5, 2, 8, 0, 0, DateTimeKind.Utc).ToLocalTime().ToString("g"), Clock());

            Main(() => Click(settings, "Set the tool's clock to now"));
            Answer("Yes", "Tool clock");
            // Taken between the confirmation and the success dialog, so the new clock must lie
            // close to it.
            var now = DateTime.UtcNow;
            Answer("OK", "Success");
            // The label shows only minutes, so a minute either way is allowed. The device time
            // itself must be within five seconds.
            Assert.InRange(DateTime.Parse(Clock()).ToUniversalTime(), now.AddMinutes(-1), now.AddMinutes(1));
            Assert.InRange(host.Run(() => AppHost.App.BlueTooth.GetDeviceTime()).Value, now.AddSeconds(-5), now.AddSeconds(5));

            // The test tool switched off on the same page: the tool list shows the connected tool and the one in range.
            Main(() => Shown<Switch>(settings).ElementAt(2).IsToggled = false);
            Main(() => settings.Navigation.PopAsync());
            var panel = OpenTools(host.Launcher.WaitForPage<MainPage>());
            Until(() => Tools(panel).Any(), "a tool listed");
            Assert.Equal(new[] { "CT 4711" }, Main(() => Tools(panel)));
            Assert.Contains("Tools in range | CT 4711", Main(() => Text(panel)));

            // The disconnect icon drops the tool.
            Main(() => Tap((View)All<Image>(panel).Single(i => i.Source.ToString() == "File: disconnect_icon.png").Parent));
            Until(() => !Text(panel).Contains("Tools in range"), "the tool disconnects");
            Assert.Null(AppHost.App.BlueTooth.ConnectedDevice);
            Main(() => panel.Navigation.PopAsync());
            var main2 = host.Launcher.WaitForPage<MainPage>();
            // With no tool connected, the toolbar shows the inactive Bluetooth icon.
            Assert.Equal("File: bluetooth_inactive.png", Main(() => main2.ToolbarItems.Single(t => t.Text == "Tool").IconImageSource.ToString()));
        }

        [Fact]
        public void LowCoinCellWarns()
        {
            // A coin-cell value of 60 is low enough that connecting shows the service warning with
            // its percentage.
            WriteTool(coinCell: 60);
            var main = SignIn(Role.Installer);
            var vm = Main(() => (MainPageViewModel)main.BindingContext);
            Connect(OpenTools(main), "CT 4711");
            Until(() => vm.IsBusy && vm.Message != null && vm.Message.StartsWith("Tool coin-cell"), "the warning");
            Assert.Contains("Tool coin-cell battery - 13% | The coin-cell battery needs service", Main(() => Text(main)));
        }

        [Fact]
        public void BluetoothOffAsksToOpenTheBluetoothSettings()
        {
            // Makes the app see Bluetooth as off, so opening the tool list asks first.
            Set("BLUETOOTH_OFF", "1");
            var main = SignIn(Role.Installer);
            OpenTools(main);
            var question = Answer("Yes", "Bluetooth");
            Assert.Equal("Bluetooth is off. Open the Bluetooth settings?", question.Message);
            // Answering Yes starts the system's Bluetooth settings intent.
            Until(() => Android.Content.Context.StartedIntents.Any(i => i.Action == Android.Provider.Settings.ActionBluetoothSettings), "the Bluetooth settings open");
        }

        [Fact]
        public void ASilentToolShowsTheErrorAndAStartAfterTheEndIsRefused()
        {
            // A tool that does not reply with ACK. Connecting shows a communication error, and
            // transfers fail.
            WriteTool("none");
            var main = SignIn(Role.Installer);
            var vm = Main(() => (MainPageViewModel)main.BindingContext);
            Connect(OpenTools(main), "CT 4711");
            // The error overlay shows after connecting and then hides by itself, before the
            // transfer is tried.
            Until(() => vm.IsBusy && vm.Message == "Tool communication error", "the error shows");
            Until(() => !vm.IsBusy, "the error hides");
            var texts = Overlay(main, () => DataMenu(main, "Last crimp"));
            Assert.Equal(new[] { "Tool communication error", "The transfer from the tool failed.", "No new crimps were added" },
                texts.Intersect(new[] { "Tool communication error", "The transfer from the tool failed.", "No new crimps were added" }));
            // A failed transfer stores nothing.
            Assert.Empty(Stored());

            // Same day, the start time after the end time.
            var menu = Main(() => main.FindByName<View>("expandableMenu"));
            DataMenu(main, "Crimps by date", view =>
            {
                var times = Shown<TimePicker>(view).ToList();
                (times[0].Time, times[1].Time) = (TimeSpan.FromHours(10), TimeSpan.FromHours(9));
            });
            // The menu shows the validation text and stays open instead of transferring.
            Until(() => Shown<Label>(menu).Any(l => l.Text == "The start date must not be after the end date"), "the validation text");
            Assert.True(Main(() => menu.IsVisible));
            Assert.Empty(Stored());
        }
    }
}
