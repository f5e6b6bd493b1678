// Stand-in for the app's servers: the career and the achievements. The career levels are the CDN's
// career/career.json (the file the app reads too): main levels of sub-levels, each reached at an
// experience. A rider's experience is kept with the account, with the time each level was first
// seen reached. The achievements (achievements.json) are goals on the rider's totals (distance,
// climb, time, calories, countries, workouts, rides, days), unlocked by the ride that reached them;
// the achievements page shows them with the rider's points.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Achievement;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        private List<CareerLevel> careerLevels;
        private List<AchievementContractData> achievements;

        private void SeedCareer()
        {
            careerLevels = Seed<List<CareerLevel>>(Path.Combine("Cdn", "career", "career.json"));
            achievements = Seed<List<AchievementContractData>>("achievements.json");
        }

        /// <summary>
        /// The highest sub-level the rider's experience reaches; null below the first.
        /// </summary>
        public CareerLevel CareerLevel(Account rider)
        {
            lock (Gate)
                return careerLevels.SelectMany(l => l.Sublevels).Where(l => l.Experience <= rider.Experience).LastOrDefault();
        }

        /// <summary>
        /// The rider's experience and FTP with the times the levels reached so far were reached (a
        /// level reached since the last look is dated now).
        /// </summary>
        public CareerStatusContractData CareerStatus(Account rider)
        {
            lock (Gate)
            {
                foreach (var level in careerLevels.SelectMany(l => l.Sublevels).Where(l => l.Experience <= rider.Experience))
                    rider.CareerHistory.TryAdd(level.Id, DateTime.UtcNow);
                return new CareerStatusContractData
                {
                    Experience = rider.Experience,
                    Ftp = (int)Math.Round(rider.Profile.Ftp),
                    ExperienceCoef = 1,
                    History = rider.CareerHistory.ToDictionary(h => h.Key, h => h.Value.ToString("yyyy-MM-ddTHH:mm:ssZ"))
                };
            }
        }

        /// <summary>
        /// Where riders stand: the share of riders at each main level, and the experience at each
        /// percentile from the top (99th) down (0th).
        /// </summary>
        public CareerOverviewContractData CareerOverview()
        {
            lock (Gate)
            {
                var experiences = Accounts.Select(a => a.Experience).OrderBy(e => e).ToList();
                int MainLevel(int experience) => careerLevels.FindLastIndex(l => l.Sublevels.FirstOrDefault()?.Experience <= experience);
                return new CareerOverviewContractData
                {
                    Levels = careerLevels.Select((_, index) => (double)experiences.Count(e => MainLevel(e) == index) / experiences.Count).ToList(),
                    Percentile = Enumerable.Range(0, 100).Select(k => (double)experiences[(int)Math.Round((99 - k) / 99.0 * (experiences.Count - 1))]).ToList()
                };
            }
        }

        /// <summary>
        /// The achievements with the rider's progress on each goal; an achievement is unlocked at
        /// the ride that made its last goal, and started when the one before it was unlocked.
        /// </summary>
        public AchievementContractData[] Achievements(Account rider)
        {
            lock (Gate)
            {
                var rides = rider.Rides.OrderBy(r => r.FinishedAt).ToList();
                var unlocked = new Dictionary<string, DateTime?>();
                var result = new List<AchievementContractData>();
                foreach (var definition in achievements)
                {
                    var achievement = JsonSerializer.Deserialize<AchievementContractData>(JsonSerializer.Serialize(definition, Replies.Json), Replies.Json);
                    DateTime? UnlockedBy(int count) => achievement.GoalsDefinitions.All(g => AchievementTotal(achievement.Type, rides.Take(count)) >= (g.Value ?? 0))
                        ? rides[count - 1].FinishedAt : null;
                    achievement.GoalsProgress = achievement.GoalsDefinitions
                        .Select(g => new CareerAchievementGoalProgressContractData { Id = g.Id, Value = AchievementTotal(achievement.Type, rides) }).ToArray();
                    achievement.UnlockedAt = Enumerable.Range(1, rides.Count).Select(UnlockedBy).FirstOrDefault(t => t != null);
                    achievement.StartedAt = achievement.PreviousAchievementId == null
                        ? rides.FirstOrDefault()?.FinishedAt
                        : unlocked.GetValueOrDefault(achievement.PreviousAchievementId);
                    unlocked[achievement.Id] = achievement.UnlockedAt;
                    result.Add(achievement);
                }
                return result.ToArray();
            }
        }

        private double AchievementTotal(AchievementType type, IEnumerable<Ride> rides)
        {
            var list = rides.ToList();
            return type switch
            {
                AchievementType.Distance => list.Sum(r => r.DistanceMeters),
                AchievementType.Elevation => list.Sum(r => r.AscendedMeters),
                AchievementType.Duration => list.Sum(r => r.DurationSeconds),
                AchievementType.Calories => Ride.Kilocalories(list.Sum(r => r.EnergyKilojoules)),
                AchievementType.CountriesVisited => list.Select(CountryOfRide).Where(c => c != null).Distinct().Count(),
                AchievementType.WorkoutsCompleted => list.Count(r => r.WorkoutId != null),
                AchievementType.Sessions => list.Count,
                AchievementType.DeviceDays => list.Select(r => r.FinishedAt.Date).Distinct().Count(),
                _ => 0
            };
        }

        /// <summary>
        /// The countries of the seeded routes, each done when the rider rode a route there.
        /// </summary>
        public AchievementCountryProgressContractData CountryProgress(Account rider)
        {
            lock (Gate)
            {
                var ridden = rider.Rides.Select(CountryOfRide).ToHashSet();
                return new AchievementCountryProgressContractData
                {
                    Items = Routes.Select(r => r.CountryCodeIso).Where(c => c != null).Distinct()
                        .Select(c => new AchievementCountryProgressItemContractData { CountryCode = c, Done = ridden.Contains(c) }).ToArray()
                };
            }
        }

        /// <summary>
        /// The achievements page (AchievementsScreen: the rider's points and counts, and a grid of
        /// the achievements' tiles) or an achievement's page (AchievementDetailScreen: its header),
        /// from the rider's achievements; null at another path or for an unknown achievement. An
        /// achievement is open once the one before it is done.
        /// </summary>
        public JsonObject AchievementsPage(string path, IReadOnlyDictionary<string, string> parameters, Account rider)
        {
            if (path != "AchievementsScreen" && path != "AchievementDetailScreen")
                return null;
            var all = Achievements(rider);
            bool Done(AchievementContractData a) => a.UnlockedAt != null;
            bool Open(AchievementContractData a) => Done(a) || all.FirstOrDefault(p => p.Id == a.PreviousAchievementId) is not { } previous || Done(previous);
            double Sum(IEnumerable<CareerAchievementGoalContractData> goals) => goals.Sum(g => g.Value ?? 0);
            double Progress(AchievementContractData a) => a.GoalsProgress.Sum(g => g.Value ?? 0);
            if (path == "AchievementDetailScreen")
                return all.FirstOrDefault(a => a.Id == parameters.GetValueOrDefault("achievement-id")) is { } one
                    ? DetailPage(path, "achievement-id", one.Id, ContentEntityType.Achievement, (ContentDataContainerType.Header, new AchievementHeaderViewModelContractData
                    {
                        Title = one.Title, Description = one.Description, Type = one.Type, CoinsForCompletion = one.CoinsReward,
                        AchievementPointsForCompletion = one.AchievementPoints, CurrentGoalsValuesSum = Progress(one), TotalGoalsValuesSum = Sum(one.GoalsDefinitions),
                        BadgeUrl = one.Badge?.Url, IsUnlocked = Open(one), IsCompleted = Done(one), IsOutdoor = one.IsOutdoor
                    }))
                    : null;
            var header = new AchievementsScreenHeaderViewModelContractData
            {
                Title = "Achievements", AchievementsPointsTotal = all.Sum(a => a.AchievementPoints), AchievementsPointsEarned = all.Where(Done).Sum(a => a.AchievementPoints),
                OutdoorAchievementsCountTotal = all.Count(a => a.IsOutdoor), OutdoorAchievementsCountCompleted = all.Count(a => a.IsOutdoor && Done(a)),
                IndoorAchievementsCountTotal = all.Count(a => !a.IsOutdoor), IndoorAchievementsCountCompleted = all.Count(a => !a.IsOutdoor && Done(a)),
                CompletedChallengesCount = Challenges.Challenges.Count(c => Challenge(c, rider).UserStatus == ChallengeContractUserStatus.Unlocked)
            };
            var address = new ContentAddress { Path = path, Parameters = new Dictionary<string, string>() };
            return DetailPage(address, header.Title, DetailContainer(address, ContentEntityType.Achievements, ContentDataContainerType.Header, header),
                new JsonObject
                {
                    ["Address"] = Node(new ContentAddress { Path = path + "/Achievements" }),
                    ["CompositeContainerType"] = (int)ContentCompositeContainerType.Grid,
                    ["MetaData"] = Node(new CompositeContainerMetaData { Title = "Achievements", PresentationStyle = PresentationStyle.Large }),
                    ["Preload"] = true,
                    ["CanLoadMore"] = false,
                    ["Containers"] = new JsonArray(all.Select(a => DataContainer("AchievementDetailScreen", "achievement-id", a.Id, ContentEntityType.Achievement,
                        new AchievementTileViewModelContractData
                        {
                            Id = a.Id, Type = a.Type, Title = a.Title, CoinsForCompletion = a.CoinsReward, AchievementPointsForCompletion = a.AchievementPoints,
                            CurrentGoalsValuesSum = Progress(a), TotalGoalsValuesSum = Sum(a.GoalsDefinitions), BadgeUrl = a.Badge?.Url,
                            IsUnlocked = Open(a), IsCompleted = Done(a), IsOutdoor = a.IsOutdoor
                        })).ToArray())
                });
        }
    }

    public sealed partial class Account
    {
        public int Experience { get; set; }

        /// <summary>
        /// When the rider reached each career level, by the level's id.
        /// </summary>
        public Dictionary<string, DateTime> CareerHistory { get; set; } = new Dictionary<string, DateTime>();
    }

    /// <summary>
    /// A career level of career.json: a main level holds sub-levels, a sub-level is reached at an
    /// experience.
    /// </summary>
    public sealed class CareerLevel
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public CareerBadgeContractData Badge { get; set; }
        public string Color { get; set; }
        public int Experience { get; set; }
        public List<CareerLevel> Sublevels { get; set; } = new List<CareerLevel>();
    }
}
