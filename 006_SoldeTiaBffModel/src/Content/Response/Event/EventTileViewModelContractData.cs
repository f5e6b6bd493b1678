/*
 * Serializable tile for an event in a list: schedule, status and capacity fields, completion
 * rewards, ride options, route, tile context and a click action;
 * EventInvitationTileViewModelContractData extends it.
 */
using System;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Model.Content.Response.Event
{
	[Serializable]
	public class EventTileViewModelContractData : IContentViewModelContractData
	{
		public string Id { get; set; }

		public string Title { get; set; }

		/// <summary>
		/// Named UTC, but a DateTime property does not enforce Kind, so the value is whatever the
		/// producer sets.
		/// </summary>
		public DateTime StartTimeUtc { get; set; }

		public EventStatus Status { get; set; }

		public bool IsUserRegistered { get; set; }

		public bool IsOfficial { get; set; }
		
		public int Laps { get; set; }

		public int ParticipantsCount { get; set; }

		public int Capacity { get; set; }

		public string ImageUrl { get; set; }

		public int CoinsForCompletion { get; set; }

		public int ExperienceForCompletion { get; set; }

		public bool Drafting { get; set; }

		public bool IsPasswordSecured { get; set; }

		public bool IsPublic { get; set; }

		public bool IsOnlySmartTrainers { get; set; }

		public EventType Type { get; set; }

		public EventRouteData Route { get; set; }

		public TileContextContractData Context { get; set; }

		public RemoteAppActionContractData OnClickAction { get; set; }
	}
}
