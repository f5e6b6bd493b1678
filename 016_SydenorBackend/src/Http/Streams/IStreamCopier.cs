/*
 * Copies one stream into another asynchronously, calling updateAction with an int during the copy,
 * and exposes its buffer size.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.Http.Streams
{
    public interface IStreamCopier
    {
        Task CopyAsync(Stream sourceStream, Stream targetStream, Action<int> updateAction, CancellationToken ct);

        int BufferSize { get; }
    }
}
