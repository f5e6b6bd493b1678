/*
 * Tracks one upload's byte counts, status and elapsed time. Counts and status are read and written
 * through Interlocked and Volatile, so readers on other threads see whole values. StartUpload sets
 * the total, zeroes progress, restarts the timer and moves to Uploading. SetProgress overwrites
 * the uploaded total, and Reset clears everything back to Idle.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Sydenor.Http.Uploader.Basic
{
    /// <summary>
    /// Keeps the status and progress of one upload and raises UploadStatusChanged when the status
    /// changes. The speed is the average since StartUpload, in bytes per second.
    /// </summary>
    public class BasicFileUploaderStatusMonitorController : IFileUploaderStatusMonitorController
    {
        private readonly Stopwatch stopwatch = new Stopwatch();
        private long toUploadBytes;
        private long uploadedBytes;
        private int status;

        public event EventHandler<UploadStatusChangedArgs> UploadStatusChanged;

        public long ToUploadBytes => Interlocked.Read(ref toUploadBytes);

        public long UploadedBytes => Interlocked.Read(ref uploadedBytes);

        /// <summary>
        /// This is the percent of the announced total: 25 of 200 bytes gives 12.5. A zero total
        /// gives 0 rather than dividing by zero.
        /// </summary>
        public double UploadProgressPercent => ToUploadBytes > 0 ? 100d * UploadedBytes / ToUploadBytes : 0d;

        public double UploadSpeed
        {
            get
            {
                var seconds = stopwatch.Elapsed.TotalSeconds;
                // Averages over all the time since StartUpload: 3,000,000 bytes after 2 s gives
                // 1,500,000 bytes per second. After Reset the stopwatch reads zero, so the speed
                // is 0.
                return seconds > 0 ? UploadedBytes / seconds : 0d;
            }
        }

        public UploadStatusType Status => (UploadStatusType)Volatile.Read(ref status);

        public void SetStatus(UploadStatusType newStatus)
        {
            // Exchange stores the new status and returns the old one in one step. Only a real
            // change raises the event, and two threads setting the same status raise it at most
            // once.
            if (Interlocked.Exchange(ref status, (int)newStatus) == (int)newStatus)
            {
                return;
            }

            UploadStatusChanged?.Invoke(this, new UploadStatusChangedArgs(newStatus));
        }

        public void StartUpload(long toUpload)
        {
            Interlocked.Exchange(ref toUploadBytes, toUpload);
            Interlocked.Exchange(ref uploadedBytes, 0);
            stopwatch.Restart();
            SetStatus(UploadStatusType.Uploading);
        }

        public void SetProgress(long progress)
        {
            // The value is a running total, not an increment, and replaces the previous one.
            Interlocked.Exchange(ref uploadedBytes, progress);
        }

        public void Reset()
        {
            stopwatch.Reset();
            Interlocked.Exchange(ref toUploadBytes, 0);
            Interlocked.Exchange(ref uploadedBytes, 0);
            SetStatus(UploadStatusType.Idle);
        }
    }
}
