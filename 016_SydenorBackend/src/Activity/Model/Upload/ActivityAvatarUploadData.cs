/*
 * Frame and wheel identifiers of the rider's bike, for upload.
 */
using System;

namespace Sydenor.Backend.Activity.Model.Upload
{
    [Serializable]
    public class ActivityAvatarUploadData
    {
        public string FrameId { get; set; }
        public string WheelsId { get; set; }
    }
}
