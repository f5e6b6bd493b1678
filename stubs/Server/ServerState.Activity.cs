// Stand-in for the app's servers: the rides the app uploads. The app asks for a signed upload
// address (one use, for the signed-in rider), then PUTs the activity there as gzipped JSON; the
// activity becomes one of the rider's rides (its distance, climb, moving time, power and work from
// the time series, its route and workout), so it counts in the rider's statistics, records,
// career and virtual partners from then on. Snapshots of a ride (images) go to signed addresses of
// their own, are listed by the ride's session and kept on the activity when the app persists
// them. Also: the training load of a ride before its upload. A ride's experience and coins go
// to the rider.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.WebUtilities;
using SoldeTia.Bff.Model.Basic;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        private readonly Dictionary<string, (string Uid, string ActivityId)> activityUploads = new Dictionary<string, (string, string)>();
        private readonly Dictionary<string, (string Uid, string Path)> mediaUploads = new Dictionary<string, (string, string)>();
        private readonly Dictionary<string, (string Uid, byte[] Bytes, string ContentType)> media = new Dictionary<string, (string, byte[], string)>();

        /// <summary>
        /// A one-use address on the CDN to PUT the rider's next activity to, with the activity's id
        /// and where the request came from (the start of the rider's last route ridden, if any).
        /// </summary>
        public ActivityUploadContractData ActivityUploadAddress(Account rider, string ipAddress)
        {
            var token = WebEncoders.Base64UrlEncode(RandomNumberGenerator.GetBytes(18));
            var activityId = "activity-" + Guid.NewGuid().ToString("N");
            lock (Gate)
            {
                activityUploads[token] = (rider.Uid, activityId);
                var lastRoute = rider.Rides.OrderByDescending(r => r.FinishedAt).Select(r => Routes.FirstOrDefault(route => route.Id == r.RouteId)).FirstOrDefault(r => r != null);
                return new ActivityUploadContractData
                {
                    UploadUrl = new Uri(CdnUrl, "uploads/activities/" + token).ToString(), ActivityId = activityId, IpAddress = ipAddress,
                    LatLon = lastRoute?.StartLocation == null ? null : new[] { lastRoute.StartLocation.Latitude, lastRoute.StartLocation.Longitude }
                };
            }
        }

        /// <summary>
        /// Stores the activity sent to an upload address as the rider's ride; null when the
        /// address is unknown or used, else the rider and the new ride.
        /// </summary>
        public (Account Rider, Ride Ride)? StoreActivity(string token, JsonObject activity)
        {
            lock (Gate)
            {
                if (!activityUploads.Remove(token, out var upload))
                    return null;
                var rider = AccountByUid(upload.Uid);
                var attributes = activity["attributes"]?.AsObject();
                var series = new Dictionary<int, List<double>>();
                foreach (var (name, values) in activity["timeseries"]?.AsObject() ?? new JsonObject())
                    if (Enum.TryParse<SydenorAttribute>(name, true, out var attribute) && values is JsonArray array)
                        series[(int)attribute] = array.Select(v => v?.GetValueKind() == JsonValueKind.Number ? v.GetValue<double>() : double.NaN).ToList();
                List<double> Values(SydenorAttribute attribute) =>
                    series.GetValueOrDefault((int)attribute)?.Where(v => !double.IsNaN(v)).ToList() ?? new List<double>();
                var power = Values(SydenorAttribute.Power);
                var altitude = Values(SydenorAttribute.Altitude);
                var elapsed = attributes?["elapsedTimeSeconds"]?.GetValue<double>() ?? 0;
                var start = attributes?["startDateUTC"]?.GetValue<DateTime>() ?? DateTime.UtcNow.AddSeconds(-elapsed);
                int? Id(string part) => int.TryParse(activity[part]?["id"]?.GetValue<string>(), out var id) ? id : null;
                var ride = new Ride
                {
                    Id = upload.ActivityId, FinishedAt = start.ToUniversalTime().AddSeconds(elapsed), RouteId = Id("route"), WorkoutId = Id("workout"),
                    DistanceMeters = Math.Round(Values(SydenorAttribute.Distance).DefaultIfEmpty(0).Max(), 1),
                    AscendedMeters = Math.Round(altitude.Zip(altitude.Skip(1), (a, b) => Math.Max(0, b - a)).Sum()),
                    DurationSeconds = attributes?["movingTimeSeconds"]?.GetValue<double>() ?? elapsed,
                    AvgPowerWatts = Math.Round(power.DefaultIfEmpty(0).Average(), 1),
                    // One sample a second: the work is the sum of the watts.
                    EnergyKilojoules = Math.Round(power.Sum() / 1000, 1),
                    WeightKilograms = activity["user"]?["weight"]?.GetValue<double>() ?? rider.Profile.Weight,
                    Timeseries = series, Activity = activity
                };
                rider.Rides.Add(ride);
                // The ride's experience, and its coins as the app's summary reckons them: a finished
                // event's coins, else the route's coins for completion for the distance ridden,
                // truncated; a workout ride's summary reckons the workout's coins, not added here.
                var route = Routes.FirstOrDefault(r => r.Id == ride.RouteId);
                var coins = activity["event"]?["finishTimeSeconds"] != null && Events.FirstOrDefault(e => e.EventId == activity["event"]["id"]?.GetValue<string>()) is { } item
                    ? item.CoinsForCompletion
                    : activity["workout"] == null && route?.DistanceMeters > 0 ? (int)(route.CoinsForCompletion / route.DistanceMeters * ride.DistanceMeters) : 0;
                (rider.Coins, rider.Experience) = (rider.Coins + coins, rider.Experience + (int)(attributes?["experience"]?.GetValue<double>() ?? 0));
                return (rider, ride);
            }
        }

        /// <summary>
        /// A ride to ride against: its rider's FTP, weight and avatar, and its time series (an
        /// uploaded ride's own; a seeded ride has none, so it is ridden at its average speed and
        /// power, a sample a second). Null for no such ride.
        /// </summary>
        public VirtualPartnerActivityContractData VirtualPartnerActivity(string activityId)
        {
            lock (Gate)
            {
                var (rider, ride) = Accounts.SelectMany(a => a.Rides.Select(r => (a, r))).FirstOrDefault(x => x.r.Id == activityId);
                if (ride == null)
                    return null;
                var seconds = (int)Math.Ceiling(ride.DurationSeconds);
                var series = ride.Timeseries ?? new Dictionary<int, List<double>>
                {
                    [(int)SydenorAttribute.Distance] = Enumerable.Range(0, seconds + 1).Select(t => Math.Round(Math.Min(ride.DistanceMeters, ride.DistanceMeters * t / ride.DurationSeconds), 1)).ToList(),
                    [(int)SydenorAttribute.Speed] = Enumerable.Repeat(Math.Round(ride.DistanceMeters / ride.DurationSeconds, 2), seconds + 1).ToList(),
                    [(int)SydenorAttribute.Power] = Enumerable.Repeat(ride.AvgPowerWatts, seconds + 1).ToList()
                };
                return new VirtualPartnerActivityContractData
                {
                    ActivityId = ride.Id, Ftp = rider.Profile.Ftp, Weight = ride.WeightKilograms ?? rider.Profile.Weight ?? 0,
                    AvatarParts = rider.Avatar?.Parts?.ToList() ?? new List<AvatarPartContractData>(), Timeseries = series
                };
            }
        }

        /// <summary>
        /// A one-use address on the CDN for a snapshot of the ride's session (a JPEG named by the
        /// media type and its number in the session).
        /// </summary>
        public string MediaUploadAddress(Account rider, string sessionId, string mediaType)
        {
            var token = WebEncoders.Base64UrlEncode(RandomNumberGenerator.GetBytes(18));
            lock (Gate)
            {
                var count = media.Keys.Count(k => k.StartsWith($"uploads/media/{sessionId}/")) + mediaUploads.Values.Count(u => u.Path.StartsWith($"uploads/media/{sessionId}/"));
                var path = $"uploads/media/{sessionId}/{mediaType ?? "snapshot"}-{count + 1}.jpg";
                mediaUploads[token] = (rider.Uid, path);
                return new Uri(CdnUrl, path + "?signature=" + token).ToString();
            }
        }

        /// <summary>
        /// Keeps the image sent to a media upload address; false when the address is unknown or
        /// used.
        /// </summary>
        public bool StoreMedia(string path, string token, byte[] bytes, string contentType)
        {
            lock (Gate)
            {
                if (token == null || !mediaUploads.TryGetValue(token, out var upload) || upload.Path != path)
                    return false;
                mediaUploads.Remove(token);
                media[path] = (upload.Uid, bytes, contentType ?? "image/jpeg");
                return true;
            }
        }

        public (byte[] Bytes, string ContentType)? Media(string path)
        {
            lock (Gate)
                return media.TryGetValue(path, out var stored) ? (stored.Bytes, stored.ContentType) : null;
        }

        /// <summary>
        /// The addresses of the rider's snapshots of a session.
        /// </summary>
        public List<string> MediaOfSession(Account rider, string sessionId)
        {
            lock (Gate)
                return media.Where(m => m.Key.StartsWith($"uploads/media/{sessionId}/") && m.Value.Uid == rider.Uid)
                    .Select(m => new Uri(CdnUrl, m.Key).ToString()).OrderBy(url => url).ToList();
        }

        /// <summary>
        /// Keeps the named snapshots of the session on the rider's activity; false for no such
        /// activity.
        /// </summary>
        public bool PersistMedia(Account rider, string activityId, string sessionId, List<string> names)
        {
            lock (Gate)
            {
                var ride = rider.Rides.FirstOrDefault(r => r.Id == activityId);
                if (ride == null)
                    return false;
                ride.Media = names.Select(name => $"uploads/media/{sessionId}/{name}").Where(media.ContainsKey).Select(path => new Uri(CdnUrl, path).ToString()).ToList();
                return true;
            }
        }

        /// <summary>
        /// The training load of a ride not yet uploaded (its power, two bytes a second, gzipped, in
        /// base64: hours times the square of the average power as a share of the FTP, times 100)
        /// and the rider's training with it.
        /// </summary>
        public TrainingLoadPreviewContractData TrainingLoadPreview(Account rider, TrainingLoadPreviewRequestBody request)
        {
            using var input = new System.IO.Compression.GZipStream(new System.IO.MemoryStream(Convert.FromBase64String(request.PowerTimeseries ?? "")), System.IO.Compression.CompressionMode.Decompress);
            using var samples = new System.IO.MemoryStream();
            input.CopyTo(samples);
            var power = Enumerable.Range(0, (int)samples.Length / 2).Select(i => (double)BitConverter.ToUInt16(samples.GetBuffer(), i * 2)).ToList();
            var load = power.Count == 0 || request.Ftp <= 0 ? 0 : (int)Math.Round(power.Count / 3600.0 * Math.Pow(power.Average() / request.Ftp, 2) * 100);
            var insights = Progress(rider).TrainingInsights;
            insights.Last7DaysTrainingLoad += load;
            return new TrainingLoadPreviewContractData { ActivityTrainingLoad = load, TrainingInsights = insights };
        }
    }

    public sealed partial class Ride
    {
        /// <summary>
        /// The rider's weight on the ride.
        /// </summary>
        public double? WeightKilograms { get; set; }

        /// <summary>
        /// An uploaded ride's time series by the attribute's number; null for a seeded ride.
        /// </summary>
        public Dictionary<int, List<double>> Timeseries { get; set; }

        /// <summary>
        /// The activity as the app uploaded it; null for a seeded ride.
        /// </summary>
        public JsonObject Activity { get; set; }

        /// <summary>
        /// The addresses of the snapshots kept on the activity.
        /// </summary>
        public List<string> Media { get; set; } = new List<string>();
    }
}
