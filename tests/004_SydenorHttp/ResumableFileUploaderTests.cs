/*
 * Runs a resumable upload of a 300,000-byte random file against the local test server, then checks
 * the request count, the bytes the server reassembled and the uploader's final status. The handler
 * answers the opening POST with a session URI in Location. It copies each later chunk into a
 * buffer at the offset its Content-Range names, and answers 308 with a Range header until the last
 * byte has arrived. xUnit builds a fresh instance for each test and disposes it afterwards, which
 * stops the listener and deletes the temporary file.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Sydenor.Http.Core;
using Sydenor.Http.Uploader;
using Sydenor.Http.Uploader.Model;
using Sydenor.Http.Uploader.Resumable;
using Xunit;

namespace Sydenor.Tests.Http
{
    public class ResumableFileUploaderTests : IDisposable
    {
        private readonly TestServer server = new TestServer();
        /// <summary>
        /// Path.GetTempFileName creates an empty file on disk, so Dispose has to delete it.
        /// </summary>
        private readonly string file = Path.GetTempFileName();

        public void Dispose()
        {
            server.Dispose();
            File.Delete(file);
        }

        /// <summary>
        /// A session is opened, the file goes in 256 KB-aligned chunks, each 308 answer's Range
        /// moves the committed offset, and the object the server holds is the file.
        /// </summary>
        [Fact]
        public async Task Upload_OpensASession_AndSendsTheFileInChunks()
        {
            // With 262,144-byte chunks this payload splits into bytes 0-262143 and 262144-299999
            // (37,856 bytes), giving three requests together with the POST.
            var payload = new byte[300_000];
            // A fixed seed gives the same payload on every run.
            new Random(7).NextBytes(payload);
            File.WriteAllBytes(file, payload);
            var stored = new byte[payload.Length];
            var sessionUri = new Uri(server.BaseUri, "session/1");

            server.Handler = async context =>
            {
                var request = context.Request;
                if (request.HttpMethod == "POST")
                {
                    Assert.Equal("start", request.Headers["x-goog-resumable"]);
                    context.Response.AddHeader("Location", sessionUri.ToString());
                    // The status is left at HttpListener's default of 200, and the session URI
                    // travels only in the Location header.
                    return;
                }

                // "bytes first-last/total"
                var range = request.Headers["Content-Range"].Substring(6).Split('-', '/');
                // Substring(6) drops the "bytes " prefix, so "bytes 262144-299999/300000" splits
                // into 262144, 299999 and 300000.
                long first = long.Parse(range[0]), last = long.Parse(range[1]);
                var read = 0;
                // ReadAsync may return fewer bytes than asked, so the loop keeps reading until the
                // whole chunk is in, writing at first + read.
                while (read < last - first + 1)
                    read += await request.InputStream.ReadAsync(stored, (int)first + read, (int)(last - first + 1) - read);

                // For the last chunk, last + 1 equals 300,000, so no 308 is sent and the default
                // 200 ends the upload; after the first chunk the Range is bytes=0-262143.
                if (last + 1 < payload.Length)
                {
                    context.Response.StatusCode = 308;
                    context.Response.AddHeader("Range", $"bytes=0-{last}");
                }
            };

            // 262,144 is 256 × 1024, the chunk alignment the test name refers to.
            var options = new ResumableFileUploaderOptions { ChunkSize = 262_144 };
            using var uploader = new ResumableFileUploader(TestServer.CreateManager(), new Uri(server.BaseUri, "upload"), file, options);

            var result = await uploader.UploadAsync(QueueId.ServiceRequests);

            Assert.True(result.IsSuccess, result.ToString());
            // One POST plus two chunk PUTs.
            Assert.Equal(3, server.Requests);
            Assert.Equal(payload, stored);
            Assert.Equal(UploadStatusType.Completed, uploader.StatusMonitor.Status);
            Assert.Equal(100d, uploader.StatusMonitor.UploadProgressPercent);
        }
    }
}
