/*
 * Traces the queue: bytes 1,2,3 and then 4,5 are written. Reading 3 at offset 1 gives {0,1,2,3}.
 * Asking for 4 gets only the 2 left and overwrites just buffer[0..1]. A third read returns 0.
 */
using s2t_expert.utils;
using Xunit;

namespace s2t_expert.Tests
{
    public class ProducerConsumerStreamTests
    {
        [Fact]
        public void BytesComeBackInOrderThenZero()
        {
            ProducerConsumerStream stream = new ProducerConsumerStream();
            stream.Write(new byte[] { 9, 1, 2, 3 }, 1, 3);
            stream.Write(new byte[] { 4, 5 }, 0, 2);
            byte[] buffer = new byte[4];
            Assert.Equal(3, stream.Read(buffer, 1, 3));
            Assert.Equal(new byte[] { 0, 1, 2, 3 }, buffer);
            Assert.Equal(2, stream.Read(buffer, 0, 4));
            Assert.Equal(new byte[] { 4, 5, 2, 3 }, buffer);
            Assert.Equal(0, stream.Read(buffer, 0, 4));
        }
    }
}
