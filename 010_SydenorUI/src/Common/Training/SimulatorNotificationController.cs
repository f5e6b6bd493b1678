/*
 * Warns once per training when a device simulator was used during it, by logging and showing an
 * error toast for five minutes. Update checks every 5 seconds of Time.time and does nothing in
 * debug builds. When the in-progress training differs from the last one seen, the old toast is
 * hidden and the warning can fire again for the new training.
 */
using Caliburn.Micro;
using System;
using PeldaRia.Configurations;
using PeldaRia.UI.Controller;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.Backend.Training;
using Sydenor.UI.Common.Styles;
using UnityEngine;


namespace Sydenor.UI.Common.Training
{
    public class SimulatorNotificationController : MonoBehaviourWithLog
    {
        private const float CheckTimeStep = 5f;
        private IBuildConfig buildConfig;
        private TrainingManager trainingManager;
        private Toast simulatorNotification;
        private bool simulatorWarningTriggered;
        private float nextCheckTimestamp;
        private ITraining lastTraining;

        private void Awake()
        {
            this.buildConfig = IoC.Get<IBuildConfig>() ?? throw new ArgumentNullException(nameof(IBuildConfig), "Can not get IBuildConfig instance from IoC");
            this.trainingManager = IoC.Get<TrainingManager>() ?? throw new ArgumentNullException(nameof(TrainingManager), "Can not get TrainingManager instance from IoC");
        }

        private void Update()
        {
            float unscaledTime = Time.time;
            if (unscaledTime < this.nextCheckTimestamp || this.buildConfig.IsDebug)
            {
                return;
            }

            this.nextCheckTimestamp = unscaledTime + CheckTimeStep;
            
            // Null when no training is in progress; a change to or from null also counts as a new
            // training.
            ITraining training = this.trainingManager.GetTraining<ITraining>(training => training.InProgress);
            if (training != this.lastTraining)
            {
                this.TryHideNotification();
                this.simulatorWarningTriggered = false;
                this.lastTraining = training;
                // Resets the schedule to now, so the next frame checks again instead of waiting 5
                // s.
                this.nextCheckTimestamp = unscaledTime;
            }
            
            // Returns unless the training used simulators and no warning has been raised for it
            // yet.
            if (training is not {UsedSimulators: true} || this.simulatorWarningTriggered)
            {
                return;
            }
            
            this.log.Warn("The simulator has been used during training!");
            this.simulatorWarningTriggered = true;
            this.simulatorNotification = new Toast("Device simulator is used! The activity won't be uploaded.", ToastStyle.Error);
            this.simulatorNotification.Show(TimeSpan.FromMinutes(5), true);
        }

        /// <summary>
        /// Hides and drops the current toast, if there is one.
        /// </summary>
        private void TryHideNotification()
        {
            if (this.simulatorNotification == null)
            {
                return;
            }
            
            this.simulatorNotification.Hide();
            this.simulatorNotification = null;
        }
    }
}
