using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http.Streams;

namespace Sydenor.Http.Uploader
{
    /// <summary>
    /// Request body read from a stream opened at send time, so a retry reads the bytes again. The
    /// progress callback gets the bytes of this body sent so far.
    /// </summary>
    public class FileUploadContent : HttpContent
    {
        private readonly Func<Stream> openStream;
        private readonly long length;
        private readonly IStreamCopier streamCopier;
        private readonly Action<long> progress;
        private readonly CancellationToken ct;

        public FileUploadContent(Func<Stream> openStream, long length, IStreamCopier streamCopier,
            Action<long> progress, CancellationToken ct)
        {
            this.openStream = openStream ?? throw new ArgumentNullException(nameof(openStream));
            this.length = length;
            this.streamCopier = streamCopier ?? throw new ArgumentNullException(nameof(streamCopier));
            this.progress = progress;
            this.ct = ct;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            long sent = 0;
            using var source = openStream();
            await streamCopier.CopyAsync(source, stream, delta =>
            {
                sent += delta;
                progress?.Invoke(sent);
            }, ct).ConfigureAwait(false);
        }

        protected override bool TryComputeLength(out long computed)
        {
            computed = length;
            return true;
        }
    }
}
