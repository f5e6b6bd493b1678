// Stand-in for the app's servers: the routes of the catalog as a rider sees them: tiles (with the
// deep link that opens the route's detail), the detail (with the rider's collections, rating and
// record), the detail page of the content, the search (the query's filters, sort and paging
// applied to the catalog), collections (the official ones of collections.json and the rider's own:
// favourites, ride later), ratings, and the riders' results on a route: each rider's segment times
// (the segment ridden at the average speed of the rider's best ride of the route), where a time
// would place, trophies, and virtual partners (other riders' rides of the route).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Route;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Response.RouteSegments;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        /// <summary>
        /// The route sort keys the app knows (its RouteSortKeys) with their texts; none given sorts
        /// by the catalog's order.
        /// </summary>
        private static readonly (string Key, string Text)[] RouteSortKeys =
        {
            ("rating", "Rating"), ("distance", "Distance"), ("eta", "Duration"), ("elevation", "Elevation"),
            ("onlineRiders", "Riders online"), ("name", "Name"), ("published_at", "Newest")
        };

        public CatalogRoute Route(int id) => Routes.FirstOrDefault(r => r.Id == id);

        /// <summary>
        /// The route's tile with the rider's progress and the link to its detail.
        /// </summary>
        public JsonNode RouteTile(CatalogRoute route, Account rider) =>
            DataContainer("RouteDetailScreen", "route-id", route.Id.ToString(), ContentEntityType.Route, new RouteTileViewModelContractData
            {
                RouteId = route.Id, Name = route.Name, DistanceMeters = route.DistanceMeters, AscendedMeters = route.AscendedMeters,
                CoinsForCompletion = route.CoinsForCompletion, SimplifiedGeometryPoints = route.SimplifiedGeometryPoints, Thumbnail = route.Thumbnail,
                Rating = route.Rating, EstimatedTime = TimeSpan.FromSeconds(route.EstimatedTimeSeconds), SegmentsCount = route.Segments?.Count ?? 0,
                Flags = route.Flags ?? new List<string>(), Partner = route.Partners?.FirstOrDefault(), IsOfficialContent = route.IsOfficialContent,
                IsEnhanced = route.IsEnhanced, Accessibility = route.Accessibility, IsVideoRoute = route.IsVideoRoute,
                OnlineRidersCount = OnlineRiders(route.Id), UserProgress = rider.Rides.Any(r => r.RouteId == route.Id) ? 1 : 0,
                OnClickAction = new RemoteAppActionContractData { Type = RemoteAppActionType.Button, AppActionUrl = $"com.sydenor://go-to?path=RouteDetailScreen&parameters[route-id]={route.Id}" }
            });

        /// <summary>
        /// The riders riding the route now (as their status tells).
        /// </summary>
        public int OnlineRiders(int routeId) =>
            Accounts.Count(a => a.Status?.EntityId == routeId.ToString() && a.Status.Status != "ONLINE" && a.Status.Status != "OFFLINE");

        /// <summary>
        /// The route's detail for the rider: the rider's collections holding it, rating, record
        /// and riders online.
        /// </summary>
        public RouteDetailContractData RouteDetail(CatalogRoute route, Account rider)
        {
            lock (Gate)
            {
                var detail = JsonSerializer.Deserialize<RouteDetailContractData>(JsonSerializer.Serialize<RouteDetailContractData>(route, Replies.Json), Replies.Json);
                detail.Collections = rider.RouteCollections.Where(c => c.Value.Contains(route.Id)).Select(c => c.Key)
                    .Concat(Collections.Routes.Where(c => c.Items.Contains(route.Id)).Select(c => c.Slug)).ToList();
                detail.IsFavourite = detail.Collections.Contains(rider.Uid + "-favourite");
                detail.FromRideLater = detail.Collections.Contains(rider.Uid + "-ride-later");
                detail.UserRouteRating = rider.RouteRatings.TryGetValue(route.Id, out var rating) ? rating : null;
                detail.PersonalRecord = TimeSpan.FromSeconds(Math.Round(BestLap(rider, route)?.Seconds ?? 0));
                detail.OnlineRidersCount = OnlineRiders(route.Id);
                return detail;
            }
        }

        public List<RouteContractData> RouteOverviews(string ids)
        {
            var wanted = (ids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(id => int.TryParse(id, out var n) ? n : -1).ToList();
            return Routes.Where(r => wanted.Contains(r.Id))
                .Select(r => JsonSerializer.Deserialize<RouteContractData>(JsonSerializer.Serialize<RouteContractData>(r, Replies.Json), Replies.Json)).ToList();
        }

        /// <summary>
        /// The routes matching the search's text (in the name, description or country), ranges,
        /// creators, countries, tags (all of them), source, collection and the rider's rides, and
        /// only the AR routes unless the video-only ones are asked for too; sorted and paged.
        /// </summary>
        public SearchWrapperContractData SearchRoutes(RouteSearch search, Account rider)
        {
            lock (Gate)
            {
                bool In(double value, int? min, int? max) => (min == null || value >= min) && (max == null || value <= max);
                var list = search.List;
                var found = Routes.Where(r =>
                    (string.IsNullOrWhiteSpace(search.SearchQuery) || new[] { r.Name, r.Description, r.CountryCodeIso }
                        .Any(text => text?.Contains(search.SearchQuery.Trim(), StringComparison.OrdinalIgnoreCase) == true))
                    && In(r.DistanceMeters, search.MinDistance, search.MaxDistance) && In(r.AscendedMeters, search.MinAscended, search.MaxAscended)
                    && In(r.EstimatedTimeSeconds, search.MinEta, search.MaxEta)
                    && In(r.Slope?.MaxPercent ?? 0, search.MinMaxSlope, search.MaxMaxSlope) && In(r.Slope?.AvgPercent ?? 0, search.MinAvgSlope, search.MaxAvgSlope)
                    && (list(search.CreatedBy).Count == 0 || list(search.CreatedBy).Contains(r.CreatedBy?.FirebaseUid))
                    && (list(search.Countries).Count == 0 || list(search.Countries).Contains(r.CountryCodeIso, StringComparer.OrdinalIgnoreCase))
                    && list(search.RouteTags).All(tag => r.Tags.Contains(tag))
                    && (search.ContentSource != "official" || r.IsOfficialContent || search.IncludeMyRoutes && r.CreatedBy?.FirebaseUid == rider.Uid)
                    && (string.IsNullOrEmpty(search.InCollectionSlug) || RouteCollectionItems(search.InCollectionSlug, rider)?.Contains(r.Id) == true)
                    && !(search.ExcludeRiddenRoutes && rider.Rides.Any(ride => ride.RouteId == r.Id))
                    && (search.IncludeNonArRoutes || r.IsArRoute)).ToList();

                found = SortRoutes(found, search.Sort, search.Order, search.InCollectionSlug, rider);

                return new SearchWrapperContractData
                {
                    Items = found.Skip(search.Offset ?? 0).Take(search.Limit ?? 48)
                        .Select(r => JsonSerializer.Deserialize<ContentContractData>(RouteTile(r, rider), Replies.Json)).ToList(),
                    TotalCount = found.Count,
                    ResultsHeaderTitle = string.IsNullOrWhiteSpace(search.SearchQuery) ? "Routes" : $"Routes for \"{search.SearchQuery.Trim()}\"",
                    SortOptions = RouteSortOptions()
                };
            }
        }

        private static SortOptionsContractData RouteSortOptions() => new SortOptionsContractData
        {
            ContainerKey = "routes", DefaultOrder = "desc",
            Options = RouteSortKeys.Select(o => new SortOptionContractData { Slug = o.Key, SortKey = o.Key, Text = o.Text }).ToList()
        };

        /// <summary>
        /// The routes in the order of the sort key (descending unless "asc"); "order" is the
        /// collection's own order; an unknown or no key keeps them as they are.
        /// </summary>
        private List<CatalogRoute> SortRoutes(List<CatalogRoute> routes, string sort, string order, string collectionSlug, Account rider)
        {
            Func<CatalogRoute, object> key = sort switch
            {
                "rating" => r => r.Rating,
                "distance" => r => r.DistanceMeters,
                "eta" => r => r.EstimatedTimeSeconds,
                "elevation" => r => r.AscendedMeters,
                "onlineRiders" => r => OnlineRiders(r.Id),
                "name" => r => r.Name,
                "published_at" => r => r.PublishedAt,
                "order" when !string.IsNullOrEmpty(collectionSlug) => r => RouteCollectionItems(collectionSlug, rider).IndexOf(r.Id),
                _ => null
            };
            if (key == null)
                return routes;
            return order == "asc" ? routes.OrderBy(key).ToList() : routes.OrderByDescending(key).ToList();
        }

        /// <summary>
        /// The rider's own route collections (favourites, ride later and any other the rider
        /// filled), or the official ones.
        /// </summary>
        public List<RouteCollectionContractData> RouteCollections(Account rider, bool global)
        {
            lock (Gate)
                return global
                    ? Collections.Routes.Select(c => new RouteCollectionContractData
                    {
                        Name = c.Name, Slug = c.Slug, CollectionType = c.CollectionType, Description = c.Description, ItemsCount = c.Items.Count,
                        Thumbnail = Route(c.Items.FirstOrDefault())?.Thumbnail
                    }).ToList()
                    : new[] { "favourite", "ride-later" }.Select(name => rider.Uid + "-" + name).Union(rider.RouteCollections.Keys).Select(slug => new RouteCollectionContractData
                    {
                        Name = slug.EndsWith("-favourite") ? "Favourites" : slug.EndsWith("-ride-later") ? "Ride later"
                            : slug == DownloadedRoutesSlug ? "Downloaded" : slug.Substring(rider.Uid.Length + 1),
                        Slug = slug, CollectionType = slug.EndsWith("-favourite") ? "Favorites" : "Unknown", IsEditable = true,
                        ItemsCount = rider.RouteCollections.GetValueOrDefault(slug)?.Count ?? 0
                    }).ToList();
        }

        /// <summary>
        /// The tile of one of the rider's own route collections, opening its page; null for a slug
        /// that is none of them.
        /// </summary>
        public JsonNode RouteCollectionTile(string slug, Account rider) =>
            RouteCollections(rider, false).FirstOrDefault(c => c.Slug == slug) is { } collection
                ? DataContainer("CollectionDetailScreen", "collection-slug", slug, ContentEntityType.RouteCollection, new RouteCollectionTileViewModelContractData
                {
                    Name = collection.Name, Slug = slug, CollectionType = collection.CollectionType, ItemsCount = collection.ItemsCount,
                    Thumbnail = Route(RouteCollectionItems(slug, rider).FirstOrDefault())?.Thumbnail, Description = $"Routes you add to {collection.Name} show here.",
                    OnClickAction = new RemoteAppActionContractData { AppActionUrl = $"com.sydenor://go-to?path=CollectionDetailScreen&parameters[collection-slug]={slug}&parameters[collection-type]=Route" }
                })
                : null;

        /// <summary>
        /// The routes of a collection by id, in its order: an official one or the rider's own;
        /// null for no such collection.
        /// </summary>
        public List<int> RouteCollectionItems(string slug, Account rider) =>
            Collections.Routes.FirstOrDefault(c => c.Slug == slug)?.Items ?? rider.RouteCollections.GetValueOrDefault(slug)
            ?? (IsOwnCollection(slug, rider) ? new List<int>() : null);

        /// <summary>
        /// The collection the app keeps of the routes whose video it downloaded (the app's own slug).
        /// </summary>
        private const string DownloadedRoutesSlug = "custom-local-downloaded-routes-slug";

        /// <summary>
        /// Whether the collection is one of the rider's own: its slug starts with the rider's id, or
        /// it is the downloaded routes.
        /// </summary>
        private static bool IsOwnCollection(string slug, Account rider) => slug.StartsWith(rider.Uid + "-") || slug == DownloadedRoutesSlug;

        /// <summary>
        /// Adds, removes and reorders routes of one of the rider's collections; null when the
        /// collection is not the rider's.
        /// </summary>
        public RouteCollectionDetailContractData UpdateRouteCollection(Account rider, string slug, UpdateRouteCollectionRequestBody change)
        {
            if (!IsOwnCollection(slug, rider))
                return null;
            lock (Gate)
            {
                var items = rider.RouteCollections.TryGetValue(slug, out var existing) ? existing : rider.RouteCollections[slug] = new List<int>();
                List<int> Ids(List<string> ids) => (ids ?? new List<string>()).Select(id => int.TryParse(id, out var n) ? n : -1).Where(id => Route(id) != null).ToList();
                items.RemoveAll(Ids(change.RemovedItems).Contains);
                items.AddRange(Ids(change.AddedItems).Where(id => !items.Contains(id)));
                var order = Ids(change.SortedItems);
                if (order.Count > 0)
                    items.Sort((a, b) => (order.IndexOf(a) < 0 ? int.MaxValue : order.IndexOf(a)).CompareTo(order.IndexOf(b) < 0 ? int.MaxValue : order.IndexOf(b)));
                var summary = RouteCollections(rider, false).First(c => c.Slug == slug);
                return new RouteCollectionDetailContractData
                {
                    Name = summary.Name, Slug = slug, CollectionType = summary.CollectionType, IsEditable = true, ItemsCount = items.Count,
                    Routes = RouteOverviews(string.Join(",", items))
                };
            }
        }

        /// <summary>
        /// The rider's rating of the route (a new one replaces the rider's last), which moves the
        /// route's average.
        /// </summary>
        public void RateRoute(Account rider, CatalogRoute route, int rating)
        {
            lock (Gate)
            {
                var total = route.Rating * route.RatingsCount;
                if (rider.RouteRatings.TryGetValue(route.Id, out var last))
                    total -= last;
                else
                    route.RatingsCount++;
                rider.RouteRatings[route.Id] = rating;
                route.Rating = Math.Round((total + rating) / route.RatingsCount, 2);
            }
        }

        /// <summary>
        /// A rider's fastest time for one lap of the route (the ride's time for the route's
        /// length), with that ride; null without a ride of it.
        /// </summary>
        private (Ride Ride, double Seconds)? BestLap(Account rider, CatalogRoute route) =>
            rider.Rides.Where(r => r.RouteId == route.Id && r.DistanceMeters >= route.DistanceMeters && r.DurationSeconds > 0)
                .Select(r => ((Ride Ride, double Seconds)?)(r, r.DurationSeconds * route.DistanceMeters / r.DistanceMeters))
                .OrderBy(lap => lap.Value.Seconds).FirstOrDefault();

        /// <summary>
        /// Each rider's time on the segment, the fastest first.
        /// </summary>
        private List<(Account Rider, double Seconds)> SegmentTimes(CatalogRoute route, RouteSegmentInfoContractData segment) =>
            Accounts.Select(a => (Rider: a, Lap: BestLap(a, route))).Where(x => x.Lap != null)
                .Select(x => (x.Rider, Seconds: Math.Round(segment.DistanceMeters / (x.Lap.Value.Ride.DistanceMeters / x.Lap.Value.Ride.DurationSeconds), 1)))
                .OrderBy(x => x.Seconds).ToList();

        private (CatalogRoute Route, RouteSegmentInfoContractData Segment) Segment(string id) =>
            Routes.SelectMany(r => (r.Segments ?? new List<RouteSegmentInfoContractData>()).Select(s => (r, s))).FirstOrDefault(x => x.s.Id == id);

        /// <summary>
        /// The route's segments with the fastest time (KOM or QOM by the rider's gender) and the
        /// rider's own record.
        /// </summary>
        public List<RouteSegmentContractData> RouteSegments(CatalogRoute route, Account rider)
        {
            lock (Gate)
                return (route.Segments ?? new List<RouteSegmentInfoContractData>()).Select(segment =>
                {
                    var times = SegmentTimes(route, segment);
                    var efforts = new List<RouteSegmentEffortContractData>();
                    if (times.Count > 0)
                        efforts.Add(Effort(times[0], times[0].Rider.Profile.Gender == UserGender.Female ? RouteSegmentEffortType.Qom : RouteSegmentEffortType.Kom));
                    efforts.AddRange(times.Where(t => t.Rider == rider).Select(t => Effort(t, RouteSegmentEffortType.Pr)));
                    return new RouteSegmentContractData { Segment = segment, Efforts = efforts };
                }).ToList();
        }

        private static RouteSegmentEffortContractData Effort((Account Rider, double Seconds) time, RouteSegmentEffortType type) => new RouteSegmentEffortContractData
        {
            Type = type, TimeInSeconds = time.Seconds,
            User = new RouteSegmentEffortUserContractData
            {
                FirebaseUid = time.Rider.Uid, Name = time.Rider.Profile.UserName, ProfileImageUrl = time.Rider.Profile.ProfileImageUrl,
                Ftp = time.Rider.Profile.Ftp, Weight = time.Rider.Profile.Weight ?? 0, Gender = time.Rider.Profile.Gender
            }
        };

        /// <summary>
        /// Where a time on the segment would place among the riders' times (and which of them it
        /// beats); null for an unknown segment.
        /// </summary>
        public RouteSegmentExpectedResultContractData ExpectedResult(string segmentId, double timeOnSegment, bool includeLeaderboard, Account rider)
        {
            var (route, segment) = Segment(segmentId);
            if (segment == null)
                return null;
            lock (Gate)
            {
                var others = SegmentTimes(route, segment).Where(t => t.Rider != rider).ToList();
                RouteSegmentLeaderboardEntryContractData Entry((Account Rider, double Seconds) t) => new RouteSegmentLeaderboardEntryContractData
                {
                    FirebaseUid = t.Rider.Uid, Name = t.Rider.Profile.UserName, ProfileImageUrl = t.Rider.Profile.ProfileImageUrl, TimeInSeconds = t.Seconds
                };
                var beaten = others.Where(t => t.Seconds > timeOnSegment).ToList();
                return new RouteSegmentExpectedResultContractData
                {
                    SegmentId = segmentId, Position = others.Count - beaten.Count + 1, TotalCount = others.Count + 1, LeaderboardGender = RouteSegmentLeaderboardGender.All,
                    TotalCountFriendsBeaten = 0, FriendsBeaten = new List<RouteSegmentLeaderboardEntryContractData>(),
                    LeaderboardTitle = segment.Name,
                    Leaderboard = includeLeaderboard ? others.Select(Entry).ToList() : new List<RouteSegmentLeaderboardEntryContractData>(),
                    FriendsLeaderboard = new List<RouteSegmentLeaderboardEntryContractData>()
                };
            }
        }

        /// <summary>
        /// The segments on which the rider's time is among the ten best: a trophy each, whose
        /// leaderboard is the segment's on the riders' portal.
        /// </summary>
        public List<RouteSegmentTrophyContractData> Trophies(Account rider, int offset, int limit)
        {
            lock (Gate)
                return Routes.SelectMany(route => (route.Segments ?? new List<RouteSegmentInfoContractData>()).Select(segment =>
                {
                    var times = SegmentTimes(route, segment);
                    var place = times.FindIndex(t => t.Rider == rider);
                    return place < 0 || place >= 10 ? null : new RouteSegmentTrophyContractData
                    {
                        SegmentInfo = segment, Value = place + 1, Type = RouteSegmentTrophyType.Top10, Title = $"#{place + 1} on {segment.Name}",
                        RewardedAt = BestLap(rider, route).Value.Ride.FinishedAt, TimeSeconds = times[place].Seconds,
                        RouteId = route.Id.ToString(), RouteName = route.Name, RideAgainActionUrl = $"com.sydenor://show-route?route-id={route.Id}",
                        LeaderboardUrl = new Uri(RidersPortalUrl, $"route/{route.Id}/segments?segment={segment.Id}").ToString()
                    };
                })).Where(t => t != null).Skip(offset).Take(limit).ToList();
        }

        /// <summary>
        /// Other riders' rides of the route to ride against (by the name searched, nearest first to
        /// the watts per kilo or the time given), and the rider's own best; friendships are not
        /// kept here, so a friends-only list is empty.
        /// </summary>
        public VirtualPartnersContractData VirtualPartners(CatalogRoute route, Account rider, string username, bool friendsOnly, double? wkg, int? timeSeconds, int limit, int offset)
        {
            lock (Gate)
            {
                VirtualPartnerContractData Partner(Account a, (Ride Ride, double Seconds) lap) => new VirtualPartnerContractData
                {
                    ActivityId = lap.Ride.Id, FirebaseUID = a.Uid, Username = a.Profile.UserName, Duration = (int)Math.Round(lap.Seconds),
                    AvgWkg = Math.Round(lap.Ride.AvgPowerWatts / (lap.Ride.WeightKilograms ?? a.Profile.Weight ?? double.NaN), 2), ProfileImageUrl = a.Profile.ProfileImageUrl
                };
                var own = BestLap(rider, route);
                var partners = friendsOnly ? new List<VirtualPartnerContractData>() : Accounts
                    .Where(a => a != rider && (string.IsNullOrEmpty(username) || a.Profile.UserName.Contains(username, StringComparison.OrdinalIgnoreCase)))
                    .Select(a => (Rider: a, Lap: BestLap(a, route))).Where(x => x.Lap != null).Select(x => Partner(x.Rider, x.Lap.Value))
                    .OrderBy(p => wkg != null ? Math.Abs(p.AvgWkg - wkg.Value) : timeSeconds != null ? Math.Abs(p.Duration - timeSeconds.Value) : p.Duration)
                    .Skip(offset).Take(limit).ToList();
                return new VirtualPartnersContractData { PersonalRecord = own == null ? null : Partner(rider, own.Value), VirtualPartners = partners };
            }
        }

        /// <summary>
        /// The route's detail page: its header, the preview of its video (where it has preview
        /// videos), buttons, figures and profile.
        /// </summary>
        public JsonObject RouteDetailPage(CatalogRoute route, Account rider)
        {
            var detail = RouteDetail(route, rider);
            var address = new ContentAddress { Path = "RouteDetailScreen", Parameters = new Dictionary<string, string> { ["route-id"] = route.Id.ToString() } };
            JsonNode Part(ContentDataContainerType type, object data) => DetailContainer(address, ContentEntityType.Route, type, data);
            return DetailPage(address, route.Name,
                Part(ContentDataContainerType.Header, new RouteHeaderViewModelContractData
                {
                    RouteId = route.Id, Name = route.Name, Description = route.Description, CountryCodeIso = route.CountryCodeIso, Rating = route.Rating,
                    RatingsCount = route.RatingsCount, DistanceMeters = route.DistanceMeters, AscendedMeters = route.AscendedMeters,
                    CoinsForCompletion = route.CoinsForCompletion, Partner = route.Partners?.FirstOrDefault(), CreatedBy = route.CreatedBy,
                    IsOfficialContent = route.IsOfficialContent, IsEnhanced = route.IsEnhanced, Accessibility = route.Accessibility,
                    IsVideoRoute = route.IsVideoRoute, IsArRoute = route.IsArRoute, PersonalRecordSeconds = (int)detail.PersonalRecord.TotalSeconds,
                    EstimatedTimeSeconds = (int)route.EstimatedTimeSeconds
                }),
                route.PreviewVideoUrls?.Count > 0 ? Part(ContentDataContainerType.Video, new VideoViewModelContractData
                {
                    Title = route.Name, ThumbnailUrl = route.Thumbnail, VideoUrls = route.PreviewVideoUrls.ToList()
                }) : null,
                Part(ContentDataContainerType.Buttons, new RouteButtonsViewModelContractData
                {
                    Id = route.Id, IsFavourite = detail.IsFavourite, FromRideLater = detail.FromRideLater, CanWatch = OnlineRiders(route.Id) > 0,
                    IsArRoute = route.IsArRoute, PersonalRecord = detail.PersonalRecord, IsVideoRoute = route.IsVideoRoute, CreatedBy = route.CreatedBy,
                    IsOfficialContent = route.IsOfficialContent, AvailableVideoGenerations = route.VideoGenerations?.Select(g => g.Generation).ToHashSet() ?? new HashSet<int>()
                }),
                Part(ContentDataContainerType.Table, new RouteTableViewModelContractData
                {
                    AscendedMeters = route.AscendedMeters, AvgPercent = route.Slope?.AvgPercent ?? 0, MaxPercent = route.Slope?.MaxPercent ?? 0,
                    OnlineRidersCount = detail.OnlineRidersCount, CountryCodeIso = route.CountryCodeIso, IsAr = route.IsArRoute, RatingsCount = route.RatingsCount,
                    Rating = route.Rating, IsVideoRoute = route.IsVideoRoute,
                    VideoQuality = (RouteVideoQuality)(route.VideoGenerations?.SelectMany(g => g.Videos).Select(v => v.Quality).DefaultIfEmpty(0).Max() ?? 0)
                }),
                Part(ContentDataContainerType.RouteProfile, new RouteProfileViewModelContractData
                {
                    Geometry = route.SimplifiedGeometryPoints, GeometryJsonUrl = route.GeometryJsonUrl, Segments = route.Segments, Climbs = route.Climbs,
                    AscendedMeters = route.AscendedMeters, UserProgress = rider.Rides.Any(r => r.RouteId == route.Id) ? 1 : 0, RouteId = route.Id
                }));
        }

        /// <summary>
        /// A detail page at its address, holding the given data containers (a null one is left out).
        /// </summary>
        private static JsonObject DetailPage(ContentAddress address, string title, params JsonNode[] containers) => new JsonObject
        {
            ["Address"] = Node(address),
            ["CompositeContainerType"] = (int)ContentCompositeContainerType.Page,
            ["MetaData"] = Node(new CompositeContainerMetaData { Title = title }),
            ["Preload"] = true,
            ["CanLoadMore"] = false,
            ["Containers"] = new JsonArray(containers.Where(c => c != null).ToArray())
        };

        private static JsonNode DetailContainer(ContentAddress address, ContentEntityType entityType, ContentDataContainerType type, object data) => new JsonObject
        {
            ["Address"] = Node(address),
            ["EntityType"] = (int)entityType,
            ["DataContainerType"] = (int)type,
            ["Data"] = JsonSerializer.SerializeToNode(data, data.GetType(), Replies.Json)
        };
    }

    public sealed partial class Account
    {
        /// <summary>
        /// The rider's own route collections by slug (favourites, ride later…), the route ids in
        /// their order.
        /// </summary>
        public Dictionary<string, List<int>> RouteCollections { get; set; } = new Dictionary<string, List<int>>();

        /// <summary>
        /// The rider's rating of each route rated, by route id.
        /// </summary>
        public Dictionary<int, int> RouteRatings { get; set; } = new Dictionary<int, int>();
    }

    /// <summary>
    /// The query of a route search, as the app sends it (lists comma-separated).
    /// </summary>
    public sealed class RouteSearch
    {
        public string SearchQuery { get; set; }
        public int? MinDistance { get; set; }
        public int? MaxDistance { get; set; }
        public int? MinAscended { get; set; }
        public int? MaxAscended { get; set; }
        public int? MinEta { get; set; }
        public int? MaxEta { get; set; }
        public int? MinMaxSlope { get; set; }
        public int? MaxMaxSlope { get; set; }
        public int? MinAvgSlope { get; set; }
        public int? MaxAvgSlope { get; set; }
        public string CreatedBy { get; set; }
        public string Countries { get; set; }
        public string RouteTags { get; set; }
        public string InCollectionSlug { get; set; }
        public string ContentSource { get; set; }
        public bool IncludeMyRoutes { get; set; }
        public bool ExcludeRiddenRoutes { get; set; }
        public bool IncludeNonArRoutes { get; set; }
        public int? Offset { get; set; }
        public int? Limit { get; set; }
        public string Sort { get; set; }
        public string Order { get; set; }

        public List<string> List(string value) => (value ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
    }
}
