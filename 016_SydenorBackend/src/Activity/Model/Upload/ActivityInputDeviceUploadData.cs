/*
 * Identity and description of one input device for upload, held entirely as strings: id, name,
 * interface, class, capabilities, product, manufacturer, serial and version.
 */
using System;

namespace Sydenor.Backend.Activity.Model.Upload
{
    [Serializable]
    public class ActivityInputDeviceUploadData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string InterfaceName { get; set; }
        public string Class { get; set; }
        public string Capabilities { get; set; }
        public string Product { get; set; }
        public string Manufacturer { get; set; }
        public string SerialNumber { get; set; }
        public string Version { get; set; }
    }
}
