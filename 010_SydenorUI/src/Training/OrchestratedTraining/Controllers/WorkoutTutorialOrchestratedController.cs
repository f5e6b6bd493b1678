/*
 * Shows the workout tutorial once to users whose remote settings do not yet have the
 * workout-tutorial-completed flag. The constructor decides whether to do so, once. After 60
 * seconds of training time, an update saves the flag to remote settings and then raises
 * TutorialRequested with the scenario from the tutorial manager. tutorialAlreadyRequested stops
 * later updates from repeating this.
 */
using System;
using Sydenor.Backend.Tutorial.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.WorkoutTutorial;
using PeldaRia.Utils;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class WorkoutTutorialOrchestratedController : IOrchestratedController, IOrchestratedUpdatable, IDisposable
    {
        private const int TutorialDelaySec = 60;


        public event Action<RideTutorialScenario> TutorialRequested;

        /// <summary>
        /// Fixed at construction, so it stays true for this session even after the flag is saved.
        /// </summary>
        public bool HasStartedAsWorkoutTutorial { get; }
        public RideTutorialScenario Scenario => rideWorkoutTutorialManager.GetRideTutorialScenario();


        private readonly IUserSettingsManager userSettingsManager;
        private readonly IRideWorkoutTutorialManager rideWorkoutTutorialManager;
        private readonly ITraining training;

        private bool tutorialAlreadyRequested;


        public WorkoutTutorialOrchestratedController(IUserSettingsManager userSettingsManager, IRideWorkoutTutorialManager rideWorkoutTutorialManager, ITraining training)
        {
            this.userSettingsManager = userSettingsManager;
            this.rideWorkoutTutorialManager = rideWorkoutTutorialManager;
            this.training = training;

            HasStartedAsWorkoutTutorial = !userSettingsManager.GetRemoteSettings().IsFlagTrue("workout-tutorial-completed");
        }


        public void OrchestratedUpdate()
        {
            if (!HasStartedAsWorkoutTutorial)
            {
                return;
            }

            if (tutorialAlreadyRequested)
            {
                return;
            }

            // Example: Time 59 keeps waiting and Time 60 triggers the request.
            if (training.Time < TutorialDelaySec)
            {
                return;
            }

            tutorialAlreadyRequested = true;
            // The flag is saved before the event is raised, so it is recorded even if a handler
            // fails.
            SaveTutorialAsCompleted();
            ExceptionUtils.SafeInvoke(TutorialRequested, invoker: handler =>
            {
                handler(Scenario);
            });
        }

        private void SaveTutorialAsCompleted()
        {
            userSettingsManager.SaveRemoteSettingsIf(ud =>
            {
                // Returns false when the flag is already set, meaning no change; returns true
                // after setting it.
                if (ud.IsFlagTrue("workout-tutorial-completed"))
                {
                    return false;
                }

                ud.OneTimeFlags["workout-tutorial-completed"] = true;
                return true;
            });
        }


        public void Dispose()
        {
            // Drops all subscribers so the controller no longer holds references to them after
            // disposal.
            TutorialRequested = null;
        }
    }
}
