/*
 * Holds the summary of one event built from EventContractData: identifiers, title, start time,
 * rewards, capacity, flags, status, route and the friends taking part. The constructor copies each
 * value once, converting type and status with extension methods and copying the friends list, so
 * nothing changes after construction. EventDetail derives from it and passes its contract on to
 * this constructor.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Event.Api;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.User;
using PeldaRia.Utils;

namespace Sydenor.Backend.Event.Model
{
    public class EventOverview
    {
        public string Id { get; }
        public string EventId { get; }
        public string Title { get; }
        public DateTime StartTimeUtc { get; }
        public EventType Type { get; }
        public string ImageUrl { get; }
        public int Laps { get; }
        public int CoinsForCompletion { get; }
        public int ExperienceForCompletion { get; }
        public int ParticipantsCount { get; }
        public int Capacity { get; }
        public bool IsOfficial { get; }
        public bool Drafting { get; }
        public bool IsPasswordSecured { get; }
        public bool IsPublic { get; }
        public bool IsOnlySmartTrainers { get; }
        public bool IsUserRegistered { get; }
        public EventStatus Status { get; }
        public IReadOnlyList<EventFriendRiderData> ParticipantsFriends { get; }
        public EventRoute Route { get; }


        /// <summary>
        /// Members are read with no argument check, so a null container throws
        /// NullReferenceException on the first read.
        /// </summary>
        public EventOverview(EventContractData container)
        {
            Id = container.Id;
            EventId = container.EventId;
            Title = container.Title;
            StartTimeUtc = container.StartDateTime;
            Type = container.Type.ToEventType();
            ImageUrl = container.ImageUrl;
            Laps = container.Laps;
            CoinsForCompletion = container.CoinsForCompletion;
            ExperienceForCompletion = container.ExperienceForCompletion;
            ParticipantsCount = container.ParticipantsCount;
            Capacity = container.Capacity;
            IsOfficial = container.IsOfficial;
            Drafting = container.Drafting;
            IsPasswordSecured = container.IsPasswordSecured;
            IsPublic = container.IsPublic;
            IsOnlySmartTrainers = container.IsOnlySmartTrainers;
            IsUserRegistered = container.IsUserRegistered;
            Status = container.Status.ToEventStatus();
            // The route is optional: a missing route gives null instead of an EventRoute.
            Route = container.Route == null ? null : new EventRoute(container.Route);
            // The friends are copied into a new list, so later changes to the contract's
            // collection do not show here; a missing collection becomes an empty list, never null.
            ParticipantsFriends = container.ParticipantsFriends == null 
                ? new List<EventFriendRiderData>() 
                : new List<EventFriendRiderData>(container.ParticipantsFriends);
        }
    }
}
