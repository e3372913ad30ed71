/*
 * Drives the started Android app end to end. AppHost is an xUnit collection fixture that owns one
 * launched app in a temporary files folder, shared by every test class in the collection. Tests
 * restart the app through Start or StartSignedIn before they touch pages, the local database or
 * the localization table. Page and database work is marshalled to the main thread through
 * Launcher.RunOnMainThread, and the results come back to the test thread for the asserts.
 * StartSignedIn seeds a new work, a user session and the FirstRun property, then restarts so the
 * main page opens on them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Plugin.Localization;
using WELVEBEX.Controls;
using WELVEBEX.Controls.WelvebexGrid;
using WELVEBEX.Data;
using WELVEBEX.Droid;
using WELVEBEX.Droid.Controls;
using WELVEBEX.Model;
using WELVEBEX.Model.Sqlite;
using WELVEBEX.Model.Translators;
using WELVEBEX.ViewModel.Controls;
using WELVEBEX.Views;
using Xamarin.Forms;
using Xunit;
using Platform = Xamarin.Forms.Platform.Android.Platform;

namespace WELVEBEX.Tests
{
    /// <summary>
    /// xUnit makes one AppHost for all classes marked with this collection's name and disposes it
    /// after the last of them; tests of one collection never run in parallel with each other.
    /// </summary>
    [CollectionDefinition(Name)]
    public class AppCollection : ICollectionFixture<AppHost>
    {
        // Xamarin.Forms, the localization table and the app's files folder are process-wide: every test that starts
        // the app or loads the languages runs in this collection, one after another.
        public const string Name = "Started app";
    }

    /// <summary>
    /// Starts WELVEBEX's Android head as the system does (MainActivity through the launcher), in a files folder of
    /// its own.
    /// </summary>
    public sealed class AppHost : IDisposable
    {
        /// <summary>
        /// A new, uniquely named temporary folder per host; the constructor hands it to the app
        /// through APP_DATA_DIR, and a first start deletes the stored properties file from it.
        /// </summary>
        readonly string folder = Directory.CreateTempSubdirectory("app").FullName;

        public AppHost()
        {
            // Set before any Start can run, so every launch in this process uses the same folder.
            Environment.SetEnvironmentVariable("APP_DATA_DIR", folder);
            // The phone is online unless a test takes the network away, whatever this machine's network is.
            Environment.SetEnvironmentVariable("NETWORK_OFFLINE", "0");
        }

        /// <summary>
        /// Null until the first Start. Each Start replaces it, and Dispose stops whichever launch
        /// is current.
        /// </summary>
        public Launcher Launcher { get; private set; }

        /// <summary>
        /// Read through App's static WELVEBEXApp on every access, so after a restart it gives the
        /// newly started application.
        /// </summary>
        public static App App
        {
            get { return App.WELVEBEXApp; }
        }

        /// <summary>
        /// Stops the running app and starts it again; without stored properties it is the first start.
        /// </summary>
        public Launcher Start(bool firstStart = false)
        {
            // On the very first call there is nothing to stop; later calls stop the running launch
            // before opening the next.
            if (Launcher != null)
            {
                // The running app's database is made and seeded before the next app opens the same file.
                Run(App.LocalDatabase.GetCrimpTypes);
                Launcher.Stop();
            }
            // Without PropertyStore.forms the next launch has no stored application properties at
            // all; File.Delete does nothing when the file is already gone.
            if (firstStart)
                File.Delete(Path.Combine(folder, "PropertyStore.forms"));
            // MainActivity is started through the launcher, and the new Launcher is kept for the
            // next restart and for every RunOnMainThread call.
            return Launcher = Launcher.Start<MainActivity>();
        }

        /// <summary>
        /// Starts the app signed in with the given role on a new work of its own, showing the main page once its grid
        /// has loaded.
        /// </summary>
        public Work StartSignedIn(Role role)
        {
            // Any page will do here: this start only has to bring up App and its LocalDatabase
            // before the seeding below.
            Start().WaitForPage(page => page != null);
            // The GUID in JobID keeps each call's work apart from the works of earlier tests in
            // the same database file.
            var work = new Work { JobID = "J-" + Guid.NewGuid(), JobName = "Feeder", SiteID = "S1", SiteName = "North yard", Role = role };
            // All database and property writes are awaited on the main thread before the restart
            // below reads them back.
            Launcher.RunOnMainThread(async () =>
            {
                // Earlier tests' works are archived: the grid takes a transferred tool record it already lists for a repeat.
                await App.LocalDatabase.DeleteWork((await App.LocalDatabase.GetWorks(role)).Select(w => w.WorkData.ID).ToList());
                // work.ID is read after CreateWork: the session's InstallerWorkID and the returned
                // work both carry it.
                await App.LocalDatabase.CreateWork(work);
                Xamarin.Forms.Application.Current.Properties["FirstRun"] = "true";
                // The session names the role and points InstallerWorkID at the new work, so the
                // restart opens the main page on that work.
                await Properties.SaveUserSession(new UserSession { Username = "ann", Role = role, InstallerWorkID = work.ID });
            });
            // The main page's first grid load ends binding its grid to the view model it built; a crimp stored before
            // that would be loaded with the works and then again from the tool's message.
            Start().WaitForPage(page => page is MainPage main && Launcher.RunOnMainThread(() =>
                main.FindByName<ContentView>("gridContentView").Content is WelvebexMainTableView grid && grid.BindingContext == grid.ViewModel));
            // Callers use the returned work's ID to pick their own work out of GetWorks lists.
            return work;
        }

        /// <summary>
        /// Runs an asynchronous step on the app's main thread and blocks the test until its result
        /// is back.
        /// </summary>
        public T Run<T>(Func<Task<T>> step)
        {
            return Launcher.RunOnMainThread(step);
        }

        /// <summary>
        /// Depth first, each child before its own descendants. For example, children A (holding A1)
        /// and B give A, A1, B. The element itself is never yielded.
        /// </summary>
        public static IEnumerable<Element> Descendants(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (var descendant in Descendants(child))
                    yield return descendant;
            }
        }

        public void Dispose()
        {
            // A host that was never started has no Launcher, so there is nothing to stop.
            Launcher?.Stop();
        }
    }

    /// <summary>
    /// Gets the collection's shared AppHost through the constructor; each test begins with its own
    /// start of the app.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class AppStartTests
    {
        readonly AppHost host;

        public AppStartTests(AppHost host)
        {
            this.host = host;
        }

        [Fact]
        public void FirstStartAsksForTheEulaThenStartsAtTheLoginOrWithASessionAtTheMainPage()
        {
            // With no stored properties the app opens the privacy page; the licence text is read
            // from the HTML source of its single LicenseViewerControl.
            var privacy = host.Start(firstStart: true).WaitForPage<PrivacyPage>();
            var (eula, acceptable) = host.Launcher.RunOnMainThread(() =>
                (((HtmlWebViewSource)AppHost.Descendants(privacy).OfType<LicenseViewerControl>().Single().Source).Html, privacy.FindByName<Button>("btnAccept").IsEnabled));
            Assert.Contains("END USER", eula, StringComparison.OrdinalIgnoreCase);
            // The accept button stays disabled until the switch is toggled.
            Assert.False(acceptable);
            host.Launcher.RunOnMainThread(() =>
            {
                privacy.FindByName<Switch>("switchAccept").IsToggled = true;
                privacy.FindByName<Button>("btnAccept").SendClicked();
            });
            // Accepting the licence leads on to the login panel.
            host.Launcher.WaitForPage<LoginActionPanel>();

            // A plain restart keeps the acceptance but has no session, so it opens the login panel
            // again.
            var login = host.Start().WaitForPage<LoginActionPanel>();
            var entries = host.Launcher.RunOnMainThread(() => AppHost.Descendants(login).OfType<MobTextBoxEntry>().Where(e => e.IsVisible).ToList());
            Assert.NotEmpty(entries);
            // Every visible text entry of the login panel must be drawn by the app's
            // MobTextBoxEntryRenderer.
            Assert.All(entries, entry => Assert.IsType<MobTextBoxEntryRenderer>(Platform.GetRenderer(entry)));

            // Run needs a result, so the step returns 0 after saving the session.
            host.Run(async () =>
            {
                await Properties.SaveUserSession(new UserSession { Username = "ida", Role = Role.Inspector });
                return 0;
            });
            // With a stored session the restart skips login and opens the main page, whose
            // description shows the session's username.
            var main = host.Start().WaitForPage<MainPage>();
            Assert.Contains("User: ida", Launcher.Describe(main));
        }

        [Fact]
        public void ToolRecordIsStoredUnderTheCurrentWorkAndListedByRoleAndUploadState()
        {
            var work = host.StartSignedIn(Role.Installer);
            var bt = AppHost.App.BlueTooth;
            var db = AppHost.App.LocalDatabase;
            // TransferLastCrimp on the connected test device must report success and store exactly
            // one crimp under the session's work; Single fails if none or several were stored.
            var saved = host.Run(async () =>
            {
                await bt.ConnectDevice(bt.TestDevice);
                Assert.True(await new ExpendableMenuViewModel().TransferLastCrimp());
                return (await db.GetWorks(Role.Installer)).Single(w => w.WorkData.ID == work.ID).Crimps.Single();
            });
            // The tool's last two records are fetched again and matched by serial number to find
            // the one that was stored.
            var tool = host.Run(() => bt.GetLastCrimps(2)).Single(c => c.SN == saved.SN);
            // The stored timestamp must keep the tool's UTC date and time unchanged.
            Assert.Equal(tool.DateUTC, DateTime.SpecifyKind(saved.Timestamp, DateTimeKind.Utc));
            // CreatedBy comes from the session's username.
            Assert.Equal("ann", saved.CreatedBy);

            // Checked in this order on the main thread. A supervisor lists the installer's work
            // and an inspector does not. The crimp is then marked uploaded; ContinueWith turns
            // that call into true whatever it returned. After that the installer's default list
            // drops the work, while GetWorks with true still lists it.
            var listed = host.Run(async () => new[]
            {
                (await db.GetWorks(Role.Supervisor)).Any(w => w.WorkData.ID == work.ID),
                (await db.GetWorks(Role.Inspector)).Any(w => w.WorkData.ID == work.ID),
                await db.SetDateUploaded<Crimp>(new[] { saved.ID }).ContinueWith(t => true),
                (await db.GetWorks(Role.Installer)).Any(w => w.WorkData.ID == work.ID),
                (await db.GetWorks(Role.Installer, true)).Any(w => w.WorkData.ID == work.ID)
            });
            Assert.Equal(new[] { true, false, true, false, true }, listed);
        }

        [Fact]
        public void ToolRecordReachesTheCloudUploadFieldByField()
        {
            var work = host.StartSignedIn(Role.Installer);
            var bt = AppHost.App.BlueTooth;
            var db = AppHost.App.LocalDatabase;
            var upload = host.Run(async () =>
            {
                await bt.ConnectDevice(bt.TestDevice);
                await new ExpendableMenuViewModel().TransferLastCrimp();
                var set = (await db.GetWorks(Role.Installer)).Single(w => w.WorkData.ID == work.ID);
                // Translate turns the work set and the stored crimp types into the upload object
                // whose fields are compared with the tool's record below.
                return DB2CloudWorkSetTranslator.Translate(set, await db.GetCrimpTypes());
            });
            var m = upload.Measurements.Single();
            var tool = host.Run(() => bt.GetLastCrimps(2)).Single(c => c.SN == m.Connection.SerialNumber);

            Assert.Equal(work.JobID, upload.JobId);
            // The tool's CrimpType 1 becomes "Cu"; any other value becomes "Al".
            Assert.Equal(tool.CrimpType == 1 ? "Cu" : "Al", m.Connection.Type);
            Assert.Equal((tool.Size, tool.SizeUnit), (m.Connection.Size.Value, m.Connection.Size.Unit));
            Assert.Equal(tool.ToolID, m.ToolId);
            // AF_IN is a decimal on the tool and a double in the upload, given in inches; the
            // pressure goes out in ksi.
            Assert.Equal((double)tool.AF_IN, m.FinalDiameter.Value);
            Assert.Equal(("in", "ksi"), (m.FinalDiameter.Unit, m.Pressure.Unit));
            Assert.Equal(tool.Preasure, m.Pressure.Value);
            Assert.Equal(tool.IsGood, m.IsMountSuccessfull);
            // Installed is a date string; parsed with the invariant culture and adjusted to UTC,
            // it must give the tool's time.
            Assert.Equal(tool.DateUTC, DateTime.Parse(m.Installed, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal));
            // No torque was entered for this crimp, so the upload carries none.
            Assert.Null(m.Torque);
        }

        [Fact]
        public void DeletingAWorkArchivesItsCrimpsAndAnUnknownWorkIsRefused()
        {
            var work = host.StartSignedIn(Role.Inspector);
            var db = AppHost.App.LocalDatabase;
            var result = host.Run(async () =>
            {
                // A crimp under the work makes it appear in the inspector's list.
                await db.SaveCrimp(new Crimp { SN = "D1", WorkID = work.ID, Timestamp = DateTime.UtcNow });
                bool listed = (await db.GetWorks(Role.Inspector)).Any(w => w.WorkData.ID == work.ID);
                // In order: listed before, DeleteWork's result, listed after, the work's archived
                // flag once fetched directly, and DeleteWork on int.MaxValue, an id no work has,
                // which must return false.
                return (listed, await db.DeleteWork(work.ID), (await db.GetWorks(Role.Inspector)).Any(w => w.WorkData.ID == work.ID),
                    (await db.GetWork(work.ID)).IsWorkArchived, await db.DeleteWork(int.MaxValue));
            });
            Assert.Equal((true, true, false, true, false), result);
        }
    }

    [Collection(AppCollection.Name)]
    public class LocalizationTests
    {
        readonly AppHost host;

        public LocalizationTests(AppHost host)
        {
            this.host = host;
        }

        [Fact]
        public void EveryTextKeyTheAppReadsIsInTheLanguageTableWithItsPlaceholders()
        {
            // The app loads the language table as it starts.
            host.Start().WaitForPage(page => page != null);
            // Climbs from the test binaries towards the root until a folder holding 001_WELVEBEX
            // appears. If no ancestor has one, dir becomes null and the loop throws.
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "001_WELVEBEX")))
                dir = dir.Parent;
            // One alternative catches C# reads of the form Current["key"], the other XAML markup
            // of the form Language Source=key}. Only one group matches per hit, so concatenating
            // both groups' values yields the key.
            var keys = Directory.EnumerateFiles(Path.Combine(dir.FullName, "001_WELVEBEX", "src"), "*.*", SearchOption.AllDirectories)
                .Where(f => f.EndsWith(".cs") || f.EndsWith(".xaml"))
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"Current\s*\[\s*""(\w+)""\]|Language Source=(\w+)\}").Select(m => m.Groups[1].Value + m.Groups[2].Value))
                .Distinct().ToList();
            // The count check fails if the scan finds too few keys, for instance when the pattern
            // stops matching the sources.
            Assert.True(keys.Count > 90);
            // A lookup that returns the key itself is taken to mean the key is missing from the
            // table.
            Assert.Empty(keys.Where(k => CrossLocalization.Current[k] == k));

            var formats = new Dictionary<string, int>
            {
                ["noCrimpsTransferedText"] = 2, ["noCrimpsTransferedText2"] = 1, ["labelUsername"] = 1, ["jobSiteGroupValue"] = 2,
                ["jobSiteGroupValueInfo"] = 2, ["toastPopupViewCount"] = 1, ["alertBodyDeleteCrimps"] = 1,
                ["alertSuccessNoOfCrimpsAdded"] = 1, ["alertBodySuccessUpload"] = 1, ["alertBodySuccessWithPhotosUpload"] = 2
            };
            foreach (var format in formats)
            {
                // A key expecting two arguments gets "<0>" and "<1>". Each must appear in the
                // formatted text, so a translation that drops a placeholder fails the assert. One
                // numbered beyond the arguments makes string.Format throw.
                var args = Enumerable.Range(0, format.Value).Select(i => (object)("<" + i + ">")).ToArray();
                var text = string.Format(CrossLocalization.Current[format.Key], args);
                Assert.All(args, arg => Assert.Contains((string)arg, text));
            }
        }
    }
}
