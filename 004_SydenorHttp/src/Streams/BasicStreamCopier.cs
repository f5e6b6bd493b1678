using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Http.Streams
{
    /// <summary>
    /// Sequential async copy through one buffer per copy. Progress is reported as the bytes copied
    /// since the last report, once at least updateInterval bytes have gathered, and once for the tail.
    /// </summary>
    public class BasicStreamCopier : IStreamCopier
    {
        private readonly long updateInterval;

        public BasicStreamCopier(int bufferSize, long updateInterval)
        {
            BufferSize = bufferSize;
            this.updateInterval = updateInterval;
        }

        public int BufferSize { get; }

        public async Task CopyAsync(Stream sourceStream, Stream targetStream, Action<int> updateAction, CancellationToken ct)
        {
            var buffer = new byte[BufferSize];
            var delta = 0;
            int bytesRead;
            while ((bytesRead = await sourceStream.ReadAsync(buffer, 0, buffer.Length, ct).ConfigureAwait(false)) > 0)
            {
                await targetStream.WriteAsync(buffer, 0, bytesRead, ct).ConfigureAwait(false);

                delta += bytesRead;
                if (delta >= updateInterval)
                {
                    updateAction?.Invoke(delta);
                    delta = 0;
                }
            }

            if (delta > 0)
            {
                updateAction?.Invoke(delta);
            }
        }
    }
}
