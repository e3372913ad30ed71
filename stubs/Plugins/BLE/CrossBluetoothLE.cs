// Stand-in for Plugin.BLE's CrossBluetoothLE and the phone's Bluetooth adapter, with a simulated crimping tool.
// With BLE_TOOL_FILE set, a scan finds the one tool that JSON file describes (README.md gives its shape); unset,
// no tool is in range. The tool answers the WELVEBEX library's commands in the library's wire format
// (002_WELVEBEXBTCommunication/src/Command.cs) from the crimps and clock in the file. Command and answer bodies are
// enciphered with the tool's own link cipher: AES-256-CBC, the key the SHA-256 hash of the tool's id, the IV in front.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE
{
    public static class CrossBluetoothLE
    {
        public static IBluetoothLE Current { get; } = new BluetoothLE();
    }

    class BluetoothLE : IBluetoothLE
    {
        public IAdapter Adapter { get; } = new Adapter();
    }

    class Adapter : IAdapter
    {
        public event EventHandler<DeviceEventArgs> DeviceDiscovered;

        /// <summary>
        /// Raises DeviceDiscovered at most once, synchronously on the calling thread, before the
        /// returned task is already complete, and ignores the cancellation token; Plugin.BLE
        /// instead scans in the background until it is stopped or its scan timeout runs out, and
        /// reports each device as its advertisement arrives.
        /// </summary>
        public Task StartScanningForDevicesAsync(Guid[] serviceUuids = null, CancellationToken cancellationToken = default)
        {
            var tool = SimulatedTool.InRange();
            if (tool != null && (serviceUuids == null || serviceUuids.Contains(SimulatedTool.OpenLinkServiceId)))
                DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = tool });
            return Task.CompletedTask;
        }

        /// <summary>
        /// Does nothing, since a scan here has already ended by the time
        /// StartScanningForDevicesAsync returns; in Plugin.BLE this ends a scan that is still
        /// running.
        /// </summary>
        public Task StopScanningForDevicesAsync()
        {
            return Task.CompletedTask;
        }

        public Task ConnectToDeviceAsync(IDevice device, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            ((SimulatedTool)device).Connected = true;
            return Task.CompletedTask;
        }

        public Task DisconnectDeviceAsync(IDevice device)
        {
            ((SimulatedTool)device).Connected = false;
            return Task.CompletedTask;
        }
    }

    class ToolFile
    {
        public string Name;
        public Guid Id;
        public int CoinCell;
        public DateTime? Clock;
        /// <summary>"ACK" (or absent): the tool answers; "NAK": it refuses every command; "none": it stays silent.</summary>
        public string Answer;
        public List<ToolCrimp> Crimps = new List<ToolCrimp>();
    }

    class ToolCrimp
    {
        public string SN, Size, SizeUnit, ToolID;
        public int CrimpType;
        public decimal AF_IN;
        public double Preasure;
        public DateTime DateUTC;
        public bool IsGood;
    }

    class SimulatedTool : IDevice, IService
    {
        public static readonly Guid GenericAccessServiceId = new Guid("00001800-0000-1000-8000-00805f9b34fb");
        public static readonly Guid DeviceNameId = new Guid("00002a00-0000-1000-8000-00805f9b34fb");
        public static readonly Guid OpenLinkServiceId = new Guid("A3E68A83-4C4D-4778-BD0A-829FB434A7A1");
        public static readonly Guid OpenLinkDataId = new Guid("80C7B47E-0D04-44D9-9FA7-245E83C4FC66");
        const byte ACK_NODATA = 0x80, ACK_WITHDATA = 0x81, NAK_NODATA = 0x82;

        static readonly Dictionary<string, SimulatedTool> tools = new Dictionary<string, SimulatedTool>();

        readonly ToolFile file;
        readonly Characteristic name, data;
        readonly MemoryStream request = new MemoryStream();
        TimeSpan clockOffset;
        Task notifying = Task.CompletedTask;

        /// <summary>
        /// The tool of BLE_TOOL_FILE; the same object for the same file, so it keeps its clock between scans.
        /// </summary>
        public static SimulatedTool InRange()
        {
            string path = Environment.GetEnvironmentVariable("BLE_TOOL_FILE");
            if (string.IsNullOrEmpty(path))
                return null;
            lock (tools)
            {
                if (!tools.TryGetValue(path, out var tool))
                    tools[path] = tool = new SimulatedTool(JsonConvert.DeserializeObject<ToolFile>(File.ReadAllText(path),
                        new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Utc }));
                return tool;
            }
        }

        SimulatedTool(ToolFile file)
        {
            this.file = file;
            file.Crimps = file.Crimps.OrderBy(c => c.DateUTC).ToList();
            clockOffset = (file.Clock ?? DateTime.UtcNow) - DateTime.UtcNow;
            name = new Characteristic(DeviceNameId, this) { Value = Encoding.UTF8.GetBytes(file.Name ?? "") };
            data = new Characteristic(OpenLinkDataId, this);
        }

        public bool Connected { get; set; }
        public Guid Id => file.Id;
        public string Name => file.Name;

        public Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default)
        {
            if (!Connected)
                throw new InvalidOperationException("The tool is not connected.");
            return Task.FromResult<IService>(id == GenericAccessServiceId || id == OpenLinkServiceId ? this : null);
        }

        /// <summary>
        /// Gives the OpenLink service id even when GetServiceAsync handed this object out for the
        /// generic access service, whereas a Plugin.BLE service always reports the id it was looked
        /// up by.
        /// </summary>
        Guid IService.Id => OpenLinkServiceId;

        public Task<ICharacteristic> GetCharacteristicAsync(Guid id)
        {
            return Task.FromResult<ICharacteristic>(id == DeviceNameId ? name : id == OpenLinkDataId ? data : null);
        }

        /// <summary>
        /// One request frame: [sequence][part][parts][command][body part][checksum]. A frame with a wrong checksum
        /// is dropped; the last part of a request gets the answer.
        /// </summary>
        internal void Receive(byte[] frame)
        {
            if (!Connected)
                throw new InvalidOperationException("The tool is not connected.");
            if (frame.Length < 5 || Checksum(frame, frame.Length - 1) != frame[frame.Length - 1])
                return;
            if (frame[1] == 0)
                request.SetLength(0);
            request.Write(frame, 4, frame.Length - 5);
            if (frame[1] == frame[2] - 1 && file.Answer?.ToLowerInvariant() != "none")
                Answer(frame[0], frame[3], request.ToArray());
        }

        void Answer(byte sequence, byte command, byte[] body)
        {
            byte[] password = Id.ToByteArray();
            byte ack = NAK_NODATA;
            byte[] answer = new byte[0];
            if (file.Answer?.ToUpperInvariant() != "NAK")
            {
                try
                {
                    if (body.Length > 0)
                        body = Decrypt(body, password);
                    answer = Execute(command, body);
                    ack = answer.Length > 0 ? ACK_WITHDATA : ACK_NODATA;
                }
                catch (Exception)
                {
                    answer = new byte[0];
                }
            }
            if (answer.Length > 0)
                answer = Encrypt(answer, password);

            int parts = Math.Max(1, (answer.Length + 14) / 15);
            var frames = Enumerable.Range(0, parts).Select(i =>
            {
                var frame = new byte[] { sequence, (byte)i, (byte)parts, ack }.Concat(answer.Skip(i * 15).Take(15)).ToList();
                frame.Add(Checksum(frame, frame.Count));
                return frame.ToArray();
            }).ToList();
            // Notifications come after the write has returned, one after another, as over the air.
            notifying = notifying.ContinueWith(_ => frames.ForEach(data.Notify));
        }

        static byte[] Encrypt(byte[] data, byte[] password)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(password);
                using (var encryptor = aes.CreateEncryptor())
                    return aes.IV.Concat(encryptor.TransformFinalBlock(data, 0, data.Length)).ToArray();
            }
        }

        static byte[] Decrypt(byte[] data, byte[] password)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(password);
                aes.IV = data.Take(16).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                    return decryptor.TransformFinalBlock(data, 16, data.Length - 16);
            }
        }

        byte[] Execute(byte command, byte[] body)
        {
            var clock = DateTime.UtcNow + clockOffset;
            switch (command)
            {
                case 1:
                    return body.Append((byte)file.CoinCell).ToArray();
                case 2:
                    return BitConverter.GetBytes(file.Crimps.Count);
                case 3:
                    return Record(file.Crimps[BitConverter.ToInt32(body, 0)]);
                case 4:
                    return BitConverter.GetBytes((long)(clock - DateTime.UnixEpoch).TotalSeconds);
                case 5:
                    clockOffset = DateTime.UnixEpoch.AddSeconds(BitConverter.ToInt64(body, 0)) - DateTime.UtcNow;
                    return new byte[0];
                default:
                    throw new NotSupportedException();
            }
        }

        static byte[] Record(ToolCrimp c)
        {
            var stream = new MemoryStream();
            using (var w = new BinaryWriter(stream))
            {
                w.Write((long)(c.DateUTC - DateTime.UnixEpoch).TotalSeconds);
                w.Write((byte)c.CrimpType);
                w.Write((byte)(c.IsGood ? 1 : 0));
                w.Write((int)(c.AF_IN * 10000));
                w.Write(c.Preasure);
                foreach (var text in new[] { c.SN, c.Size, c.SizeUnit, c.ToolID })
                    w.Write(text ?? "");
            }
            return stream.ToArray();
        }

        static byte Checksum(IList<byte> frame, int length)
        {
            return (byte)frame.Take(length).Sum(b => b);
        }
    }

    class Characteristic : ICharacteristic
    {
        readonly SimulatedTool tool;

        public Characteristic(Guid id, SimulatedTool tool)
        {
            Id = id;
            this.tool = tool;
        }

        public Guid Id { get; }
        public byte[] Value { get; set; }
        public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        /// <summary>
        /// Returns the stored Value without any exchange with a device and ignores the token;
        /// Plugin.BLE reads the characteristic over the link and then updates Value.
        /// </summary>
        public Task<byte[]> ReadAsync(CancellationToken cancellationToken = default)
        {
            return Task.FromResult(Value);
        }

        public Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default)
        {
            tool.Receive(data);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Does nothing: ValueUpdated fires from Notify whether or not this was called, whereas in
        /// Plugin.BLE no updates arrive until this has enabled notifications on the device.
        /// </summary>
        public Task StartUpdatesAsync()
        {
            return Task.CompletedTask;
        }

        public void Notify(byte[] value)
        {
            Value = value;
            ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs(this));
        }
    }
}
