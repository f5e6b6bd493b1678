/*
 * Moves one simulated rider along a route in fixed steps. Each step it picks a power and hands it
 * to RiderPhysics, which returns the new speed, and the distance advances from that speed. Step
 * chooses power from the first matching mode: paused, startup ramp, join matching after
 * TeleportTo, join ramp, or steady riding. In steady riding, slope and speed multipliers from
 * RiderBehavior, optional Perlin noise, a cap based on a rolling average and a per-second change
 * limit shape the target. A braking controller caps speed, and the distance is clamped to the
 * route end.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Route;
using UnityEngine;

namespace Sydenor.Backend.Training.Simulation
{
    public class RiderBehaviorSimulation
    {
        /// <summary>
        /// Length of one simulation step in seconds (200 ms).
        /// </summary>
        public const float DeltaT = 0.2f;

        readonly RiderBehavior behavior;
        readonly RiderPhysics riderPhysics;
        readonly IRouteMaxSpeed brakingController;
        /// <summary>
        /// The slope lists are read at the distance rounded to the nearest whole index and clamped
        /// to the list range. slopes feeds the physics, while slopesBehind and slopesAhead feed
        /// only the power target.
        /// </summary>
        readonly List<float> slopes;
        readonly List<float> slopesBehind;
        readonly List<float> slopesAhead;
        readonly double routeDistance;

        double basePower;
        double time;
        private double currentPower;
        bool braking;

        double rampUpProgress;
        double joinMatchRemaining;
        double joinStartPower;
        float noiseSeed;
        float noiseFrequency;
        float noiseAmplitude;

        /// <summary>
        /// A rolling window of PowerBufferDuration ratios of currentPower to basePower, one per
        /// whole second of simulated time. It starts filled with zeros, so powerBufferAvg climbs
        /// from 0 over the first full window.
        /// </summary>
        Queue<double> powerBuffer;
        double powerBufferSum;
        double powerBufferAvg;
        int lastSample;

        public double BasePower
        {
            get => basePower;
            set { basePower = Math.Max(10.0, value); }
        }

        public double JoinMatchPower { get; set; } = double.NaN;
        public bool IsJoinMatching => joinMatchRemaining > 0;
        /// <summary>
        /// Reads zero while the braking controller is capping speed, even though currentPower keeps
        /// its value.
        /// </summary>
        public double ApparentPower => braking ? 0 : currentPower;
        public double CurrentSpeed { get; private set; }
        public double CurrentDistance { get; private set; }
        public bool IsFinished { get; private set; }
        public bool Paused { get; set; }

        public RiderBehaviorSimulation(
            RiderBehavior behavior,
            double basePower,
            RiderPhysics riderPhysics,
            IRouteMaxSpeed brakingController,
            List<float> slopes,
            List<float> slopesBehind,
            List<float> slopesAhead,
            double routeDistance)
        {
            this.behavior = behavior;
            this.basePower = basePower;
            this.riderPhysics = riderPhysics;
            this.brakingController = brakingController;
            this.slopes = slopes;
            this.slopesBehind = slopesBehind;
            this.slopesAhead = slopesAhead;
            this.routeDistance = routeDistance;

            time = 0;
            
            rampUpProgress = behavior.RampUpDuration > 0 ? 0 : 1;
            currentPower = rampUpProgress == 1 ? basePower : 0;
            
            CurrentSpeed = 0;
            CurrentDistance = 0;
            IsFinished = false;
            Paused = false;

            powerBuffer = InitPowerBuffer();
            powerBufferSum = 0;
            powerBufferAvg = 0;
            lastSample = 0;
        }

        private double joinRampProgress = 1;
        /// <summary>
        /// Skips any startup ramp and starts join matching from joinPower, with NaN or negative
        /// values becoming 0.
        /// </summary>
        public void TeleportTo(double routeDistance, double mainRiderSpeed, double joinPower = 0)
        {
            CurrentDistance = routeDistance;
            CurrentSpeed = mainRiderSpeed;
            
            rampUpProgress = 1;
            
            joinStartPower = double.IsNaN(joinPower) ? 0 : Math.Max(0.0, joinPower);
            currentPower = joinStartPower;
            
            joinMatchRemaining = behavior.JoinMatchDuration;
            joinRampProgress = behavior.JoinRampDuration > 0 ? 0 : 1;
        }

        public void SetPowerNoise(float seed, float frequency, float amplitude)
        {
            noiseSeed = seed;
            noiseFrequency = frequency;
            noiseAmplitude = amplitude;
        }

        public void Step(double deltaTime, float draftingFactor = 0.0f)
        {
            if (deltaTime <= 0.0) return;

            time += deltaTime;
            var sample = (int)Math.Floor(time);

            while (sample > lastSample && behavior.PowerBufferDuration > 0)
            {
                var power = currentPower / basePower;
                // Keeps a running sum by adding the new ratio and subtracting the dropped one. The
                // PowerBufferDuration check stops the loop from dequeuing the empty queue made
                // when that duration is 0 or less.
                powerBufferSum += power - powerBuffer.Dequeue();
                powerBufferAvg = powerBufferSum / behavior.PowerBufferDuration;
                powerBuffer.Enqueue(power);
                lastSample++;
            }

            // While paused the rider coasts through the physics below with zero power. Any join
            // phase is cancelled, and the startup ramp winds back down, so after resuming power
            // ramps up again from where the ramp fell to.
            if (Paused)
            {
                if (behavior.RampUpDuration > 0)
                    rampUpProgress = Math.Max(0.0, rampUpProgress - deltaTime / behavior.RampUpDuration);

                joinMatchRemaining = 0;
                joinRampProgress = 1;
                currentPower = 0;
            }
            else if (rampUpProgress < 1.0)
            {
                // Linear ramp: with RampUpDuration 8 and a 0.2 s step, progress grows by 0.025 per
                // step and reaches full base power after 40 steps.
                rampUpProgress = Math.Min(1.0, rampUpProgress + deltaTime / behavior.RampUpDuration);
                currentPower = rampUpProgress * basePower;
            }
            else if (joinMatchRemaining > 0)
            {
                joinMatchRemaining -= deltaTime;
                // If JoinMatchPower is NaN, power stays where it is. joinStartPower follows the
                // current power so the join ramp starts from the last matched value.
                if (!double.IsNaN(JoinMatchPower)) currentPower = Math.Max(0.0, JoinMatchPower);
                joinStartPower = currentPower;
            }
            else if (joinRampProgress < 1.0)
            {
                joinRampProgress = Math.Min(1.0, joinRampProgress + deltaTime / behavior.JoinRampDuration);
                // Linear blend toward the live target. For example, start 150, target 200 and
                // progress 0.5 give 175.
                currentPower = joinStartPower + (GetSituationalTargetPower() - joinStartPower) * joinRampProgress;
            }
            else
            {
                var target = GetSituationalTargetPower();

                if (noiseAmplitude > 0.0f)
                    target *= 1.0f + (Mathf.PerlinNoise(noiseSeed, (float)time * noiseFrequency) - 0.5f) * noiseAmplitude;

                // Once the rolling average ratio rises above 1, the target is capped at basePower
                // divided by that average. For example, an average of 1.25 with base 200 caps the
                // target at 160.
                if (powerBufferAvg > 1.0)
                    target = Math.Min(target, basePower / powerBufferAvg);

                // The change limit is per second of simulated time. MaxPowerChange 10 with a 0.2 s
                // step allows a change of 2 per step.
                var maxChange = behavior.MaxPowerChange * deltaTime;
                currentPower = Math.Clamp(target, currentPower - maxChange, currentPower + maxChange);
            }

            var slope = GetExactSlope(CurrentDistance);
            var newSpeed = riderPhysics.CalculateSpeed(CurrentSpeed, currentPower, slope, draftingFactor, deltaTime);
            var brakingSpeed = brakingController?.GetMaxSpeedAtDistance(CurrentDistance) ?? 60.0;

            // If physics would exceed the cap, braking is flagged and the speed is clipped to the
            // cap.
            braking = newSpeed > brakingSpeed;
            CurrentSpeed = Math.Min(newSpeed, brakingSpeed);
            CurrentDistance += CurrentSpeed * deltaTime;

            if (CurrentDistance >= routeDistance)
            {
                CurrentDistance = routeDistance;
                IsFinished = true;
            }
        }

        /// <summary>
        /// Multiplies base power by a slope factor and a speed factor. The slope factor uses the
        /// look-ahead slope unless the slope behind is at or below
        /// SlopeThresholdToCheckDistanceAhead. For example, with the defaults, a slope behind of
        /// -0.05 at speed 18 gives 0.90 × 0.20 = 0.18 of base power.
        /// </summary>
        double GetSituationalTargetPower()
        {
            var slopeBehind = GetSlopeBehind(CurrentDistance);
            var slopeAhead = slopeBehind > behavior.SlopeThresholdToCheckDistanceAhead ? GetSlopeAhead(CurrentDistance) : slopeBehind;
            var slopeMultiplier = behavior.GetSlopeMultiplier(slopeAhead);
            
            var speedMultiplier = 1.0f;
            if (slopeBehind < behavior.SlopeThresholdToLimitSpeed)
                speedMultiplier = behavior.GetSpeedLimitationMultiplier(slopeBehind, (float)CurrentSpeed);

            return basePower * slopeMultiplier * speedMultiplier;
        }

        float GetExactSlope(double distance)
        {
            // Positions past the end of the list reuse its last sample. The two lookups below work
            // the same way.
            return slopes[Mathf.Clamp((int)Math.Round(distance), 0, slopes.Count - 1)];
        }

        float GetSlopeAhead(double distance)
        {
            return slopesAhead[Mathf.Clamp((int)Math.Round(distance), 0, slopesAhead.Count - 1)];
        }

        float GetSlopeBehind(double distance)
        {
            return slopesBehind[Mathf.Clamp((int)Math.Round(distance), 0, slopesBehind.Count - 1)];
        }

        Queue<double> InitPowerBuffer()
        {
            if (behavior.PowerBufferDuration <= 0) return new Queue<double>();

            var values = new double[behavior.PowerBufferDuration];
            Array.Fill(values, 0.0);
            return new Queue<double>(values);
        }
    }
}
