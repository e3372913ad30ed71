/*
 * Wraps a Plugin.BLE device as a tool and runs request and answer exchanges over one notifying
 * characteristic. Connect must run first: it reads the device name and subscribes to the link
 * characteristic. Request then fills a single pending slot, writes the command split into frames,
 * and waits. The ValueUpdated handler matches incoming frames to the slot by sequence id, gathers
 * the parts and completes the waiting task. A new call replaces the slot, so only one request can
 * be outstanding, and every field the handler shares is changed under a lock on the instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace WELVEBEX.BTCommunication.Model
{
    /// <summary>
    /// A tool found by a scan, and its end of the link (Command.cs).
    /// </summary>
    internal class BTDevice : IBTDevice
    {
        /// <summary>
        /// Applies per request and starts after the last frame has been written.
        /// </summary>
        static readonly TimeSpan AnswerTimeout = TimeSpan.FromSeconds(3);

        protected readonly Configuration config;
        string name;
        /// <summary>
        /// pending, parts, pendingSequence and log describe the one request in flight. The
        /// notification handler reads them, so they are changed only under the lock.
        /// </summary>
        TaskCompletionSource<Response[]> pending;
        Response[] parts;
        byte pendingSequence;
        StringBuilder log;

        public BTDevice(IDevice device, Configuration config)
        {
            Device = device;
            this.config = config;
        }

        public string DeviceName
        {
            get
            {
                // The name read at Connect takes precedence over the advertised name; when both
                // are null or empty, the configured default is used.
                var known = name ?? Device.Name;
                return string.IsNullOrEmpty(known) ? config.UnknownBLEDeviceDefaultName : known;
            }
        }

        /// <summary>
        /// The Bluetooth address, which Plugin.BLE keeps in the last six bytes of the id.
        /// </summary>
        public string DeviceAddr => string.Join(":", Device.Id.ToByteArray().Skip(10).Select(b => b.ToString("X2")));
        public virtual bool IsTestDevice => false;
        public IDevice Device { get; set; }
        public IService OpenLinkService { get; set; }
        public ICharacteristic OpelLinkCharacteristic { get; private set; }
        public ICharacteristic DeviceNameCharacteristic { get; private set; }
        public int? CoinCellVoltage { get; internal set; }

        /// <summary>
        /// Reads the name and subscribes to the link; the device must be connected.
        /// </summary>
        public virtual async Task Connect()
        {
            var access = await Device.GetServiceAsync(config.GenericAccessServiceID);
            DeviceNameCharacteristic = await access.GetCharacteristicAsync(config.DeviceNameCharactID);
            // The characteristic's bytes are decoded as UTF-8.
            name = Encoding.UTF8.GetString(await DeviceNameCharacteristic.ReadAsync());

            OpenLinkService = await Device.GetServiceAsync(config.OpenLinkServiceID);
            OpelLinkCharacteristic = await OpenLinkService.GetCharacteristicAsync(config.CustomOpenLinkDataCharactID);
            // Removing the handler before adding it keeps a single subscription when Connect runs
            // again on the same characteristic object.
            OpelLinkCharacteristic.ValueUpdated -= OpelLinkCharacteristic_ValueUpdated;
            OpelLinkCharacteristic.ValueUpdated += OpelLinkCharacteristic_ValueUpdated;
            await OpelLinkCharacteristic.StartUpdatesAsync();
        }

        /// <summary>
        /// Sends one request and gives the body of the tool's answer. Throws when the tool refuses, garbles or
        /// does not answer.
        /// </summary>
        internal virtual async Task<byte[]> Request(byte sequence, byte code, byte[] body, StringBuilder log)
        {
            // The device id's bytes are passed to both the encryption and the decryption function.
            var password = Device.Id.ToByteArray();
            // Empty bodies go out and come back untouched, never passing through encryption.
            if (config.NeedEncryption && body.Length > 0)
                body = config.EncryptionFunc(body, password);

            // RunContinuationsAsynchronously keeps the awaiting code from running inside the
            // handler while the handler still holds the lock.
            var answer = new TaskCompletionSource<Response[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (this)
            {
                pending = answer;
                pendingSequence = sequence;
                // Resetting parts stops frames of an earlier request from mixing in; the first
                // accepted frame decides its size.
                parts = null;
                this.log = log;
            }
            Response[] frames;
            try
            {
                foreach (var part in Command.Split(sequence, code, body))
                {
                    var frame = part.GetData();
                    log.AppendLine("TX " + Convert.ToHexString(frame));
                    await OpelLinkCharacteristic.WriteAsync(frame);
                }
                // Answers that arrive before this await are still caught, because the slot was
                // filled before the first write.
                frames = await answer.Task.WaitAsync(AnswerTimeout);
            }
            catch (TimeoutException)
            {
                // Only the timeout is rewrapped with the command code; write errors and checksum
                // failures pass through unchanged.
                throw new TimeoutException($"The tool did not answer command {code}.");
            }
            finally
            {
                // Cleared in every outcome, so late frames for this sequence are dropped.
                lock (this)
                    pending = null;
            }

            // The first part's acknowledgement decides. The part bodies are then joined in index
            // order; for example, parts of 16 and 4 bytes give a 20-byte body before decryption.
            var acknowledgement = frames[0].Acknowledgement;
            if (acknowledgement != ResponseAcknowledgement.ACK_NODATA && acknowledgement != ResponseAcknowledgement.ACK_WITHDATA)
                throw Refused(code, acknowledgement);
            var result = frames.SelectMany(f => f.Body).ToArray();
            if (config.NeedEncryption && result.Length > 0)
                result = config.DecryptionFunc(result, password);
            return result;
        }

        internal static Exception Refused(byte code, ResponseAcknowledgement acknowledgement)
        {
            return new IOException($"The tool answered command {code} with {acknowledgement}.");
        }

        void OpelLinkCharacteristic_ValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
        {
            var frame = Response.Parse(e.Characteristic.Value);
            lock (this)
            {
                // Frames of another sequence, and any frame arriving while nothing is pending, are
                // dropped before logging.
                if (pending == null || frame.SequencdeID != pendingSequence)
                    return;
                log.AppendLine("RX " + Convert.ToHexString(e.Characteristic.Value));
                if (frame.Checksum != ChecksumStatus.Verified)
                {
                    pending.TrySetException(new IOException("The tool's answer has a wrong checksum."));
                    return;
                }
                // A queued answer follows later.
                if (frame.Acknowledgement == ResponseAcknowledgement.QUEUED_NODATA || frame.Acknowledgement == ResponseAcknowledgement.QUEUED_WITHDATA)
                    return;
                parts ??= new Response[frame.PartCount];
                // Each frame fills its own index, so parts may arrive in any order. With a part
                // count of 3, the task completes once indices 2, 0 and 1 have all arrived.
                parts[frame.PartIndex] = frame;
                if (parts.All(p => p != null))
                    pending.TrySetResult(parts);
            }
        }
    }
}
