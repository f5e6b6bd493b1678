/*
 * Copies a stream through one reused buffer with synchronous reads and asynchronous writes.
 * Progress goes to updateAction in batches of at least updateInterval bytes, 1 MiB by default,
 * plus a final partial batch.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http.Streams;

namespace Sydenor.Backend.Http.Streams
{
    public class BasicAndroidStreamCopier : IStreamCopier
    {
        private readonly byte[] buffer;
        private readonly long updateInterval;

        public BasicAndroidStreamCopier(int bufferSize, long updateInterval = 1024L * 1024)
        {
            BufferSize = bufferSize;
            // Reused across calls, so an instance can copy only one stream at a time.
            buffer = new byte[bufferSize];
            this.updateInterval = updateInterval;
        }

        public int BufferSize { get; }

        public async Task CopyAsync(Stream sourceStream, Stream targetStream, Action<int> updateAction, CancellationToken ct)
        {
            var downloadedDelta = 0;
            // The token is not passed to Read, so only the writes observe cancellation.
            while (sourceStream.Read(buffer, 0, buffer.Length) is var bytesRead and > 0)
            {
                await targetStream.WriteAsync(buffer, 0, bytesRead, ct).ConfigureAwait(false);
                
                downloadedDelta += bytesRead;
                
                if (downloadedDelta >= updateInterval)
                {
                    updateAction(downloadedDelta);
                    downloadedDelta = 0;
                }
            }
            
            if (downloadedDelta > 0)
            {
                updateAction(downloadedDelta);
            }
        }
    }
}
