/*
 * Builds a histogram of how much frame time is spent at each rounded frame rate, then turns it
 * into frame-rate band durations for training analytics. Unless paused, each Update adds
 * Time.deltaTime to the bucket for the shared counter's current reading. Create sums ranges of
 * buckets into the five bands.
 */
using System;
using Sydenor.Backend.Training.Analytics;
using PeldaRia.Maths;
using PeldaRia.Utils.Performance;
using UnityEngine;

namespace Sydenor.UI.Training
{
    public class TrainingAnalyticsFpsCounter : MonoBehaviour
    {
        public const int MaxFps = 60;

        public bool IsPaused { get; set; }

        /// <summary>
        /// Indexed by rounded fps from 0 through MaxFps inclusive, each slot holding the seconds
        /// accumulated at that rate.
        /// </summary>
        private readonly double[] times = new double[MaxFps + 1];
        private FpsCounter counter;

        private void Start()
        {
            counter = FpsCounter.SharedInstance;
        }

        public double GetTime(int from, int to)
        {
            double result = 0;
            // Caps the upper bound so open-ended ranges such as (30, int.MaxValue) stop at the
            // last bucket.
            to = Math.Min(to, MaxFps);
            for (int i = from; i <= to; ++i)
            {
                result += times[i];
            }

            return result;
        }

        private void Update()
        {
            if (IsPaused || counter == null)
            {
                return;
            }

            double fps = counter.Fps;
            if (double.IsNaN(fps) || double.IsInfinity(fps))
            {
                return;
            }

            int fpsInt = VTMath.RoundToInt(fps);
            // Readings above 60 land in the 60 bucket, so a reading of 144 counts toward the
            // 30-and-up band.
            fpsInt = VTMath.Clamp(fpsInt, 0, MaxFps);
            times[fpsInt] += Time.deltaTime;
        }

        public TrainingAnalyticsFpsData Create()
        {
            if (counter == null)
            {
                // Without a counter nothing was recorded, so an empty data object is returned.
                return new TrainingAnalyticsFpsData();
            }

            return new TrainingAnalyticsFpsData()
            {
                From0To10Duration = GetTime(0, 9),
                From10To20Duration = GetTime(10, 19),
                From20To25Duration = GetTime(20, 24),
                From25To30Duration = GetTime(25, 29),
                From30ToInfDuration = GetTime(30, int.MaxValue)
            };
        }
    }
}
