/*
 * Serializable header for an event: title, UTC start, status, registration and official flags,
 * participants against capacity, creator, type, ride options, route, rewards, laps and an
 * invitation flag.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Event
{
	[Serializable]
	public class EventHeaderViewModelContractData : IContentViewModelContractData
	{
		public string Title { get; set; }

		public DateTime StartTimeUtc { get; set; }

		public EventStatus Status { get; set; }

		public bool IsUserRegistered { get; set; }

		public bool IsOfficial { get; set; }

		/// <summary>
		/// No check keeps ParticipantsCount at or below Capacity; both default to zero.
		/// </summary>
		public int ParticipantsCount { get; set; }

		public int Capacity { get; set; }

		public string Description { get; set; }

		public CreatedByContractData CreatedBy { get; set; }

		public EventType Type { get; set; }

		public bool IsOnlySmartTrainers { get; set; }

		public bool Drafting { get; set; }

		public bool IsPublic { get; set; }

		public EventRouteData Route { get; set; }

		public int Coins { get; set; }

		public int Experience { get; set; }

		public int Laps { get; set; }

		public bool AsInvitation { get; set; }
	}
}
