using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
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
        readonly string dir = Directory.CreateTempSubdirectory("cloud").FullName;
        WebApplication server;

        public string DataFile
        {
            get { return Path.Combine(dir, "data.json"); }
        }

        public CloudData Data
        {
            get { return CloudData.Load(DataFile); }
        }

        public async Task InitializeAsync()
        {
            server = Server.Build(new[] { "--urls=http://127.0.0.1:0", "--CLOUD_DATA_FILE=" + DataFile, "--Logging:LogLevel:Default=Warning" });
            await server.StartAsync();
            Environment.SetEnvironmentVariable("CLOUD_SERVICE_URL", server.Urls.First());
        }

        public async Task DisposeAsync()
        {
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

        public JobsCloudTests(AppHost host, CloudHost cloud)
        {
            this.host = host;
            this.cloud = cloud;
        }

        Launcher L
        {
            get { return host.Launcher; }
        }

        T Ui<T>(Func<T> step)
        {
            return L.RunOnMainThread(step);
        }

        void Ui(Action step)
        {
            L.RunOnMainThread(step);
        }

        static IEnumerable<T> All<T>(Element element)
        {
            return AppHost.Descendants(element).OfType<T>();
        }

        void Tap(Button button)
        {
            Ui(() => ((IButtonController)button).SendClicked());
        }

        /// <summary>
        /// Taps the button once it shows at full strength, as the panels light it when their fields are filled.
        /// </summary>
        void TapLit(Button button)
        {
            WaitFor(() => Ui(() => button.Opacity), o => o == 1);
            Tap(button);
        }

        void Tap(Page page, string text)
        {
            Tap(Ui(() => All<Button>(page).First(b => b.Text == text)));
        }

        void Fill(MobTextBox box, string text)
        {
            Ui(() => All<Entry>(box).Single().Text = text);
        }

        /// <summary>
        /// Starts the app past the EULA with no stored session: the login page.
        /// </summary>
        LoginActionPanel StartAtLogin()
        {
            host.Start().WaitForPage(page => page != null);
            // The database is ready (its crimp types seeded) before the app is started again.
            host.Run(AppHost.App.LocalDatabase.GetCrimpTypes);
            Ui(() =>
            {
                Xamarin.Forms.Application.Current.Properties["FirstRun"] = "true";
                Xamarin.Forms.Application.Current.Properties.Remove("UserSessionKey");
                return Xamarin.Forms.Application.Current.SavePropertiesAsync();
            });
            return host.Start().WaitForPage<LoginActionPanel>();
        }

        LoginActionPanel SignIn(LoginActionPanel login, string user, string code)
        {
            Fill(login.UserNameEntry, user);
            Fill(login.AccessCodeEntry, code);
            Tap(login.NextButton);
            return login;
        }

        [Fact]
        public void FirstStartShowsTheEulaAndAcceptingLeadsToTheLoginForGood()
        {
            var privacy = host.Start(firstStart: true).WaitForPage<PrivacyPage>();
            Assert.Contains("END USER", Ui(() => ((HtmlWebViewSource)All<LicenseViewerControl>(privacy).Single().Source).Html), StringComparison.OrdinalIgnoreCase);
            Assert.False(Ui(() => privacy.FindByName<Button>("btnAccept").IsEnabled));
            Ui(() => privacy.FindByName<Switch>("switchAccept").IsToggled = true);
            Tap(Ui(() => privacy.FindByName<Button>("btnAccept")));
            L.WaitForPage<LoginActionPanel>();
            host.Start().WaitForPage<LoginActionPanel>();
        }

        [Fact]
        public void EachRoleSignsInWithUserNameAndAccessCodeAndLandsWhereItsRoleLeads()
        {
            foreach (var (user, code, role, grid) in new[] { ("installer", "1111", Role.Installer, typeof(Controls.WelvebexGrid.InstallerGrid)), ("inspector", "2222", Role.Inspector, typeof(Controls.WelvebexGrid.InspectorGrid)), ("supervisor", "3333", Role.Supervisor, typeof(Controls.WelvebexGrid.InspectorGrid)) })
            {
                SignIn(StartAtLogin(), user, code);
                var main = L.WaitForPage<MainPage>();
                Assert.Contains("User: " + user, Launcher.Describe(main));
                Assert.IsType(grid, Ui(() => main.FindByName<ContentView>("gridContentView").Content));
                Assert.Equal(role != Role.Inspector, Ui(() => main.ToolbarItems.Any(t => t.Text == "Stats")));
                var session = Properties.UserSession;
                Assert.Equal((user, role, false, null), (session.Username, session.Role, session.IsOffline, session.InstallerWorkID));
                Assert.False(string.IsNullOrEmpty(session.AccessToken));
            }
        }

        MainPage StartOffline(string site, string job)
        {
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
            Assert.Equal((true, Role.Installer, "", "Quarry", "Pump house"), (session.IsOffline, session.Role, work.JobID, work.SiteName, work.JobName));
        }

        Crimp AddCrimp(int workID, string sn)
        {
            var crimp = new Crimp { SN = sn, ToolID = "CT 9", TypeID = 1, Size = "4/0", SizeUnit = "AWG", WorkID = workID, Timestamp = new DateTime(2024, 5, 1, 9, 0, 0).AddMinutes(sn.GetHashCode() % 500), IsGood = true, CreatedBy = "ann" };
            host.Run(() => AppHost.App.LocalDatabase.SaveCrimp(crimp));
            return crimp;
        }

        void OpenMenu(MainPage main, string menu, string item)
        {
            Tap(main, menu);
            Tap(main, item);
        }

        T Answer<T>(string button) where T : Page
        {
            L.WaitForDialog().Answer(button);
            return L.WaitForPage<T>();
        }

        [Fact]
        public void UploadFromAnOfflineSessionAsksForTheAccessCodeThenUploads()
        {
            var main = StartOffline("Quarry", "Pump house");
            var crimp = AddCrimp(Properties.UserSession.InstallerWorkID.Value, "OFF-1");
            OpenMenu(main, "Data", "Upload");
            var access = L.WaitForPage<AccessCodeActionPanel>();
            Fill(access.userNameEntry, "installer");
            Fill(access.accessCodeEntry, "1111");
            TapLit(access._loginButton);

            // The manual work has no cloud job: its row warns until a job is chosen for it.
            var upload = L.WaitForPage<UploadActionPanel>();
            var row = WaitFor(() => Ui(() => All<WorkSetItem>(upload).SingleOrDefault()), r => r != null);
            Assert.True(Ui(() => row.IsWarningDisplayed));
            Ui(() => ((TapGestureRecognizer)row.GestureRecognizers.Single()).SendTapped(row));
            var jobs = L.WaitForPage<JobSelectionActionPanel>();
            TapJob(jobs, "J3");
            Tap(Ui(() => All<Button>(jobs).Single(b => b.AutomationId == "autoNextButton")));
            upload = L.WaitForPage<UploadActionPanel>();
            row = WaitFor(() => Ui(() => All<WorkSetItem>(upload).SingleOrDefault()), r => r != null && !r.IsWarningDisplayed);
            Tap(Ui(() => All<Button>(upload).Single(b => b.AutomationId == "autoNextButton")));
            Answer<MainPage>("OK");

            Assert.Contains(cloud.Data.Measurements["J3"], m => (string)m["Connection"]["SerialNumber"] == "OFF-1");
            Assert.NotNull(host.Run(() => AppHost.App.LocalDatabase.GetCrimp(crimp.ID)).DateUploaded);
            Assert.False(Properties.UserSession.IsOffline);
        }

        void TapJob(JobSelectionActionPanel panel, string jobID)
        {
            var item = WaitFor(() => Ui(() => All<JobItem>(panel).FirstOrDefault(j => ((DataModel.JobViewModel)j.BindingContext).JobID == jobID)), j => j != null);
            Ui(() => ((TapGestureRecognizer)item.GestureRecognizers.Single()).SendTapped(item));
        }

        MainPage ChooseJob(MainPage main, string jobID)
        {
            OpenMenu(main, "Menu", "Select job");
            var jobs = L.WaitForPage<JobSelectionActionPanel>();
            TapJob(jobs, jobID);
            Tap(Ui(() => All<Button>(jobs).Single(b => b.AutomationId == "autoNextButton")));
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
                var saved = await DependencyService.Get<Services.Interfaces.IPicturePicker>().SavePhoto(null, new byte[] { 0xFF, 0xD8, 7 }, Guid.NewGuid() + ".jpg");
                await AppHost.App.LocalDatabase.SaveCrimpPicture(new CrimpPicture { CrimpID = crimps[0].ID, FilePath = saved.PictureFilePath, FileSize = 3, CreateDate = DateTime.Now });
                return saved.PictureFilePath;
            });

            OpenMenu(main, "Data", "Upload");
            var upload = L.WaitForPage<UploadActionPanel>();
            WaitFor(() => Ui(() => All<WorkSetItem>(upload).Count()), n => n > 0);
            Tap(Ui(() => All<Button>(upload).Single(b => b.AutomationId == "autoNextButton")));
            var done = L.WaitForDialog();
            Assert.Equal("2 crimps and 1 pictures uploaded.", done.Message);
            done.Answer("OK");
            L.WaitForPage<MainPage>();

            var data = cloud.Data;
            Assert.Equal(new[] { "UP-1", "UP-2" }, data.Measurements["J1"].Select(m => (string)m["Connection"]["SerialNumber"]).Where(sn => sn.StartsWith("UP")).OrderBy(sn => sn));
            var kept = data.Pictures.Single(p => p.Fields["SerialNumber"] == "UP-1");
            Assert.Equal(new byte[] { 0xFF, 0xD8, 7 }, File.ReadAllBytes(Path.Combine(cloud.DataFile + ".pictures", kept.StoredAs)));
            Assert.All(crimps, c => Assert.NotNull(host.Run(() => AppHost.App.LocalDatabase.GetCrimp(c.ID)).DateUploaded));
            Assert.NotNull(host.Run(() => AppHost.App.LocalDatabase.GetPicturesByCrimpID(crimps[0].ID)).Single().DateUploaded);
            Assert.False(File.Exists(photo));

            // An inspector downloads the job: its measurements land in the local database and the grid.
            SignIn(StartAtLogin(), "inspector", "2222");
            main = L.WaitForPage<MainPage>();
            OpenMenu(main, "Data", "Download");
            var jobs = L.WaitForPage<JobSelectionActionPanel>();
            TapJob(jobs, "J1");
            Tap(Ui(() => All<Button>(jobs).Single(b => b.AutomationId == "autoNextButton")));
            main = L.WaitForPage<MainPage>();
            var local = host.Run(() => AppHost.App.LocalDatabase.GetWorks(Role.Inspector)).Where(w => w.WorkData.JobID == "J1").SelectMany(w => w.Crimps);
            Assert.Contains(local, c => c.SN == "UP-1" && c.IsFromCloud);
            var grid = Ui(() => (Controls.WelvebexGrid.WelvebexMainTableView)main.FindByName<ContentView>("gridContentView").Content);
            WaitFor(() => Ui(() => grid.ViewModel.GetAllCrimps().Select(c => c.SerialNumber).ToList()), sns => sns.Contains("UP-2"));
        }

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
