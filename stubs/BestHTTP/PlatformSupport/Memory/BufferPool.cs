// Stand-in for BestHTTP.PlatformSupport.Memory.BufferPool (BestHTTP): hands out byte buffers;
// this stand-in pools nothing and allocates each one.
namespace BestHTTP.PlatformSupport.Memory
{
    public static class BufferPool
    {
        /// <summary>
        /// A buffer of at least size bytes (exactly size here, which canBeLarger allows).
        /// </summary>
        public static byte[] Get(long size, bool canBeLarger)
        {
            return new byte[size];
        }
    }
}
