/*
 * Variant of the queued stream copier whose reader fills buffers with synchronous Read calls
 * instead of ReadAsync, while the writer loop and the two buffer queues come unchanged from the
 * base class. Unlike the base reader, it pauses one millisecond when no free buffer is available
 * instead of retrying at once.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Http.Streams
{
    public class AdvancedAndroidStreamCopier : AdvancedStreamCopier
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public AdvancedAndroidStreamCopier(int bufferSize, int bufferCount = StreamCopyConstants.BuffersCountInQueue, int minUpdateDelta = StreamCopyConstants.LargerStreamUpdateInterval) : 
            base(bufferSize, bufferCount, minUpdateDelta)
        {
        }

        protected override async Task LoadStreamAsync(Stream sourceStream, CancellationToken ct)
        {
            try
            {
                while (hasData && !failed)
                {
                    if (freeBuffers.TryDequeue(out var buffer))
                    {
                        // This runs on the pool thread started by Task.Run in the base CopyAsync,
                        // and the token is checked only after Read returns, so cancellation cannot
                        // interrupt a read that is still waiting for data.
                        buffer.LoadSize = 
                            sourceStream.Read(buffer.Data, 0, buffer.Data.Length);

                        if (buffer.LoadSize > 0)
                        {
                            loadedBuffers.Enqueue(buffer);
                        }
                        else
                        {
                            freeBuffers.Enqueue(buffer);
                            hasData = false;
                        }

                        ct.ThrowIfCancellationRequested();
                    }
                    else
                        await Task.Delay(1, ct);
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, "Advanced stream coping (read part) failed, cause: {Message}", e.Message);
                failed = true;
                throw;
            }
        }
    }
}
