/*
 * Lists the source identifiers used for cadence, resistance, heart rate, power and remote control.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Activity.Model.Upload
{
	[Serializable]
	public class ActivitySourcesUploadData
	{
		public List<string> Cadence { get; set; }
		public List<string> Resistance { get; set; }
		public List<string> HeartRate { get; set; }
		public List<string> Power { get; set; }
		public List<string> RemoteController { get; set; }
	}
}
