/*
 * Simulates a tool by acting as both the BTDevice and its own IDevice, so no Bluetooth calls are
 * made. Connect does nothing, and Request answers each command directly from a clock. The clock is
 * the current UTC time plus an offset set by SetClock. The record count is the number of whole
 * hours from the first crimp to that clock, plus one, and each record is generated from its index,
 * so the same index always gives the same crimp.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.Contracts;

namespace WELVEBEX.BTCommunication.Model
{
    /// <summary>
    /// The simulated tool, connectable without Bluetooth. It has made one crimp on every full hour since
    /// 2020-01-01 UTC up to its clock, so its records are computed from their index.
    /// </summary>
    internal class TestDevice : BTDevice, IDevice
    {
        static readonly DateTime FirstCrimp = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        static readonly string[] Sizes = { "6", "4", "2", "1/0", "2/0", "4/0" };
        TimeSpan clockOffset;

        public TestDevice(Configuration config) : base(null, config)
        {
            Device = this;
        }

        public override bool IsTestDevice => true;
        /// <summary>
        /// A fixed id, so DeviceAddr is always the same.
        /// </summary>
        public Guid Id { get; } = new Guid("00000000-0000-0000-0000-000000000001");
        public string Name => "Test tool";

        public Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default)
        {
            return Task.FromResult<IService>(null);
        }

        public override Task Connect()
        {
            return Task.CompletedTask;
        }

        internal override Task<byte[]> Request(byte sequence, byte code, byte[] body, StringBuilder log)
        {
            log.AppendLine($"TEST {code} {Convert.ToHexString(body)}");
            var clock = DateTime.UtcNow + clockOffset;
            // For example, a clock 5 hours 30 minutes after the first crimp gives 5 whole hours,
            // so the count is 6 and valid indices run from 0 to 5.
            int count = (int)((clock - FirstCrimp).Ticks / TimeSpan.TicksPerHour) + 1;
            switch (code)
            {
                case Command.Verify:
                    // Echoes the request body with the byte 80 appended.
                    return Task.FromResult(body.Append((byte)80).ToArray());
                case Command.RecordCount:
                    return Task.FromResult(BitConverter.GetBytes(count));
                case Command.Record:
                    int i = BitConverter.ToInt32(body, 0);
                    // An index outside 0 to count−1 falls through to the refusal at the end.
                    if (i < 0 || i >= count)
                        break;
                    // Fields cycle with the index. For i = 7: type 2, size "4", AF 0.42, pressure
                    // 10, and IsGood false because 7 % 7 is 0.
                    return Task.FromResult(new Crimp
                    {
                        SN = $"TEST{i:D6}",
                        CrimpType = i % 2 + 1,
                        Size = Sizes[i % Sizes.Length],
                        SizeUnit = "AWG",
                        ToolID = Name,
                        AF_IN = 0.40m + i % 5 / 100m,
                        Preasure = 9 + i % 3,
                        DateUTC = FirstCrimp.AddHours(i),
                        IsGood = i % 7 != 0
                    }.ToRecord());
                case Command.ReadClock:
                    return Task.FromResult(BitConverter.GetBytes(Crimp.ToSeconds(clock)));
                case Command.SetClock:
                    // An offset is kept rather than a fixed time, so the simulated clock keeps
                    // running after it has been set.
                    clockOffset = Crimp.FromSeconds(BitConverter.ToInt64(body, 0)) - DateTime.UtcNow;
                    return Task.FromResult(new byte[0]);
            }
            // Unknown codes and out-of-range indices are refused as NAK_NODATA, which reaches the
            // caller as the IOException that Refused builds.
            return Task.FromException<byte[]>(Refused(code, ResponseAcknowledgement.NAK_NODATA));
        }
    }
}
