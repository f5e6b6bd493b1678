// Stand-in for the SXPlayer plug-in's AVR track: one quality level of the video and its packet
// cache, which holds the whole track once AvrPlayer has opened it.
namespace PeldaRia.Video.SXPlayer
{
    public class AvrPlayerTrack
    {
        public AvrPlayerTrack(string url)
        {
            Url = url;
        }

        public string Url { get; }

        public int CachedPacketCount { get; internal set; }

        public int PacketCacheCapacity { get; internal set; }
    }
}
