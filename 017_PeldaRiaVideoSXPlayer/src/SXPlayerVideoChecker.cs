// Stand-in for the SXPlayer plug-in's SXPlayerVideoChecker: checks a downloaded video file for
// damaged packets. There is no decoder here, so the check reads the whole file instead: a file that
// is missing or cannot be read through fails, any other passes.
using System;
using System.IO;
using System.Threading;

namespace PeldaRia.Video.SXPlayer
{
    public sealed class SXPlayerVideoChecker : IDisposable
    {
        private readonly string videoFilePath;
        private FileStream stream;

        public SXPlayerVideoChecker(string videoFilePath)
        {
            this.videoFilePath = videoFilePath;
        }

        // Throws when the file cannot be opened.
        public void OpenVideo(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            stream = new FileStream(videoFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        // Reads the file in blocks of packetsPerStep kilobytes, checking the token between blocks;
        // false when reading fails before the end.
        public bool Check(int packetsPerStep, CancellationToken token)
        {
            if (stream == null)
                throw new InvalidOperationException("The video is not open.");
            var buffer = new byte[Math.Max(1, packetsPerStep) * 1024];
            try
            {
                while (stream.Read(buffer, 0, buffer.Length) > 0)
                    token.ThrowIfCancellationRequested();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            stream?.Dispose();
            stream = null;
        }
    }
}
