/*
 * Builds the stats shown while a training is paused. A career snapshot holds the current and next
 * level and overall experience. The abstract base holds moving time, earned experience, title and
 * position, and the workout subclass adds workout details, calories, FTP, weight and average
 * power, passing its base only the workout-count weekly goals. CreateAchievables combines weekly
 * goals not yet reached with in-progress career achievements, topping the list up to two entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeldaRia.Utils.Units;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.WeeklyGoal;
using Sydenor.Backend.WeeklyGoal.Model;
using Sydenor.Backend.Workout.Model;
using SoldeTia.Bff.Model.Response;
using CareerLevelViewModel = Sydenor.Backend.Career.Model.CareerLevelViewModel;

namespace Sydenor.Backend.Training.Menu.Model
{
    /// <summary>
    /// Reads the career state once, when constructed.
    /// </summary>
    public class TrainingPausedStatsCareerViewModel
    {
        public CareerLevelViewModel CurrentLevel { get; }
        public CareerLevelViewModel NextLevel { get; }
        public int ExperienceOverall { get; }
        public bool IsInLastLevel { get; }
        public bool Invalid { get; }
        
        public TrainingPausedStatsCareerViewModel(CareerManager careerManager)
        {
            var careerInfo = careerManager.GetCareerInfo();
            
            CurrentLevel = careerManager.GetCurrentLevelViewModel();
            NextLevel = careerManager.GetNextLevelViewModel();
            ExperienceOverall = careerInfo.ExperienceOverall;
            
            // No next level means the last level; returning here leaves Invalid false even if
            // CurrentLevel is also null.
            if (NextLevel == null)
            {
                IsInLastLevel = true;
                return;
            }

            // Invalid is set only when a next level exists but the current level is missing.
            if (CurrentLevel == null)
            {
                Invalid = true;
            }
        }
    }

    public abstract class TrainingPausedStatsViewModel
    {
        /// <summary>
        /// Target count of achievable entries; weekly goals fill it first, achievements the rest.
        /// </summary>
        private const int NumberOfAchievables = 2;
        
        public string TrainingTitle { get; protected set; }
        /// <summary>
        /// Set by subclasses; the workout subclass uses the workout time, not the training time
        /// stored as moving time.
        /// </summary>
        public double RiderCurrentPosition { get; protected set; }
        public double MovingTimeInSeconds { get; }

        public int EarnedExperience { get; }
        public List<TrainingPausedStatsAchievableViewModel> Achievables { get; }
        public TrainingPausedStatsCareerViewModel CareerSnapshot { get; }


        protected TrainingPausedStatsViewModel(
            IRider rider,
            CareerTrainingSession currentSession,
            CareerManager careerManager,
            IEnumerable<WeeklyGoalData> weeklyGoals,
            UnitSystem unitSystem)
        {
            // Taken from the rider's training time when constructed; earned experience is rounded
            // by CareerHelper.
            MovingTimeInSeconds = rider.TrainingTime;
            EarnedExperience = CareerHelper.RoundExperience(currentSession.Experience);
            CareerSnapshot = new TrainingPausedStatsCareerViewModel(careerManager);
        }

        private static List<TrainingPausedStatsAchievableViewModel> CreateAchievables(
            IRider rider,
            CareerManager careerManager,
            IEnumerable<WeeklyGoalData> weeklyGoals,
            UnitSystem unitSystem)
        {
            var result = new List<TrainingPausedStatsAchievableViewModel>();
            // A CompletedAt still at DateTime.MinValue marks a goal as not completed.
            var incompleteWeeklyGoals = weeklyGoals
                .Where(wg => wg.CompletedAt == DateTime.MinValue)
                .ToList();

            foreach (var weeklyGoal in incompleteWeeklyGoals)
            {
                var currentValue = GetCurrentWeeklyGoalValue(weeklyGoal, rider);
                // Goals that stored progress plus this ride already reaches are dropped.
                if (currentValue >= weeklyGoal.TargetValue)
                {
                    continue;
                }

                result.Add(new TrainingPausedStatsAchievableViewModel(weeklyGoal, currentValue, unitSystem));
            }

            // Tops up with achievements: one open goal adds one achievement. With three or more
            // goals the count is zero or negative, Take yields nothing, and the list keeps every
            // goal.
            if (result.Count != NumberOfAchievables)
            {
                result.AddRange(
                    GetAchievementsAsAchievables(NumberOfAchievables - result.Count, careerManager, unitSystem));
            }
            
            return result;
        }

        private static IEnumerable<TrainingPausedStatsAchievableViewModel> GetAchievementsAsAchievables(
            int count,
            CareerManager careerManager,
            UnitSystem unitSystem)
        {
            // Only achievements with exactly one goal definition that are in progress qualify,
            // highest progress first.
            return careerManager.GetCareerAchievements((a)
                    => a.GoalsDefinitions.Count == 1 && a.IsInProgress())
                .OrderByDescending(a => a.GetProgress()).ToList().Take(count)
                .Select(a => new TrainingPausedStatsAchievableViewModel(a, unitSystem));
        }
        
        /// <summary>
        /// For distance and climb goals, a route rider's ride totals are added to the stored
        /// progress. A workout count returns the stored progress unchanged. A distance or climb goal with
        /// a non-route rider throws.
        /// </summary>
        private static double GetCurrentWeeklyGoalValue(WeeklyGoalData weeklyGoal, IRider rider)
        {
            switch (weeklyGoal.GoalType)
            {
                case GoalType.Distance when rider is RouteRider routeRiderDist:
                    return weeklyGoal.ValueProgress + routeRiderDist.Distance;

                case GoalType.Elevation when rider is RouteRider routeRiderClimb:
                    return weeklyGoal.ValueProgress + routeRiderClimb.Climb;

                case GoalType.WorkoutCount:
                    return weeklyGoal.ValueProgress;

                default:
                    throw new ArgumentOutOfRangeException(nameof(weeklyGoal.GoalType), "Unsupported goal type.");
            }
        }
    }

    public class WorkoutTrainingPausedStatsViewModel : TrainingPausedStatsViewModel
    {
        public WorkoutDetail Workout { get; }

        public double RiderBurnedKCal { get; }
        public double RiderAvgPower { get; }
        public float RiderFtp { get; }
        public float RiderWeight { get; }

        public WorkoutTrainingPausedStatsViewModel(
            WorkoutTraining training,
            CareerManager careerManager,
            WeeklyGoalManager weeklyGoalsManager,
            UnitSystem unitSystem)
            : base(training.MainRider, training.MainRider.CareerSession, careerManager, GetWorkoutWeeklyGoals(weeklyGoalsManager), unitSystem)
        {
            Workout = training.Workout;
            // Position in the workout timeline rather than the training time the base keeps as
            // moving time.
            RiderCurrentPosition = training.MainRider.WorkoutTime;
            RiderBurnedKCal = training.MainRider.BurnedKCal;
            RiderFtp = (float)training.MainRider.Ftp;
            RiderWeight = (float)training.MainRider.Weight;
            // Average read from the rider's power buffer at the moment the view model is built.
            RiderAvgPower = training.MainRider.PowerBuffer.Average;
            TrainingTitle = training.Workout.Name;
        }
        
        /// <summary>
        /// Workouts count only workout-count goals. A null manager or a null goal list gives null.
        /// </summary>
        private static IEnumerable<WeeklyGoalData> GetWorkoutWeeklyGoals(WeeklyGoalManager manager)
        {
            var weeklyGoals = manager?.GetWeeklyGoals();
            if (weeklyGoals == null)
            {
                return null;
            }
            
            // Keeps workout-count goals only; ToList materializes them so later enumeration sees a
            // fixed set.
            var results = weeklyGoals
                .Where(wg => wg.GoalType == GoalType.WorkoutCount)
                .ToList();

            return results;
        }
    }
}
