/*
 * Runs the file downloaders of Sydenor.Http against TestServer and writes into a fresh temporary
 * folder. Dispose deletes that folder with everything in it. Each test sets the server's handler,
 * builds a downloader through DownloaderFactory and runs it on the Videos queue. It then checks
 * the result status, the request count and the files left on disk.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Sydenor.Http.Core;
using Sydenor.Http.Downloader;
using Xunit;

namespace Sydenor.Tests.Http
{
    public class DownloaderToFileTests : IDisposable
    {
        private readonly TestServer server = new TestServer();
        private readonly string folder = Directory.CreateTempSubdirectory("sydenor-download").FullName;

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The first answer decides: a 503 is retried and the second answer lands in the file, a 404
        /// is final and leaves no file.
        /// </summary>
        [Theory]
        [InlineData(503, DownloaderResultStatus.Downloaded, 2)]
        [InlineData(404, DownloaderResultStatus.HttpError, 1)]
        public async Task Download_FollowsTheRetryPolicy(int firstStatus, DownloaderResultStatus expected, int expectedRequests)
        {
            // The seed makes the content the same on every run. Random bytes make any misplaced or
            // missing byte show up when the file is compared.
            var payload = new byte[70_000];
            new Random(4).NextBytes(payload);
            server.Handler = async context =>
            {
                // Requests already includes the request being handled here. So only the first
                // answer uses firstStatus, and every later one sends the full payload with its
                // ETag.
                if (server.Requests == 1)
                {
                    context.Response.StatusCode = firstStatus;
                    return;
                }

                context.Response.ContentLength64 = payload.Length;
                context.Response.AddHeader("ETag", "\"v2\"");
                await context.Response.OutputStream.WriteAsync(payload, 0, payload.Length);
            };

            var path = Path.Combine(folder, "route.mp4");
            var downloader = new DownloaderFactory(TestServer.CreateManager()).CreateBasicFileDownloader(new Uri(server.BaseUri, "route.mp4"), path);
            // Zero delay between attempts keeps the retry fast. The 503 case needs one retry, and
            // the 404 case must not retry at all.
            downloader.RetryPolicy = new DownloaderRetryPolicy(2, _ => TimeSpan.Zero);

            var result = await downloader.DownloadAsync(QueueId.Videos);

            Assert.True(expected == result.Status, result.ToString());
            Assert.Equal(expectedRequests, server.Requests);
            // No .part file may remain next to the target after either outcome.
            Assert.False(File.Exists(path + ".part"));
            if (expected == DownloaderResultStatus.Downloaded)
            {
                Assert.Equal(payload, File.ReadAllBytes(path));
                // The ETag comes from the successful second answer.
                Assert.Equal("\"v2\"", downloader.ETag);
            }
            else
            {
                Assert.Equal(HttpStatusCode.NotFound, result.ErrorCode);
                Assert.False(File.Exists(path));
            }
        }

        /// <summary>
        /// A video downloaded again over the file it left before replaces that file with the new data.
        /// </summary>
        [Fact]
        public async Task LargeFileDownload_ReplacesAnExistingFile()
        {
            var payload = new byte[70_000];
            new Random(5).NextBytes(payload);
            server.Handler = async context =>
            {
                context.Response.ContentLength64 = payload.Length;
                await context.Response.OutputStream.WriteAsync(payload, 0, payload.Length);
            };

            var path = Path.Combine(folder, "route.mp4");
            // A short stale file sits at the target first. The download must replace it with
            // exactly the new payload, keeping none of the old bytes.
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            var downloader = new DownloaderFactory(TestServer.CreateManager()).CreateLargeFileDownloader(new Uri(server.BaseUri, "route.mp4"), path);

            var result = await downloader.DownloadAsync(QueueId.Videos);

            Assert.True(result.Status == DownloaderResultStatus.Downloaded, result.ToString());
            Assert.Equal(payload, File.ReadAllBytes(path));
        }
    }
}
