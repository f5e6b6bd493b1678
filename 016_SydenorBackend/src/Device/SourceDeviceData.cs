/*
 * Serializable description of a sample source: its type tag and the DeviceInfoData of its devices.
 * From snapshots a live source, and CreateSource rebuilds it.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Device
{
    [Serializable]
    public class SourceDeviceData
    {
        public SourceDeviceType Type;
        
        public List<DeviceInfoData> Devices = new List<DeviceInfoData>();
        
        public static SourceDeviceData From(ISourceDevice source)
        {
            return new SourceDeviceData() { Devices = source.ToSourceDevicesData(), Type = source.Type };
        }
    }
}
