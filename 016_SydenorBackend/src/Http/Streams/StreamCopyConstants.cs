/*
 * Byte sizes for stream copying: buffers of 4 KiB, 64 KiB and 256 KiB, update intervals of 16 KiB
 * and 1 MiB, 16 buffers in a queue, and a minimum speed.
 */
namespace Sydenor.Backend.Http.Streams
{
    public static class StreamCopyConstants
    {
        public const int BaseBufferSize = 4096;
        public const int MidSizeBuffer = 65536;
        public const int BigSizeBuffer = 262144;


        public const int DefaultUpdateInterval = 16384;
        public const int LargerStreamUpdateInterval = 1048576;

        public const int BuffersCountInQueue = 16;

        public const long MinAcceptedDownloadingSpeedBytePerSecond = 200000L; // 200 kB/s
    }
}
