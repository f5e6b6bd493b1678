// Stand-in for the app's servers: the catalog's events as the app reads them: lists by kind, the
// search, an event's detail page and detail (with the rider's registration, the friends registered, the route's
// profile), its riders, registering (a password-secured event takes its passphrase; a full or
// finished one refuses) and unregistering, and the invitations to events (seeded in events.json:
// the invited rider accepts one by registering, or rejects it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Event;
using SoldeTia.Bff.Model.Content.Response.Route;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        public CatalogEvent EventById(string id) => Events.FirstOrDefault(e => e.Id == id);

        /// <summary>
        /// The event as the rider sees it now: its status, the riders registered and the rider's
        /// registration, the friends among them, the route's profile; a group ride is led by the
        /// rider who made it.
        /// </summary>
        public EventDetailContractData EventDetail(CatalogEvent item, Account rider)
        {
            lock (Gate)
            {
                var status = EventStatusAt(item, DateTime.UtcNow);
                var detail = item.Type == EventType.GroupRide ? new EventGroupRideDetailContractData { LeaderFirebaseUid = item.CreatedBy?.FirebaseUid } : new EventDetailContractData();
                var route = Routes.First(r => r.Id == item.Route.Id);
                (detail.Id, detail.EventId, detail.Title, detail.Description, detail.StartDateTime, detail.Type, detail.ImageUrl, detail.Laps) =
                    (item.Id, item.EventId, item.Title, item.Description, item.StartDateTime, item.Type, item.ImageUrl, item.Laps);
                (detail.CoinsForCompletion, detail.ExperienceForCompletion, detail.PartRewardsForCompletion, detail.IsOfficial, detail.Drafting) =
                    (item.CoinsForCompletion, item.ExperienceForCompletion, item.PartRewardsForCompletion, item.IsOfficial, item.Drafting);
                (detail.IsPasswordSecured, detail.IsPublic, detail.IsOnlySmartTrainers, detail.Capacity, detail.LateStart, detail.CreatedBy) =
                    (item.IsPasswordSecured, item.IsPublic, item.IsOnlySmartTrainers, item.Capacity, item.LateStart, item.CreatedBy);
                detail.Status = status;
                detail.Route = item.Route;
                detail.ParticipantsCount = item.Registered.Count;
                detail.IsUserRegistered = item.Registered.Contains(rider.Uid);
                detail.ParticipantsFriends = item.Registered.Where(uid => rider.Friends.Contains(uid)).Select(AccountByUid)
                    .Select(a => new EventFriendRiderData { Id = a.Profile.LegacyUserId, UserName = a.Profile.UserName }).ToArray();
                detail.IsRegistrable = item.IsRegistrable && status != EventStatus.Finished && item.Registered.Count < item.Capacity;
                detail.IsEnterable = item.IsEnterable && status is EventStatus.WarmUp or EventStatus.Active
                    && DateTime.UtcNow <= item.StartDateTime.AddMinutes(item.LateStart);
                detail.IsWatchable = item.IsWatchable && status != EventStatus.Finished;
                detail.RouteDetail = new EventRouteDetailData
                {
                    IsVideoRoute = route.IsVideoRoute, GeometryJsonUrl = route.GeometryJsonUrl, Segments = route.Segments, Climbs = route.Climbs,
                    AvailableVideoGenerations = item.Route.AvailableVideoGenerations
                };
                return detail;
            }
        }

        /// <summary>
        /// The event detail in the app's wrapper: the event's type (which of the detail types the
        /// data is) and the data.
        /// </summary>
        public JsonObject EventWrapper(CatalogEvent item, Account rider)
        {
            var detail = EventDetail(item, rider);
            return new JsonObject { ["eventType"] = (int)detail.Type, ["data"] = JsonSerializer.SerializeToNode(detail, detail.GetType(), Replies.Json) };
        }

        /// <summary>
        /// The events of a kind (official, upcoming, those the rider joined, running, featured),
        /// the soonest first.
        /// </summary>
        public List<EventContractData> EventsOf(Account rider, GetEventsContentType content, int offset, int limit)
        {
            var now = DateTime.UtcNow;
            return Events.Where(e => content switch
                {
                    GetEventsContentType.SydenorOfficial or GetEventsContentType.Featured => e.IsOfficial && EventStatusAt(e, now) != EventStatus.Finished,
                    GetEventsContentType.Upcoming => EventStatusAt(e, now) is EventStatus.Upcoming or EventStatus.WarmUp,
                    GetEventsContentType.Joined => e.Registered.Contains(rider.Uid),
                    _ => EventStatusAt(e, now) is EventStatus.WarmUp or EventStatus.Active
                })
                .OrderBy(e => e.StartDateTime).Skip(offset).Take(limit).Select(e => (EventContractData)EventDetail(e, rider)).ToList();
        }

        /// <summary>
        /// The events that pass the search's filters, the soonest first (or as sorted), with their
        /// number.
        /// </summary>
        public (List<CatalogEvent> Events, int Total) SearchEvents(Account rider, EventSearch search)
        {
            lock (Gate)
            {
                var found = Events.Where(e =>
                        (string.IsNullOrWhiteSpace(search.SearchQuery) || e.Title.Contains(search.SearchQuery.Trim(), StringComparison.OrdinalIgnoreCase))
                        && (search.FromDateTime == null || e.StartDateTime >= search.FromDateTime.Value.ToUniversalTime())
                        && (search.ToDateTime == null || e.StartDateTime <= search.ToDateTime.Value.ToUniversalTime())
                        && (search.RaceOnly != true || e.Type == EventType.Race)
                        && (search.GroupRideOnly != true || e.Type == EventType.GroupRide)
                        && (search.ExcludeNonOfficial != true || e.IsOfficial)
                        && (search.ExcludeNonJoined != true || e.Registered.Contains(rider.Uid))
                        && (search.SmartTrainersOnly != true || e.IsOnlySmartTrainers)
                        && (search.NonDraftingOnly != true || !e.Drafting)
                        && (string.IsNullOrEmpty(search.CreatedBy) || e.CreatedBy?.FirebaseUid == search.CreatedBy)
                        && (e.IsPublic || e.Registered.Contains(rider.Uid) || (search.IncludeMyEvents == true && e.CreatedBy?.FirebaseUid == rider.Uid)
                            || (search.IncludeFriendsEvents == true && rider.Friends.Contains(e.CreatedBy?.FirebaseUid)))
                        && EventStatusAt(e, DateTime.UtcNow) != EventStatus.Finished)
                    .OrderBy(e => search.Sort == "participants" ? -e.Registered.Count : 0).ThenBy(e => e.StartDateTime).ToList();
                if (search.Order == "desc")
                    found.Reverse();
                return (found.Skip(search.Offset ?? 0).Take(search.Limit ?? 20).ToList(), found.Count);
            }
        }

        /// <summary>
        /// The riders registered for the event, with how far they got.
        /// </summary>
        public List<EventRiderData> EventRiders(CatalogEvent item)
        {
            lock (Gate)
            {
                var status = EventStatusAt(item, DateTime.UtcNow);
                return item.Registered.Select(AccountByUid).Where(a => a != null).Select(a => new EventRiderData
                {
                    UserId = a.Profile.LegacyUserId, FirebaseUid = a.Uid, UserName = a.Profile.UserName, Gender = a.Profile.Gender,
                    Ftp = a.Profile.Ftp, Weight = (int)Math.Round(a.Profile.Weight ?? 0), AvatarUrl = a.Profile.ProfileImageUrl,
                    FirstName = a.Profile.FirstName, LastName = a.Profile.LastName, Age = a.Profile.Age ?? 0, Club = a.Profile.Club,
                    CountryCode = a.Profile.CountryCode, JerseyColor = a.Profile.UserColor,
                    Status = status switch
                    {
                        EventStatus.Active => a.Status?.EntityId == item.Id ? EventRiderStatus.Active : EventRiderStatus.NotStarted,
                        EventStatus.Finished => a.Rides.Any(r => r.FinishedAt >= item.StartDateTime && r.RouteId == item.Route.Id) ? EventRiderStatus.Finished : EventRiderStatus.NotFinished,
                        _ => EventRiderStatus.NotStarted
                    }
                }).ToList();
            }
        }

        /// <summary>
        /// Registers the rider for the event (accepting the rider's invitations to it) or takes the
        /// registration back; the code and reason when the event refuses, with the codes the app
        /// tells apart: "400" for a closed registration (a full or finished event), "401" for a wrong passphrase.
        /// </summary>
        public (string Code, string Reason) Register(CatalogEvent item, Account rider, bool register, string passphrase)
        {
            var detail = EventDetail(item, rider);
            lock (Gate)
            {
                if (!register)
                {
                    item.Registered.Remove(rider.Uid);
                    return default;
                }
                if (item.Registered.Contains(rider.Uid))
                    return default;
                if (!detail.IsRegistrable)
                    return ("400", detail.Status != EventStatus.Finished && item.IsRegistrable ? "The event is full." : "Registration for the event is closed.");
                if (item.IsPasswordSecured && passphrase != item.Passphrase)
                    return ("401", "The passphrase is wrong.");
                item.Registered.Add(rider.Uid);
                foreach (var invitation in item.Invitations.Where(i => i.ToFirebaseUid == rider.Uid && i.State == Pending))
                    invitation.State = Accepted;
                return default;
            }
        }

        /// <summary>
        /// A detail page made from the state: an event's (its header, its route's profile and its
        /// buttons); null for another address.
        /// </summary>
        public JsonObject DetailPage(string path, IReadOnlyDictionary<string, string> parameters, Account rider)
        {
            if (path != "EventDetailScreen" || EventById(parameters.GetValueOrDefault("event-id") ?? "") is not { } item)
                return null;
            var detail = EventDetail(item, rider);
            var route = Routes.First(r => r.Id == item.Route.Id);
            JsonNode Part(ContentDataContainerType type, object data) => new JsonObject
            {
                ["Address"] = Node(new ContentAddress { Path = "EventDetailScreen", Parameters = new Dictionary<string, string> { ["event-id"] = item.Id } }),
                ["EntityType"] = (int)ContentEntityType.Event,
                ["DataContainerType"] = (int)type,
                ["Data"] = JsonSerializer.SerializeToNode(data, data.GetType(), Replies.Json)
            };
            return new JsonObject
            {
                ["Address"] = Node(new ContentAddress { Path = path, Parameters = new Dictionary<string, string> { ["event-id"] = item.Id } }),
                ["CompositeContainerType"] = (int)ContentCompositeContainerType.Page,
                ["Preload"] = true,
                ["CanLoadMore"] = false,
                ["Containers"] = new JsonArray(
                    Part(ContentDataContainerType.Header, new EventHeaderViewModelContractData
                    {
                        Title = detail.Title, StartTimeUtc = detail.StartDateTime, Status = detail.Status, IsUserRegistered = detail.IsUserRegistered,
                        IsOfficial = detail.IsOfficial, ParticipantsCount = detail.ParticipantsCount, Capacity = detail.Capacity, Description = detail.Description,
                        CreatedBy = detail.CreatedBy, Type = detail.Type, IsOnlySmartTrainers = detail.IsOnlySmartTrainers, Drafting = detail.Drafting,
                        IsPublic = detail.IsPublic, Route = detail.Route, Coins = detail.CoinsForCompletion, Experience = detail.ExperienceForCompletion, Laps = detail.Laps
                    }),
                    Part(ContentDataContainerType.RouteProfile, new RouteProfileViewModelContractData
                    {
                        Geometry = route.SimplifiedGeometryPoints, GeometryJsonUrl = route.GeometryJsonUrl, Segments = route.Segments, Climbs = route.Climbs,
                        AscendedMeters = route.AscendedMeters, RouteId = route.Id
                    }),
                    Part(ContentDataContainerType.Buttons, new EventButtonsViewModelContractData
                    {
                        Id = detail.Id, Status = detail.Status, Type = detail.Type, IsUserRegistered = detail.IsUserRegistered, IsRegistrable = detail.IsRegistrable,
                        IsPasswordSecured = detail.IsPasswordSecured, IsEnterable = detail.IsEnterable, StartTimeUtc = detail.StartDateTime, LateStart = detail.LateStart,
                        LeaderFirebaseUid = (detail as EventGroupRideDetailContractData)?.LeaderFirebaseUid, ParticipantsCount = detail.ParticipantsCount, Route = detail.Route
                    }))
            };
        }

        public List<(CatalogEvent Event, EventInvitationContractData Invitation)> InvitationsOf(Account rider)
        {
            lock (Gate)
                return Events.SelectMany(e => e.Invitations.Where(i => i.ToFirebaseUid == rider.Uid && i.State == Pending).Select(i => (e, i)))
                    .Where(x => EventStatusAt(x.e, DateTime.UtcNow) != EventStatus.Finished)
                    .OrderByDescending(x => x.i.CreatedAt).ToList();
        }

        public (CatalogEvent Event, EventInvitationContractData Invitation) Invitation(Account rider, string id)
        {
            lock (Gate)
                return Events.SelectMany(e => e.Invitations.Select(i => (e, i))).FirstOrDefault(x => x.i.Id == id && x.i.ToFirebaseUid == rider.Uid);
        }

        public void RejectInvitation(EventInvitationContractData invitation)
        {
            lock (Gate)
                invitation.State = Declined;
        }
    }

    public sealed partial class CatalogEvent
    {
        /// <summary>
        /// The passphrase of a password-secured event.
        /// </summary>
        public string Passphrase { get; set; }

        /// <summary>
        /// The invitations to the event: the rider who invites, the rider invited and the state
        /// (pending, accepted, declined).
        /// </summary>
        public List<EventInvitationContractData> Invitations { get; set; } = new List<EventInvitationContractData>();
    }

    /// <summary>
    /// The filters of an event search.
    /// </summary>
    public sealed class EventSearch
    {
        public string SearchQuery { get; set; }
        public DateTime? FromDateTime { get; set; }
        public DateTime? ToDateTime { get; set; }
        public bool? RaceOnly { get; set; }
        public bool? GroupRideOnly { get; set; }
        public bool? ExcludeNonOfficial { get; set; }
        public bool? ExcludeNonJoined { get; set; }
        public bool? SmartTrainersOnly { get; set; }
        public bool? NonDraftingOnly { get; set; }
        public string CreatedBy { get; set; }
        public bool? IncludeFriendsEvents { get; set; }
        public bool? IncludeMyEvents { get; set; }
        public int? Offset { get; set; }
        public int? Limit { get; set; }
        public string Sort { get; set; }
        public string Order { get; set; }
    }
}
