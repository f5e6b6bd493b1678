// Stand-in for the app's servers: a rider's own data beside the profile, seeded with the accounts
// (accounts.json): the data store (the app's remote settings, a JSON object into which the app's
// changes are merged), the devices the rider signed in on, the status the app reports, the rides
// (the activities the rider finished; statistics, training score and records are computed from
// them) and the training zones (zones.json: each zone as a share of the FTP or of the maximum heart
// rate, turned into watts and beats for the rider).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Response.UserStatistics;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        private AllUserZonesContractData zoneShares;

        /// <summary>
        /// Work statistics are in kilocalories, as the app reads them.
        /// </summary>
        public const double KilojoulesPerKilocalorie = 4.184;

        private void SeedUsers()
        {
            zoneShares = Seed<AllUserZonesContractData>("zones.json");
            foreach (var ride in Accounts.SelectMany(a => a.Rides).Where(r => r.DaysAgo != null))
                ride.FinishedAt = DateTime.UtcNow.Date.AddDays(-ride.DaysAgo.Value).AddHours(18);
        }

        /// <summary>
        /// The rider's power zones (shares of the FTP) and heart-rate zones (shares of the maximum
        /// heart rate), with their bounds in watts and beats.
        /// </summary>
        public AllUserZonesContractData Zones(Account rider)
        {
            lock (Gate)
                return new AllUserZonesContractData
                {
                    Zones = zoneShares.Zones.Select(zones => new UserZonesContractData
                    {
                        Type = zones.Type,
                        Zones = zones.Zones.Select(zone =>
                        {
                            var reference = zones.Type == UserZonesTypeContractData.HeartRate ? rider.Profile.MaxHeartRate : rider.Profile.Ftp;
                            return new UserZoneItemContractData
                            {
                                Color = zone.Color, Name = zone.Name, Description = zone.Description,
                                PercentMin = zone.PercentMin, PercentMax = zone.PercentMax,
                                AbsMin = Math.Round(reference * zone.PercentMin / 100), AbsMax = Math.Round(reference * zone.PercentMax / 100)
                            };
                        }).ToArray()
                    }).ToArray()
                };
        }

        /// <summary>
        /// Applies the fields the app sends (those it leaves null stay) and gives the new profile. A
        /// typed-in FTP is a manual one.
        /// </summary>
        public UserDetailContractData UpdateProfile(Account rider, UserDetailUpdateContractData change)
        {
            lock (Gate)
            {
                var profile = rider.Profile;
                if (change?.Ftp != null)
                {
                    profile.Ftp = change.Ftp.Value;
                    profile.FtpSource = FtpSource.Manual;
                }
                profile.Weight = change?.Weight ?? profile.Weight;
                profile.Gender = change?.Gender ?? profile.Gender;
                profile.LanguageCode = change?.Language ?? profile.LanguageCode;
                profile.UnitSystem = change?.UnitSystem ?? profile.UnitSystem;
                return profile;
            }
        }

        /// <summary>
        /// The FTP estimated for the rider: the estimate kept for the rider (else the FTP), raised to
        /// 95 % of the best average power of a ride of 20 minutes or more.
        /// </summary>
        public double EstimatedFtp(Account rider)
        {
            lock (Gate)
                return Math.Max(rider.EstimatedFtp ?? rider.Profile.Ftp,
                    Math.Round(rider.Rides.Where(r => r.DurationSeconds >= 20 * 60).Select(r => r.AvgPowerWatts).DefaultIfEmpty(0).Max() * 0.95));
        }

        /// <summary>
        /// Puts the rider's FTP back to the estimated one.
        /// </summary>
        public void ResetFtp(Account rider)
        {
            var estimated = EstimatedFtp(rider);
            lock (Gate)
            {
                rider.Profile.Ftp = estimated;
                rider.Profile.FtpSource = FtpSource.Estimated;
            }
        }

        /// <summary>
        /// Merges the app's changes into the rider's data store (JSON merge patch: objects merge
        /// key by key, a null removes the key, anything else replaces) and gives the whole store.
        /// </summary>
        public string UpdateDataStore(Account rider, string changes)
        {
            lock (Gate)
            {
                if (JsonNode.Parse(changes) is JsonObject patch)
                    Merge(rider.DataStore, patch);
                return rider.DataStore.ToJsonString();
            }
        }

        private static void Merge(JsonObject target, JsonObject patch)
        {
            foreach (var (key, value) in patch.ToList())
            {
                if (value == null)
                    target.Remove(key);
                else if (value is JsonObject inner && target[key] is JsonObject existing)
                    Merge(existing, inner);
                else
                    target[key] = value.DeepClone();
            }
        }

        public void AddDevice(Account rider, DeviceAvailabilityRequestBody device)
        {
            lock (Gate)
            {
                rider.Devices.RemoveAll(d => d.DeviceId == device.DeviceId);
                rider.Devices.Add(device);
            }
        }

        public void SetStatus(Account rider, UserStatusChangedRequestBody status)
        {
            lock (Gate)
                rider.Status = new RiderStatus { Status = status.Status, EntityId = status.EntityId, UpdatedAt = DateTime.UtcNow };
        }

        /// <summary>
        /// The rider's totals over the last 7 and 30 days and over all rides.
        /// </summary>
        public UserStatisticsContractData Statistics(Account rider)
        {
            lock (Gate)
            {
                List<UserStatisticItemContractData> Items(IEnumerable<Ride> rides)
                {
                    var list = rides.ToList();
                    var duration = list.Sum(r => r.DurationSeconds);
                    var distance = list.Sum(r => r.DistanceMeters);
                    var energy = list.Sum(r => r.EnergyKilojoules);
                    return new List<UserStatisticItemContractData>
                    {
                        new() { Type = StatisticType.Distance, Title = "Distance", Value = (float)distance },
                        new() { Type = StatisticType.Ascent, Title = "Climb", Value = (float)list.Sum(r => r.AscendedMeters) },
                        new() { Type = StatisticType.Duration, Title = "Time", Value = (float)duration },
                        new() { Type = StatisticType.Energy, Title = "Energy", Value = (float)Math.Round(energy / KilojoulesPerKilocalorie) },
                        new() { Type = StatisticType.Power, Title = "Average power", Value = duration > 0 ? (float)(list.Sum(r => r.AvgPowerWatts * r.DurationSeconds) / duration) : 0 },
                        new() { Type = StatisticType.Speed, Title = "Average speed", Value = duration > 0 ? (float)(distance / duration) : 0 },
                        new() { Type = StatisticType.Count, Title = "Activities", Value = list.Count },
                        new() { Type = StatisticType.BurnedCalories, Title = "Calories", Value = (float)Ride.Kilocalories(energy) },
                    };
                }
                var now = DateTime.UtcNow;
                return new UserStatisticsContractData
                {
                    Last7Days = Items(rider.Rides.Where(r => r.FinishedAt > now.AddDays(-7))),
                    Last30Days = Items(rider.Rides.Where(r => r.FinishedAt > now.AddDays(-30))),
                    Lifetime = Items(rider.Rides)
                };
            }
        }

        /// <summary>
        /// The given riders' totals over a period, of indoor rides (the only kind the app uploads
        /// here) or outdoor ones (none).
        /// </summary>
        public UsersStatisticsContractData Statistics(UsersStatisticsRequestBody request)
        {
            lock (Gate)
            {
                var stats = new Dictionary<string, UserStatsBatchItemContractData>();
                foreach (var uid in request.FirebaseUIDs ?? new List<string>())
                {
                    var rider = Accounts.FirstOrDefault(a => a.Uid == uid);
                    if (rider == null)
                        continue;
                    var rides = request.ActivityType == ActivityType.Indoor
                        ? rider.Rides.Where(r => r.FinishedAt >= request.DateFrom && r.FinishedAt <= request.DateTo).ToList()
                        : new List<Ride>();
                    var duration = rides.Sum(r => r.DurationSeconds);
                    var longest = rides.OrderByDescending(r => r.DistanceMeters).FirstOrDefault();
                    stats[uid] = new UserStatsBatchItemContractData
                    {
                        ActivitiesCompleted = rides.Count,
                        AscendedMeters = rides.Sum(r => r.AscendedMeters),
                        AvgPowerWatts = duration > 0 ? rides.Sum(r => r.AvgPowerWatts * r.DurationSeconds) / duration : 0,
                        AvgSpeedMs = duration > 0 ? rides.Sum(r => r.DistanceMeters) / duration : 0,
                        CompletedUniqueRoutes = rides.Where(r => r.RouteId != null).Select(r => r.RouteId).Distinct().Count(),
                        CompletedWorkouts = rides.Count(r => r.WorkoutId != null),
                        DaysActive = rides.Select(r => r.FinishedAt.Date).Distinct().Count(),
                        DistanceMeters = rides.Sum(r => r.DistanceMeters),
                        DurationSeconds = duration,
                        EnergyKilocalories = Ride.Kilocalories(rides.Sum(r => r.EnergyKilojoules)),
                        EnergyKilojoules = rides.Sum(r => r.EnergyKilojoules),
                        LongestDistance = longest == null ? null : new LongestDistanceContractData { ActivityId = longest.Id, Meters = longest.DistanceMeters },
                        VisitedCountries = rides.Select(r => CountryOfRide(r)).Where(c => c != null).Distinct().Count(),
                        WorkoutsDurationSeconds = rides.Where(r => r.WorkoutId != null).Sum(r => r.DurationSeconds)
                    };
                }
                return new UsersStatisticsContractData { Count = stats.Count, UserStats = stats };
            }
        }

        /// <summary>
        /// The training load of the last 7 days (each ride's: hours times the square of its power
        /// as a share of the FTP, times 100) with its rating.
        /// </summary>
        public TrainingScoreContractData TrainingScore(Account rider)
        {
            lock (Gate)
            {
                var load = (int)Math.Round(rider.Rides.Where(r => r.FinishedAt > DateTime.UtcNow.AddDays(-7))
                    .Sum(r => r.DurationSeconds / 3600 * Math.Pow(r.AvgPowerWatts / rider.Profile.Ftp, 2) * 100));
                var (label, color) = load < LowTrainingLoad ? ("Low", "#3498DB") : load <= HighTrainingLoad ? ("Optimal", "#2ECC71") : ("High", "#E74C3C");
                return new TrainingScoreContractData { Value = load, Label = label, Color = color };
            }
        }

        private const int LowTrainingLoad = 150;
        private const int HighTrainingLoad = 450;

        /// <summary>
        /// The rider's progress: career, this week's goals, the training load and the days ridden
        /// in the last four weeks with the streak of weeks with a ride.
        /// </summary>
        public UserProgressContractData Progress(Account rider)
        {
            var score = TrainingScore(rider);
            lock (Gate)
            {
                var weeks = rider.Rides.Select(r => WeekStart(r.FinishedAt)).ToHashSet();
                var streak = 0;
                for (var week = WeekStart(DateTime.UtcNow); weeks.Contains(week); week = week.AddDays(-7))
                    streak++;
                return new UserProgressContractData
                {
                    Career = CareerStatus(rider),
                    WeeklyGoals = WeeklyGoals(rider),
                    Challenges = new List<ChallengeContractData>(),
                    TrainingInsights = new TrainingInsightsContractData
                    {
                        TrainingScore = score,
                        Last7DaysTrainingLoad = score.Value,
                        TrainingLoadBoundary = new TrainingLoadBoundaryContractData { Min = LowTrainingLoad, Max = HighTrainingLoad }
                    },
                    RideFrequency = new RideFrequencyContractData
                    {
                        RideDays = rider.Rides.Where(r => r.FinishedAt > DateTime.UtcNow.AddDays(-28)).Select(r => r.FinishedAt.Date).Distinct().OrderBy(d => d).ToList(),
                        WeeksStreak = streak
                    }
                };
            }
        }

        /// <summary>
        /// Monday 00:00 UTC of the week of the time.
        /// </summary>
        public static DateTime WeekStart(DateTime time) => time.Date.AddDays(-(((int)time.DayOfWeek + 6) % 7));

        /// <summary>
        /// Riders found by a part of their user name, or by their ids (a comma-separated list).
        /// </summary>
        public List<PublicUserContractData> SearchRiders(string userName, string uids, int limit, int offset)
        {
            var ids = uids?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            lock (Gate)
                return Accounts
                    .Where(a => ids != null ? ids.Contains(a.Uid) : !string.IsNullOrWhiteSpace(userName) && a.Profile.UserName.Contains(userName.Trim(), StringComparison.OrdinalIgnoreCase))
                    .Skip(offset).Take(limit).Select(PublicProfile).ToList();
        }

        /// <summary>
        /// What other riders see of a rider.
        /// </summary>
        public PublicUserContractData PublicProfile(Account rider)
        {
            lock (Gate)
            {
                var level = CareerLevel(rider);
                return new PublicUserContractData
                {
                    FirebaseUid = rider.Uid, UserName = rider.Profile.UserName, ProfileImageUrl = rider.Profile.ProfileImageUrl,
                    UserGender = rider.Profile.Gender, Age = rider.Profile.IsPrivate ? null : rider.Profile.Age,
                    CountryCode = rider.Profile.CountryCode, Club = rider.Profile.Club,
                    CareerLevel = level == null ? null : new CareerSubLevelContractData { Id = level.Id, Title = level.Title, BadgeUrl = level.Badge?.Url }
                };
            }
        }
    }

    public sealed partial class Account
    {
        /// <summary>
        /// The app's data store: its remote settings, as the app last merged them in.
        /// </summary>
        public JsonObject DataStore { get; set; } = new JsonObject();

        /// <summary>
        /// The devices the rider signed in on, the latest last.
        /// </summary>
        public List<DeviceAvailabilityRequestBody> Devices { get; set; } = new List<DeviceAvailabilityRequestBody>();

        public RiderStatus Status { get; set; }

        public List<Ride> Rides { get; set; } = new List<Ride>();

        /// <summary>
        /// The FTP last estimated for the rider, before the rides kept here.
        /// </summary>
        public double? EstimatedFtp { get; set; }

        public UserSegmentationProfileType Segmentation { get; set; }
    }

    /// <summary>
    /// What the app last reported the rider doing (RIDE, WORKOUT, ONLINE…) and on what.
    /// </summary>
    public sealed class RiderStatus
    {
        public string Status { get; set; }
        public string EntityId { get; set; }
        public DateTime UpdatedAt { get; set; }
    }

    /// <summary>
    /// A finished activity of a rider, on a route or a workout. A seeded ride gives DaysAgo in
    /// place of the time it finished.
    /// </summary>
    public sealed partial class Ride
    {
        public string Id { get; set; }
        public DateTime FinishedAt { get; set; }
        public int? DaysAgo { get; set; }
        public int? RouteId { get; set; }
        public int? WorkoutId { get; set; }
        public double DistanceMeters { get; set; }
        public double AscendedMeters { get; set; }
        public double DurationSeconds { get; set; }
        public double AvgPowerWatts { get; set; }
        public double EnergyKilojoules { get; set; }

        /// <summary>
        /// The food energy a rider burns for the work done: a body turns about a quarter of it into
        /// work, which makes a kilocalorie burnt per kilojoule of work, near enough.
        /// </summary>
        public static double Kilocalories(double kilojoules) => Math.Round(kilojoules / ServerState.KilojoulesPerKilocalorie / 0.24);
    }
}
