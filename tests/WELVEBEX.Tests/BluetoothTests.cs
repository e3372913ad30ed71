/*
 * Exercises BTServiceProvider the way the app drives it. Each test writes a JSON description of
 * one tool (name, id, coin cell reading, clock, its answer to commands and its crimp records) and
 * points BLE_TOOL_FILE at it, then scans, connects and transfers. Provider builds the provider
 * with the app's SecurityService cipher and records every progress event and communication
 * exception in lists the asserts read. The variable is process-wide, which is why the class joins
 * the started app's collection. xUnit makes a new instance per test, so Dispose clears the
 * variable and deletes the folder after every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WELVEBEX.BTCommunication;
using WELVEBEX.BTCommunication.Model;
using WELVEBEX.Droid.Services;
using WELVEBEX.LEBT;
using Xunit;

namespace WELVEBEX.Tests
{
    /// <summary>
    /// The crimping tool through BTServiceProvider, as the app calls it; the tool is the Plugin.BLE stand-in's,
    /// described by a JSON file in BLE_TOOL_FILE (process-wide, so in the started app's collection).
    /// </summary>
    [Collection(AppCollection.Name)]
    public class BluetoothTests : IDisposable
    {
        /// <summary>
        /// The scan test expects DeviceAddr to be the last twelve hex digits of this Id, written as
        /// colon-separated pairs.
        /// </summary>
        static readonly Guid ToolId = new Guid("00000000-0000-0000-0000-00a0b0c0d0e0");
        /// <summary>
        /// Crimps SN0 to SN4 sit at Day plus 0 to 4 hours; the range tests count from here.
        /// </summary>
        static readonly DateTime Day = new DateTime(2024, 5, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Local midnight of today as UTC, computed once when the class is first used; T1 and T2
        /// sit 1 and 2 seconds after it, so GetTodaysCrimps finds exactly them.
        /// </summary>
        static readonly DateTime Today = DateTime.Today.ToUniversalTime();

        readonly string folder = Directory.CreateTempSubdirectory("ble").FullName;
        /// <summary>
        /// Each instance, and so each test, collects its own progress events and exceptions.
        /// </summary>
        readonly List<ProgressEventArgs> progress = new List<ProgressEventArgs>();
        readonly List<Exception> errors = new List<Exception>();

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("BLE_TOOL_FILE", null);
            Directory.Delete(folder, true);
        }

        BTServiceProvider Provider()
        {
            // The link cipher as the app hands it in: its SecurityService's Enc and Dec.
            var security = new SecurityService();
            // Init runs before the cipher's Enc and Dec are passed into the configuration.
            security.Init();
            var bt = new BTServiceProvider(new Configuration
            {
                Services = new[] { BTConstants.GenericAccessServiceID, BTConstants.DeviceInformationServiceID, BTConstants.OpenLinkServiceID },
                GenericAccessServiceID = BTConstants.GenericAccessServiceID,
                DeviceInformationServiceID = BTConstants.DeviceInformationServiceID,
                OpenLinkServiceID = BTConstants.OpenLinkServiceID,
                CustomOpenLinkDataCharactID = BTConstants.CustomOpenLinkDataCharactID,
                DeviceNameCharactID = BTConstants.DeviceNameCharactID,
                FWRevisionStringCharactID = BTConstants.FWRevisionStringCharactID,
                NeedEncryption = true,
                DecryptionFunc = security.Dec,
                EncryptionFunc = security.Enc,
                UnknownBLEDeviceDefaultName = "Unknown tool"
            });
            // Every progress report and every failed command lands in these lists, which the tests
            // clear and inspect.
            bt.LBTTransferProgressChanged += progress.Add;
            bt.LBTCommunicationException += errors.Add;
            return bt;
        }

        void WriteTool(string answer = "ACK")
        {
            // Seven records in file order: SN0 to SN4 an hour apart, then T2 before T1, although
            // T2 is a second later. Getting SN4, T1, T2 back shows that transfers return records
            // in date order, not file order.
            var crimps = Enumerable.Range(0, 5).Select(i => Crimp("SN" + i, Day.AddHours(i)))
                .Append(Crimp("T2", Today.AddSeconds(2))).Append(Crimp("T1", Today.AddSeconds(1)));
            // Answer sets how the tool replies to commands, ACK by default; the failure theory
            // passes NAK or none. Clock is the time GetDeviceTime reads back.
            var tool = new { Name = "CT 4711", Id = ToolId, CoinCell = 78, Clock = new DateTime(2024, 5, 2, 8, 0, 0, DateTimeKind.Utc), Answer = answer, Crimps = crimps };
            string path = Path.Combine(folder, "tool.json");
            File.WriteAllText(path, JsonConvert.SerializeObject(tool));
            // The scan reads the tool from this path; Dispose sets the variable back to null.
            Environment.SetEnvironmentVariable("BLE_TOOL_FILE", path);
        }

        static object Crimp(string sn, DateTime date)
        {
            // Every record is type 2, size 4/0 AWG, tool CT 4711; only SN2 is marked bad, which
            // the range test checks.
            return new { SN = sn, CrimpType = 2, Size = "4/0", SizeUnit = "AWG", ToolID = "CT 4711", AF_IN = 0.5125m, Preasure = 10.5, DateUTC = date, IsGood = sn != "SN2" };
        }

        async Task<BTServiceProvider> Connected(string answer = "ACK")
        {
            WriteTool(answer);
            var bt = Provider();
            IBTDevice found = null;
            // Discovery is raised during StartScanningDiveces, so found is already set when
            // ConnectDevice is called.
            bt.DeviceDiscovered += d => found = d;
            bt.StartScanningDiveces();
            await bt.ConnectDevice(found);
            return bt;
        }

        [Fact]
        public async Task ScanFindsTheToolOfTheFileOnlyAndConnectVerifies()
        {
            // With no tool file the scan finds nothing.
            var bt = Provider();
            var found = new List<IBTDevice>();
            bt.DeviceDiscovered += found.Add;
            bt.StartScanningDiveces();
            Assert.Empty(found);

            WriteTool();
            // Once the file exists, the same provider's next scan reports exactly its one tool,
            // also kept in DiscoveredDevices.
            bt.StartScanningDiveces();
            var tool = Assert.Single(found);
            Assert.Equal(ToolId, tool.Device.Id);
            Assert.Equal("00:A0:B0:C0:D0:E0", tool.DeviceAddr);
            Assert.Same(tool, bt.DiscoveredDevices.Single(x => x.Device.Id == ToolId));

            IBTDevice connected = null;
            bt.DeviceConnected += d => connected = d;
            await bt.ConnectDevice(tool);
            // After connecting and verifying, the device carries the file's name and coin cell
            // reading, and DeviceConnected has fired with it.
            await bt.SendVerificationCommandAsync();

            Assert.Same(tool, connected);
            Assert.Same(tool, bt.ConnectedDevice);
            Assert.Equal("CT 4711", tool.DeviceName);
            Assert.Equal(78, tool.CoinCellVoltage);
            Assert.Empty(errors);

            // TerminateAll drops the connection, leaving ConnectedDevice null.
            await bt.TerminateAll();
            Assert.Null(bt.ConnectedDevice);
        }

        [Fact]
        public async Task TransfersGiveTheCrimpsOfTheFileWithProgress()
        {
            var bt = await Connected();

            // The newest record by date is T2, returned with every field of the file.
            var last = await bt.GetLastCrimp();
            Assert.Equal("T2", last.SN);
            Assert.Equal(Today.AddSeconds(2), last.DateUTC);
            Assert.Equal((2, "4/0", "AWG", "CT 4711", 0.5125m, 10.5, true), (last.CrimpType, last.Size, last.SizeUnit, last.ToolID, last.AF_IN, last.Preasure, last.IsGood));

            progress.Clear();
            // The last three in date order; progress comes once per record against a known total
            // of 3.
            Assert.Equal(new[] { "SN4", "T1", "T2" }, (await bt.GetLastCrimps(3)).Select(c => c.SN));
            Assert.Equal(new[] { (1, 3), (2, 3), (3, 3) }, progress.Select(p => (p.Current, p.Total)));
            Assert.All(progress, p => Assert.Equal(ProgressType.CrimpTransferKnownTotal, p.ProgType));

            progress.Clear();
            // Today's records are reported against an unknown total, one event per record.
            Assert.Equal(new[] { "T1", "T2" }, (await bt.GetTodaysCrimps()).Select(c => c.SN));
            Assert.Equal(new[] { ProgressType.CrimpTransferUnknownTotal, ProgressType.CrimpTransferUnknownTotal }, progress.Select(p => p.ProgType));

            progress.Clear();
            // Both ends of the range are inclusive: Day plus 1 to 3 hours gives SN1, SN2 and SN3.
            // A date analysis phase comes first, and the last event reads 3 of 3.
            var range = (await bt.GetCrimpsByDateRange(Day.AddHours(1), Day.AddHours(3))).ToList();
            Assert.Equal(new[] { "SN1", "SN2", "SN3" }, range.Select(c => c.SN));
            Assert.False(range[1].IsGood);
            Assert.Contains(progress, p => p.ProgType == ProgressType.CrimpDatesAnalysis);
            Assert.Equal((3, 3), (progress.Last().Current, progress.Last().Total));

            // Starting one second after SN4's time, the range holds no record.
            Assert.Empty(await bt.GetCrimpsByDateRange(Day.AddHours(4).AddSeconds(1), Day.AddHours(5)));
            Assert.Empty(errors);
        }

        [Theory]
        [InlineData("NAK", typeof(IOException))]
        [InlineData("none", typeof(TimeoutException))]
        public async Task ARefusedOrUnansweredCommandRaisesLBTCommunicationException(string answer, Type error)
        {
            var bt = await Connected(answer);

            // On a NAK or no answer, GetLastCrimp returns null instead of throwing. The exception
            // goes exactly once to LBTCommunicationException, as an IOException or a
            // TimeoutException.
            Assert.Null(await bt.GetLastCrimp());

            Assert.IsType(error, Assert.Single(errors));
        }

        [Fact]
        public async Task TheTestToolTransfersComputedCrimps()
        {
            // The built-in test device needs no tool file and reports itself through IsTestDevice.
            var bt = Provider();
            await bt.ConnectDevice(bt.TestDevice);
            await bt.SendVerificationCommandAsync();
            Assert.True(bt.ConnectedDevice.IsTestDevice);
            Assert.Equal(80, bt.ConnectedDevice.CoinCellVoltage);

            // Its last three crimps are computed an hour apart, the newest within the past hour.
            var last = (await bt.GetLastCrimps(3)).Select(c => c.DateUTC).ToList();
            Assert.Equal(3, last.Count);
            Assert.Equal(new[] { last[2].AddHours(-2), last[2].AddHours(-1) }, last.Take(2));
            Assert.InRange(DateTime.UtcNow - last[2], TimeSpan.Zero, TimeSpan.FromHours(1));

            // A date range on the test device yields one crimp per whole hour from start to end,
            // both ends included.
            var range = await bt.GetCrimpsByDateRange(Day.AddHours(1), Day.AddHours(3));
            Assert.Equal(new[] { Day.AddHours(1), Day.AddHours(2), Day.AddHours(3) }, range.Select(c => c.DateUTC));
            Assert.Empty(errors);
        }

        [Fact]
        public async Task TheToolClockIsReadAndSet()
        {
            var bt = await Connected();

            // The file's Clock comes back within five seconds, allowing for the time the test
            // takes.
            Assert.InRange((await bt.GetDeviceTime()).Value, new DateTime(2024, 5, 2, 8, 0, 0), new DateTime(2024, 5, 2, 8, 0, 5));

            // SetDeviceTime reports success, and the next read follows the new time.
            Assert.True(await bt.SetDeviceTime(new DateTime(2025, 1, 2, 3, 4, 5, DateTimeKind.Utc)));
            Assert.InRange((await bt.GetDeviceTime()).Value, new DateTime(2025, 1, 2, 3, 4, 5), new DateTime(2025, 1, 2, 3, 4, 10));
            Assert.Empty(errors);
        }
    }
}
