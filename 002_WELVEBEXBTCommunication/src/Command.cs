using System;
using System.Collections.Generic;
using System.Linq;

/*
 * The wire format between this library and the tool.
 *
 * Everything travels over the OpenLink data characteristic: the library writes request frames to it and the
 * tool answers with notifications from it. Numbers are little-endian.
 *
 * Frame (at most 20 bytes, one write or one notification):
 *   [0]       sequence id   the request's SequencdeID (0-255); every frame of the answer repeats it
 *   [1]       part index    CmdPartIndex, from 0
 *   [2]       part count    the parts of this message
 *   [3]       code          request: a command below; answer: a ResponseAcknowledgement byte
 *   [4..n-2]  body part     up to 15 bytes of the message body
 *   [n-1]     checksum      the sum of bytes 0..n-2 modulo 256; the receiver's ChecksumStatus
 * A body is cut into 15-byte parts, joined again in part order; an empty body is one part without body bytes.
 * With Configuration.NeedEncryption every non-empty body is ciphered whole before it is cut:
 * EncryptionFunc(body, password) / DecryptionFunc(body, password), the password being the 16 bytes of the
 * tool's id (IDevice.Id.ToByteArray()).
 *
 * Answers: ACK_WITHDATA with a body, ACK_NODATA without; NAK_* or ERROR when the tool refuses (e.g. a record
 * it does not hold); QUEUED_* when the answer follows later.
 *   command            request body            answer body
 *   0x01 verify        8 random bytes          the same 8 bytes, then the coin-cell reading (1 byte)
 *   0x02 record count  -                       int32: records stored
 *   0x03 record        int32 index, 0 = oldest the record
 *   0x04 read clock    -                       int64: the tool's clock, seconds since 1970-01-01 UTC
 *   0x05 set clock     int64 as above          -
 * A record: int64 crimp time (seconds since 1970-01-01 UTC) | byte crimp type (1 Cu, 2 Al) | byte 1 = good |
 * int32 AF in 1/10000 in | float64 pressure | SN, size, size unit, tool id, each a length byte and UTF-8.
 * The tool keeps its records oldest first, so the bounds of a date range are found by a binary search over
 * record times (DateSearchMode).
 */
namespace WELVEBEX.BTCommunication
{
    /// <summary>
    /// One frame of a request.
    /// </summary>
    internal class Command : ICommand
    {
        internal const byte Verify = 1, RecordCount = 2, Record = 3, ReadClock = 4, SetClock = 5;
        const int BodyPart = 15;

        readonly byte partCount, code;
        readonly byte[] body;

        Command(byte sequence, int part, byte partCount, byte code, byte[] body)
        {
            SequencdeID = sequence;
            CmdPartIndex = part;
            this.partCount = partCount;
            this.code = code;
            this.body = body;
        }

        public Int32 CmdPartIndex { get; }
        public byte SequencdeID { get; }

        /// <summary>
        /// The frames that carry one request.
        /// </summary>
        internal static IEnumerable<Command> Split(byte sequence, byte code, byte[] body)
        {
            int parts = Math.Max(1, (body.Length + BodyPart - 1) / BodyPart);
            for (int i = 0; i < parts; i++)
                yield return new Command(sequence, i, (byte)parts, code, body.Skip(i * BodyPart).Take(BodyPart).ToArray());
        }

        public byte[] GetData()
        {
            var frame = new List<byte> { SequencdeID, (byte)CmdPartIndex, partCount, code };
            frame.AddRange(body);
            frame.Add(Checksum(frame, frame.Count));
            return frame.ToArray();
        }

        internal static byte Checksum(IList<byte> frame, int length)
        {
            return (byte)frame.Take(length).Sum(b => b);
        }
    }

    /// <summary>
    /// One frame of an answer.
    /// </summary>
    internal class Response
    {
        public byte SequencdeID, PartIndex, PartCount;
        public ResponseAcknowledgement Acknowledgement;
        public ChecksumStatus Checksum;
        public byte[] Body;

        internal static Response Parse(byte[] frame)
        {
            if (frame == null || frame.Length < 5)
                return new Response { Checksum = ChecksumStatus.Incorrect };
            return new Response
            {
                SequencdeID = frame[0],
                PartIndex = frame[1],
                PartCount = frame[2],
                Acknowledgement = (ResponseAcknowledgement)frame[3],
                Body = frame.Skip(4).Take(frame.Length - 5).ToArray(),
                Checksum = Command.Checksum(frame, frame.Length - 1) == frame[frame.Length - 1] ? ChecksumStatus.Verified : ChecksumStatus.Incorrect
            };
        }
    }
}
