using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using SmartTenancy.Configuration;
using Xunit;

namespace SmartTenancy.Tests
{
    /// <summary>
    /// Starts the replacement CMGR server on a free 127.0.0.1 port with a new data file, and points
    /// the app's settings (in a temp APP_DATA_DIR) at it the way App() does.
    /// </summary>
    public sealed class CmgrServerFixture : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "smarttenancy-tests-" + Guid.NewGuid().ToString("N"));
        public const string SecondConfigurationName = "Shelbyville Homes";
        Process server;
        int port;

        public string DataFile { get; }

        public CmgrServerFixture()
        {
            Directory.CreateDirectory(dir);
            DataFile = Path.Combine(dir, "cmgr-data.json");
            Environment.SetEnvironmentVariable("APP_DATA_DIR", Path.Combine(dir, "app"));
            // The phone is online unless a test takes the network away, whatever this machine's network is.
            Environment.SetEnvironmentVariable("NETWORK_OFFLINE", "0");

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            server = Start(port);
            // A second configuration, so that the app's selector has a choice.
            server.Kill(true);
            server.WaitForExit();
            var data = JsonNode.Parse(File.ReadAllText(DataFile));
            var second = data["Configurations"][0].DeepClone();
            second["Configuration"]["reference"] = SecondConfigurationName;
            data["Configurations"].AsArray().Add(second);
            File.WriteAllText(DataFile, data.ToJsonString());
            server = Start(port);

            Environment.SetEnvironmentVariable("CMGR_SERVICE_URL", "http://127.0.0.1:" + port + "/CmgrService.svc");
            Settings.ServiceUrl = SmartTenancy.Properties.Resources.ServiceUrl;
        }

        Process Start(int port)
        {
            string dll = typeof(CmgrServerFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "CmgrServer").Value;
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.ArgumentList.Add(dll);
            start.ArgumentList.Add("--urls");
            start.ArgumentList.Add("http://127.0.0.1:" + port);
            start.Environment["CMGR_DATA_FILE"] = DataFile;
            var server = Process.Start(start);
            server.OutputDataReceived += (s, e) => { };
            server.ErrorDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();

            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        break;
                }
                catch (SocketException) when (i < 300 && !server.HasExited)
                {
                    Thread.Sleep(100);
                }
            }
            return server;
        }

        /// <summary>
        /// Stops the server, so the app finds it unreachable, until Restart starts it again on its
        /// port with its data.
        /// </summary>
        public void Stop()
        {
            server.Kill(true);
            server.WaitForExit();
        }

        public void Restart()
        {
            server = Start(port);
        }

        /// <summary>
        /// The participant with this user name in the server's data as it is now.
        /// </summary>
        public JsonElement Participant(string username)
        {
            return Data().GetProperty("Participants").EnumerateArray().Single(p => p.GetProperty("Username").GetString() == username);
        }

        /// <summary>
        /// The server's data file as it is now.
        /// </summary>
        public JsonElement Data()
        {
            // The server writes the file anew on each change; a read meanwhile sees it cut short.
            for (int i = 0; ; i++)
            {
                try
                {
                    return JsonDocument.Parse(File.ReadAllText(DataFile)).RootElement;
                }
                catch (JsonException) when (i < 100)
                {
                    Thread.Sleep(10);
                }
            }
        }

        public void Dispose()
        {
            server.Kill(true);
            server.WaitForExit();
            Directory.Delete(dir, true);
        }
    }

    // The app's service client and Xamarin.Forms are process-wide: every test that uses them runs in this one collection.
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<CmgrServerFixture>
    {
    }
}
