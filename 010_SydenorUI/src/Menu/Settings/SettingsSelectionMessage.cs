/*
 * Message types announcing settings changes. Each carries its new value in properties set only by
 * its constructor, except the UI scale message, which carries no data.
 */
namespace Sydenor.UI.Menu.Settings
{
    public class GraphicsQualityChangedMessage
    {
        public int GraphicsQuality { get; private set; }

        public GraphicsQualityChangedMessage(int quality)
        {
            GraphicsQuality = quality;
        }
    }

    public class UIScaleChangedMessage
    {
    }

    public class VideoHWAccelerationChangedMessage
    {
        public bool IsOn { get; private set; }

        public VideoHWAccelerationChangedMessage(bool isOn)
        {
            IsOn = isOn;
        }
    }

    public class VideoQualityChangedMessage
    {
        public int VideoQuality { get; private set; }
        /// <summary>
        /// Sent together with the quality value, so receivers get both from one message.
        /// </summary>
        public bool Auto { get; private set; }

        public VideoQualityChangedMessage(int quality, bool auto)
        {
            VideoQuality = quality;
            Auto = auto;
        }
    }
}
