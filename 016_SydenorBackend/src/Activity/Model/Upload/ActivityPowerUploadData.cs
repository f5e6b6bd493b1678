/*
 * Serializable power settings for an upload: an FTP value, its source label and named zone
 * thresholds.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.Activity.Model.Upload
{
	[Serializable]
	public class ActivityPowerUploadData
	{
		public double Ftp { get; set; }
		public string FtpSource { get; set; }
		public Dictionary<string, int> ZonesThresholds { get; set; }
	}
}
