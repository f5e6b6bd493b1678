/*
 * Remembers the last MD5 computed for a file, keyed by its length and last-write time, so repeated
 * uploads of an unchanged file skip rehashing. A caller-supplied digest always wins and leaves the
 * cache untouched; Reset clears what is remembered.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Http.Uploader;

internal sealed class UploadDigestCache
{
    private byte[] digest;
    private long length;
    private DateTime stamp;

    public async Task<byte[]> GetOrComputeAsync(
        FileInfo sourceFile,
        byte[] given,
        Func<Stream> openStream,
        int bufferSize,
        CancellationToken ct)
    {
        if (given != null)
        {
            return given;
        }

        // Refresh is needed because FileInfo caches its metadata; without it a changed file could
        // still match the old length and stamp.
        sourceFile.Refresh();
        var exists = sourceFile.Exists;
        var currentLength = exists ? sourceFile.Length : 0;
        var currentStamp = exists ? sourceFile.LastWriteTimeUtc : default;

        // reuse only when the local file is unchanged since the last hash
        if (this.digest != null && exists && this.length == currentLength && this.stamp == currentStamp)
        {
            return this.digest;
        }

        var computed = await UploadDigest.ComputeMd5Async(openStream, bufferSize, ct);
        // A digest for a file that did not exist is returned but not stored.
        if (exists)
        {
            this.length = currentLength;
            this.stamp = currentStamp;
            this.digest = computed;
        }

        return computed;
    }

    public void Reset()
    {
        this.digest = null;
        this.length = 0;
        this.stamp = default;
    }
}
