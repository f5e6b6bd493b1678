/*
 * Maps training settings and backend loading-screen training types onto the content types that key
 * the loading screen image pools.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Utils.Training;

namespace Sydenor.Backend.LoadingScreens
{
    public static class TrainingLoadingScreenContentTypeUtils
    {
        /// <summary>
        /// Checks run in priority order and the first match wins. A watch-mode session that also
        /// has a workout id gives Spectate. Settings that match none of the four checks fall back
        /// to JustRide.
        /// </summary>
        public static TrainingLoadingScreenContentType GetContentType(TrainingPrepareSettingsData settings)
        {
            if (settings.WatchMode) return TrainingLoadingScreenContentType.Spectate;
            if (settings.Tutorial) return TrainingLoadingScreenContentType.Tutorial;
            if (settings.WorkoutId != 0) return TrainingLoadingScreenContentType.Workout;
            if (!string.IsNullOrEmpty(settings.EventSessionId)) return TrainingLoadingScreenContentType.Event;

            return TrainingLoadingScreenContentType.JustRide;
        }

        /// <summary>
        /// Keeps the input order and its duplicates, giving one result per input item.
        /// </summary>
        public static List<TrainingLoadingScreenContentType> ToContentType(this List<LoadingScreenTrainingType> trainingTypes)
        {
            return trainingTypes.Select(i => i.ToContentType()).ToList();
        }
        
        /// <summary>
        /// JustDrive and SmartRide both map to JustRide. Any other unlisted value yields Unknown,
        /// which the loading screen pools skip.
        /// </summary>
        public static TrainingLoadingScreenContentType ToContentType(this LoadingScreenTrainingType trainingType)
        {
            return trainingType switch
            {
                LoadingScreenTrainingType.Tutorial => TrainingLoadingScreenContentType.Tutorial,
                LoadingScreenTrainingType.Spectate => TrainingLoadingScreenContentType.Spectate,
                LoadingScreenTrainingType.Workout => TrainingLoadingScreenContentType.Workout,
                LoadingScreenTrainingType.JustDrive => TrainingLoadingScreenContentType.JustRide,
                LoadingScreenTrainingType.SmartRide => TrainingLoadingScreenContentType.JustRide,
                LoadingScreenTrainingType.Event => TrainingLoadingScreenContentType.Event,
                _ => TrainingLoadingScreenContentType.Unknown
            };
        }
    }
}
