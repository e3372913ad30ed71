using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using CmgrWcfService;
using Ixvirio.Cmgr.Logging;
using SmartTenancy.Helpers;
using SmartTenancy.Service.CmgrWebService;
using Xunit;

namespace SmartTenancy.Tests
{
    /// <summary>
    /// The app's calls through WebService against the replacement server. Seed data: configuration
    /// "Springfield Homes", tenant T1001 / tenant1, staff / staff1.
    /// </summary>
    [Collection("App")]
    public class WebServiceTests
    {
        const string ConfigurationName = "Springfield Homes";
        readonly CmgrServerFixture server;

        public WebServiceTests(CmgrServerFixture server)
        {
            this.server = server;
        }

        // Starts a call and waits for the completion event it raises.
        static async Task<T> Call<T>(Action<EventHandler<T>> add, Action<EventHandler<T>> remove, Action start) where T : AsyncCompletedEventArgs
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<T> handler = (s, e) => done.TrySetResult(e);
            add(handler);
            try
            {
                start();
                return await done.Task.WaitAsync(TimeSpan.FromSeconds(60));
            }
            finally
            {
                remove(handler);
            }
        }

        static Task<IsValidUserCompletedEventArgs> Login(string user, string password)
        {
            return Call<IsValidUserCompletedEventArgs>(h => WebService.IsValidUserCompleted += h, h => WebService.IsValidUserCompleted -= h,
                () => WebService.IsValidUserAsync(user, password, ConfigurationName));
        }

        static async Task<Guid> Tenant()
        {
            return (await Login("T1001", "tenant1")).Result.Id;
        }

        [Fact]
        public async Task ConfigurationLoadsWithEveryMenuAndItsNewsFeed()
        {
            var names = await Call<GetConfigurationNamesCompletedEventArgs>(h => WebService.GetConfigurationNamesCompleted += h,
                h => WebService.GetConfigurationNamesCompleted -= h, () => WebService.GetConfigurationNamesAsync());
            Assert.Equal(new[] { ConfigurationName, CmgrServerFixture.SecondConfigurationName }, names.Result);

            var e = await Call<GetConfigurationCompletedEventArgs>(h => WebService.GetConfigurationCompleted += h,
                h => WebService.GetConfigurationCompleted -= h, () => WebService.GetConfigurationAsync(ConfigurationName));
            var config = e.Result.Configuration;
            Assert.Equal(ConfigurationName, config.reference);
            Assert.NotEmpty(e.Result.Languages);
            Assert.Contains(e.Result.UserDefinedFields, f => f.Name == "Bedrooms");
            Assert.Contains(config.profileMenuItem.profileFields, f => f.fieldName == "BirthDate");
            Assert.NotEmpty(config.repairMenuItem.repairLocations[0].categories[0].subcategorys);
            Assert.NotEmpty(config.repairMenuItem.repairTimes[0].monday.times);
            Assert.NotEmpty(config.contactMenuItem.contactEmailTypes);
            Assert.NotEmpty(config.usefulMenuItem.links);
            Assert.All(new Ixvirio.Cmgr.Configuration.BaseMenuItem[] { config.messagesMenuItem, config.rentsMenuItem, config.documentsMenuItem, config.newsMenuItem },
                m => Assert.False(string.IsNullOrEmpty(m.caption)));

            // The news page reads each feed the same way.
            using (var reader = XmlReader.Create(config.newsMenuItem.newsfeeds[0].url))
            {
                var items = XDocument.Load(reader).Element("rss").Element("channel").Elements("item").ToList();
                Assert.NotEmpty(items);
                Assert.All(items, i => DateTime.Parse(i.Element("pubDate").Value));
            }

            // An unknown name comes back as an error, which the app turns into its error page.
            var unknown = await Call<GetConfigurationCompletedEventArgs>(h => WebService.GetConfigurationCompleted += h,
                h => WebService.GetConfigurationCompleted -= h, () => WebService.GetConfigurationAsync("No such housing"));
            Assert.NotNull(unknown.Error);
        }

        [Fact]
        public async Task LoginChecksCredentialsForTenantsAndStaff()
        {
            var tenant = (await Login("T1001", "tenant1")).Result;
            Assert.NotEqual(Guid.Empty, tenant.Id);
            Assert.True(tenant.IsValidParticipant == true);
            Assert.False(tenant.IsStaff);

            var staff = (await Login("staff", "staff1")).Result;
            Assert.True(staff.IsValidParticipant == true);
            Assert.True(staff.IsStaff);

            var wrong = (await Login("T1001", "nope")).Result;
            Assert.Equal(Guid.Empty, wrong.Id);
            Assert.Null(wrong.IsValidParticipant);
        }

        [Fact]
        public async Task ProfileUpdateIsReadBack()
        {
            Guid id = await Tenant();
            Func<Task<ParticipantField[]>> read = async () => (await Call<GetServiceParticipantCompletedEventArgs>(h => WebService.GetServiceParticipantCompleted += h,
                h => WebService.GetServiceParticipantCompleted -= h, () => WebService.GetServiceParticipantAsync(id))).Result;

            var fields = await read();
            Func<string, Type, object> value = (name, type) => SerialisationHelper.XmlDeserializeFromString(fields.Single(f => f.Name == name).Value, type);
            Assert.Equal("Green", value("LastName", typeof(string)));
            Assert.Equal(new DateTime(1980, 4, 12), value("BirthDate", typeof(DateTime)));

            var update = new[]
            {
                new ParticipantField { Name = "FirstName", Type = "String", Value = SerialisationHelper.XmlSerializeToString("Alexandra") },
                new ParticipantField { Name = "BirthDate", Type = "DateTime", Value = SerialisationHelper.XmlSerializeToString(new DateTime(1981, 5, 6)) },
                new ParticipantField { Name = "ReceiveNewsletter", Type = "Boolean", Value = SerialisationHelper.XmlSerializeToString(false) },
                new ParticipantField { Name = "Bedrooms", Type = "Int32", Value = SerialisationHelper.XmlSerializeToString(3) },
                new ParticipantField { Name = "Balance", Type = "Decimal", Value = SerialisationHelper.XmlSerializeToString(99.95m) }
            };
            var updated = await Call<UpdateProfileCompletedEventArgs>(h => WebService.UpdateProfileCompleted += h,
                h => WebService.UpdateProfileCompleted -= h, () => WebService.UpdateProfileAsync(update, id, false));
            Assert.True(updated.Result);

            fields = await read();
            Assert.Equal("Alexandra", value("FirstName", typeof(string)));
            Assert.Equal(new DateTime(1981, 5, 6), value("BirthDate", typeof(DateTime)));
            Assert.Equal(false, value("ReceiveNewsletter", typeof(bool)));
            Assert.Equal(3, value("Bedrooms", typeof(int)));
            Assert.Equal(99.95m, value("Balance", typeof(decimal)));
        }

        [Fact]
        public async Task AnsweredMessageIsReadAndKeepsItsResponse()
        {
            Guid id = await Tenant();
            var list = await Call<GetMessagesCompletedEventArgs>(h => WebService.GetMessagesCompleted += h,
                h => WebService.GetMessagesCompleted -= h, () => WebService.GetMessagesAsync(id));
            var unread = list.Result.First(m => m.Status.ToString() != "SmartPhoneRead");

            var message = (await Call<GetMessageCompletedEventArgs>(h => WebService.GetMessageCompleted += h,
                h => WebService.GetMessageCompleted -= h, () => WebService.GetMessageAsync(id, unread.ID))).Result;
            Assert.False(string.IsNullOrEmpty(message.Body));
            string answer = message.Responses == "Freeform" ? "Thursday suits me" : message.Responses.Split(':')[0];

            var sent = await Call<SetMessageFromResponseCompletedEventArgs>(h => WebService.SetMessageFromResponseCompleted += h,
                h => WebService.SetMessageFromResponseCompleted -= h, () => WebService.SetMessageFromResponseAsync(id, unread.ID, answer));
            Assert.True(sent.Result);

            list = await Call<GetMessagesCompletedEventArgs>(h => WebService.GetMessagesCompleted += h,
                h => WebService.GetMessagesCompleted -= h, () => WebService.GetMessagesAsync(id));
            Assert.Equal("SmartPhoneRead", list.Result.Single(m => m.ID == unread.ID).Status.ToString());
            var stored = server.Data().GetProperty("Participants").EnumerateArray().SelectMany(p => p.GetProperty("Messages").EnumerateArray())
                .Single(m => m.GetProperty("ID").GetGuid() == unread.ID);
            Assert.Equal(answer, stored.GetProperty("Response").GetString());
        }

        [Fact]
        public async Task WorkflowIsRecordedWithItsParameters()
        {
            Guid id = await Tenant();
            string photo = "%!Image1!%" + Convert.ToBase64String(new byte[3 * 1024 * 1024]) + "%!egamI1!%";
            var values = new[]
            {
                new DictionaryValue { Name = "Location", Value = "Kitchen" },
                new DictionaryValue { Name = "Message", Value = "Tap drips all night" },
                new DictionaryValue { Name = "Image1", Value = photo }
            };
            var e = await Call<TriggerWorkflowCompletedEventArgs>(h => WebService.TriggerWorkflowCompleted += h,
                h => WebService.TriggerWorkflowCompleted -= h, () => WebService.TriggerWorkflowAsync(id, WorkflowType.Repairs, values));
            Assert.True(e.Result);

            var recorded = server.Data().GetProperty("Workflows").EnumerateArray().Last();
            Assert.Equal("Repairs", recorded.GetProperty("Type").GetString());
            Assert.Equal(id, recorded.GetProperty("ParticipantId").GetGuid());
            var parameters = recorded.GetProperty("Parameters").EnumerateArray().ToDictionary(p => p.GetProperty("Name").GetString(), p => p.GetProperty("Value").GetString());
            Assert.Equal("Tap drips all night", parameters["Message"]);
            Assert.Equal(photo, parameters["Image1"]);
        }

        [Fact]
        public async Task DocumentIsListedWithoutDataAndDownloadedWithIt()
        {
            Guid id = await Tenant();
            var list = await Call<GetDocumentWithoutDataCompletedEventArgs>(h => WebService.GetDocumentWithoutDataCompleted += h,
                h => WebService.GetDocumentWithoutDataCompleted -= h, () => WebService.GetDocumentWithoutDataAsync(id));
            var listed = Assert.Single(list.Result);
            Assert.Null(listed.Data);

            var e = await Call<DownloadDocumentCompletedEventArgs>(h => WebService.DownloadDocumentCompleted += h,
                h => WebService.DownloadDocumentCompleted -= h, () => WebService.DownloadDocumentAsync(listed.Id));
            Assert.Equal(listed.Filename + listed.Extension, e.Result.Filename + e.Result.Extension);
            Assert.StartsWith("Tenancy agreement", Encoding.UTF8.GetString(e.Result.Data));
        }

        [Fact]
        public async Task ContactLogIsAddedThenListed()
        {
            Guid id = await Tenant();
            var log = new ContactLogEntry
            {
                id = Guid.NewGuid(), author = "pat.officer", user_context = "Springfield Homes", summary = "Phone call",
                description = "Asked about the gas check.", time = DateTime.Now, source = ContentSource.TenantClient
            };
            var added = await Call<AsyncCompletedEventArgs>(h => WebService.AddContactLogCompleted += h,
                h => WebService.AddContactLogCompleted -= h, () => WebService.AddContactLogAsync(log, id));
            Assert.Null(added.Error);

            var e = await Call<GetAllContactLogEntriesCompletedEventArgs>(h => WebService.GetAllContactLogEntriesCompleted += h,
                h => WebService.GetAllContactLogEntriesCompleted -= h, () => WebService.GetAllContactLogEntriesAsync(id));
            var listed = e.Result.Single(l => l.id == log.id);
            Assert.Equal(log.summary, listed.summary);
            Assert.Equal(log.description, listed.description);
            Assert.Equal(log.author, listed.author);
            Assert.Equal(ContentSource.TenantClient, listed.source);
            Assert.Equal(log.time, listed.time);
        }

        [Fact]
        public async Task UnRegisterDeviceRemovesTheRegistration()
        {
            Guid id = await Tenant();
            Func<bool, Task> waitFor = async registered =>
            {
                for (int i = 0; ; i++)
                {
                    var e = await Call<CheckIfDeviceRegisteredCompletedEventArgs>(h => WebService.CheckIfDeviceRegisteredCompleted += h,
                        h => WebService.CheckIfDeviceRegisteredCompleted -= h, () => WebService.CheckIfDeviceRegisteredAsync(id, "device-1"));
                    if (e.Result == registered)
                        return;
                    Assert.True(i < 50, "registration stays " + e.Result);
                    await Task.Delay(100);
                }
            };
            ServiceHelper.RegisterDevice(id, "token-1", "device-1", "GCM");
            await waitFor(true);
            ServiceHelper.UnRegisterDevice(id, "token-1", "device-1", "GCM");
            await waitFor(false);
        }
    }
}
