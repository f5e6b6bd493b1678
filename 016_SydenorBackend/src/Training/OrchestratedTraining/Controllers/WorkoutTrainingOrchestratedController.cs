/*
 * Wraps a WorkoutTraining. It finishes the orchestrated training when the workout reports
 * completion, toggles the classic control mode between ERG and sim, and reports whether sim
 * control currently applies.
 */
using System;
using NLog;
using Sydenor.Backend.Workout.Model;
using PeldaRia.Logging;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public class WorkoutTrainingOrchestratedController : WorkoutTrainingOrchestratedControllerBase
    {
        public event Action<ResistanceControlMode> ControlModeSwitched;
        
        /// <summary>
        /// True for slope or free-ride intervals. Otherwise the classic mode decides, except during
        /// an FTP test, where an interval of another type always reports false.
        /// </summary>
        public bool IsInSimControlMode => WorkoutTraining.CurrentInterval.PrimaryType == SegmentType.Slope ||
                                          WorkoutTraining.CurrentInterval.IntervalType == IntervalType.FreeRide ||
                                          (!WorkoutTraining.Workout.IsFtpTest &&
                                           WorkoutTraining.ClassicWorkoutControlMode == ResistanceControlMode.SimMode);

        public WorkoutTraining WorkoutTraining { get; }

        public WorkoutTrainingOrchestratedController(WorkoutTraining workoutTraining) : base(workoutTraining)
        {
            WorkoutTraining = workoutTraining;
            
            // Subscribed here and removed in Dispose.
            WorkoutTraining.TrainingCompleted += OnTrainingCompleted;
        }

        private void OnTrainingCompleted(object sender, EventArgs e)
        {
            TryFinishTraining();
        }

        public void SwitchControlMode()
        {
            // Only ErgMode switches to SimMode; any other mode switches to ErgMode.
            var mode = WorkoutTraining.ClassicWorkoutControlMode == ResistanceControlMode.ErgMode
                ? ResistanceControlMode.SimMode
                : ResistanceControlMode.ErgMode;

            WorkoutTraining.ClassicWorkoutControlMode = mode;
            
            ExceptionUtils.SafeInvoke(ControlModeSwitched, handler => handler(mode));
        }
        
        public void ResumeTrainingImmediately() 
            => WorkoutTraining.Resume();

        public override void Dispose()
        {
            // The base is disposed first, then the completion handler and all ControlModeSwitched
            // listeners are dropped.
            base.Dispose();
         
            WorkoutTraining.TrainingCompleted -= OnTrainingCompleted;

            ControlModeSwitched = null;
        }
    }
}
