/*
 * Compresses a string once as UTF-8 gzip and hands out request content for it, labelled with the
 * media type and a gzip Content-Encoding.
 */
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Sydenor.Http.Operation.ContentSetup
{
    public class GzipCompressedStringContentSetup : IApiGatewayOperationContentSetup
    {
        private const string GzipContentEncoding = "gzip";
        private const string DefaultMediaType = "application/json";

        private readonly byte[] gzippedBytes;
        private readonly string mediaType;

        public GzipCompressedStringContentSetup(string content, string mediaType = DefaultMediaType)
        {
            this.mediaType = mediaType ?? DefaultMediaType;
            // Null content becomes an empty string, which still compresses to a valid, non-empty
            // gzip stream.
            gzippedBytes = Compress(content ?? string.Empty);
        }

        public HttpContent CreateHttpContent()
        {
            var byteArrayContent = new ByteArrayContent(gzippedBytes)
                { Headers = { ContentType = new MediaTypeHeaderValue(mediaType) } };
            // Tells the receiver the body is gzip-compressed; the media type describes the data
            // after decompression.
            byteArrayContent.Headers.ContentEncoding.Add(GzipContentEncoding);
            return byteArrayContent;
        }

        private static byte[] Compress(string content)
        {
            byte[] source = Encoding.UTF8.GetBytes(content);

            using var target = new MemoryStream();

            // leaveOpen keeps the memory stream usable after the gzip stream is disposed.
            // Disposing writes the final block and trailer, so ToArray must come after this block
            // or the output would be truncated.
            using (var gzipStream = new GZipStream(target, CompressionLevel.Optimal, leaveOpen: true))
            {
                gzipStream.Write(source, 0, source.Length);
            }

            return target.ToArray();
        }
    }
}
