// Stand-in for the SXPlayer plug-in's playback statistics; with no decoder only the seeks are
// counted, the rest stay at zero.
namespace PeldaRia.Video.SXPlayer
{
    public class SXPlayerPlaybackStats
    {
        public int SeekCount { get; set; }
        public int BufferingCount { get; set; }
        public double BufferingTotalTime { get; set; }
        public int BufferingFrom1ToInfCount { get; set; }
        public double BufferingFrom1ToInfTotalTime { get; set; }
        public int ReadPacketTimeoutCount { get; set; }
    }
}
