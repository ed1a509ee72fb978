/*
 * Checks the raw frame codec and the FFuture header getters. Encoding leaves the header bytes
 * alone and changes the body, and decoding restores every byte but the trailer. The second fact
 * serializes a header struct, appends a one-byte body and reads the fields back.
 */
using System.Linq;
using System.Text;
using Xunit;
using zendavex.trade;

namespace BackEnd.Tests
{
    public class FrameTests
    {
        [Fact]
        public void SocketRawEncodeThenDecodeGivesTheFrameBackWithTheHeaderUntouched()
        {
            // Bytes follow i*7+3, so neighbouring bytes differ. The clones keep frame intact for
            // comparison even if the codec writes into its argument.
            byte[] frame = Enumerable.Range(0, 80).Select(i => (byte)(i * 7 + 3)).ToArray();
            byte[] encoded = SocketRaw.EncodeData((byte[])frame.Clone());

            Assert.Equal(frame.Take(SocketRaw.HEADER_LENGTH), encoded.Take(SocketRaw.HEADER_LENGTH));
            Assert.NotEqual(frame, encoded);
            // the last byte is the frame's trailer, which the shift uses as its carry
            Assert.Equal(frame.Take(79), SocketRaw.DecodeData(encoded).Take(79));
            // a frame of its header alone has nothing to shift
            byte[] header = frame.Take(SocketRaw.HEADER_LENGTH).ToArray();
            Assert.Equal(header, SocketRaw.EncodeData((byte[])header.Clone()));
            Assert.Equal(header, SocketRaw.DecodeData((byte[])header.Clone()));
        }

        [Fact]
        public void FFutureGettersReadTheFieldsOfAHeaderBuiltFromSocketRawHeader()
        {
            var h = new SocketRaw.Header
            {
                HEAD = new byte[] { SocketRaw.Reply },
                MESSAGETIME = Encoding.ASCII.GetBytes("093015123"),
                OLDSEQ = Encoding.ASCII.GetBytes("000000017"),
                NEWSEQ = Encoding.ASCII.GetBytes("000000042"),
                USERID = Encoding.ASCII.GetBytes("V8888002".PadRight(20)),
                LENGTH = new byte[] { 0, 1 },
            };
            // getExecType reads the first body byte after the header, here "2".
            byte[] frame = SocketRaw.StructureToByteArray(h).Concat(Encoding.ASCII.GetBytes("2\n")).ToArray();

            Assert.Equal("093015123", FFuture.getMessageTime(frame));
            Assert.Equal("000000017", FFuture.getOldSeq(frame));
            Assert.Equal("000000042", FFuture.getNewSeq(frame));
            Assert.Equal("2", FFuture.getExecType(frame));
        }
    }
}
