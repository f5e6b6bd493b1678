/*
 * Immutable record of a video player's name, hardware acceleration flag and quality value, all set
 * once in the constructor.
 */
namespace Sydenor.Backend.Logging.Metrics.Common
{
   public class VideoPlayerLogMetadata
   {
      public string Name { get; }
      public bool HardwareAccelerated { get; }
      public int VideoQuality { get; }

      public VideoPlayerLogMetadata(string name, bool hardwareAccelerated, int videoQuality)
      {
         Name = name;
         HardwareAccelerated = hardwareAccelerated;
         VideoQuality = videoQuality;
      }
   }
}
