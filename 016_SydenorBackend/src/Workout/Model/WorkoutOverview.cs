/*
 * Holds the summary of a workout, built from contract data: id, name, type, coin reward, duration,
 * selected route, optional FTP override and its ordered segments (Intervals). Derived flags
 * classify the workout type. GetIntervalIndex maps a time to a segment by walking cumulative
 * segment durations. GetInterval, GetMaximumInterval and GetMinimumInterval build on that list.
 * The protected copy constructor lets WorkoutDetail reuse the same deep copy of Intervals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Common.Interfaces;
using PeldaRia.Utils;

namespace Sydenor.Backend.Workout.Model
{
    public class WorkoutOverview : IWithId
    {
        public int Id { get; }

        public string Name { get; }

        public WorkoutType WorkoutType { get; }

        public int CoinsForCompletion { get; }

        public float Duration { get; }

        public int SelectedRouteId { get; }

        /// <summary>
        /// The property is get-only, but the List itself can still be changed by anyone holding it.
        /// </summary>
        public List<WorkoutSegment> Intervals { get; }

        public int? FtpOverride { get; }

        public WorkoutOverview(WorkoutContractData container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container),
                    "WorkoutOverview cannot be created because container is null.");
            }

            Id = container.Id;
            Name = container.Name;
            WorkoutType = (WorkoutType)container.WorkoutType;
            CoinsForCompletion = container.CoinsForCompletion;
            Duration = container.Duration;
            SelectedRouteId = container.SelectedRouteId;
            // A null contract list stays null. Time lookups then throw through CheckWorkout.
            Intervals = container.Intervals?.Select(s => new WorkoutSegment(s)).ToList();
            FtpOverride = container.FtpOverride;
        }

        protected WorkoutOverview(WorkoutOverview source)
        {
            Id = source.Id;
            Name = source.Name;
            WorkoutType = source.WorkoutType;
            CoinsForCompletion = source.CoinsForCompletion;
            Duration = source.Duration;
            SelectedRouteId = source.SelectedRouteId;
            // Each segment is rebuilt with DeepCopy, and null entries stay null in the new list.
            Intervals = source.Intervals != null
                ? new List<WorkoutSegment>(source.Intervals.Select(s => s?.DeepCopy()))
                : null;
            FtpOverride = source.FtpOverride;
        }

        public WorkoutOverview DeepCopy()
        {
            return new WorkoutOverview(this);
        }

        /// <summary>
        /// Both the 20-minute test and the ramp test count as FTP tests. IsRampTest singles out the
        /// ramp test.
        /// </summary>
        public bool IsFtpTest => WorkoutType switch
        {
            WorkoutType.FtpTest20Minutes => true,
            WorkoutType.RampTest => true,
            _ => false
        };

        public bool IsRampTest => WorkoutType == WorkoutType.RampTest;

        public bool IsControlWorkout => WorkoutType switch
        {
            WorkoutType.SlopeControlWorkout => true,
            WorkoutType.PowerControlWorkout => true,
            _ => false
        };

        /// <summary>
        /// The first segment's primary type stands for the whole workout. A null or empty list
        /// gives None.
        /// </summary>
        public SegmentType WorkoutSegmentsType => Intervals.IsNullOrEmpty() ? SegmentType.None : Intervals[0].PrimaryType;

        /// <summary>
        /// Throws through CheckWorkout when there are no segments.
        /// </summary>
        public WorkoutSegment GetInterval(double time)
        {
            int index = GetIntervalIndex(time);
            return Intervals[index];
        }

        public int GetIntervalIndex(double time)
        {
            CheckWorkout();
            // Any negative time maps to the first segment. This happens only after the emptiness
            // check.
            if (time < 0)
            {
                return 0;
            }

            // Example with durations 60, 120 and 30: time 100 gives 1, and time 60 gives 0 because
            // a boundary belongs to the earlier segment.
            float total = 0f;
            for (int i = 0; i < Intervals.Count; i++)
            {
                var interval = Intervals[i];
                total += interval.Duration;
                if (total >= time)
                {
                    return i;
                }
            }

            // Times beyond the total, such as 250 in the example above, clamp to the last segment.
            return Intervals.Count - 1;
        }

        public WorkoutSegment GetMaximumInterval(Func<WorkoutSegment, float> valueFunc)
        {
            return WorkoutExtensions.GetMaximumSegment(Intervals, valueFunc);
        }

        public WorkoutSegment GetMinimumInterval(Func<WorkoutSegment, float> valueFunc)
        {
            return WorkoutExtensions.GetMinimumSegment(Intervals, valueFunc);
        }

        private void CheckWorkout()
        {
            // Every index lookup needs at least one segment. Without this check, Intervals.Count -
            // 1 would be -1.
            if (Intervals == null || Intervals.Count == 0)
            {
                throw new ArgumentException("Workout must contain at least one segment.");
            }
        }
    }
}
