// Stand-in for PeldaRia.Video.SXPlayer.AvrPlayerOpenHandler (the AVR video player plug-in): turns the
// player's open events into the two callbacks its owner sets. A video that needs reopening counts as
// a failed open, so the owner can offer to retry.
using System;

namespace PeldaRia.Video.SXPlayer
{
    public class AvrPlayerOpenHandler
    {
        public Action VideoPrepared { get; set; }

        public Action VideoOpenFailed { get; set; }

        public void OnVideoOpenCompleted(AvrPlayer player, Exception error)
        {
            if (error == null)
                VideoPrepared?.Invoke();
            else
                VideoOpenFailed?.Invoke();
        }

        public void OnVideoReopenNeeded(AvrPlayer player)
        {
            VideoOpenFailed?.Invoke();
        }
    }
}
