/*
 * Uploaded FTP test outcome: the FTP value and the last completed segment index.
 */
using System;

namespace Sydenor.Backend.Activity.Model.Upload
{
    [Serializable]
    public class ActivityFtpTestResultUploadData
    {
        public int Ftp { get; set; }
        public int LastCompletedTestSegmentIndex { get; set; }
    }
}
