using System;
using System.Net.Http.Headers;

namespace Sydenor.Http.Uploader.Model
{
    /// <summary>
    /// Settings of one upload.
    /// </summary>
    public class FileUploaderOptions
    {
        /// <summary>
        /// Timeout of a request without a body; a request carrying file bytes gets at least this.
        /// </summary>
        public TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Without a policy every step runs once.
        /// </summary>
        public UploaderRetryPolicy RetryPolicy { get; set; }

        /// <summary>
        /// Content type of the stored object; none is sent when null.
        /// </summary>
        public MediaTypeHeaderValue ContentTypeHeader { get; set; }

        /// <summary>
        /// Sends the file's MD5 so the server can check the stored object.
        /// </summary>
        public bool IntegrityCheckEnabled { get; set; }

        /// <summary>
        /// The MD5 of the file when the caller already has it; computed from the file when null.
        /// </summary>
        public byte[] ContentMd5 { get; set; }

        public bool DebugLogEnabled { get; set; }
    }
}
