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
                return new AdvancedAndroidStreamCopier(256 * 1024, 16, 1024 * 1024);
            
            return new AdvancedStreamCopier(64 * 1024, 16, 1024*1024);
        }

        public static IStreamCopier CreateBasic()
        {
            return new BasicStreamCopier(4096, 4096 * 4);
        }
    }
}
