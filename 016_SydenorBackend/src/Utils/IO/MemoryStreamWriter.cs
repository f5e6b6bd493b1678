using System.IO;

namespace Sydenor.Backend.Utils.IO
{
    /// <summary>
    /// Little-endian writer over a memory stream, used to build device packets. Made over a fixed
    /// buffer, GetBytes returns the whole buffer, so bytes not written stay zero.
    /// </summary>
    public class MemoryStreamWriter : BinaryWriter
    {
        public MemoryStreamWriter() : base(new MemoryStream())
        {
        }

        public MemoryStreamWriter(int capacity) : base(new MemoryStream(capacity))
        {
        }

        public MemoryStreamWriter(byte[] buffer) : base(new MemoryStream(buffer))
        {
        }

        public byte[] GetBytes()
        {
            Flush();
            return ((MemoryStream)BaseStream).ToArray();
        }
    }
}
