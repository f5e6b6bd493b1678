/*
 * Response for an activity upload: the target URL, the activity id, the client IP and a LatLon
 * array whose length nothing here enforces.
 */
namespace SoldeTia.Bff.Model.Response
{
    using System;

    [Serializable]
    public class ActivityUploadContractData
    {
        public string UploadUrl { get; set; }

        public string ActivityId { get; set; }

        public string IpAddress { get; set; }

        public double[] LatLon { get; set; }
    }
}
