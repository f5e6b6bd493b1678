// Stand-in for the SXPlayer plug-in's AVR open parameters: what the last open asked for.
using System.Collections.Generic;

namespace PeldaRia.Video.SXPlayer
{
    public class AvrVideoOpenParameters
    {
        public AvrVideoOpenParameters(List<string> urls, int defaultTrackIndex, bool useHardwareAcceleration)
        {
            Urls = urls;
            DefaultTrackIndex = defaultTrackIndex;
            UseHardwareAcceleration = useHardwareAcceleration;
        }

        public List<string> Urls { get; }

        public int DefaultTrackIndex { get; }

        public bool UseHardwareAcceleration { get; }
    }
}
