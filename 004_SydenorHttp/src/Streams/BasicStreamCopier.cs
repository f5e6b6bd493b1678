/*
 * Copies a stream sequentially through one reused buffer, reading and writing in turn until a read
 * returns zero bytes. Progress goes to updateAction in batches of at least updateInterval bytes,
 * plus a final partial batch.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Http.Streams
{
    public class BasicStreamCopier : IStreamCopier
    {
        /// <summary>
        /// Every call shares this buffer, so one instance must not run two copies at the same time.
        /// </summary>
        private readonly byte[] buffer;
        private readonly long updateInterval;

        public BasicStreamCopier(int bufferSize = StreamCopyConstants.BaseBufferSize, long updateInterval = StreamCopyConstants.DefaultUpdateInterval)
        {
            BufferSize = bufferSize;
            buffer = new byte[bufferSize];
            this.updateInterval = updateInterval;
        }

        public async Task CopyAsync(Stream sourceStream, Stream targetStream, Action<int> updateAction, CancellationToken ct)
        {
            var downloadedDelta = 0;
            while (await sourceStream.ReadAsync(buffer, 0, buffer.Length, ct).ConfigureAwait(false) is var bytesRead and > 0)
            {
                await targetStream.WriteAsync(buffer, 0, bytesRead, ct).ConfigureAwait(false);
                
                downloadedDelta += bytesRead;
                
                // For example, with an interval of 1000 and 400-byte reads, the third read brings
                // the count to 1200, which is reported before it resets.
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

        public int BufferSize { get; }
    }
}
