/*
 * Describes one device for upload. It nests manufacturer, revision and Bluetooth objects and lists
 * the attributes the device provides and the source and command types it supports.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Commands;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson.Converters;

namespace Sydenor.Backend.Activity.Model.Upload
{
    [Serializable]
    public class ActivityDeviceUploadData
    {
        public string Id { get; set; }
        public string Name { get; set; }
        
        /// <summary>
        /// The attribute list goes through EnumListToStringListConverter.
        /// </summary>
        [JsonConverter(typeof(EnumListToStringListConverter<SydenorAttribute>))]
        public List<SydenorAttribute> Attributes { get; set; }
        public string Protocol { get; set; }
        public bool IsTrainer { get; set; }
        public int? BatteryPercentage { get; set; }
        public ActivityManufacturerUploadData Manufacturer { get; set; }
        public string Model { get; set; }
        public string Serial { get; set; }
        public ActivityRevisionUploadData Revision { get; set; }
        public string Location { get; set; }
        public ActivityBluetoothUploadData Bluetooth { get; set; }
        /// <summary>
        /// These two enums carry no converter attribute, so their JSON form follows whatever
        /// serializer options are in use.
        /// </summary>
        public DeviceSourceType SupportedSourceType { get; set; }
        public CommandType SupportedCommandType { get; set; }
    }
}
