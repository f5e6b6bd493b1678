/*
 * Disposable contract for uploading one source file to a URI, exposing a status monitor;
 * UploadAsync defaults to the Main queue and no cancellation.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http.Core;

namespace Sydenor.Http.Uploader
{
    public interface IFileUploader : IDisposable
    {
        Uri Uri { get; }

        FileInfo SourceFile { get; }

        IFileUploaderStatusMonitor StatusMonitor { get; }

        Task<UploadResult> UploadAsync(QueueId queueId = QueueId.Main, CancellationToken ct = default);
    }
}
