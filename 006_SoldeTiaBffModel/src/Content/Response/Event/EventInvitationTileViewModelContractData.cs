/*
 * Event tile data plus the id of the invitation.
 */
using System;

namespace SoldeTia.Bff.Model.Content.Response.Event
{
	[Serializable]
	public class EventInvitationTileViewModelContractData : EventTileViewModelContractData
	{
		public string InvitationId { get; set; }
	}
}
