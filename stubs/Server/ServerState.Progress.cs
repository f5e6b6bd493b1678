// Stand-in for the app's servers: what a rider's rides add up to (progress.json): the personal
// records (the best ride by distance, climb or energy over all time or the last days) and this
// week's goals (distance, climb, workouts) with their rewards, claimed once each; and the rider's
// training calendar, of which the app asks for today's entries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        private ProgressCatalog progress;

        private void SeedProgress() => progress = Seed<ProgressCatalog>("progress.json");

        /// <summary>
        /// Each personal record with the rider's best ride for it, if one reaches its threshold.
        /// </summary>
        public List<PersonalRecordContractData> PersonalRecords(Account rider)
        {
            lock (Gate)
                return progress.PersonalRecords.Select(definition =>
                {
                    Func<Ride, double> value = definition.RootId switch
                    {
                        "longest-ride" => r => r.DistanceMeters,
                        "biggest-climb" => r => r.AscendedMeters,
                        "most-energy" => r => r.EnergyKilojoules,
                        _ => _ => 0
                    };
                    var best = rider.Rides
                        .Where(r => definition.TimeRangeDays < 0 || r.FinishedAt > DateTime.UtcNow.AddDays(-definition.TimeRangeDays))
                        .Where(r => definition.TrainingType == "all" || (definition.TrainingType == "workout") == (r.WorkoutId != null))
                        .Where(r => value(r) >= definition.MinThreshold)
                        .OrderByDescending(value).FirstOrDefault();
                    return new PersonalRecordContractData
                    {
                        Id = definition.Id, RootId = definition.RootId, RootName = definition.RootName, IconUrl = definition.IconUrl,
                        Quantity = definition.Quantity, Unit = definition.Unit, TimeRangeDays = definition.TimeRangeDays,
                        TrainingType = definition.TrainingType, MinThreshold = definition.MinThreshold, Priority = definition.Priority,
                        Record = best == null ? null : new AchievedPersonalRecordContractData { Value = value(best), DateTime = best.FinishedAt }
                    };
                }).ToList();
        }

        /// <summary>
        /// This week's goals with the rider's progress: a goal is reached by the ride that made it,
        /// and claimable until its reward is claimed; so is the reward for reaching them all. Only a
        /// claimed one carries its completion time (which the app reads as collected).
        /// </summary>
        public WeeklyGoalsContractData WeeklyGoals(Account rider)
        {
            lock (Gate)
            {
                var week = WeekStart(DateTime.UtcNow);
                var rides = rider.Rides.Where(r => r.FinishedAt >= week).OrderBy(r => r.FinishedAt).ToList();
                double Total(GoalType type, IEnumerable<Ride> list) => type switch
                {
                    GoalType.Distance => list.Sum(r => r.DistanceMeters),
                    GoalType.Elevation => list.Sum(r => r.AscendedMeters),
                    _ => list.Count(r => r.WorkoutId != null)
                };
                var claimed = rider.ClaimedWeeklyGoals.GetValueOrDefault(week) ?? new List<string>();
                var reached = progress.WeeklyGoals.ToDictionary(goal => goal.Id, goal =>
                {
                    var done = Enumerable.Range(1, rides.Count).FirstOrDefault(n => Total(goal.GoalType, rides.Take(n)) >= goal.TargetValue);
                    return done > 0 ? rides[done - 1].FinishedAt : (DateTime?)null;
                });
                var goals = progress.WeeklyGoals.Select(goal => new WeeklyGoalContractData
                {
                    Id = goal.Id, Title = goal.Title, Description = goal.Description, GoalType = goal.GoalType, ProgressType = goal.ProgressType,
                    TargetValue = goal.TargetValue, ExperienceForCompletion = goal.ExperienceForCompletion, CoinsForCompletion = goal.CoinsForCompletion,
                    DeepLinkUrl = goal.DeepLinkUrl, ValueProgress = (float)Math.Min(goal.TargetValue, Total(goal.GoalType, rides)),
                    AvailableTo = week.AddDays(7), CompletedAt = claimed.Contains(goal.Id) ? reached[goal.Id] ?? default : default,
                    IsClaimable = reached[goal.Id] != null && !claimed.Contains(goal.Id)
                }).ToList();
                var reward = progress.WeeklyGoalsFullCompletionReward;
                var allDone = reached.Values.All(t => t != null);
                return new WeeklyGoalsContractData
                {
                    WeeklyGoals = goals,
                    FullCompletionReward = new WeeklyGoalsFullCompletionRewardContractData
                    {
                        ExperienceForCompletion = reward.ExperienceForCompletion, CoinsForCompletion = reward.CoinsForCompletion,
                        CompletedAt = allDone && claimed.Contains(FullCompletionRewardId) ? reached.Values.Max().Value : default,
                        IsClaimable = allDone && !claimed.Contains(FullCompletionRewardId)
                    }
                };
            }
        }

        /// <summary>
        /// The id under which the reward for completing all of a week's goals is claimed.
        /// </summary>
        public const string FullCompletionRewardId = "all-weekly-goals";

        /// <summary>
        /// Gives the rider a claimable goal's experience and coins; false when it is not claimable.
        /// </summary>
        public bool ClaimWeeklyGoal(Account rider, string id)
        {
            var goals = WeeklyGoals(rider);
            lock (Gate)
            {
                var goal = goals.WeeklyGoals.FirstOrDefault(g => g.Id == id);
                var (claimable, experience, coins) = id == FullCompletionRewardId
                    ? (goals.FullCompletionReward.IsClaimable, goals.FullCompletionReward.ExperienceForCompletion, goals.FullCompletionReward.CoinsForCompletion)
                    : (goal?.IsClaimable == true, goal?.ExperienceForCompletion ?? 0, goal?.CoinsForCompletion ?? 0);
                if (!claimable)
                    return false;
                var week = WeekStart(DateTime.UtcNow);
                if (!rider.ClaimedWeeklyGoals.ContainsKey(week))
                    rider.ClaimedWeeklyGoals[week] = new List<string>();
                rider.ClaimedWeeklyGoals[week].Add(id);
                rider.Experience += experience;
                rider.Coins += coins;
                return true;
            }
        }

        /// <summary>
        /// The entries of the rider's training calendar planned for today, as tiles (the
        /// UserCalendarPlannedEntriesContractData the app reads).
        /// </summary>
        public JsonObject PlannedEntries(Account rider)
        {
            lock (Gate)
                return new JsonObject
                {
                    ["PlannedEntries"] = new JsonArray(rider.Calendar.Where(e => e.Date.Date == DateTime.UtcNow.Date)
                        .Select(e => Tile(e.Item, rider)).Where(t => t != null).ToArray())
                };
        }
    }

    public sealed partial class Account
    {
        /// <summary>
        /// The weekly goals whose rewards the rider claimed, by the week's start.
        /// </summary>
        public Dictionary<DateTime, List<string>> ClaimedWeeklyGoals { get; set; } = new Dictionary<DateTime, List<string>>();

        /// <summary>
        /// The rider's training calendar: what is planned for which day.
        /// </summary>
        public List<CalendarEntry> Calendar { get; set; } = new List<CalendarEntry>();
    }

    public sealed class CalendarEntry
    {
        public DateTime Date { get; set; }
        public ContentItem Item { get; set; }

        /// <summary>
        /// The training plan the entry belongs to, if any.
        /// </summary>
        public int? TrainingPlanId { get; set; }
    }

    /// <summary>
    /// progress.json: the personal records kept, and the weekly goals with the reward for all.
    /// </summary>
    public sealed class ProgressCatalog
    {
        public List<PersonalRecordContractData> PersonalRecords { get; set; }
        public List<WeeklyGoalContractData> WeeklyGoals { get; set; }
        public WeeklyGoalsFullCompletionRewardContractData WeeklyGoalsFullCompletionReward { get; set; }
    }
}
