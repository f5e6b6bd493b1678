/*
 * Event list and detail shapes, layered by inheritance. EventContractData is the summary, and
 * EventDetailContractData adds flags, the creator, forced presets, a description and route detail.
 * EventGroupRideDetailContractData adds a leader on top of that. EventRouteData is the route
 * summary that each event carries. EventDetailContractDataWrapper pairs a detail object with an
 * EventType.
 */
namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;
    using SoldeTia.Bff.Model.Basic;

    [Serializable]
    public class EventContractData
    {
        /// <summary>
        /// Id and EventId are separate strings, and nothing here says how they relate.
        /// </summary>
        public string Id { get; set; }

        public string EventId { get; set; }

        public string Title { get; set; }

        public DateTime StartDateTime { get; set; }

        public EventType Type { get; set; }

        public string ImageUrl { get; set; }

        public int Laps { get; set; }

        public int CoinsForCompletion { get; set; }

        public int ExperienceForCompletion { get; set; }

        /// <summary>
        /// Starts empty so rewards can be added directly; EventRouteData has its own
        /// CoinsForCompletion alongside this class's value.
        /// </summary>
        public List<RewardAvatarPartContractData> PartRewardsForCompletion { get; set; } = new List<RewardAvatarPartContractData>();

        public int ParticipantsCount { get; set; }

        public bool IsOfficial { get; set; }

        public bool IsUserRegistered { get; set; }

        public bool Drafting { get; set; }

        public bool IsPasswordSecured { get; set; }

        public bool IsPublic { get; set; }

        public bool IsOnlySmartTrainers { get; set; }

        /// <summary>
        /// Capacity and ParticipantsCount are independent integers, and nothing checks one against
        /// the other.
        /// </summary>
        public int Capacity { get; set; }

        public EventStatus Status { get; set; }

        /// <summary>
        /// Friends are identified by an int Id, unlike the string FirebaseUid used for riders.
        /// </summary>
        public EventFriendRiderData[] ParticipantsFriends { get; set; }

        public EventRouteData Route { get; set; }
    }

    [Serializable]
    public class EventFriendRiderData
    {
        public int Id { get; set; }

        public string UserName { get; set; }
    }

    [Serializable]
    public class EventRouteData
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public double DistanceMeters { get; set; }

        public double AscendedMeters { get; set; }

        public string Thumbnail { get; set; }

        public int CoinsForCompletion { get; set; }

        public RouteGeometryPointContractData[] SimplifiedGeometryPoints { get; set; }

        /// <summary>
        /// As on EventRouteDetailData, duplicate generation numbers collapse and order is not kept.
        /// </summary>
        public HashSet<int> AvailableVideoGenerations { get; set; }

        public RemoteAppActionContractData OnClickAction { get; set; }
    }

    [Serializable]
    public class EventDetailContractDataWrapper
    {
        public EventType EventType { get; set; }

        /// <summary>
        /// Declared as EventDetailContractData, so it can also hold an
        /// EventGroupRideDetailContractData; EventType is a separate field, and nothing here forces
        /// it to match the object's actual class.
        /// </summary>
        public EventDetailContractData Data { get; set; }
    }

    [Serializable]
    public class EventDetailContractData : EventContractData
    {
        public int LateStart { get; set; }

        public CreatedByContractData CreatedBy { get; set; }

        /// <summary>
        /// Nullable preset ids, so null and 0 are different states for each gender.
        /// </summary>
        public int? ForcePresetMaleId { get; set; }

        public int? ForcePresetFemaleId { get; set; }

        public bool IsEnterable { get; set; }

        public bool IsRegistrable { get; set; }

        public bool IsWatchable { get; set; }

        public EventConnectionLimitationStatus ConnectionLimitationStatus { get; set; }

        public string Description { get; set; }

        public EventRouteDetailData RouteDetail { get; set; }
    }

    [Serializable]
    public class EventGroupRideDetailContractData : EventDetailContractData
    {
        /// <summary>
        /// LeaderFirebaseUid and VirtualLeaderData are independent, and either can be set without
        /// the other.
        /// </summary>
        public string LeaderFirebaseUid { get; set; }

        public VirtualRiderData VirtualLeaderData { get; set; }
    }
}
