/*
 * Creates and owns the EventFinishController for an event training. Init builds a GameObject with
 * the component and initializes it with the route, the screen settings, the event training, the
 * user settings manager and the app-state provider. SetMultiplayer later hands it the network
 * controller, and Dispose destroys its GameObject.
 */
using System;
using Sydenor.Backend.Network;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User;
using Sydenor.UI.Training.EventFinish;
using UnityEngine;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class EventFinishOrchestratedController : IOrchestratedController
    {
        private readonly EventTraining eventTraining;
        private readonly TrainingScreenSettings settings;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly ISignalRAppStateProvider signalRAppStateProvider;

        /// <summary>
        /// Null until Init runs, so SetMultiplayer must be called after Init or it throws a
        /// NullReferenceException.
        /// </summary>
        public EventFinishController EventFinishController { get; private set; }

        public EventFinishOrchestratedController(
            EventTraining eventTraining,
            TrainingScreenSettings settings,
            IUserSettingsManager userSettingsManager,
            ISignalRAppStateProvider signalRAppStateProvider)
        {
            this.eventTraining = eventTraining;
            this.settings = settings;
            this.userSettingsManager = userSettingsManager;
            this.signalRAppStateProvider = signalRAppStateProvider;
        }

        public void Init()
        {
            var controllerObject = new GameObject("EventFinishController");
            EventFinishController = controllerObject.AddComponent<EventFinishController>();
            // The route passed here is settings.Route, taken from the same settings object that is
            // also passed in whole.
            EventFinishController.Initialize(settings.Route, settings, eventTraining, userSettingsManager, signalRAppStateProvider);
        }

        public void SetMultiplayer(NetworkControllerWatch networkController)
        {
            EventFinishController.SetMultiplayer(networkController);
        }

        public void Dispose()
        {
            // A Dispose without Init finds no controller and does nothing.
            if (EventFinishController != null)
            {
                UnityEngine.Object.Destroy(EventFinishController.gameObject);
            }
        }
    }
}
