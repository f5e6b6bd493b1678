/*
 * Read-only view of upload progress: byte counts, percent, speed and status, with an event for
 * status changes.
 */
using System;

namespace Sydenor.Http.Uploader
{
    public interface IFileUploaderStatusMonitor
    {
        event EventHandler<UploadStatusChangedArgs> UploadStatusChanged;

        long ToUploadBytes { get; }
        long UploadedBytes { get; }

        double UploadProgressPercent { get; }

        double UploadSpeed { get; }
        UploadStatusType Status { get; }
    }
}
