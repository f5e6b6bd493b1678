using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Http.Streams;
using Xunit;

namespace Sydenor.Tests.Http
{
    public class AdvancedStreamCopierTests
    {
        /// <summary>
        /// A read that fails while the reader holds the only buffer must not leave the reused
        /// copier without buffers for the next copy.
        /// </summary>
        [Fact]
        public async Task CopyAsync_AfterAFailedRead_CopiesTheNextStream()
        {
            var copier = new AdvancedStreamCopier(4, 1, 1);
            var broken = new MemoryStream();
            broken.Dispose();
            await Assert.ThrowsAnyAsync<Exception>(() => copier.CopyAsync(broken, new MemoryStream(), _ => { }, CancellationToken.None));

            var payload = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
            var target = new MemoryStream();
            var copy = copier.CopyAsync(new MemoryStream(payload), target, _ => { }, CancellationToken.None);

            Assert.Same(copy, await Task.WhenAny(copy, Task.Delay(5000)));
            await copy;
            Assert.Equal(payload, target.ToArray());
        }
    }
}
