using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Sydenor.Backend.Http.RequestManager.ContentSetup
{
    /// <summary>
    /// Content setup which gzip-compresses a string payload
    /// and applies the content type and gzip content encoding headers.
    /// </summary>
    public class GzipCompressedStringContentSetup : IApiGatewayOperationContentSetup
    {
        private const string GzipContentEncoding = "gzip";
        private const string DefaultMediaType = "application/json";

        private readonly byte[] gzippedBytes;
        private readonly string mediaType;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="content">The string payload to compress and send.</param>
        /// <param name="mediaType">Media type set on the compressed content. Defaults to "application/json".</param>
        public GzipCompressedStringContentSetup(string content, string mediaType = DefaultMediaType)
        {
            this.mediaType = mediaType ?? DefaultMediaType;
            // Compression is done once, in the constructor. Each CreateHttpContent call wraps the
            // same byte array, so repeated sends don't compress again. A null content becomes an
            // empty gzip stream.
            this.gzippedBytes = Compress(content ?? string.Empty);
        }

        /// <inheritdoc />
        public HttpContent CreateHttpContent()
        {
            var content = new ByteArrayContent(this.gzippedBytes);
            content.Headers.ContentType = new MediaTypeHeaderValue(this.mediaType);
            content.Headers.ContentEncoding.Add(GzipContentEncoding);
            return content;
        }

        private static byte[] Compress(string content)
        {
            var rawBytes = Encoding.UTF8.GetBytes(content);
            using var output = new MemoryStream();
            // leaveOpen keeps output usable after the gzip stream is disposed. Disposing is what
            // writes the gzip footer, so ToArray has to come after this block.
            using (var gzip = new GZipStream(output, CompressionLevel.Optimal, leaveOpen: true))
            {
                gzip.Write(rawBytes, 0, rawBytes.Length);
            }

            return output.ToArray();
        }
    }
}
