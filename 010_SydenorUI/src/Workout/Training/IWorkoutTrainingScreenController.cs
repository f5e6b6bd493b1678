using Sydenor.Backend.Tutorial.Model;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Menu.Model;

namespace Sydenor.UI.Workout.Training
{
    /// <summary>
    /// Every member of IControlWorkoutTrainingScreenController appears here too, but paused stats
    /// come back as a different view model type.
    /// </summary>
    public interface IWorkoutTrainingScreenController
    {
        bool IsPaused { get; }
        RideScreenVariant RideScreenVariant { get; }
        
        bool IsFtpTest { get; }
        
        /// <summary>
        /// Gets whether this is a workout tutorial session.
        /// </summary>
        bool IsWorkoutTutorial { get; }
        
        /// <summary>
        /// Gets whether this screen controller is eligible to participate in workout tutorials.
        /// </summary>
        bool IsWorkoutTutorialEligible { get; }
        
        /// <summary>
        /// Gets the tutorial scenario being presented if this is a workout tutorial.
        /// </summary>
        RideTutorialScenario WorkoutTutorialScenario { get; }

        /// <summary>
        /// forceEnd is passed through to implementations; this interface sets no rule for it.
        /// </summary>
        void EndRide(bool forceEnd);

        WorkoutTrainingPausedStatsViewModel GetPausedStats();

        void ToggleResumePlay();
        void HandleDecrease();
        void HandleIncrease();
        
        void StartTraining();
        void PauseTraining();
        void ResumeTraining();
        void SkipInterval();
        /// <summary>
        /// SkipInterval and SwitchControlMode appear only on this interface, not on the control
        /// workout one.
        /// </summary>
        void SwitchControlMode();
    }
}
