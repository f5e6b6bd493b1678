/*
 * Event buttons data extended with the invitation id, session id and sender name.
 */
using System;

namespace SoldeTia.Bff.Model.Content.Response.Event
{
	[Serializable]
	public class EventInvitationButtonsViewModelContractData : EventButtonsViewModelContractData
	{
		public string InvitationId { get; set; }

		public string SessionId { get; set; }

		public string FromUserName { get; set; }
	}
}
