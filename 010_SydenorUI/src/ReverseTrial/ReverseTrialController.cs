/*
 * Feeds the training's elapsed time and main rider distance into a reverse trial manager on every
 * frame and raises a callback once that manager says riding can no longer continue. Init must
 * supply the manager, screen settings and training first; until then ShouldUpdate is false, Update
 * does nothing and the distance properties report 0. Each update lets the manager recompute its
 * state before CanContinueRiding is read.
 */
using System;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User.ReverseTrial;
using PeldaRia.UI.Controller;
using UnityEngine;

namespace Sydenor.UI.ReverseTrial
{
    public class ReverseTrialController : MonoBehaviourWithLog
    {
        private ReverseTrialManager reverseTrialManager;
        private TrainingScreenSettings settings;
        private IRealRiderTraining<BaseRouteRider> training;
        
        public Action OnTrialExceededAction { get; set; }

        /// <summary>
        /// False until Init has supplied all three references, for the activity types Other,
        /// Undefined and VirtualRun, and whenever the manager is not in its free meters state.
        /// </summary>
        public bool ShouldUpdate
        {
            get
            {
                return reverseTrialManager != null &&
                    settings != null &&
                    training != null &&
                    settings.ActivityTrainingType != Backend.Activity.Model.ActivityTrainingType.Other &&
                    settings.ActivityTrainingType != Backend.Activity.Model.ActivityTrainingType.Undefined &&
                    settings.ActivityTrainingType != Backend.Activity.Model.ActivityTrainingType.VirtualRun &&
                    reverseTrialManager.IsInFreeMetersState;
            }
        }

        public float MetersRidden => reverseTrialManager?.MetersRidden ?? 0;

        public double TotalMetersAvailable => reverseTrialManager?.TotalMetersAvailable ?? 0;
        
        public void Init(ReverseTrialManager manager, TrainingScreenSettings trainingSettings, IRealRiderTraining<BaseRouteRider> newTraining)
        {
            reverseTrialManager = manager;
            settings = trainingSettings;
            training = newTraining;
        }

        public void Update()
        {
            if (!ShouldUpdate)
                return;

            // The manager is updated first so that CanContinueRiding reflects the distance from
            // this frame.
            reverseTrialManager.UpdateTraining(training.Time, training.MainRider.Distance);
            // Fires on every Update in which the check fails while ShouldUpdate stays true, not
            // just once.
            if (!reverseTrialManager.CanContinueRiding)
                OnTrialExceededAction?.Invoke();
        }
    }
}
