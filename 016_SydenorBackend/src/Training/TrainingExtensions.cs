/*
 * Extension helpers read time and a display name from any ITraining by matching its runtime type
 * in switch expressions. Event trainings report EventTime for both time helpers. Other trainings
 * use Time or TotalTime, and a null training gives 0.
 */
using System.Collections.Concurrent;
using MPCommon.Messages;
using PeldaRia.Logging;
using UnityEngine;

namespace Sydenor.Backend.Training
{
    public static class TrainingExtensions
    {
        public static double GetTrainingTime(this ITraining training)
        {
            return training switch
            {
                EventTraining et => et.EventTime,
                _ => training?.Time ?? 0
            };
        }

        public static double GetTrainingElapsedTime(this ITraining training)
        {
            return training switch
            {
                EventTraining et => et.EventTime,
                _ => training?.TotalTime ?? 0
            };
        }

        /// <summary>
        /// Any training type not listed, and null, yields an empty string.
        /// </summary>
        public static string TrainingDisplayName(this ITraining training)
        {
            return training switch
            {
                RaceTraining race => race.OnlineRace.Title,
                GroupRideTraining eventTraining => eventTraining.GroupRide.Title,
                WorkoutTraining workout => workout.Workout.Name,
                RouteTraining route => route.RouteData.RouteOverview.Name,
                _ => string.Empty
            };
        }
    }
}
