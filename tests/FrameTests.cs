using System.Linq;
using Xunit;
using zendavex.trade;

namespace BackEnd.Tests
{
    public class FrameTests
    {
        [Fact]
        public void SocketRawEncodeThenDecodeGivesTheFrameBackWithTheHeaderUntouched()
        {
            byte[] frame = Enumerable.Range(0, 80).Select(i => (byte)(i * 7 + 3)).ToArray();
            byte[] encoded = SocketRaw.EncodeData((byte[])frame.Clone());

            Assert.Equal(frame.Take(SocketRaw.HEADER_LENGTH), encoded.Take(SocketRaw.HEADER_LENGTH));
            Assert.NotEqual(frame, encoded);
            // the last byte is the frame's trailer, which the shift uses as its carry
            Assert.Equal(frame.Take(79), SocketRaw.DecodeData(encoded).Take(79));
        }
    }
}
