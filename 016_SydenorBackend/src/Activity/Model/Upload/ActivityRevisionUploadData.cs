/*
 * Serializable triple of hardware, software and firmware revision strings, with no behavior of its
 * own.
 */
using System;

namespace Sydenor.Backend.Activity.Model.Upload
{
	[Serializable]
	public class ActivityRevisionUploadData
	{
		public string Hardware { get; set; }
		public string Software { get; set; }
		public string Firmware { get; set; }
	}
}
