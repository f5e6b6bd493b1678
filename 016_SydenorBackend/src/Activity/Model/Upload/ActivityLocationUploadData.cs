/*
 * A latitude and longitude pair for upload, both stored as doubles.
 */
using System;

namespace Sydenor.Backend.Activity.Model.Upload
{
    [Serializable]
    public class ActivityLocationUploadData
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
