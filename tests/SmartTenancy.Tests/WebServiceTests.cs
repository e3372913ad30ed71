/*
 * These tests call WebService's event-based async operations directly, turning each into a Task
 * with Call. They check the results from the completion event args and, for workflows, from the
 * server's stored data. Tenant logs in as T1001 to get the participant Guid that the profile and
 * workflow calls need. The completion handler is attached before each call starts and detached
 * afterwards, so a fast completion is not missed and the static events do not gather handlers
 * across tests.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using CmgrWcfService;
using SmartTenancy.Service.CmgrWebService;
using Xunit;

namespace SmartTenancy.Tests
{
    /// <summary>
    /// The app's calls through WebService against the replacement server: the configuration (and an
    /// unknown one), profile values of every type, a large workflow. Seed data: configuration
    /// "Springfield Homes", tenant T1001 / tenant1.
    /// </summary>
    [Collection("App")]
    public class WebServiceTests
    {
        /// <summary>
        /// The same name AppStartTests uses, so both classes work against the same seeded
        /// configuration.
        /// </summary>
        const string ConfigurationName = AppStartTests.ConfigurationName;
        readonly CmgrServerFixture server;

        public WebServiceTests(CmgrServerFixture server)
        {
            this.server = server;
        }

        // Starts a call and waits for the completion event it raises.
        static async Task<T> Call<T>(Action<EventHandler<T>> add, Action<EventHandler<T>> remove, Action start) where T : AsyncCompletedEventArgs
        {
            // RunContinuationsAsynchronously keeps the awaiting test from running its continuation
            // inside the event raise.
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            // TrySetResult takes the first completion and ignores any later raise of the same
            // static event before the handler is removed.
            EventHandler<T> handler = (s, e) => done.TrySetResult(e);
            add(handler);
            try
            {
                // Started only after the handler is attached, so even a completion raised
                // synchronously is caught.
                start();
                // WaitAsync throws TimeoutException after 60 seconds; the finally block still
                // detaches the handler.
                return await done.Task.WaitAsync(TimeSpan.FromSeconds(60));
            }
            finally
            {
                remove(handler);
            }
        }

        static async Task<Guid> Tenant()
        {
            // A valid login's result carries the participant's Guid in Id.
            return (await Call<IsValidUserCompletedEventArgs>(h => WebService.IsValidUserCompleted += h, h => WebService.IsValidUserCompleted -= h,
                () => WebService.IsValidUserAsync("T1001", "tenant1", ConfigurationName))).Result.Id;
        }

        [Fact]
        public async Task ConfigurationLoadsWithEveryMenuAndItsNewsFeed()
        {
            var names = await Call<GetConfigurationNamesCompletedEventArgs>(h => WebService.GetConfigurationNamesCompleted += h,
                h => WebService.GetConfigurationNamesCompleted -= h, () => WebService.GetConfigurationNamesAsync());
            // The expected names must come back in exactly this order.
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
            // These menus are checked only for having a caption.
            Assert.All(new Ixvirio.Cmgr.Configuration.BaseMenuItem[] { config.messagesMenuItem, config.rentsMenuItem, config.documentsMenuItem, config.newsMenuItem },
                m => Assert.False(string.IsNullOrEmpty(m.caption)));

            // The news page reads each feed the same way.
            using (var reader = XmlReader.Create(config.newsMenuItem.newsfeeds[0].url))
            {
                // The channel's items are read from the rss element; a missing rss or channel
                // element throws and fails the test.
                var items = XDocument.Load(reader).Element("rss").Element("channel").Elements("item").ToList();
                Assert.NotEmpty(items);
                // DateTime.Parse throws on any pubDate it cannot read, which fails the test.
                Assert.All(items, i => DateTime.Parse(i.Element("pubDate").Value));
            }

            // An unknown name comes back as an error, which the app turns into its error page.
            var unknown = await Call<GetConfigurationCompletedEventArgs>(h => WebService.GetConfigurationCompleted += h,
                h => WebService.GetConfigurationCompleted -= h, () => WebService.GetConfigurationAsync("No such housing"));
            // The failure arrives in the event's Error rather than as a thrown exception.
            Assert.NotNull(unknown.Error);
        }

        [Fact]
        public async Task ProfileUpdateIsReadBack()
        {
            Guid id = await Tenant();
            Func<Task<ParticipantField[]>> read = async () => (await Call<GetServiceParticipantCompletedEventArgs>(h => WebService.GetServiceParticipantCompleted += h,
                h => WebService.GetServiceParticipantCompleted -= h, () => WebService.GetServiceParticipantAsync(id))).Result;

            var fields = await read();
            // Deserializes the XML Value of the single field with that name; Single throws when it
            // is missing or duplicated. It reads the captured fields variable, so the reassignment
            // after the update changes what it sees.
            Func<string, Type, object> value = (name, type) => SerialisationHelper.XmlDeserializeFromString(fields.Single(f => f.Name == name).Value, type);
            Assert.Equal("Green", value("LastName", typeof(string)));
            Assert.Equal(new DateTime(1980, 4, 12), value("BirthDate", typeof(DateTime)));

            // One field per value type that must survive serialization: String, DateTime, Boolean,
            // Int32 and Decimal.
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
            // A decimal literal, so the round trip is compared exactly, with no floating-point
            // rounding.
            Assert.Equal(99.95m, value("Balance", typeof(decimal)));
        }

        [Fact]
        public async Task WorkflowIsRecordedWithItsParameters()
        {
            Guid id = await Tenant();
            // 3 MiB of zero bytes become 4,194,304 Base64 characters between the markers, which
            // checks that a large image parameter arrives whole.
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

            // The newest recorded workflow is taken to be the one this test triggered.
            var recorded = server.Data().GetProperty("Workflows").EnumerateArray().Last();
            Assert.Equal("Repairs", recorded.GetProperty("Type").GetString());
            Assert.Equal(id, recorded.GetProperty("ParticipantId").GetGuid());
            // Parameters are keyed by Name; a duplicate name would make ToDictionary throw.
            var parameters = recorded.GetProperty("Parameters").EnumerateArray().ToDictionary(p => p.GetProperty("Name").GetString(), p => p.GetProperty("Value").GetString());
            Assert.Equal("Tap drips all night", parameters["Message"]);
            Assert.Equal(photo, parameters["Image1"]);
        }
    }
}
