/*
 * Contract for copying one stream to another, reporting progress through an int callback,
 * alongside shared constants for buffer sizes, update intervals and minimum transfer rates.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Http.Streams
{
    public interface IStreamCopier
    {
        Task CopyAsync(Stream sourceStream, Stream targetStream, Action<int> updateAction, CancellationToken ct);

        int BufferSize { get; }
    }

    public static class StreamCopyConstants
    {
        public const int BaseBufferSize = 4096;
        /// <summary>
        /// The derived sizes are 4096 * 16 = 65536 bytes, and for BigSizeBuffer 65536 * 4 = 262144
        /// bytes.
        /// </summary>
        public const int MidSizeBuffer = BaseBufferSize * 16;
        public const int BigSizeBuffer = MidSizeBuffer * 4;
        public const int DefaultUpdateInterval = BaseBufferSize * 4;
        /// <summary>
        /// 16384 * 64 = 1048576 bytes.
        /// </summary>
        public const int LargerStreamUpdateInterval = DefaultUpdateInterval * 64;
        public const int BuffersCountInQueue = 16;
        /// <summary>
        /// 200 * 1000 = 200000 bytes per second; both rates use decimal thousands, not 1024.
        /// </summary>
        public const long MinAcceptedDownloadingSpeedBytePerSecond = 200 * 1000;
        public const long MinAcceptedUploadingSpeedBytePerSecond = 50 * 1000;
    }
}
