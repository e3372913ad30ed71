/*
 * Drives the started app through its UI against an in-process cloud server, testing sign-in, job
 * choice, uploads, downloads, settings, links and failure handling. CloudHost, the class fixture,
 * starts the server on a free loopback port with a temporary data file and points the app at it
 * through CLOUD_SERVICE_URL. Its Data property reloads that file on every read, so assertions see
 * what the server stored. The test class reaches the app through AppHost and its Launcher, runs
 * every UI read and action on the main thread through Ui, and polls with WaitFor until the
 * expected state shows or ten seconds pass. Environment variables that a test sets are reset in
 * finally blocks, because the collection's other tests share the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using CloudServer;
using Microsoft.AspNetCore.Builder;
using WELVEBEX.Controls;
using WELVEBEX.Data;
using WELVEBEX.Model;
using WELVEBEX.Model.Sqlite;
using WELVEBEX.Views;
using WELVEBEX.Views.ActionPanels;
using Xamarin.Forms;
using Xunit;

namespace WELVEBEX.Tests
{
    /// <summary>
    /// The replacement cloud server, started in-process on a free 127.0.0.1 port with a data file of its own;
    /// CLOUD_SERVICE_URL points the app at it while the tests of a class run.
    /// </summary>
    public sealed class CloudHost : IAsyncLifetime
    {
        /// <summary>
        /// One temporary directory per fixture, so each test class's server starts without a data
        /// file.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory("cloud").FullName;
        WebApplication server;

        public string DataFile
        {
            get { return Path.Combine(dir, "data.json"); }
        }

        /// <summary>
        /// Loads the file anew on each read; keep the result to compare a single snapshot.
        /// </summary>
        public CloudData Data
        {
            get { return CloudData.Load(DataFile); }
        }

        /// <summary>
        /// A replacement cloud server on a free 127.0.0.1 port, keeping its data in the file.
        /// </summary>
        public static async Task<WebApplication> Serve(string dataFile)
        {
            // Port 0 lets the system pick a free port, which Urls reports once the server has
            // started. The Warning log level keeps test output short.
            var server = Server.Build(new[] { "--urls=http://127.0.0.1:0", "--CLOUD_DATA_FILE=" + dataFile, "--Logging:LogLevel:Default=Warning" });
            await server.StartAsync();
            return server;
        }

        public async Task InitializeAsync()
        {
            server = await Serve(DataFile);
            // Set only after StartAsync, since only then does Urls hold the real port.
            Environment.SetEnvironmentVariable("CLOUD_SERVICE_URL", server.Urls.First());
        }

        public async Task DisposeAsync()
        {
            // Cleared before the server stops, so an app started afterwards no longer reads this
            // address.
            Environment.SetEnvironmentVariable("CLOUD_SERVICE_URL", null);
            await server.DisposeAsync();
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// The app's jobs that reach the cloud, each run from the started app as a user works it.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class JobsCloudTests : IClassFixture<CloudHost>
    {
        readonly AppHost host;
        readonly CloudHost cloud;

        /// <summary>
        /// xUnit supplies AppHost from the app collection and CloudHost from this class's fixture.
        /// </summary>
        public JobsCloudTests(AppHost host, CloudHost cloud)
        {
            this.host = host;
            this.cloud = cloud;
        }

        Launcher L
        {
            get { return host.Launcher; }
        }

        /// <summary>
        /// Every element read and change goes through here, because Xamarin.Forms views must be
        /// touched on the main thread.
        /// </summary>
        T Ui<T>(Func<T> step)
        {
            return L.RunOnMainThread(step);
        }

        void Ui(Action step)
        {
            L.RunOnMainThread(step);
        }

        /// <summary>
        /// Takes every descendant of the element and keeps those of type T.
        /// </summary>
        static IEnumerable<T> All<T>(Element element)
        {
            return AppHost.Descendants(element).OfType<T>();
        }

        void Tap(Button button)
        {
            // Raises the button's click through IButtonController, with no touch input.
            Ui(() => ((IButtonController)button).SendClicked());
        }

        /// <summary>
        /// Taps the button once it has faded in to full strength, as the panels light it when their fields are filled.
        /// </summary>
        void TapLit(Button button)
        {
            // Opacity and the FadeTo animation are read together on the main thread, so both
            // describe the same moment.
            WaitFor(() => Ui(() => button.Opacity == 1 && !button.AnimationIsRunning("FadeTo")), lit => lit);
            Tap(button);
        }

        void Tap(Element page, string text)
        {
            // Takes the first button with that text, so if two share a label the order of the
            // page's descendants decides.
            Tap(Ui(() => All<Button>(page).First(b => b.Text == text)));
        }

        void Fill(MobTextBox box, string text)
        {
            // A MobTextBox is expected to hold exactly one Entry; Single fails the test otherwise.
            Ui(() => All<Entry>(box).Single().Text = text);
        }

        /// <summary>
        /// Starts the app past the EULA with no stored session: the login page.
        /// </summary>
        LoginActionPanel StartAtLogin()
        {
            // The first start only has to show some page, so the properties below can be changed
            // through the running application.
            host.Start().WaitForPage(page => page != null);
            Ui(() =>
            {
                Xamarin.Forms.Application.Current.Properties["FirstRun"] = "true";
                Xamarin.Forms.Application.Current.Properties.Remove("UserSessionKey");
                // Saved before the second start, which reads these properties and shows the login
                // panel.
                return Xamarin.Forms.Application.Current.SavePropertiesAsync();
            });
            return host.Start().WaitForPage<LoginActionPanel>();
        }

        LoginActionPanel SignIn(LoginActionPanel login, string user, string code)
        {
            Fill(login.UserNameEntry, user);
            Fill(login.AccessCodeEntry, code);
            Tap(login.NextButton);
            // Returns the same panel, so a test can watch its messages after a refused sign-in.
            return login;
        }

        [Fact]
        public void EachRoleSignsInWithUserNameAndAccessCodeAndLandsWhereItsRoleLeads()
        {
            // Each tuple gives user, access code, expected role and expected grid. The supervisor
            // lands on the inspector's grid too.
            foreach (var (user, code, role, grid) in new[] { ("installer", "1111", Role.Installer, typeof(Controls.WelvebexGrid.InstallerGrid)), ("inspector", "2222", Role.Inspector, typeof(Controls.WelvebexGrid.InspectorGrid)), ("supervisor", "3333", Role.Supervisor, typeof(Controls.WelvebexGrid.InspectorGrid)) })
            {
                SignIn(StartAtLogin(), user, code);
                var main = L.WaitForPage<MainPage>();
                Assert.Contains("User: " + user, Launcher.Describe(main));
                Assert.IsType(grid, Ui(() => main.FindByName<ContentView>("gridContentView").Content));
                // Stats is shown for every role except the inspector.
                Assert.Equal(role != Role.Inspector, Ui(() => main.ToolbarItems.Any(t => t.Text == "Stats")));
                var session = Properties.UserSession;
                // A fresh online session has no current work until a job is chosen.
                Assert.Equal((user, role, false, null), (session.Username, session.Role, session.IsOffline, session.InstallerWorkID));
                Assert.False(string.IsNullOrEmpty(session.AccessToken));
            }
        }

        MainPage StartOffline(string site, string job)
        {
            // Offline work starts from a site and job typed by hand, with no sign-in.
            var login = StartAtLogin();
            Tap(login.OfflineButton);
            var manual = L.WaitForPage<ManualJobActionPanel>();
            Fill(manual.siteNameEntry, site);
            Fill(manual.jobNameEntry, job);
            Tap(manual.nextButton);
            return L.WaitForPage<MainPage>();
        }

        [Fact]
        public void OfflineManualJobBecomesTheCurrentWork()
        {
            var main = StartOffline("Quarry", "Pump house");
            WaitFor(() => Launcher.Describe(main), d => d.Contains("User: Offline user") && d.Contains("Site: Quarry Job: Pump house"));
            var session = Properties.UserSession;
            var work = host.Run(() => AppHost.App.LocalDatabase.GetWork(session.InstallerWorkID.Value));
            // Manual work has an empty JobID. That is why its row warns in the offline upload
            // test.
            Assert.Equal((true, Role.Installer, "", "Quarry", "Pump house"), (session.IsOffline, session.Role, work.JobID, work.SiteName, work.JobName));
        }

        /// <summary>
        /// Static, so timestamps stay distinct across all tests of the run: the first crimp gets
        /// 09:01, the second 09:02, and so on.
        /// </summary>
        static int crimps;

        /// <summary>
        /// A crimp as a transfer from the tool stores it (each at a time of its own), in the given work.
        /// </summary>
        Crimp AddCrimp(int workID, string sn)
        {
            // The counter is incremented before use, so each crimp gets a new minute.
            var crimp = new Crimp { SN = sn, ToolID = "CT 9", TypeID = 1, Size = "4/0", SizeUnit = "AWG", WorkID = workID, Timestamp = new DateTime(2024, 5, 1, 9, 0, 0).AddMinutes(++crimps), IsGood = true, CreatedBy = "ann" };
            host.Run(() => AppHost.App.LocalDatabase.SaveCrimp(crimp));
            return crimp;
        }

        void OpenMenu(MainPage main, string menu, string item)
        {
            Tap(main, menu);
            Tap(main, item);
        }

        /// <summary>
        /// Taps the Next button at the foot of a tools panel (job selection, upload).
        /// </summary>
        void Next(ToolsActionPanel panel)
        {
            // Found by AutomationId, and exactly one such button must exist in the panel.
            Tap(Ui(() => All<Button>(panel).Single(b => b.AutomationId == "autoNextButton")));
        }

        [Fact]
        public void UploadFromAnOfflineSessionAsksForTheAccessCodeThenUploads()
        {
            var main = StartOffline("Quarry", "Pump house");
            // The current work that StartOffline created for the hand-typed job.
            int work = Properties.UserSession.InstallerWorkID.Value;
            var crimp = AddCrimp(work, "OFF-1");
            OpenMenu(main, "Data", "Upload");
            var access = L.WaitForPage<AccessCodeActionPanel>();
            Fill(access.userNameEntry, "installer");
            Fill(access.accessCodeEntry, "1111");
            // Entering an access code signs the offline session in before the upload; the last
            // assertion shows the session is online afterwards.
            TapLit(access._loginButton);

            // The manual work has no cloud job: its row warns until a job is chosen for it.
            var upload = L.WaitForPage<UploadActionPanel>();
            var row = WaitFor(() => Ui(() => All<WorkSetItem>(upload).SingleOrDefault(r => r.WorkID == work)), r => r != null);
            Assert.True(Ui(() => row.IsWarningDisplayed));
            // Tapping the warning row opens job selection for that work.
            Ui(() => ((TapGestureRecognizer)row.GestureRecognizers.Single()).SendTapped(row));
            var jobs = L.WaitForPage<JobSelectionActionPanel>();
            TapJob(jobs, "J3");
            Next(jobs);
            upload = L.WaitForPage<UploadActionPanel>();
            // Waits for the reopened panel's row to lose its warning, now that J3 is assigned to
            // the work.
            row = WaitFor(() => Ui(() => All<WorkSetItem>(upload).SingleOrDefault(r => r.WorkID == work)), r => r != null && !r.IsWarningDisplayed);
            Next(upload);
            L.WaitForDialog().Answer("OK");
            L.WaitForPage<MainPage>();

            // The server filed the crimp, found by its serial number, under the chosen job J3.
            Assert.Contains(cloud.Data.Measurements["J3"], m => (string)m["Connection"]["SerialNumber"] == "OFF-1");
            Assert.NotNull(host.Run(() => AppHost.App.LocalDatabase.GetCrimp(crimp.ID)).DateUploaded);
            Assert.False(Properties.UserSession.IsOffline);
        }

        void TapJob(JobSelectionActionPanel panel, string jobID)
        {
            // Jobs arrive from the server asynchronously, so the item is polled for until it
            // appears.
            var item = WaitFor(() => Ui(() => All<JobItem>(panel).FirstOrDefault(j => ((DataModel.JobViewModel)j.BindingContext).JobID == jobID)), j => j != null);
            Ui(() => ((TapGestureRecognizer)item.GestureRecognizers.Single()).SendTapped(item));
        }

        MainPage ChooseJob(MainPage main, string jobID)
        {
            // Select job in the Menu opens the job list, and Next makes the tapped job the current
            // work.
            OpenMenu(main, "Menu", "Select job");
            var jobs = L.WaitForPage<JobSelectionActionPanel>();
            TapJob(jobs, jobID);
            Next(jobs);
            return L.WaitForPage<MainPage>();
        }

        [Fact]
        public void InstallerChoosesAJobThatBecomesTheCurrentWork()
        {
            SignIn(StartAtLogin(), "installer", "1111");
            var main = ChooseJob(L.WaitForPage<MainPage>(), "J2");
            WaitFor(() => Launcher.Describe(main), d => d.Contains("Site: North Substation Job: Transformer bay"));
            var work = host.Run(() => AppHost.App.LocalDatabase.GetWork(Properties.UserSession.InstallerWorkID.Value));
            Assert.Equal(("J2", "S1", Role.Installer), (work.JobID, work.SiteID, work.Role));
        }

        /// <summary>
        /// Uploads through the Data menu's upload panel and answers the dialog that tells what went up.
        /// </summary>
        void Upload(MainPage main, string uploaded)
        {
            OpenMenu(main, "Data", "Upload");
            var upload = L.WaitForPage<UploadActionPanel>();
            // Next is tapped only after at least one row has loaded.
            WaitFor(() => Ui(() => All<WorkSetItem>(upload).Count()), n => n > 0);
            Next(upload);
            var done = L.WaitForDialog();
            // The message counts crimps and pictures, for example "2 crimps and 1 pictures
            // uploaded.".
            Assert.Equal(uploaded, done.Message);
            done.Answer("OK");
        }

        [Fact]
        public void UploadedCrimpsAndAPictureReachTheServerAndComeBackThroughADownload()
        {
            SignIn(StartAtLogin(), "installer", "1111");
            var main = ChooseJob(L.WaitForPage<MainPage>(), "J1");
            int workID = Properties.UserSession.InstallerWorkID.Value;
            var crimps = new[] { AddCrimp(workID, "UP-1"), AddCrimp(workID, "UP-2") };
            // A photo as the details view keeps it: a file of the app's own and its row.
            string photo = host.Run(async () =>
            {
                // Saved through the app's own picker service under a GUID name, so the file sits
                // where the app keeps photos.
                var saved = await DependencyService.Get<Services.Interfaces.IPicturePicker>().SavePhoto(null, new byte[] { 0xFF, 0xD8, 7 }, Guid.NewGuid() + ".jpg");
                await AppHost.App.LocalDatabase.SaveCrimpPicture(new CrimpPicture { CrimpID = crimps[0].ID, FilePath = saved.PictureFilePath, FileSize = 3, CreateDate = DateTime.Now });
                return saved.PictureFilePath;
            });
            // Restarting makes the main page load the crimps and the picture saved straight to the
            // database.
            main = host.Start().WaitForPage<MainPage>();
            WaitFor(() => GridSerials(main), sns => sns.Contains("UP-1"));

            Upload(main, "2 crimps and 1 pictures uploaded.");
            // Uploaded crimps leave the installer's grid.
            WaitFor(() => GridSerials(L.WaitForPage<MainPage>()), sns => !sns.Contains("UP-1"));

            var data = cloud.Data;
            // Only serials starting with UP are compared, in sorted order, so other measurements
            // J1 holds on the server do not matter.
            Assert.Equal(new[] { "UP-1", "UP-2" }, data.Measurements["J1"].Select(m => (string)m["Connection"]["SerialNumber"]).Where(sn => sn.StartsWith("UP")).OrderBy(sn => sn));
            var kept = data.Pictures.Single(p => p.Fields["SerialNumber"] == "UP-1");
            // The server keeps picture bytes in a directory named after the data file plus
            // ".pictures", under the name recorded in StoredAs.
            Assert.Equal(new byte[] { 0xFF, 0xD8, 7 }, File.ReadAllBytes(Path.Combine(cloud.DataFile + ".pictures", kept.StoredAs)));
            // After the upload, the crimp and picture rows stay with DateUploaded set, the picture
            // drops out of GetPictures, and its file is deleted.
            Assert.All(crimps, c => Assert.NotNull(host.Run(() => AppHost.App.LocalDatabase.GetCrimp(c.ID)).DateUploaded));
            Assert.NotNull(host.Run(() => AppHost.App.LocalDatabase.GetPicturesByCrimpID(crimps[0].ID)).Single().DateUploaded);
            Assert.DoesNotContain(host.Run(() => AppHost.App.LocalDatabase.GetPictures()), p => p.CrimpID == crimps[0].ID);
            Assert.False(File.Exists(photo));

            // An inspector downloads the job: its measurements land in the local database and the grid.
            SignIn(StartAtLogin(), "inspector", "2222");
            main = L.WaitForPage<MainPage>();
            OpenMenu(main, "Data", "Download");
            var jobs = L.WaitForPage<JobSelectionActionPanel>();
            TapJob(jobs, "J1");
            Next(jobs);
            main = L.WaitForPage<MainPage>();
            // Downloaded crimps are stored under inspector works and flagged IsFromCloud.
            var local = host.Run(() => AppHost.App.LocalDatabase.GetWorks(Role.Inspector)).Where(w => w.WorkData.JobID == "J1").SelectMany(w => w.Crimps);
            Assert.Contains(local, c => c.SN == "UP-1" && c.IsFromCloud);
            WaitFor(() => GridSerials(main), sns => sns.Contains("UP-2"));

            // The inspector's decision goes up alone; the server keeps the installer's values beside it.
            var inspected = local.Single(c => c.SN == "UP-2");
            inspected.IsApproved = false;
            inspected.Comment = "loose";
            host.Run(() => AppHost.App.LocalDatabase.SaveCrimp(inspected));
            Upload(main, "1 crimps uploaded.");
            var m = cloud.Data.Measurements["J1"].Single(x => (string)x["Connection"]["SerialNumber"] == "UP-2");
            // Inspections[0] holds the inspector's entry, while CreatedBy still names the
            // installer.
            Assert.Equal(("inspector", false, "loose", "installer"), ((string)m["Inspections"][0]["UserName"], (bool)m["Inspections"][0]["IsApproved"], (string)m["Inspections"][0]["Comment"], (string)m["CreatedBy"]["Name"]));
        }

        [Fact]
        public void AfterAChangeOfUserAPictureAddedInTheDetailsIsStoredOnceAndUploaded()
        {
            // Placed in the fixture's temporary directory, so CloudHost.DisposeAsync removes it.
            string picked = Path.Combine(Path.GetDirectoryName(cloud.DataFile), "picked.png");
            // The decoded bytes become the file named by PICK_PHOTO_FILE below.
            File.WriteAllBytes(picked, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
            // Set only for this test; the finally clears it for the tests after it.
            Environment.SetEnvironmentVariable("PICK_PHOTO_FILE", picked);
            try
            {
                var login = StartAtLogin();
                // The local data emptied once the started app has made its database.
                host.Run(async () =>
                {
                    await AppHost.App.LocalDatabase.GetCrimpTypes();
                    AppHost.App.LocalDatabase.ClearAll();
                    return 0;
                });
                // Sign-in comes after the clearing, so the session and work below are the only
                // data.
                SignIn(login, "installer", "1111");
                var main = ChooseJob(L.WaitForPage<MainPage>(), "J1");
                var crimp = AddCrimp(Properties.UserSession.InstallerWorkID.Value, "PIC-1");
                // Each sign-in and job choice shows a main page of its own, with a grid of its own.
                OpenMenu(main, "Menu", "Change user");
                SignIn(L.WaitForPage<LoginActionPanel>(), "installer", "1111");
                main = L.WaitForPage<MainPage>();
                // The new main page's grid must show exactly the one crimp, so nothing else
                // survived the clearing.
                WaitFor(() => GridSerials(main), sns => sns.SequenceEqual(new[] { "PIC-1" }));

                Ui(() =>
                {
                    // Row handle 0 is tapped through the grid's gesture delegate, which is what
                    // opens the crimp details popup.
                    var grid = All<DevExpress.Mobile.DataGrid.GridControl>(main).Single();
                    var row = All<DevExpress.Mobile.DataGrid.Internal.RowContainer>(grid).Single(r => r.RowHandle == 0);
                    ((DevExpress.Mobile.Core.IGestureRecognizerDelegate)grid).GestureRecognized(DevExpress.Mobile.Core.Gesture.SingleTap, new DevExpress.Mobile.Core.TapGestureData(row, Point.Zero));
                });
                var details = main.FindByName<CrimpDetailsView>("crimpDetailsView");
                WaitFor(() => Ui(() => main.FindByName<View>("crimpDetailsPopupView").IsVisible), shown => shown);
                // Adding a picture takes the file named by PICK_PHOTO_FILE; a single preview in
                // the gallery shows it was added once.
                Ui(() => ((TapGestureRecognizer)details.FindByName<View>("AddPicture").GestureRecognizers[0]).SendTapped(details));
                WaitFor(() => Ui(() => details.FindByName<Grid>("PreviewGalleryGrid").Children.Count), n => n == 1);
                Tap(details, "Close");
                // Polled, since the picture row reaches the database some time after the popup
                // closes.
                WaitFor(() => host.Run(() => AppHost.App.LocalDatabase.GetPicturesByCrimpID(crimp.ID)).Count, n => n > 0);

                Upload(main, "1 crimps and 1 pictures uploaded.");
                Assert.NotNull(host.Run(() => AppHost.App.LocalDatabase.GetCrimp(crimp.ID)).DateUploaded);
                Assert.NotNull(host.Run(() => AppHost.App.LocalDatabase.GetPicturesByCrimpID(crimp.ID)).Single().DateUploaded);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PICK_PHOTO_FILE", null);
            }
        }

        void Toolbar(Page page, string text)
        {
            // Activates the toolbar item through IMenuItemController, as a tap would.
            Ui(() => ((IMenuItemController)page.ToolbarItems.Single(t => t.Text == text)).Activate());
        }

        Page OpenSettingsMenu(MainPage main, string item, Func<Page, bool> shows)
        {
            Toolbar(main, "Settings");
            Tap(main, item);
            return L.WaitForPage(shows);
        }

        void Back()
        {
            // Presses back on the application's main page, leaving the page that is open.
            Ui(() => Xamarin.Forms.Application.Current.MainPage.SendBackButtonPressed());
        }

        [Fact]
        public void SettingsAreStoredAndAppliedAfterReturningAndRestartingAndClearingEmptiesTheCache()
        {
            // StartSignedIn returns the work of the signed-in session, and the crimp with torque
            // 10 goes into it.
            var work = host.StartSignedIn(Role.Installer);
            host.Run(() => AppHost.App.LocalDatabase.SaveCrimp(new Crimp { SN = "SET-1", ToolID = "CT 9", TypeID = 1, WorkID = work.ID, Timestamp = DateTime.UtcNow, Torque = 10 }));
            var main = host.Start().WaitForPage<MainPage>();
            // Under the default units, the torque is shown as 10.
            WaitFor(() => Launcher.Describe(main), d => d.Contains("label: 10\n"));
            try
            {
                var settings = (SettingsPage)OpenSettingsMenu(main, "Settings", p => p is SettingsPage);
                var pickers = Ui(() => All<Picker>(settings).ToList());
                // The three switches start as on, off, on; polled until the stored values have
                // been applied to them.
                var switches = WaitFor(() => Ui(() => All<Switch>(settings).ToList()), w => Ui(() => w.Select(s => s.IsToggled).SequenceEqual(new[] { true, false, true })));
                Assert.Equal(new[] { 0, 0 }, Ui(() => pickers.Select(p => p.SelectedIndex)));
                Ui(() =>
                {
                    // Both pickers move to their second entry and every switch flips, so each
                    // setting leaves its starting value.
                    pickers[0].SelectedIndex = 1;
                    pickers[1].SelectedIndex = 1;
                    foreach (var s in switches)
                        s.IsToggled = !s.IsToggled;
                });
                Back();
                main = L.WaitForPage<MainPage>();

                // Metric torque in the grid; the test tool and the environment in the running app; all stored.
                WaitFor(() => Launcher.Describe(main), d => d.Contains("label: 13.56\n"));
                // The running app takes the new settings at once, before any restart.
                Assert.Equal((false, CloudEnvironment.Test), (AppHost.App.IsTestDeviceVisible, AppHost.App.CloudEnvironment));
                main = host.Start().WaitForPage<MainPage>();
                // After a restart, the same values come back from storage.
                Assert.Equal((UnitsSystem.Metric, false, true, false, CloudEnvironment.Test),
                    (Properties.UnitsSystem, Properties.LocalTimeEnabled, Properties.AllowToSendUsageReports, Properties.TestDeviceEnabled, AppHost.App.CloudEnvironment));
                settings = (SettingsPage)OpenSettingsMenu(main, "Settings", p => p is SettingsPage);
                WaitFor(() => Ui(() => All<Picker>(settings).Select(p => p.SelectedIndex).ToList()), p => p.SequenceEqual(new[] { 1, 1 }));

                // Clearing asks first; the answer Yes below deletes the local data.
                Tap(settings, "Clear local data");
                var question = L.WaitForDialog();
                Assert.Equal("Delete all data stored on this phone?", question.Message);
                question.Answer("Yes");
                // No current work, stored too: ClearAll drops it once the database is dropped.
                WaitFor(() => Ui(() => (AppHost.App.Session.InstallerWorkID, Properties.UserSession.InstallerWorkID)), w => w == (null, null));
                // An empty database the app can use again (its crimp types seeded anew).
                Assert.Equal((0, 2, (Work)null), host.Run(async () => ((await AppHost.App.LocalDatabase.GetWorks(Role.Installer)).Count,
                    (await AppHost.App.LocalDatabase.GetCrimpTypes()).Count, await AppHost.App.LocalDatabase.GetWork(work.ID))));
                Back();
                main = L.WaitForPage<MainPage>();
                WaitFor(() => Launcher.Describe(main), d => !d.Contains("13.56") && d.Contains("No site or job selected"));
            }
            finally
            {
                // Puts back the values this test changed, so the collection's other tests see the
                // starting settings.
                Ui(() =>
                {
                    Properties.UnitsSystem = UnitsSystem.Default;
                    Properties.LocalTimeEnabled = Properties.TestDeviceEnabled = true;
                    Properties.AllowToSendUsageReports = false;
                    Properties.CloudEnvironment = CloudEnvironment.Prod;
                    return Properties.Save();
                });
            }
        }

        [Fact]
        public void AboutLicenceEulaAndHelpPagesShowTheirDocuments()
        {
            host.StartSignedIn(Role.Inspector);
            var main = L.WaitForPage<MainPage>();
            Assert.Contains("WELVEBEX", Launcher.Describe(OpenSettingsMenu(main, "About", p => p is AboutPage)));
            foreach (var (item, title, text) in new[] { ("Licenses", "Licenses", "Licenses"), ("EULA", "EULA", "End User License Agreement"), ("Help", "Help", "Help") })
            {
                Back();
                main = L.WaitForPage<MainPage>();
                var page = OpenSettingsMenu(main, item, p => p.Title == title);
                // The viewer's source turns into HTML some time after the page opens and is null
                // until then.
                var html = WaitFor(() => Ui(() => (All<LicenseViewerControl>(page).Single().Source as HtmlWebViewSource)?.Html), h => h != null);
                Assert.Contains(text, html);
            }
        }

        [Fact]
        public void PortalPrivacyAndRegisterLinksGoToTheBrowser()
        {
            // Cleared so the count covers only intents started by this test.
            Context.StartedIntents.Clear();
            var login = StartAtLogin();
            var register = Ui(() => All<Label>(login).First(l => l.Text == "Register"));
            Ui(() => ((TapGestureRecognizer)register.GestureRecognizers.Single()).SendTapped(register));
            // Each link starts one intent, so the count climbs to 1, 2 and 3 in turn.
            WaitFor(() => Context.StartedIntents.Count, n => n == 1);

            host.StartSignedIn(Role.Installer);
            var main = L.WaitForPage<MainPage>();
            OpenMenu(main, "Menu", "Portal");
            WaitFor(() => Context.StartedIntents.Count, n => n == 2);
            Toolbar(main, "Settings");
            Tap(main, "Privacy notice");
            WaitFor(() => Context.StartedIntents.Count, n => n == 3);
            // An intent that views a URL is compared by its data, any other by its action.
            Assert.Equal(new[] { "https://usermanagement.vendor.example/account/Register", "https://myportal.example/stl", "http://mobileapps.example/privacy/smart-tool.html" },
                Context.StartedIntents.Select(i => (i.Action, i.Data.ToString())).Select(i => i.Item1 == Intent.ActionView ? i.Item2 : i.Item1));
        }

        [Fact]
        public void LogoutLeadsToTheLoginAndChangeUserSignsInAnother()
        {
            SignIn(StartAtLogin(), "inspector", "2222");
            var main = L.WaitForPage<MainPage>();
            OpenMenu(main, "Menu", "Change user");
            SignIn(L.WaitForPage<LoginActionPanel>(), "supervisor", "3333");
            main = L.WaitForPage<MainPage>();
            WaitFor(() => Launcher.Describe(main), d => d.Contains("User: supervisor"));
            Assert.Equal(Role.Supervisor, Properties.UserSession.Role);

            Toolbar(main, "Settings");
            Tap(main, "Log out");
            var question = L.WaitForDialog();
            Assert.Equal("Do you want to log out?", question.Message);
            question.Answer("Yes");
            L.WaitForPage<LoginActionPanel>();
            // Logging out drops both the stored session and the running one, and the restart below
            // opens at the login again.
            Assert.False(Properties.ContainsUserSession);
            Assert.Null(AppHost.App.Session);
            host.Start().WaitForPage<LoginActionPanel>();
        }

        [Fact]
        public void PowerSavingModeIsWarnedOfAtStart()
        {
            // Read by the app at start; the finally clears it for the tests after it.
            Environment.SetEnvironmentVariable("POWER_SAVE_MODE", "1");
            try
            {
                host.Start();
                var warning = L.WaitForDialog();
                Assert.Equal(("Power Saving mode enabled", "Application might not work correctly in Power Saving mode"), (warning.Title, warning.Message));
                warning.Answer("OK");
            }
            finally
            {
                Environment.SetEnvironmentVariable("POWER_SAVE_MODE", null);
            }
        }

        [Fact]
        public void LoginRefusesEmptyOrShortFieldsAndAWrongAccessCode()
        {
            var login = StartAtLogin();
            // A one-letter user name and a two-digit code keep Next disabled.
            Fill(login.UserNameEntry, "a");
            Fill(login.AccessCodeEntry, "11");
            Assert.False(Ui(() => login.NextButton.IsEnabled));
            Fill(login.UserNameEntry, "");
            // Completing the code entry with an empty user name shows the message below.
            Ui(() => ((IEntryController)All<Entry>(login.AccessCodeEntry).Single()).SendCompleted());
            WaitFor(() => Ui(() => login.UserNameEntry.ValidationText), t => t == "Wrong user name or access code");

            SignIn(login, "installer", "9999");
            // The progress label must appear and then go away, so the panel is idle again after
            // the refusal.
            WaitFor(() => Launcher.Describe(login), d => d.Contains("label: Contacting the cloud server..."));
            WaitFor(() => Ui(() => (login.UserNameEntry.ValidationText, login.AccessCodeEntry.LineColor)), v => v == ("Wrong user name or access code", Color.Red));
            WaitFor(() => Launcher.Describe(login), d => !d.Contains("Contacting"));
            Assert.False(Properties.ContainsUserSession);

            // The access code panel reads the server's OAuth error body.
            var main = StartOffline("Quarry", "Pump house");
            OpenMenu(main, "Data", "Upload");
            var access = L.WaitForPage<AccessCodeActionPanel>();
            Fill(access.userNameEntry, "installer");
            Fill(access.accessCodeEntry, "9999");
            TapLit(access._loginButton);
            WaitFor(() => Ui(() => access.userNameEntry.ValidationText), t => t == "Wrong user name or access code");
            // A refused access code leaves the session offline.
            Assert.True(Properties.UserSession.IsOffline);
        }

        [Fact]
        public void WithoutNetworkOrServerTheSignInAndUploadSaySo()
        {
            // The finally sets this to "0" rather than clearing it.
            Environment.SetEnvironmentVariable("NETWORK_OFFLINE", "1");
            try
            {
                SignIn(StartAtLogin(), "installer", "1111");
                var offline = L.WaitForDialog();
                Assert.Equal(("Offline", "There is no network connection."), (offline.Title, offline.Message));
                offline.Answer("OK");
                var main = StartOffline("Quarry", "Pump house");
                OpenMenu(main, "Data", "Upload");
                offline = L.WaitForDialog();
                Assert.Equal("There is no network connection.", offline.Message);
                offline.Answer("OK");
            }
            finally
            {
                Environment.SetEnvironmentVariable("NETWORK_OFFLINE", "0");
            }

            // Kept so the finally can point the app back at the fixture's server.
            var url = Environment.GetEnvironmentVariable("CLOUD_SERVICE_URL");
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            // A port that was free a moment ago and is now closed: the network is up, but no
            // server answers.
            Environment.SetEnvironmentVariable("CLOUD_SERVICE_URL", "http://127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port);
            listener.Stop();
            try
            {
                var login = SignIn(StartAtLogin(), "installer", "1111");
                WaitFor(() => Ui(() => login.UserNameEntry.ValidationText), t => t == "The server cannot be reached");
                Assert.False(Properties.ContainsUserSession);
            }
            finally
            {
                Environment.SetEnvironmentVariable("CLOUD_SERVICE_URL", url);
            }
        }

        [Fact]
        public void SignInsAndADownloadThatFailOnTheServerLeaveTheirPanelsReadyForAnotherTry()
        {
            // A server of its own: an installer of a company with no jobs and a user of a role the app does not know.
            string dataFile = Path.Combine(Path.GetDirectoryName(cloud.DataFile), "other.json");
            // Three users give three failures: an installer whose company has no jobs, a user
            // whose role the app does not know, and an inspector whose download meets a stopped
            // server.
            new CloudData { Users = new List<CloudUser>
            {
                new CloudUser { Id = "2", Name = "inspector", Role = "Inspector", CompanyId = "C1", AccessCode = "2222" },
                new CloudUser { Id = "6", Name = "nojobs", Role = "Installer", CompanyId = "C2", AccessCode = "6666" },
                new CloudUser { Id = "7", Name = "guest", Role = "Guest", CompanyId = "C1", AccessCode = "7777" }
            } }.Save(dataFile);
            // Waited on synchronously with Result, because this test method is not async.
            var server = CloudHost.Serve(dataFile).Result;
            var url = Environment.GetEnvironmentVariable("CLOUD_SERVICE_URL");
            Environment.SetEnvironmentVariable("CLOUD_SERVICE_URL", server.Urls.First());
            try
            {
                var main = StartOffline("Quarry", "Pump house");
                OpenMenu(main, "Data", "Upload");
                var access = L.WaitForPage<AccessCodeActionPanel>();
                bool Loading(Element panel) => Ui(() => All<OverlayLoadingView>(panel).Any(v => v.IsVisible));
                Fill(access.userNameEntry, "nojobs");
                Fill(access.accessCodeEntry, "6666");
                TapLit(access._loginButton);
                // A company with no jobs is reported as an invalid access code.
                WaitFor(() => Ui(() => access.accessCodeEntry.ValidationText), t => t == "The access code is not valid");
                // The loading overlay must clear so the panel accepts another try.
                WaitFor(() => Loading(access), loading => !loading);

                Fill(access.userNameEntry, "guest");
                Fill(access.accessCodeEntry, "7777");
                TapLit(access._loginButton);
                var error = L.WaitForDialog();
                Assert.Equal("Error", error.Title);
                error.Answer("OK");
                WaitFor(() => Loading(access), loading => !loading);

                // The inspector's download fails with the server gone; the job list takes taps again.
                Fill(access.userNameEntry, "inspector");
                Fill(access.accessCodeEntry, "2222");
                TapLit(access._loginButton);
                OpenMenu(L.WaitForPage<MainPage>(), "Data", "Download");
                var jobs = L.WaitForPage<JobSelectionActionPanel>();
                TapJob(jobs, "J1");
                // Stopped after the job list has loaded, so only the download fails.
                server.StopAsync().Wait();
                // shown becomes true at the first visibility change that leaves an overlay
                // visible; hidden becomes true only at a later change that hides it, so a hide
                // before any show does not count.
                bool shown = false, hidden = false;
                Ui(() =>
                {
                    foreach (var view in All<OverlayLoadingView>(jobs))
                        view.PropertyChanged += (sender, e) =>
                        {
                            if (e.PropertyName == "IsVisible")
                                (shown, hidden) = (shown || view.IsVisible, shown && !view.IsVisible);
                        };
                });
                TapLit(Ui(() => All<Button>(jobs).Single(b => b.AutomationId == "autoNextButton")));
                WaitFor(() => hidden, done => done);
                TapJob(jobs, "J1");
                // The tap flips J1's selection and it ends unselected, showing the list takes taps
                // again after the failure.
                WaitFor(() => Ui(() => All<JobItem>(jobs).Select(j => (DataModel.JobViewModel)j.BindingContext).Single(j => j.JobID == "J1").IsSelected), selected => !selected);
            }
            finally
            {
                Environment.SetEnvironmentVariable("CLOUD_SERVICE_URL", url);
                // Disposed in the finally, so this server is stopped even when an assertion fails.
                server.DisposeAsync().AsTask().Wait();
            }
        }

        List<string> GridSerials(MainPage main)
        {
            // Serials come from the view model's full crimp list, not from the cells on screen.
            return Ui(() => ((Controls.WelvebexGrid.WelvebexMainTableView)main.FindByName<ContentView>("gridContentView").Content).ViewModel.GetAllCrimps().Select(c => c.SerialNumber).ToList());
        }

        /// <summary>
        /// Polls every 50 ms and returns the first value that passes. After ten seconds it throws,
        /// giving the last value and a description of the current page.
        /// </summary>
        T WaitFor<T>(Func<T> read, Func<T, bool> done)
        {
            for (var until = DateTime.UtcNow.AddSeconds(10); ; Thread.Sleep(50))
            {
                var value = read();
                if (done(value))
                    return value;
                if (DateTime.UtcNow > until)
                    throw new TimeoutException("Still " + value + "; the activity shows " + Launcher.Describe(Ui(() => L.CurrentPage)));
            }
        }
    }
}
