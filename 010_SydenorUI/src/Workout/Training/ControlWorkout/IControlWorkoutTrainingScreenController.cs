/*
 * Contract for a control-workout ride screen: start, pause, resume and end the ride, step a value
 * down or up, and toggle playback.
 */
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Menu.Model;

namespace Sydenor.UI.Workout.Training.ControlWorkout
{
    public interface IControlWorkoutTrainingScreenController
    {
        bool IsPaused { get; }
        RideScreenVariant RideScreenVariant { get; }

        void StartTraining();
        void PauseTraining();
        void ResumeTraining();
        void EndRide(bool forceEnd);

        void ToggleResumePlay();
        void HandleDecrease();
        void HandleIncrease();

        /// <summary>
        /// Supplies the view model of statistics shown while the ride is paused.
        /// </summary>
        TrainingPausedStatsViewModel GetPausedStats();
    }
}
