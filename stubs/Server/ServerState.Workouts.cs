// Stand-in for the app's servers: the workouts of the catalog as a rider sees them: the official
// ones and those the rider imported (public ones of other riders too, where the search asks for
// them): tiles with the deep link to the detail, the detail (with the rider's collections and the
// route the rider chose for it), the detail page of the content (and those of the power and slope
// control workouts), the search, the rider's own
// collections, and the import of a workout file (.zwo XML, or .erg/.mrc text with minutes and
// watts or percent of FTP), stored as the rider's private workout, which the rider may rename,
// describe or delete.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.ControlWorkout;
using SoldeTia.Bff.Model.Content.Response.Workout;
using SoldeTia.Bff.Model.Content.Response.Workout.Collection;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        /// <summary>
        /// A workout the rider may see: an official one, the rider's own, or (when others' are
        /// asked for) a public one; null otherwise.
        /// </summary>
        public CatalogWorkout Workout(int id, Account rider, bool othersPublic = true)
        {
            lock (Gate)
                return Workouts.FirstOrDefault(w => w.Id == id && Visible(w, rider, othersPublic));
        }

        private static bool Visible(CatalogWorkout workout, Account rider, bool othersPublic) =>
            workout.Owner == null || workout.Owner == rider.Uid || othersPublic && workout.Access == WorkoutAccess.Public;

        /// <summary>
        /// The workout's tile with whether the rider rode it and the link to its detail.
        /// </summary>
        public JsonNode WorkoutTile(CatalogWorkout workout, Account rider) =>
            DataContainer("WorkoutDetailScreen", "workout-id", workout.Id.ToString(), ContentEntityType.Workout, new WorkoutTileViewModelContractData
            {
                Id = workout.Id, Name = workout.Name, Segments = workout.Intervals, Tss = workout.Tss, Rtl = workout.Rtl, Duration = workout.Duration,
                CoinsForCompletion = workout.CoinsForCompletion, Tags = workout.Tags, Partner = workout.Partners?.FirstOrDefault(),
                TaskCompleted = rider.Rides.Any(r => r.WorkoutId == workout.Id), RouteId = RouteOfWorkout(workout, rider),
                OnClickAction = new RemoteAppActionContractData { Type = RemoteAppActionType.Button, AppActionUrl = $"com.sydenor://show-workout-detail?workout-id={workout.Id}" }
            });

        private int RouteOfWorkout(CatalogWorkout workout, Account rider) => rider.WorkoutRoutes.TryGetValue(workout.Id, out var route) ? route : workout.SelectedRouteId;

        /// <summary>
        /// The workout's detail for the rider: the collections holding it, the route the rider
        /// rides it on, with that route's detail.
        /// </summary>
        public WorkoutDetailContractData WorkoutDetail(CatalogWorkout workout, Account rider)
        {
            lock (Gate)
            {
                var detail = JsonSerializer.Deserialize<WorkoutDetailContractData>(JsonSerializer.Serialize<WorkoutDetailContractData>(workout, Replies.Json), Replies.Json);
                detail.Collections = rider.WorkoutCollections.Where(c => c.Value.Contains(workout.Id)).Select(c => c.Key)
                    .Concat(Collections.Workouts.Where(c => c.Items.Contains(workout.Id)).Select(c => c.Slug))
                    .Concat(workout.Owner == rider.Uid ? new[] { "created" } : new string[0]).ToList();
                detail.IsFavourite = detail.Collections.Contains(rider.Uid + "-favourite");
                detail.SelectedRouteId = RouteOfWorkout(workout, rider);
                detail.RecommendedRouteDetail = Route(detail.SelectedRouteId) is { } route ? RouteDetail(route, rider) : null;
                MeasureWorkout(detail, Math.Round(rider.Profile.Ftp));
                return detail;
            }
        }

        public List<WorkoutContractData> WorkoutOverviews(string ids, Account rider)
        {
            var wanted = (ids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(id => int.TryParse(id, out var n) ? n : -1).ToList();
            lock (Gate)
                return Workouts.Where(w => (ids == null || wanted.Contains(w.Id)) && Visible(w, rider, ids != null))
                    .Select(w => JsonSerializer.Deserialize<WorkoutContractData>(JsonSerializer.Serialize<WorkoutContractData>(w, Replies.Json), Replies.Json)).ToList();
        }

        /// <summary>
        /// The workouts in the range asked for ("onlyOfficial", "ownedAndOfficial" or "public":
        /// also other riders' public ones) whose name or description holds the text, within the
        /// duration (seconds) and with every tag asked for; the newest imports first, then the
        /// catalog's order.
        /// </summary>
        public SearchWrapperContractData SearchWorkouts(string text, int? minDuration, int? maxDuration, string range, string tags, int offset, int limit, Account rider)
        {
            var wanted = (tags ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            lock (Gate)
            {
                var found = Workouts.Where(w =>
                        (range == "onlyOfficial" ? w.Owner == null : Visible(w, rider, range == "public"))
                        && (string.IsNullOrWhiteSpace(text) || new[] { w.Name, w.Description }.Any(t => t?.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase) == true))
                        && (minDuration == null || w.Duration >= minDuration) && (maxDuration == null || w.Duration <= maxDuration)
                        && wanted.All(tag => w.Tags.Any(group => group.Tags.Any(t => t.Slug == tag))))
                    .OrderByDescending(w => w.Created).ToList();
                return new SearchWrapperContractData
                {
                    Items = found.Skip(offset).Take(limit).Select(w => JsonSerializer.Deserialize<ContentContractData>(WorkoutTile(w, rider), Replies.Json)).ToList(),
                    TotalCount = found.Count,
                    ResultsHeaderTitle = string.IsNullOrWhiteSpace(text) ? "Workouts" : $"Workouts for \"{text.Trim()}\""
                };
            }
        }

        /// <summary>
        /// Adds and removes workouts of one of the rider's collections (its slug starts with the
        /// rider's id); null when the collection is not the rider's.
        /// </summary>
        public WorkoutCollectionDetailContractData UpdateWorkoutCollection(Account rider, string slug, string[] add, string[] remove)
        {
            if (!slug.StartsWith(rider.Uid + "-"))
                return null;
            lock (Gate)
            {
                var items = rider.WorkoutCollections.TryGetValue(slug, out var existing) ? existing : rider.WorkoutCollections[slug] = new List<int>();
                IEnumerable<int> Ids(string[] ids) => (ids ?? new string[0]).Select(id => int.TryParse(id, out var n) ? n : -1).Where(id => Workout(id, rider) != null);
                items.RemoveAll(Ids(remove).Contains);
                items.AddRange(Ids(add).Where(id => !items.Contains(id)).ToList());
                return new WorkoutCollectionDetailContractData
                {
                    WorkoutCollection = new WorkoutCollectionContractData
                    {
                        Slug = slug, Name = slug.EndsWith("-favourite") ? "Favourites" : slug.Substring(rider.Uid.Length + 1),
                        CollectionType = slug.EndsWith("-favourite") ? "Favorites" : "Custom", IsEditable = true, ItemsCount = items.Count
                    },
                    Workouts = WorkoutOverviews(string.Join(",", items), rider)
                };
            }
        }

        /// <summary>
        /// The tile of one of the rider's own workout collections (its slug starts with the rider's
        /// id), opening its page.
        /// </summary>
        public JsonNode WorkoutCollectionTile(string slug, Account rider)
        {
            var name = slug.EndsWith("-favourite") ? "Favourites" : slug.Substring(rider.Uid.Length + 1);
            return DataContainer("CollectionDetailScreen", "collection-slug", slug, ContentEntityType.WorkoutCollection, new WorkoutCollectionTileViewModelContractData
            {
                Name = name, Slug = slug, CollectionType = slug.EndsWith("-favourite") ? "Favorites" : "Custom", IsEditable = true,
                ItemsCount = WorkoutCollectionItems(slug, rider).Count, Description = $"Workouts you add to {name} show here.",
                OnClickAction = new RemoteAppActionContractData { AppActionUrl = $"com.sydenor://go-to?path=CollectionDetailScreen&parameters[collection-slug]={slug}&parameters[collection-type]=Workout" }
            });
        }

        /// <summary>
        /// The workouts of a collection by id: an official one, the rider's own (favourites…) or
        /// "created" (the rider's imports); null for no such collection.
        /// </summary>
        public List<int> WorkoutCollectionItems(string slug, Account rider)
        {
            lock (Gate)
                return slug == "created"
                    ? Workouts.Where(w => w.Owner == rider.Uid).Select(w => w.Id).ToList()
                    : Collections.Workouts.FirstOrDefault(c => c.Slug == slug)?.Items ?? rider.WorkoutCollections.GetValueOrDefault(slug)
                      ?? (slug.StartsWith(rider.Uid + "-") ? new List<int>() : null);
        }

        /// <summary>
        /// Reads a workout file and stores it as the rider's private workout; null when the file
        /// holds no workout.
        /// </summary>
        public CatalogWorkout ImportWorkout(Account rider, string fileName, string content)
        {
            var (name, description, intervals) = fileName.EndsWith(".zwo", StringComparison.OrdinalIgnoreCase) ? ReadZwo(content) : ReadCourseFile(content);
            if (intervals == null || intervals.Count == 0)
                return null;
            lock (Gate)
            {
                var workout = new CatalogWorkout
                {
                    Id = Workouts.Max(w => w.Id) + 1, Owner = rider.Uid, Created = DateTime.UtcNow, Access = WorkoutAccess.Private,
                    Name = string.IsNullOrWhiteSpace(name) ? System.IO.Path.GetFileNameWithoutExtension(fileName) : name.Trim(),
                    Description = description?.Trim() ?? "", WorkoutType = WorkoutType.Workout, Intervals = intervals,
                    SelectedRouteId = Routes.First(r => !r.IsVideoRoute).Id, RouteCanBeChanged = true,
                    CreatedBy = new CreatedByContractData { FirebaseUid = rider.Uid, UserName = rider.Profile.UserName },
                    Tags = new List<TagsContractData>(), Partners = new List<PartnerContractData>(), Collections = new List<string>(), Instructions = new List<Instruction>()
                };
                MeasureWorkout(workout, rider.Profile.Ftp);
                Workouts.Add(workout);
                return workout;
            }
        }

        /// <summary>
        /// A .zwo file: XML with the name, description and the workout's steps (warm-up, steady
        /// state, ramp, cool-down with power as a share of FTP, repeated on/off intervals, free ride).
        /// </summary>
        private static (string, string, List<WorkoutSegment>) ReadZwo(string content)
        {
            XElement root;
            try
            {
                root = XElement.Parse(content);
            }
            catch (System.Xml.XmlException)
            {
                return (null, null, null);
            }
            float Number(XElement step, string name) =>
                float.TryParse((string)step.Attribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0;
            var intervals = new List<WorkoutSegment>();
            foreach (var step in root.Element("workout")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                var duration = Number(step, "Duration");
                switch (step.Name.LocalName)
                {
                    case "SteadyState":
                        intervals.Add(Interval(duration, Number(step, "Power") * 100, Number(step, "Power") * 100, SegmentType.Ftp, WorkoutPhaseType.Training));
                        break;
                    case "Warmup":
                    case "Ramp":
                    case "Cooldown":
                        var phase = step.Name.LocalName == "Warmup" ? WorkoutPhaseType.Warmup : step.Name.LocalName == "Cooldown" ? WorkoutPhaseType.Cooldown : WorkoutPhaseType.Training;
                        intervals.Add(Interval(duration, Number(step, "PowerLow") * 100, Number(step, "PowerHigh") * 100, SegmentType.Ftp, phase));
                        break;
                    case "IntervalsT":
                        for (var i = 0; i < Math.Max(1, Number(step, "Repeat")); i++)
                        {
                            intervals.Add(Interval(Number(step, "OnDuration"), Number(step, "OnPower") * 100, Number(step, "OnPower") * 100, SegmentType.Ftp, WorkoutPhaseType.Training));
                            intervals.Add(Interval(Number(step, "OffDuration"), Number(step, "OffPower") * 100, Number(step, "OffPower") * 100, SegmentType.Ftp, WorkoutPhaseType.Training));
                        }
                        break;
                    case "FreeRide":
                        intervals.Add(new WorkoutSegment { Duration = duration, PrimaryIntervalType = WorkoutIntervalType.FreeRide, PrimaryPhaseType = WorkoutPhaseType.Training });
                        break;
                }
            }
            return ((string)root.Element("name"), (string)root.Element("description"), intervals.Where(i => i.Duration > 0).ToList());
        }

        /// <summary>
        /// An .erg or .mrc file: a course header (DESCRIPTION, and the columns: MINUTES WATTS or
        /// MINUTES PERCENT), then course data rows of minutes and a target; the target runs
        /// linearly from one row to the next, so two rows at one time make a step.
        /// </summary>
        private static (string, string, List<WorkoutSegment>) ReadCourseFile(string content)
        {
            var lines = content.Split('\n').Select(l => l.Trim()).ToList();
            int Index(string marker) => lines.FindIndex(l => l.Equals(marker, StringComparison.OrdinalIgnoreCase));
            int header = Index("[COURSE HEADER]"), data = Index("[COURSE DATA]"), end = Index("[END COURSE DATA]");
            if (header < 0 || data < header || end < data)
                return (null, null, null);
            var headerLines = lines.Skip(header + 1).Take(data - header - 1).ToList();
            string Field(string name) => headerLines.Where(l => l.StartsWith(name, StringComparison.OrdinalIgnoreCase) && l.Contains('='))
                .Select(l => l.Substring(l.IndexOf('=') + 1).Trim()).FirstOrDefault();
            var type = headerLines.Any(l => l.Contains("PERCENT", StringComparison.OrdinalIgnoreCase)) ? SegmentType.Ftp : SegmentType.Power;
            var rows = new List<(float Minutes, float Target)>();
            foreach (var line in lines.Skip(data + 1).Take(end - data - 1).Where(l => l.Length > 0))
            {
                var cells = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (cells.Length < 2 || !float.TryParse(cells[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var minutes)
                    || !float.TryParse(cells[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var target))
                    return (null, null, null);
                rows.Add((minutes, target));
            }
            var intervals = rows.Zip(rows.Skip(1), (a, b) => (a, b)).Where(p => p.b.Minutes > p.a.Minutes)
                .Select(p => Interval((p.b.Minutes - p.a.Minutes) * 60, p.a.Target, p.b.Target, type, WorkoutPhaseType.Training)).ToList();
            return (Field("FILE NAME"), Field("DESCRIPTION"), intervals);
        }

        private static WorkoutSegment Interval(float seconds, float start, float end, SegmentType type, WorkoutPhaseType phase) => new WorkoutSegment
        {
            Duration = (float)Math.Round(seconds), PrimaryType = type, PrimaryStart = start, PrimaryEnd = end, PrimaryValue = (start + end) / 2,
            PrimaryPhaseType = phase, PrimaryIntervalType = start == end ? WorkoutIntervalType.Constant : WorkoutIntervalType.Ramp
        };

        /// <summary>
        /// The workout's detail page: its header, buttons, chart and figures for the rider's FTP.
        /// </summary>
        public JsonObject WorkoutDetailPage(CatalogWorkout workout, Account rider)
        {
            var detail = WorkoutDetail(workout, rider);
            var ftp = (int)Math.Round(rider.Profile.Ftp);
            var route = Route(detail.SelectedRouteId);
            var shares = workout.Intervals.Where(i => i.PrimaryType is SegmentType.Ftp or SegmentType.Power)
                .SelectMany(i => new[] { i.PrimaryStart, i.PrimaryEnd }.Select(target => Math.Round(100 * Share(i, target, ftp), 1))).DefaultIfEmpty(0).ToList();
            var address = new ContentAddress { Path = "WorkoutDetailScreen", Parameters = new Dictionary<string, string> { ["workout-id"] = workout.Id.ToString() } };
            JsonNode Part(ContentDataContainerType type, object data) => DetailContainer(address, ContentEntityType.Workout, type, data);
            return DetailPage(address, workout.Name,
                Part(ContentDataContainerType.Header, new WorkoutHeaderViewModelContractData
                {
                    Name = workout.Name, Description = workout.Description, Duration = workout.Duration, Tss = detail.Tss, Rtl = workout.Rtl,
                    CoinsForCompletion = workout.CoinsForCompletion, Tags = workout.Tags, CreatedBy = workout.CreatedBy, Partner = workout.Partners?.FirstOrDefault()
                }),
                Part(ContentDataContainerType.Buttons, new WorkoutButtonsViewModelContractData
                {
                    Id = workout.Id, WorkoutType = workout.WorkoutType, IsFavourite = detail.IsFavourite, RouteId = detail.SelectedRouteId, RouteName = route?.Name,
                    RouteCanBeChanged = workout.RouteCanBeChanged, UserFtp = ftp, FtpOverride = workout.FtpOverride,
                    AvailableVideoGenerations = route?.VideoGenerations?.Select(g => g.Generation).ToHashSet() ?? new HashSet<int>()
                }),
                Part(ContentDataContainerType.Chart, new WorkoutChartViewModelContractData
                {
                    Id = workout.Id, Duration = workout.Duration, Segments = workout.Intervals, IsFtpTest = workout.WorkoutType != WorkoutType.Workout,
                    WorkoutType = workout.WorkoutType, RouteId = detail.SelectedRouteId, RouteCanBeChanged = workout.RouteCanBeChanged, UserFtp = ftp,
                    UserWeight = rider.Profile.Weight ?? 0, FtpOverride = workout.FtpOverride
                }),
                Part(ContentDataContainerType.Table, new WorkoutTableViewModelContractData
                {
                    AverageWatts = workout.Duration > 0 ? Math.Round(workout.Intervals.Sum(i => i.Duration * Intensity(i, ftp)) / workout.Duration * ftp) : 0,
                    MinFtp = shares.Min(), MaxFtp = shares.Max(), IntensityFactor = detail.IntensityFactor, Tss = detail.Tss
                }));
        }

        /// <summary>
        /// Tells the rider that the pages carrying the rider's FTP changed (the page of each workout
        /// the rider may see, and the power control workout's), so the app loads them again.
        /// </summary>
        public void PushFtpPagesUpdated(Account rider)
        {
            List<ContentAddress> addresses;
            lock (Gate)
                addresses = Workouts.Where(w => Visible(w, rider, true)).Select(w => new ContentAddress
                {
                    Path = "WorkoutDetailScreen", Parameters = new Dictionary<string, string> { ["workout-id"] = w.Id.ToString() }
                }).ToList();
            addresses.Add(new ContentAddress { Path = "PowerControlWorkoutDetailScreen" });
            PushContentUpdated(rider.Uid, addresses.ToArray());
        }

        /// <summary>
        /// The page of the power or the slope control workout (a ride at the power or the slope the
        /// rider sets, on a route the rider may change): its header, and its buttons with the
        /// route the rider rode last (else the catalog's first) and the rider's FTP.
        /// </summary>
        public JsonObject ControlWorkoutPage(string path, Account rider)
        {
            CatalogRoute route;
            lock (Gate)
                route = Route(rider.Rides.Where(r => r.RouteId != null).OrderBy(r => r.FinishedAt).LastOrDefault()?.RouteId ?? -1) ?? Routes.First();
            var generations = route.VideoGenerations?.Select(g => g.Generation).ToHashSet() ?? new HashSet<int>();
            var address = new ContentAddress { Path = path, Parameters = new Dictionary<string, string>() };
            if (path == "PowerControlWorkoutDetailScreen")
                return DetailPage(address, "Power control",
                    DetailContainer(address, ContentEntityType.PowerControlWorkout, ContentDataContainerType.Header, new PowerControlWorkoutHeaderViewModelContractData
                    {
                        Title = "Power control", Description = "Ride any route at the power you set; the trainer holds it whatever the slope."
                    }),
                    DetailContainer(address, ContentEntityType.PowerControlWorkout, ContentDataContainerType.Buttons, new PowerControlWorkoutButtonsViewModelContractData
                    {
                        RouteName = route.Name, RouteId = route.Id, Ftp = (int)Math.Round(rider.Profile.Ftp), AvailableVideoGenerations = generations
                    }));
            return DetailPage(address, "Slope control",
                DetailContainer(address, ContentEntityType.SlopeControlWorkout, ContentDataContainerType.Header, new SlopeControlWorkoutHeaderViewModelContractData
                {
                    Title = "Slope control", Description = "Ride any route at the slope you set, whatever the road does."
                }),
                DetailContainer(address, ContentEntityType.SlopeControlWorkout, ContentDataContainerType.Buttons, new SlopeControlWorkoutButtonsViewModelContractData
                {
                    RouteName = route.Name, RouteId = route.Id, AvailableVideoGenerations = generations
                }));
        }

        /// <summary>
        /// The page of a collection of routes or workouts (collection-type Route or Workout): its
        /// tiles in the collection's order (a route collection's by the address's sort, whose options
        /// it carries), at the size whose route and workout tiles the app has;
        /// null for no such collection.
        /// </summary>
        public JsonObject CollectionPage(IReadOnlyDictionary<string, string> parameters, Account rider)
        {
            var slug = parameters.GetValueOrDefault("collection-slug") ?? "";
            var workouts = string.Equals(parameters.GetValueOrDefault("collection-type"), "Workout", StringComparison.OrdinalIgnoreCase);
            var items = workouts ? WorkoutCollectionItems(slug, rider) : RouteCollectionItems(slug, rider);
            if (items == null)
                return null;
            var official = (workouts ? Collections.Workouts : Collections.Routes).FirstOrDefault(c => c.Slug == slug);
            List<JsonNode> tiles;
            lock (Gate)
                tiles = workouts
                    ? items.Select(id => Workout(id, rider) is { } workout ? WorkoutTile(workout, rider) : null).Where(t => t != null).ToList()
                    : SortRoutes(items.Select(Route).Where(r => r != null).ToList(), parameters.GetValueOrDefault("sort-settings-sort-key"),
                        parameters.GetValueOrDefault("sort-settings-sort-order"), slug, rider).Select(r => RouteTile(r, rider)).ToList();
            return new JsonObject
            {
                ["Address"] = Node(new ContentAddress { Path = "CollectionDetailScreen", Parameters = parameters.ToDictionary(p => p.Key, p => p.Value) }),
                ["CompositeContainerType"] = (int)ContentCompositeContainerType.CollectionDetail,
                ["MetaData"] = Node(new CompositeContainerMetaData
                {
                    Title = official?.Name ?? (slug.EndsWith("-favourite") ? "Favourites" : slug.EndsWith("-ride-later") ? "Ride later" : slug == "created" ? "My workouts"
                        : slug == DownloadedRoutesSlug ? "Downloaded" : slug),
                    Description = official?.Description, PresentationStyle = PresentationStyle.Large, SortOptions = workouts ? null : RouteSortOptions(),
                    CollectionMetaData = new CompositeCollectionMetaData { Slug = slug, TotalCount = tiles.Count, IsEditable = official == null }
                }),
                ["Preload"] = true,
                ["CanLoadMore"] = false,
                ["Containers"] = new JsonArray(tiles.ToArray())
            };
        }
    }

    public sealed partial class Account
    {
        /// <summary>
        /// The rider's own workout collections by slug (favourites…), the workout ids in order.
        /// </summary>
        public Dictionary<string, List<int>> WorkoutCollections { get; set; } = new Dictionary<string, List<int>>();

        /// <summary>
        /// The route the rider chose for a workout, by workout id.
        /// </summary>
        public Dictionary<int, int> WorkoutRoutes { get; set; } = new Dictionary<int, int>();
    }
}
