/*
 * Event data carrying the status an uploader moved to when its status changes.
 */
using System;

namespace Sydenor.Http.Uploader
{
    public class UploadStatusChangedArgs : EventArgs
    {
        public UploadStatusChangedArgs(UploadStatusType status)
        {
            this.NewStatus = status;
        }

        public UploadStatusType NewStatus { get; }
    }
}
