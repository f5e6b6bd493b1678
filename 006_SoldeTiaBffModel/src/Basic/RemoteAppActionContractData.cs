/*
 * Serializable payload describing one remote app action: its kind, title, target URL and icon URL.
 */
using System;

namespace SoldeTia.Bff.Model.Basic
{
	[Serializable]
	public class RemoteAppActionContractData
	{
		public RemoteAppActionType Type { get; set; }

		public string ActionTitle { get; set; }

		public string AppActionUrl { get; set; }

		public string ActionIconUrl { get; set; }
	}
}
