// Stand-in for UnityEngine.Video.VideoPlayer (the engine's video module): it plays a video's timeline
// and draws nothing. Preparing reads the MP4 file's own boxes (Mp4VideoFile) off the main thread for
// the frame size, rate and count and the length, and reports prepareCompleted (or errorReceived, for a
// file that cannot be read) on a later frame. Once prepared and playing, the time and frame advance
// with the engine's time each frame, stopping at the end; setting the frame or time seeks. As in the
// engine, a player whose content is set when it awakes (its first frame) starts playing when
// playOnAwake is on (the default).
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        // The players on active objects, which the engine's frame loop advances.
        private static readonly List<VideoPlayer> players = new List<VideoPlayer>();

        private string urlField;
        private bool awoken;
        private bool playRequested;
        private Task<Mp4VideoFile> preparing;
        private Mp4VideoFile video;
        private long frameField = -1;
        private double timeField;

        public event EventHandler prepareCompleted;

        public event ErrorEventHandler errorReceived;

        // Setting other content drops the prepared video.
        public string url
        {
            get => urlField;
            set
            {
                if (urlField == value)
                    return;
                urlField = value;
                preparing = null;
                video = null;
                isPrepared = isPlaying = playRequested = false;
                frameField = -1;
                timeField = 0;
            }
        }

        public bool playOnAwake { get; set; } = true;

        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.MaterialOverride;

        public RenderTexture targetTexture { get; set; }

        public bool skipOnDrop { get; set; } = true;

        public bool isPrepared { get; private set; }

        public bool isPlaying { get; private set; }

        // Frame size, rate and count of the prepared video; 0 until it is prepared.
        public uint width => video != null ? (uint)video.FrameSize.x : 0;

        public uint height => video != null ? (uint)video.FrameSize.y : 0;

        public float frameRate => (float)(video?.FrameRate ?? 0);

        public ulong frameCount => (ulong)(video?.FrameCount ?? 0);

        public double length => video?.Duration ?? 0;

        public long frame
        {
            get => frameField;
            set
            {
                if (video == null)
                    return;
                frameField = (long)video.ClampFrame(value);
                timeField = frameField / video.FrameRate;
            }
        }

        public double time
        {
            get => timeField;
            set
            {
                if (video == null)
                    return;
                timeField = System.Math.Max(0, System.Math.Min(value, length));
                frameField = (long)video.ClampFrame((float)(timeField * video.FrameRate));
            }
        }

        public void Prepare()
        {
            if (string.IsNullOrEmpty(urlField) || isPrepared || preparing != null)
                return;
            var source = urlField;
            preparing = Task.Run(() => Mp4VideoFile.OpenAsync(source));
        }

        public void Play()
        {
            playRequested = true;
            if (isPrepared)
                isPlaying = true;
            else
                Prepare();
        }

        public void Pause()
        {
            playRequested = false;
            isPlaying = false;
        }

        public void Stop()
        {
            Pause();
            preparing = null;
            video = null;
            isPrepared = false;
            frameField = -1;
            timeField = 0;
        }

        internal override void OnGameObjectActivated()
        {
            if (!players.Contains(this))
                players.Add(this);
        }

        internal override void OnGameObjectDeactivated() => players.Remove(this);

        internal override void OnEngineDestroy() => players.Remove(this);

        // Called by the engine's frame loop once a frame.
        internal static void UpdatePlayers()
        {
            foreach (var player in players.ToArray())
            {
                if (player.isActiveAndEnabled && !player.isDestroyed)
                    player.UpdateFrame();
            }
        }

        private void UpdateFrame()
        {
            if (!awoken)
            {
                awoken = true;
                if (playOnAwake && !string.IsNullOrEmpty(urlField))
                    Play();
            }

            if (preparing != null && preparing.IsCompleted)
            {
                var opened = preparing;
                preparing = null;
                if (opened.Status != TaskStatus.RanToCompletion)
                {
                    playRequested = false;
                    errorReceived?.Invoke(this, $"Cannot play {urlField}: {opened.Exception?.GetBaseException().Message}");
                    return;
                }
                video = opened.Result;
                isPrepared = true;
                frameField = 0;
                timeField = 0;
                isPlaying = playRequested;
                prepareCompleted?.Invoke(this);
                return;
            }

            if (isPlaying)
            {
                time = timeField + Time.deltaTime;
                if (timeField >= length)
                    isPlaying = playRequested = false;
            }
        }
    }
}
