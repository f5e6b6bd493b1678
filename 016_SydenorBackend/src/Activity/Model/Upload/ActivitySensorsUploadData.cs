/*
 * Serializable sensor setup for an upload: sources per measurement, device lists, a speed-to-power
 * flag and optional virtual shifting.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Activity.Model.Upload
{
	[Serializable]
	public class ActivitySensorsUploadData
	{
		public ActivitySourcesUploadData Sources { get; set; }
		public List<ActivityDeviceUploadData> Devices { get; set; }
		public List<ActivityInputDeviceUploadData> InputDevices { get; set; }
		public bool SpeedToPower { get; set; }

	    /// <summary>
	    /// Left out of System.Text.Json output when null, so uploads without virtual shifting carry
	    /// no such key.
	    /// </summary>
	    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
		public VirtualShiftingData VirtualShifting { get; set; }
	}
}
