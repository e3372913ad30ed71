using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using WELVEBEX.BTCommunication.Model;

namespace WELVEBEX.BTCommunication
{
    public delegate void DeviceEventHandler(IBTDevice device);

    /// <summary>
    /// Finds and connects crimping tools over Bluetooth LE and transfers their crimps (wire format in
    /// Command.cs). A failed exchange with the tool is reported through LBTCommunicationException and gives
    /// null (false for SetDeviceTime).
    /// </summary>
    public class BTServiceProvider
    {
        readonly Configuration config;
        readonly List<IBTDevice> discoveredDevices = new List<IBTDevice>();
        // One exchange with the tool at a time.
        readonly SemaphoreSlim link = new SemaphoreSlim(1);
        byte sequence;

        public event DeviceEventHandler DeviceConnected;
        public event DeviceEventHandler DeviceDisconnected;
        public event DeviceEventHandler DeviceDiscovered;
        public event Action<Exception> LBTCommunicationException;
        public event Action<ProgressEventArgs> LBTTransferProgressChanged;

        public BTServiceProvider(Configuration config)
        {
            this.config = config;
            TestDevice = new TestDevice(config);
            BluetoothAdapter.DeviceDiscovered += BluetoothAdapter_DeviceDiscovered;
        }

        public IBluetoothLE BluetoothLE => CrossBluetoothLE.Current;
        public IAdapter BluetoothAdapter => BluetoothLE.Adapter;
        public IBTDevice ConnectedDevice { get; private set; }
        public IBTDevice TestDevice { get; }

        public IEnumerable<IBTDevice> DiscoveredDevices
        {
            get
            {
                lock (discoveredDevices)
                    return discoveredDevices.ToList();
            }
        }

        /// <summary>
        /// The frames of the last transfer, for the trace log.
        /// </summary>
        public StringBuilder logBuilder { get; } = new StringBuilder();

        /// <summary>
        /// A tool seen again is reported again, so a restarted scan lists it anew.
        /// </summary>
        void BluetoothAdapter_DeviceDiscovered(object sender, DeviceEventArgs e)
        {
            IBTDevice device;
            lock (discoveredDevices)
            {
                device = discoveredDevices.FirstOrDefault(d => d.Device.Id == e.Device.Id);
                if (device == null)
                    discoveredDevices.Add(device = new BTDevice(e.Device, config));
            }
            DeviceDiscovered?.Invoke(device);
        }

        public void StartScanningDiveces()
        {
            BluetoothAdapter.StartScanningForDevicesAsync(config.Services);
        }

        public Task StopScanningForDivices()
        {
            return BluetoothAdapter.StopScanningForDevicesAsync();
        }

        public async Task ConnectDevice(IBTDevice device, CancellationToken token = default)
        {
            if (!device.IsTestDevice)
                await BluetoothAdapter.ConnectToDeviceAsync(device.Device, cancellationToken: token);
            await device.Connect();
            ConnectedDevice = device;
            DeviceConnected?.Invoke(device);
        }

        public async Task DisconnectDevice(IBTDevice device)
        {
            if (!device.IsTestDevice)
                await BluetoothAdapter.DisconnectDeviceAsync(device.Device);
            if (ConnectedDevice == device)
                ConnectedDevice = null;
            DeviceDisconnected?.Invoke(device);
        }

        /// <summary>
        /// Stops scanning and drops the connection.
        /// </summary>
        public async Task TerminateAll()
        {
            await StopScanningForDivices();
            if (ConnectedDevice != null)
                await DisconnectDevice(ConnectedDevice);
        }

        /// <summary>
        /// The tool proves it holds the link cipher by sending back a random challenge; its answer also
        /// carries the coin-cell reading.
        /// </summary>
        public Task SendVerificationCommandAsync()
        {
            var challenge = new byte[8];
            Random.Shared.NextBytes(challenge);
            return Run(async device =>
            {
                var answer = await Request(device, Command.Verify, challenge);
                if (answer.Length != 9 || !answer.Take(8).SequenceEqual(challenge))
                    throw new IOException("The tool failed the verification.");
                device.CoinCellVoltage = answer[8];
                return true;
            });
        }

        public async Task<ICrimp> GetLastCrimp()
        {
            return (await GetLastCrimps(1))?.LastOrDefault();
        }

        public Task<IEnumerable<ICrimp>> GetLastCrimps(int count)
        {
            return Run(async device =>
            {
                int stored = await Count(device);
                return await Transfer(device, Math.Max(0, stored - count), stored - 1);
            });
        }

        /// <summary>
        /// Crimps since local midnight. They are the newest, so they are read from the last record back until
        /// an older one turns up; their total is unknown until then.
        /// </summary>
        public Task<IEnumerable<ICrimp>> GetTodaysCrimps()
        {
            var midnight = DateTime.Today.ToUniversalTime();
            return Run<IEnumerable<ICrimp>>(async device =>
            {
                var crimps = new List<ICrimp>();
                for (int i = await Count(device) - 1; i >= 0; i--)
                {
                    var crimp = await Record(device, i);
                    if (crimp.DateUTC < midnight)
                        break;
                    crimps.Insert(0, crimp);
                    Progress(ProgressType.CrimpTransferUnknownTotal, crimps.Count, 0);
                }
                return crimps;
            });
        }

        /// <summary>
        /// Crimps stamped from start to stop, both included.
        /// </summary>
        public Task<IEnumerable<ICrimp>> GetCrimpsByDateRange(DateTime start, DateTime stop)
        {
            return Run(async device =>
            {
                int count = await Count(device);
                int first = await FindBound(device, count, start, DateSearchMode.GreaterThan);
                int last = await FindBound(device, count, stop, DateSearchMode.LessThan);
                return await Transfer(device, first, last);
            });
        }

        /// <summary>
        /// The tool's clock in UTC.
        /// </summary>
        public Task<DateTime?> GetDeviceTime()
        {
            return Run<DateTime?>(async device => Crimp.FromSeconds(BitConverter.ToInt64(await Request(device, Command.ReadClock), 0)));
        }

        public Task<bool> SetDeviceTime(DateTime time)
        {
            return Run(async device =>
            {
                await Request(device, Command.SetClock, BitConverter.GetBytes(Crimp.ToSeconds(time.ToUniversalTime())));
                return true;
            });
        }

        /// <summary>
        /// Records first to last, a transfer of known total.
        /// </summary>
        async Task<IEnumerable<ICrimp>> Transfer(BTDevice device, int first, int last)
        {
            var crimps = new List<ICrimp>();
            for (int i = first; i <= last; i++)
            {
                crimps.Add(await Record(device, i));
                Progress(ProgressType.CrimpTransferKnownTotal, crimps.Count, last - first + 1);
            }
            return crimps;
        }

        /// <summary>
        /// Binary search over the record times: the index of the first record stamped at or after date
        /// (GreaterThan), or of the last one stamped at or before it (LessThan).
        /// </summary>
        async Task<int> FindBound(BTDevice device, int count, DateTime date, DateSearchMode mode)
        {
            int low = 0, high = count, step = 0, steps = (int)Math.Ceiling(Math.Log2(count + 1));
            while (low < high)
            {
                int middle = (low + high) / 2;
                var stamp = (await Record(device, middle)).DateUTC;
                Progress(ProgressType.CrimpDatesAnalysis, ++step, steps);
                if (mode == DateSearchMode.GreaterThan ? stamp >= date : stamp > date)
                    high = middle;
                else
                    low = middle + 1;
            }
            return mode == DateSearchMode.GreaterThan ? low : low - 1;
        }

        async Task<int> Count(BTDevice device)
        {
            return BitConverter.ToInt32(await Request(device, Command.RecordCount), 0);
        }

        async Task<Crimp> Record(BTDevice device, int index)
        {
            return Crimp.Parse(await Request(device, Command.Record, BitConverter.GetBytes(index)));
        }

        Task<byte[]> Request(BTDevice device, byte code, byte[] body = null)
        {
            return device.Request(sequence++, code, body ?? new byte[0], logBuilder);
        }

        void Progress(ProgressType type, int current, int total)
        {
            LBTTransferProgressChanged?.Invoke(new ProgressEventArgs { ProgType = type, Current = current, Total = total });
        }

        /// <summary>
        /// One exchange with the connected tool; a failure is reported and gives default(T).
        /// </summary>
        async Task<T> Run<T>(Func<BTDevice, Task<T>> exchange)
        {
            await link.WaitAsync();
            try
            {
                logBuilder.Clear();
                return await exchange((BTDevice)ConnectedDevice ?? throw new InvalidOperationException("No tool is connected."));
            }
            catch (Exception e)
            {
                logBuilder.AppendLine(e.Message);
                LBTCommunicationException?.Invoke(e);
                return default;
            }
            finally
            {
                link.Release();
            }
        }
    }
}
