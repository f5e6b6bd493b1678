/*
 * Computes the MD5 of a stream by feeding it to the hash in chunks of bufferSize, so the file is
 * never held in memory whole. The stream returned by openStream is disposed here.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Http.Uploader;

internal static class UploadDigest
{
    public static async Task<byte[]> ComputeMd5Async(
        Func<Stream> openStream,
        int bufferSize,
        CancellationToken ct)
    {
        using var md5 = MD5.Create();
        await using var stream = openStream();
        var buffer = new byte[bufferSize];
        int count;
        while ((count = await stream.ReadAsync(buffer, 0, buffer.Length, ct).ConfigureAwait(false)) > 0)
        {
            md5.TransformBlock(buffer, 0, count, null, 0);
        }

        // An empty final block closes the hash so that Hash can be read.
        md5.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
        return md5.Hash;
    }
}
