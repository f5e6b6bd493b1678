// Stand-in for the app's servers: the catalog of routes (routes.json), workouts (workouts.json) and
// events (events.json), which content pages and tiles refer to by id, with the tags of routes and
// workouts (tags.json) and their official collections (collections.json). A route's distance,
// climb, slope, start, simplified line and its segments' length and climb are computed from its
// geometry file on the CDN, and so is the AR file a video route names on the CDN; a workout's
// duration, training stress and intensity from its intervals (also for a workout a rider imports);
// an event starts the given number of hours after the server's start, on a route of the catalog,
// with the riders registered for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        private const int SimplifiedGeometryPoints = 24;

        public List<CatalogRoute> Routes { get; private set; }

        public List<CatalogWorkout> Workouts { get; private set; }

        public CatalogTags Tags { get; private set; }

        public CatalogCollections Collections { get; private set; }

        public List<CatalogEvent> Events { get; private set; }

        /// <summary>
        /// The AR files that routes name on the CDN, by their path there.
        /// </summary>
        public Dictionary<string, byte[]> ArFiles { get; } = new Dictionary<string, byte[]>();

        private void SeedCatalog()
        {
            Routes = Seed<List<CatalogRoute>>("routes.json");
            foreach (var route in Routes)
                MeasureRoute(route);

            Workouts = Seed<List<CatalogWorkout>>("workouts.json");
            foreach (var workout in Workouts)
                MeasureWorkout(workout, 0);
            Tags = Seed<CatalogTags>("tags.json");
            Collections = Seed<CatalogCollections>("collections.json");

            var start = DateTime.UtcNow;
            Events = Seed<List<CatalogEvent>>("events.json");
            foreach (var item in Events)
            {
                item.StartDateTime = new DateTime(start.Ticks - start.Ticks % TimeSpan.TicksPerMinute, DateTimeKind.Utc).AddHours(item.StartsInHours);
                var route = Routes.First(r => r.Id == item.Route.Id);
                item.Route = new EventRouteData
                {
                    Id = route.Id, Name = route.Name, DistanceMeters = route.DistanceMeters, AscendedMeters = route.AscendedMeters,
                    Thumbnail = route.Thumbnail, CoinsForCompletion = route.CoinsForCompletion, SimplifiedGeometryPoints = route.SimplifiedGeometryPoints,
                    AvailableVideoGenerations = route.VideoGenerations?.Select(g => g.Generation).ToHashSet() ?? new HashSet<int>()
                };
            }
        }

        /// <summary>
        /// A workout's duration, training stress (hours times the square of the effort, times 100)
        /// and intensity, from its intervals, for a rider of the FTP.
        /// </summary>
        private static void MeasureWorkout(WorkoutDetailContractData workout, double ftp)
        {
            workout.Duration = workout.Intervals.Sum(i => i.Duration);
            var stress = workout.Intervals.Sum(i => i.Duration / 3600.0 * Math.Pow(Intensity(i, ftp), 2) * 100);
            workout.Tss = (int)Math.Round(stress);
            workout.IntensityFactor = workout.Duration > 0 ? Math.Round(Math.Sqrt(stress / (workout.Duration / 3600.0) / 100), 2) : 0;
        }

        /// <summary>
        /// An interval's effort as a share of the FTP (a ramp at its middle).
        /// </summary>
        private static double Intensity(WorkoutSegment interval, double ftp) =>
            Share(interval, interval.PrimaryIntervalType == WorkoutIntervalType.Ramp ? (interval.PrimaryStart + interval.PrimaryEnd) / 2 : interval.PrimaryValue, ftp);

        /// <summary>
        /// A target of the interval as a share of the FTP: a power-typed one is in watts, so a
        /// share of the rider's FTP (none without an FTP); another is a percent of it.
        /// </summary>
        private static double Share(WorkoutSegment interval, double target, double ftp) =>
            interval.PrimaryType == SegmentType.Power ? (ftp > 0 ? target / ftp : 0) : target / 100;

        private void MeasureRoute(RouteDetailContractData route)
        {
            if (route.GeometryJsonUrl == null || !route.GeometryJsonUrl.StartsWith(CdnUrl.ToString()))
                return;
            using var file = JsonDocument.Parse(File.ReadAllText(Path.Combine(DataFolder, "Cdn", route.GeometryJsonUrl.Substring(CdnUrl.ToString().Length))));
            var points = file.RootElement.GetProperty("geometry").EnumerateArray().Select(p => new RouteGeometryPointContractData
            {
                Latitude = p.GetProperty("latitude").GetDouble(), Longitude = p.GetProperty("longitude").GetDouble(),
                Distance = p.GetProperty("distance").GetDouble(), Altitude = p.GetProperty("altitude").GetDouble()
            }).ToList();
            var steps = points.Zip(points.Skip(1), (a, b) => (Length: b.Distance - a.Distance, Rise: b.Altitude - a.Altitude)).Where(s => s.Length > 0).ToList();
            route.DistanceMeters = points.Last().Distance;
            route.AscendedMeters = Math.Round(steps.Sum(s => Math.Max(0, s.Rise)));
            route.Slope = new RouteSlopeContractData
            {
                AvgPercent = Math.Round(100 * steps.Sum(s => Math.Max(0, s.Rise)) / route.DistanceMeters, 1),
                MaxPercent = Math.Round(steps.Select(s => 100 * s.Rise / s.Length).DefaultIfEmpty(0).Max(), 1)
            };
            route.StartLocation = new RouteLocationContractData { Latitude = points[0].Latitude, Longitude = points[0].Longitude };
            var every = Math.Max(1, (points.Count - 1) / (SimplifiedGeometryPoints - 1));
            route.SimplifiedGeometryPoints = points.Where((_, index) => index % every == 0 || index == points.Count - 1).ToArray();
            foreach (var segment in route.Segments ?? new List<RouteSegmentInfoContractData>())
            {
                double AltitudeAt(double distance) => points.Last(p => p.Distance <= distance).Altitude;
                segment.DistanceMeters = segment.EndPointDistanceMeters - segment.StartPointDistanceMeters;
                segment.ElevationMeters = Math.Round(AltitudeAt(segment.EndPointDistanceMeters) - AltitudeAt(segment.StartPointDistanceMeters), 1);
                segment.AverageGrade = Math.Round(100 * segment.ElevationMeters / segment.DistanceMeters, 1);
            }
            if (route.ArProperties?.ArFileUrl is { } arFile && arFile.StartsWith(CdnUrl.ToString()))
                ArFiles[arFile.Substring(CdnUrl.ToString().Length)] = ArFile(points, file.RootElement.GetProperty("video_points").EnumerateArray()
                    .Select(p => (p.GetProperty("time").GetDouble(), p.GetProperty("distance").GetDouble())).ToList());
        }

        /// <summary>
        /// A video route's AR file as the app reads it (ARData's fields as gzip JSON): the camera at
        /// each frame of the video (29.97 a second), where its video points put it on the track, in
        /// metres east (x), up (y) and north (z) of the start, heading along the track; one
        /// projection, one SLAM segment and no objects.
        /// </summary>
        private static byte[] ArFile(List<RouteGeometryPointContractData> points, List<(double Time, double Distance)> video)
        {
            static double Between<T>(List<T> list, Func<T, double> key, double at, Func<T, T, double, double> value)
            {
                var i = Math.Clamp(list.FindLastIndex(x => key(x) <= at), 0, list.Count - 2);
                var span = key(list[i + 1]) - key(list[i]);
                return value(list[i], list[i + 1], span > 0 ? Math.Clamp((at - key(list[i])) / span, 0, 1) : 0);
            }
            var (latitude, longitude) = (points[0].Latitude * Math.PI / 180, points[0].Longitude * Math.PI / 180);
            var samples = Enumerable.Range(0, (int)(video.Last().Time * 29.97) + 1).Select(frame =>
            {
                var distance = Between(video, v => v.Time, frame / 29.97, (a, b, t) => a.Distance + t * (b.Distance - a.Distance));
                double At(Func<RouteGeometryPointContractData, double> value) =>
                    Between(points, p => p.Distance, distance, (a, b, t) => value(a) + t * (value(b) - value(a)));
                return (X: 6371000 * (At(p => p.Longitude) * Math.PI / 180 - longitude) * Math.Cos(latitude), Y: At(p => p.Altitude) - points[0].Altitude,
                    Z: 6371000 * (At(p => p.Latitude) * Math.PI / 180 - latitude));
            }).ToList();
            var headings = samples.Select((_, i) => (Next: samples[Math.Min(i + 1, samples.Count - 1)], Last: samples[Math.Max(i - 1, 0)]))
                .Select(x => (float)(Math.Atan2(x.Next.X - x.Last.X, x.Next.Z - x.Last.Z) * 180 / Math.PI));
            using var file = new MemoryStream();
            using (var zip = new GZipStream(file, CompressionLevel.Optimal))
                JsonSerializer.Serialize(zip, new
                {
                    Version = 1,
                    Route = new
                    {
                        CameraPositions = samples.Select(s => new { x = (float)s.X, y = (float)s.Y, z = (float)s.Z }),
                        CameraRotations = headings.Select(h => new { x = 0f, y = h, z = 0f }),
                        SlamSegments = new[] { 0 },
                        CameraProjectionParameters = new[] { new { alpha = 0f, beta = 0f, cx = 0f, cy = 0f } }
                    },
                    Objects = new object[0]
                });
            return file.ToArray();
        }

        /// <summary>
        /// The country of the route the ride was on.
        /// </summary>
        private string CountryOfRide(Ride ride) => Routes.FirstOrDefault(r => r.Id == ride.RouteId)?.CountryCodeIso;

        /// <summary>
        /// Where an event is now: upcoming until 15 minutes before its start, then warming up,
        /// active for as long as the slowest lap time allows (an hour a lap), then finished.
        /// </summary>
        public static EventStatus EventStatusAt(CatalogEvent item, DateTime now) =>
            now < item.StartDateTime.AddMinutes(-15) ? EventStatus.Upcoming
            : now < item.StartDateTime ? EventStatus.WarmUp
            : now < item.StartDateTime.AddHours(Math.Max(1, item.Laps)) ? EventStatus.Active
            : EventStatus.Finished;
    }

    /// <summary>
    /// A route of the catalog: its tags (slugs of tags.json's route tags) and when it was
    /// published.
    /// </summary>
    public sealed class CatalogRoute : RouteDetailContractData
    {
        public List<string> Tags { get; set; } = new List<string>();
        public DateTime PublishedAt { get; set; }
    }

    /// <summary>
    /// A workout of the catalog: an official one (Owner null), or one a rider imported (Owner
    /// is the rider's id), which only its owner finds unless it is public; Created tells the
    /// newest apart.
    /// </summary>
    public sealed class CatalogWorkout : WorkoutDetailContractData
    {
        public string Owner { get; set; }
        public DateTime Created { get; set; }
    }

    /// <summary>
    /// tags.json: the tag groups of routes and of workouts.
    /// </summary>
    public sealed class CatalogTags
    {
        public List<TagsContractData> Routes { get; set; }
        public List<TagsContractData> Workouts { get; set; }
    }

    /// <summary>
    /// collections.json: the official collections of routes and of workouts, their items by id.
    /// </summary>
    public sealed class CatalogCollections
    {
        public List<CatalogCollection> Routes { get; set; }
        public List<CatalogCollection> Workouts { get; set; }
    }

    public sealed class CatalogCollection
    {
        public string Slug { get; set; }
        public string Name { get; set; }
        public string CollectionType { get; set; }
        public string Description { get; set; }
        public List<int> Items { get; set; } = new List<int>();
    }

    /// <summary>
    /// An event of the catalog: starts StartsInHours after the server's start; Registered holds the
    /// ids of the riders registered for it.
    /// </summary>
    public sealed partial class CatalogEvent : EventDetailContractData
    {
        public double StartsInHours { get; set; }
        public List<string> Registered { get; set; } = new List<string>();
    }
}
