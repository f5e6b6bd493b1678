/*
 * Bluetooth details of a device for upload: PnP id values, a service list, and characteristics
 * grouped under string keys.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Activity.Model.Upload
{
    [Serializable]
    public class ActivityBluetoothUploadData
    {
        public List<int> PnpId { get; set; }
        public List<string> Services { get; set; }
        public Dictionary<string, string[]> Characteristics { get; set; }
    }
}
