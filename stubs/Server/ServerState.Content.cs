// Stand-in for the app's servers: the content pages (content.json), a tree of composite containers
// (pages, swimlanes, grids) at their addresses. A composite's items refer to the catalog's routes,
// workouts and events, to clubs, communities, challenges and training plans by id; each is served
// as a tile computed from the state and the rider (an event's status and registration, a route's
// riders online, a club's members). A page lists its child composites by
// address only, and the app loads each by that address; a composite gives its first PageSize
// tiles and the app loads more by offset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Common;
using SoldeTia.Bff.Model.Content.Response.Event;
using SoldeTia.Bff.Model.Content.Response.Route;
using SoldeTia.Bff.Model.Content.Response.Workout;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        private List<ContentPage> contentPages;

        private void SeedContent() => contentPages = Seed<List<ContentPage>>("content.json");

        /// <summary>
        /// Gives the rider today's workout of the day: the catalog's workouts in turn, a day each.
        /// </summary>
        public void SyncWorkoutOfTheDay(Account rider)
        {
            lock (Gate)
            {
                var official = Workouts.Where(w => w.Owner == null).ToList();
                rider.WorkoutOfTheDay = official[(int)(DateTime.UtcNow.Date.Ticks / TimeSpan.TicksPerDay % official.Count)].Id;
            }
        }

        /// <summary>
        /// The composite at the path whose parameters are all among the request's; null when no
        /// page is there.
        /// </summary>
        public ContentPage ContentAt(string path, IReadOnlyDictionary<string, string> parameters)
        {
            return All(contentPages).FirstOrDefault(p => p.Path == path
                && p.Parameters.All(kv => parameters.TryGetValue(kv.Key, out var value) && string.Equals(value, kv.Value, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// The addresses of the composites that list the rider's own route (or workout) collections.
        /// </summary>
        public IEnumerable<ContentAddress> CollectionListings(bool workouts) =>
            All(contentPages).Where(p => p.Items.Any(i => (workouts ? i.WorkoutCollection : i.RouteCollection) != null)).Select(p => p.Address);

        private static IEnumerable<ContentPage> All(IEnumerable<ContentPage> pages) => pages.SelectMany(p => All(p.Containers).Prepend(p));

        /// <summary>
        /// A composite as the app reads it: its child composites by address, and its first tiles.
        /// </summary>
        public JsonObject ContentReply(ContentPage page, Account rider) => new JsonObject
        {
            ["Address"] = Node(page.Address),
            ["CompositeContainerType"] = (int)page.CompositeContainerType,
            ["MetaData"] = Node(page.MetaData),
            ["Preload"] = page.Preload,
            ["CanLoadMore"] = page.Items.Count > page.PageSize,
            ["Containers"] = new JsonArray(page.Containers.Select(child => (JsonNode)new JsonObject
            {
                ["Address"] = Node(child.Address),
                ["CompositeContainerType"] = (int)child.CompositeContainerType,
                ["MetaData"] = Node(child.MetaData),
                ["Preload"] = child.Preload,
                ["CanLoadMore"] = child.Items.Count > child.PageSize,
            }).Concat(Tiles(page, rider, 0, page.PageSize)).ToArray())
        };

        /// <summary>
        /// The composite's tiles from the offset on, at most limit of them.
        /// </summary>
        public List<JsonNode> Tiles(ContentPage page, Account rider, int offset, int limit)
        {
            lock (Gate)
                return page.Items.Skip(offset).Take(limit).Select(item => Tile(item, rider, page.Path)).Where(t => t != null).ToList();
        }

        public JsonNode Tile(ContentItem item, Account rider, string container = null)
        {
            var now = DateTime.UtcNow;
            if (item.Route != null && Routes.FirstOrDefault(r => r.Id == item.Route) is { } route)
                return RouteTile(route, rider);
            var workoutId = item.WorkoutOfTheDay ? rider.WorkoutOfTheDay : item.Workout;
            if (workoutId != null && Workouts.FirstOrDefault(w => w.Id == workoutId) is { } workout)
                return WorkoutTile(workout, rider);
            if (item.Event != null && Events.FirstOrDefault(e => e.Id == item.Event) is { } entry)
                return DataContainer("EventDetailScreen", "event-id", entry.Id, ContentEntityType.Event, new EventTileViewModelContractData
                {
                    Id = entry.Id, Title = entry.Title, StartTimeUtc = entry.StartDateTime, Status = EventStatusAt(entry, now),
                    IsUserRegistered = entry.Registered.Contains(rider.Uid), IsOfficial = entry.IsOfficial, Laps = entry.Laps,
                    ParticipantsCount = entry.Registered.Count, Capacity = entry.Capacity, ImageUrl = entry.ImageUrl,
                    CoinsForCompletion = entry.CoinsForCompletion, ExperienceForCompletion = entry.ExperienceForCompletion, Drafting = entry.Drafting,
                    IsPasswordSecured = entry.IsPasswordSecured, IsPublic = entry.IsPublic, IsOnlySmartTrainers = entry.IsOnlySmartTrainers,
                    Type = entry.Type, Route = entry.Route
                });
            if (item.RouteCollection != null)
                return RouteCollectionTile(rider.Uid + "-" + item.RouteCollection, rider);
            if (item.WorkoutCollection != null)
                return WorkoutCollectionTile(rider.Uid + "-" + item.WorkoutCollection, rider);
            if (item.QuestLog)
                return DataContainer("QuestLogDetailScreen", null, null, ContentEntityType.QuestLog, Quests(rider));
            // A custom tile sits at its composite's address, CustomTile, then its id (the app tour finds
            // the Routes tab's route search so: DashboardScreen/RoutesMenu/CustomTile/route-search).
            if (item.Custom != null)
                return DataContainer($"{container}/CustomTile/{item.Custom.Id}", null, null, ContentEntityType.Custom, item.Custom);
            if (item.WorkoutUpload)
                return new JsonObject
                {
                    ["Address"] = Node(new ContentAddress { Path = "DashboardScreen/WorkoutUpload", Parameters = new Dictionary<string, string>() }),
                    ["EntityType"] = (int)ContentEntityType.Workout,
                    ["DataContainerType"] = (int)ContentDataContainerType.WorkoutUpload,
                    ["Data"] = new JsonObject()
                };
            return GroupTile(item, rider) ?? ChallengeTile(item, rider);
        }

        /// <summary>
        /// A tile at its detail screen's address (with its one id parameter, or none); a tile whose
        /// data takes a click action opens that screen by the go-to deep link.
        /// </summary>
        private static JsonNode DataContainer(string screen, string idParameter, string id, ContentEntityType entityType, object data)
        {
            var node = JsonSerializer.SerializeToNode(data, data.GetType(), Replies.Json);
            if (data.GetType().GetProperty("OnClickAction") != null && node["OnClickAction"] == null)
                node["OnClickAction"] = Node(new RemoteAppActionContractData
                {
                    AppActionUrl = $"com.sydenor://go-to?path={screen}" + (idParameter == null ? "" : $"&parameters[{idParameter}]={id}")
                });
            return new JsonObject
            {
                ["Address"] = Node(new ContentAddress
                {
                    Path = screen, Parameters = idParameter == null ? new Dictionary<string, string>() : new Dictionary<string, string> { [idParameter] = id }
                }),
                ["EntityType"] = (int)entityType,
                ["DataContainerType"] = (int)ContentDataContainerType.Tile,
                ["Data"] = node
            };
        }

        private static JsonNode Node<T>(T value) => JsonSerializer.SerializeToNode(value, Replies.Json);
    }

    public sealed partial class Account
    {
        /// <summary>
        /// The workout of the day the rider was last given, by id.
        /// </summary>
        public int? WorkoutOfTheDay { get; set; }
    }

    /// <summary>
    /// A composite container of content.json: its address, kind (0 page, 1 swimlane, 2 grid),
    /// metadata (title, presentation style…), whether the app loads it at once, its child
    /// composites and its items, and how many tiles one load gives.
    /// </summary>
    public sealed class ContentPage
    {
        public string Path { get; set; }
        public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();
        public ContentCompositeContainerType CompositeContainerType { get; set; }
        public CompositeContainerMetaData MetaData { get; set; }
        public bool Preload { get; set; }
        public int PageSize { get; set; } = 10;
        public List<ContentPage> Containers { get; set; } = new List<ContentPage>();
        public List<ContentItem> Items { get; set; } = new List<ContentItem>();

        public ContentAddress Address => new ContentAddress { Path = Path, Parameters = Parameters };
    }

    /// <summary>
    /// An item of a composite: a route, workout or event of the catalog, a club, community or
    /// challenge of any kind, or a training plan, by id; or the rider's workout of the day, one of
    /// the rider's own route or workout collections (by the slug's end: favourite, ride-later), the
    /// rider's quest log, a tile of the content's own (its title, text, colours and the link it
    /// opens), or the workout import's panel (a container with no data of its own).
    /// </summary>
    public sealed class ContentItem
    {
        public int? Route { get; set; }
        public int? Workout { get; set; }
        public string Event { get; set; }
        public bool WorkoutOfTheDay { get; set; }
        public string Club { get; set; }
        public string Community { get; set; }
        public string Challenge { get; set; }
        public string ClubChallenge { get; set; }
        public string LongTermChallenge { get; set; }
        public bool GlobalChallenge { get; set; }
        public int? TrainingPlan { get; set; }
        public string RouteCollection { get; set; }
        public string WorkoutCollection { get; set; }
        public bool QuestLog { get; set; }
        public CustomTileViewModelContractData Custom { get; set; }
        public bool WorkoutUpload { get; set; }
    }
}
