/*
 * Runs HttpService against a cloud server that CloudHost.Serve starts in-process, using a data
 * file in a temporary directory that belongs to one test. Start can first write JSON to that file,
 * then starts the server. Client builds a service aimed at the server's first bound URL and
 * appends every token raised through OauthTokenChanged to the shared tokens list, so a test can
 * count refreshes. DisposeAsync stops the server if a test started one, then deletes the
 * directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using WELVEBEX.Data;
using WELVEBEX.Model.Cloud;
using WELVEBEX.Model.Cloud.CrimpBase;
using WELVEBEX.Services;
using Xunit;
using CrimpUpload = WELVEBEX.Model.Cloud.CrimpUpload;

namespace WELVEBEX.Tests
{
    /// <summary>
    /// HttpService against the replacement cloud server, started here on a free 127.0.0.1 port with
    /// its own data file. In the started app's collection, since CLOUD_SERVICE_URL, which the app's tests set, wins
    /// over the address given here.
    /// </summary>
    [Collection(AppCollection.Name)]
    public class HttpServiceTests : IAsyncLifetime
    {
        /// <summary>
        /// Made when the instance is built, and xUnit builds one instance per test, so each test
        /// gets a directory and data file of its own.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory("cloud").FullName;
        WebApplication server;
        /// <summary>
        /// Counted by the tests to tell how many times the service raised a new token.
        /// </summary>
        readonly List<Token> tokens = new List<Token>();

        async Task<HttpService> Start(string data = null)
        {
            string file = Path.Combine(dir, "data.json");
            // With no data the file is left unwritten, and the server starts from its own users,
            // such as installer with 1111.
            if (data != null)
                File.WriteAllText(file, data);
            server = await CloudHost.Serve(file);
            return Client();
        }

        HttpService Client()
        {
            // The address comes from the started server, so it carries the port the system picked.
            var service = new HttpService(server.Urls.First());
            service.OauthTokenChanged += tokens.Add;
            return service;
        }

        public Task InitializeAsync() => Task.CompletedTask;

        public async Task DisposeAsync()
        {
            // Null when the test never called Start, as in the unreachable-server test.
            if (server != null)
                await server.DisposeAsync();
            // A recursive delete removes the data file and anything the server wrote beside it.
            Directory.Delete(dir, true);
        }

        [Fact]
        public async Task WrongAccessCodeGivesTheOAuthErrorBody()
        {
            var service = await Start();

            // 9999 is not the installer's code, so the server answers 400 with an OAuth error body
            // instead of a token.
            var auth = await service.Authorize("installer", "9999");

            Assert.False(auth.IsAuthorized);
            Assert.True(auth.HttpResponse.IsServerConnection);
            Assert.Equal(HttpStatusCode.BadRequest, auth.HttpResponse.StatusCode);
            Assert.Contains("\"error\":\"invalid_grant\"", auth.HttpResponse.ResponseMsg);
            // A refused authorization raises no token, so the job request below goes out without
            // one and is refused with 401.
            Assert.Empty(tokens);
            var jobs = await service.GetJobs();
            Assert.Equal(HttpStatusCode.Unauthorized, jobs.HttpResponse.StatusCode);
            // A failed job request still yields an empty list, not null.
            Assert.Empty(jobs.Jobs);
        }

        [Fact]
        public async Task UnreachableServerGivesFalseWithoutThrowing()
        {
            // Port 0 gets a free port, and stopping the listener at once leaves nothing listening
            // there, so connections are refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // A closed port and a null base address must both fail by returning values, never by
            // throwing.
            foreach (var service in new[] { new HttpService("http://127.0.0.1:" + port), new HttpService(null) })
            {
                Assert.False(await service.IsServerConnetion());
                var auth = await service.Authorize("installer", "1111");
                // Neither authorized nor connected, and with no response body.
                Assert.False(auth.IsAuthorized || auth.HttpResponse.IsServerConnection);
                Assert.Null(auth.HttpResponse.ResponseMsg);
                Assert.Empty((await service.GetJobs()).Jobs);
                Assert.False(await service.PostWorkSet(new CrimpUpload.WorkSet { JobId = "J1" }));
                // GetMeasurements reports failure as null, unlike GetJobs and its empty list.
                Assert.Null(await service.GetMeasurements());
            }
        }

        [Fact]
        public async Task ExpiredTokenIsRefreshedOnce()
        {
            // Tokens last one second, so the 1.5 s delay below leaves the issued token expired.
            var service = await Start("{\"TokenLifetimeSeconds\": 1}");
            await service.Authorize("installer", "1111", true);
            // This authorization raised no OauthTokenChanged, so the count below holds only
            // refreshes.
            Assert.Empty(tokens);
            await Task.Delay(1500);

            // The request succeeds once the service has refreshed the expired token, and that
            // refresh raises exactly one token whose ExpiresIn is "1".
            Assert.True((await service.GetJobs()).HttpResponse.IsSuccess);
            Assert.Equal("1", Assert.Single(tokens).ExpiresIn);

            // A refresh token the server does not know: the 401 comes back, no second refresh.
            service.SetTokenData("stale", "stale", "0");
            Assert.Equal(HttpStatusCode.Unauthorized, (await service.GetUser()).HttpResponse.StatusCode);
            // The failed refresh raised no token, so the list still holds only the earlier one.
            Assert.Single(tokens);
        }
    }
}
