/*
 * Companion-app controller for workouts. It maps the app's start, pause, resume, stop and
 * skip-interval actions onto the workout training controller and the optional effort controller,
 * and leaves other actions to the base class. For the classic
 * WorkoutTrainingOrchestratedController it also forwards control-mode switches to the app state
 * provider.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class WorkoutCompAppOrchestratedController : TrainingCompAppOrchestratedControllerBase,
        IOrchestratedController, IDisposable
    {
        /// <summary>
        /// Kept here with its workout type because the base stores it only as
        /// IOrchestratedTrainingController, in a private field.
        /// </summary>
        private readonly WorkoutTrainingOrchestratedControllerBase trainingController;
        private readonly ISignalRAppStateProvider signalRAppStateProvider;
        private readonly WorkoutEffortOrchestratedController workoutEffortController;

        /// <summary>
        /// Null when the training controller is some other
        /// WorkoutTrainingOrchestratedControllerBase subtype; then no control-mode switches are
        /// forwarded.
        /// </summary>
        private readonly WorkoutTrainingOrchestratedController classicWorkoutTrainingController;


        public WorkoutCompAppOrchestratedController(WorkoutTrainingOrchestratedControllerBase trainingController,
            TrainingUpdateResolverOrchestratedController updateResolverController,
            ISignalRAppStateProvider signalRAppStateProvider, IEventAggregator messenger, SnapshotsOrchestratedController snapshotsController,
            WorkoutEffortOrchestratedController workoutEffortController = null)
            : base(messenger, trainingController, signalRAppStateProvider, updateResolverController, snapshotsController)
        {
            this.trainingController = trainingController;
            this.signalRAppStateProvider = signalRAppStateProvider;
            this.workoutEffortController = workoutEffortController;

            classicWorkoutTrainingController = trainingController as WorkoutTrainingOrchestratedController;
            if (classicWorkoutTrainingController != null)
            {
                classicWorkoutTrainingController.ControlModeSwitched += signalRAppStateProvider.SwitchWorkoutControlMode;
            }
        }


        protected override void HandleCompAppActionMessage(CompAppActionMessage message)
        {
            switch (message.Action)
            {
                case CompAppIncomingActionType.StartTraining:
                    trainingController.TryStartTraining();
                    break;
                case CompAppIncomingActionType.Pause:
                    trainingController.TryPauseTraining();
                    break;
                case CompAppIncomingActionType.Resume:
                    trainingController.TryResumeTraining();
                    break;
                case CompAppIncomingActionType.Stop:
                    // Stop ends the whole session rather than pausing it.
                    trainingController.FinishTrainingSession();
                    break;
                case CompAppIncomingActionType.SkipInterval:
                    // Does nothing when no effort controller was passed in.
                    workoutEffortController?.Controller.SkipSegment();
                    break;
                default:
                    // Falls back to the base, which handles TakeSnapshot.
                    base.HandleCompAppActionMessage(message);
                    break;
            }
        }
    }
}
