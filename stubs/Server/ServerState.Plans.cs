// Stand-in for the app's servers: training plans (plans.json): blocks of workouts of the catalog,
// tagged. A rider who registers for a plan starts a session, and the plan's workouts go into the
// rider's training calendar, one a day from today; a unit is finished by a ride of its workout
// after the session started, and the session completed once all are. Unregistering cancels the
// session and takes its days still to come off the calendar; the calendar's days also hold the
// events the rider registered for. A plan's detail page shows its
// header and its buttons with the next unit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Common;
using SoldeTia.Bff.Model.Content.Response.TrainingPlan;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        public PlansCatalog Plans { get; private set; }

        private void SeedPlans() => Plans = Seed<PlansCatalog>("plans.json");

        public SeededPlan PlanById(int id) => Plans.TrainingPlans.FirstOrDefault(p => p.Id == id);

        private IEnumerable<TrainingPlanUnitContractData> Units(SeededPlan plan) => plan.Blocks.OrderBy(b => b.Order).SelectMany(b => b.TrainingUnits.OrderBy(u => u.Order));

        /// <summary>
        /// The rider's latest session of the plan, with the units finished so far; null for none.
        /// </summary>
        private TrainingPlanSessionContractData Session(SeededPlan plan, Account rider)
        {
            var session = rider.PlanSessions.LastOrDefault(s => s.PlanId == plan.Id);
            if (session == null)
                return null;
            var finished = Units(plan).Select(u => rider.Rides.FirstOrDefault(r => r.WorkoutId == u.UnitId && r.FinishedAt >= session.StartTime)).Where(r => r != null).ToList();
            if (session.State == TrainingPlanSessionState.Active && finished.Count == Units(plan).Count())
                session.State = TrainingPlanSessionState.Completed;
            return new TrainingPlanSessionContractData
            {
                Id = session.Id, State = session.State, StartTime = session.StartTime, FinishedUnitsCount = finished.Count,
                ElapsedTimeSeconds = (int)finished.Sum(r => r.DurationSeconds)
            };
        }

        public TrainingPlanContractData Plan(SeededPlan plan, Account rider)
        {
            lock (Gate)
                return new TrainingPlanContractData
                {
                    Id = plan.Id, Name = plan.Name, Description = plan.Description, BackgroundImageUrl = plan.BackgroundImageUrl,
                    TotalDurationSeconds = (int)Units(plan).Sum(u => Workouts.First(w => w.Id == u.UnitId).Duration), BlocksCount = plan.Blocks.Count,
                    CoinsForCompletion = plan.CoinsForCompletion, ExpectedDurationDays = plan.ExpectedDurationDays, TrainingUnitsCount = Units(plan).Count(),
                    Tags = plan.Tags, LastUserSessionContract = Session(plan, rider)
                };
        }

        public TrainingPlanDetailContractData PlanDetail(SeededPlan plan, Account rider)
        {
            lock (Gate)
            {
                var session = rider.PlanSessions.LastOrDefault(s => s.PlanId == plan.Id);
                return new TrainingPlanDetailContractData
                {
                    TrainingPlan = Plan(plan, rider),
                    TrainingPlanBlocks = plan.Blocks.Select(b => new TrainingPlanBlockContractData
                    {
                        Id = b.Id, Name = b.Name, Order = b.Order,
                        TrainingUnits = b.TrainingUnits.Select(u => new TrainingPlanUnitContractData
                        {
                            Id = u.Id, UnitId = u.UnitId, UnitType = TrainingPlanUnitType.Workout, Order = u.Order,
                            DurationSecond = (int)Workouts.First(w => w.Id == u.UnitId).Duration,
                            Finished = session != null && rider.Rides.Any(r => r.WorkoutId == u.UnitId && r.FinishedAt >= session.StartTime)
                        }).ToArray()
                    }).ToArray()
                };
            }
        }

        /// <summary>
        /// Starts a session of the plan (its workouts in the calendar, a day each from today), or
        /// cancels the active one (its days to come taken off).
        /// </summary>
        public void RegisterForPlan(SeededPlan plan, Account rider, bool register)
        {
            lock (Gate)
            {
                var active = rider.PlanSessions.LastOrDefault(s => s.PlanId == plan.Id && s.State == TrainingPlanSessionState.Active);
                if (register && active == null)
                {
                    rider.PlanSessions.Add(new PlanSession { Id = rider.PlanSessions.Count + 1, PlanId = plan.Id, State = TrainingPlanSessionState.Active, StartTime = DateTime.UtcNow });
                    var day = DateTime.UtcNow.Date;
                    foreach (var unit in Units(plan))
                    {
                        rider.Calendar.Add(new CalendarEntry { Date = day, TrainingPlanId = plan.Id, Item = new ContentItem { Workout = unit.UnitId } });
                        day = day.AddDays(1);
                    }
                }
                else if (!register && active != null)
                {
                    active.State = TrainingPlanSessionState.Cancelled;
                    rider.Calendar.RemoveAll(e => e.TrainingPlanId == plan.Id && e.Date >= DateTime.UtcNow.Date);
                }
            }
            PushPageUpdated(rider.Uid, "TrainingPlanDetailScreen", "training-plan-id", plan.Id.ToString());
        }

        /// <summary>
        /// The days of the rider's calendar from today on (for the given number of days) that
        /// have something planned (a plan's workout, an event the rider registered for), with its tiles.
        /// </summary>
        public List<UserCalendarDayContractData> UpcomingCalendar(Account rider, int days)
        {
            lock (Gate)
                return rider.Calendar.Concat(Events.Where(e => e.Registered.Contains(rider.Uid))
                        .Select(e => new CalendarEntry { Date = e.StartDateTime, Item = new ContentItem { Event = e.Id } }))
                    .Where(e => e.Date >= DateTime.UtcNow.Date && e.Date < DateTime.UtcNow.Date.AddDays(days))
                    .GroupBy(e => e.Date.Date).OrderBy(g => g.Key)
                    .Select(g => new UserCalendarDayContractData
                    {
                        Date = g.Key,
                        PlannedEntries = g.Select(e => ContentContract(Tile(e.Item, rider))).Where(t => t != null).ToList()
                    }).ToList();
        }

        /// <summary>
        /// A training plan's detail page (TrainingPlanDetailScreen): its header and its buttons with
        /// the next unit to ride; null at another path or for an unknown plan.
        /// </summary>
        public JsonObject PlanDetailPage(string path, IReadOnlyDictionary<string, string> parameters, Account rider)
        {
            if (path != "TrainingPlanDetailScreen" || !int.TryParse(parameters.GetValueOrDefault("training-plan-id"), out var id) || PlanById(id) is not { } seed)
                return null;
            var detail = PlanDetail(seed, rider);
            var plan = detail.TrainingPlan;
            var session = plan.LastUserSessionContract;
            var state = session?.State == TrainingPlanSessionState.Active ? TrainingPlanState.InProgress
                : session?.State == TrainingPlanSessionState.Completed ? TrainingPlanState.Completed : TrainingPlanState.NotRegistered;
            return DetailPage(path, "training-plan-id", plan.Id.ToString(), ContentEntityType.TrainingPlan,
                (ContentDataContainerType.Header, new TrainingPlanHeaderViewModelContractData
                {
                    Name = plan.Name, Description = plan.Description, State = state, TrainingUnitsCount = plan.TrainingUnitsCount, Tags = plan.Tags,
                    LastUserSession = session, CoinsForCompletion = plan.CoinsForCompletion, ExpectedPlanDuration = TimeSpan.FromDays(plan.ExpectedDurationDays),
                    AverageWorkloadPerWeek = TimeSpan.FromSeconds(plan.TotalDurationSeconds * 7.0 / Math.Max(1, plan.ExpectedDurationDays))
                }),
                (ContentDataContainerType.Buttons, new TrainingPlanButtonsViewModelContractData
                {
                    Id = plan.Id, State = state,
                    NextUnit = detail.TrainingPlanBlocks.OrderBy(b => b.Order).SelectMany(b => b.TrainingUnits.OrderBy(u => u.Order)).FirstOrDefault(u => !u.Finished)
                }));
        }

        private JsonNode PlanTile(ContentItem item, Account rider)
        {
            if (item.TrainingPlan == null || PlanById(item.TrainingPlan.Value) is not { } seed)
                return null;
            var plan = Plan(seed, rider);
            var session = plan.LastUserSessionContract;
            return DataContainer("TrainingPlanDetailScreen", "training-plan-id", plan.Id.ToString(), ContentEntityType.TrainingPlan, new TrainingPlanTileViewModelContractData
            {
                Id = plan.Id, Name = plan.Name, Description = plan.Description, BackgroundImageUrl = plan.BackgroundImageUrl,
                TotalTrainingUnitsDuration = TimeSpan.FromSeconds(plan.TotalDurationSeconds), CoinsForCompletion = plan.CoinsForCompletion,
                ExpectedPlanDuration = TimeSpan.FromDays(plan.ExpectedDurationDays),
                AverageWorkloadPerWeek = TimeSpan.FromSeconds(plan.TotalDurationSeconds * 7.0 / Math.Max(1, plan.ExpectedDurationDays)),
                TrainingUnitsCount = plan.TrainingUnitsCount, Tags = plan.Tags,
                State = session?.State == TrainingPlanSessionState.Active ? TrainingPlanState.InProgress
                    : session?.State == TrainingPlanSessionState.Completed ? TrainingPlanState.Completed : TrainingPlanState.NotRegistered,
                Progress = session == null ? null : new ProgressContractData { Current = session.FinishedUnitsCount, Target = plan.TrainingUnitsCount }
            });
        }
    }

    public sealed partial class Account
    {
        /// <summary>
        /// The rider's sessions of training plans, the latest last.
        /// </summary>
        public List<PlanSession> PlanSessions { get; set; } = new List<PlanSession>();
    }

    public sealed class PlanSession
    {
        public int Id { get; set; }
        public int PlanId { get; set; }
        public TrainingPlanSessionState State { get; set; }
        public DateTime StartTime { get; set; }
    }

    /// <summary>
    /// plans.json: the training plans and the tag groups to filter them by.
    /// </summary>
    public sealed class PlansCatalog
    {
        public List<SeededPlan> TrainingPlans { get; set; }
        public List<TagsContractData> Tags { get; set; }
    }

    public sealed class SeededPlan
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string BackgroundImageUrl { get; set; }
        public int CoinsForCompletion { get; set; }
        public int ExpectedDurationDays { get; set; }
        public double HoursPerWeek { get; set; }
        public TrainingPlanTagContractData[] Tags { get; set; }
        public List<TrainingPlanBlockContractData> Blocks { get; set; }
    }
}
