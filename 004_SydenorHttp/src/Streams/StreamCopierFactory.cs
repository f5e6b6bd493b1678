/*
 * Chooses and builds a stream copier: CreateAdvanced returns the two-task buffered copier, using
 * the Android blocking-read variant on Android, and CreateBasic returns the sequential
 * single-buffer copier. Every call creates a new instance, so callers never share buffers.
 */
using PeldaRia.Common;

namespace Sydenor.Http.Streams
{
    public static class StreamCopierFactory
    {
        public static IStreamCopier CreateAdvanced()
        {
            // Android gets the blocking-read copier with larger 256 KB buffers: 16 of them hold 4
            // MB.
            if (Platform.IsAndroid)
                return new AdvancedAndroidStreamCopier(StreamCopyConstants.BigSizeBuffer, StreamCopyConstants.BuffersCountInQueue, StreamCopyConstants.LargerStreamUpdateInterval);
            
            // Other platforms get the async-read copier with mid-size buffers, keeping the same
            // buffer count and progress interval as on Android.
            return new AdvancedStreamCopier(StreamCopyConstants.MidSizeBuffer, StreamCopyConstants.BuffersCountInQueue, StreamCopyConstants.LargerStreamUpdateInterval);
        }

        public static IStreamCopier CreateBasic()
        {
            return new BasicStreamCopier(StreamCopyConstants.BaseBufferSize, StreamCopyConstants.DefaultUpdateInterval);
        }
    }
}
