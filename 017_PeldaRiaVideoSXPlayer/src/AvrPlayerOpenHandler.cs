// Stand-in for the SXPlayer plug-in's AvrPlayerOpenHandler: turns an AvrPlayer's open events into
// the prepared and failed callbacks, and opens the video again when the player asks for it.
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
            {
                VideoPrepared?.Invoke();
            }
            else
            {
                VideoOpenFailed?.Invoke();
            }
        }

        public void OnVideoReopenNeeded(AvrPlayer player)
        {
            var parameters = player.VideoOpenParameters;
            if (parameters != null)
            {
                player.OpenVideoAsync(parameters.Urls, parameters.DefaultTrackIndex, parameters.UseHardwareAcceleration);
            }
        }
    }
}
