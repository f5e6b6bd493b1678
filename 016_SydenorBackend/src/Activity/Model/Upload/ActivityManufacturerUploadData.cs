/*
 * Manufacturer name and raw metadata bytes for device upload.
 */
using System;

namespace Sydenor.Backend.Activity.Model.Upload
{
    [Serializable]
    public class ActivityManufacturerUploadData
    {
        public string Name { get; set; }
        public byte[] Metadata { get; set; }
    }
}
