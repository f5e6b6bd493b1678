namespace Sydenor.Http.Uploader.Model
{
    public class ResumableFileUploaderOptions : FileUploaderOptions
    {
        /// <summary>
        /// True: the uri is where a session is opened. False: the uri is already the session URL.
        /// </summary>
        public bool StartsSession { get; set; } = true;

        /// <summary>
        /// Bytes per put; intermediate chunks are cut at 256 KB multiples. 8 MB by default.
        /// </summary>
        public long ChunkSize { get; set; } = 8L * 1024 * 1024;

        /// <summary>
        /// How many answers in a row may commit nothing before the upload gives up.
        /// </summary>
        public int MaxNoProgressAttempts { get; set; } = 3;
    }
}
