using System;
using SoldeTia.Bff.Model.Response;
#if ENABLE_MONO
using PeldaRia.Maths;
#endif

namespace Sydenor.Backend.Workout.Model
{
    public class WorkoutSegment : IEquatable<WorkoutSegment>
    {
        public float Duration { get; set; }
        public IntervalType IntervalType { get; }
        public PhaseType PhaseType { get; }
        public SegmentType PrimaryType { get; }
        public float PrimaryValue { get; private set; }
        public float PrimaryStartValue { get; private set; }
        public float PrimaryEndValue { get; private set; }
        public SegmentType SecondaryType { get; }
        public float SecondaryMin { get; private set; }
        public float SecondaryMax { get; private set; }
        public bool IsTestSegment { get; }
        public float FreeRideSegmentSlopePercent { get; set; }

        public WorkoutSegment(SoldeTia.Bff.Model.Response.WorkoutSegment container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("WorkoutSegment cannot be created because container is null.");
            }

            Duration = container.Duration;
            IntervalType = (IntervalType)container.PrimaryIntervalType;
            PhaseType = (PhaseType)container.PrimaryPhaseType;
            PrimaryType = (SegmentType)container.PrimaryType;
            PrimaryValue = container.PrimaryValue;
            PrimaryStartValue = container.PrimaryStart;
            PrimaryEndValue = container.PrimaryEnd;
            SecondaryType = (SegmentType)container.SecondaryType;
            SecondaryMin = container.SecondaryMin;
            SecondaryMax = container.SecondaryMax;
            IsTestSegment = container.IsTestSegment;
            FreeRideSegmentSlopePercent = container.FreeRideSegmentSlopePercent;
        }

        // ReSharper disable once TooManyDependencies - it's just argument list
        public WorkoutSegment(
            float duration,
            IntervalType intervalType,
            PhaseType phaseType,
            SegmentType primaryType,
            float primaryValue,
            float primaryStartValue,
            float primaryEndValue,
            SegmentType secondaryType,
            float secondaryMin,
            float secondaryMax,
            bool isTestSegment,
            float freeRideSegmentSlopePercent)
        {
            Duration = duration;
            IntervalType = intervalType;
            PhaseType = phaseType;
            PrimaryType = primaryType;
            PrimaryValue = primaryValue;
            PrimaryStartValue = primaryStartValue;
            PrimaryEndValue = primaryEndValue;
            SecondaryType = secondaryType;
            SecondaryMin = secondaryMin;
            SecondaryMax = secondaryMax;
            IsTestSegment = isTestSegment;
            FreeRideSegmentSlopePercent = freeRideSegmentSlopePercent;
        }

        private WorkoutSegment(WorkoutSegment source)
        {
            Duration = source.Duration;
            IntervalType = source.IntervalType;
            PhaseType = source.PhaseType;
            PrimaryType = source.PrimaryType;
            PrimaryValue = source.PrimaryValue;
            PrimaryStartValue = source.PrimaryStartValue;
            PrimaryEndValue = source.PrimaryEndValue;
            SecondaryType = source.SecondaryType;
            SecondaryMin = source.SecondaryMin;
            SecondaryMax = source.SecondaryMax;
            IsTestSegment = source.IsTestSegment;
            FreeRideSegmentSlopePercent = source.FreeRideSegmentSlopePercent;
        }

        public WorkoutSegment DeepCopy()
        {
            return new WorkoutSegment(this);
        }

        // changes power value
        public void SetPrimaryValue(float value)
        {
            this.PrimaryValue = value;
        }

        // changes gear values
        public void SetSecondaryValue(float min, float max)
        {
            this.SecondaryMin = min;
            this.SecondaryMax = max;
        }

        public void SetPrimaryStartEndValue(float startValue, float endValue)
        {
            this.PrimaryStartValue = startValue;
            this.PrimaryEndValue = endValue;
        }

        public bool Equals(WorkoutSegment other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Math.Abs(Duration - other.Duration) < 0.0001f &&
                   IntervalType == other.IntervalType &&
                   PhaseType == other.PhaseType &&
                   PrimaryType == other.PrimaryType &&
                   Math.Abs(PrimaryValue - other.PrimaryValue) < 0.0001f &&
                   Math.Abs(PrimaryStartValue - other.PrimaryStartValue) < 0.0001f &&
                   Math.Abs(PrimaryEndValue - other.PrimaryEndValue) < 0.0001f &&
                   SecondaryType == other.SecondaryType &&
                   Math.Abs(SecondaryMin - other.SecondaryMin) < 0.0001f &&
                   Math.Abs(SecondaryMax - other.SecondaryMax) < 0.0001f &&
                   IsTestSegment == other.IsTestSegment &&
                   Math.Abs(FreeRideSegmentSlopePercent - other.FreeRideSegmentSlopePercent) < 0.0001f;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((WorkoutSegment)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(
                (int)IntervalType,
                (int)PhaseType,
                (int)PrimaryType,
                (int)SecondaryType,
                IsTestSegment
            );
        }

    }
}
