/*
 * Copies one stream into another with two concurrent loops that pass fixed-size buffers between a
 * free queue and a loaded queue. The reader takes a free buffer, fills it and enqueues it as
 * loaded, and the writer drains loaded buffers in order, writes them and returns them to the free
 * pool. The shared flags coordinate the loops: a zero-byte read clears hasData, and an exception
 * in either loop sets failed so the other loop stops. Progress goes to updateAction in batches of
 * at least minUpdateDelta bytes, with a final call for the remainder.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Http.Streams
{
    public class AdvancedStreamCopier : IStreamCopier
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly int minUpdateDelta;
        private readonly int bufferCount;

        /// <summary>
        /// Protected so that subclasses overriding LoadStreamAsync use the same queues; after a
        /// successful copy every one of the bufferCount buffers is back in freeBuffers.
        /// </summary>
        protected readonly ConcurrentQueue<TransferBuffer> freeBuffers;
        protected readonly ConcurrentQueue<TransferBuffer> loadedBuffers;
        /// <summary>
        /// Both loops read these flags on separate tasks: hasData ends the input side, and failed
        /// stops both sides after an error.
        /// </summary>
        protected bool hasData;
        protected bool failed;

        public AdvancedStreamCopier(int bufferSize, int bufferCount = StreamCopyConstants.BuffersCountInQueue, int minUpdateDelta = StreamCopyConstants.LargerStreamUpdateInterval)
        {
            this.minUpdateDelta = minUpdateDelta;
            this.bufferCount = bufferCount;
            BufferSize = bufferSize;
            freeBuffers = new ConcurrentQueue<TransferBuffer>();

            for (int i = 0; i < bufferCount; i++)
            {
                freeBuffers.Enqueue(new TransferBuffer(bufferSize));
            }

            loadedBuffers = new ConcurrentQueue<TransferBuffer>();
            hasData = true;
            failed = false;
        }

        public int BufferSize { get; }

        public async Task CopyAsync(Stream sourceStream, Stream targetStream, Action<int> updateAction, CancellationToken ct)
        {
            // Reset so that one instance can run several copies one after another.
            hasData = true;
            failed = false;
            // Leftovers from an aborted copy are dropped; the free pool is refilled with new
            // buffers to bufferCount, since the dropped ones and any the reader or writer held
            // when it failed are lost.
            if (freeBuffers.Count < bufferCount)
            {
                loadedBuffers.Clear();
                while (freeBuffers.Count < bufferCount)
                {
                    freeBuffers.Enqueue(new TransferBuffer(BufferSize));
                }                      
            }

            // Both loops start together, and the reader can run ahead of the writer by at most
            // bufferCount buffers.
            var readTask = Task.Run(() => LoadStreamAsync(sourceStream, ct), ct);
            var writeTask = Task.Run(() => WriteStreamAsync(targetStream, updateAction, ct), ct);

            try
            {
                // If reading fails, the catch first awaits the writer, which sees failed and
                // exits, before the read exception is rethrown; a writer failure after a
                // successful read surfaces from the second await.
                await readTask.ConfigureAwait(false);
                await writeTask.ConfigureAwait(false);
            }
            catch
            {
                await writeTask.ConfigureAwait(false);
                throw;
            }
        }

        protected virtual async Task LoadStreamAsync(Stream sourceStream, CancellationToken ct)
        {            
            try
            {
                // When the free queue is empty this loop retries immediately until the writer
                // returns a buffer.
                while (hasData && !failed)
                {
                    if (freeBuffers.TryDequeue(out var buffer))
                    {
                        buffer.LoadSize = 
                            await sourceStream.ReadAsync(buffer.Data, 0, buffer.Data.Length, ct);

                        if (buffer.LoadSize > 0)
                        {
                            loadedBuffers.Enqueue(buffer);
                        }
                        else
                        {
                            // A zero-byte read marks the end of the stream: the unused buffer
                            // returns to the pool, and clearing hasData lets the writer finish
                            // once loadedBuffers is empty.
                            freeBuffers.Enqueue(buffer);
                            hasData = false;
                        }
                        ct.ThrowIfCancellationRequested();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, "Advanced stream coping (read part) failed, cause: {Message}", e.Message);
                failed = true;
                throw;
            }
        }

        private async Task WriteStreamAsync(Stream targetStream, Action<int> updateAction, CancellationToken ct)
        {
            var delta = 0;
            try
            {
                // Keeps running after hasData clears until every loaded buffer is written, so the
                // tail of the stream is still copied, and stops at once when failed is set.
                while ((hasData || !loadedBuffers.IsEmpty) && !failed)
                {
                    if (loadedBuffers.TryDequeue(out var buffer))
                    {
                        await targetStream.WriteAsync(buffer.Data, 0, buffer.LoadSize, ct);
                        delta += buffer.LoadSize;
                        buffer.LoadSize = 0;
                        freeBuffers.Enqueue(buffer);

                        // For example, with minUpdateDelta at 1 MiB and full 256 KiB buffers,
                        // updateAction gets 1 MiB after every fourth write, and the count restarts
                        // from zero.
                        if (delta >= minUpdateDelta)
                        {
                            ct.ThrowIfCancellationRequested();
                            updateAction(delta);
                            delta = 0;
                        }
                    }
                }

                // Reports whatever stayed below the threshold, for example a 300-byte tail after
                // the last full batch.
                if (delta > 0)
                {
                    updateAction(delta);
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, "Advanced stream coping (write part) failed, cause: {Message}", e.Message);
                failed = true;
                throw;
            }
        }        
    }
}
