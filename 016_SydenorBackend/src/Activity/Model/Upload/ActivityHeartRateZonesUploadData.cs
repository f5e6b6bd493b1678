/*
 * Uploaded heart-rate zones: an optional maximum and integer thresholds keyed by string.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Activity.Model.Upload
{
    [Serializable]
    public class ActivityHeartRateZonesUploadData
    {
        public int? Max { get; set; }
        public Dictionary<string, int> ZonesThresholds { get; set; }
    }
}
