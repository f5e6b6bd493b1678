/*
 * Tracks provisional career progress during one training activity. A session is created
 * Initialized, caches career info and levels from a status provider, and becomes Running only
 * through Start, which also loads the achievements it can update. Updates are ignored unless
 * Running, and Terminate ends the session. Power samples add pedalling experience and achievement
 * samples advance goal counters. Both paths feed a level check that compares stored overall
 * experience plus session experience with the next threshold, then raise events for level changes
 * and completed achievements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Training.Sample.Power;
using NLog;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Career.Levels;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Career.Session
{
    /// <summary>
    /// Snapshot of one experience update whose difference is fixed at construction; e.g. 10.5 to 12
    /// gives ValueDiff 1.5.
    /// </summary>
    public readonly struct ExperienceChange
    {
        public ExperienceChange(double oldValue, double newValues)
        {
            OldValue = oldValue;
            NewValue = newValues;
            ValueDiff = NewValue - OldValue;
        }

        public double OldValue { get; }

        public double NewValue { get; }

        public double ValueDiff { get; }
    }


    public class CareerTrainingSession
    {
        /// <summary>
        /// Starting estimate, and the floor for EstimatedFtp, because UpdateEstimatedFtp only ever
        /// raises it.
        /// </summary>
        public const int DefaultEstimatedFtp = 50;
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Overall experience stored before this session, added to session experience when
        /// comparing against level thresholds.
        /// </summary>
        private double experienceSeed;
        private bool applyIfc;
        private double experienceCoef;
        /// <summary>
        /// Career FTP loaded from info, raised by UpdateEstimatedFtp and passed to the experience
        /// calculation.
        /// </summary>
        private double careerFtp;
        /// <summary>
        /// Target threshold for the next level; while it is null, level checks never fire.
        /// </summary>
        private CareerLevelData? nextLevel;
        private int nextLevelIndex;

        /// <summary>
        /// Replaced wholesale by ReloadCachedAchievements, and null if the provider returns null.
        /// </summary>
        private List<CareerAchievementData> sessionAchievements;
        private readonly List<CareerAchievementData> completedAchievements;

        /// <summary>
        /// Index from each goal to the achievements that use it, rebuilt together with
        /// GoalsIncrements.
        /// </summary>
        private Dictionary<CareerInAppUpdateableAchievementsGoals, List<CareerAchievementData>>
            goalToAchievementsMapping;

        /// <summary>
        /// One running counter per goal, each starting at 0; it stays null until Start loads
        /// achievements, and until then achievement samples are skipped.
        /// </summary>
        public Dictionary<CareerInAppUpdateableAchievementsGoals, CareerAchievementGoalData> GoalsIncrements { get; private set; }

        /// <summary>
        /// Backing stores changed through += and -= in the event accessors and raised with Call
        /// only when not null.
        /// </summary>
        private WeakEvent<EventHandler<CareerAchievementData>> achievementCompleted;

        private WeakEvent<EventHandler<CareerLevelChange>> careerLevelChanged;
        public event EventHandler<CareerLevelChange> CareerLevelChanged
        {
            add => careerLevelChanged += value;
            remove => careerLevelChanged -= value;
        }

        public event EventHandler<CareerAchievementData> AchievementCompleted
        {
            add => achievementCompleted += value;
            remove => achievementCompleted -= value;
        }

        private readonly ICareerStatusProvider infoProvider;

        /// <summary>
        /// Info and levels are cached at once so CurrentLevel is readable before Start;
        /// achievements wait for Start.
        /// </summary>
        public CareerTrainingSession(ICareerStatusProvider careerInfoProvider)
        {
            infoProvider = careerInfoProvider;
            State = CareerTrainingSessionState.Initialized;
            sessionAchievements = new List<CareerAchievementData>();
            completedAchievements = new List<CareerAchievementData>();
            ReloadCachedInfo();
            Log.Info("CareerTrainingSession created, State={State}", State);
        }

        public Guid ActivityLocalId { get; private set; }

        /// <summary>
        /// Estimated FTP (from user's training activity session start time to until then, in RIDE or APP states). User's pedalling experience is proportional to this FTP.
        /// </summary>
        public double EstimatedFtp { get; private set; } = DefaultEstimatedFtp;

        /// <summary>
        /// PedallingExperience + AchievementsExperience
        /// </summary>
        public double Experience => PedallingExperience + AchievementsExperience;

        /// <summary>
        /// Provisional pedalling experience earned during training Session.
        /// </summary>
        public double PedallingExperience { get; private set; }

        /// <summary>
        /// Cyclist Achievements provisional earned experience during training Session.
        /// </summary>
        public double AchievementsExperience { get; private set; }

        /// <summary>
        /// (CareerFtp) = (current career FTP = max(old career FTP, Estimated FTP))
        /// </summary>
        public double CareerFtp => Math.Max(careerFtp, EstimatedFtp);

        /// <summary>
        /// Current Career Level.
        /// </summary>
        public CareerLevelData? CurrentLevel { get; private set; }

        /// <summary>
        /// Index the provider reports with CurrentLevel; a provider without a manager reports -1.
        /// </summary>
        public int CurrentLevelIndex { get; private set; }

        /// <summary>
        /// Active Cyclist Achievements assigned to the user in the current training session.
        /// </summary>
        public List<CareerAchievementData> SessionAchievements => sessionAchievements;

        /// <summary>
        /// Read-only view of achievements completed in this session, in completion order.
        /// </summary>
        public IReadOnlyList<CareerAchievementData> CompletedAchievements => completedAchievements;
        public CareerTrainingSessionState State { get; private set; }

        /// <summary>
        /// Time when this session was started. 
        /// </summary>
        public DateTime StartTimeUtc { get; private set; }

        public bool IsRunning => State == CareerTrainingSessionState.Running;
        public bool IsTerminated => State == CareerTrainingSessionState.Terminated;

        /// <summary>
        /// Only raises values: a lower estimate is ignored and careerFtp follows EstimatedFtp
        /// upward. With EstimatedFtp 50 and careerFtp 200, input 180 gives 180 and 200, and input
        /// 220 gives 220 and 220. Returns false and changes nothing unless Running.
        /// </summary>
        public bool UpdateEstimatedFtp(double estimatedFtp)
        {
            if (State != CareerTrainingSessionState.Running)
            {
                return false;
            }

            if (EstimatedFtp < estimatedFtp)
            {
                EstimatedFtp = estimatedFtp;
            }

            if (EstimatedFtp > careerFtp)
            {
                careerFtp = EstimatedFtp;
            }

            return true;
        }

        /// <summary>
        /// Adds experience for one sample interval from the latest power value, the 30-second
        /// moving average, careerFtp and the cached coefficient settings, and passes the intensity
        /// factor out; returns false with factor 0 unless Running.
        /// </summary>
        public bool UpdateInRideExperience(
            ActivityPowerBuffer powerBuffer,
            double deltaTime,
            out double intensityFactorOut)
        {
            if (State != CareerTrainingSessionState.Running)
            {
                Log.Info("Do NOT update PedallingExperience, State={State}", State);
                intensityFactorOut = 0;
                return false;
            }

            var movingAverage30 =
                powerBuffer.GetMovingAverage(ValuesBufferStatsTimeSpan.TimeSpan30Seconds);

            var deltaExperience = CareerHelper.CalculateExperience(powerBuffer.LastValue, movingAverage30,
                deltaTime, careerFtp, applyIfc, experienceCoef, out intensityFactorOut);

            var change = new ExperienceChange(PedallingExperience, PedallingExperience + deltaExperience);

            // Only positive gains are applied, so a zero or negative result leaves experience
            // unchanged and skips the level check.
            if (change.ValueDiff > 0)
            {
                PedallingExperience = change.NewValue;
                // Logged when the truncated experience equals 1, with Log.Once keyed on that
                // value.
                if ((int) PedallingExperience == 1)
                {
                    Log.Once((int) PedallingExperience)?.Info("UpdateInRidePoints, PedallingExperience={PedallingExperience}", (int) PedallingExperience);
                }

                CheckLevelCompletion();
            }

            return true;
        }

        private void CheckLevelCompletion()
        {
            // Combines stored and session experience; e.g. a seed of 900 plus 120 earned reaches a
            // next level at 1000.
            var shouldLevelComplete = experienceSeed + Experience;
            if (nextLevel != null && CurrentLevel != null && shouldLevelComplete >= nextLevel.Experience)
            {
                var oldLevel = CurrentLevel;
                var newLevel = nextLevel;
                var oldIdx = CurrentLevelIndex;
                var newIdx = nextLevelIndex;

                // The old and new values captured above go into the event after the provider is
                // asked for levels again; at most one change event is raised per call.
                ReloadCachedLevels();

                // The main level index is not used; only the main level itself goes into the
                // change.
                var result = infoProvider.GetCurrentMainLevel(out var currentMainLevelIdx);

                careerLevelChanged?.Call(this,
                    new CareerLevelChange(oldLevel, oldIdx, newLevel, newIdx, result));
            }
        }

        /// <summary>
        /// Returns false only when not Running, and true otherwise even if nothing was counted
        /// because no goals are loaded or the sample has no rule.
        /// </summary>
        public bool UpdateAchievements(CareerAchievementSampleAttribute sample, Dictionary<string, double> values)
        {
            if (!IsRunning)
            {
                return false;
            }

            if (GoalsIncrements == null || sessionAchievements == null)
            {
                return true;
            }

            if (!CareerHelper.AchievementsGoalsRulesMap.TryGetValue(sample, out var goals))
            {
                return true;
            }

            // Each rule mapped to this sample updates its counter in place, but only for goals
            // loaded for this session.
            foreach (var goal in goals)
            {
                if (GoalsIncrements.TryGetValue(goal.Name, out var goalsSum))
                {
                    // calls func to handle writing to the right count in right way
                    goal.CalculationFunc(goalsSum, values);
                }
            }

            CheckAchievementsCompletion();

            return true;
        }

        /// <summary>
        /// completedAchievements stops an achievement from completing twice. On completion it
        /// stamps UnlockedAt, updates goal progress from the definitions by matching id, adds its
        /// reward, and raises the event. It then rechecks levels, because a reward alone can cross
        /// a threshold.
        /// </summary>
        private void CheckAchievementsCompletion()
        {
            foreach (var achievement in sessionAchievements)
            {
                if (!completedAchievements.Contains(achievement) && achievement.IsCompleted(GoalsIncrements))
                {
                    achievement.UnlockedAt = DateTimeUtils.Now;
                    achievement.GoalsDefinitions.ForEach(gd => achievement.GoalsProgress.ReplaceWhere(gd,
                        g =>
                            g.Id.Equals(gd.Id)));

                    completedAchievements.Add(achievement);

                    AchievementsExperience += achievement.ExperienceReward;
                    achievementCompleted?.Call(this, achievement);
                    CheckLevelCompletion();
                }
            }
        }

        /// <summary>
        /// Start this session only once with this method.
        /// Careful about manual and programmatic function calls in one session.
        /// </summary>
        /// <returns>false: this method was not effective, likely because this session was already running.</returns>
        public bool Start(Guid activityLocalId)
        {
            Log.Info("Start CareerTrainingSession, State={State}", State);

            // Only a session still Initialized can start, so a second call or a call after
            // Terminate returns false.
            if (State != CareerTrainingSessionState.Initialized)
            {
                return false;
            }

            ActivityLocalId = activityLocalId;
            // Refreshes info and levels first cached at construction, so the session uses provider
            // values as of start time.
            ReloadCachedInfo();
            ReloadCachedAchievements();

            State = CareerTrainingSessionState.Running;
            StartTimeUtc = DateTimeUtils.Now;
            Log.Info("CareerTrainingSession started, State={State}", State);

            return true;
        }

        /// <summary>
        /// Sets Terminated from any state without checks, after which all updates are rejected.
        /// </summary>
        public void Terminate()
        {
            State = CareerTrainingSessionState.Terminated;
            Log.Info("CareerTrainingSession terminated, State={State}", State);
        }

        private void ReloadCachedInfo()
        {
            // With no info, every cached value and level keeps its previous contents, which are
            // defaults right after construction.
            var info = infoProvider.GetCareerInfo();

            if (info == null)
            {
                return;
            }

            experienceSeed = info.ExperienceOverall;
            careerFtp = info.CareerFtp;
            applyIfc = info.IntensityFactorComputation;
            experienceCoef = info.ExperienceCoefficient;
            ReloadCachedLevels();
        }

        /// <summary>
        /// Current and next level come from separate provider calls, each with its own index.
        /// </summary>
        private void ReloadCachedLevels()
        {
            CurrentLevel = infoProvider.GetCurrentLevel(out var currentLevelIdx);
            CurrentLevelIndex = currentLevelIdx;
            nextLevel = infoProvider.GetNextLevel(out nextLevelIndex);
        }

        private void ReloadCachedAchievements()
        {
            // Keeps achievements that are not outdoor, not already completed, and have at least
            // one goal definition whose id matches an in-app updateable goal name.
            sessionAchievements = infoProvider.GetCareerAchievements(a =>
                !a.IsOutdoor &&
                !a.IsCompleted()
                && EnumUtils<CareerInAppUpdateableAchievementsGoals>.GetValues().ToList().Any(g =>
                    a.GoalsDefinitions.Any(d => d.Id.Equals(g.ConvertToString()))));

            // A null result leaves GoalsIncrements and the goal index untouched, so they stay null
            // on a first start.
            if (sessionAchievements == null)
            {
                return;
            }

            goalToAchievementsMapping = new Dictionary<CareerInAppUpdateableAchievementsGoals, List<CareerAchievementData>>();
            this.GoalsIncrements = new Dictionary<CareerInAppUpdateableAchievementsGoals, CareerAchievementGoalData>();
            sessionAchievements.ForEach(a =>
            {
                foreach (var goal in a.GoalsDefinitions)
                {
                    // A goal shared by several achievements has one counter: each achievement is
                    // listed under it, and the entry is overwritten with a fresh zero value each
                    // time the goal appears.
                    var goalName = goal.Id.ToAchievementGoalName();
                    if (!goalToAchievementsMapping.TryGetValue(goalName, out var achievements))
                    {
                        achievements = goalToAchievementsMapping[goalName] =
                            new List<CareerAchievementData>();
                    }
                    
                    achievements.Add(a);

                    this.GoalsIncrements[goalName] = new CareerAchievementGoalData()
                    {
                        Id = goal.Id,
                        Value = 0
                    };
                }
            });
        }
    }
}
