namespace Sydenor.Http.Streams
{
    public static class StreamCopierFactory
    {
        /// <summary>
        /// 4 KB reads, progress every 16 KB.
        /// </summary>
        public static IStreamCopier CreateBasic()
        {
            return new BasicStreamCopier(StreamCopyConstants.BaseBufferSize, StreamCopyConstants.DefaultUpdateInterval);
        }

        /// <summary>
        /// For large transfers: 64 KB reads, progress every 1 MB.
        /// </summary>
        public static IStreamCopier CreateAdvanced()
        {
            return new BasicStreamCopier(StreamCopyConstants.MidSizeBuffer, StreamCopyConstants.LargerStreamUpdateInterval);
        }
    }
}
