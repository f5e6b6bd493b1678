/*
 * Hosts a reverse-trial controller as a Unity component and reports the distance ridden to the
 * reverse trial manager when training ends. Init must run before Controller can be used: it
 * creates the GameObject, initialises the component with the manager, settings and training, and
 * routes the component's exceeded callback to the TrialExceeded event. Dispose destroys that
 * GameObject and drops all event subscribers.
 */
using Sydenor.Backend.Training;
using System;
using PeldaRia.AR;
using PeldaRia.Logging;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User.ReverseTrial;
using Sydenor.UI.ReverseTrial;
using UnityEngine;
using PeldaRia.Utils;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class ReverseTrialOrchestratedController : IOrchestratedController, IDisposable, IOrchestratedEndable
    {
        public event Action TrialExceeded;
        /// <summary>
        /// Null until Init runs, which is why Dispose checks it before destroying the GameObject.
        /// </summary>
        public ReverseTrialController Controller { get; set;}

        private readonly ReverseTrialManager reverseTrialManager;
        private readonly IRealRiderTraining<BaseRouteRider> training;
        private readonly TrainingScreenSettings settings;

        public ReverseTrialOrchestratedController(ReverseTrialManager reverseTrialManager, IRealRiderTraining<BaseRouteRider> training, TrainingScreenSettings settings)
        {
            this.reverseTrialManager = reverseTrialManager;
            this.training = training;
            this.settings = settings;
        }

        public void Init()
        {
            GameObject reverseTrialControllerGo = new GameObject("ReverseTrialController");
            Controller = reverseTrialControllerGo.AddComponent<ReverseTrialController>();
            Controller.Init(reverseTrialManager, settings, training);

            // The event is read only when the trial is exceeded, so handlers attached after Init
            // still receive it.
            Controller.OnTrialExceededAction = () =>
            {
                TrialExceeded.SafeInvoke(handler => handler());
            };
        }


        
        public void OrchestratedEnd()
        {
            // The main rider's distance at the moment training ends is the value reported.
            reverseTrialManager.FinishTraining(training.MainRider.Distance);
        }
        
        public void Dispose()
        {
            if (Controller != null)
            {
                UnityEngine.Object.Destroy(Controller.gameObject);
            }

            // Clearing the event releases subscriber references so they are neither kept alive nor
            // invoked after disposal.
            TrialExceeded = null;
        }
        
    }
}
