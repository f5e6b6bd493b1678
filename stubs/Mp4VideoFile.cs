// The video stand-ins' own (no library's API): a video decoder's demuxer, shared by the engine's
// VideoPlayer (UnityEngine.Video) and the SXPlayer plug-in's SXPlayer and AvrPlayer (part 017): it
// reads an MP4 file's own boxes (the movie header mvhd and, of the video track, tkhd, mdhd and the
// time-to-sample table stts) for the frame rate, frame count, duration and frame size, and moves a
// player's current frame towards its target. Nothing is decoded.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

public sealed class Mp4VideoFile
{
    // A target further ahead than this many seconds of video is sought rather than played to.
    private const double SeekAheadSeconds = 2;

    private static readonly HttpClient Http = new HttpClient();

    private Mp4VideoFile(double frameRate, int frameCount, double duration, Vector2Int frameSize)
    {
        FrameRate = frameRate;
        FrameCount = frameCount;
        Duration = duration;
        FrameSize = frameSize;
    }

    public double FrameRate { get; }

    public int FrameCount { get; }

    // In seconds, from the movie header.
    public double Duration { get; }

    public Vector2Int FrameSize { get; }

    // Opens a local path, a file URI or an http(s) URL; fails when the file is not an MP4 video.
    public static async Task<Mp4VideoFile> OpenAsync(string url)
    {
        if (string.IsNullOrEmpty(url))
            throw new ArgumentException("No video to open.", nameof(url));
        if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
        {
            using (var response = await Http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                using (var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    return Read(stream, url);
            }
        }

        var path = uri != null && uri.IsFile ? uri.LocalPath : url;
        using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            return Read(stream, url);
    }

    // Walks the top-level boxes up to the movie box, skipping the media data.
    private static Mp4VideoFile Read(Stream stream, string url)
    {
        var header = new byte[16];
        while (ReadFully(stream, header, 8))
        {
            long size = ReadUInt32(header, 0);
            var type = Encoding.ASCII.GetString(header, 4, 4);
            int headerSize = 8;
            if (size == 1)
            {
                if (!ReadFully(stream, header, 8))
                    break;
                size = (long)ReadUInt64(header, 0);
                headerSize = 16;
            }
            if (size != 0 && size < headerSize)
                break;
            if (type == "moov")
            {
                var body = new byte[size - headerSize];
                if (!ReadFully(stream, body, body.Length))
                    break;
                return ReadMovie(body, url);
            }
            if (size == 0)
                break;
            Skip(stream, size - headerSize);
        }

        throw new InvalidDataException("Not an MP4 video: " + url);
    }

    private static Mp4VideoFile ReadMovie(byte[] moov, string url)
    {
        var mvhd = FindBox(moov, 0, moov.Length, "mvhd");
        if (mvhd.start < 0)
            throw new InvalidDataException("No movie header in " + url);
        ReadTimes(moov, mvhd.start, out var movieScale, out var movieDuration);

        for (var trak = FindBox(moov, 0, moov.Length, "trak"); trak.start >= 0; trak = FindBox(moov, trak.end, moov.Length, "trak"))
        {
            var mdia = FindBox(moov, trak.start, trak.end, "mdia");
            var hdlr = FindBox(moov, mdia.start, mdia.end, "hdlr");
            if (mdia.start < 0 || hdlr.start < 0 || Encoding.ASCII.GetString(moov, hdlr.start + 8, 4) != "vide")
                continue;

            var mdhd = FindBox(moov, mdia.start, mdia.end, "mdhd");
            var minf = FindBox(moov, mdia.start, mdia.end, "minf");
            var stbl = FindBox(moov, minf.start, minf.end, "stbl");
            var stts = FindBox(moov, stbl.start, stbl.end, "stts");
            var tkhd = FindBox(moov, trak.start, trak.end, "tkhd");
            if (mdhd.start < 0 || stts.start < 0 || tkhd.start < 0)
                throw new InvalidDataException("Incomplete video track in " + url);

            ReadTimes(moov, mdhd.start, out var mediaScale, out _);
            long frames = 0;
            long ticks = 0;
            long entries = ReadUInt32(moov, stts.start + 4);
            for (int i = 0; i < entries; i++)
            {
                long count = ReadUInt32(moov, stts.start + 8 + i * 8);
                frames += count;
                ticks += count * ReadUInt32(moov, stts.start + 12 + i * 8);
            }
            if (frames == 0 || ticks == 0)
                throw new InvalidDataException("The video track of " + url + " has no frames");

            // The track's width and height close its header, as 16.16 fixed-point numbers.
            var frameSize = new Vector2Int((int)(ReadUInt32(moov, tkhd.end - 8) >> 16), (int)(ReadUInt32(moov, tkhd.end - 4) >> 16));
            return new Mp4VideoFile(frames * (double)mediaScale / ticks, (int)frames,
                movieScale > 0 ? movieDuration / (double)movieScale : 0, frameSize);
        }

        throw new InvalidDataException("No video track in " + url);
    }

    // The frame a player shows after deltaTime seconds of playing from current towards target
    // (both clamped to the video), and the speed it played at, 1 being real time. A target behind
    // the current frame or too far ahead is sought at once.
    public float Advance(float current, float target, float deltaTime, out float playbackSpeed)
    {
        target = ClampFrame(target);
        float gap = target - ClampFrame(current);
        playbackSpeed = gap > 0 && gap <= FrameRate * SeekAheadSeconds && deltaTime > 0
            ? (float)(gap / (FrameRate * deltaTime))
            : 0f;
        return target;
    }

    public float ClampFrame(float frame) => Mathf.Clamp(frame, 0f, FrameCount - 1);

    // The bounds of the first child box of the type within [from, to) of a box's body, the
    // version and flags included; start is -1 when there is none.
    private static (int start, int end) FindBox(byte[] data, int from, int to, string type)
    {
        if (from < 0)
            return (-1, -1);
        for (int at = from; at + 8 <= to;)
        {
            long size = ReadUInt32(data, at);
            if (size < 8 || at + size > to)
                break;
            if (Encoding.ASCII.GetString(data, at + 4, 4) == type)
                return (at + 8, at + (int)size);
            at += (int)size;
        }
        return (-1, -1);
    }

    // The time scale and duration of a movie or media header, in either version.
    private static void ReadTimes(byte[] data, int start, out long timescale, out long duration)
    {
        if (data[start] == 1)
        {
            timescale = ReadUInt32(data, start + 20);
            duration = (long)ReadUInt64(data, start + 24);
        }
        else
        {
            timescale = ReadUInt32(data, start + 12);
            duration = ReadUInt32(data, start + 16);
        }
    }

    private static long ReadUInt32(byte[] data, int at) =>
        (long)data[at] << 24 | (long)data[at + 1] << 16 | (long)data[at + 2] << 8 | data[at + 3];

    private static ulong ReadUInt64(byte[] data, int at) => (ulong)ReadUInt32(data, at) << 32 | (ulong)ReadUInt32(data, at + 4);

    private static bool ReadFully(Stream stream, byte[] buffer, int count)
    {
        for (int read = 0, n; read < count; read += n)
        {
            n = stream.Read(buffer, read, count - read);
            if (n == 0)
                return false;
        }
        return true;
    }

    private static void Skip(Stream stream, long count)
    {
        if (stream.CanSeek)
        {
            stream.Seek(count, SeekOrigin.Current);
            return;
        }
        var buffer = new byte[81920];
        while (count > 0)
        {
            int n = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, count));
            if (n == 0)
                return;
            count -= n;
        }
    }
}
