/*
 * Serializable state the event buttons need: status, type, registration, password and entry flags,
 * start time, late start, leader uid, participant count and route.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Event
{
	[Serializable]
	public class EventButtonsViewModelContractData : IContentViewModelContractData
	{
		public string Id { get; set; }

		public EventStatus Status { get; set; }

		public EventType Type { get; set; }

		public bool IsUserRegistered { get; set; }

		public bool IsRegistrable { get; set; }

		public bool IsPasswordSecured { get; set; }

		public bool IsEnterable { get; set; }

		public DateTime StartTimeUtc { get; set; }

		/// <summary>
		/// Plain int with no unit stated here; zero is the default.
		/// </summary>
		public int LateStart { get; set; }

		public string LeaderFirebaseUid { get; set; }

		public int ParticipantsCount { get; set; }

		public EventRouteData Route { get; set; }
	}
}
