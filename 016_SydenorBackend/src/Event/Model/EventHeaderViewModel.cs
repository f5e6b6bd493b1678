/*
 * Builds the read-only data an event's header shows from EventHeaderViewModelContractData, copying
 * the title, timing, counts, rewards and flags once in the constructor. Status and type go through
 * EventsConverter, the creator is wrapped in a CreatedByViewModel and the route in an EventRoute.
 */
using System;
using SoldeTia.Bff.Model.Content.Response.Event;
using Sydenor.Backend.Content.Model;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Event.Api;

namespace Sydenor.Backend.Event.Model
{
    public class EventHeaderViewModel : IContentData
    {
        public string Title { get; }
        public DateTime StartTimeUtc { get; }
        public EventStatus Status { get; }
        public bool IsUserRegistered { get; }
        public bool IsOfficial { get; }
        public int ParticipantsCount { get; }
        public int Capacity { get; }
        public string Description { get; }
        public CreatedByViewModel CreatedBy { get; }
        public EventType Type { get; }
        public bool IsOnlySmartTrainers { get; }
        public bool Drafting { get; }
        public bool IsPublic { get; }
        public EventRoute Route { get; }
        public int Coins { get; }
        public int Experience { get; }
        public int Laps { get; }
        public bool AsInvitation { get; }

        /// <summary>
        /// A null argument throws ArgumentNullException before any property is set.
        /// </summary>
        public EventHeaderViewModel(EventHeaderViewModelContractData data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");

            Title = data.Title;
            Description = data.Description;
            // StartTimeUtc is copied unchanged, with no time-zone conversion here.
            StartTimeUtc = data.StartTimeUtc;
            Status = EventsConverter.ToEventStatus(data.Status);
            IsUserRegistered = data.IsUserRegistered;
            IsOfficial = data.IsOfficial;
            Capacity = data.Capacity;
            ParticipantsCount = data.ParticipantsCount;
            // The creator is the one optional part: a missing creator gives null rather than a
            // wrapper, so readers must check it.
            CreatedBy = data.CreatedBy == null ? null : new CreatedByViewModel(data.CreatedBy);
            Type = EventsConverter.ToEventType(data.Type);
            IsOnlySmartTrainers = data.IsOnlySmartTrainers;
            Drafting = data.Drafting;
            IsPublic = data.IsPublic;
            Route = new EventRoute(data.Route);
            Coins = data.Coins;
            // Coins and Experience come from same-named contract fields, unlike EventOverview,
            // which reads the ForCompletion values.
            Experience = data.Experience;
            Laps = data.Laps;
            AsInvitation = data.AsInvitation;
        }
    }
}
