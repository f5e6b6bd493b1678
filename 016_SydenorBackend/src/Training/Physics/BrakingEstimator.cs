/*
 * Predicts, on each update from speed and distance, whether braking for an upcoming speed limit is
 * needed and how many seconds remain until braking starts or stops. It reads the per-meter limits
 * of a BrakingController and keeps a rolling average acceleration taken from non-braking updates.
 * It then walks ahead meter by meter with LookForBrakingStart and LookForBrakingEnd, which call
 * each other to ignore braking phases or gaps shorter than MinimumBrakingTime. The resulting event
 * and time pass through a BrakingEstimatorFilter, which smooths the countdown and times the
 * HasStoppedBraking hold. After ResetEstimation, the next update only seeds the previous speed and
 * distance.
 */
using System;
using PeldaRia.Maths;

namespace Sydenor.Backend.Training.Physics
{
    public class BrakingEstimator
    {
        /// <summary>
        /// In seconds. Braking phases, and gaps between them, shorter than this are filtered out.
        /// </summary>
        private const double MinimumBrakingTime = 2.5;
        /// <summary>
        /// In seconds. An upcoming start or stop further away than this is not announced.
        /// </summary>
        private const double MaximumEstimationTime = 5.4;
        
        private BrakingController brakingController;
        private bool isFirstCall;

        /// <summary>
        /// Holds the last 10 acceleration rates; estimation waits until all 10 slots are filled.
        /// </summary>
        private RollingMovingAverage averageAcceleration = new RollingMovingAverage(10);
        private double lastSpeed;

        private double lastDistance;

        private BrakingEstimatorFilter filter = new BrakingEstimatorFilter();

        public BrakingEvent CurrentEvent { get; private set; }

        public double CurrentEventTime { get; private set; }

        public float FilteredEventTime => filter.EventTime;
        
        public BrakingEstimator(BrakingController brakingController)
        {
            this.brakingController = brakingController;
        }

        public void ResetEstimation()
        {
            isFirstCall = true;
            averageAcceleration.Clear();
            ResetEvent();
        }

        public enum BrakingEvent
        {
            None = 0,
            Braking = 1,
            WillStartBraking = 2,
            WillStopBraking = 3,
            HasStoppedBraking = 4
        }
        
        public void UpdateEstimation(double speed, double distance, bool isBraking)
        {
            if (isFirstCall)
            {
                LogTesting("First call");
                isFirstCall = false;
                lastSpeed = speed;
                lastDistance = distance;
                averageAcceleration.Clear();
                ResetEvent();
                return;
            }

            double acceleration = speed-lastSpeed;
            double dr = distance-lastDistance;
            double previousSpeed = lastSpeed;
           
            lastSpeed = speed;
            lastDistance = distance;

            // A move of zero, a move backwards or a jump of more than 6 units is treated as a seek
            // and clears the history.
            if (dr <= 0 || dr > 6)
            {
                LogTesting("Reset after seek");
                averageAcceleration.Clear();
                ResetEvent();
                return;
            }
            
            if (!isBraking)
            {
                // Step time is estimated at mean speed: going from 10 to 11 over 1 gives mean
                // 10.5, time ≈ 0.095 and rate 10.5. Braking updates are skipped, so braking
                // decelerations never enter the average.
                double meanSpeed = (speed + previousSpeed)/2;
                double timeInMeter = dr / meanSpeed;

                double actualAcceleration = acceleration / timeInMeter;
                averageAcceleration.Push(actualAcceleration);
            }

            if (averageAcceleration.CurrentSize < 10)
            {
                ResetEvent();
                return;
            }
            
            var limitsPerMeter = brakingController.LimitsPerMeter;

            int arrayLength = limitsPerMeter.Length;
            
            // Limits are indexed by whole meters; at the last meter there is nothing ahead to
            // check, so the estimate resets.
            int i = (int)distance;
            if (i >= arrayLength - 1)
            {
                ResetEvent();
                return;
            }
            
            double currentSpeed = speed;
            var currentAcceleration = averageAcceleration.Value;
            double d = distance - i;

            // Extrapolates speed to the next whole meter: at 120.4 the speed is projected 0.6
            // ahead and the search starts at index 121.
            if (d > 0.0)
            {
                double targetD = 1 - d;
                currentSpeed = CalculateSpeed(currentSpeed, currentAcceleration, targetD);
                i++;
            }

            int distanceCounter;
            
            // The first stage confirms transitions against the current state. Entering Braking
            // requires the braking phase ahead either to last at least MinimumBrakingTime or to
            // have no end found within range.
            if (CurrentEvent == BrakingEvent.None || CurrentEvent == BrakingEvent.HasStoppedBraking || CurrentEvent == BrakingEvent.WillStartBraking)
            {
                if (isBraking || currentSpeed > limitsPerMeter[i])
                {
                    // check if the braking event is not too short to be filtered out
                    if (!LookForBrakingEnd(limitsPerMeter, i, currentSpeed, currentAcceleration, out distanceCounter,
                            out var timeUntilBrakingEnd, true) || timeUntilBrakingEnd >= MinimumBrakingTime)
                    {
                        SetEvent(BrakingEvent.Braking);
                    }
                }
            }
            else if (CurrentEvent == BrakingEvent.Braking || CurrentEvent == BrakingEvent.WillStopBraking)
            {
                // Leaving Braking is held back in the same way when braking would resume within
                // MinimumBrakingTime. Otherwise HasStoppedBraking starts with a 5-second hold.
                if (!isBraking || currentSpeed <= limitsPerMeter[i])
                {
                    // check if the braking stop event is not too short to be filtered out
                    if (!LookForBrakingStart(limitsPerMeter, i, currentSpeed, currentAcceleration, out distanceCounter,
                            out var timeUntilBrakingStart, false) || timeUntilBrakingStart >= MinimumBrakingTime)
                    {
                        // wait for the braking event to finish before stopping
                        SetEvent(BrakingEvent.HasStoppedBraking, 5);
                    }
                }
            }
            
            // The second stage forecasts the next transition and may override the first stage's
            // result. HasStoppedBraking is kept when nothing is predicted, so that its hold can
            // run out.
            if (CurrentEvent == BrakingEvent.None || CurrentEvent == BrakingEvent.HasStoppedBraking || CurrentEvent == BrakingEvent.WillStartBraking)
            {
                if (LookForBrakingStart(limitsPerMeter, i, currentSpeed, currentAcceleration, out distanceCounter, out var brakingBegins, true)
                    && brakingBegins <= MaximumEstimationTime)
                {
                    SetEvent(BrakingEvent.WillStartBraking, brakingBegins);
                }
                else if (CurrentEvent != BrakingEvent.HasStoppedBraking)
                {
                    SetEvent(BrakingEvent.None);
                }
            }
            else if (CurrentEvent == BrakingEvent.Braking || CurrentEvent == BrakingEvent.WillStopBraking)
            {
                // While braking, if no end is found within MaximumEstimationTime, the state stays
                // plain Braking with time 0.
                if (LookForBrakingEnd(limitsPerMeter, i, currentSpeed, currentAcceleration, out distanceCounter, out var brakingEnds, true)
                    && brakingEnds <= MaximumEstimationTime)
                {
                    SetEvent(BrakingEvent.WillStopBraking, brakingEnds);
                }
                else
                {
                    SetEvent(BrakingEvent.Braking);
                }
            }

            // The filter counts the hold down by game time; once it reaches zero, the state
            // returns to None.
            if (CurrentEvent == BrakingEvent.HasStoppedBraking)
            {
                if (filter.UpdateHasStoppedEvent())
                    SetEvent(BrakingEvent.None);
            }
        }

        private void LogTesting(string text, BrakingEvent brakingEvent = BrakingEvent.None, double eventTime = 0)
        {
        }

        private void ResetEvent()
        {
            LogTesting("ResetEvent");
            CurrentEvent = BrakingEvent.None;
            CurrentEventTime = 0;
            filter.ResetEstimation(CurrentEvent, (float) CurrentEventTime);
        }
        
        private void SetEvent(BrakingEvent brakingEvent)
        {
            LogTesting("SetEvent", brakingEvent);
            CurrentEvent = brakingEvent;
            CurrentEventTime = 0;
            filter.ResetEstimation(CurrentEvent, (float) CurrentEventTime);
        }

        /// <summary>
        /// The other setters restart the filter; this one feeds the new time into it, so a
        /// countdown for the same event is smoothed instead of jumping.
        /// </summary>
        private void SetEvent(BrakingEvent brakingEvent, double eventTime)
        {
            LogTesting("SetEvent", brakingEvent, eventTime);
            CurrentEvent = brakingEvent;
            CurrentEventTime = eventTime;
            filter.UpdateEstimation(CurrentEvent, (float) CurrentEventTime);
        }

        private double CalculateSpeed(double initialSpeed, double acceleration, double distance)
        {
            // Uses v² = v0² + 2ad; with a negative acceleration, speed falls as distance grows.
            return Math.Sqrt(initialSpeed * initialSpeed + 2 * acceleration * distance);
        }
        
        private double CalculateTime(double distance, double speed)
        {
            return distance / speed;
        }

        private double CalculateTime(double distance, double initialSpeed, double acceleration)
        {
            if (acceleration == 0)
                return CalculateTime(distance, initialSpeed);
            
            // Solves d = v0·t + a·t²/2 for t: v0 = 10, a = 1, d = 20 gives (−10 + √140) / 1 ≈ 1.83
            // s.
            return (-initialSpeed + Math.Sqrt(initialSpeed * initialSpeed + 2 * acceleration * distance)) / acceleration;
        }

        /// <summary>
        /// Walks up to 300 meters ahead from index i and raises the speed each meter by the average
        /// acceleration. It returns true at the first meter whose limit is below the projected
        /// speed, with time set to the travel time from the start. It returns false at the end of
        /// the array or after 300 meters.
        /// </summary>
        private bool LookForBrakingStart(float[] limitsPerMeter, int i, double initialSpeed, double acceleration, out int distance, out double time, bool filterOutMinimumTime)
        {
            distance = 0;
            time = 0;
            double speed = initialSpeed;
            int arrayLength = limitsPerMeter.Length;
            
            // Check for the next 300 meters. that should be plenty enough
            for (int index = 0; index < 300; index++)
            {
                if (i + index >= arrayLength)
                {
                    return false;
                }

                float newLimit = limitsPerMeter[i + index];

                // braking will start here
                if (speed > newLimit)
                {
                    // Check for minimum braking event and skip if necessary.
                    if (filterOutMinimumTime && LookForBrakingEnd(limitsPerMeter, i + index, speed, acceleration, out var d, out var timeUntilBrakingEnd, true) 
                        && timeUntilBrakingEnd < MinimumBrakingTime)
                    {
                        // A braking phase shorter than MinimumBrakingTime is stepped over: the
                        // walk jumps to its end and the speed is set to the limit where that phase
                        // began.
                        index += d;
                        distance += d;
                        speed = newLimit;
                        continue;
                    }
                    
                    // Time uses the original speed and acceleration over the whole walked
                    // distance, skipped phases included.
                    time = CalculateTime(distance, initialSpeed, acceleration);
                    
                    return true;
                }

                // we can accelerate one meter further
                speed = CalculateSpeed(speed, acceleration, 1);
                distance++;
            }

            return false;
        }
        
        /// <summary>
        /// Walks ahead from index i while speed is above the limits, holding speed at each lower
        /// limit. It returns true at the first meter where speed fits within the limit, with time
        /// computed at constant speed. With filterOutMinimumTime it calls LookForBrakingStart
        /// without filtering, so the mutual recursion stops after one level.
        /// </summary>
        private bool LookForBrakingEnd(float[] limitsPerMeter, int i, double initialSpeed, double acceleration, out int distance, out double time, bool filterOutMinimumTime)
        {
            distance = 0;
            time = 0;
            double speed = initialSpeed;
            int arrayLength = limitsPerMeter.Length;
            
            // Check for the next 300 meters. that should be plenty enough
            for (int index = 0; index < 300; index++)
            {
                if (i + index >= arrayLength)
                {
                    return false;
                }

                float newLimit = limitsPerMeter[i + index];

                // braking will end here
                if (speed <= newLimit)
                {
                    // Check for minimum braking event and skip if necessary.
                    if (filterOutMinimumTime && LookForBrakingStart(limitsPerMeter, i + index, speed, acceleration, out var d, out var timeUntilBrakingStart, false) 
                        && timeUntilBrakingStart < MinimumBrakingTime)
                    {
                        // A gap shorter than MinimumBrakingTime before braking resumes is counted
                        // as part of the same braking phase.
                        index += d;
                        distance += d;
                        speed = CalculateSpeed(speed, acceleration, d);
                        continue;
                    }
               
                    time = CalculateTime(distance, speed);

                    return true;
                }

                if (speed > newLimit)
                {
                    speed = newLimit;
                }
                distance++;
            }

            return false;
        }
    }
}
