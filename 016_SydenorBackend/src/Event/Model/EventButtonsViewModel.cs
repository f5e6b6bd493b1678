/*
 * Builds the data an event's action buttons read, as read-only values copied once from an
 * EventButtonsViewModelContractData object. Status and type are mapped through EventsConverter,
 * and the route is wrapped in a new EventRoute.
 */
using SoldeTia.Bff.Model.Content.Response.Event;

using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Event.Api;

using System;

namespace Sydenor.Backend.Event.Model
{
    public class EventButtonsViewModel : IContentData
    {
        public string EventId { get; }
        public string GroupRideLeaderFirebaseUid { get; }
        public EventType Type { get; }
        public EventStatus Status { get; }
        public bool IsRegistered { get; }
        public bool IsRegistrable { get; }
        public bool IsEnterable { get; }
        public bool IsPasswordSecured { get; }
        public int RegisteredCount { get; }
        public EventRoute Route { get; }

        /// <summary>
        /// A null argument throws ArgumentNullException before any property is set. RegisteredCount
        /// is taken from ParticipantsCount, and GroupRideLeaderFirebaseUid from LeaderFirebaseUid.
        /// </summary>
        public EventButtonsViewModel(EventButtonsViewModelContractData data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
        
            EventId = data.Id;
            Status = EventsConverter.ToEventStatus(data.Status);
            IsRegistered = data.IsUserRegistered;
            IsPasswordSecured = data.IsPasswordSecured;
            GroupRideLeaderFirebaseUid = data.LeaderFirebaseUid;
            IsEnterable = data.IsEnterable;
            RegisteredCount = data.ParticipantsCount;
            Route = new EventRoute(data.Route);
            Type = EventsConverter.ToEventType(data.Type);
            IsRegistrable = data.IsRegistrable;
            IsPasswordSecured = data.IsPasswordSecured;
        }
    }
}
