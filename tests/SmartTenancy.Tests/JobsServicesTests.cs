/*
 * Exercises the tenant's menu sections end to end, along with staff acting for a tenant and the
 * offline and unreachable-server cases. A test may first edit the replacement server's data file,
 * then starts the app through AppStartTests.Run and logs in. It drives pages with the shared Tap,
 * Shows and Wait helpers and checks both what the pages show and what the server recorded. Edit
 * stops the server, rewrites its JSON and restarts it, either before a run or in the middle of one
 * so the app's reload can be seen. With sets PICK_PHOTO_FILE, GEO_POSITION or NETWORK_OFFLINE for
 * the length of a run. Workflow reads back the last recorded workflow so its parameters can be
 * checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Android.App;
using Android.Content;
using CmgrWcfService;
using SkiaSharp;
using SmartTenancy.Configuration;
using SmartTenancy.Droid;
using SmartTenancy.Pages;
using Xamarin.Forms;
using Xunit;
using static SmartTenancy.Tests.AppStartTests;

namespace SmartTenancy.Tests
{
    /// <summary>
    /// The tenant's service jobs (rents, repairs, contact form, documents, news, links), staff acting
    /// for a tenant, and the offline and unreachable-server paths, each run from the started app
    /// against the replacement server (tenant T1001 / tenant1, staff / staff1).
    /// </summary>
    [Collection("App")]
    public class JobsServicesTests
    {
        /// <summary>
        /// Given by xUnit; every test here edits, stops and restarts this one server, so each test
        /// must leave it running for the next.
        /// </summary>
        readonly CmgrServerFixture server;

        public JobsServicesTests(CmgrServerFixture server)
        {
            this.server = server;
        }

        static string Answer(Launcher app, string button)
        {
            // Waits for the next dialog, answers it with the named button and returns its text, so
            // callers can assert on the message of a dialog they have already closed.
            var dialog = app.WaitForDialog();
            dialog.Answer(button);
            return dialog.ToString();
        }

        static T Wait<T>(Launcher app, string shows) where T : Page
        {
            // The cast holds because the predicate accepts only a T; Shows is built for each
            // candidate page, so the match uses the same text the assertions read.
            return (T)app.WaitForPage(p => p is T && Shows(app, p).Contains(shows));
        }

        // Starts the app, runs the steps and stops the app.
        static void Start(Action<Launcher> steps)
        {
            AppStartTests.Run(ConfigurationName, app =>
            {
                // Every run started from this class waits up to 15 seconds.
                app.Timeout = TimeSpan.FromSeconds(15);
                steps(app);
            });
        }

        // Starts the app, logs in (as the tenant unless told otherwise) and runs the steps.
        static void Run(Action<Launcher> steps, string user = "T1001", string password = "tenant1")
        {
            Start(app =>
            {
                Login(app, user, password);
                steps(app);
            });
        }

        // Waits until the app has opened a link (the browser) ending so.
        static void Opened(Launcher app, string ending)
        {
            // The page argument is ignored: WaitForPage serves as a poll until the data of the
            // last started intent ends with the text. With no intent or no data, the empty string
            // cannot match a non-empty ending.
            app.WaitForPage(p => app.RunOnMainThread(() => Context.StartedIntents.LastOrDefault()?.Data?.ToString() ?? "").EndsWith(ending));
        }

        // Taps a menu tile and waits until its page shows the text.
        static Page Open(Launcher app, string tile, string shows)
        {
            // Waits for the main menu first, so callers must be back on it before opening another
            // tile.
            Tap(app, app.WaitForPage<MainMenuPage>(), tile);
            return Wait<Page>(app, shows);
        }

        // Sets an environment variable for the run of the steps.
        static void With(string name, string value, Action steps)
        {
            // The earlier value is restored even when the steps throw, and an earlier null removes
            // the variable again, so nested With calls unwind in order.
            string old = Environment.GetEnvironmentVariable(name);
            Environment.SetEnvironmentVariable(name, value);
            try
            {
                steps();
            }
            finally
            {
                Environment.SetEnvironmentVariable(name, old);
            }
        }

        // A 3000 x 2000 photo, as the gallery or camera hands it back.
        string Photo()
        {
            // The 32-digit hexadecimal Guid gives each call a new file beside the server's data
            // file, so photos never overwrite one another.
            string file = Path.Combine(Path.GetDirectoryName(server.DataFile), "smarttenancy-photo-" + Guid.NewGuid().ToString("N") + ".png");
            using (var bitmap = new SKBitmap(3000, 2000))
            using (var stream = File.Create(file))
            {
                bitmap.Erase(SKColors.Orange);
                // 3000 x 2000 is wider than the 1024 pixels the repair form sends, so the repair
                // test can see the scaling.
                bitmap.Encode(stream, SKEncodedImageFormat.Png, 100);
            }
            return file;
        }

        // The last workflow the server recorded: its type, participant and parameters.
        (string type, Guid participant, Dictionary<string, string> values) Workflow()
        {
            // Last throws when the server has recorded no workflow; ToDictionary throws on a
            // repeated parameter name, and a JSON null Value is kept as null.
            var w = server.Data().GetProperty("Workflows").EnumerateArray().Last();
            return (w.GetProperty("Type").GetString(), w.GetProperty("ParticipantId").GetGuid(),
                w.GetProperty("Parameters").EnumerateArray().ToDictionary(v => v.GetProperty("Name").GetString(), v => v.GetProperty("Value").GetString()));
        }

        [Fact]
        public void RentsShowBalanceTransactionsPaymentLinkAndARentsQuery()
        {
            Run(app =>
            {
                // The tile counts as open once the page shows the seeded rent row.
                var rents = Open(app, "Rents", "| Rent due | 125.50");
                // The balance is stored XML-serialised; it is turned back into a decimal and
                // expected after a pound sign.
                string balance = server.Participant("T1001").GetProperty("Fields").EnumerateArray().Single(f => f.GetProperty("Name").GetString() == "Balance").GetProperty("Value").GetString();
                // The seeded rent is dated seven days back, and the row shows the date as
                // day/month/year without leading zeros.
                DateTime due = DateTime.Today.AddDays(-7);
                var shows = Wait<RentsPage>(app, "£" + SerialisationHelper.XmlDeserializeFromString(balance, typeof(decimal)));
                Assert.Contains("label: T1001", Shows(app, shows));
                Assert.Contains("row: " + due.Day + "/" + due.Month + "/" + due.Year + " | Rent due | 125.50", Shows(app, shows));
                Assert.Contains("| Payment | -450.00", Shows(app, shows));

                // Payment opens a link rather than a page, so it is checked through its "/pay"
                // ending.
                Tap(app, rents, "Payment");
                Opened(app, "/pay");

                Tap(app, rents, "Contact Us");
                var form = app.WaitForPage<ContactUsPage>();
                // A transaction recorded meanwhile is listed on return, each earlier one still once.
                Edit((configuration, data) => data["Participants"].AsArray().First(p => (string)p["Username"] == "T1001")["Transactions"].AsArray().Add(
                    new JsonObject { ["Transaction_Date"] = DateTime.Today, ["Transaction_Type"] = "Refund", ["Transaction_Amount"] = -10.00m }));
                app.RunOnMainThread(() =>
                {
                    // The first picker is set to "Rents", and the page's only editor takes the
                    // message.
                    All<Picker>(form).First().SelectedItem = "Rents";
                    All<Editor>(form).Single().Text = "Can I pay fortnightly?";
                });
                Tap(app, form, "See Summary");
                // Yes submits the form; the app then returns to the rents page, which must now
                // list the refund added by the edit.
                Answer(app, "Yes");
                string listed = Shows(app, Wait<RentsPage>(app, "| Refund | -10.00"));
                // Equal first and last positions mean the payment row appears once, so the reload
                // did not append the earlier rows a second time.
                Assert.Equal(listed.IndexOf("| Payment | -450.00"), listed.LastIndexOf("| Payment | -450.00"));
                var workflow = Workflow();
                // The workflow must name the current participant and carry the text under
                // "Message".
                Assert.Equal(("Rents", Settings.ParticipantId, "Can I pay fortnightly?"), (workflow.type, workflow.participant, workflow.values["Message"]));
            });
        }

        [Fact]
        public void RepairRequestWithResizedPhotoLocationAndTimesIsRecorded()
        {
            // An electrician's week listed first for the same Monday, with no Monday times.
            Edit((configuration, data) =>
            {
                var times = configuration["repairMenuItem"]["repairTimes"].AsArray();
                // DeepClone is needed because a JsonNode can have only one parent; inserting the
                // same node a second time would throw.
                var electrical = times.Single(t => (string)t["jobType"] == "Electrical").DeepClone();
                electrical["monday"]["times"] = new JsonArray();
                // Index 0 puts the copy ahead of the seeded entries, so the 13:00 slot offered
                // later shows the chooser uses the plumbing entry's times, not the first entry's.
                times.Insert(0, electrical);
            });
            // The photo path and the position are set for the whole run and restored after it.
            With("PICK_PHOTO_FILE", Photo(), () => With("GEO_POSITION", "51.5,-0.12", () => Run(app =>
            {
                var repairs = Open(app, "Repairs", "R-1987: Status = Closed");
                // ToString("g") gives the current culture's short date and time, which is how the
                // page shows the seeded repair from three days back.
                string date = DateTime.Today.AddDays(-3).ToString("g");
                // The carriage returns are removed so the multi-line labels compare the same on
                // any line ending.
                Assert.Contains("R-2001: Status = Open\n  label: " + date + "\n  label: Springfield Plumbing\n  label: Kitchen tap leaking",
                    Shows(app, repairs).Replace("\r", ""));
                // The box views 5 wide must come green, then red, in page order.
                Assert.Equal(new[] { Color.Green, Color.Red }, app.RunOnMainThread(() => All<BoxView>(repairs).Where(b => b.WidthRequest == 5).Select(b => b.BackgroundColor).ToArray()));

                Tap(app, repairs, "Contact Us");
                var form = app.WaitForPage<RepairContactUsPage>();
                app.RunOnMainThread(() =>
                {
                    // The pickers in page order are location, category, sub-category and contact
                    // type, as the recorded values confirm.
                    var pickers = All<Picker>(form).ToList();
                    pickers[0].SelectedItem = "Kitchen";
                    pickers[1].SelectedItem = "Plumbing";
                    pickers[2].SelectedItem = "Leaking tap";
                    All<Editor>(form).Single().Text = "Water stands in the sink";
                    // Another location empties the sub-categories: nothing to send until one is chosen.
                    pickers[0].SelectedItem = "Bathroom";
                    Assert.False(Find<Button>(form, b => b.Text == "See Summary").IsEnabled || Find<Button>(form, b => b.Text == "Select a Time").IsEnabled);
                    pickers[1].SelectedItem = "Plumbing";
                    pickers[2].SelectedItem = "Blocked sink";
                    pickers[3].SelectedItem = "Phone Call";
                });
                // A repair recorded meanwhile is listed on return.
                Edit((configuration, data) => data["Participants"].AsArray().First(p => (string)p["Username"] == "T1001")["Repairs"].AsArray().Add(
                    new JsonObject { ["JobNumber"] = "R-2002", ["Status"] = "Open", ["Date"] = DateTime.Today, ["Contractor"] = "-", ["Description"] = "-" }));
                Tap(app, form, "Add Image");
                Answer(app, "Gallery");
                Tap(app, form, "Select a GeoLocation");
                // The position set by GEO_POSITION, 51.5,-0.12, is checked later as two separate
                // values.
                Assert.Contains("GeoLocation has been set", Answer(app, "OK"));

                Tap(app, form, "Select a Time");
                var chooser = app.WaitForPage<RepairTimeChooserPage>();
                // Only the 13:00 to 17:00 slot is chosen, so the form then reports 1 time
                // selected.
                Tap(app, chooser, "13:00:00 - 17:00:00");
                Tap(app, chooser, "Return Selected Times");
                Wait<RepairContactUsPage>(app, "button: 1 Times Selected");
                Tap(app, form, "See Summary");
                // The summary must show the final choices (Blocked sink, not Leaking tap) and the
                // one image.
                Assert.Contains("Sub-Category: Blocked sink\nMessage: Water stands in the sink\nImages Count: 1", Answer(app, "Yes"));
                Wait<RepairsPage>(app, "R-2002: Status = Open");

                var (type, participant, values) = Workflow();
                Assert.Equal(("Repairs", Settings.ParticipantId), (type, participant));
                Assert.Equal(new[] { "Bathroom", "Plumbing", "Blocked sink", "Plumbing", "Phone Call", "Water stands in the sink", "51.5", "-0.12" },
                    new[] { "Location", "Category", "SubCategory", "JobType", "ContactType", "Message", "LocationLatitude", "LocationLongitude" }.Select(k => values[k]));
                // Days to the next Monday are (1 - weekday + 7) % 7. On a Wednesday (3) that is (1
                // - 3 + 7) % 7 = 5; on a Monday it is 0, so today counts.
                DateTime monday = DateTime.Today.AddDays(((int)DayOfWeek.Monday - (int)DateTime.Today.DayOfWeek + 7) % 7);
                // Availability holds one line per chosen slot: the day, the first ten characters
                // of the date's default string, two spaces, the slot, and a CRLF.
                Assert.Equal("Monday - " + monday.ToString().Substring(0, 10) + "  13:00:00 - 17:00:00\r\n", values["Availability"]);
                string image = values["Image1"];
                Assert.True(image.StartsWith("%!Image1!%") && image.EndsWith("%!egamI1!%"));
                // Both markers are 10 characters long, so Substring(10, length - 20) leaves only
                // the Base64 body. The photo arrives 1024 wide with its ratio kept: 2000 * 1024 /
                // 3000 = 682.67, stored as 682.
                using (var sent = SKBitmap.Decode(Convert.FromBase64String(image.Substring(10, image.Length - 20))))
                    Assert.Equal((1024, 682), (sent.Width, sent.Height));
            })));
        }

        [Fact]
        public void ContactFormIsRecordedWithItsPhotoAndPosition()
        {
            // Kept so the sent image can be compared byte for byte with this file.
            string photo = Photo();
            With("PICK_PHOTO_FILE", photo, () => With("GEO_POSITION", "52.25,1.5", () => Run(app =>
            {
                var form = Open(app, "Contact Us", "See Summary");
                app.RunOnMainThread(() =>
                {
                    All<Picker>(form).First().SelectedItem = "General enquiry";
                    All<Editor>(form).Single().Text = "The bins were not collected";
                });
                Tap(app, form, "Add Image");
                Answer(app, "Camera");
                Tap(app, form, "Select a GeoLocation");
                Answer(app, "OK");
                Tap(app, form, "See Summary");
                // No communication preference is chosen, so the summary shows the default "No
                // Preference".
                Assert.Contains("Contact Type: General enquiry\nCommunication Preference: No Preference\nImages Count: 1", Answer(app, "Yes"));
                // After submitting, this form returns to the main menu.
                app.WaitForPage<MainMenuPage>();

                var (type, participant, values) = Workflow();
                // The contact form is recorded as a "Generic" workflow.
                Assert.Equal(("Generic", Settings.ParticipantId), (type, participant));
                Assert.Equal(new[] { "The bins were not collected", "General enquiry", "No Preference", "52.25", "1.5" },
                    new[] { "Message", "ContactType", "CommunicationType", "LocationLatitude", "LocationLongitude" }.Select(k => values[k]));
                // Unlike the repair form, this form sends the image unscaled: exactly the file's
                // bytes in Base64, between the same markers.
                Assert.Equal("%!Image1!%" + Convert.ToBase64String(File.ReadAllBytes(photo)) + "%!egamI1!%", values["Image1"]);
            })));
        }

        [Fact]
        public void DocumentDownloadsIntoTheFilesFolder()
        {
            Run(app =>
            {
                var page = Open(app, "Documents", "label: Tenancy agreement.txt");
                Tap(app, page, "Download");
                Answer(app, "Yes");
                Assert.Contains("Download Complete", Answer(app, "OK"));
                // The file is saved in the app's files folder under the document's own name.
                string saved = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "Tenancy agreement.txt");
                var document = server.Participant("T1001").GetProperty("Documents").EnumerateArray().Single();
                // Single requires the tenant to have exactly one document, and the saved bytes
                // must equal its Base64 data.
                Assert.Equal(document.GetProperty("Data").GetBytesFromBase64(), File.ReadAllBytes(saved));
            });
        }

        // Changes the server's data (the first configuration's menu items, then the whole data), the server stopped meanwhile.
        void Edit(Action<JsonNode, JsonNode> change)
        {
            // The data file is rewritten while the server is down, and Restart brings the server
            // back to serve the edited data.
            server.Stop();
            var data = JsonNode.Parse(File.ReadAllText(server.DataFile));
            // The change receives the first configuration's Configuration node and the whole root
            // and edits them in place; the root is then written back as JSON.
            change(data["Configurations"][0]["Configuration"], data);
            File.WriteAllText(server.DataFile, data.ToJsonString());
            server.Restart();
        }

        [Fact]
        public void NewsListsTheNewest30FeedItemsAndOpensAnArticle()
        {
            // 29 older items besides the two of the seed: one too many for the page; and a second feed whose server never answers.
            using var silent = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            // Port 0 lets the system choose a free port; the listener takes connections into its
            // backlog but never accepts or answers them.
            silent.Start();
            Edit((configuration, data) =>
            {
                // Notice i is dated 10 + i days back, so Notice 29 (39 days) is the oldest and the
                // one the page drops, and Notice 28 is the last one shown.
                for (int i = 1; i <= 29; i++)
                    data["News"].AsArray().Add(new JsonObject { ["Title"] = "Notice " + i, ["Link"] = "http://example.org/" + i, ["Description"] = "-", ["PubDate"] = DateTime.Today.AddDays(-10 - i), ["Guid"] = "notice-" + i });
                // The feed's URL points at the silent listener's loopback port.
                configuration["newsMenuItem"]["newsfeeds"].AsArray().Add(new JsonObject { ["title"] = "Silent news", ["url"] = "http://" + silent.LocalEndpoint + "/rss", ["colour"] = "#ff0000" });
            });
            Run(app =>
            {
                // The tab shows (the app takes steps) while the feeds load; the silent one, failing, adds nothing.
                Tap(app, app.WaitForPage<MainMenuPage>(), "News");
                app.WaitForPage<SmartTenancy.NewsPages.NewsRSSTabPage>();
                // The listener is stopped only after the tab page appears, so the tab is shown
                // while that feed is still pending.
                silent.Stop();
                var page = Wait<Page>(app, "label: Notice 28");
                string shows = Shows(app, page);
                // Items run newest first: the two seed items, then the notices. "Notice 1\n"
                // includes the newline so that "Notice 10" to "Notice 19" do not match.
                Assert.True(shows.IndexOf("Summer fun day") < shows.IndexOf("New repairs line") && shows.IndexOf("New repairs line") < shows.IndexOf("Notice 1\n"));
                Assert.DoesNotContain("Notice 29", shows);
                // Tapping the article's description asks whether to follow its link.
                Tap(app, page, "Join us on the green for the residents' fun day.");
                Assert.Contains("Follow Link", Answer(app, "Yes"));
                Opened(app, "/news/1");
            });
        }

        [Fact]
        public void UsefulLinkOpensInTheBrowser()
        {
            // A link given as a phone number, no address.
            Edit((configuration, data) => configuration["usefulMenuItem"]["links"].AsArray().Add(new JsonObject { ["displayName"] = "Call us", ["url"] = "0123 456 789" }));
            Run(app =>
            {
                var page = Open(app, "Useful Links", "label: Springfield Homes");
                Assert.Contains("label: Office hours: Monday to Friday, 9am to 5pm.", Shows(app, page));
                Tap(app, page, "Call us");
                Answer(app, "Yes");
                // A phone number is not opened; the app reports an invalid link instead.
                Assert.Contains("This is an invalid link.", Answer(app, "Ok"));
                Tap(app, page, "Springfield Homes");
                Answer(app, "Yes");
                // The expected link is the first link of the first configuration, as stored on the
                // server.
                string link = server.Data().GetProperty("Configurations")[0].GetProperty("Configuration").GetProperty("usefulMenuItem").GetProperty("links")[0].GetProperty("url").GetString();
                Opened(app, link);
            });
        }

        [Fact]
        public void StaffChoosesATenantAndSeesTheirRepairs()
        {
            Run(app =>
            {
                // Null until the participant list has loaded.
                Func<Page, Button> tenant = p => All<Button>(p).FirstOrDefault(b => b.Text.EndsWith("(T1001)"));
                // The button lookup runs on the main thread, where the page's elements are read.
                var staff = app.WaitForPage(p => p is StaffPage && app.RunOnMainThread(() => tenant(p)) != null);
                Tap(app, staff, app.RunOnMainThread(() => tenant(staff).Text));
                Open(app, "Repairs", "R-2001: Status = Open");
                // Acting for the tenant sets ParticipantId to that tenant's Id on the server.
                Assert.Equal(server.Participant("T1001").GetProperty("Id").GetGuid(), Settings.ParticipantId);
            }, "staff", "staff1");
        }

        [Fact]
        public void WithoutNetworkTheAppSaysSoAtStartAndInASection()
        {
            // Offline from the start: the first dialog reports the failed connection, and the
            // error page follows.
            With("NETWORK_OFFLINE", "1", () => Start(app =>
            {
                Assert.Contains("Internet Connection Failed", Answer(app, "Ok"));
                Wait<ErrorPage>(app, "Please restart the App.");
            }));
            Run(app =>
            {
                var menu = app.WaitForPage<MainMenuPage>();
                // Only the tap on Documents runs offline; the login before it had the network.
                With("NETWORK_OFFLINE", "1", () =>
                {
                    Tap(app, menu, "Documents");
                    Assert.Contains("Internet Connection Failed", Answer(app, "Ok"));
                    Wait<ErrorPage>(app, "Please restart the App.");
                });
            });
        }

        [Fact]
        public void AnUnreachableServerShowsTheErrorPage()
        {
            Action<Launcher> unreachable = app =>
            {
                Assert.Contains("Cannot Reach Server", Answer(app, "Ok"));
                Wait<ErrorPage>(app, "Please restart the App.");
            };
            // Stopped before the start so the app's first request fails; restarted in finally so
            // later tests find it running.
            server.Stop();
            try
            {
                Start(unreachable);
            }
            finally
            {
                server.Restart();
            }
            Run(app =>
            {
                var menu = app.WaitForPage<MainMenuPage>();
                // Stopped only after the menu has loaded, so the Rents section is the one that
                // meets the unreachable server and shows the same dialog and error page.
                server.Stop();
                try
                {
                    Tap(app, menu, "Rents");
                    unreachable(app);
                }
                finally
                {
                    server.Restart();
                }
            });
        }
    }
}
