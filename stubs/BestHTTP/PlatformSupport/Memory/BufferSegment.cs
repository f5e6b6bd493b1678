// Stand-in for BestHTTP.PlatformSupport.Memory.BufferSegment (BestHTTP): a window (offset,
// count) on a byte array.
namespace BestHTTP.PlatformSupport.Memory
{
    public readonly struct BufferSegment
    {
        public readonly byte[] Data;
        public readonly int Offset;
        public readonly int Count;

        public BufferSegment(byte[] data, int offset, int count)
        {
            Data = data;
            Offset = offset;
            Count = count;
        }
    }
}
