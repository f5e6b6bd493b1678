/*
 * Client version and platform strings carried in the user part of an upload.
 */
using System;

namespace Sydenor.Backend.Activity.Model.Upload {
	[Serializable]
	public class ActivityUserClientUploadData {
		public string Version { get; set; }
		public string Platform { get; set; }
	}
}
