/*
 * Byte array paired with LoadSize, the number of valid bytes from the last read.
 */
namespace Sydenor.Http.Streams
{
    public class TransferBuffer
    {
        public byte[] Data { get; }
        public int LoadSize { get; set; }

        public TransferBuffer(int bufferSize)
        {
            Data = new byte[bufferSize];
            LoadSize = 0;
        }
    }
}
