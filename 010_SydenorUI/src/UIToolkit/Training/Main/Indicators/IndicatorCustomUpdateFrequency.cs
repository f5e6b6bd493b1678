/*
 * Throttles work to game-time steps: ShouldUpdate returns true and records Time.time once at least
 * UpdateFrequency has passed since its last true result, otherwise false.
 */
using System;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.Training.Main.Indicators
{
    public class IndicatorCustomUpdateFrequency
    {
        public IndicatorCustomUpdateFrequency(TimeSpan updateFrequency)
        {
            UpdateFrequency = updateFrequency;
        }

        private TimeSpan UpdateFrequency { get; }

        /// <summary>
        /// Starts at zero, so calls return false until game time first reaches UpdateFrequency.
        /// </summary>
        private double LastUpdateAt { get; set; }
        
        public bool ShouldUpdate()
        {
            var nowTime = UnityEngine.Time.time;

            if (nowTime - LastUpdateAt < UpdateFrequency.TotalSeconds)
            {
                return false;
            }

            LastUpdateAt = nowTime;
            return true;
        }
    }
}
