// Stand-in for UnityEngine.Video.VideoPlayer (the engine's video module): keeps the source and the
// settings the code sets; it has no decoder, so preparing or playing a source reports an error
// through errorReceived and the player never plays.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        // Raised when a source is prepared, which never happens here.
        public event EventHandler prepareCompleted { add { } remove { } }

        public event ErrorEventHandler errorReceived;

        private string urlField;

        // With playOnAwake (the default), an enabled player starts on the source it is given.
        public string url
        {
            get => urlField;
            set
            {
                urlField = value;
                if (playOnAwake && isActiveAndEnabled)
                    Play();
            }
        }

        public bool playOnAwake { get; set; } = true;

        public VideoRenderMode renderMode { get; set; }

        public bool skipOnDrop { get; set; } = true;

        public RenderTexture targetTexture { get; set; }

        // Never: nothing is ever prepared.
        public bool isPlaying => false;

        // Known once the source is prepared: zero here.
        public double frameRate => 0d;

        public ulong frameCount => 0;

        public uint width => 0;

        public uint height => 0;

        public double length => 0d;

        public long frame { get; set; } = -1;

        public double time { get; set; }

        public void Prepare()
        {
            if (string.IsNullOrEmpty(url))
                return;
            errorReceived?.Invoke(this, $"Cannot play {url}: this build has no video decoder.");
        }

        public void Play() => Prepare();

        public void Pause()
        {
        }
    }
}
