// Stand-in for UnityEngine.Video.VideoPlayer (the engine's video module): its settings and play
// state are kept; there is no video decoder here, so a video is never prepared: playing or
// preparing one with a URL reports an error to errorReceived, and nothing is drawn.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        // Raised when a video is ready to play; without a decoder, never.
#pragma warning disable 67
        public event EventHandler prepareCompleted;
#pragma warning restore 67

        public event ErrorEventHandler errorReceived;

        public string url { get; set; }

        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.MaterialOverride;

        public RenderTexture targetTexture { get; set; }

        public bool skipOnDrop { get; set; } = true;

        public bool isPrepared { get; private set; }

        public bool isPlaying { get; private set; }

        // Frame size, rate and count of the prepared video; none is ever prepared here.
        public uint width => 0;

        public uint height => 0;

        public float frameRate => 0f;

        public ulong frameCount => 0;

        public double length => 0;

        public long frame { get; set; } = -1;

        public double time { get; set; }

        public void Prepare()
        {
            if (string.IsNullOrEmpty(url))
                return;
            isPrepared = false;
            errorReceived?.Invoke(this, $"Cannot play {url}: there is no video decoder in this build");
        }

        public void Play()
        {
            if (!isPrepared)
                Prepare();
            isPlaying = isPrepared;
        }

        public void Pause() => isPlaying = false;

        public void Stop()
        {
            isPlaying = false;
            frame = -1;
            time = 0;
        }
    }
}
