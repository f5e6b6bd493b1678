/*
 * Exposes part of an inner stream as a forward-only stream. The constructor moves the inner stream
 * to offset once. Each read after that is capped so no more than length bytes are handed out in
 * total, counted by position.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Http.Streams
{
    /// <summary>
    /// Read-only view of length bytes of a seekable stream, starting at offset. The inner stream is
    /// disposed with this one unless leaveOpen is set.
    /// </summary>
    public class BoundedReadStream : Stream
    {
        private readonly Stream inner;
        private readonly long length;
        private readonly bool leaveOpen;
        private long position;

        public BoundedReadStream(Stream inner, long offset, long length, bool leaveOpen)
        {
            this.inner = inner ?? throw new ArgumentNullException(nameof(inner));
            if (offset < 0) throw new ArgumentOutOfRangeException(nameof(offset));
            if (length < 0) throw new ArgumentOutOfRangeException(nameof(length));

            // The seek happens only here, so reads depend on nothing else moving the inner stream
            // afterwards. An inner stream that cannot seek throws at this line.
            inner.Seek(offset, SeekOrigin.Begin);
            this.length = length;
            this.leaveOpen = leaveOpen;
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => length;

        public override long Position
        {
            get => position;
            set => throw new NotSupportedException();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            var read = inner.Read(buffer, offset, Limit(count));
            // Position grows by the bytes actually returned. A short read from the inner stream is
            // counted as it is, and Length still reports the full window.
            position += read;
            return read;
        }

        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            var read = await inner.ReadAsync(buffer, offset, Limit(count), cancellationToken).ConfigureAwait(false);
            position += read;
            return read;
        }

        /// <summary>
        /// Caps a read at the bytes left. With length 10, position 8 and count 4096 it gives 2.
        /// Once position reaches length it gives 0, so the inner read returns 0, which callers take
        /// as the end. The cast cannot overflow, since the result is at most count.
        /// </summary>
        private int Limit(int count)
        {
            return (int)Math.Min(count, length - position);
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing && !leaveOpen)
            {
                inner.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
