/*
 * Drives a looping workout training through the Prepared, Training, TrainingFinished and Finished
 * states. Starting and resuming wait for a 3-second countdown whose action runs from
 * OrchestratedUpdate after each Training.Update, while pausing passes straight through. Crossing
 * the finish line sends the rider back to the start, so the workout continues until it is finished
 * explicitly. Dispose removes both subscriptions and clears every event.
 */
using System;
using NLog;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Checkers;
using PeldaRia.Logging;
using PeldaRia.Utils;
using UnityEngine;
using CrashReportHandler = UnityEngine.CrashReportHandler.CrashReportHandler;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public abstract class WorkoutTrainingOrchestratedControllerBase : IOrchestratedController, IOrchestratedUpdatable,
        IOrchestratedTrainingController, IOrchestratedCountdownUpdater, IDisposable
    {
        /// <summary>
        /// The crash report metadata key, set to YES while training runs and to NO once it
        /// finishes.
        /// </summary>
        public const string CrashReportWorkoutTrainingKey = "workout_training";

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public IOrchestratedTraining Training { get; }
        private readonly BaseRouteRider mainRider;

        public event Action<ITraining> TrainingStateChanged;
        public event Action<OrchestratedTrainingState> StateChanged;
        private const float InitialCountdownSeconds = 3;
        private float countDownSeconds = InitialCountdownSeconds;
        public event Action<float> CountdownUpdated;
        public event Action CountdownStarted;
        /// <summary>
        /// The action to run when the countdown reaches zero. A non-null value means a countdown is
        /// running, which blocks another start or resume.
        /// </summary>
        private Action countDownAction;

        public OrchestratedTrainingState State { get; private set; } = OrchestratedTrainingState.Prepared;

        public WorkoutTrainingOrchestratedControllerBase(IOrchestratedTraining training)
        {
            // The finish-line subscription needs a BaseRouteRider, so any other rider type throws
            // ArgumentException naming the actual type.
            var baseRouteRider = training.MainRider as BaseRouteRider;
            if (baseRouteRider == null)
                throw new ArgumentException("The main rider of the provided training is not of the expected type " +
                                            $"[Expected Type: {typeof(BaseRouteRider)}, Actual Type: {training.MainRider.GetType()}]",
                    nameof(training));

            Training = training;
            Training.StateChanged += OnTrainingStateChanged;

            mainRider = baseRouteRider;
            mainRider.FinishLineCrossed += OnFinishLineCrossed;
        }

        private void OnTrainingStateChanged(ITraining training)
        {
            TrainingStateChanged.SafeInvoke(handler => handler(training));
        }

        private void OnFinishLineCrossed(IRouteRider rider)
        {
            rider.BackToStart();
        }

        public void OrchestratedUpdate()
        {
            Training.Update();
            TryCountDownAction();
        }

        /// <summary>
        /// Subtracts the frame time on each update. At zero or below, it runs the action once and
        /// clears it, then still reports that final value, which may be zero or negative, to
        /// CountdownUpdated in the same frame.
        /// </summary>
        private void TryCountDownAction()
        {
            if (countDownAction == null)
                return;

            countDownSeconds -= Time.deltaTime;
            if (countDownSeconds <= 0)
            {
                countDownAction();
                countDownAction = null;
            }

            CountdownUpdated.SafeInvoke(handler => handler(countDownSeconds));
        }

        /// <summary>
        /// Returns true when the countdown has been scheduled, not when training has started;
        /// Training.Start and the state change follow about 3 seconds later.
        /// </summary>
        public bool TryStartTraining()
        {
            if (State != OrchestratedTrainingState.Prepared)
                return false;

            // Can not start training when a count down action is running
            if (countDownAction != null)
                return false;

            StartCountDown(() =>
            {
                Training.Start();
                ChangeState(OrchestratedTrainingState.Training);
                CrashReportHandler.SetUserMetadata(CrashReportWorkoutTrainingKey, "YES");
            });
            return true;
        }

        public bool TryPauseTraining()
        {
            return Training.Pause();
        }

        /// <summary>
        /// Allowed only while paused and with no countdown pending; the resume itself happens when
        /// the countdown expires.
        /// </summary>
        public bool TryResumeTraining()
        {
            if (!Training.IsPaused)
                return false;

            // Can not resume training when a count down action is running
            if (countDownAction != null)
                return false;

            StartCountDown(() => { Training.Resume(); });
            return true;
        }

        /// <summary>
        /// An active training is finished first, so StateChanged fires for TrainingFinished and
        /// then again for Finished.
        /// </summary>
        public void FinishTrainingSession()
        {
            if (State == OrchestratedTrainingState.Training)
                TryFinishTraining();

            ChangeState(OrchestratedTrainingState.Finished);
        }

        /// <summary>
        /// Valid only in the Training state. Calls Training.Finish(true), moves to TrainingFinished
        /// and sets the crash report flag to NO.
        /// </summary>
        protected bool TryFinishTraining()
        {
            if (State != OrchestratedTrainingState.Training)
                return false;

            Training.Finish(true);
            ChangeState(OrchestratedTrainingState.TrainingFinished);
            CrashReportHandler.SetUserMetadata(CrashReportWorkoutTrainingKey, "NO");
            return true;
        }

        private void StartCountDown(Action action)
        {
            countDownAction = action;
            countDownSeconds = InitialCountdownSeconds;
            CountdownStarted.SafeInvoke(handler => handler());
        }

        /// <summary>
        /// Setting the current state again is ignored, so no duplicate log line or StateChanged
        /// event is produced.
        /// </summary>
        private void ChangeState(OrchestratedTrainingState newState)
        {
            if (State == newState)
                return;

            State = newState;
            Log.Info("Workout orchestrated training state changed to {NewState}", newState);
            StateChanged.SafeInvoke(handler => handler(State));
        }

        public virtual void Dispose()
        {
            Training.StateChanged -= OnTrainingStateChanged;
            mainRider.FinishLineCrossed -= OnFinishLineCrossed;

            TrainingStateChanged = null;
            StateChanged = null;
            CountdownUpdated = null;
            CountdownStarted = null;
        }
    }
}
