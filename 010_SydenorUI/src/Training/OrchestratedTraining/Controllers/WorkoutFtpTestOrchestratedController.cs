/*
 * Runs an FTP test during a workout, advancing on each update the test controller that
 * WorkoutFtpTestControllerFactory picks for the workout type. When the test reaches Finished,
 * training is paused. A failed result then ends the session, and a successful one raises
 * FtpTestFinished with the result. A subscriber can then call RunCooldownOnFtpTestFinish to jump
 * to the last segment and resume.
 */
using System;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Training.Workout.FtpTest;
using Sydenor.UI.Workout.Training;
using Sydenor.UI.Workout.Training.FtpTest;
using PeldaRia.Utils;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class WorkoutFtpTestOrchestratedController : IOrchestratedController, IOrchestratedUpdatable
    {
        public event Action<WorkoutFtpTestResult> FtpTestFinished;

        public IWorkoutFtpTestController Controller { get; }

        private readonly WorkoutTrainingOrchestratedController trainingController;
        private readonly WorkoutEffortController workoutEffortController;


        public WorkoutFtpTestOrchestratedController(TrainingScreenSettings settings,
            WorkoutTrainingOrchestratedController trainingController, WorkoutEffortController workoutEffortController)
        {
            this.trainingController = trainingController;
            this.workoutEffortController = workoutEffortController;

            Controller = WorkoutFtpTestControllerFactory.Create(settings.Workout.WorkoutType,
                trainingController.WorkoutTraining);
        }


        public void OrchestratedUpdate()
        {
            // Once the test is finished, updates no longer touch it, so FinishFtpTest runs only on
            // the update where the state turns Finished.
            if (Controller.CurrentState == FtpTestState.Finished)
            {
                return;
            }

            if (Controller.UpdateTest() != FtpTestState.Finished)
            {
                return;
            }

            FinishFtpTest();
        }


        private void FinishFtpTest()
        {
            Controller.TestInfoVisibilityAction?.Invoke(false);

            // Don't finish training, pause it.
            trainingController.TryPauseTraining();

            // FtpTestFinished is not raised for a failed result.
            var result = Controller.FtpResult;
            if (!result.Success)
            {
                trainingController.FinishTrainingSession();
                return;
            }

            ExceptionUtils.SafeInvoke(FtpTestFinished, invoker: handler => { handler(result); });
        }


        public void RunCooldownOnFtpTestFinish()
        {
            // Skip to last segment and start immediately.
            workoutEffortController.SkipToLastSegment();
            trainingController.ResumeTrainingImmediately();

            // Show the test info after the starting
            Controller.TestInfoVisibilityAction?.Invoke(true);
        }
    }
}
